using System;

/// <summary>
/// m_unit_premium_proc table row.
/// </summary>
public class m_unit_premium_proc
{
	public m_unit_premium_proc()
	{
	}

	public int Id { get; set; }
	public int HpRate { get; set; }
	public int ProcRate { get; set; }
}
