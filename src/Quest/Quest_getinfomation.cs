using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト情報の取得 (quest/getinfomation): 返事を Menu_QuestScript.InfoData にする
/// </summary>
public class Quest_getinfomation : API_ActionBase
{
	public const string URL_PATH = "quest/getinfomation";

	private API_Access apiAccessor;
	private Menu_QuestScript menuQuest;
	private int mMapId;
	private int mQuestId;
	private bool mIsCheckCategorie;
	private bool mIsDaily;
	private Action<Menu_QuestScript.QuestInfomaton, List<Menu_QuestScript.QuestClearBonus>> mOnInfo;

	// isCheckCategorie: 通常クエスト (霧以外), isDaily: デイリーから, onInfo: 画面を替えずに返事を渡す先
	public void startGet(Menu_QuestScript menu, bool isCheckCategorie, int mapId, int questId, bool isDaily = false, Action<Menu_QuestScript.QuestInfomaton, List<Menu_QuestScript.QuestClearBonus>> onInfo = null)
	{
		mOnInfo = onInfo;
		menuQuest = menu;
		mMapId = mapId;
		mQuestId = questId;
		mIsCheckCategorie = isCheckCategorie;
		mIsDaily = isDaily;
		startIndicator();
		apiAccessor = gameObject.AddComponent<API_Access>();
		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("group_id", mapId);
		postData.Add("quest_lv", questId);
		// The flag is sent as 1 or 0.
		postData.Add("is_categorie", isCheckCategorie ? 1 : 0);
		apiAccessor.StartAccess(DefineURL.ServerURL + URL_PATH, postData, new DelegateSuccess(fetchSuccess), new DelegateFailure(fetchFailure), false, false);
	}

	/// <summary>
	/// A missing key or a null value gives def. Anything else goes through Convert.ToInt32, so "12"
	/// reads as 12 and text that is not a number throws.
	/// </summary>
	private static int Int(Dictionary<string, object> d, string key, int def = 0)
	{
		return d.ContainsKey(key) && d[key] != null ? Convert.ToInt32(d[key]) : def;
	}

	private static string Str(Dictionary<string, object> d, string key)
	{
		return d.ContainsKey(key) && d[key] != null ? d[key].ToString() : string.Empty;
	}

	private static List<Menu_QuestScript.QuestRewardInfo> Items(Dictionary<string, object> d, string key)
	{
		List<Menu_QuestScript.QuestRewardInfo> list = new List<Menu_QuestScript.QuestRewardInfo>();
		// Only an array of dictionaries is read. Any other value, or a missing key, gives an empty
		// list.
		if (!d.ContainsKey(key) || !(d[key] is Dictionary<string, object>[])) return list;
		foreach (Dictionary<string, object> r in (Dictionary<string, object>[])d[key])
		{
			Menu_QuestScript.QuestRewardInfo q = new Menu_QuestScript.QuestRewardInfo();
			q.Type = (Define.eItemType)Int(r, "type");
			q.Id = Int(r, "id");
			// A reward without num counts as 1.
			q.Num = Int(r, "num", 1);
			q.Limit = Int(r, "limit");
			q.GetNum = Int(r, "get_num");
			q.IsFirstClearReward = Int(r, "first_clear") != 0;
			q.IsAlreadyGetted = Int(r, "getted") != 0;
			q.Info = Str(r, "info");
			list.Add(q);
		}
		return list;
	}

	// 返事: quest (情報), clear_bonus (進捗)
	private void fetchSuccess(Dictionary<string, object> ret_data)
	{
		// Without a "quest" key, the fields are read from the top level of the reply.
		Dictionary<string, object> q = ret_data.ContainsKey("quest") ? (Dictionary<string, object>)ret_data["quest"] : ret_data;
		Menu_QuestScript.QuestInfomaton info = new Menu_QuestScript.QuestInfomaton();
		info.MapId = mMapId;
		info.QuestId = mQuestId;
		info.QuestName = Str(q, "name");
		info.QuestOP = Str(q, "text_op");
		info.QuestED = Str(q, "text_ed");
		info.Difficult = Int(q, "difficult");
		info.Stamina = Int(q, "stamina");
		info.MitStamina = Int(q, "mit_stamina") != 0;
		info.BattleNum = Int(q, "battle_num");
		info.ClearNum = Int(q, "clear_num");
		info.Count = Int(q, "count");
		info.IsNew = Int(q, "is_new") != 0;
		info.GilMin = Int(q, "gil_min");
		// gil_max defaults to gil_min. For example, gil_min 100 with no gil_max gives the range
		// 100 to 100.
		info.GilMax = Int(q, "gil_max", info.GilMin);
		if (q.ContainsKey("element") && q["element"] is int[])
		{
			int[] e = (int[])q["element"];
			// Copies up to the shorter of the two arrays. Extra server values are dropped, and
			// missing ones keep their defaults.
			for (int i = 0; i < e.Length && i < info.Element.Length; i++) info.Element[i] = e[i];
		}
		info.QuestReward = Items(q, "reward");
		info.QuestDrop = Items(q, "drop");
		// Read only when mission is a string array; otherwise QuestMission stays as constructed.
		if (q.ContainsKey("mission") && q["mission"] is string[]) info.QuestMission = new List<string>((string[])q["mission"]);

		List<Menu_QuestScript.QuestClearBonus> bonus = new List<Menu_QuestScript.QuestClearBonus>();
		if (ret_data.ContainsKey("clear_bonus") && ret_data["clear_bonus"] is Dictionary<string, object>[])
		{
			foreach (Dictionary<string, object> r in (Dictionary<string, object>[])ret_data["clear_bonus"])
			{
				Menu_QuestScript.QuestClearBonus b = new Menu_QuestScript.QuestClearBonus();
				b.Type = (Define.eItemType)Int(r, "type");
				b.Id = Int(r, "id");
				b.Numerator = Int(r, "numerator");
				// A missing, 0 or negative denominator becomes 1, so numerator / denominator never
				// divides by zero.
				b.Denominator = Mathf.Max(1, Int(r, "denominator", 1));
				bonus.Add(b);
			}
		}
		// When onInfo is given it takes the reply, and the menu is not updated.
		if (mOnInfo != null) mOnInfo(info, bonus);
		else if (menuQuest != null) menuQuest.SetInfomation(info, bonus);
		cleanup();
	}

	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "クエスト情報", true);
		cleanup();
	}

	private void retry()
	{
		Utility.HideUtilityWindow();
		// Passes mOnInfo again, so a retried request still reaches the same receiver.
		startGet(menuQuest, mIsCheckCategorie, mMapId, mQuestId, mIsDaily, mOnInfo);
	}

	private void cleanup()
	{
		endIndicator();
	}
}
