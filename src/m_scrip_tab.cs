using System;

/// <summary>
/// m_scrip_tab table row.
/// </summary>
public class m_scrip_tab
{
	public m_scrip_tab()
	{
	}

	public string Name { get; set; }
}
