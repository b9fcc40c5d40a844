/*
 * Holds one ability option row: an id and six int parameters, param0 to param5, whose meaning this
 * class leaves to its callers.
 */
using System;

/// <summary>
/// m_unit_ability_option table row.
/// </summary>
public class m_unit_ability_option
{
	public m_unit_ability_option()
	{
	}

	public int Id { get; set; }
	public int param0 { get; set; }
	public int param1 { get; set; }
	public int param2 { get; set; }
	public int param3 { get; set; }
	public int param4 { get; set; }
	public int param5 { get; set; }
}
