using System;

/// <summary>
/// m_unit_aura table row.
/// </summary>
public class m_unit_aura
{
	public m_unit_aura()
	{
	}

	public int Id { get; set; }
	public int Aid { get; set; }
	public int Lv { get; set; }
	public int Param { get; set; }
}
