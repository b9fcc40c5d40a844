/*
 * Downloads the battle break gauge settings and keeps them as a single object in MasterData, then
 * destroys its own GameObject. startFetch sends the request; the success handler parses the rows,
 * and the failure handler either resends on timeout or shows a dialog whose retry path restarts
 * the request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleBreakGauge_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public BattleBreakGauge_fetch() {}

	override public void startFetch() {
		// Each call, including every retry, adds another API_Access component to this GameObject,
		// and the field keeps only the newest one.
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.BattleBreakGauge_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.BattleBreakGaugeData = new m_battle_break_gauge();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			// Each row overwrites the previous object, so only the last row is kept; with zero
			// rows the blank object created above stays in place.
			MasterData.BattleBreakGaugeData = new m_battle_break_gauge{
				Id = Convert.ToInt32(data["id"]),
				StartRate = Convert.ToInt32(data["start_rate"]),
				BreakTime = Convert.ToSingle(data["break_time"]),
				DownSpeed = Convert.ToSingle(data["down_speed"])
			};
		}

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
