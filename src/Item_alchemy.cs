using System.Collections.Generic;

/// <summary>
/// Normal alchemy: raises item target_id with the item materials. The reply carries the grown item
/// ("item"); the materials are used up and the party screen plays the alchemy effect.
/// </summary>
public class Item_alchemy : MenuApiAction
{
	private List<string> materialIds;

	public void startAlchemy(string target_id, List<string> items)
	{
		materialIds = new List<string>(items);
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", target_id);
		post.Add("items", materialIds);
		toPartyTop = true;
		send(DefineURL.ServerURL + "item/alchemy", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeItems(materialIds);
		u_item result = readItem(ret_data, "item");
		if (result != null)
		{
			Menu_PartyScript.AlchemyTarget = result;
		}
		cleanup();
		Menu_PartyScript.MenuPartyScriptObject.GetComponent<Menu_PartyScript>().finishAlchemyServer();
	}

	/// <summary>A refusal (error code) returns to the party top; other failures offer a retry.</summary>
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
