/*
 * Requests a single plate result, copies the drawn character, colour, currencies, bonuses and job
 * skill levels into shared static state, then tells the plate menu it succeeded. startFetch
 * records every argument so retry can resend the same request, and fetchSccess ends in cleanup,
 * which destroys this object. fetchFailure overwrites whichever balance the server reports short
 * and passes known result codes to the menu. For unknown codes it keeps this object alive behind a
 * retry or cancel dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Plate_get : API_ActionBase {
	
	#region CONST
	#endregion
	
	#region variables
	
	private API_Access apiAccessor;
	private Dictionary<string, object> postData;
	
	private Menu_NewPlate plateMenu;
	
	/// <summary>
	/// Static, so the last drawn character and weapon id stay readable after this object is
	/// destroyed.
	/// </summary>
	public static u_character 				getCharData;
	public static int weaponID;
	
	int mType;
	int mSetId;
	bool mIsDaily;
	bool mIsExa;
	bool mIsEndless;
	int mMog;
	int mMogId;
	#endregion
	
	
	#region accsess methods
	public void startFetch(Menu_NewPlate menu, int type, int set_id, bool is_daily, bool is_exa, bool is_endless, int mog = 0, int mog_id = 0)
	{
		startIndicator();
		
		plateMenu = menu;		
	
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string, object>();
		postData.Add("type", type);
		postData.Add("isFesta", (is_exa || is_endless) ? 1 : 0);
		postData.Add("charaNum", MenuCommon.UserUnit.PossData.Count);
		postData.Add("eventParam", set_id);
		// daily is sent as 1 or 0; isFesta is 1 when either is_exa or is_endless is set.
		postData.Add("daily", is_daily ? 1 : 0);
		postData.Add("mog", mog);
		postData.Add("mog_id", mog_id);
		mType = type;
		mSetId = set_id;
		mIsDaily = is_daily;
		mIsExa = is_exa;
		mIsEndless = is_endless;
		mMog = mog;
		mMogId = mog_id;
		startIndicator();
		apiAccessor.StartAccess(DefineURL.Plate_get,postData, fetchSccess, fetchFailure, false, false);
	}
	
	void fetchSccess(Dictionary<string, object> ret_data)
	{
		Utility.Log( ret_data );		
		// Requires returnData with character, gem, color, gil and mog_nut keys, and character
		// needs cid and weapon_id.
		Dictionary<string,object>		returnData = (Dictionary<string,object>)ret_data["returnData"];		
		Dictionary<string, object>	 	character = (Dictionary<string, object>) returnData["character"];
		int id = Convert.ToInt32( character["cid"]);
		
		PictResData.isNew = false;
		
		// The local isNew is true when a PlateDataDict entry already has this cid as its PictId,
		// so PictResData.isNew ends up true only when no entry matches.
		bool isNew = false;
		foreach(KeyValuePair<int, PlateData> kvp in MenuCommon.PlateDataDict)
		{
			if(kvp.Value.PictId == id)
			{
				isNew = true;
				break;
			}
		}
		if(!isNew)
		{
			PictResData.isNew = true;
		}
		getCharData = MenuCommon.getCharacterForLocal( returnData );
		// The result screen shows this memoria's picture (as the ten-draw result sets it per plate).
		PictResData.mondaiData.grpId = getCharData.getUnitData().Gid;

		// A type 0 request stamps PlateSearch with the local time and resets freePlateState;
		// freeSearch then overrides that state when the server sends it.
		if( this.mType == 0 )
		{
			MenuCommon.UserCore.PlateSearch = DateTime.Now;
            MainMenuScript.freePlateState = 0;
		}
        if (returnData.ContainsKey("freeSearch"))
            MainMenuScript.freePlateState = Convert.ToInt32(returnData["freeSearch"]);

		Utility.Log("Gem : " + MenuCommon.UserPoint.Gem + " -> " + Convert.ToInt32(returnData["gem"]) );
		// Gem, gil and mog nut balances are replaced with the server's values, and MenuUINumUpdate
		// flags the change for the menu display.
		MenuCommon.UserPoint.Gem = Convert.ToInt32(returnData["gem"]);
		MainMenuScript.MenuUINumUpdate = true;

		PictResData.plateColor = Convert.ToInt32(returnData["color"]);
		Utility.Log("PlateColor :" + PictResData.plateColor );		
		MenuCommon.UserPoint.Gil = Convert.ToInt32(returnData["gil"]);
		weaponID = Convert.ToInt32( character["weapon_id"]);
		MenuCommon.UserPoint.MogNut = Convert.ToInt32(returnData["mog_nut"]);
		
		// Cleared before the refill, so a response without bonus leaves the list empty;
		// bonus_char, bonus_item and bonus_scrip are read only when bonus is present.
		MenuCommon.addPlateBonus.Clear();
		if( returnData.ContainsKey("bonus") ) {
			Dictionary<string, object>[] bonus = (Dictionary<string, object>[])returnData["bonus"];
			foreach(Dictionary<string, object> b in bonus) {
				MenuCommon.addPlateBonus.Add(new MenuCommon.ItemData_plate((Define.eItemType)Convert.ToInt32(b["type"]), Convert.ToInt32(b["id"]), Convert.ToInt32(b["amount"]), Convert.ToInt32(b["adv"]) == 1));
			}
			if( returnData.ContainsKey("bonus_char") ) {
				Dictionary<string, object>[] bonusChar = (Dictionary<string, object>[])returnData["bonus_char"];
				foreach(Dictionary<string, object> b in bonusChar) {
					MenuCommon.getCharacterForLocal(b);
				}
			}
			if( returnData.ContainsKey("bonus_item") ) {
				Dictionary<string, object>[] bonusItem = (Dictionary<string, object>[])returnData["bonus_item"];
				foreach(Dictionary<string, object> b in bonusItem) {
					MenuCommon.getItemForLocal(b);
				}
			}
			if( returnData.ContainsKey("bonus_scrip") ) {
				Dictionary<string, object>[] bonusScrip = (Dictionary<string, object>[])returnData["bonus_scrip"];
				foreach(Dictionary<string, object> b in bonusScrip) {
					MenuCommon.getScripForLocal(b);
				}
			}
		}
		
		// Rebuilt from scratch for memoria held in PossData only; a duplicate skill_id under one
		// memoria makes Dictionary.Add throw.
		MenuCommon.UserUnit.JobSkillLv.Clear();
		if( returnData.ContainsKey("jslv") ) {
			Dictionary<string, object>[] jslvList = (Dictionary<string, object>[])returnData["jslv"];
			foreach(Dictionary<string, object> jslv in jslvList) {
				string mem_id = Convert.ToString(jslv["memoria_id"]);
				if(MenuCommon.UserUnit.PossData.ContainsKey(mem_id)) {
					if(!MenuCommon.UserUnit.JobSkillLv.ContainsKey(mem_id))
						MenuCommon.UserUnit.JobSkillLv.Add(mem_id, new Dictionary<int, int>());
					int skill_id = Convert.ToInt32(jslv["skill_id"]);
					int lv = Convert.ToInt32(jslv["lv"]);
					MenuCommon.UserUnit.JobSkillLv[mem_id].Add(skill_id, lv);
				}
			}
		}
		// false marks this as the single request for the shared menu callback, where Plate_chain
		// passes true.
		plateMenu.plateFetchSuccess(false);
		
		cleanup();
		
	}
	
	void fetchFailure(Dictionary<string, object> ret_data)
	{
		Utility.Log("fetch failure");
		Menu_NewPlate.eResult result = (Menu_NewPlate.eResult)ret_data["returnCode"];
		endIndicator();
		
		//ボーナス表示用のデータ
		Menu_NewPlate.NewPlate.getMogPoint = 0;
		Menu_NewPlate.NewPlate.getMogPointID = 0;

		switch( result ) {
		// Each shortage code overwrites the matching local balance with the server's figure, read
		// by a direct unboxing cast, and flags the UI numbers for refresh.
		case Menu_NewPlate.eResult.notEnoughGem:
			{
				int gem = (int)ret_data["gem"];	
				MenuCommon.UserPoint.Gem = gem;		
				MainMenuScript.MenuUINumUpdate = true;
			}
			break;
		// These codes need no local update and go straight to plateFetchFailure below.
		case Menu_NewPlate.eResult.remainingTime:
			break;
		case Menu_NewPlate.eResult.charaNumError:
			break;
		case Menu_NewPlate.eResult.notEnoughMogPoint:
			{
				int mogPoint = (int)ret_data["mog_point"];	
				MenuCommon.UserPoint.MogPoint = mogPoint;		
				MainMenuScript.MenuUINumUpdate = true;
			}
			break;
		case Menu_NewPlate.eResult.notEnoughMogGoldTicket:
			{
				int mogT = (int)ret_data["gold_ticket"];	
				MenuCommon.UserPoint.MogGoldTicket = mogT;		
				MainMenuScript.MenuUINumUpdate = true;
			}
			break;
		case Menu_NewPlate.eResult.notEnoughMogSilverTicket:
			{
				int mogT = (int)ret_data["silver_ticket"];	
				MenuCommon.UserPoint.MogSilverTicket = mogT;		
				MainMenuScript.MenuUINumUpdate = true;
			}
			break;
		case Menu_NewPlate.eResult.notFesta:
		case Menu_NewPlate.eResult.notEvent:
		case Menu_NewPlate.eResult.festaStart:
		case Menu_NewPlate.eResult.eventStart:
			break;
		case Menu_NewPlate.eResult.dailyError:
		case Menu_NewPlate.eResult.notEnoughGil:
			break;
		// needGem defaults to 0 and isGemShopOpen to false when absent, and the getMog values stay
		// at the zero set above unless sent.
		case Menu_NewPlate.eResult.checkGemOk:
		case Menu_NewPlate.eResult.checkGemNg:
			if(ret_data.ContainsKey("needGem"))
			{
				Menu_NewPlate.NewPlate.needGem = Convert.ToInt32(ret_data["needGem"]);
			}
			else
			{
				Menu_NewPlate.NewPlate.needGem = 0;
			}
			if(ret_data.ContainsKey("getMog"))
			{
				Menu_NewPlate.NewPlate.getMogPoint = Convert.ToInt32(ret_data["getMog"]);
			}
			if(ret_data.ContainsKey("getMogID"))
			{
				Menu_NewPlate.NewPlate.getMogPointID = Convert.ToInt32(ret_data["getMogID"]);
			}
			if(ret_data.ContainsKey("gem_open"))
			{
				Menu_NewPlate.NewPlate.isGemShopOpen = (Convert.ToInt32(ret_data["gem_open"]) == 1);
			}
			else
			{
				Menu_NewPlate.NewPlate.isGemShopOpen = false;
			}
			break;
		case Menu_NewPlate.eResult.updateMogPoint:
			break;
		// Unknown codes leave a retry/cancel dialog up and return before cleanup, so this object
		// can still handle either choice.
		default:
			Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", this.gameObject, "cancel", "キャンセル", false, "プレミアムメモリアを返喚する" ,true);
			return;
		}
		
		//check gemはエラーではない
		if(result == Menu_NewPlate.eResult.checkGemOk)
		{
			// The flags are always false here, whereas Plate_chain passes its stored chaos and
			// new-gold-all settings.
			plateMenu.plateFetchChecked(false, false, false);
		}
		else
		{
			plateMenu.plateFetchFailure(result, false, false, false);
		}
		cleanup();
	}
	
	#endregion

	void cleanup() {
		Utility.HideUtilityWindow();
		endIndicator();
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Clears NewPlateButtonTemplate.semaphore and closes the input mask, then destroys this object
	/// through cleanup.
	/// </summary>
	void cancel() {
		NewPlateButtonTemplate.semaphore = false;
		
		MainMenuScript.closeMenuInputMask();
		
		Utility.HideUtilityWindow();
		cleanup();
	}

	/// <summary>
	/// Resends with the stored arguments, adding another API_Access component to this object.
	/// </summary>
	void retry() {
		Utility.HideUtilityWindow();
		startFetch(this.plateMenu, this.mType, this.mSetId, this.mIsDaily, this.mIsExa, this.mIsEndless, this.mMog, this.mMogId);
	}
}
