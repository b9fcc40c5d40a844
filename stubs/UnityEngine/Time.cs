// Part of the Unity engine stand-in: simulated time (each frame advances Engine.FrameStep; real time runs within a frame).
namespace UnityEngine
{
	/// <summary>
	/// Time moves only when Advance adds a step; unlike Unity, smoothDeltaTime is the unsmoothed
	/// deltaTime, fixedTime equals time, and maximumDeltaTime never clamps the step.
	/// </summary>
	public static class Time
	{
		static float sTime;
		static float sUnscaledTime;
		static float sDeltaTime;
		static float sUnscaledDeltaTime;
		static float sRealtime;
		static int sFrameCount;
		static System.Diagnostics.Stopwatch sFrameClock = System.Diagnostics.Stopwatch.StartNew();

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.333333343f;

		public static float time { get { return sTime; } }
		public static float timeSinceLevelLoad { get { return sTime - SceneManagement.SceneManager.sLoadTime; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float smoothDeltaTime { get { return sDeltaTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
		public static float fixedTime { get { return sTime; } }
		// Real seconds spent in the current frame count too, up to one frame step.
		public static float realtimeSinceStartup { get { return sRealtime + Mathf.Min((float)sFrameClock.Elapsed.TotalSeconds, sUnscaledDeltaTime); } }
		public static int frameCount { get { return sFrameCount; } }

		internal static void Advance(float step)
		{
			sFrameCount++;
			sUnscaledDeltaTime = step;
			sDeltaTime = step * timeScale;
			sTime += sDeltaTime;
			sUnscaledTime += step;
			sRealtime += step;
			sFrameClock.Restart();
		}

		internal static void ResetClock()
		{
			sTime = 0f;
			sUnscaledTime = 0f;
			sDeltaTime = 0f;
			sUnscaledDeltaTime = 0f;
			sRealtime = 0f;
			sFrameCount = 0;
			timeScale = 1f;
		}
	}
}
