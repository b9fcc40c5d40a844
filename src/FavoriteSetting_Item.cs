/*
 * Toggles an item's favorite state and mirrors it on the favorite button icons, on the item's list
 * entry and on the current catalog screen. Initialize binds the item data and its list object,
 * then draws the icons once with skip_check set, so no list side effects run during setup.
 * setFavorite plays a sound and hands the change to an Item_setfavorite component on a new
 * GameObject, passing the inverted flag and this script. settingIcon is public so the new state
 * can be drawn back later, and without skip_check it also adjusts material, sell or disabled marks
 * for the active catalog category.
 */
using UnityEngine;

public class FavoriteSetting_Item : MonoBehaviour {

	private const float setAlpha = 0.5882353f;
	private const float favoAlpha = 0.6666667f;
	public GameObject onIcon;
	public GameObject offIcon;

	//------↓↓↓検索ボタンから追加↓↓↓------//
	private u_item itemData;
	private GameObject ItemObject;
	private CatalogItemOption catalogItemData;

	/// <summary>
	/// A null item hides this button and leaves catalogItemData as it was. When item_data is
	/// non-null, item_obj must be non-null too, because its CatalogItemOption is read right away.
	/// </summary>
	public void Initialize(u_item item_data, GameObject item_obj) {
		itemData = item_data;
		ItemObject = item_obj;
		if (itemData != null) {
			catalogItemData = item_obj.transform.GetComponent<CatalogItemOption>();
			gameObject.SetActive (true);
			//------↓↓↓検索ボタンから追加↓↓↓------//
			settingIcon(itemData.Favorite, true);
		}
		else {
			gameObject.SetActive (false);
		}
	}

	private void setFavorite () {

		if (itemData != null) {
			if (!itemData.Favorite) {
				//編成画面SE
				SoundDrv.PlaySe ("se1001");
			}
			else {
				SoundDrv.PlaySe ("se1002");
			}
			GameObject g = new GameObject ("setfavorite_apiobj");
			Item_setfavorite ig = g.AddComponent< Item_setfavorite > ();
			// The flag sent is the opposite of the current one, e.g. Favorite false sends true.
			// itemData itself is not changed here.
			ig.startSet (itemData.Id, !itemData.Favorite, this);
		}


	}
	//------↑↑↑検索ボタンから追加↑↑↑------//


	public void settingIcon (bool setting, bool skip_check = false) {
		if (setting) {
			onIcon.SetActive (true);
			offIcon.SetActive (false);
		}
		else {
			onIcon.SetActive (false);
			offIcon.SetActive (true);
		}
		// The list entry must have children named FavoriteMark and Window with a UISprite,
		// otherwise Find returns null and the chained calls throw.
		if (ItemObject != null) {
			if (setting) {
				ItemObject.transform.Find ("FavoriteMark").gameObject.SetActive (true);
				ItemObject.transform.Find ("Window").GetComponent<UISprite> ().spriteName = "Menu_MemoriaFrame_1";
			}
			else {
				ItemObject.transform.Find ("FavoriteMark").gameObject.SetActive (false);
				ItemObject.transform.Find ("Window").GetComponent<UISprite> ().spriteName = "Menu_MemoriaFrame_0";
			}

		}

		// The category updates below read itemData.Id and catalogItemData without null checks, so
		// a call with skip_check false needs Initialize to have run with a non-null item.
		if (!skip_check) {
			if (Menu_ItemListScript.CatalogCategory == MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy) {
				// A toggled item is taken out of the alchemy material box if it is there, where -1
				// means it was not selected. Its selection mark is then cleared and the list's
				// enabled states are rechecked.
				int i = Menu_PartyScript.isAlreadySelectedMaterialBox (itemData.Id, false);
				if (i != -1) {
					Menu_PartyScript.MaterialBox [i] = null;
				}

				Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript> ().setSelectMaterialMark (catalogItemData.gameObject.GetComponent<MenuItemUtility> ().id, false, true);
				Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript> ().checkEnableItemInList ();
			}
			//更新された場合リストで見分けがつかない可能性が出る場合があるカテゴリのみ状態更新
			if (Menu_ItemListScript.CatalogCategory == MenuCommon.ItemCatalogCategory.ItemList) {
				// Only in sell mode is the entry's sell mark cleared and the sell list rechecked,
				// so a toggled item drops out of the current sell selection.
				if (Menu_ItemListScript.IsSellMode) {
					Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript> ().setSellMark (catalogItemData.gameObject.GetComponent<MenuItemUtility>().id, false, true);
					Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript> ().checkSellItemList ();
				}

			}
			//メモリ強化素材、レシピ追加素材、蜜錬武器、持ち込み等はお気に入り状態で非アクティブ化したい
			else if (Menu_ItemListScript.CatalogCategory == MenuCommon.ItemCatalogCategory.SkillPrismMaterial ||
					Menu_ItemListScript.CatalogCategory == MenuCommon.ItemCatalogCategory.RecycleWeapon ||
					Menu_ItemListScript.CatalogCategory == MenuCommon.ItemCatalogCategory.SelectSetGear) {
				// In these categories a favorite entry is disabled with a favorite reason label.
				// Unfavoriting enables it again, except a recycle weapon with no
				// LearningAdditional entries, which stays disabled with a not-selectable reason.
				if (ItemObject != null) {
					DisableDisplayLabel ddLabel= ItemObject.GetComponent<DisableDisplayLabel> ();
					if (setting) {
						ddLabel.isEnabled = true;
						ddLabel.reason = "お気に入り";
						//無効化
						ItemObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
					}
					else {
						//蜜錬武器で追加効果がない場合
						if(Menu_ItemListScript.CatalogCategory == MenuCommon.ItemCatalogCategory.RecycleWeapon && itemData.LearningAdditional.Count == 0) {
							ddLabel.isEnabled = true;
							ddLabel.reason = "選択不可";
							//無効化
							ItemObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else {
							ddLabel.isEnabled = false;
							//有効化
							ItemObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
						}
					}
				}
			}

			//もしもおきにいりボタンを押したときに詳細ページが開いていたら詳細ページを閉じる
			if (MainMenuScript.mainMenuScript.windowManager.itemDetail.activeSelf) {
				MainMenuScript.closeItemDetailWindow ();
			}
		}
	}
}
