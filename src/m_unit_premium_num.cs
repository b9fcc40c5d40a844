using System;

/// <summary>
/// m_unit_premium_num table row.
/// </summary>
public class m_unit_premium_num
{
	public m_unit_premium_num()
	{
	}

	public int Id { get; set; }
	public int PlayNum { get; set; }
	public int Rate { get; set; }
	public int Cid { get; set; }
}
