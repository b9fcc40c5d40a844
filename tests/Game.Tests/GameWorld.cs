using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameServer;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// One test's world: a fresh engine, its own data folders and the server stand-in answering from
/// reply files the test writes.
/// </summary>
public class GameWorld : IDisposable
{
	public readonly string Folder;
	public readonly GameServerStandIn Server;
	public static List<string> Scenes { get { return SceneManager.LoadedSceneNames; } }
	// One device folder for the run, emptied for each test: the game fixes its file paths once.
	static readonly string sPersistent = Path.Combine(Path.GetTempPath(), "game-test-persistent-" + Environment.ProcessId);

	// Save paths are fixed on first use, maybe by a test with no world: point them at that folder before any test.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void UseTheRunFolder() { Application.persistentDataPath = sPersistent; }

	public GameWorld()
	{
		Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(Folder, "server"));
		Engine.Reset();
		if (Directory.Exists(sPersistent)) Directory.Delete(sPersistent, true);
		Directory.CreateDirectory(sPersistent);
		Application.persistentDataPath = sPersistent;
		Server = Program.Boot(FindRoot(), Path.Combine(Folder, "server"), line => { });
	}

	/// <summary>
	/// Writes the server stand-in's reply file for an API path.
	/// </summary>
	public void Reply(string path, object reply)
	{
		string file = Path.Combine(Folder, "server", path + ".json");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, JsonFx.Json.JsonWriter.Serialize(reply));
	}

	/// <summary>
	/// Runs host commands as a user types them, each followed by the frames it asks for.
	/// </summary>
	public void Host(params string[] commands)
	{
		foreach (string command in commands) Engine.Frames(Program.Run(command));
	}

	/// <summary>
	/// Runs frames until the condition holds (HTTP replies arrive in real time).
	/// </summary>
	public void FramesUntil(Func<bool> condition, int seconds = 20)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			Assert.True(DateTime.Now < end, "timed out waiting");
			Engine.Frame();
			Thread.Sleep(1);
		}
	}

	public void Dispose()
	{
		Server.Stop();
		Engine.Reset();
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}

	private static string FindRoot()
	{
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
		{
			string dir = start;
			while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
			if (dir != null) return dir;
		}
		return null;
	}
}

static class PhotonPort
{
	// The run's own Photon stand-in port, free when it starts, so parallel runs don't meet.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void UseAFreePort()
	{
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		Environment.SetEnvironmentVariable("GAME_PHOTON_PORT", ((System.Net.IPEndPoint)probe.LocalEndpoint).Port.ToString());
		probe.Stop();
	}
}

public static class ServedReplies
{
	/// <summary>
	/// Gives the world the served replies and master (data/server), as the host serves them.
	/// </summary>
	public static void Served(this GameWorld world)
	{
		string from = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(from, "Game.sln"))) from = Path.GetDirectoryName(from);
		from = Path.Combine(from, "data", "server");
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(world.Folder, "server", Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to, true);
		}
	}
}
