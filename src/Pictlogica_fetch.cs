/*
 * Fetches the pictlogica table and builds MasterData.PictlogicaData, mapping each id to an
 * m_pictlogica that holds a display id, title, size, score, an item type, id and count, and a
 * position. It then logs the count and destroys its own GameObject. Failures are resent on timeout
 * or passed to a retry dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Pictlogica_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public Pictlogica_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.Pictlogica_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.PictlogicaData = new Dictionary<int, m_pictlogica>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_pictlogica m = new m_pictlogica();
			m.Id = Convert.ToInt32(data["id"]);
			m.DispId = Convert.ToInt32(data["disp_id"]);
			m.Title = Convert.ToString(data["title"]);
			m.Size = Convert.ToInt32(data["size"]);
			// Score is kept as a string, while every other column except title is converted to
			// int.
			m.Score = Convert.ToString(data["score"]);
			m.ItemType = Convert.ToInt32(data["item_type"]);
			m.ItemId = Convert.ToInt32(data["item_id"]);
			m.ItemNum = Convert.ToInt32(data["item_num"]);
			m.PosX = Convert.ToInt32(data["pos_x"]);
			m.PosY = Convert.ToInt32(data["pos_y"]);

			// Rows are keyed by id, not disp_id, so two rows may share a display id but not an id.
			MasterData.PictlogicaData.Add(m.Id, m);
		}
		Utility.Log("PictlogicaData:" + MasterData.PictlogicaData.Count);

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
