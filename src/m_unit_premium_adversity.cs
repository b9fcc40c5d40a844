/*
 * An id and three integer values, HpRate, Damage and Cid; no behaviour.
 */
using System;

/// <summary>
/// m_unit_premium_adversity table row.
/// </summary>
public class m_unit_premium_adversity
{
	public m_unit_premium_adversity()
	{
	}

	public int Id { get; set; }
	public int HpRate { get; set; }
	public int Damage { get; set; }
	public int Cid { get; set; }
}
