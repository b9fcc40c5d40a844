using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the chocobo dungeon requests: posts postData to a "chocobo/..." address, refreshes the
/// chocobo user data from the reply ("chocobo_user_data"), hands the reply to onSuccess and ends;
/// a failure offers a retry dialog.
/// </summary>
public abstract class ChocoboApiBase : API_ActionBase
{
	protected Dictionary<string, object> postData = new Dictionary<string, object>();
	private string url;
	private API_Access apiAccessor;

	protected void request(string path)
	{
		url = DefineURL.ServerURL + path;
		access();
	}

	private void access()
	{
		startIndicator();
		if (apiAccessor == null)
		{
			apiAccessor = gameObject.AddComponent<API_Access>();
		}
		apiAccessor.StartAccess(url, postData, accessSuccess, accessFailure, false, false);
	}

	private void accessSuccess(Dictionary<string, object> ret_data)
	{
		endIndicator();
		readMaster(ret_data);
		if (ret_data.ContainsKey("chocobo_user_data") && ret_data["chocobo_user_data"] is Dictionary<string, object>)
		{
			ChocoboCommon.updateChocoboUserData((Dictionary<string, object>)ret_data["chocobo_user_data"]);
		}
		onSuccess(ret_data);
		GameObject.Destroy(gameObject);
	}

	private void accessFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		onFailure(ret_data);
		// The object stays alive so that the dialog's "retry" reaches it.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "通信に失敗しました", Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "", true);
	}

	private void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		access();
	}

	protected abstract void onSuccess(Dictionary<string, object> ret_data);

	protected virtual void onFailure(Dictionary<string, object> ret_data)
	{
	}

	/// <summary>
	/// The dungeon's master tables come with its replies (event, difficulties, options and missions
	/// with the top; items, traps, battles and their monsters with a floor). A table in the reply
	/// replaces the old one.
	/// </summary>
	private static void readMaster(Dictionary<string, object> ret_data)
	{
		if (ret_data.ContainsKey("m_chocobo") && ret_data["m_chocobo"] is Dictionary<string, object>)
		{
			MasterData.ChocoboEventData = toRow<m_chocobo>((Dictionary<string, object>)ret_data["m_chocobo"]);
		}
		if (ret_data.ContainsKey("m_chocobo_difficult"))
		{
			MasterData.ChocoboDifficultData = new Dictionary<int, m_chocobo_difficult>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_chocobo_difficult"))
			{
				m_chocobo_difficult data = toRow<m_chocobo_difficult>(row);
				MasterData.ChocoboDifficultData[data.Difficult] = data;
			}
		}
		if (ret_data.ContainsKey("m_chocobo_option"))
		{
			MasterData.ChocoboOptionData = new Dictionary<int, m_chocobo_option>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_chocobo_option"))
			{
				m_chocobo_option data = toRow<m_chocobo_option>(row);
				MasterData.ChocoboOptionData[data.Id] = data;
			}
		}
		if (ret_data.ContainsKey("m_chocobo_mission"))
		{
			MasterData.ChocoboMissionData = new Dictionary<int, m_chocobo_mission>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_chocobo_mission"))
			{
				m_chocobo_mission data = toRow<m_chocobo_mission>(row);
				MasterData.ChocoboMissionData[data.Id] = data;
			}
		}
		if (ret_data.ContainsKey("m_chocobo_item"))
		{
			MasterData.ChocoboDropItemData = new Dictionary<int, m_chocobo_item>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_chocobo_item"))
			{
				m_chocobo_item data = toRow<m_chocobo_item>(row);
				MasterData.ChocoboDropItemData[data.id] = data;
			}
		}
		if (ret_data.ContainsKey("m_chocobo_trap"))
		{
			MasterData.ChocoboTrapData = new Dictionary<int, m_chocobo_trap>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_chocobo_trap"))
			{
				m_chocobo_trap data = toRow<m_chocobo_trap>(row);
				MasterData.ChocoboTrapData[data.id] = data;
			}
		}
		if (ret_data.ContainsKey("m_unit_chocobo_item"))
		{
			MasterData.ChocoboItemData = new Dictionary<int, m_unit_chocobo_item>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_unit_chocobo_item"))
			{
				MasterData.ChocoboItemData[getInt(row, "id")] = toRow<m_unit_chocobo_item>(row);
			}
		}
		// The battles' monsters join the quest monster table.
		if (ret_data.ContainsKey("m_unit_monster"))
		{
			MasterData.updateBattleMaster(new Dictionary<string, object> { { "m_unit_monster", getRows(ret_data, "m_unit_monster") } });
		}
		if (ret_data.ContainsKey("m_quest_battle"))
		{
			MasterData.QuestBattleChocoboData = new Dictionary<int, m_quest_battle>();
			foreach (Dictionary<string, object> row in getRows(ret_data, "m_quest_battle"))
			{
				m_quest_battle data = new m_quest_battle(row);
				MasterData.QuestBattleChocoboData[data.Bid] = data;
			}
		}
	}

	// Row object from its reply columns (named as the row's members).
	private static T toRow<T>(Dictionary<string, object> row)
	{
		return JsonFx.Json.JsonReader.Deserialize<T>(JsonFx.Json.JsonWriter.Serialize(row));
	}

	// Shows the bag, party and shortcuts as the refreshed user data has them.
	protected static void refreshBag(ChocoboUI ui)
	{
		ui.removeUI(ChocoboUI.UIType.AllUIMask);
		// The party and the bag are drawn only while the bag screen is open.
		if (ui.checkUI(ChocoboUI.UIType.Party))
		{
			ui.updateParty();
		}
		if (ui.checkUI(ChocoboUI.UIType.ItemBox))
		{
			ui.updateItemBox();
		}
		ui.updateBagIcon();
		ui.updateShortcut();
		ui.updateCheckItem();
	}

	//-- reply readers --
	protected static int getInt(Dictionary<string, object> data, string key, int def = 0)
	{
		if (data == null || !data.ContainsKey(key) || data[key] == null)
		{
			return def;
		}
		if (data[key] is bool)
		{
			return (bool)data[key] ? 1 : 0;
		}
		return Convert.ToInt32(data[key]);
	}

	protected static bool getBool(Dictionary<string, object> data, string key)
	{
		return getInt(data, key) != 0;
	}

	protected static List<int> getIntList(Dictionary<string, object> data, string key)
	{
		List<int> ret = new List<int>();
		if (data != null && data.ContainsKey(key) && data[key] is IEnumerable && !(data[key] is string))
		{
			foreach (object v in (IEnumerable)data[key])
			{
				ret.Add(Convert.ToInt32(v));
			}
		}
		return ret;
	}

	protected static Dictionary<string, object>[] getRows(Dictionary<string, object> data, string key)
	{
		if (data != null && data.ContainsKey(key) && data[key] is Dictionary<string, object>[])
		{
			return (Dictionary<string, object>[])data[key];
		}
		return new Dictionary<string, object>[0];
	}
}
