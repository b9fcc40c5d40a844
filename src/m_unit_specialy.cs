/*
 * Holds one row with no logic: unit and item ids, per-stat numbers, effect parameters mixed with
 * attribute values, a count and a bonus flag.
 */
using System;

/// <summary>
/// m_unit_specialy table row.
/// </summary>
public class m_unit_specialy
{
	public m_unit_specialy()
	{
	}

	public int Id { get; set; }
	public int UnitId { get; set; }
	public int HpNum { get; set; }
	public int ItemType { get; set; }
	public int ItemId { get; set; }
	public int StrNum { get; set; }
	public int IntNum { get; set; }
	public int AgiNum { get; set; }
	public int LukNum { get; set; }
	public int DefNum { get; set; }
	public int MdefNum { get; set; }
	/// <summary>
	/// EffectParam0 to EffectParam3 alternate with Attr1 to Attr4, and Attr5, Attr6 and AttrFly
	/// come after InvocCount, so fill and read them by name, not by position.
	/// </summary>
	public int EffectParam0 { get; set; }
	public int Attr1 { get; set; }
	public int EffectParam1 { get; set; }
	public int Attr2 { get; set; }
	public int EffectParam2 { get; set; }
	public int Attr3 { get; set; }
	public int EffectParam3 { get; set; }
	public int Attr4 { get; set; }
	public int InvocCount { get; set; }
	public int Attr5 { get; set; }
	public int Attr6 { get; set; }
	public int AttrFly { get; set; }
	public int CrtNum { get; set; }
	public int EvaNum { get; set; }
	public bool IsBonus { get; set; }
}
