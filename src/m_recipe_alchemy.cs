/*
 * Holds one alchemy recipe row, counts the recipes in the loaded table and builds this row's
 * insert query. The constructor gives all four lists empty instances, so a row read without those
 * columns still has non-null lists.
 */
using System;
using System.Collections.Generic;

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
				// Only rows with EnableCount above zero are counted, so 0 or a negative value is
				// left out; with no table loaded the count is 0.
				if (recipe.EnableCount > 0)
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		// The column names and the arguments are matched by position, so a new column must go into
		// both lists at the same place; the lists are passed as whole List objects.
		return new InsertQuery("m_recipe_alchemy", "`id`,`title`,`res_kind`,`res_id`,`res_param`,`base_param`,`element_cost`,`enable_count`,`mat_id`,`mat_kind`,`mat_param`",
			Id, Title, ResKind, ResID, ResParam, BaseParam, ElementCost, EnableCount, MatID, MatKind,
			MatParam);
	}
}
