using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the user data for the offline version (offline/get_user) for OfflineConvert. The
/// reply holds the rows of each local user table (objects keyed by column name), which are
/// stored in MenuCommon as the offline start reads them back from the local database.
/// </summary>
public class Offline_getuser : API_ActionBase
{
	public static string URL { get { return DefineURL.ServerURL + "offline/get_user"; } }

	private API_Access apiAccessor = null;
	private OfflineConvert offlineConvert;

	public void startFetch(OfflineConvert convert)
	{
		offlineConvert = convert;
		if (apiAccessor == null)
		{
			apiAccessor = gameObject.AddComponent<API_Access>();
		}
		apiAccessor.StartAccess(URL, new Dictionary<string, object>(), fetchSuccess, fetchFailure, isStartIndicator : true);
	}

	private void fetchSuccess(Dictionary<string, object> ret_data)
	{
		OfflineDatabase.storeReply(ret_data, OfflineDatabase.UserTables);
		Utility.Log("Offline_getuser: " + MenuCommon.UserUnit.PossData.Count + " memoria");
		offlineConvert.finishFetchUser();
		Destroy(gameObject);
	}

	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		// As the fetches of the master data do: a time-out retries at once, any other failure asks first.
		if (ret_data.ContainsKey("isTimeout"))
		{
			retry();
			return;
		}
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	private void retry()
	{
		startFetch(offlineConvert);
	}
}
