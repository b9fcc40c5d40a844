/*
 * Fetches the battle pictlogica settings table and fills MasterData.BattlePictlogicaData with one
 * m_battle_pictlogica per row, keyed by id, copying each of the ten integer columns into the
 * matching property. Once the rows are stored it logs the count and destroys its GameObject. A
 * failed request is resent on timeout and handed to a dialog otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattlePictlogica_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public BattlePictlogica_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.BattlePictlogica_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.BattlePictlogicaData = new Dictionary<int, m_battle_pictlogica>();

		// The cast expects returnData to be an array of row dictionaries, and any other shape
		// throws before a row is read; a row missing a column throws KeyNotFoundException.
		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_battle_pictlogica m = new m_battle_pictlogica();
			m.Id = Convert.ToInt32(data["id"]);
			m.NuriNum = Convert.ToInt32(data["nuri_num"]);
			m.ScoreMin = Convert.ToInt32(data["score_min"]);
			m.ScoreMax = Convert.ToInt32(data["score_max"]);
			m.RandomLine = Convert.ToInt32(data["random_line"]);
			m.CornerLine = Convert.ToInt32(data["corner_line"]);
			m.BatuLineRate = Convert.ToInt32(data["batu_line_rate"]);
			m.FeverRate = Convert.ToInt32(data["fever_rate"]);
			m.Stary = Convert.ToInt32(data["stary"]);
			m.IgnoreBatu = Convert.ToInt32(data["ignore_batu"]);

			// A second row with the same id makes Add throw, which ends the loop before cleanup
			// runs.
			MasterData.BattlePictlogicaData.Add(m.Id, m);
		}
		Utility.Log("BattlePictlogicaData:" + MasterData.BattlePictlogicaData.Count);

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
