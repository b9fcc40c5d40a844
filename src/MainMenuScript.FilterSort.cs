using UnityEngine;

// The ends of the weapon and job-skill filter snap tweens started in LateUpdate (reached by
// TweenPosition.callWhenFinished by name). The online menu has no list-tab icon or job-skill
// name label, so only the ring, the saved scroll and the list are updated.
public partial class MainMenuScript : MonoBehaviour
{
	/// <summary>
	/// Settles a ring's panel on the snap's target x (not the dummy's last position): the panel
	/// moves by -x and its clip centre to x.
	/// </summary>
	static void settleRing(GameObject panel_object, float x)
	{
		UIPanel panel = panel_object.GetComponent<UIPanel>();
		Vector3 localPos = panel_object.transform.localPosition;
		Vector4 clipPos = panel.clipRange;
		panel_object.transform.localPosition = new Vector3(-x, localPos.y, localPos.z);
		panel.clipRange = new Vector4(x, clipPos.y, clipPos.z, clipPos.w);
	}

	/// <summary>
	/// The list starts again from the top; it is rebuilt only while the filter is still shown.
	/// </summary>
	static void resetFilteredList(GameObject filter_object)
	{
		Menu_ItemListScript itemList = Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>();
		itemList.dragSetting.saveScroll("catalog" + (int)Menu_ItemListScript.CatalogCategory, 0);
		if (filter_object.activeSelf)
		{
			itemList.updateListData();
		}
	}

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
			settleRing(FilterSortWeaponCategoryDaisyChain.DraggablePanelObject, filterSortAnimatonMagnitude);
			resetFilteredList(weaponFilterObject);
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
			settleRing(JobSkillFilterDaisyChain.DraggablePanelObject, filterSortAnimatonMagnitude_JobSkill);
			resetFilteredList(jobSkillFilterObject);
		}
	}
}
