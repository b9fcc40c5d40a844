using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MultiPlayMenu;
using PffMultiPlay;
using UnityEngine;
using Xunit;

/// <summary>
/// Co-op play over the Photon stand-in: two hosts from the start (the matching, the lobby, the
/// battle to its clear, leaving, the lost host), the OnGUI test scenes, and the rules of the battle
/// manager (queues, phases, hate, time-outs, the alliance) in a room of this process's players.
/// </summary>
[Collection("engine")]
public class MultiPlayTests : IDisposable
{
	private readonly GameWorld mWorld = new GameWorld();
	// The master tables as they were: a host start downloads the served master, put back for the tests that follow.
	private readonly Dictionary<System.Reflection.PropertyInfo, object> mMaster = typeof(MasterData).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).Where(p => p.CanWrite).ToDictionary(p => p, p => p.GetValue(null));

	public MultiPlayTests()
	{
		PhotonNetwork.ExtraLocalPlayers = 1;
		PhotonNetwork.isMessageQueueRunning = true;
		PffmpDefine.PlayerIDs = null;
		Menu_Multi.dicHate = null;
		// No guest from an earlier test's quest: a start holds none.
		Menu_GuestSelectScript.guestDataInit();
	}

	public void Dispose()
	{
		PhotonNetwork.isMessageQueueRunning = true;
		// Leaving the room reports it to the server; the report ends before the world goes.
		PhotonNetwork.Disconnect();
		Engine.Frame();
		mWorld.FramesUntil(() => !API_Access.AccessSemaphore);
		PhotonNetwork.ExtraLocalPlayers = 0;
		mWorld.Dispose();
		foreach (KeyValuePair<System.Reflection.PropertyInfo, object> p in mMaster) p.Key.SetValue(null, p.Value);
		GameResData.questData = new GameResData.QuestData(0);
	}

	static Dictionary<string, object> Master(int no, int alive, int playerLimit)
	{
		return new Dictionary<string, object> { { "no", no }, { "url", "127.0.0.1" }, { "roomLimit", 10 }, { "playerLimit", playerLimit }, { "alive", alive } };
	}

	GameServer.GameServerStandIn.ReceivedRequest Request(string path)
	{
		return mWorld.Server.Requests.LastOrDefault(r => r.Path.EndsWith(path));
	}

	// This client's battle manager in a room of two, joined by the manager's own debug connection.
	PffmpManager Battle()
	{
		PffmpManager me = PffmpManager.GetInstance().GetComponent<PffmpManager>();
		me.DebugConnectRoom();
		mWorld.FramesUntil(() => PffmpManager.PlayerCount == 2 && PffmpDefine.PlayerIDs.Count == 2);
		return me;
	}

	// The other player's client: its copy of the manager, on a view of the same ID owned by player 2.
	static PffmpManager Other()
	{
		GameObject go = new GameObject("OtherClient");
		go.AddComponent<PhotonView>().ownerId = 2;
		return go.AddComponent<PffmpManager>();
	}

	[Fact]
	public void Battle_QueuesPhasesHateTimeoutAndAllianceStayInStepOnBothClients()
	{
		PffmpManager me = Battle();
		PffmpManager other = Other();
		me.InitBattleStart();
		other.InitBattleStart();
		Assert.Equal(0, me.myPlayerID);
		Assert.Equal(ePffmpPhase.Awake, me.MyPhase);

		// Both players end Awake; the master moves everyone on.
		me.SetPhaseEnd(0);
		other.SetPhaseEnd(1);
		Engine.Frame();
		Assert.True(me.IsPhaseEndAll());
		me.SetPhaseNextAll();
		Engine.Frame();
		Assert.Equal(ePffmpPhase.Init, me.GetPhase(1));
		Assert.Equal(ePffmpPhase.Init, other.GetPhase(0));
		Assert.False(other.IsPhaseEndAll());

		// An action queued by this player reaches both clients with id count*100 + player*10 + 1;
		// the master hands it out, then the active client deletes it from A and Exec.
		int id = me.AddQueuePlayerA(2, ePffmpAction.Ability);
		Engine.Frame();
		Assert.Equal(1, id);
		Assert.Equal(2, other.FetchQueuePlayerA().Memoria);
		me.AddQueueExec(me.FetchQueuePlayerA());
		me.SetActiveClient(me.FetchQueuePlayerA().Owner);
		Engine.Frame();
		Assert.True(me.IsActive);
		Assert.Equal(0, other.ActiveClient);
		Assert.Equal(ePffmpAction.Ability, other.FetchQueueExec().Action);
		me.DeleteQueuePlayerAExec(id);
		me.ClearActiveClient();
		Engine.Frame();
		Assert.Equal(0, other.CountLocalQueuePlayerA + other.CountLocalQueueExec);
		Assert.Equal(-1, other.ActiveClient);

		// Damage hate: 30 per hit plus 2 per full 2000 (1000 and 4500: 30 + 30 + 4).
		other.AddHateDamage(1, new int[] { 1000, 4500 });
		me.AddHatePS(0);
		Engine.Frame();
		Assert.Equal(64, me.hateManager.hate[1]);
		Assert.Equal(50, other.hateManager.hate[0]);

		// The time-out runs on both clients from the same limit.
		me.SetTimeoutCountAll(10);
		Engine.Frame();
		Assert.InRange(other.timeoutManager.remainTime(), 9.5f, 10f);
		Assert.False(other.timeoutManager.IsTimeout());
		mWorld.FramesUntil(() => other.timeoutManager.IsTimeout());
		Assert.Equal(0f, me.timeoutManager.remainTime());

		// The alliance HP is the sum of the registered parties.
		me.SetParty(0, 1200, "me", new int[] { 1, 2 });
		other.SetParty(1, 800, "you", new int[] { 3 });
		Engine.Frame();
		me.SetAllianceHp();
		Engine.Frame();
		Assert.Equal(2000, other.allianceManager.hp);
		Assert.Equal("you", me.phaseManager.GetPlayer(1).userName);
	}

	[Fact]
	public void Battle_QueueIdsSearchesAndDeletesByOwnerMemoriaAndDisconnect()
	{
		PffmpManager me = Battle();
		PffmpManager other = Other();

		Assert.Equal(2, me.AddQueuePlayerB(4, ePffmpAction.Normal));
		Assert.Equal(3, me.AddQueuePlayerC(1, ePffmpAction.JobSkill));
		me.AddQueueExec(512, 1, 7, ePffmpAction.Prayer);
		me.AddQueueExec(612, 1, 4, ePffmpAction.Prayer);
		Engine.Frame();
		Assert.Equal(102, me.AddQueuePlayerB(5, ePffmpAction.Normal));
		// Enemy ids take the enemy in place of the player: 0*100 + 3*10 + 4.
		Assert.Equal(34, me.AddQueueEnemy(1, 3));
		Engine.Frame();

		Assert.Equal(102, other.SearchQueuePlayerB(0, 5));
		Assert.Equal(-1, other.SearchQueuePlayerB(1));
		Assert.Equal(512, other.SearchQueueExec(1));
		Assert.Equal(1, other.FetchQueueEnemy().Target);

		// The master copies B into Exec; memoria 4 goes from B and Exec alike.
		me.CopyQueuePlayerB2Exec();
		me.DeleteMemoriaQueuePlayerB(4);
		me.DeleteMemoriaQueueExec(4);
		Engine.Frame();
		Assert.Equal(1, other.CountLocalQueuePlayerB);
		Assert.Equal(2, other.CountLocalQueueExec);

		// A player who left loses every action they own, but not the enemy's.
		me.DeleteQueueDisconnected(1);
		Engine.Frame();
		Assert.Equal(-1, other.SearchQueueExec(1));
		Assert.Equal(1, other.CountLocalQueueExec);
		Assert.Equal(1, other.CountLocalQueueEnemy);

		me.ClearQueueAll();
		Engine.Frame();
		Assert.Equal(0, other.CountLocalQueuePlayerB + other.CountLocalQueuePlayerC + other.CountLocalQueueExec + other.CountLocalQueueEnemy);
	}

	[Fact]
	public void Battle_PhaseChecksCountOnlyThePlayersInTheRoom()
	{
		PffmpManager me = Battle();
		PffmpManager other = Other();

		// Slots 2 and 3 hold nobody; outside the slot map a player reads None.
		Assert.Equal(ePffmpPhase.None, me.GetPhase(2));
		Assert.Equal(ePffmpPhase.None, me.GetPhase(-1));
		Assert.True(me.CheckPlayerPhaseAll(ePffmpPhase.Awake));
		Assert.True(me.CheckPhaseEndAll(false));

		// The puzzle end for all marks only the players in the battle.
		me.SetPuzzleEndAll();
		Engine.Frame();
		Assert.True(other.IsPhaseEndAll());
		Assert.False(other.phaseManager.GetPlayer(3).isPhaseEnd);

		// A phase set for all clears the ends; one player may be moved alone.
		me.ClearPhaseStatAll(ePffmpPhase.MementSelect);
		me.SetPhaseNext(1);
		Engine.Frame();
		Assert.Equal(ePffmpPhase.MementSelect, other.GetPhase(0));
		Assert.Equal(ePffmpPhase.Puzzle, other.GetPhase(1));
		Assert.False(other.CheckPlayerPhaseAll(ePffmpPhase.MementSelect));

		// A player who left stays out of the next phase and the end count.
		me.SetPhase(1, ePffmpPhase.Disconnect);
		me.SetPhaseNextAll();
		me.SetPhaseEnd(0);
		Engine.Frame();
		Assert.Equal(ePffmpPhase.Puzzle, other.GetPhase(0));
		Assert.Equal(ePffmpPhase.Disconnect, other.GetPhase(1));
		Assert.False(other.IsPhaseEndAll());

		// Exec and error flags are shared too.
		me.SetExecAll();
		me.SetErrorAll();
		Engine.Frame();
		Assert.True(other.IsExec && other.IsError);
		me.ClearExecAll();
		me.ClearErrorAll();
		Engine.Frame();
		Assert.False(other.IsExec || other.IsError);
	}

	[Fact]
	public void Battle_HateWeightsComeFromTheMatchingAndLeftPlayersGatherNone()
	{
		PffmpManager me = Battle();
		Menu_Multi.dicHate = new Dictionary<string, int>
		{
			{ "premium_skill", 60 }, { "ability", 20 }, { "job_skill", 5 }, { "damage", 10 }, { "damage_c", 3 }, { "pray", 40 },
		};
		me.InitBattleStart();

		me.AddHateAbility(0);
		me.AddHateJS(0);
		me.AddHateRecover(1);
		// 10 per hit plus 3 per full 2000: 10 + (10 + 2*3).
		me.AddHateDamage(1, new int[] { 1999, 4000 });
		Engine.Frame();
		Assert.Equal(25, me.hateManager.hate[0]);
		Assert.Equal(66, me.hateManager.hate[1]);

		// No hit sends nothing; a player who left gathers no hate.
		me.AddHateDamage(0, new int[0]);
		me.SetPhase(1, ePffmpPhase.Disconnect);
		me.AddHatePS(1);
		Engine.Frame();
		Assert.Equal(25, me.hateManager.hate[0]);
		Assert.Equal(66, me.hateManager.hate[1]);
	}

	[Fact]
	public void Leaving_AnotherPlayerLeavingTheBattleIsRecordedAndTheirActionsDropped()
	{
		PffmpManager me = Battle();
		PffmpManager other = Other();
		PhotonPlayer left = null;
		me.photonPlayerDisconnectedEvent += p => left = p;
		me.AddQueueExec(712, 1, 2, ePffmpAction.Ability);
		me.SetActiveClient(1);
		Engine.Frame();

		// Photon reports the leaver to the master, which marks the error for all.
		PhotonPlayer leaver = PffmpManager.PlayerList[1];
		me.gameObject.SendMessage("OnPhotonPlayerDisconnected", leaver);
		Engine.Frame();
		Assert.Same(leaver, left);
		Assert.True(other.IsError);
		Assert.Equal(ePffmpPhase.Disconnect, other.GetPhase(1));
		Assert.Equal(0, other.CountLocalQueueExec);
		Assert.Equal(-1, other.ActiveClient);

	}

	[Fact]
	public void Matching_DeadAndFullServersAreSkippedAndWithNoneLeftItFails()
	{
		// Only the alive server is tried; a full one is dropped and, with none left, the lobby fails.
		PhotonNetwork.ExtraLocalPlayers = 0;
		Served();
		mWorld.Reply("multiplay/get_master_url", new Dictionary<string, object>
		{
			{ "returnCode", 1 }, { "master", new object[] { Master(2, 0, 100), Master(3, 1, 0) } },
		});
		ToTheLobby();
		mWorld.FramesUntil(() => GameObject.Find("UtilityWindow") != null);
		Assert.False(PhotonNetwork.connected);
		Assert.Null(Request("multiplay/matching"));
	}

	// An OnGUI test scene given to the host, on a device holding a user, with the served replies.
	void Scene(string root)
	{
		PhotonNetwork.ExtraLocalPlayers = 0;
		Served();
		SaveLoadUtility.SaveBinary(UserData.SaveDataFileName, new UserData.Save(), UserData.SaveDataCryptoKey);
		Program.LoadFirstScene(root);
	}

	// The host's press of each button, once it is drawn.
	void Press(params string[] buttons)
	{
		foreach (string button in buttons)
		{
			string text = button.EndsWith("#2") ? button.Substring(0, button.Length - 2) : button;
			mWorld.FramesUntil(() => GUI.Buttons.Contains(text));
			mWorld.Host("press " + button, "frames 2");
		}
	}

	[Fact]
	public void Scenes_TheMatchingTestJoinsAndTheBattleTestStepsThePhases()
	{
		Scene("MultiMatchingTest");
		Press("LOGIN CREATE", "GET MASTER URL", "CONNECT MASTER", "MATCHING", "JOIN OR CREATE ROOM");
		mWorld.FramesUntil(() => GUI.Buttons.Contains("SEQ CHANGE BATTLE"));
		Assert.Equal("room1", PhotonNetwork.room.name);
		Assert.Equal(0, PffmpDefine.PlayerIDs["1"]);

		// The battle test scene takes over the room: the master's existence call, its party's
		// init, the game start with the alliance HP, the players' battle start by turns.
		Press("SEQ CHANGE BATTLE", "Existence Call", "Game Init#2", "Game Start", "Phase Start", "Set Active : Player 0", "Phase End", "Next Phase");
		PffmpManager me = PffmpManager.GetPffmpManager();
		mWorld.FramesUntil(() => GUI.Drawn.Contains("Phase.BattleStartEnemy"));
		Assert.Equal(1000, me.allianceManager.hp);
		Assert.Equal("user01", me.phaseManager.GetPlayer(0).userName);
	}

	[Fact]
	public void Scenes_ThePhotonTestJoinsTheRoomAndReportsItClosedOnLeaving()
	{
		Scene("PhotonTest");
		Press("LOGIN CREATE", "GET MASTER URL", "CONNECT MASTER", "MATCHING", "JOIN OR CREATE ROOM");
		mWorld.FramesUntil(() => PhotonNetwork.inRoom);
		Assert.Equal("room1", PhotonNetwork.room.name);
		Press("DISCONNECT PHOTON");
		mWorld.FramesUntil(() => Request("multiplay/close") != null);
		Assert.Equal("room1", Request("multiplay/close").Fields["room_id"]);
		Assert.Equal("1", Request("multiplay/close").Fields["master_id"]);
	}

	// ---- from the host start: the served replies and master (data/server), devices past the tutorial ----

	// The other player: a second host on a device of its own, sharing this run's Photon port.
	sealed class OtherHost : IDisposable
	{
		readonly Process mProcess;
		readonly List<string> mLines = new List<string>();
		public readonly string Device = Path.Combine(Path.GetTempPath(), "game-test-other-" + Guid.NewGuid().ToString("N"));

		public OtherHost()
		{
			Directory.CreateDirectory(Device);
			File.WriteAllText(Path.Combine(Device, "tutorialdata2.dat"), "{\"Progress\":11}");
			ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
			info.WorkingDirectory = Root();
			info.RedirectStandardInput = info.RedirectStandardOutput = true;
			info.Environment["GAME_PERSISTENT_DATA"] = Device;
			mProcess = Process.Start(info);
			mProcess.OutputDataReceived += (s, e) => { if (e.Data != null) lock (mLines) mLines.Add(e.Data); };
			mProcess.BeginOutputReadLine();
		}

		// Types the commands as a user does, again while an object isn't there yet, until the output shows the line.
		public void Do(string commands, string until)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			int from = Count;
			mProcess.StandardInput.WriteLine(commands);
			while (!Printed(until, from))
			{
				lock (mLines) Assert.True(DateTime.Now < end, "the other host never printed " + until + ":\n" + string.Join("\n", mLines.Skip(Math.Max(0, mLines.Count - 40))));
				if (Printed("host: no active object", from) || Printed("host: usage", from))
				{
					from = Count;
					mProcess.StandardInput.WriteLine("frames 10");
					mProcess.StandardInput.WriteLine(commands);
				}
				System.Threading.Thread.Sleep(20);
			}
		}

		// The labels of the active objects, from the host's tree (a command it doesn't know ends it).
		public Dictionary<string, string> Labels()
		{
			int from = Count;
			mProcess.StandardInput.WriteLine("tree\n?");
			WaitFor("host: commands are", from);
			Dictionary<string, string> labels = new Dictionary<string, string>();
			lock (mLines)
			{
				foreach (string line in mLines.Skip(from))
				{
					System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(line, "^ *\\+ (\\S+) \"(.*)\"$");
					if (m.Success) labels[m.Groups[1].Value] = m.Groups[2].Value;
				}
			}
			return labels;
		}

		// A user's turn on the board shown: its answer read from the hints, filled cell by cell.
		public void Answer()
		{
			Dictionary<string, string> labels = Labels();
			int n = labels.Keys.Count(k => k.StartsWith("HintRow"));
			if (n == 0) return;
			int[] rows = Fill(Enumerable.Range(0, n).Select(y => labels["HintRow" + y]).ToArray(), Enumerable.Range(0, n).Select(x => labels["HintCol" + x]).ToArray());
			for (int y = 0; y < n; y++)
			{
				for (int x = 0; x < n; x++)
				{
					if ((rows[y] >> x & 1) == 1 && labels["Cell" + x + "_" + y] == ".") mProcess.StandardInput.WriteLine("click Cell" + x + "_" + y);
				}
			}
		}

		public void Type(string commands)
		{
			mProcess.StandardInput.WriteLine(commands);
		}

		// Types the commands again and again (a tap to go on) until the output shows the line.
		public void Repeat(string commands, string until)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!Printed(until))
			{
				Assert.True(DateTime.Now < end, "the other host never printed " + until);
				mProcess.StandardInput.WriteLine(commands);
				System.Threading.Thread.Sleep(100);
			}
		}

		public void WaitFor(string text, int from = 0)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!Printed(text, from)) { Assert.True(DateTime.Now < end, "the other host never printed " + text); System.Threading.Thread.Sleep(20); }
		}

		public bool Printed(string text, int from = 0)
		{
			lock (mLines) return mLines.Skip(from).Any(l => l.Contains(text));
		}

		int Count { get { lock (mLines) return mLines.Count; } }

		public void Quit()
		{
			mProcess.StandardInput.WriteLine("quit");
			if (!mProcess.WaitForExit(10000)) mProcess.Kill();
		}

		public void Dispose()
		{
			if (!mProcess.HasExited) Quit();
			try { Directory.Delete(Device, true); } catch (IOException) { }
		}
	}

	// The board's rows (bit x for cell x filled) that give the row and column hints.
	static int[] Fill(string[] rowHints, string[] colHints)
	{
		int n = rowHints.Length;
		List<int>[] options = rowHints.Select(h => Enumerable.Range(0, 1 << n).Where(m => Runs(Enumerable.Range(0, n).Select(x => m >> x & 1)) == Runs(h)).ToList()).ToArray();
		int[] rows = new int[n];
		Func<int, bool> fit = null;
		fit = y =>
		{
			if (y == n) return Enumerable.Range(0, n).All(x => Runs(rows.Select(r => r >> x & 1)) == Runs(colHints[x]));
			foreach (int m in options[y])
			{
				rows[y] = m;
				if (fit(y + 1)) return true;
			}
			return false;
		};
		Assert.True(fit(0));
		return rows;
	}

	// A line's runs as its hint shows them ("1 2"), from its cells (1 filled) or from the hint.
	static string Runs(IEnumerable<int> cells)
	{
		return Runs(string.Concat(cells).Replace('0', ' ').Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(r => r.Length.ToString()));
	}

	static string Runs(string hint)
	{
		return Runs(hint.Split(' ', StringSplitOptions.RemoveEmptyEntries).Where(r => r != "0"));
	}

	static string Runs(IEnumerable<string> runs)
	{
		return string.Join(" ", runs);
	}

	static string Root()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir;
	}

	// The README's commands from the start to the co-op quest's lobby, each group with the line it leads to.
	static readonly string[][] ToLobby =
	{
		new[] { "frames 10\nclick StartButton", "scene: Menu_DownLoading" },
		new[] { "frames 10\nsend NameInput OnInput Tester\nclick NameOKButton", "scene: Menu_DailyBonus" },
		new[] { "frames 200\nsend Menu_DailyBonus pushWindowOK", "scene: Menu_Others" },
		new[] { "frames 30\nclick FooterButton2\nframes 30\nclick TopItem1\nframes 30\nclick CatalogItem0\nframes 5\nclick QuickMenuObject/StatusButton\nframes 30\nclick Slot_0\nframes 30\nclick CatalogItem0", "item/set_equip" },
		new[] { "frames 30\nclick mMenuBackButton\nframes 30\nclick CatalogItem1\nframes 5\nclick QuickMenuObject/StatusButton\nframes 30\nclick Slot_0\nframes 30\nclick CatalogItem1", "item/set_equip" },
		new[] { "frames 30\nclick FooterButton2\nframes 30\nclick TopItem0\nframes 30\nclick Plate_0\nframes 30\nclick CatalogItem0", "party/set_character" },
		new[] { "frames 30\nclick Plate_1\nframes 30\nclick CatalogItem1", "party/set_character" },
		new[] { "frames 30\nclick FooterButton1", "scene: Menu_Quest" },
		new[] { "frames 30\nclick Special\nframes 30\nclick MapItem-7", "quest/getbgid" },
		new[] { "frames 30\nclick QuestItem1", "quest/getinfomation" },
		new[] { "frames 30\nclick mQuestNextButtonObject\nframes 30\nsend MainMenu pushMultiQuestNextButton", "OnJoinedRoom" },
	};

	// This player: the served replies in this process's server.
	void Served()
	{
		string served = Path.Combine(Root(), "data", "server");
		foreach (string file in Directory.GetFiles(served, "*.json", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(mWorld.Folder, "server", Path.GetRelativePath(served, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy, true);
		}
	}

	// The same commands in this process.
	void ToTheLobby()
	{
		File.WriteAllText(UserData.Tutorial2DataFileName, "{\"Progress\":11}");
		Program.LoadFirstScene(null);
		foreach (string[] step in ToLobby)
		{
			foreach (string command in step[0].Split('\n'))
			{
				if (command.StartsWith("frames")) mWorld.Host(command);
				else Do(command);
			}
		}
	}

	// A host command, typed once the menu is idle and its object is there.
	void Do(string command)
	{
		string[] words = command.Split(' ');
		mWorld.FramesUntil(() => !API_Access.AccessSemaphore && GameObject.Find(words[1]) != null
			&& !(GameWorld.Scenes.Contains("MainMenu") && MainMenuScript.BodySceneChangeFlag));
		mWorld.Host(command, "frames 5");
	}

	[Fact]
	public void Job_TwoHostsMatchShareTheirPartiesAndPlayTheQuestTogether()
	{
		PhotonNetwork.ExtraLocalPlayers = 0;
		using (OtherHost other = new OtherHost())
		{
			foreach (string[] step in ToLobby) other.Do(step[0], step[1]);
			Served();
			ToTheLobby();

			// The room the matching named holds both; each sent its party, the rows show both.
			mWorld.FramesUntil(() => GameObject.Find("Contents1/goPartyData") != null);
			Assert.Equal("room1", PhotonNetwork.room.name);
			Assert.Equal(2, PhotonNetwork.room.playerCount);
			Assert.Equal("101", Request("multiplay/matching").Fields["qid"]);
			Assert.Equal(2, PffmpDefine.PlayerIDs.Count);

			// Each row's HP is its party screen's total (c1 300, c2 250 and its plus-up 2); the
			// other's row opens the detail window on its memoria.
			Assert.All(new[] { "Contents0", "Contents1" }, row => Assert.Equal("552", GameObject.Find(row).GetComponent<Menu_MultiPartyData>().ulPartyHP.text));
			Do("send Contents" + PffmpDefine.PlayerIDs.Values.ToList().FindIndex(slot => slot != PffmpManager.MyPlayerID) + " ClickItem");
			Menu_MultiPartyDetailWindow window = MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().multiplayPartyDetailWindow;
			Assert.Equal(new[] { "Menu_Job_001_0", "Menu_Job_001_0" }, window.goCharaDataArray.Take(2).Select(c => c.GetComponent<Mrnu_MultiCharaData>().usCharacter.spriteName));
			Assert.False(window.goCharaDataArray[2].activeSelf);

			// Both ready: each starts the quest.
			Do("click mMultiReadyButton");
			other.Do("click mMultiReadyButton", "quest/start");
			mWorld.FramesUntil(() => GameWorld.Scenes.Contains("Opening"));
			Assert.True(GameResData.questData.isMulti);

			// The battle: each player answers the boards it is given; the master hands out the
			// actions, whose damage both see, to the boss's fall. This player lets its second board
			// (the boss's first turn) time out with rows 1 and 2 done: of c1 (row 0) and c2 (row 1)
			// only c2 attacks.
			int frame = 0;
			float hp = 0;
			bool otherBlow = false;
			int boards = 0;
			PrsEditor.Prs_Play shown = null;
			List<int> timedOutBlows = null;
			mWorld.FramesUntil(() =>
			{
				PffmpManager sync = PffmpManager.GetPffmpManager();
				if (GameResData.enemy != null && GameResData.enemy[0] != null && sync != null)
				{
					otherBlow |= GameResData.enemy[0].hp < hp && sync.ActiveClient != sync.myPlayerID;
					hp = GameResData.enemy[0].hp;
				}
				if (sync != null && timedOutBlows == null)
				{
					timedOutBlows = new List<int>();
					sync.SetActionStartEvent += (player, memoria, action, id) => { if (boards == 2 && player == sync.myPlayerID && action == (int)ePffmpAction.Normal) timedOutBlows.Add(memoria); };
				}
				if (frame++ % 30 == 0)
				{
					other.Answer();
					other.Type("frames 30");
				}
				QuestionController board = UnityEngine.Object.FindObjectOfType<QuestionController>();
				if (board != null && board.prs != shown)
				{
					shown = board.prs;
					boards++;
				}
				if (board != null && board.IsInputEnable() && !board.IsComplate())
				{
					for (int y = 0; y < board.prs.Height; y++)
					{
						for (int x = 0; x < board.prs.Width; x++)
						{
							if (board.prs.IsAnswerNuri(x, y) && board.prs.GetState(x, y) == Analize.eAnalizeState.Non && (boards != 2 || y == 1 || y == 2)) mWorld.Host("click Cell" + x + "_" + y);
						}
					}
				}
				return GameResData.enemy != null && GameResData.enemy[0] != null && GameResData.enemy[0].hp == 0 && GameResData.enemy[0].kind == 1;
			}, 120);
			// The alliance holds both parties (c1 with its weapon 350, c2 with its weapon 302, each,
			// and the Hero leader's HP +20%); both players' blows gathered hate, and the other's took
			// the monsters' HP here too.
			PffmpManager me = PffmpManager.GetPffmpManager();
			Assert.Equal(new List<int> { 1 }, timedOutBlows);
			Assert.Equal(1564, HpController.GetMaxHp());
			Assert.True(me.hateManager.hate[0] > 0 && me.hateManager.hate[1] > 0);
			Assert.True(otherBlow);
			mWorld.FramesUntil(() => { mWorld.Host("tap"); return GameWorld.Scenes.Contains("QuestClear"); });
			other.Repeat("tap\nframes 10", "scene: QuestClear");
		}
	}

	[Fact]
	public void Job_LeavingTheLobbyAndLosingTheOtherHostInTheBattle()
	{
		PhotonNetwork.ExtraLocalPlayers = 0;
		PhotonPort.UseAFreePort();
		using (OtherHost other = new OtherHost())
		{
			// The other host comes first, on a port new to this run: it serves the cloud and is the room's master client.
			foreach (string[] step in ToLobby) other.Do(step[0], step[1]);
			Served();
			ToTheLobby();
			mWorld.FramesUntil(() => GameObject.Find("Contents1/goPartyData") != null);
			Assert.False(PhotonNetwork.isMasterClient);

			// Back from the lobby: the room is left and reported, the menu goes back; the master
			// drops the leaver's slot and asks for the room's members.
			Do("click mMultiBackButton");
			mWorld.FramesUntil(() => Request("multiplay/disconnect") != null && !MainMenuScript.BodySceneChangeFlag);
			var left = Request("multiplay/disconnect");
			Assert.Equal("room1", left.Fields["room_id"]);
			Assert.Equal("1", left.Fields["master_id"]);
			Assert.Equal(MenuCommon.UserCore.NativeUserID.ToString(), left.Fields["player_id"]);
			Assert.False(PhotonNetwork.connected);
			other.WaitFor("multiplay/check");

			// Matched again, both ready; in the battle the other host quits: the lost connection
			// goes into the error record with the room and the quest.
			Do("send MainMenu pushMultiQuestNextButton");
			mWorld.FramesUntil(() => GameObject.Find("Contents1/goPartyData") != null);
			Do("click mMultiReadyButton");
			other.Do("click mMultiReadyButton", "scene: Opening");
			mWorld.FramesUntil(() => GameWorld.Scenes.Contains("Opening") && PhotonNetwork.isMessageQueueRunning);
			PffmpManager me = PffmpManager.GetPffmpManager();
			other.Quit();
			mWorld.FramesUntil(() => !PhotonNetwork.connected);
			PffmpLogData log = SaveLoadUtility.LoadFile<PffmpLogData>(me.logManager.logFilePath);
			Assert.Matches("^P:[0-9]+;E:1;C:DisconnectByServer$", log.errorMessage1);
			Assert.Equal("room1", log.roomID);
			Assert.Equal(101u, log.questID);
		}
	}

	// ---- the co-op battle in the quest scene ----

	// What the lobby leaves for the quest scene: one member (atk 100, HP 500) against waves of one
	// monster each (HP given); the master tables the download brings, empty (as QuestTests sets a
	// quest up), with the four mementos at their plain rates.
	static Dictionary<System.Reflection.PropertyInfo, object> CoopQuest(params int[] waveHp)
	{
		var saved = new Dictionary<System.Reflection.PropertyInfo, object>();
		foreach (var p in typeof(MasterData).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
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
		for (int m = 1; m <= 4; m++) MasterData.BattleMementoData[m] = new m_battle_memento { AtkBonus = 100, MgcBonus = 100, HealBonus = 100, DefBonus = 100 };
		MenuCommon.InitUserData(false);
		QuestResData.resumeBattle = new ResumeData.BattleResume();
		QuestResData.resumeQuest = new ResumeData.QuestResume();
		QuestResData.partyBonus = new QuestResData.PartyBonusData();
		QuestResData.leaderId = 0;
		GameResData.PlayerWorkInit();
		GameResData.questData = new GameResData.QuestData(waveHp.Length);
		GameResData.questData.isMulti = true;
		for (int i = 0; i < GameResData.PLAYER_MAX; i++)
		{
			GameResData.CharaStatus st = GameResData.player[i];
			st.Initialize();
			st.enable = i == 0;
			st.cid = st.masterId = st.enable ? 1 : -1;
			st.jobId = st.enable ? 0 : -1;
			st.lv = 1;
			st.hp = st.maxHp = 500;
			st.atk = st.strength = st.baseStr = 100;
		}
		CharacterLoader.LoadRequestAll(0);
		GameResData.leaderSkill = new GameResData.LeaderSkillBonus();
		GameResData.leaderSkill.Initialize();
		LeaderSkill.CheckSkillAwake(false);
		GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();
		GameResData.enemyPosData = new List<GameResData.EnemyPositionData> { new GameResData.EnemyPositionData() };
		GameResData.questBattleData = new GameResData.QuestBattleData[waveHp.Length];
		for (int i = 0; i < waveHp.Length; i++)
		{
			GameResData.questMonsterDataList.Add(new GameResData.QuestMonsterParam { grapId = 1, name = "Mon", maxHp = waveHp[i], hp = waveHp[i] });
			GameResData.questBattleData[i] = new GameResData.QuestBattleData();
			GameResData.questBattleData[i].enemyId[0] = i;
			GameResData.questBattleData[i].positionId[0] = 0;
		}
		return saved;
	}

	static void EndCoopQuest(Dictionary<System.Reflection.PropertyInfo, object> saved)
	{
		foreach (var p in saved) p.Key.SetValue(null, p.Value);
		foreach (GameResData.CharaStatus st in GameResData.player) st.Initialize();
		GameResData.partyNum = 0;
		GameResData.questBattleData = null;
		GameResData.questData = new GameResData.QuestData(0);
	}

	// The quest scene of this client and, beside it, the other client's manager, whose player ends
	// each phase as it comes (its party holds 800 HP).
	PffmpManager CoopStart(out PffmpManager other)
	{
		SeqList.Opening.EntryLoading();
		mWorld.FramesUntil(() => GameWorld.Scenes.Contains("Opening") && PhotonNetwork.isMessageQueueRunning);
		other = Other();
		other.SetParty(1, 800, "you", new int[] { 3 });
		return PffmpManager.GetPffmpManager();
	}

	// Runs frames until the condition holds, the other player ending each phase it is given.
	void Run(PffmpManager other, Func<bool> until, int seconds = 20)
	{
		mWorld.FramesUntil(() =>
		{
			if (!other.phaseManager.GetPlayer(1).isPhaseEnd) other.SetPhaseEnd(1);
			return until();
		}, seconds);
	}

	static QuestionController Puzzle()
	{
		QuestionController q = UnityEngine.Object.FindObjectOfType<QuestionController>();
		return q != null && q.IsInputEnable() && !q.IsComplate() ? q : null;
	}

	[Fact]
	public void Battle_AnUnansweredPuzzleTimesOutAndTheTurnGoesOn()
	{
		Battle();
		var saved = CoopQuest(150);
		try
		{
			PffmpManager other;
			PffmpManager me = CoopStart(out other);
			Run(other, () => me.MyPhase == ePffmpPhase.Puzzle && Puzzle() != null);
			QuestionController q = Puzzle();
			Assert.InRange(me.timeoutManager.remainTime(), 14f, 15.01f);

			// Its 15 seconds run out on both sides: input stops and this client's puzzle ends as it stands.
			Run(other, () => me.MyPhase == ePffmpPhase.PrayEffect);
			Assert.True(q.IsTimeOut());
			Assert.False(q.IsInputEnable());
			Assert.True(other.timeoutManager.IsTimeout());
		}
		finally
		{
			EndCoopQuest(saved);
		}
	}
}
