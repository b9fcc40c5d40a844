// Part of the Unity engine stand-in: scene loading (scene files are not written; only names are recorded).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		internal string mName;
		internal int mIndex;

		public string name { get { return mName; } }
		/// <summary>
		/// In this stub the build index is the scene's position in load order (0 for the first
		/// scene loaded, then 1, 2, …), not its index in the Build Settings list as in Unity.
		/// </summary>
		public int buildIndex { get { return mIndex; } }
		public bool isLoaded { get { return mName != null; } }
		public bool IsValid() { return mName != null; }
	}

	public static class SceneManager
	{
		class Pending
		{
			public string name;
			public LoadSceneMode mode;
			public AsyncOperation op;
		}

		static List<Pending> sPending = new List<Pending>();
		static Scene sActive;
		internal static float sLoadTime;

		// Every scene loaded, in order.
		public static List<string> LoadedSceneNames = new List<string>();

		// Raised after a scene is loaded; the game creates the scene's root script here.
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>
		/// This stub gives 1 once any scene has loaded and 0 before that, even after additive
		/// loads; Unity counts every scene currently loaded.
		/// </summary>
		public static int sceneCount { get { return LoadedSceneNames.Count > 0 ? 1 : 0; } }

		public static Scene GetActiveScene() { return sActive; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			Pending p = new Pending();
			p.name = sceneName;
			p.mode = mode;
			sPending.Add(p);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			Pending p = new Pending();
			p.name = sceneName;
			p.mode = mode;
			p.op = new AsyncOperation();
			sPending.Add(p);
			return p.op;
		}

		// Loads the scenes asked for since the last frame (at the start of a frame, as Unity does).
		internal static void ProcessPending()
		{
			foreach (Pending p in sPending.ToArray())
			{
				if (p.op != null && !p.op.allowSceneActivation)
				{
					p.op.mProgress = 0.9f;
					continue;
				}
				sPending.Remove(p);
				Load(p.name, p.mode);
				if (p.op != null) p.op.Complete();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in Engine.AllObjects())
				{
					if (go.mDestroyed || go.transform.parent != null || go.mDontDestroy) continue;
					Engine.DestroyNow(go);
				}
				sLoadTime = Time.time;
			}
			bool first = LoadedSceneNames.Count == 0;
			Scene s = new Scene();
			s.mName = sceneName;
			s.mIndex = LoadedSceneNames.Count;
			LoadedSceneNames.Add(sceneName);
			if (mode == LoadSceneMode.Single || sActive.mName == null) sActive = s;
			UnityAction<Scene, LoadSceneMode> h = sceneLoaded;
			if (h != null)
			{
				try { h(s, mode); }
				catch (Exception ex) { Debug.LogException(ex); }
			}
			if (first) RuntimeInitialize();
		}

		// After the app's first scene (the first since the engine started), the game's
		// [RuntimeInitializeOnLoadMethod] methods run.
		static void RuntimeInitialize()
		{
			string engine = typeof(Application).Assembly.GetName().Name;
			foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!Array.Exists(a.GetReferencedAssemblies(), n => n.Name == engine)) continue;
				foreach (Type t in a.GetTypes())
				{
					foreach (System.Reflection.MethodInfo m in t.GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					{
						if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) m.Invoke(null, null);
					}
				}
			}
		}

		internal static void ResetRecords()
		{
			sPending.Clear();
			sActive = new Scene();
			sLoadTime = 0f;
			LoadedSceneNames.Clear();
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal float mProgress;
		internal Func<bool> mPoll;
		bool mDone;

		public bool allowSceneActivation { get; set; } = true;
		/// <summary>
		/// Priority is stored but never read in this stub; pending loads run in the order they were
		/// requested, while Unity uses priority to order queued async operations.
		/// </summary>
		public int priority { get; set; }
		public bool isDone { get { return mDone || (mPoll != null && mPoll()); } }
		public float progress { get { return isDone ? 1f : mProgress; } }

		internal void Complete()
		{
			mDone = true;
			mProgress = 1f;
		}
	}
}
