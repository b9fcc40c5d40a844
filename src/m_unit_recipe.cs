using System;
using System.Collections.Generic;
using System.Text;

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
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery_Weapon()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_weapon_recipe` ( ");
		query.Append("`id`,`recipe_id`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}'",
			Id, string.Join(",", RecipeID));
		query.Append(" )");
		return query.ToString();
	}
}
