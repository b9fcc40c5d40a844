/*
 * Asks the server to start a mission by id and copies the reply's points and rewards into local
 * data. It stores the returned group and level as the selected quest, raises the mission flags,
 * then hands off to a normal quest start object. On failure, a retry window repeats the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts a mission's quest with its fixed party: the server names the quest, and the battle
/// opens as for a normal quest.
/// </summary>
public class Yakata_start : API_ActionBase
{
	static string YAKATA_START { get { return DefineURL.ServerURL + "yakata/start"; } }

	int mId;

	public void startSet(int yakata_id)
	{
		mId = yakata_id;
		// Unlike the reward claim, no input mask is shown here; retry shows one itself before
		// calling again.
		startIndicator();
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", yakata_id);
		gameObject.AddComponent<API_Access>().StartAccess(YAKATA_START, post, setSuccess, setFailure);
	}

	void setSuccess(Dictionary<string, object> ret_data)
	{
		endIndicator();
		setUserData(ret_data);
		// The reply's group and lv become the selected map and quest; Convert.ToInt32 takes them
		// as numbers or numeric strings.
		Menu_QuestScript.SelectMapID = Convert.ToInt32(ret_data["group"]);
		Menu_QuestScript.SelectQuestID = Convert.ToInt32(ret_data["lv"]);
		Quest_clear.isYakata = true;
		Menu_YakataQuest.IsYakataBouken = true;

		MainMenuScript.QuestStageInitialize();
		// The quest opens as a normal one: quest/start, whose gotoQuest puts in the fixed party.
		new GameObject("quest_start_apiobj").AddComponent<Quest_start>().startSet(false, GameResData.questData.groupId, GameResData.questData.lv, false, 0, false, string.Empty, new List<string>(), new List<int>());
		Destroy(gameObject);
	}

	void setFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		MainMenuScript.dispMenuInputMask();
		startSet(mId);
	}

	/// <summary>
	/// Points, stamina and what a mission reply gave, into the local user data.
	/// </summary>
	public static void setUserData(Dictionary<string, object> ret_data)
	{
		if (ret_data.ContainsKey("gil")) MenuCommon.UserPoint.Gil = Convert.ToInt32(ret_data["gil"]);
		if (ret_data.ContainsKey("gem")) MenuCommon.UserPoint.Gem = Convert.ToInt32(ret_data["gem"]);
		if (ret_data.ContainsKey("stamina")) MenuCommon.UserCore.Stamina = Convert.ToInt32(ret_data["stamina"]);
		if (ret_data.ContainsKey("element"))
		{
			string[] element = (string[])ret_data["element"];
			// Copies only as many entries as both arrays hold. A reply of five values into six
			// local slots sets the first five and keeps the sixth.
			for (int i = 0; i < element.Length && i < MenuCommon.UserPoint.Element.Length; i++)
			{
				MenuCommon.UserPoint.Element[i] = Convert.ToInt32(element[i]);
			}
		}
		if (ret_data.ContainsKey("char_data"))
		{
			// The cast needs the value to be an array of dictionaries; each entry is passed on one
			// at a time.
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret_data["char_data"])
			{
				MenuCommon.getCharacterForLocal(d);
			}
		}
		if (ret_data.ContainsKey("item_data"))
		{
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret_data["item_data"])
			{
				MenuCommon.getItemForLocal(d);
			}
		}
		if (ret_data.ContainsKey("stock_data"))
		{
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret_data["stock_data"])
			{
				u_stock.setLocal(d);
			}
		}
		// Set on every call, even when the reply held none of the keys above.
		MainMenuScript.MenuUINumUpdate = true;
	}
}
