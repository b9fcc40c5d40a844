/*
 * Holds one instrument row: an id, a Wid, a level, int stat values and an Element array.
 */
using System;

/// <summary>
/// m_unit_instrument table row.
/// </summary>
public class m_unit_instrument
{
	public m_unit_instrument()
	{
	}

	public int Id { get; set; }
	public int Wid { get; set; }
	public int Lv { get; set; }
	public int Intr { get; set; }
	public int Str { get; set; }
	public int Agi { get; set; }
	public int Rec { get; set; }
	public int Luk { get; set; }
	public int Def { get; set; }
	public int Smn { get; set; }
	public int Mdef { get; set; }
	/// <summary>
	/// The constructor does not create this array, so it stays null until a reader sets it.
	/// </summary>
	public int[] Element { get; set; }
}
