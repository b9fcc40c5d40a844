// Part of the Unity engine stand-in: application, screen, device and platform settings.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Unknown = 42
	}

	public static class Application
	{
		static string sPersistentDataPath;

		// Folder of saved data; default env GAME_PERSISTENT_DATA, else "persistent" under the current directory.
		public static string persistentDataPath
		{
			get
			{
				if (sPersistentDataPath == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA");
					if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
					persistentDataPath = p;
				}
				return sPersistentDataPath;
			}
			set
			{
				// Unity's persistentDataPath is read-only; this setter also creates the folder and
				// calls PlayerPrefs.Reload.
				sPersistentDataPath = Path.GetFullPath(value);
				Directory.CreateDirectory(sPersistentDataPath);
				PlayerPrefs.Reload();
			}
		}

		public static string dataPath { get { return Directory.GetCurrentDirectory(); } }

		// The link that opened the app: the host's setting GAME_LAUNCH_URL, empty when none.
		public static string absoluteURL { get { return Environment.GetEnvironmentVariable("GAME_LAUNCH_URL") ?? string.Empty; } }
		public static string streamingAssetsPath { get { return Path.Combine(Resources.RootPath, "StreamingAssets"); } }

		public static string temporaryCachePath
		{
			get
			{
				string p = Path.Combine(persistentDataPath, "cache");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		/// <summary>
		/// A plain field fixed at LinuxPlayer here, while Unity's platform is a read-only property
		/// that reports the actual platform.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string version = "1.0";
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.Japanese;

		// Set once the game asks to quit.
		public static bool QuitRequested;

		public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
		public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }

		/// <summary>
		/// Only logs the link; Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		/// <summary>
		/// Unity closes the player; here the call only sets QuitRequested and logs, and
		/// Engine.Reset clears the flag again.
		/// </summary>
		public static void Quit()
		{
			QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static void LoadLevel(string name) { SceneManager.LoadScene(name, LoadSceneMode.Single); }
		public static void LoadLevelAdditive(string name) { SceneManager.LoadScene(name, LoadSceneMode.Additive); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Single); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive); }
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static float dpi = 326f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool fullScreen = true;

		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }

		/// <summary>
		/// Only records the values; nothing is resized, and width and height are writable fields
		/// here rather than Unity's read-only screen size.
		/// </summary>
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "StandIn"; } }
		public static string deviceName { get { return Environment.MachineName; } }

		// Stable per data folder: kept in a file there.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "device_id.txt");
				if (File.Exists(f)) return File.ReadAllText(f).Trim();
				string id = Guid.NewGuid().ToString("N");
				File.WriteAllText(f, id);
				return id;
			}
		}
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { Debug.Log("Handheld.StartActivityIndicator"); }
		public static void StopActivityIndicator() { Debug.Log("Handheld.StopActivityIndicator"); }
		public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}

	public struct LayerMask
	{
		int mMask;

		public int value { get { return mMask; } set { mMask = value; } }

		public static implicit operator int(LayerMask m) { return m.mMask; }
		public static implicit operator LayerMask(int i) { LayerMask m = new LayerMask(); m.mMask = i; return m; }

		static readonly string[] sBuiltIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		static Dictionary<string, int> sLayers;

		// Built-in layers keep their numbers; other layer names get the next free number from 8 on.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			if (sLayers == null)
			{
				sLayers = new Dictionary<string, int>();
				for (int i = 0; i < sBuiltIn.Length; i++) if (sBuiltIn[i].Length > 0) sLayers[sBuiltIn[i]] = i;
			}
			int n;
			if (sLayers.TryGetValue(layerName, out n)) return n;
			// Unity gives -1 for a name not set up in the project; here five built-in names are
			// counted, so the first unknown name gets 8 + 5 - 5 = 8, the next 9, and so on up to
			// 31, after which -1.
			n = 8 + sLayers.Count - 5;
			if (n > 31) return -1;
			sLayers[layerName] = n;
			return n;
		}

		public static string LayerToName(int layer)
		{
			NameToLayer("Default");
			foreach (KeyValuePair<string, int> p in sLayers) if (p.Value == layer) return p.Key;
			return "";
		}
	}

	// No Android here: calls are logged and give default values.
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { Debug.Log("AndroidJavaObject " + className); }
		public void Call(string methodName, params object[] args) { Debug.Log("AndroidJavaObject.Call " + methodName); }
		public T Call<T>(string methodName, params object[] args) { Debug.Log("AndroidJavaObject.Call " + methodName); return default(T); }
		public void CallStatic(string methodName, params object[] args) { Debug.Log("AndroidJavaObject.CallStatic " + methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { Debug.Log("AndroidJavaObject.CallStatic " + methodName); return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
	}
}
