/*
 * Sends an event id to the collaboration reward endpoint, then either hands the returned url and
 * message to the calling reward window or shows an error dialog. startCheck stores the window and
 * event id so retry can resend the same request. checkSccess and checkFailure are the two
 * callbacks the request ends in, and only the success path destroys this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Collaboration_acceptreward : API_ActionBase
{

	#region variables

	private API_Access apiAccessor;
	private Dictionary<string, object> postData;
	private Menu_EventRewardWindow collaboMenu;
	private int checkEvent;
	#endregion


	#region accsess methods

	/// <summary>
	/// Shows the indicator and input mask before the request; each callback below closes them
	/// again.
	/// </summary>
	public void startCheck(Menu_EventRewardWindow collabo ,int check_event)
	{
		startIndicator();
		MainMenuScript.dispMenuInputMask();

		collaboMenu = collabo;
		checkEvent = check_event;

		postData = new Dictionary<string, object>();
		postData.Add("event_id", checkEvent);

		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.COLLABORATION_ACCEPT_REWARD, postData, checkSccess, checkFailure, false, false);
	}
	void checkSccess(Dictionary<string, object> ret_data)
	{
		// An errorCode key means the server refused. Only NoEvent shows a dialog, and its button
		// is routed to reload; any other code just closes the mask and indicator and leaves this
		// object alive.
		if (ret_data.ContainsKey("errorCode")) {
			int errorCode = Convert.ToInt32(ret_data["errorCode"]);
			Collaboration_information.CollaboErrorCode result = (Collaboration_information.CollaboErrorCode)errorCode;
			switch (result) {
			case Collaboration_information.CollaboErrorCode.NoEvent:
				Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[115], Vector2.zero, this.gameObject, "reload", "データ更新", null, null, "いいえ", false, "プレミアムメモリアを返喚する" ,true);
				break;
			}
			MainMenuScript.closeMenuInputMask();
			endIndicator();
			return;
		}

		string url = Convert.ToString(ret_data["url"]);
		Utility.Log("JUMP URL: " + url);
		string message = Convert.ToString(ret_data["message"]);
		collaboMenu.finishGetAccessURL(url, message);
		
		cleanup();
	}

	void checkFailure(Dictionary<string, object> ret_data)
	{
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する" ,true);
		MainMenuScript.closeMenuInputMask();
		endIndicator();
	}
	#endregion

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startCheck(collaboMenu, checkEvent);
	}

	void cleanup()
	{
		endIndicator();
		Utility.HideUtilityWindow();
		MainMenuScript.closeMenuInputMask();
		GameObject.Destroy(this.gameObject);
	}

    /// <summary>
    /// Plays a sound, hides the dialog, and starts the download sequence under a transparent mask
    /// instead of resending the request.
    /// </summary>
    void reload()
    {
        SoundDrv.PlaySe("se1001");
		endIndicator();
        Utility.HideUtilityWindow();
		MainMenuScript.dispMenuInputMaskAlpha();
        SeqList.Menu_DownLoading.EntryLoading();
    }

}
