using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared art: icon atlases, memoria illustrations, character and item textures and monster
/// materials, loaded from Resources and cached. A missing resource is replaced by a blank object
/// of the same kind, so callers that wait for a non-null result go on. Also looks up the asset
/// master (MasterData.AssetData) by asset name.
/// </summary>
public static class AssetLoader
{
	static readonly Dictionary<string, UIAtlas> mAtlas = new Dictionary<string, UIAtlas>();
	static readonly Dictionary<string, Texture2D> mTexture = new Dictionary<string, Texture2D>();
	static readonly Dictionary<string, Material> mMaterial = new Dictionary<string, Material>();
	static readonly Dictionary<int, UIAtlas> mIllust = new Dictionary<int, UIAtlas>();
	static int mLoadingCount = 0;

	static UIAtlas LoadAtlas(string path)
	{
		UIAtlas atlas;
		if (mAtlas.TryGetValue(path, out atlas) && atlas != null)
		{
			return atlas;
		}
		GameObject prefab = Resources.Load(path) as GameObject;
		if (prefab != null)
		{
			atlas = prefab.GetComponent<UIAtlas>();
		}
		if (atlas == null)
		{
			GameObject obj = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			Object.DontDestroyOnLoad(obj);
			atlas = obj.AddComponent<UIAtlas>();
		}
		mAtlas[path] = atlas;
		return atlas;
	}

	static Texture2D LoadTexture(string path)
	{
		Texture2D tex;
		if (mTexture.TryGetValue(path, out tex) && tex != null)
		{
			return tex;
		}
		tex = Resources.Load(path) as Texture2D;
		if (tex == null)
		{
			tex = new Texture2D(2, 2);
			tex.name = path.Substring(path.LastIndexOf('/') + 1);
		}
		mTexture[path] = tex;
		return tex;
	}

	/// <summary>
	/// Atlas of weapon, ability, material and stock icons.
	/// </summary>
	public static UIAtlas GetItemAtlas()
	{
		return LoadAtlas("Atlas/ItemAtlas");
	}

	/// <summary>
	/// Atlas of memoria (character) icons and standing pictures.
	/// </summary>
	public static UIAtlas GetCharaAtlas()
	{
		return LoadAtlas("Atlas/CharaAtlas");
	}

	/// <summary>
	/// Atlas of memoria face cuts.
	/// </summary>
	public static UIAtlas GetCharaCutAtlas()
	{
		return LoadAtlas("Atlas/CharaCutAtlas");
	}

	/// <summary>
	/// Cut-in atlas of one character (job) id.
	/// </summary>
	public static UIAtlas GetCharaCutInAtlas(int charaId)
	{
		return LoadAtlas("Atlas/CutIn/CutIn_" + charaId.ToString("000"));
	}

	/// <summary>
	/// Loads the illustration of memoria master id masterId (stored by its group id) for
	/// GetCharaIllustAtlas. IsLoadEnd is false while it loads.
	/// </summary>
	public static void LoadIllust(int masterId)
	{
		int gid = masterId;
		if (MasterData.UnitCharacterData != null && MasterData.UnitCharacterData.ContainsKey(masterId))
		{
			gid = MasterData.UnitCharacterData[masterId].Gid;
		}
		mLoadingCount++;
		mIllust[gid] = LoadAtlas("Atlas/Illust/Illust_" + gid.ToString("000"));
		mLoadingCount--;
	}

	/// <summary>
	/// Illustration atlas of group id gid, loading it if LoadIllust has not.
	/// </summary>
	public static UIAtlas GetCharaIllustAtlas(int gid)
	{
		UIAtlas atlas;
		if (!mIllust.TryGetValue(gid, out atlas) || atlas == null)
		{
			atlas = LoadAtlas("Atlas/Illust/Illust_" + gid.ToString("000"));
			mIllust[gid] = atlas;
		}
		return atlas;
	}

	/// <summary>
	/// True when no load is running.
	/// </summary>
	public static bool IsLoadEnd()
	{
		return mLoadingCount <= 0;
	}

	/// <summary>
	/// Drops the loaded illustrations and textures; atlases stay.
	/// </summary>
	public static void Unload()
	{
		mIllust.Clear();
		mTexture.Clear();
		mMaterial.Clear();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Body texture of character (job) group id gid.
	/// </summary>
	public static Texture2D GetCharaTexture(int gid)
	{
		return LoadTexture("Character/Texture/Job_" + gid.ToString("000"));
	}

	/// <summary>
	/// Texture of an item icon by its sprite name.
	/// </summary>
	public static Texture2D GetItemTexture(string iconName)
	{
		return LoadTexture("Item/Texture/" + iconName);
	}

	/// <summary>
	/// Texture of the icon of item kind/id (the sprite name MenuCommon gives).
	/// </summary>
	public static Texture2D GetItemTexture(int kind, int id)
	{
		return GetItemTexture(MenuCommon.GetIconSprName(kind, id));
	}

	/// <summary>
	/// Material of monster group id gid.
	/// </summary>
	public static Material GetMonsterMaterial(int gid)
	{
		string path = "Monster/Material/Mon_" + gid.ToString("000");
		Material mat;
		if (mMaterial.TryGetValue(path, out mat) && mat != null)
		{
			return mat;
		}
		mat = Resources.Load(path) as Material;
		if (mat == null)
		{
			mat = new Material(Shader.Find("Unlit/Transparent"));
			mat.name = "Mon_" + gid.ToString("000");
			mat.mainTexture = LoadTexture("Monster/Texture/Mon_" + gid.ToString("000"));
		}
		mMaterial[path] = mat;
		return mat;
	}

	/// <summary>
	/// Id in MasterData.AssetData of the asset named assetName; -1 when absent.
	/// </summary>
	public static int GetMasterId(string assetName)
	{
		if (MasterData.AssetData != null)
		{
			foreach (KeyValuePair<int, m_asset> kv in MasterData.AssetData)
			{
				if (kv.Value.AssetName == assetName)
				{
					return kv.Key;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Version of the asset named assetName in the asset master; 0 when absent.
	/// </summary>
	public static int GetAssetVersion(string assetName)
	{
		int id = GetMasterId(assetName);
		if (id < 0)
		{
			return 0;
		}
		return MasterData.AssetData[id].AssetVersion;
	}
}
