/*
 * Fetches the unit ability experience coefficients and stores each row's total and curve
 * coefficients in MasterData.UnitAbilityExpData, keyed by id, using the m_unit_character_exp type.
 * It then logs the count and destroys its GameObject. A timeout resends the request, and other
 * failures open a retry dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitAbilityExp_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public UnitAbilityExp_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.UnitAbilityExp_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.UnitAbilityExpData = new Dictionary<int, m_unit_character_exp>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_unit_character_exp m = new m_unit_character_exp();

			m.Id = Convert.ToInt32(data["id"]);
			// Convert.ToSingle narrows the values to float, so coefficients with more digits than
			// a float can hold are rounded.
			m.TotalCoefficient = Convert.ToSingle(data["total_coefficient"]);
			m.CurveCoefficient = Convert.ToSingle(data["curve_coefficient"]);

			MasterData.UnitAbilityExpData.Add(m.Id, m);
		}
		Utility.Log("UnitAbilityExpData:" + MasterData.UnitAbilityExpData.Count);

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
		// Hiding the dialog first keeps it from lingering while startFetch adds a new API_Access
		// and sends the request again.
		Utility.HideUtilityWindow();

		startFetch();
	}
}
