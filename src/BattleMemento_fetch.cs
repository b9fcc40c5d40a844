/*
 * Requests the battle memento table and converts each returned row into an m_battle_memento in
 * MasterData.BattleMementoData, keyed by its id. It then logs the row count and destroys its own
 * GameObject. On failure it resends at once when the response has an isTimeout key; otherwise it
 * shows an OK dialog whose retry path hides the dialog and calls startFetch again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleMemento_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public BattleMemento_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.BattleMemento_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		// The table is replaced, not merged, so rows from an earlier load are dropped; because it
		// is assigned before parsing, a conversion exception leaves it partly filled and skips
		// cleanup.
		MasterData.BattleMementoData = new Dictionary<int, m_battle_memento>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_battle_memento m = new m_battle_memento();
			m.Id = Convert.ToInt32(data["id"]);
			m.Name = Convert.ToString(data["name"]);
			m.GaugeUp = Convert.ToSingle(data["gauge_up"]);
			m.BreakNumUp = Convert.ToSingle(data["break_num_up"]);
			m.GaugeDownWaitFrame = Convert.ToInt32(data["gauge_down_wait_frame"]);
			m.GaugeDownRate = Convert.ToSingle(data["gauge_down_rate"]);
			m.AtkBonus = Convert.ToInt32(data["atk_bonus"]);
			m.MgcBonus = Convert.ToInt32(data["mgc_bonus"]);
			m.HealBonus = Convert.ToInt32(data["heal_bonus"]);
			m.DefBonus = Convert.ToInt32(data["def_bonus"]);
			m.HealRate = Convert.ToInt32(data["heal_rate"]);
			m.HealMul = Convert.ToInt32(data["heal_mul"]);
			m.HealInt = Convert.ToInt32(data["heal_int"]);

			// Add throws on a repeated id, so each id may appear only once in the response.
			MasterData.BattleMementoData.Add(m.Id, m);
		}
		Utility.Log("BattleMementoData:" + MasterData.BattleMementoData.Count);

		cleanup();
	}

	private void fetchFailure(Dictionary<string, object> ret_data) {
		if (ret_data.ContainsKey("isTimeout")) {
			startFetch();
		} else {
			// The message text is entry 48 of the shared window text table, and the "retry"
			// argument has the same name as the retry method below.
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
