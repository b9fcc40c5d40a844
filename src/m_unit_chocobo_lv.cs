using System;

/// <summary>
/// m_unit_chocobo_lv table row.
/// </summary>
public class m_unit_chocobo_lv
{
	public m_unit_chocobo_lv()
	{
	}

	public int Exp { get; set; }
}
