using System.Collections.Generic;

/// <summary>
/// Special alchemy by recipe recipe_id on item target_id (is_normal) or on stock target_id. The
/// memoria and item materials and the target (the recipe's BaseParam of a stock) are used up; the
/// reply carries the result ("memoria", "item" or "stock", with the stock's count).
/// </summary>
public class Item_spalchemy : MenuApiAction
{
	private int recipeId;
	private string targetId;
	private List<string> charaIds;
	private List<string> itemIds;
	private bool isNormal;

	public void startSpAlchemy(int recipe_id, string target_id, List<string> charas, List<string> items, bool is_normal)
	{
		recipeId = recipe_id;
		targetId = target_id;
		charaIds = new List<string>(charas);
		itemIds = new List<string>(items);
		isNormal = is_normal;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("recipe_id", recipe_id);
		post.Add("id", targetId);
		post.Add("charas", charaIds);
		post.Add("items", itemIds);
		post.Add("is_stock", is_normal ? 0 : 1);
		toPartyTop = true;
		send(DefineURL.ServerURL + "item/sp_alchemy", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeCharacters(charaIds);
		removeItems(itemIds);
		if (isNormal)
		{
			// The target item turns into the result.
			MenuCommon.UserItem.PossData.Remove(targetId);
		}
		else if (MenuCommon.UserItem.Stock.ContainsKey(targetId))
		{
			// The recipe uses up BaseParam of the target stock (the reply may carry its new count).
			MenuCommon.UserItem.Stock[targetId].Num -= (uint)MasterData.RecipeAlchemyData[recipeId].BaseParam;
		}
		if (ret_data.ContainsKey("stock") && ret_data["stock"] != null)
		{
			u_stock stock = new u_stock((Dictionary<string, object>)ret_data["stock"]);
			MenuCommon.UserItem.Stock[stock.Id] = stock;
		}
		readCharacter(ret_data, "memoria");
		readItem(ret_data, "item");
		cleanup();
		Menu_PartyScript.MenuPartyScriptObject.GetComponent<Menu_PartyScript>().finishAlchemyServer(isNormal);
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		if (ret_data != null && ret_data.ContainsKey("errorCode"))
		{
			cleanup();
			Menu_PartyScript.failureAlchemyServer();
			return;
		}
		base.onFailure(ret_data);
	}
}
