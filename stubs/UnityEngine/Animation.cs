// Part of the Unity engine stand-in: legacy Animation and Animator (clips are blank; only timing is kept).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		// Clips are blank; they last this long unless set.
		public static float DefaultLength = 1f;

		public float length { get; set; } = DefaultLength;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public class AnimationState
	{
		internal Animation mOwner;
		internal float mStartTime;
		internal float mTimeOffset;
		internal bool mPlaying;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public bool enabled { get { return mPlaying; } set { if (value && !mPlaying) Start(); mPlaying = value; } }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : AnimationClip.DefaultLength; } }

		public float time
		{
			get { return mPlaying ? mTimeOffset + (Time.time - mStartTime) * speed : mTimeOffset; }
			set { mTimeOffset = value; mStartTime = Time.time; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}

		internal WrapMode Mode
		{
			get
			{
				WrapMode m = wrapMode != WrapMode.Default ? wrapMode : (mOwner != null ? mOwner.wrapMode : WrapMode.Default);
				if (m == WrapMode.Default && clip != null) m = clip.wrapMode;
				return m;
			}
		}

		internal void Start()
		{
			mStartTime = Time.time;
			mTimeOffset = speed < 0f ? length : 0f;
			mPlaying = true;
		}

		// Once/Default clips stop when their length has passed; looping ones keep playing.
		internal bool Playing
		{
			get
			{
				if (!mPlaying) return false;
				WrapMode m = Mode;
				if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) return true;
				float t = time;
				if (t > length || t < 0f)
				{
					mPlaying = false;
					mTimeOffset = 0f;
				}
				return mPlaying;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> mStates = new List<AnimationState>();
		AnimationClip mClip;

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		public AnimationClip clip
		{
			get { return mClip; }
			set { mClip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name, true); }
		}

		public AnimationState this[string name] { get { return GetState(name); } }

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in mStates) if (s.name == name) return s;
			return null;
		}

		// Scenes are not written, so a clip asked for by name is made blank when missing.
		AnimationState StateFor(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) return s;
			AnimationClip c = new AnimationClip();
			c.name = name;
			return AddClip(c, name, true);
		}

		public int GetClipCount() { return mStates.Count; }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = GetState(name);
			return s != null ? s.clip : null;
		}

		public void AddClip(AnimationClip clip, string newName) { AddClip(clip, newName, true); }

		AnimationState AddClip(AnimationClip clip, string newName, bool unused)
		{
			AnimationState s = GetState(newName);
			if (s == null)
			{
				s = new AnimationState();
				s.mOwner = this;
				s.name = newName;
				mStates.Add(s);
			}
			s.clip = clip;
			return s;
		}

		public void RemoveClip(string clipName) { mStates.RemoveAll(s => s.name == clipName); }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in mStates) if (s.Playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = GetState(name);
			return s != null && s.Playing;
		}

		public bool Play() { return Play(mClip != null ? mClip.name : (mStates.Count > 0 ? mStates[0].name : "Default"), PlayMode.StopSameLayer); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			if (!gameObject.activeInHierarchy) return false;
			// A name with no clip gets a blank clip and plays here, whereas Unity returns false
			// and logs an error for a state it can't find.
			AnimationState s = StateFor(animation);
			foreach (AnimationState o in mStates) if (o != s) o.mPlaying = false;
			s.Start();
			return true;
		}

		/// <summary>
		/// Nothing fades here: the fade length and mode are ignored and the clip starts at once,
		/// just as Play would start it.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// Unity queues a copy of the state to start after the others; here the clip starts at once
		/// and its own state is returned.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return GetState(animation); }
		public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return GetState(animation); }

		public void Stop()
		{
			foreach (AnimationState s in mStates) { s.mPlaying = false; s.mTimeOffset = 0f; }
		}

		public void Stop(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) { s.mPlaying = false; s.mTimeOffset = 0f; }
		}

		public void Rewind()
		{
			foreach (AnimationState s in mStates) s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = GetState(name);
			if (s != null) s.time = 0f;
		}

		/// <summary>
		/// Empty here; Unity applies the current animation state to the objects it animates.
		/// </summary>
		public void Sample() { }

		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }

		internal override void OnCloned()
		{
			List<AnimationState> old = mStates;
			mStates = new List<AnimationState>();
			foreach (AnimationState s in old)
			{
				AnimationState n = AddClip(s.clip, s.name, true);
				n.speed = s.speed;
				n.wrapMode = s.wrapMode;
			}
		}
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public struct AnimatorStateInfo
	{
		internal int mHash;
		internal float mNormalizedTime;
		internal float mLength;

		public float normalizedTime { get { return mNormalizedTime; } }
		public float length { get { return mLength; } }
		public int shortNameHash { get { return mHash; } }
		public int fullPathHash { get { return mHash; } }
		public int nameHash { get { return mHash; } }
		/// <summary>
		/// Always false here, while Unity reports whether the current state loops.
		/// </summary>
		public bool loop { get { return false; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == mHash; }
	}

	public class Animator : Behaviour
	{
		Dictionary<int, object> mParams = new Dictionary<int, object>();
		int mState;
		float mStateStart;
		float mStateOffset;

		public float speed { get; set; } = 1f;

		internal override void OnCloned() { mParams = new Dictionary<int, object>(mParams); }

		public static int StringToHash(string name)
		{
			int h = 0;
			foreach (char c in name) h = h * 31 + c;
			return h;
		}

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (stateNameHash != 0) mState = stateNameHash;
			mStateStart = Time.time;
			mStateOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// The layer index is ignored, so one state serves every layer, and its length is
			// always the default clip length.
			AnimatorStateInfo i = new AnimatorStateInfo();
			i.mHash = mState;
			i.mLength = AnimationClip.DefaultLength;
			i.mNormalizedTime = mStateOffset + (enabled ? (Time.time - mStateStart) * speed / AnimationClip.DefaultLength : 0f);
			return i;
		}

		/// <summary>
		/// Parameters are only stored and never move the state here; a trigger also stays set until
		/// ResetTrigger, while in Unity a transition that uses a trigger clears it.
		/// </summary>
		public void SetTrigger(string name) { mParams[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { mParams.Remove(StringToHash(name)); }
		public void SetBool(string name, bool value) { mParams[StringToHash(name)] = value; }
		public void SetInteger(string name, int value) { mParams[StringToHash(name)] = value; }
		public void SetFloat(string name, float value) { mParams[StringToHash(name)] = value; }
		public bool GetBool(string name) { object v; return mParams.TryGetValue(StringToHash(name), out v) && v is bool b && b; }
		public int GetInteger(string name) { object v; return mParams.TryGetValue(StringToHash(name), out v) && v is int i ? i : 0; }
		public float GetFloat(string name) { object v; return mParams.TryGetValue(StringToHash(name), out v) && v is float f ? f : 0f; }
	}
}
