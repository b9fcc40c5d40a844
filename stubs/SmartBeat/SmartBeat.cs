// Stand-in for the SmartBeat crash-reporting SDK: no reports are sent; calls are logged.
using UnityEngine;

namespace SmartBeat
{
	public static class SmartBeat
	{
		public static bool Enabled { get; private set; }

		public static void init(string appKey, bool enabled)
		{
			Enabled = enabled;
			Debug.Log("SmartBeat: init " + enabled);
		}

		public static void enableLog()
		{
			Debug.Log("SmartBeat: log on");
		}

		public static void enableDebugLog(string tag)
		{
			Debug.Log("SmartBeat: debug log " + tag);
		}

		public static void onPause(bool pause)
		{
			Debug.Log("SmartBeat: pause " + pause);
		}
	}
}
