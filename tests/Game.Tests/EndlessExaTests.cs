using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Endless battles (floor map, end of a run, the item window) and exa battles (the top data and
/// the screens picked from it, the battle result, remaining times).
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
	public void Exa_TopReplyFeedsTheTopAndTheRewardScreens()
	{
		Menu_ExaBattlia exa = new GameObject("Menu_ExaBattlia").AddComponent<Menu_ExaBattlia>();
		Menu_ExaBattlia.SetTopData(TopReply());

		Assert.Equal(1, Menu_ExaBattlia.exDat.stat);
		Assert.Equal(3, Menu_ExaBattlia.remTime.day);
		Assert.Equal(2, Menu_ExaBattlia.plateList.Count);
		// Plates 3/10 and 12/10: a plate counts at most its pieces, 13 of 20.
		Assert.Equal(0.65f, Menu_ExaBattlia.HugePlatePerfection, 3);
		Assert.Equal(1.2f, Menu_ExaBattlia.plateList[1].prop, 3);
		Assert.True(Menu_ExaBattlia.haveNowTurnScore);
		Assert.Equal("総ダメージ", Menu_ExaBattlia.rankingItemList[0].name);
		Assert.Equal(3, Menu_ExaBattlia.rewardItem.Count);
		Assert.Equal("12/13 12:00", Menu_ExaBattlia.severUpdateTime.ToString(7));

		// Day missions by turn; -1 is the running total.
		Menu_ExaBattlia.turnNum = -1;
		exa.TapParsonalRewardTurn();
		Assert.Equal("通算 10回勝利", Assert.Single(Menu_ExaBattlia.rewardList).title);
		Assert.NotNull(exa.menuRoot.getPrefab("Exa_Medal"));
		Menu_ExaBattlia.turnNum = 5;
		exa.TapParsonalRewardTurn();
		Assert.Empty(Menu_ExaBattlia.rewardList);

		exa.TapQuestMedalList();
		Assert.Equal(50, Assert.Single(Menu_ExaBattlia.rewardList).quantity);

		// Ranking rewards: group, then tier, then the tier's rewards.
		Menu_ExaBattlia.rrListID = 0;
		exa.TapRankingRewardList();
		Assert.Equal(10, Assert.Single(Menu_ExaBattlia.rrRankList).lower);
		Menu_ExaBattlia.rrRankListID = 0;
		exa.TapRankingRewardRank();
		Assert.Equal("上位報酬", Assert.Single(Menu_ExaBattlia.rewardList).title);
		Menu_ExaBattlia.rrListID = 1;
		exa.TapRankingRewardList();
		Assert.Empty(Menu_ExaBattlia.rrRankList);
	}

	// The main menu, then the quest map's exa entry: the top as the server sends it.
	static Menu_ExaTop OpenExaTop(GameWorld w)
	{
		StartMenuFor(w);
		Dictionary<string, object> top = new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", TopReply() } };
		w.Reply("exabattlia/top", top);
		Menu_ExaBattlia.isBefore = false;

		// The quest map's exa entry.
		MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Quest, -1, null, true);
		w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_ExaTop>() != null && UnityEngine.Object.FindObjectOfType<Menu_ExaTop>().Description.text != "");
		return UnityEngine.Object.FindObjectOfType<Menu_ExaTop>();
	}

	// The main menu, as after the title.
	internal static void StartMenuFor(GameWorld w)
	{
		MenuCommon.isOffline = false;
		MenuCommon.InitUserData(false);
		MenuCommon.Tutorial2.Progress = 11;
		MenuCommon.DispInitInformation = true;
		MenuCommon.DispDailyBonus = false;
		MenuCommon.DispFestaBonus = false;
		Menu_CollaboRewardScript.RewardList = null;
		MasterData.PlayerTitle = new Dictionary<int, m_player_title>();
		MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
		for (int key = 0; key < 160; ++key)
		{
			MenuCommon.ActivityTextDataDict[key] = "activity" + key;
			MenuCommon.WindowTextDataDict[key] = "window" + key;
		}
		w.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
		w.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
		w.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		SeqList.MainMenu.EntryLoading();
		w.FramesUntil(() => MainMenuScript.mainMenuScript != null && MainMenuScript.mainMenuScript.ExaCheckFlag && !MainMenuScript.BodySceneChangeFlag && !MainMenuScript.MenuUINumUpdate);
	}

	[Fact]
	public void Exa_TopFromTheQuestMenuShowsItsDayAndPages()
	{
		using (GameWorld w = new GameWorld())
		{
			Menu_ExaTop page = OpenExaTop(w);
			Assert.Contains(w.Server.Requests, r => r.Path.EndsWith("exabattlia/top") && r.Fields["bef"] == "0");
			// 7 days of a day each, 3 left: the 5th day.
			Assert.Equal("現在、[ff0000]5日目[-]のモンスターが出現中", page.Description.text);
			Assert.Contains("あと[ff0000]3日", page.timeLimit.text);
			Assert.True(page.entryButton.activeSelf);

			// The info panel slides in on the ranking page; the next pages are the user's scores.
			page.SendMessage("TapInfomation");
			Assert.Equal("ランキング", page.infoTitle.text);
			Engine.Frames(12);
			page.SendMessage("ClickRightBtn");
			Engine.Frames(2);
			Assert.Equal("個人実績(通算)", page.infoTitle.text);
			Assert.Equal("120000", page.goScrollGrid.transform.Find("Contents0/data").GetComponent<UILabel>().text);
			page.SendMessage("ClickRightBtn");
			Engine.Frames(2);
			Assert.Equal("個人実績(本日)", page.infoTitle.text);

			// The rankings: the list, then the first ranking's top rows.
			w.Reply("exabattlia/get_ranking_data", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new Dictionary<string, object> {
				{ "rankDat", new object[] { new Dictionary<string, object> { { "uid", 5 }, { "data", 9000 }, { "order_num", 1 } } } },
				{ "name", new object[] { "トップ" } }, { "party", new object[] { new object[] { new Dictionary<string, object> { { "id", "c1" }, { "cid", 7 }, { "lv", 1 } } } } },
				{ "makeday", "12/13 12:00" }, { "slide_max", 100 }, { "row_max", 50 } } } });
			page.SendMessage("TapRanking");
			Menu_ExaRankingList list = UnityEngine.Object.FindObjectOfType<Menu_ExaRankingList>();
			Assert.Equal("総ダメージ", list.ScrollGrid.transform.Find("Contents0").GetComponent<Menu_ExaRankingListDragContents>().listName.text);
			list.ClickListItem(0);
			w.FramesUntil(() => w.Server.Requests.Any(r => r.Path.EndsWith("exabattlia/get_ranking_data")) && UnityEngine.Object.FindObjectOfType<Menu_ExaRankingTopData>() != null);
			Engine.Frames(3);
			Assert.Equal("1", w.Server.Requests.Last(r => r.Path.EndsWith("exabattlia/get_ranking_data")).Fields["ranking_id"]);
			Menu_ExaRankingTopData row = UnityEngine.Object.FindObjectOfType<Menu_ExaRankingTopData>();
			Assert.Equal("トップ", row.userName.text);
			Assert.Equal("1位", row.order.text);
			Assert.True(row.charaDat[0].activeSelf);
			Assert.False(row.charaDat[1].activeSelf);
		}
	}

	[Fact]
	public void Exa_MedalsAndRewardListsFromTheTop()
	{
		using (GameWorld w = new GameWorld())
		{
			Menu_ExaTop page = OpenExaTop(w);
			// The reward kinds, then the day missions: day 1 done, the running total last.
			page.SendMessage("TapQuestMedal");
			Menu_ExaMedalList kinds = UnityEngine.Object.FindObjectOfType<Menu_ExaMedalList>();
			kinds.OnClick(0);
			Menu_ExaTurnList turns = UnityEngine.Object.FindObjectOfType<Menu_ExaTurnList>();
			Menu_ExaTurnDragContents day1 = turns.ScrollGrid.transform.Find("Contents0").GetComponent<Menu_ExaTurnDragContents>();
			Assert.Equal("1日目ミッション", day1.listName.text);
			Assert.Equal("Menu_Exa_MissionIcon_1", day1.spCmpMedal.spriteName);
			Assert.Equal(2, turns.ScrollGrid.transform.childCount);
			turns.OnClick(0);
			Menu_ExaMedal medals = UnityEngine.Object.FindObjectOfType<Menu_ExaMedal>();
			Assert.Equal("1日目 3回勝利", medals.gridObj.transform.Find("Contents0").GetComponent<Menu_ExaMedalDragContents>().title.text);
			Engine.Frames(3);

			// The ranking rewards: the group, then its tiers.
			Menu_ExaBattlia exa = GameObject.Find("Menu_ExaBattlia").GetComponent<Menu_ExaBattlia>();
			exa.TapQuestMedal();
			kinds.OnStart();
			kinds.OnClick(3);
			Menu_ExaRankingRewardList groups = UnityEngine.Object.FindObjectOfType<Menu_ExaRankingRewardList>();
			groups.ClickListItem(0);
			Engine.Frames(3);
			Menu_ExaRankingRewardRankList tiers = UnityEngine.Object.FindObjectOfType<Menu_ExaRankingRewardRankList>();
			Assert.Equal(1, tiers.ScrollGrid.transform.childCount);
		}
	}

	[Fact]
	public void Exa_EntryFromTheTopShowsTheMonsterAndItsEpCosts()
	{
		using (GameWorld w = new GameWorld())
		{
			Menu_ExaTop page = OpenExaTop(w);
			System.IO.File.Copy(System.IO.Path.Combine(Resources.RootPath, "..", "server", "exabattlia", "entry.json"), System.IO.Path.Combine(w.Folder, "server", "exabattlia", "entry.json"));
			MenuCommon.UserPoint.FriendPoint = 40;
			page.SendMessage("TapEntry");
			w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_ExaEntry>() != null && UnityEngine.Object.FindObjectOfType<Menu_ExaEntry>().ul_hp.text != "");
			Engine.Frames(5);
			Menu_ExaEntry entry = UnityEngine.Object.FindObjectOfType<Menu_ExaEntry>();
			Assert.Equal("[ffffff]50000", entry.ul_hp.text);
			// The entry costs 30 eP of the 40 had; gravide adds its 20 and the sum is shown in red.
			Assert.Equal("[ffffff]30eP", entry.entryEp.text);
			entry.SendMessage("ClickGravide");
			Engine.Frames(2);
			Assert.Equal("[ff0000]50eP", entry.entryEp.text);
		}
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
	public void Exa_SituationPageShowsTheStatusReply()
	{
		using (GameWorld w = new GameWorld())
		{
			w.Reply("exabattlia/get_status", new Dictionary<string, object>
			{
				{ "returnCode", 1 },
				{ "retutnData", new Dictionary<string, object>
				{
					{ "remTime", 90300 },
					{ "status", new Dictionary<string, object> { { "total_damage", 120000 }, { "total_battle_num", 8 }, { "recovered_plate", 3 }, { "remaining_plate", 12 }, { "pace", 1 } } },
				} },
			});
			// The scene as the host starts it.
			new GameObject("root").AddComponent<MenuExaSituationScene>();
			Menu_ExaSituation page = UnityEngine.Object.FindObjectOfType<Menu_ExaSituation>();
			w.FramesUntil(() => !string.IsNullOrEmpty(page.pace.text));
			Assert.True(page.allObj.activeSelf);
			Assert.Equal("15000", page.avrg_damage.text);
			Assert.Equal("25", page.plate_rate.text);
			Assert.Equal("中", page.pace.text);
			Assert.Contains("1日[-]と[ff0000]1時間05分", page.remaining.text);

			// A failed request leaves the page hidden.
			w.Reply("exabattlia/get_status", new Dictionary<string, object> { { "returnCode", 9 } });
			UnityEngine.Object.Destroy(page.gameObject);
			new GameObject("root").AddComponent<MenuExaSituationScene>();
			Engine.Frame();
			Menu_ExaSituation failed = UnityEngine.Object.FindObjectOfType<Menu_ExaSituation>();
			w.FramesUntil(() => w.Server.Requests.Count >= 2);
			Engine.Frames(5);
			Assert.False(failed.allObj.activeSelf);
		}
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
	public void Exa_WonBattleReplyReachesTheSuccessScreenData()
	{
		using (GameWorld w = new GameWorld())
		{
			w.Reply("exabattlia/battle_end", new Dictionary<string, object>
			{
				{ "returnCode", 1 },
				{ "returnData", new Dictionary<string, object> { { "get_plate", 3 }, { "achieve", new[] { Reward(1, "初勝利") } } } },
			});
			Menu_ExaBattlia.getPlateNum = 0;
			Menu_ExaBattlia.achieveList.Clear();
			GameObject go = new GameObject("exa_api");
			ExabUtility.setBattleResult(go.AddComponent<API_Access>(), new List<int> { 100 }, false, null);
			w.FramesUntil(() => ExabUtility.getResultStat() == ExabUtility.RESULT_OK);
			Assert.Equal(3, Menu_ExaBattlia.getPlateNum);
			Assert.Single(Menu_ExaBattlia.achieveList);
		}
	}

	[Fact]
	public void Exa_SuccessSceneShowsThePlatesThenTheAchievementsThenGoesBack()
	{
		using (GameWorld w = new GameWorld())
		{
			Menu_ExaBattlia.SetBattleResult(new Dictionary<string, object> { { "get_plate", 2 }, { "achieve", new[] { Reward(1, "初勝利") } } });
			MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
			List<string> errors = new List<string>();
			Debug.MessageLogged += (t, m) => { if (t == LogType.Exception) errors.Add(m); };
			// The scene a won exa battle goes to.
			SeqList.Exa_Success.EntryLoading();
			w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_ExaSuccess>() != null);
			Engine.Frames(3);
			Menu_ExaSuccess success = UnityEngine.Object.FindObjectOfType<Menu_ExaSuccess>();
			Assert.True(success.qcIw.gameObject.activeSelf);

			// The plates' window closed: the achievements come, then the menu.
			success.SendMessage("pushConfirmButton");
			Engine.Frames(35);
			Assert.True(success.achieveWindow.activeSelf);
			Menu_ExaSuccessAchivement list = success.achieveWindow.GetComponent<Menu_ExaSuccessAchivement>();
			Assert.Equal("初勝利", list.ScrollGrid.transform.Find("Contents0").GetComponent<Menu_ExaSuccessAchiveDragContents>().title.text);
			Assert.Empty(errors);
			success.SendMessage("ClickAchiveNext");
			Engine.Frames(3);
			Assert.Contains("MainMenu", UnityEngine.SceneManagement.SceneManager.LoadedSceneNames);
		}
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

	// The main menu, then the quest map's endless entry: the entrance, then its top with the two towers.
	static void OpenEndlessTop(GameWorld w)
	{
		StartMenuFor(w);
		w.Reply("endless/entrance", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new Dictionary<string, object> {
			{ "stat", new Dictionary<string, object> { { "eid", 1 }, { "use_gid", 1 }, { "title", "塔" }, { "title_pict_name_omote", "a" }, { "title_pict_name_ura", "b" },
				{ "start_date", "2026-12-01 00:00:00" }, { "end_date", "2026-12-31 23:59:59" }, { "end", 0 }, { "end_time", "あと18日" }, { "description_a", "表" }, { "description_b", "裏" } } },
			{ "entry", new Dictionary<string, object> { { "n_side", 0 }, { "n_block", 0 }, { "n_floor", 0 }, { "m_block_omote", 0 }, { "m_floor_omote", 0 }, { "m_block_ura", 0 }, { "m_floor_ura", 0 },
				{ "entry", 0 }, { "side_open", 0 }, { "avoid_open", 0 }, { "skip_avoid_open", 0 }, { "bonus_playing", 0 } } },
			{ "eP", 100 }, { "entry_ep", 10 } } } });

		MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Quest, -5, null, true);
		w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_EndlessTop>() != null);
	}

	[Fact]
	public void Endless_MissionsListTheirRewardsAndWhatIsDone()
	{
		using (GameWorld w = new GameWorld())
		{
			OpenEndlessTop(w);
			w.Reply("endless/get_mission_list", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new object[] {
				new Dictionary<string, object> { { "rid", 0 }, { "item", "個人ミッション" } }, new Dictionary<string, object> { { "rid", 1 }, { "item", "ランキング" } } } } });
			Dictionary<string, object> mission = new Dictionary<string, object> { { "id", 5 }, { "title", "10F到達" }, { "conditions_text", "10Fに到達" }, { "reward_text", "eP x10" },
				{ "description", "" }, { "reward_category", 15 }, { "reward_item_id", 0 }, { "reward_quantity", 10 }, { "reward_script", null } };
			Dictionary<string, object> twoRewards = new Dictionary<string, object>(mission) { ["id"] = 6, ["title"] = "20F到達",
				["reward_script"] = "[{\"t\":\"eP x20\",\"c\":15,\"i\":0,\"q\":20},{\"t\":\"ギル\",\"c\":1,\"i\":0,\"q\":500}]" };
			w.Reply("endless/get_mission_personal_data", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new Dictionary<string, object> {
				{ "reward", new object[] { mission, twoRewards } }, { "achieve", new object[] { new Dictionary<string, object> { { "achieve_id", 5 } } } } } } });

			// The entrance's mission button, then the personal missions.
			Menu_Endless.GoMyself.SendMessage("startMissionList");
			w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_EndlessMissionList>() != null);
			Menu_EndlessMissionList list = UnityEngine.Object.FindObjectOfType<Menu_EndlessMissionList>();
			Assert.Equal("個人ミッション", list.ScrollGrid.transform.Find("Contents0").GetComponent<Menu_EndlessMissionListDragContents>().listName.text);
			list.OnClick(0);
			w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_EndlessMissionData>() != null);
			// A reward script gives one row a reward; the mission done is marked.
			Assert.Equal(3, Menu_Endless.rewardList.Count);
			Assert.Equal(new[] { true, false, false }, Menu_Endless.rewardList.Select(r => r.isClear).ToArray());
			Assert.Equal("ギル", Menu_Endless.rewardList[2].reward_text);
			Engine.Frames(3);
			Menu_EndlessMissionData data = UnityEngine.Object.FindObjectOfType<Menu_EndlessMissionData>();
			Assert.Equal("10F到達", data.gridObj.transform.Find("Contents0").GetComponent<Menu_EndlessMissionDataDragContents>().title.text);
		}
	}

	[Fact]
	public void Endless_RankingsListThenTheTopRowsWithTheirParty()
	{
		using (GameWorld w = new GameWorld())
		{
			OpenEndlessTop(w);
			w.Reply("endless/get_ranking_list", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new object[] {
				new Dictionary<string, object> { { "ranking_id", 3 }, { "name", "最高到達階" }, { "unit", "F" }, { "chk_column", "floor" } } } } });
			w.Reply("endless/get_ranking_data", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new Dictionary<string, object> {
				{ "rankDat", new object[] { new Dictionary<string, object> { { "uid", 5 }, { "data", 52 }, { "order_num", 1 } } } },
				{ "name", new object[] { "トップ" } }, { "party", new object[] { new object[] { new Dictionary<string, object> { { "id", "c1" }, { "cid", 7 }, { "lv", 1 } } } } },
				{ "makeday", "12/13 12:00" }, { "slide_max", 100 }, { "row_max", 50 } } } });

			// The entrance's ranking button, the list, then the first ranking.
			Menu_Endless.GoMyself.SendMessage("startRankingList");
			w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_EndlessRankingList>() != null);
			UnityEngine.Object.FindObjectOfType<Menu_EndlessRankingList>().ClickListItem(0);
			w.FramesUntil(() => UnityEngine.Object.FindObjectOfType<Menu_EndlessRankingTopData>() != null);
			Engine.Frames(3);
			Assert.Equal("3", w.Server.Requests.Last(r => r.Path.EndsWith("endless/get_ranking_data")).Fields["ranking_id"]);
			Menu_EndlessRankingTopData row = UnityEngine.Object.FindObjectOfType<Menu_EndlessRankingTopData>();
			Assert.Equal("トップ", row.userName.text);
			Assert.Equal("52F", row.point.text);
			Assert.True(row.charaDat[0].activeSelf);
			Assert.False(row.charaDat[1].activeSelf);
		}
	}

	[Fact]
	public void Endless_TopFromTheQuestMenuShowsTheEntrance()
	{
		using (GameWorld w = new GameWorld())
		{
			OpenEndlessTop(w);
			Assert.True(Menu_PartyScript.IsEndless);
			Assert.Equal(100, MenuCommon.UserPoint.FriendPoint);
			Assert.Equal(10, Menu_Endless.entryEp);
			Assert.False(Menu_Endless.statusData.side_open);
			Assert.False(Menu_Endless.statusData.entry);

			// The front tower: the entrance is asked again for that side.
			Menu_Endless.stage_side = 1;
			UnityEngine.Object.FindObjectOfType<Menu_EndlessTop>().SendMessage("Click_Omote");
			w.FramesUntil(() => w.Server.Requests.Count(r => r.Path.EndsWith("endless/entrance")) == 2);
			Assert.Equal(0, Menu_Endless.stage_side);
		}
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
	public void Endless_WonBattleGoesOnToTheNextFloor()
	{
		using (GameWorld w = new GameWorld())
		{
			OpenEndlessTop(w);
			StartEndlessBattle();
			w.Reply("endless/battle_end", new Dictionary<string, object> { { "returnData", new Dictionary<string, object>
				{ { "status", 4 }, { "ep", 90 }, { "quest", new Dictionary<string, object> { { "item", "[]" } } } } } });
			w.Reply("endless/next_battle", new Dictionary<string, object> { { "returnData", new Dictionary<string, object>
				{ { "status", 1 }, { "ep", 60 }, { "e_stat", new Dictionary<string, object> { { "n_floor", 13 } } } } } });

			// The battle won: its end offers the next battle, which climbs a floor.
			QuestEndlessProc proc = new GameObject("QuestEndlessProc").AddComponent<QuestEndlessProc>();
			Engine.Frames(2);
			proc.Click_Next();
			w.FramesUntil(() => w.Server.Requests.Any(r => r.Path.EndsWith("endless/battle_end")));
			Engine.Frames(60);
			Assert.Equal("3", w.Server.Requests.Last(r => r.Path.EndsWith("endless/battle_end")).Fields["stat"]);
			Menu_EndlessNextBattle.GetInstance().SendMessage("ClickNextBattle");
			w.FramesUntil(() => proc.GetState() == Menu_EndlessNextBattle.eNextStatus.NEXT_BATTLE);
			Assert.Equal("1", w.Server.Requests.Last(r => r.Path.EndsWith("endless/next_battle")).Fields["stat"]);
			Assert.Equal(13, Menu_Endless.statusData.n_floor);
			Assert.Equal(60, MenuCommon.UserPoint.FriendPoint);
		}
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
	public void Endless_RetireSendsTheBattleLogAndReadsTheFloorMap()
	{
		using (GameWorld w = new GameWorld())
		{
			StartEndlessBattle();
			w.Reply("endless/battle_end", new Dictionary<string, object>
			{
				{ "returnData", new Dictionary<string, object>
				{
					{ "status", 2 },
					{ "ep", 90 },
					{ "get_ep", 5 },
					{ "quest", new Dictionary<string, object> { { "item", "[]" } } },
					{ "friend_floor", new object[] { new Dictionary<string, object> { { "name", "フレンド" }, { "floor", 35 }, { "cid", 7 } } } },
					{ "reward_not_achived", new object[] { new Dictionary<string, object>
						{ { "floor", 40 }, { "reward_script", null }, { "reward_text", "eP x10" }, { "reward_category", 15 }, { "reward_item_id", 0 }, { "reward_quantity", 10 } } } },
				} },
			});

			// The quest's endless buttons: retire.
			QuestEndlessProc proc = new GameObject("QuestEndlessProc").AddComponent<QuestEndlessProc>();
			Engine.Frames(2);
			proc.Click_Retire();
			w.FramesUntil(() => proc.GetState() == Menu_EndlessNextBattle.eNextStatus.RETIRE);

			Assert.True(Menu_EndlessEnd.isReturn);
			Assert.Equal(90, MenuCommon.UserPoint.FriendPoint);
			Assert.Equal(5, QuestResData.eP);
			Assert.Equal(35, Assert.Single(Menu_Endless.floorMapFriendList).floor);
			Assert.Equal("eP x10", Assert.Single(Menu_Endless.floorMapAchievedDic[40].rewardList).reward_text);

			// The battle log: break gauge, four mementos, then one record per turn, in order.
			GameServer.GameServerStandIn.ReceivedRequest req = w.Server.Requests.Last(r => r.Path.EndsWith("endless/battle_end"));
			Assert.Equal("2", req.Fields["stat"]);
			string json = AESCrypt.DecryptString(req.Fields["battlelog"], Encoding.UTF8.GetString(Utility.getByte(1)));
			Dictionary<string, object> log = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(json);
			Assert.Equal("1,600,5,0,0,10,0,0,", log["break"]);
			Assert.Equal(4, ((string[])log["mement"]).Length);
			string[] turns = (string[])log["turn_data"];
			Assert.Equal(2, turns.Length);
			Assert.StartsWith("100,0,0,0,0,7,0,", turns[0]);
			Assert.StartsWith("250,0,0,0,0,8,0,", turns[1]);
			Assert.EndsWith(",500_300,", turns[1]);
			// No memoria in the party: no character records.
			Assert.False(log.ContainsKey("u_charaDat"));
		}
	}

	[Fact]
	public void Endless_EndSceneShowsTheFloorsThenATapGoesBackToTheMenu()
	{
		Menu_Endless.lastFloor = new Menu_Endless.LastFloor { floorNum = "35", maxFloorNum = "52" };
		Menu_Endless.achieveList.Clear();
		Menu_Endless.achieveList.Add(new Menu_Endless.RewardData { title = "30F到達" });
		Menu_EndlessEnd.isReturn = true;
		MenuCommon.isGotoEndless = false;

		// The root SeqList makes for the "Endless_End" scene.
		Menu_EndlessEnd end = new GameObject("Menu_EndlessEnd").AddComponent<Menu_EndlessEnd>();
		Engine.Frame();
		Assert.Equal("帰還", end.ulTitle.text);
		Assert.Equal("35F", end.ulFloor.text);
		Assert.Equal("52F", end.ulMaxFloor.text);
		Assert.Contains("30F到達", end.ulAchieve.text);

		Input.SetMouse(Vector3.zero, true);
		Engine.Frame();
		Input.SetMouse(Vector3.zero, false);
		Engine.Frames(2);
		Assert.True(MenuCommon.isGotoEndless);
		Assert.Contains("MainMenu", UnityEngine.SceneManagement.SceneManager.LoadedSceneNames);

		// A party that fell is told so.
		Menu_EndlessEnd.isReturn = false;
		Menu_EndlessEnd fell = new GameObject("Menu_EndlessEnd").AddComponent<Menu_EndlessEnd>();
		Engine.Frame();
		Assert.Equal("全滅", fell.ulTitle.text);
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
		for (int i = 0; i < 5; i++)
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


