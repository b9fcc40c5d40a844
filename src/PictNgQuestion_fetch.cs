/*
 * Downloads the PictNgQuestion rows and stores each row's id and data string as an
 * m_pict_ng_question in MasterData.PictNgQuestionData, keyed by id. After logging the count under
 * the label PictNgData it destroys its GameObject. Failures are resent on timeout and shown in a
 * dialog otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PictNgQuestion_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public PictNgQuestion_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.PictNgQuestion_feath,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		// Assigning a fresh dictionary drops rows from any earlier load. A zero-length returnData
		// leaves the dictionary empty but still reaches cleanup.
		MasterData.PictNgQuestionData = new Dictionary<int, m_pict_ng_question>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_pict_ng_question m = new m_pict_ng_question();
			m.Id = Convert.ToInt32(data["id"]);
			// Data is stored as the raw string, with no further parsing here.
			m.Data = Convert.ToString(data["data"]);

			MasterData.PictNgQuestionData.Add(m.Id, m);
		}
		Utility.Log("PictNgData:" + MasterData.PictNgQuestionData.Count);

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
