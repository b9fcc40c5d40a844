using System;

/// <summary>
/// Sort key of one item in a catalog list; MenuSort's MenuItemSort_* compare these. Id is the
/// PossData key the list loads the item by. The *Def and *Rate values are the master base value
/// and the growth rate, used when the item's own value is 0.
/// </summary>
public class SortClass_Item
{
	public string Id { get; set; }
	public int DispId { get; set; }
	public int Lv { get; set; }
	/// <summary>u_item kind: 0 weapon, 2 ability, 3 material.</summary>
	public int Kind { get; set; }
	public int Iid { get; set; }
	/// <summary>Ability type, the tie-break between abilities of one DispId.</summary>
	public int AbiType { get; set; }
	public int Rare { get; set; }
	public int ExRare { get; set; }
	public int AlcExp { get; set; }
	public int Hp { get; set; }
	public int HpDef { get; set; }
	public int HpRate { get; set; }
	public int Str { get; set; }
	public int StrDef { get; set; }
	public int StrRate { get; set; }
	public int Int { get; set; }
	public int IntDef { get; set; }
	public int IntRate { get; set; }
	public int Agi { get; set; }
	public int AgiDef { get; set; }
	public int AgiRate { get; set; }
	public int Luk { get; set; }
	public int LukDef { get; set; }
	public int LukRate { get; set; }
	public int Def { get; set; }
	public int DefDef { get; set; }
	public int DefRate { get; set; }
	public int Mdef { get; set; }
	public int MdefDef { get; set; }
	public int MdefRate { get; set; }
	public int Avoid { get; set; }
	public int Cri { get; set; }
	/// <summary>Element flags, eight entries in element order.</summary>
	public bool[] Ele { get; set; }
	public bool Fly { get; set; }
	public bool Special { get; set; }
	public int Charge { get; set; }
	public bool SlotPlus { get; set; }
	public string OwnerId { get; set; }
	public DateTime? RegDate { get; set; }
	public bool Favorite { get; set; }
	public int LimitBreak { get; set; }
	public bool IsGearEquip { get; set; }
}
