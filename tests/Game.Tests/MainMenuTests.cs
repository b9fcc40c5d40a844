using System;
using System.Collections.Generic;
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
		FooterMenuScript.footerFunc(type);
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
		Dictionary<int, m_asset> saved = MasterData.AssetData;
		try
		{
			// One special board (card 7) after the regular one; no friend bonuses in between.
			MasterData.AssetData = new Dictionary<int, m_asset> { { 1, new m_asset { Id = 1, AssetName = "Menu_DailyBonusBG", AssetDay = "d" } } };
			mWorld.Reply("assetbundle/menu/d/Menu_DailyBonusBG.unity3d", new Dictionary<string, object> { { "DailyBonusBG_007.prefab", new Dictionary<string, object>() } });
			Dictionary<string, object> reply = LoginBonus(25);
			reply["returnDat2"] = new object[]
			{
				new Dictionary<string, object>
				{
					{ "prize", new Dictionary<string, object> { { "obj_kind", 7 }, { "obj_id", 0 }, { "obj_amount", 1 } } },
					{ "card_id", 7 }, { "rookie", 0 }, { "login_num", 2 }, { "all_prize", new object[] { Prize(7, 0, 1), Prize(7, 0, 2), Prize(7, 0, 3) } },
				},
			};
			mWorld.Reply("login_bonus/get", reply);
			StartMenu();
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
		finally
		{
			MasterData.AssetData = saved;
		}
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
		MainMenuScript.mainMenuScript.mMenuBackButton.SendMessage("OnClick");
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
				mWorld.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null);
				MainMenuScript.mainMenuScript.mFooterObject.transform.Find("FooterButton" + i).SendMessage("OnClick");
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
	public void GilQuest_InfoPanelOpensFromTheBuyWindowWithEveryQuestOfTheMap()
	{
		Dictionary<int, m_quest> savedS = MasterData.QuestSData, savedR = MasterData.QuestRData;
		try
		{
			// A gil map of two quests, not opened by the user.
			MasterData.QuestRData = new Dictionary<int, m_quest>();
			MasterData.QuestSData = new Dictionary<int, m_quest>
			{
				{ 1, new m_quest { Qid = 1, Gid = 900, Lv = 1, GTitle = "GilMap", LimitedType = (int)MasterData.SpecialQuestLimitedType.Gil } },
				{ 2, new m_quest { Qid = 2, Gid = 900, Lv = 2, GTitle = "GilMap", LimitedType = (int)MasterData.SpecialQuestLimitedType.Gil } },
			};
			MenuCommon.UserCore.Rank = 30;
			mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
			mWorld.Reply("quest/getinfomation", new Dictionary<string, object>
			{
				{ "returnCode", 1 },
				{ "quest", new Dictionary<string, object> { { "name", "Q" }, { "stamina", 4 }, { "gil_min", 100 }, { "gil_max", 300 }, { "element", new[] { 0, 2, 0, 0, 5, 0 } } } },
			});
			StartMenu();
			MainMenuScript.MainMenuScriptObject.SendMessage("pushGilQuestModeTab");
			mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && GameObject.Find("MapItem900") != null);
			GameObject.Find("MapItem900").SendMessage("OnClick");
			MainMenuScript menu = MainMenuScript.mainMenuScript;
			Assert.True(menu.GilQuestBuyWindow.gameObject.activeSelf);

			// The window's info button fetches each quest of the map; the panel pages them.
			menu.GilQuestBuyWindow.SendMessage("pushInfo");
			GilQuestInfoManager panel = menu.GilQuestInfomationManager;
			mWorld.FramesUntil(() => panel.gameObject.activeSelf && !API_Access.AccessSemaphore);
			Assert.False(menu.GilQuestBuyWindow.gameObject.activeSelf);
			Assert.Equal("GilMap", panel.questTitle.text);
			Assert.Equal(2, panel.infoRoot.childCount);
			GilQuestInfo page = panel.infoRoot.GetChild(1).GetComponent<GilQuestInfo>();
			Assert.Equal(1000f, page.transform.localPosition.x);
			Assert.Equal("4", page.staminaNum.text);
			// The two elements given sit packed from the first slot.
			Assert.True(page.elementObject[1].activeSelf && page.elementObject[4].activeSelf);
			Assert.False(page.elementObject[0].activeSelf);
			// The reward tab is open by default and comes back after the story tab.
			Assert.True(page.rewardInfo.activeSelf && !page.storyWindow.activeSelf);
			page.SendMessage("pushStoryTab");
			page.SendMessage("pushRewardTab");
			Assert.True(page.rewardInfo.activeSelf && !page.storyWindow.activeSelf);
			Assert.Equal(Menu_QuestScript.QuestInfoElementBasePosition.x + Menu_QuestScript.QuestInfo_ItemInterval, page.elementObject[4].transform.localPosition.x);

			// Closing the panel brings the buy window back.
			panel.closeInfo();
			Assert.False(panel.gameObject.activeSelf);
			Assert.True(menu.GilQuestBuyWindow.gameObject.activeSelf);
		}
		finally
		{
			MasterData.QuestSData = savedS;
			MasterData.QuestRData = savedR;
		}
	}

	[Fact]
	public void Shop_TopGemShopAndFunds()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("shop/information", new Dictionary<string, object>
		{
			{ "returnCode", 1 }, { "gem_open", 1 }, { "sale", 0 },
			{ "scrip_category", new object[] { new Dictionary<string, object> { { "id", 1 }, { "notif", 1 } }, new Dictionary<string, object> { { "id", 2 }, { "notif", 0 } } } },
		});
		MenuCommon.DispInitInformation = true;
		StartMenu();
		Footer(MenuCommon.MenuType.Shop);
		WaitBody("Menu_Shop");

		// The banner follows gem_open; one of the two categories is new.
		Shop_Main shop = Shop_Main.GobjMyself.GetComponent<Shop_Main>();
		mWorld.FramesUntil(() => Shop_Main.scripCategoryData.Count == 2);
		Assert.True(shop.shopTop.goGemBanner.activeSelf);
		Assert.Equal(1, ScripShop_Category.notifCount);

		// The banner opens the gem shop on top of the shop top; Back returns to it.
		shop.TapGemShop();
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && !shop.shopTop.gameObject.activeSelf);
		MainMenuScript.mainMenuScript.pushBackButton();
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && shop.shopTop.gameObject.activeSelf);

		GameObject funds = Menu_Funds.DispMenuFunds(shop.gameObject, true, MenuCommon.UserPoint.Gem, false, 0, 0);
		Assert.Equal(MenuCommon.UserPoint.Gem.ToString(), funds.GetComponent<Menu_Funds>().gemNum.text);
		Assert.False(funds.GetComponent<Menu_Funds>().epWindow.activeSelf);
		Menu_Funds.HideMenuFunds();
		Assert.False(funds.activeSelf);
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

		// The recovery request of the stamina window puts the reply's stamina and gems in place.
		mWorld.Reply("param/stamina_recovery", new Dictionary<string, object> { { "returnCode", 1 }, { "stamina", 50 }, { "gem", 5 } });
		MainMenuScript.mainMenuScript.SendMessage("runStaminaRecovery");
		Assert.False(MainMenuScript.IsMenuWindowDisplay);
		mWorld.FramesUntil(() => MenuCommon.UserCore.Stamina == 50);
		Assert.Equal(5, MenuCommon.UserPoint.Gem);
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

	[Fact]
	public void Friends_RequestsMailMultiDeleteAndGifts()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 1 } });
		mWorld.Reply("friend/list", new Dictionary<string, object>
		{
			{ "returnCode", 1 }, { "friend", new object[0] }, { "request", new object[0] },
			{ "invite", new Dictionary<string, object> { { "code", "ABC" }, { "rem_num", 3 }, { "scheme_line", "l" }, { "scheme_twitter", "t" }, { "scheme_mail", "m" } } },
		});
		mWorld.Reply("mail/list", new Dictionary<string, object>
		{
			{ "returnCode", 1 }, { "now_page", 1 }, { "next_page", 1 },
			{ "mail", new object[] { Mail(1, 0, null), Mail(2, 1, null), Mail(3, 2, "[{\"id\":7,\"c\":7,\"i\":0,\"q\":5,\"f\":0}]") } },
		});
		mWorld.Reply("mail/delete", new Dictionary<string, object> { { "returnCode", 1 } });
		mWorld.Reply("mail/get_gift", new Dictionary<string, object> { { "returnCode", 1 }, { "gem", 55 } });
		MenuCommon.DispInitInformation = true;
		StartMenu();
		// The periodic check has seen new mail.
		mWorld.FramesUntil(() => Friend_MailCheck.haveMail);

		Footer(MenuCommon.MenuType.Friend);
		WaitBody("Menu_Friend");
		mWorld.FramesUntil(() => Friend_Main.inviteDat.code == "ABC");
		Assert.Equal(3, Friend_Main.inviteDat.rem_num);

		Friend_Main.GobjMyself.SendMessage("pushMailList");
		mWorld.FramesUntil(() => Friend_Main.mailList.Count == 3 && !MainMenuScript.BodySceneChangeFlag);

		// Two mails picked in delete mode go in one request.
		Friend_Main.Mail giftMail = Friend_Main.mailList[2];
		Friend_Main.deleteIdList.Clear();
		Friend_Main.deleteIdList.Add(1);
		Friend_Main.deleteIdList.Add(2);
		Friend_Main.GobjMyself.SendMessage("deleteMultiMail");
		mWorld.FramesUntil(() => Friend_Main.multi_delete || Friend_Main.deleteIdList.Count == 0);
		Assert.Empty(Friend_Main.deleteIdList);

		// Gifts of a mail are claimed by id and update the points.
		mWorld.FramesUntil(() => !API_Access.AccessSemaphore);
		// The mail's gift list (as its window opens it), then its get button.
		Friend_Main.selectMailDat = giftMail;
		MainMenuScript.changeBodyMenu("Menu_Friend", Friend_Main.GobjMyself, "setGiftList", null, false, true, false, false);
		mWorld.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && Friend_Main.GobjMyself.GetComponent<Friend_Main>().mailItemListWindow.gameObject.activeSelf);
		Friend_Main.GobjMyself.GetComponent<Friend_Main>().mailItemListWindow.SendMessage("GetItemButton");
		mWorld.FramesUntil(() => MenuCommon.UserPoint.Gem == 55);
	}

	static Dictionary<string, object> Mail(int id, int state, string gifts)
	{
		Dictionary<string, object> mail = new Dictionary<string, object>
		{
			{ "id", id }, { "state", state }, { "title", "t" + id }, { "from_name", "f" }, { "reg_date", "2026-12-01 10:00:00" },
			{ "gift_num", gifts == null ? 0 : 1 },
		};
		if (gifts != null)
		{
			mail.Add("gift_script", gifts);
		}
		return mail;
	}

	[Fact]
	public void Collabo_RewardUrlGoesToTheWindow()
	{
		mWorld.Reply("collaboration/accept_reward", new Dictionary<string, object> { { "returnCode", 1 }, { "url", "http://127.0.0.1/reward" }, { "message", "thanks" } });
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		MenuCommon.DispInitInformation = true;
		StartMenu();
		Menu_EventRewardWindow window = new GameObject("Menu_EventRewardWindow").AddComponent<Menu_EventRewardWindow>();
		window.eventId = 4;
		window.SendMessage("pushGetReward");
		mWorld.FramesUntil(() => window.AccessURL != null);
		Assert.Equal("http://127.0.0.1/reward", window.AccessURL);
		Assert.Equal("thanks", window.messageLabel.text);
	}

	[Fact]
	public void Collabo_LinkRewardsShowTheirWindowsBeforeTheHomeScreen()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("event_param/check_url", new Dictionary<string, object>
		{
			{ "returnCode", 1 },
			{ "reward", new object[] { new Dictionary<string, object> { { "kind", (int)Define.eItemType.gem }, { "id", 0 }, { "num", 3 }, { "message", "m" }, { "message2", "m2" } } } },
		});
		// The app was opened from an event link: the start sequence checks it and queues its rewards.
		EventParam_checkurl.SchemeParam = "collabo=4";
		MenuCommon.DispInitInformation = true;
		StartMenu();
		WaitBody("Menu_CollaboReward");
		CollaboRewardOverlayWindow window = Menu_CollaboRewardScript.MenuCollaboRewardScriptObject.GetComponent<Menu_CollaboRewardScript>().overlayWindow;
		Assert.Equal("m", window.Label1.text);
		Assert.Equal("m2", window.Label2.text);
		Assert.True(window.windowPanel.gameObject.activeSelf);

		// The window's OK: no reward left, so the list is cleared and the news follow.
		Menu_CollaboRewardScript.MenuCollaboRewardScriptObject.SendMessage("pushWindowOK");
		Assert.Null(Menu_CollaboRewardScript.RewardList);
		WaitBody("Menu_Others");
		Assert.Null(EventParam_checkurl.SchemeParam);
	}

	[Fact]
	public void DailyQuest_CheckReplyFillsTheQuestAndItsRewards()
	{
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		mWorld.Reply("daily_quest/check", new Dictionary<string, object>
		{
			{ "returnCode", 1 }, { "state", 2 }, { "text", "t" }, { "text2", "t2" },
			{ "reward", new Dictionary<string, object> { { "add_gil", 100 }, { "add_ep", 5 }, { "add_ele", new[] { 1, 0, 0, 0, 0, 2 } }, { "add_mat", new[] { 0, 0, 0 } }, { "add_gem", 3 } } },
		});
		MenuCommon.DispInitInformation = true;
		StartMenu();
		WaitBody("Menu_Others");

		// A mission banner opens the daily quest screen, which asks for the quest of the day.
		MasterData.UnitMaterialData = new Dictionary<int, m_unit_material>();
		MainMenuScript.changeBodyMenu("Menu_DailyQuest", Menu_DailyMission.MenuDailyMissionScriptObject, "startCheck", null, false, true);
		mWorld.FramesUntil(() => Menu_DailyQuest.RewardGil == 100);
		Assert.Equal(Menu_DailyQuest.DailyQuestState.Accept, Menu_DailyQuest.State);
		Assert.Equal(5, Menu_DailyQuest.RewardEp);
		Assert.Equal(3, Menu_DailyQuest.RewardGem);

		// Two elements are shown packed to the front; with no known material the gem takes the
		// first material slot.
		Menu_DailyQuest screen = GameObject.Find("Menu_DailyQuest").GetComponent<Menu_DailyQuest>();
		Assert.Equal("Element_5", screen.rewardElementObject[1].transform.Find("ElementIcon").GetComponent<UISprite>().spriteName);
		Assert.False(screen.rewardElementObject[2].activeSelf);
		Assert.True(screen.rewardMaterialObject[0].activeSelf);
		Assert.False(screen.rewardMaterialObject[1].activeSelf);
	}

	[Fact]
	public void Missions_StatusListAndRewardClaim()
	{
		m_yakata yakata = new m_yakata { Id = 5, SortId = 1, Title = "M5", Info = "i" };
		MasterData.YakataData = new Dictionary<int, m_yakata> { { 5, yakata } };
		mWorld.Reply("yakata/status", new Dictionary<string, object> { { "returnCode", 1 }, { "yakata", new object[] { new Dictionary<string, object> { { "id", 5 }, { "stat", 1 } } } } });
		mWorld.Reply("yakata/get_reward", new Dictionary<string, object> { { "returnCode", 1 }, { "gil", 900 } });
		mWorld.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		MenuCommon.DispInitInformation = true;
		StartMenu();
		WaitBody("Menu_Others");

		MainMenuScript.changeBodyMenu("Menu_Yakata", Menu_Yakata.MenuQuestScriptObject, "startCheck", null, false, true);
		WaitBody("Menu_Yakata");
		mWorld.FramesUntil(() => yakata.Stat == m_yakata.Status.Clear);

		Menu_YakataQuest.YakataSelectId = 5;
		new GameObject("yakata_getreward_apiobj").AddComponent<Yakata_getreward>().startGet(5, new GameObject("Menu_YakataQuest").AddComponent<Menu_YakataQuest>());
		mWorld.FramesUntil(() => yakata.Stat == m_yakata.Status.GotReward);
		Assert.Equal(900, MenuCommon.UserPoint.Gil);
	}
}
