/*
 * Runs trap, trap-search and monster-house events on the map tile the chocobo acts on, and reports
 * their results to the server. Each event coroutine checks shared busy flags, records the touched
 * tiles in dicMapCaptureUpload, and plays an effect. TrapEffect_CallbackUserDataFunc turns the
 * effect's SpriteStudio text user data into damage, reveal, break or enemy-appear steps. Each
 * event then calls ActiveTrapUpload, or TestActiveTrapUpload when isDebug is set. successTrap
 * applies the server's capture counts and party debuffs and clears the queue, while waiting
 * coroutines poll isUpload and isTrapAnim each frame, so those flags set the order of steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using MapFormat;

public partial class ChocoboMap : ChocoboBase
{
	public enum eChoActStat
	{
		wait,
		search,
		move
	}

	/// <summary>
	/// StandF restarts at 4, so each Stand value equals the Stay value of the same direction (4 to
	/// 7), and Joy continues at 8.
	/// </summary>
	enum eChocoboAnim
	{
		StayF = 4,
		StayL,
		StayB,
		StayR,
		StandF = 4,
		StandL,
		StandB,
		StandR,
		Joy,
		Teleport,
		Die,
		Revival,
		CheckIn,
		CheckEnd,
		Damage,
		TrapCheck,
		Surprise,
	}

	enum eEnemyAnim
	{
		Stay = 0,
		Stand = 1,
		Die = 2,
		BossDie = 3,
		Damage = 4,
		Desion = 5,
		Warp = 6,
		WarpReturn = 7,
	}

	enum eTreasureAnim
	{
		Stay,
		Open,
		CheckIn,
		CheckEnd
	}

	enum eItemAnim
	{
		Stay,
		CheckIn,
		CheckEnd,
		CheckGet,
		Drop,
	}

	public delegate void Callback();
	public delegate void CallbackInt(int integer);

	public enum eBattleEndStat
	{
		clear,
		dead,
		revive,
		escape
	}

	#region Trap

	private void TrapStrat()
	{
		StartCoroutine("TrapAnimCtrl");
	}

	/// <summary>
	/// Triggers a trap on the action tile. It returns early during any battle, floor change, item
	/// or trap activity, on the tile stored in last_trap_x/last_trap_y, and when the map object is
	/// missing or invalid. Only an object ID found in dicTrapData starts the event.
	/// </summary>
	IEnumerator TrapAnimCtrl()
	{
		// 戦闘発生中は処理スルー
		if(queueBattle.Count > 0 || isBattle || dicBattleEnemy.Count > 0 || gotoNextFloor)
		{
			yield break;
		}

		if (isItemPickUp || isItemGetAnim || isTrapEvent || isTrapAnim)
		{
			yield break;
		}

		int x = TrapActiveX = actionChipX;
		int y = TrapActiveY = actionChipY;

		if(last_trap_x == TrapActiveX && last_trap_y == TrapActiveY)
		{
			yield break;
		}

		if(mapData.GetMapObj(x,y,true) == null || mapData.GetMapObj(x, y, true).isInvalid)
		{
			yield break;
		}

		string name = x + "_" + y;
		int objID = mapData.GetObjID(x, y, true);

		if (dicTrapData.ContainsKey(objID))
		{
			// WaitTrapEvent, started by StartTrapEvent, polls isTrapAnim, so the flag is set
			// before that coroutine begins and is cleared below even when the effect fails to
			// start.
			isTrapAnim = true;
			force_stop = true;

			MapObjectCaptureUpload c_up = new MapObjectCaptureUpload(x, y);

			// Only the triggered tile is queued, and successTrap later returns its capture count.
			dicMapCaptureUpload.Clear();
			dicMapCaptureUpload.Add(x + "_" + y, c_up);

			StartTrapEvent();

			TrapOpen(x, y, (int)eTreasureAnim.CheckIn);
			// The effect is chosen by the trap's effect_id, and its text commands drive damage and
			// reveals through the callback. The debuff and the upload run only when the effect
			// actually started.
			if ( ChocoboEffectStart("chocoboeff_" + dicTrapData[objID].effect_id + ".prefab", 0, 1, TrapEffect_CallbackUserDataFunc))
			{
				OnEventTrapAddDebuff(objID);
				if (isDebug)
				{
					TestActiveTrapUpload();
				}
				else
				{
					ActiveTrapUpload();
				}
				// wait 1frame
				yield return 0;

				// Polls once per frame until the effect stops; clearing isTrapAnim afterwards lets
				// WaitTrapEvent continue.
				while (chocoboEffectSsAM.IsPlay())
				{
					yield return 0;
				}
			}

			isTrapAnim = false;
		}
	}

	void StartTrapEvent()
	{
		// While isTrapEvent is set, new traps and monster-house alarms return early until
		// WaitTrapEvent finishes.
		isTrapEvent = true;
		StartCoroutine("WaitTrapEvent");
	}

	void TrapOutAnim()
	{
	}

	// SSアニメアトリビュートコールバック
	void TrapEffect_CallbackUserDataFunc(GameObject partsObj, Library_SpriteStudio.Data.AttributeUserData ssData)
	{
		// Textのみ扱う
		if (ssData.IsText)
		{
			// One user data text may hold several comma-separated commands, each trimmed and run
			// in order. Unknown commands are ignored, and "Surprise" only logs.
			string[] strTexts = ssData.Text.Split(',');
			
			for (int idx = 0; idx < strTexts.Length; ++idx)
            {
                string strText = (strTexts[idx]).ToString();
				
				switch (strText.Trim())
				{
					// ダメージ処理
					case "Damage":
					{
						Utility.Log("TrapEffect SS UserData Callback : Damage");
						ChocoboDamageStart();
					}
					break;

					case "Target": // 中心マスにエフェクト
					{
						Utility.Log("TrapEffect SS UserData Callback : Target");
						TrapOpenTargetAnim();
					}break;

					case "TrapOpen":
					{
						Utility.Log("TrapEffect SS UserData Callback : TrapOpen");
						TrapAllOpen();
						miniMap.SetChocoboPix(nowChipX,nowChipY);
						// miniMapを更新しとく
					}
					break;

					case "TrapBreak":
					{
						Utility.Log("TrapEffect SS UserData Callback : TrapBreak");
						TrapBreak();
					}break;

					case "Surprise":
					{
						Utility.Log("TrapEffect SS UserData Callback : Surprise");

					}break;

					case "WarpReturn":
					{
						Utility.Log("TrapEffect SS UserData Callback : WarpReturn");
						// WarpReturn in the monster-house effect starts the staggered enemy
						// appearance.
						MonsterHouseAppear();
					}break;
				}
			}
		}
	}
	#endregion

	#region TrapSystem

	/// <summary>
	/// Looks up the trap keyed by "x_y" and returns null when none is stored there, including for
	/// coordinates outside the map.
	/// </summary>
	public MapTrap GetMapTrap(int x, int y)
	{
		string key_name = x + "_" + y;
		MapTrap map_trap = null;
		if (dicMapTrap.ContainsKey(key_name))
		{
			map_trap = dicMapTrap[key_name];
		}
		return map_trap;
	}

	/// <summary>
	/// mode 0 reveals a trap on both field and minimap, 1 on the field only and 2 on the minimap
	/// only; other values change neither flag. The body is shown and animID played whenever isView
	/// is set, even from an earlier call, and an unknown tile does nothing.
	/// </summary>
	public void TrapOpen(int x, int y, int animID = 0, int mode = 0)
	{
		string key_name = x + "_" + y;
		if (dicMapTrap.ContainsKey(key_name))
		{
			switch (mode)
			{
				case 0:
				{
					dicMapTrap[key_name].isView = true;
					dicMapTrap[key_name].isMiniView = true;
				}break;
				case 1:
				{
					dicMapTrap[key_name].isView = true;
				}break;
				case 2:
				{
					dicMapTrap[key_name].isMiniView = true;
				}break;
			}

			if (dicMapTrap[key_name].isView)
			{
				// dicGoMapObj and dicMapObjectSsMng must hold the same key as dicMapTrap, or the
				// indexer throws KeyNotFoundException.
				dicGoMapObj[key_name].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(true);

				dicMapObjectSsMng[key_name].ChangeAnim(animID, 0);
			}
		}
	}

	void TrapInvocationAnimEnd()
	{
		Utility.Log("TrapInvocationAnimEnd");
		dicMapObjectSsMng[name].ChangeAnim(0, 0);
	}

	/// <summary>
	/// Applies the same mode rules as TrapOpen to every trap in dicMapTrap.
	/// </summary>
	public void TrapAllOpen(int animID = 0,int mode = 0)
	{
		foreach (MapTrap map_trap in dicMapTrap.Values)
		{
			switch (mode)
			{
				case 0:
				{
					map_trap.isView = true;
					map_trap.isMiniView = true;

				}break;
				case 1:
				{
					map_trap.isView = true;
				}break;
				case 2:
				{
					map_trap.isMiniView = true;
				}break;
			}

			if (map_trap.isView)
			{
				string key_name = map_trap.x + "_" + map_trap.y;

				dicGoMapObj[key_name].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(true);

				dicMapObjectSsMng[key_name].ChangeAnim(animID, 0);
			}
		}
	}

	#endregion

	#region TrapSearch

	void TrapSearch()
	{
		StartCoroutine("TrapSearchCtrl");
	}

	IEnumerator TrapSearchCtrl()
	{
		// isSearchAnim stays set until TrapBreakCtrl ends, which runs when the search effect sends
		// its TrapBreak command.
		isSearchAnim = true;

		MapOperationDisable();
		// 周囲に罠がある時の演出
		if ( itemInfoActive ) 
		{
			itemInfoActive = false;
			PutItem();
		}

		ChocoboTrapCheckStart();
		 
		// The search effect uses the trap callback, so its commands reveal and break traps.
		if (ChocoboEffectStart("chocoboeff_016.prefab", 0, 1, TrapEffect_CallbackUserDataFunc))
		{
			// wait 1frame
			yield return 0;

			while (chocoboEffectSsAM.IsPlay())
			{
				yield return 0;
			}
		}
	}

	void TrapBreak()
	{
		SoundDrv.PlaySe("se2143");
		// Offsets to the four orthogonal neighbours of the chocobo's tile.
		int[,] grid = new int[4, 2] { { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 } };

		for (int i = 0; i < 4; i++)
		{
			int j_x = nowChipX + grid[i, 0];
			int j_y = nowChipY + grid[i, 1];

			// Reveals each adjacent trap on field and minimap with Stay; TrapOpen skips tiles
			// without a trap.
			TrapOpen(j_x, j_y, (int)eTreasureAnim.Stay);
		}
		miniMap.SetChocoboPix(nowChipX, nowChipY);

		StartCoroutine("TrapBreakCtrl");
	}

	/// <summary>
	/// TrapBreak処理
	/// </summary>
	IEnumerator TrapBreakCtrl()
	{
		int[,] grid = new int[4, 2] { { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 } };
		string key_name = string.Empty;

		dicMapCaptureUpload.Clear();

		// Each adjacent trap is marked invalid, plays CheckEnd and is queued for upload; key_name
		// ends as the last trap found in grid order.
		for (int i = 0; i < 4; i++)
		{
			int j_x = nowChipX + grid[i, 0];
			int j_y = nowChipY + grid[i, 1];
			MapTrap trap = GetMapTrap(j_x, j_y);
			if(trap != null)
			{
				mapData.SetMapObjInvalid(trap.x, trap.y, true, true);
				key_name = trap.x + "_" + trap.y;
				dicMapObjectSsMng[key_name].ChangeAnim((int)eTreasureAnim.CheckEnd, 1);
				MapObjectCaptureUpload c_up = new MapObjectCaptureUpload(j_x, j_y);
				dicMapCaptureUpload.Add(key_name, c_up);
			}
		}

		miniMap.SetChocoboPix(nowChipX, nowChipY);

		if( dicMapCaptureUpload.Count > 0)
		{
			// wait 1frame
			yield return 0;

			// Only the last trap's animation is waited on, since all of them started in the same
			// frame.
			while (dicMapObjectSsMng[key_name].IsPlay())
			{
				yield return 0;
			}

			// The map objects are removed before the upload, which sends stat 1 to mark a trap
			// break.
			foreach (string key in dicMapCaptureUpload.Keys)
			{
				RemoveMapObject(key);
			}

			if (isDebug)
			{
				TestActiveTrapUpload();
			}
			else
			{
				ActiveTrapUpload(1);
			}
		}

		// Also waits for search, item put and upload to finish, so with no adjacent trap this
		// still ends the search and restores operation.
		while (isSearch || isItemPut || isUpload)
		{
			yield return 0;
		}

		isSearchAnim = false;
		Utility.Log("TrapSearch End");

		// wait 2frame
		yield return 0;
		MapOperationEnable();
	}
	#endregion

	#region MonsterHouseTrap

	void MonsterHouseAlarm()
	{
		StartCoroutine("MonsterHouseAlarmCtrl");
	}

	/// <summary>
	/// Monsterハウス処理
	/// </summary>
	IEnumerator MonsterHouseAlarmCtrl()
	{
		// Uses the same busy guards as TrapAnimCtrl, but requires the alarm tile to be enabled
		// rather than valid. successTrap disables alarm tiles returned in the capture data, so
		// those do not fire again.
		if (queueBattle.Count > 0 || isBattle || dicBattleEnemy.Count > 0 || gotoNextFloor)
		{
			yield break;
		}

		if (isItemPickUp || isItemGetAnim || isTrapEvent || isTrapAnim)
		{
			yield break;
		}

		int x = actionChipX;
		int y = actionChipY;

		if(mapData.GetMapObj(x,y,true) == null || !mapData.GetMapObj(x, y, true).isEnabled)
		{
			yield break;
		}

		Utility.Log("MonsterHouseAlarmCtrl Start");
		string key_name = x + "_" + y;
		int objID = mapData.GetObjID(x, y, true);

		// isTrapAnim stays set through the effect; MonsterHouseAppearCtrl clears it after all
		// enemies appear, and the loop below waits for that.
		isTrapAnim = true;
		force_stop = true;

		// 撮影あり(敵数と回連動有り)
		MapObjectCaptureUpload c_up = new MapObjectCaptureUpload(x, y);

		dicMapCaptureUpload.Clear();
		dicMapCaptureUpload.Add(x + "_" + y, c_up);
		// The effect's WarpReturn command starts MonsterHouseAppear.
		if( MapFrontEffectStart("chocoboeff_305.prefab", 0, 1, TrapEffect_CallbackUserDataFunc))
		{
			ChocoboSurpriseStart();
			

			SoundDrv.PlaySe("se2718");
			if (isDebug)
			{
				TestActiveTrapUpload();
			}
			else
			{
				ActiveTrapUpload();
			}

			// wait 1frame
			yield return 0;

			// Waits for both the front effect and the upload.
			while (mapFrontSsAM.IsPlay() || isUpload)
			{
				yield return 0;
			}
		}
		else
		{
			// If the effect cannot start, both flags are cleared so the wait below ends at once.
			isTrapAnim = false;
			force_stop = false;
		}

	


		while (isTrapAnim)
		{
			yield return 0;
		}

		isLocalSave = true;
		MapOperationEnable();
		Utility.Log("MonsterHouseAlarmCtrl End");
	}

	void MonsterHouseAppear()
	{
		StartCoroutine("MonsterHouseAppearCtrl");
	}

	/// <summary>
	/// Monsterハウス処理
	/// </summary>
	IEnumerator MonsterHouseAppearCtrl()
	{
		Utility.Log("MonsterHouseAppearCtrl Start");

		// Hidden monster-house enemies are Kind 3 enemies that exist but are still invalid. Each
		// one starts its appearance 10 frames after the previous, so three enemies begin at frames
		// 10, 20 and 30.
		foreach( MapObject mobj in mapData.dicMapObj.Values)
		{

			if(mobj.type == MapObjectType.enemy && mobj.isExist && mobj.isInvalid)
			{
				string keyname = mobj.x + "_" + mobj.y;
				if (dicMapEnemy.ContainsKey(keyname))
				{
					MapEnemy menemy = dicMapEnemy[keyname];
					if(menemy.Kind == 3)
					{
						int cnt = 0;
						while( cnt < 10)
						{
							cnt++;
							// wait 1frame
							yield return 0;
						}
						EnemyAppearStart(mobj);
					}
				}
			}
		}

		// Polls each frame until no Kind 3 enemy is still invalid; EnemyAppearAnimCtrl clears
		// isInvalid at the end of each appearance.
		bool check = false;

		while(check == false)
		{
			check = true;

			foreach (MapObject mobj in mapData.dicMapObj.Values)
			{
				if (mobj.type == MapObjectType.enemy && mobj.isExist && mobj.isInvalid)
				{
					string keyname = mobj.x + "_" + mobj.y;
					if (dicMapEnemy.ContainsKey(keyname))
					{
						MapEnemy menemy = dicMapEnemy[keyname];
						if (menemy.Kind == 3)
						{
							check = false;
							break;
						}
					}
				}
			}
			// wait 1frame
			yield return 0;
		}

		// Clearing isTrapAnim releases MonsterHouseAlarmCtrl's final wait.
		isOpenMonsterHouse = true;
		isTrapAnim = false;

		Utility.Log("MonsterHouseAppearCtrl End");
	}

	void EnemyAppearStart(MapObject mobj)
	{
		StartCoroutine(EnemyAppearAnimCtrl(mobj));
	}


	IEnumerator EnemyAppearAnimCtrl(MapObject mobj)
	{
		// The MapEnemy is found by the object's coordinates, but its game object and animation are
		// keyed by the enemy's ix and iy.
		string keyname = mobj.x + "_" + mobj.y;
		MapEnemy menemy = dicMapEnemy[keyname];
		string key_name = menemy.ix + "_" + menemy.iy;

		Utility.Log("EnemyAppearAnimCtrl Key = " + key_name);

		dicGoMapObj[key_name].GetComponent<ChocoboMapObj>().goMapObjBody.SetActive(true);
		
		// The enemy is parked off-screen for one frame with its body and first effect child
		// active, then moved to its real position before WarpReturn plays.
		dicGoMapObj[key_name].transform.localPosition = GetEnemyPos(-100, -100,-1f);

		dicGoMapObj[key_name].GetComponent<ChocoboMapObj>().goMapObjBody.transform.GetChild(0).gameObject.SetActive(true);
		if (dicGoMapObj[key_name].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.childCount > 0)
		{
			dicGoMapObj[key_name].GetComponent<ChocoboMapObj>().goMapObjEffect.transform.GetChild(0).gameObject.SetActive(true);
		}

		yield return 0; // wait

		dicGoMapObj[key_name].transform.localPosition = GetEnemyPos(menemy.px, menemy.py,-1f);

		dicMapObjectSsMng[key_name].ChangeAnim((int)eEnemyAnim.WarpReturn, 1);

		// 範囲内なら音再生
		if (IsViewArea(menemy.px, menemy.py))
		{
			SoundDrv.PlaySe("se2720");
		}
		yield return 0; // wait

		// The animation is waited on only while the enemy is in view, so an off-screen enemy
		// finishes at once.
		while (dicMapObjectSsMng[key_name].IsPlay() && IsViewArea(menemy.px, menemy.py))
		{
			yield return 0;
		}

		dicMapObjectSsMng[key_name].ChangeAnim((int)eEnemyAnim.Stay, 0);

		yield return 0; // wait

		// Clearing isInvalid lets MonsterHouseAppearCtrl's check loop finish.
		mapData.GetMapObj(menemy.ix, menemy.iy, true).isInvalid = false;

		miniMap.SetChocoboPix(nowChipX, nowChipY);
	}

	#endregion

	#region Upload_TRAP

	/// <summary>
	/// Debug counterpart of ActiveTrapUpload that sends the position, queued objects and break
	/// gauge data to the test endpoint. Success and failure both only clear isUpload and the
	/// indicator.
	/// </summary>
	void TestActiveTrapUpload()
	{
		MapOperationDisable();
		isUpload = true;
		Utility.startIndicator();
		Dictionary<string, object> param = new Dictionary<string, object>();

		param.Add("x", nowChipX);
		param.Add("y", nowChipY);
		param.Add("objects", JsonWriter.Serialize(dicMapCaptureUpload.Values));

		// ブレイク用のデータ追加
		param.Add("break_gauge", BreakGauge.GetBreakRate());

		// is_break is 1 when the break gauge is active, else 0.
		int stat = (BreakGauge.IsBreakActive(true) == true)?1:0;
		param.Add("is_break", stat);

		// サーバ送信
		apiAcs.StartAccess(DefineURL.CHOCOBO_TRAP_TEST, param, successTrapTest, failureTrapTest, false, false);
	}

	void successTrapTest(Dictionary<string, object> retDat)
	{
		Utility.endIndicator();
		isUpload = false;
	}

	void failureTrapTest(Dictionary<string, object> retDat)
	{
		Utility.endIndicator();
		isUpload = false;
	}

	/// <summary>
	/// stat is 0 for a triggered trap or alarm and 1 for a trap break. It is saved in
	/// activeTrapUploadStat so a retry resends the same value, and isUpload stays set until
	/// successTrap runs.
	/// </summary>
	void ActiveTrapUpload(int stat = 0)
	{
		MapOperationDisable();
		activeTrapUploadStat = stat;
		isUpload = true;
		Utility.startIndicator();
		Dictionary<string, object> param = new Dictionary<string, object>();

		param.Add("x", nowChipX);
		param.Add("y", nowChipY);
		param.Add("objects", JsonWriter.Serialize(dicMapCaptureUpload.Values));

		param.Add("stat", stat);

		// バトルセーブパラメータ追加
		param = ChocoboCommon.SaveBattleData(param);
		// サーバ送信
		apiAcs.StartAccess(DefineURL.CHOCOBO_ACTIVE_TRAP, param, successTrap, failureTrap, false, false);
	}

	void successTrap(Dictionary<string, object> retDat)
	{
		Utility.endIndicator();
		isUpload = false;

		if (!isDebug)
		{
			if (retDat.ContainsKey("chocobo_user_data"))
			{
				ChocoboCommon.updateChocoboUserData((Dictionary<string, object>)retDat["chocobo_user_data"]);
			}

			ChocoboUI.Instance.updateShortcut();
			ChocoboUI.Instance.updateBagIcon();
			
			// -1 marks that no damage was reported and is replaced when party_data carries a
			// damage value.
			QuestResData.chocoboDamage = -1;
			// リアクト数値の取得
			if (retDat.ContainsKey("party_data"))
            {
                Dictionary<string, object> party_data = (Dictionary<string, object>)retDat["party_data"];
				if (party_data.ContainsKey("damage"))
				{
					QuestResData.chocoboDamage = int.Parse(party_data["damage"].ToString());
				}

				// Rebuilt on every response with party data as 5 party slots by 10 debuff slots,
				// each false unless the server flags it.
				QuestResData.chocoboUpdate = new bool[5][];

				for (int i = 0; i < 5; ++i)
				{
					QuestResData.chocoboUpdate[i] = new bool[10];
					for (int j = 0; j < 10; ++j)
					{
						// For slot 2, index 3 the flag key is "memoria2debuff3update" and the
						// fields follow as "memoria2debuff3turn" and so on. A flagged slot must
						// carry all seven field keys, or the lookup throws.
						string name = "memoria" + i + "debuff" + j;
						
						if(!party_data.ContainsKey(name + "update"))
						{
							continue;
						}

						QuestResData.chocoboUpdate[i][j] = true;

						QuestResData.resumeBattle.playerDebuffData[i][j].isActive = (int.Parse(party_data[name + "enable"].ToString()) == 1)?true:false;
						QuestResData.resumeBattle.playerDebuffData[i][j].id = (Define.eStateEffectId)int.Parse(party_data[name + "buff_id"].ToString());
						QuestResData.resumeBattle.playerDebuffData[i][j].turn = int.Parse(party_data[name + "turn"].ToString());
						QuestResData.resumeBattle.playerDebuffData[i][j].param0 = int.Parse(party_data[name + "param0"].ToString());
						QuestResData.resumeBattle.playerDebuffData[i][j].param1 = int.Parse(party_data[name + "param1"].ToString());
						QuestResData.resumeBattle.playerDebuffData[i][j].isExtension = (int.Parse(party_data[name + "extension"].ToString()) == 1)?true:false;
						QuestResData.resumeBattle.playerDebuffData[i][j].option = int.Parse(party_data[name + "option"].ToString());
					}
				}
			}
		}

		if (retDat.ContainsKey("capture"))
		{
			// Each capture entry overwrites the stored count for its tile.
			Dictionary<string, object>[] capture_data = (Dictionary<string, object>[])retDat["capture"];
			foreach (Dictionary<string, object> data in capture_data)
			{
				MapObjectCapture mapCap = new MapObjectCapture();
				mapCap.x = int.Parse(data["x"].ToString());
				mapCap.y = int.Parse(data["y"].ToString());
				mapCap.type = data["obj_type"].ToString();
				mapCap.num = int.Parse(data["num"].ToString());

				string key_map = mapCap.x + "_" + mapCap.y;

				if(dicMapCapture.ContainsKey(key_map))
				{
					dicMapCapture[key_map]= mapCap;
				}
				else
				{
					dicMapCapture.Add(key_map,mapCap);
				}

				// 個数チェック
				if(mapData.GetObjType(mapCap.x, mapCap.y, true) == MapObjectType.trap )
				{
					MapObject mObj = mapData.GetMapObj(mapCap.x, mapCap.y, true);

					if(dicTrapData.ContainsKey(mObj.objId))
					{
						// Remaining uses are the trap's count minus the server's num. For count 3
						// and num 3 the value is 0, so the trap stops existing and WaitTrapEvent
						// removes it.
						int value = dicTrapData[mObj.objId].count - dicMapCapture[key_map].num;
						// 罠の無効化
						if(value <= 0)
						{
							mObj.isInvalid = true;
							mObj.isExist = false;
						}
					}
				}

				// あらーむ
				if (mapData.GetObjType(mapCap.x, mapCap.y, true) == MapObjectType.alarm)
				{
					// Disabling the alarm tile makes MonsterHouseAlarmCtrl's isEnabled guard stop
					// it there.
					mapData.SetMapObjEnabled(mapCap.x, mapCap.y, false, true);
				}
			}
		}

		// The queue is cleared only on success, so a failed upload keeps the same objects for the
		// retry.
		dicMapCaptureUpload.Clear();
	}

	/// <summary>
	/// isUpload is not cleared here, so waiting coroutines keep waiting until a retry succeeds.
	/// Error code 1 restarts the teleport instead of offering a retry.
	/// </summary>
	void failureTrap(Dictionary<string, object> retDat)
	{
		Utility.endIndicator();

		// エラーコードが１の時はテレポートやり直し
		if (retDat.ContainsKey("errorCode"))
		{
			int ecode = int.Parse(retDat["errorCode"].ToString());
			if(ecode == 1)
			{
				EventEndTeleportStart();
				return;
			}
		}

		// The dialog's retry button calls ActiveTrapUploadRetry by name on this game object.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "通信に失敗しました", new Vector2(0, 0), gameObject, "ActiveTrapUploadRetry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);

	}

	void ActiveTrapUploadRetry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		ActiveTrapUpload(activeTrapUploadStat);
	}

	/// <summary>
	/// Finishes a triggered trap after its upload and animation. A trap that no longer exists plays
	/// CheckEnd, is invalidated and removed, and last_trap is reset to -1. Otherwise the trap
	/// returns to Stay and its tile is stored so TrapAnimCtrl ignores it while last_trap still
	/// holds it.
	/// </summary>
	IEnumerator WaitTrapEvent()
	{
		while (isUpload || isTrapAnim)
		{
			yield return 0;
		}

		string key_name = TrapActiveX + "_" + TrapActiveY;
		MapObject mapObj = mapData.GetMapObj(TrapActiveX, TrapActiveY, true);

		if (mapObj.isExist == false)
		{
			dicMapObjectSsMng[key_name].ChangeAnim((int)eTreasureAnim.CheckEnd, 1);
			// wait 1frame
			yield return 0;
			while (dicMapObjectSsMng[key_name].IsPlay())
			{
				yield return 0;
			}
			mapData.SetMapObjInvalid(TrapActiveX, TrapActiveY, true, true);
			RemoveMapObject(key_name);
			last_trap_x = -1;
			last_trap_y = -1;
		}
		else
		{
			dicMapObjectSsMng[key_name].ChangeAnim((int)eTreasureAnim.Stay, 0);
			last_trap_x = TrapActiveX;
			last_trap_y = TrapActiveY;
		}

		// Clearing isTrapEvent ends the guard set by StartTrapEvent before map operation is
		// re-enabled.
		mapActionRecheck = false;
		isTrapEvent = false;
		isLocalSave = true;
		MapOperationEnable();

		Utility.Log("Trap Event End");
	}

	#endregion
}
