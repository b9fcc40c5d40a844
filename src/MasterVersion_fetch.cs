/*
 * Asks the server for the master data version and records it in
 * MenuCommon.UserCore.MasterDataVersion. It then hands off to a Master_fetch on a new GameObject
 * before destroying itself. Unlike the table fetchers, it sends null as post data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MasterVersion_fetch : MasterFetchBase {
	private API_Access apiAccessor;


	public MasterVersion_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		apiAccessor.StartAccess(
			DefineURL.MasterVersion_fetch,
			null,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MenuCommon.UserCore.MasterDataVersion = Convert.ToString(ret_data["returnData"]);
		Utility.Log("MasterDataVersion:" + MenuCommon.UserCore.MasterDataVersion);

		// The new object is separate from this one, so the Destroy in cleanup leaves the
		// Master_fetch running. The "MasterData" tag must be defined in the project, or Unity
		// throws when it is set.
		GameObject masterdl = new GameObject("masterdl");
		masterdl.tag = "MasterData";
		Master_fetch fetche = masterdl.AddComponent<Master_fetch>();
		fetche.startFetch();

		cleanup();
	}

	private void fetchFailure(Dictionary<string, object> ret_data) {
		if (ret_data.ContainsKey("isTimeout")) {
			startFetch();
		} else {
			Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], new Vector2(0f,0f), gameObject,
			                          "retry", "リトライ",
			                          null, null, "いいえ");
		}
	}

	private void cleanup() {
		UnityEngine.Object.Destroy(gameObject);
	}

	private void retry() {
		Utility.HideUtilityWindow();

		startFetch();
	}
}
