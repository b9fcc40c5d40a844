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
			// Another's memoria (a friend's) has its equipment in GuestItemDisplay, as its slot's tap reads it.
			u_item item = selectStatusDetail.Uid == MenuCommon.UserCore.NativeUserID ? MenuCommon.UserItem.getItemData(selectStatusDetail.Id, i) : Menu_GuestSelectScript.GuestItemDisplay.Find((u_item g) => g.EquipSlot == i);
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
	/// the start button asks for the confirm once a material is set. A special recipe of the item
	/// takes the stock's screen, with the item as its base.
	/// </summary>
	private void setAlchemyMenu()
	{
		if (AlchemyRecipeList[SelectRecipeIndex].Id != 9999999)
		{
			setAlchemyMenu_Stock();
			return;
		}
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
			GameObject item = newMaterialSlot(alchemyItemTemplate, alchemyItemsParent, i);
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
	/// The special alchemy recipes of an item (AlchemyTarget), from its kind's master recipe list
	/// (weapon, ability or material); a row's tap (AlchemyRecipe) opens the recipe (setAlchemyMenu).
	/// </summary>
	private void setAlchemyRecipeMenu()
	{
		Dictionary<int, m_unit_recipe> recipes = AlchemyTarget.Kind == (int)MasterData.ItemKind.Weapon ? MasterData.UnitWeaponRecipeData
			: AlchemyTarget.Kind == (int)MasterData.ItemKind.Ability ? MasterData.UnitAbilityRecipeData : MasterData.UnitMaterialRecipeData;
		setAlchemyRecipeList(recipes != null && recipes.ContainsKey(AlchemyTarget.Iid) ? recipes[AlchemyTarget.Iid].RecipeID : new List<int>());
	}

	/// <summary>
	/// The special alchemy recipes of a stock (AlchemyTargetStock), from its master recipe list.
	/// </summary>
	private void setAlchemyRecipeMenu_Stock()
	{
		setAlchemyRecipeList(AlchemyTargetStock.isPossibleAlchemyRecipe() ? MasterData.UnitStockRecipeData[AlchemyTargetStock.Iid].RecipeID : new List<int>());
	}

	// The recipe list screen: one row a recipe (of recipe_ids in the master), showing what it makes.
	private void setAlchemyRecipeList(List<int> recipe_ids)
	{
		openRecipeList("錬金", alchemyRecipeListObject, alchemyRecipeListParent);

		AlchemyRecipeList = new List<m_recipe_alchemy>();
		foreach (int recipe_id in recipe_ids)
		{
			if (MasterData.RecipeAlchemyData.ContainsKey(recipe_id))
			{
				AlchemyRecipeList.Add(MasterData.RecipeAlchemyData[recipe_id]);
			}
		}
		// A recipe opened from here picks its materials afresh.
		MatInitFlag = false;

		alchemyRecipeItemTemplate.SetActive(true);
		for (int i = 0; i < AlchemyRecipeList.Count; i++)
		{
			m_recipe_alchemy recipe = AlchemyRecipeList[i];
			GameObject item = Instantiate(alchemyRecipeItemTemplate);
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
			GameObject item = Instantiate(recipeItemTemplate);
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

	/// <summary>
	/// The fusion screen of FusionTarget with recipe FusionRecipeList[SelectRecipeIndex]. The
	/// level-up recipe (9999999) takes up to ten memoria from the material list (a slot's tap,
	/// FusionDetail with its number), each for MulGilLevel gil a level of it; an EX recipe shows its
	/// memoria and items, found among the user's, for its Cost. The start button (-1) asks for the
	/// confirm once the materials are there and the gil suffices.
	/// </summary>
	private void setExFusionMenu()
	{
		m_recipe_fusion recipe = FusionRecipeList[SelectRecipeIndex];
		bool levelUp = recipe.Id == 9999999;
		IsExFusion = !levelUp;
		openFusionScreen(recipe.Title, exFusionMenuObject);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[30]);
		exFusionPowerUpObject.SetActive(levelUp);
		exFusionSlotPlusObject.SetActive(!levelUp);
		for (int i = exFusionItemsParent.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(exFusionItemsParent.transform.GetChild(i).gameObject);
		}
		// Built once, so picks survive coming back from the material list.
		if (!MatInitFlag)
		{
			MatInitFlag = true;
			MaterialBox = new Dictionary<int, RecipeMaterial>();
			for (int i = 0; i < 10; i++)
			{
				MaterialBox.Add(i, levelUp || i >= recipe.MatKind.Count ? null : findRecipeMaterial((MasterData.RecipeItemKind)recipe.MatKind[i], recipe.MatID[i], recipe.MatParam[i]));
			}
		}

		bool missing = false;
		FusionCost = levelUp ? 0 : (uint)recipe.Cost;
		exFusionItemTemplate.SetActive(true);
		for (int i = 0; i < 10; i++)
		{
			// An EX recipe has a slot for each of its materials.
			if (!levelUp && (i >= recipe.MatKind.Count || recipe.MatKind[i] == (int)MasterData.RecipeItemKind.None))
			{
				continue;
			}
			RecipeMaterial material = MaterialBox[i];
			missing |= !levelUp && material == null;
			if (levelUp && material != null)
			{
				FusionCost += (uint)(MasterData.FusionDefineData.MulGilLevel * material.CharacterData.Lv);
			}
			GameObject item = newMaterialSlot(exFusionItemTemplate, exFusionItemsParent, i);
			item.transform.Find("NonSetting").gameObject.SetActive(material == null);
			item.transform.Find("Character").gameObject.SetActive(material != null && material.IsCharacter);
			item.transform.Find("ItemIcon").gameObject.SetActive(material != null && material.IsItem);
			if (material != null && material.IsCharacter)
			{
				item.transform.Find("Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
				item.transform.Find("Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", material.CharacterData.getGid());
			}
			else if (material != null)
			{
				item.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
				item.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = material.ItemData.getIconName();
			}
		}
		exFusionItemTemplate.SetActive(false);

		exFusionGilCost.GetComponent<UILabel>().text = FusionCost.ToString();
		string error = missing ? "素材が不足しています" : isMaterialBoxBlank() ? "素材が設定されていません" : MenuCommon.UserPoint.Gil < FusionCost ? "ギルが足りません" : null;
		exFusionStartButton.GetComponent<UIButton>().isEnabled = error == null;
		exFusionErrorText.SetActive(error != null);
		exFusionErrorText.GetComponent<UILabel>().text = error;
		scrollReset();
	}

	// A material of an EX recipe among the user's, not yet picked: a memoria of the master id at
	// level param or more, or an item of the kind and id; none that is the target, in the party,
	// a favourite or equipped.
	private static RecipeMaterial findRecipeMaterial(MasterData.RecipeItemKind kind, int id, int param)
	{
		if (kind == MasterData.RecipeItemKind.Character)
		{
			foreach (u_character chara in MenuCommon.UserUnit.PossData.Values)
			{
				if (chara.getMasterID() == id && chara.Lv >= param && chara != FusionTarget && !chara.Favorite && !chara.isPartyMember() && isAlreadySelectedMaterialBox(chara.Id, true) == -1)
				{
					return new RecipeMaterial { IsCharacter = true, CharacterData = chara };
				}
			}
			return null;
		}
		int itemKind = kind == MasterData.RecipeItemKind.Weapon ? (int)MasterData.ItemKind.Weapon : kind == MasterData.RecipeItemKind.Ability ? (int)MasterData.ItemKind.Ability : (int)MasterData.ItemKind.Material;
		foreach (u_item item in MenuCommon.UserItem.PossData.Values)
		{
			if (item.Kind == itemKind && item.Iid == id && !item.Favorite && string.IsNullOrEmpty(item.OwnerId) && isAlreadySelectedMaterialBox(item.Id, false) == -1)
			{
				return new RecipeMaterial { IsItem = true, ItemData = item };
			}
		}
		return null;
	}

	/// <summary>The confirm's yes: the fusion is sent; its reply plays the effect (finishFusionServer).</summary>
	private void execFusion()
	{
		closeForFusionRequest();
		execFusionObject.transform.localPosition = Vector3.zero;
		execFusionObject.SetActive(true);

		m_recipe_fusion recipe = FusionRecipeList[SelectRecipeIndex];
		FAResult_Script.ResultType = IsExFusion ? FAResult_Script.FAResultType.ExFusion : FAResult_Script.FAResultType.Fusion;
		FAResult_Script.ResultID = IsExFusion ? recipe.ResID : FusionTarget.getMasterID();
		OldFusionTarget = FusionTarget;
		List<string> charas = new List<string>();
		List<string> items = new List<string>();
		foreach (RecipeMaterial material in MaterialBox.Values)
		{
			if (material != null)
			{
				(material.IsCharacter ? charas : items).Add(material.IsCharacter ? material.CharacterData.Id : material.ItemData.Id);
			}
		}
		GameObject fusion_obj = new GameObject("character_fusion_apiobj");
		fusion_obj.AddComponent<Character_fusion>().startFusion(recipe.Id, FusionTarget.Id, charas, items, this);
	}

	/// <summary>The fusion's reply: its effect (EX or level-up), then the result.</summary>
	public void finishFusionServer()
	{
		MainMenuScript.dispMenuInputMaskAlpha();
		StartCoroutine(IsExFusion ? "loadTexture_ExFusion" : "loadTexture_Fusion");
	}

	/// <summary>
	/// The over fusion screen of FusionTarget: its next step's (OverFusionExecNum) gil and material
	/// items (Material<n>), found among the user's, and the memoria it consumes (OverFusionMat, from
	/// the list "MaterialMemoria" opens). The button asks for the confirm once all are there.
	/// </summary>
	private void setOverFusionMenu()
	{
		openFusionScreen("オーバーフュージョン", overFusionMenuObject);
		// The memoria picked stays while its list comes and goes.
		if (!MatInitFlag)
		{
			MatInitFlag = true;
			OverFusionMat = null;
		}
		OverFusionExecNum = FusionTarget.OverFusionNum + 1;
		m_unit_over_fusion step = MasterData.UnitOverFusionData[OverFusionExecNum - 1];
		OverFusionMatMaterial = findMaterialSlots(overFusionMenuObject, step.Mat, 3);
		UISprite memoria = overFusionMenuObject.transform.Find("MaterialMemoria/Character").GetComponent<UISprite>();
		memoria.gameObject.SetActive(OverFusionMat != null);
		if (OverFusionMat != null)
		{
			memoria.atlas = AssetLoader.GetCharaAtlas();
			memoria.spriteName = string.Format("Menu_Job_{0:D3}_0", OverFusionMat.getGid());
		}
		overFusionMenuObject.transform.Find("Window/Gil/Num").GetComponent<UILabel>().text = step.Gil.ToString();
		bool ready = OverFusionMat != null && OverFusionMatMaterial.Count == step.Mat.Count && MenuCommon.UserPoint.Gil >= step.Gil;
		overFusionMenuObject.transform.Find("OverFusionButton").GetComponent<BoxCollider>().enabled = ready;
		overFusionMenuObject.transform.Find("OverFusionButton/Window").GetComponent<UISprite>().color = ready ? Color.white : Color.gray;
		scrollReset();
	}

	// The screen's item slots Material<n> (of count) for the master material ids: each shows its
	// icon, gray until a non-favourite one of the user's is found; returns those found.
	private static List<u_item> findMaterialSlots(GameObject screen, List<int> mats, int count)
	{
		List<u_item> found = new List<u_item>();
		for (int i = 0; i < count; i++)
		{
			GameObject slot = screen.transform.Find("Material" + i).gameObject;
			slot.SetActive(i < mats.Count);
			if (i >= mats.Count)
			{
				continue;
			}
			slot.GetComponent<MenuItemUtility>().id = i;
			UISprite icon = slot.transform.Find("ItemIcon").GetComponent<UISprite>();
			icon.atlas = AssetLoader.GetItemAtlas();
			icon.spriteName = MenuCommon.GetIconSprName((int)MasterData.RecipeItemKind.MaterialObject, mats[i]);
			icon.color = Color.gray;
			foreach (u_item item in MenuCommon.UserItem.PossData.Values)
			{
				if (item.Kind == (int)MasterData.ItemKind.Material && item.Iid == mats[i] && !item.Favorite && !found.Contains(item))
				{
					found.Add(item);
					icon.color = Color.white;
					break;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// The confirm's yes (the material memoria's job skills go with it): the over fusion is sent;
	/// its reply plays the effect.
	/// </summary>
	private void checkJobSkill()
	{
		closeForFusionRequest();
		FAResult_Script.ResultType = FAResult_Script.FAResultType.OverFusion;
		FAResult_Script.ResultID = FusionTarget.getMasterID();
		GameObject fusion_obj = new GameObject("over_fusion_apiobj");
		fusion_obj.AddComponent<Character_overfusion>().startFusion(FusionTarget.Id, OverFusionMat.Id, OverFusionMatMaterial.ConvertAll(item => item.Id), this);
	}

	// A confirm's yes before a fusion's request: the window and the party screen's menus close.
	private void closeForFusionRequest()
	{
		MainMenuScript.closeMenuWindow();
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.None, MenuCommon.UI2.None);
		SoundDrv.PlaySe("se1001");
		allPartyMenuObjectDisable();
	}

	/// <summary>
	/// The premium skill fusion screen of FusionTarget: the recipe of the premium skill it learns
	/// (FusionSkillID), its gil and material items (Material<n>, whose long tap names the item),
	/// found among the user's (PremiumSkillFusionMaterial). The button asks for the confirm once
	/// all are there and the gil suffices.
	/// </summary>
	private void setPremiumSkillFusionMenu()
	{
		m_unit_premium_skill learn = FusionTarget.getPremiumSkillLearnSet();
		fusionSkillID = learn.Id;
		m_recipe_premium_skill recipe = MasterData.RecipePremiumSkillData[fusionSkillID];
		openFusionScreen("スキルフュージョン", premiumSkillFusionMenuObject);
		premiumSkillFusionMenuObject.transform.Find("Window/TextFont_SkillName").GetComponent<UILabel>().text = learn.Name;
		PremiumSkillFusionMaterial = findMaterialSlots(premiumSkillFusionMenuObject, recipe.Mat, 5);
		premiumSkillFusionMenuObject.transform.Find("Window/Gil/Num").GetComponent<UILabel>().text = recipe.Gil.ToString();
		bool ready = PremiumSkillFusionMaterial.Count == recipe.Mat.Count && MenuCommon.UserPoint.Gil >= recipe.Gil;
		premiumSkillFusionMenuObject.transform.Find("SkillFusionButton").GetComponent<BoxCollider>().enabled = ready;
		premiumSkillFusionMenuObject.transform.Find("SkillFusionButton/Window").GetComponent<UISprite>().color = ready ? Color.white : Color.gray;
		scrollReset();
	}

	/// <summary>The confirm's yes: the premium skill fusion is sent; its reply plays the effect.</summary>
	private void execPremiumSkillFusion()
	{
		closeForFusionRequest();
		FAResult_Script.ResultType = FAResult_Script.FAResultType.PremiumSkillFusion;
		FAResult_Script.ResultID = FusionTarget.getMasterID();
		FAResult_Script.MixSkillID = fusionSkillID;
		GameObject fusion_obj = new GameObject("premium_skill_fusion_apiobj");
		fusion_obj.AddComponent<Character_premiumskillfusion>().startFusion(FusionTarget.Id, PremiumSkillFusionMaterial.ConvertAll(item => item.Id), this);
	}

	// A fusion screen of FusionTarget alone on the party screen, under its title.
	private void openFusionScreen(string name, GameObject screen)
	{
		MainMenuScript.setSubCategoryName(name, false);
		MainMenuScript.setSelectThumbnail(FusionTarget, null, null);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.SelectThumbnail | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		allPartyMenuObjectDisable();
		screen.transform.localPosition = Vector3.zero;
		screen.SetActive(true);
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

	// Material slot i (five a row) made of the screen's template under parent; its tap carries i.
	private GameObject newMaterialSlot(GameObject template, GameObject parent, int i)
	{
		GameObject item = Instantiate(template);
		item.transform.parent = parent.transform;
		item.name = "Material" + i;
		Vector3 pos = FusionMaterialItemBasePosition;
		item.transform.localPosition = new Vector3(pos.x + FusionMaterialItemSetInterval.x * (i % 5), pos.y + FusionMaterialItemSetInterval.y * (i / 5), pos.z);
		item.transform.localScale = template.transform.localScale;
		item.GetComponent<MenuItemUtility>().id = i;
		return item;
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
