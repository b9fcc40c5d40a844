using System.Collections.Generic;

/// <summary>
/// Starts a floor: a new run (party, leader, options, difficulty), a resumed run, or the next
/// floor (is_next). result: 0 waiting, 1 done (map_data holds the reply for ChocoboMap), -1 failed.
/// </summary>
public class Dungeon_floorstart : ChocoboApiBase
{
	public static int result;
	public static Dictionary<string, object> map_data;

	private int leaderIndex = -1;
	private bool isNext;

	public void start(bool is_next, string[] party = null, int leader_index = -1, Dictionary<int, int> option = null, int difficult = -1)
	{
		result = 0;
		leaderIndex = leader_index;
		isNext = is_next;
		postData.Add("is_next", is_next ? 1 : 0);
		if (party != null)
		{
			// Empty slots are sent as empty ids so that each id keeps its slot.
			postData.Add("party", string.Join(",", party));
			postData.Add("leader_index", leader_index);
		}
		if (option != null)
		{
			Dictionary<string, object> option_post = new Dictionary<string, object>();
			foreach (KeyValuePair<int, int> pair in option)
			{
				option_post.Add(pair.Key.ToString(), pair.Value);
			}
			postData.Add("option", option_post);
		}
		if (difficult != -1)
		{
			postData.Add("difficult", difficult);
		}
		if (is_next)
		{
			ChocoboCommon.SaveBattleData(postData);
		}
		request("chocobo/floor_start");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		map_data = ret_data;
		// A run entered from the menu starts its quest data, as a quest start does.
		if (!isNext)
		{
			MainMenuScript.QuestStageInitialize();
		}
		// The party's premium skill bundles, a row a slot, as quest/start gives them.
		Dictionary<string, object>[] versions = getRows(ret_data, "premium_skill_ver");
		for (int i = 0; i < versions.Length && i < GameResData.player.Length; i++)
		{
			GameResData.player[i].premiumData.assetversion = new MenuCommon.PremiumAssetVer { Directory = System.Convert.ToString(versions[i]["dir"]), Version = getInt(versions[i], "ver") };
		}
		// The leader of a resumed run comes with the reply; a new run keeps the one it sent.
		ChocoboCommon.LeaderIndex = getInt(ret_data, "leader_index", leaderIndex != -1 ? leaderIndex : ChocoboCommon.LeaderIndex);
		Dictionary<string, object> floor = ret_data.ContainsKey("map_data") ? ret_data["map_data"] as Dictionary<string, object> : null;
		Dictionary<string, object> u_map = floor != null && floor.ContainsKey("u_map") ? floor["u_map"] as Dictionary<string, object> : null;
		GameResData.chocoboData.nowFloor = getInt(u_map, "floor", GameResData.chocoboData.nowFloor);
		if (MasterData.ChocoboEventData != null)
		{
			GameResData.chocoboData.gaugeDown = MasterData.ChocoboEventData.gauge_down;
		}
		result = 1;
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		result = -1;
	}
}
