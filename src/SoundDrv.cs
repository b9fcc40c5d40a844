using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound driver: one BGM channel and named SE channels, each an AudioSource on a hidden object
/// kept across scenes. BGM and SE are muted by MenuCommon.Option.BgmOn / SeOn. Clips come from
/// SoundLoader.
/// </summary>
public class SoundDrv : MonoBehaviour
{
	static SoundDrv mInstance;

	AudioSource mBgmSource;
	readonly Dictionary<string, AudioSource> mSeSources = new Dictionary<string, AudioSource>();
	readonly List<DelaySe> mDelaySe = new List<DelaySe>();

	string mNowBgmId = string.Empty;
	float mBgmVolume = 1.0f;
	float mFadeTarget = 1.0f;
	float mFadeStep = 0.0f;
	int mFadeFrames = 0;

	class DelaySe
	{
		public string id;
		public float volume;
		public float wait;
	}

	static SoundDrv Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject obj = new GameObject("SoundDrv");
				DontDestroyOnLoad(obj);
				mInstance = obj.AddComponent<SoundDrv>();
				mInstance.mBgmSource = obj.AddComponent<AudioSource>();
				mInstance.mBgmSource.loop = true;
			}
			return mInstance;
		}
	}

	static bool IsBgmOn()
	{
		return MenuCommon.Option == null || MenuCommon.Option.BgmOn;
	}

	static bool IsSeOn()
	{
		return MenuCommon.Option == null || MenuCommon.Option.SeOn;
	}

	/// <summary>
	/// Plays sound effect seId at volume (0-1). pan is kept for the call form (the channel is
	/// mono). delay is seconds before it starts. parent, when given, carries the channel instead
	/// of the driver object. Nothing plays while SE is off.
	/// </summary>
	public static void PlaySe(string seId, float volume = 1.0f, float pan = 0.0f, float delay = 0.0f, GameObject parent = null)
	{
		if (string.IsNullOrEmpty(seId) || !IsSeOn())
		{
			return;
		}
		SoundDrv drv = Instance;
		if (delay > 0.0f)
		{
			drv.mDelaySe.Add(new DelaySe { id = seId, volume = volume, wait = delay });
			return;
		}
		drv.StartSe(seId, volume, parent);
	}

	void StartSe(string seId, float volume, GameObject parent)
	{
		AudioSource src;
		if (!mSeSources.TryGetValue(seId, out src) || src == null)
		{
			src = (parent != null ? parent : gameObject).AddComponent<AudioSource>();
			mSeSources[seId] = src;
		}
		src.clip = SoundLoader.GetClip(seId);
		src.volume = volume;
		src.Play();
	}

	/// <summary>
	/// Stops sound effect seId (used for looping effects).
	/// </summary>
	public static void StopSe(string seId)
	{
		if (mInstance == null || string.IsNullOrEmpty(seId))
		{
			return;
		}
		mInstance.mDelaySe.RemoveAll(d => d.id == seId);
		AudioSource src;
		if (mInstance.mSeSources.TryGetValue(seId, out src) && src != null)
		{
			src.Stop();
		}
	}

	/// <summary>
	/// Plays BGM bgmId (e.g. "plusp_bgm002") in a loop. The same BGM already playing goes on
	/// without restart. While BGM is off the id is kept and played when it is turned on.
	/// </summary>
	public static void PlayBgm(string bgmId)
	{
		SoundDrv drv = Instance;
		if (bgmId == drv.mNowBgmId && drv.mBgmSource.isPlaying)
		{
			return;
		}
		drv.mNowBgmId = bgmId ?? string.Empty;
		drv.mBgmSource.Stop();
		drv.mBgmSource.clip = SoundLoader.GetClip(drv.mNowBgmId);
		drv.mBgmSource.volume = drv.mBgmVolume;
		if (IsBgmOn() && drv.mNowBgmId.Length > 0)
		{
			drv.mBgmSource.Play();
		}
	}

	/// <summary>
	/// Loads and plays BGM number bgmNo ("plusp_bgm" + three digits).
	/// </summary>
	public static void PlayBgmOnLoad(int bgmNo)
	{
		SoundLoader.LoadBgm(bgmNo);
		PlayBgm(SoundLoader.BgmName(bgmNo));
	}

	/// <summary>
	/// Stops the BGM; GetNowBgmId then gives an empty string.
	/// </summary>
	public static void StopBgm()
	{
		if (mInstance == null)
		{
			return;
		}
		mInstance.mBgmSource.Stop();
		mInstance.mNowBgmId = string.Empty;
	}

	/// <summary>
	/// Id of the current BGM, empty when none.
	/// </summary>
	public static string GetNowBgmId()
	{
		return mInstance == null ? string.Empty : mInstance.mNowBgmId;
	}

	/// <summary>
	/// Applies MenuCommon.Option.BgmOn after it was toggled: off stops the BGM, on plays the
	/// current one again.
	/// </summary>
	public static void ChangeBgmOnOff()
	{
		SoundDrv drv = Instance;
		if (IsBgmOn())
		{
			if (drv.mNowBgmId.Length > 0 && !drv.mBgmSource.isPlaying)
			{
				drv.mBgmSource.clip = SoundLoader.GetClip(drv.mNowBgmId);
				drv.mBgmSource.volume = drv.mBgmVolume;
				drv.mBgmSource.Play();
			}
		}
		else
		{
			drv.mBgmSource.Stop();
		}
	}

	/// <summary>
	/// Moves the BGM volume to volume (0-1) evenly over frames frames (0 or less: at once).
	/// </summary>
	public static void SetFadeVolume(float volume, int frames)
	{
		SoundDrv drv = Instance;
		drv.mFadeTarget = (volume < 0.0f) ? 0.0f : ((volume > 1.0f) ? 1.0f : volume);
		if (frames <= 0)
		{
			drv.mFadeFrames = 0;
			drv.mBgmVolume = drv.mFadeTarget;
			drv.mBgmSource.volume = drv.mBgmVolume;
			return;
		}
		drv.mFadeFrames = frames;
		drv.mFadeStep = (drv.mFadeTarget - drv.mBgmVolume) / frames;
	}

	void Update()
	{
		if (mFadeFrames > 0)
		{
			mFadeFrames--;
			mBgmVolume = (mFadeFrames == 0) ? mFadeTarget : mBgmVolume + mFadeStep;
			mBgmSource.volume = mBgmVolume;
		}
		for (int i = mDelaySe.Count - 1; i >= 0; i--)
		{
			DelaySe d = mDelaySe[i];
			d.wait -= Time.deltaTime;
			if (d.wait <= 0.0f)
			{
				mDelaySe.RemoveAt(i);
				if (IsSeOn())
				{
					StartSe(d.id, d.volume, null);
				}
			}
		}
	}
}
