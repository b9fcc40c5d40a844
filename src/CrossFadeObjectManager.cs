using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the objects of ItemList one at a time in turn: each stays dispTime frames, then the
/// next replaces it over fadeTime frames. Normal fades the current one out and then the next one
/// in; Fast cross-fades both at once. The fade sets alpha on the NGUI widgets under each object.
/// </summary>
public class CrossFadeObjectManager : MonoBehaviour
{
	public enum FadeMode
	{
		Normal,
		Fast,
	}

	public List<GameObject> ItemList = new List<GameObject>();
	public int dispTime = 90;
	public int fadeTime = 30;
	public FadeMode fadeMode = FadeMode.Normal;

	int mIndex = 0;
	int mCount = 0;
	bool mIsFading = false;
	bool mIsPlay = false;

	/// <summary>
	/// Shows the first object alone and stops the cycle.
	/// </summary>
	public void Initialize()
	{
		mIndex = 0;
		mCount = 0;
		mIsFading = false;
		mIsPlay = false;
		ItemList.RemoveAll(o => o == null);
		for (int i = 0; i < ItemList.Count; i++)
		{
			ItemList[i].SetActive(i == 0);
			SetAlpha(ItemList[i], 1.0f);
		}
	}

	/// <summary>
	/// Starts the cycle from the object shown now (with one object or none it just stays).
	/// </summary>
	public void startAnimation()
	{
		ItemList.RemoveAll(o => o == null);
		if (mIndex >= ItemList.Count)
		{
			mIndex = 0;
		}
		for (int i = 0; i < ItemList.Count; i++)
		{
			ItemList[i].SetActive(i == mIndex);
			SetAlpha(ItemList[i], 1.0f);
		}
		mCount = 0;
		mIsFading = false;
		mIsPlay = ItemList.Count > 1;
	}

	void Update()
	{
		if (!mIsPlay || ItemList.Count < 2)
		{
			return;
		}
		mCount++;
		if (!mIsFading)
		{
			if (mCount >= dispTime)
			{
				mIsFading = true;
				mCount = 0;
			}
			return;
		}

		GameObject now = ItemList[mIndex % ItemList.Count];
		GameObject next = ItemList[(mIndex + 1) % ItemList.Count];
		float t = (fadeTime > 0) ? (float)mCount / fadeTime : 1.0f;
		if (t > 1.0f)
		{
			t = 1.0f;
		}
		if (fadeMode == FadeMode.Fast)
		{
			next.SetActive(true);
			SetAlpha(now, 1.0f - t);
			SetAlpha(next, t);
		}
		else if (t < 0.5f)
		{
			SetAlpha(now, 1.0f - t * 2.0f);
		}
		else
		{
			now.SetActive(false);
			next.SetActive(true);
			SetAlpha(next, t * 2.0f - 1.0f);
		}

		if (t >= 1.0f)
		{
			now.SetActive(false);
			SetAlpha(now, 1.0f);
			SetAlpha(next, 1.0f);
			mIndex = (mIndex + 1) % ItemList.Count;
			mIsFading = false;
			mCount = 0;
		}
	}

	static void SetAlpha(GameObject obj, float alpha)
	{
		foreach (UIWidget w in obj.GetComponentsInChildren<UIWidget>())
		{
			w.alpha = alpha;
		}
	}
}
