using System.Collections.Generic;

/// <summary>
/// Fusion of target_id: the level-up (recipe 9999999, character/fusion) with memoria materials, or
/// an EX recipe (character/ex_fusion) with its memoria and items. The materials are used up; the
/// reply carries the memoria ("memoria") and the gil left ("gil"); the party screen plays the effect.
/// </summary>
public class Character_fusion : MenuApiAction
{
	private List<string> charaIds;
	private List<string> itemIds;
	protected Menu_PartyScript partyMenu;

	public void startFusion(int recipe_id, string target_id, List<string> charas, List<string> items, Menu_PartyScript party_menu)
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", target_id);
		post.Add("charas", charas);
		if (recipe_id != 9999999)
		{
			post.Add("recipe_id", recipe_id);
			post.Add("items", items);
		}
		sendFusion(recipe_id == 9999999 ? "character/fusion" : "character/ex_fusion", post, charas, items, party_menu);
	}

	protected void sendFusion(string api, Dictionary<string, object> post, List<string> charas, List<string> items, Menu_PartyScript party_menu)
	{
		charaIds = new List<string>(charas);
		itemIds = new List<string>(items);
		partyMenu = party_menu;
		toPartyTop = true;
		send(DefineURL.ServerURL + api, post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeCharacters(charaIds);
		removeItems(itemIds);
		MenuCommon.UserPoint.Gil = readInt(ret_data, "gil", MenuCommon.UserPoint.Gil);
		u_character result = readCharacter(ret_data, "memoria");
		if (result != null)
		{
			Menu_PartyScript.FusionTarget = result;
		}
		cleanup();
		finish();
	}

	protected virtual void finish()
	{
		partyMenu.finishFusionServer();
	}
}
