using System;
using System.Collections.Generic;
using System.Reflection;
using Analize;
using UnityEngine;
using Xunit;

/// <summary>
/// How a quest ends without a clear: the party falls (continue or give up), the quest saved each
/// turn comes back from the main menu, and the escape skill leaves it.
/// </summary>
[Collection("engine")]
public class QuestEndTests
{
	// The quest menu's hand-over to the quest scene: one member (HP 500) against one monster
	// (HP 5000) whose attack is monsterAtk; the master tables the download brings, empty.
	static Dictionary<PropertyInfo, object> QuestFromMenu(int monsterAtk)
	{
		Dictionary<PropertyInfo, object> saved = new Dictionary<PropertyInfo, object>();
		foreach (PropertyInfo p in typeof(MasterData).GetProperties(BindingFlags.Public | BindingFlags.Static))
		{
			if (!p.CanWrite || !p.PropertyType.IsGenericType) continue;
			saved[p] = p.GetValue(null);
			p.SetValue(null, Activator.CreateInstance(p.PropertyType));
		}
		MasterData.BattlePictlogicaData = null;
		MasterData.PictNgQuestionData = null;
		MasterData.BattleBreakGaugeData = new m_battle_break_gauge();
		MasterData.UnitCharacterData[1] = new m_unit_character { Id = 1 };
		MasterData.UnitMonsterData[1] = new m_unit_monster { Id = 1, Atk = monsterAtk, HP = 5000 };
		MasterData.UnitAbilityData[1002] = new m_unit_ability { Id = 1002, SorceryType = 3, IsSlot = 1 };
		QuestResData.stealItem = new List<QuestResData.DropItem>();
		MenuCommon.InitUserData(false);
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestResData.resumeQuest = new ResumeData.QuestResume();
		QuestResData.leaderId = 0;
		GameResData.PlayerWorkInit();
		GameResData.questData = new GameResData.QuestData(1);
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
		GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam> { new GameResData.QuestMonsterParam { grapId = 1, name = "Mon", maxHp = 5000, hp = 5000 } };
		GameResData.enemyPosData = new List<GameResData.EnemyPositionData> { new GameResData.EnemyPositionData() };
		GameResData.questBattleData = new GameResData.QuestBattleData[] { new GameResData.QuestBattleData() };
		GameResData.questBattleData[0].enemyId[0] = 0;
		GameResData.questBattleData[0].positionId[0] = 0;
		return saved;
	}

	static void EndQuest(Dictionary<PropertyInfo, object> saved)
	{
		if (saved != null) foreach (KeyValuePair<PropertyInfo, object> p in saved) p.Key.SetValue(null, p.Value);
		foreach (GameResData.CharaStatus st in GameResData.player) st.Initialize();
		GameResData.partyNum = 0;
		GameResData.questBattleData = null;
		Menu_QuestScript.SelectMapID = Menu_QuestScript.SelectQuestID = -1;
	}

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

	// The battle resume file as the quest last wrote it.
	static ResumeData.BattleResume SavedBattle()
	{
		return SaveLoadUtility.LoadBinary<ResumeData.BattleResume>(ResumeData.QuestBattleResumeDataFileName, UserData.SaveDataCryptoKey);
	}

	static GameOver WaitGameOver(GameWorld world, QuestionController question)
	{
		Answer(question);
		GameOver gameOver = null;
		world.FramesUntil(() => (gameOver = UnityEngine.Object.FindObjectOfType<GameOver>()) != null && gameOver.IsSet());
		return gameOver;
	}

	// Starts the quest scene and waits for its first puzzle.
	static QuestionController StartQuest(GameWorld world)
	{
		SeqList.Opening.EntryLoading();
		QuestionController question = null;
		world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable());
		return question;
	}

	[Fact]
	public void GameOver_PartyFallsThenContinueRevivesAndTheBattleGoesOn()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = QuestFromMenu(100000);
				QuestionController question = StartQuest(world);
				// The monster's blow takes the party's 500: the wipe is saved, the game-over screen comes.
				GameOver gameOver = WaitGameOver(world, question);
				Assert.Equal(0, HpController.GetNowHp());
				Assert.Equal(0, SavedBattle().nowHp);
				Assert.False(question.IsInputEnable());

				// Continue: the party stands again whole (its max, not more) and the next puzzle comes.
				gameOver.SendMessage("OnContinue");
				Assert.Equal(500, HpController.GetNowHp());
				Assert.Equal(500, HpController.GetMaxHp());
				Assert.Equal(1, QuestResData.continueNum);
				world.FramesUntil(() => question.IsInputEnable() && !question.IsComplate());
				Assert.True(SavedBattle().IsPlaying);
				Assert.Equal(500, SavedBattle().nowHp);
				Assert.Equal(4900f, GameResData.enemy[0].hp);
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	[Fact]
	public void GameOver_GiveUpEndsTheSavedQuestAndTheMenuComesBack()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = QuestFromMenu(100000);
				QuestionController question = StartQuest(world);
				Assert.True(SavedBattle().IsPlaying);
				GameOver gameOver = WaitGameOver(world, question);

				gameOver.SendMessage("OnGiveUp");
				world.FramesUntil(() => GameWorld.Scenes.Contains("MainMenu"));
				Assert.False(SavedBattle().IsPlaying);
				// The menu offers no resume of the quest given up: the quest scene loads no second time.
				Engine.Frames(30);
				Assert.Single(GameWorld.Scenes.FindAll(n => n == "Opening"));
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	[Fact]
	public void PauseMenu_NoGoesBackToThePuzzleYesGivesUp()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = QuestFromMenu(10);
				QuestionController question = StartQuest(world);
				GiveupWindow window = UnityEngine.Object.FindObjectOfType<GiveupWindow>();
				world.FramesUntil(() => GameObject.Find("MenuBtn").GetComponent<UIButton>().isEnabled);

				// The back key opens the give-up window over the battle.
				Input.SetKey(KeyCode.Escape, true);
				Engine.Frame();
				Input.SetKey(KeyCode.Escape, false);
				Assert.True(window.IsOpen());
				Assert.True(GameResData.menuEnable);
				window.SendMessage("OnNo");
				Assert.False(window.IsOpen());
				Assert.False(GameResData.menuEnable);
				Assert.True(question.IsInputEnable());

				Assert.True(Program.Click("MenuBtn"));
				Assert.True(window.IsOpen());
				window.SendMessage("OnYes");
				world.FramesUntil(() => GameWorld.Scenes.Contains("MainMenu"));
				Assert.False(SavedBattle().IsPlaying);
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	[Fact]
	public void Resume_SavedTurnComesBackFromTheMainMenuAtItsBattleWithItsHp()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				saved = QuestFromMenu(10);
				// The menu's choice (quest 5-1, route battle 11, the party's c1 and a guest), kept in the resume data.
				MasterData.QuestRData[1] = new m_quest { Gid = 5, Lv = 1, GTitle = "G", QTitle = "Q1" };
				MasterData.QuestBattleData[11] = new m_quest_battle { Bid = 11 };
				MasterData.QuestBattleData[11].Monster[0] = 1;
				Menu_QuestScript.SelectMapID = 5;
				Menu_QuestScript.SelectQuestID = 1;
				GameResData.questData.rootId = new[] { "11" };
				MenuCommon.UserUnit.PossData["c1"] = new Master.u_character { Id = "c1", Cid = 1, Hp = 500 };
				MenuCommon.UserUnit.getCurrentParty().chara[0] = "c1";
				Menu_GuestSelectScript.GuestItem = new List<Master.u_item>();
				Menu_GuestSelectScript.GuestCharacterData = new Master.u_character { Id = "g1", Cid = 1, Hp = 500 };
				GameResData.player[4].enable = true;
				GameResData.player[4].cid = GameResData.player[4].masterId = 1;
				GameResData.player[4].jobId = 0;
				GameResData.player[4].hp = GameResData.player[4].maxHp = 500;
				CharacterLoader.LoadRequestAll(4);

				QuestionController question = StartQuest(world);
				Answer(question);
				world.FramesUntil(() => HpController.GetNowHp() < 1000 && question.IsInputEnable() && !question.IsComplate());
				int hp = HpController.GetNowHp();
				float monsterHp = GameResData.enemy[0].hp;
				Assert.True(monsterHp < 5000f);

				// The game is left mid-quest; started again, the main menu finds the saved quest.
				Engine.Reset();
				QuestResData.resumeBattle = new ResumeData.BattleResume();
				QuestResData.resumeQuest = new ResumeData.QuestResume();
				GameResData.questData = null;
				GameResData.questBattleData = null;
				Menu_QuestScript.SelectMapID = 0;
				SeqList.MainMenu.EntryLoading();
				world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable());
				Assert.True(GameWorld.Scenes.IndexOf("Opening") > GameWorld.Scenes.IndexOf("MainMenu"));
				Assert.Equal(5, GameResData.questData.groupId);
				Assert.Equal(hp, HpController.GetNowHp());
				Assert.Equal(1000, HpController.GetMaxHp());
				Assert.Equal(monsterHp, GameResData.enemy[0].hp);
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	static bool Requested(GameWorld world, string path)
	{
		foreach (GameServer.GameServerStandIn.ReceivedRequest r in world.Server.Requests)
		{
			if (r.Path.EndsWith(path)) return true;
		}
		return false;
	}

	// The member's job (46) has the escape as its premium skill (its bundle and master row as the
	// start reply and the download bring them); the gauge is filled and its button pressed.
	static void StartAndEscape(GameWorld world)
	{
		world.Reply("assetbundle/premium/p/Premium_0461.unity3d", new Dictionary<string, object>());
		GameResData.CharaPremiumData prem = GameResData.player[0].premiumData;
		GameResData.player[0].jobId = 46;
		prem.enable = true;
		prem.assetversion = new MenuCommon.PremiumAssetVer { Directory = "p", Version = 1 };
		prem.master_id = 46;
		MasterData.UnitPremiumSkill[46] = new m_unit_premium_skill { Id = 46, Attr = new int[8], Param0 = new int[5], Param1 = new int[5], DamageNum = new int[5], StrRate = new float[5], AgiRate = new float[5], LukRate = new float[5], IntRate = new float[5], Memento = new int[4] };
		CharacterLoader.LoadRequestAll(0);
		StartQuest(world);
		prem.point = AttrCharaController.DEFAULT_GAUGE_MAX;
		AttrCharaController attr = UnityEngine.Object.FindObjectOfType<AttrCharaController>();
		world.FramesUntil(() => attr.IsBoxColliderEnable());
		attr.SendMessage("OnPremiumSkillBtn");
	}

	[Fact]
	public void Escape_PremiumSkillSendsTonzuraAndLeavesTheQuest()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				world.Reply("quest/tonzura", new Dictionary<string, object> { { "stamina", 7 } });
				saved = QuestFromMenu(10);
				StartAndEscape(world);
				world.FramesUntil(() => GameWorld.Scenes.Contains("MainMenu"));
				Assert.True(Requested(world, "quest/tonzura"));
				Assert.Equal(1, Quest_tonzura.errorCode);
				Assert.Equal(7, MenuCommon.UserCore.Stamina);
				Assert.False(SavedBattle().IsPlaying);
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}

	[Fact]
	public void Escape_FailedRequestHoldsTheQuestUntilTheRetryGoesThrough()
	{
		Dictionary<PropertyInfo, object> saved = null;
		using (GameWorld world = new GameWorld())
		{
			try
			{
				// No reply yet: the server answers an error and the retry window comes.
				saved = QuestFromMenu(10);
				StartAndEscape(world);
				world.FramesUntil(() => GameObject.Find("UtilityWindow") != null && GameObject.Find("UtilityWindow").activeSelf);
				Engine.Frames(30);
				Assert.Equal(-1, Quest_tonzura.errorCode);
				Assert.DoesNotContain("MainMenu", GameWorld.Scenes);
				Assert.True(SavedBattle().IsPlaying);

				world.Reply("quest/tonzura", new Dictionary<string, object>());
				Assert.True(Program.Click("Button1"));
				world.FramesUntil(() => GameWorld.Scenes.Contains("MainMenu"));
				Assert.Equal(1, Quest_tonzura.errorCode);
			}
			finally
			{
				EndQuest(saved);
			}
		}
	}
}
