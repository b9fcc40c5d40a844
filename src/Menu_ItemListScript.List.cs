using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The catalogue's list argument, its layout constants, and the list build: filter, search, sort,
/// then the progressive loaders; plus the sell and material marks on the entries.
/// </summary>
public partial class Menu_ItemListScript : BodyMenuBase
{
	/// <summary>Argument of setItemList: the category, and for slot lists the slot and memoria.</summary>
	public class ItemListCategoryIndexSet
	{
		public MenuCommon.ItemCatalogCategory Category;
		public int Index;
		public u_character Character;

		public ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory category)
		{
			Category = category;
		}

		public ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory category, int index, u_character character)
		{
			Category = category;
			Index = index;
			Character = character;
		}
	}

	//== レイアウト ==
	public static readonly Vector3 CatalogItemBasePosition = new Vector3(-210f, 150f, 0f);
	public const int CatalogItemSetSideNum = 4;
	public const float CatalogItemSetOffsetWidth = 140f;
	public const float CatalogItemSetOffsetHeight = -150f;
	public const int CatalogItemEquipSetSideNum = 4;
	public const float CatalogItemEquipSetOffsetWidth = 140f;
	public const float CatalogItemEquipSetOffsetHeight = -150f;
	public static readonly Vector3 AttributeBasePosition = new Vector3(48f, 24f, -5f);
	public static readonly Vector3 AttributeOffset = new Vector3(0f, -16f, 0f);
	public const int AttributeLineNum = 4;
	public static readonly Vector3 OverFusionNumBasePosition = new Vector3(-40f, -48f, -5f);
	public const float OverFusionNumOffset = 16f;
	public const int CharaLoadNumPerFrame = 8;
	public const int ItemLoadNumPerFrame = 8;
	/// <summary>Search words are split at half- and full-width spaces.</summary>
	public static readonly char[] DelimiterChars = { ' ', '　' };

	/// <summary>True for the categories that list memoria rather than items.</summary>
	public static bool isCharacterCategory(MenuCommon.ItemCatalogCategory category)
	{
		switch (category)
		{
		case MenuCommon.ItemCatalogCategory.Weapon:
		case MenuCommon.ItemCatalogCategory.NoOwnerItem:
		case MenuCommon.ItemCatalogCategory.ItemList:
		case MenuCommon.ItemCatalogCategory.ItemAlchemy:
		case MenuCommon.ItemCatalogCategory.ItemExAlchemy:
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
		case MenuCommon.ItemCatalogCategory.SkillPrismMaterial:
		case MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon:
		case MenuCommon.ItemCatalogCategory.GilgameshPresent:
		case MenuCommon.ItemCatalogCategory.RecycleWeapon:
		case MenuCommon.ItemCatalogCategory.SelectGearAbility:
		case MenuCommon.ItemCatalogCategory.SelectSetGear:
		case MenuCommon.ItemCatalogCategory.EquipWeapon:
			return false;
		}
		return true;
	}

	/// <summary>
	/// Rebuilds the list of the current category: the tab filter (and, in support mode, the
	/// support memoria only), the search words, then the sort and its order. The entries are built
	/// over the next frames by the loaders.
	/// </summary>
	public void updateListData()
	{
		itemListParent.SetActive(true);
		clearItemCatalog();
		StopCoroutine("catalogCharaLoad");
		StopCoroutine("catalogItemLoad");
		StopCoroutine("catalogStockLoad");
		scrollReset();

		bool is_chara_list = isCharacterCategory(catalogCategory);
		FilterSortSet setting = MenuCommon.Sort.FilterSortSetting[(int)catalogCategory];
		dragSetting.changeDispAllFilter(isDispWeaponFilter || isDispJobSkillFilter);

		List<string> search_words = null;
		if (!string.IsNullOrEmpty(searchText))
		{
			search_words = new List<string>(searchText.Split(DelimiterChars, StringSplitOptions.RemoveEmptyEntries));
		}

		if (is_chara_list)
		{
			// Sorts that have no meaning for memoria fall back to the catalogue number.
			switch (setting.sort)
			{
			case SortType.None:
			case SortType.Memoria_Blank3:
			case SortType.Memoria_Blank4:
			case SortType.Memoria_Blank5:
			case SortType.Item_Critical:
			case SortType.Item_Element:
			case SortType.Item_Charge:
			case SortType.Item_SlotPlus:
			case SortType.Item_LimitBreak:
			case SortType.Item_Special:
				setting.sort = SortType.Memoria_Id;
				break;
			}
			setTab((int)setting.filter);
			List<SortClass_Memoria> sorted = listCharacters(setting, search_words);
			if (sorted.Count > 0)
			{
				StartCoroutine("catalogCharaLoad", sorted);
			}
		}
		else
		{
			if (setting.sort == SortType.None)
			{
				setting.sort = SortType.Memoria_Register;
			}
			setTab((int)setting.filter);
			if (setting.filter == FilterType.Memoria_Other)
			{
				// The last item tab lists the stocks.
				List<u_stock> stocks = new List<u_stock>();
				foreach (u_stock stock in MenuCommon.UserItem.Stock.Values)
				{
					if (stock.Num > 0)
					{
						stocks.Add(stock);
					}
				}
				stocks.Sort(MenuSort.MenuScripSort_DispID_Asc);
				if (stocks.Count > 0)
				{
					StartCoroutine("catalogStockLoad", stocks);
				}
			}
			else
			{
				List<SortClass_Item> sorted = listItems(setting, search_words);
				if (sorted.Count > 0)
				{
					StartCoroutine("catalogItemLoad", sorted);
				}
			}
		}

		// The order button shows the current direction.
		MainMenuScript.ListOrderButtonObject.transform.Find("Label").GetComponent<UILabel>().text = setting.is_reverse ? "逆順▲" : "正順▼";
	}

	/// <summary>The memoria of the current category that pass the tab filter and the search, sorted.</summary>
	List<SortClass_Memoria> listCharacters(FilterSortSet setting, List<string> search_words)
	{
		Dictionary<string, u_character> source = catalogCategory == MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter
			? MenuCommon.UserUnit.Chocobo : MenuCommon.UserUnit.PossData;
		// A material list leaves out the memoria it is for, as findRecipeMaterial does.
		u_character target = catalogCategory == MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion
			|| catalogCategory == MenuCommon.ItemCatalogCategory.SkillFusionMaterial
			|| catalogCategory == MenuCommon.ItemCatalogCategory.OverFusionMaterial
			|| catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial ? Menu_PartyScript.FusionTarget : null;
		List<SortClass_Memoria> sorted = new List<SortClass_Memoria>();
		foreach (KeyValuePair<string, u_character> pair in source)
		{
			u_character chara = pair.Value;
			m_unit_character unit = chara.getUnitData();
			if (search_words != null && !chara.checkSearch(search_words))
			{
				continue;
			}
			if (target != null && pair.Key == target.Id)
			{
				continue;
			}
			if (!passCharacterFilter(setting, chara, unit, isSupportMode))
			{
				continue;
			}
			sorted.Add(new SortClass_Memoria {
				Id = pair.Key, Lv = chara.Lv, No = unit.DispId,
				Hp = chara.Hp, Str = chara.Str, Int = chara.Int, Agi = chara.Agi, Luk = chara.Luk,
				Grade = unit.Grade, Kind = (Enum.CharaKind)unit.Kind, RegDate = chara.RegDate, Favorite = chara.Favorite,
				OverFusion = chara.OverFusionNum, OverFusionMax = unit.OverFusionLimit });
		}

		Comparison<SortClass_Memoria> compare = MenuSort.MenuCharaSort_ID_Asc;
		switch (setting.sort)
		{
		case SortType.Memoria_Favorite:		compare = MenuSort.MenuCharaSort_Favorite_Asc; break;
		case SortType.Memoria_Lv:			compare = MenuSort.MenuCharaSort_Lv_Des; break;
		case SortType.Memoria_Register:		compare = MenuSort.MenuCharaSort_RegDate_Asc; break;
		case SortType.Memoria_Hp:			compare = MenuSort.MenuCharaSort_HP_Des; break;
		case SortType.Memoria_Str:			compare = MenuSort.MenuCharaSort_Str_Des; break;
		case SortType.Memoria_Int:			compare = MenuSort.MenuCharaSort_Int_Des; break;
		case SortType.Memoria_Agi:			compare = MenuSort.MenuCharaSort_Agi_Des; break;
		case SortType.Memoria_Luk:			compare = MenuSort.MenuCharaSort_Luk_Des; break;
		case SortType.Memoria_Grade:		compare = MenuSort.MenuCharaSort_Grade_Des; break;
		case SortType.Memoria_Party:		compare = MenuSort.MenuCharaSort_Party; break;
		case SortType.Memoria_OverFusion:	compare = MenuSort.MenuCharaSort_OverFusion_Des; break;
		}
		sorted.Sort(compare);
		if (setting.is_reverse)
		{
			sorted.Reverse();
		}
		return sorted;
	}

	/// <summary>
	/// Tab filter of one memoria. Supports are listed only in support mode (help: all, premium,
	/// other); outside it, weapon and job-skill tabs honour the picked weapon / skill, premium
	/// keeps premium memoria, other keeps the material memoria.
	/// </summary>
	public static bool passCharacterFilter(FilterSortSet setting, u_character chara, m_unit_character unit, bool support_mode)
	{
		if (support_mode)
		{
			if (!unit.isSupport())
			{
				return false;
			}
			switch (setting.filter)
			{
			case FilterType.Support_Premium:	return unit.IsPremium;
			case FilterType.Support_Other:		return !string.IsNullOrEmpty(unit.MaterialInfo);
			}
			return true;
		}
		if (unit.isSupport())
		{
			return false;
		}
		bool is_material = !string.IsNullOrEmpty(unit.MaterialInfo);
		switch (setting.filter)
		{
		case FilterType.Memoria_Weapon:
			return !is_material && (setting.weapon < 0 || unit.StrWeapon.Contains(setting.weapon));
		case FilterType.Memoria_Job:
			return !is_material && !unit.IsPremium;
		case FilterType.Memoria_Premium:
			return !is_material && unit.IsPremium;
		case FilterType.Memoria_JobSkill:
			return !is_material && (setting.jobskill < 0 || chara.checkJobSkillTarget(setting.jobskill));
		case FilterType.Memoria_Other:
			return is_material;
		}
		return true;
	}

	/// <summary>The items that pass the tab filter and the search, sorted by the item meaning of the sort key.</summary>
	List<SortClass_Item> listItems(FilterSortSet setting, List<string> search_words)
	{
		Dictionary<string, u_item> source = new Dictionary<string, u_item>(MenuCommon.UserItem.PossData);
		if (catalogCategory == MenuCommon.ItemCatalogCategory.SelectSetGear)
		{
			// Gear taken off in the gear editor can be set again.
			foreach (KeyValuePair<string, u_item> pair in Menu_Gear.removeGears)
			{
				source[pair.Key] = pair.Value;
			}
		}
		// The alchemy's material list leaves out the weapon it is for.
		u_item target = catalogCategory == MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy ? Menu_PartyScript.AlchemyTarget : null;
		List<SortClass_Item> sorted = new List<SortClass_Item>();
		foreach (KeyValuePair<string, u_item> pair in source)
		{
			u_item item = pair.Value;
			if (search_words != null && !item.checkSearch(search_words))
			{
				continue;
			}
			if (target != null && pair.Key == target.Id)
			{
				continue;
			}
			if (!passItemFilter(setting, item))
			{
				continue;
			}
			// The gear list holds gear only, less the gear already set in this edit.
			if (catalogCategory == MenuCommon.ItemCatalogCategory.SelectSetGear && (item.Kind != (int)MasterData.ItemKind.Material
				|| MasterData.UnitMaterialData[item.Iid].GearData == null || Menu_Gear.gearEditTempEquips.Contains(pair.Key)))
			{
				continue;
			}
			sorted.Add(new SortClass_Item {
				Id = pair.Key, DispId = item.getDispID(), Lv = item.getSortLv(), Kind = item.Kind, Iid = item.Iid,
				Rare = item.getRare(), ExRare = item.getExRare(), AlcExp = item.getAlchemyExp(false),
				Hp = item.Hp, HpDef = item.getHpDefault(), HpRate = item.getHpRate(),
				Str = item.Str, StrDef = item.getStrDefault(), StrRate = item.getStrRate(),
				Int = item.Int, IntDef = item.getIntDefault(), IntRate = item.getIntRate(),
				Agi = item.Agi, AgiDef = item.getAgiDefault(), AgiRate = item.getAgiRate(),
				Luk = item.Luk, LukDef = item.getLukDefault(), LukRate = item.getLukRate(),
				Def = item.Def, DefDef = item.getDefDefault(), DefRate = item.getDefRate(),
				Mdef = item.Mdef, MdefDef = item.getMdefDefault(), MdefRate = item.getMdefRate(),
				Avoid = item.getAvoid(), Cri = item.getCritical(), Ele = item.getElement(), Fly = item.getElementFly(),
				Special = item.isSpecial(), Charge = item.getChargeCount(), SlotPlus = item.isSlotFree(),
				OwnerId = item.OwnerId, RegDate = item.RegDate, Favorite = item.Favorite,
				LimitBreak = item.getLimitBreakDamage(), IsGearEquip = item.isGearEquip() });
		}

		Comparison<SortClass_Item> compare = MenuSort.MenuItemSort_RegDate_Asc;
		switch (setting.sort)
		{
		case SortType.Memoria_Favorite:		compare = MenuSort.MenuItemSort_Favorite_Asc; break;
		case SortType.Memoria_Lv:			compare = MenuSort.MenuItemSort_Lv_Des; break;
		case SortType.Memoria_Id:			compare = MenuSort.MenuItemSort_Owned_Asc; break;		// 装備中
		case SortType.Memoria_Hp:			compare = MenuSort.MenuItemSort_Type_Asc; break;		// 種類
		case SortType.Memoria_Str:			compare = MenuSort.MenuItemSort_Rare_Des; break;		// レア
		case SortType.Memoria_Int:			compare = MenuSort.MenuItemSort_AlchemyExp_Des; break;	// 錬金経験値
		case SortType.Memoria_Agi:			compare = MenuSort.MenuItemSort_HP_Des; break;
		case SortType.Memoria_Luk:			compare = MenuSort.MenuItemSort_Str_Des; break;
		case SortType.Memoria_Grade:		compare = MenuSort.MenuItemSort_Int_Des; break;
		case SortType.Memoria_Party:		compare = MenuSort.MenuItemSort_Agi_Des; break;
		case SortType.Memoria_OverFusion:	compare = MenuSort.MenuItemSort_Luk_Des; break;
		case SortType.Memoria_Blank3:		compare = MenuSort.MenuItemSort_Def_Des; break;
		case SortType.Memoria_Blank4:		compare = MenuSort.MenuItemSort_Mdef_Des; break;
		case SortType.Memoria_Blank5:		compare = MenuSort.MenuItemSort_Avoid_Des; break;
		case SortType.Item_Critical:		compare = MenuSort.MenuItemSort_Critical_Des; break;
		case SortType.Item_Element:			compare = MenuSort.MenuItemSort_Element; break;
		case SortType.Item_Charge:			compare = MenuSort.MenuItemSort_Charge_Asc; break;
		case SortType.Item_SlotPlus:		compare = MenuSort.MenuItemSort_SlotPlus; break;
		case SortType.Item_LimitBreak:		compare = MenuSort.MenuItemSort_LimitBreak_Des; break;
		case SortType.Item_Special:			compare = MenuSort.MenuItemSort_Special; break;
		}
		sorted.Sort(compare);
		if (setting.is_reverse)
		{
			sorted.Reverse();
		}
		return sorted;
	}

	/// <summary>
	/// Tab filter of one item: weapon (of the picked weapon kind), ability without premium, premium
	/// ability, material.
	/// </summary>
	public static bool passItemFilter(FilterSortSet setting, u_item item)
	{
		switch (setting.filter)
		{
		case FilterType.Memoria_Weapon:
			return item.Kind == (int)MasterData.SlotItemKind.Weapon
				&& (setting.weapon < 0 || ((m_unit_weapon)item.getEquipData()).Kind == setting.weapon);
		case FilterType.Memoria_Job:
			return item.Kind == (int)MasterData.SlotItemKind.Ability && ((m_unit_ability)item.getEquipData()).Kind != (int)MasterData.AbilityType.Premium;
		case FilterType.Memoria_Premium:
			return item.Kind == (int)MasterData.SlotItemKind.Ability && ((m_unit_ability)item.getEquipData()).Kind == (int)MasterData.AbilityType.Premium;
		case FilterType.Memoria_JobSkill:
			return item.Kind == (int)MasterData.SlotItemKind.MaterialObject;
		}
		return true;
	}

	/// <summary>Search from the search box; a new search starts at the top.</summary>
	public void setSearchText(string text)
	{
		searchText = text;
		dragSetting.saveScroll("catalog" + (int)catalogCategory, 0.0f);
		updateListData();
	}

	/// <summary>
	/// Builds one item entry at grid position count: icon, rarity frame, level, favourite mark and
	/// the catalogue data. Only weapons, abilities and materials give an entry.
	/// </summary>
	public GameObject genItemObject(u_item item_data, int count)
	{
		switch ((MasterData.SlotItemKind)item_data.Kind)
		{
		case MasterData.SlotItemKind.Weapon:
		case MasterData.SlotItemKind.Ability:
		case MasterData.SlotItemKind.MaterialObject:
			break;
		default:
			return null;
		}
		GameObject obj = Instantiate(itemTemplate);
		obj.GetComponent<MenuItemUtility>().id = count;
		obj.GetComponent<CatalogItemOption>().ItemData = item_data;

		UISprite icon = obj.transform.Find("ItemIcon").GetComponent<UISprite>();
		icon.atlas = AssetLoader.GetItemAtlas();
		icon.spriteName = item_data.getIconName();
		obj.transform.Find("RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityFrameSprName(item_data);
		obj.transform.Find("Text_LvNum").GetComponent<UILabel>().text = item_data.Lv.ToString();
		obj.transform.Find("FavoriteMark").gameObject.SetActive(item_data.Favorite);
		obj.transform.Find("Window").GetComponent<UISprite>().spriteName = item_data.Favorite ? "Menu_MemoriaFrame_1" : "Menu_MemoriaFrame_0";
		obj.transform.Find("SellMark").gameObject.SetActive(IsSellMode && sellIDList != null && sellIDList.Contains(item_data.Id));
		obj.transform.Find("SelectMatMark").gameObject.SetActive(false);

		// Sell mode: favourites and equipped items cannot be chosen; the recycle list: favourites and
		// weapons with no learned ability (FavoriteSetting_Item's rules).
		DisableDisplayLabel label = obj.GetComponent<DisableDisplayLabel>();
		label.isEnabled = false;
		bool is_enabled = true;
		bool is_recycle = catalogCategory == MenuCommon.ItemCatalogCategory.RecycleWeapon;
		if (IsSellMode || is_recycle)
		{
			string reason = null;
			if (item_data.Favorite) reason = "お気に入り";
			else if (is_recycle && item_data.LearningAdditional.Count == 0) reason = "選択不可";
			else if (!is_recycle && (item_data.isLeaderItem() || !string.IsNullOrEmpty(item_data.OwnerId) || MenuCommon.isPartyEquipItem(item_data.Id))) reason = "装備中";
			if (reason != null)
			{
				label.isEnabled = true;
				label.reason = reason;
				is_enabled = false;
			}
		}
		obj.GetComponent<ItemTemplateEnabledManager>().setEnabled(is_enabled);
		return obj;
	}

	/// <summary>The entry built for list position id, or null.</summary>
	GameObject findEntry(int id)
	{
		foreach (GameObject obj in itemData)
		{
			if (obj != null && obj.GetComponent<MenuItemUtility>().id == id)
			{
				return obj;
			}
		}
		return null;
	}

	/// <summary>Gil and points one entry sells for.</summary>
	public static void getSellValue(CatalogItemOption option, out int price, out int point)
	{
		price = 0;
		point = 0;
		if (option.CharacterStatus != null)
		{
			m_unit_character unit = option.CharacterStatus.getUnitData();
			price = unit.SellPrice;
			point = unit.MogPoint;
		}
		else if (option.ItemData != null)
		{
			switch ((MasterData.SlotItemKind)option.ItemData.Kind)
			{
			case MasterData.SlotItemKind.Weapon:			price = MasterData.UnitWeaponData[option.ItemData.Iid].SellPrice; break;
			case MasterData.SlotItemKind.Ability:			price = MasterData.UnitAbilityData[option.ItemData.Iid].SellPrice; break;
			case MasterData.SlotItemKind.MaterialObject:	price = MasterData.UnitMaterialData[option.ItemData.Iid].SellPrice; break;
			}
		}
	}

	/// <summary>
	/// Sell mode: toggles entry id in the sell list (is_release only takes it out), shows its
	/// mark and updates the totals. A memoria that is a favourite, leader or party member, or may
	/// not be sold, is refused.
	/// </summary>
	public void setSellMark(int id, bool is_character, bool is_release = false)
	{
		GameObject obj = findEntry(id);
		if (obj == null || sellIDList == null)
		{
			return;
		}
		CatalogItemOption option = obj.GetComponent<CatalogItemOption>();
		string data_id = is_character ? option.CharacterStatus.Id : option.ItemData.Id;
		if (sellIDList.Contains(data_id))
		{
			sellIDList.Remove(data_id);
		}
		else if (!is_release)
		{
			if (is_character)
			{
				u_character chara = option.CharacterStatus;
				if (chara.Favorite || chara.isLeader() || chara.isPartyMember() || chara.isGilgamesh() || chara.getUnitData().Unsellable)
				{
					return;
				}
			}
			else if (option.ItemData.Favorite)
			{
				return;
			}
			sellIDList.Add(data_id);
		}
		obj.transform.Find("SellMark").gameObject.SetActive(sellIDList.Contains(data_id));
		checkSellItemList();
	}

	/// <summary>Recounts the sell totals from the sell list and shows them.</summary>
	public void checkSellItemList()
	{
		int price = 0;
		int point = 0;
		if (sellIDList != null)
		{
			foreach (GameObject obj in itemData)
			{
				CatalogItemOption option = obj != null ? obj.GetComponent<CatalogItemOption>() : null;
				if (option == null)
				{
					continue;
				}
				string data_id = option.CharacterStatus != null ? option.CharacterStatus.Id : (option.ItemData != null ? option.ItemData.Id : null);
				if (data_id != null && sellIDList.Contains(data_id))
				{
					int p, q;
					getSellValue(option, out p, out q);
					price += p;
					point += q;
				}
			}
		}
		Menu_PartyScript.SellPrice = price;
		Menu_PartyScript.SellPoint = point;
		MainMenuScript.updateSellPrice(price, point, sellIDList != null ? sellIDList.Count : 0);
	}

	/// <summary>
	/// Material lists: toggles entry id in the pending material slots (is_release only takes it
	/// out) and shows its mark; a full set of ten takes no more.
	/// </summary>
	public void setSelectMaterialMark(int id, bool is_character, bool is_release = false)
	{
		GameObject obj = findEntry(id);
		if (obj == null || Menu_PartyScript.TempMaterialBox == null)
		{
			return;
		}
		CatalogItemOption option = obj.GetComponent<CatalogItemOption>();
		string data_id = is_character ? option.CharacterStatus.Id : option.ItemData.Id;
		int index = Menu_PartyScript.isAlreadySelectedTempMaterialBox(data_id, is_character);
		if (index != -1)
		{
			Menu_PartyScript.TempMaterialBox[index] = null;
		}
		else if (!is_release)
		{
			for (int i = 0; i < 10; i++)
			{
				if (Menu_PartyScript.TempMaterialBox[i] == null)
				{
					RecipeMaterial material = new RecipeMaterial();
					material.IsCharacter = is_character;
					material.IsItem = !is_character;
					material.CharacterData = is_character ? option.CharacterStatus : null;
					material.ItemData = is_character ? null : option.ItemData;
					Menu_PartyScript.TempMaterialBox[i] = material;
					break;
				}
			}
		}
		checkEnableItemInList();
		if (catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial)
		{
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().plusFusionMatWindow.statusUpdate();
		}
	}

	/// <summary>Shows the material mark on every entry picked in the pending material slots.</summary>
	public void checkEnableItemInList()
	{
		if (Menu_PartyScript.TempMaterialBox == null)
		{
			return;
		}
		foreach (GameObject obj in itemData)
		{
			if (obj == null)
			{
				continue;
			}
			CatalogItemOption option = obj.GetComponent<CatalogItemOption>();
			Transform mark = obj.transform.Find("SelectMatMark");
			if (option == null || mark == null)
			{
				continue;
			}
			bool selected = false;
			if (option.CharacterStatus != null)
			{
				selected = Menu_PartyScript.isAlreadySelectedTempMaterialBox(option.CharacterStatus.Id, true) != -1;
			}
			else if (option.ItemData != null)
			{
				selected = Menu_PartyScript.isAlreadySelectedTempMaterialBox(option.ItemData.Id, false) != -1;
			}
			mark.gameObject.SetActive(selected);
		}
	}
}
