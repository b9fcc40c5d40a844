using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Sends the clear of a picross board (time and mistakes) and takes back the plate's record.
/// errorCode: -1 waiting, 1 done.
/// </summary>
public class Pictlogica_update : API_ActionBase
{
	const string c_path = "pictlogica/update";

	public static int errorCode = -1;

	private API_Access apiAccessor;
	private int mErrorCode = -1;

	public static string URL
	{
		get { return DefineURL.ServerURL + c_path; }
	}

	public int GetErrorCode()
	{
		return mErrorCode;
	}

	public void startFetch()
	{
		errorCode = -1;
		mErrorCode = -1;
		startIndicator();

		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("pid", PictResData.mondaiData.id);
		postData.Add("time", PictResData.clearTime);
		postData.Add("penalty", PictResData.penaltyCount);

		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(URL, postData, fetchSccess, fetchFailure, false, false);
	}

	/// <summary>
	/// The reply's "pictlogica" row replaces the plate; the result flags compare it with the plate
	/// as it was, and "reward" tells whether a reward was given; the reward's points come with it.
	/// </summary>
	void fetchSccess(Dictionary<string, object> ret_data)
	{
		Dictionary<string, object> returnData = (Dictionary<string, object>)ret_data["returnData"];
		int dispId = PictResData.mondaiData.dispId;
		PlateData old = MenuCommon.PlateDataDict.ContainsKey(dispId) ? MenuCommon.PlateDataDict[dispId] : new PlateData();

		PlateData plate = new PlateData((Dictionary<string, object>)returnData["pictlogica"]);
		plate.DispId = dispId;
		plate.PlateName = old.PlateName;

		PictResData.isFirstPlay = !old.IsClear;
		PictResData.isPerfect = PictResData.penaltyCount == 0;
		PictResData.isFirstPerfect = PictResData.isPerfect && !old.IsPerfect;
		PictResData.isNewRecord = plate.ClearRecord >= 0 && (old.ClearRecord < 0 || plate.ClearRecord < old.ClearRecord);
		PictResData.mondaiData.isReward = returnData.ContainsKey("reward") && Convert.ToInt32(returnData["reward"]) == 1;
		// The reward's gil and other points, as the reply gives them (the header follows).
		Yakata_start.setUserData(returnData);

		MenuCommon.PlateDataDict[dispId] = plate;
		endIndicator();
		mErrorCode = 1;
		errorCode = 1;
	}

	/// <summary>
	/// The board waits on errorCode, so a failure offers a retry.
	/// </summary>
	void fetchFailure(Dictionary<string, object> ret_data)
	{
		endIndicator();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", null, null, "いいえ", false, string.Empty, true);
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startFetch();
	}
}
