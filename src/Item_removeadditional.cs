using System.Collections.Generic;

/// <summary>
/// Mystic recycle: strips the additional abilities of weapon item_id, using up material mat_id,
/// for rosettas. The reply carries the weapon ("item") and the rosettas won ("items"): material
/// items, the kind the mystic screen spends.
/// </summary>
public class Item_removeadditional : MenuApiAction
{
	private string matId;
	private Menu_PartyScript partyMenu;

	public void startAdditional(string item_id, string mat_id, Menu_PartyScript party_menu)
	{
		matId = mat_id;
		partyMenu = party_menu;
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", item_id);
		post.Add("mat_id", matId);
		send(DefineURL.ServerURL + "item/remove_additional", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		MenuCommon.UserItem.PossData.Remove(matId);
		u_item result = readItem(ret_data, "item");
		if (result != null)
		{
			Menu_PartyScript.AlchemyTarget = result;
		}
		if (ret_data.ContainsKey("items") && ret_data["items"] is System.Collections.IEnumerable)
		{
			foreach (object row in (System.Collections.IEnumerable)ret_data["items"])
			{
				u_item rosetta = new u_item((Dictionary<string, object>)row);
				MenuCommon.UserItem.PossData[rosetta.Id] = rosetta;
			}
		}
		cleanup();
		partyMenu.finishMysticRecycle();
	}
}
