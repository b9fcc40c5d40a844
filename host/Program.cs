// The start: plays Unity's part (starts the server stand-in, points the settings at this machine,
// loads the first scene, runs frames and reads commands) and no more. It holds no game logic.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
		Resources.RootPath = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(root, "data", "Resources");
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
		string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return 0;
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
		case "frames":
			return rest.Length > 0 ? int.Parse(rest) : 1;
		case "click":
			if (!Click(rest)) Console.WriteLine("host: no active object " + rest);
			return 1;
		case "press":
			// <text>#<n>: the n-th button drawn with that text.
			if (!GUI.Buttons.Contains(rest) && !GUI.Buttons.Contains(rest.Substring(0, Math.Max(0, rest.LastIndexOf('#'))))) { Console.WriteLine("host: no button " + rest + " drawn in the last frame"); return 0; }
			GUI.Press(rest);
			return 1;
		case "send":
			// The object's name is quoted where it holds a space: send "Plate Deposit" method [arg].
			string name;
			if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
			{
				name = rest.Substring(1, rest.IndexOf('"', 1) - 1);
				rest = rest.Substring(name.Length + 2).Trim();
			}
			else
			{
				name = rest.Split(' ')[0];
				rest = rest.Substring(name.Length).Trim();
			}
			string[] call = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			GameObject target = call.Length > 0 ? Find(name) : null;
			if (target == null) { Console.WriteLine("host: usage send <object> <method> [arg], object active"); return 0; }
			if (call.Length > 1) target.SendMessage(call[0], call[1]);
			else target.SendMessage(call[0]);
			return 1;
		case "tap":
			// A touch of the screen: down for one frame, then up.
			Input.Tap();
			return 1;
		case "down":
		case "move":
			// A finger on the object (NGUI OnPress(true)), or moved over it while down (a drag).
			GameObject over = Find(rest);
			if (over == null) { Console.WriteLine("host: no active object " + rest); return 0; }
			Camera eye = over.transform.root.GetComponentInChildren<Camera>() ?? Camera.main;
			Input.SetMouse(eye != null ? eye.WorldToScreenPoint(over.transform.position) : Vector3.zero, true);
			if (words[0] == "down") (sPressed = over).SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			return 1;
		case "up":
			// The finger lifted where it is (NGUI OnPress(false) to the object it went down on).
			Input.SetMouse(Input.mousePosition, false);
			if (sPressed != null) sPressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			sPressed = null;
			return 1;
		case "tree":
			Console.Write(Tree());
			return 0;
		default:
			Console.WriteLine("host: commands are frames N, click <object>, press <button text>, send <object> <method> [arg], tap, down/move <object>, up, tree, quit");
			return 0;
		}
	}

	// The object a finger went down on (down), told when it lifts (up).
	static GameObject sPressed;

	/// <summary>
	/// An NGUI click on the active object with that name or path (name#n: the n-th of that name in tree order);
	/// true when the object is there, though its collider is off and it takes no click.
	/// </summary>
	public static bool Click(string name)
	{
		GameObject target = Find(name);
		if (target == null) return false;
		// As in NGUI, a touch reaches only an object whose collider is on (a button not enabled has it off).
		Collider[] colliders = target.GetComponents<Collider>();
		if (colliders.Length > 0 && !colliders[0].enabled)
		{
			Console.WriteLine("host: " + name + " takes no click (its collider is off)");
			return true;
		}
		// A click is a touch: the mouse button is down in the next frame too.
		Input.Tap();
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// The active object with that name or path, or with name#n the n-th (from 1) such object in tree order.
	/// </summary>
	public static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#');
		int n;
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) return GameObject.Find(name);
		string path = name.Substring(0, hash);
		foreach (Transform t in TreeOrder())
		{
			if (t.gameObject.activeInHierarchy && IsAt(t, path) && --n == 0) return t.gameObject;
		}
		return null;
	}

	// Whether the object's path ends with this one (a leading '/' for a root).
	static bool IsAt(Transform t, string path)
	{
		string[] names = path.TrimStart('/').Split('/');
		for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null || t.name != names[i]) return false;
		}
		return !path.StartsWith("/") || t == null;
	}

	// Every live object, roots in order, each followed by its children.
	static List<Transform> TreeOrder()
	{
		List<Transform> list = new List<Transform>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>(true))
		{
			if (go.transform.parent == null) Add(go.transform, list);
		}
		return list;
	}

	static void Add(Transform t, List<Transform> list)
	{
		list.Add(t);
		foreach (Transform child in t) Add(child, list);
	}

	/// <summary>
	/// The live objects with their active flags and label texts (#n where active ones share a name),
	/// then the OnGUI buttons drawn in the last frame.
	/// </summary>
	public static string Tree()
	{
		List<Transform> all = TreeOrder();
		Dictionary<string, int> count = new Dictionary<string, int>();
		foreach (Transform t in all)
		{
			if (t.gameObject.activeInHierarchy) count[t.name] = count.GetValueOrDefault(t.name) + 1;
		}
		Dictionary<string, int> seen = new Dictionary<string, int>();
		StringBuilder text = new StringBuilder();
		foreach (Transform t in all)
		{
			int depth = 0;
			for (Transform p = t.parent; p != null; p = p.parent) depth++;
			text.Append(new string(' ', depth * 2)).Append(t.gameObject.activeSelf ? "+ " : "- ").Append(t.name);
			if (t.gameObject.activeInHierarchy && count[t.name] > 1)
			{
				seen[t.name] = seen.GetValueOrDefault(t.name) + 1;
				text.Append('#').Append(seen[t.name]);
			}
			UILabel[] labels = t.GetComponents<UILabel>();
			if (labels.Length > 0) text.Append(" \"").Append(labels[0].text).Append('"');
			text.AppendLine();
		}
		foreach (string button in GUI.Buttons) text.Append("button \"").Append(button).AppendLine("\"");
		return text.ToString();
	}

	private static string FindRoot()
	{
		string dir = Directory.GetCurrentDirectory();
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir ?? Directory.GetCurrentDirectory();
	}
}
