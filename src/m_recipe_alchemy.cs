using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// m_recipe_alchemy table row.
/// </summary>
public class m_recipe_alchemy
{
	public m_recipe_alchemy()
	{
		ElementCost = new List<int>();
		MatID = new List<int>();
		MatKind = new List<int>();
		MatParam = new List<int>();
	}

	public int Id { get; set; }
	public string Title { get; set; }
	public int ResKind { get; set; }
	public int ResID { get; set; }
	public int ResParam { get; set; }
	public int BaseParam { get; set; }
	public List<int> ElementCost { get; set; }
	public int EnableCount { get; set; }
	public List<int> MatID { get; set; }
	public List<int> MatKind { get; set; }
	public List<int> MatParam { get; set; }

	/// <summary>
	/// Number of recipes that open with a kill count (EnableCount above zero).
	/// </summary>
	public static int getKillCountRecipeNum()
	{
		int num = 0;
		if (MasterData.RecipeAlchemyData != null)
		{
			foreach (m_recipe_alchemy recipe in MasterData.RecipeAlchemyData.Values)
			{
				if (recipe.EnableCount > 0)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_recipe_alchemy` ( ");
		query.Append("`id`,`title`,`res_kind`,`res_id`,`res_param`,`base_param`,`element_cost`,`enable_count`,`mat_id`,`mat_kind`,`mat_param`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}'",
			Id, (Title ?? string.Empty).Replace("'", "''"), ResKind, ResID, ResParam, BaseParam, string.Join(",", ElementCost), EnableCount, string.Join(",", MatID), string.Join(",", MatKind), string.Join(",", MatParam));
		query.Append(" )");
		return query.ToString();
	}
}
