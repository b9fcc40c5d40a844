/*
 * Holds Cid and six numbered values; the properties are declared out of numeric order, so match
 * them by name, not by position.
 */
using System;

/// <summary>
/// m_unit_premium_option table row.
/// </summary>
public class m_unit_premium_option
{
	public m_unit_premium_option()
	{
	}

	public int Cid { get; set; }
	public int Param0 { get; set; }
	public int Param3 { get; set; }
	public int Param1 { get; set; }
	public int Param4 { get; set; }
	public int Param5 { get; set; }
	public int Param2 { get; set; }
}
