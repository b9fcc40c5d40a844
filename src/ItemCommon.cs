/// <summary>
/// Adding items the server has granted to the user's local item list.
/// </summary>
public static class ItemCommon
{
	/// <summary>
	/// Stores a newly granted weapon, ability or material as a level-1 u_item with id (the
	/// server's item id) in MenuCommon.UserItem.PossData. Weapons take their stats from the weapon
	/// master; abilities and materials keep the default stats. ownerId and equipSlot say who
	/// wears it (empty and 0 for nobody). num is the granted count: each u_item is one piece, so
	/// the server sends one id per piece and num is 1. Any other type is not an item and is
	/// skipped.
	/// </summary>
	public static u_item AddItemDefault(Define.eItemType type, int iid, int num, string id, string ownerId, int equipSlot)
	{
		int kind;
		switch (type)
		{
		case Define.eItemType.weapon:	kind = 0; break;
		case Define.eItemType.ability:	kind = 2; break;
		case Define.eItemType.material:	kind = 3; break;
		default:
			Utility.Log("ItemCommon.AddItemDefault: not an item type " + type + " iid " + iid);
			return null;
		}

		u_item item = new u_item();
		item.Id = id;
		item.Uid = 0;
		item.Iid = iid;
		item.Kind = kind;
		item.Exp = 0;
		item.Lv = 1;
		item.OwnerId = ownerId ?? string.Empty;
		item.EquipSlot = equipSlot;
		item.RegDate = System.DateTime.Now;
		if (type == Define.eItemType.weapon && MasterData.UnitWeaponData != null && MasterData.UnitWeaponData.ContainsKey(iid))
		{
			m_unit_weapon weapon = MasterData.UnitWeaponData[iid];
			item.Hp = weapon.Hp;
			item.Str = weapon.Str;
			item.Int = weapon.Int;
			item.Agi = weapon.Agi;
			item.Luk = weapon.Luk;
			item.Def = weapon.Def;
			item.Mdef = weapon.Mdef;
		}
		// A repeated id replaces the stored entry instead of throwing.
		MenuCommon.UserItem.PossData[item.Id] = item;
		Utility.Log("ItemCommon.AddItemDefault: " + type + " iid " + iid + " x" + num + " id " + id);
		return item;
	}
}
