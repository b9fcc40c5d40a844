using System;

/// <summary>
/// m_unit_ability_offset table row.
/// </summary>
public class m_unit_ability_offset
{
	public m_unit_ability_offset()
	{
	}

	public int Id { get; set; }
	public int OfsX { get; set; }
	public int OfsY { get; set; }
}
