using System;
using System.Collections.Generic;
using System.Linq;
using Analize;
using PrsEditor;
using PrsRes;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug and test scenes: the ability viewer, the character viewer, the battle debug panel,
/// the endless test, the puzzle debug controller, the frame-rate counter and the camera test.
/// </summary>
[Collection("engine")]
public class DebugScenesTests
{
	// Exceptions the engine logs while the test runs (a script that threw).
	static List<string> Watch()
	{
		List<string> errors = new List<string>();
		Debug.MessageLogged += (type, text) => { if (type == LogType.Exception) errors.Add(text); };
		return errors;
	}

	static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	// ---- 1. ability viewer ----

	[Fact]
	public void AbilityViewer_LoadsOneTypeAndPlaysTheChosenAbility()
	{
		using (new GameWorld())
		{
			List<string> errors = Watch();
			Program.LoadFirstScene("DebugAC_Main");
			Engine.Frames(2);

			Assert.True(Program.Click("SummonBtn"));
			Engine.Frames(3);
			// The stand-in has a prefab for every id 0..99; names come from the summon data.
			Assert.Equal(100, DebugResData.abilityNum);
			Assert.Equal("00 Summon 000", Label("AbilityBtn/Label"));
			Assert.Equal(100, GameObject.Find("CharacterController/AttackEffect").transform.childCount);

			// Page 1 slot 0 is entry 10, which has no name row.
			Assert.True(Program.Click("DownBtn"));
			Assert.Equal("10 none", Label("AbilityBtn/Label"));
			Assert.True(Program.Click("UpBtn"));
			// Paging stops at the last full page (entries 90..99).
			for (int i = 0; i < 12; i++) Program.Click("DownBtn");
			Assert.Equal("90 none", Label("AbilityBtn/Label"));
			for (int i = 0; i < 12; i++) Program.Click("UpBtn");
			Assert.Equal("00 Summon 000", Label("AbilityBtn/Label"));

			Assert.True(Program.Click("AbilityBtn"));
			GameResData.CharaAbilityData played = GameResData.player[0].abilityData[0];
			Assert.Equal(Define.eAbilityType.summon, played.data.type);
			Assert.Equal("Summon 000", played.data.name);
			Assert.True(errors.Count == 0, string.Join("\n", errors));

			// The panel slides one screen (800) to the list in 40-unit steps.
			Engine.Frames(20);
			Assert.Equal(-800f, GameObject.Find("Panel").transform.localPosition.x);

			// Command abilities load the Ability_ effects and play as command type.
			Assert.True(Program.Click("CommandBtn"));
			Engine.Frames(3);
			Assert.Equal("00 Magic 000", Label("AbilityBtn/Label"));
			Assert.True(Program.Click("AbilityBtn"));
			Assert.Equal(Define.eAbilityType.command, GameResData.player[0].abilityData[0].data.type);
			Assert.Equal("Magic 000", GameResData.player[0].abilityData[0].data.name);
		}
	}

	[Fact]
	public void AbilityViewer_EmptySlotsIgnoreClicksAndPositionsWrapOverFiveSlots()
	{
		using (new GameWorld())
		{
			List<string> errors = Watch();
			Program.LoadFirstScene("DebugAC_Main");
			Engine.Frames(2);
			DebugResData.abilityData = null;

			// Nothing is loaded: every slot is empty and a click plays nothing.
			Assert.Equal(string.Empty, Label("AbilityBtn/Label"));
			Assert.True(Program.Click("AbilityBtn"));
			Assert.True(errors.Count == 0, string.Join("\n", errors));

			// Left from slot 0 goes to slot 4 (128/322 .. 238/193), never to slot 5.
			Transform chara = GameObject.Find("CharacterController/CopyBase/PlayerChara").transform;
			Assert.True(Program.Click("CharaPosLeft"));
			Assert.Equal(new Vector3(238, 193, 0), chara.localPosition);
			Assert.True(Program.Click("CharaPosRight"));
			Assert.Equal(new Vector3(128, 322, 0), chara.localPosition);
		}
	}

	// ---- 2. character viewer ----

	[Fact]
	public void CharacterViewer_ListsCharactersAndMonstersAndSwitchesWeapons()
	{
		using (new GameWorld())
		{
			List<string> errors = Watch();
			Program.LoadFirstScene("DebugCC_Main");
			Engine.Frames(3);

			// Weapon table: 26 types from the weapon data, 100 weapons each in the stand-in.
			Assert.Equal("Weapon type 00", Label("labelWeaponType"));
			Assert.Equal("1/26", Label("labelWeaponTypeNum"));
			Assert.Equal("Weapon 00-000", Label("labelWeapon"));
			Assert.Equal("1/100", Label("labelWeaponNum"));

			// Both steps wrap: type 0 left is 25, weapon 0 left is the last one.
			Assert.True(Program.Click("WeaponTypeLeft"));
			Assert.Equal("26/26", Label("labelWeaponTypeNum"));
			Assert.Equal(25, GameResData.player[0].weaponType);
			Assert.True(Program.Click("WeaponLeft"));
			Assert.Equal("100/100", Label("labelWeaponNum"));
			Assert.Equal(99, GameResData.player[0].weaponId);
			CharaMgr player = GameObject.Find("CharacterController/CopyBase/PlayerChara/CharaPosition").GetComponent<CharaMgr>();
			Assert.Equal("job_Weapon_25_099", player.GetWeaponMaterial().name);

			// Every character id 0..220 and monster id 1..250 has a cell, highest character first.
			DebugCC_ListChara[] cells = UnityEngine.Object.FindObjectsOfType<DebugCC_ListChara>(true);
			Assert.Equal(221 + 250, cells.Length);
			Assert.Equal("job_220", GameObject.Find("CharaList/Chara").GetComponent<CharaMgr>().GetBaseMaterial().name);
			Assert.Equal("Mon_001", GameObject.Find("MonsterList/Monster").GetComponent<CharaMgr>().GetBaseMaterial().name);

			// The first tap selects, the second tap of the same character starts it.
			Assert.True(Program.Click("Chara"));
			Assert.Equal(220, GameObject.Find("DebugCC_Main").GetComponent<DebugCC_Main>().mNowSelectId);
			Assert.Equal(0, GameResData.player[0].jobId);
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}

	[Fact]
	public void CharacterViewer_StartsTheChosenCharacterAndPlaysItsAnimations()
	{
		using (new GameWorld())
		{
			List<string> errors = Watch();
			Program.LoadFirstScene("DebugCC_Main");
			Engine.Frames(3);

			// The second tap of the same character starts it and locks the list.
			GameObject.Find("DebugCC_Main").SendMessage("SelectCharacter", 7);
			GameObject.Find("DebugCC_Main").SendMessage("SelectCharacter", 7);
			Engine.Frames(1);

			PlayerChara chara = GameObject.Find("CharacterController/CopyBase/PlayerChara").GetComponent<PlayerChara>();
			Assert.True(chara.mIsInitialize);
			Assert.Equal(7, GameResData.player[0].jobId);
			// Its look is the chosen job's (kept in party slot 0), not slot 7's or none.
			Assert.Equal("Job_007", GameObject.Find("CharacterController/CopyBase/PlayerChara/CharaPosition").GetComponent<CharaMgr>().GetBaseMaterial().name);

			Assert.True(Program.Click("Chara02Joy"));
			Assert.True(Program.Click("CharaAttack"));
			Engine.Frames(30);
			Assert.True(Program.Click("CharaPosRight"));
			Assert.Equal(new Vector3(128, 240, 0), chara.transform.localPosition);
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}

	[Fact]
	public void CharacterViewer_BackDropsTheAttackAnimationAndStartsAgain()
	{
		using (GameWorld world = new GameWorld())
		{
			List<string> errors = Watch();
			Program.LoadFirstScene("DebugCC_Main");
			// Back drops the started character's attack animation; its animations and a second back still work.
			world.Host("frames 3", "click Chara", "click StartBtn", "frames 25", "click BackBtn", "frames 25", "click Chara02Joy", "click BackBtn", "frames 25");
			CharaMgr player = GameObject.Find("CharacterController/CopyBase/PlayerChara/CharaPosition").GetComponent<CharaMgr>();
			Assert.Single(player.gobjAnimList);
			world.Host("click StartBtn", "frames 25", "click CharaAttack", "frames 30");
			Assert.Equal(2, player.gobjAnimList.Length);
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}

	// ---- 3. battle debug panel ----

	// A quest from the host start (the quest tests' route): its QuestMain makes the panel beside
	// it. The debug switches start as a new run has them.
	static GameWorld Quest()
	{
		FFPrsDebug.gaugeofs = 0;
		FFPrsDebug.maskNum = 0;
		FFPrsDebug.invincibleMode = 0;
		FFPrsDebug.isOperationList = false;
		FFPrsDebug.operationEntryList = null;
		BootTests.NewRun();
		GameWorld world = QuestTests.BootHost();
		QuestTests.SetLeader(world);
		QuestTests.StartQuest(world);
		return world;
	}

	[Fact]
	public void DebugPanel_DrivesTheQuestsDebugHandlers()
	{
		using (GameWorld world = Quest())
		{
			QuestMain main = UnityEngine.Object.FindObjectOfType<QuestMain>();
			GameObject panel = GameObject.Find("QuestDebugWindow");

			// The window opens over the puzzle (input off) and its OK gives the input back.
			world.Host("send QuestDebugWindow OnDebugWindowBtn");
			Assert.True(panel.GetComponent<QuestDebugWindow>().gobjWindow.activeSelf);
			Assert.False(main.gobjInput.GetComponent<PrsInput>().IsActive());
			panel.SendMessage("OnDebugWindowOk");
			Assert.False(panel.GetComponent<QuestDebugWindow>().gobjWindow.activeSelf);
			Assert.True(main.gobjInput.GetComponent<PrsInput>().IsActive());

			// Gauge presets cycle 66%, 77%, 88%, then 0.
			float[] rates = { 0.66f, 0.77f, 0.88f, 0f, 0.66f };
			foreach (float rate in rates)
			{
				panel.SendMessage("OnDebugGaugeBtn");
				Assert.Equal(rate, BreakGauge.GetBreakRate(), 3);
			}
			panel.SendMessage("OnDebugBreak");
			Assert.Equal(1f, BreakGauge.GetBreakRate());

			// Invincible cycles none, no damage, invincible.
			panel.SendMessage("OnInvincibleBtn");
			Assert.Equal("ダメージ無効", Label("gobjInvincibleBtnText"));
			panel.SendMessage("OnInvincibleBtn");
			panel.SendMessage("OnInvincibleBtn");
			Assert.Equal(0, FFPrsDebug.invincibleMode);
			Assert.Equal("なし", Label("gobjInvincibleBtnText"));

			// Masks wrap within 0..5.
			panel.SendMessage("OnMaskMinus");
			Assert.Equal(5, FFPrsDebug.maskNum);
			Assert.Equal("5", Label("textMaskNum"));
			panel.SendMessage("OnMaskPlus");
			Assert.Equal(0, FFPrsDebug.maskNum);
		}
	}

	[Fact]
	public void DebugPanel_KeepsTwentyOperationsAndCountsFrames()
	{
		using (Quest())
		{
			// The log is hidden (and not started) until its button turns it on.
			QuestDebugWindow.SetEntryOperation("ignored");
			Assert.Null(FFPrsDebug.operationEntryList);
			GameObject.Find("QuestDebugWindow").SendMessage("OnOperationBtn");
			Engine.Frames(1);
			for (int i = 0; i < 25; i++)
			{
				QuestDebugWindow.SetEntryOperation("op" + i);
			}
			Assert.Equal(20, FFPrsDebug.operationEntryList.Count);
			QuestDebugWindow.ResetOperationList(true);
			Assert.Empty(FFPrsDebug.operationEntryList);

			// The frame-rate label: 30 frames a second in the engine stand-in (real time within a
			// frame moves the reading by less than a frame).
			Engine.Frames(40);
			Assert.InRange(float.Parse(Label("QuestDebugWindow/Fps"), System.Globalization.CultureInfo.InvariantCulture), 28f, 32.2f);
		}
	}

	// ---- 4. endless test, puzzle debug, camera test, data tables ----

	[Fact]
	public void EndlessTest_OpensFromTheCheckPointsTestStartWithTheBlockAndFloor()
	{
		BootTests.NewRun();
		using (GameWorld world = QuestTests.BootHost())
		{
			// The endless entry from the quest list, then the check point's test start (a button by name).
			QuestTests.SetLeader(world);
			QuestTests.Do(world, "click FooterButton1", "click MapItem-5", "click EntryButton", "click PartyEditQuestStarting/Plate_Guest", "send GuestItem0 guestClick", "click QuestStartButton");
			world.FramesUntil(() => GameObject.Find("Endless_CheckPoint") != null && !API_Access.AccessSemaphore, 40);
			QuestTests.Do(world, "send Menu_Endless startTestBlockStartData");
			world.FramesUntil(() => GameWorld.Scenes.Contains("EndleseTest") && GameObject.Find("ulBlock") != null);
			Engine.Frames(2);
			Assert.Equal(Menu_Endless.statusData.n_block + " block", Label("ulBlock"));
			Assert.Equal(Menu_Endless.statusData.n_floor + " floor", Label("ulFloor"));
			Assert.Equal(Menu_EndlessNextBattle.eNextStatus.NON, Menu_EndlessNextBattle.GetInstance().GetComponent<Menu_EndlessNextBattle>().NextStatus);
		}
	}

	[Fact]
	public void MapTest_LogsInLoadsTheTestMapAndMovesByThePad()
	{
		using (GameWorld world = new GameWorld())
		{
			// Without a save the scene waits; with one it logs in and asks for the test map.
			Program.LoadFirstScene("ChocoboMapTest");
			Engine.Frames(2);
			Assert.Empty(world.Server.Requests);
			UnityEngine.Object.DestroyImmediate(GameObject.Find("ChocoboMapTest"));

			SaveLoadUtility.SaveBinary(UserData.SaveDataFileName, new UserData.Save(), UserData.SaveDataCryptoKey);
			// The served login and test map: a 9x9 room with walls round it, the chocobo in the middle, an alarm to its right.
			world.Served();
			Program.LoadFirstScene("ChocoboMapTest");
			world.FramesUntil(() => GameObject.Find("Chip4_4") != null);
			Assert.Equal(1u, MenuCommon.UserCore.NativeUserID);

			// The right pad walks the chocobo until released.
			ChocoboMap map = ChocoboMap.GetInstance();
			GameObject scene = GameObject.Find("ChocoboMapTest");
			scene.SendMessage("MoveR");
			world.FramesUntil(() => map.NowChipX == 5);
			scene.SendMessage("BtnRelease");
			world.FramesUntil(() => !map.isChocoboMove);
			Assert.Equal(4, map.NowChipY);
			Assert.InRange(map.NowChipX, 5, 7);

			// The alarm stepped on is told to the server, which answers it.
			world.FramesUntil(() => QuestTests.LastRequest(world, "chocobo/trap_test") != null, 40);
			Assert.Equal(200, QuestTests.LastRequest(world, "chocobo/trap_test").StatusCode);
		}
	}

	[Fact]
	public void ChocoboUiTest_ShowsTheShortcutAndBagAndFillsTheLongTapIndicator()
	{
		using (new GameWorld())
		{
			List<string> errors = Watch();
			Program.LoadFirstScene("TestChocobo");
			Engine.Frames(2);
			TestChocobo test = GameObject.Find("TestChocobo").GetComponent<TestChocobo>();
			Assert.True(test.ui.itemShortcut.gameObject.activeSelf && test.ui.itemBoxButton.gameObject.activeSelf);
			Assert.False(test.ui.party.gameObject.activeSelf);

			// Held down, the indicator fills frame by frame; the long tap then hides it.
			test.longtapTest.longTapFrame = 4;
			test.longtapTest.SendMessage("OnPress", true);
			Engine.Frames(2);
			Assert.True(test.longtapTestIndicator.gameObject.activeSelf);
			Assert.Equal(0.5f, test.longtapTestIndicator.fillAmount);
			Engine.Frames(2);
			Assert.False(test.longtapTestIndicator.gameObject.activeSelf);
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
	}

	static Prs_Play Board()
	{
		// 2x2, painted cells on the diagonal.
		PrsResData res = new PrsResData("debug", 2, 2);
		res.isNuri = new bool[][] { new bool[] { true, false }, new bool[] { false, true } };
		Prs_Play prs = new Prs_Play(res, true);
		PictResData.prs = prs;
		return prs;
	}

	[Fact]
	public void PuzzleDebug_SolvesTheBoardAtOnceOrOneCellAFrame()
	{
		using (new GameWorld())
		{
			Prs_Play prs = Board();
			GameObject data = new GameObject("PicrossData");
			data.AddComponent<PrsQuestionController>().Initialize();
			PrsDebugController debug = new GameObject("Picross").AddComponent<PrsDebugController>();
			debug.gobjPaintController = data;
			debug.Initialize(prs);

			debug.SetClear();
			Assert.Equal(eAnalizeState.Nuri, prs.GetState(0, 0));
			Assert.Equal(eAnalizeState.Batu, prs.GetState(1, 0));
			Assert.Equal(eAnalizeState.Nuri, prs.GetState(1, 1));
			Assert.True(PictResData.isPlayPaintSe);

			// The moogle paints one painted cell each frame, then stops.
			prs.SetState(0, 0, eAnalizeState.Non);
			prs.SetState(1, 1, eAnalizeState.Non);
			debug.SetMoogle();
			Engine.Frames(1);
			Assert.Equal(eAnalizeState.Nuri, prs.GetState(0, 0));
			Assert.NotEqual(eAnalizeState.Nuri, prs.GetState(1, 1));
			Engine.Frames(2);
			Assert.Equal(eAnalizeState.Nuri, prs.GetState(1, 1));
		}
	}

	[Fact]
	public void CameraTest_SurvivesASceneLoad()
	{
		using (new GameWorld())
		{
			Program.LoadFirstScene("CamTestScript");
			GameObject other = new GameObject("other");
			Application.LoadLevel("Launcher");
			Engine.Frames(2);
			Assert.NotNull(GameObject.Find("CamTestScript"));
			Assert.True(other == null);
		}
	}

	[Fact]
	public void IdxFile_ReadsGroupsOfRowsAndAMissingFileIsEmpty()
	{
		using (new GameWorld())
		{
			IdxResCS.File<IdxResCS.IdxRes_Pripro_WeaponData> weapon = new IdxResCS.File<IdxResCS.IdxRes_Pripro_WeaponData>("IdxRes/Pripro_WeaponData");
			Assert.Equal(26, weapon.Count);
			Assert.Equal("Weapon type 25", weapon[25][0].type);
			Assert.Single(weapon[3]);

			Assert.Equal(0, new IdxResCS.File<IdxResCS.IdxRes_Pripro_MagicAbility>("IdxRes/NoSuchFile").Count);
		}
	}

	[Fact]
	public void MapTest_ThePadBeforeAnyMapDoesNothing()
	{
		using (GameWorld world = new GameWorld())
		{
			// Without a save no map is built; the pad held then throws nothing.
			List<string> errors = Watch();
			Program.LoadFirstScene("ChocoboMapTest");
			world.Host("frames 2", "send ChocoboMapTest MoveR", "frames 5", "send ChocoboMapTest BtnRelease", "frames 1");
			Assert.Empty(errors);
		}
	}
}
