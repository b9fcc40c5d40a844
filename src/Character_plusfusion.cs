using System.Collections.Generic;

/// <summary>
/// Plus fusion: feeds the material memoria to target_id. The reply carries the grown memoria
/// ("memoria"); the materials leave the possession list and the party screen plays the effect.
/// </summary>
public class Character_plusfusion : MenuApiAction
{
	private List<string> materialIds;
	private Menu_PartyScript partyMenu;

	public void startFusion(string target_id, List<string> materials, Menu_PartyScript party_menu)
	{
		materialIds = new List<string>(materials);
		partyMenu = party_menu;
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", target_id);
		post.Add("materials", materialIds);
		toPartyTop = true;
		send(DefineURL.ServerURL + url, post);
	}

	protected virtual string url { get { return "character/plus_fusion"; } }

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeCharacters(materialIds);
		u_character result = readCharacter(ret_data, "memoria");
		if (result != null)
		{
			Menu_PartyScript.FusionTarget = result;
		}
		cleanup();
		finish(partyMenu);
	}

	protected virtual void finish(Menu_PartyScript party_menu)
	{
		party_menu.finishPlusFusionServer();
	}
}
