// SpriteStudio renderer stand-in: an animation root; plays its animations frame by frame over time, reports user data and the end, draws nothing.
using System.Collections.Generic;
using Library_SpriteStudio.Utility;
using UnityEngine;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE = -1,
		NORMAL = 0,
		PINGPONG = 1,
	}

	Script_SpriteStudio_DataAnimation mDataAnimation;
	// The prefab's animation list: the timing data kept beside the blank prefab it was loaded from
	// (the root's object or the nearest one above), else blank.
	public Script_SpriteStudio_DataAnimation DataAnimation
	{
		get
		{
			if (mDataAnimation == null)
			{
				string path = null;
				for (Transform t = transform; t != null && path == null; t = t.parent) path = t.gameObject.mResourcePath;
				mDataAnimation = Script_SpriteStudio_DataAnimation.Load(path);
			}
			return mDataAnimation;
		}
		set { mDataAnimation = value; }
	}
	// Left unwired: null means no control object / no draw manager yet.
	[System.NonSerialized]
	public GameObject InstanceGameObjectControl = null;
	[System.NonSerialized]
	public Script_SpriteStudio_ManagerDraw InstanceManagerDraw = null;

	// Play settings; the prefab's values until a play changes them.
	public int AnimationNo = 0;
	public int PlayTimes = 1;
	public float RateSpeed = 1.0f;
	public int FrameNoInitial = 0;
	public bool FlagStylePingpong = false;

	public bool FlagHideForce = false;

	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd = null;
	public Library_SpriteStudio.FunctionCallBackUserData FunctionUserData = null;

	Material[] mTableMaterial;
	bool mPlayRequested = false;
	bool mPlaying = false;
	bool mPaused = false;
	bool mWayBack = false;
	int mFrameStart = 0;
	int mFrameEnd = 0;
	int mFrameNow = 0;
	int mDecodedIndex = -1;
	float mFrameTime = 0f;
	int mCountPlayed = 0;
	int mPlaySerial = 0;

	// Materials: four per texture (one per blend kind). A prefab without data gets blank ones.
	public Material[] TableMaterial
	{
		get
		{
			if (mTableMaterial == null)
			{
				mTableMaterial = new Material[BlankAnimation.CountTexture * 4];
				Shader shader = Shader.Find("Custom/SpriteStudio5/Mix");
				for (int i = 0; i < mTableMaterial.Length; i++)
				{
					mTableMaterial[i] = new Material(shader);
					mTableMaterial[i].name = "Blank_" + (i / 4) + "_" + (i % 4);
				}
			}
			return mTableMaterial;
		}
		set { mTableMaterial = value; }
	}

	public Material[] TableMaterialCopy()
	{
		return (Material[])TableMaterial.Clone();
	}

	public bool TableMaterialChange(Material[] TableMaterialNew)
	{
		if (TableMaterialNew == null) return false;
		mTableMaterial = TableMaterialNew;
		return true;
	}

	public bool StatusIsPlaying { get { return mPlaying; } }
	public bool StatusIsPausing { get { return mPlaying && mPaused; } }
	public int FrameNow { get { return mFrameNow; } }
	public int CountPlayed { get { return mCountPlayed; } }

	public string NameAnimation
	{
		get
		{
			Library_SpriteStudio.Data.Animation anim = DataAnimation != null ? DataAnimation.DataGetAnimation(AnimationNo) : null;
			return anim != null ? anim.Name : "";
		}
	}

	public int IndexGetAnimation(string name)
	{
		return DataAnimation != null ? DataAnimation.IndexGetAnimation(name) : -1;
	}

	void Start()
	{
		if (!mPlayRequested) AnimationPlay();
	}

	// -1 / 0 / NO_CHANGE keep the current setting. TimesPlay 0 loops for ever. The range runs
	// from LabelStart + FrameOffsetStart to LabelEnd + FrameOffsetEnd ("" = whole animation).
	public bool AnimationPlay(int IndexAnimation = -1, int TimesPlay = -1, int FrameInitial = -1, float RateTime = 0.0f, PlayStyle KindStylePlay = PlayStyle.NO_CHANGE, string LabelStart = "", int FrameOffsetStart = int.MinValue, string LabelEnd = "", int FrameOffsetEnd = int.MaxValue)
	{
		mPlayRequested = true;
		mPlaySerial++;
		if (IndexAnimation >= 0) AnimationNo = IndexAnimation;
		Library_SpriteStudio.Data.Animation anim = DataAnimation != null ? DataAnimation.DataGetAnimation(AnimationNo) : null;
		if (anim == null) return false;
		if (TimesPlay >= 0) PlayTimes = TimesPlay;
		if (RateTime != 0.0f) RateSpeed = RateTime;
		if (KindStylePlay != PlayStyle.NO_CHANGE) FlagStylePingpong = (KindStylePlay == PlayStyle.PINGPONG);
		if (FrameInitial >= 0) FrameNoInitial = FrameInitial;

		int last = Mathf.Max(anim.CountFrame - 1, 0);
		mFrameStart = anim.FrameGetLabel(LabelStart, 0) + (FrameOffsetStart == int.MinValue ? 0 : FrameOffsetStart);
		mFrameEnd = anim.FrameGetLabel(LabelEnd, last) + (FrameOffsetEnd == int.MaxValue ? 0 : FrameOffsetEnd);
		mFrameStart = Mathf.Clamp(mFrameStart, 0, last);
		mFrameEnd = Mathf.Clamp(mFrameEnd, mFrameStart, last);

		mFrameNow = Mathf.Clamp(mFrameStart + FrameNoInitial, mFrameStart, mFrameEnd);
		mFrameTime = mFrameNow - mFrameStart;
		mDecodedIndex = (int)mFrameTime - 1;
		mWayBack = false;
		mCountPlayed = 0;
		mPaused = false;
		mPlaying = true;
		return true;
	}

	public void AnimationStop()
	{
		mPlaying = false;
		mPaused = false;
	}

	public bool AnimationPause(bool FlagSwitch)
	{
		if (!mPlaying) return false;
		mPaused = FlagSwitch;
		return true;
	}

	public bool AnimationCheckPlay()
	{
		return mPlaying;
	}

	public bool AnimationCheckPause()
	{
		return mPlaying && mPaused;
	}

	void Update()
	{
		if (!mPlaying || mPaused) return;
		Library_SpriteStudio.Data.Animation anim = DataAnimation != null ? DataAnimation.DataGetAnimation(AnimationNo) : null;
		if (anim == null)
		{
			mPlaying = false;
			return;
		}
		mFrameTime += Time.deltaTime * Mathf.Abs(RateSpeed) * anim.FramePerSecond;
		int passLength = mFrameEnd - mFrameStart + 1;
		int serial = mPlaySerial;
		while (true)
		{
			int reached = Mathf.Min((int)mFrameTime, passLength - 1);
			for (int i = mDecodedIndex + 1; i <= reached; i++)
			{
				mFrameNow = mWayBack ? mFrameEnd - i : mFrameStart + i;
				DecodeUserData(anim, mFrameNow);
				// A callback may have stopped the play or started another.
				if (!mPlaying || serial != mPlaySerial) return;
			}
			mDecodedIndex = reached;
			if (mFrameTime < passLength) return;

			// One pass done: a ping-pong turns back once, then the play counts.
			mFrameTime -= passLength;
			mDecodedIndex = -1;
			if (FlagStylePingpong && !mWayBack)
			{
				mWayBack = true;
				continue;
			}
			mWayBack = false;
			mCountPlayed++;
			if (PlayTimes > 0 && mCountPlayed >= PlayTimes)
			{
				mFrameNow = FlagStylePingpong ? mFrameStart : mFrameEnd;
				mPlaying = false;
				PlayEnd();
				return;
			}
		}
	}

	void DecodeUserData(Library_SpriteStudio.Data.Animation anim, int frame)
	{
		if (FunctionUserData == null) return;
		foreach (Library_SpriteStudio.KeyFrame.UserData key in anim.UserData.ToArray())
		{
			if (key.Frame != frame) continue;
			FunctionUserData(this, key.PartsName, key.PartsID, AnimationNo, frame, key.Frame, key.Value, mWayBack);
		}
	}

	void PlayEnd()
	{
		if (FunctionPlayEnd == null) return;
		if (!FunctionPlayEnd(this, InstanceGameObjectControl))
		{
			Destroy(InstanceGameObjectControl != null ? InstanceGameObjectControl : gameObject);
		}
	}

	// Parts are the root's object and the objects under it; the ID is the place in that list, -1 when absent.
	public int IDGetParts(string Name)
	{
		List<Transform> parts = PartsList();
		for (int i = 0; i < parts.Count; i++)
		{
			if (parts[i].name == Name) return i;
		}
		return -1;
	}

	public Library_SpriteStudio.Control.Parts ControlGetParts(int ID)
	{
		List<Transform> parts = PartsList();
		if (ID < 0 || ID >= parts.Count) return null;
		return new Library_SpriteStudio.Control.Parts(parts[ID].gameObject);
	}

	List<Transform> PartsList()
	{
		return new List<Transform>(GetComponentsInChildren<Transform>(true));
	}
}
