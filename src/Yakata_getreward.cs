/*
 * Sends the mission id to the server to claim its reward. On success the reply is merged into
 * local user data, the mission's master row is marked as rewarded and the menu is told. On failure
 * a retry window re-sends the same id to the same menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Claims the reward of a cleared mission; the reply carries the user's new points and what was
/// given.
/// </summary>
public class Yakata_getreward : API_ActionBase
{
	static string YAKATA_GET_REWARD { get { return DefineURL.ServerURL + "yakata/get_reward"; } }

	int mId;
	Menu_YakataQuest mMenu;

	public void startGet(int yakata_id, Menu_YakataQuest menu)
	{
		mId = yakata_id;
		mMenu = menu;
		startIndicator();
		MainMenuScript.dispMenuInputMask();
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", yakata_id);
		gameObject.AddComponent<API_Access>().StartAccess(YAKATA_GET_REWARD, post, getSuccess, getFailure);
	}

	void getSuccess(Dictionary<string, object> ret_data)
	{
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		Yakata_start.setUserData(ret_data);
		// The status is set after the reply is merged and before finishGetReward runs, so the menu
		// is notified with the status already changed.
		MasterData.YakataData[mId].Stat = m_yakata.Status.GotReward;
		mMenu.finishGetReward();
		Destroy(gameObject);
	}

	void getFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	/// <summary>
	/// Reuses the stored id and menu, so a retry claims the same mission as the first request.
	/// </summary>
	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startGet(mId, mMenu);
	}
}
