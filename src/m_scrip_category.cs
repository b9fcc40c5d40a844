using System;

/// <summary>
/// m_scrip_category table row.
/// </summary>
public class m_scrip_category
{
	public m_scrip_category()
	{
	}

	public bool Notif { get; set; }
}
