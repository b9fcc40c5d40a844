/*
 * Sends the quest-start request and writes the server's reply into shared quest, user and menu
 * state before moving on to the quest. startSet stores its arguments so retry can resend them,
 * builds the post fields and starts the access with setSccess and setFailure as callbacks. On a
 * plain success, dataUpdate fills GameResData, QuestResData and MenuCommon, the party menu goes to
 * the quest and the object destroys itself. When the reply carries is_special and its stage
 * exists, a YES/NO dialog calls questAgain or returnToParty on this object by name, so it stays
 * alive until one runs; questAgain replays the saved reply through dataUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using static UserData;

/// <summary>
/// クエスト開始
/// </summary>
public class Quest_start:API_ActionBase
{
	//=========== local val.==========//
	private API_Access apiAccessor;

	Dictionary<string,object> postData;
	/// <summary>
	/// The request arguments, kept as given so retry can call startSet again with identical values.
	/// </summary>
	private bool isSpecial;
	private int groupID;
	private int questLv;
	private bool isFriend;
	private uint guestID;
	private bool overWrite;
	private string guestCharID;
	private List<string> guestItemID;
	private List<int> guestItemSlot; 
	//再挑戦用
	private bool beforeIsSpecial;
	/// <summary>
	/// True only when the retry stage's master row exists and its LimitedType is Gil; questAgain
	/// uses it to pick the quest category.
	/// </summary>
	private bool beforeIsGil;
	private int beforeGroupID;
	private int beforeQuestLv;
	/// <summary>
	/// Root saved from the reply because questAgain writes it back into
	/// GameResData.questData.rootId.
	/// </summary>
	private string[] beforeQuestRoot;
	//再挑戦用レスポンス保存
	Dictionary<string,object> retDataTemp;

	/// <summary>
	/// 開始要請を行う.
	/// </summary>
	/// <param name="is_special">special</param>
	/// <param name="group_id">group ID</param>
	/// <param name="lv">level</param>
	/// <param name="is_friend">is friend</param>
	/// <param name="guest_id">guest identifier</param>
	/// <param name="overwrite">overwrite</param>
	/// <param name="guest_char_id">guest character identifier</param>
	/// <param name="guest_item_id">guest item identifier</param>
	/// <param name="guest_item_slot">guest item slot.</param>
	public void startSet(bool is_special, int group_id, int lv, bool is_friend, uint guest_id, bool overwrite, string guest_char_id, List<string> guest_item_id, List<int> guest_item_slot){
		// Stored before anything else so a failed access can be repeated by retry without the
		// caller.
		isSpecial = is_special;
		groupID = group_id;
		questLv = lv;
		isFriend = is_friend;
		guestID = guest_id;
		overWrite = overwrite;
		guestCharID = guest_char_id;
		guestItemID = guest_item_id;
		guestItemSlot = guest_item_slot;

		// A new API_Access component is added on every call, including each call made through
		// retry.
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// Booleans go to the server as 1 or 0.
		if(is_special){
			postData.Add("special",1);
		}else{
			postData.Add("special",0);
		}
		postData.Add("group",group_id);
		postData.Add("lv",lv);
		//フレンド選択していない場合は送らない
		if(guestID != 0){
			postData.Add("guest_id",guest_id);
		}
		if(overwrite){
			postData.Add("overwrite",1);
		}else{
			postData.Add("overwrite",0);
		}
		postData.Add("guest_char_id",guestCharID);

		// Joins the IDs with commas and no trailing separator, e.g. ["a","b","c"] becomes "a,b,c";
		// an empty list sends an empty string.
		StringBuilder itemIDStr = new StringBuilder();
		for(int i=0;i < guestItemID.Count;i++){
			itemIDStr.Append(guestItemID[i]);
			if(i!= guestItemID.Count-1){
				itemIDStr.Append(",");
			}
		}
		postData.Add("guest_item_id",itemIDStr.ToString());

		// Slots are joined the same way, e.g. [0,2] becomes "0,2", and sent as a separate field
		// from the IDs.
		StringBuilder itemSlotStr = new StringBuilder();
		for(int i=0;i<guestItemSlot.Count;i++){
			itemSlotStr.Append(guestItemSlot[i]);
			if(i!=guestItemSlot.Count-1){
				itemSlotStr.Append(",");
			}
		}

		postData.Add("guest_item_slot",itemSlotStr.ToString());

	 	// The input mask raised here is closed by setFailure, by the error path in setSccess, and
	 	// just before the retry dialog is shown.
	 	MainMenuScript.dispMenuInputMask();
		startIndicator();
		apiAccessor.StartAccess(DefineURL.Quest_start,postData,new DelegateSuccess(this.setSccess),new DelegateFailure(this.setFailure),false,false);
	}

	/// <summary>
	/// The whole reply is kept so questAgain can feed it to dataUpdate after the user answers the
	/// retry dialog.
	/// </summary>
	private void setSccess(Dictionary<string,object> ret_data){
		retDataTemp = ret_data;

		// Reset on every reply, error replies included.
		GameResData.questData.isChocoboDungeon = false;
		int error_code = 0;

		//異常
		if(ret_data.ContainsKey("errorCode")){
			error_code = Convert.ToInt32(ret_data["errorCode"]);
			switch(error_code){
			// Codes 1 and 4 and any unknown code show a dialog with no callback; codes 2 and 3
			// register reload on this gameObject, code 3 through the utility window.
			case 1:
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[66],Vector2.zero,null,null,"はい",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
				break;
			case 2:
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[40],Vector2.zero,gameObject,"reload","データ更新",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
				break;
			case 3:
				Utility.dispUtilityWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[115],Vector2.zero,gameObject,"reload","データ更新",null,null,"いいえ",false,"プレミアムメモリアを返喚する",true);
				break;
			case 4:
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[40],Vector2.zero,null,null,"はい",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
				break;
			default:
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[66],Vector2.zero,null,null,"はい",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
				break;
			}
			// Error path: releases the input mask raised in startSet and destroys this object,
			// except for codes 2 and 3, whose dialog calls back into it.
			MainMenuScript.closeMenuInputMask();
			if(error_code == 2 || error_code == 3){
				endIndicator();
			}else{
				cleanup();
			}

		}else{
			if(ret_data.ContainsKey("battle_master")){
				MasterData.updateBattleMaster((Dictionary<string,object>)ret_data["battle_master"],false);
			}

			// Defaults to false, so a reply without gem_open leaves gems open; gem_open equal to 0
			// sets it true.
			QuestResData.isGemClose = false;
			if(ret_data.ContainsKey("gem_open")){
				QuestResData.isGemClose = (Convert.ToInt32(ret_data["gem_open"]) == 0);
			}


			// dropData and its questRoot are required here: a missing key or a different value
			// type throws before any later step runs.
			Dictionary<string,object> dropData = (Dictionary<string,object>)ret_data["dropData"];

			string[] root = (string[])dropData["questRoot"];
			GameResData.questData.rootId = root;
			beforeQuestRoot = root;

			//一緒に行く踏破状況の更新のため再取得
			MainMenuScript.QuestPartyUpdate(false);

			// Only changed when the key is present; otherwise the previous value stays.
			if(ret_data.ContainsKey("used_pict_ep")){
				QuestResData.isGetPictroEp =(Convert.ToInt32(ret_data["used_pict_ep"]) == 1);
			}

			//helper再挑戦
			if(ret_data.ContainsKey("is_special")){

				// The presence of is_special in the reply is what triggers the retry offer;
				// group_id and quest_lv name the stage to offer.
				beforeIsSpecial =(Convert.ToInt32(ret_data["is_special"]) == 1);
				beforeGroupID = Convert.ToInt32(ret_data["group_id"]);
				beforeQuestLv = Convert.ToInt32(ret_data["quest_lv"]);

				m_quest quest = Utility.getQuestStageData(beforeGroupID,beforeQuestLv);
				beforeIsGil = (quest != null && quest.LimitedType == (int)MasterData.SpecialQuestLimitedType.Gil);

				// The mask is closed so the dialog can be tapped, and the object is not destroyed
				// here because both dialog buttons call back into it.
				if(quest != null){
					MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO,string.Format(MenuCommon.WindowTextDataDict[70],
					                              quest.GTitle,
					                              quest.QTitle),
					                              Vector2.zero,
					                              gameObject,"questAgain",
					                              "はい",
					                              gameObject,"returnToParty",
					                              "編成へ",
					                              false,
					                              "プレミアムメモリアを返喚する");
					MainMenuScript.closeMenuInputMask();
				}else{
					// No master row for the offered stage: carries on as a normal start without
					// asking.
					dataUpdate(ret_data);
					Menu_PartyScript.gotoQuest();
					cleanup();
				}
			}else{
				dataUpdate (ret_data);
				Menu_PartyScript.gotoQuest();
				cleanup();
			}
		}
	}

	/// <summary>
	/// The dialog's button calls retry on this gameObject, so the object is not destroyed on this
	/// path.
	/// </summary>
	private void setFailure(Dictionary<string,object> ret_data){
		MainMenuScript.closeMenuInputMask();
		endIndicator();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[67],Vector2.zero,gameObject,"retry","リトライ",null,null,"いいえ",false,"プレミアムメモリアを返喚する",true);
	}

	/// <summary>
	/// シーン終了時に呼び出す関数
	/// </summary>
	private void cleanup()
	{
		// Destroying the host GameObject also removes every API_Access component added to it by
		// startSet.
		Utility.HideUtilityWindow();
		endIndicator();
		GameObject.Destroy(gameObject);
	}

	private void cleanup2()
	{
		MainMenuScript.closeMenuInputMask();
		Utility.HideUtilityWindow();
		endIndicator();
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// リトライ
	/// </summary>
	private void retry(){
		// Resends with the stored arguments; startSet raises the mask and starts the indicator
		// again.
		Utility.HideUtilityWindow();
		startSet(isSpecial,groupID,questLv,isFriend,guestID,overWrite,guestCharID,guestItemID,guestItemSlot);
	}

	/// <summary>
	/// Copies a successful start reply into shared state. dropData is a jagged array of waves, each
	/// an array of drop entries, written into questBattleData[wave].dropData[drop], so those arrays
	/// must already be at least as long as the reply's waves and drops.
	/// </summary>
	void dataUpdate(Dictionary<string,object> ret_data){
		Dictionary<string,object> dropData = (Dictionary<string,object>)ret_data["dropData"];
		Dictionary<string,object>[][] data = (Dictionary<string,object>[][])dropData["dropData"];
		
		int wave_count = 0;
		foreach(Dictionary<string,object>[] array in data){
			int drop_count = 0;

			foreach(Dictionary<string,object> drop_data in array){
				int drop_id = Convert.ToInt32(drop_data["drop_item_id"]);
				int drop_type = Convert.ToInt32(drop_data["drop_item_type"]);
				int drop_num = Convert.ToInt32(drop_data["drop_item_num"]);
				bool drop_tef = Convert.ToBoolean(drop_data["drop_drop"]);

				GameResData.questBattleData[wave_count].dropData[drop_count].itemId = drop_id;
				GameResData.questBattleData[wave_count].dropData[drop_count].itemType = drop_type;
				GameResData.questBattleData[wave_count].dropData[drop_count].itemNum = drop_num;
				// drop is only forced to none when drop_drop is false; when true the slot keeps
				// whatever drop value it already had.
				if(drop_tef == false){
					GameResData.questBattleData[wave_count].dropData[drop_count].drop = Define.eDrop.none;
				}

				//IDから名前を探す
				string drop_name = string.Empty;

				// Item names come from the master table for the type; any other type leaves the
				// name empty, and an ID missing from its table throws.
				switch((Define.eItemType)drop_type){
				case Define.eItemType.plate:
					m_unit_character dropChara = MasterData.UnitCharacterData[drop_id];
					drop_name = dropChara.Name;
					break;
				case Define.eItemType.weapon:
					m_unit_weapon dropWeapon = MasterData.UnitWeaponData[drop_id];
					drop_name = dropWeapon.Name;
					break;
				case Define.eItemType.ability:
					m_unit_ability dropAbility = MasterData.UnitAbilityData[drop_id];
					drop_name = dropAbility.Name;
					break;
				case Define.eItemType.material:
					m_unit_material dropMaterial = MasterData.UnitMaterialData[drop_id];
					drop_name = dropMaterial.Name;
					break;
				case Define.eItemType.stock:
					m_unit_stock dropStock = MasterData.UnitStockData[drop_id];
					drop_name = dropStock.Name;
					break;
				}
				
				GameResData.questBattleData[wave_count].dropData[drop_count].itemName = drop_name;

				drop_count++;
			}			
			wave_count++;
		}
		//スティール情報を格納
		QuestResData.stealItem = new List<QuestResData.DropItem>();

		// The steal list was just replaced, so a reply without dropSteal, or with null, leaves it
		// empty rather than keeping earlier items.
		if(dropData.ContainsKey("dropSteal") && dropData["dropSteal"] != null){
			Dictionary<string,object>[][] dropStealData = (Dictionary<string,object>[][])dropData["dropSteal"];
			if(dropStealData != null){
				foreach(Dictionary<string,object>[] array in dropStealData){
					foreach(Dictionary<string,object> drop_data in array){
						int drop_id = Convert.ToInt32(drop_data["drop_item_id"]);
						int drop_type = Convert.ToInt32(drop_data["drop_item_type"]);
						int drop_num = Convert.ToInt32(drop_data["drop_item_num"]);
						
						// Steal entries from all waves are flattened into one list in reply order.
						QuestResData.DropItem dropItem = new QuestResData.DropItem();
						dropItem.id = drop_id;
						dropItem.type = drop_type;
						dropItem.num = drop_num;
						
						//IDから名前を探す
						string drop_name = string.Empty;
						

						switch((Define.eItemType)drop_type){
						case Define.eItemType.plate:
							m_unit_character dropChara = MasterData.UnitCharacterData[drop_id];
							drop_name = dropChara.Name;
							break;
						case Define.eItemType.weapon:
							m_unit_weapon dropWeapon = MasterData.UnitWeaponData[drop_id];
							drop_name = dropWeapon.Name;
							break;
						case Define.eItemType.ability:
							m_unit_ability dropAbility = MasterData.UnitAbilityData[drop_id];
							drop_name = dropAbility.Name;
							break;
						case Define.eItemType.material:
							m_unit_material dropMaterial = MasterData.UnitMaterialData[drop_id];
							drop_name = dropMaterial.Name;
							break;
						case Define.eItemType.stock:
							m_unit_stock dropStock = MasterData.UnitStockData[drop_id];
							drop_name = dropStock.Name;
							break;
						}
						
						dropItem.name = drop_name;

						QuestResData.stealItem.Add(dropItem);
					}			
				}
			}
		}
		//ドロップ情報更新
		QuestResData.isDropSet = true;

		// Entry i is the gil for wave i.
		int[] gilData = (int[])dropData["gilData"];
		for(int count2 = 0; count2 < gilData.Length;count2++){
			GameResData.questBattleData[count2].gil = gilData[count2];
		}
		
		Utility.Log(dropData["eleData"].GetType());

		// Each wave's row is parsed for its first six values only, so every row must hold at least
		// six.
		string[][] eleData = (string[][])dropData["eleData"];
		for(int count3 = 0; count3<eleData.Length;count3++){
			string[] array = eleData[count3];
			for(int count4 = 0; count4 < 6;count4++){
				GameResData.questBattleData[count3].element[count4] = Convert.ToInt32(array[count4]);
			}
		}

		// Event rates are only written when event_param is present; otherwise earlier values
		// remain.
		if(ret_data.ContainsKey("event_param")){
			Dictionary<string,object> eventParam = (Dictionary<string,object>)ret_data["event_param"];
			GameResData.questData.eventGil = Convert.ToSingle(eventParam["gil"]);
			GameResData.questData.eventExp = Convert.ToSingle(eventParam["exp"]);
			GameResData.questData.eventEle = Convert.ToSingle(eventParam["ele"]);
			
			Utility.Log("EventGil:"+GameResData.questData.eventGil + 
			            "EventExp:"+GameResData.questData.eventExp +
			            "EventEle:"+GameResData.questData.eventEle);
		}
		
		//スタミナ情報の更新
		if(ret_data.ContainsKey("stamina")){
			MenuCommon.UserCore.Stamina = Convert.ToInt32(ret_data["stamina"]);
		}
		// Cleared first so it ends up null when use_time is missing or does not parse.
		MenuCommon.UserCore.StaminaUseTime = null;
		if(ret_data.ContainsKey("use_time")){
			DateTime dtTryParse;

			if(DateTime.TryParse(Convert.ToString(ret_data["use_time"]), out dtTryParse))
			{
				MenuCommon.UserCore.StaminaUseTime = dtTryParse;
				if(MenuCommon.Option.PushNotification){
					// Any existing stamina notification is cancelled before a new one is set, so
					// at most one is scheduled from here.
					Notification.CancelScheduleNotification(UserData.Option.NotificationType.Stamina);
					// Fire time is the wait for the next point plus one interval per further
					// missing point, e.g. Stamina 7, StaminaMax 10, interval 300 s, next point due
					// in 120 s: regenerationCount = 10 - 7 - 1 = 2, fireTime = 120 + 300 * 2 = 720
					// s.
					DateTime regenerationTime = (DateTime)MenuCommon.UserCore.StaminaUseTime + new TimeSpan(0,0,MenuCommon.UserCore.StaminaInterval);
					TimeSpan regenerationTimeSpan = regenerationTime - DateTime.Now;
					double fireTime = regenerationTimeSpan.TotalSeconds;
					// 回復までにかかる時間を計算
					int regenerationCount = MenuCommon.UserCore.StaminaMax - MenuCommon.UserCore.Stamina - 1;
					if (regenerationCount > 0) {
						fireTime += MenuCommon.UserCore.StaminaInterval * (regenerationCount);
					}
					Notification.SetScheduleNotification((long)fireTime, "Pictlogica FF", "スタミナ全快！\nクエストに出かけましょう！", "Pictlogica FF", UserData.Option.NotificationType.Stamina);
				}
			}
		}
		
		//フロッグ情報の更新
		if(ret_data.ContainsKey("user_frog")){
			QuestResData.userFrog = Convert.ToInt32(ret_data["user_frog"]);
		}
		if(ret_data.ContainsKey("guest_frog")){
			QuestResData.guestFrog = Convert.ToInt32(ret_data["guest_frog"]);
		}


		//一緒に行くFPガチャ付与量の更新
		QuestResData.eP = 0;
		// eP is reset to 0 just above, so a reply without get_fp grants none.
		if(ret_data.ContainsKey("get_fp")){
			QuestResData.eP = Convert.ToInt32(ret_data["get_fp"]);
		}

		// Missing texts become empty strings so text from an earlier quest is not shown.
		if(ret_data.ContainsKey("op_text")){
			MenuCommon.questOpeningText = Convert.ToString(ret_data["op_text"]);
			GameResData.questData.questText = MenuCommon.questOpeningText;
		}else{
			MenuCommon.questOpeningText = string.Empty;
			GameResData.questData.questText = MenuCommon.questOpeningText;
		}

		
		if(ret_data.ContainsKey("ed_text")){
			MenuCommon.questEndingText = Convert.ToString(ret_data["ed_text"]);
			GameResData.questData.questTextEd = MenuCommon.questEndingText;
		}else{
			MenuCommon.questEndingText = string.Empty;
			GameResData.questData.questTextEd = MenuCommon.questEndingText;
		}

		// All five versions are reset to empty first; when premium_skill_ver is present it must
		// hold at least five entries.
		for(int i = 0;i < 5;i++)
			premiumSkillVersions[i] = new MenuCommon.PremiumAssetVer {Directory = string.Empty, Version = 0};
		if(ret_data.ContainsKey("premium_skill_ver")){
			Dictionary<string,object>[] elem = (Dictionary<string,object>[])ret_data["premium_skill_ver"];
			for(int i = 0; i < 5; i++)
				premiumSkillVersions[i] = new MenuCommon.PremiumAssetVer{Directory = Convert.ToString(elem[i]["dir"]), Version = Convert.ToInt32(elem[i]["ver"])};
		}
		
		// Player slots that are null are skipped; the others get the version with the same index.
		for(int idx = 0 ; idx < 5 ; idx++ )
		{
			if(GameResData.player[idx] == null)
				continue;
			GameResData.player[idx].premiumData.assetversion = premiumSkillVersions[idx];
		}
	}

	/// <summary>
	/// Fixed at five entries, one per player slot index used above.
	/// </summary>
	private MenuCommon.PremiumAssetVer[] premiumSkillVersions = new MenuCommon.PremiumAssetVer[5];

	/// <summary>
	/// Runs from the retry dialog's yes button.
	/// </summary>
	private void questAgain(){
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.closeMenuWindow();

		// is_special with a gil quest (its master row) selects Gil. is_special alone selects
		// Special. Anything else selects Normal.
		if(beforeIsSpecial){
			if(beforeIsGil){
				MenuCommon.nowQuestCategorie = MenuCommon.QuestType.Gil;
			}else{
				MenuCommon.nowQuestCategorie = MenuCommon.QuestType.Special;
			}
		}else{
			MenuCommon.nowQuestCategorie = MenuCommon.QuestType.Normal;
		}

		// Selects the stage from the reply that offered the retry before the progress and stage
		// data are refreshed.
		Menu_QuestScript.SelectMapID = beforeGroupID;
		Menu_QuestScript.SelectQuestID = beforeQuestLv;
		Menu_QuestScript.updateQuestProgress();
		//エリアの進捗情報を更新
		MainMenuScript.QuestStageInitialize();

		GameResData.questData.rootId = beforeQuestRoot;

		// Holds each wave's current dropData entries in fresh arrays, sized by a new
		// QuestBattleData's dropData length, and puts those same entries back into questBattleData
		// once dataUpdate has run.
		GameResData.QuestBattleData[] questbattleData = new GameResData.QuestBattleData[GameResData.questBattleData.Length];
		
		for(int i=0;i<GameResData.questBattleData.Length;i++){
			questbattleData[i] = new GameResData.QuestBattleData();
			for (int j = 0; j < questbattleData[i].dropData.Length; j++)
			{
				questbattleData[i].dropData[j] = GameResData.questBattleData[i].dropData[j];
			}
		}
		
		//ヘルパーの再取得
		MainMenuScript.QuestPartyUpdate(false);
		
		// Replays the reply saved in setSccess, so gil, elements, steal items, stamina and texts
		// come from that reply.
		dataUpdate(retDataTemp);
		
		//クエスト情報を格納しなおす
		for(int i=0;i<GameResData.questBattleData.Length;i++){
			for(int j = 0; j < questbattleData[i].dropData.Length;j++){
				GameResData.questBattleData[i].dropData[j] = questbattleData[i].dropData[j];
			}
		}
		
		for(int idx = 0 ; idx < 5 ; idx++ )
		{
			if(GameResData.player[idx] == null)
				continue;
			GameResData.player[idx].premiumData.assetversion = premiumSkillVersions[idx];
		}
		Menu_PartyScript.gotoQuest();
		cleanup();
		MainMenuScript.dispMenuInputMaskAlpha();
	}

	private void returnToParty(){
		// The no button: closes the dialog and destroys the object without applying the saved
		// reply.
		MainMenuScript.closeMenuWindow();
		cleanup();
	}
	
	/// <summary>
	/// Callback for error codes 2 and 3: covers input and starts title loading through SeqList.
	/// </summary>
	private void reload(){
		SoundDrv.PlaySe("se1001");
		endIndicator();
		Utility.HideUtilityWindow();

		MainMenuScript.dispMenuInputMaskAlpha();
		
		SeqList.Title.EntryLoading();
	}
}
