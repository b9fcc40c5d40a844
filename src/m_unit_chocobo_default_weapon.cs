/*
 * Holds one row that pairs a weapon id with a Difficult value and a Category value.
 */
using System;

/// <summary>
/// m_unit_chocobo_default_weapon table row.
/// </summary>
public class m_unit_chocobo_default_weapon
{
	public m_unit_chocobo_default_weapon()
	{
	}

	public int WeaponID { get; set; }
	public int Difficult { get; set; }
	public int Category { get; set; }
}
