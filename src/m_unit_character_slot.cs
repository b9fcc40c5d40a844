/*
 * Holds one character slot row: an id, a DefWeapon value and four slots, each given as an id with
 * a type value beside it.
 */
using System;

/// <summary>
/// m_unit_character_slot table row.
/// </summary>
public class m_unit_character_slot
{
	public m_unit_character_slot()
	{
	}

	public int Id { get; set; }
	public int DefWeapon { get; set; }
	public int Slot1Id { get; set; }
	public int Slot1Type { get; set; }
	public int Slot2Id { get; set; }
	public int Slot2Type { get; set; }
	public int Slot3Id { get; set; }
	public int Slot3Type { get; set; }
	public int Slot4Id { get; set; }
	public int Slot4Type { get; set; }
}
