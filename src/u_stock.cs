using System;
using System.Collections.Generic;

/// <summary>
/// u_stock table row.
/// </summary>
public class u_stock
{
	public u_stock()
	{
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public u_stock(Dictionary<string, object> data) : this()
	{
		if (data.ContainsKey("id")) Id = Convert.ToString(data["id"]);
		if (data.ContainsKey("iid")) Iid = Convert.ToInt32(data["iid"]);
		if (data.ContainsKey("num")) Num = Convert.ToUInt32(data["num"]);
	}

	public string Id { get; set; }
	public int Iid { get; set; }
	public uint Num { get; set; }


	// マスタデータ.
	public m_unit_stock getStockData()
	{
		return MasterData.UnitStockData[Iid];
	}

	/// <summary>
	/// True when the stock has an alchemy recipe that exists in the recipe table.
	/// </summary>
	public bool isPossibleAlchemyRecipe()
	{
		if (MasterData.UnitStockRecipeData == null || !MasterData.UnitStockRecipeData.ContainsKey(Iid) || MasterData.RecipeAlchemyData == null)
		{
			return false;
		}
		foreach (int recipe_id in MasterData.UnitStockRecipeData[Iid].RecipeID)
		{
			if (MasterData.RecipeAlchemyData.ContainsKey(recipe_id))
			{
				return true;
			}
		}
		return false;
	}

	// 錬成できるか (a recipe and at least one in stock).
	public bool isTakeAlchemyRecipe()
	{
		return Num > 0 && isPossibleAlchemyRecipe();
	}

	/// <summary>
	/// Stores a stock entry sent by the server (id, iid, num) in the local item data, replacing
	/// the entry with the same id.
	/// </summary>
	public static void setLocal(Dictionary<string, object> data)
	{
		u_stock stock = new u_stock(data);
		MenuCommon.UserItem.Stock[stock.Id] = stock;
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("u_stock", "`id`,`iid`,`num`",
			Id, Iid, Num);
	}
}
