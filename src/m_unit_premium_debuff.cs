/*
 * Holds an id and five integer values, Rate, Turn, Cid, Param and Limit; no logic.
 */
using System;

/// <summary>
/// m_unit_premium_debuff table row.
/// </summary>
public class m_unit_premium_debuff
{
	public m_unit_premium_debuff()
	{
	}

	public int Id { get; set; }
	public int Rate { get; set; }
	public int Turn { get; set; }
	public int Cid { get; set; }
	public int Param { get; set; }
	public int Limit { get; set; }
}
