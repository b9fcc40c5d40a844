using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using Analize;
using Analize.Single;
using PrsEditor;
using PrsRes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class PicrossTests : IDisposable
{
	// A board left unfinished must not send a later main menu back into it.
	public void Dispose()
	{
		if (PictResData.resumeData != null) { PictResData.resumeData.IsPlaying = false; }
		MenuCommon.isOffline = false;
	}

	// '#' filled, 'x' crossed, '.' unknown.
	static eAnalizeState[] L(string s)
	{
		eAnalizeState[] l = new eAnalizeState[s.Length];
		for (int i = 0; i < s.Length; ++i) { l[i] = s[i] == '#' ? eAnalizeState.Nuri : s[i] == 'x' ? eAnalizeState.Batu : eAnalizeState.Non; }
		return l;
	}

	static string S(eAnalizeState[] l)
	{
		StringBuilder sb = new StringBuilder();
		foreach (eAnalizeState c in l) { sb.Append(c == eAnalizeState.Nuri ? '#' : c == eAnalizeState.Batu ? 'x' : '.'); }
		return sb.ToString();
	}

	static byte[] H(string hints)
	{
		if (hints.Length == 0) { return new byte[] { 0 }; }
		return Array.ConvertAll(hints.Split(','), byte.Parse);
	}

	static Analize.Single.AnalizeLine Single(string hints, string cells)
	{
		Analize.Single.AnalizeLine line = new Analize.Single.AnalizeLine(cells.Length, H(hints), 3, new AnalizeMode());
		Array.Copy(L(cells), line.line, cells.Length);
		line.ExecAnalizeHint();
		return line;
	}

	// ---- job 2: line analysis ----

	[Fact]
	public void SingleLineFixesTheOverlapOfItsHints()
	{
		Analize.Single.AnalizeLine line = Single("3,5", "..........");
		Assert.Equal(eLineAnalizeResult.Fix, line.analizeResult);
		Assert.Equal(".##..####.", S(line.fixState));
		Assert.Equal(eLineLevel.Single_Overlap, line.level);
		Assert.False(line.levelIsDifficult);
	}

	[Theory]
	[InlineData("", ".....", "xxxxx", eLineLevel.Single_Blank)]
	[InlineData("2,2", ".....", "##x##", eLineLevel.Single_Full)]
	[InlineData("1,1", "#.#..", "#x#xx", eLineLevel.Single_FixBatu)]
	[InlineData("3", "#....", "###xx", eLineLevel.Single_Overlap)]
	[InlineData("1,1", "..#..", ".x#x.", eLineLevel.Single_Unknown)]
	public void SingleLineLevelFollowsTheStepNeeded(string hints, string cells, string fix, eLineLevel level)
	{
		Analize.Single.AnalizeLine line = Single(hints, cells);
		Assert.Equal(fix, S(line.fixState));
		Assert.Equal(level, line.level);
		Assert.Equal(level == eLineLevel.Single_Unknown, line.levelIsDifficult);
	}

	[Fact]
	public void SingleLineErrorCompleteAndSettledNumbers()
	{
		Analize.Single.AnalizeLine wrong = Single("2", "#.#..");
		Assert.Equal(eLineAnalizeResult.Error, wrong.analizeResult);
		Assert.False(wrong.isNuriable);

		Analize.Single.AnalizeLine done = Single("1,2", "#x##x");
		Assert.Equal(eLineAnalizeResult.Complete, done.analizeResult);
		Assert.True(done.isComplete);
		Assert.True(done.hints.isCorrect);
		Assert.True(done.hints[0].isFix && done.hints[1].isFix);

		Analize.Single.AnalizeLine half = Single("1,2", "#....");
		Assert.True(half.hints[0].isFix);
		Assert.False(half.hints[1].isFix);
		Assert.False(half.hints.isCorrect);
	}

	[Fact]
	public void CombinedLineReadsTwoRowsTogether()
	{
		// Row A "##...#", row B ".##...": one group of 4 over both rows, then a 1 in A.
		bool[][] rows = { new[] { true, true, false, false, false, true }, new[] { false, true, true, false, false, false } };
		byte[][] hintLines;
		bool[] hintCombine;
		HintLine.MakeHints(rows, out hintLines, out hintCombine);
		Assert.Equal(new byte[] { 4, 1 }, hintLines[0]);
		Assert.Equal(new[] { true, false }, hintCombine);

		Analize.Combine.AnalizeLine line = new Analize.Combine.AnalizeLine(rows, true, 3);
		Assert.True(line.isCombine);
		line.ExecAnalizeHint(true);
		Assert.Equal(eLineAnalizeResult.Fix, line.analizeResult);
		Assert.Equal("......", S(line.fixStateLines[0]));
		Assert.Equal(".....x", S(line.fixStateLines[1]));
		Assert.Equal(eLineLevel.Combine_Unknown, line.level);
		Assert.True(line.levelIsDifficult);
	}

	[Fact]
	public void CombinedLineFullErrorAndCorrect()
	{
		// A 4 over two rows of two cells fills them all.
		Analize.Combine.AnalizeLine full = new Analize.Combine.AnalizeLine(2, true, new byte[][] { new byte[] { 4 }, new byte[] { 0 } }, new bool[] { true }, 1);
		full.ExecAnalizeHint(true);
		Assert.Equal(eLineAnalizeResult.Complete, full.analizeResult);
		Assert.Equal("##", S(full.fixStateLines[0]));
		Assert.Equal("##", S(full.fixStateLines[1]));

		// Separate 5 in A and 3 in B would touch, so no placement fits.
		Analize.Combine.AnalizeLine wrong = new Analize.Combine.AnalizeLine(5, true, new byte[][] { new byte[] { 5, 0 }, new byte[] { 0, 3 } }, new bool[] { false, false }, 3);
		wrong.ExecAnalizeHint(true);
		Assert.Equal(eLineAnalizeResult.Error, wrong.analizeResult);
		Assert.False(wrong.isNuriable);

		Analize.Combine.AnalizeCombineLine line = new Analize.Combine.AnalizeCombineLine(3, new byte[][] { new byte[] { 3 }, new byte[] { 0 } }, new bool[] { true }, 2);
		Array.Copy(L("##."), line.lines[0], 3);
		Array.Copy(L(".#."), line.lines[1], 3);
		Assert.True(line.hints.isCorrect);
		line.lines[1][2] = eAnalizeState.Nuri;
		Assert.False(line.hints.isCorrect);
	}

	// ---- job 1: battle puzzles ----

	static GameObject BattlePuzzle(int difficulty, bool isExa = false)
	{
		GameResData.questData = new GameResData.QuestData(1);
		GameResData.questData.picDifficulty = difficulty;
		GameResData.questData.isExa = isExa;
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		GameObject obj = new GameObject("QuestMain");
		obj.AddComponent<QuestionCreater>();
		obj.AddComponent<PaintController>();
		obj.AddComponent<HintController>();
		obj.AddComponent<QuestionController>().Initialize();
		return obj;
	}

	// Scored in the creator's mode: its fallback table ignores cross-only steps.
	static AnalizeScore Score(PrsResData data, out bool clearable, bool ignoreBatu = false)
	{
		QuizSize size = new QuizSize(data.width, data.height, 2, 2);
		AnalizeMode mode = new AnalizeMode { ignoreBatu = ignoreBatu };
		AnalizePrs_Edit analize = new AnalizePrs_Edit(size, mode);
		analize.SetIsNuri(data.isNuri, size, mode);
		clearable = analize.isClearable;
		return analize.analizeScore;
	}

	[Fact]
	public void BattleBoardIsSolvableWithinItsScore()
	{
		Engine.Reset();
		MasterData.BattlePictlogicaData = null;
		MasterData.PictNgQuestionData = null;
		GameObject obj = BattlePuzzle(0);
		// Seed 449's first board scores 76 when crosses count, 75 or less as the creator scores it.
		UnityEngine.Random.InitState(449);
		for (int i = 0; i < 5; ++i)
		{
			Prs_Play prs = obj.GetComponent<QuestionController>().LoadQuestion("", false);
			Assert.Equal(5, prs.Width);
			bool clearable;
			AnalizeScore score = Score(prs.resData, out clearable, true);
			Assert.True(clearable);
			Assert.InRange(score.score, 0, 75);
			foreach (bool[] row in prs.resData.isNuri) { Assert.Contains(true, row); }
			Assert.False(prs.isClearable);
		}
	}

	[Fact]
	public void BattleBoardFromMasterRowFeverAndTutorial()
	{
		Engine.Reset();
		m_battle_pictlogica row = new m_battle_pictlogica { Id = 1, NuriNum = 15, ScoreMin = 20, ScoreMax = 60, RandomLine = 1, CornerLine = 0, BatuLineRate = 0, FeverRate = 0, Stary = 0, IgnoreBatu = 0 };
		MasterData.BattlePictlogicaData = new Dictionary<int, m_battle_pictlogica> { { 1, row } };
		MasterData.PictNgQuestionData = null;
		// Difficulty 9 is capped to the one row there is.
		GameObject obj = BattlePuzzle(9);
		QuestionController question = obj.GetComponent<QuestionController>();
		Assert.Equal(1, obj.GetComponent<QuestionCreater>().GetDifficulty());
		bool clearable;
		Assert.InRange(Score(question.LoadQuestion("", false).resData, out clearable).score, 20, 60);
		Assert.True(clearable);

		Prs_Play fever = question.LoadQuestion("", true);
		foreach (bool[] r in fever.resData.isNuri) { Assert.DoesNotContain(false, r); }

		Prs_Play tutorial = question.LoadQuestion("Pict_Debug00", false);
		Assert.Equal(new[] { true, false, false, false, true }, tutorial.resData.isNuri[2]);
		MasterData.BattlePictlogicaData = null;
	}

	[Fact]
	public void BattleInputCountsMistakesAndClears()
	{
		Engine.Reset();
		MasterData.BattlePictlogicaData = null;
		GameObject obj = BattlePuzzle(0);
		QuestionController question = obj.GetComponent<QuestionController>();
		Prs_Play prs = question.LoadQuestion("Pict_Debug01", false);
		question.FieldReset();
		PrsInput input = new GameObject("Input").AddComponent<PrsInput>();
		input.SetActive(true);

		input.Tap(0, 0);
		Assert.Equal(eAnalizeState.Batu, prs.GetState(0, 0));
		Assert.Equal(1, question.MissCount);
		for (int y = 0; y < 5; ++y)
		{
			for (int x = 0; x < 5; ++x)
			{
				if (prs.IsAnswerNuri(x, y)) { input.Tap(x, y); }
			}
		}
		Assert.True(question.IsComplate());
		question.SetLineEffect();
		question.CheckPremiumGauge();
		Assert.Equal(10, question.ClearLineNum);
		Assert.Equal(10, question.PremiumPoint);
		question.SetClaerPanel();
		input.Tap(2, 2);
		Assert.Equal(eAnalizeState.Nuri, prs.GetState(2, 2));
	}

	static string Rows(PrsResData data)
	{
		return string.Join("/", data.isNuri.Select(r => new string(r.Select(c => c ? '#' : '.').ToArray())));
	}

	[Fact]
	public void ExaBoardsComeFromTheShippedFilesUnlessFeverIsOn()
	{
		Engine.Reset();
		MasterData.BattlePictlogicaData = null;
		Menu_ExaBattlia.SupportItem item = Menu_ExaBattlia.supportItem;
		Menu_ExaBattlia.supportItem = new Menu_ExaBattlia.SupportItem { textbook = (int)ItemData.eFlag.on };
		try
		{
			GameObject obj = BattlePuzzle(2, true);
			QuestionController question = obj.GetComponent<QuestionController>();
			// The textbook item: fixed files instead of the difficulty table.
			Assert.Equal(100, obj.GetComponent<QuestionCreater>().GetDifficulty());
			List<string> shipped = new List<string>();
			for (int i = 0; i < 5; ++i) { shipped.Add(Rows(PrsResReader.Read(((TextAsset)Resources.Load("Mondai/Pict_Exa_Shinan_0" + i)).bytes))); }
			for (int i = 0; i < 3; ++i) { Assert.Contains(Rows(question.LoadQuestion("", false).resData), shipped); }

			// The fever ability replaces the file with an all-filled board (the textbook's row 100 of the master).
			MasterData.BattlePictlogicaData = new Dictionary<int, m_battle_pictlogica> { { 100, new m_battle_pictlogica { Id = 100, NuriNum = 5, ScoreMax = 100 } } };
			QuestResData.resumeBattle.playerAbilityState[0] = new GameResData.StateEffect { enable = true, effectType = Define.eAbilityEffectType.pictFever, turn = 1 };
			Assert.Equal("#####/#####/#####/#####/#####", Rows(question.LoadQuestion("", false).resData));
		}
		finally
		{
			Menu_ExaBattlia.supportItem = item;
			MasterData.BattlePictlogicaData = null;
		}
	}

	// Row y of the battle board is the member in slot y: members go out in the order their rows
	// are completed, and each attacks.
	[Fact]
	public void BattleRowsSendTheirMembersOutInTheOrderTheyAreCompleted()
	{
		Dictionary<PropertyInfo, object> saved = new Dictionary<PropertyInfo, object>();
		using (GameWorld world = new GameWorld())
		{
			try
			{
				// The quest menu's hand-over (as QuestTests sets it): members in slots 0 and 2, one monster.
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
				MasterData.UnitMonsterData[1] = new m_unit_monster { Id = 1, Atk = 10 };
				MenuCommon.InitUserData(false);
				QuestResData.resumeBattle = new ResumeData.BattleResume();
				QuestResData.resumeQuest = new ResumeData.QuestResume();
				QuestResData.leaderId = 0;
				GameResData.PlayerWorkInit();
				GameResData.questData = new GameResData.QuestData(1);
				for (int i = 0; i < GameResData.PLAYER_MAX; i++)
				{
					GameResData.CharaStatus st = GameResData.player[i];
					st.Initialize();
					st.enable = i == 0 || i == 2;
					st.cid = st.masterId = st.enable ? 1 : -1;
					st.jobId = st.enable ? 0 : -1;
					st.lv = 1;
					st.hp = st.maxHp = 500;
					st.atk = st.strength = st.baseStr = 100;
				}
				CharacterLoader.LoadRequestAll(0);
				CharacterLoader.LoadRequestAll(2);
				LeaderSkill.CheckSkillAwake(false);
				GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam> { new GameResData.QuestMonsterParam { grapId = 1, name = "Mon", maxHp = 1000, hp = 1000 } };
				GameResData.enemyPosData = new List<GameResData.EnemyPositionData> { new GameResData.EnemyPositionData() };
				GameResData.questBattleData = new[] { new GameResData.QuestBattleData() };
				GameResData.questBattleData[0].enemyId[0] = 0;
				GameResData.questBattleData[0].positionId[0] = 0;
				SeqList.Opening.EntryLoading();
				QuestionController question = null;
				world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable());

				// Rows answered bottom-up: row 2 (slot 2) is done before row 0 (slot 0).
				PrsEditor.Prs_Play prs = question.prs;
				for (int y = prs.Height - 1; y >= 0; y--)
				{
					for (int x = 0; x < prs.Width; x++) { question.SetPaint(x, y, prs.IsAnswerNuri(x, y) ? eAnalizeState.Nuri : eAnalizeState.Batu); }
				}
				world.FramesUntil(() => QuestResData.attackNum == 2);
				PlayerCharaController party = UnityEngine.Object.FindObjectOfType<PlayerCharaController>();
				Assert.Equal(new[] { 2, 0 }, party.gobjEntryList.Select(o => o.GetComponent<PlayerChara>().GetId()));
				Assert.Equal(0, party.GetCharacterAll()[2].GetComponent<PlayerChara>().GetSortieNum());
				Assert.Equal(1, party.GetCharacterAll()[0].GetComponent<PlayerChara>().GetSortieNum());
				// Both attacks land.
				world.FramesUntil(() => GameResData.enemy[0].hp == 800f);
			}
			finally
			{
				foreach (KeyValuePair<PropertyInfo, object> p in saved) p.Key.SetValue(null, p.Value);
				foreach (GameResData.CharaStatus st in GameResData.player) st.Initialize();
				GameResData.partyNum = 0;
				GameResData.questBattleData = null;
			}
		}
	}

	// ---- job 3: a picross board in play ----

	class Loader : MonoBehaviour
	{
	}

	// Opens the board screen for plate 1 (5x5) as the list does, and declines the roulette.
	static GameObject OpenBoard(GameWorld world, int id)
	{
		MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
		MasterData.PictlogicaData = new Dictionary<int, m_pictlogica> { { id, new m_pictlogica { Id = id, DispId = id, Title = "t", Size = 5 } } };
		if (!MenuCommon.PlateDataDict.ContainsKey(id)) { MenuCommon.PlateDataDict[id] = new PlateData { PictId = id, DispId = id }; }
		PictResData.mondaiData = new PictResData.MondaiData { id = id, dispId = id };
		PictResData.prs = null;
		SceneManager.LoadScene("Prs_PicrossMain", LoadSceneMode.Additive);
		Engine.Frame();
		new GameObject("loader").AddComponent<Loader>().StartCoroutine(PictLoad.LoadAssets());
		world.FramesUntil(() => PictResData.prs != null);
		Engine.Frames(3);
		return GameObject.Find("PicrossMain");
	}

	static void FillAnswer()
	{
		PrsInputBtn input = UnityEngine.Object.FindObjectOfType<PrsInputBtn>();
		for (int y = 0; y < PictResData.prs.Height; ++y)
		{
			for (int x = 0; x < PictResData.prs.Width; ++x)
			{
				if (PictResData.prs.IsAnswerNuri(x, y) && PictResData.prs.GetState(x, y) != eAnalizeState.Nuri) { input.Tap(x, y); }
			}
		}
	}

	[Fact]
	public void BoardAutosavesResumesAndClearsOnline()
	{
		using (GameWorld world = new GameWorld())
		{
			MenuCommon.isOffline = false;
			world.Reply("pictlogica/update", new Dictionary<string, object> {
				{ "returnCode", 1 },
				{ "returnData", new Dictionary<string, object> {
					{ "pictlogica", new Dictionary<string, object> { { "pid", 1 }, { "record", 95 }, { "status", 1 }, { "perfect", 0 }, { "last_play", "2026-12-13 12:00:00" } } },
					{ "reward", 0 } } } });
			MenuCommon.PlateDataDict.Clear();
			GameObject main = OpenBoard(world, 1);
			Assert.True(UnityEngine.Object.FindObjectOfType<PrsWindowController>().GetWindowEnabled(PrsWindowController.eWindowType.HintRoulette));
			main.SendMessage("OnRouletteBtnNo");
			Engine.Frames(2);
			PrsInputBtn input = UnityEngine.Object.FindObjectOfType<PrsInputBtn>();
			input.Tap(0, 0);
			input.Tap(1, 0);
			// A wrong fill is a mistake and is crossed.
			Assert.Equal(1, PictResData.penaltyCount);
			Assert.Equal(eAnalizeState.Batu, PictResData.prs.GetState(0, 0));
			Engine.Frames(200);
			ResumeData.PictResume saved = SaveLoadUtility.LoadFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName);
			Assert.True(saved.IsPlaying);
			Assert.Equal((int)eAnalizeState.Nuri, saved.NuriData[0][1]);
			Assert.True(saved.PlayTime > 5.0f);

			// Leave and come back: the board, mistakes and time come back from the save.
			UnityEngine.Object.DestroyImmediate(main.transform.parent.gameObject);
			main = OpenBoard(world, 1);
			Engine.Frames(2);
			Assert.True(PictResData.resumeBack);
			Assert.Equal(eAnalizeState.Nuri, PictResData.prs.GetState(1, 0));
			Assert.Equal(1, PictResData.penaltyCount);
			Assert.True(UnityEngine.Object.FindObjectOfType<PrsTimerScript>().GetTime() >= saved.PlayTime);

			FillAnswer();
			world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<PrsResultWindow>() != null);
			Assert.True(MenuCommon.PlateDataDict[1].IsClear);
			Assert.Equal(95, MenuCommon.PlateDataDict[1].ClearRecord);
			Assert.True(PictResData.isFirstPlay);
			Assert.False(PictResData.isPerfect);
			Assert.False(SaveLoadUtility.LoadFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName).IsPlaying);
			Assert.Contains(world.Server.Requests, r => r.Path.EndsWith("pictlogica/update") && r.Fields["penalty"] == "1");
		}
	}

	[Fact]
	public void RouletteOpensALineAndGiveUpEndsTheBoard()
	{
		using (GameWorld world = new GameWorld())
		{
			MenuCommon.isOffline = false;
			GameObject main = OpenBoard(world, 1);
			main.SendMessage("OnRouletteBtnYes");
			Engine.Frames(40);
			Input.SetMouse(Vector3.zero, true);
			Engine.Frame();
			Input.SetMouse(Vector3.zero, false);
			world.FramesUntil(() => UnityEngine.Object.FindObjectOfType<PrsInputBtn>() != null && UnityEngine.Object.FindObjectOfType<PrsInputBtn>().IsEnable());
			PrsCursorController cursor = UnityEngine.Object.FindObjectOfType<PrsCursorController>();
			for (int i = 0; i < 5; ++i)
			{
				Assert.NotEqual(eAnalizeState.Non, PictResData.prs.GetState(cursor.X, i));
				Assert.NotEqual(eAnalizeState.Non, PictResData.prs.GetState(i, cursor.Y));
			}

			main.SendMessage("OnPause");
			Assert.True(UnityEngine.Object.FindObjectOfType<PrsWindowController>().GetWindowEnabled(PrsWindowController.eWindowType.Pause));
			Assert.False(UnityEngine.Object.FindObjectOfType<PrsInputBtn>().IsEnable());
			main.SendMessage("OnGiveup");
			main.SendMessage("OnGiveupOk");
			Assert.True(PictResData.isGiveUp);
			Assert.False(UnityEngine.Object.FindObjectOfType<PrsWindowController>().GetWindowEnabled(PrsWindowController.eWindowType.Giveup));
		}
	}

	[Fact]
	public void OfflineClearKeepsThePerfectRecordInTheDatabase()
	{
		using (GameWorld world = new GameWorld())
		{
			MenuCommon.isOffline = true;
			UserData.OfflineDBDirectory = world.Folder;
			SqliteDatabase db = new SqliteDatabase("u_pictlogica.db", world.Folder);
			db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS u_pictlogica (pid NUMERIC, record NUMERIC, status NUMERIC, perfect NUMERIC)");
			db.ExecuteNonQuery("INSERT INTO u_pictlogica VALUES (1, 30, 1, 0)");
			MenuCommon.PlateDataDict.Clear();
			MenuCommon.PlateDataDict[1] = new PlateData { PictId = 1, DispId = 1, IsClear = true, ClearRecord = 30 };
			GameObject main = OpenBoard(world, 1);
			main.SendMessage("OnRouletteBtnNo");
			Engine.Frames(2);
			FillAnswer();
			Engine.Frames(100);
			System.Data.DataTable row = db.ExecuteQuery("SELECT record, perfect FROM u_pictlogica WHERE pid = 1");
			Assert.Equal(PictResData.clearTime, Convert.ToInt32(row.Rows[0]["record"]));
			Assert.Equal(1, Convert.ToInt32(row.Rows[0]["perfect"]));
			Assert.True(PictResData.isPerfect && PictResData.isNewRecord && !PictResData.isFirstPlay);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PrsResultWindow>());
			MenuCommon.isOffline = false;
		}
	}

	// ---- jobs 4 and 5: the plate top, the picross-board list and its start ----

	static Dictionary<string, object> Ok(Dictionary<string, object> data)
	{
		return new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", data } };
	}

	static void StartMenu(GameWorld world)
	{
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
		world.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
		world.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
		world.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		SeqList.MainMenu.EntryLoading();
		world.FramesUntil(() => GameObject.Find("MainMenu") != null);
		world.FramesUntil(() => MainMenuScript.mainMenuScript.ExaCheckFlag && !MainMenuScript.BodySceneChangeFlag && !MainMenuScript.MenuUINumUpdate);
		WaitBody(world, "Menu_Others");
	}

	static void WaitBody(GameWorld world, string scene)
	{
		// Until the slide-in ends too: the input mask holds taps off until then.
		world.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null && GameObject.Find(scene) != null && GameObject.Find(scene).activeInHierarchy);
	}

	[Fact]
	public void PlateTopShowsCountsAndTheMogBonusThenTheListStartsABoard()
	{
		using (GameWorld world = new GameWorld())
		{
			MenuCommon.isOffline = false;
			world.Reply("plate/check_mog_bonus", Ok(new Dictionary<string, object>()));
			world.Reply("info/pictlogica_achieve", Ok(new Dictionary<string, object>()));
			world.Reply("pictlogica/check", Ok(new Dictionary<string, object> { { "result", 1 } }));
			StartMenu(world);
			// The bonus end is read from the top of the reply.
			world.Reply("plate/check_mog_bonus", new Dictionary<string, object> { { "returnCode", 1 }, { "limited", DateTime.Now.AddDays(2).AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") } });
			MasterData.PictlogicaData = new Dictionary<int, m_pictlogica>
			{
				{ 1, new m_pictlogica { Id = 1, DispId = 1, Title = "a", Size = 5, ItemType = 7, ItemNum = 10, PerfectItemNum = 20 } },
				{ 2, new m_pictlogica { Id = 2, DispId = 2, Title = "b", Size = 10, ElementId = 3, ElementNum = 4, GilNum = 50 } },
			};
			MenuCommon.PlateDataDict.Clear();
			MenuCommon.PlateDataDict[1] = new PlateData { PictId = 1, DispId = 1, IsClear = true, IsPerfect = true, ClearRecord = 30 };
			MenuCommon.PlateDataDict[2] = new PlateData { PictId = 2, DispId = 2 };

			FooterMenuScript.footerFunc(MenuCommon.MenuType.Plate);
			WaitBody(world, "Menu_Plate");
			Menu_PlateScript top = Menu_PlateScript.MenuPlateScriptObject.GetComponent<Menu_PlateScript>();
			world.FramesUntil(() => top.textPlateNum.text == "2");
			Assert.Equal("1", top.textClearNum.text);
			Assert.Equal("のこり2日", top.entranceMogBonusLabel.text);

			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Plate, (int)MenuCommon.MenuScreenList.Pictologica, null, true);
			WaitBody(world, "Menu_Pict_Check");
			world.FramesUntil(() => Menu_PictScript.ItemListObject.transform.childCount == 2);
			Transform cleared = Menu_PictScript.ItemListObject.transform.Find("PictItem0");
			Assert.Equal("No.001", cleared.Find("Number").GetComponent<UILabel>().text);
			Assert.Equal("Menu_GoldClear_0", cleared.Find("PictClearIcon").GetComponent<UISprite>().spriteName);
			Assert.Equal("Gil", cleared.Find("OpenItem/ItemOpenIcon").GetComponent<UISprite>().spriteName);
			Transform open = Menu_PictScript.ItemListObject.transform.Find("PictItem1");
			Assert.True(open.Find("New").gameObject.activeSelf);
			Assert.False(open.GetComponent<PictItemTap>().IsManagedTarget);

			// A tap on the second plate, then its start: the check, then the board screen.
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Pictlogica, 2, null, true);
			Assert.Equal(2, PictResData.mondaiData.id);
			Menu_PictScript.MenuPictScriptObject.SendMessage("playPictlogica");
			world.FramesUntil(() => GameObject.Find("PicrossMain") != null && PictResData.prs != null);
			Assert.Contains(world.Server.Requests, r => r.Path.EndsWith("pictlogica/check") && r.Fields["pid"] == "2");
			Assert.Equal(10, PictResData.prs.Width);
		}
	}

	[Fact]
	public void ListStartIsRefusedWithoutEnergy()
	{
		using (GameWorld world = new GameWorld())
		{
			MenuCommon.isOffline = false;
			world.Reply("plate/check_mog_bonus", Ok(new Dictionary<string, object>()));
			world.Reply("info/pictlogica_achieve", Ok(new Dictionary<string, object>()));
			world.Reply("pictlogica/check", Ok(new Dictionary<string, object> { { "result", 0 } }));
			StartMenu(world);
			MasterData.PictlogicaData = new Dictionary<int, m_pictlogica> { { 1, new m_pictlogica { Id = 1, DispId = 1, Title = "a", Size = 5 } } };
			MenuCommon.PlateDataDict.Clear();
			MenuCommon.PlateDataDict[1] = new PlateData { PictId = 1, DispId = 1 };
			FooterMenuScript.footerFunc(MenuCommon.MenuType.Plate);
			WaitBody(world, "Menu_Plate");
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Plate, (int)MenuCommon.MenuScreenList.Pictologica, null, true);
			WaitBody(world, "Menu_Pict_Check");
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Pictlogica, 1, null, true);
			Menu_PictScript.MenuPictScriptObject.SendMessage("playPictlogica");
			world.FramesUntil(() => Pictlogica_check.errorCode == 0 && !Pictlogica_check.isErrorCancel);
			Engine.Frames(5);
			Assert.Null(GameObject.Find("PicrossMain"));
		}
	}

	// The main menu, then the plate top's draw screen with one gil page; answers its button for a
	// single or a ten draw.
	static NewPlateButtonTemplate OpenDrawScreen(GameWorld world, bool chain)
	{
		MenuCommon.isOffline = false;
		world.Reply("plate/check_mog_bonus", Ok(new Dictionary<string, object>()));
		world.Reply("info/pictlogica_achieve", Ok(new Dictionary<string, object>()));
		world.Reply("plate/new_information", new Dictionary<string, object> { { "returnCode", 1 }, { "plate_list", new object[] {
			new Dictionary<string, object> { { "type", 0 }, { "set_id", 1 }, { "asset_bundle", "b" }, { "banner_name", "b" }, { "is_daily", 0 }, { "is_daily_chain", 0 }, { "is_exa", 0 }, { "is_endless", 0 }, { "adv", 0 } } } } });
		StartMenu(world);
		MasterData.UserDefaultData = new m_user_default { SearchGil = 100, SearchGilChain = 1000 };
		MenuCommon.UserPoint.Gil = 5000;
		MainMenuScript.freePlateState = 0;
		MasterData.PictlogicaData = new Dictionary<int, m_pictlogica>();
		MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
		MasterData.UnitWeaponData = new Dictionary<int, m_unit_weapon> { { 101, new m_unit_weapon { Id = 101, Name = "sword" } } };
		MenuCommon.PlateDataDict.Clear();
		FooterMenuScript.footerFunc(MenuCommon.MenuType.Plate);
		WaitBody(world, "Menu_Plate");
		MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Plate, (int)MenuCommon.MenuScreenList.PlateDeposit, null, true);
		WaitBody(world, "Menu_NewPlate");
		string num = chain ? "10回" : "1回";
		Predicate<NewPlateButtonTemplate> button = b => b.gameObject.activeInHierarchy && b.buttonNum != null && b.buttonNum.text == num;
		world.FramesUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<NewPlateButtonTemplate>(), button));
		return Array.Find(UnityEngine.Object.FindObjectsOfType<NewPlateButtonTemplate>(), button);
	}

	static Dictionary<string, object> DrawnMemoria(int cid)
	{
		MasterData.UnitCharacterData[cid] = new m_unit_character { Id = cid, DispId = cid, Gid = cid, Cid = cid, Rare = 3, Grade = cid % 3, Name = "memoria" + cid };
		MasterData.PictlogicaData[cid] = new m_pictlogica { Id = cid, DispId = cid, Title = "p", Size = 5 };
		return new Dictionary<string, object> { { "id", "c" + cid }, { "cid", cid }, { "listId", cid }, { "weapon_id", 101 }, { "rare", 3 }, { "lv", 1 }, { "hp", 100 + cid }, { "str", 1 }, { "inte", 1 }, { "agi", 1 }, { "luk", 1 } };
	}

	[Fact]
	public void SingleDrawFromTheDrawScreenShowsTheNewMemoria()
	{
		using (GameWorld world = new GameWorld())
		{
			NewPlateButtonTemplate single = OpenDrawScreen(world, false);
			PictResData.mondaiData.grpId = 0;
			world.Reply("plate/get", Ok(new Dictionary<string, object> { { "character", DrawnMemoria(7) },
				{ "pictlogica", new Dictionary<string, object> { { "pid", 7 }, { "record", -1 }, { "status", 0 } } },
				{ "gem", 0 }, { "color", 1 }, { "gil", 4900 }, { "mog_nut", 0 } }));
			// The gil button, its confirmation, then the draw.
			single.SendMessage("selectButton");
			Menu_NewPlate.NewPlateObj.SendMessage("playGil");
			world.FramesUntil(() => GameObject.Find("Enshutu_Plate") != null);
			Engine.Frames(3);
			MenuPlateWindow window = UnityEngine.Object.FindObjectOfType<MenuPlateWindow>();
			Assert.Equal("5", world.Server.Requests.Last(r => r.Path.EndsWith("plate/get")).Fields["type"]);
			Assert.Equal("memoria7", window.textCharaName.text);
			Assert.Equal("007", window.textCharaId.text);
			Assert.Equal("107", window.textParamHp.text);
			Assert.Equal("Menu_Job_007_0", window.sprCharacter.spriteName);
			Assert.Equal("Menu_BG_2", window.sprBg.spriteName);
			Assert.True(PictResData.isNew);
			Assert.True(MenuCommon.PlateDataDict.ContainsKey(7));
			Assert.Equal(4900, MenuCommon.UserPoint.Gil);
			Assert.Equal(0, PictResData.plateColor);
		}
	}

	[Fact]
	public void TenDrawFromTheDrawScreenShowsItsPlates()
	{
		using (GameWorld world = new GameWorld())
		{
			NewPlateButtonTemplate ten = OpenDrawScreen(world, true);
			object[] chars = new object[10], picts = new object[10];
			string[] colors = new string[10];
			for (int i = 0; i < 10; ++i)
			{
				int cid = i + 1;
				chars[i] = DrawnMemoria(cid);
				// Plate 5 is the one memoria not had yet.
				if (cid != 5) { MenuCommon.PlateDataDict[cid] = new PlateData { PictId = cid, DispId = cid }; }
				picts[i] = new Dictionary<string, object> { { "pid", cid }, { "record", -1 }, { "status", 0 } };
				colors[i] = (i % 3).ToString();
			}
			world.Reply("plate/chain", Ok(new Dictionary<string, object> { { "character", chars }, { "pictlogica", picts }, { "color", colors }, { "gem", 0 }, { "gil", 4000 } }));

			// The ten-draw button, its confirmation, then the draw.
			ten.SendMessage("selectButton");
			Assert.True(MainMenuScript.IsMenuWindowDisplay);
			Menu_NewPlate.NewPlateObj.SendMessage("playGilChain");
			world.FramesUntil(() => GameObject.Find("Enshutu_PlateChain") != null && UnityEngine.Object.FindObjectOfType<MenuPlateWindow>() != null && UnityEngine.Object.FindObjectOfType<MenuPlateWindow>().gameObject.activeInHierarchy);
			Assert.Equal(4000, MenuCommon.UserPoint.Gil);
			Assert.True(Plate_chain.mIsGilChain);
			// The new memoria stops the plates with its card.
			MenuPlateWindow card = UnityEngine.Object.FindObjectOfType<MenuPlateWindow>();
			Assert.Equal("memoria5", card.textCharaName.text);
			Engine.Frames(120);
			card.SendMessage("OnOk");
			MenuPlateItem[] items = GameObject.Find("Enshutu_PlateChain").GetComponentsInChildren<MenuPlateItem>();
			world.FramesUntil(() => items[9].gobjRareNum.activeSelf);
			for (int i = 0; i < 10; ++i)
			{
				Assert.Equal("Menu_GradeIcon_" + ((i + 1) % 3), items[i].gobjRareNum.GetComponent<UISprite>().spriteName);
				Assert.Equal(i == 4, items[i].gobjNew.activeSelf);
			}
			Assert.True(MenuCommon.PlateDataDict.ContainsKey(5));

			// Back to the draw screen, which reloads.
			items[0].gobjMsgObject.SendMessage("OnMemoriaOk");
			world.FramesUntil(() => GameObject.Find("Enshutu_PlateChain") == null);
			Assert.True(GameObject.Find("Menu_NewPlate").activeInHierarchy);
		}
	}

	// ---- puzzle files and the board in play ----

	[Fact]
	public void ReaderReadsTheShippedFormatAndRejectsBadFiles()
	{
		PrsResData data = PrsResReader.Read(Encoding.UTF8.GetBytes("; heart\n3 2\n#.1\r\n0#.\n"));
		Assert.Equal(3, data.width);
		Assert.Equal(new[] { true, false, true }, data.isNuri[0]);
		Assert.Equal(new[] { false, true, false }, data.isNuri[1]);

		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3\n###\n")));
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 2\n###\n##\n")));
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 1\n#?#\n")));
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 2\n###\n")));
	}

	[Fact]
	public void BoardClearsByHintsUnlessTheAnswerIsAsked()
	{
		// Two solutions: the diagonal and the other diagonal.
		PrsResData data = PrsResReader.Read(Encoding.UTF8.GetBytes("2 2\n#.\n.#\n"));
		Prs_Play byHints = new Prs_Play(data, false);
		Prs_Play byAnswer = new Prs_Play(data, true);
		foreach (Prs_Play prs in new[] { byHints, byAnswer })
		{
			prs.SetState(1, 0, eAnalizeState.Nuri);
			prs.SetState(0, 1, eAnalizeState.Nuri);
		}
		Assert.True(byHints.isClearable);
		Assert.False(byAnswer.isClearable);
		Assert.Equal(eAnalizeState.Nuri, byHints.analizeV[0].line[1]);
	}
}
