using UnityEngine;

/// <summary>
/// 状態異常が付いた時の演出 (一定フレーム)
/// </summary>
public class StateHitEffectController : MonoBehaviour
{
	public const int PLAY_FRAME = 30;

	private int mFrame;
	private int mStateId = -1;

	public void SetEffect(int stateId, Vector3 pos)
	{
		mStateId = stateId;
		// Restarts the count. It is counted in Update calls, not seconds: 30 frames last half a
		// second at 60fps.
		mFrame = PLAY_FRAME;
		transform.localPosition = pos;
	}

	public bool IsPlaying(){ return mFrame > 0; }

	void Update(){ if (mFrame > 0) mFrame--; }
}
