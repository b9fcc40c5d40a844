using System;
using System.Collections.Generic;
using MapFormat;
using UnityEngine;
using Xunit;

/// <summary>
/// The chocobo dungeon: the map data format, the floor run on the map, the entrance, items,
/// traps, battles on the map and the result.
/// </summary>
[Collection("engine")]
public class ChocoboTests : IDisposable
{
	// The map of the test: a prefab instance the map keeps for the whole run, so each test ends it.
	static ChocoboMap sMap;

	public void Dispose()
	{
		if (sMap != null)
		{
			UnityEngine.Object.DestroyImmediate(sMap.transform.parent.gameObject);
		}
		sMap = null;
	}

	// 3x2 map: chips 1 2 3 / 4 250 6.
	static readonly byte[] Chips = { 1, 2, 3, 4, 250, 6 };

	static MapData NewMap(byte[] chips, int w, int h)
	{
		MapData map = new MapData();
		map.width = w;
		map.height = h;
		map.map_data_base64 = Uri.EscapeDataString(Convert.ToBase64String(chips));
		map.Cnv64ToByte();
		return map;
	}

	static ChipThemeData Theme(params int[] passable)
	{
		ChipThemeData theme = new ChipThemeData();
		theme.dicMapChip = new Dictionary<string, ChipData>();
		foreach (int id in new[] { 1, 2, 3, 4, 6, 250, 251 })
		{
			ChipData chip = new ChipData();
			chip.mcid = id;
			chip.attr = new ChipAttribute();
			chip.attr.passable = Array.IndexOf(passable, id) >= 0;
			theme.dicMapChip[id.ToString()] = chip;
		}
		return theme;
	}

	[Fact]
	public void MapFormat_ChipDataDecodesRowMajorFromEscapedBase64()
	{
		// Base64 "++++/z8B": '+' and '/' come escaped.
		byte[] chips = { 0xFB, 0xEF, 0xBE, 0xFF, 0x3F, 1 };
		MapData map = NewMap(chips, 3, 2);
		Assert.Equal(0xFB, map.GetChipID(0, 0));
		Assert.Equal(0xFF, map.GetChipID(0, 1));
		Assert.Equal(1, map.GetChipID(2, 1));

		// Outside the map, and a map without data, read 0.
		Assert.Equal(0, map.GetChipID(3, 0));
		Assert.Equal(0, map.GetChipID(-1, 1));
		Assert.Equal(0, NewMap(new byte[0], 3, 2).GetChipID(0, 0));

		MapData bad = new MapData();
		bad.map_data_base64 = "%%%";
		Assert.ThrowsAny<Exception>(() => bad.Cnv64ToByte());
	}

	[Fact]
	public void MapFormat_PassageFollowsTheChipTheme()
	{
		MapData map = NewMap(Chips, 3, 2);
		Assert.False(map.IsPassageChip(0, 0));	// no theme yet
		map.chipTheme = Theme(1, 250);
		Assert.True(map.IsPassageChip(0, 0));
		Assert.True(map.IsPassageChip(1, 1));	// chip 250: ids above 127 stay positive
		Assert.False(map.IsPassageChip(1, 0));
		Assert.False(map.IsPassageChip(5, 5));	// outside: chip 0, not in the theme
	}

	[Fact]
	public void MapFormat_ObjectsAreFoundByOriginalKeyOrByCurrentPlace()
	{
		MapData map = NewMap(Chips, 3, 2);
		map.dicMapObj = new Dictionary<string, MapObject>();
		MapObject item = new MapObject { type = MapObjectType.item, objId = 7, objCategory = 2, x = 0, y = 1, px = 2, py = 1, isExist = true };
		map.dicMapObj["0_1"] = item;

		Assert.Same(item, map.GetMapObj(0, 1));
		Assert.Null(map.GetMapObj(2, 1));
		Assert.Same(item, map.GetMapObj(2, 1, false));
		Assert.Equal(MapObjectType.item, map.GetObjType(0, 1));
		Assert.Equal(7, map.GetObjID(0, 1));

		// An invalid object is still found by key but not by place; a hidden one reads as nothing.
		map.SetMapObjInvalid(0, 1, true);
		Assert.Null(map.GetMapObj(2, 1, false));
		map.SetMapObjExist(0, 1, false);
		Assert.Equal(MapObjectType.non, map.GetObjType(0, 1));
		Assert.Equal(-1, map.GetObjID(0, 1));
		Assert.Equal(-1, map.GetObjCategory(0, 1));
	}

	[Fact]
	public void MapFormat_LocalSaveKeepsMovedItemsAndEveryEnemy()
	{
		Dictionary<string, MapObject> objects = new Dictionary<string, MapObject>();
		objects["1_1"] = new MapObject { type = MapObjectType.item, x = 1, y = 1, px = 2, py = 1, isExist = true };
		objects["3_1"] = new MapObject { type = MapObjectType.item_d, x = 3, y = 1, px = 3, py = 1, isExist = true };	// not moved
		objects["4_1"] = new MapObject { type = MapObjectType.item, x = 4, y = 1, px = 5, py = 1, isExist = false };	// taken
		objects["6_1"] = new MapObject { type = MapObjectType.treasure, x = 6, y = 1, px = 7, py = 1, isExist = true };
		Dictionary<string, MapEnemy> enemies = new Dictionary<string, MapEnemy>();
		enemies["2_2"] = new MapEnemy { ix = 2, iy = 2, px = 3, py = 2 };
		enemies["5_5"] = new MapEnemy { ix = 5, iy = 5, px = 5, py = 5 };

		LocalSave save = new LocalSave();
		save.setObjectPos(objects);
		save.setEnemyPos(enemies);
		save.setObjectPos(objects);	// refilling does not add twice

		LocalSave.ObjPos moved = Assert.Single(save.lisObjPos);
		Assert.Equal(new[] { 1, 1, 2, 1 }, new[] { moved.ix, moved.iy, moved.px, moved.py });
		Assert.Equal(2, save.lisEnemyPos.Count);
		Assert.Equal(3, save.lisEnemyPos[0].px);
	}

	[Fact]
	public void MapFormat_MapItemCopiesTheMasterRowAndLowersFileNames()
	{
		m_chocobo_item row = new m_chocobo_item { id = 4, kind = 14, item_id = 3, icon_id = "Item_AB", effect_id = "", take_back = true, stock = 2 };
		MapItem item = new MapItem(row);
		Assert.Equal(new[] { 4, 14, 3, 2 }, new[] { item.id, item.kind, item.item_id, item.stock });
		Assert.True(item.take_back);
		Assert.Equal("item_ab", item.GetIconName());
		Assert.Null(item.GetEffectName());
	}

	//-- the entrance --

	static Dictionary<string, object> Difficult(int difficult, int start, int end, int ep)
	{
		return new Dictionary<string, object> {
			{ "Difficult", difficult }, { "Name", "Level" + difficult }, { "DifficultName", "D" + difficult },
			{ "StartFloor", start }, { "EndFloor", end }, { "useEp", ep } };
	}

	[Fact]
	public void Entrance_StartsARunWithDifficultyOptionsAndTheirCost()
	{
		using (GameWorld world = new GameWorld())
		{
			MenuCommon.InitUserData(false);
			MenuCommon.Tutorial2.Progress = 11;
			MenuCommon.DispInitInformation = true;	// the menu opens on the news
			MenuCommon.DispDailyBonus = false;
			MenuCommon.DispFestaBonus = false;
			MenuCommon.UserPoint.FriendPoint = 1000;
			Menu_CollaboRewardScript.RewardList = null;
			MasterData.PlayerTitle = new Dictionary<int, m_player_title>();
			foreach (int key in new[] { 25, 40, 61, 62, 76 })
			{
				MenuCommon.ActivityTextDataDict[key] = "activity" + key;
			}
			foreach (int key in new[] { 30, 32, 61, 67, 115, 124, 136 })
			{
				MenuCommon.WindowTextDataDict[key] = "window" + key;
			}
			// The menu's start checks answer nothing useful: it goes on with its defaults.
			world.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
			world.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
			world.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
			world.Reply("chocobo/top", new Dictionary<string, object> {
				{ "is_first_play", 0 }, { "default_floor_num", 10 }, { "limit_day", 2 }, { "limit_hour", 0 }, { "limit_minute", 30 },
				{ "is_playing", 0 }, { "clear_difficult", new[] { 1 } }, { "played_difficult", new[] { 1 } },
				{ "player_max_floor", new[] { new Dictionary<string, object> { { "difficult", 2 }, { "floor", 14 } } } },
				{ "m_chocobo", new Dictionary<string, object> { { "eid", 1 }, { "use_ep", 50 }, { "floor_num", 10 } } },
				{ "m_chocobo_difficult", new[] { Difficult(1, 1, 10, 100), Difficult(2, 11, 20, 200) } },
				{ "m_chocobo_mission", new Dictionary<string, object>[0] },
				{ "m_chocobo_option", new[] { new Dictionary<string, object> {
					{ "Id", 7 }, { "Name", "Power" }, { "Type", 2 }, { "eP", 30 }, { "Limit", 3 }, { "SaleeP", 10 }, { "SaleLimit", 1 } } } } });
			world.Reply("chocobo/floor_start", FloorReply(1, 2, 2));
			// The quest data the menu keeps, and the battle tables the download brings.
			GameResData.questData = new GameResData.QuestData(0);
			MasterData.BattleBreakGaugeData = new m_battle_break_gauge();
			MasterData.BattleMementoData = new Dictionary<int, m_battle_memento>();
			for (int i = 1; i <= 4; i++)
			{
				MasterData.BattleMementoData[i] = new m_battle_memento();
			}

			// The party kept from an earlier run: slot 0's memoria is gone and was the leader.
			MenuCommon.UserUnit.PossData["m1"] = new Master.u_character(new Dictionary<string, object> { { "id", "m1" } });
			Menu_ChocoboParty.ChocoboEdit = new Menu_ChocoboParty.ChocoboEditData();
			Menu_ChocoboParty.ChocoboEdit.TempParty = new[] { "gone", "m1", "", "", "" };

			SeqList.MainMenu.EntryLoading();
			world.FramesUntil(() => GameObject.Find("MainMenu") != null);
			world.FramesUntil(() => MainMenuScript.mainMenuScript.ExaCheckFlag && !MainMenuScript.BodySceneChangeFlag && !MainMenuScript.MenuUINumUpdate);

			// The quest menu's dungeon entry.
			MainMenuScript.changeBodyMenu("ChocoboEntrance", ChocoboEntrance.chocoboEntranceObj, "gotoEntrance", null, true, true);
			world.FramesUntil(() => ChocoboEntrance.chocoboEntrance != null && ChocoboEntrance.chocoboEntrance.entranceStart.gameObject.activeSelf);
			ChocoboEntrance entrance = ChocoboEntrance.chocoboEntrance;
			Assert.Equal("2日0時間30分", entrance.entranceStart.timeLimitLabel.text);

			// The panels' templates as the scene holds them.
			entrance.chocoboDifficult.difficultTemplate = Part<ChocoboDifficultTemplate>();
			entrance.entranceMain.optionTemplate = Part<ChocoboOptionTemplate>();
			entrance.entranceMain.optionTemplate.entrance = entrance.entranceMain;

			// Difficulty 2 is open because 1 is cleared; its tile opens the main panel.
			MainMenuScript.changeBodyMenu("ChocoboEntrance", ChocoboEntrance.chocoboEntranceObj, "gotoSelectDifficult", null, false, true);
			world.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && entrance.chocoboDifficult.gameObject.activeSelf);
			ChocoboDifficultTemplate[] tiles = entrance.chocoboDifficult.difficultParent.GetComponentsInChildren<ChocoboDifficultTemplate>();
			Assert.Equal(new[] { 2, 1 }, Array.ConvertAll(tiles, t => t.difficult));
			tiles[0].SendMessage("selectItem");
			world.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && entrance.entranceMain.gameObject.activeSelf);
			Assert.Equal("4", entrance.entranceMain.playerMaxFloorLabel.text);	// floor 14 of 11-20
			Assert.Equal("10", entrance.entranceMain.dungeonFloorLabel.text);

			// Two of the option: the first at the sale price, the second at the normal one.
			ChocoboOptionTemplate option = entrance.entranceMain.optionListParent.GetComponentInChildren<ChocoboOptionTemplate>();
			option.SendMessage("selectIcon");
			option.SendMessage("selectIcon");
			Assert.Equal(40, option.CalcEp);
			Assert.Equal("240eP", MainMenuScript.mainMenuScript.chocoboDoor.ep.text);

			entrance.entranceMain.SendMessage("startChocobo");
			world.FramesUntil(() => GameWorld.Scenes.Contains("Opening"));
			GameServer.GameServerStandIn.ReceivedRequest start = null;
			foreach (GameServer.GameServerStandIn.ReceivedRequest r in world.Server.Requests)
			{
				if (r.Path.EndsWith("chocobo/floor_start")) start = r;
			}
			Assert.NotNull(start);
			Assert.Equal("2", start.Fields["difficult"]);
			Assert.Equal(",m1,,,", start.Fields["party"]);
			Assert.Equal("1", start.Fields["leader_index"]);
			Assert.Contains("\"7\":2", start.Fields["option"]);
			Assert.True(GameResData.questData.isChocoboDungeon);
		}
	}

	//-- a floor on the map --

	// 9x9 floor: walls round a 7x7 room (chip 1 floor, 2 wall); objects as (type, x, y, id).
	static Dictionary<string, object> FloorReply(int floor, int start_x, int start_y, params object[] objects)
	{
		List<byte> chips = new List<byte>();
		for (int y = 0; y < 9; y++)
		{
			for (int x = 0; x < 9; x++)
			{
				chips.Add((byte)(x == 0 || y == 0 || x == 8 || y == 8 ? 2 : 1));
			}
		}
		List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
		rows.Add(new Dictionary<string, object> { { "type", "start" }, { "x", start_x }, { "y", start_y } });
		for (int i = 0; i < objects.Length; i += 4)
		{
			rows.Add(new Dictionary<string, object> { { "type", objects[i] }, { "x", objects[i + 1] }, { "y", objects[i + 2] }, { "id", objects[i + 3] } });
		}
		Dictionary<string, object> m_map = new Dictionary<string, object> {
			{ "id", 1 }, { "file_name", "floor_test" }, { "width", 9 }, { "height", 9 },
			{ "mapdata", Uri.EscapeDataString(Convert.ToBase64String(chips.ToArray())) } };
		Dictionary<string, object> u_map = new Dictionary<string, object> {
			{ "x", start_x }, { "y", start_y }, { "all_open", 0 }, { "libra", 0 }, { "floor", floor },
			{ "eid", 1 }, { "try_num", 1 }, { "object_data", rows.ToArray() } };
		return new Dictionary<string, object> { { "map_data", new Dictionary<string, object> { { "m_map", m_map }, { "u_map", u_map } } } };
	}

	// The map prefab instance; one kept from an earlier test's engine is ended first.
	static ChocoboMap NewMap()
	{
		ChocoboMap map = ChocoboMap.GetInstance();
		if (UnityEngine.Object.FindObjectsOfType<ChocoboMap>().Length == 0)
		{
			UnityEngine.Object.DestroyImmediate(map.transform.parent.gameObject);
			map = ChocoboMap.GetInstance();
		}
		return map;
	}

	static T Part<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	// The dungeon HUD as its prefab holds it: the parts the map and the bag talk to.
	static ChocoboUI NewChocoboUI()
	{
		GameObject obj = new GameObject("ChocoboItemUI");
		obj.SetActive(false);
		ChocoboUI ui = obj.AddComponent<ChocoboUI>();
		ui.itemBoxButton = Part<ItemBoxButton>();
		ui.itemShortcut = Part<ChocoboItemShortcut>();
		obj.SetActive(true);
		return ui;
	}

	// Loads a floor the way QuestMain does once Dungeon_floorstart has answered.
	static ChocoboMap StartFloor(GameWorld world, Dictionary<string, object> reply)
	{
		NewChocoboUI();
		ChocoboMap map = PrepareMap(world);
		bool ready = false;
		map.InitChocoboMap(() => ready = true, reply);
		map.SetMapRect(new GameObject("top").transform, new GameObject("bar").transform);
		world.FramesUntil(() => ready);
		return map;
	}

	// The map prefab with the parts its scene holds, its bundles and the quest scene's camera.
	static ChocoboMap PrepareMap(GameWorld world)
	{
		// The bundles: the common one holds a trap's effect, the libra's, the search's, which breaks
		// the traps around, and the monster house's, which calls the hidden enemies out.
		world.Reply("assetbundle/chocobodungeon/CDThemePackTheme000.unity3d", new Dictionary<string, object>());
		world.Reply("assetbundle/chocobodungeon/CDCommonPack.unity3d", new Dictionary<string, object> {
			{ "chocoboeff_101.prefab", new Dictionary<string, object> { { "5", "Damage" } } },
			{ "chocoboeff_015.prefab", new Dictionary<string, object>() },
			{ "chocoboeff_016.prefab", new Dictionary<string, object> { { "10", "TrapBreak" } } },
			{ "chocoboeff_305.prefab", new Dictionary<string, object> { { "10", "WarpReturn" } } } });
		ChocoboMap.assetTheme = null;
		ChocoboMap.assetCommon = null;
		QuestResData.isQuestStart = true;
		ChocoboMap map = sMap = NewMap();
		map.mapPad = Part<ChocoboMapPad>();
		map.choFade = Part<ChocoboFade>();
		map.miniMap = Part<ChocoboMiniMap>();
		map.goMapObjParent = Part<ChocoboMapObj>().gameObject;
		map.goMonPopUp = Part<ChocoboMonsterPopUp>().gameObject;
		// The mini-map atlas prefab: one sprite the map is drawn into, through its material.
		UIAtlas atlas = ((GameObject)Resources.Load("Prefab/ChoMMap")).GetComponent<UIAtlas>();
		atlas.spriteList.Add(new UIAtlas.Sprite { name = "ChoMMap_00" });
		atlas.spriteMaterial = new Material((Shader)null);
		// The screen the scene's anchors give the map: the whole 9x9 floor is drawn.
		map.goAncTLMap.transform.localPosition = new Vector3(-324, 324, 0);
		map.goAncBRMap.transform.localPosition = new Vector3(324, -324, 0);
		// The quest scene's camera and the bounds QuestMain gives the map (header, item bar).
		GameObject root = new GameObject("UI Root (Picross)");
		GameObject camera = new GameObject("Camera");
		camera.transform.parent = root.transform;
		camera.AddComponent<Camera>();
		return map;
	}

	// A finger on a chip, as NGUI sends it to the chip's collider.
	static void Tap(GameWorld world, int x, int y)
	{
		GameObject chip = GameObject.Find("Chip" + x + "_" + y);
		Assert.NotNull(chip);
		chip.SendMessage("OnPress", true);
		Engine.Frames(2);
		chip.SendMessage("OnPress", false);
	}

	static void BattleMaster(int bid, eEnemyMoveType move)
	{
		m_quest_battle battle = new m_quest_battle();
		battle.Bid = bid;
		battle.mapAction = (int)move;
		battle.rangeAction = (int)move;
		battle.searchRange = 9;
		MasterData.QuestBattleChocoboData = new Dictionary<int, m_quest_battle> { { bid, battle } };
	}

	[Fact]
	public void Floor_ChocoboWalksTheShortestRouteAndEnemiesFollowInTurn()
	{
		using (GameWorld world = new GameWorld())
		{
			BattleMaster(31, eEnemyMoveType.following);
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2, "enemy", 7, 7, 31));
			Assert.Equal(new[] { 2, 2 }, new[] { map.NowChipX, map.NowChipY });
			Assert.NotNull(map.GetMapEnemy(7, 7));

			int steps = 0;
			Action step = () => steps++;
			ChocoboBase.evMovOneStep += step;
			try
			{
				Tap(world, 5, 2);
				world.FramesUntil(() => map.NowChipX == 5 && !map.isChocoboMove);
			}
			finally
			{
				ChocoboBase.evMovOneStep -= step;
			}
			Assert.Equal(2, map.NowChipY);
			Assert.Equal(3, steps);		// three chips, one step each
			Assert.Null(map.GetMapEnemy(7, 7));	// the enemy has come closer

			// A wall is no target.
			Tap(world, 5, 0);
			Engine.Frames(20);
			Assert.Equal(new[] { 5, 2 }, new[] { map.NowChipX, map.NowChipY });
		}
	}

	[Fact]
	public void Floor_PadWalksWhileHeldAndStopsAtWalls()
	{
		using (GameWorld world = new GameWorld())
		{
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2));
			world.FramesUntil(() => ChocoboMiniMap.btnEnable);

			// Held right: a step each time the chocobo stands still, until the wall (x 8).
			map.mapPad.SendMessage("MoveR");
			world.FramesUntil(() => map.NowChipX == 7 && !map.isChocoboMove);
			Engine.Frames(30);
			Assert.Equal(new[] { 7, 2 }, new[] { map.NowChipX, map.NowChipY });

			// Released after the first step down: it ends the step it is on and stays.
			map.mapPad.SendMessage("MoveD");
			world.FramesUntil(() => map.NowChipY == 3);
			map.mapPad.SendMessage("BtnRelease");
			world.FramesUntil(() => !map.isChocoboMove);
			int y = map.NowChipY;
			Engine.Frames(60);
			Assert.Equal(y, map.NowChipY);
			Assert.InRange(y, 3, 4);
		}
	}

	[Fact]
	public void Floor_LocalSaveKeepsMovedEnemiesForTheSameFloorOnly()
	{
		using (GameWorld world = new GameWorld())
		{
			BattleMaster(31, eEnemyMoveType.following);
			ChocoboMap map = StartFloor(world, FloorReply(4, 2, 2, "enemy", 7, 7, 31));
			Tap(world, 2, 4);
			world.FramesUntil(() => map.NowChipY == 4 && !map.isChocoboMove);
			Assert.Null(map.GetMapEnemy(7, 7));
			map.SaveLocalData();
			Assert.True(System.IO.File.Exists(ChocoboMap.ChocoboMapSaveFileName));

			// The same floor again (a resumed run): the enemy stays where it went.
			bool ready = false;
			map.InitChocoboMap(() => ready = true, FloorReply(4, 2, 2, "enemy", 7, 7, 31));
			world.FramesUntil(() => ready);
			Assert.Null(map.GetMapEnemy(7, 7));

			// Another floor ignores the save.
			ready = false;
			map.InitChocoboMap(() => ready = true, FloorReply(5, 2, 2, "enemy", 7, 7, 31));
			world.FramesUntil(() => ready);
			Assert.NotNull(map.GetMapEnemy(7, 7));
			System.IO.File.Delete(ChocoboMap.ChocoboMapSaveFileName);
		}
	}

	//-- traps and monster houses --

	static void BattleState()
	{
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestResData.memento = new QuestResData.MementoData();
		QuestResData.partyBonus = new QuestResData.PartyBonusData();
		GameResData.leaderSkill = new GameResData.LeaderSkillBonus();
		GameResData.leaderSkill.Initialize();
	}

	// Once the map takes taps again, taps a chip and waits until the chocobo stands on it.
	static void Walk(GameWorld world, ChocoboMap map, int x, int y)
	{
		world.FramesUntil(() => ChocoboMiniMap.btnEnable);
		Tap(world, x, y);
		world.FramesUntil(() => map.NowChipX == x && map.NowChipY == y && !map.isChocoboMove);
	}

	static int Count(GameWorld world, string path)
	{
		return System.Linq.Enumerable.Count(world.Server.Requests, r => r.Path.EndsWith(path));
	}

	static GameServer.GameServerStandIn.ReceivedRequest LastRequest(GameWorld world, string path)
	{
		GameServer.GameServerStandIn.ReceivedRequest last = null;
		foreach (GameServer.GameServerStandIn.ReceivedRequest r in world.Server.Requests)
		{
			if (r.Path.EndsWith(path)) last = r;
		}
		return last;
	}

	[Fact]
	public void Trap_SteppedOnAppliesItsDebuffAndGoesWhenUsedUp()
	{
		using (GameWorld world = new GameWorld())
		{
			BattleState();
			MasterData.ChocoboTrapData = new Dictionary<int, m_chocobo_trap> {
				{ 5, new m_chocobo_trap { id = 5, kind = 1, count = 1, turn = 3, effect_id = "101" } } };
			world.Reply("chocobo/active_trap", new Dictionary<string, object> {
				{ "capture", new[] { new Dictionary<string, object> { { "x", 3 }, { "y", 2 }, { "obj_type", "trap" }, { "num", 1 } } } } });
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2, "trap", 3, 2, 5));
			Assert.False(map.GetMapTrap(3, 2).isView);	// hidden until stepped on

			int debuff = -1;
			Action<int> trap = id => debuff = id;
			ChocoboBase.evAddTrapDebuff += trap;
			try
			{
				// The walk stops on the trap.
				Tap(world, 5, 2);
				// The upload goes out with the debuff; the server has it a moment later.
				world.FramesUntil(() => debuff != -1 && map.NowChipX == 3 && !map.isChocoboMove && Count(world, "chocobo/active_trap") == 1);
				Assert.Equal(5, debuff);
				Assert.Contains("\"x\":3", LastRequest(world, "chocobo/active_trap").Fields["objects"]);
				Assert.True(map.GetMapTrap(3, 2).isView);

				// Used up: stepping off and back on fires nothing.
				debuff = -1;
				Walk(world, map, 4, 2);
				Walk(world, map, 3, 2);
			}
			finally
			{
				ChocoboBase.evAddTrapDebuff -= trap;
			}
			Assert.Equal(-1, debuff);
			Assert.Equal(1, Count(world, "chocobo/active_trap"));
		}
	}

	[Fact]
	public void Trap_SearchBreaksTheTrapsAround()
	{
		using (GameWorld world = new GameWorld())
		{
			BattleState();
			MasterData.ChocoboTrapData = new Dictionary<int, m_chocobo_trap> {
				{ 5, new m_chocobo_trap { id = 5, kind = 1, count = 3, turn = 3, effect_id = "101" } } };
			world.Reply("chocobo/active_trap", new Dictionary<string, object>());
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2, "trap", 3, 2, 5, "trap", 4, 4, 5));
			int debuff = -1;
			Action<int> trap = id => debuff = id;
			ChocoboBase.evAddTrapDebuff += trap;
			try
			{
				world.FramesUntil(() => ChocoboMiniMap.btnEnable);
				map.mapPad.SendMessage("Search");
				world.FramesUntil(() => Count(world, "chocobo/active_trap") == 1);
				GameServer.GameServerStandIn.ReceivedRequest search = LastRequest(world, "chocobo/active_trap");
				Assert.Equal("1", search.Fields["stat"]);
				Assert.Contains("\"x\":3", search.Fields["objects"]);
				Assert.DoesNotContain("\"x\":4", search.Fields["objects"]);	// not next to the chocobo

				// The broken trap fires no more.
				Walk(world, map, 3, 2);
			}
			finally
			{
				ChocoboBase.evAddTrapDebuff -= trap;
			}
			Assert.Equal(-1, debuff);
			Assert.Equal(1, Count(world, "chocobo/active_trap"));
		}
	}

	[Fact]
	public void MonsterHouse_AlarmCallsOutTheHiddenEnemies()
	{
		using (GameWorld world = new GameWorld())
		{
			BattleState();
			BattleMaster(31, eEnemyMoveType.stop);
			world.Reply("chocobo/active_trap", new Dictionary<string, object> {
				{ "capture", new[] { new Dictionary<string, object> { { "x", 3 }, { "y", 2 }, { "obj_type", "alarm" }, { "num", 1 } } } } });
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2, "alarm", 3, 2, 0, "enemy_h", 6, 6, 31, "enemy_h", 6, 5, 31));
			Assert.Null(map.GetMapEnemy(6, 6));

			Tap(world, 3, 2);
			world.FramesUntil(() => map.GetMapEnemy(6, 6) != null && map.GetMapEnemy(6, 5) != null && Count(world, "chocobo/active_trap") == 1);

			// The alarm rings once.
			Walk(world, map, 4, 2);
			Walk(world, map, 3, 2);
			Assert.Equal(1, Count(world, "chocobo/active_trap"));
		}
	}

	//-- items --

	static Dictionary<string, object> BagRow(string id, Define.eItemType type, int iid, int num)
	{
		return new Dictionary<string, object> { { "id", id }, { "iid", iid }, { "num", num }, { "type", (int)type }, { "bag_index", 0 } };
	}

	[Fact]
	public void Items_UsingFromTheBagReachesTheBattleAndDumpingEmptiesIt()
	{
		using (GameWorld world = new GameWorld())
		{
			ChocoboUI ui = NewChocoboUI();
			// The bag is used on the map: its buttons come back on after a use.
			sMap = NewMap();
			sMap.mapPad = Part<ChocoboMapPad>();
			MasterData.UnitStockData = new Dictionary<int, m_unit_stock>();
			MenuCommon.WindowTextDataDict[130] = "{0}";
			ChocoboCommon.updateChocoboUserData(new Dictionary<string, object> { { "item", new[] { BagRow("b1", Define.eItemType.stock, 3, 2) } } });

			world.Reply("chocobo/use", new Dictionary<string, object> {
				{ "hp", 500 }, { "gauge", 20.5 }, { "remedy", 1 },
				{ "chocobo_user_data", new Dictionary<string, object> { { "item", new[] { BagRow("b1", Define.eItemType.stock, 3, 1) } } } } });
			int hp = 0;
			float gauge = 0;
			int remedy = 0;
			Action<int, float, int> use = (h, g, r) => { hp = h; gauge = g; remedy = r; };
			Dungeon_use.evItemUse += use;
			try
			{
				ui.itemDetailNo(ChocoboCommon.ItemData["b1"]);
				world.FramesUntil(() => hp != 0);
			}
			finally
			{
				Dungeon_use.evItemUse -= use;
			}
			Assert.Equal(new[] { 500, 1 }, new[] { hp, remedy });
			Assert.Equal(20.5f, gauge);
			Assert.Equal(1, ChocoboCommon.ItemData["b1"].Num);
			Assert.False(ui.checkUI(ChocoboUI.UIType.AllUIMask));

			world.Reply("chocobo/dump", new Dictionary<string, object> {
				{ "chocobo_user_data", new Dictionary<string, object> { { "item", new Dictionary<string, object>[0] } } } });
			ui.checkDumpItem(ChocoboCommon.ItemData["b1"]);
			ui.gameObject.SendMessage("dumpProc");
			world.FramesUntil(() => ChocoboCommon.ItemData.Count == 0);
			Assert.False(ui.checkUI(ChocoboUI.UIType.AllUIMask));
		}
	}

	[Fact]
	public void Items_FieldItemFromTheBagActsOnTheMap()
	{
		using (GameWorld world = new GameWorld())
		{
			// A libra (field item 9) in the bag, and a hidden trap on the floor.
			BattleState();
			MasterData.ChocoboTrapData = new Dictionary<int, m_chocobo_trap> {
				{ 5, new m_chocobo_trap { id = 5, kind = 1, count = 1, turn = 3, effect_id = "101" } } };
			MasterData.ChocoboItemData = new Dictionary<int, m_unit_chocobo_item> { { 9, new m_unit_chocobo_item { Type = 9 } } };
			MasterData.ChocoboDropItemData = new Dictionary<int, m_chocobo_item> {
				{ 1, new m_chocobo_item { id = 1, kind = (int)Define.eItemType.ChocoboItem, item_id = 9, effect_id = "015", stock = 1 } } };
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2, "trap", 6, 6, 5));
			ChocoboCommon.updateChocoboUserData(new Dictionary<string, object> { { "item", new[] { BagRow("c1", Define.eItemType.ChocoboItem, 9, 1) } } });
			Assert.False(map.GetMapTrap(6, 6).isView);

			world.Reply("chocobo/use", new Dictionary<string, object> {
				{ "chocobo_user_data", new Dictionary<string, object> { { "item", new Dictionary<string, object>[0] } } } });
			world.FramesUntil(() => ChocoboMiniMap.btnEnable);
			ChocoboUI.Instance.itemDetailNo(ChocoboCommon.ItemData["c1"]);
			world.FramesUntil(() => map.GetMapTrap(6, 6).isView);
			Assert.Empty(ChocoboCommon.ItemData);
		}
	}

	[Fact]
	public void Items_BagSwapAndUnequipAskTheServerAndRedrawTheBag()
	{
		using (GameWorld world = new GameWorld())
		{
			// The bag screen open, its drops going to the bag.
			ChocoboUI ui = NewChocoboUI();
			ui.itemBox.chocoboUI = ui;
			ui.itemBox.dustBox = Part<DustBox>();
			ui.itemBox.itemTemplate = Part<ItemBoxItemTemplate>();
			for (int i = 0; i < 6; i++)
			{
				ui.itemBox.elementLabel[i] = Part<UILabel>();
			}
			MasterData.ChocoboDropItemData = new Dictionary<int, m_chocobo_item>();
			MasterData.UnitStockData = new Dictionary<int, m_unit_stock>();
			ChocoboCommon.updateChocoboUserData(new Dictionary<string, object> { { "item", new[] { BagRow("b1", Define.eItemType.stock, 3, 2) } } });
			ui.setUI(ChocoboUI.UIType.ItemBox);

			// b1 dropped on cell 5.
			Dictionary<string, object> moved = BagRow("b1", Define.eItemType.stock, 3, 2);
			moved["bag_index"] = 5;
			world.Reply("chocobo/swap", new Dictionary<string, object> {
				{ "chocobo_user_data", new Dictionary<string, object> { { "item", new[] { moved } } } } });
			ui.itemBox.setSwap(ChocoboCommon.ItemData["b1"], 5);
			Assert.True(ui.checkUI(ChocoboUI.UIType.AllUIMask));
			world.FramesUntil(() => !ui.checkUI(ChocoboUI.UIType.AllUIMask));
			Assert.Equal("5", LastRequest(world, "chocobo/swap").Fields["bag_index"]);
			Assert.Equal(5, ChocoboCommon.ItemData["b1"].BagIndex);
			Assert.Same(ChocoboCommon.ItemData["b1"], ui.itemBox.BoxData[5].ItemData);

			// An ability dropped on the remove box clears its slot: an empty id.
			world.Reply("chocobo/equip", new Dictionary<string, object>());
			ui.itemBox.setEquip(null, 1, 2);
			world.FramesUntil(() => !ui.checkUI(ChocoboUI.UIType.AllUIMask));
			GameServer.GameServerStandIn.ReceivedRequest equip = LastRequest(world, "chocobo/equip");
			Assert.Equal(new[] { "", "1", "2" }, new[] { equip.Fields["item_id"], equip.Fields["memoria_index"], equip.Fields["slot"] });
			Assert.True(ui.checkUI(ChocoboUI.UIType.ItemBox));
		}
	}

	//-- battles on the map --

	[Fact]
	public void Battle_QuestSceneTakesTheMapBattleAndHandsItBack()
	{
		Dictionary<System.Reflection.PropertyInfo, object> saved = new Dictionary<System.Reflection.PropertyInfo, object>();
		using (GameWorld world = new GameWorld())
		{
			try
			{
				// What the entrance leaves for the quest scene: the floor Dungeon_floorstart brought,
				// battle slot 0 and the party (one member of atk 100, the party's HP 500). Battle 44
				// holds one monster of 80 HP; the other master tables the download brings are empty.
				BattleState();
				BattleMaster(44, eEnemyMoveType.stop);
				foreach (System.Reflection.PropertyInfo p in typeof(MasterData).GetProperties())
				{
					if (!p.CanWrite || !p.PropertyType.IsGenericType || p.Name == "QuestBattleChocoboData") continue;
					saved[p] = p.GetValue(null);
					p.SetValue(null, Activator.CreateInstance(p.PropertyType));
				}
				MasterData.BattlePictlogicaData = null;		// the default puzzle sizes
				MasterData.PictNgQuestionData = null;
				MasterData.BattleBreakGaugeData = new m_battle_break_gauge();
				MasterData.QuestBattleChocoboData[44].Monster[0] = 5;
				MasterData.UnitMonsterData[5] = new m_unit_monster { Id = 5, HP = 80, Atk = 10 };
				MasterData.UnitCharacterData[1] = new m_unit_character { Id = 1 };
				GameResData.questData = new GameResData.QuestData(1);
				GameResData.questData.isChocoboDungeon = true;
				GameResData.questBattleData = new GameResData.QuestBattleData[] { new GameResData.QuestBattleData() };
				Dungeon_floorstart.map_data = FloorReply(2, 2, 2, "enemy", 4, 2, 44, "enemy", 3, 3, 44);
				GameResData.PlayerWorkInit();
				for (int i = 0; i < GameResData.PLAYER_MAX; i++)
				{
					GameResData.CharaStatus st = GameResData.player[i];
					st.Initialize();
					st.enable = i == 0;
					st.cid = st.masterId = st.enable ? 1 : -1;
					st.jobId = st.enable ? 0 : -1;
					st.hp = st.maxHp = 500;
					st.atk = st.strength = st.baseStr = 100;
				}
				GameResData.totalHp = 500;
				CharacterLoader.LoadRequestAll(0);
				LeaderSkill.CheckSkillAwake(false);

				// The quest scene; the map prefab's parts are the scene's.
				SeqList.Opening.EntryLoading();
				world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<QuestInitialize>() != null);
				ChocoboMap map = PrepareMap(world);
				QuestMain quest = null;
				world.FramesUntil(() => (quest = UnityEngine.Object.FindObjectOfType<QuestMain>()) != null && ChocoboUI.Instance != null && map.NowChipX == 2);
				Assert.Equal("ChocoboItemUI", ChocoboUI.Instance.name.Replace("(Clone)", ""));
				world.FramesUntil(() => quest.IsChocoboMapActive());

				// Walking into the enemy starts the battle with its id and place.
				world.Reply("chocobo/battle_start", new Dictionary<string, object>());
				Walk(world, map, 3, 2);
				Tap(world, 4, 2);
				world.FramesUntil(() => Count(world, "chocobo/battle_start") == 1);
				Assert.Equal(44, GameResData.chocoboData.bid);
				Assert.Equal(new Vector2(3, 2), GameResData.chocoboData.chocoboPos);
				Assert.Equal(new Vector2(4, 2), GameResData.chocoboData.targetPos);

				// The boards answered as they come: the attack wins the battle, its end is reported,
				// and back on the map the enemy is gone.
				world.Reply("chocobo/battle_end", new Dictionary<string, object>());
				QuestionController question = quest.GetComponent<QuestionController>();
				world.FramesUntil(() => GameResData.enemy[0].enable && !quest.IsChocoboMapActive());
				Assert.Equal(80f, GameResData.enemy[0].hp);
				world.FramesUntil(() =>
				{
					if (!quest.IsChocoboMapActive() && question.IsInputEnable() && !question.IsComplate()) Answer(question);
					return map.GetMapEnemy(4, 2) == null && quest.IsChocoboMapActive() && !API_Access.AccessSemaphore;
				});
				Assert.Equal(0f, GameResData.enemy[0].hp);
				Assert.Equal("0", LastRequest(world, "chocobo/battle_end").Fields["stat"]);

				// The next battle ends in an escape (an escaping member's skill): back on the map,
				// the enemy stays.
				world.FramesUntil(() => ChocoboMiniMap.btnEnable);
				Tap(world, 3, 3);
				world.FramesUntil(() => GameResData.enemy[0].enable && !quest.IsChocoboMapActive());
				UnityEngine.Object.FindObjectOfType<BattleMain>().ChocoboEscape();
				world.FramesUntil(() => Count(world, "chocobo/battle_end") == 2 && quest.IsChocoboMapActive() && ChocoboMiniMap.btnEnable);
				Assert.Equal("1", LastRequest(world, "chocobo/battle_end").Fields["stat"]);
				Assert.NotNull(map.GetMapEnemy(3, 3));
			}
			finally
			{
				foreach (KeyValuePair<System.Reflection.PropertyInfo, object> p in saved) p.Key.SetValue(null, p.Value);
				foreach (GameResData.CharaStatus st in GameResData.player) st.Initialize();
				GameResData.questBattleData = null;
			}
		}
	}

	// Answers the board the way the input does, cell by cell.
	static void Answer(QuestionController question)
	{
		PrsEditor.Prs_Play prs = question.prs;
		for (int y = 0; y < prs.Height; y++)
		{
			for (int x = 0; x < prs.Width; x++)
			{
				question.SetPaint(x, y, prs.IsAnswerNuri(x, y) ? Analize.eAnalizeState.Nuri : Analize.eAnalizeState.Batu);
			}
		}
	}

	[Fact]
	public void Battle_StartAndEndRequestsReportTheirResults()
	{
		using (GameWorld world = new GameWorld())
		{
			// The battle's state, which the requests send.
			QuestResData.resumeBattle = new ResumeData.BattleResume();
			QuestResData.memento = new QuestResData.MementoData();
			QuestResData.partyBonus = new QuestResData.PartyBonusData();
			world.Reply("chocobo/battle_start", new Dictionary<string, object>());
			new GameObject("chocobo_battle_start").AddComponent<Dungeon_battlestart>().start();
			world.FramesUntil(() => Dungeon_battlestart.result != 0);
			Assert.Equal(1, Dungeon_battlestart.result);

			// A party down with a revival item left comes back with its heal.
			world.Reply("chocobo/battle_end", new Dictionary<string, object> { { "revival", 1 }, { "heal_hp", 1200 } });
			new GameObject("chocobo_battle_end").AddComponent<Dungeon_battleend>().start(Dungeon_battleend.eStat.eGameOver);
			world.FramesUntil(() => Dungeon_battleend.result != 0);
			Assert.Equal(2, Dungeon_battleend.result);
			Assert.Equal(1200f, Dungeon_battleend.mHealHp);

			// A won battle is never a revival.
			new GameObject("chocobo_battle_end").AddComponent<Dungeon_battleend>().start(Dungeon_battleend.eStat.eEnd);
			world.FramesUntil(() => Dungeon_battleend.result != 0);
			Assert.Equal(1, Dungeon_battleend.result);

			// A failed request says so and offers a retry.
			world.Reply("chocobo/battle_start", new Dictionary<string, object> { { "errorCode", 3 } });
			new GameObject("chocobo_battle_start").AddComponent<Dungeon_battlestart>().start();
			world.FramesUntil(() => Dungeon_battlestart.result != 0);
			Assert.Equal(-1, Dungeon_battlestart.result);
		}
	}

	//-- the result --

	[Fact]
	public void Floors_StairsLeadToTheNextFloorAndTheExitToTheResult()
	{
		using (GameWorld world = new GameWorld())
		{
			BattleState();
			ChocoboMap map = StartFloor(world, FloorReply(2, 2, 2, "stairway", 4, 2, 0));
			int clears = 0;
			Action clear = () => clears++;
			ChocoboBase.evMapClear += clear;
			try
			{
				// The stairs ask first; yes goes down.
				Tap(world, 4, 2);
				world.FramesUntil(() => GameObject.Find("UtilityWindow") != null);
				Program.Click("Button1");
				world.FramesUntil(() => clears == 1);
			}
			finally
			{
				ChocoboBase.evMapClear -= clear;
			}

			// QuestMain asks for the next floor and draws it; its battles' monsters join the table.
			Dictionary<string, object> next = FloorReply(3, 2, 2, "transfer", 4, 2, 0);
			next["m_unit_monster"] = new[] { new Dictionary<string, object> { { "id", 9 }, { "hp", 70 } } };
			world.Reply("chocobo/floor_start", next);
			new GameObject("chocobo_next_floor").AddComponent<Dungeon_floorstart>().start(true);
			world.FramesUntil(() => Dungeon_floorstart.result == 1);
			Assert.Equal("1", LastRequest(world, "chocobo/floor_start").Fields["is_next"]);
			Assert.Equal(70, MasterData.UnitMonsterData[9].HP);
			bool ready = false;
			map.InitChocoboMap(() => ready = true, Dungeon_floorstart.map_data);
			world.FramesUntil(() => ready);
			Assert.Equal(3, map.NowFloor());

			// The exit, once confirmed, ends the run on the result with the clear request's takings.
			world.Reply("chocobo/clear", new Dictionary<string, object> {
				{ "title", "Test Dungeon" }, { "user_floor", 12 }, { "get_gil", 3400 },
				{ "get_element", new[] { 1, 2, 3, 4, 5, 6 } }, { "clear_mission", new int[0] }, { "difficult", -1 } });
			ChocoboCommon.IsUseTeleport = false;
			world.FramesUntil(() => ChocoboMiniMap.btnEnable);
			Tap(world, 4, 2);
			world.FramesUntil(() => GameObject.Find("UtilityWindow") != null);
			Program.Click("Button1");
			ChocoboResult result = null;
			world.FramesUntil(() => (result = UnityEngine.Object.FindObjectOfType<ChocoboResult>()) != null && result.floorLabel.text == "12");
			Assert.Equal("Test Dungeon", result.dungeonTitle.text);
			Assert.Equal("ダンジョンクリア", result.clearTypeTitle.text);
			Assert.False(result.maskObj.activeSelf);
		}
	}
}
