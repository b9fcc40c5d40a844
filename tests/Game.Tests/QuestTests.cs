using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Analize;
using Master;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests and the battle: a battle turn from the quest scene to its result, damage rules, the
/// break gauge, the party HP, buffs and debuffs, the party ability states and the drop reply.
/// </summary>
[Collection("engine")]
public class QuestTests
{
	static GameResData.CharaStatus Status(float atk, float def)
	{
		GameResData.CharaStatus st = new GameResData.CharaStatus();
		st.enable = true;
		st.atk = atk;
		st.def = def;
		st.maxHp = 1000;
		st.hp = 1000;
		st.damageLimit = DamageController.DAMAGE_MAX;
		return st;
	}

	static GameObject Chara(GameResData.CharaStatus st, bool isPlayer)
	{
		GameObject obj = new GameObject(isPlayer ? "player" : "enemy");
		BattleCharaCommon c = obj.AddComponent<BattleCharaCommon>();
		c.Initialize(st, 0, obj);
		c.SetCharacterType(isPlayer);
		return obj;
	}

	static void NewQuest()
	{
		Engine.Reset();
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestResData.partyBonus = new QuestResData.PartyBonusData();
		GameResData.leaderSkill = new GameResData.LeaderSkillBonus();
		GameResData.leaderSkill.Initialize();
	}

	//== Jobs from the host start, on the served replies and master (data/server) ==

	// Host commands, each typed once the menu is idle and its object is there.
	internal static void Do(GameWorld world, params string[] commands)
	{
		foreach (string command in commands)
		{
			string[] words = command.Split(' ');
			world.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null
				&& (words.Length < 2 || words[0] == "frames" || GameObject.Find(words[1]) != null), 40);
			world.Host(command, "frames 5");
		}
	}

	// The host start of a device (past the tutorial, or new): the title, the user's creation, the
	// download, the login bonus closed.
	internal static GameWorld BootHost(bool pastTutorial = true)
	{
		GameWorld world = new GameWorld();
		// A login bonus an earlier test left unshown (a new process starts without it).
		MenuCommon.DispDailyBonus = MenuCommon.DispFestaBonus = false;
		world.Served();
		if (pastTutorial) File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Program.LoadFirstScene(null);
		Do(world, "click StartButton", "send NameInput OnInput Tester", "click NameOKButton");
		if (pastTutorial) Do(world, "send Menu_DailyBonus pushWindowOK");
		return world;
	}

	// The party's route: weapon w1 to memoria c1, c1 into the party's leader slot.
	internal static void SetLeader(GameWorld world)
	{
		Do(world, "click FooterButton2", "click TopItem1", "click CatalogItem0", "click QuickMenuObject/StatusButton", "click Slot_0", "click CatalogItem0");
		Do(world, "click mMenuBackButton", "click mMenuBackButton", "click TopItem0", "click Plate_0", "click CatalogItem0");
		world.FramesUntil(() => MenuCommon.UserUnit.getCurrentParty().chara[0] == "c1");
	}

	// The quest route to quest 2 of map 10 and its guest, into the quest scene's first board.
	internal static QuestionController StartQuest(GameWorld world)
	{
		Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem0 guestClick", "click QuestStartButton");
		return NextBoard(world);
	}

	// Waits for a new board that takes input.
	internal static QuestionController NextBoard(GameWorld world)
	{
		QuestionController question = null;
		world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable() && !question.IsComplate(), 40);
		return question;
	}

	// The board's answer, clicked cell by cell.
	internal static void Solve(GameWorld world, QuestionController question)
	{
		for (int y = 0; y < question.prs.Height; y++)
		{
			for (int x = 0; x < question.prs.Width; x++)
			{
				if (question.prs.IsAnswerNuri(x, y)) world.Host("click Cell" + x + "_" + y);
			}
		}
	}

	internal static GameServer.GameServerStandIn.ReceivedRequest LastRequest(GameWorld world, string path)
	{
		List<GameServer.GameServerStandIn.ReceivedRequest> requests = new List<GameServer.GameServerStandIn.ReceivedRequest>(world.Server.Requests);
		return requests.FindLast(r => r.Path.EndsWith(path));
	}

	static string WindowText()
	{
		return MainMenuScript.mainMenuScript.mMenuWindowOK.GetComponentInChildren<UILabel>().text;
	}

	[Fact]
	public void Job_QuestStartFromTheListRefusedWithoutALeaderOrStaminaThenIntoTheQuestScene()
	{
		using (GameWorld world = BootHost())
		{
			// No leader yet: the party's start is refused and nothing is sent.
			Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem0 guestClick", "click QuestStartButton");
			Assert.Equal("Set a party leader first.", WindowText());
			Assert.DoesNotContain(world.Server.Requests, r => r.Path.EndsWith("quest/start"));
			Do(world, "click OKButton/Button1");

			SetLeader(world);
			Assert.Equal(20, MenuCommon.UserCore.Stamina);
			// A quest that costs more than the stamina maximum is refused at its information.
			world.Reply("quest/getinfomation", D("quest", D("name", "Quest", "stamina", 25, "battle_num", 2)));
			Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject");
			Assert.Equal("This quest can't be taken on.", WindowText());
			Do(world, "click OKButton/Button1");

			// The served information (stamina 5): the guest, the party, the start.
			world.Served();
			QuestionController question = StartQuest(world);
			GameServer.GameServerStandIn.ReceivedRequest start = LastRequest(world, "quest/start");
			Assert.Equal("2", start.Fields["lv"]);
			Assert.Equal("g1", start.Fields["guest_char_id"]);
			Assert.Equal(15, MenuCommon.UserCore.Stamina);
			Assert.Equal(2, GameResData.questBattleData.Length);
			Assert.Equal("c1", GameResData.player[0].id);
			Assert.True(GameResData.player[4].enable);
			Assert.NotNull(question.prs);
		}
	}

	// Plays the board in play and waits for the next one (or the last monster's fall).
	internal static void Turn(GameWorld world, QuestionController question)
	{
		Solve(world, question);
		world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate() || GameResData.enemy[0].hp == 0 && GameResData.enemy[0].kind == 1, 40);
	}

	[Fact]
	public void Job_TheBattleByCellClicksWithTheLeaderSkillAndAnAbilityThroughTwoWavesToTheResult()
	{
		using (GameWorld world = BootHost())
		{
			SetLeader(world);
			// The guest's inte at 80 (the README's copy of data/server): its Fire strikes for 80.
			string guest = Path.Combine(world.Folder, "server", "guest", "get_guest_user.json");
			File.WriteAllText(guest, File.ReadAllText(guest).Replace("\"inte\":50", "\"inte\":80"));
			QuestionController question = StartQuest(world);
			// The leader's skill (HP +20%) on the party's HP: c1 with its weapon, 350, and the guest, 250.
			Assert.Equal(720, HpController.GetNowHp());
			// Wave 1 (HP 300): the leader (str 100) and the guest (60) strike at the power memento's
			// 150%; the monster's blow (atk 30) too.
			Turn(world, question);
			Assert.Equal(60f, GameResData.enemy[0].hp);
			Assert.Equal(675, HpController.GetNowHp());
			// Its filled panels charged the guest's ability (Fire, 3 panels).
			Assert.True(GameResData.player[4].abilityData[0].isReady);
			// On the next board, before it is solved, the guest's place opens its window and its Fire
			// fells wave 1: the board takes input again under the boss of wave 2 (HP 600).
			question = NextBoard(world);
			world.Host("click Chara4", "click UseButton");
			world.FramesUntil(() => GameResData.enemy[0].kind == 1, 40);
			question = NextBoard(world);
			Assert.False(GameResData.player[4].abilityData[0].isReady);
			Assert.Equal(600f, GameResData.enemy[0].hp);
			Turn(world, question);
			Assert.Equal(360f, GameResData.enemy[0].hp);
			Assert.Equal(675, HpController.GetNowHp());
			// Under half its HP, its operation strikes twice (2 x 40 x 150%).
			Turn(world, question);
			Assert.Equal(120f, GameResData.enemy[0].hp);
			Assert.Equal(555, HpController.GetNowHp());
			Turn(world, question);
			Assert.Equal(0f, GameResData.enemy[0].hp);

			// The clear waits for a tap; the result sends the quest's clear with both waves' gil and
			// element. Its error reply asks for a retry, which the served reply answers.
			world.Reply("quest/clear", D("returnCode", 0));
			world.FramesUntil(() => { world.Host("tap"); return GameWorld.Scenes.Contains("QuestClear"); });
			world.FramesUntil(() => GameObject.Find("UtilityWindow/Button1") != null);
			Assert.Equal("Communication failed. Try again.", GameObject.Find("UtilityWindow/TextFont").GetComponent<UILabel>().text);
			world.Served();
			world.Host("click UtilityWindow/Button1");
			QuestClearMain result = UnityEngine.Object.FindObjectOfType<QuestClearMain>();
			world.FramesUntil(() => result.labelGil.text != "");
			GameServer.GameServerStandIn.ReceivedRequest clear = LastRequest(world, "quest/clear");
			Assert.Equal("50", clear.Fields["gil"]);
			Assert.Equal("1,0,0,0,0,0", clear.Fields["element"]);
			// The result shows them and the reply's drop; the user's values are the reply's.
			Assert.Equal("50", result.labelGil.text);
			Assert.Equal("1", result.labelElement[0].text);
			Assert.Equal("Sword x1", result.labelItem[0].text);
			Assert.Equal(1050, MenuCommon.UserPoint.Gil);
			Assert.Equal(4, MenuCommon.UserPoint.Element[0]);
			Assert.Equal(1, MenuCommon.UserItem.PossData["w4"].Iid);
			world.Host("tap");
			world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuScript>() != null);
		}
	}

	[Fact]
	public void Job_TheEscapeGuestsPremiumSkillRunsAwayAfterARetriedErrorReply()
	{
		using (GameWorld world = BootHost())
		{
			SetLeader(world);
			world.Reply("quest/tonzura", D("returnCode", 0));
			Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem1 guestClick", "click QuestStartButton");
			// A board without misses fills the guest's gauge (its 10 lines x 2, the skill's 20); the
			// party bar's premium button then casts the escape.
			Turn(world, NextBoard(world));
			world.Host("send AttributeChara OnPremiumSkillBtn");
			world.FramesUntil(() => GameObject.Find("UtilityWindow/Button1") != null);
			Assert.Equal("Communication failed. Try again.", GameObject.Find("UtilityWindow/TextFont").GetComponent<UILabel>().text);
			Assert.Equal("Opening", GameWorld.Scenes[GameWorld.Scenes.Count - 1]);

			// The retry asks again; the served reply lets the party run, and the quest's save ends.
			world.Served();
			world.Host("click UtilityWindow/Button1");
			world.FramesUntil(() => GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "MainMenu");
			Assert.Equal(2, new List<GameServer.GameServerStandIn.ReceivedRequest>(world.Server.Requests).FindAll(r => r.Path.EndsWith("quest/tonzura")).Count);
			Assert.False(SaveLoadUtility.LoadBinary<ResumeData.BattleResume>(ResumeData.QuestBattleResumeDataFileName, UserData.SaveDataCryptoKey).IsPlaying);
		}
	}

	// Plays the tutorial quest now in the scene: its messages read, its boards clicked, its clear
	// and result tapped through to the menu's next message.
	static void PlayTutorialQuest(GameWorld world)
	{
		world.FramesUntil(() =>
		{
			if (TutorialCommon.IsActive()) world.Host("click TutorialCommon/Next");
			QuestionController question = UnityEngine.Object.FindObjectOfType<QuestionController>();
			if (question != null && question.prs != null && question.IsInputEnable() && !question.IsComplate()) Solve(world, question);
			if (GameResData.enemy[0] != null && GameResData.enemy[0].hp == 0) world.Host("tap");
			return UnityEngine.Object.FindObjectOfType<QuestClearMain>() != null;
		}, 60);
		world.Host("tap");
		world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuScript>() != null && TutorialCommon.IsActive(), 40);
	}

	static string TutorialText()
	{
		return GameObject.Find("TutorialCommon/Message").GetComponent<UILabel>().text;
	}

	[Fact]
	public void Job_TheTutorialsFirstQuestIsRefusedOnANewDeviceThenWithALeaderItsQuestsRunToStep9()
	{
		using (GameWorld world = BootHost(false))
		{
			// A new device: step 0's message, the tutorial map's first quest, its party: no leader.
			world.FramesUntil(() => TutorialCommon.IsActive());
			Do(world, "click TutorialCommon/Next", "click MapItem-999", "click QuestItem1", "click mQuestNextButtonObject", "click QuestStartButton");
			Assert.Equal("Set a party leader first.", WindowText());
			Assert.Equal(0, MenuCommon.Tutorial2.Progress);
			Do(world, "click OKButton/Button1");

			// The test gives the user a leader (no reply of the tutorial does): quest 1 is step 5,
			// its result 6; the script's board and messages run in it.
			MenuCommon.UserUnit.PossData["c1"] = new u_character { Id = "c1", Cid = 1, Lv = 1, Hp = 300, Str = 80 };
			MenuCommon.UserUnit.getCurrentParty().chara[0] = "c1";
			Do(world, "click QuestStartButton");
			world.FramesUntil(() => GameWorld.Scenes.Contains("Opening"), 40);
			Assert.Equal(5, MenuCommon.Tutorial2.Progress);
			Assert.True(GameResData.questData.isTutorialQuest);
			QuestionController question = null;
			world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.prs != null);
			Assert.False(question.prs.IsAnswerNuri(2, 2));		// Mondai/Pict_Debug00: a frame
			PlayTutorialQuest(world);
			Assert.Equal(6, MenuCommon.Tutorial2.Progress);
			Assert.Equal("Tutorial 6_0", TutorialText());
			world.Host("click TutorialCommon/Next");

			// Quests 2 and 3 at steps 6 and 7 take the guest; the guest choice shows its step's block 5.
			for (int lv = 2; lv <= 3; lv++)
			{
				int step = MenuCommon.Tutorial2.Progress;
				Do(world, "click MapItem-999", "click QuestItem" + lv, "click mQuestNextButtonObject");
				world.FramesUntil(() => GameObject.Find("GuestItem0") != null && TutorialCommon.IsActive());
				Assert.Equal("Tutorial " + step + "_5", TutorialText());
				world.Host("click TutorialCommon/Next");
				Do(world, "send GuestItem0 guestClick", "click QuestStartButton");
				world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<QuestMain>() != null, 40);
				Assert.Equal(lv == 2 ? 6 : 8, MenuCommon.Tutorial2.Progress);
				Assert.Equal("g1", LastRequest(world, "quest/start").Fields["guest_char_id"]);
				PlayTutorialQuest(world);
			}
			Assert.Equal(9, MenuCommon.Tutorial2.Progress);
			Assert.Equal("Tutorial 9_0", TutorialText());
			Do(world, "frames 1");		// the menu's requests end with the test
		}
	}

	//== Rules the jobs rest on ==

	// The master tables the download brings, empty (the previous ones are kept for EndQuest).
	static Dictionary<PropertyInfo, object> EmptyMaster()
	{
		Dictionary<PropertyInfo, object> saved = new Dictionary<PropertyInfo, object>();
		foreach (PropertyInfo p in typeof(MasterData).GetProperties(BindingFlags.Public | BindingFlags.Static))
		{
			if (!p.CanWrite || !p.PropertyType.IsGenericType) continue;
			saved[p] = p.GetValue(null);
			p.SetValue(null, Activator.CreateInstance(p.PropertyType));
		}
		MasterData.BattlePictlogicaData = null;		// the default puzzle sizes
		MasterData.PictNgQuestionData = null;
		MasterData.BattleMementoData = null;		// the default heal rates
		MasterData.BattleBreakGaugeData = new m_battle_break_gauge();
		return saved;
	}

	// Puts back what the quest changed for the tests that follow (the master tables, the party).
	static void EndQuest(Dictionary<PropertyInfo, object> saved)
	{
		if (saved != null) foreach (KeyValuePair<PropertyInfo, object> p in saved) p.Key.SetValue(null, p.Value);
		foreach (GameResData.CharaStatus st in GameResData.player) st.Initialize();
		GameResData.partyNum = 0;
		GameResData.questBattleData = null;
	}

	static Dictionary<string, object> D(params object[] kv)
	{
		Dictionary<string, object> d = new Dictionary<string, object>();
		for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
		return d;
	}

	// The main menu of a user past the tutorial, with the server's replies for its start.
	static void MenuUser(GameWorld world)
	{
		MenuCommon.InitUserData(false);
		MenuCommon.Tutorial2.Progress = 11;
		MenuCommon.DispInitInformation = MenuCommon.DispDailyBonus = MenuCommon.DispFestaBonus = false;
		Menu_CollaboRewardScript.RewardList = null;
		Menu_PartyScript.IsEndless = Menu_PartyScript.IsExabattlia = Menu_PartyScript.IsChocoboDungeon = false;
		for (int key = 0; key < 160; key++) MenuCommon.WindowTextDataDict[key] = MenuCommon.ActivityTextDataDict[key] = "text" + key;
		world.Reply("exabattlia/check_open", D("returnCode", 9));
		world.Reply("login_bonus/get", D("returnCode", 9));
		world.Reply("mail/check", D("returnCode", 0));
	}

	// Waits until the menu takes a tap (no request or body change running), then taps.
	static GameObject WhenIdle(GameWorld world, string name)
	{
		world.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null && GameObject.Find(name) != null);
		return GameObject.Find(name);
	}

	// The entries of the quest screen's list, in order.
	static string[] ListNames()
	{
		Transform list = Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>().itemParent.transform;
		List<string> names = new List<string>();
		foreach (Transform item in list) names.Add(item.name);
		return names.ToArray();
	}

	[Fact]
	public void QuestScreen_CategoriesOpenPeriodsEventEntriesCoOpAndDailyMission()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = EmptyMaster();
				MenuUser(world);
				MenuCommon.UserCore.Rank = 30;
				world.Reply("exabattlia/check_open", D("returnCode", 1, "retutnData", D("exa", D("bef", 0, "open_flg", 1), "chocobo", D("open_flg", 1))));
				world.Reply("daily_quest/check", D("returnCode", 1, "state", 2));
				DateTime now = DateTime.Now;
				int today = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
				MasterData.QuestRData[1] = new m_quest { Gid = 10, Lv = 1, GTitle = "Field" };
				MasterData.QuestSData[2] = new m_quest { Gid = 30, Lv = 1, GTitle = "Today", LimitedType = today };
				MasterData.QuestSData[3] = new m_quest { Gid = 31, Lv = 1, GTitle = "Tomorrow", LimitedType = today % 7 + 1 };
				MasterData.QuestSData[4] = new m_quest { Gid = 32, Lv = 1, GTitle = "Over", LimitedType = 9, LimitedEnd = now.AddDays(-1) };
				MasterData.QuestSData[5] = new m_quest { Gid = 33, Lv = 1, GTitle = "Gil", LimitedType = 10 };
				MasterData.QuestSData[6] = new m_quest { Gid = 34, Lv = 1, GTitle = "CoOp", MultiPlayerNum = 4 };
				SeqList.MainMenu.EntryLoading();

				// Normal: the open events, the daily and the other missions, then the normal maps.
				WhenIdle(world, "MapItem10");
				Assert.Equal(new[] { "MapItem-1", "MapItem-8", "MapItem-3", "MapItem-4", "MapItem10" }, ListNames());
				// Special: today's map and the co-op group; the day's other maps and an ended period stay out.
				Do(world, "click mQuestTabObject/Special");
				WhenIdle(world, "MapItem30");
				Assert.Equal(new[] { "MapItem30", "MapItem-7" }, ListNames());
				Assert.Equal(34, GameObject.Find("MapItem-7").GetComponent<MultiQuestInfo>().multiQuestGroup);
				Do(world, "click mQuestTabObject/Gil");
				WhenIdle(world, "MapItem33");
				Assert.Equal(new[] { "MapItem33" }, ListNames());

				// The daily mission entry shows the mission's banner in the state the check replies.
				Do(world, "click mQuestTabObject/Normal");
				Do(world, "click MapItem-3");
				DailyMissionBanner banner = Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>().dailyMissionBanner;
				world.FramesUntil(() => banner.gameObject.activeSelf);
				Assert.Equal(Menu_DailyQuest.DailyQuestState.Accept, Menu_DailyQuest.State);
				Assert.Equal("ミッション進行中", banner.BalloonLabel.text);
				Assert.Empty(ListNames());
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	[Fact]
	public void PartyStatus_AbilitiesAddTheirBonusesAndShareOneCommandPerAbilityAndCount()
	{
		Dictionary<PropertyInfo, object> saved = EmptyMaster();
		try
		{
			NewQuest();
			MenuCommon.InitUserData(false);
			Menu_PartyScript.IsChocoboDungeon = false;
			Menu_GuestSelectScript.guestDataInit();
			MasterData.UnitCharacterData[1] = new m_unit_character { Id = 1, Cid = 1, Gid = 1, DefWeapon = 1, StrMul = 2 };
			MasterData.UnitWeaponData[1] = new m_unit_weapon { Id = 1, Critical = 5 };
			MasterData.UnitAbilityData[2001] = new m_unit_ability { Id = 2001, InvocCount = 3, StrRate = 10, Name = "Fire" };
			MasterData.UnitAbilityData[2002] = new m_unit_ability { Id = 2002, Attr1 = 1, Def = 5, DefRate = 50 };
			foreach (string id in new[] { "a", "b" })
			{
				MenuCommon.UserUnit.PossData[id] = new u_character { Id = id, Cid = 1, Hp = 100, Str = 100, Def = 10 };
				MenuCommon.UserItem.PossData[id + "1"] = new u_item { Id = id + "1", Iid = 2001, Kind = 2, OwnerId = id, EquipSlot = 1 };
			}
			MenuCommon.UserItem.PossData["a2"] = new u_item { Id = "a2", Iid = 2002, Kind = 2, OwnerId = "a", EquipSlot = 2 };
			u_user_party party = MenuCommon.UserUnit.getCurrentParty();
			party.chara[0] = "a";
			party.chara[1] = "b";
			MainMenuScript.QuestPartyUpdate(false);

			// Both carry Fire three times: one command for the party, a set slot each.
			Assert.Single(GameResData.abilityDataList);
			Assert.Equal("Fire", GameResData.player[1].abilityData[0].data.name);
			Assert.Equal(3, GameResData.player[0].abilityData[0].invocSet);
			// A passive ability adds its attribute and its defence, the rate on the whole defence.
			Assert.False(GameResData.player[0].abilityData[1].isSet);
			Assert.True(GameResData.player[0].abilityData[1].isEquip);
			Assert.Equal(1, GameResData.player[0].atkAttribute[0]);
			Assert.Equal(22.5f, GameResData.player[0].def);
			// Str rate on the memoria's own str, then the job's multiplier: (100 + 10) * 2.
			Assert.Equal(220f, GameResData.player[0].atk);
			Assert.Equal(5, GameResData.player[0].critical);
			Assert.Equal(3, QuestResData.equipAbilityNum);
			Assert.False(GameResData.player[2].enable);
			Assert.False(GameResData.player[4].enable);
		}
		finally
		{
			EndQuest(saved);
		}
	}

	[Fact]
	public void Damage_DefenceWeakElementMissAndLimit()
	{
		NewQuest();
		GameObject atk = Chara(Status(200, 0), true);
		GameResData.CharaStatus tagSt = Status(0, 100);
		GameObject tag = Chara(tagSt, false);

		// 200 * 100 / (100 + 100) = 100, no critical with critical 0.
		DamageController.DamageData d = DamageController.CalcDamageNum(atk, tag, 1f, false);
		Assert.Equal(100, d.damageNum);
		Assert.Equal(DamageController.eDamageResultType.normal, d.param);

		// A fire attack on a fire-weak target doubles and is reported weak.
		atk.GetComponent<BattleCharaCommon>().GetStatus().atkAttribute = new int[] { 1, 0, 0, 0, 0, 0, 0, 0 };
		tagSt.weakAttribute[0] = 1;
		d = DamageController.CalcDamageNum(atk, tag, 1f, false);
		Assert.Equal(200, d.damageNum);
		Assert.Equal(DamageController.eDamageResultType.weak, d.param);
		Assert.True(d.element[0]);

		// The limit caps, and blindness of 100% always misses with -1.
		atk.GetComponent<BattleCharaCommon>().GetStatus().damageLimit = 150;
		Assert.Equal(150, DamageController.CalcDamageNum(atk, tag, 1f, false).damageNum);
		atk.GetComponent<BattleCharaCommon>().GetStatus().hitDown = 100;
		d = DamageController.CalcDamageNum(atk, tag, 1f, false);
		Assert.True(d.isMiss);
		Assert.Equal(-1, d.damageNum);
	}

	[Fact]
	public void BreakGauge_FillsBreaksForThreeTurnsAndResumes()
	{
		NewQuest();
		BreakGauge gauge = new GameObject("BreakGauge").AddComponent<BreakGauge>();
		gauge.Initialize();
		Assert.False(BreakGauge.IsBreakActive());
		Assert.Equal(100f, gauge.GetBreakNum());

		gauge.AddGauge(0.6f, 0f, 1f, true);
		Assert.Equal(60f, gauge.GetGaugeNum(), 3);
		// A limit skill (isSkill false) adds nothing.
		gauge.AddGauge(0.6f, 0f, 1f, false);
		Assert.False(BreakGauge.IsBreakActive());
		gauge.AddGauge(0.6f, 0f, 1f, true);
		Assert.True(BreakGauge.IsBreakActive(true));
		Assert.False(BreakGauge.IsBreakActive(false));

		gauge.SetBreakActive(true);
		Assert.True(gauge.IsBreak());
		Assert.Equal(BreakGauge.BREAK_START_NUM, gauge.GetBreakNum());
		gauge.AddBreak(0.25f);
		Assert.Equal(BreakGauge.BREAK_START_NUM + 25f, gauge.GetBreakNum(), 3);

		for (int i = 0; i < BreakGauge.BREAK_TURN - 1; i++) gauge.SetBreakActive(false);
		Assert.True(gauge.IsBreak());
		gauge.SetBreakActive(false);
		Assert.False(gauge.IsBreak());
		Assert.Equal(0f, BreakGauge.GetBreakRate());

		// QuestDataSave stores gaugeNum (gauge %) and gaugeRate (break multiplier).
		QuestResData.resumeBattle.gaugeNum = 40f;
		QuestResData.resumeBattle.isBreak = true;
		QuestResData.resumeBattle.gaugeRate = 180f;
		gauge.ResumeBreakCheck();
		Assert.True(gauge.IsBreak());
		Assert.Equal(180f, gauge.GetBreakNum());
		Assert.Equal(40f, gauge.GetGaugeNum(), 3);
	}

	[Fact]
	public void PartyHp_DamageHealOverHealAndRateDamage()
	{
		NewQuest();
		HpController hp = new GameObject("Hp").AddComponent<HpController>();
		HpController.SetPlayerHp(1000, 200);
		Assert.Equal(1000, HpController.GetNowHp());

		hp.SetDamage(300, false);
		Assert.Equal(700, HpController.GetNowHp());
		hp.Heal(500, false);
		Assert.Equal(1000, HpController.GetNowHp());
		hp.Heal(100, true);
		Assert.True(hp.IsOverHp());

		// Rate damage never takes the last point.
		HpController.SetHp(10);
		HpController.SetDamageRate(100);
		Assert.Equal(1, HpController.GetNowHp());

		// Max-HP rate, a full rate built on 100: 150 raises the max and, with isNow, the current value too.
		HpController.SetPlayerHp(1000, 0);
		HpController.UpdateHpMax(150f, true);
		Assert.Equal(1500, HpController.GetMaxHp());
		Assert.Equal(1500, HpController.GetNowHp());
	}

	[Fact]
	public void PlayerDebuffs_AddExpireResetAndCount()
	{
		NewQuest();
		PlayerCharaDebuffController dc = new GameObject("Debuff").AddComponent<PlayerCharaDebuffController>();
		dc.Initialize(0);
		dc.Add(Define.eStateEffectId.poison, 2, 50);
		dc.Add(Define.eStateEffectId.attackUp, 1, 20);
		dc.Add(Define.eStateEffectId.psSummon, -1, 0, 0, 2);
		Assert.Equal(1, dc.GetDebuffNum());
		Assert.Equal(2, dc.GetBuffNum());
		Assert.Equal(50, dc.GetDataOne(Define.eStateEffectId.poison).param0);

		// The same state overwrites its slot.
		dc.Add(Define.eStateEffectId.poison, 3, 70);
		Assert.Equal(1, dc.GetDebuffNum());

		dc.TurnUpdate();
		Assert.False(dc.IsSetBuff(Define.eStateEffectId.attackUp));
		Assert.True(dc.IsSetBuff(Define.eStateEffectId.poison));
		Assert.True(dc.IsSetBuff(Define.eStateEffectId.psSummon));	// no end turn

		dc.ResetAll(PlayerCharaDebuffController.eResetType.debuff);
		Assert.Equal(0, dc.GetDebuffNum());
		Assert.Equal(1, dc.CountUpdate(Define.eStateEffectId.psSummon));
		Assert.Equal(0, dc.CountUpdate(Define.eStateEffectId.psSummon));
		Assert.False(dc.IsSetBuff(Define.eStateEffectId.psSummon));
	}

	[Fact]
	public void EnemyIcons_TurnsExtensionAndDebuffOnlyReset()
	{
		NewQuest();
		EnemyDebuffIcon icon = new GameObject("Icon").AddComponent<EnemyDebuffIcon>();
		icon.Add(EnemyDebuffIcon.eType.DefDown, 2, 0, 30);
		icon.Add(EnemyDebuffIcon.eType.AtkUp, 1);
		icon.SetExtension(EnemyDebuffIcon.eType.DefDown, true);

		icon.UpdateTurn();
		Assert.Equal(2, icon.GetSetNum(EnemyDebuffIcon.eType.DefDown));	// extended once
		Assert.Equal(0, icon.GetSetNum(EnemyDebuffIcon.eType.AtkUp));
		icon.UpdateTurn();
		Assert.Equal(1, icon.GetSetNum(EnemyDebuffIcon.eType.DefDown));

		icon.Add(EnemyDebuffIcon.eType.MdefUp, 3);
		icon.ResetDebuff();
		Assert.False(icon.IsSetDebuff());
		Assert.True(icon.GetDataOne(EnemyDebuffIcon.eType.MdefUp).isSet);
	}

	[Fact]
	public void PartyStates_ExtensionValuesAndExpiry()
	{
		NewQuest();
		AbilityStateController asc = new GameObject("AbiState").AddComponent<AbilityStateController>();
		GameResData.CharaAbilityData abi = new GameResData.CharaAbilityData();
		abi.data.effectType = Define.eAbilityEffectType.turnHeal;
		abi.data.effectValue = 40;
		abi.data.effectValue2 = 7;
		abi.data.effectTurn = 2;
		AbilityStateController.SetState(true, abi, 1);
		Assert.Equal(40f, AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.turnHeal));
		Assert.Equal(7f, AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.turnHeal, 1));

		// Extension adds the new turns to what is left.
		AbilityStateController.SetState(true, abi, 1, true);
		Assert.Equal(4, AbilityStateController.GetActiveAbilityTurn(true, Define.eAbilityEffectType.turnHeal));

		for (int i = 0; i < 4; i++) asc.UpdateTurn();
		Assert.False(AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.turnHeal));
		Assert.Equal(0f, AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.turnHeal));
	}

	static void LeaderRow(int id, int inParam, Define.eLeaderSkillOut outParam, int outType, int lv1)
	{
		m_unit_leader_skill row = new m_unit_leader_skill();
		row.Id = id;
		row.InParam = inParam;
		row.OutParam = (int)outParam;
		row.OutType = outType;
		row.OutExpId = id;
		MasterData.UnitLeaderSkillData[id] = row;
		m_unit_leader_skill_exp exp = new m_unit_leader_skill_exp();
		exp.Id = id;
		exp.Lv1 = lv1;
		MasterData.UnitLeaderSkillExpData[id] = exp;
	}

	[Fact]
	public void LeaderSkill_TableFromLeaderAndFriend()
	{
		NewQuest();
		MasterData.UnitLeaderSkillData = new Dictionary<int, m_unit_leader_skill>();
		MasterData.UnitLeaderSkillExpData = new Dictionary<int, m_unit_leader_skill_exp>();
		LeaderRow(1, 0, Define.eLeaderSkillOut.lo002_Str, 0, 20);			// always, +20% str: rate 1 + 0.2
		LeaderRow(2, 0, Define.eLeaderSkillOut.lo009_DamageGuard, 0, 10);	// guard is subtracted
		LeaderRow(3, 0, Define.eLeaderSkillOut.lo042_GaugeUp, 1, 15);		// fixed number
		for (int i = 0; i < GameResData.PLAYER_MAX; i++) GameResData.player[i] = new GameResData.CharaStatus();
		QuestResData.leaderId = 0;
		GameResData.player[0].enable = true;
		GameResData.player[0].leaderSkillData.id = 1;
		GameResData.player[0].leaderSkillData.lv = 1;

		LeaderSkill.CheckSkillAwake();
		Assert.True(GameResData.player[0].leaderSkillData.isActive);
		Assert.Equal(1.2f, LeaderSkill.GetRate(Define.eLeaderSkillOut.lo002_Str), 3);
		// GetCalcParam gives the value with the bonus: 1000 * 1.2.
		Assert.Equal(1200f, LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo002_Str, 1000f), 1);

		// In battle the friend's bonus stacks onto the leader's.
		GameResData.player[4].enable = true;
		GameResData.player[4].leaderSkillData.id = 2;
		GameResData.player[4].leaderSkillData.lv = 1;
		LeaderSkill.CalcUpdate();
		Assert.Equal(1.2f, LeaderSkill.GetRate(Define.eLeaderSkillOut.lo002_Str), 3);
		Assert.Equal(-0.1f, LeaderSkill.GetRate(Define.eLeaderSkillOut.lo009_DamageGuard), 3);
		Assert.True(GameResData.player[4].leaderSkillData.isPlaying);

		// A number-type output goes to the num table, which the break gauge reads.
		GameResData.player[0].leaderSkillData.id = 3;
		GameResData.player[0].leaderSkillData.isActive = false;
		GameResData.player[4].enable = false;
		LeaderSkill.CalcUpdate();
		Assert.Equal(15, LeaderSkill.GetNum(Define.eLeaderSkillOut.lo042_GaugeUp));
		Assert.Equal(1f, LeaderSkill.GetRate(Define.eLeaderSkillOut.lo002_Str));
		Assert.Equal(500f, LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo001_HpUp, 500f));	// no HP bonus: unchanged
	}

	[Fact]
	public void Resume_SavedBattleComesBackIntoTheBreakGauge()
	{
		NewQuest();
		QuestResData.resumeQuest = new ResumeData.QuestResume();
		QuestResData.resumeBattle.BattleNum = 2;
		QuestResData.resumeBattle.isBreak = true;
		QuestResData.resumeBattle.gaugeNum = 55f;
		QuestResData.resumeBattle.gaugeRate = 170f;
		QuestResData.resumeBattle.premiumGaugePoint[1] = 300;
		QuestSave.SaveAll(false);

		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestSave.Load(false);
		Assert.Equal(2, QuestResData.resumeBattle.BattleNum);
		Assert.Equal(300, QuestResData.resumeBattle.premiumGaugePoint[1]);
		Assert.False(QuestResData.resumeBattle.isEndless);

		BreakGauge gauge = new GameObject("BreakGauge").AddComponent<BreakGauge>();
		gauge.Initialize();
		gauge.ResumeBreakCheck();
		Assert.True(gauge.IsBreak());
		Assert.Equal(170f, gauge.GetBreakNum());
		Assert.Equal(55f, gauge.GetGaugeNum(), 3);
	}

	[Fact]
	public void EnemyOperation_ScriptsBecomeTriggerAndAction()
	{
		NewQuest();
		GameResData.enemy = new GameResData.CharaStatus[6];
		GameResData.CharaStatus st = Status(100, 0);
		st.hp = 400;
		GameResData.CharaOperation op = new GameResData.CharaOperation();
		op.inId = Define.eCharaOpIn.hp;
		op.inScript = "50,1,-1,0";		// own HP under 50%, on damage
		op.outId = Define.eCharaOpOut.attack;
		op.outScript = "-1,1,2,0,0";	// own attack power, first, 2 hits
		op.validNum = 1;
		st.operationData.Add(op);
		GameResData.enemy[0] = st;

		GameObject ctrl = new GameObject("EnemyController");
		ctrl.AddComponent<EnemyController>().Initialize();
		Enemy enemy = new GameObject("Enemy0").AddComponent<Enemy>();
		enemy.gobjEnemy = enemy.gameObject;	// as EnemyController.CreateEnemy wires it
		enemy.Initialize(0, ctrl, new GameObject[0]);

		Assert.Equal(50, op.inData.hp.rate);
		Assert.Equal(GameResData.OpInHp.Comp.under, op.inData.hp.compType);
		Assert.Equal(100, op.outData.attack.damage);
		Assert.Equal(2, op.outData.attack.attackNum);

		// 40% is under 50%: the trigger holds on damage only, and not once used up.
		Assert.True(enemy.CheckOpIn_Hp(GameResData.OpInHp.Timing.damage, op));
		Assert.False(enemy.CheckOpIn_Hp(GameResData.OpInHp.Timing.turnEnd, op));
		Assert.True(enemy.RunOperation(0));
		Assert.Equal(1, op.playCount);
		Assert.False(enemy.CheckOpIn_Hp(GameResData.OpInHp.Timing.damage, op));
	}

	[Fact]
	public void DropReply_AddsItemsToTheQuestDrops()
	{
		NewQuest();
		QuestResData.InitializeWork();
		Dictionary<string, object> reply = new Dictionary<string, object>();
		Dictionary<string, object> item = new Dictionary<string, object>();
		item["drop_item_type"] = 3;
		item["drop_item_id"] = 12;
		item["drop_item_num"] = 2;
		reply["drop_item"] = new Dictionary<string, object>[] { item };
		Quest_clear.SetDropItem(reply);
		Assert.Single(QuestResData.dropData.dropItem);
		Assert.Equal(12, QuestResData.dropData.dropItem[0].id);
		Assert.Equal(2, QuestResData.dropData.dropItem[0].num);

		// A reply without drops changes nothing.
		Quest_clear.SetDropItem(new Dictionary<string, object>());
		Assert.Single(QuestResData.dropData.dropItem);
	}

}
