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
		// The panel's member plates, guest plate and start button (wired in the scene): StartingQuest items.
		for (int i = 0; i < 4; i++)
		{
			wireStartingQuestItem("Plate_" + i, i);
		}
		wireStartingQuestItem("Plate_Guest", 999);
		wireStartingQuestItem("QuestStartButton", -1);
	}

	static void wireStartingQuestItem(string path, int id)
	{
		GameObject obj = startingQuestObject.transform.Find(path).gameObject;
		MenuItemUtility item = obj.GetComponent<MenuItemUtility>();
		item.type = MenuCommon.MenuType.StartingQuest;
		item.id = id;
		obj.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
	}

	// A button of the screen (wired in the scene): its MenuItemUtility type and number, clicked to selectMenuItem.
	static void wireMenuItem(GameObject parent, string path, MenuCommon.MenuType type, int id)
	{
		wireMenuItem(parent.transform.Find(path).gameObject, type, id);
	}

	static void wireMenuItem(GameObject obj, MenuCommon.MenuType type, int id)
	{
		MenuItemUtility item = obj.GetComponent<MenuItemUtility>();
		item.type = type;
		item.id = id;
		obj.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
	}

	/// <summary>
	/// The equipment screen of one memoria (arg: u_character): its five slots, each showing the
	/// equipped item's icon or nothing; a slot's tap (SlotEquip, its number) opens the item list;
	/// "Favorite" sets the memoria's favourite.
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
		// Its favourite button (FavoriteSetting_Character, of the memoria shown) shows the memoria's mark.
		slotEquipEditMenuObject.transform.Find("Favorite").GetComponent<FavoriteSetting_Character>().settingIcon(selectStatusDetail.Favorite);

		for (int i = 0; i < 5; i++)
		{
			wireMenuItem(slotEquipEditMenuObject, "Slot_" + i, MenuCommon.MenuType.SlotEquip, i);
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

	/// <summary>
	/// The alchemy screen of an item (AlchemyTarget) with the level-up recipe (normal alchemy):
	/// ten material slots filled from the material list (a slot's tap opens it, AlchemyDetail);
	/// the start button asks for the confirm once a material is set.
	/// </summary>
	private void setAlchemyMenu()
	{
		MainMenuScript.setSubCategoryName(AlchemyRecipeList[SelectRecipeIndex].Title, false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[30]);
		allPartyMenuObjectDisable();
		alchemyMenuObject.transform.localPosition = Vector3.zero;
		alchemyMenuObject.SetActive(true);
		clearAlchemyMaterialItem();
		IsSpecialAlchemy = false;
		// Built once, so picks survive coming back from the material list.
		if (!MatInitFlag)
		{
			MatInitFlag = true;
			MaterialBox = new Dictionary<int, RecipeMaterial>();
			for (int i = 0; i < 10; i++)
			{
				MaterialBox.Add(i, null);
			}
		}
		alchemyPowerUpObject.SetActive(true);
		alchemySlotPlusObject.SetActive(false);
		UISprite target = alchemyPowerUpObject.transform.Find("BeforeIcon").GetComponent<UISprite>();
		target.atlas = AssetLoader.GetItemAtlas();
		target.spriteName = AlchemyTarget.getIconName();

		alchemyItemTemplate.SetActive(true);
		for (int i = 0; i < 10; i++)
		{
			GameObject item = Instantiate(alchemyItemTemplate) as GameObject;
			item.transform.parent = alchemyItemsParent.transform;
			item.name = "Material" + i;
			Vector3 pos = FusionMaterialItemBasePosition;
			item.transform.localPosition = new Vector3(pos.x + FusionMaterialItemSetInterval.x * (i % 5), pos.y + FusionMaterialItemSetInterval.y * (i / 5), pos.z);
			item.transform.localScale = alchemyItemTemplate.transform.localScale;
			item.GetComponent<MenuItemUtility>().id = i;
			u_item material = MaterialBox[i] != null ? MaterialBox[i].ItemData : null;
			item.transform.Find("NonSetting").gameObject.SetActive(material == null);
			item.transform.Find("Index").gameObject.SetActive(false);
			item.transform.Find("Character").gameObject.SetActive(false);
			item.transform.Find("ItemIcon").gameObject.SetActive(material != null);
			if (material != null)
			{
				item.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
				item.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = material.getIconName();
			}
			item.transform.Find("Slot_RareFrame_0").GetComponent<UISprite>().spriteName = material != null ? MenuCommon.GetItemRarityFrameSprName(material) : MenuCommon.GetRarityFrameSprName(0, 0);
		}
		alchemyItemTemplate.SetActive(false);

		alchemyStartButton.transform.Find("ButtonText").GetComponent<UILabel>().text = "錬金する";
		alchemyMenuObject.transform.Find("FusionMaterialWindow/NoUseMaterialText").gameObject.SetActive(false);
		bool blank = isMaterialBoxBlank();
		alchemyStartButton.GetComponent<UIButton>().isEnabled = !blank;
		alchemyErrorText.SetActive(blank);
		alchemyErrorText.GetComponent<UILabel>().text = "素材が設定されていません";
		scrollReset();
	}

	/// <summary>
	/// The special alchemy recipes of a stock (AlchemyTargetStock), from its master recipe list:
	/// one row a recipe, showing what it makes; a row's tap (AlchemyRecipe) opens the recipe.
	/// </summary>
	private void setAlchemyRecipeMenu_Stock()
	{
		openRecipeList("錬金", alchemyRecipeListObject, alchemyRecipeListParent);

		AlchemyRecipeList = new List<m_recipe_alchemy>();
		if (AlchemyTargetStock.isPossibleAlchemyRecipe())
		{
			foreach (int recipe_id in MasterData.UnitStockRecipeData[AlchemyTargetStock.Iid].RecipeID)
			{
				if (MasterData.RecipeAlchemyData.ContainsKey(recipe_id))
				{
					AlchemyRecipeList.Add(MasterData.RecipeAlchemyData[recipe_id]);
				}
			}
		}
		// A recipe opened from here picks its materials afresh.
		MatInitFlag = false;

		alchemyRecipeItemTemplate.SetActive(true);
		for (int i = 0; i < AlchemyRecipeList.Count; i++)
		{
			m_recipe_alchemy recipe = AlchemyRecipeList[i];
			GameObject item = Instantiate(alchemyRecipeItemTemplate) as GameObject;
			item.transform.parent = alchemyRecipeListParent.transform;
			item.name = "RecipeItem" + i;
			item.transform.localPosition = new Vector3(AlchemyRecipeItemBasePosition.x, AlchemyRecipeItemBasePosition.y + AlchemyRecipeItemSetOffsetHeight * i, AlchemyRecipeItemBasePosition.z);
			item.transform.localScale = alchemyRecipeItemTemplate.transform.localScale;
			item.GetComponent<MenuItemUtility>().id = i;
			item.transform.Find("RecipeName").GetComponent<UILabel>().text = recipe.Title;
			UISprite icon = item.transform.Find("ItemIcon").GetComponent<UISprite>();
			icon.atlas = recipe.ResKind == (int)MasterData.RecipeItemKind.Character ? AssetLoader.GetCharaAtlas() : AssetLoader.GetItemAtlas();
			icon.spriteName = MenuCommon.GetIconSprName(recipe.ResKind, recipe.ResID);
		}
		alchemyRecipeItemTemplate.SetActive(false);
		MenuCommon.nowMenuType = MenuCommon.MenuType.AlchemyRecipe;
		scrollReset();
	}

	/// <summary>
	/// The EX recipes of FusionTarget, from its master recipe list: one row a recipe; a row's tap
	/// (FusionRecipe) opens it, the weapon mastery's the mastery screen.
	/// </summary>
	private void setFusionRecipeList()
	{
		openRecipeList("EXフュージョン", recipeListObject, recipeListParent);

		FusionRecipeList = new List<m_recipe_fusion>();
		foreach (int recipe_id in MasterData.UnitCharacterRecipeData[FusionTarget.getMasterID()].RecipeID)
		{
			if (MasterData.RecipeFusionData.ContainsKey(recipe_id))
			{
				FusionRecipeList.Add(MasterData.RecipeFusionData[recipe_id]);
			}
		}
		MatInitFlag = false;

		recipeItemTemplate.SetActive(true);
		for (int i = 0; i < FusionRecipeList.Count; i++)
		{
			GameObject item = Instantiate(recipeItemTemplate) as GameObject;
			item.transform.parent = recipeListParent.transform;
			item.name = "RecipeItem" + i;
			item.transform.localPosition = new Vector3(RecipeItemBasePosition.x, RecipeItemBasePosition.y + RecipeItemSetOffsetHeight * i, RecipeItemBasePosition.z);
			item.transform.localScale = recipeItemTemplate.transform.localScale;
			item.GetComponent<MenuItemUtility>().id = i;
			item.transform.Find("RecipeName").GetComponent<UILabel>().text = FusionRecipeList[i].Title;
		}
		recipeItemTemplate.SetActive(false);
		scrollReset();
	}

	// A recipe list screen alone on the party screen, its rows (under parent) cleared.
	private void openRecipeList(string name, GameObject list, GameObject parent)
	{
		MainMenuScript.setSubCategoryName(name, false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity | MenuCommon.UI.ScrollBar, MenuCommon.UI2.None);
		allPartyMenuObjectDisable();
		list.transform.localPosition = Vector3.zero;
		list.SetActive(true);
		for (int i = parent.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(parent.transform.GetChild(i).gameObject);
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
