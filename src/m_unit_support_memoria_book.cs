using System;

/// <summary>
/// m_unit_support_memoria_book table row.
/// </summary>
public class m_unit_support_memoria_book
{
	public m_unit_support_memoria_book()
	{
	}

}
