using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// How a quest ends without a clear, from the host start: the party falls (continue or give up),
/// the pause menu, the quest saved each turn and taken up again at the next start of the host.
/// </summary>
[Collection("engine")]
public class QuestEndTests
{
	// The battle resume file as the quest last wrote it.
	static ResumeData.BattleResume SavedBattle()
	{
		return SaveLoadUtility.LoadBinary<ResumeData.BattleResume>(ResumeData.QuestBattleResumeDataFileName, UserData.SaveDataCryptoKey);
	}

	// The host start with a leader, then the quest; monsterAtk and monsterHp, where given, replace
	// wave 1's monster in the served start reply (the README's copy of data/server).
	static QuestionController StartQuest(GameWorld world, string monster = null)
	{
		if (monster != null)
		{
			string start = Path.Combine(world.Folder, "server", "quest", "start.json");
			File.WriteAllText(start, File.ReadAllText(start).Replace("{\"id\": 5, \"hp\": 300, \"atk\": 30}", monster));
		}
		QuestTests.SetLeader(world);
		return QuestTests.StartQuest(world);
	}

	static GameOver WaitGameOver(GameWorld world, QuestionController question)
	{
		QuestTests.Solve(world, question);
		GameOver gameOver = null;
		world.FramesUntil(() => (gameOver = UnityEngine.Object.FindObjectOfType<GameOver>()) != null && gameOver.IsSet(), 40);
		return gameOver;
	}

	const string Strong = "{\"id\": 5, \"hp\": 3000, \"atk\": 1000}";

	[Fact]
	public void Job_GameOverContinueRevivesThenGiveUpLeavesTheQuest()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			QuestionController question = StartQuest(world, Strong);
			// The monster's blow (1000 x 150%) takes the party's 720: the wipe is saved, the game over shows.
			WaitGameOver(world, question);
			Assert.Equal(0, HpController.GetNowHp());
			Assert.Equal(0, SavedBattle().nowHp);
			Assert.False(question.IsInputEnable());

			// Continue: the party stands again whole, and the next board comes.
			world.Host("send GameOver OnContinue");
			Assert.Equal(720, HpController.GetNowHp());
			Assert.Equal(1, QuestResData.continueNum);
			question = QuestTests.NextBoard(world);
			Assert.True(SavedBattle().IsPlaying);
			Assert.Equal(2760f, GameResData.enemy[0].hp);

			// Falling again, give up: the menu comes back and offers no resume.
			WaitGameOver(world, question);
			world.Host("send GameOver OnGiveUp");
			world.FramesUntil(() => GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "MainMenu");
			Assert.False(SavedBattle().IsPlaying);
			Engine.Frames(60);
			Assert.Single(GameWorld.Scenes.FindAll(n => n == "Opening"));
		}
	}

	[Fact]
	public void Job_PauseMenuNoGoesBackToTheBoardYesGivesUp()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			QuestionController question = StartQuest(world);
			world.FramesUntil(() => GameObject.Find("MenuBtn").GetComponent<UIButton>().isEnabled);
			GiveupWindow window = UnityEngine.Object.FindObjectOfType<GiveupWindow>();

			world.Host("click MenuBtn");
			Assert.True(window.IsOpen());
			Assert.True(GameResData.menuEnable);
			world.Host("send GiveupScene OnNo");
			Assert.False(window.IsOpen());
			Assert.True(question.IsInputEnable());

			world.Host("click MenuBtn", "send GiveupScene OnYes");
			world.FramesUntil(() => GameWorld.Scenes[GameWorld.Scenes.Count - 1] == "MainMenu");
			Assert.False(SavedBattle().IsPlaying);
		}
	}

	// The host started again as its own process, on this test's device and served replies: its
	// output after the commands.
	static string HostAgain(GameWorld world, params string[] commands)
	{
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
		info.WorkingDirectory = root;
		info.Environment["GAME_PERSISTENT_DATA"] = Application.persistentDataPath;
		info.Environment["GAME_SERVER_DATA"] = world.Server.DataFolder;
		info.RedirectStandardInput = info.RedirectStandardOutput = true;
		using (Process host = Process.Start(info))
		{
			foreach (string command in commands) host.StandardInput.WriteLine(command);
			host.StandardInput.WriteLine("quit");
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			return output;
		}
	}

	[Fact]
	public void Job_TheQuestSavedEachTurnIsTakenUpAtTheHostsNextStart()
	{
		using (GameWorld world = QuestTests.BootHost())
		{
			QuestionController question = StartQuest(world);
			QuestTests.Turn(world, question);
			Assert.Equal(675, SavedBattle().nowHp);
			Assert.Equal(60, SavedBattle().monsterHp[0]);
			Assert.True(SavedBattle().IsPlaying);

			// The host ends; started again on the device, the main menu takes the quest up (no
			// second quest/start) at its saved HP, which the party it can rebuild (the guest of the
			// saved quest, 250) caps.
			string output = HostAgain(world, "frames 10", "click StartButton", "frames 400", "tree");
			Assert.True(output.IndexOf("scene: Opening") > output.IndexOf("scene: MainMenu"));
			Assert.DoesNotContain("/quest/start", output);
			Assert.Contains("HpController \"250 / 250\"", output);
		}
	}
}
