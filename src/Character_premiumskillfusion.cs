using System.Collections.Generic;

/// <summary>
/// Premium skill fusion of target_id (character/premium_skill_fusion): its recipe's material items
/// are used up; the reply carries the memoria with its premium skill ("memoria") and the gil left
/// ("gil"); the party screen plays the premium skill fusion effect.
/// </summary>
public class Character_premiumskillfusion : Character_fusion
{
	public void startFusion(string target_id, List<string> items, Menu_PartyScript party_menu)
	{
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", target_id);
		post.Add("items", items);
		sendFusion("character/premium_skill_fusion", post, new List<string>(), items, party_menu);
	}

	protected override void finish()
	{
		MainMenuScript.dispMenuInputMaskAlpha();
		// Started by name: the effect coroutine is private to the party screen.
		partyMenu.StartCoroutine("loadTexture_PremiumSkillFusion");
	}
}
