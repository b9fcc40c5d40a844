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
		for (int phase = 0; phase <= 4; phase++)
		{
			Dictionary<string, object> tables = new Dictionary<string, object>();
			phaseTables(phase, tables);
			mWorld.Reply("master/data/" + phase, new Dictionary<string, object> { { "returnData", tables } });
		}
		File.Delete(UserData.SaveDataFileName);
		SeqList.Title.EntryLoading();
		mWorld.FramesUntil(() => GameObject.Find("StartButton") != null);
		Program.Click("StartButton");
		mWorld.FramesUntil(() => GameObject.Find("NameOKButton") != null);
		GameObject.Find("NameInput").GetComponent<UIInput>().text = "Tester";
		Program.Click("NameOKButton");
		mWorld.FramesUntil(() => GameWorld.Scenes.Contains("MainMenu"));
	}

	[Fact]
	public void BootsFromTitleToMainMenuWithMasterData()
	{
		Boot((phase, tables) =>
		{
			if (phase == 1) tables["m_unit_weapon"] = new object[] { Weapon(1, "Sword"), Weapon(2, "Rod") };
			if (phase == 2) tables["m_player_lv"] = new object[] { Row(1, 0, 10), Row(2, 100, 11), Row(3, 300, 12) };
		});

		Assert.Equal("Tester", MenuCommon.UserCore.UserName);
		Assert.Equal("7", MenuCommon.UserCore.MasterDataVersion);
		Assert.Equal(2, MasterData.UnitWeaponData.Count);
		Assert.Equal("Rod", MasterData.UnitWeaponData[2].Name);
		Assert.Equal(3, MasterData.PlayerLvData.Count);
		Assert.Equal(300, MasterData.PlayerLvData[3].Exp);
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

	[Fact]
	public void TableLoaderRetriesAfterFailingReply()
	{
		// No reply file: the server answers an error and the loader offers its retry dialog.
		MenuCommon.InitUserData(false);
		GameObject go = new GameObject("PlayerLv_fetch");
		go.AddComponent<PlayerLv_fetch>().startFetch();
		mWorld.FramesUntil(() => GameObject.Find("UtilityWindow") != null);
		Assert.Null(MasterData.PlayerLvData);

		mWorld.Reply("master/player_lv", new Dictionary<string, object>
		{
			{ "returnData", new object[] { Lv(1, 0, 10), Lv(2, 100, 11) } },
		});
		Program.Click("Button1");
		mWorld.FramesUntil(() => MasterData.PlayerLvData != null);
		Assert.Equal(2, MasterData.PlayerLvData.Count);
		Assert.Equal(11, MasterData.PlayerLvData[2].UpStamina);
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
		Assert.Equal(701, Menu_QuestScript.SelectMapID);
		WhenIdleClick("QuestStartButton");
		// The user owns no memoria (no reply of the tutorial gives one), so the start is refused
		// and the progress stays: nothing in the game moves it to steps 1 to 4.
		mWorld.FramesUntil(() => GameObject.Find("mMenuWindowOK") != null);
		Assert.Equal(MenuCommon.WindowTextDataDict[(int)MenuCommon.PartyWindowID.NO_SET_LEADER], GameObject.Find("mMenuWindowOK/TextFont").GetComponent<UILabel>().text);
		Assert.Equal(0, MenuCommon.Tutorial2.Progress);
		Assert.Empty(MenuCommon.UserUnit.PossData);
	}

	private static string[] Weapon(int id, string name)
	{
		string[] row = new string[54];
		for (int i = 0; i < row.Length; i++) row[i] = "0";
		row[0] = id.ToString();
		row[2] = name;
		return row;
	}

	private static string[] Row(params object[] values)
	{
		return Array.ConvertAll(values, v => Convert.ToString(v));
	}

	private static Dictionary<string, object> Lv(int lv, int exp, int stamina)
	{
		return new Dictionary<string, object> { { "lv", lv }, { "exp", exp }, { "up_stamina", stamina } };
	}
}
