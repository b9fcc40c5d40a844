using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads sound clips from Resources ("Sound/" + id) into a cache for SoundDrv. LoadStart begins a
/// scene's sound set, LoadBgm one BGM ahead of its use.
/// </summary>
public static class SoundLoader
{
	const string SoundPath = "Sound/";

	static readonly Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();
	static bool mIsBgmLoadEnd = true;
	static int mLoadSetId = -1;

	/// <summary>
	/// Name of BGM number no, e.g. 25 gives "plusp_bgm025".
	/// </summary>
	public static string BgmName(int no)
	{
		return "plusp_bgm" + no.ToString("000");
	}

	/// <summary>
	/// Starts the sound set of a scene: the cache of the previous set is dropped. setId is the
	/// set the scene asks for (-1 for the common one).
	/// </summary>
	public static void LoadStart(int setId)
	{
		mLoadSetId = setId;
		mClips.Clear();
		Utility.Log("SoundLoader.LoadStart " + setId);
	}

	/// <summary>
	/// Loads BGM number no; isBgmLoadEnd is false until it is in the cache.
	/// </summary>
	public static void LoadBgm(int no)
	{
		mIsBgmLoadEnd = false;
		GetClip(BgmName(no));
		mIsBgmLoadEnd = true;
	}

	/// <summary>
	/// True when the last LoadBgm has finished.
	/// </summary>
	public static bool isBgmLoadEnd()
	{
		return mIsBgmLoadEnd;
	}

	/// <summary>
	/// Clip of id from the cache, loading it on first use; null when there is no such resource.
	/// </summary>
	public static AudioClip GetClip(string id)
	{
		if (string.IsNullOrEmpty(id))
		{
			return null;
		}
		AudioClip clip;
		if (!mClips.TryGetValue(id, out clip) || clip == null)
		{
			clip = Resources.Load(SoundPath + id) as AudioClip;
			mClips[id] = clip;
		}
		return clip;
	}
}
