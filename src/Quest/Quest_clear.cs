using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストクリア: クエストとその取り分を送り、返事のドロップとユーザーの値を受け取る。
/// 返事のドロップの読み取りはエンドレスも使う
/// </summary>
public class Quest_clear : API_ActionBase
{
	// 館のクエストのクリアか
	public static bool isYakata;
	// 送信中と失敗の後は -1、成功で 1 (Quest_tonzura と同じ)
	public static int errorCode;

	/// <summary>
	/// クリアを送る: クエスト (group, lv) と取り分 (gil, exp, element)。館のクエストは館の id も
	/// </summary>
	public void startSet()
	{
		startIndicator();
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("group", GameResData.questData.groupId);
		post.Add("lv", GameResData.questData.lv);
		post.Add("gil", QuestResData.dropData.gil);
		post.Add("exp", QuestResData.dropData.exp);
		// Elements go as a comma-joined list, e.g. {3, 0, 5} is sent as "3,0,5".
		post.Add("element", string.Join(",", Array.ConvertAll(QuestResData.dropData.element, e => ((int)e).ToString())));
		// Set by Yakata_start.setSuccess; nothing in this class resets it.
		if (isYakata) post.Add("yakata_id", Menu_YakataQuest.YakataSelectId);
		// Stays -1 while waiting and after a failure; only fetchSuccess sets it to 1, which lets
		// QuestClearMain show the result.
		errorCode = -1;
		gameObject.AddComponent<API_Access>().StartAccess(DefineURL.Quest_clear, post, fetchSuccess, fetchFailure, false, false);
	}

	private void fetchSuccess(Dictionary<string, object> ret_data)
	{
		// Drops and user values are read after the flag is set, but within the same call, so the
		// next Update sees them all.
		errorCode = 1;
		Utility.HideUtilityWindow();
		SetDropItem(ret_data);
		Yakata_start.setUserData(ret_data);
		endIndicator();
	}

	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		// "retry" names the retry method below; keep the two matched.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
		endIndicator();
	}

	// リトライ
	private void retry()
	{
		Utility.HideUtilityWindow();
		startSet();
	}

	/// <summary>
	/// 返事の drop_item (drop_item_type / drop_item_id / drop_item_num) を QuestResData.dropData.dropItem に足す
	/// </summary>
	public static void SetDropItem(Dictionary<string, object> returnData)
	{
		// Items are appended, not replaced, so drops already in dropItem stay.
		if (returnData == null || !returnData.ContainsKey("drop_item")) return;
		// Endless calls this without a clear, when dropData may not exist yet.
		if (QuestResData.dropData == null) QuestResData.InitializeWork();
		Dictionary<string, object>[] items = returnData["drop_item"] as Dictionary<string, object>[];
		if (items == null) return;
		foreach (Dictionary<string, object> d in items)
		{
			QuestResData.DropItem item = new QuestResData.DropItem();
			// drop_item_type and drop_item_id must be present, or the lookup throws. A missing num
			// counts as 1, and a missing name or unique_id counts as empty.
			item.type = Convert.ToInt32(d["drop_item_type"]);
			item.id = Convert.ToInt32(d["drop_item_id"]);
			item.num = d.ContainsKey("drop_item_num") ? Convert.ToInt32(d["drop_item_num"]) : 1;
			item.name = d.ContainsKey("name") ? d["name"].ToString() : string.Empty;
			item.uniqueId = d.ContainsKey("unique_id") ? d["unique_id"].ToString() : string.Empty;
			QuestResData.dropData.dropItem.Add(item);
		}
	}
}
