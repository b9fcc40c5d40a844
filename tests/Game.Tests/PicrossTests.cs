/*
 * Exercises the picture-logic puzzle at several depths: the per-line hint analysis for single
 * lines and for two rows read together, the battle board generator, board input and clearing, the
 * puzzle file reader, and whole flows the host drives from a plate draw through board play against
 * served replies. Small static helpers turn '#', 'x' and '.' strings into analysis states and
 * back, build lines and battle boards, and script the host with clicks, sends and frame counts.
 * Every test shares process-wide statics (MasterData tables, PictResData, MenuCommon flags,
 * GameResData), so the class sits in one xUnit collection and Dispose puts the captured master
 * tables back. Replies passed to Start are written over the served set before the host starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Analize;
using Analize.Single;
using PrsEditor;
using PrsRes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit runs the tests of one collection one at a time, which these tests need because they all
/// write the same static state.
/// </summary>
[Collection("engine")]
public class PicrossTests : IDisposable
{
	// The master tables as they were before the test (a download or a test's own rows).
	readonly Dictionary<PropertyInfo, object> mMaster = typeof(MasterData).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.CanWrite).ToDictionary(p => p, p => p.GetValue(null));

	// A board left unfinished must not send a later main menu back into it; the master is not left to the others.
	public void Dispose()
	{
		// Only touched when a resume record exists, so a test that never opened a board does not
		// fail here.
		if (PictResData.resumeData != null) { PictResData.resumeData.IsPlaying = false; }
		MenuCommon.isOffline = false;
		// xUnit builds a new instance for each test, so the snapshot is taken just before that
		// test; each property gets back its captured reference, null included, but a captured
		// dictionary changed in place stays changed.
		foreach (KeyValuePair<PropertyInfo, object> p in mMaster) { p.Key.SetValue(null, p.Value); }
	}

	// '#' filled, 'x' crossed, '.' unknown.
	static eAnalizeState[] L(string s)
	{
		// Any character other than '#' or 'x' becomes Non; for example "#x." gives Nuri, Batu,
		// Non.
		eAnalizeState[] l = new eAnalizeState[s.Length];
		for (int i = 0; i < s.Length; ++i) { l[i] = s[i] == '#' ? eAnalizeState.Nuri : s[i] == 'x' ? eAnalizeState.Batu : eAnalizeState.Non; }
		return l;
	}

	static string S(eAnalizeState[] l)
	{
		StringBuilder sb = new StringBuilder();
		// The inverse of L; Non and any other state print as '.'.
		foreach (eAnalizeState c in l) { sb.Append(c == eAnalizeState.Nuri ? '#' : c == eAnalizeState.Batu ? 'x' : '.'); }
		return sb.ToString();
	}

	static byte[] H(string hints)
	{
		// An empty hint string stands for a line with no filled cells and becomes the single hint
		// 0, as the blank case of the theory below uses.
		if (hints.Length == 0) { return new byte[] { 0 }; }
		// "3,5" gives { 3, 5 }; byte.Parse throws on a value over 255 or a non-number.
		return Array.ConvertAll(hints.Split(','), byte.Parse);
	}

	static Analize.Single.AnalizeLine Single(string hints, string cells)
	{
		Analize.Single.AnalizeLine line = new Analize.Single.AnalizeLine(cells.Length, H(hints), 3, new AnalizeMode());
		// Overwrites the first cells.Length entries of the new line so the analysis starts from
		// the given partial state; it runs once, right after.
		Array.Copy(L(cells), line.line, cells.Length);
		line.ExecAnalizeHint();
		return line;
	}

	// ---- the line analysis the hints and the board rest on ----

	[Fact]
	public void SingleLineFixesTheOverlapOfItsHints()
	{
		// Ten cells for 3, a gap and 5 need 9, leaving 1 cell of slack: the 3 can start at 0 or 1,
		// so cells 1 and 2 are certain; the 5 can start at 4 or 5, so cells 5 to 8 are certain.
		Analize.Single.AnalizeLine line = Single("3,5", "..........");
		Assert.Equal(eLineAnalizeResult.Fix, line.analizeResult);
		Assert.Equal(".##..####.", S(line.fixState));
		Assert.Equal(eLineLevel.Single_Overlap, line.level);
		Assert.False(line.levelIsDifficult);
	}

	/// <summary>
	/// Each row needs a different step: no hints crosses all; 2+1+2 = 5 fills the line exactly; two
	/// placed 1s leave only crosses; a 3 starting at the first cell fixes "###xx"; a lone filled
	/// cell in "1,1" only crosses its neighbours and leaves the ends unknown, the one case rated
	/// difficult.
	/// </summary>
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
		// Filled cells 0 and 2 cannot both lie in one block of 2, so no placement fits.
		Analize.Single.AnalizeLine wrong = Single("2", "#.#..");
		Assert.Equal(eLineAnalizeResult.Error, wrong.analizeResult);
		Assert.False(wrong.isNuriable);

		// Cells already match 1 and 2 with crosses between, so the line is complete and both hints
		// are fixed.
		Analize.Single.AnalizeLine done = Single("1,2", "#x##x");
		Assert.Equal(eLineAnalizeResult.Complete, done.analizeResult);
		Assert.True(done.isComplete);
		Assert.True(done.hints.isCorrect);
		Assert.True(done.hints[0].isFix && done.hints[1].isFix);

		// The filled first cell settles the 1, while the 2 still has room to move in "...." after
		// it.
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
		// The first group spans both rows, so its hint is flagged combined; the trailing single
		// cell of row A is flagged separate.
		HintLine.MakeHints(rows, out hintLines, out hintCombine);
		Assert.Equal(new byte[] { 4, 1 }, hintLines[0]);
		Assert.Equal(new[] { true, false }, hintCombine);

		Analize.Combine.AnalizeLine line = new Analize.Combine.AnalizeLine(rows, true, 3);
		Assert.True(line.isCombine);
		// After analysis only the last cell of row B is fixed (crossed); row A gains nothing, and
		// the line is rated Combine_Unknown.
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

		// isCorrect is read from the current cells with no analysis run, so changing a cell below
		// changes its answer: "##." plus ".#." gives 3 cells, adding the last cell of row B gives
		// 4.
		Analize.Combine.AnalizeCombineLine line = new Analize.Combine.AnalizeCombineLine(3, new byte[][] { new byte[] { 3 }, new byte[] { 0 } }, new bool[] { true }, 2);
		Array.Copy(L("##."), line.lines[0], 3);
		Array.Copy(L(".#."), line.lines[1], 3);
		Assert.True(line.hints.isCorrect);
		line.lines[1][2] = eAnalizeState.Nuri;
		Assert.False(line.hints.isCorrect);
	}

	// ---- the battle puzzles ----

	static GameObject BattlePuzzle(int difficulty, bool isExa = false)
	{
		// The static quest data and a fresh battle resume are set before the components are added,
		// and QuestionController is initialised last, after the creator, paint and hint components
		// exist.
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
		// The creator-mode analyser reads the answer grid; isClearable says whether the hints
		// alone reach it and analizeScore rates how hard that is.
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
		// Null master tables make the creator use its fallback table, so the seed alone decides
		// the boards.
		Engine.Reset();
		MasterData.BattlePictlogicaData = null;
		MasterData.PictNgQuestionData = null;
		GameObject obj = BattlePuzzle(0);
		// Seed 449's first board scores 76 when crosses count, 75 or less as the creator scores it.
		UnityEngine.Random.InitState(449);
		// Each load draws a new board from the seeded generator; every one must be 5 wide,
		// clearable, scored 0..75 with crosses ignored, have a filled cell in each row, and start
		// uncleared.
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
		// One master row whose score window is 20..60; Score below runs without ignoring crosses
		// to check that window.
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

		// Passing true asks for a fever board, which has every cell filled.
		Prs_Play fever = question.LoadQuestion("", true);
		foreach (bool[] r in fever.resData.isNuri) { Assert.DoesNotContain(false, r); }

		// A named question loads that fixed board instead of generating one.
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
		// The board is reset and input switched on before any tap reaches it.
		question.FieldReset();
		PrsInput input = new GameObject("Input").AddComponent<PrsInput>();
		input.SetActive(true);

		// Pict_Debug01 has no answer at (0,0), so a tap there is crossed and counted as one miss.
		input.Tap(0, 0);
		Assert.Equal(eAnalizeState.Batu, prs.GetState(0, 0));
		Assert.Equal(1, question.MissCount);
		// Taps every answer cell once; (0,0) is blank in the answer, so it is not tapped again.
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
		// Five rows and five columns complete on a 5x5 board, 10 lines in all.
		Assert.Equal(10, question.ClearLineNum);
		Assert.Equal(10, question.PremiumPoint);
		question.SetClaerPanel();
		// A tap after the clear panel leaves (2,2) filled.
		input.Tap(2, 2);
		Assert.Equal(eAnalizeState.Nuri, prs.GetState(2, 2));
	}

	static string Rows(PrsResData data)
	{
		// Each row becomes '#' and '.' characters, rows joined by '/', so a 2x2 diagonal reads
		// "#./.#".
		return string.Join("/", data.isNuri.Select(r => new string(r.Select(c => c ? '#' : '.').ToArray())));
	}

	[Fact]
	public void ExaBoardsComeFromTheShippedFilesUnlessFeverIsOn()
	{
		Engine.Reset();
		MasterData.BattlePictlogicaData = null;
		// The support item is static, so it is saved here and put back in finally.
		Menu_ExaBattlia.SupportItem item = Menu_ExaBattlia.supportItem;
		Menu_ExaBattlia.supportItem = new Menu_ExaBattlia.SupportItem { textbook = (int)ItemData.eFlag.on };
		try
		{
			GameObject obj = BattlePuzzle(2, true);
			QuestionController question = obj.GetComponent<QuestionController>();
			// The textbook item: fixed files instead of the difficulty table.
			Assert.Equal(100, obj.GetComponent<QuestionCreater>().GetDifficulty());
			List<string> shipped = new List<string>();
			// The five shipped files Pict_Exa_Shinan_00 to _04, read with the same reader as any
			// puzzle file.
			for (int i = 0; i < 5; ++i) { shipped.Add(Rows(PrsResReader.Read(((TextAsset)Resources.Load("Mondai/Pict_Exa_Shinan_0" + i)).bytes))); }
			// Three draws in a row, each one of the shipped boards.
			for (int i = 0; i < 3; ++i) { Assert.Contains(Rows(question.LoadQuestion("", false).resData), shipped); }

			// The fever ability replaces the file with an all-filled board (the textbook's row 100 of the master).
			MasterData.BattlePictlogicaData = new Dictionary<int, m_battle_pictlogica> { { 100, new m_battle_pictlogica { Id = 100, NuriNum = 5, ScoreMax = 100 } } };
			// The fever ability in the first player ability slot, with master row 100 present,
			// turns the next board all filled.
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
		using (GameWorld world = new GameWorld())
		{
			try
			{
				// The quest menu's hand-over (as QuestTests sets it): members in slots 0 and 2, one monster.
				foreach (PropertyInfo p in mMaster.Keys)
				{
					// Each generic master table gets a fresh empty instance, so the rows added
					// below land in new dictionaries and not in the ones Dispose puts back.
					if (p.PropertyType.IsGenericType) { p.SetValue(null, Activator.CreateInstance(p.PropertyType)); }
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
				// Only slots 0 and 2 hold a member (id 1, hp 500, atk 100); the other slots get id
				// -1.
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
				// Loads the characters of the two enabled slots only.
				CharacterLoader.LoadRequestAll(0);
				CharacterLoader.LoadRequestAll(2);
				LeaderSkill.CheckSkillAwake(false);
				GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam> { new GameResData.QuestMonsterParam { grapId = 1, name = "Mon", maxHp = 1000, hp = 1000 } };
				GameResData.enemyPosData = new List<GameResData.EnemyPositionData> { new GameResData.EnemyPositionData() };
				GameResData.questBattleData = new[] { new GameResData.QuestBattleData() };
				// One battle with enemy 0 at position 0 of the single position entry.
				GameResData.questBattleData[0].enemyId[0] = 0;
				GameResData.questBattleData[0].positionId[0] = 0;
				SeqList.Opening.EntryLoading();
				QuestionController question = null;
				// Frames run until the question controller exists and takes input; the lambda
				// assigns it as it finds it.
				world.FramesUntil(() => (question = UnityEngine.Object.FindObjectOfType<QuestionController>()) != null && question.IsInputEnable());

				// Rows answered bottom-up: row 2 (slot 2) is done before row 0 (slot 0).
				PrsEditor.Prs_Play prs = question.prs;
				// Rows from the bottom up, every cell set to its answer state, so row 2 completes
				// before row 0.
				for (int y = prs.Height - 1; y >= 0; y--)
				{
					for (int x = 0; x < prs.Width; x++) { question.SetPaint(x, y, prs.IsAnswerNuri(x, y) ? eAnalizeState.Nuri : eAnalizeState.Batu); }
				}
				// Waits until both members have attacked.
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
				// Player slots, party count and battle data are not master tables, so Dispose
				// would not reset them.
				foreach (GameResData.CharaStatus st in GameResData.player) st.Initialize();
				GameResData.partyNum = 0;
				GameResData.questBattleData = null;
			}
		}
	}

	// ---- a board opened as the list opens it, offline ----

	class Loader : MonoBehaviour
	{
	}

	// Opens the board screen for plate 1 (5x5) as the list does, and declines the roulette.
	static GameObject OpenBoard(GameWorld world, int id)
	{
		// Fresh tables with only this plate, so the board screen finds its master row.
		MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
		MasterData.PictlogicaData = new Dictionary<int, m_pictlogica> { { id, new m_pictlogica { Id = id, DispId = id, Title = "t", Size = 5 } } };
		// A plate the test already put in the dictionary is kept, with its clear record.
		if (!MenuCommon.PlateDataDict.ContainsKey(id)) { MenuCommon.PlateDataDict[id] = new PlateData { PictId = id, DispId = id }; }
		PictResData.mondaiData = new PictResData.MondaiData { id = id, dispId = id };
		// Cleared so the wait below ends only once this board is built.
		PictResData.prs = null;
		SceneManager.LoadScene("Prs_PicrossMain", LoadSceneMode.Additive);
		Engine.Frame();
		// A coroutine needs a MonoBehaviour to run on; the empty Loader serves as one.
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
				// Cells already filled are skipped, so each answer cell is tapped at most once.
				if (PictResData.prs.IsAnswerNuri(x, y) && PictResData.prs.GetState(x, y) != eAnalizeState.Nuri) { input.Tap(x, y); }
			}
		}
	}

	[Fact]
	public void OfflineClearKeepsThePerfectRecordInTheDatabase()
	{
		using (GameWorld world = new GameWorld())
		{
			// Offline, the clear is written to a local SQLite file in the world's folder instead
			// of the server.
			MenuCommon.isOffline = true;
			UserData.OfflineDBDirectory = world.Folder;
			SqliteDatabase db = new SqliteDatabase("u_pictlogica.db", world.Folder);
			db.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS u_pictlogica (pid NUMERIC, record NUMERIC, status NUMERIC, perfect NUMERIC)");
			// An existing record of 30, cleared but not perfect, for the clear to replace.
			db.ExecuteNonQuery("INSERT INTO u_pictlogica VALUES (1, 30, 1, 0)");
			MenuCommon.PlateDataDict.Clear();
			// The plate dictionary agrees with the database row, so this play is not a first
			// clear.
			MenuCommon.PlateDataDict[1] = new PlateData { PictId = 1, DispId = 1, IsClear = true, ClearRecord = 30 };
			GameObject main = OpenBoard(world, 1);
			main.SendMessage("OnRouletteBtnNo");
			Engine.Frames(2);
			FillAnswer();
			// Enough frames for the clear, its save and the result window.
			Engine.Frames(100);
			System.Data.DataTable row = db.ExecuteQuery("SELECT record, perfect FROM u_pictlogica WHERE pid = 1");
			// The stored record is now this play's clear time, which the flags below call a new
			// record.
			Assert.Equal(PictResData.clearTime, Convert.ToInt32(row.Rows[0]["record"]));
			Assert.Equal(1, Convert.ToInt32(row.Rows[0]["perfect"]));
			Assert.True(PictResData.isPerfect && PictResData.isNewRecord && !PictResData.isFirstPlay);
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<PrsResultWindow>());
			// Also reset by Dispose; set here so later code in this test runs online.
			MenuCommon.isOffline = false;
		}
	}

	// ---- the plate jobs from the host start, on the served replies ----

	// Plate 1's answer (Resources/Mondai/Pict_Job_001.txt), rows top down.
	const string c_board1 = ".#.#./#####/#####/.###./..#..";

	/// <summary>
	/// Opens the deposit, picks the button named ...#1, confirms, then waits for the draw screen to
	/// end.
	/// </summary>
	static readonly string[] SingleDraw = { "click Plate Deposit", "frames 60", "send buttonTemplate(Clone)#1 selectButton", "frames 10", "click YesButton/Button1", "frames 200" };

	// The served replies; a new device past the tutorial started as the host starts it, through the
	// title and the login bonus to the plate top. Replies given beside are written over the served ones.
	static void Start(GameWorld world, params (string path, object reply)[] replies)
	{
		// The default served replies first, then each given reply written over its path.
		world.Served();
		foreach ((string path, object reply) r in replies) { world.Reply(r.path, r.reply); }
		// The saved tutorial progress lets the start skip the tutorial.
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Program.LoadFirstScene(null);
		// Title, name entry, the daily bonus window, then the first footer button to the plate
		// top.
		world.Host("frames 10", "click StartButton", "frames 10", "send NameInput OnInput Tester", "click NameOKButton", "frames 200", "send Menu_DailyBonus pushWindowOK", "frames 30", "click FooterButton0", "frames 60");
	}

	// A served reply as the test changes it.
	static object ServedReply(GameWorld world, string path, Func<string, string> change)
	{
		world.Served();
		// Reads server/<path>.json under the world's folder as text, applies the change, and
		// parses the result to a dictionary to pass as a reply.
		return JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(change(File.ReadAllText(Path.Combine(world.Folder, "server", path + ".json"))));
	}

	// The single draw, then its plate's board from the list.
	static void StartOnBoard1(GameWorld world, params (string path, object reply)[] replies)
	{
		Start(world, replies);
		world.Host(SingleDraw);
		// Closes the draw's window, goes to the list, opens its first item and confirms the detail
		// window.
		world.Host("send PlateWindow OnOk", "frames 100", "click FooterButton0", "frames 60", "click Plate Pictlogica", "frames 60", "click PictItem0", "frames 10", "click mMenuWindowDetailOK/YesButton/Button1", "frames 100");
	}

	// The board's cells as the host shows them, rows top down.
	static string Board()
	{
		// The board is taken as square: the width bounds both loops.
		int size = PictResData.prs.Width;
		string[] rows = new string[size];
		for (int y = 0; y < size; ++y)
		{
			// Each cell's label text is appended to its row, read from the objects named
			// Cell<x>_<y>.
			for (int x = 0; x < size; ++x) { rows[y] += GameObject.Find("Cell" + x + "_" + y).GetComponent<UILabel>().text; }
		}
		return string.Join("/", rows);
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static GameServer.GameServerStandIn.ReceivedRequest Sent(GameWorld world, string path)
	{
		// The last request sent whose path ends with the given one.
		return world.Server.Requests.Last(r => r.Path.EndsWith(path));
	}

	[Fact]
	public void Job_PlateTopAndASingleDrawThenTooLittleGil()
	{
		using (GameWorld world = new GameWorld())
		{
			// A second gil page (set 2) beside the served one.
			object pages = ServedReply(world, "plate/new_information", info => Regex.Replace(info, "\\{ \"type\": 0, \"set_id\": 1.*?\\}", m => m.Value + ", " + m.Value.Replace("\"set_id\": 1", "\"set_id\": 2")));
			// A limit two days and one hour ahead, which the label shows as two days.
			Start(world, ("plate/check_mog_bonus", new Dictionary<string, object> { { "returnCode", 1 }, { "limited", DateTime.Now.AddDays(2).AddHours(1).ToString("yyyy-MM-dd HH:mm:ss") } }), ("plate/new_information", pages));
			Assert.Equal("のこり2日", Label("entranceMogBonusLabel"));
			Assert.Equal("0", Label("textPlateNum"));

			// The next page, back, and next again: each change ends and lets the next one in; the draw is the second page's.
			world.Host("click Plate Deposit", "frames 60", "send Menu_NewPlate selectNextPageCursor", "frames 30", "send Menu_NewPlate selectPrePageCursor", "frames 30", "send Menu_NewPlate selectNextPageCursor", "frames 30");
			Assert.NotNull(GameObject.Find("prePageCursor"));
			// The first two steps of the draw script open the deposit, which is already open.
			world.Host(SingleDraw.Skip(2).ToArray());
			Assert.Equal("5", Sent(world, "plate/get").Fields["type"]);
			Assert.Equal("2", Sent(world, "plate/get").Fields["eventParam"]);
			Assert.Equal("Hero", Label("PlateWindow/textCharaName"));
			Assert.Equal("Sword", Label("PlateWindow/textWeaponName"));
			Assert.Equal(0, MenuCommon.UserPoint.Gil);
			Assert.True(MenuCommon.PlateDataDict.ContainsKey(1));

			// Back on the draw screen, the server refuses a draw the gil can't pay.
			world.Reply("plate/get", new Dictionary<string, object> { { "returnCode", 31 } });
			world.Host("send PlateWindow OnOk", "frames 100", "send buttonTemplate(Clone)#1 selectButton", "frames 10", "click YesButton/Button1", "frames 30");
			Assert.Equal("Not enough gil.", Label("mMenuWindowOK/TextFont"));
		}
	}

	[Fact]
	public void Job_ASingleDrawShowsEachOfItsBonusesBeforeTheScreenEnds()
	{
		using (GameWorld world = new GameWorld())
		{
			// The draw's reply gives two bonuses: gil, then gems.
			Start(world, ("plate/get", ServedReply(world, "plate/get", get => get.Replace("\"color\": 1", "\"color\": 1, \"bonus\": [{ \"type\": 6, \"id\": 0, \"amount\": 100, \"adv\": 0 }, { \"type\": 7, \"id\": 0, \"amount\": 5, \"adv\": 0 }]"))));
			world.Host(SingleDraw);
			world.Host("send PlateWindow OnOk", "frames 30");
			Assert.Equal("ギル", Label("gobjItemGetWindow/Name"));
			// The first bonus's button shows the next one; only the last one's ends the screen.
			world.Host("send PlateWindow pushConfirmButton", "frames 30");
			Assert.Equal("ジェム", Label("gobjItemGetWindow/Name"));
			world.Host("send PlateWindow pushConfirmButton", "frames 100");
			Assert.Null(GameObject.Find("Enshutu_Plate"));
		}
	}

	[Fact]
	public void Job_TenDrawStopsAtEachNewMemoriaThenTheListOpensEachPlatesBoard()
	{
		using (GameWorld world = new GameWorld())
		{
			// 10000 gil from the login bonus pays for the ten draw and leaves 1000.
			Start(world, ("login_bonus/get", ServedReply(world, "login_bonus/get", bonus => bonus.Replace("\"gil\":1000", "\"gil\":10000"))));
			world.Host("click Plate Deposit", "frames 60", "send buttonTemplate(Clone)#2 selectButton", "frames 10", "click YesButton/Button1", "frames 300");
			Assert.Equal("Hero", Label("CharaResult/textCharaName"));
			world.Host("send CharaResult OnOk", "frames 300");
			Assert.Equal("Mage", Label("CharaResult/textCharaName"));
			world.Host("send CharaResult OnOk", "frames 900");
			MenuPlateItem[] items = GameObject.Find("MenuPlateController").GetComponentsInChildren<MenuPlateItem>();
			// Only the first two plates of the ten are marked new.
			Assert.Equal(new[] { true, true, false, false, false, false, false, false, false, false }, items.Select(i => i.gobjNew.activeSelf));
			Assert.All(items, i => Assert.True(i.gobjRareNum.activeSelf));
			Assert.Equal(1000, MenuCommon.UserPoint.Gil);

			world.Host("send MenuPlateController OnMemoriaOk", "frames 100");
			Assert.Null(GameObject.Find("Enshutu_PlateChain"));
			Assert.NotNull(GameObject.Find("Menu_NewPlate"));

			// The list's second plate opens its own board, the 10x10 of plate 2.
			world.Host("click FooterButton0", "frames 60", "click Plate Pictlogica", "frames 60", "click PictItem1", "frames 10", "click mMenuWindowDetailOK/YesButton/Button1", "frames 100");
			Assert.Equal("2", Sent(world, "pictlogica/check").Fields["pid"]);
			Assert.Equal(10, PictResData.prs.Width);
		}
	}

	[Fact]
	public void Job_ABoardFromTheListIsFilledCrossedAndSolved()
	{
		using (GameWorld world = new GameWorld())
		{
			// Plate 1's board is the user's own, a cross, served through the board bundle.
			const string cross = "..#../..#../#####/..#../..#..";
			StartOnBoard1(world, ("assetbundle/pictlogica/PictlogicaPack.unity3d", new Dictionary<string, object> { { "Pict_Job_001.txt", "5 5\n" + cross.Replace('/', '\n') + "\n" } }));
			Assert.Equal("1", Sent(world, "pictlogica/check").Fields["pid"]);
			// Declines the roulette, fills at (0,0), switches to crosses, crosses (0,3), then
			// switches back to filling.
			world.Host("send PicrossMain OnRouletteBtnNo", "frames 5", "click Cell0_0", "send gobjInputBtn OnBatuBtn", "click Cell0_3", "send gobjInputBtn OnNuriBtn");
			// A fill where the answer is blank is a mistake, and is crossed.
			Assert.Equal("x..../...../...../x..../.....", Board());
			Assert.Equal(1, PictResData.penaltyCount);

			string[] rows = cross.Split('/');
			// Fills every cell the cross answer marks.
			for (int y = 0; y < 5; ++y)
			{
				for (int x = 0; x < 5; ++x)
				{
					if (rows[y][x] == '#') { world.Host("click Cell" + x + "_" + y); }
				}
			}
			world.Host("frames 150");
			Assert.Equal("1", Sent(world, "pictlogica/update").Fields["penalty"]);
			Assert.Contains("FIRST CLEAR", Label("gobjResultWindow"));
			// The served reward: the gil left by the draw, 0, becomes the reply's 100.
			Assert.Equal(100, MenuCommon.UserPoint.Gil);

			// The result's button, the reward's, then the list: the plate cleared, its reward taken by a tap.
			world.Host("send gobjResultWindow pushConfirmButton", "frames 30", "send gobjResultWindow pushConfirmItemGetBtn", "frames 100");
			Transform plate = GameObject.Find("PictItem0").transform;
			Assert.True(plate.Find("PictClearIcon").gameObject.activeSelf);
			Assert.True(plate.Find("OpenItem").gameObject.activeSelf);
			world.Host("click PictItem0", "frames 60");
			Assert.Equal("1", Sent(world, "pictlogica/collect_all").Fields["pid"]);
			// Collecting the plate's reward raises the shown gil from 100 to 200.
			Assert.Equal("200", Label("mMenuHeaderObject/Gil"));
			Assert.False(GameObject.Find("PictItem0").transform.Find("OpenItem").gameObject.activeSelf);
			Assert.Equal(95, MenuCommon.PlateDataDict[1].ClearRecord);
		}
	}

	[Fact]
	public void Job_ABoardTheBundleDoesNotNameIsReadFromTheShippedFile()
	{
		using (GameWorld world = new GameWorld())
		{
			// The bundle holds another board only: plate 1's comes from Resources/Mondai.
			StartOnBoard1(world, ("assetbundle/pictlogica/PictlogicaPack.unity3d", new Dictionary<string, object> { { "Pict_Job_009.txt", "5 5\n..#..\n..#..\n#####\n..#..\n..#..\n" } }));
			world.Host("send PicrossMain OnRouletteBtnNo", "frames 5");
			// The row hints are those of the shipped plate 1 board in c_board1, not of the
			// bundle's cross.
			Assert.Equal(new[] { "1 1", "5", "5", "3", "1" }, Enumerable.Range(0, 5).Select(y => Label("HintH" + y)));
			Assert.Equal("...../...../...../...../.....", Board());
		}
	}

	[Fact]
	public void ListStartIsRefusedWhenTheCheckSaysNo()
	{
		using (GameWorld world = new GameWorld())
		{
			// A check reply with result 0 keeps the board from opening; the list's check menu
			// stays.
			StartOnBoard1(world, ("pictlogica/check", new Dictionary<string, object> { { "returnCode", 1 }, { "returnData", new Dictionary<string, object> { { "result", 0 } } } }));
			Assert.Null(GameObject.Find("PicrossMain"));
			Assert.NotNull(GameObject.Find("Menu_Pict_Check"));
		}
	}

	[Fact]
	public void Job_ABoardLeftInProgressResumesAtTheNextStart()
	{
		using (GameWorld world = new GameWorld())
		{
			StartOnBoard1(world);
			// (0,0) is blank in plate 1, so it is crossed as a mistake; (1,0) is filled; the
			// frames let time pass and the progress be saved.
			world.Host("send PicrossMain OnRouletteBtnNo", "frames 5", "click Cell0_0", "click Cell1_0", "frames 400");
			Prs_Play left = PictResData.prs;

			// The host ended and started again on the same device: the board is built again from the save.
			Engine.Reset();
			Program.LoadFirstScene(null);
			world.Host("frames 10", "click StartButton", "frames 200");
			Assert.NotSame(left, PictResData.prs);
			Assert.Equal("x#.../...../...../...../.....", Board());
			Assert.Equal(1, PictResData.penaltyCount);
			// The timer resumes from the saved time and not from zero.
			Assert.True(UnityEngine.Object.FindObjectOfType<PrsTimerScript>().GetTime() > 5.0f);
		}
	}

	[Fact]
	public void Job_HintsTheRouletteAndGivingUp()
	{
		using (GameWorld world = new GameWorld())
		{
			StartOnBoard1(world);
			// The roulette: the moogle stops where the touch finds it; its row and column are solved.
			world.Host("send PicrossMain OnRouletteBtnYes", "frames 40", "tap", "frames 200");
			// The line hints of plate 1, as counted by hand from its file.
			Assert.Equal(new[] { "1 1", "5", "5", "3", "1" }, Enumerable.Range(0, 5).Select(y => Label("HintH" + y)));
			// Column hints of c_board1: column 0 has two filled cells, columns 1 to 3 four each,
			// column 4 two.
			Assert.Equal(new[] { "2", "4", "4", "4", "2" }, Enumerable.Range(0, 5).Select(x => Label("HintV" + x)));
			PictMoogleHint moogle = GameObject.Find("PicrossMain").GetComponent<PicrossMain>().gobjMoogleHint.GetComponent<PictMoogleHint>();
			int fx = moogle.GetFixLineX(), fy = moogle.GetFixLineY();
			string[] rows = c_board1.Split('/'), board = Board().Split('/');
			for (int y = 0; y < 5; ++y)
			{
				for (int x = 0; x < 5; ++x)
				{
					// On the solved row and column each cell shows its answer, '#' or 'x'; every
					// other cell is still unknown.
					char cell = (x == fx || y == fy) ? (rows[y][x] == '#' ? '#' : 'x') : '.';
					Assert.Equal(cell, board[y][x]);
				}
			}

			// Pause, give up, confirm, then tap the result away.
			world.Host("send PicrossMain OnPause", "send PicrossMain OnGiveup", "send PicrossMain OnGiveupOk", "frames 20", "tap", "frames 100");
			Assert.Null(GameObject.Find("PicrossMain"));
			Assert.NotNull(GameObject.Find("Menu_Pict_Check"));
			// Giving up writes a resume record that no longer marks a board in play.
			Assert.False(SaveLoadUtility.LoadFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName).IsPlaying);
		}
	}

	[Fact]
	public void Job_WithTheFeverRateAtAHundredAQuestsBoardsAreFeverBoards()
	{
		using (GameWorld world = new GameWorld())
		{
			// The fever rate (the eighth column of each m_battle_pictlogica row) at 100.
			Start(world, ("master/data/2", ServedReply(world, "master/data/2", master => Regex.Replace(master, @"^\[(\d+(,\d+){6}),\d+,(\d+,\d+)\]", "[$1,100,$3]", RegexOptions.Multiline))));
			QuestTests.SetLeader(world);
			QuestTests.StartQuest(world);
			// Every row and column hint reads 5, the hints of an all-filled 5x5 board.
			Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("5", Label("HintRow" + i)));
			Assert.All(Enumerable.Range(0, 5), i => Assert.Equal("5", Label("HintCol" + i)));
		}
	}

	// ---- puzzle files and the board in play ----

	[Fact]
	public void ReaderReadsTheShippedFormatAndRejectsBadFiles()
	{
		// A ';' line is skipped, "width height" comes next, then rows where '#' or '1' is filled
		// and '.' or '0' blank; CRLF ends a row as LF does.
		PrsResData data = PrsResReader.Read(Encoding.UTF8.GetBytes("; heart\n3 2\n#.1\r\n0#.\n"));
		Assert.Equal(3, data.width);
		Assert.Equal(new[] { true, false, true }, data.isNuri[0]);
		Assert.Equal(new[] { false, true, false }, data.isNuri[1]);

		// The header lacks a height.
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3\n###\n")));
		// The second row is shorter than the width.
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 2\n###\n##\n")));
		// '?' is not a cell character.
		Assert.Throws<FormatException>(() => PrsResReader.Read(Encoding.UTF8.GetBytes("3 1\n#?#\n")));
		// Fewer rows than the height says.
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
			// Fills the other diagonal, (1,0) and (0,1), which meets every hint of 1 but is not
			// the file's answer.
			prs.SetState(1, 0, eAnalizeState.Nuri);
			prs.SetState(0, 1, eAnalizeState.Nuri);
		}
		Assert.True(byHints.isClearable);
		Assert.False(byAnswer.isClearable);
		// Column 0's vertical line shows the fill set at (0,1) as its cell 1.
		Assert.Equal(eAnalizeState.Nuri, byHints.analizeV[0].line[1]);
	}
}
