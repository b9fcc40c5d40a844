using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A label that shows each of its strings in turn.
/// </summary>
public class EventNewsString : MonoBehaviour
{
	// Seconds each string stays.
	const float c_showTime = 3.0f;

	public List<string> StringList = new List<string>();

	int mIndex;
	float mTime;
	bool mIsPlay;

	public int Index
	{
		get { return mIndex; }
	}

	public void startAnimation()
	{
		mIndex = 0;
		mTime = 0.0f;
		mIsPlay = StringList.Count > 0;
		Show();
	}

	void Update()
	{
		if (!mIsPlay) { return; }
		mTime += Time.deltaTime;
		if (mTime < c_showTime) { return; }
		mTime = 0.0f;
		mIndex = (mIndex + 1) % StringList.Count;
		Show();
	}

	void Show()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) { return; }
		label.text = (StringList.Count > 0) ? StringList[mIndex] : string.Empty;
	}
}
