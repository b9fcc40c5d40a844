using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu: its start, the body-screen navigation, the bonuses, friends and mail, the shop,
/// the collaboration reward, the missions and the menu windows.
/// </summary>
[Collection("engine")]
public class MainMenuTests : IDisposable
{
	private readonly GameWorld mWorld = new GameWorld();

	public MainMenuTests()
	{
		MenuCommon.InitUserData(false);
		// A user past the tutorial.
		MenuCommon.Tutorial2.Progress = 11;
		MenuCommon.DispInitInformation = false;
		MenuCommon.DispDailyBonus = false;
		MenuCommon.DispFestaBonus = false;
		Menu_CollaboRewardScript.RewardList = null;
		EventParam_checkurl.SchemeParam = null;
		MasterData.PlayerTitle = new Dictionary<int, m_player_title>();
		foreach (int key in new[] { 25, 40, 61, 62, 76 })
		{
			MenuCommon.ActivityTextDataDict[key] = "activity" + key;
		}
		foreach (int key in new[] { 30, 32, 61, 67, 68, 89, 90, 115, 136 })
		{
			MenuCommon.WindowTextDataDict[key] = "window" + key;
		}
		mWorld.Reply("exabattlia/check_open", Open(0));
		mWorld.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
	}

	public void Dispose()
	{
		// A request cut off by the end of the test would leave the access count raised.
		for (int i = 0; i < 5000 && API_Access.AccessSemaphore; i++)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(1);
		}
		mWorld.Dispose();
	}

	static Dictionary<string, object> Open(int exa)
	{
		return new Dictionary<string, object>
		{
			{ "returnCode", 1 },
			{ "retutnData", new Dictionary<string, object>
				{
					{ "exa", new Dictionary<string, object> { { "bef", 0 }, { "open_flg", exa } } },
					{ "chocobo", new Dictionary<string, object> { { "open_flg", 1 } } },
				}
			},
		};
	}

	static Dictionary<string, object> Prize(int kind, int id, int num)
	{
		return new Dictionary<string, object> { { "kind", kind }, { "id", id }, { "num", num } };
	}

	static Dictionary<string, object> LoginBonus(int gem)
	{
		return new Dictionary<string, object>
		{
			{ "returnCode", 1 },
			{ "returnDat", new Dictionary<string, object>
				{
					{ "prize", new Dictionary<string, object> { { "obj_kind", 7 }, { "obj_id", 0 }, { "obj_amount", 5 } } },
					{ "login_num", 3 },
					{ "all_prize", new object[] { Prize(7, 0, 5), Prize(6, 0, 1000) } },
				}
			},
			{ "login_num", 40 }, { "gil", 300 }, { "element", new[] { "1", "2", "3", "4", "5", "6" } },
			{ "gem", gem }, { "ep", 7 }, { "mog_nut", 2 },
			{ "item_data", new object[] { new Dictionary<string, object> { { "iid", 1001 }, { "kind", 0 }, { "id", "w1" } } } },
			{ "friend_count", 0 }, { "friend_all_count", 0 }, { "friend_take_ep", 0 }, { "base_take_ep", 0 },
			{ "friend_count_endless", 0 }, { "friend_all_count_endless", 0 }, { "friend_take_ep_endless", 0 }, { "base_take_ep_endless", 0 },
		};
	}

	// Starts the main menu as the boot does and waits until its first screen is in place.
	void StartMenu()
	{
		SeqList.MainMenu.EntryLoading();
		mWorld.FramesUntil(() => MainMenuScript.MainMenuScriptObject != null && MainMenuScript.mainMenuScript.ExaCheckFlag && !MainMenuScript.BodySceneChangeFlag && !MainMenuScript.MenuUINumUpdate);
	}

	// A footer button, pressed once the menu takes input (no request or change running).
	void Footer(MenuCommon.MenuType type)
	{
		mWorld.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null);
		mWorld.Host("click FooterButton" + (int)type);
	}

	void WaitBody(string scene)
	{
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && GameObject.Find(scene) != null && GameObject.Find(scene).activeInHierarchy);
	}

	static string Header(string path)
	{
		return MainMenuScript.mainMenuScript.mMenuHeaderObject.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void Start_LoginBonusReplySetsPointsItemsAndTheHeader()
	{
		mWorld.Reply("exabattlia/check_open", Open((int)MenuCommon.ExabattliaStatus.Festival));
		mWorld.Reply("login_bonus/get", LoginBonus(25));
		MenuCommon.DispInitInformation = true;
		StartMenu();

		// The festival theme, then the points and items of the reply in the header.
		Assert.Equal((int)MenuCommon.ExabattliaStatus.Festival, MainMenuScript.ExabattliaStatus);
		Assert.Equal(1, MainMenuScript.ChocoboStatus);
		Assert.Equal("Menu_BG_Exa", MainMenuScript.mainMenuScript.mGeneralofMenu.transform.Find("Menu BG/BG Camera/Anchor/BG/Menu_BG").GetComponent<UISprite>().spriteName);
		Assert.Equal("25", Header("Gem"));
		Assert.Equal("300", Header("Gil"));
		Assert.Equal("7", Header("FriendPoint"));
		Assert.Equal("4", Header("Element4_Num"));
		Assert.True(MenuCommon.UserItem.PossData.ContainsKey("w1"));
		Assert.Equal(40, Menu_DailyBonusScript.LoginNum);
		Assert.Equal(2, Menu_DailyBonusScript.PrizeDataSet.Count);

		// The login bonus board has priority over the news.
		Assert.True(MenuCommon.DispDailyBonus);
		Assert.Contains("Menu_DailyBonus", GameWorld.Scenes);
	}

	[Fact]
	public void DailyBonus_SpecialBoardFollowsWithItsCardAndWithoutTheTotalDays()
	{
		// One special board (card 7) after the regular one; no friend bonuses in between. Its card
		// comes from the served bundle the served master's m_asset row names.
		Dictionary<string, object> reply = LoginBonus(25);
		reply["returnDat2"] = new object[]
		{
			new Dictionary<string, object>
			{
				{ "prize", new Dictionary<string, object> { { "obj_kind", 7 }, { "obj_id", 0 }, { "obj_amount", 1 } } },
				{ "card_id", 7 }, { "rookie", 0 }, { "login_num", 2 }, { "all_prize", new object[] { Prize(7, 0, 1), Prize(7, 0, 2), Prize(7, 0, 3) } },
			},
		};
		Boot(new Dictionary<string, object> { { "login_bonus/get", reply } }, false);
		WaitBody("Menu_DailyBonus");
		Menu_DailyBonusScript board = GameObject.Find("Menu_DailyBonus").GetComponent<Menu_DailyBonusScript>();
		Assert.Equal("40", board.totalDay.text);
		Assert.True(board.totalDay.gameObject.activeSelf);

		// OK on the regular board's reward window; the special board shows its card and prizes
		// and hides the total-day count.
		mWorld.FramesUntil(() => { board.SendMessage("pushWindowOK"); return board.cardBG.spriteName == "DailyBonusBG_007"; });
		Assert.False(board.totalDay.gameObject.activeSelf);
		Assert.Equal(3, board.itemList.transform.childCount);

		// OK on its window ends the bonuses: the home screen follows.
		mWorld.FramesUntil(() => { board.SendMessage("pushWindowOK"); return !MenuCommon.DispDailyBonus; });
		WaitBody("Menu_Quest");
	}

	[Fact]
	public void Start_FailedEventCheckKeepsTheDefaultThemeAndGoesOn()
	{
		// No reply for the event check: the default theme, then the login bonus and the news.
		mWorld.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		MenuCommon.DispInitInformation = true;
		StartMenu();

		Assert.Equal((int)MenuCommon.ExabattliaStatus.Unknown, MainMenuScript.ExabattliaStatus);
		Assert.Equal("Menu_BG_0", MainMenuScript.mainMenuScript.mGeneralofMenu.transform.Find("Menu BG/BG Camera/Anchor/BG/Menu_BG").GetComponent<UISprite>().spriteName);
		Assert.False(MenuCommon.DispDailyBonus);
		WaitBody("Menu_Others");
		Assert.True(Menu_OthersScript.IsFirstInformation);
	}

	[Fact]
	public void Navigation_FooterChangesTheBodyAndBackPopsTheStack()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("shop/information", new Dictionary<string, object> { { "returnCode", 1 }, { "gem_open", 1 }, { "sale", 1 }, { "sale_limit", "12/31" }, { "scrip_category", new object[0] } });
		MenuCommon.DispInitInformation = true;
		StartMenu();
		WaitBody("Menu_Others");

		// A menu item pushes a second Others screen; Back returns to the news.
		MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Other, (int)MenuCommon.MenuScreenList.SearchOnMoogle, null, true);
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && Menu_OthersScript.MenuOtherScriptObject.GetComponent<Menu_OthersScript>().optionPanel.activeSelf);
		mWorld.Host("click mMenuBackButton");
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && Menu_OthersScript.MenuOtherScriptObject.GetComponent<Menu_OthersScript>().informationPanel.activeSelf);

		// The footer loads the shop additively; the Others screen is kept in the cache.
		GameObject others = GameObject.Find("Menu_Others");
		Footer(MenuCommon.MenuType.Shop);
		WaitBody("Menu_Shop");
		Assert.False(others.activeInHierarchy);
		mWorld.FramesUntil(() => Shop_Main.isSale);
		Assert.Equal("12/31", Shop_Main.salelimit);
		Assert.Equal(MenuCommon.MenuType.Shop, MenuCommon.nowCategory);
	}

	[Fact]
	public void Navigation_EachFooterButtonOpensItsBodyWithNoException()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("plate/check_mog_bonus", new Dictionary<string, object> { { "returnCode", 1 } });
		mWorld.Reply("shop/information", new Dictionary<string, object> { { "returnCode", 1 }, { "gem_open", 1 }, { "sale", 0 } });
		mWorld.Reply("friend/list", new Dictionary<string, object> { { "returnCode", 1 } });
		List<string> errors = new List<string>();
		Action<LogType, string> logged = (type, text) => { if (type == LogType.Exception) errors.Add(text); };
		Debug.MessageLogged += logged;
		try
		{
			StartMenu();
			string[] bodies = { "Menu_Plate", "Menu_Quest", "Menu_Party", "Menu_Shop", "Menu_Friend", "Menu_Others" };
			for (int i = 0; i < bodies.Length; i++)
			{
				Footer((MenuCommon.MenuType)i);
				WaitBody(bodies[i]);
				mWorld.FramesUntil(() => MenuCommon.nowCategory == (MenuCommon.MenuType)i);
			}
			Assert.Empty(errors);
		}
		finally
		{
			Debug.MessageLogged -= logged;
		}
	}

	[Fact]
	public void Windows_OneMenuWindowAtATimeAndItsButtonsCarryTheMessages()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		MenuCommon.DispInitInformation = true;
		StartMenu();
		WaitBody("Menu_Others");

		GameObject receiver = new GameObject("Receiver");
		Assert.True(MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, "A\nB", Vector2.zero, receiver, "yes", "はい", receiver, "no", "いいえ"));
		Assert.True(MainMenuScript.IsMenuWindowDisplay);
		// A second window waits until the first closes.
		Assert.False(MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, "C"));
		GameObject window = MainMenuScript.mainMenuScript.mMenuWindowYesNo;
		Assert.True(window.activeSelf);
		UIButtonMessage no = window.transform.Find("NoButton/Button2").GetComponent<UIButtonMessage>();
		Assert.Same(receiver, no.target);
		Assert.Equal("no", no.functionName);

		MainMenuScript.closeMenuWindow();
		Assert.False(window.activeSelf);
		Assert.True(MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, "C"));
	}

	[Fact]
	public void Stamina_WholeIntervalsRecoverAndTheRestCarriesOver()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		MenuCommon.DispInitInformation = true;
		StartMenu();

		// 150 s at one point a minute: two points, and the timer moves on 120 s.
		DateTime start = DateTime.Now.AddSeconds(-150);
		MenuCommon.UserCore.StaminaMax = 20;
		MenuCommon.UserCore.StaminaInterval = 60;
		MenuCommon.UserCore.Stamina = 10;
		MenuCommon.UserCore.StaminaUseTime = start;
		mWorld.FramesUntil(() => MenuCommon.UserCore.Stamina == 12);
		Assert.Equal(start.AddSeconds(120), MenuCommon.UserCore.StaminaUseTime.Value);

		// Reaching the maximum stops the timer.
		MenuCommon.UserCore.StaminaUseTime = DateTime.Now.AddSeconds(-6000);
		mWorld.FramesUntil(() => MenuCommon.UserCore.Stamina == 20);
		Assert.Null(MenuCommon.UserCore.StaminaUseTime);
	}

	//== Jobs from the host start: the served replies and master (data/server), a device past the tutorial ==

	// The host start as the README runs it: the title, the user's creation and the download, the
	// login bonus's OK (unless bonusOK is false). change: the served files to change first (path ->
	// reply; null: none, the path answers 404).
	void Boot(Dictionary<string, object> change = null, bool bonusOK = true)
	{
		mWorld.Served();
		if (change != null)
		{
			foreach (KeyValuePair<string, object> reply in change)
			{
				if (reply.Value == null) File.Delete(Path.Combine(mWorld.Folder, "server", reply.Key + ".json"));
				else mWorld.Reply(reply.Key, reply.Value);
			}
		}
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		File.Delete(UserData.SaveDataFileName);
		Program.LoadFirstScene(null);
		Host("click StartButton", "send NameInput OnInput Tester", "click NameOKButton");
		mWorld.Host("frames 200");
		if (bonusOK) Host("send Menu_DailyBonus pushWindowOK");
	}

	// Host commands, each typed once the menu is idle and its object is there.
	void Host(params string[] commands)
	{
		foreach (string command in commands)
		{
			string name = command.Split(' ')[1];
			mWorld.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null && GameObject.Find(name) != null);
			mWorld.Host(command, "frames 5");
		}
		mWorld.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null);
	}

	static string Label(string path)
	{
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	// The fields of the last request to path.
	Dictionary<string, string> Sent(string path)
	{
		GameServer.GameServerStandIn.ReceivedRequest last = null;
		foreach (GameServer.GameServerStandIn.ReceivedRequest r in mWorld.Server.Requests) if (r.Path == "/" + path) last = r;
		Assert.NotNull(last);
		return last.Fields;
	}

	[Fact]
	public void Job_FriendsDetailRemovalAndRequests()
	{
		Boot();
		Host("click FooterButton4", "send Menu_Friend pushFriendList");
		Assert.Equal("Alice", Label("FriendItem0/userName"));
		Host("send FriendItem0 frienfInfoClick");
		mWorld.FramesUntil(() => GameObject.Find("Menu_Party") != null && Label("mSubCategoryObject/SubCategoryLabel") == "Hero");
		// Her weapon is in its slot; its tap shows its detail, not the user's weapon list.
		Assert.NotNull(GameObject.Find("Slot_0/ItemIcon"));
		Host("click Slot_0");
		Assert.Equal("Sword", Label("Detail/Name"));
		Assert.Null(GameObject.Find("Menu_ItemList"));
		Host("send MainMenu defaultCloseItemDetailWindow", "click mMenuBackButton", "send FriendItem0 friendDeleteClick", "click mMenuWindowYesNo/YesButton/Button1");
		mWorld.FramesUntil(() => GameObject.Find("FriendItem0") == null);
		Assert.Equal("2001", Sent("friend/delete")["uid"]);

		// The first request is agreed; the list fetched after it holds the other one, which is refused.
		Host("click mMenuBackButton", "send Menu_Friend pushRequestList");
		Assert.Equal("Bob", Label("Agree/userName"));
		Dictionary<string, object> list = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(File.ReadAllText(Path.Combine(mWorld.Folder, "server", "friend", "list.json")));
		list["request"] = new object[] { ((Dictionary<string, object>[])list["request"])[1] };
		mWorld.Reply("friend/list", list);
		Host("send Agree agreeClick", "click mMenuWindowYesNo/YesButton/Button1");
		mWorld.FramesUntil(() => Label("Agree/userName") == "Carol");
		Assert.Equal("2002", Sent("friend/agree")["uid"]);
		Host("send Agree deleteClick", "click mMenuWindowYesNo/YesButton/Button1");
		mWorld.FramesUntil(() => Sent("friend/refuse")["uid"] == "2003");
	}

	[Fact]
	public void Job_MailReadItsPresentAndSeveralDeleted()
	{
		Boot();
		Host("click FooterButton4", "send Menu_Friend pushMailList");
		Assert.Equal("A present", Label("MailItem1/Title"));
		Host("send MailItem1 ClicItem");
		Assert.Equal("20 gems for you.", Label("MailWindow/Body"));
		Assert.Equal("2", Sent("mail/read")["mail_id"]);
		// An error reply first; after its OK the same open mail receives the present.
		string gift = File.ReadAllText(Path.Combine(mWorld.Folder, "server", "mail", "get_gift.json"));
		mWorld.Reply("mail/get_gift", new Dictionary<string, object> { { "errorCode", 1 } });
		Host("click dlBtn", "click UtilityWindow/Button1");
		File.WriteAllText(Path.Combine(mWorld.Folder, "server", "mail", "get_gift.json"), gift);
		Host("click dlBtn");
		mWorld.FramesUntil(() => Label("mMenuHeaderObject/Gem") == "30");
		Assert.Equal("×20", Label("ItemWindow/qcIw/Num"));

		// Back on the list, the delete mode takes two mails in one request.
		Host("click qcIw/OKButton", "click mSellModeButtonObject", "send MailItem0 ClicItem", "send MailItem2 ClicItem", "click mDeleteWindowObject/DeleteButton");
		mWorld.FramesUntil(() => mWorld.Server.Requests[mWorld.Server.Requests.Count - 1].Path == "/mail/list");
		Assert.Equal("1,3", Sent("mail/delete")["mail_ids"]);
	}

	[Fact]
	public void Job_GemShopListsTheStoreProductsAndAPurchaseIsUnpaid()
	{
		Boot();
		Host("click FooterButton3", "send ShopTop ClickGemShop");
		Assert.Equal("50 gems", Label("ShopItem1/Title"));
		Assert.Equal("600 yen", Label("ShopItem1/Price"));
		Assert.NotNull(GameObject.Find("Link2"));
		Host("click ShopItem1");
		Assert.Equal("The purchase was not paid.", Label("UtilityWindow/TextFont"));
		Assert.False(GameObject.Find("GemShop").GetComponent<ShopScript>().IsPurchaseEnd);
		Host("click UtilityWindow/Button1");
		Assert.True(GameObject.Find("GemShop").GetComponent<ShopScript>().IsPurchaseEnd);
		Assert.Equal("10", Label("mMenuHeaderObject/Gem"));
	}

	[Fact]
	public void Job_LaunchLinkGivesTheCollaborationRewardBeforeTheHome()
	{
		Environment.SetEnvironmentVariable("GAME_LAUNCH_URL", "collabo=4");
		try
		{
			Boot();
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_LAUNCH_URL", null);
		}
		Assert.Equal("collabo=4", Sent("event_param/check_url")["param"]);
		// The reward window holds the menu's change until its OK.
		mWorld.FramesUntil(() => GameObject.Find("Menu_CollaboReward/overlayWindow/windowPanel") != null);
		Assert.Equal("Collaboration reward!", Label("Menu_CollaboReward/overlayWindow/Label1"));
		mWorld.Host("send Menu_CollaboReward pushWindowOK");
		// No reward left: the list is cleared and the menu goes on to its next screen.
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && GameObject.Find("Menu_CollaboReward") == null);
		Assert.Null(Menu_CollaboRewardScript.RewardList);
	}

	[Fact]
	public void Job_DailyQuestAcceptedThenItsRewardAfterAFailedReply()
	{
		Boot();
		Host("click FooterButton1", "click MapItem-3", "click dailyMissionBanner");
		Assert.Equal("受注", Label("buttonLabelObject"));
		Host("click buttonMessageObject");
		Assert.Equal("進行中", Label("buttonLabelObject"));
		Assert.Equal("In progress.", Label("lowerLabelObject"));

		// The quest cleared: its reward answers an error first, then the served reply on retry.
		mWorld.Reply("daily_quest/check", new Dictionary<string, object>
		{
			{ "returnCode", 1 }, { "state", 3 }, { "text", "Clear Q1 of Map." }, { "text2", "Cleared." },
			{ "reward", new Dictionary<string, object> { { "add_gil", 100 }, { "add_ep", 5 }, { "add_ele", new[] { 0, 2, 0, 0, 0, 0 } }, { "add_mat", new[] { 0, 0, 0 } }, { "add_gem", 3 } } },
		});
		string reward = File.ReadAllText(Path.Combine(mWorld.Folder, "server", "daily_quest", "reward.json"));
		mWorld.Reply("daily_quest/reward", new Dictionary<string, object> { { "returnCode", 0 } });
		Host("click FooterButton1", "click MapItem-3", "click dailyMissionBanner", "click buttonMessageObject");
		Assert.Equal(MenuCommon.WindowTextDataDict[48], Label("UtilityWindow/TextFont"));
		File.WriteAllText(Path.Combine(mWorld.Folder, "server", "daily_quest", "reward.json"), reward);
		Host("click UtilityWindow/Button1");
		mWorld.FramesUntil(() => Label("mMenuHeaderObject/Gem") == "13");
		Assert.Equal("1100", Label("mMenuHeaderObject/Gil"));
	}

	[Fact]
	public void Job_DailyQuestWithThreeMaterialsAndAGemShowsThemAllAndItsButton()
	{
		// The served check with three materials of the master beside its gem.
		mWorld.Served();
		Dictionary<string, object> check = (Dictionary<string, object>)JsonFx.Json.JsonReader.Deserialize(File.ReadAllText(Path.Combine(mWorld.Folder, "server", "daily_quest", "check.json")));
		((Dictionary<string, object>)check["reward"])["add_mat"] = new[] { 9301, 9302, 9303 };
		Boot(new Dictionary<string, object> { { "daily_quest/check", check } });
		Host("click FooterButton1", "click MapItem-3", "click dailyMissionBanner");
		Assert.Equal("受注", Label("buttonLabelObject"));
		Assert.Equal("High rosetta", Label("RewardMaterial2/Name"));
		Assert.Equal("3ジェム", Label("RewardMaterial3/Name"));
		Host("click buttonMessageObject");
		Assert.Equal("進行中", Label("buttonLabelObject"));
	}

	[Fact]
	public void Job_DailyQuestNoneToTakeSaysSoAndGoesBackToTheQuests()
	{
		Boot(new Dictionary<string, object> { { "daily_quest/check", new Dictionary<string, object> { { "returnCode", 1 }, { "blank", 1 } } } });
		Host("click FooterButton1", "click MapItem-3", "click dailyMissionBanner");
		Assert.Equal("受諾可能なクエストが在りませんでした。", Label("mMenuWindowOK/TextFont"));
		Assert.Null(GameObject.Find("buttonMessageObject"));
		Host("click mMenuWindowOK/OKButton/Button1");
		Assert.NotNull(GameObject.Find("MapItem-3"));
	}

	[Fact]
	public void Job_MissionsListAndAMissionsReward()
	{
		Boot();
		Host("click FooterButton1", "click MapItem-4");
		Assert.Equal("Reach rank 10", Label("Yakata2/Title"));
		Assert.False(GameObject.Find("Yakata2").transform.Find("Clear").gameObject.activeSelf);
		Host("click Yakata1");
		Assert.Equal("Clear any quest once.", Label("txtMissionInfoObject"));
		Assert.Equal("Sword", Label("DropItem0/Name"));
		Host("click buttonMessageObject");
		mWorld.FramesUntil(() => Label("mMenuHeaderObject/Gil") == "1500");
		Assert.Equal("1", Sent("yakata/get_reward")["id"]);
		Assert.Equal(m_yakata.Status.GotReward, MasterData.YakataData[1].Stat);

		// A quest mission with a fixed party: its start takes the mission's memoria (y1, its sword)
		// into the party; yakata/start names the quest, which starts as a quest does.
		Host("click OKButton/Button1", "click FooterButton1", "click MapItem-4", "click Yakata3", "click buttonMessageObject", "click QuestStartButton");
		mWorld.FramesUntil(() => UnityEngine.Object.FindObjectOfType<QuestMain>() != null, 40);
		Assert.Equal("3", Sent("yakata/start")["id"]);
		Assert.Equal("2", Sent("quest/start")["lv"]);
		Assert.Equal("y1", GameResData.player[0].id);
		Assert.Equal(1, GameResData.player[0].equipMainWeapon.id);
		Assert.False(GameResData.player[1].enable);
	}

	[Fact]
	public void Job_GilQuestTabOpensAtRankThirty()
	{
		// The served master's default user at rank 30.
		string master = File.ReadAllText(Path.Combine(ServedFolder(), "master", "data", "2.json")).Replace("[1,0,1,10,0,3000", "[1,0,30,10,0,3000");
		Boot(new Dictionary<string, object> { { "master/data/2", JsonFx.Json.JsonReader.Deserialize(master) } });
		Host("click FooterButton1", "click mQuestTabObject/Gil");
		Assert.Equal("Gil field", Label("MapItem30/Title"));
		Assert.Null(GameObject.Find("MapItem10"));
		Host("click MapItem30");
		Assert.True(MainMenuScript.mainMenuScript.GilQuestBuyWindow.gameObject.activeSelf);
	}

	[Fact]
	public void Job_NameChangeFromTheOthersTopAndTheHeader()
	{
		Boot();
		// A name the server refuses: the input stays for another one, the header keeps the old name.
		mWorld.Reply("info/set_name", new Dictionary<string, object> { { "errorCode", 1 } });
		Host("click FooterButton5", "click OtherItem5", "send nameInput OnInput 2", "send Menu_Others pushNameOK");
		Assert.NotNull(GameObject.Find("Menu_Others/nameChangePanel"));
		Assert.Equal("Tester", Label("userNameObject"));
		// A good name: the reply's name in the header, back on the Others top, the mask gone.
		mWorld.Reply("info/set_name", new Dictionary<string, object> { { "name", "Hero" }, { "title", 0 } });
		Host("send Menu_Others pushNameOK");
		Assert.Equal("Tester2", Sent("info/set_name")["name"]);
		Assert.Equal("Hero", Label("userNameObject"));
		Assert.NotNull(GameObject.Find("Menu_Others/topPanel"));
		Assert.Null(GameObject.Find("menuInputMask"));

		// A second start: the name is empty, and from the header's name its OK is refused.
		Engine.Reset();
		Program.LoadFirstScene(null);
		mWorld.Host("frames 10", "click StartButton", "frames 200");
		Host("send Menu_DailyBonus pushWindowOK", "click userNameObject", "send Menu_Others pushNameOK");
		Assert.Equal("使用できない文字列が\n含まれています", Label("mMenuWindowOK/TextFont"));
		// Nothing sent: the boot's name, the refused one and the good one only.
		Assert.Equal(3, System.Linq.Enumerable.Count(mWorld.Server.Requests, r => r.Path == "/info/set_name"));
	}

	[Fact]
	public void Job_OthersTopEntriesOpenTheirScreens()
	{
		Boot();
		Host("click FooterButton5", "click OtherItem0");
		Assert.NotNull(GameObject.Find("Menu_Others/informationPanel"));
		// The options: the sound effects off, kept in the device's option file.
		Host("click mMenuBackButton", "click OtherItem3", "send Menu_Others pushSeOption");
		Assert.Equal("OFF", Label("Menu_Others/seLabel"));
		Assert.Contains("\"SeOn\":false", File.ReadAllText(UserData.OptionDataFileName));
		// A serial code: the reply's message.
		Host("click mMenuBackButton", "click OtherItem10", "send serialInput OnInput ABCD", "send Menu_Others pushSerialOK");
		Assert.Equal("The code's gifts were sent to your mail box.", Label("mMenuWindowOK/TextFont"));
		Host("click mMenuWindowOK/OKButton/Button1", "click mMenuBackButton", "click OtherItem11");
		Assert.Equal("10", Label("Menu_Others/gemLabel"));
		// The help opens its web view; the close button closes it.
		Host("click mMenuBackButton", "click OtherItem2");
		Assert.NotNull(GameObject.Find("WindowManager/webView").GetComponent<WebViewObject>());
		Host("send MainMenu pushWebViewCloseButton");
		Assert.Null(GameObject.Find("WindowManager/closeWebView"));
		// Return to title, confirmed.
		Host("click OtherItem7", "click mMenuWindowYesNo/YesButton/Button1");
		mWorld.FramesUntil(() => GameObject.Find("StartButton") != null);
	}

	[Fact]
	public void Job_FailedTransferOffersTheRetry()
	{
		// The exa open check and the login bonus answer 404 until served again, one at a time.
		Boot(new Dictionary<string, object> { { "exabattlia/check_open", null }, { "login_bonus/get", null } }, false);
		Assert.Equal(MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Label("UtilityWindow/TextFont"));
		File.Copy(Path.Combine(ServedFolder(), "exabattlia", "check_open.json"), Path.Combine(mWorld.Folder, "server", "exabattlia", "check_open.json"));
		Host("click UtilityWindow/Button1");
		Assert.Equal((int)MenuCommon.ExabattliaStatus.Open, MainMenuScript.ExabattliaStatus);
		Assert.Equal(MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Label("UtilityWindow/TextFont"));
		File.Copy(Path.Combine(ServedFolder(), "login_bonus", "get.json"), Path.Combine(mWorld.Folder, "server", "login_bonus", "get.json"));
		Host("click UtilityWindow/Button1");
		WaitBody("Menu_DailyBonus");
	}

	[Fact]
	public void Job_DisabledButtonTakesNoClick()
	{
		Boot();
		// The alchemy start with no material set: its button is off, the click does nothing.
		Host("click FooterButton2", "click TopItem4", "click TopItem0", "click CatalogItem0", "click FusionButton");
		Assert.Null(GameObject.Find("mMenuWindowYesNo"));
		Assert.DoesNotContain(mWorld.Server.Requests, r => r.Path == "/item/alchemy");
	}

	static string ServedFolder()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "data", "server");
	}
}
