using System;
using System.Collections.Generic;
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
		st.damageLimit = 9999;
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

	// ---- a battle turn in the quest scene ----

	// What the quest menu leaves for the quest scene: one member (atk 100, HP 500) and waves of
	// one monster each (HP given, 10 gil a wave); the master tables the download brings, empty.
	static Dictionary<PropertyInfo, object> QuestFromMenu(params int[] waveHp)
	{
		Dictionary<PropertyInfo, object> saved = EmptyMaster();
		MasterData.UnitCharacterData[1] = new m_unit_character { Id = 1 };
		MenuCommon.InitUserData(false);
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestResData.resumeQuest = new ResumeData.QuestResume();
		QuestResData.leaderId = 0;
		GameResData.PlayerWorkInit();
		GameResData.questData = new GameResData.QuestData(waveHp.Length);
		GameResData.questData.questTitle = "Q1";
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			GameResData.CharaStatus st = GameResData.player[i];
			st.Initialize();
			st.enable = i == 0;
			st.cid = st.masterId = st.enable ? 1 : -1;
			st.jobId = st.enable ? 0 : -1;
			st.lv = 1;
			st.hp = st.maxHp = 500;
			st.atk = st.strength = st.baseStr = 100;
		}
		CharacterLoader.LoadRequestAll(0);
		LeaderSkill.CheckSkillAwake(false);
		GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();
		GameResData.enemyPosData = new List<GameResData.EnemyPositionData> { new GameResData.EnemyPositionData() };
		GameResData.questBattleData = new GameResData.QuestBattleData[waveHp.Length];
		for (int i = 0; i < waveHp.Length; i++)
		{
			GameResData.questMonsterDataList.Add(new GameResData.QuestMonsterParam { grapId = 1, name = "Mon", maxHp = waveHp[i], hp = waveHp[i] });
			GameResData.questBattleData[i] = new GameResData.QuestBattleData();
			GameResData.questBattleData[i].enemyId[0] = i;
			GameResData.questBattleData[i].positionId[0] = 0;
			GameResData.questBattleData[i].gil = 10;
		}
		MasterData.UnitMonsterData[1] = new m_unit_monster { Id = 1, Atk = 10 };
		return saved;
	}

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

	static void Tap()
	{
		Input.SetMouse(Vector3.zero, true);
		Engine.Frame();
		Input.SetMouse(Vector3.zero, false);
		Engine.Frame();
	}

	// Answers the board the way the input does, cell by cell.
	static void Answer(QuestionController question)
	{
		PrsEditor.Prs_Play prs = question.prs;
		for (int y = 0; y < prs.Height; y++)
		{
			for (int x = 0; x < prs.Width; x++)
			{
				question.SetPaint(x, y, prs.IsAnswerNuri(x, y) ? eAnalizeState.Nuri : eAnalizeState.Batu);
			}
		}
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

	static void TapWhenIdle(GameWorld world, string name)
	{
		Assert.True(Program.Click(WhenIdle(world, name).name));
	}

	[Fact]
	public void Job1_QuestListInfoGuestAndPartyToTheStartReplyAndTheBattle()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = EmptyMaster();
				MenuUser(world);
				MenuCommon.UserCore.Stamina = MenuCommon.UserCore.StaminaMax = 10;
				MenuCommon.UserCore.StaminaInterval = 600;
				MasterData.QuestRData[1] = new m_quest { Qid = 1, Gid = 10, Lv = 1, GTitle = "Map", QTitle = "Q1", Stamina = 5 };
				MasterData.QuestRData[2] = new m_quest { Qid = 2, Gid = 10, Lv = 2, GTitle = "Map", QTitle = "Q2", Stamina = 5 };
				MasterData.UnitCharacterData[1] = new m_unit_character { Id = 1, Cid = 1, Gid = 1, DefWeapon = 1, StrMul = 1 };
				MasterData.UnitWeaponData[1] = new m_unit_weapon { Id = 1, Str = 20, Hp = 50 };
				MenuCommon.UserUnit.PossData["c1"] = new u_character { Id = "c1", Cid = 1, Lv = 1, Hp = 300, Str = 80 };
				MenuCommon.UserUnit.getCurrentParty().chara[0] = "c1";
				world.Reply("quest/getbgid", D("bg_id", 3));
				world.Reply("quest/getinfomation", D("quest", D("name", "Q2", "stamina", 5, "battle_num", 1, "text_op", "Go")));
				world.Reply("guest/get_guest_user", D("returnCode", 1, "guests", new object[] {
					D("uid", 2, "name", "G", "memoria", D("id", "g1", "cid", 1, "lv", 1, "hp", 200, "str", 40)) }));
				// The start reply: the route (battle 12, then 11), its battle master and each wave's gil.
				MasterData.BattleMonsterPositionData[1] = new m_battle_monster_position { Id = 1, PosX = 10, PosY = 20 };
				string[] noElement = { "0", "0", "0", "0", "0", "0" };
				world.Reply("quest/start", D("stamina", 5,
					"battle_master", D("m_quest_battle", new object[] { D("bid", 11, "kind", 1, "monster0", 5, "position0", 4, "monster2", 6), D("bid", 12, "monster0", 5) },
									   "m_unit_monster", new object[] { D("id", 5, "hp", 900, "atk", 7) }),
					"dropData", D("questRoot", new[] { "12", "11" }, "dropData", new object[] { new object[0], new object[0] }, "dropSteal", new object[] { new object[0], new object[0] },
								  "gilData", new[] { 10, 40 }, "eleData", new object[] { noElement, noElement })));

				// The home screen lists the map; the map lists its quests, the quest shows its information.
				SeqList.MainMenu.EntryLoading();
				TapWhenIdle(world, "MapItem10");
				TapWhenIdle(world, "QuestItem2");
				TapWhenIdle(world, "mQuestNextButtonObject");
				Assert.Equal(10, Menu_QuestScript.SelectMapID);
				Assert.Equal(2, Menu_QuestScript.SelectQuestID);
				Assert.Equal(5, Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>().InfoData.Stamina);

				// The guest, then the party's start: Quest_start's reply brings the battle and the stamina.
				WhenIdle(world, "GuestItem0").SendMessage("guestClick");
				WhenIdle(world, "Menu_Party");
				TapWhenIdle(world, "QuestStartButton");
				QuestionController question = null;
				world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable(), 40);
				Assert.Equal(5, MenuCommon.UserCore.Stamina);
				Assert.Equal("Q2", GameResData.questData.questTitle);
				// One wave a route entry, in route order; monster 6 has no master row, place 4 is unknown (place 1).
				GameResData.QuestBattleData wave = GameResData.questBattleData[1];
				Assert.Equal(2, GameResData.questBattleData.Length);
				Assert.Equal(1, wave.kind);
				Assert.Equal(40, wave.gil);
				Assert.Equal(-1, wave.enemyId[2]);
				Assert.Equal(10, GameResData.enemyPosData[wave.positionId[0]].x);

				// The member's status: its own, with the default weapon's; the guest in slot 4.
				Assert.Equal(350f, GameResData.player[0].maxHp);
				Assert.Equal(100f, GameResData.player[0].atk);
				Assert.Equal(1, GameResData.player[0].equipMainWeapon.id);
				Assert.True(GameResData.player[4].enable);
				Assert.Equal(250f, GameResData.player[4].maxHp);
				Assert.Equal(900f, GameResData.enemy[0].hp);

				// The battle runs: an answered puzzle lands the party's attack.
				Answer(question);
				world.FramesUntil(() => GameResData.enemy[0].hp < 900);
			}
			finally
			{
				EndQuest(saved);
				Menu_GuestSelectScript.guestDataInit();
			}
		}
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
				MainMenuScript.MainMenuScriptObject.SendMessage("pushSpecialQuestModeTab");
				WhenIdle(world, "MapItem30");
				Assert.Equal(new[] { "MapItem30", "MapItem-7" }, ListNames());
				Assert.Equal(34, GameObject.Find("MapItem-7").GetComponent<MultiQuestInfo>().multiQuestGroup);
				MainMenuScript.MainMenuScriptObject.SendMessage("pushGilQuestModeTab");
				WhenIdle(world, "MapItem33");
				Assert.Equal(new[] { "MapItem33" }, ListNames());

				// The daily mission entry shows the mission's banner in the state the check replies.
				MainMenuScript.MainMenuScriptObject.SendMessage("pushNormalQuestModeTab");
				TapWhenIdle(world, "MapItem-3");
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
	public void BattleTurn_AnsweredPuzzleLandsTheAttackThenTheQuestClearsToItsResult()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = QuestFromMenu(150, 100);
				SeqList.Opening.EntryLoading();
				QuestionController question = null;
				world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable());
				Assert.Equal(500, HpController.GetNowHp());

				// Turn 1: the member's attack animation keys its hit; 100 of the monster's 150 go.
				Answer(question);
				world.FramesUntil(() => GameResData.enemy[0].hp < 150);
				Assert.Equal(50f, GameResData.enemy[0].hp);

				// The monster strikes back, and the next puzzle comes.
				world.FramesUntil(() => HpController.GetNowHp() < 500 && question.IsInputEnable() && !question.IsComplate());
				// Turn 2 ends the wave; the next wave's monster comes in whole.
				Answer(question);
				world.FramesUntil(() => GameResData.enemy[0].hp == 100f);
				// Turn 3: the last wave falls, the quest clears and a tap goes to its result.
				world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate());
				Answer(question);
				world.FramesUntil(() => GameResData.enemy[0].hp == 0);
				world.FramesUntil(() => { Tap(); return GameWorld.Scenes.Contains("QuestClear"); });
				QuestClearMain result = null;
				world.FramesUntil(() => (result = UnityEngine.Object.FindObjectOfType<QuestClearMain>()) != null && result.labelGil.text != "");
				Assert.Equal("20", result.labelGil.text);	// both waves' gil
				Assert.Equal(20, MenuCommon.UserPoint.Gil);
				Assert.Contains("Q1", result.labelTitle.text);
				Tap();
				Assert.Contains("MainMenu", GameWorld.Scenes);
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	[Fact]
	public void TutorialQuest_ScriptGivesItsPuzzleAndHoldsTheBattleUntilTheMessageIsRead()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = QuestFromMenu(500);
				GameResData.questData.lv = 1;
				GameResData.questData.isTutorialQuest = true;
				SeqList.Opening.EntryLoading();
				QuestionController question = null;
				world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.prs != null);
				// The script's board (Mondai/Pict_Debug00: a frame) and its first message.
				for (int x = 0; x < 5; x++) Assert.True(question.prs.IsAnswerNuri(x, 0));
				Assert.False(question.prs.IsAnswerNuri(2, 2));
				// The quest's step 0 message, then the script's.
				world.FramesUntil(() => TutorialCommon.IsActive() && GameObject.Find("TutorialCommon/Message").GetComponent<UILabel>().text == "Fill the squares the numbers ask for.");

				// Answered while the message is open, the battle waits for it.
				Answer(question);
				Engine.Frames(60);
				Assert.Equal(500f, GameResData.enemy[0].hp);
				Assert.True(Program.Click("Next"));
				Assert.True(Program.Click("Next"));
				Assert.False(TutorialCommon.IsActive());
				world.FramesUntil(() => GameResData.enemy[0].hp < 500);
				// The next board is the script's again.
				world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate());
				Assert.False(question.prs.IsAnswerNuri(2, 2));
				Assert.True(question.prs.IsAnswerNuri(0, 0));
			}
			finally
			{
				EndQuest(saved);
			}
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
		for (int i = 0; i < 5; i++) GameResData.player[i] = new GameResData.CharaStatus();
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

	// Plays the tutorial quest now in the scene: reads its messages, answers its boards and taps
	// through its clear and result back to the menu.
	static void PlayTutorialQuest(GameWorld world)
	{
		world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<QuestMain>() != null, 40);
		world.FramesUntil(() =>
		{
			if (TutorialCommon.IsActive()) Program.Click("TutorialCommon/Next");
			QuestionController question = UnityEngine.Object.FindObjectOfType<QuestionController>();
			if (question != null && question.prs != null && question.IsInputEnable() && !question.IsComplate()) Answer(question);
			if (GameResData.enemy != null && GameResData.enemy[0] != null && GameResData.enemy[0].hp == 0) Tap();
			return UnityEngine.Object.FindObjectOfType<QuestClearMain>() != null;
		}, 60);
		Tap();
		world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<MainMenuScript>() != null && TutorialCommon.IsActive(), 40);
	}

	static string TutorialText()
	{
		return GameObject.Find("TutorialCommon/Message").GetComponent<UILabel>().text;
	}

	[Fact]
	public void Job7_TutorialQuestsMoveTheProgressThroughTheGuestStepsToThePlateStep()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = EmptyMaster();
				MenuUser(world);
				// A user in the tutorial with a leader of its own (a fresh device has none).
				MenuCommon.Tutorial2.Progress = 0;
				for (int lv = 1; lv <= 3; lv++) MasterData.QuestRData[lv] = new m_quest { Qid = lv, Gid = 701, Lv = lv, GTitle = "Tutorial", QTitle = "T" + lv };
				MasterData.UnitCharacterData[1] = new m_unit_character { Id = 1, Cid = 1, Gid = 1, DefWeapon = 1, StrMul = 1 };
				MasterData.UnitWeaponData[1] = new m_unit_weapon { Id = 1, Str = 20, Hp = 50 };
				MasterData.BattleMonsterPositionData[1] = new m_battle_monster_position { Id = 1, PosX = 10, PosY = 20 };
				MenuCommon.UserUnit.PossData["c1"] = new u_character { Id = "c1", Cid = 1, Lv = 1, Hp = 300, Str = 80 };
				MenuCommon.UserUnit.getCurrentParty().chara[0] = "c1";
				world.Reply("quest/getbgid", D("bg_id", 3));
				world.Reply("quest/getinfomation", D("quest", D("name", "T", "stamina", 0, "battle_num", 1, "text_op", "")));
				world.Reply("guest/get_guest_user", D("returnCode", 1, "guests", new object[] {
					D("uid", 2, "name", "G", "memoria", D("id", "g1", "cid", 1, "lv", 1, "hp", 200, "str", 40)) }));
				string[] noElement = { "0", "0", "0", "0", "0", "0" };
				world.Reply("quest/start", D("stamina", 0,
					"battle_master", D("m_quest_battle", new object[] { D("bid", 1, "monster0", 5, "position0", 1) },
									   "m_unit_monster", new object[] { D("id", 5, "hp", 50, "atk", 1) }),
					"dropData", D("questRoot", new[] { "1" }, "dropData", new object[] { new object[0] }, "dropSteal", new object[] { new object[0] },
								  "gilData", new[] { 10 }, "eleData", new object[] { noElement })));

				// Quest 1 below step 5: the party, no guest; its start is step 5, its result ends at 6.
				SeqList.MainMenu.EntryLoading();
				world.FramesUntil(() => GameObject.Find("TutorialCommon/Message") != null && TutorialCommon.IsActive());
				Program.Click("TutorialCommon/Next");
				TapWhenIdle(world, "MapItem-999");
				TapWhenIdle(world, "QuestItem1");
				TapWhenIdle(world, "mQuestNextButtonObject");
				TapWhenIdle(world, "QuestStartButton");
				world.FramesUntil(() => GameWorld.Scenes.Contains("Quest") || UnityEngine.Object.FindObjectOfType<QuestMain>() != null, 40);
				Assert.Equal(5, MenuCommon.Tutorial2.Progress);
				Assert.True(GameResData.questData.isTutorialQuest);
				PlayTutorialQuest(world);
				Assert.Equal(6, MenuCommon.Tutorial2.Progress);
				Assert.Equal("Tutorial 6_0", TutorialText());
				Program.Click("TutorialCommon/Next");

				// Quests 2 and 3 at steps 6 and 7: the guest choice shows its step's block 5.
				for (int lv = 2; lv <= 3; lv++)
				{
					int step = MenuCommon.Tutorial2.Progress;
					TapWhenIdle(world, "MapItem-999");
					TapWhenIdle(world, "QuestItem" + lv);
					TapWhenIdle(world, "mQuestNextButtonObject");
					WhenIdle(world, "GuestItem0");
					Assert.Equal("Tutorial " + step + "_5", TutorialText());
					Program.Click("TutorialCommon/Next");
					GameObject.Find("GuestItem0").SendMessage("guestClick");
					TapWhenIdle(world, "QuestStartButton");
					world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<QuestMain>() != null, 40);
					Assert.Equal(lv == 2 ? 6 : 8, MenuCommon.Tutorial2.Progress);
					Assert.True(GameResData.player[4].enable);		// the tutorial's guest
					PlayTutorialQuest(world);
				}
				Assert.Equal(9, MenuCommon.Tutorial2.Progress);
				Assert.Equal("Tutorial 9_0", TutorialText());
				Program.Click("TutorialCommon/Next");

				// Step 9: the plate's Mog draw moves to 10; when its scene ends, step 10's message
				// shows over the quest screen, and once read the tutorial is over (11).
				world.Reply("plate/check_mog_bonus", D("returnCode", 1, "returnData", D()));
				world.Reply("info/pictlogica_achieve", D("returnCode", 1, "returnData", D()));
				world.Reply("plate/new_information", D("returnCode", 1, "plate_list", new object[] {
					D("type", 1, "set_id", 1, "asset_bundle", "b", "banner_name", "b", "is_daily", 0, "is_daily_chain", 0, "is_exa", 0, "is_endless", 0, "adv", 0) }));
				world.Reply("plate/get", D("returnCode", 50, "needGem", 0));
				MasterData.UserDefaultData = new m_user_default();
				MasterData.UseGemDefineData = new Dictionary<string, int> { { "plate_moogle_search", 5 }, { "plate_moogle_chain", 50 } };
				MasterData.PictlogicaData = new Dictionary<int, m_pictlogica> { { 1, new m_pictlogica { Id = 1, DispId = 1, Title = "p", Size = 5 } } };
				TapWhenIdle(world, "FooterButton0");
				Assert.True(WhenIdle(world, "Plate Deposit/TutorialSelectCursor").activeSelf);
				Program.Click("TutorialCommon/Next");
				MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Plate, (int)MenuCommon.MenuScreenList.PlateDeposit, null, true);
				world.FramesUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<NewPlateButtonTemplate>(), b => b.gameObject.activeInHierarchy && b.buttonNum != null && b.buttonNum.text == "1回"));
				Array.Find(UnityEngine.Object.FindObjectsOfType<NewPlateButtonTemplate>(), b => b.gameObject.activeInHierarchy && b.buttonNum != null && b.buttonNum.text == "1回").SendMessage("selectButton");
				// The price check, then the tutorial's OK window draws.
				world.FramesUntil(() => GameObject.Find("mMenuWindowOK") != null && !API_Access.AccessSemaphore);
				world.Reply("plate/get", D("returnCode", 1, "returnData", D("character", D("id", "c2", "cid", 1, "listId", 1, "weapon_id", 1, "rare", 3, "lv", 1, "hp", 100, "str", 1, "inte", 1, "agi", 1, "luk", 1),
					"pictlogica", D("pid", 1, "record", -1, "status", 0), "gem", 0, "color", 1, "gil", 0, "mog_nut", 0)));
				Menu_NewPlate.NewPlateObj.SendMessage("playGem");
				Assert.Equal(10, MenuCommon.Tutorial2.Progress);
				MenuPlateWindow card = null;
				world.FramesUntil(() => (card = UnityEngine.Object.FindObjectOfType<MenuPlateWindow>()) != null && card.gameObject.activeInHierarchy);
				Engine.Frames(3);
				card.SendMessage("OnOk");
				world.FramesUntil(() => TutorialCommon.GetTutoId() == 10 && TutorialCommon.IsActive());
				WhenIdle(world, "MapItem-999");		// the quest screen under it
				Assert.Equal("Tutorial 10_0", TutorialText());
				Program.Click("TutorialCommon/Next");
				world.FramesUntil(() => MenuCommon.Tutorial2.Progress == 11);
				Assert.False(MainMenuScript.IsTutorial);
				Assert.Contains(world.Server.Requests, r => r.Path.EndsWith("login_bonus/get"));
			}
			finally
			{
				EndQuest(saved);
				Menu_GuestSelectScript.guestDataInit();
			}
		}
	}
}
