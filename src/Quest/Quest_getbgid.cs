using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップの背景番号の取得 (quest/getbgid)
/// </summary>
public class Quest_getbgid : API_ActionBase
{
	public const string URL_PATH = "quest/getbgid";

	private API_Access apiAccessor;
	private Menu_QuestScript menuQuest;
	private bool mIsMulti;
	private int mMapId;

	public void startGet(Menu_QuestScript menu, bool isMulti, int mapId)
	{
		menuQuest = menu;
		mIsMulti = isMulti;
		mMapId = mapId;
		startIndicator();
		apiAccessor = gameObject.AddComponent<API_Access>();
		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("group_id", mapId);
		// The flag is sent as 1 or 0.
		postData.Add("is_multi", isMulti ? 1 : 0);
		apiAccessor.StartAccess(DefineURL.ServerURL + URL_PATH, postData, new DelegateSuccess(fetchSuccess), new DelegateFailure(fetchFailure), false, false);
	}

	private void fetchSuccess(Dictionary<string, object> ret_data)
	{
		// A reply without bg_id passes -1 to SetBgId.
		int bgId = ret_data.ContainsKey("bg_id") ? Convert.ToInt32(ret_data["bg_id"]) : -1;
		// Unity's null check also skips a menu that has been destroyed.
		if (menuQuest != null) menuQuest.SetBgId(bgId);
		endIndicator();
	}

	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "マップ", true);
		endIndicator();
	}

	private void retry()
	{
		Utility.HideUtilityWindow();
		// Repeats the request with the arguments stored by the last startGet.
		startGet(menuQuest, mIsMulti, mMapId);
	}
}
