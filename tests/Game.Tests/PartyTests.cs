using System.Collections.Generic;
using System.IO;
using Master;
using UnityEngine;
using Xunit;

/// <summary>
/// Party, memoria and items: the rules the party, catalogue, fusion, gear, mystic and mastery
/// screens rest on, and the jobs run from the main menu with the server stand-in answering.
/// </summary>
[Collection("engine")]
public class PartyTests
{
	static u_item Item(string id, int iid, int kind = 3)
	{
		u_item item = new u_item();
		item.Id = id;
		item.Iid = iid;
		item.Kind = kind;
		return item;
	}

	static u_character Chara(string id)
	{
		u_character chara = new u_character();
		chara.Id = id;
		return chara;
	}

	static RecipeMaterial Mat(u_character chara)
	{
		return new RecipeMaterial { IsCharacter = true, IsItem = false, CharacterData = chara };
	}

	static RecipeMaterial Mat(u_item item)
	{
		return new RecipeMaterial { IsCharacter = false, IsItem = true, ItemData = item };
	}

	[Fact]
	public void Sell_ReplyTotalsWinAndOnlyGainsAreListed()
	{
		MenuCommon.UserPoint.Gil = 1000;
		MenuCommon.UserPoint.MogPoint = 5;
		Menu_PartyScript.SellPrice = 300;
		Menu_PartyScript.SellPoint = 0;

		// Without totals in the reply the catalogue's own sum is added.
		List<MenuCommon.ItemData> got = Item_sell.applySellPoints(new Dictionary<string, object>());
		Assert.Equal(1300, MenuCommon.UserPoint.Gil);
		Assert.Equal(5, MenuCommon.UserPoint.MogPoint);
		Assert.Single(got);
		Assert.Equal(Define.eItemType.gil, got[0].Type);
		Assert.Equal(300, got[0].Amount);

		// The server's totals replace the local sums; the gain is the difference.
		got = Item_sell.applySellPoints(new Dictionary<string, object> { { "gil", 1500 }, { "mog_point", 8 } });
		Assert.Equal(1500, MenuCommon.UserPoint.Gil);
		Assert.Equal(8, MenuCommon.UserPoint.MogPoint);
		Assert.Equal(2, got.Count);
		Assert.Equal(200, got[0].Amount);
		Assert.Equal(Define.eItemType.mogPoint, got[1].Type);
		Assert.Equal(3, got[1].Amount);
	}

	[Fact]
	public void GearEdit_MovesRemovesAndSetsSlots()
	{
		MenuCommon.UserItem.PossData = new Dictionary<string, u_item> { { "g1", Item("g1", 9501) } };
		int?[] before = { 9001, null, 9002, null, null, null, null, null, 9003 };
		bool[] remove = new bool[9];
		int[] move = { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		string[] set = { "", "", "", "", "", "", "", "", "" };
		remove[8] = true;	// 9003 taken off
		move[4] = 0;		// 9001 from slot 0 to slot 4
		move[0] = 2;		// 9002 from slot 2 to slot 0
		set[2] = "g1";		// a possessed gear into slot 2

		int?[] after = Item_setgear.applyGearEdit(before, remove, move, set);

		Assert.Equal(new int?[] { 9002, null, 9501, null, 9001, null, null, null, null }, after);
		// The set gear is used up; the ability's old slots are untouched.
		Assert.False(MenuCommon.UserItem.PossData.ContainsKey("g1"));
		Assert.Equal(9001, before[0]);
	}

	[Fact]
	public void GearRatio_RowColumnAndAdjacentBoostsAddUp()
	{
		m_unit_material row = new m_unit_material { GearData = new m_unit_material_gear { RowUp = 10 } };
		m_unit_material adj = new m_unit_material { GearData = new m_unit_material_gear { AdUp = 5, ColUp = 3 } };
		MasterData.UnitMaterialData = new Dictionary<int, m_unit_material> { { 100, row }, { 200, adj } };

		// Slot 0 boosts its row (1, 2); slot 4 boosts its column (1, 7) and neighbours (1, 3, 5, 7).
		int[] ratio = GearMain.calcSlotRatio(new int?[] { 100, null, null, null, 200, null, null, null, null });

		Assert.Equal(new int[] { 0, 18, 10, 5, 0, 5, 0, 8, 0 }, ratio);
	}

	[Fact]
	public void MaterialBox_LookupKeepsMemoriaAndItemsApart()
	{
		Menu_PartyScript.MaterialBox = new Dictionary<int, RecipeMaterial>();
		for (int i = 0; i < 10; i++)
		{
			Menu_PartyScript.MaterialBox.Add(i, null);
		}
		Assert.True(Menu_PartyScript.isMaterialBoxBlank());

		// A special alchemy box holds memoria and items together.
		Menu_PartyScript.MaterialBox[0] = Mat(Chara("c1"));
		Menu_PartyScript.MaterialBox[3] = Mat(Item("i1", 9302));
		Assert.False(Menu_PartyScript.isMaterialBoxBlank());

		Assert.Equal(3, Menu_PartyScript.isAlreadySelectedMaterialBox("i1", false));
		Assert.Equal(0, Menu_PartyScript.isAlreadySelectedMaterialBox("c1", true));
		// An item id is not found among memoria, nor a memoria id among items.
		Assert.Equal(-1, Menu_PartyScript.isAlreadySelectedMaterialBox("i1", true));
		Assert.Equal(-1, Menu_PartyScript.isAlreadySelectedMaterialBox("c1", false));
	}

	[Fact]
	public void MysticTree_HangsAbilitiesUnderTheirPrerequisite()
	{
		m_mystic_additional a = new m_mystic_additional { Id = 3, PreAdditional = 1 };
		m_mystic_additional b = new m_mystic_additional { Id = 1, PreAdditional = 0 };
		m_mystic_additional c = new m_mystic_additional { Id = 2, PreAdditional = 1 };
		m_mystic_additional d = new m_mystic_additional { Id = 5, PreAdditional = 0 };
		// A prerequisite that does not exist makes a root.
		m_mystic_additional e = new m_mystic_additional { Id = 4, PreAdditional = 99 };

		List<Menu_Mystic.Additional> roots = Menu_Mystic.buildTree(new[] { a, b, c, d, e });

		Assert.Equal(new[] { 1, 4, 5 }, roots.ConvertAll(n => n.AdditionalData.Id));
		Assert.Equal(new[] { 2, 3 }, roots[0].Children.ConvertAll(n => n.AdditionalData.Id));
		Assert.Empty(roots[1].Children);
	}

	[Fact]
	public void MysticUnlock_LearnsOnceAndKeepsTheElementOfItsLevel()
	{
		u_item weapon = Item("w1", 1001, 0);
		m_mystic_additional status = new m_mystic_additional { Id = 10, Type = m_mystic_additional.AdditionalType.StatusUp };
		m_mystic_additional element2 = new m_mystic_additional { Id = 20, Type = m_mystic_additional.AdditionalType.ElementAttach, Lv = 2 };

		Item_setadditional.learn(weapon, status, 3);
		Item_setadditional.learn(weapon, status, 3);
		Item_setadditional.learn(weapon, element2, (int)MysticDetail_ElementAttach.AttachElement.Thunder);

		Assert.Equal(new List<int> { 10, 20 }, weapon.LearningAdditional);
		Assert.Equal(0, weapon.ElementAttachLv1);
		Assert.Equal((int)MysticDetail_ElementAttach.AttachElement.Thunder, weapon.ElementAttachLv2);
	}

	[Fact]
	public void ItemFilter_TabsSplitWeaponsAbilitiesAndMaterials()
	{
		Menu_ItemListScript.FilterSortSet setting = new Menu_ItemListScript.FilterSortSet(Menu_ItemListScript.FilterType.Memoria_JobSkill, -1, -1, Menu_ItemListScript.SortType.Memoria_Register, false);
		Assert.True(Menu_ItemListScript.passItemFilter(setting, Item("m", 9302, (int)MasterData.SlotItemKind.MaterialObject)));
		Assert.False(Menu_ItemListScript.passItemFilter(setting, Item("a", 5000, (int)MasterData.SlotItemKind.Ability)));

		// The last tab shows the stocks, so every item passes its filter.
		setting.filter = Menu_ItemListScript.FilterType.Memoria_Other;
		Assert.True(Menu_ItemListScript.passItemFilter(setting, Item("a", 5000, (int)MasterData.SlotItemKind.Ability)));
	}

	// The memoria of the list entries, in list order.
	static string Listed()
	{
		List<string> ids = new List<string>();
		for (int i = 0; GameObject.Find("CatalogItem" + i) != null; i++)
		{
			CatalogItemOption option = GameObject.Find("CatalogItem" + i).GetComponent<CatalogItemOption>();
			ids.Add(option.CharacterStatus != null ? option.CharacterStatus.Id : option.ItemData.Id);
		}
		return string.Join(",", ids);
	}

	[Fact]
	public void Job_ListsSortFilterAndSetFavourites()
	{
		Served(world =>
		{
			// The memoria list by HP (highest first), then reversed; the premium tab has the premium one.
			Do(world, "click FooterButton2", "click TopItem1", "click mFilterSortButtonObject", "click NewSortingWindow/Button5");
			world.FramesUntil(() => Listed() == "gg1,pm1,c1,c2,sm1");
			Do(world, "click mListOrderButtonObject");
			world.FramesUntil(() => Listed() == "sm1,c2,c1,pm1,gg1");
			Do(world, "click ListTab_2/ON/ListTab");
			world.FramesUntil(() => Listed() == "pm1");
			Do(world, "click ListTab_0/ON/ListTab");
			world.FramesUntil(() => Listed() == "sm1,c2,c1,pm1,gg1");
			// The normal/support switch lists the support memoria, and back.
			Do(world, "click changeNormalSupportButton/button");
			world.FramesUntil(() => Listed() == "s1");
			Do(world, "click changeNormalSupportButton/button");
			world.FramesUntil(() => Listed() == "sm1,c2,c1,pm1,gg1");

			// A memoria's favourite on its status screen, an item's in its detail window.
			Do(world, "click CatalogItem1", "click QuickMenuObject/StatusButton", "send CharacterSlotEquipEdit/Favorite setFavorite");
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["c2"].Favorite);
			Do(world, "click mMenuBackButton", "click mMenuBackButton", "click TopItem2", "click CatalogItem1", "click QuickMenuObject/DetailButton");
			Assert.Equal("w2", GameObject.Find("itemDetail/Detail").GetComponent<DetailItemData>().ItemData.Id);
			Do(world, "send Detail/Favorite setFavorite");
			world.FramesUntil(() => MenuCommon.UserItem.PossData["w2"].Favorite);
			Assert.True(GameObject.Find("CatalogItem1/FavoriteMark").activeSelf);
			Assert.False(MenuCommon.UserUnit.PossData["c1"].Favorite);
		});
	}

	//== ジョブ: the main menu running, the part's requests answered by the server stand-in ==

	// Starts the main menu as the boot does, for a user past the tutorial.
	static GameWorld StartMenu()
	{
		GameWorld world = new GameWorld();
		MenuCommon.InitUserData(false);
		MenuCommon.Tutorial2.Progress = 11;
		MenuCommon.DispInitInformation = false;
		MenuCommon.DispDailyBonus = false;
		MenuCommon.DispFestaBonus = false;
		Menu_CollaboRewardScript.RewardList = null;
		MasterData.PlayerTitle = new Dictionary<int, m_player_title>();
		for (int key = 0; key < 160; key++)
		{
			MenuCommon.ActivityTextDataDict[key] = "activity" + key;
			MenuCommon.WindowTextDataDict[key] = "window" + key;
		}
		// The catalogue's filter rings and capacity, and the header memoria read these tables.
		MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
		MasterData.UnitWeaponData = new Dictionary<int, m_unit_weapon>();
		MasterData.UnitJobSkillData = new Dictionary<int, m_unit_job_skill>();
		MasterData.UnitJobSkillChangeData = new Dictionary<int, m_unit_job_skill_change>();
		MasterData.UserDefaultData = new m_user_default { ItemInventoryCap = 500, CharacterInventoryCap = 500 };
		world.Reply("exabattlia/check_open", new Dictionary<string, object> { { "returnCode", 9 } });
		world.Reply("login_bonus/get", new Dictionary<string, object> { { "returnCode", 9 } });
		world.Reply("mail/check", new Dictionary<string, object> { { "returnCode", 0 } });
		SeqList.MainMenu.EntryLoading();
		world.FramesUntil(() => MainMenuScript.mainMenuScript != null && !MainMenuScript.BodySceneChangeFlag);
		return world;
	}

	static GameServer.GameServerStandIn.ReceivedRequest LastRequest(GameWorld world, string path)
	{
		GameServer.GameServerStandIn.ReceivedRequest found = null;
		foreach (GameServer.GameServerStandIn.ReceivedRequest request in world.Server.Requests)
		{
			if (request.Path.EndsWith(path))
			{
				found = request;
			}
		}
		return found;
	}

	//== ジョブ from the host start: the served replies and master (data/server), a device past the tutorial ==

	// The host start: the title, the user's creation and the master download, the login bonus
	// (the memoria, weapons and materials the jobs use), then its OK.
	static GameWorld StartServed(System.Action<GameWorld> replies = null)
	{
		GameWorld world = new GameWorld();
		world.Served();
		if (replies != null) replies(world);
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Program.LoadFirstScene(null);
		Do(world, "click StartButton");
		Do(world, "send NameInput OnInput Tester");
		Do(world, "click NameOKButton");
		Do(world, "send Menu_DailyBonus pushWindowOK");
		return world;
	}

	// A host command, typed once the menu is idle and its object is there.
	static void Do(GameWorld world, string command)
	{
		string[] words = command.Split(' ');
		world.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null
			&& (words[0] == "frames" || Program.Find(words[1]) != null));
		world.Host(command, "frames 5");
	}

	static void Do(GameWorld world, params string[] commands)
	{
		foreach (string command in commands) Do(world, command);
	}

	// Runs a job from the host start; the master tables (static) the boot loaded are put back after it.
	static void Served(System.Action<GameWorld> job, System.Action<GameWorld> replies = null)
	{
		Dictionary<System.Reflection.PropertyInfo, object> master = new Dictionary<System.Reflection.PropertyInfo, object>();
		foreach (System.Reflection.PropertyInfo table in typeof(MasterData).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
		{
			if (table.CanRead && table.CanWrite) master[table] = table.GetValue(null);
		}
		try
		{
			using (GameWorld world = StartServed(replies)) job(world);
		}
		finally
		{
			foreach (KeyValuePair<System.Reflection.PropertyInfo, object> table in master) table.Key.SetValue(null, table.Value);
			// So is the quest screen's tab (a static): a new start opens on the normal one.
			MenuCommon.nowQuestCategorie = MenuCommon.QuestType.Normal;
		}
	}

	[Fact]
	public void Job_EquipJoinLeadSupportAndSwitchThenStartAQuest()
	{
		Served(world =>
		{
			// A weapon for each memoria: the memoria list, its quick menu, its status, the weapon slot, the weapon.
			Do(world, "click FooterButton2", "click TopItem1", "click CatalogItem0", "click QuickMenuObject/StatusButton", "click Slot_0", "click CatalogItem0");
			Do(world, "click mMenuBackButton", "click CatalogItem1", "click QuickMenuObject/StatusButton", "click Slot_0", "click CatalogItem1");
			world.FramesUntil(() => MenuCommon.UserItem.PossData["w2"].OwnerId == "c2");
			Assert.Equal("c1", MenuCommon.UserItem.PossData["w1"].OwnerId);

			// Both join the party; the second leads it, the support memoria fills support slot 0.
			Do(world, "click mMenuBackButton", "click mMenuBackButton", "click TopItem0", "click Plate_0", "click CatalogItem0", "click Plate_1", "click CatalogItem1");
			Do(world, "send Menu_Party pushEditLeaderExtension1", "send Menu_Party selectEditSupport", "click Support0", "click CatalogItem0", "click CloseButton");
			u_user_party party = MenuCommon.UserUnit.getParty(0);
			world.FramesUntil(() => party.support[0] == "s1");
			Assert.Equal(new[] { "c1", "c2", "", "" }, party.chara.ToArray());
			Assert.Equal(1, party.LeaderIndex);
			Assert.Equal("1", LastRequest(world, "party/set_leader_index").Fields["index"]);

			// Another preset is empty; back on the first, a quest starts with its leader and a guest.
			Do(world, "click ListTab_1/ON/ListTab");
			world.FramesUntil(() => MenuCommon.UserUnit.CurrentPartyNo == 1);
			Do(world, "click ListTab_0/ON/ListTab");
			world.FramesUntil(() => MenuCommon.UserUnit.CurrentPartyNo == 0);
			Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem0 guestClick", "click QuestStartButton");
			world.FramesUntil(() => GameWorld.Scenes.Contains("Opening"));
			Assert.Equal("g1", LastRequest(world, "quest/start").Fields["guest_char_id"]);
		});
	}

	[Fact]
	public void Job_AGuestWithAnEmptySlotIsPickedForTheQuest()
	{
		Served(world =>
		{
			// The served guest's items start with an empty slot (null); picking the guest opens the quest's party.
			string guests = Path.Combine(world.Folder, "server", "guest", "get_guest_user.json");
			File.WriteAllText(guests, File.ReadAllText(guests).Replace("\"items\":[{", "\"items\":[null,{"));
			Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem0 guestClick");
			world.FramesUntil(() => Program.Find("QuestStartButton") != null);
			Assert.Equal(new[] { "ga1" }, Menu_GuestSelectScript.GuestItem.ConvertAll(item => item.Id).ToArray());
			Assert.Single(Menu_GuestSelectScript.GuestItemDisplay);
		});
	}

	const string Confirm = "click mMenuWindowYesNo/YesButton/Button1";

	[Fact]
	public void Job_AReplayOfASpecialQuestIsInTheSpecialCategory()
	{
		Served(world =>
		{
			// c1 with a weapon leads the party. The start offers the co-op quest (special, no gil quest) again;
			// its yes starts it as a special quest.
			QuestTests.SetLeader(world);
			Do(world, "click FooterButton1", "click MapItem10", "click QuestItem2", "click mQuestNextButtonObject", "send GuestItem0 guestClick", "click QuestStartButton", Confirm);
			world.FramesUntil(() => GameWorld.Scenes.Contains("Opening"));
			Assert.Equal(MenuCommon.QuestType.Special, MenuCommon.nowQuestCategorie);
		}, world =>
		{
			string start = Path.Combine(world.Folder, "server", "quest", "start.json");
			File.WriteAllText(start, File.ReadAllText(start).Replace("\"stamina\": 15,", "\"stamina\": 15, \"is_special\": 1, \"group_id\": 20, \"quest_lv\": 1,"));
		});
	}

	static readonly Dictionary<string, object> Refusal = new Dictionary<string, object> { { "returnCode", 1 }, { "errorCode", 1 } };
	static readonly Dictionary<string, object> Answered = new Dictionary<string, object> { { "returnCode", 1 } };

	// The server refused the request: its window shows, and OK closes it.
	static void Refused(GameWorld world, string path)
	{
		world.FramesUntil(() => LastRequest(world, path) != null && !API_Access.AccessSemaphore);
		Assert.Equal(MenuCommon.WindowTextDataDict[66], GameObject.Find("mMenuWindowOK/TextFont")?.GetComponent<UILabel>().text);
		Do(world, "click mMenuWindowOK/OKButton/Button1");
	}

	[Fact]
	public void Job_ARefusedJoinEndsItsChangeAndTheNextPickJoins()
	{
		Served(world =>
		{
			// c1 takes a weapon, then its join is refused: its window, the party as it was, the indicator gone.
			world.Reply("party/set_character", Refusal);
			Do(world, "click FooterButton2", "click TopItem1", "click CatalogItem0", "click QuickMenuObject/StatusButton", "click Slot_0", "click CatalogItem0");
			world.FramesUntil(() => MenuCommon.UserItem.PossData["w1"].OwnerId == "c1");
			Do(world, "click mMenuBackButton", "click mMenuBackButton", "click TopItem0", "click Plate_0", "click CatalogItem0");
			Refused(world, "party/set_character");
			u_user_party party = MenuCommon.UserUnit.getParty(0);
			Assert.Equal("", party.chara[0]);
			Assert.Null(GameObject.Find("UtilityIndicator"));
			// Answered, the same pick joins.
			world.Served();
			Do(world, "click CatalogItem0");
			world.FramesUntil(() => party.chara[0] == "c1");
		});
	}

	[Fact]
	public void Job_AlchemyFusionsSellAndExpand()
	{
		Served(world =>
		{
			// Alchemy: w1 grows with w2 (its material list leaves w1 out); the result screen's OK leads back to the party top.
			Do(world, "click FooterButton2", "click TopItem4", "click TopItem0", "click CatalogItem0", "click Material0");
			world.FramesUntil(() => Listed() == "w2,w3");
			Do(world, "click CatalogItem0", "click mSelectMaterialObject/OKButton", "click FusionButton", Confirm);
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));
			Assert.Equal("[\"w2\"]", LastRequest(world, "item/alchemy").Fields["items"]);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("w2"));
			Assert.Equal(2, MenuCommon.UserItem.PossData["w1"].Lv);

			// Stock alchemy: the stock's recipe finds its rosetta and gives a tablet.
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem4", "click TopItem1", "click ListTab_4/ON/ListTab", "click CatalogItem0", "click RecipeItem0", "click FusionButton", Confirm);
			world.FramesUntil(() => MenuCommon.UserItem.Stock.ContainsKey("st2"));
			Assert.Equal(3u, MenuCommon.UserItem.Stock["st1"].Num);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("m1"));

			// Plus fusion with the plus chocobo, then the over-limit with the master chocobo (found at once).
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem3", "click TopItem2", "click TopItem1", "click ListTab_0/ON/ListTab", "click CatalogItem0",
				"click Material0", "click ListTab_4/ON/ListTab", "click CatalogItem0", "click PlusFusionMatWindow/okButton", "click OverFusionButton", "send MainMenu pushPremiumCheckBox", Confirm);
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["c1"].PlusHp == 1);
			Assert.False(MenuCommon.UserUnit.PossData.ContainsKey("pc1"));
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem3", "click TopItem2", "click TopItem2", "click ListTab_0/ON/ListTab", "click CatalogItem0",
				"click OverFusionButton", "send MainMenu pushPremiumCheckBox", Confirm);
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["c1"].PlusOverLimit == 1);
			Assert.False(MenuCommon.UserUnit.PossData.ContainsKey("mc1"));

			// Skill fusion: the premium memoria's skill, the memoria that has it, the prism found at once.
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem3", "click TopItem3", "click TopItem0", "click CatalogItem0", "click RecipeItem0",
				"click MaterialMemoria", "click CatalogItem2", "click SkillFusionButton", Confirm);
			world.FramesUntil(() => !MenuCommon.UserUnit.PossData.ContainsKey("sm1"));
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("p1"));

			// Special alchemy of an item: the trade prism's recipe (the materials' tab) makes a tablet of it.
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem4", "click TopItem1", "click ListTab_3/ON/ListTab", "click CatalogItem1", "click RecipeItem0", "click FusionButton", Confirm);
			world.FramesUntil(() => !MenuCommon.UserItem.PossData.ContainsKey("tp1"));
			Assert.Equal("301", LastRequest(world, "item/sp_alchemy").Fields["recipe_id"]);

			// Fusion: refused once (its window, whose OK leads back to the party top, Gilgamesh kept), then answered:
			// c1 levels up with Gilgamesh (its material list leaves c1 out); over fusion: the premium memoria takes c2 and the recycle stone.
			world.Reply("character/fusion", Refusal);
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem3", "click TopItem0", "click CatalogItem0", "click Material0", "click CatalogItem0",
				"click mSelectMaterialObject/OKButton", "click FusionButton", Confirm);
			Refused(world, "character/fusion");
			Assert.True(MenuCommon.UserUnit.PossData.ContainsKey("gg1"));
			world.Served();
			Do(world, "click TopItem3", "click TopItem0", "click CatalogItem0", "click Material0");
			world.FramesUntil(() => Listed() == "gg1,pm1,c2");
			Do(world, "click CatalogItem0", "click mSelectMaterialObject/OKButton", "click FusionButton", Confirm);
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["c1"].Lv == 2);
			Assert.Equal("[\"gg1\"]", LastRequest(world, "character/fusion").Fields["charas"]);
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem3", "click TopItem2", "click TopItem0", "click CatalogItem0", "click MaterialMemoria",
				"click ListTab_0/ON/ListTab", "click CatalogItem1", "click OverFusionButton", Confirm);
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["pm1"].OverFusionNum == 1);
			Assert.False(MenuCommon.UserUnit.PossData.ContainsKey("c2"));
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("rc1"));

			// Favourite and sell, each refused by the server once (its window, nothing changes), then answered;
			// the favourite can't be sold, the other is sold for its master price.
			world.Reply("item/set_favorite", Refusal);
			Do(world, "send Menu_Fusion pushOKButton", "click TopItem2", "click CatalogItem1", "click QuickMenuObject/DetailButton", "send Detail/Favorite setFavorite");
			Refused(world, "item/set_favorite");
			Assert.False(MenuCommon.UserItem.PossData["w3"].Favorite);
			world.Reply("item/set_favorite", Answered);
			Do(world, "click CatalogItem1", "click QuickMenuObject/DetailButton", "send Detail/Favorite setFavorite");
			world.FramesUntil(() => MenuCommon.UserItem.PossData["w3"].Favorite);
			world.Reply("item/sell", Refusal);
			Do(world, "click mSellModeButtonObject", "click CatalogItem1", "click CatalogItem0", "click mSellWindowObject/SellButton", Confirm);
			Refused(world, "item/sell");
			Assert.True(MenuCommon.UserItem.PossData.ContainsKey("w1"));
			Assert.Equal(899, MenuCommon.UserPoint.Gil);
			world.Reply("item/sell", Answered);
			Do(world, "click mSellWindowObject/SellButton", Confirm);
			world.FramesUntil(() => !MenuCommon.UserItem.PossData.ContainsKey("w1"));
			Assert.Equal("[\"w1\"]", LastRequest(world, "item/sell").Fields["ids"]);
			Assert.Equal(939, MenuCommon.UserPoint.Gil);

			// The item box grows for 10 gems; the memoria box (50 gems) is refused.
			Do(world, "click mExtensionButtonObject", Confirm);
			world.FramesUntil(() => MenuCommon.UserItem.InventoryNum == 10);
			Assert.Equal(0, MenuCommon.UserPoint.Gem);
			Do(world, "click mMenuWindowOK/OKButton/Button1", "click mMenuBackButton", "click TopItem1", "click mExtensionButtonObject", Confirm);
			world.FramesUntil(() => LastRequest(world, "character/expand_inventory") != null && !API_Access.AccessSemaphore);
			Assert.Equal(MenuCommon.WindowTextDataDict[14], GameObject.Find("mMenuWindowYesNo/TextFont").GetComponent<UILabel>().text);
			Assert.Equal(0, MenuCommon.UserUnit.InventoryNum);

			// EX fusion: c1's recipe finds its Moogle and gear at once and costs 100 gil.
			Do(world, "click mMenuWindowYesNo/NoButton/Button2", "click mMenuBackButton", "click TopItem3", "click TopItem1", "click CatalogItem0", "click RecipeItem0", "click FusionButton", Confirm);
			world.FramesUntil(() => !MenuCommon.UserUnit.PossData.ContainsKey("s1") && GameWorld.Scenes.Contains("Menu_Fusion"));
			Assert.Equal("400", LastRequest(world, "character/ex_fusion").Fields["recipe_id"]);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("g1"));
			Assert.Equal(839, MenuCommon.UserPoint.Gil);
			Do(world, "send Menu_Fusion pushOKButton", "frames 60");
		});
	}

	[Fact]
	public void Job_PremiumSkillFusion()
	{
		Served(world =>
		{
			// The skill fusion top's second list: the Sage learns its premium skill for the prism and 100 gil.
			Do(world, "click FooterButton2", "click TopItem3", "click TopItem3", "click TopItem1", "click CatalogItem0", "click SkillFusionButton", Confirm);
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));
			Assert.Equal(47, MenuCommon.UserUnit.PossData["pm1"].PremiumSkillID);
			Assert.Equal("[\"p1\"]", LastRequest(world, "character/premium_skill_fusion").Fields["items"]);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("p1"));
			Assert.Equal(900, MenuCommon.UserPoint.Gil);
			Do(world, "send Menu_Fusion pushOKButton", "frames 60");
		});
	}

	[Fact]
	public void Job_MysticGearTransferAndMastery()
	{
		Served(world =>
		{
			// The mystic tree of w1: the ability takes the rosetta; the recycle stone takes it off again.
			Do(world, "click FooterButton2", "click TopItem4", "click TopItem2", "click TopItem0", "click CatalogItem0", "send Additional7 pushItem", "click Button_Yes/Button");
			world.FramesUntil(() => MenuCommon.UserItem.PossData["w1"].LearningAdditional.Contains(7));
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("m1"));
			// The recycle list: a weapon with no learned ability can't be picked; w1 can.
			Do(world, "click mMenuBackButton", "click mMenuBackButton", "click TopItem2", "click CatalogItem1");
			Assert.Equal("選択不可", GameObject.Find("CatalogItem1/label")?.GetComponent<UILabel>().text);
			Do(world, "click CatalogItem0", "send Menu_Party pushMysticRecycle", "send MainMenu pushPremiumCheckBox", Confirm);
			world.FramesUntil(() => MenuCommon.UserItem.PossData.ContainsKey("r2"));
			Assert.Equal("w1", LastRequest(world, "item/remove_additional").Fields["id"]);
			Assert.Empty(MenuCommon.UserItem.PossData["w1"].LearningAdditional);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("rc1"));

			// Gear: the ability's one slot takes the gear for three labyrinth stones.
			Do(world, "click TopItem4", "click TopItem3", "click ListTab_1/ON/ListTab", "click CatalogItem0", "send gearSlotTemplate(Clone)#1 selectSlot", "click CatalogItem0",
				"send gearMain selectStart", "send MainMenu pushPremiumCheckBox", Confirm);
			world.FramesUntil(() => MenuCommon.UserItem.PossData["a1"].Gear[4] == 9600);
			Assert.Equal(7u, MenuCommon.UserItem.getStock(Define.IID_LABYRINTH_STONE));
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("g1"));

			// Parameter transfer: c2's plus values go to pm1 for the trade prism and 500 gil.
			Do(world, "send Menu_GearResult selectOK", "click TopItem3", "click TopItem4", "click CatalogItem0", "send transParamMain selectMove", "click ListTab_0/ON/ListTab", "click CatalogItem1",
				"send transParamMain selectConfirmButton", "send transParamMain selectExecButton", "send transParamConfirm selectConfirmButton", Confirm);
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["pm1"].PlusHp == 2);
			Assert.Equal(0, MenuCommon.UserUnit.PossData["c2"].PlusHp);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("tp1"));
			Assert.Equal(500, MenuCommon.UserPoint.Gil);

			// Weapon mastery: Gilgamesh's EX recipe is the mastery; a gift raises the sword's learning.
			Do(world, "click TopItem3", "click TopItem1", "click CatalogItem4", "click RecipeItem0", "click Mastery0", "send weaponMasteryMaterial pushSelectMaterial",
				"click CatalogItem0", "click mSelectMaterialObject/OKButton", "send weaponMasteryMaterial pushStart");
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Gilgamesh"));
			Assert.Equal(40, MenuCommon.UserUnit.Mastery["gg1"][0].Lerning);
			Assert.Equal("[\"w1\"]", LastRequest(world, "character/weapon_mastery").Fields["items"]);
		});
	}

	[Fact]
	public void Job_TransferFromAMemoriaWithAJobSkillToOneWithNoInheritance()
	{
		Served(world =>
		{
			// The Hero c1 has no inheritance set; c2 holds Slash. The compare screen shows the plus values' move.
			Do(world, "click FooterButton2", "click TopItem3", "click TopItem4", "click ListTab_0/ON/ListTab");
			world.FramesUntil(() => Listed().Contains("c1"));
			Do(world, "click CatalogItem" + System.Array.IndexOf(Listed().Split(','), "c1"), "send transParamMain selectMove", "click ListTab_0/ON/ListTab");
			world.FramesUntil(() => Listed().Contains("c2"));
			Do(world, "click CatalogItem" + System.Array.IndexOf(Listed().Split(','), "c2"));
			world.FramesUntil(() => Program.Find("plusArrow") != null);
			Do(world, "send transParamMain selectConfirmButton", "send transParamMain selectExecButton", "send transParamConfirm selectConfirmButton", Confirm);
			world.FramesUntil(() => LastRequest(world, "character/trans_param") != null && !API_Access.AccessSemaphore);
			Assert.Equal("c1", LastRequest(world, "character/trans_param").Fields["base_id"]);
			Assert.Equal("c2", LastRequest(world, "character/trans_param").Fields["mat_id"]);
		}, world =>
		{
			string bonus = Path.Combine(world.Folder, "server", "login_bonus", "get.json");
			File.WriteAllText(bonus, File.ReadAllText(bonus).Replace("\"plus_str\":2}", "\"plus_str\":2,\"skill_id\":10}"));
		});
	}

	[Fact]
	public void FilterRings_AnIconPastTheBorderWrapsAtItsRingsSpacing()
	{
		using (GameWorld world = StartMenu())
		{
			for (int id = 1; id <= 9; id++)
			{
				MasterData.UnitJobSkillData[id] = new m_unit_job_skill { Id = id, SkillLv = 1, Name = "s" + id };
			}
			MainMenuScript.setJobSkillFilter();
			JobSkillFilterDaisyChain all = JobSkillFilterDaisyChain.StartChain;
			JobSkillFilterDaisyChain last = (JobSkillFilterDaisyChain)all.BeforeChain;
			Assert.Equal(9 * MainMenuScript.FilterSortJobSkillInterval, last.transform.localPosition.x);

			// Dragged left past the border, "ALL" goes behind the last label, one label width on.
			JobSkillFilterDaisyChain.DraggablePanelObject.transform.localPosition = new Vector3(-500f, 0f, 0f);
			JobSkillFilterDaisyChain.chainUpdate();
			Assert.Equal(10 * MainMenuScript.FilterSortJobSkillInterval, all.transform.localPosition.x);
			Assert.Equal(-1, JobSkillFilterDaisyChain.findCategoryObject(-1).GetComponent<JobSkillFilterDaisyChain>().JobSkillId);
		}
	}
}
