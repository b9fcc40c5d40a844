/*
 * Loads monster position rows from the server into MasterData.BattleMonsterPositionData, with one
 * m_battle_monster_position per id holding its posX and posY values, and then removes the
 * GameObject hosting it. A timeout triggers an immediate resend, and any other failure opens a
 * dialog instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleMonsterPosition_fetch : MasterFetchBase {
	private API_Access apiAccessor;

	private Dictionary<string, object> postData;


	public BattleMonsterPosition_fetch() {}

	override public void startFetch() {
		apiAccessor = gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();

		apiAccessor.StartAccess(
			DefineURL.BattleMonsterPosition_fetch,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data) {
		MasterData.BattleMonsterPositionData = new Dictionary<int, m_battle_monster_position>();

		Dictionary<string, object>[] temp_array_data = (Dictionary<string, object>[])ret_data["returnData"];
		foreach(Dictionary<string, object> data in temp_array_data) {
			m_battle_monster_position m = new m_battle_monster_position();
			m.Id = Convert.ToInt32(data["id"]);
			// Convert.ToInt32 parses numeric strings and rounds fractional numbers to the nearest
			// even integer on a tie, so 12.5 becomes 12 and 13.5 becomes 14.
			m.PosX = Convert.ToInt32(data["posX"]);
			m.PosY = Convert.ToInt32(data["posY"]);

			MasterData.BattleMonsterPositionData.Add(m.Id, m);
		}
		Utility.Log("BattleMonsterPositionData:" + MasterData.BattleMonsterPositionData.Count);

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
		// Destroy is deferred to the end of the frame, and it also removes the API_Access
		// components that startFetch added.
		UnityEngine.Object.Destroy(gameObject);
	}

	private void retry() {
		Utility.HideUtilityWindow();

		startFetch();
	}
}
