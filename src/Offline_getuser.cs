/// <summary>
/// Downloads the user data for the offline version (offline/get_user) for OfflineConvert. The
/// reply holds the rows of each local user table (objects keyed by column name), which are
/// stored in MenuCommon as the offline start reads them back from the local database.
/// </summary>
public class Offline_getuser : Offline_getmaster
{
	protected override string path { get { return "offline/get_user"; } }
	protected override string[] tables { get { return OfflineDatabase.UserTables; } }

	protected override void finish(OfflineConvert convert)
	{
		Utility.Log("Offline_getuser: " + MenuCommon.UserUnit.PossData.Count + " memoria");
		convert.finishFetchUser();
	}
}
