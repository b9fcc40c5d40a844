/*
 * Holds an id, Cid, Param and six stat values with no logic; one is named Intr, where u_character
 * uses Int.
 */
using System;

/// <summary>
/// m_unit_premium_status table row.
/// </summary>
public class m_unit_premium_status
{
	public m_unit_premium_status()
	{
	}

	public int Id { get; set; }
	public int Cid { get; set; }
	public int Param { get; set; }
	public int Intr { get; set; }
	public int Str { get; set; }
	public int Agi { get; set; }
	public int Luk { get; set; }
	public int Def { get; set; }
	public int Mdef { get; set; }
}
