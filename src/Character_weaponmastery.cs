using System.Collections.Generic;

/// <summary>
/// Weapon mastery: gives the chosen items to memoria chara_id for one weapon kind. The reply
/// carries the updated mastery ("mastery": id, weapon, lerning, skill, exp); the items are used
/// up.
/// </summary>
public class Character_weaponmastery : MenuApiAction
{
	private List<string> itemIds;

	public void startMastery(string chara_id, u_gilgamesh mastery, List<string> items)
	{
		itemIds = new List<string>(items);
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", chara_id);
		post.Add("weapon", mastery.Weapon);
		post.Add("items", itemIds);
		send(DefineURL.ServerURL + "character/weapon_mastery", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeItems(itemIds);
		// Without a "mastery" in the reply the mastery stays as it was.
		u_gilgamesh updated = ret_data.ContainsKey("mastery") && ret_data["mastery"] != null
			? new u_gilgamesh((Dictionary<string, object>)ret_data["mastery"])
			: new u_gilgamesh(WeaponMasteryTop.SelectMastery);
		cleanup();
		WeaponMasteryMaterial.finishMastery(updated);
	}
}
