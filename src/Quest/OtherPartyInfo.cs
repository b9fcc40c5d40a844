/*
 * Tracks only an initialised flag, which Initialize sets and ResetOtherPartyInfo clears.
 */
using UnityEngine;

/// <summary>
/// 協力プレイの他パーティの表示
/// </summary>
public class OtherPartyInfo : MonoBehaviour
{
	private bool mIsInit;

	public void Initialize(){ mIsInit = true; }
	public void ResetOtherPartyInfo(){ mIsInit = false; }
}
