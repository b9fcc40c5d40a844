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
			// The memoria list by HP (highest first), then reversed; the premium tab has none.
			Do(world, "click FooterButton2", "click TopItem1", "click mFilterSortButtonObject", "click NewSortingWindow/Button5");
			world.FramesUntil(() => Listed() == "c1,c2");
			Do(world, "click mListOrderButtonObject");
			world.FramesUntil(() => Listed() == "c2,c1");
			Do(world, "click ListTab_2/ON/ListTab");
			world.FramesUntil(() => Listed() == "");
			Do(world, "click ListTab_0/ON/ListTab");
			world.FramesUntil(() => Listed() == "c2,c1");

			// A memoria's favourite on its status screen, an item's in its detail window.
			Do(world, "click CatalogItem0", "click QuickMenuObject/StatusButton", "send CharacterSlotEquipEdit/Favorite setFavorite");
			world.FramesUntil(() => MenuCommon.UserUnit.PossData["c2"].Favorite);
			Do(world, "click mMenuBackButton", "click mMenuBackButton", "click TopItem2", "click CatalogItem1", "click QuickMenuObject/DetailButton");
			Assert.Equal("w1", GameObject.Find("itemDetail/Detail").GetComponent<DetailItemData>().ItemData.Id);
			Do(world, "send Detail/Favorite setFavorite");
			world.FramesUntil(() => MenuCommon.UserItem.PossData["w1"].Favorite);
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

	// A possessed memoria of master row cid (the row is made too).
	static u_character Chara(string id, int cid)
	{
		u_character chara = Chara(id);
		chara.Cid = cid;
		MasterData.UnitCharacterData[cid] = new m_unit_character { Id = cid, Cid = cid, Gid = cid };
		MenuCommon.UserUnit.PossData[id] = chara;
		return chara;
	}

	// The catalogue entry showing item, memoria or stock id.
	static GameObject Entry(string id)
	{
		foreach (CatalogItemOption option in Object.FindObjectsOfType(typeof(CatalogItemOption)))
		{
			if ((option.ItemData != null && option.ItemData.Id == id) || (option.CharacterStatus != null && option.CharacterStatus.Id == id)
				|| (option.StockData != null && option.StockData.Id == id))
			{
				return option.gameObject;
			}
		}
		return null;
	}

	// A catalogue entry's button (the entry prefab's type is the catalogue).
	static void Tap(GameObject entry)
	{
		MenuItemUtility.itemPushFunc(MenuCommon.MenuType.Catalog, entry.GetComponent<MenuItemUtility>().id, entry, true);
	}

	// The yes button of the menu's confirm window.
	static void Yes()
	{
		Transform yes = MainMenuScript.mainMenuScript.mMenuWindowYesNo.transform.Find("YesButton/Button1");
		// A window that consumes something rare waits for its check box.
		if (!yes.GetComponent<UIButtonMessage>().enabled)
		{
			MainMenuScript.MainMenuScriptObject.SendMessage("pushPremiumCheckBox");
		}
		yes.SendMessage("OnClick");
	}

	// A menu button that opens a list, then waits for entry id in it.
	static void OpenList(GameWorld world, MenuCommon.MenuType type, int item, string id)
	{
		MenuItemUtility.itemPushFunc(type, item, null, true);
		world.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && Entry(id) != null);
	}

	// Waits until the menu has settled on its new screen.
	static void Settle(GameWorld world)
	{
		world.FramesUntil(() => !MainMenuScript.BodySceneChangeFlag && !API_Access.AccessSemaphore);
	}

	//== ジョブ from the host start: the served replies and master (data/server), a device past the tutorial ==

	// The host start: the title, the user's creation and the master download, the login bonus
	// (two memoria c1, c2, a support s1, two weapons w1, w2), then its OK.
	static GameWorld StartServed()
	{
		GameWorld world = new GameWorld();
		foreach (string file in Directory.GetFiles(ServedFolder(), "*.json", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(world.Folder, "server", Path.GetRelativePath(ServedFolder(), file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Program.LoadFirstScene(null);
		Do(world, "click StartButton");
		Do(world, "send NameInput OnInput Tester");
		Do(world, "click NameOKButton");
		Do(world, "send Menu_DailyBonus pushWindowOK");
		return world;
	}

	static string ServedFolder()
	{
		string dir = System.AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return Path.Combine(dir, "data", "server");
	}

	// A host command, typed once the menu is idle and its object is there.
	static void Do(GameWorld world, string command)
	{
		string[] words = command.Split(' ');
		world.FramesUntil(() => !API_Access.AccessSemaphore && !MainMenuScript.BodySceneChangeFlag && MainMenuScript.AsyncChangeAnimationObject == null
			&& (words[0] == "frames" || GameObject.Find(words[1]) != null));
		world.Host(command, "frames 5");
	}

	static void Do(GameWorld world, params string[] commands)
	{
		foreach (string command in commands) Do(world, command);
	}

	// Runs a job from the host start; the master tables (static) the boot loaded are put back after it.
	static void Served(System.Action<GameWorld> job)
	{
		Dictionary<System.Reflection.PropertyInfo, object> master = new Dictionary<System.Reflection.PropertyInfo, object>();
		foreach (System.Reflection.PropertyInfo table in typeof(MasterData).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
		{
			if (table.CanRead && table.CanWrite) master[table] = table.GetValue(null);
		}
		try
		{
			using (GameWorld world = StartServed()) job(world);
		}
		finally
		{
			foreach (KeyValuePair<System.Reflection.PropertyInfo, object> table in master) table.Key.SetValue(null, table.Value);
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
	public void Job_MysticUnlockUsesTheRosettasAndLearnsTheAbility()
	{
		using (GameWorld world = StartMenu())
		{
			u_item weapon = Item("w1", 1001, 0);
			u_item rosetta = Item("r1", Define.IID_ROSETTA);
			MenuCommon.UserItem.PossData["w1"] = weapon;
			MenuCommon.UserItem.PossData["r1"] = rosetta;
			Menu_Mystic.SelectMysticWeapon = weapon;
			Menu_Mystic.SelectAdditional = new Menu_Mystic.Additional { AdditionalData = new m_mystic_additional { Id = 7, Type = m_mystic_additional.AdditionalType.ElementAttach, Lv = 1, RosettaNum = 1 } };
			Menu_Mystic.AdditionalMaterial = new List<u_item> { rosetta };
			Menu_Mystic.MysticOption = (int)MysticDetail_ElementAttach.AttachElement.Ice;
			world.Reply("item/set_additional", new Dictionary<string, object> { { "returnCode", 1 } });

			new GameObject("mystic").AddComponent<Menu_Mystic>().SendMessage("confirmAdditionalWindow");
			world.FramesUntil(() => weapon.LearningAdditional.Contains(7));

			Assert.Equal((int)MysticDetail_ElementAttach.AttachElement.Ice, weapon.ElementAttachLv1);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("r1"));
			Assert.Equal("7", LastRequest(world, "item/set_additional").Fields["additional_id"]);
		}
	}

	[Fact]
	public void Job_ParameterTransferKeepsThePreviewsAndPays()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.FusionDefineData = new m_fusion_define { TransParamGil = 500 };
			MenuCommon.UserPoint.Gil = 2000;
			u_character base_after = Chara("b1");
			base_after.PlusHp = 30;
			u_character mat_after = Chara("m1");
			MenuCommon.UserUnit.PossData["b1"] = Chara("b1");
			MenuCommon.UserUnit.PossData["m1"] = Chara("m1");
			MenuCommon.UserItem.PossData["p1"] = Item("p1", 9000);
			Menu_TransParam.baseMemoria = MenuCommon.UserUnit.PossData["b1"];
			Menu_TransParam.matMemoria = MenuCommon.UserUnit.PossData["m1"];
			Menu_TransParam.matItem = MenuCommon.UserItem.PossData["p1"];
			Menu_TransParam.TransParam = new Menu_TransParam.TransParamLv();
			Menu_TransParam.TransParam.baseTransSkillLv[3] = 4;
			world.Reply("character/trans_param", new Dictionary<string, object> { { "returnCode", 1 } });

			Menu_TransParam menu = new GameObject("trans").AddComponent<Menu_TransParam>();
			menu.setPreviewData(base_after, mat_after, true, false);
			menu.startTransParam();
			world.FramesUntil(() => MenuCommon.UserPoint.Gil == 1500);

			Assert.Same(base_after, MenuCommon.UserUnit.PossData["b1"]);
			Assert.Equal(4, MenuCommon.UserUnit.JobSkillLv["b1"][3]);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("p1"));
			Assert.Equal("1", LastRequest(world, "character/trans_param").Fields["job_skill"]);
		}
	}

	[Fact]
	public void Job_WeaponMasteryKeepsTheServersMastery()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.GilgameshDefineData = new m_gilgamesh_define { LerningMax = 100, SkillMax = 50 };
			MenuCommon.UserItem.PossData["g1"] = Item("g1", 9100);
			WeaponMasteryTop.SelectMastery = WeaponMasteryTop.getMastery(Chara("c1"), 2);
			world.Reply("character/weapon_mastery", new Dictionary<string, object>
			{
				{ "returnCode", 1 },
				{ "mastery", new Dictionary<string, object> { { "id", "c1" }, { "weapon", 2 }, { "lerning", 40 }, { "skill", 0 }, { "exp", 0 } } },
			});

			new GameObject("mastery").AddComponent<Character_weaponmastery>().startMastery("c1", WeaponMasteryTop.SelectMastery, new List<string> { "g1" });
			world.FramesUntil(() => WeaponMasteryMaterial.UpdatedMastery != null && WeaponMasteryMaterial.UpdatedMastery.Lerning == 40);

			Assert.Equal(WeaponMasteryMaterial.MasteryType.Lerning, WeaponMasteryMaterial.UpdatedMasteryType);
			Assert.Equal(40, MenuCommon.UserUnit.Mastery["c1"][2].Lerning);
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("g1"));
		}
	}

	[Fact]
	public void Job_GuestListIsFetchedForTheChosenQuest()
	{
		using (GameWorld world = StartMenu())
		{
			Menu_QuestScript.SelectMapID = 3;
			Menu_QuestScript.SelectQuestID = 12;
			world.Reply("guest/get_guest_user", new Dictionary<string, object> { { "returnCode", 1 }, { "guests", new object[0] }, { "enable_day", 5 } });

			Menu_GuestSelectScript menu = new GameObject("guest").AddComponent<Menu_GuestSelectScript>();
			menu.dispGuestSelectFirst();
			world.FramesUntil(() => Menu_GuestSelectScript.IsAlreadyLoadedGuest);

			Assert.Empty(menu.GuestList);
			Assert.Equal(5, Menu_GuestSelectScript.GuestEnableDay);
			Assert.Equal("12", LastRequest(world, "guest/get_guest_user").Fields["quest_id"]);
		}
	}

	[Fact]
	public void Job_PlusFusionUsesTheMaterialsAndKeepsTheGrownMemoria()
	{
		using (GameWorld world = StartMenu())
		{
			Chara("t1", 1);
			Chara("m1", 2);
			MasterData.UnitCharacterData[1].IsPremium = true;
			// The chocobo list's default tab shows the material memoria.
			MasterData.UnitCharacterData[2].MaterialInfo = "chocobo";
			MasterData.PlusFusionData = new m_unit_plus_fusion { UpHp = 5, UpStr = 5, UpInt = 5, UpAgi = 5, UpLuk = 5, LimitHp = 50, LimitStr = 50, LimitInt = 50, LimitAgi = 50, LimitLuk = 50, Gil = 10 };
			MenuCommon.UserPoint.Gil = 500;
			u_item worn = Item("w1", 1001, 0);
			worn.OwnerId = "m1";
			MenuCommon.UserItem.PossData["w1"] = worn;
			world.Reply("character/plus_fusion", new Dictionary<string, object>
			{
				{ "returnCode", 1 },
				{ "memoria", new Dictionary<string, object> { { "id", "t1" }, { "cid", 1 }, { "plus_hp", 5 } } },
			});

			// The plus fusion list, the memoria's screen, a chocobo picked for the first slot.
			OpenList(world, MenuCommon.MenuType.OverFusionTop, (int)MenuCommon.MenuScreenList.Pictologica, "t1");
			Tap(Entry("t1"));
			Settle(world);
			OpenList(world, MenuCommon.MenuType.PlusFusionMain, 0, "m1");
			Tap(Entry("m1"));
			Menu_ItemListScript.MenuItemListScriptObject.SendMessage("selectMaterialOKButton");
			Settle(world);
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.PlusFusionMain, -1, null, true);
			Yes();
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));

			// The grown memoria replaces the target; what the material wore is free again.
			Assert.False(MenuCommon.UserUnit.PossData.ContainsKey("m1"));
			Assert.Equal(5, MenuCommon.UserUnit.PossData["t1"].PlusHp);
			Assert.Same(Menu_PartyScript.FusionTarget, MenuCommon.UserUnit.PossData["t1"]);
			Assert.Equal(string.Empty, worn.OwnerId);
		}
	}

	[Fact]
	public void Job_GearSetSpendsStonesAndFillsTheSlot()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.UnitMaterialData = new Dictionary<int, m_unit_material>
			{
				{ 9002, new m_unit_material { Id = 9002, GearData = new m_unit_material_gear { SetCost = 3, RemoveCost = 2, RowUp = 5 } } },
			};
			u_item ability = Item("a1", 5000, (int)MasterData.SlotItemKind.Ability);
			MenuCommon.UserItem.PossData["a1"] = ability;
			MenuCommon.UserItem.PossData["g1"] = Item("g1", 9002);
			MenuCommon.UserItem.Stock = new Dictionary<string, u_stock> { { "s1", new u_stock { Id = "s1", Iid = Define.IID_LABYRINTH_STONE, Num = 10 } } };
			Menu_Gear.gearAbility = ability;
			Menu_Gear.gearEditSlot = 4;
			Menu_Gear.gearEditSelectItem = MenuCommon.UserItem.PossData["g1"];
			world.Reply("item/set_gear", new Dictionary<string, object> { { "returnCode", 1 } });

			// The editor records the possessed gear set into slot 4: three stones.
			GearMain gear = new GameObject("gear").AddComponent<GearMain>();
			gear.Initialize();
			gear.updateCheck();
			Assert.Equal(3, gear.calcCost());

			gear.SendMessage("execSetGear");
			world.FramesUntil(() => ability.Gear[4] == 9002);

			Assert.Equal(7u, MenuCommon.UserItem.getStock(Define.IID_LABYRINTH_STONE));
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("g1"));
			Assert.Contains("g1", LastRequest(world, "item/set_gear").Fields["set"]);
		}
	}

	[Fact]
	public void Job_SellFromTheCatalogueRemovesTheItemsAndPays()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.UnitWeaponData[1001] = new m_unit_weapon { Id = 1001, SellPrice = 40 };
			MenuCommon.UserItem.PossData["i1"] = Item("i1", 1001, 0);
			MenuCommon.UserItem.PossData["i2"] = Item("i2", 1001, 0);
			MenuCommon.UserPoint.Gil = 100;
			world.Reply("item/sell", new Dictionary<string, object> { { "returnCode", 1 } });
			OpenList(world, MenuCommon.MenuType.Party, (int)MenuCommon.MenuScreenList.SearchOnOwn, "i1");

			// Sell mode: the tapped entries are marked and their prices added up.
			Menu_ItemListScript.MenuItemListScriptObject.SendMessage("pushSellModeButton");
			world.FramesUntil(() => Entry("i2") != null);
			Tap(Entry("i1"));
			Tap(Entry("i2"));
			Assert.Equal(80, Menu_PartyScript.SellPrice);
			Menu_ItemListScript.MenuItemListScriptObject.SendMessage("selectSellButton");
			Yes();
			world.FramesUntil(() => !MenuCommon.UserItem.PossData.ContainsKey("i1"));

			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("i2"));
			Assert.Equal(180, MenuCommon.UserPoint.Gil);
			Assert.Contains("i2", LastRequest(world, "item/sell").Fields["ids"]);
		}
	}

	[Fact]
	public void Job_ExpandInventoryChecksTheGemsThenExpands()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.UnitWeaponData[1001] = new m_unit_weapon { Id = 1001 };
			MenuCommon.UserItem.PossData["i1"] = Item("i1", 1001, 0);
			MenuCommon.UserItem.InventoryNum = 100;
			MasterData.UseGemDefineData = new Dictionary<string, int> { { "item_extend", 10 } };
			MenuCommon.UserPoint.Gem = 50;
			world.Reply("item/expand_inventory", new Dictionary<string, object> { { "returnCode", 1 }, { "gem_error", 0 }, { "inventory_num", 110 }, { "gem", 40 } });
			OpenList(world, MenuCommon.MenuType.Party, (int)MenuCommon.MenuScreenList.SearchOnOwn, "i1");

			Menu_ItemListScript.MenuItemListScriptObject.SendMessage("pushExtensionButton");
			Yes();
			// The gem check passes, so the expansion itself is sent.
			world.FramesUntil(() => MenuCommon.UserItem.InventoryNum == 110);
			Assert.Equal(40, MenuCommon.UserPoint.Gem);
			Assert.Equal("0", LastRequest(world, "item/expand_inventory").Fields["check"]);
		}
	}
	[Fact]
	public void Job_AlchemyOfAnItemWithPickedMaterials()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.UnitWeaponData[1001] = new m_unit_weapon { Id = 1001 };
			MenuCommon.UserItem.PossData["t1"] = Item("t1", 1001, 0);
			MenuCommon.UserItem.PossData["m1"] = Item("m1", 1001, 0);
			world.Reply("item/alchemy", new Dictionary<string, object>
			{
				{ "returnCode", 1 }, { "item", new Dictionary<string, object> { { "id", "t1" }, { "iid", 1001 }, { "kind", 0 }, { "lv", 3 } } },
			});

			// Alchemy top: the item list, then the item's level-up screen.
			OpenList(world, MenuCommon.MenuType.AlchemyTop, (int)MenuCommon.MenuScreenList.PlateDeposit, "t1");
			Tap(Entry("t1"));
			Settle(world);
			// The first slot opens the material list; the pick is kept on OK.
			OpenList(world, MenuCommon.MenuType.AlchemyDetail, 0, "m1");
			Tap(Entry("m1"));
			Menu_ItemListScript.MenuItemListScriptObject.SendMessage("selectMaterialOKButton");
			Settle(world);
			Assert.Same(MenuCommon.UserItem.PossData["m1"], Menu_PartyScript.MaterialBox[0].ItemData);

			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.AlchemyDetail, -1, null, true);
			Yes();
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));

			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("m1"));
			Assert.Equal(3, MenuCommon.UserItem.PossData["t1"].Lv);
			Assert.Equal("t1", LastRequest(world, "item/alchemy").Fields["id"]);
		}
	}
	[Fact]
	public void Job_PlusFusionOverLimitUsesTheMasterChocobo()
	{
		using (GameWorld world = StartMenu())
		{
			Chara("t1", 1);
			Chara("m1", 2);
			// The list's default tab shows premium memoria.
			MasterData.UnitCharacterData[1].IsPremium = true;
			MasterData.PlusFusionData = new m_unit_plus_fusion { UpHp = 1, UpStr = 1, UpInt = 1, UpAgi = 1, UpLuk = 1 };
			MasterData.PlusFusionOverLimitData = new Dictionary<int, m_unit_plus_fusion_overlimit>
			{
				{ 1, new m_unit_plus_fusion_overlimit { Num = 1, Gil = 100, Material = new List<int> { 2 } } },
			};
			MenuCommon.UserPoint.Gil = 500;
			world.Reply("character/plus_overlimit", new Dictionary<string, object>
			{
				{ "returnCode", 1 }, { "memoria", new Dictionary<string, object> { { "id", "t1" }, { "cid", 1 }, { "plus_over_limit", 1 } } },
			});

			// The over-limit list, then the memoria's screen, which finds the chocobo it needs.
			OpenList(world, MenuCommon.MenuType.OverFusionTop, (int)MenuCommon.MenuScreenList.SearchOnOwn, "t1");
			Tap(Entry("t1"));
			Settle(world);
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.PlusFusionOverLimit, -1, null, true);
			Yes();
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));

			Assert.False(MenuCommon.UserUnit.PossData.ContainsKey("m1"));
			Assert.Equal(1, MenuCommon.UserUnit.PossData["t1"].PlusOverLimit);
			Assert.Contains("m1", LastRequest(world, "character/plus_overlimit").Fields["materials"]);
		}
	}
	[Fact]
	public void Job_RecyclingStripsTheMysticWeaponForRosettas()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.UnitWeaponData[1001] = new m_unit_weapon { Id = 1001 };
			MasterData.MysticAdditionalData = new Dictionary<int, m_mystic_additional> { { 7, new m_mystic_additional { Id = 7, RosettaNum = 1 } } };
			MasterData.UnitMaterialData = new Dictionary<int, m_unit_material>();
			foreach (int iid in new[] { Define.IID_RECYCLE, Define.IID_ROSETTA, Define.IID_ROSETTA_HIGH })
			{
				MasterData.UnitMaterialData[iid] = new m_unit_material { Id = iid, Name = "m" + iid };
			}
			u_item weapon = Item("w1", 1001, 0);
			weapon.LearningAdditional.Add(7);
			MenuCommon.UserItem.PossData["w1"] = weapon;
			MenuCommon.UserItem.PossData["c1"] = Item("c1", Define.IID_RECYCLE);
			world.Reply("item/remove_additional", new Dictionary<string, object>
			{
				{ "returnCode", 1 }, { "item", new Dictionary<string, object> { { "id", "w1" }, { "iid", 1001 }, { "kind", 0 } } },
				{ "items", new object[] { new Dictionary<string, object> { { "id", "r1" }, { "iid", Define.IID_ROSETTA }, { "kind", 3 } } } },
			});

			// The recycle list, the weapon's screen (the recycle stone is found), then its button.
			OpenList(world, MenuCommon.MenuType.MysticMain, (int)MenuCommon.MenuScreenList.SearchOnOwn, "w1");
			Tap(Entry("w1"));
			Settle(world);
			Menu_PartyScript.MenuPartyScriptObject.SendMessage("pushMysticRecycle");
			Yes();
			world.FramesUntil(() => MenuCommon.UserItem.PossData.ContainsKey("r1"));

			// The stone is used up, the weapon has no additional left and the rosetta is an item the
			// mystic screen can spend.
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("c1"));
			Assert.Empty(MenuCommon.UserItem.PossData["w1"].LearningAdditional);
			Assert.Equal(3, MenuCommon.UserItem.PossData["r1"].Kind);
			Assert.Equal("c1", LastRequest(world, "item/remove_additional").Fields["mat_id"]);
		}
	}
	[Fact]
	public void Job_SkillFusionUsesTheMemoriaAndThePrism()
	{
		using (GameWorld world = StartMenu())
		{
			Chara("t1", 1);
			Chara("m1", 2);
			MasterData.UnitCharacterData[1].IsPremium = true;
			// The material memoria must have a skill of the kind passed on.
			MasterData.UnitCharacterData[2].SkillID = 10;
			m_premium_inheritance inheritance = new m_premium_inheritance();
			inheritance.SkillSet.Add(new m_premium_inheritance.skill_set { SkillID = 10, Rate = 0.5m });
			MasterData.PremiumInheritanceData = new Dictionary<int, m_premium_inheritance> { { 1, inheritance } };
			MasterData.PremiumInheritanceLegendData = new Dictionary<int, Dictionary<int, m_premium_inheritance>>();
			MasterData.UnitJobSkillData[10] = new m_unit_job_skill { Id = 10, SkillKind = 1, SkillLv = 1, Name = "s" };
			MasterData.UserDefaultData.SkillFusionMaterialID = 9400;
			MasterData.UserDefaultData.SkillFusionCost = 100;
			MasterData.UnitMaterialData = new Dictionary<int, m_unit_material> { { 9400, new m_unit_material { Id = 9400, Name = "prism" } } };
			MenuCommon.UserItem.PossData["p1"] = Item("p1", 9400);
			MenuCommon.UserPoint.Gil = 500;
			world.Reply("character/skill_fusion", new Dictionary<string, object>
			{
				{ "returnCode", 1 }, { "memoria", new Dictionary<string, object> { { "id", "t1" }, { "cid", 1 } } },
			});

			// The premium memoria, its skill, then the material memoria; the prism is found at once.
			OpenList(world, MenuCommon.MenuType.SkillFusionTop, (int)MenuCommon.MenuScreenList.PlateDeposit, "t1");
			Tap(Entry("t1"));
			Settle(world);
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.SkillFusionRecipe, 0, null, true);
			Settle(world);
			OpenList(world, MenuCommon.MenuType.SkillFusionMain, 0, "m1");
			Tap(Entry("m1"));
			Settle(world);
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.SkillFusionMain, -1, null, true);
			Yes();
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));

			Assert.False(MenuCommon.UserUnit.PossData.ContainsKey("m1"));
			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("p1"));
			Assert.Equal("p1", LastRequest(world, "character/skill_fusion").Fields["material_id"]);
		}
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
	[Fact]
	public void Job_SpecialAlchemyOfAStockByItsRecipe()
	{
		using (GameWorld world = StartMenu())
		{
			MasterData.UnitStockData = new Dictionary<int, m_unit_stock> { { 21, new m_unit_stock { Id = 21, Name = "ore" } }, { 22, new m_unit_stock { Id = 22, Name = "ingot" } } };
			MasterData.UnitMaterialData = new Dictionary<int, m_unit_material> { { 9302, new m_unit_material { Id = 9302, Name = "m" } } };
			MasterData.RecipeAlchemyData = new Dictionary<int, m_recipe_alchemy>
			{
				{ 300, new m_recipe_alchemy { Id = 300, Title = "ingot", ResKind = (int)MasterData.RecipeItemKind.Stock, ResID = 22, BaseParam = 2,
					ElementCost = new List<int> { 1, 0, 0, 0, 0, 0 }, MatKind = new List<int> { (int)MasterData.RecipeItemKind.MaterialObject }, MatID = new List<int> { 9302 }, MatParam = new List<int> { 1 } } },
			};
			MasterData.UnitStockRecipeData = new Dictionary<int, m_unit_recipe> { { 21, new m_unit_recipe { Id = 21, RecipeID = new List<int> { 300 } } } };
			MenuCommon.UserItem.Stock = new Dictionary<string, u_stock> { { "s1", new u_stock { Id = "s1", Iid = 21, Num = 5 } } };
			MenuCommon.UserItem.PossData["m1"] = Item("m1", 9302);
			MenuCommon.UserPoint.Element[0] = 3;
			// The stocks are on the list's last tab.
			MenuCommon.Sort.FilterSortSetting[(int)MenuCommon.ItemCatalogCategory.ItemExAlchemy].filter = Menu_ItemListScript.FilterType.Memoria_Other;
			world.Reply("item/sp_alchemy", new Dictionary<string, object>
			{
				{ "returnCode", 1 }, { "stock", new Dictionary<string, object> { { "id", "s2" }, { "iid", 22 }, { "num", 1 } } },
			});

			// The stock's recipes, one recipe (its material found at once), then its start.
			OpenList(world, MenuCommon.MenuType.AlchemyTop, (int)MenuCommon.MenuScreenList.Pictologica, "s1");
			Tap(Entry("s1"));
			Settle(world);
			Assert.Single(Menu_PartyScript.AlchemyRecipeList);
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.AlchemyRecipe, 0, null, true);
			Settle(world);
			Assert.Same(MenuCommon.UserItem.PossData["m1"], Menu_PartyScript.MaterialBox[0].ItemData);
			MenuItemUtility.itemPushFunc(MenuCommon.MenuType.AlchemyDetail, -1, null, true);
			Yes();
			world.FramesUntil(() => GameWorld.Scenes.Contains("Menu_Fusion"));

			Assert.False(MenuCommon.UserItem.PossData.ContainsKey("m1"));
			Assert.Equal(1u, MenuCommon.UserItem.Stock["s2"].Num);
			Assert.Equal(3u, MenuCommon.UserItem.Stock["s1"].Num);
			Assert.Equal("1", LastRequest(world, "item/sp_alchemy").Fields["is_stock"]);
		}
	}
}
