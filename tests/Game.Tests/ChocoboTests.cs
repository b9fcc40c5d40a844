using System;
using System.Collections.Generic;
using MapFormat;
using UnityEngine;
using Xunit;

/// <summary>
/// The chocobo dungeon from the host start (the entrance, its party, a floor on the map, a battle
/// and the exit's result), and the map data format its floors rest on.
/// </summary>
[Collection("engine")]
public class ChocoboTests
{
	//== Jobs from the host start, on the served replies and master (data/server) ==

	// The README's host commands of the dungeon: its entrance, the party's slot 0 from the memoria
	// list, the next button to the main panel.
	static void Entrance(GameWorld world)
	{
		QuestTests.Do(world, "click FooterButton1", "click mQuestTabObject/Normal", "click MapItem-8", "send entranceStart selectChocoboPartyEdit",
			"click memberView0", "click CatalogItem0");
	}

	// The door's yes, the floor's start, the starting item's popup closed: the map takes input.
	static ChocoboMap EnterFloor(GameWorld world)
	{
		QuestTests.Do(world, "click nextButton", "send entranceMain selectChocoboDoor", "click mMenuWindowYesNo/YesButton/Button1");
		world.FramesUntil(() => GameObject.Find("defaultItemWindow") != null && GameObject.Find("defaultItemWindow/window") != null, 40);
		world.Host("send defaultItemWindow selectOK", "frames 30");
		ChocoboMap map = ChocoboMap.GetInstance();
		world.FramesUntil(() => ChocoboMiniMap.btnEnable, 40);
		return map;
	}

	// One step on the pad (pressed for a frame, then released), with time for what the step starts.
	static void Step(GameWorld world, string move, int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			world.FramesUntil(() => !API_Access.AccessSemaphore, 40);
			world.Host("send mapPad " + move, "frames 1", "send mapPad BtnRelease", "frames 60");
		}
	}

	// A served reply of the dungeon, to serve changed.
	static Dictionary<string, object> Served(GameWorld world, string name)
	{
		return (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(System.IO.File.ReadAllText(System.IO.Path.Combine(world.Folder, "server", "chocobo", name + ".json")));
	}

	static int Count(GameWorld world, string path)
	{
		return System.Linq.Enumerable.Count(world.Server.Requests, r => r.Path.EndsWith(path));
	}

	[Fact]
	public void Job_EntranceThePartysPickAndSwapAndAFloorsStart()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			QuestTests.SetLeader(world);
			Entrance(world);
			// c2 into slot 1, then c2 into slot 0 takes c1's place there and c1 goes to slot 1.
			QuestTests.Do(world, "click memberView1", "click CatalogItem1", "click memberView0", "click CatalogItem1");
			Assert.Equal("c2", Menu_ChocoboParty.ChocoboEdit.TempParty[0]);
			Assert.Equal("c1", Menu_ChocoboParty.ChocoboEdit.TempParty[1]);
			Assert.True(GameObject.Find("memberView0/leaderMark").activeSelf);

			ChocoboMap map = EnterFloor(world);
			GameServer.GameServerStandIn.ReceivedRequest start = QuestTests.LastRequest(world, "chocobo/floor_start");
			Assert.Equal("c2,c1,,,", start.Fields["party"]);
			Assert.Equal("0", start.Fields["leader_index"]);
			Assert.True(GameResData.questData.isChocoboDungeon);
			Assert.Equal(new[] { 2, 2 }, new[] { map.NowChipX, map.NowChipY });
		}
	}

	[Fact]
	public void Job_OnTheMapTheMonsterHouseATrapAndAnItemPickedUpAndUsed()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			Entrance(world);
			ChocoboMap map = EnterFloor(world);
			// The alarm calls the hidden enemies out.
			Assert.Null(map.GetMapEnemy(3, 5));
			Step(world, "MoveR", 2);
			world.FramesUntil(() => map.GetMapEnemy(3, 5) != null && map.GetMapEnemy(4, 5) != null && ChocoboMiniMap.btnEnable, 40);
			Assert.Equal(1, Count(world, "chocobo/active_trap"));

			// The trap: its debuff on the party, told to the server.
			Step(world, "MoveR", 2);
			world.FramesUntil(() => Count(world, "chocobo/active_trap") == 2 && ChocoboMiniMap.btnEnable, 40);
			Assert.Equal(5, (int)QuestResData.resumeBattle.playerDebuffData[0][0].id);	// the trap's
			Assert.Contains("\"x\":6", QuestTests.LastRequest(world, "chocobo/active_trap").Fields["objects"]);

			// The item under the chocobo: its panel's get, then the shortcut's use of the first one.
			Step(world, "MoveD", 2);
			world.Host("send itemCheck pushItemGet");
			world.FramesUntil(() => ChocoboCommon.ItemData.Count == 3 && GameObject.Find("shortcut_1") != null && ChocoboMiniMap.btnEnable, 40);
			Assert.Equal("6", QuestTests.LastRequest(world, "chocobo/get_item").Fields["x"]);
			world.Host("click shortcut_0", "frames 5", "click shortcut_0");
			world.FramesUntil(() => ChocoboCommon.ItemData.Count == 2, 40);
			Assert.Equal("ci1", QuestTests.LastRequest(world, "chocobo/use").Fields["item_id"]);
		}
	}

	[Fact]
	public void Job_AnAlarmWhoseEffectIsMissingStillGivesTheMapBackAndTheTrapFires()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// The served dungeon bundle without the alarm's effect.
			string file = System.IO.Path.Combine(world.Folder, "server", "assetbundle", "chocobodungeon", "CDCommonPack.unity3d.json");
			Dictionary<string, object> bundle = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(System.IO.File.ReadAllText(file));
			bundle.Remove("chocoboeff_305.prefab");
			world.Reply("assetbundle/chocobodungeon/CDCommonPack.unity3d", bundle);
			Entrance(world);
			EnterFloor(world);
			Step(world, "MoveR", 2);
			world.FramesUntil(() => ChocoboMiniMap.btnEnable, 40);

			// The trap two steps on still fires.
			Step(world, "MoveR", 2);
			world.FramesUntil(() => Count(world, "chocobo/active_trap") == 1 && ChocoboMiniMap.btnEnable, 40);
			Assert.Contains("\"x\":6", QuestTests.LastRequest(world, "chocobo/active_trap").Fields["objects"]);
		}
	}

	// A long tap on one object, the finger moved over another and lifted there; then the reply.
	static void Drag(GameWorld world, string from, string to, string path)
	{
		int sent = Count(world, path);
		world.Host("down " + from, "frames 45", "move " + to, "frames 3", "up", "frames 5");
		world.FramesUntil(() => Count(world, path) == sent + 1 && !API_Access.AccessSemaphore, 40);
		world.Host("frames 5");
	}

	[Fact]
	public void Job_TheBagSwapsEquipsAndThrowsAwayByLongTapsAndDrags()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			Entrance(world);
			EnterFloor(world);
			world.Host("send \"ChocoboItemUI(Clone)\" pushBoxButton", "frames 30");
			// The libra from cell 0 to cell 1.
			Drag(world, "itemTemplate(Clone)#1", "itemTemplate(Clone)#2", "chocobo/swap");
			Assert.Equal("1", QuestTests.LastRequest(world, "chocobo/swap").Fields["bag_index"]);
			Assert.Equal(1, ChocoboCommon.ItemData["ci1"].BagIndex);

			// The sword onto the leader's weapon slot: the cell shows it equipped.
			Drag(world, "itemTemplate(Clone)#3", "memberItemTouch0/slotTouch0", "chocobo/equip");
			Assert.Equal("cw1", QuestTests.LastRequest(world, "chocobo/equip").Fields["item_id"]);
			Assert.Equal("cw1", ChocoboCommon.PartyData[0].Item[0]);
			Assert.True(Program.Find("itemTemplate(Clone)/equipMark#1").activeSelf);

			// The libra dropped on the dust box, once confirmed, is thrown away.
			world.Host("down itemTemplate(Clone)#2", "frames 45", "move dustBox", "frames 3", "up", "frames 5");
			// The confirm names the item from the floor's item table.
			Assert.Contains("Libra", GameObject.Find("UtilityWindow/TextFont").GetComponent<UILabel>().text);
			world.Host("click UtilityWindow/Button1");
			world.FramesUntil(() => Count(world, "chocobo/dump") == 1 && !ChocoboCommon.ItemData.ContainsKey("ci1"), 40);
			Assert.Equal("ci1", QuestTests.LastRequest(world, "chocobo/dump").Fields["item_id"]);
		}
	}

	[Fact]
	public void Job_ABattleOnTheMapWonThenTheStairsTheExitAndItsResult()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			Entrance(world);
			ChocoboMap map = EnterFloor(world);
			// The README's route: past the alarm, the trap and the item, into the enemy's battle.
			Step(world, "MoveR", 4);
			Step(world, "MoveD", 4);
			world.FramesUntil(() => Count(world, "chocobo/battle_start") == 1, 40);
			Assert.Equal(44, GameResData.chocoboData.bid);
			QuestionController question = QuestTests.NextBoard(world);
			Assert.Equal(80f, GameResData.enemy[0].hp);
			while (GameResData.enemy[0].hp > 0)
			{
				QuestTests.Solve(world, question);
				world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate() || GameResData.enemy[0].hp == 0, 40);
			}
			world.FramesUntil(() => Count(world, "chocobo/battle_end") == 1 && ChocoboMiniMap.btnEnable, 40);
			Assert.Equal("0", QuestTests.LastRequest(world, "chocobo/battle_end").Fields["stat"]);
			Assert.Null(map.GetMapEnemy(6, 6));

			// The stairs, once confirmed, start the next floor: the served floor as floor 2.
			Dictionary<string, object> next = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(System.IO.File.ReadAllText(System.IO.Path.Combine(world.Folder, "server", "chocobo", "floor_start.json")));
			Dictionary<string, object> floor = (Dictionary<string, object>)next["map_data"];
			((Dictionary<string, object>)floor["u_map"])["floor"] = 2;
			floor["disp_floor"] = 2;
			world.Reply("chocobo/floor_start", next);
			Step(world, "MoveD", 2);
			Step(world, "MoveR");
			world.FramesUntil(() => GameObject.Find("UtilityWindow/Button1") != null, 40);
			world.Host("click UtilityWindow/Button1");
			world.FramesUntil(() => Count(world, "chocobo/floor_start") == 2 && map.NowFloor() == 2 && ChocoboMiniMap.btnEnable, 40);
			Assert.Equal("1", QuestTests.LastRequest(world, "chocobo/floor_start").Fields["is_next"]);

			// The exit, once confirmed, ends the run on its result; its pages lead back to the menu.
			Step(world, "MoveD", 5);
			world.FramesUntil(() => GameObject.Find("UtilityWindow/Button1") != null, 40);
			world.Host("click UtilityWindow/Button1");
			ChocoboResult result = null;
			world.FramesUntil(() => (result = UnityEngine.Object.FindObjectOfType<ChocoboResult>()) != null && result.floorLabel.text == "1", 40);
			Assert.Equal("ダンジョンクリア", result.clearTypeTitle.text);
			// The member page: the reply's party (c2, c1), a row each with its gauge.
			world.Host("send ChocoboResult selectNextButton", "send ChocoboResult selectNextButton");
			Assert.True(result.memberView.gameObject.activeSelf);
			Transform rows = result.memberView.ListParent.transform;
			Assert.Equal(2, rows.childCount);
			Assert.True(rows.GetChild(1).gameObject.activeSelf);
			Assert.Equal("Hero", rows.GetChild(1).GetComponent<ChocoboMember>().Name.text);
			// Their exp by the served m_unit_chocobo_lv (lv 2 at 100): c2 at lv 1 with 40 lacks 60 (gauge
			// 0.4), c1 at the table's last level lacks 0 (a full gauge).
			world.Host("frames 30");
			ChocoboMember c2 = rows.GetChild(0).GetComponent<ChocoboMember>(), c1 = rows.GetChild(1).GetComponent<ChocoboMember>();
			Assert.Equal(new[] { "60", "0" }, new[] { c2.RestExp.text, c1.RestExp.text });
			Assert.Equal(new[] { 0.4f, 1f }, new[] { c2.ExpGauge.bar.localScale.x, c1.ExpGauge.bar.localScale.x }, (a, b) => Mathf.Abs(a - b) < 0.001f);
			world.Host("send ChocoboResult selectNextButton");
			world.FramesUntil(() => GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "MainMenu", 40);
		}
	}

	[Fact]
	public void Job_TheEscapeMemoriasPremiumSkillRunsFromABattleBackToTheMap()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// The dungeon keeps a memoria 46 (the escape premium skill), which the party takes.
			Dictionary<string, object> top = Served(world, "top");
			top["memoria"] = new object[] { new Dictionary<string, object> { { "id", "t1" }, { "cid", 46 }, { "lv", 1 }, { "hp", 200 }, { "str", 50 }, { "premium_skill_id", 46 } } };
			world.Reply("chocobo/top", top);
			Dictionary<string, object> start = Served(world, "floor_start");
			Dictionary<string, object> user = (Dictionary<string, object>)start["chocobo_user_data"];
			((Dictionary<string, object>)((object[])user["party_memoria"])[0])["memoria_id"] = "t1";
			Dictionary<string, object> t1 = (Dictionary<string, object>)((object[])user["memoria_progress"])[0];
			t1["id"] = "t1";
			t1["cid"] = 46;
			t1["premium_skill_id"] = 46;
			world.Reply("chocobo/floor_start", start);
			Entrance(world);
			ChocoboMap map = EnterFloor(world);
			Step(world, "MoveR", 4);
			Step(world, "MoveD", 4);

			// A board without misses fills the gauge; the party bar's premium button runs away.
			QuestTests.Turn(world, QuestTests.NextBoard(world));
			Assert.True(GameResData.enemy[0].hp > 0);
			world.Host("send AttributeChara OnPremiumSkillBtn");
			world.FramesUntil(() => Count(world, "chocobo/battle_end") == 1 && ChocoboMiniMap.btnEnable, 40);
			Assert.Equal("1", QuestTests.LastRequest(world, "chocobo/battle_end").Fields["stat"]);
			Assert.NotNull(map.GetMapEnemy(6, 6));
		}
	}

	[Fact]
	public void Job_ARunInProgressGivenUpOrResumedFromTheEntrance()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// The top says a run is in progress: no to going on, then yes to giving it up.
			Dictionary<string, object> top = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(System.IO.File.ReadAllText(System.IO.Path.Combine(world.Folder, "server", "chocobo", "top.json")));
			top["is_playing"] = 1;
			world.Reply("chocobo/top", top);
			QuestTests.Do(world, "click FooterButton1", "click mQuestTabObject/Normal", "click MapItem-8", "click mMenuWindowYesNo/NoButton/Button2", "click mMenuWindowYesNo/YesButton/Button1");
			world.FramesUntil(() => Count(world, "chocobo/cancel") == 1 && ChocoboEntrance.chocoboEntrance.entranceStart.gameObject.activeSelf, 40);

			// Back in: yes goes on with the run, whose floor the server keeps (no party is sent).
			QuestTests.Do(world, "click FooterButton1", "click mQuestTabObject/Normal", "click MapItem-8", "click mMenuWindowYesNo/YesButton/Button1");
			world.FramesUntil(() => GameWorld.Scenes.Contains("Opening"), 40);
			GameServer.GameServerStandIn.ReceivedRequest start = QuestTests.LastRequest(world, "chocobo/floor_start");
			Assert.Equal("0", start.Fields["is_next"]);
			Assert.False(start.Fields.ContainsKey("party"));
		}
	}

	[Fact]
	public void Chocobo_AnErrorReplyReachesItsFailurePathAndItsRetry()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// The floor's start answers an error: no run starts, the menu takes input again and the
			// retry waits in its window.
			world.Reply("chocobo/floor_start", new Dictionary<string, object> { { "errorCode", 1 } });
			Entrance(world);
			QuestTests.Do(world, "click nextButton", "send entranceMain selectChocoboDoor", "click mMenuWindowYesNo/YesButton/Button1");
			world.FramesUntil(() => Dungeon_floorstart.result == -1 && GameObject.Find("UtilityWindow/Button1") != null, 40);
			Assert.False(MainMenuScript.mainMenuScript.windowManager.menuInputMask.activeSelf);
			Assert.DoesNotContain("Opening", GameWorld.Scenes);

			// The served reply again: the retry starts the run.
			world.Served();
			world.Host("click UtilityWindow/Button1");
			world.FramesUntil(() => GameWorld.Scenes.Contains("Opening"), 40);
		}
	}

	//== The map data format ==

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
}
