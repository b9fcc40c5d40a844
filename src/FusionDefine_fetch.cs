/*
 * Retrieves the fusion definition values, keeps them in MasterData.FusionDefineData as one object
 * with three decimal fields, and then destroys its own GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FusionDefine_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public FusionDefine_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.FusionDefine_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.FusionDefineData = new m_fusion_define();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			// Only the last returned row survives, because each pass replaces the object. The
			// dev_accum_exp column feeds DivAccumExp, and Convert.ToDecimal keeps the fractional
			// digits.
			MasterData.FusionDefineData = new m_fusion_define{
				DivAccumExp = Convert.ToDecimal(data["dev_accum_exp"]),
				MulSameCharacter = Convert.ToDecimal(data["mul_same_character"]),
				MulGilLevel = Convert.ToDecimal(data["mul_gil_level"]),
			};
		}

		cleanup();
	}

	private void fetchFailure(Dictionary<string, object> ret_data) {
		// A timeout resends straight away, with no attempt limit in this class, while any other
		// failure waits on the dialog.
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
