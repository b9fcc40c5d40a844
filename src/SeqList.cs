using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's scenes. EntryLoading loads a scene by its name. Scene files are not written, so a
/// loaded scene is its root script: the plainest form of the scene, created here when the engine
/// reports the scene loaded.
/// </summary>
public class SeqList
{
	public static readonly SeqList Menu_MakerLogo	= new SeqList("Menu_MakerLogo", null, "Title");
	public static readonly SeqList Title			= new SeqList("Title", "TitleScript");
	public static readonly SeqList Menu_DownLoading	= new SeqList("Menu_DownLoading", "Menu_DownloadingScript");
	public static readonly SeqList MainMenu			= new SeqList("MainMenu", "MainMenuScript");
	public static readonly SeqList Opening			= new SeqList("Opening", "QuestInitialize");
	public static readonly SeqList QuestClear		= new SeqList("QuestClear", "QuestClearMain");
	public static readonly SeqList ChocoboResult	= new SeqList("ChocoboResult", "ChocoboResultScene");
	public static readonly SeqList Exa_OP			= new SeqList("Exa_OP", "MenuExaOpeningScript");
	public static readonly SeqList Exa_QuestMain	= new SeqList("QuestMain", "QuestInitialize");	// the battle the exa opening loads under itself
	public static readonly SeqList Exa_Success		= new SeqList("Exa_Success", "MenuExaSuccessScene");
	public static readonly SeqList Endless_OP		= new SeqList("Endless_OP", "QuestInitialize");
	public static readonly SeqList Endless_End		= new SeqList("Endless_End", "Menu_EndlessEnd");
	public static readonly SeqList Endless_UFOEvent	= new SeqList("Endless_UFOEvent", "Menu_EndlessUFO");
	public static readonly SeqList EndleseTest		= new SeqList("EndleseTest", "Endless_Test");

	// Scene name -> root script class name, for these scenes and for the scenes loaded by name
	// (additive menu bodies, test scenes).
	private static Dictionary<string, SeqList> mScenes;

	public string SceneName { get; private set; }
	public string RootName { get; private set; }
	// A scene that only passes on to another one (the maker logo goes on to the title).
	public string NextScene { get; private set; }

	static SeqList()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private SeqList(string scene_name, string root_name, string next_scene = null)
	{
		SceneName = scene_name;
		RootName = root_name;
		NextScene = next_scene;
		if (mScenes == null) mScenes = new Dictionary<string, SeqList>();
		mScenes[scene_name] = this;
	}

	/// <summary>
	/// Registers the root script of a scene that is loaded by its name elsewhere.
	/// </summary>
	public static void Entry(string scene_name, string root_name)
	{
		new SeqList(scene_name, root_name);
	}

	public void EntryLoading()
	{
		Utility.Log("SeqList: " + SceneName);
		Application.LoadLevel(SceneName);
	}

	private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		SeqList seq;
		if (!mScenes.TryGetValue(scene.name, out seq))
		{
			Debug.LogWarning("SeqList: no root script for scene " + scene.name);
			return;
		}
		if (seq.NextScene != null)
		{
			mScenes[seq.NextScene].EntryLoading();
			return;
		}
		Type type = seq.RootName != null ? Type.GetType(seq.RootName) : null;
		if (type == null)
		{
			Debug.LogWarning("SeqList: root script " + seq.RootName + " of scene " + scene.name + " is not built");
			return;
		}
		// The scene's objects are not written: the root gives blank children asked for by name.
		GameObject root = new GameObject(scene.name);
		root.isPlaceholder = true;
		root.AddComponent(type);
	}
}
