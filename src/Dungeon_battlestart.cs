using System.Collections.Generic;

/// <summary>
/// Tells the server a battle on the map begins (battle id GameResData.chocoboData.bid and the
/// enemy's chip). result: 0 waiting, 1 done, -1 failed.
/// </summary>
public class Dungeon_battlestart : ChocoboApiBase
{
	public static int result;

	public void start()
	{
		result = 0;
		postData.Add("bid", GameResData.chocoboData.bid);
		postData.Add("x", (int)GameResData.chocoboData.targetPos.x);
		postData.Add("y", (int)GameResData.chocoboData.targetPos.y);
		request("chocobo/battle_start");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		result = 1;
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		result = -1;
	}
}
