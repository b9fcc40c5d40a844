/*
 * An id, a name and four integers, Rate, Param, Rate2 and Rate3; no logic.
 */
using System;

/// <summary>
/// m_unit_slot table row.
/// </summary>
public class m_unit_slot
{
	public m_unit_slot()
	{
	}

	public int Id { get; set; }
	public string Name { get; set; }
	public int Rate { get; set; }
	public int Param { get; set; }
	public int Rate2 { get; set; }
	public int Rate3 { get; set; }
}
