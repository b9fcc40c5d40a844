using System.Collections.Generic;

/// <summary>
/// Skill fusion: raises a job skill of target_id with memoria mat_id and material item
/// material_id. The reply carries the memoria ("memoria"); both materials are used up and the
/// party screen plays the skill fusion effect.
/// </summary>
public class Character_skillfusion : MenuApiAction
{
	private string matId;
	private string materialId;
	private Menu_PartyScript partyMenu;

	public void startFusion(string target_id, string mat_id, string material_id, Menu_PartyScript party_menu)
	{
		matId = mat_id;
		materialId = material_id;
		partyMenu = party_menu;
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", target_id);
		post.Add("mat_id", matId);
		post.Add("material_id", materialId);
		toPartyTop = true;
		send(DefineURL.ServerURL + "character/skill_fusion", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeCharacters(new List<string> { matId });
		MenuCommon.UserItem.PossData.Remove(materialId);
		u_character result = readCharacter(ret_data, "memoria");
		if (result != null)
		{
			Menu_PartyScript.FusionTarget = result;
		}
		cleanup();
		MainMenuScript.dispMenuInputMaskAlpha();
		// Started by name: the effect coroutine is private to the party screen.
		partyMenu.StartCoroutine("loadTexture_SkillFusion");
	}
}
