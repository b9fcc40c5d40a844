/*
 * Requests a ten-entry chain result from the Plate_chain endpoint and copies it into shared static
 * state that the plate menu reads afterwards. startFetch builds the post body and records every
 * argument so retry can replay the same request. fetchSccess fills chainData, updates gems, gil,
 * bonuses and job skill levels, then reports to the menu and destroys this object. fetchFailure
 * sorts the server's result code: known codes are passed to the menu and end in cleanup, while
 * unknown ones leave a retry or cancel dialog open with this object still alive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Plate_chain : API_ActionBase {
	
	#region CONST
	#endregion
	
	#region variables
	
	private API_Access apiAccessor;
	private Dictionary<string, object> postData;
	
	private Menu_NewPlate plateMenu;
	
	/// <summary>
	/// Shared by all instances and overwritten slot by slot on each successful fetch; its length of
	/// ten matches the fixed loop in fetchSccess.
	/// </summary>
	public static ChainData[] chainData = new ChainData[10];
	public static int weaponID;
	
	int mType;
	int mSetId;
	bool mIsExa;
	bool mIsEndless;
	/// <summary>
	/// These statics mirror the last startFetch arguments, so they stay readable after this object
	/// is destroyed.
	/// </summary>
	public static bool mIsGilChain = false;
	public static bool mIsGoldAll = false;
	public static bool mIsChaos = false;
	public static int mMog;
	
	public struct ChainData
	{
		public int id;
		public int listId;
		public int color;
		public int weaponId;
		public int rare;
		public bool isNew;
		public u_character getChatData;
	}
	
	public static int mMogId;
	public static bool mIsNewGoldAll = false;
	
	#endregion
	
	
	#region accsess methods

	public void startFetch(Menu_NewPlate menu, int type, int set_id, bool is_exa, bool is_endless, bool isGilChain = false ,bool isChaos = false ,bool isNewGoldAll = false, int mog = 0, int mog_id = 0)
	{
		startIndicator();
		plateMenu = menu;		
			
		apiAccessor = this.gameObject.AddComponent<API_Access>();

		postData = new Dictionary<string, object>();
		postData.Add("type", type);
		// isFesta is 1 when either is_exa or is_endless is set; for example, is_exa false with
		// is_endless true still sends 1.
		postData.Add("isFesta", (is_exa || is_endless) ? 1 : 0);
		postData.Add("charaNum", MenuCommon.UserUnit.PossData.Count);
		postData.Add("eventParam", set_id);
		postData.Add("isNormalChain",isGilChain ? 1 : 0);
		// isGoldAll is always sent as 0, and mIsGoldAll is likewise set false below.
		postData.Add("isGoldAll",0);
		postData.Add("isChaos",isChaos  ? 1 : 0);
		postData.Add("mog",mog);
		postData.Add("mog_id",mog_id);
		postData.Add("isNewGoldAll",isNewGoldAll ? 1 : 0);
		mIsGilChain = isGilChain;
		mIsGoldAll = false;
		mIsChaos = isChaos;
		mMog = mog;
		mType = type;
		mSetId = set_id;
		mIsExa = is_exa;
		mIsEndless = is_endless;
		mMogId = mog_id;

		mIsNewGoldAll = isNewGoldAll;
	
		startIndicator();
		apiAccessor.StartAccess(DefineURL.Plate_chain,postData, fetchSccess, fetchFailure, false, false);

	}
	
	/// <summary>
	/// Expects returnData with character, pictlogica and color arrays of at least ten entries each;
	/// a shorter array throws on the index.
	/// </summary>
	void fetchSccess(Dictionary<string, object> ret_data)
	{	
		Utility.Log( ret_data );		
		Dictionary<string,object>		returnData = (Dictionary<string,object>)ret_data["returnData"];		
		Dictionary<string, object>[]	character = (Dictionary<string, object>[])returnData["character"];
		Dictionary<string, object>[]	pictData = (Dictionary<string, object>[])returnData["pictlogica"];
		string[]						color = (string[])returnData["color"];

		for( int i=0; i<10; i++ )
		{
			chainData[i].id = Convert.ToInt32( (character[i])["cid"]);
			chainData[i].listId = Convert.ToInt32( (character[i])["listId"]);
			chainData[i].color = Convert.ToInt32( color[i]);
			chainData[i].weaponId = Convert.ToInt32( (character[i])["weapon_id"]);
			chainData[i].rare = Convert.ToInt32( (character[i])["rare"]);
            int id = Convert.ToInt32( (character[i])["cid"]);
            
            // A slot counts as new when no PlateDataDict entry has a PictId equal to its cid.
            bool isNew = true;
            foreach(KeyValuePair<int, PlateData> kvp in MenuCommon.PlateDataDict)
            {
                if(kvp.Value.PictId == id)
                {
                    isNew = false;
                    break;
                }
            }
            
			chainData[i].isNew = isNew;
			// Each slot's character and pictlogica entries are paired under those two keys before
			// getCharacterForLocal converts them.
			Dictionary<string, object> charAndPict = new Dictionary<string, object>();
			charAndPict["character"] = new Dictionary<string, object>();
			charAndPict["character"] = character[i];
			charAndPict["pictlogica"] = new Dictionary<string, object>();
			charAndPict["pictlogica"] = pictData[i];
			chainData[i].getChatData = MenuCommon.getCharacterForLocal( charAndPict );			
		}
		
		Utility.Log("Gem : " + MenuCommon.UserPoint.Gem + " -> " + Convert.ToInt32(returnData["gem"]) );
		// The server's gem count replaces the local one outright, while gil is replaced only when
		// its key is present.
		MenuCommon.UserPoint.Gem = Convert.ToInt32(returnData["gem"]);
		
		if ( returnData.ContainsKey("gil") )
			MenuCommon.UserPoint.Gil = Convert.ToInt32(returnData["gil"]);
		
		// Cleared first so that a response without bonus leaves no bonuses from an earlier draw;
		// bonus_char, bonus_item and bonus_scrip are read only when bonus itself is present.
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
		
		// Job skill levels are rebuilt from scratch and keep only memoria ids found in PossData; a
		// repeated skill_id under one memoria makes Dictionary.Add throw.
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
		// Plate_get passes false to this same callback, so the flag tells the menu which request
		// succeeded.
		plateMenu.plateFetchSuccess(true);

		cleanup();
		
	}
	
	void fetchFailure(Dictionary<string, object> ret_data)
	{
		Utility.Log("fetch failure");
		// returnCode and gem are read with direct unboxing casts rather than Convert, so the boxed
		// values must already be of the matching integer type.
		Menu_NewPlate.eResult result = (Menu_NewPlate.eResult)ret_data["returnCode"];
		endIndicator();
		
		//ボーナス表示用のデータ
		Menu_NewPlate.NewPlate.getMogPoint = 0;
		Menu_NewPlate.NewPlate.getMogPointID = 0;

		switch( result ) {
		case Menu_NewPlate.eResult.notEnoughGem:
			{
				int gem = (int)ret_data["gem"];	
				MenuCommon.UserPoint.Gem = gem;		
				MainMenuScript.MenuUINumUpdate = true;
			}
			break;
		
		case Menu_NewPlate.eResult.notFesta:
		case Menu_NewPlate.eResult.notEvent:
		case Menu_NewPlate.eResult.festaStart:
		case Menu_NewPlate.eResult.eventStart:
			break;
		// Both gem checks refresh needGem and the shop flag, which default to 0 and false when
		// absent. getMog and getMogID keep the zero set above unless sent. A gem_open of 1 gives
		// true, and any other number gives false.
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
		// Unknown codes show a retry/cancel dialog and return without cleanup, so this object
		// stays alive to receive either button.
		default:
			Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[67], Vector2.zero, this.gameObject, "retry", "リトライ", this.gameObject, "cancel", "キャンセル", false, "プレミアムメモリアを返喚する" ,true);
			return;
		}

		//check gemはエラーではない
		if(result == Menu_NewPlate.eResult.checkGemOk)
		{
			// Only checkGemOk goes to plateFetchChecked; every other handled code, checkGemNg
			// included, goes to plateFetchFailure with the stored chaos and new-gold-all flags.
			plateMenu.plateFetchChecked(true, mIsChaos, mIsNewGoldAll);
		}
		else
		{
			plateMenu.plateFetchFailure(result, true, mIsChaos, mIsNewGoldAll);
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
	/// Releases NewPlateButtonTemplate.semaphore and the input mask before cleanup destroys this
	/// object.
	/// </summary>
	void cancel() {
		NewPlateButtonTemplate.semaphore = false;
		
		MainMenuScript.closeMenuInputMask();
		
		Utility.HideUtilityWindow();
		cleanup();
	}

	/// <summary>
	/// Replays the request with the recorded arguments; startFetch adds a new API_Access component
	/// each time.
	/// </summary>
	void retry() {
		Utility.HideUtilityWindow();
		startFetch(this.plateMenu, this.mType, this.mSetId, this.mIsExa, this.mIsEndless ,mIsGilChain ,mIsChaos ,mIsNewGoldAll ,mMog ,mMogId);
	}
	
}
