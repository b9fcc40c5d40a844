/*
 * Holds one bonus row with no logic: integer fields QuestGid, QuestLv, UnitId, ItemType, ItemId
 * and WeaponId, and eleven float rates covering HP, drop, gil, exp, element and six stats.
 */
using System;

/// <summary>
/// m_unit_quest_bonus table row.
/// </summary>
public class m_unit_quest_bonus
{
	public m_unit_quest_bonus()
	{
	}

	public int Id { get; set; }
	public float HpRate { get; set; }
	public int QuestGid { get; set; }
	public int QuestLv { get; set; }
	public int UnitId { get; set; }
	public int ItemType { get; set; }
	public int ItemId { get; set; }
	public float DropRate { get; set; }
	public float GilRate { get; set; }
	public float ExpRate { get; set; }
	public float ElementRate { get; set; }
	public float StrRate { get; set; }
	public float IntrRate { get; set; }
	public float AgiRate { get; set; }
	public float LukRate { get; set; }
	public float DefRate { get; set; }
	public float MdefRate { get; set; }
	public int WeaponId { get; set; }
}
