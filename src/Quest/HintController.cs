/*
 * Only stores whether the hint count display is active; Initialize turns it off.
 */
using UnityEngine;

/// <summary>
/// ヒントの残り数表示
/// </summary>
public class HintController : MonoBehaviour
{
	private bool mIsActive;

	public void Initialize(){ mIsActive = false; }
	public void HintNumActive(bool isActive){ mIsActive = isActive; }
	public bool IsActive(){ return mIsActive; }
}
