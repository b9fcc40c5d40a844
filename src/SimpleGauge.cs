using UnityEngine;

/// <summary>
/// Horizontal gauge: the bar's x scale is its full scale times the rate (0-1). setGauge moves the
/// bar to the new rate speed per frame, after wait frames, first running loop full sweeps (level
/// ups: fill to 1, restart from 0); when it stops, callWhenFinished is sent to eventReceiver.
/// setGaugeNonCallback moves the same way without the message.
/// </summary>
public class SimpleGauge : MonoBehaviour
{
	public Transform bar;
	public float speed = 0.05f;
	public GameObject eventReceiver;
	public string callWhenFinished = "OnGaugeFinished";

	float mFullScale = -1.0f;
	float mRate = 0.0f;
	float mTarget = 0.0f;
	int mLoop = 0;
	int mWait = 0;
	bool mIsMove = false;
	bool mUseCallback = false;

	public void setGauge(float rate, int loop = 0, int wait = 0)
	{
		StartMove(rate, loop, wait, true);
	}

	public void setGaugeNonCallback(float rate, int loop = 0, int wait = 0)
	{
		StartMove(rate, loop, wait, false);
	}

	void StartMove(float rate, int loop, int wait, bool callback)
	{
		mTarget = (rate < 0.0f) ? 0.0f : ((rate > 1.0f) ? 1.0f : rate);
		mLoop = (loop < 0) ? 0 : loop;
		mWait = (wait < 0) ? 0 : wait;
		mUseCallback = callback;
		mIsMove = true;
		if (mLoop == 0 && mWait == 0 && (speed <= 0.0f || !gameObject.activeInHierarchy))
		{
			// Nothing to animate (or no frames will come): show the end state now.
			mRate = mTarget;
			Apply();
			Finish();
		}
	}

	void Update()
	{
		if (!mIsMove)
		{
			return;
		}
		if (mWait > 0)
		{
			mWait--;
			return;
		}
		if (mLoop > 0)
		{
			mRate += speed;
			if (mRate >= 1.0f)
			{
				mLoop--;
				mRate = 0.0f;
			}
			Apply();
			return;
		}
		if (mRate < mTarget)
		{
			mRate = Mathf.Min(mRate + speed, mTarget);
		}
		else
		{
			mRate = Mathf.Max(mRate - speed, mTarget);
		}
		Apply();
		if (mRate == mTarget)
		{
			Finish();
		}
	}

	void Finish()
	{
		mIsMove = false;
		if (mUseCallback && eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Apply()
	{
		Transform t = bar;
		if (t == null)
		{
			t = (transform.childCount > 0) ? transform.GetChild(0) : transform;
		}
		Vector3 s = t.localScale;
		if (mFullScale < 0.0f)
		{
			mFullScale = s.x;
		}
		t.localScale = new Vector3(mFullScale * mRate, s.y, s.z);
	}
}
