/*
 * Counts each in-animation request and shows the object; GetInCount reports how many requests were
 * made.
 */
using UnityEngine;

/// <summary>
/// 次の問題へ進む演出
/// </summary>
public class NextQuestion : MonoBehaviour
{
	private int mInCount;

	public void SetInAnime(){ mInCount++; gameObject.SetActive(true); }
	public int GetInCount(){ return mInCount; }
}
