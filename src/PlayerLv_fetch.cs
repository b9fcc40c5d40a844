/*
 * Loads the player level table into MasterData.PlayerLvData, storing each level's exp and
 * up_stamina values in an m_player_lv, and then destroys its GameObject. A timeout resends the
 * request, and other errors show a dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerLv_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public PlayerLv_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.PlayerLv_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.PlayerLvData = new Dictionary<int, m_player_lv>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_player_lv m = new m_player_lv();
			m.Lv = Convert.ToInt32(data["lv"]);
			m.Exp = Convert.ToInt32(data["exp"]);
			m.UpStamina = Convert.ToInt32(data["up_stamina"]);

			// The table is keyed by the level itself rather than an id column, so a lookup takes
			// the level number directly, and a repeated level makes Add throw.
			MasterData.PlayerLvData.Add(m.Lv, m);
		}
		Utility.Log("PlayerLvData:" + MasterData.PlayerLvData.Count);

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
		// Hides the error dialog before resending, so it does not stay open while the new request
		// runs.
		Utility.HideUtilityWindow();

		startFetch();
	}
}
