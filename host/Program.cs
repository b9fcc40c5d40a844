// The start: plays Unity's part (starts the server stand-in, points the settings at this machine,
// loads the first scene, runs frames and reads commands) and no more. It holds no game logic.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameServer;

public static class Program
{
	public static int Main(string[] args)
	{
		string root = FindRoot();
		GameServerStandIn server = Boot(root, Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine(root, "data", "server"), Console.WriteLine);
		Console.WriteLine("host: server stand-in at " + server.BaseUrl);

		LoadFirstScene(args.Length > 0 ? args[0] : null);

		BlockingCollection<string> commands = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null) commands.Add(line);
			commands.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		int wait = 0;
		while (true)
		{
			if (wait == 0)
			{
				string command;
				if (commands.IsCompleted) break;
				if (commands.TryTake(out command))
				{
					if (command.Trim() == "quit") break;
					wait = Run(command.Trim());
				}
			}
			Engine.Frame();
			if (wait > 0) wait--;
			else Thread.Sleep(33);
		}
		server.Stop();
		return 0;
	}

	/// <summary>
	/// Starts the server stand-in and points the game's settings at it and at this machine's folders.
	/// </summary>
	public static GameServerStandIn Boot(string root, string serverData, Action<string> log)
	{
		GameServerStandIn server = new GameServerStandIn(0, serverData);
		server.RequestLogged += line => log("server: " + line);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
		Resources.RootPath = Path.Combine(root, "data", "Resources");
		SceneManager.sceneLoaded += (scene, mode) => log("scene: " + scene.name);
		return server;
	}

	/// <summary>
	/// The title, or the scene root class named as the argument (the debug and test scenes).
	/// </summary>
	public static void LoadFirstScene(string root_class)
	{
		if (root_class == null)
		{
			SeqList.Title.EntryLoading();
			return;
		}
		Type type = typeof(SeqList).Assembly.GetType(root_class);
		if (type == null) throw new ArgumentException("no scene root class " + root_class);
		new GameObject(root_class).AddComponent(type);
	}

	/// <summary>
	/// Runs one command as typed at the host; answers how many frames to run before the next one.
	/// </summary>
	public static int Run(string command)
	{
		string[] words = command.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return 0;
		switch (words[0])
		{
		case "frames":
			return words.Length > 1 ? int.Parse(words[1]) : 1;
		case "click":
			if (!Click(words.Length > 1 ? words[1] : "")) Console.WriteLine("host: no active object " + words[1]);
			return 1;
		case "send":
			GameObject target = words.Length > 2 ? GameObject.Find(words[1]) : null;
			if (target == null) { Console.WriteLine("host: usage send <object> <method> [arg], object active"); return 0; }
			if (words.Length > 3) target.SendMessage(words[2], words[3]);
			else target.SendMessage(words[2]);
			return 1;
		case "tree":
			Console.Write(Tree());
			return 0;
		default:
			Console.WriteLine("host: commands are frames N, click <object>, send <object> <method> [arg], tree, quit");
			return 0;
		}
	}

	/// <summary>
	/// An NGUI click on the active object with that name or path.
	/// </summary>
	public static bool Click(string name)
	{
		GameObject target = GameObject.Find(name);
		if (target == null) return false;
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// The live objects with their active flags and label texts.
	/// </summary>
	public static string Tree()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
		{
			if (go.transform.parent == null) Tree(go.transform, 0, text);
		}
		return text.ToString();
	}

	private static void Tree(Transform t, int depth, StringBuilder text)
	{
		UILabel[] labels = t.GetComponents<UILabel>();
		UILabel label = labels.Length > 0 ? labels[0] : null;
		text.Append(new string(' ', depth * 2)).Append(t.gameObject.activeSelf ? "+ " : "- ").Append(t.name);
		if (label != null) text.Append(" \"").Append(label.text).Append('"');
		text.AppendLine();
		foreach (Transform child in t) Tree(child, depth + 1, text);
	}

	private static string FindRoot()
	{
		string dir = Directory.GetCurrentDirectory();
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir ?? Directory.GetCurrentDirectory();
	}
}
