/*
 * Records, one way only, whether an enemy has escaped; nothing here clears the flag.
 */
using UnityEngine;

/// <summary>
/// 逃走する敵の補助 (逃走済みか)
/// </summary>
public class EnemySub : MonoBehaviour
{
	private bool mIsEscape;

	public void SetEscape(){ mIsEscape = true; }
	public bool IsEscape(){ return mIsEscape; }
}
