using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the master data of the offline version (offline/get_master) for OfflineConvert. The
/// reply holds the rows of each local master table (objects keyed by column name), which are
/// stored in MasterData as the offline start reads them back from the local database
/// (Offline_getuser: the same for the user tables).
/// </summary>
public class Offline_getmaster : API_ActionBase
{
	protected virtual string path { get { return "offline/get_master"; } }
	protected virtual string[] tables { get { return OfflineDatabase.MasterTables; } }

	private API_Access apiAccessor = null;
	private OfflineConvert offlineConvert;

	public void startFetch(OfflineConvert convert)
	{
		offlineConvert = convert;
		if (apiAccessor == null)
		{
			apiAccessor = gameObject.AddComponent<API_Access>();
		}
		apiAccessor.StartAccess(DefineURL.ServerURL + path, new Dictionary<string, object>(), fetchSuccess, fetchFailure, isStartIndicator : true);
	}

	private void fetchSuccess(Dictionary<string, object> ret_data)
	{
		OfflineDatabase.storeReply(ret_data, tables);
		finish(offlineConvert);
		Destroy(gameObject);
	}

	protected virtual void finish(OfflineConvert convert)
	{
		Utility.Log("Offline_getmaster: " + MasterData.UnitCharacterData.Count + " memoria");
		convert.finishFetchMaster();
	}

	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		// As the master fetches do: a time-out retries at once, any other failure asks first.
		if (ret_data.ContainsKey("isTimeout"))
		{
			retry();
			return;
		}
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	private void retry()
	{
		Utility.HideUtilityWindow();
		startFetch(offlineConvert);
	}
}
