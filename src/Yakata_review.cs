using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks the server for the address of the mission's review page; opening it clears the mission.
/// (Yakata_thanks: the same for the thanks page.)
/// </summary>
public class Yakata_review : API_ActionBase
{
	protected virtual string path { get { return "yakata/review"; } }

	protected Menu_YakataQuest mMenu;

	public void startGet(Menu_YakataQuest menu)
	{
		mMenu = menu;
		startIndicator();
		MainMenuScript.dispMenuInputMask();
		gameObject.AddComponent<API_Access>().StartAccess(DefineURL.ServerURL + path, null, getSuccess, getFailure);
	}

	void getSuccess(Dictionary<string, object> ret_data)
	{
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		finish(Convert.ToString(ret_data["url"]));
		Destroy(gameObject);
	}

	protected virtual void finish(string url)
	{
		mMenu.finishReview(url);
	}

	void getFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		MainMenuScript.closeMenuInputMask();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startGet(mMenu);
	}
}
