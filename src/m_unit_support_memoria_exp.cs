/*
 * An id and a list of integers; the constructor creates the list, so a new row's LvList is empty,
 * not null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_support_memoria_exp table row.
/// </summary>
public class m_unit_support_memoria_exp
{
	public m_unit_support_memoria_exp()
	{
		LvList = new List<int>();
	}

	public int Id { get; set; }
	public List<int> LvList { get; set; }
}
