/*
 * Holds an id, BreakNum, Damage, Cid and two numbered values Param0 and Param1; no logic.
 */
using System;

/// <summary>
/// m_unit_premium_break table row.
/// </summary>
public class m_unit_premium_break
{
	public m_unit_premium_break()
	{
	}

	public int Id { get; set; }
	public int BreakNum { get; set; }
	public int Damage { get; set; }
	public int Cid { get; set; }
	public int Param0 { get; set; }
	public int Param1 { get; set; }
}
