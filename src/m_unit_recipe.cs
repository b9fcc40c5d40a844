using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_recipe table row.
/// </summary>
public class m_unit_recipe
{
	public m_unit_recipe()
	{
		RecipeID = new List<int>();
	}

	public int Id { get; set; }
	public List<int> RecipeID { get; set; }

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery_Weapon()
	{
		return new InsertQuery("m_unit_weapon_recipe", "`id`,`recipe_id`",
			Id, RecipeID);
	}
}
