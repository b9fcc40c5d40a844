/*
 * Holds one flag that SetColor sets and IsSet reads back.
 */
using UnityEngine;

/// <summary>
/// 画面端の余白マスク (色の切替)
/// </summary>
public class BattleSafeAreaMask : MonoBehaviour
{
	private bool mIsSet;

	public void SetColor(bool isSet){ mIsSet = isSet; }
	public bool IsSet(){ return mIsSet; }
}
