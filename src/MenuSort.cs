/*
 * Comparison functions in the shape of Comparison<T> for ordering character, item, stock, quest
 * and quest-reward lists in the menus. Each returns a negative value when a goes first, a positive
 * value when b goes first, and zero when the two are equal. Descending variants subtract a's key
 * from b's. Most fall back to a tie-breaker, either MenuCharaSort_ID_Asc or MenuItemSort_Type_Asc,
 * so equal keys still get a fixed order. The party and owned comparers read shared state from
 * MenuCommon, Menu_PartyScript and Menu_ChocoboParty, so their results depend on the party
 * selected when the sort runs.
 */
using System;

public class MenuSort
{


	
	/// <summary>
	/// Ascending by No. For example, No 3 against No 7 gives -4, so 3 goes first. Every character
	/// tie-breaker ends here.
	/// </summary>
	public static int MenuCharaSort_ID_Asc(SortClass_Memoria a, SortClass_Memoria b) {
		return a.No - b.No;
	}
	
	/// <summary>
	/// Higher level goes first because b.Lv - a.Lv is returned, and equal levels fall back to
	/// ascending No. The Hp, Str, Int, Agi and Luk comparers below follow the same pattern.
	/// </summary>
	public static int MenuCharaSort_Lv_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Lv == b.Lv)
			return MenuCharaSort_ID_Asc(a, b);
		return b.Lv - a.Lv;
	}
	
	public static int MenuCharaSort_HP_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Hp == b.Hp)
			return MenuCharaSort_ID_Asc(a, b);
		return b.Hp - a.Hp;
	}
	
	public static int MenuCharaSort_Str_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Str == b.Str)
			return MenuCharaSort_ID_Asc(a, b);
		return b.Str - a.Str;
	}

	public static int MenuCharaSort_Int_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Int == b.Int)
			return MenuCharaSort_ID_Asc(a, b);
		return b.Int - a.Int;
	}

	public static int MenuCharaSort_Agi_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Agi == b.Agi)
			return MenuCharaSort_ID_Asc(a, b);
		return b.Agi - a.Agi;
	}

	public static int MenuCharaSort_Luk_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Luk == b.Luk)
			return MenuCharaSort_ID_Asc(a, b);
		return b.Luk - a.Luk;
	}	
	
	/// <summary>
	/// Favorites come before non-favorites. When both or neither are favorites, ascending No
	/// decides.
	/// </summary>
	public static int MenuCharaSort_Favorite_Asc(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Favorite && b.Favorite || (!a.Favorite && !b.Favorite))
			return MenuCharaSort_ID_Asc(a, b);
		if (a.Favorite)
			return -1;
		if (b.Favorite)
			return 1;
		return 0;
	}
	
	/// <summary>
	/// The newer registration date goes first because b's date is compared to a's, and equal dates
	/// fall back to ascending No. If either date is null, the pair counts as equal and No is not
	/// consulted.
	/// </summary>
	public static int MenuCharaSort_RegDate_Asc(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.RegDate.HasValue && b.RegDate.HasValue) {
			int ret = b.RegDate.Value.CompareTo(a.RegDate.Value);
			if (ret == 0)
				return MenuCharaSort_ID_Asc(a, b);
			return ret;
		}
		return 0;
	}

	/// <summary>
	/// Outside the chocobo dungeon, members of the current preset party come first, ordered by the
	/// slot that isPresetPartyMember returns; -1 means the character is not in that party. For
	/// example, a in slot 2 and b in slot 0 gives 2 - 0 = 2, so b goes first.
	/// </summary>
	public static int MenuCharaSort_Party(SortClass_Memoria a, SortClass_Memoria b) {
		if (!Menu_PartyScript.IsChocoboDungeon) {
			int party_num_a = MenuCommon.isPresetPartyMember(MenuCommon.UserUnit.CurrentPartyNo, a.Id);
			int party_num_b = MenuCommon.isPresetPartyMember(MenuCommon.UserUnit.CurrentPartyNo, b.Id);
			if (party_num_a == -1 && party_num_b == -1) {
				// When neither character is in the current party, parties 0 to 4 are scanned in
				// order, skipping the current one. The first party that holds either character
				// decides the order, and if no party holds either, ascending No decides.
				for (int i = 0; i < 5; ++i) {
					if (i == MenuCommon.UserUnit.CurrentPartyNo)
						continue;
					party_num_a = MenuCommon.isPresetPartyMember(i, a.Id);
					party_num_b = MenuCommon.isPresetPartyMember(i, b.Id);
					if (party_num_a == -1 && party_num_b == -1)
						continue;
					if (party_num_a != -1 && party_num_b != -1)
						return party_num_a - party_num_b;
					if (party_num_a != -1)
						return -1;
					return 1;
				}
				return MenuCharaSort_ID_Asc(a, b);
			}
			else {
				if (party_num_a != -1 && party_num_b != -1)
					return party_num_a - party_num_b;
				if (party_num_a != -1)
					return -1;
				return 1;
			}
		}
		// In the chocobo dungeon, the order comes from the slot index in the first five entries of
		// ChocoboEdit.TempParty. If an id appears more than once, the last matching slot counts.
		// Characters in no slot follow those in a slot.
		int ch_party_num_a = -1;
		int ch_party_num_b = -1;
		for (int i = 0; i < 5; ++i) {
			if (a.Id == Menu_ChocoboParty.ChocoboEdit.TempParty[i])
				ch_party_num_a = i;
			if (b.Id == Menu_ChocoboParty.ChocoboEdit.TempParty[i])
				ch_party_num_b = i;
		}
		if (ch_party_num_a == -1 && ch_party_num_b == -1)
			return MenuCharaSort_ID_Asc(a, b);
		if (ch_party_num_a != -1 && ch_party_num_b != -1)
			return ch_party_num_a - ch_party_num_b;
		if (ch_party_num_a != -1)
			return -1;
		return 1;
	}

	/// <summary>
	/// Ch23 ranks first, then Premium, then Chocobo, then every other kind by descending Grade. Two
	/// characters of the same special kind, or of equal grade, go to descending level and then to
	/// No.
	/// </summary>
	public static int MenuCharaSort_Grade_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.Kind == Enum.CharaKind.Chocobo && b.Kind == Enum.CharaKind.Chocobo || (a.Kind == Enum.CharaKind.Ch23 && b.Kind == Enum.CharaKind.Ch23) || (a.Kind == Enum.CharaKind.Premium && b.Kind == Enum.CharaKind.Premium))
			return MenuCharaSort_Lv_Des(a, b);
		if (a.Kind == Enum.CharaKind.Ch23)
			return -1;
		if (b.Kind == Enum.CharaKind.Ch23)
			return 1;
		if (a.Kind == Enum.CharaKind.Premium)
			return -1;
		if (b.Kind == Enum.CharaKind.Premium)
			return 1;
		if (a.Kind == Enum.CharaKind.Chocobo)
			return -1;
		if (b.Kind == Enum.CharaKind.Chocobo)
			return 1;
		if (a.Grade == b.Grade)
			return MenuCharaSort_Lv_Des(a, b);
		return b.Grade - a.Grade;
	}
	
	/// <summary>
	/// Higher OverFusion goes first, then higher OverFusionMax, then the level comparer.
	/// </summary>
	public static int MenuCharaSort_OverFusion_Des(SortClass_Memoria a, SortClass_Memoria b) {
		if (a.OverFusion == b.OverFusion) {
			if (a.OverFusionMax == b.OverFusionMax)
				return MenuCharaSort_Lv_Des(a, b);
			return b.OverFusionMax - a.OverFusionMax;
		}
		return b.OverFusion - a.OverFusion;
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Base item order: ascending DispId, then ascending Kind, then ascending AbiType (only within
	/// Kind 2), then ascending Iid. Every item tie-breaker below ends here.
	/// </summary>
	public static int MenuItemSort_Type_Asc(SortClass_Item a, SortClass_Item b) {
		if (a.DispId == b.DispId) {
			if (a.Kind == b.Kind) {
				if (a.Kind == 2) {
					if (a.AbiType == b.AbiType)
						return a.Iid - b.Iid;
					return a.AbiType - b.AbiType;
				}
				else
					return a.Iid - b.Iid;
			}
			return a.Kind - b.Kind;
		}
		return a.DispId - b.DispId;
	}
	
	/// <summary>
	/// ExRare outranks Rare. Both sort in descending order, and full ties use the type order.
	/// </summary>
	public static int MenuItemSort_Rare_Des(SortClass_Item a, SortClass_Item b) {
		if (a.ExRare == b.ExRare) {
			if (a.Rare == b.Rare)
				return MenuItemSort_Type_Asc(a, b);
			return b.Rare - a.Rare;
		}
		return b.ExRare - a.ExRare;
	}
	
	/// <summary>
	/// Works like the character date sort, except that equal dates return zero instead of going to
	/// the type order.
	/// </summary>
	public static int MenuItemSort_RegDate_Asc(SortClass_Item a, SortClass_Item b) {
		if (a.RegDate.HasValue && b.RegDate.HasValue) {
			return b.RegDate.Value.CompareTo(a.RegDate.Value);
		}
		return 0;
	}	
	
	public static int MenuItemSort_Lv_Des(SortClass_Item a, SortClass_Item b) {
		if (a.Lv == b.Lv)
			return MenuItemSort_Type_Asc(a, b);
		return b.Lv - a.Lv;
	}
	
	/// <summary>
	/// Items equipped in the current preset party come first, ordered by the index from
	/// getPartyEquipItemIndex, with the type order breaking index ties. Otherwise parties 0 to 4
	/// are scanned in order, and the first party that equips either item decides in the same way.
	/// Items still undecided are split by OwnerId: a non-empty OwnerId goes before an empty one,
	/// and the type order applies within each group.
	/// </summary>
	public static int MenuItemSort_Owned_Asc(SortClass_Item a, SortClass_Item b) {
		bool _isEquipped_Current_Party;
		bool _isEquipped_Other_Party;
		// Despite their names, the two flags hold whether a and whether b, respectively, are
		// equipped in the party being checked.
		_isEquipped_Current_Party = MenuCommon.isPresetEquip(MenuCommon.UserUnit.CurrentPartyNo, a.Id);
		_isEquipped_Other_Party = MenuCommon.isPresetEquip(MenuCommon.UserUnit.CurrentPartyNo, b.Id);
		if (_isEquipped_Current_Party && _isEquipped_Other_Party) {
			int index_a = MenuCommon.getPartyEquipItemIndex(MenuCommon.UserUnit.CurrentPartyNo, a.Id);
			int index_b = MenuCommon.getPartyEquipItemIndex(MenuCommon.UserUnit.CurrentPartyNo, b.Id);
			if (index_a == index_b)
				return MenuItemSort_Type_Asc(a, b);
			return index_a - index_b;
		}
		if (_isEquipped_Current_Party)
			return -1;
		if (_isEquipped_Other_Party)
			return 1;
		for(int i = 0; i < 5; i++) {
			if(i != MenuCommon.UserUnit.CurrentPartyNo){
				_isEquipped_Current_Party = MenuCommon.isPresetEquip(i, a.Id);
				_isEquipped_Other_Party = MenuCommon.isPresetEquip(i, b.Id);
				if (_isEquipped_Current_Party && _isEquipped_Other_Party) {
					int index_a = MenuCommon.getPartyEquipItemIndex(i, a.Id);
					int index_b = MenuCommon.getPartyEquipItemIndex(i, b.Id);
					if (index_a == index_b)
						return MenuItemSort_Type_Asc(a, b);
					return index_a - index_b;
				}
				if (_isEquipped_Current_Party)
					return -1;
				if (_isEquipped_Other_Party)
					return 1;
			}
		}

		if (String.IsNullOrEmpty(a.OwnerId) && String.IsNullOrEmpty(b.OwnerId) || (!String.IsNullOrEmpty(a.OwnerId) && !String.IsNullOrEmpty(b.OwnerId)))
			return MenuItemSort_Type_Asc(a, b);
		if (String.IsNullOrEmpty(a.OwnerId))
			return 1;
		if (String.IsNullOrEmpty(b.OwnerId))
			return -1;
		return 0;
	}
	
	public static int MenuItemSort_AlchemyExp_Des(SortClass_Item a, SortClass_Item b) {
		int ret = b.AlcExp - a.AlcExp;
		if (ret == 0)
			return MenuItemSort_Type_Asc(a, b);
		return ret;
	}
	
	public static int MenuItemSort_Favorite_Asc(SortClass_Item a, SortClass_Item b) {
		if (a.Favorite && b.Favorite || (!a.Favorite && !b.Favorite))
			return MenuItemSort_Type_Asc(a, b);
		if (a.Favorite)
			return -1;
		if (b.Favorite)
			return 1;
		return 0;
	}
	
	public static int MenuItemSort_HP_Des(SortClass_Item a, SortClass_Item b) {
		// For Kind 2 items that are not IsGearEquip, the value starts at 0. A value of 0 falls
		// back to HpDef and, if that is also 0, to HpRate. For example, a Kind 2 item that is not
		// gear-equipped, with HpDef 0 and HpRate 15, compares as 15. The Str, Int, Agi, Luk, Def
		// and Mdef comparers below repeat this scheme.
		int hp_a = a.Kind != 2 || a.IsGearEquip ? a.Hp : 0;
		int hp_b = b.Kind != 2 || b.IsGearEquip ? b.Hp : 0;
		if (hp_a == 0)
			hp_a = a.HpDef;
		if (hp_a == 0)
			hp_a = a.HpRate;
		if (hp_b == 0)
			hp_b = b.HpDef;
		if (hp_b == 0)
			hp_b = b.HpRate;
		if (hp_a == hp_b)
			return MenuItemSort_Type_Asc(a, b);
		return hp_b - hp_a;
	}
	
	public static int MenuItemSort_Str_Des(SortClass_Item a, SortClass_Item b) {
		int str_a = a.Kind != 2 || a.IsGearEquip ? a.Str : 0;
		int str_b = b.Kind != 2 || b.IsGearEquip ? b.Str : 0;
		if (str_a == 0)
			str_a = a.StrDef;
		if (str_a == 0)
			str_a = a.StrRate;
		if (str_b == 0)
			str_b = b.StrDef;
		if (str_b == 0)
			str_b = b.StrRate;
		if (str_a == str_b)
			return MenuItemSort_Type_Asc(a, b);
		return str_b - str_a;
	}
	
	public static int MenuItemSort_Int_Des(SortClass_Item a, SortClass_Item b) {
		int int_a = a.Kind != 2 || a.IsGearEquip ? a.Int : 0;
		int int_b = b.Kind != 2 || b.IsGearEquip ? b.Int : 0;
		if (int_a == 0)
			int_a = a.IntDef;
		if (int_a == 0)
			int_a = a.IntRate;
		if (int_b == 0)
			int_b = b.IntDef;
		if (int_b == 0)
			int_b = b.IntRate;
		if (int_a == int_b)
			return MenuItemSort_Type_Asc(a, b);
		return int_b - int_a;
	}
	
	public static int MenuItemSort_Agi_Des(SortClass_Item a, SortClass_Item b) {
		int agi_a = a.Kind != 2 || a.IsGearEquip ? a.Agi : 0;
		int agi_b = b.Kind != 2 || b.IsGearEquip ? b.Agi : 0;
		if (agi_a == 0)
			agi_a = a.AgiDef;
		if (agi_a == 0)
			agi_a = a.AgiRate;
		if (agi_b == 0)
			agi_b = b.AgiDef;
		if (agi_b == 0)
			agi_b = b.AgiRate;
		if (agi_a == agi_b)
			return MenuItemSort_Type_Asc(a, b);
		return agi_b - agi_a;
	}
	
	public static int MenuItemSort_Luk_Des(SortClass_Item a, SortClass_Item b) {
		int luk_a = a.Kind != 2 || a.IsGearEquip ? a.Luk : 0;
		int luk_b = b.Kind != 2 || b.IsGearEquip ? b.Luk : 0;
		if (luk_a == 0)
			luk_a = a.LukDef;
		if (luk_a == 0)
			luk_a = a.LukRate;
		if (luk_b == 0)
			luk_b = b.LukDef;
		if (luk_b == 0)
			luk_b = b.LukRate;
		if (luk_a == luk_b)
			return MenuItemSort_Type_Asc(a, b);
		return luk_b - luk_a;
	}
	
	public static int MenuItemSort_Def_Des(SortClass_Item a, SortClass_Item b) {
		int def_a = a.Kind != 2 || a.IsGearEquip ? a.Def : 0;
		int def_b = b.Kind != 2 || b.IsGearEquip ? b.Def : 0;
		if (def_a == 0)
			def_a = a.DefDef;
		if (def_a == 0)
			def_a = a.DefRate;
		if (def_b == 0)
			def_b = b.DefDef;
		if (def_b == 0)
			def_b = b.DefRate;
		if (def_a == def_b)
			return MenuItemSort_Type_Asc(a, b);
		return def_b - def_a;
	}
	
	public static int MenuItemSort_Mdef_Des(SortClass_Item a, SortClass_Item b) {
		int mdef_a = a.Kind != 2 || a.IsGearEquip ? a.Mdef : 0;
		int mdef_b = b.Kind != 2 || b.IsGearEquip ? b.Mdef : 0;
		if (mdef_a == 0)
			mdef_a = a.MdefDef;
		if (mdef_a == 0)
			mdef_a = a.MdefRate;
		if (mdef_b == 0)
			mdef_b = b.MdefDef;
		if (mdef_b == 0)
			mdef_b = b.MdefRate;
		if (mdef_a == mdef_b)
			return MenuItemSort_Type_Asc(a, b);
		return mdef_b - mdef_a;
	}
	
	/// <summary>
	/// Higher Charge goes first because b.Charge - a.Charge is returned, and ties use the type
	/// order.
	/// </summary>
	public static int MenuItemSort_Charge_Asc(SortClass_Item a, SortClass_Item b) {
		if (a.Charge == b.Charge)
			return MenuItemSort_Type_Asc(a, b);
		return b.Charge - a.Charge;
	}
	
	public static int MenuItemSort_Avoid_Des(SortClass_Item a, SortClass_Item b) {
		if (a.Avoid == b.Avoid)
			return MenuItemSort_Type_Asc(a, b);
		return b.Avoid - a.Avoid;
	}
	
	public static int MenuItemSort_Critical_Des(SortClass_Item a, SortClass_Item b) {
		if (a.Cri == b.Cri)
			return MenuItemSort_Type_Asc(a, b);
		return b.Cri - a.Cri;
	}
	
	/// <summary>
	/// Walks the eight element flags in index order. At the first index where either item has the
	/// flag, sharing it means the type order decides; otherwise the item that has it goes first. If
	/// neither item has any element, the Fly flags decide in the same way, and then the type order.
	/// </summary>
	public static int MenuItemSort_Element(SortClass_Item a, SortClass_Item b){
		for(int i = 0; i < 8; i++) {
			if(a.Ele[i] && b.Ele[i])
			return MenuItemSort_Type_Asc(a, b);
		if (a.Ele[i])
			return -1;
		if (b.Ele[i])
			return 1;
		}
		if (a.Fly && b.Fly || (!a.Fly && !b.Fly))
			return MenuItemSort_Type_Asc(a, b);
		if (a.Fly)
			return -1;
		if (b.Fly)
			return 1;
		return 0;
	}
	
	/// <summary>
	/// Items with SlotPlus go first, and the same flag on both items means the type order decides.
	/// </summary>
	public static int MenuItemSort_SlotPlus(SortClass_Item a, SortClass_Item b) {
		if (a.SlotPlus && b.SlotPlus || (!a.SlotPlus && !b.SlotPlus))
			return MenuItemSort_Type_Asc(a, b);
		if (a.SlotPlus)
			return -1;
		if (b.SlotPlus)
			return 1;
		return 0;
	}
	
	/// <summary>
	/// Higher LimitBreak goes first, and ties use the type order.
	/// </summary>
	public static int MenuItemSort_LimitBreak_Des(SortClass_Item a, SortClass_Item b) {
		if (a.LimitBreak == b.LimitBreak)
			return MenuItemSort_Type_Asc(a, b);
		return b.LimitBreak - a.LimitBreak;
	}
	
	/// <summary>
	/// Special items go first, and the same flag on both items means the type order decides.
	/// </summary>
	public static int MenuItemSort_Special(SortClass_Item a, SortClass_Item b) {
		if (a.Special && b.Special || (!a.Special && !b.Special))
			return MenuItemSort_Type_Asc(a, b);
		if (a.Special)
			return -1;
		if (b.Special)
			return 1;
		return 0;
	}

	/// <summary>
	/// Ascending by the Id of the stock data that each u_stock returns from getStockData.
	/// </summary>
	public static int MenuScripSort_ID_Asc(u_stock a, u_stock b) {
		m_unit_stock _stock_a = a.getStockData();
		m_unit_stock _stock_b = b.getStockData();
		return _stock_a.Id - _stock_b.Id;
	}

	/// <summary>
	/// Ascending DispId, with ties going to ascending Id.
	/// </summary>
	public static int MenuScripSort_DispID_Asc(u_stock a, u_stock b) {
		m_unit_stock _stock_a = a.getStockData();
		m_unit_stock _stock_b = b.getStockData();
		if (_stock_a.DispId == _stock_b.DispId) {
			return MenuScripSort_ID_Asc(a, b);
		}
		return _stock_a.DispId - _stock_b.DispId;
	}
	
	/// <summary>
	/// Quests whose Gid equals Define.NEW_TUTORIAL_GID come before all others. Within that group,
	/// and within any shared Gid, ascending Lv decides; otherwise ascending Gid decides.
	/// </summary>
	public static int QuestSort_Group_Asc(m_quest a, m_quest b) {
		if (a.Gid == Define.NEW_TUTORIAL_GID && b.Gid == Define.NEW_TUTORIAL_GID)
		    return a.Lv - b.Lv;
		else if (a.Gid == Define.NEW_TUTORIAL_GID)
			return -1;
		else if (b.Gid == Define.NEW_TUTORIAL_GID)
			return 1;
		if (a.Gid == b.Gid) {
			return a.Lv - b.Lv;
		}
		return a.Gid - b.Gid;
	}
	
	/// <summary>
	/// Ascending Rare (lower first), then ascending numeric Type, then ascending Id.
	/// </summary>
	public static int DropItemSort(Menu_QuestScript.QuestRewardInfo a, Menu_QuestScript.QuestRewardInfo b) {
		if (a.Rare == b.Rare) {
			if(a.Type == b.Type)
				return a.Id - b.Id;
			return (int)a.Type - (int)b.Type;
		}
		return a.Rare - b.Rare;
	}
}
