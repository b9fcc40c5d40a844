using UnityEngine;

namespace PffMultiPlay
{
	/// <summary>
	/// Time limit of the current phase, in seconds of game time from when it was set.
	/// </summary>
	public class PffmpTimeoutManager
	{
		private float endTime;
		private bool isSet;

		public void SetLimit( int sec )
		{
			endTime = Time.time + sec;
			isSet = true;
		}

		/// <summary> Seconds left; 0 when no limit is set or it has passed. </summary>
		public float remainTime()
		{
			if( !isSet )
			{
				return 0f;
			}
			return Mathf.Max( 0f, endTime - Time.time );
		}

		public bool IsTimeout()
		{
			return isSet && Time.time >= endTime;
		}
	}
}
