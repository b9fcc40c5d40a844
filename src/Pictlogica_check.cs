using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Asks the server before a picross board starts. errorCode: -1 waiting, 0 no energy, 1 OK,
/// 2 the time check failed. isErrorCancel is set when the board cannot start (no energy, or the
/// player gives up after a failed request).
/// </summary>
public class Pictlogica_check : API_ActionBase
{
	const string c_path = "pictlogica/check";

	public static int errorCode = -1;
	public static bool isErrorCancel = false;

	private API_Access apiAccessor;

	public static string URL
	{
		get { return DefineURL.ServerURL + c_path; }
	}

	public void startFetch()
	{
		errorCode = -1;
		startIndicator();

		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("pid", PictResData.mondaiData.id);

		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(URL, postData, fetchSccess, fetchFailure, false, false);
	}

	/// <summary>
	/// Result 0 (no energy) shows the reply's "message" and releases the list like a cancel.
	/// </summary>
	void fetchSccess(Dictionary<string, object> ret_data)
	{
		Dictionary<string, object> returnData = (Dictionary<string, object>)ret_data["returnData"];
		endIndicator();
		int result = Convert.ToInt32(returnData["result"]);
		if (result == 0)
		{
			isErrorCancel = true;
			MainMenuScript.closeMenuInputMask();
			if (returnData.ContainsKey("message"))
			{
				Utility.dispUtilityWindow(MenuCommon.WindowType.OK, Convert.ToString(returnData["message"]), Vector2.zero, this.gameObject, "closeWindow");
				errorCode = result;
				return;
			}
		}
		errorCode = result;
		GameObject.Destroy(this.gameObject);
	}

	void closeWindow()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// The object stays so the dialog's buttons reach it.
	/// </summary>
	void fetchFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", this.gameObject, "cancel", "いいえ", false, string.Empty, true);
		MainMenuScript.closeMenuInputMask();
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		MainMenuScript.dispMenuInputMask();
		startFetch();
	}

	void cancel()
	{
		SoundDrv.PlaySe("se1002");
		Utility.HideUtilityWindow();
		isErrorCancel = true;
		errorCode = 0;
		GameObject.Destroy(this.gameObject);
	}
}
