using UnityEngine;

// The ends of the weapon and job-skill filter snap tweens started in LateUpdate (reached by
// TweenPosition.callWhenFinished by name). The online menu has no list-tab icon or job-skill
// name label, so only the ring, the saved scroll and the list are updated.
public partial class MainMenuScript : MonoBehaviour
{
	/// <summary>
	/// ソート/絞り込みウィンドウのカテゴリアニメーション終了
	/// </summary>
	void finishFilterSortCategoryAnim()
	{
		// Clearing the pressed flag keeps the finished snap from being read as a new release.
		if (filterSortAnimationObject != null)
		{
			Destroy(filterSortAnimationObject);
			filterSortAnimationObject = null;
			filterSortWeaponPressed = false;

			GameObject sortCategoryPanelObject = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
			UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
			Vector3 localPos = sortCategoryPanelObject.transform.localPosition;
			Vector4 clipPos = panel.clipRange;

			// The final position uses the stored target x rather than the dummy's last position.
			sortCategoryPanelObject.transform.localPosition = new Vector3(-(filterSortAnimatonMagnitude), localPos.y, localPos.z);
			panel.clipRange = new Vector4(filterSortAnimatonMagnitude, clipPos.y, clipPos.z, clipPos.w);

			//初めから表示してあげると良さそう
			Menu_ItemListScript itemList = Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>();
			itemList.dragSetting.saveScroll("catalog" + (int)Menu_ItemListScript.CatalogCategory, 0);
			// The list is rebuilt only while the filter is still shown.
			if (weaponFilterObject.activeSelf)
			{
				itemList.updateListData();
			}
		}
	}

	/// <summary>
	/// ソート/絞り込みウィンドウのカテゴリアニメーション終了
	/// </summary>
	void finishFilterSortCategoryAnim_JobSkill()
	{
		if (filterSortAnimationObject_JobSkill != null)
		{
			Destroy(filterSortAnimationObject_JobSkill);
			filterSortAnimationObject_JobSkill = null;
			filterSortJobSkillPressed = false;

			GameObject sortCategoryPanelObject = JobSkillFilterDaisyChain.DraggablePanelObject;
			UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
			Vector3 localPos = sortCategoryPanelObject.transform.localPosition;
			Vector4 clipPos = panel.clipRange;

			sortCategoryPanelObject.transform.localPosition = new Vector3(-(filterSortAnimatonMagnitude_JobSkill), localPos.y, localPos.z);
			panel.clipRange = new Vector4(filterSortAnimatonMagnitude_JobSkill, clipPos.y, clipPos.z, clipPos.w);

			//初めから表示してあげると良さそう
			Menu_ItemListScript itemList = Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>();
			itemList.dragSetting.saveScroll("catalog" + (int)Menu_ItemListScript.CatalogCategory, 0);
			// As with the weapon filter, the list is rebuilt only while the ability filter is
			// still shown.
			if (jobSkillFilterObject.activeSelf)
			{
				itemList.updateListData();
			}
		}
	}
}
