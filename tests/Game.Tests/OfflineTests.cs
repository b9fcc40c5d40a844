/*
 * Drives the offline mode through the game's own screens and checks what it stores. Each test
 * first registers fixed replies for the master and user download paths, then clicks the title's
 * convert button. It waits frames until the converted-marker file and the start button appear. It
 * then reads the SQLite tables written under the offline folder, or the statics that the offline
 * start and OfflineDatabase.loadAll fill from them. The constructor resets the shared statics
 * before each test, and Dispose clears the offline flag and a board left playing, because every
 * test in the "engine" collection shares them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Analize;
using PrsEditor;
using UnityEngine;
using Xunit;

/// <summary>
/// The offline mode: the conversion from the title, the offline start, the offline home, and the
/// reading back of the local database.
/// </summary>
[Collection("engine")]
public class OfflineTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets a fresh world, which Dispose
	/// releases.
	/// </summary>
	private readonly GameWorld mWorld = new GameWorld();

	public OfflineTests()
	{
		// The paths are fixed when UserData is first used; each test has its own folder.
		UserData.OfflineConvertedFileName = Path.Combine(Application.persistentDataPath, "oc.pfb");
		UserData.OfflineDBDirectory = Path.Combine(Application.persistentDataPath, "offline");
		// Cleared so that each test sees only the characters it converted or loaded itself.
		MasterData.UnitCharacterData = null;
		MenuCommon.UserUnit = new UserData.Unit();
		MenuCommon.UserItem = new UserData.Item();
		MenuCommon.PlateDataDict.Clear();
		// Nulled so that the waits on HomeTarget pass only once a new offline home has set it.
		HomeOffline.HomeTarget = null;
	}

	public void Dispose()
	{
		mWorld.Dispose();
		// The flag is static and would otherwise carry offline mode into the next test of the
		// collection.
		MenuCommon.isOffline = false;
		// An offline board keeps its resume flag in memory (online the menu would resume it).
		if (PictResData.resumeData != null) PictResData.resumeData.IsPlaying = false;
	}

	[Fact]
	public void ConvertsFromTheTitleIntoLocalTables()
	{
		ReplyMasterAndUser(2);
		ConvertFromTitle();

		Assert.True(GameObject.Find("OfflineStartButton") != null);
		DataTable chara = Query("m_unit_character");
		Assert.Equal(2, chara.Rows.Count);
		// Rows keep the reply's order, so the second character row is Mage.
		Assert.Equal("Mage", Convert.ToString(chara.Rows[1]["name"]));
		DataTable plates = Query("u_pictlogica");
		Assert.Equal(2, plates.Rows.Count);
		// Board pid 1 was sent with record 95.
		Assert.Equal(95, Convert.ToInt32(plates.Rows[0]["record"]));
		DataTable user = Query("u_user");
		// The apostrophe checks that quoted text reaches the table intact.
		Assert.Equal("O'Neil", Convert.ToString(user.Rows[0]["name"]));
	}

	[Fact]
	public void ConvertingAgainRebuildsTheTables()
	{
		ReplyMasterAndUser(2);
		ConvertFromTitle();
		// Three weapon rows this time against two before, so an appended table would hold five.
		ReplyMasterAndUser(3);
		Program.Click("OfflineConvertButton");
		mWorld.FramesUntil(() => GameObject.Find("OfflineStartButton") != null);

		// The folder is made anew, so the second run leaves no rows of the first.
		Assert.Equal(3, Query("m_unit_weapon").Rows.Count);
		Assert.Equal(2, Query("m_unit_character").Rows.Count);
		Assert.True(File.Exists(UserData.OfflineConvertedFileName));
	}

	[Fact]
	public void CancelStopsTheWriteMidwayWithProgressShown()
	{
		// With 3000 weapon rows the write spans many frames, which leaves time to cancel midway.
		ReplyMasterAndUser(3000);
		OpenTitle();
		Program.Click("OfflineConvertButton");
		OfflineConvert convert = UnityEngine.Object.FindObjectOfType<OfflineConvert>();
		// The writes are spread over frames (about 15 ms each), the count and bar following them;
		// past the two characters the weapons are being written.
		mWorld.FramesUntil(() => int.TryParse(convert.insertNowText.text, out int now) && now > 2);
		Assert.True(int.Parse(convert.insertNowText.text) < int.Parse(convert.insertMaxText.text));
		Assert.True(convert.insertProgressBar.sliderValue > 0f && convert.insertProgressBar.sliderValue < 1f);

		Program.Click(convert.cancelButton.name);
		// Counted right after the cancel; the same count five frames later shows that no write
		// went on.
		int rows = Query("m_unit_weapon").Rows.Count;
		Engine.Frames(5);
		Assert.True(rows > 0 && rows < 3000);
		Assert.Equal(rows, Query("m_unit_weapon").Rows.Count);
		// Without the marker file the title keeps offering conversion rather than the offline
		// start.
		Assert.False(File.Exists(UserData.OfflineConvertedFileName));
		Assert.False(convert.cancelButton.activeSelf);
		Assert.True(GameObject.Find("OfflineConvertButton") != null && GameObject.Find("OfflineStartButton") == null);
	}

	[Fact]
	public void StartsOfflineWithTheConvertedDataAndShowsTheBoardCounts()
	{
		ReplyMasterAndUser(2);
		ConvertFromTitle();
		// Reset so the checks below see only what the offline start read back from the local
		// tables.
		MasterData.UnitCharacterData = null;
		MenuCommon.UserUnit = new UserData.Unit();
		MenuCommon.PlateDataDict.Clear();

		Program.Click("OfflineStartButton");
		// "1" because only pid 1 was sent with status 1.
		mWorld.FramesUntil(() => HomeOffline.HomeTarget != null && HomeOffline.HomeTarget.clearNumLabel.text == "1");

		Assert.True(MenuCommon.isOffline);
		Assert.Equal(2, MasterData.UnitCharacterData.Count);
		Assert.Equal(2, MenuCommon.UserUnit.PossData.Count);
		// Two boards were sent in m_pictlogica.
		Assert.Equal("2", HomeOffline.HomeTarget.pictNumLabel.text);
		Assert.Equal("O'Neil", MenuCommon.UserCore.UserName);

		// The home's item list holds the converted weapon.
		mWorld.Host("click ItemListButton");
		mWorld.FramesUntil(() => GameObject.Find("CatalogItem0") != null);
		// i1 is the only item row that was sent.
		Assert.Equal("i1", GameObject.Find("CatalogItem0").GetComponent<CatalogItemOption>().ItemData.Id);
	}

	[Fact]
	public void CatalogueListsSortsSearchesAndShowsDetail()
	{
		StartOffline();
		// The filter and sort setting sits in a shared static array, so it is pinned here to start
		// from id order.
		Menu_ItemListScript.FilterSortSet memoria = MenuCommon.Sort.FilterSortSetting[(int)MenuCommon.ItemCatalogCategory.CharacterList];
		memoria.filter = Menu_ItemListScript.FilterType.Memoria_None;
		memoria.sort = Menu_ItemListScript.SortType.Memoria_Id;
		memoria.is_reverse = false;
		mWorld.Host("click MemoriaListButton");
		mWorld.FramesUntil(() => Listed() == "c1,c2");

		// The sort window's fifth choice is HP (highest first); the order button reverses it.
		GameObject menu = MainMenuScriptOffline.mainMenuOfflineObj;
		menu.SendMessage("pushSortToggle5");
		// c2 has hp 300 against c1's 100, so sorting highest first puts it on top.
		mWorld.FramesUntil(() => Listed() == "c2,c1");
		GameObject.Find("Offline_ItemList").SendMessage("pushOrderButton");
		mWorld.FramesUntil(() => Listed() == "c1,c2");

		// The premium tab keeps the premium memoria only; tab 0 lists all again.
		GameObject.Find("Offline_ItemList").SendMessage("pushTab2");
		// c2's character (cid 2) was sent with is_premium 1.
		mWorld.FramesUntil(() => Listed() == "c2");
		GameObject.Find("Offline_ItemList").SendMessage("pushTab0");
		mWorld.FramesUntil(() => Listed() == "c1,c2");

		MainMenuScriptOffline.mainMenuOffline.searchText.text = "mag";
		menu.SendMessage("updateSearchText");
		// Only c2's character name, Mage, matches "mag".
		mWorld.FramesUntil(() => Listed() == "c2");

		Program.Click("CatalogItem0");
		Assert.True(MainMenuScriptOffline.mainMenuOffline.illustPreviewObject.activeSelf);
	}

	[Fact]
	public void BoardPlayedFromTheListKeepsItsRecordInTheDatabase()
	{
		StartOffline();
		mWorld.Host("click PictlogicaButton");
		// Board pid 2 is the one not yet cleared.
		mWorld.FramesUntil(() => GameObject.Find("PictItem2") != null);
		Program.Click("PictItem2");
		Program.Click("Button1");
		mWorld.FramesUntil(() => GameObject.Find("PicrossMain") != null && PictResData.prs != null);
		GameObject main = GameObject.Find("PicrossMain");
		mWorld.Host("send PicrossMain OnRouletteBtnNo", "frames 5");
		// Fills each answer cell not yet filled, taking the solution from the loaded board, so the
		// loop fits any board size.
		for (int y = 0; y < PictResData.prs.Height; ++y)
		{
			for (int x = 0; x < PictResData.prs.Width; ++x)
			{
				if (PictResData.prs.IsAnswerNuri(x, y) && PictResData.prs.GetState(x, y) != eAnalizeState.Nuri) { mWorld.Host("click Cell" + x + "_" + y); }
			}
		}
		mWorld.FramesUntil(() => UnityEngine.Object.FindObjectOfType<PrsResultWindow>() != null);
		main.SendMessage("OnClearNextBtn");
		mWorld.FramesUntil(() => GameObject.Find("PictItem2/PictClearIcon") != null);

		// The second row is pid 2, the board just played.
		DataRow played = Query("u_pictlogica").Rows[1];
		Assert.Equal(2, Convert.ToInt32(played["pid"]));
		Assert.Equal(1, Convert.ToInt32(played["status"]));
		Assert.Equal(1, Convert.ToInt32(played["perfect"]));
		Assert.Equal(PictResData.clearTime, Convert.ToInt32(played["record"]));
		// Two clears: pid 1 from the reply, plus this one.
		Assert.Equal(2, OfflineCommon.pictClearNum());
	}

	[Fact]
	public void ReadsBackWhatTheConversionWrote()
	{
		// Written on a machine whose culture writes decimals with a comma.
		ReplyMasterAndUser(2);
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma; the old culture is restored in finally so later
		// tests are unaffected.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			ConvertFromTitle();
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
		MasterData.UnitWeaponData = null;
		MenuCommon.PlateDataDict.Clear();

		OfflineDatabase.loadAll();

		// Keyed by weapon id; ReplyMasterAndUser names id 2 "Rod".
		m_unit_weapon rod = MasterData.UnitWeaponData[2];
		Assert.Equal("Rod", rod.Name);
		Assert.Equal(7, rod.Str);
		Assert.True(rod.MagicBoost);
		// The string "1,2" comes back as a list of ints.
		Assert.Equal(new List<int> { 1, 2 }, MasterData.UnitCharacterData[2].StrWeapon);
		// "1.5" reads back as 1.5 even though the conversion ran under a comma-decimal culture.
		Assert.Equal(1.5f, MasterData.UnitCharacterData[2].UpHp);
		Assert.True(MasterData.UnitCharacterData[2].IsPremium);
		PlateData cleared = MenuCommon.PlateDataDict[1];
		Assert.True(cleared.IsClear && cleared.IsPerfect);
		Assert.Equal(95, cleared.ClearRecord);
		// pid 2 was sent with status 0.
		Assert.False(MenuCommon.PlateDataDict[2].IsClear);
		Assert.Equal(1, OfflineCommon.pictClearNum());
		Assert.Equal(3u, MenuCommon.UserItem.Stock["s1"].Num);
		// Keyed by memoria id and then skill id: c2, skill 7, level 4.
		Assert.Equal(4, MenuCommon.UserUnit.JobSkillLv["c2"][7]);
	}

	[Fact]
	public void DownloadFailureOffersRetry()
	{
		// No reply files yet: the master download fails and asks to retry.
		OpenTitle();
		Program.Click("OfflineConvertButton");
		// The window that asks to retry the failed download.
		mWorld.FramesUntil(() => GameObject.Find("UtilityWindow") != null);
		Assert.False(File.Exists(UserData.OfflineConvertedFileName));

		// Registered only now, so the retry finds the replies the first attempt lacked.
		ReplyMasterAndUser(2);
		Program.Click("Button1");
		mWorld.FramesUntil(() => File.Exists(UserData.OfflineConvertedFileName));
		Assert.Equal(2, Query("m_unit_character").Rows.Count);
		// The window went with the retry: the guide is back on its own.
		Assert.Null(GameObject.Find("UtilityWindow"));
		Assert.NotNull(GameObject.Find("OfflineStartButton"));
	}

	[Fact]
	public void MissingTablesReadAsEmpty()
	{
		// An empty folder, with no table files in it.
		Directory.CreateDirectory(UserData.OfflineDBDirectory);
		OfflineDatabase.loadAll();

		Assert.Empty(MasterData.UnitCharacterData);
		// Character data comes back as an empty dictionary, while fusion definition data stays
		// null.
		Assert.Null(MasterData.FusionDefineData);
		Assert.Empty(MenuCommon.PlateDataDict);
		Assert.Equal(0, OfflineCommon.pictNum());
	}

	private void StartOffline()
	{
		ReplyMasterAndUser(2);
		ConvertFromTitle();
		Program.Click("OfflineStartButton");
		// The label reads "1" once the home has loaded the converted plate records.
		mWorld.FramesUntil(() => HomeOffline.HomeTarget != null && HomeOffline.HomeTarget.clearNumLabel.text == "1");
	}

	// The catalogue's entries in list order, by memoria id.
	private static string Listed()
	{
		List<string> ids = new List<string>();
		// Stops at the first missing index, so only entries numbered without gaps from
		// CatalogItem0 are read.
		for (int i = 0; GameObject.Find("CatalogItem" + i) != null; i++)
		{
			ids.Add(GameObject.Find("CatalogItem" + i).GetComponent<CatalogItemOption>().CharacterStatus.Id);
		}
		return string.Join(",", ids);
	}

	private void OpenTitle()
	{
		// Starts the title sequence; the convert button appearing means the title is ready.
		SeqList.Title.EntryLoading();
		mWorld.FramesUntil(() => GameObject.Find("OfflineConvertButton") != null);
	}

	private void ConvertFromTitle()
	{
		OpenTitle();
		Program.Click("OfflineConvertButton");
		// Waits for both the marker file and the start button, so later reads see the finished
		// tables.
		mWorld.FramesUntil(() => File.Exists(UserData.OfflineConvertedFileName) && GameObject.Find("OfflineStartButton") != null);
	}

	private static DataTable Query(string table)
	{
		// Each table lives in its own file named after it in the offline folder; the backticks
		// quote the table name.
		return new SqliteDatabase(table + ".db", UserData.OfflineDBDirectory).ExecuteQuery("SELECT * FROM `" + table + "`");
	}

	// weapons: the number of weapon rows (many make the conversion span frames).
	private void ReplyMasterAndUser(int weapons)
	{
		List<object> weapon_rows = new List<object>();
		for (int i = 1; i <= weapons; i++)
		{
			// Id 2 is named "Rod" and the rest "Sword" plus their id, so
			// ReadsBackWhatTheConversionWrote can find the rod by id.
			weapon_rows.Add(Weapon(i, i == 2 ? "Rod" : "Sword" + i));
		}
		// Master tables: two characters (the second premium, with a decimal up_hp), the weapons,
		// and two boards.
		mWorld.Reply("offline/get_master", new Dictionary<string, object>
		{
			{ "m_unit_character", new object[] {
				new Dictionary<string, object> { { "id", 1 }, { "disp_id", 1 }, { "name", "Warrior" }, { "cid", 1 }, { "str_weapon", "1" } },
				new Dictionary<string, object> { { "id", 2 }, { "disp_id", 2 }, { "name", "Mage" }, { "cid", 2 }, { "up_hp", "1.5" }, { "is_premium", 1 }, { "str_weapon", "1,2" } },
			} },
			{ "m_unit_weapon", weapon_rows.ToArray() },
			{ "m_pictlogica", new object[] { Pict(1, "Warrior"), Pict(2, "Mage") } },
		});
		// User tables: two memoria, one weapon item, one stock, one job skill level, two board
		// records (one cleared, with record 95) and the user.
		mWorld.Reply("offline/get_user", new Dictionary<string, object>
		{
			{ "u_character", new object[] {
				new Dictionary<string, object> { { "id", "c1" }, { "cid", 1 }, { "lv", 10 }, { "hp", 100 } },
				new Dictionary<string, object> { { "id", "c2" }, { "cid", 2 }, { "lv", 5 }, { "hp", 300 } },
			} },
			{ "u_item", new object[] { new Dictionary<string, object> { { "id", "i1" }, { "iid", 2 }, { "kind", 0 }, { "lv", 1 } } } },
			{ "u_stock", new object[] { new Dictionary<string, object> { { "id", "s1" }, { "iid", 1 }, { "num", 3 } } } },
			{ "u_character_js", new object[] { new Dictionary<string, object> { { "memoria_id", "c2" }, { "skill_id", 7 }, { "lv", 4 } } } },
			{ "u_pictlogica", new object[] {
				new Dictionary<string, object> { { "pid", 1 }, { "record", 95 }, { "status", 1 }, { "perfect", 1 } },
				new Dictionary<string, object> { { "pid", 2 }, { "record", -1 }, { "status", 0 }, { "perfect", 0 } },
			} },
			{ "u_user", new object[] { new Dictionary<string, object> { { "name", "O'Neil" }, { "rank", 12 }, { "frog", 3 } } } },
		});
	}

	private static Dictionary<string, object> Weapon(int id, string name)
	{
		Dictionary<string, object> row = new Dictionary<string, object>();
		// Every listed column starts at 0, and the lines below override the ones the tests check.
		foreach (string column in "gid rare kind hp agi inte luk def mdef attr1 attr2 attr3 attr4 attr5 attr6 attr7 attr8 attr_fly limit_lv exp_id limits ex_rare critical avoid sort_lv".Split(' '))
		{
			row[column] = 0;
		}
		row["id"] = id;
		row["disp_id"] = id;
		row["name"] = name;
		// str 7 and magic_boost 1 are the values ReadsBackWhatTheConversionWrote expects.
		row["str"] = 7;
		row["magic_boost"] = 1;
		row["info"] = "";
		return row;
	}

	private static Dictionary<string, object> Pict(int id, string title)
	{
		return new Dictionary<string, object> { { "id", id }, { "disp_id", id }, { "title", title }, { "size", 5 }, { "pos_x", 0 }, { "pos_y", 0 } };
	}
}
