using System;

/// <summary>
/// m_unit_chocobo_item table row.
/// </summary>
public class m_unit_chocobo_item
{
	public m_unit_chocobo_item()
	{
	}

	public int Type { get; set; }
	public string Name { get; set; }

	// 使用できるアイテムか (Type 0 is an item that is only carried).
	public bool checkUse()
	{
		return Type != 0;
	}
}
