/*
 * Asks the server for a mog bonus limit and passes its end time, or null, to the plate script; on
 * failure it shows a dialog whose button routes to retry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Plate_checkmogbonus : API_ActionBase {
	private API_Access apiAccessor;
	private Menu_PlateScript plateMenu;
	
	public void startCheck(Menu_PlateScript plate) {
		startIndicator();
		MainMenuScript.dispMenuInputMask();
		
		plateMenu = plate;

		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.Plate_checkmogbonus, null, checkSccess, checkFailure, false, false);
	}
	void checkSccess(Dictionary<string, object> ret_data) {
		// Stays null when limited is missing or DateTime.TryParse cannot read it, so the menu
		// receives no end time.
		DateTime? bonus_end_time = null;
		DateTime tmpTime;
		if(ret_data.ContainsKey("limited")){
			if(DateTime.TryParse(Convert.ToString(ret_data["limited"]), out tmpTime)){
				bonus_end_time = tmpTime;
			}
		}
		plateMenu.finishCheckMogBonus(bonus_end_time);
		cleanup();
	}
	void checkFailure(Dictionary<string, object> ret_data) {
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する" ,true);
		MainMenuScript.closeMenuInputMask();
		endIndicator();
	}
	
	void retry() {
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startCheck(plateMenu);
	}
	
	/// <summary>
	/// Destroying the game object also removes the API_Access component added in startCheck.
	/// </summary>
	void cleanup() {
		endIndicator();
		Utility.HideUtilityWindow();
		MainMenuScript.closeMenuInputMask();
		GameObject.Destroy(this.gameObject);
	}
}
