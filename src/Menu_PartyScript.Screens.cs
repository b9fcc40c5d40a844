using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The party screens that other screens open by name: the party before a quest, a memoria's
/// equipment slots; and the equip request of the slot item list.
/// </summary>
public partial class Menu_PartyScript : BodyMenuBase
{
	// Overlay scenes the party screens lay over the menu (DeployMenuScript), by root class.
	static Menu_PartyScript()
	{
		SeqList.Entry("Menu_Fusion", "FAResult_Script");
		SeqList.Entry("Menu_GearResult", "Menu_GearResult");
		SeqList.Entry("Menu_Gilgamesh", "Gilgamesh");
	}

	/// <summary>
	/// The party shown before a quest: the organize plates and totals with the quest start panel;
	/// a preset switch comes back here (isQuestStartEdit).
	/// </summary>
	public void setStartingQuestMenu()
	{
		setPartyOrganizeRootMenu();
		MainMenuScript.setSubCategoryName("出撃準備", false);
		isQuestStartEdit = true;
		startingQuestObject.transform.localPosition = Vector3.zero;
		startingQuestObject.SetActive(true);
	}

	/// <summary>
	/// The equipment screen of one memoria (arg: u_character): its five slots, each showing the
	/// equipped item's icon or nothing.
	/// </summary>
	public void setSlotEquipMenu(object arg)
	{
		selectStatusDetail = (u_character)arg;
		MainMenuScript.setSubCategoryName(selectStatusDetail.getName(), false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		allPartyMenuObjectDisable();
		slotEquipEditMenuObject.transform.localPosition = Vector3.zero;
		slotEquipEditMenuObject.SetActive(true);
		statusTabMode = StatusTabType.Status;
		dispPageOne = true;

		for (int i = 0; i < 5; i++)
		{
			Transform slot = slotEquipEditMenuObject.transform.Find("Slot_" + i);
			u_item item = MenuCommon.UserItem.getItemData(selectStatusDetail.Id, i);
			UISprite icon = slot.Find("ItemIcon").GetComponent<UISprite>();
			icon.gameObject.SetActive(item != null);
			if (item != null)
			{
				icon.atlas = AssetLoader.GetItemAtlas();
				icon.spriteName = item.getIconName();
			}
		}
	}

	/// <summary>True while no material slot holds anything.</summary>
	public static bool isMaterialBoxBlank()
	{
		if (MaterialBox == null)
		{
			return true;
		}
		foreach (KeyValuePair<int, RecipeMaterial> box in MaterialBox)
		{
			if (box.Value != null)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Equips item SelectItemID in the slot the item list was opened for, on the listed memoria,
	/// and goes back to the equipment screen.
	/// </summary>
	public static void pushSlotItemEquip()
	{
		GameObject obj = new GameObject("item_setequip_apiobj");
		Item_setequip script = obj.AddComponent<Item_setequip>();
		script.startSet(SelectItemID, Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().ListCharacterData.Id, Menu_ItemListScript.SelectSlotIndex, false, false);
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
	}
}
