// Part of the Unity engine stand-in: audio (nothing is heard; playing is logged and timed).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Clips are blank; they last this long unless set.
		public static float DefaultLength = 1f;

		public float length { get; set; } = DefaultLength;
		public int samples { get { return (int)(length * frequency); } }
		public int frequency { get; set; } = 44100;
		public int channels { get; set; } = 2;
	}

	public class AudioSource : Behaviour
	{
		float mStart = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get { return mStart < 0f ? 0f : Time.time - mStart; } set { mStart = Time.time - value; } }

		public bool isPlaying
		{
			get
			{
				if (mStart < 0f || clip == null) return false;
				if (loop) return true;
				if (Time.time - mStart >= clip.length) mStart = -1f;
				return mStart >= 0f;
			}
		}

		public void Play()
		{
			Debug.Log("AudioSource.Play: " + (clip != null ? clip.name : "(no clip)"));
			mStart = Time.time;
		}

		public void Play(ulong delay) { Play(); }
		public void Stop() { mStart = -1f; }
		/// <summary>
		/// Pause acts as Stop here, while Unity keeps the position so that playing resumes from it.
		/// </summary>
		public void Pause() { mStart = -1f; }

		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		/// <summary>
		/// Only logs; unlike Unity, the one-shot does not make isPlaying true.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { Debug.Log("AudioSource.PlayOneShot: " + (c != null ? c.name : "(no clip)")); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
