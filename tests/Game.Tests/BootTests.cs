using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The boot: title, download scene, user creation and master data, then the main menu.
/// </summary>
[Collection("engine")]
public class BootTests : IDisposable
{
	private readonly GameWorld mWorld = new GameWorld();

	public BootTests()
	{
		NewRun();
	}

	// Each test is a new run of the program on a new device, in the one process the tests share:
	// what a run starts with (the normal quests, no unfinished board, no login bonus to show).
	internal static void NewRun()
	{
		MenuCommon.nowQuestCategorie = MenuCommon.QuestType.Normal;
		MenuCommon.DispDailyBonus = MenuCommon.DispFestaBonus = false;
		PictResData.resumeData = new ResumeData.PictResume();
	}

	public void Dispose()
	{
		mWorld.Dispose();
	}

	// A first start with the master tables of each download phase: no user kept on the device
	// (the save's path is fixed when UserData loads), the title, the user's name, the download.
	void Boot(Action<int, Dictionary<string, object>> phaseTables)
	{
		mWorld.Reply("login/create", new Dictionary<string, object> { { "returnCode", 1 } });
		mWorld.Reply("info/set_name", new Dictionary<string, object> { { "name", "Tester" }, { "title", 0 } });
		mWorld.Reply("master/version", new Dictionary<string, object> { { "returnData", "7" } });
		// No login bonus (a path not answered is a failed transfer, which offers the retry).
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		for (int phase = 0; phase <= 4; phase++)
		{
			Dictionary<string, object> tables = new Dictionary<string, object>();
			phaseTables(phase, tables);
			mWorld.Reply("master/data/" + phase, new Dictionary<string, object> { { "returnData", tables } });
		}
		File.Delete(UserData.SaveDataFileName);
		Start();
		mWorld.FramesUntil(() => GameWorld.Scenes.Contains("MainMenu"));
	}

	// The README's first boot from the title: the start button, then the name.
	void Start()
	{
		Program.LoadFirstScene(null);
		mWorld.Host("frames 10", "click StartButton");
		mWorld.FramesUntil(() => GameObject.Find("NameOKButton") != null);
		mWorld.Host("send NameInput OnInput Tester", "click NameOKButton");
	}

	// Frames until the main menu's home screen has its map list and takes clicks.
	void WhenHome()
	{
		mWorld.FramesUntil(() => GameObject.Find("MapItem10") != null && !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null);
		Engine.Frames(2);
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// Paths the server was asked for since the request of that index.
	List<string> Asked(int from)
	{
		List<string> paths = new List<string>();
		for (int i = from; i < mWorld.Server.Requests.Count; i++) paths.Add(mWorld.Server.Requests[i].Path);
		return paths;
	}

	[Fact]
	public void NewDevice_CreatesTheUserRetriesTheDownloadAndShowsTheServedStartingValues()
	{
		mWorld.Served();
		// The download's phase 2 answers a server error until its reply is mended.
		string phase2 = Path.Combine(mWorld.Folder, "server", "master", "data", "2.json");
		string served = File.ReadAllText(phase2);
		File.WriteAllText(phase2, "{\"errorCode\":1}");

		Program.LoadFirstScene(null);
		mWorld.Host("frames 10", "click StartButton");
		mWorld.FramesUntil(() => GameObject.Find("NameOKButton") != null);
		// An empty name is refused: the window stays and nothing is sent.
		mWorld.Host("click NameOKButton", "frames 10");
		Assert.NotNull(GameObject.Find("NameInputWindow"));
		Assert.DoesNotContain("/info/set_name", Asked(0));
		mWorld.Host("send NameInput OnInput Tester", "click NameOKButton");
		mWorld.FramesUntil(() => GameObject.Find("UtilityWindow") != null);
		Assert.Equal(MenuCommon.WindowTextDataDict[48], Label("UtilityWindow/TextFont"));
		File.WriteAllText(phase2, served);
		mWorld.Host("click Button1");
		WhenHome();

		// The header: the name and the served m_user_default row (rank 1, 10 gems, 3000 gil, 20 stamina).
		Assert.Equal("Tester", Label("userNameObject"));
		Assert.Equal("1", Label("mMenuHeaderObject/EXP/TextFont_RankNum"));
		Assert.Equal("10", Label("mMenuHeaderObject/Gem"));
		Assert.Equal("3000", Label("mMenuHeaderObject/Gil"));
		Assert.Equal("20 / 20", Label("mMenuHeaderObject/Stamina_Num"));
	}

	[Fact]
	public void SecondStart_OnTheSameDeviceCreatesNoSecondUser()
	{
		mWorld.Served();
		Start();
		WhenHome();
		int first = mWorld.Server.Requests.Count;

		// A new run on the same device: the title's start goes straight to the download.
		Engine.Reset();
		Program.LoadFirstScene(null);
		mWorld.Host("frames 10", "click StartButton");
		WhenHome();
		List<string> asked = Asked(first);
		Assert.DoesNotContain("/login/create", asked);
		Assert.DoesNotContain("/info/set_name", asked);
		Assert.Contains("/master/data/4", asked);
		Assert.Equal("20 / 20", Label("mMenuHeaderObject/Stamina_Num"));
	}

	[Fact]
	public void QuestTabs_SwitchTheMapListByClick()
	{
		mWorld.Served();
		// A device past the tutorial: the login bonus first, then the quests.
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Start();
		mWorld.FramesUntil(() => GameObject.Find("Menu_DailyBonus") != null && !MainMenuScript.BodySceneChangeFlag);
		mWorld.Host("frames 200", "send Menu_DailyBonus pushWindowOK", "frames 30", "click FooterButton1");
		WhenHome();

		// Special lists no normal map; Gil stays shut below rank 30; Normal lists them again.
		mWorld.Host("click mQuestTabObject/Special", "frames 30");
		Assert.Null(GameObject.Find("MapItem10"));
		Assert.True(GameObject.Find("mQuestTabObject/Special/On") != null && GameObject.Find("mQuestTabObject/Normal/On") == null);
		mWorld.Host("click mQuestTabObject/Gil", "frames 30");
		Assert.Equal(MenuCommon.QuestType.Special, MenuCommon.nowQuestCategorie);
		Assert.NotNull(GameObject.Find("mQuestTabObject/Gil/Lock"));
		mWorld.Host("click mQuestTabObject/Normal");
		WhenHome();
		Assert.NotNull(GameObject.Find("mQuestTabObject/Normal/On"));
	}

	[Fact]
	public void Stamina_AQuestTakesItAndOneCostingMoreThanLeftOffersTheRecovery()
	{
		mWorld.Served();
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Start();
		QuestTests.Do(mWorld, "send Menu_DailyBonus pushWindowOK");
		QuestTests.SetLeader(mWorld);
		// The served quest costs 5 of the 20: entered, its start leaves 15.
		QuestTests.StartQuest(mWorld);
		Assert.Equal(15, MenuCommon.UserCore.Stamina);
		mWorld.Host("click MenuBtn", "send GiveupScene OnYes");
		QuestTests.Do(mWorld, "send Menu_DailyBonus pushWindowOK", "click FooterButton1");

		// A quest that costs 18: the recovery for 5 gems is offered.
		mWorld.Reply("quest/getinfomation", new Dictionary<string, object> { { "quest", new Dictionary<string, object> { { "name", "Quest" }, { "stamina", 18 }, { "battle_num", 2 } } } });
		QuestTests.Do(mWorld, "click MapItem10", "click QuestItem1", "click mQuestNextButtonObject");
		Assert.Equal(string.Format(MenuCommon.WindowTextDataDict[38], 5, 10), Label("mMenuWindowYesNo/TextFont"));
		// Too few gems: the server refuses and the stamina stays.
		string recovery = Path.Combine(mWorld.Folder, "server", "param", "stamina_recovery.json");
		string served = File.ReadAllText(recovery);
		mWorld.Reply("param/stamina_recovery", new Dictionary<string, object> { { "returnCode", 1 }, { "errorCode", 1 } });
		QuestTests.Do(mWorld, "click YesButton/Button1", "frames 10");
		Assert.Equal(MenuCommon.WindowTextDataDict[14], Label("mMenuWindowOK/TextFont"));
		Assert.Equal(15, MenuCommon.UserCore.Stamina);
		// Enough gems (the served reply): recovered to 20 for 5 of the 10 gems.
		File.WriteAllText(recovery, served);
		QuestTests.Do(mWorld, "click OKButton/Button1", "click mQuestNextButtonObject", "click YesButton/Button1", "frames 10");
		Assert.Equal(MenuCommon.WindowTextDataDict[42], Label("mMenuWindowOK/TextFont"));
		Assert.Equal("20 / 20", Label("mMenuHeaderObject/Stamina_Num"));
		Assert.Equal("5", Label("mMenuHeaderObject/Gem"));
	}

	[Fact]
	public void QuestStart_TheServersAskForAnUpdateReloadsFromTheTitle()
	{
		mWorld.Served();
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Start();
		QuestTests.Do(mWorld, "send Menu_DailyBonus pushWindowOK");
		QuestTests.SetLeader(mWorld);
		// The start answers error 2: the window's "データ更新" goes back through the title.
		mWorld.Reply("quest/start", new Dictionary<string, object> { { "returnCode", 1 }, { "errorCode", 2 } });
		QuestTests.Do(mWorld, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem0 guestClick", "click QuestStartButton");
		mWorld.FramesUntil(() => GameObject.Find("mMenuWindowOK/OKButton/Button1") != null);
		Assert.Equal(MenuCommon.WindowTextDataDict[40], Label("mMenuWindowOK/TextFont"));
		mWorld.Host("click mMenuWindowOK/OKButton/Button1");
		mWorld.FramesUntil(() => GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "Title");
	}

	[Fact]
	public void HomeScreenListsTheMapsAfterTheBoot()
	{
		List<string> errors = new List<string>();
		Action<LogType, string> logged = (type, text) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(text); };
		Debug.MessageLogged += logged;
		try
		{
			mWorld.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
			mWorld.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
			// Two maps of normal quests (the second with two quests), in map order on the screen.
			Boot((phase, tables) =>
			{
				if (phase == 0) tables["m_quest_r"] = new object[] { Quest(3, 20, 1, "Cave"), Quest(1, 10, 1, "Field"), Quest(2, 20, 2, "Cave") };
			});
			mWorld.FramesUntil(() => GameObject.Find("MapItem20") != null && !MainMenuScript.BodySceneChangeFlag);

			Transform list = GameObject.Find("MapItem20").transform.parent;
			Assert.Equal(2, list.childCount);
			Assert.Equal("MapItem10", list.GetChild(0).name);
			Assert.Equal("Cave", list.GetChild(1).Find("Title").GetComponent<UILabel>().text);
			Assert.Equal(MenuCommon.MenuType.Quest, list.GetChild(1).GetComponent<MenuItemUtility>().type);
			Engine.Frames(30);
			Assert.Empty(errors);
		}
		finally
		{
			Debug.MessageLogged -= logged;
		}
	}

	private static string[] Quest(int qid, int gid, int lv, string map)
	{
		return Row(qid, gid, lv, map, "Q" + qid, "", 5, 10, 1, 1, 1, 0, 0, "", 0);
	}

	// The served master data of a download phase (data/server/master/data/<phase>.json).
	static Dictionary<string, object> Served(int phase)
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		string json = File.ReadAllText(Path.Combine(dir, "data", "server", "master", "data", phase + ".json"));
		return (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(json)["returnData"];
	}

	void WhenIdleClick(string name)
	{
		mWorld.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null && GameObject.Find(name) != null);
		Assert.True(Program.Click(name));
	}

	[Fact]
	public void Tutorial_FreshDeviceStartsAtStep0AndItsFirstQuestNeedsAMemoriaNoReplyGives()
	{
		mWorld.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
		mWorld.Reply("quest/getbgid", new Dictionary<string, object> { { "bg_id", 3 } });
		mWorld.Reply("quest/getinfomation", new Dictionary<string, object> { { "quest", new Dictionary<string, object> { { "name", "T1" }, { "stamina", 0 }, { "battle_num", 1 }, { "text_op", "" } } } });
		Boot((phase, tables) => { foreach (KeyValuePair<string, object> t in Served(phase)) tables[t.Key] = t.Value; });

		// A new device is in the tutorial: step 0's message leads to the quests.
		Assert.True(MainMenuScript.IsTutorial);
		Assert.Equal(0, MenuCommon.Tutorial2.Progress);
		mWorld.FramesUntil(() => GameObject.Find("TutorialCommon/Message") != null && TutorialCommon.IsActive());
		Assert.Equal("Tutorial 0_0", GameObject.Find("TutorialCommon/Message").GetComponent<UILabel>().text);
		Assert.True(Program.Click("TutorialCommon/Next"));
		Assert.False(TutorialCommon.IsActive());

		// Map 701's first quest: below step 5 its next button opens the party (no guest).
		WhenIdleClick("FooterButton1");
		WhenIdleClick("MapItem-999");
		WhenIdleClick("QuestItem1");
		WhenIdleClick("mQuestNextButtonObject");
		Assert.Equal(Define.NEW_TUTORIAL_GID, Menu_QuestScript.SelectMapID);
		WhenIdleClick("QuestStartButton");
		// The user owns no memoria (no reply of the tutorial gives one), so the start is refused
		// and the progress stays: nothing in the game moves it to steps 1 to 4.
		mWorld.FramesUntil(() => GameObject.Find("mMenuWindowOK") != null);
		Assert.Equal(MenuCommon.WindowTextDataDict[(int)MenuCommon.PartyWindowID.NO_SET_LEADER], GameObject.Find("mMenuWindowOK/TextFont").GetComponent<UILabel>().text);
		Assert.Equal(0, MenuCommon.Tutorial2.Progress);
		Assert.Empty(MenuCommon.UserUnit.PossData);
	}

	private static string[] Row(params object[] values)
	{
		return Array.ConvertAll(values, v => Convert.ToString(v));
	}
}
