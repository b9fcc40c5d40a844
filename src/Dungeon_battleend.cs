using System.Collections.Generic;

/// <summary>
/// Ends a battle on the map (won, escaped or party down) and sends the battle state.
/// result: 0 waiting, 1 done, 2 the party was revived (game over only; mHealHp is the heal),
/// -1 failed.
/// </summary>
public class Dungeon_battleend : ChocoboApiBase
{
	public enum eStat
	{
		eEnd,
		eEscape,
		eGameOver,
	}

	public static int result;
	public static float mHealHp;

	private eStat stat;

	public void start(eStat end_stat)
	{
		result = 0;
		mHealHp = 0.0f;
		stat = end_stat;
		postData.Add("stat", (int)stat);
		postData.Add("bid", GameResData.chocoboData.bid);
		ChocoboCommon.SaveBattleData(postData);
		request("chocobo/battle_end");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		if (stat == eStat.eGameOver && getBool(ret_data, "revival"))
		{
			mHealHp = getInt(ret_data, "heal_hp");
			result = 2;
		}
		else
		{
			result = 1;
		}
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		result = -1;
	}
}
