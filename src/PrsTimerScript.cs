using UnityEngine;

/// <summary>
/// The play time of a picross board, in seconds, shown as m:ss.
/// </summary>
public class PrsTimerScript : MonoBehaviour
{
	// 99:59 at most.
	const float c_timeMax = 5999.0f;

	float mTime;
	bool mIsRun;

	public void TimerStart()
	{
		mIsRun = true;
	}

	public void TimerStop()
	{
		mIsRun = false;
	}

	public float GetTime()
	{
		return mTime;
	}

	public void SetTime(float time)
	{
		mTime = Mathf.Min(time, c_timeMax);
		UpdateLabel();
	}

	void Update()
	{
		if (!mIsRun) { return; }
		mTime = Mathf.Min(mTime + Time.deltaTime, c_timeMax);
		UpdateLabel();
	}

	void UpdateLabel()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) { return; }
		int sec = (int)mTime;
		label.text = (sec / 60).ToString() + ":" + (sec % 60).ToString("00");
	}
}
