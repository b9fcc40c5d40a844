/*
 * Counts down the extra battle's time in seconds, but only while this instance is enabled and the
 * static gate shared by all timers is open.
 */
using UnityEngine;

/// <summary>
/// エクストラバトルの残り時間 (秒)。動いている間だけ減る
/// </summary>
public class ExaTimer : MonoBehaviour
{
	private static bool s_isActive;
	private float mTime;
	private bool mIsEnable;

	public void Initialize()
	{
		mTime = GameResData.exaData != null ? GameResData.exaData.battleTime : 0;
		s_isActive = false;
	}

	public void SetActive(bool isEnable){ mIsEnable = isEnable; }

	// 戦闘演出中は止める
	public static void TimerActive(bool isActive){ s_isActive = isActive; }

	/// <summary>
	/// Rounds up and floors at 0: 12.3 s left shows as 13.
	/// </summary>
	public int GetTime(){ return Mathf.Max(0, Mathf.CeilToInt(mTime)); }
	public bool IsTimeUp(){ return mIsEnable && mTime <= 0f; }

	void Update()
	{
		if (!mIsEnable || !s_isActive || mTime <= 0f) return;
		mTime -= Time.deltaTime;
	}
}
