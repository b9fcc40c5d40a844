/*
 * Retrieves fusion recipes and fills MasterData.RecipeFusionData with one m_recipe_fusion per id.
 * Each holds the title, cost, the non_initialize value, the result kind, id and param, and the
 * material lists. Afterwards it logs the count and destroys its GameObject; a timeout resends the
 * request and other failures raise a dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecipeFusion_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public RecipeFusion_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.RecipeFusion_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		// Replacing the dictionary discards recipes from any previous load instead of merging with
		// them.
		MasterData.RecipeFusionData = new Dictionary<int, m_recipe_fusion>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_recipe_fusion m = new m_recipe_fusion();
			m.Id = Convert.ToInt32(data["id"]);
			m.Title = Convert.ToString(data["title"]);
			m.Cost = Convert.ToInt32(data["cost"]);
			m.NonInitialize = Convert.ToInt32(data["non_initialize"]);
			m.ResKind = Convert.ToInt32(data["res_kind"]);
			m.ResID = Convert.ToInt32(data["res_id"]);
			m.ResParam = Convert.ToInt32(data["res_param"]);
			// The loop stops at the first index that lacks any of the three keys, and each pass
			// adds one entry to each of MatKind, MatID and MatParam together. With mat0 and mat1
			// complete, this loop adds two entries to each list.
			for (int i = 0; data.ContainsKey("mat" + i + "_kind") && data.ContainsKey("mat" + i + "_id") && data.ContainsKey("mat" + i + "_param"); i++) {
				m.MatKind.Add(Convert.ToInt32(data["mat" + i + "_kind"]));
				m.MatID.Add(Convert.ToInt32(data["mat" + i + "_id"]));
				m.MatParam.Add(Convert.ToInt32(data["mat" + i + "_param"]));
			}

			MasterData.RecipeFusionData.Add(m.Id, m);
		}
		Utility.Log("RecipeFusionData:" + MasterData.RecipeFusionData.Count);

		cleanup();
	}

	private void fetchFailure(Dictionary<string, object> ret_data) {
		if (ret_data.ContainsKey("isTimeout")) {
			// A timeout resends immediately with no retry cap in this class, while other failures
			// wait for the player to act on the dialog.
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
