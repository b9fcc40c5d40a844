/*
 * Play counts each call and shows the object; GetPlayCount returns the count.
 */
using UnityEngine;

/// <summary>
/// クリティカルの演出
/// </summary>
public class CriticalEffect : MonoBehaviour
{
	private int mPlayCount;

	public void Play(){ mPlayCount++; gameObject.SetActive(true); }
	public int GetPlayCount(){ return mPlayCount; }
}
