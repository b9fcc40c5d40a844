/*
 * Counts a fade in or out over ANIME_FRAME updates: a positive counter runs down and marks the
 * mask in, and a negative one runs up and then hides the object.
 */
using UnityEngine;

/// <summary>
/// 半透明の暗幕: 入り/出のアニメを一定フレームで終える
/// </summary>
public class BlackMask : MonoBehaviour
{
	public const int ANIME_FRAME = 15;

	private int mFrame;
	private bool mIsIn;
	private bool mIsLow;

	public void SetInAnime(){ gameObject.SetActive(true); mIsIn = false; mFrame = ANIME_FRAME; }
	/// <summary>
	/// Does not activate the object, so while it is inactive Update does not run and the count
	/// waits.
	/// </summary>
	public void SetOutAnime(){ mIsIn = false; mFrame = -ANIME_FRAME; }
	public void SetLowMask(){ mIsLow = true; }
	public void SetMsgWindow(){ mIsLow = false; }
	public bool IsIn(){ return mIsIn; }

	void Update()
	{
		if (mFrame > 0)
		{
			if (--mFrame == 0) mIsIn = true;
		}
		else if (mFrame < 0)
		{
			if (++mFrame == 0) gameObject.SetActive(false);
		}
	}
}
