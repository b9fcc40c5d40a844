using System.Collections.Generic;

/// <summary>
/// Entrance request: reads the player's dungeon state (records, time left, run in progress,
/// missions, bought options, difficulties, the memoria its party takes) and hands it to
/// ChocoboEntrance.finishTopAPI.
/// </summary>
public class Chocobo_top : ChocoboApiBase
{
	private ChocoboEntrance entrance;

	public void start(ChocoboEntrance entrance_script)
	{
		entrance = entrance_script;
		MainMenuScript.dispMenuInputMask();
		request("chocobo/top");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();

		// best floor reached per difficulty
		Dictionary<int, int> max_floor = new Dictionary<int, int>();
		foreach (Dictionary<string, object> row in getRows(ret_data, "player_max_floor"))
		{
			max_floor[getInt(row, "difficult")] = getInt(row, "floor");
		}
		Dictionary<int, u_chocobo_option> user_option = new Dictionary<int, u_chocobo_option>();
		foreach (Dictionary<string, object> row in getRows(ret_data, "user_option"))
		{
			u_chocobo_option option = new u_chocobo_option();
			option.OptionID = getInt(row, "option_id");
			option.Num = getInt(row, "num");
			user_option[option.OptionID] = option;
		}
		// The user's memoria as the dungeon keeps them, which its party list shows.
		MenuCommon.UserUnit.Chocobo.Clear();
		foreach (Dictionary<string, object> row in getRows(ret_data, "memoria"))
		{
			u_character chara = new u_character(row);
			MenuCommon.UserUnit.Chocobo[chara.Id] = chara;
		}
		Dictionary<int, int> mission_progress = new Dictionary<int, int>();
		foreach (Dictionary<string, object> row in getRows(ret_data, "mission_progress"))
		{
			mission_progress[getInt(row, "mission_id")] = getInt(row, "progress");
		}

		entrance.finishTopAPI(
			getBool(ret_data, "is_first_play"),
			max_floor,
			getInt(ret_data, "default_floor_num"),
			getInt(ret_data, "limit_day"),
			getInt(ret_data, "limit_hour"),
			getInt(ret_data, "limit_minute"),
			getBool(ret_data, "is_playing"),
			getIntList(ret_data, "clear_mission"),
			user_option,
			mission_progress,
			getIntList(ret_data, "clear_difficult"),
			getIntList(ret_data, "played_difficult"));
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
	}
}
