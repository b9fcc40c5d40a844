using System.Collections.Generic;

/// <summary>
/// Over fusion of target_id with memoria mat_id and the step's material items
/// (character/over_fusion); like the fusion, with its own effect.
/// </summary>
public class Character_overfusion : Character_fusion
{
	public void startFusion(string target_id, string mat_id, List<string> items, Menu_PartyScript party_menu)
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", target_id);
		post.Add("mat_id", mat_id);
		post.Add("items", items);
		sendFusion("character/over_fusion", post, new List<string> { mat_id }, items, party_menu);
	}

	protected override void finish()
	{
		MainMenuScript.dispMenuInputMaskAlpha();
		// Started by name: the effect coroutine is private to the party screen.
		partyMenu.StartCoroutine("loadTexture_OverFusion");
	}
}
