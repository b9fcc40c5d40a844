using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Endless and exa battles from the host start (the endless entrance, its lists, the entry, a
/// block's battle and the next one, the return; the exa top, its pages, the eP shop, the entry and
/// a battle, the situation page), and the rules and error paths their screens rest on.
/// </summary>
[Collection("engine")]
public class EndlessExaTests : IDisposable
{
	public EndlessExaTests()
	{
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	//== Endless, from the host start, on the served replies and master ==

	// The quest list's endless entry: the entrance reply and its panel.
	static void EndlessEntrance(GameWorld world)
	{
		QuestTests.Do(world, "click FooterButton1", "click mQuestTabObject/Normal", "click MapItem-5");
		world.FramesUntil(() => GameObject.Find("Endless_Entrance/EntryButton") != null, 40);
	}

	// The entrance's entry: the party before the quest, its guest, its start; the check point.
	static void EndlessEntry(GameWorld world)
	{
		// The between-battle window's move flag is static: an earlier test's engine may have ended mid-move.
		Menu_EndlessNextBattle.isNextUIMove = false;
		QuestTests.SetLeader(world);
		EndlessEntrance(world);
		QuestTests.Do(world, "click EntryButton", "click PartyEditQuestStarting/Plate_Guest", "send GuestItem0 guestClick", "click QuestStartButton");
		world.FramesUntil(() => GameObject.Find("Endless_CheckPoint") != null && !API_Access.AccessSemaphore, 40);
	}

	[Fact]
	public void Endless_TheEntrancesEventInfoMissionsAndRankings()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			EndlessEntrance(world);
			Assert.True(Menu_PartyScript.IsEndless);
			Assert.Equal(100, MenuCommon.UserPoint.FriendPoint);

			// The event info: its rankings and reward kinds in their lists.
			QuestTests.Do(world, "send Menu_Endless startEventInfo");
			world.FramesUntil(() => GameObject.Find("Menu_EndlessMissionList/ScrollGrid/Contents1") != null, 40);
			Assert.Equal("最高到達階", GameObject.Find("Menu_EndlessRankingList/ScrollGrid/Contents0/listName").GetComponent<UILabel>().text);
			Assert.Equal("ランキング", GameObject.Find("Menu_EndlessMissionList/ScrollGrid/Contents1/listName").GetComponent<UILabel>().text);

			// The personal missions, from a reward kind's row: a reward script gives its mission one
			// row a reward; the mission done is marked.
			QuestTests.Do(world, "send Menu_EndlessMissionList/ScrollGrid/Contents0 ClickListItem");
			world.FramesUntil(() => Menu_Endless.rewardList.Count == 3 && GameObject.Find("Endless_MissionData") != null, 40);
			Assert.Equal(new[] { true, false, false }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(Menu_Endless.rewardList, r => r.isClear)));
			Assert.Equal("ギル", Menu_Endless.rewardList[2].reward_text);

			// The rankings: the entrance's list, then the first ranking's top rows.
			QuestTests.Do(world, "click mMenuBackButton", "send Menu_Endless startRankingList", "send Endless_RankingList/ScrollGrid/Contents0 ClickListItem");
			Menu_EndlessRankingTopData row = null;
			world.FramesUntil(() => (row = UnityEngine.Object.FindObjectOfType<Menu_EndlessRankingTopData>()) != null && row.userName.text == "トップ", 40);
			Assert.Equal("52F", row.point.text);
			Assert.Equal("1", QuestTests.LastRequest(world, "endless/get_ranking_data").Fields["ranking_id"]);
		}
	}

	[Fact]
	public void Endless_TheEntryABlocksBattleItsEndAndLogThenTheNextBattle()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			EndlessEntry(world);
			GameServer.GameServerStandIn.ReceivedRequest entry = QuestTests.LastRequest(world, "endless/entry");
			Assert.Equal("2", entry.Fields["guest"]);
			Assert.True(Menu_Endless.statusData.entry);

			// The check point's block start: the block's battle, played to its end.
			QuestTests.Do(world, "send Menu_Endless startBlockStartData");
			WinBattle(world, 1);

			// The battle's end sends its log: the break gauge, the mementos and one record a turn.
			GameServer.GameServerStandIn.ReceivedRequest end = QuestTests.LastRequest(world, "endless/battle_end");
			Assert.Equal("3", end.Fields["stat"]);
			string json = AESCrypt.DecryptString(end.Fields["battlelog"], System.Text.Encoding.UTF8.GetString(Utility.getByte(1)));
			Dictionary<string, object> log = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(json);
			Assert.Equal(4, ((string[])log["mement"]).Length);
			Assert.NotEmpty((string[])log["turn_data"]);
			Assert.True(log.ContainsKey("u_charaDat"));

			// The next battle, from its window.
			world.FramesUntil(() => GameObject.Find("goNextBattle") != null, 40);
			// The window takes taps once it has come in: tap until one is taken.
			world.FramesUntil(() => { world.Host("send Endless_NextBattle(Clone) ClickNextBattle"); return QuestTests.LastRequest(world, "endless/next_battle") != null; }, 40);
			world.FramesUntil(() => MenuCommon.UserPoint.FriendPoint == 80, 40);
			Assert.Equal("1", QuestTests.LastRequest(world, "endless/next_battle").Fields["stat"]);

			// The next battle, the block's second: its monster fought to its fall, its end sent.
			WinBattle(world, 2);

			// The window's return (the served reply switched to status 3 as the README's sed does): the
			// end scene with the reply's floors.
			string served = System.IO.Path.Combine(world.Folder, "server", "endless", "next_battle.json");
			System.IO.File.WriteAllText(served, System.IO.File.ReadAllText(served).Replace("\"status\": 1", "\"status\": 3"));
			world.FramesUntil(() => { world.Host("send Endless_NextBattle(Clone) ClickReturn"); return QuestTests.LastRequest(world, "endless/next_battle").Fields["stat"] == "2"; }, 40);
			Menu_EndlessEnd endScene = null;
			world.FramesUntil(() => (endScene = UnityEngine.Object.FindObjectOfType<Menu_EndlessEnd>()) != null && endScene.ulTitle.text != "", 40);
			Assert.Equal("帰還", endScene.ulTitle.text);
			Assert.Equal("2F", endScene.ulFloor.text);
			Assert.Equal("2F", endScene.ulMaxFloor.text);
		}
	}

	// A block's battle: its monster played to its fall, then tapped on until its end is sent.
	static void WinBattle(GameWorld world, int ends)
	{
		QuestionController question = QuestTests.NextBoard(world);
		Assert.Equal(300f, GameResData.enemy[0].hp);
		while (GameResData.enemy[0].hp > 0)
		{
			QuestTests.Solve(world, question);
			world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate() || GameResData.enemy[0].hp == 0, 40);
		}
		world.FramesUntil(() => { world.Host("tap"); return world.Server.Requests.Count(r => r.Path.EndsWith("endless/battle_end")) == ends; }, 40);
	}

	[Fact]
	public void Endless_ReturnFromTheCheckPointToItsEndAndTheMenu()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			EndlessEntry(world);
			QuestTests.Do(world, "send Menu_Endless startReturn");
			Menu_EndlessEnd end = null;
			world.FramesUntil(() => (end = UnityEngine.Object.FindObjectOfType<Menu_EndlessEnd>()) != null && end.ulFloor.text != "", 40);
			Assert.Equal("帰還", end.ulTitle.text);
			Assert.Equal("1F", end.ulFloor.text);
			world.FramesUntil(() => { world.Host("tap"); return GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "MainMenu"; }, 40);
		}
	}

	[Fact]
	public void Endless_TheDebugEntryStartsItsBlocksBattle()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// The entrance's debug panel (a button by name) and its entry: the block asked for, its battle.
			QuestTests.SetLeader(world);
			EndlessEntrance(world);
			QuestTests.Do(world, "send Menu_Endless startDebug", "send Endless_Debug ClickEntry");
			QuestTests.NextBoard(world);
			Assert.Equal("0", QuestTests.LastRequest(world, "endless/get_debug_battle_data").Fields["block"]);
			Assert.Equal(300f, GameResData.enemy[0].hp);
		}
	}

	//== Exa, from the host start, on the served replies and master ==

	// The quest list's exa entry (the open check put it there): the top and its panel.
	static Menu_ExaTop ExaTop(GameWorld world)
	{
		QuestTests.Do(world, "click FooterButton1", "click mQuestTabObject/Normal", "click MapItem-1");
		Menu_ExaTop page = null;
		world.FramesUntil(() => (page = UnityEngine.Object.FindObjectOfType<Menu_ExaTop>()) != null && page.Description.text != "", 40);
		return page;
	}

	static string Header(string name)
	{
		return GameObject.Find("mMenuHeaderObject/" + name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void Exa_TheOpenCheckTheTopItsStatusPagesRankingsAndRewards()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			Menu_ExaTop page = ExaTop(world);
			Assert.Equal((int)MenuCommon.ExabattliaStatus.Open, MainMenuScript.ExabattliaStatus);
			Assert.Equal("現在、[ff0000]5日目[-]のモンスターが出現中", page.Description.text);

			// The status pages: the rankings, then the user's scores.
			QuestTests.Do(world, "send Exa_Top TapInfomation", "frames 12", "send Exa_Top ClickRightBtn");
			Assert.Equal("個人実績(通算)", page.infoTitle.text);

			// The rankings: the list, then the first one's top rows.
			QuestTests.Do(world, "send Exa_Top TapRanking", "send Exa_RankingList/ScrollGrid/Contents0 ClickListItem");
			Menu_ExaRankingTopData row = null;
			world.FramesUntil(() => (row = UnityEngine.Object.FindObjectOfType<Menu_ExaRankingTopData>()) != null && row.userName.text == "トップ", 40);
			Assert.Equal("1位", row.order.text);

			// The rewards: the kinds, the day missions, the first day's.
			QuestTests.Do(world, "click mMenuBackButton", "send Exa_Top TapQuestMedal", "send Exa_MedalList/ScrollGrid/Contents0 ClickListItem",
				"send Exa_TurnList/ScrollGrid/Contents0 ClickListItem");
			world.FramesUntil(() => GameObject.Find("Exa_Medal/gridObj/Contents0/title") != null, 40);
			Assert.Equal("1日目 3回勝利", GameObject.Find("Exa_Medal/gridObj/Contents0/title").GetComponent<UILabel>().text);
		}
	}

	[Fact]
	public void Exa_EPPurchaseWithEnoughGemsAndWithTooFew()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			ExaTop(world);
			Assert.Equal("10", Header("Gem"));

			// The top's eP packs (shop_ep): the first, its confirm, its purchase; the header follows.
			QuestTests.Do(world, "send Exa_Top ClickBuyEp", "send Contents1 OnButton", "frames 40", "click UtilityWindow/Button1");
			world.FramesUntil(() => Header("Gem") == "5" && Header("FriendPoint") == "50", 40);
			Assert.Equal("1", QuestTests.LastRequest(world, "exabattlia/buy_ep").Fields["id"]);
			world.Host("click UtilityWindow/Button1");

			// Too few gems for the second: the server says so and nothing changes.
			world.Reply("exabattlia/buy_ep", new Dictionary<string, object> { { "returnCode", 0 }, { "errorCode", 3 } });
			QuestTests.Do(world, "send Exa_Top ClickBuyEp", "send Contents2 OnButton", "frames 40", "click UtilityWindow/Button1");
			world.FramesUntil(() => MEnu_ExaEpWindow.Status == MEnu_ExaEpWindow.eStatus.failure, 40);
			Assert.Equal("ジェムが足りません", GameObject.Find("UtilityWindow/TextFont").GetComponent<UILabel>().text);
			Assert.Equal("5", Header("Gem"));
			world.Host("click UtilityWindow/Button1");
			Assert.False(MEnu_ExaEpWindow.IsOpen());
		}
	}

	// The eP pack and the entry: its monster shown.
	static Menu_ExaEntry ExaEntry(GameWorld world)
	{
		QuestTests.SetLeader(world);
		ExaTop(world);
		QuestTests.Do(world, "send Exa_Top ClickBuyEp", "send Contents1 OnButton", "frames 40", "click UtilityWindow/Button1", "frames 20", "click UtilityWindow/Button1", "send Exa_Top TapEntry");
		Menu_ExaEntry entry = null;
		world.FramesUntil(() => (entry = UnityEngine.Object.FindObjectOfType<Menu_ExaEntry>()) != null && entry.ul_hp.text != "", 40);
		world.Host("frames 5");
		return entry;
	}

	// The start's confirm answered; the opening waits for the battle's load, then for a touch: the first board.
	static QuestionController ExaStart(GameWorld world)
	{
		QuestTests.Do(world, "click mMenuWindowYesNo/YesButton/Button1");
		world.FramesUntil(() => GameObject.Find("ExOpeningMain/gobjTapStartMsg") != null, 40);
		world.Host("send ExOpeningMain OnTouchLow");
		return QuestTests.NextBoard(world);
	}

	static GameServer.GameServerStandIn.ReceivedRequest BattleEnd(GameWorld world, int count)
	{
		world.FramesUntil(() => world.Server.Requests.Count(r => r.Path.EndsWith("exabattlia/battle_end")) == count, 40);
		return QuestTests.LastRequest(world, "exabattlia/battle_end");
	}

	[Fact]
	public void Exa_TheEntryItsCostsABattleItsTimeUpContinueAndEnd()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// The entry: the monster and the eP it costs of the 50 had; the gems stay as bought.
			Menu_ExaEntry entry = ExaEntry(world);
			Assert.Equal("[ffffff]50000", entry.ul_hp.text);
			Assert.Equal("5", Header("Gem"));
			Assert.Equal("[ffffff]30eP", entry.entryEp.text);

			// The party, its start's confirm (the eP it costs) and the battle's start.
			QuestTests.Do(world, "send Exa_Entry(Clone) ClickPartyEdhit", "click QuestStartButton");
			Assert.Equal("Start the battle for 30 eP?", MainMenuScript.mainMenuScript.mMenuWindowYesNo.GetComponentInChildren<UILabel>().text);
			QuestionController question = ExaStart(world);
			// The battle's start hides the opening (its scene objects).
			Assert.Null(GameObject.Find("ExOpeningMain"));
			Assert.Equal(20, MenuCommon.UserPoint.FriendPoint);
			Assert.Equal(50000f, GameResData.enemy[0].hp);

			// A board's attacks end the turn (the empty support slot takes none); the next board comes.
			QuestTests.Solve(world, question);
			question = QuestTests.NextBoard(world);
			Assert.Equal(49900f, GameResData.enemy[0].hp);

			// The 180 s run out: the time-up window; its continue reports the damage (retry) and
			// starts the time again.
			world.Host("frames 6000");
			Assert.NotNull(GameObject.Find("TimeupScene"));
			world.Host("send TimeupScene OnContinue");
			Assert.Equal("1", BattleEnd(world, 1).Fields["retry"]);
			world.FramesUntil(() => GameObject.Find("TimeupScene") == null, 40);
			Assert.Equal(180, UnityEngine.Object.FindObjectOfType<ExaTimer>().GetTime());

			// The time runs again from the next board's attacks; its end sends the last report and
			// goes back to the menu.
			QuestTests.Solve(world, QuestTests.NextBoard(world));
			world.Host("frames 6000", "send TimeupScene OnEnd");
			Assert.Equal("0", BattleEnd(world, 2).Fields["retry"]);
			world.FramesUntil(() => GameWorld.Scenes.LastIndexOf("MainMenu") > GameWorld.Scenes.LastIndexOf("QuestMain"), 40);
		}
	}

	[Fact]
	public void Exa_TheEntryShowsEachMonstersRemainingHp()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// A party of two monsters, each with its own HP left.
			string file = System.IO.Path.Combine(world.Folder, "server", "exabattlia", "entry.json");
			System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file)
				.Replace("\"monster_id_list\": \"101\", \"hp_remain_list\": \"50000\", \"hp_max_list\": \"50000\", \"position_list\": \"2\", \"size_list\": \"1.0\"",
					"\"monster_id_list\": \"101,101\", \"hp_remain_list\": \"40000,30000\", \"hp_max_list\": \"50000,60000\", \"position_list\": \"2,3\", \"size_list\": \"1.0,1.0\"")
				.Replace("\"plate_hi\": 1, \"mon_id\": [\"101\"], \"hp\": [\"50000\"], \"pos_id\": [\"2\"], \"size\": [\"1.0\"]",
					"\"plate_hi\": 1, \"mon_id\": [\"101\", \"101\"], \"hp\": [\"50000\", \"60000\"], \"pos_id\": [\"2\", \"3\"], \"size\": [\"1.0\", \"1.0\"]"));
			Menu_ExaEntry entry = ExaEntry(world);
			Assert.Equal("[ffffff]40000", entry.ul_hp.text);

			// The arrow to the second monster: its own HP left.
			world.Host("send Exa_Entry(Clone) ClickMonsterR");
			world.FramesUntil(() => entry.ul_hp_max.text == "[ffffff]/60000", 40);
			Assert.Equal("[ffffff]30000", entry.ul_hp.text);
		}
	}

	[Fact]
	public void Exa_TheMonstersFallToTheSuccessScreen()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			// A weaker monster than the served one (the README's copy).
			string file = System.IO.Path.Combine(world.Folder, "server", "exabattlia", "entry.json");
			System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("\"50000\"", "\"300\""));
			ExaEntry(world);
			QuestTests.Do(world, "send Exa_Entry(Clone) ClickPartyEdhit", "click QuestStartButton");
			QuestionController question = ExaStart(world);
			while (GameResData.enemy[0].hp > 0)
			{
				QuestTests.Solve(world, question);
				world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate() || GameResData.enemy[0].hp == 0, 40);
			}

			// The fall's report, its plates on the success screen, whose OK goes to the menu.
			Assert.Equal("[300]", BattleEnd(world, 1).Fields["damage"]);
			world.FramesUntil(() => GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "Exa_Success", 40);
			Assert.Equal(1, Menu_ExaBattlia.getPlateNum);
			QuestTests.Do(world, "click OKButton");
			world.FramesUntil(() => GameWorld.Scenes.LastIndexOf("MainMenu") > GameWorld.Scenes.LastIndexOf("Exa_Success"), 40);
		}
	}

	[Fact]
	public void Exa_TheSituationPageFromItsScene()
	{
		using (GameWorld world = new GameWorld())
		{
			world.Served();
			Program.LoadFirstScene("MenuExaSituationScene");
			Menu_ExaSituation page = null;
			world.FramesUntil(() => (page = UnityEngine.Object.FindObjectOfType<Menu_ExaSituation>()) != null && page.pace.text != "", 40);
			Assert.True(page.allObj.activeSelf);
			Assert.Equal("15000", page.avrg_damage.text);
			Assert.Equal("中", page.pace.text);

			// A failed request leaves the page hidden.
			world.Reply("exabattlia/get_status", new Dictionary<string, object> { { "returnCode", 9 } });
			UnityEngine.Object.DestroyImmediate(page.gameObject);
			Program.LoadFirstScene("MenuExaSituationScene");
			world.FramesUntil(() => world.Server.Requests.Count == 2, 40);
			world.Host("frames 5");
			Assert.False(UnityEngine.Object.FindObjectOfType<Menu_ExaSituation>().allObj.activeSelf);
		}
	}

	// A top reply as the server sends it (the host's data/server/exabattlia/top.json, cut down).
	const string TopJson = @"{
		""exa"": { ""stat"": 1, ""first"": 0, ""turn_interval"": 86400, ""turn_num"": 7, ""valid_date"": ""2026-12-20 23:59:59"" },
		""remTime"": 259200,
		""update_time"": ""2026-12-13 12:00:00"",
		""plate"": [ { ""x"": 0, ""y"": 0, ""brk_num"": 3, ""max_num"": 10 }, { ""x"": 1, ""y"": 0, ""brk_num"": 12, ""max_num"": 10 } ],
		""user_score"": [ { ""name"": ""総ダメージ"", ""score"": 120000, ""unit"": """" } ],
		""user_score_now"": [ { ""name"": ""本日のダメージ"", ""score"": 30000, ""unit"": """" } ],
		""ranking_list"": [ { ""ranking_id"": 1, ""name"": ""総ダメージ"", ""unit"": """", ""chk_column"": ""damage"", ""turn"": 0 } ],
		""reward_item"": [ { ""id"": 0, ""title"": ""ミッション"" }, { ""id"": 1, ""title"": ""クエストメダル"" }, { ""id"": 3, ""title"": ""ランキング報酬"" } ],
		""personal_achieve"": [ { ""turn"": 0, ""r_num"": 3, ""a_num"": 3 }, { ""turn"": -1, ""r_num"": 10, ""a_num"": 4 } ],
		""personal_reward"": [
			{ ""turn"": 0, ""id"": 1, ""title"": ""1日目 3回勝利"", ""reward_quantity"": 100, ""clear"": 1 },
			{ ""turn"": -1, ""id"": 2, ""title"": ""通算 10回勝利"", ""reward_quantity"": 5 } ],
		""quest_reward"": [ { ""id"": 3, ""title"": ""メダル10枚"", ""reward_quantity"": 50 } ],
		""ranking_reward"": [ { ""ranking_id"": 1, ""name"": ""総ダメージ"", ""column"": ""damage"", ""turn"": 0,
			""rank"": [ { ""upper"": 1, ""lower"": 10, ""name"": ""1位～10位"", ""reward"": [ { ""id"": 4, ""title"": ""上位報酬"" } ] } ] } ]
	}";

	static Dictionary<string, object> TopReply()
	{
		return (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(TopJson);
	}

	static Dictionary<string, object> Reward(int id, string title)
	{
		return new Dictionary<string, object> { { "id", id }, { "title", title }, { "reward_category", 15 }, { "reward_quantity", 100 } };
	}

	[Fact]
	public void Exa_TopWithoutListsOrPlatesLeavesThemEmpty()
	{
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "exa", new Dictionary<string, object> { { "stat", 2 } } },
			{ "remTime", 0 },
		};
		Menu_ExaBattlia.SetTopData(TopReply());
		Menu_ExaBattlia.SetTopData(data);

		Assert.Equal(0f, Menu_ExaBattlia.HugePlatePerfection);
		Assert.Empty(Menu_ExaBattlia.plateList);
		Assert.Empty(Menu_ExaBattlia.userScoreList);
		Assert.False(Menu_ExaBattlia.haveNowTurnScore);
		Assert.Empty(Menu_ExaBattlia.rrList);
		Assert.Null(Menu_ExaBattlia.severUpdateTime);
		Assert.False(Menu_ExaBattlia.exDat.first);
	}

	[Fact]
	public void Exa_BattleResultKeepsPlatesAndAchievements()
	{
		Menu_ExaBattlia.SetBattleResult(new Dictionary<string, object>
		{
			{ "get_plate", 2 },
			{ "achieve", new[] { Reward(1, "初勝利"), Reward(2, "10連勝") } },
		});
		Assert.Equal(2, Menu_ExaBattlia.getPlateNum);
		Assert.Equal(2, Menu_ExaBattlia.achieveList.Count);
		Assert.Equal(15, Menu_ExaBattlia.achieveList[0].category);

		// A result without them clears the last ones.
		Menu_ExaBattlia.SetBattleResult(new Dictionary<string, object>());
		Assert.Equal(0, Menu_ExaBattlia.getPlateNum);
		Assert.Empty(Menu_ExaBattlia.achieveList);
	}

	[Fact]
	public void Exa_RemainingTimeAndDatesSplitAsShown()
	{
		Menu_ExaBattlia.RemainingTime rt = new Menu_ExaBattlia.RemainingTime(90061);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { rt.day, rt.hour, rt.minute, rt.second });
		rt = new Menu_ExaBattlia.RemainingTime(86399);
		Assert.Equal(new[] { 0, 23, 59, 59 }, new[] { rt.day, rt.hour, rt.minute, rt.second });

		timeStamp ts = new timeStamp("2026-12-20 09:05:00");
		Assert.Equal("12月20日 9:05", ts.ToString(2));
		Assert.Equal("12/20 9:05", ts.ToString(7));
		Assert.Equal("2026-12-20 09:05:00", ts.ToString(0));
	}

	static ExabUtility.BattleTurnData Turn(int damage, int magicId)
	{
		ExabUtility.BattleTurnData t = new ExabUtility.BattleTurnData();
		t.physical_damage = damage;
		t.magic_id_list.Add(magicId);
		t.skill_id_list.Add(0);
		t.debuff_id_list.Add(0);
		t.characteristic_skill_id_list.Add(0);
		t.characteristic_skill_gauge.Add(0);
		t.monster_hp_list.Add(500);
		t.monster_hp_list.Add(300);
		return t;
	}

	// An endless battle in play: the party, its turns and the eP prices (entry, retry).
	static void StartEndlessBattle()
	{
		MasterData.BattleBreakGaugeData = new m_battle_break_gauge { Id = 1, StartRate = 10, BreakTime = 600, DownSpeed = 5 };
		MasterData.BattleMementoData = new Dictionary<int, m_battle_memento>();
		for (int i = 1; i <= 4; i++) MasterData.BattleMementoData[i] = new m_battle_memento { Id = i };
		MenuCommon.UserUnit_Endless = new UserData.Unit();
		Menu_GuestSelectScript.GuestCharacterData = null;
		Menu_Endless.epDefList.Clear();
		Menu_Endless.epDefList.Add(new Menu_Endless.EpDefine { id = 1, eP = 30 });
		Menu_Endless.epDefList.Add(new Menu_Endless.EpDefine { id = 2, eP = 20 });
		Menu_Endless.isBonusStage = false;
		Menu_EndlessEnd.isReturn = false;
		Menu_PartyScript.IsEndless = true;
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestResData.exaTurnList = new List<ExabUtility.BattleTurnData> { Turn(100, 7), Turn(250, 8) };
		Menu_Endless.statusData = new Menu_Endless.StatusData();
	}

	[Fact]
	public void Endless_FailureOffersARetryThenGoesHome()
	{
		using (GameWorld w = new GameWorld())
		{
			StartEndlessBattle();
			w.Reply("endless/battle_end", new Dictionary<string, object> { { "returnData", new Dictionary<string, object>
				{ { "status", 1 }, { "ep", 90 }, { "quest", new Dictionary<string, object> { { "item", "[]" } } } } } });
			w.Reply("endless/next_battle", new Dictionary<string, object> { { "returnData", new Dictionary<string, object>
				{ { "status", 3 }, { "ep", 90 }, { "e_stat", new Dictionary<string, object> { { "n_floor", 12 } } }, { "last_floor", new Dictionary<string, object> { { "n", 12 }, { "m", 30 } } } } } });

			// The party fell: the battle end asks whether to pay for a retry.
			QuestEndlessProc proc = new GameObject("QuestEndlessProc").AddComponent<QuestEndlessProc>();
			Engine.Frames(2);
			proc.Click_Faild();
			w.FramesUntil(() => Utility.isDispErrorDialog());
			Assert.Equal("1", w.Server.Requests.Last(r => r.Path.EndsWith("endless/battle_end")).Fields["stat"]);
			Assert.Equal(Menu_EndlessNextBattle.eNextStatus.BATTLE_END_ACCESS, proc.GetState());

			// No retry, then yes to going home: the run ends where it stood.
			GameObject next = Menu_EndlessNextBattle.GetInstance();
			next.SendMessage("noRetry");
			next.SendMessage("yesRetire");
			w.FramesUntil(() => proc.GetState() == Menu_EndlessNextBattle.eNextStatus.RETIRE);
			Assert.Equal("2", w.Server.Requests.Last(r => r.Path.EndsWith("endless/next_battle")).Fields["stat"]);
			Assert.True(Menu_EndlessEnd.isReturn);
			Assert.Equal(12, Menu_Endless.statusData.n_floor);
			Assert.Equal("30", Menu_Endless.lastFloor.maxFloorNum);
		}
	}

	[Fact]
	public void Endless_FloorMapCheckPointAndFriendPanelShowTheirFloor()
	{
		Menu_EndlessFloorMapCheckPoint cp = new GameObject("cp").AddComponent<Menu_EndlessFloorMapCheckPoint>();
		cp.setData(30, true, 2);
		Assert.Equal("30F", cp.ulFloor.text);
		Assert.True(cp.goStar.activeSelf);
		Assert.Equal("2名", cp.ulOtherNum.text);
		cp.setData(40, false, 0);
		Assert.False(cp.goStar.activeSelf);
		Assert.False(cp.goOtherNum.activeSelf);

		Menu_EndlessFloorMapFriendPanel fp = new GameObject("fp").AddComponent<Menu_EndlessFloorMapFriendPanel>();
		Menu_EndlessScrollFloorMap.FloorMapFriend friend = new Menu_EndlessScrollFloorMap.FloorMapFriend();
		friend.floorMapFriend = new Menu_Endless.FloorMapFriend { name = "フレンド", cid = 7, floor = 35 };
		friend.otherNum = 1;
		fp.setData(friend);
		Assert.Equal("フレンド", fp.ulName.text);
		Assert.Equal("Menu_Job_007_0", fp.usCharacter.spriteName);
		Assert.Equal("他1名", fp.ulOtherNum.text);
	}

	[Fact]
	public void Endless_CheckPointAchievementsListTheFloorAndCloseBack()
	{
		Menu_Endless.RewardDataList list = new Menu_Endless.RewardDataList();
		list.rewardList.Add(new Menu_Endless.RewardData { reward_text = "eP x10" });
		Menu_Endless.floorMapAchievedDic.Clear();
		Menu_Endless.floorMapAchievedDic.Add(30, list);

		GameObject map = new GameObject("map");
		Closer closer = map.AddComponent<Closer>();
		Menu_EndlessFloorMapAchivement win = new GameObject("win").AddComponent<Menu_EndlessFloorMapAchivement>();
		win.OnStart(30);
		Assert.Equal("30F", win.ulTitle.text);
		Assert.Equal("eP x10\n", win.ulText.text);
		win.OnStart(40);
		Assert.Equal("", win.ulText.text);

		win.messageObject = map;
		win.messageName = "closeMapAchivement";
		win.SendMessage("ClickClose");
		Assert.False(win.gameObject.activeSelf);
		Assert.Equal(1, closer.closed);
		Menu_Endless.floorMapAchievedDic.Clear();
	}

	public class Closer : MonoBehaviour
	{
		public int closed;
		void closeMapAchivement() { closed++; }
	}

	[Fact]
	public void Endless_ItemWindowListsTheRunsDrops()
	{
		QuestResData.dropData = new QuestResData.DropData();
		QuestResData.dropData.gil = 1200;
		QuestResData.dropData.dropItem.Add(new QuestResData.DropItem { name = "ポーション", num = 3 });
		QuestResData.dropData.dropItem.Add(new QuestResData.DropItem { name = "エーテル", num = 1 });
		DropItemWindow win = new GameObject("ItemCheckWindow").AddComponent<DropItemWindow>();
		win.DataUpdate();
		Assert.Equal("1200", win.ulGil.text);
		Assert.Equal("ポーション x3\nエーテル\n", win.ulItemList.text);

		QuestResData.dropData = null;
		win.DataUpdate();
		Assert.Equal("なし", win.ulItemList.text);
	}

	[Fact]
	public void Exa_PartyComesInWaitsAndLeaves()
	{
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			GameResData.player[i].enable = (i == 0 || i == 2);
			GameResData.player[i].jobId = 10 + i;
		}
		GameObject root = new GameObject("party");
		new GameObject("PartyMember_Base").AddComponent<MenuQuestPartyCharacter>().transform.parent = root.transform;
		MenuQuestPartyCharacterController party = root.AddComponent<MenuQuestPartyCharacterController>();
		Engine.Frame();
		Assert.NotNull(root.transform.Find("PartyMember0"));
		Assert.Null(root.transform.Find("PartyMember1"));
		Assert.False(party.IsWait());

		// A tap puts everyone in place.
		party.SetAll();
		Engine.Frame();
		Assert.True(party.IsWait());
		Assert.Equal(MenuQuestPartyCharacterController.START_POS_X + MenuQuestPartyCharacterController.POS_X_STEP,
			root.transform.Find("PartyMember2").localPosition.x);

		party.SetOut();
		party.SetAll();	// ignored while leaving
		Assert.False(party.IsAllEnd());
		Engine.Frames(200);
		Assert.True(party.IsAllEnd());
	}
}


