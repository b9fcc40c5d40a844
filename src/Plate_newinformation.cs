/*
 * Fetches the list of available plates and the current mog bonus settings, then converts them into
 * NewPlateEvent entries and a MogBonus map for the plate menu. startGet sends whether the tutorial
 * is running. On failure a dialog routes to retry, which resends the request with the same menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Plate_newinformation : API_ActionBase {
	private API_Access apiAccessor;
	private Menu_NewPlate plateMenu;

	public void startGet(Menu_NewPlate plate) {
		plateMenu = plate;
		startIndicator();
		MainMenuScript.dispMenuInputMask();
		
		Dictionary<string, object> param = new Dictionary<string, object>();
		// is_tutorial is 1 during the tutorial and 0 otherwise.
		param.Add("is_tutorial", MainMenuScript.IsTutorial ? 1 : 0);

		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.Plate_newinformation, param, checkSccess, checkFailure, false, false);
	}
	void checkSccess(Dictionary<string, object> ret_data) {
		// A response without plate_list produces an empty list rather than null.
		List<Menu_NewPlate.NewPlateEvent> newPlateData = new List<Menu_NewPlate.NewPlateEvent>();
		
		if (ret_data.ContainsKey("plate_list")) {
			Dictionary<string, object>[] plateList = (Dictionary<string, object>[])ret_data["plate_list"];
			foreach (Dictionary<string, object> plateDataDic in plateList) {
				// Optional flags default to false. Convert.ToBoolean treats any non-zero number as
				// true, while a string must read True or False. type, set_id, asset_bundle and
				// banner_name are required keys.
				bool isDaily = plateDataDic.ContainsKey("is_daily") ? Convert.ToBoolean(plateDataDic["is_daily"]) : false;
				bool isDailyChain = plateDataDic.ContainsKey("is_daily_chain") ? Convert.ToBoolean(plateDataDic["is_daily_chain"]) : false;
				bool isExa = plateDataDic.ContainsKey("is_exa") ? Convert.ToBoolean(plateDataDic["is_exa"]) : false;
				bool isEndless = plateDataDic.ContainsKey("is_endless") ? Convert.ToBoolean(plateDataDic["is_endless"]) : false;
				bool reAdvMode = plateDataDic.ContainsKey("adv") ? Convert.ToBoolean(plateDataDic["adv"]) : false;
				string newsURL = plateDataDic.ContainsKey("news_url") ? Convert.ToString(plateDataDic["news_url"]) : string.Empty;
				string lineupParam = plateDataDic.ContainsKey("lineup_param") ? Convert.ToString(plateDataDic["lineup_param"]) : string.Empty;
				// dailyNotification starts out equal to isDailyEnabled.
				newPlateData.Add(new Menu_NewPlate.NewPlateEvent() {
					type = (Menu_NewPlate.PlateType)Convert.ToInt32(plateDataDic["type"]),
					setID = Convert.ToInt32(plateDataDic["set_id"]),
					assetName = Convert.ToString(plateDataDic["asset_bundle"]),
					bannerName = Convert.ToString(plateDataDic["banner_name"]),
					isDailyEnabled = isDaily,
					isDailyChainEnabled = isDailyChain,
					isExa = isExa,
					isEndless = isEndless,
					reAdvMode = reAdvMode,
					dailyNotification = isDaily,
					newsURL = newsURL,
					lineupParam = lineupParam,
				});
			}
		}
		// bonusData stays null when bonus_info is absent, which differs from the empty map passed
		// when bonus_info is present but has no entries.
		Dictionary<Menu_NewPlate.PlateBonusType, Menu_NewPlate.MogBonus> bonusData = null;
		
		if (ret_data.ContainsKey("bonus_info")) {
			bonusData = new Dictionary<Menu_NewPlate.PlateBonusType, Menu_NewPlate.MogBonus>();
			Dictionary<string, object>[] bonusDic = (Dictionary<string, object>[])ret_data["bonus_info"];
			foreach (Dictionary<string, object> bonusInfo in bonusDic) {
				Menu_NewPlate.PlateBonusType type = (Menu_NewPlate.PlateBonusType)Convert.ToInt32(bonusInfo["target"]);
				DateTime? start, end;
				DateTime time;
				// Each of the four times falls back to null when DateTime.TryParse cannot read its
				// string.
				if(DateTime.TryParse(Convert.ToString(bonusInfo["start"]), out time)){
					start = time;
				} else {
					start = null;
				}
				if(DateTime.TryParse(Convert.ToString(bonusInfo["end"]), out time)){
					end = time;
				} else {
					end = null;
				}
				DateTime? bonusStart, bonusEnd;
				if(DateTime.TryParse(Convert.ToString(bonusInfo["bonus_start"]), out time)){
					bonusStart = time;
				} else {
					bonusStart = null;
				}
				if(DateTime.TryParse(Convert.ToString(bonusInfo["bonus_end"]), out time)){
					bonusEnd = time;
				} else {
					bonusEnd = null;
				}
				// Keyed by target, so two entries with the same target make Dictionary.Add throw.
				bonusData.Add(type, new Menu_NewPlate.MogBonus {
					Normal = Convert.ToInt32(bonusInfo["normal"]),
					Bonus = Convert.ToInt32(bonusInfo["bonus"]),
					RatioStr = Convert.ToString(bonusInfo["ratio"]),
					Iid = Convert.ToInt32(bonusInfo["iid"]),
					Start = start,
					End = end,
					BonusStart = bonusStart,
					BonusEnd = bonusEnd,
				});
			}
		}
		plateMenu.finishGetPlate(newPlateData, bonusData);
	}
	void checkFailure(Dictionary<string, object> ret_data) {
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する" ,true);
		MainMenuScript.closeMenuInputMask();
		endIndicator();
	}
	void retry() {
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startGet(plateMenu);
	}
	
	/// <summary>
	/// Hides the dialog and destroys this object together with its API_Access component.
	/// </summary>
	void cleanup() {
		Utility.HideUtilityWindow();
		GameObject.Destroy(this.gameObject);
	}
}
