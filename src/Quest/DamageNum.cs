/*
 * Keeps one damage number on screen for a limited number of frames. Update counts the frames down,
 * and the GameObject is destroyed when the count reaches zero or when SetOut gets a negative
 * frame.
 */
using UnityEngine;

/// <summary>
/// ダメージ数値の表示 (一定フレームで消える)
/// </summary>
public class DamageNum : MonoBehaviour
{
	public const int SHOW_FRAME = 45;

	private int mDamage;
	private DamageController.eDamageResultType mType;
	private int mFrame;
	private bool mIsEnd;

	public void Set(int damage, DamageController.eDamageResultType type)
	{
		mDamage = damage;
		mType = type;
		mFrame = SHOW_FRAME;
		mIsEnd = false;
	}

	public int GetDamage(){ return mDamage; }

	// 消す (frame < 0 ですぐ)
	public void SetOut(int frame)
	{
		if (frame < 0)
		{
			mIsEnd = true;
			Destroy(gameObject);
			return;
		}
		// This can only shorten the remaining time. With 30 frames left, SetOut(10) leaves 10;
		// with 5 left, it keeps 5.
		mFrame = Mathf.Min(mFrame, frame);
	}

	public bool IsEnd(){ return mIsEnd; }

	void Update()
	{
		if (mIsEnd) return;
		mFrame--;
		if (mFrame <= 0) SetOut(-1);
	}
}
