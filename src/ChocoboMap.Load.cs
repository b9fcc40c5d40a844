/*
 * Turns a server response into the runtime state of one dungeon floor, then builds the scene from
 * it. InitChocoboMap (normal play) or successMaptest (response-driven test) fills the item, trap,
 * capture and used-item tables and calls Db_MapDataSet. Db_MapDataSet turns the map and user
 * dictionaries into mapData and the enemy and trap lookups, all keyed "x_y". Both entry points
 * then start MapLoad. MapLoad waits until IE_MapResize has run MapResize, loads the asset bundles
 * once, restores the local save, places the player, fades in and fires the callback.
 * StartEventCtrl then waits for the quest to start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MapFormat;
using JsonFx.Json;
using UnityEngine.Networking;

/// <summary>
/// 回転するイベント用 マップ処理
/// </summary>
public partial class ChocoboMap : ChocoboBase
{
	#region Get Callback
	/// <summary>
	/// Reads "returnData" with the quest, event, m_map, u_map, item and trap entries, and builds
	/// the item and trap tables from this response instead of master data. A missing key throws
	/// KeyNotFoundException, and a non-numeric field makes int.Parse throw FormatException.
	/// </summary>
	private void successMaptest(Dictionary<string, object> retDat)
	{
		Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];

		Dictionary<string, object> quest_data = (Dictionary<string, object>)returnData["quest"];
		Dictionary<string, object> floor_data = (Dictionary<string, object>)returnData["event"];
		Dictionary<string, object> m_map = (Dictionary<string, object>)returnData["m_map"];
		Dictionary<string, object> u_map = (Dictionary<string, object>)returnData["u_map"];

		Dictionary<string, object>[] item_data = (Dictionary<string, object>[])returnData["item"];
		Dictionary<string, object>[] trap_data = (Dictionary<string, object>[])returnData["trap"];

		quest_reg_date = quest_data["reg_date"].ToString();

		maxFloor = int.Parse(floor_data["floor_num"].ToString());

		assetThemeFile = floor_data["asset_theme_file_name"].ToString();
		assetThemeVer = int.Parse(floor_data["theme_file_ver"].ToString());

		assetCommonFile = floor_data["asset_common_file_name"].ToString();
		assetCommonVer = int.Parse(floor_data["common_file_ver"].ToString());

		// The capture table is emptied and not refilled here, so Db_MapDataSet treats every object
		// on the floor as not yet cleared.
		dicMapCapture.Clear();

		dicMapItem.Clear();

		// Entries are keyed by id, so a duplicate id in the response makes Dictionary.Add throw
		// ArgumentException.
		foreach (Dictionary<string, object> item in item_data)
		{
			MapItem add_item = new MapItem();

			add_item.id = int.Parse(item["id"].ToString());
			add_item.name = item["name"].ToString();
			add_item.kind = int.Parse(item["kind"].ToString());
			add_item.type = int.Parse(item["type"].ToString());
			add_item.item_id = int.Parse(item["item_id"].ToString());
			// The icon and effect ids may be null in the data; they are stored as empty strings so
			// later readers never get null.
			if (item["icon_id"] != null)
			{
				add_item.icon_id = item["icon_id"].ToString();
			}
			else
			{
				add_item.icon_id = string.Empty;
			}

			if (item["effect_id"] != null)
			{
				add_item.effect_id = item["effect_id"].ToString();
			}
			else
			{
				add_item.effect_id = string.Empty;
			}
			add_item.take_back = (int.Parse(item["item_id"].ToString()) == 1);//  * カラの瓶(指定した座標のアイテムをすべて持ち帰り)
			add_item.stock = int.Parse(item["stock"].ToString());			//  * 0 ならばマップ配置不可
			dicMapItem.Add(add_item.id, add_item);
		}

		dicTrapData.Clear();
		foreach (Dictionary<string, object> trap in trap_data)
		{
			// Trap rows are parsed the same way; name, icon_id and effect_id may be null and
			// become empty strings, while every numeric field must be present and parse.
			m_chocobo_trap m_trap = new m_chocobo_trap();
			m_trap.id = int.Parse(trap["id"].ToString());
			m_trap.name =  (trap["name"] != null)? trap["name"].ToString() : string.Empty;
			m_trap.kind = int.Parse(trap["kind"].ToString());
			m_trap.count = int.Parse(trap["count"].ToString());
			m_trap.turn = int.Parse(trap["turn"].ToString());
			m_trap.arg0 = int.Parse(trap["arg0"].ToString());
			m_trap.arg1 = int.Parse(trap["arg1"].ToString());
			m_trap.icon_id = (trap["icon_id"] != null)? trap["icon_id"].ToString() : string.Empty;
			m_trap.effect_id = (trap["effect_id"] != null)? trap["effect_id"].ToString() : string.Empty;
			dicTrapData.Add(m_trap.id, m_trap);
		}

		// Db_MapDataSet must run after the three tables above are filled, because it reads
		// dicMapCapture, dicMapItem and dicTrapData. StartCoroutine by string means the coroutine
		// method must keep the name "MapLoad".
		Db_MapDataSet(m_map, u_map);
		StartCoroutine("MapLoad");
	}

	/// <summary>
	/// Only logs every key and then every value of the failed response. No state changes and
	/// MapLoad is not started, so the map stays uninitialised.
	/// </summary>
	void failureMaptest(Dictionary<string, object> retDat)
	{
		foreach (string key in retDat.Keys)
		{
			Utility.Log(key);
		}
		foreach (object obj in retDat.Values)
		{
			Utility.Log(obj);
		}
	}
	#endregion


	#region Init and Set Data
	/// <summary>
	/// Normal entry point. Floor count, asset names and versions, items and traps come from
	/// MasterData. The response's "map_data" supplies m_map and u_map plus the optional "cap",
	/// "useItem", "searchBtn", "disp_floor" and "disp_max_floor" entries.
	/// </summary>
	public void InitChocoboMap(Callback callback, Dictionary<string, object> retDat)
	{
		Utility.Log("InitChocoboMap");


		goDebugMenu.SetActive(false);

		// Input stays disabled until MapLoad finishes the fade-in, and on floor 1 outside debug
		// MapLoad leaves it disabled.
		MapOperationDisable();
		// Stored here and invoked near the end of MapLoad, once the map is fully set up.
		mCallback = callback;
		isDebug = false;
		choFade.InitFadeIn();

		quest_reg_date = ChocoboCommon.QuestData.RegDate;
		Dictionary<string, object> map_data = (Dictionary<string, object>)retDat["map_data"];
		Dictionary<string, object> m_map = (Dictionary<string, object>)map_data["m_map"];
		Dictionary<string, object> u_map = (Dictionary<string, object>)map_data["u_map"];

		// When master event data is null, maxFloor and the asset file fields keep whatever values
		// they held before.
		if (MasterData.ChocoboEventData != null)
		{
			maxFloor = MasterData.ChocoboEventData.floor_num;

			assetThemeFile = MasterData.ChocoboEventData.asset_theme_file_name;
			assetThemeVer = MasterData.ChocoboEventData.theme_file_ver;

			assetCommonFile = MasterData.ChocoboEventData.asset_common_file_name;
			assetCommonVer = MasterData.ChocoboEventData.common_file_ver;
		}

		// The copy is skipped when dicMapItem already holds as many entries as the master table,
		// so repeated calls don't add the items again.
		if (MasterData.ChocoboDropItemData != null && dicMapItem.Count != MasterData.ChocoboDropItemData.Count)
		{
			foreach (m_chocobo_item item in MasterData.ChocoboDropItemData.Values)
			{
				MapItem add_item = new MapItem(item);
				dicMapItem.Add(add_item.id, add_item);
			}
		}

		if (MasterData.ChocoboTrapData != null)
		{
			dicTrapData = MasterData.ChocoboTrapData;
		}

		//	攻略進捗を取得
		dicMapCapture.Clear();
		// Capture entries are keyed "x_y": x=12, y=5 gives "12_5". Db_MapDataSet builds the same
		// key for each object to look up its progress, and two entries at one coordinate make Add
		// throw.
		if (map_data.ContainsKey("cap"))
		{
			Dictionary<string, object>[] obj_capture = (Dictionary<string, object>[])map_data["cap"];
			foreach (Dictionary<string, object> capCol in obj_capture)
			{
				MapObjectCapture add_capture = new MapObjectCapture();
				add_capture.x = int.Parse(capCol["x"].ToString());
				add_capture.y = int.Parse(capCol["y"].ToString());
				add_capture.type = capCol["obj_type"].ToString();
				add_capture.num = int.Parse(capCol["num"].ToString());
				add_capture.stat = int.Parse(capCol["stat"].ToString());
				dicMapCapture.Add(add_capture.x + "_" + add_capture.y, add_capture);
			}
		}

		// Used items are keyed "kind_item_id": kind 2, item 30 gives "2_30". MapLoad compares
		// these counts with the two local saves to find an item used at start.
		dicUseItem.Clear();
		if (map_data.ContainsKey("useItem"))
		{
			Dictionary<string, object>[] useItems = (Dictionary<string, object>[])map_data["useItem"];
			foreach (Dictionary<string, object> useItem in useItems)
			{
				LocalSave.UseItem add_item = new LocalSave.UseItem();
				add_item.item_id = int.Parse(useItem["item_id"].ToString());
				add_item.kind = int.Parse(useItem["kind"].ToString());
				add_item.num = int.Parse(useItem["use_num"].ToString());
				dicUseItem.Add(add_item.kind + "_" + add_item.item_id, add_item);
			}
		}

		// The search button is shown only when the key is present; its value is never read.
		mapPad.SetActiveSearch(false);
		if (map_data.ContainsKey("searchBtn"))
		{
			mapPad.SetActiveSearch(true);
		}

		// Db_MapDataSet sets mapData.floor, so the default for disp_floor can only be copied after
		// this call.
		Db_MapDataSet(m_map, u_map);
		mapData.disp_floor = mapData.floor;
		if (map_data.ContainsKey("disp_floor"))
		{
			mapData.disp_floor = int.Parse(map_data["disp_floor"].ToString());
		}
		
		// The displayed maximum defaults to maxFloor, whether that came from master data or an
		// earlier load.
		mapData.disp_max_floor = maxFloor;
		if (map_data.ContainsKey("disp_max_floor"))
		{
			mapData.disp_max_floor = int.Parse(map_data["disp_max_floor"].ToString());
			Utility.Log("Disp Max Floor Is : " + mapData.disp_max_floor);
		}

		Utility.Log("Disp Floor Is : " + mapData.disp_floor);

		StartCoroutine("MapLoad");

	}

	/// <summary>
	/// Fills mapData from m_map (layout, size, file name) and u_map (position, floor, flags, object
	/// list). It builds dicMapObj, dicMapEnemy and dicMapTrap, all keyed "x_y", and applies the
	/// player's capture progress from dicMapCapture to each object.
	/// </summary>
	private void Db_MapDataSet(Dictionary<string, object> m_map, Dictionary<string, object> u_map)
	{
		//	マップ
		mapData.map_data_base64 = m_map["mapdata"].ToString();

		mapData.width = int.Parse(m_map["width"].ToString());
		mapData.height = int.Parse(m_map["height"].ToString());
		// Called only after the base64 text, width and height above have been stored.
		mapData.Cnv64ToByte();

		// * 初期位置取得
		mapData.init_x = int.Parse(u_map["x"].ToString());													
		mapData.init_y = int.Parse(u_map["y"].ToString());
	
		// * ディスプレイ設定

		mapData.is_mini_map_all_open = (int.Parse(u_map["all_open"].ToString()) == 1); 
		mapData.is_trap_all_open = (int.Parse(u_map["libra"].ToString()) == 1);
		mapData.isBoss = false;

		// When file_name is null, the map id is used as the file name.
		mapData.fileName = (m_map["file_name"] != null) ? m_map["file_name"].ToString() : m_map["id"].ToString();

		// * データ保存
		mapData.dicMapObj.Clear();
		// The object table is cleared before the loop so objects of a previous floor don't remain.
		mapData.floor = int.Parse(u_map["floor"].ToString());
		// ボス戦等で使用
		eventID = int.Parse(u_map["eid"].ToString());
		tryNum = int.Parse(u_map["try_num"].ToString());

		// Reset so that only an alarm on this floor sets them again; -1 marks "no alarm block".
		isOpenMonsterHouse = false;
		mapData.alarm_block_x = -1;
		mapData.alarm_block_y = -1;

		// object_data must exist and be an array of dictionaries, or the cast throws.
		Dictionary<string, object>[] obj = (Dictionary<string, object>[])u_map["object_data"];
		Utility.Log("Floor Is : " + mapData.floor);

		// * ミニマップの座標を登録開始
		dicMapEnemy.Clear();
		dicMapTrap.Clear();
		foreach (Dictionary<string, object> objCol in obj)
		{
			MapFormat.MapObject add_data = new MapFormat.MapObject();
			// Enum.Parse throws ArgumentException for an unknown name and also accepts numeric
			// strings.
			MapObjectType Kind = (MapObjectType)System.Enum.Parse(typeof(MapObjectType), objCol["type"].ToString());
			add_data.type = Kind;
			add_data.x = int.Parse(objCol["x"].ToString());
			add_data.y = int.Parse(objCol["y"].ToString());
			add_data.isExist = true;
			add_data.isInvalid = false;
			add_data.isEnabled = true;
			add_data.isPickUp = false;
			// px/py start equal to the object's own cell; enemy types overwrite them with -1
			// further down.
			add_data.px = add_data.x;
			add_data.py = add_data.y;
			add_data.link_x = -1;
			add_data.link_y = -1;
			add_data.objId = 0;
			// Objects without an "id" keep objId 0.
			if (objCol.ContainsKey("id"))
			{
				add_data.objId = int.Parse(objCol["id"].ToString());
			}
				
			add_data.objCategory = 0;

			// add_data.type is normalised here (enemy_d and enemy_h become enemy, treasure_h
			// becomes treasure), while Kind keeps the original type. That is why the later
			// switches and checks test Kind.
			switch(Kind)
			{
			case MapObjectType.boss:
				mapData.isBoss = true;
				break;
			case MapObjectType.enemy:
                break;
            case MapObjectType.item:
                if (add_data.objId == -1)
                {
                    //追加ドロップの装備無しを表示しない
                    add_data.isExist = false;
                }
                break;
            case MapObjectType.transfer:
            case MapObjectType.stairway:
				// Cells are grouped in blocks of 7 by integer division: x=20 gives block 2 (cells
				// 14 to 20). When several goals exist, the last one in the list wins.
				mapData.goal_block_x = (add_data.x / 7);
				mapData.goal_block_y = (add_data.y / 7);
				break;
			// The start marker is hidden, and its cell becomes the spawn point when no local save
			// can be loaded.
			case MapObjectType.start:
				add_data.isExist = false;
				start_x = add_data.x;
				start_y = add_data.y;
				break;
			case MapObjectType.trap:

				break;
			case MapObjectType.treasure:

				break;
			case MapObjectType.non:
				add_data.isExist = false;
				break;
			case MapObjectType.enemy_d:
				// The _d variants must carry dx/dy, the cell of a linked object, or this line
				// throws.
				add_data.link_x = int.Parse(objCol["dx"].ToString());
				add_data.link_y = int.Parse(objCol["dy"].ToString());
				add_data.type = MapObjectType.enemy;
				break;
			case MapObjectType.item_d:
				add_data.link_x = int.Parse(objCol["dx"].ToString());
				add_data.link_y = int.Parse(objCol["dy"].ToString());

                if (add_data.objId == -1)
                {
                    //追加ドロップの装備無しを表示しない
                    add_data.isExist = false;
                }
                break;
			case MapObjectType.alarm:
				// Uses the same 7-cell block division as the goal.
				mapData.alarm_block_x = (add_data.x / 7);
				mapData.alarm_block_y = (add_data.y / 7);
				break;
			case MapObjectType.enemy_h:
				// Hidden enemies start invalid; the last loop in this method makes them valid
				// again once the alarm has been captured.
				add_data.isInvalid = true;
				add_data.type = MapObjectType.enemy;
				break;
			case MapObjectType.treasure_h:
				add_data.type = MapObjectType.treasure;
				break;
			}

			//	自分の攻略状況を読み込みで、書き換える
			string key = add_data.x + "_" + add_data.y;
			// -1 means no remaining trap count was computed from capture data; the trap block
			// below uses this to choose where the count comes from.
			int trapCount = -1;
			if (dicMapCapture.ContainsKey(key))
			{
				switch(Kind)
				{
				case MapObjectType.boss:
				case MapObjectType.enemy:
				case MapObjectType.enemy_d:
				case MapObjectType.enemy_h:
					add_data.isExist = false;
					break;
				case MapObjectType.item:
				case MapObjectType.item_d:
					// An item disappears when stock minus the number taken is 0 or less: stock 3,
					// taken 3 gives 0 and hides it. Items missing from dicMapItem stay visible.
					if(dicMapItem.ContainsKey(add_data.objId))
					{
                        if (dicMapItem[add_data.objId].stock - dicMapCapture[key].num <= 0)
                        {
							add_data.isExist = false;
						}
					}
					break;
				case MapObjectType.trap:
					// stat 1 disables the trap whatever its remaining count.
					if(dicMapCapture[key].stat == 1)
					{
						add_data.isInvalid = true;
						add_data.isExist = false;
					}
					else if(dicTrapData.ContainsKey(add_data.objId))
					{
						// Remaining uses are the master count minus the captured uses: count 5,
						// used 2 gives trapCount 3, and the trap stays.
						trapCount = (dicTrapData[add_data.objId].count - dicMapCapture[key].num);
						if (trapCount <= 0)
						{
							add_data.isInvalid = true;
							add_data.isExist = false;
						}					
					}
					break;
				case MapObjectType.treasure:
				case MapObjectType.treasure_h:
					//　宝箱
					add_data.isEnabled = false;
					break;
				// A captured alarm sets isOpenMonsterHouse, which makes hidden enemies valid again
				// after the loop.
				case MapObjectType.alarm:
					isOpenMonsterHouse = true;
					add_data.isEnabled = false;
					break;
				}
			}

			// 敵の場合は移動前座標に移動後の座標書き込み
			if (Kind == MapObjectType.enemy
				|| Kind == MapObjectType.boss
				|| Kind == MapObjectType.enemy_d
				|| Kind == MapObjectType.enemy_h)
			{
				// On map objects, enemy positions are kept at -1; the live position is tracked in
				// MapEnemy.
				add_data.px = -1;
				add_data.py = -1;

				// Only enemies that still exist get a MapEnemy, so dicMapEnemy has keys only for
				// surviving enemies.
				if (add_data.isExist)
				{
					MapEnemy add_enemy = new MapEnemy();
					add_enemy.ix = add_data.x;
					add_enemy.iy = add_data.y;
					add_enemy.px = add_data.x;
					add_enemy.py = add_data.y;
					add_enemy.WarpStat = eEnemyWarpState.Non;

					// Kind codes are 0 enemy, 1 boss, 2 enemy_d and 3 enemy_h; code 3 is tested
					// again in the monster-house pass.
					switch (Kind)
					{
					case MapObjectType.enemy:
						add_enemy.Kind = 0;
						break;
					case MapObjectType.enemy_d:
						add_enemy.Kind = 2;
						break;
					case MapObjectType.boss:
						add_enemy.Kind = 1;
						break;
					case MapObjectType.enemy_h:
						add_enemy.Kind = 3;
						break;
					}

					// Movement comes from the battle master entry matching objId, with its integer
					// fields cast to eEnemyMoveType.
					if (MasterData.QuestBattleChocoboData != null
					    && MasterData.QuestBattleChocoboData.ContainsKey(add_data.objId))
					{
						add_enemy.movType = (eEnemyMoveType)MasterData.QuestBattleChocoboData[add_data.objId].mapAction;
						add_enemy.range = MasterData.QuestBattleChocoboData[add_data.objId].searchRange;
						add_enemy.movTypeInRange = (eEnemyMoveType)MasterData.QuestBattleChocoboData[add_data.objId].rangeAction;
					}
					else
					{
						// Without a master entry, a plain enemy follows with range 7, and boss,
						// enemy_d and enemy_h stand still with range 0.
						switch (Kind)
						{
						case MapObjectType.enemy_d:
						case MapObjectType.boss:
						case MapObjectType.enemy_h:
							add_enemy.range = 0;
							add_enemy.movType = eEnemyMoveType.stop;
							add_enemy.movTypeInRange = eEnemyMoveType.stop;
							break;
						case MapObjectType.enemy:
							add_enemy.range = 7;
							add_enemy.movType = eEnemyMoveType.following;
							add_enemy.movTypeInRange = eEnemyMoveType.following;
							break;
						}
					}

					dicMapEnemy.Add(key, add_enemy);
				}
			}
			
			// Trap records exist only for traps still present, so disabled traps have no entry in
			// dicMapTrap.
			if (Kind == MapObjectType.trap && add_data.isExist)
			{
				MapTrap add_trap = new MapTrap();
				add_trap.x = add_data.x;
				add_trap.y = add_data.y;
				add_trap.isView = false;
				add_trap.isMiniView = false;

				// An uncaptured trap gets the full master count and starts unseen. A captured one
				// gets its remaining count, is visible, and shows on the minimap unless invalid.
				// An uncaptured trap missing from dicTrapData keeps MapTrap's default count.
				if(dicTrapData.ContainsKey(add_data.objId) && trapCount == -1)
				{
					add_trap.count = dicTrapData[add_data.objId].count;
				}
				else if(trapCount != -1)
				{
					add_trap.count = trapCount;
					add_trap.isView = true;

					if(!add_data.isInvalid)
					{
						add_trap.isMiniView = true;
					}

				}
				// The libra flag overrides the cases above and reveals every trap on both views.
				if(mapData.is_trap_all_open)
				{
					add_trap.isView = true;
					add_trap.isMiniView = true;

				}
				dicMapTrap.Add(key, add_trap);
			}
			// Every object is stored, including hidden ones. Two objects on the same cell make Add
			// throw.
			mapData.dicMapObj.Add(key, add_data);
		}

		// Runs as a second pass because a linked enemy may appear later in the list than its drop.
		// An item_d whose linked cell holds an existing object becomes invalid and takes that
		// enemy's position. It relies on dicMapEnemy having that key.
		foreach (MapObject item_data in mapData.dicMapObj.Values)
		{
			if (item_data.type == MapObjectType.item_d && item_data.isExist)
			{
				string key = item_data.link_x + "_" + item_data.link_y;
				if (mapData.dicMapObj.ContainsKey(key) 
					&& mapData.dicMapObj[key].isExist)
				{
					MapEnemy add_data = dicMapEnemy[key];
					item_data.isInvalid = true;
					item_data.px = add_data.px;
					item_data.py = add_data.py;
				}
			}
		}

		// After an alarm capture, enemies that came from enemy_h (stored as enemy with Kind 3)
		// become valid again.
		if (isOpenMonsterHouse)
		{
			foreach (MapFormat.MapObject enemy_data in mapData.dicMapObj.Values)
			{
				if (enemy_data.type == MapObjectType.enemy && enemy_data.isExist)
				{
					string key = enemy_data.x + "_" + enemy_data.y;
					MapEnemy add_data = dicMapEnemy[key];
					if (add_data.Kind == 3)
					{
						enemy_data.isInvalid = false;
					}
				}
			}

		}
		// * ミニマップの座標を登録終了

	}
	#endregion


	/// <summary>
	/// Waits until isMapResize is set by IE_MapResize. Assets load only while isLoaded is false,
	/// and isLoaded is set only after they all succeed. The placement, save restore, fade and
	/// callback steps after that block run on every call. Any load failure ends the coroutine
	/// early, so the callback never fires.
	/// </summary>
	IEnumerator MapLoad()
	{
		while (!isMapResize)
		{
			yield return 1;
		}

		if (!isLoaded)
		{
			debugMessage = "MapLoad Start";
		// Caching must be ready before a versioned bundle request can use the cache.
		while (!Caching.ready)
		{
			yield return 1;
		}

			// 使用してくテーマアセット読み込み
			if (assetTheme == null)
			{
				// An empty theme file name falls back to the default theme pack.
				string abfName = string.Empty;
				if (string.IsNullOrEmpty(assetThemeFile))
				{
					abfName = "CDThemePackTheme000.unity3d";
				}
				else
				{
					abfName = assetThemeFile;
				}
				string url = DefineURL.AssetBundleURL + "chocobodungeon/" + abfName;

				Utility.Log("AssetBundleURL : " + url);
				debugMessage = "AssetBundleURL : " + url;
				// The cache version is the Unity version number plus the theme version: 500 and 3
				// give 503. Changing either one forces a new download, and a crc of 0 skips the
				// CRC check.
				UnityWebRequest request = UnityWebRequest.GetAssetBundle(url, (uint)(DefineURL.IUnityVersion + assetThemeVer), 0);
            
				// On a request error, the coroutine logs and stops; assetTheme stays null, so the
				// next MapLoad run tries again.
				yield return request.Send();
				if (string.IsNullOrEmpty(request.error))
				{
					assetTheme = DownloadHandlerAssetBundle.GetContent(request);
				}
				else
				{
					Utility.Log(request.error);
                	debugMessage = "AssetBundle Load Error";
                	Utility.Log(debugMessage);
					yield break;
				}
			}

			// The common pack follows the same pattern as the theme pack, with its own default
			// name and version.
			if (assetCommon == null)
			{
				string abfName = string.Empty;
				if (string.IsNullOrEmpty(assetCommonFile))
				{
					abfName = "CDCommonPack.unity3d";
				}
				else
				{
					abfName = assetCommonFile;
				}
				string url = DefineURL.AssetBundleURL + "chocobodungeon/" + abfName;

				Utility.Log("AssetBundleURL : " + url);
				debugMessage = "AssetBundleURL : " + url;

				UnityWebRequest request = UnityWebRequest.GetAssetBundle(url, (uint)(DefineURL.IUnityVersion + assetCommonVer), 0);
				yield return request.Send();
				if (string.IsNullOrEmpty(request.error))
				{
					assetCommon = DownloadHandlerAssetBundle.GetContent(request);
				}
				else
				{
					Utility.Log(request.error);
                	debugMessage = "AssetBundle Load Error";
                	Utility.Log(debugMessage);
					yield break;
				}
			}
			debugMessage = "AssetBundle Load Start";
			Utility.Log(debugMessage);
			// Each load sits in its own try/catch, with the yield returns placed between them,
			// because C# forbids yield return inside a try block that has a catch.
			try
			{
				// * AssetBundle(Unity3d)のロード
				GameObject obj = assetTheme.LoadAsset<GameObject>("ChoMC_Basic");
				// If the prefab is missing, obj is null and GetComponent throws; the catch reports
				// it as a ChoMC_Basic error.
				chipAtlas = obj.GetComponent<UIAtlas>();

			}
			catch (Exception ex)
			{
				debugMessage = ex.Message + "\n ChoMC_Basic Load Error" ;
				Utility.Log(debugMessage);
				yield break;
			}
			debugMessage = "AssetBundle Loaded ChoMC_Basic"  ;
			Utility.Log(debugMessage);
			yield return 1;
			try
			{
				TextAsset jsonData = assetTheme.LoadAsset<TextAsset>("ChoMC_Data");
				// ctd is the chip data that MapLoad later stores in mapData.chipTheme.
				ChipSaveData jsonChip = JsonReader.Deserialize<ChipSaveData>(jsonData.text);
				ctd = jsonChip.chip;

			}
			catch (Exception ex)
			{

				debugMessage = ex.Message + "\n ChoMC_Data Load Error" ;
				Utility.Log(debugMessage);
				yield break;
			}
			debugMessage = "AssetBundle Loaded ChoMC_Data" ;
			Utility.Log(debugMessage);
			yield return 1;
			try
			{
				TextAsset jsonData = assetTheme.LoadAsset<TextAsset>("ChoMC_Anim");
				dicChipAnim = JsonReader.Deserialize<Dictionary<string, ChipAnim>>(jsonData.text);

			}
			catch (Exception ex)
			{
				// On failure, the bundle is searched for names containing "chomc_anim" (bundle
				// asset names come back lowercase) and each match is logged. The generic error is
				// shown only when nothing matched.
				debugMessage = string.Empty;
				foreach(string path in assetTheme.GetAllAssetNames())	
				{
					string fileName = Path.GetFileName(path);
					if(fileName.IndexOf("chomc_anim") >= 0)
					{
						debugMessage = "Find : " + fileName;
						Utility.Log(debugMessage);
					}
				}
				if(string.IsNullOrEmpty(debugMessage))
				{
					debugMessage = ex.Message + "\n ChoMC_Anim Load Error";
					Utility.Log(debugMessage);
				}
				yield break;
			}
			debugMessage = "AssetBundle Loaded ChoMC_Anim"  ;
			Utility.Log(debugMessage);
			yield return 1;

			// Declared outside the try so the instantiate step below can use it.
			GameObject resObj;
			try
			{
				// * AssetBundle(Unity3d)のロード
				GameObject obj = assetCommon.LoadAsset<GameObject>("Chocobo_Common_00");
				resObj = obj;
			}
			catch (Exception ex)
			{
				debugMessage = ex.Message + "\n Chocobo_Common_00 Load Error";
				Utility.Log(debugMessage);
				yield break;
			}

			debugMessage = "AssetBundle Loaded Chocobo_Common_00" ;
			Utility.Log(debugMessage);
			yield return 1;

			//　アニメーション用の初期化	
			{
				// The instance is parented under goChocoboBody with zero position and unit scale,
				// then moved to layer 17.
				GameObject ssobj = GameObject.Instantiate(resObj) as GameObject;
				ssobj.transform.parent = goChocoboBody.transform;
				ssobj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				ssobj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

				// The animation manager is read from goChocoboBody itself, not from the new
				// instance, and is initialised with the Cho_000 material.
				chocoboSsAM = goChocoboBody.GetComponent<ChoSsAnimMng>();
				NGUITools.SetLayer(ssobj, 17);

				chocoboEffectSsAM = goChocoboEffect.GetComponent<ChoSsAnimMng>();
				chocoboEffectBehindSsAM = goChocoboEffectBehind.GetComponent<ChoSsAnimMng>();

				Material chocoMat = assetCommon.LoadAsset<Material>("Cho_000");
				chocoboSsAM.Initialize(chocoMat);

				mapFrontSsAM = goMapEffectFront.GetComponent<ChoSsAnimMng>();


				debugMessage = "AssetBundle Chocobo Anim Init";
				Utility.Log(debugMessage);
				yield return 1;
				dicMapObjectAsset.Clear();
                dicMapObjectMat.Clear();
				
				// Sorts common assets by file name. Prefabs containing "chocobomon" go to
				// dicMapObjectAsset, materials containing "chomon" to dicMapObjectMat, and prefabs
				// containing "chocoboeff" to dicEffectAsset. The else-if order means a name
				// matching an earlier test is never checked against a later one. Each load yields
				// a frame, and null results are still stored.
				string[] assets = assetCommon.GetAllAssetNames();
				foreach (string asName in assets)
				{
					string name = Path.GetFileName(asName);
					if(name.IndexOf("chocobomon") >= 0)
					{
						if(name.IndexOf(".prefab") >= 0)
						{
							if(!dicMapObjectAsset.ContainsKey(name))
							{
								GameObject tempAsset = assetCommon.LoadAsset<GameObject>(name);
								yield return 0;
								if(tempAsset == null)
								{
									Utility.Log("Null Asset: " + name);
								}
								dicMapObjectAsset.Add(name, tempAsset);
								debugMessage = "Sort : " + name;
							}
						}
                    }
                    else if(name.IndexOf("chomon") >= 0)
                    {
                        if (name.IndexOf(".mat") >= 0)
                        {
                            if (!dicMapObjectMat.ContainsKey(name))
                            {
                                Material tempMat = assetCommon.LoadAsset<Material>(name);
                                yield return 0;
                                if (tempMat == null)
                                {
                                    Utility.Log("Null Asset: " + name);
                                }
                                dicMapObjectMat.Add(name, tempMat);
                                debugMessage = "Sort : " + name;
                            }
                        }
					}
                    else if(name.IndexOf("chocoboeff") >= 0)
					{
						if(name.IndexOf(".prefab") >= 0)
						{
							if(!dicEffectAsset.ContainsKey(name))
							{
								GameObject tempAsset = assetCommon.LoadAsset<GameObject>(name);
								yield return 0;
								if(tempAsset == null)
								{
									Utility.Log("Null Asset: " + name);
								}
								dicEffectAsset.Add(name, tempAsset);
								debugMessage = "Sort : " + name;
							}
	                    }
					}
				}

				// Theme prefabs go into the same dictionary, and ContainsKey keeps an entry
				// already loaded from the common pack.
				assets = assetTheme.GetAllAssetNames();
				foreach (string asName in assets)
				{
					string name = Path.GetFileName(asName);
					if(name.IndexOf("chocoboobj") >= 0)
					{
						if(name.IndexOf(".prefab") >= 0)
						{
							if(!dicMapObjectAsset.ContainsKey(name))
							{
								GameObject tempAsset = assetTheme.LoadAsset<GameObject>(name);
								yield return 0;
								if(tempAsset == null)
								{
									Utility.Log("Null Asset: " + name);
								}
								dicMapObjectAsset.Add(name, tempAsset);
								debugMessage = "Sort : " + name;
							}
	                    }
					}
				}

			}
			debugMessage = "AssetBundle Sort End";
			Utility.Log(debugMessage);

			// Both calls run only after every asset dictionary above is filled.
			AnimLoad();

			miniMap.Load();

            yield return 1;
			isLoaded = true;
		}

		// Everything from here runs on every MapLoad, including reloads after the assets are
		// cached.
		chocoDir = 1;

		chocoboSsAM.ChangeAnim((int)eChocoboAnim.StayF, 0);
		mapData.chipTheme = ctd;
		debugMessage = ("chocoboSsAM StayF");
		yield return 1;

		mapShadowParent.SetActive(true);

		MapShadowReSize();

		MapShadowWide(false);

		miniMap.Init(mapData, tfUpper.localPosition.y);
		debugMessage = ("miniMap Init");

		yield return 1;

		//	猛の実のローカルセーブ
		StartUseItemID = -1;
		StartUseItemKind = -1;

		last_trap_x = -1;
		last_trap_y = -1;

		// Two local saves are read, the sub save (true) and the main save (false); either may be
		// null.
		localSaveSub = LoadLocalDataToBuff(true);
		localSave = LoadLocalDataToBuff(false);

		dicUseItemSub.Clear();

		// Looks for an item used at the start: the sub save's count must equal the server count,
		// and the main save must be missing, lack the key, or hold a smaller count. For example,
		// server 2, sub 2, main 1 qualifies. The first match wins and later selects the sub save.
		if (localSaveSub != null)
		{
			dicUseItemSub = localSaveSub.dicUseItem;
			foreach(LocalSave.UseItem tempItem in dicUseItem.Values)
			{
				string key = tempItem.kind + "_" + tempItem.item_id;
				bool isStart = false;
				if(localSaveSub.dicUseItem.ContainsKey(key) && localSaveSub.dicUseItem[key].num == tempItem.num)
				{
					if(localSave != null)
					{
						if(localSave.dicUseItem.ContainsKey(key))
						{
							if(localSave.dicUseItem[key].num < tempItem.num)
							{
								//	今使った分は最後のセーブの後で使われた
								isStart = true;
							}
						}
						else
						{
							//	今使った分は最後のセーブの後で使われた
							isStart = true;
						}
					}
					else
					{
						//	今使った分は最後のセーブの後で使われた
						isStart = true;
					}
					if(isStart)
					{
						StartUseItemID = tempItem.item_id;
						StartUseItemKind = tempItem.kind;
						// 見つけたので抜ける
						break;
					}
				}
			}
		}

		debugMessage = ("Local Save Data Merge");
		yield return 1;

		LocalSave save = localSave;
		if(StartUseItemID != -1)
		{
			save = localSaveSub;
		}
		// * 最後に止まった座標、または初期位置に再設置する
		bool load_ret = LoadLocalData(save);

		// When nothing is restored, the player goes back to the start marker saved by
		// Db_MapDataSet.
		if (!load_ret)
		{
			mapData.init_x = start_x;
			mapData.init_y = start_y;
		}

		isLocalSave = false;
		isItemSave = false;

		dropItemRePosition();
		debugMessage = ("drop Item Re Position");
		yield return 1;

		// With the all-open flag, the whole minimap is drawn and the wide shadow used, both from
		// the resolved start cell.
		if (mapData.is_mini_map_all_open)
		{
			miniMap.AllDraw(mapData.init_x, mapData.init_y);
			MapShadowWide(true);
		}
		debugMessage = ("Map Shadow Init");
		yield return 1;					// プレイヤー位置にセット
		
		miniMap.SetChocoboPix(mapData.init_x, mapData.init_y);
		debugMessage = ("Mini Map Set Player");
		yield return 1;

		InitMap(mapData.init_x, mapData.init_y);

		goDebugMenu.SetActive(false);
		debugMessage = ("Init Map");
		yield return 1;

		choFade.FadeInStart();

		debugMessage = ("Fade Wait");
		// Polls every frame until the fade reports in_end.
		while (choFade.GetStat != ChocoboFade.FadeStat.in_end)
		{
			yield return 1;
		}

		// On floor 1 outside debug, input is not enabled here.
		if (mapData.floor != 1 || isDebug)
		{
			MapOperationEnable();
		}

		dicMapCaptureUpload.Clear();

		ChocoboMonsterPopUp.btnEnable = true;
		ChocoboMiniMap.btnEnable = true;
		mapActionRecheck = true;	//　イベント開始時に行う処理	
		itemInfoActive = false;
		isItemAnim = false;
		isBattle = false;
		isItemPickUp = false;
		isNotMove = false;
		isPadRelease = false;
		isItemGetAnim = false;
		isUpload = false;
		isTrapAnim = false;
		isTrapEvent = false;
		isSearch = false;
		isSearchAnim = false;
		isItemPut = false;

        if (!isDebug)
        {
            ChocoboUI.Instance.setEnabled(true);
        }

		//	ここを通過したら、マップ初期化はすべてOK
		if (mCallback != null)
		{
			// Runs only when every step above succeeded.
			mCallback();
		}

		// 初期化ここまで
		SetStartEvent();
	}
	private void SetStartEvent()
	{
		// Started by name, so StartEventCtrl must keep that name.
		StartCoroutine("StartEventCtrl");
	}

	/// <summary>
	/// Polls each frame until the quest starts, then runs the actions of the current cell and, if
	/// MapLoad found one, replays the item used at start.
	/// </summary>
	private IEnumerator StartEventCtrl()
	{
		debugMessage = ("Wait Start");
		while (!QuestResData.isQuestStart)
		{
			yield return 0;
		}
		ObjectActionStart(nowChipX, nowChipY, false);	//　開始時に行う処理
		if(StartUseItemID != -1)
		{
			ItemUse(StartUseItemKind, StartUseItemID, false);
		}

		Utility.Log("StartEventCtrl End");
		debugMessage = string.Empty;
	}

	/// <summary>
	/// Delays MapResize by one frame, then sets isMapResize, which releases the wait at the top of
	/// MapLoad; without this coroutine running, MapLoad waits forever.
	/// </summary>
	IEnumerator IE_MapResize()
	{
		yield return 0;
		MapResize();
		isMapResize = true;
	}

	/// <summary>
	/// Fits the map camera's viewport between tfUpper and tfBottom, measured against the screen
	/// height given by the top-left and bottom-right anchors, and stores the values in mapData.
	/// </summary>
	private void MapResize()
	{
		// *画面の高さ
		float tempHeight = goAncTL.transform.localPosition.y - goAncBR.transform.localPosition.y;
		Utility.Log("Screen height:" + tempHeight);

		// * タグを参考に計算
		// * マップ上辺
		float tempUpper = tfUpper.localPosition.y;

		GameObject cameraObj = GameObject.Find("UI Root (Picross)/Camera");
		mainCamera = cameraObj.GetComponent<Camera>();
		float mainCenter = 0.5f;
		float uiCenter = 0.5f;
		float btnMul = 1.0f;
		if(mainCamera != null)
		{
			//	上辺に以下を追加
			//		・上ボタンのマージン
			tempUpper -= 2.0f;

			mainCenter = mainCamera.rect.y + (mainCamera.rect.height / 2.0f);
			uiCenter = uiCamera.rect.y + (uiCamera.rect.height / 2.0f);
			Utility.Log("Main Center = " + mainCenter);
			Utility.Log("Ui Center = " + uiCenter);
			// When the camera centres differ, the top is scaled by the ratio of orthographic sizes
			// and shifted by the centre gap. Upper 300, btnMul 1.2 and centerDif 0.1 give 360 - 30
			// = 330.
			if(mainCenter != uiCenter)
			{
				btnMul = uiCamera.orthographicSize / mainCamera.orthographicSize;
				float centerDif = mainCenter - uiCenter;
				tempUpper = (tempUpper * btnMul) - (tempUpper * centerDif);
			}

			mapData.mainCamOrg = mainCamera.orthographicSize;
			mapData.uiCamOrg = uiCamera.orthographicSize;
		}

		Utility.Log("Map Upper Y : " + tempUpper);

		// * マップ下:チョコボのいる位置から推測 y座標を参考
		float tempBottom = tfBottom.localPosition.y;
		float tempRect_h = tempUpper - tempBottom;
		Utility.Log("Map Screen rect_h:" + tempRect_h);

		// * 現在の解像度のサイズにあわせて調整
		float map_hr = (tempHeight - (goAncTL.transform.localPosition.y - tempRect_h)) / tempHeight;
		float map_yr = tempBottom / tempHeight;
		Utility.Log("Map Screen bottom_y:" + tempBottom);
		Utility.Log("Map Screen rect_y:" + map_yr);

		mapCamera.rect = new Rect(0.0f, map_yr, 1.0f, map_hr);
        // The orthographic size shrinks by the same fraction as the viewport height, so map units
        // keep the UI camera's scale.
        mapCamera.orthographicSize = map_hr * uiCamera.orthographicSize;
		mapPad.SetPos(UIAnchor.Side.Left, tfBottom.localPosition.y + goAncBR.transform.localPosition.y);
		
		mapData.correct_map_upper = tempUpper;
		mapData.mainCamCenter = mainCenter;
		mapData.uiCamCenter = uiCenter;
	}

	private void MapShadowReSize()
	{
		// The span between the anchors plus 10, divided by 256, gives the shadow scale: a 640-unit
		// width gives 650 / 256 ≈ 2.54.
		float tempSx = (goAncBRMap.transform.localPosition.x - goAncTLMap.transform.localPosition.x + 10.0f) / 256.0f;
		float tempSy = ((tfUpper.localPosition.y) - (tfBottom.localPosition.y + goAncBR.transform.localPosition.y) + 10.0f) / 256.0f;
		mapShadowParent.transform.localScale = new Vector3(tempSx, tempSy, 1);
	}

}
