/*
 * Holds one premium skill recipe row: an id, a Gil value and a material id list that starts empty.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_recipe_premium_skill table row.
/// </summary>
public class m_recipe_premium_skill
{
	public m_recipe_premium_skill()
	{
		Mat = new List<int>();
	}

	public int Id { get; set; }
	public int Gil { get; set; }
	public List<int> Mat { get; set; }
}
