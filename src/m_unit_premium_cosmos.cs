/*
 * An id and three integers, BreakNum, Cid and Param, with no behaviour.
 */
using System;

/// <summary>
/// m_unit_premium_cosmos table row.
/// </summary>
public class m_unit_premium_cosmos
{
	public m_unit_premium_cosmos()
	{
	}

	public int Id { get; set; }
	public int BreakNum { get; set; }
	public int Cid { get; set; }
	public int Param { get; set; }
}
