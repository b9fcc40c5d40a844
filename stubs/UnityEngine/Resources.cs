// Part of the Unity engine stand-in: resources and asset bundles (text from shipped data files; other assets are blank).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] mBytes;

		public TextAsset() { mBytes = new byte[0]; }
		public TextAsset(string text) { mBytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { mBytes = bytes; }

		public byte[] bytes { get { return mBytes; } }

		public string text
		{
			get
			{
				int skip = mBytes.Length >= 3 && mBytes[0] == 0xEF && mBytes[1] == 0xBB && mBytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(mBytes, skip, mBytes.Length - skip);
			}
		}

		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static string sRoot;
		static Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		static readonly string[] sTextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv" };

		// Kind of blank asset an untyped Load gives, by a word in its folder path (first match wins; default GameObject).
		public static List<KeyValuePair<string, Type>> FolderKinds = new List<KeyValuePair<string, Type>>
		{
			new KeyValuePair<string, Type>("Sound", typeof(AudioClip)),
			new KeyValuePair<string, Type>("Texture", typeof(Texture2D)),
			new KeyValuePair<string, Type>("Material", typeof(Material)),
			new KeyValuePair<string, Type>("PremiumWeapon", typeof(Material)),
			new KeyValuePair<string, Type>("_Tex", typeof(Material)),
		};

		// Folder of the data files the project ships (env GAME_RESOURCES, else data/Resources beside Game.sln).
		public static string RootPath
		{
			get
			{
				if (sRoot == null)
				{
					string p = Environment.GetEnvironmentVariable("GAME_RESOURCES");
					if (string.IsNullOrEmpty(p))
					{
						string dir = Directory.GetCurrentDirectory();
						for (string d = dir; d != null; d = Path.GetDirectoryName(d))
						{
							if (File.Exists(Path.Combine(d, "Game.sln"))) { dir = d; break; }
						}
						p = Path.Combine(dir, "data", "Resources");
					}
					sRoot = p;
				}
				return sRoot;
			}
			set
			{
				sRoot = value;
				sCache.Clear();
			}
		}

		internal static void ClearCache() { sCache.Clear(); }

		// Reads a/b.txt, .bytes, .json or .xml under the root; null when there is none.
		internal static byte[] ReadData(string path)
		{
			string baseName = Path.Combine(RootPath, path.Replace('\\', '/'));
			if (Path.HasExtension(baseName) && File.Exists(baseName)) return File.ReadAllBytes(baseName);
			foreach (string ext in sTextExtensions)
			{
				if (File.Exists(baseName + ext)) return File.ReadAllBytes(baseName + ext);
			}
			return null;
		}

		internal static Type KindOf(string path)
		{
			if (ReadData(path) != null) return typeof(TextAsset);
			string folder = path.Contains("/") ? path.Substring(0, path.LastIndexOf('/')) : "";
			foreach (KeyValuePair<string, Type> k in FolderKinds)
			{
				if (folder.Contains(k.Key)) return k.Value;
			}
			return typeof(GameObject);
		}

		// Makes the asset: text from data files, anything else blank and named after the path.
		internal static Object Make(string path, Type type)
		{
			string name = Path.GetFileName(path);
			Object o;
			if (type == typeof(TextAsset))
			{
				byte[] data = ReadData(path);
				if (data == null) return null;
				o = new TextAsset(data);
			}
			else if (type == typeof(GameObject) || type == typeof(Object))
			{
				GameObject go = new GameObject(name, true);
				go.isPlaceholder = true;
				go.mResourcePath = path;
				// A SpriteStudio control prefab (name ending "_Control") holds its animation (the
				// SpriteStudio root) as a child object; so does an effect prefab kept with its
				// timing data (its start effect, AbiStart, the one its AttackEffect plays first).
				bool isEffect = !name.EndsWith("_Control") && ReadData(path + ".ssae.json") != null;
				if (name.EndsWith("_Control") || isEffect)
				{
					GameObject anim = new GameObject(isEffect ? "AbiStart" : name.Substring(0, name.Length - "_Control".Length), true);
					anim.mTransform.SetParent(go.mTransform, false);
					anim.AddComponent(typeof(Script_SpriteStudio_Root));
				}
				o = go;
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else if (type == typeof(Shader)) o = new Shader();
			else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				GameObject go = (GameObject)Make(path, typeof(GameObject));
				return go.AddComponent(type);
			}
			else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) o = (Object)Activator.CreateInstance(type);
			else return null;
			o.name = name;
			return o;
		}

		public static Object Load(string path) { return Load(path, KindOf(path)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type t = systemTypeInstance == typeof(Object) ? KindOf(path) : systemTypeInstance;
			string key = t.FullName + "|" + path;
			Object o;
			if (sCache.TryGetValue(key, out o) && o != null) return o;
			o = Make(path, t);
			if (o != null) sCache[key] = o;
			return o;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.asset = Load(path, type);
			r.Complete();
			return r;
		}

		// Files under a folder of the data root, as text assets.
		public static Object[] LoadAll(string path)
		{
			List<Object> l = new List<Object>();
			string dir = Path.Combine(RootPath, path);
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir))
				{
					TextAsset t = new TextAsset(File.ReadAllBytes(f));
					t.name = Path.GetFileNameWithoutExtension(f);
					l.Add(t);
				}
			}
			return l.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in LoadAll(path)) if (o is T t) l.Add(t);
			return l.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get { return asset != null ? new Object[] { asset } : new Object[0]; } }
	}

	// Bundles hold no real assets: assets asked for are blank, text assets come from the bundle's file, else from the data files by asset name.
	public class AssetBundle : Object
	{
		// Kind of the blank main asset, chosen from the bundle's name (default GameObject).
		public static Func<string, Type> MainAssetType = bundleName => typeof(GameObject);

		Object mMain;

		public Object mainAsset
		{
			get
			{
				if (mMain == null) mMain = Resources.Make(name, MainAssetType(name) ?? typeof(GameObject));
				return mMain;
			}
		}

		// The bundle's file as the server stand-in serves it: a JSON object whose keys name the assets it
		// holds; a listed prefab is a SpriteStudio one whose animations report the user data of its value
		// ({"frame": "text"}); a text asset's value is its text (asked for by its name, the extension optional).
		Dictionary<string, Dictionary<string, string>> mListed = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> mTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		internal void ReadListing(byte[] data)
		{
			try
			{
				using (System.Text.Json.JsonDocument doc = System.Text.Json.JsonDocument.Parse(data))
				{
					if (doc.RootElement.ValueKind != System.Text.Json.JsonValueKind.Object) return;
					foreach (System.Text.Json.JsonProperty asset in doc.RootElement.EnumerateObject())
					{
						Dictionary<string, string> keys = new Dictionary<string, string>();
						if (asset.Value.ValueKind == System.Text.Json.JsonValueKind.Object)
						{
							foreach (System.Text.Json.JsonProperty key in asset.Value.EnumerateObject()) keys[key.Name] = key.Value.ToString();
						}
						else if (asset.Value.ValueKind == System.Text.Json.JsonValueKind.String) mTexts[Path.GetFileNameWithoutExtension(asset.Name)] = asset.Value.GetString();
						mListed[asset.Name] = keys;
					}
				}
			}
			catch (System.Text.Json.JsonException) { }
		}

		public bool Contains(string name) { return true; }
		public string[] GetAllAssetNames() { return new List<string>(mListed.Keys).ToArray(); }

		public Object LoadAsset(string name) { return LoadAsset(name, Resources.KindOf(name)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

		public Object LoadAsset(string name, Type type)
		{
			string text;
			if (type == typeof(TextAsset) && mTexts.TryGetValue(Path.GetFileNameWithoutExtension(name), out text)) return new TextAsset(text) { name = Path.GetFileNameWithoutExtension(name) };
			Object o = Resources.Make(name, type == typeof(Object) ? Resources.KindOf(name) : type);
			Dictionary<string, string> keys;
			if (o is GameObject go && mListed.TryGetValue(name, out keys)) Library_SpriteStudio.Utility.BlankAnimation.Attach(go, keys);
			return o;
		}

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, Resources.KindOf(name)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.asset = LoadAsset(name, type);
			r.Complete();
			return r;
		}

		public Object[] LoadAllAssets() { return new Object[0]; }

		public void Unload(bool unloadAllLoadedObjects) { OnEngineDestroy(); }
	}
}
