using System;

/// <summary>
/// m_unit_chocobo_item_buff table row.
/// </summary>
public class m_unit_chocobo_item_buff
{
	public m_unit_chocobo_item_buff()
	{
	}

	public int Id { get; set; }
	public int ChocoboId { get; set; }
}
