/*
 * Downloads alchemy recipes into MasterData.RecipeAlchemyData, keyed by id. Each m_recipe_alchemy
 * holds a title, a result kind, id and param, a variable-length material list, and a list of
 * element costs. It then logs the count and destroys its GameObject; a failed request is resent on
 * timeout or offered a retry dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecipeAlchemy_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public RecipeAlchemy_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.RecipeAlchemy_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.RecipeAlchemyData = new Dictionary<int, m_recipe_alchemy>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_recipe_alchemy m = new m_recipe_alchemy();
			m.Id = Convert.ToInt32(data["id"]);
			m.Title = Convert.ToString(data["title"]);
			m.ResKind = Convert.ToInt32(data["res_kind"]);
			m.ResID = Convert.ToInt32(data["res_id"]);
			m.ResParam = Convert.ToInt32(data["res_param"]);

			// Materials are read from index 0 while all three of mat{i}_kind, mat{i}_id and
			// mat{i}_param exist. A row with mat0 to mat2 complete and no mat3 keys adds three
			// entries to each list, while a gap at mat1 stops the loop after mat0.
			for (int i = 0; data.ContainsKey("mat" + i + "_kind") && data.ContainsKey("mat" + i + "_id") && data.ContainsKey("mat" + i + "_param"); i++) {
				m.MatKind.Add(Convert.ToInt32(data["mat" + i + "_kind"]));
				m.MatID.Add(Convert.ToInt32(data["mat" + i + "_id"]));
				m.MatParam.Add(Convert.ToInt32(data["mat" + i + "_param"]));
			}

			// Element costs start at cost_ele1. A row with cost_ele1 and cost_ele2 adds two
			// values, and a row lacking cost_ele1 adds none even if cost_ele2 exists.
			for (int i = 1; data.ContainsKey("cost_ele" + i); i++) {
				m.ElementCost.Add(Convert.ToInt32(data["cost_ele" + i]));
			}

			MasterData.RecipeAlchemyData.Add(m.Id, m);
		}
		Utility.Log("RecipeAlchemyData:" + MasterData.RecipeAlchemyData.Count);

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
