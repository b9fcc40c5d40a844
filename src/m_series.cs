using System;

/// <summary>
/// m_series table row.
/// </summary>
public class m_series
{
	public m_series()
	{
	}

	public int Id { get; set; }
	public int Group { get; set; }
	public int No { get; set; }
}
