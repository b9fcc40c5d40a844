/*
 * Tracks which buttons on the quest's memento and premium-skill bar can be used. Initialize
 * enables all of them, and the premium button needs both its own flag and its collider flag.
 */
using UnityEngine;

/// <summary>
/// メメント(オプティマ)とプレミアムスキルのボタン欄: ボタンの有効/無効を持つ
/// </summary>
public class Memento : MonoBehaviour
{
	private bool mIsChocobo;
	private bool mIsMementoBtn = true;
	private bool mIsMenuBtn = true;
	private bool mIsAttrBtn = true;
	private bool mIsPremiumBtn = true;
	private bool mIsPsCollider = true;

	public void Initialize(bool isChocobo)
	{
		mIsChocobo = isChocobo;
		SetBtnActive(true, true, true, true);
	}

	// ボタン群の有効/無効 (メメント, メニュー, キャラ欄, プレミアム)
	public void SetBtnActive(bool memento, bool menu, bool attr, bool premium)
	{
		// In chocobo mode the memento button stays off, whatever value is passed.
		mIsMementoBtn = memento && !mIsChocobo;
		mIsMenuBtn = menu;
		mIsAttrBtn = attr;
		mIsPremiumBtn = premium;
	}

	public void SetEnablePremiumBtn(bool isEnable){ mIsPremiumBtn = isEnable; }
	public void PremiumBtnActive(){ mIsPremiumBtn = true; }
	public void SetPsBtnBoxCollider(bool isEnable){ mIsPsCollider = isEnable; }

	public bool IsPremiumBtn(){ return mIsPremiumBtn && mIsPsCollider; }
	public bool IsMementoBtn(){ return mIsMementoBtn; }
}
