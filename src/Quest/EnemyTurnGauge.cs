/*
 * Holds the countdown state for an enemy's turn gauge: the current and maximum turn values, plus
 * an active flag that is raised before the action fires.
 */
using UnityEngine;

/// <summary>
/// 敵の特殊行動までのターン表示
/// </summary>
public class EnemyTurnGauge : MonoBehaviour
{
	private int mMasterId;
	private int mNow;
	private int mMax;
	private int mIconType;
	private Define.eAbilityEffectType mEffectKind;
	private bool mIsActive;

	/// <summary>
	/// Reinitialising always clears the active flag.
	/// </summary>
	public void InitTurn(int masterId, int now, int max, int iconType, Define.eAbilityEffectType effectKind)
	{
		mMasterId = masterId;
		mNow = now;
		mMax = max;
		mIconType = iconType;
		mEffectKind = effectKind;
		mIsActive = false;
	}

	public void NextTurn(int now){ mNow = now; }
	public void SetTurn(int now){ mNow = now; }
	public int GetTurn(){ return mNow; }
	/// <summary>
	/// Restores the countdown to its maximum and drops the active flag together.
	/// </summary>
	public void ResetTurn(){ mNow = mMax; mIsActive = false; }

	// 発動前の点滅 / 終了
	public void SetActive(){ mIsActive = true; }
	public void SetActiveEnd(){ mIsActive = false; }
	public bool IsActive(){ return mIsActive; }
}
