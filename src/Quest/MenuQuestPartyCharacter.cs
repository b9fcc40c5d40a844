/*
 * Moves one character sprite along x through the states Load, Run, Wait, Out and End. Initialize
 * places it at its start and enters Load. The owner polls IsLoadFinish, calls SetRun, waits for
 * IsWait, then calls SetOut and waits for IsEnd. Only Update moves the sprite, and only in Run and
 * Out.
 */
using UnityEngine;

/// <summary>
/// メニューのクエスト画面で走るキャラ 1 人 (サポートメモリアやヘッダーの仲間):
/// 読み込み → 走って入る → 待つ → 走って出る
/// </summary>
public class MenuQuestPartyCharacter : MonoBehaviour
{
	public enum eState
	{
		Load,
		Run,
		Wait,
		Out,
		End,
	}

	public const float RUN_SPEED = 8f;		// 1 フレームの移動量
	public const float OUT_X = 800f;		// 画面外

	/// <summary>
	/// Starts in End, so a character that was never initialised counts as finished.
	/// </summary>
	private eState mState = eState.End;
	private int mIndex;
	private int mResId;
	private int mLoadOrder;
	private float mTargetX;
	private bool mIsSupport;
	private bool mIsCosmosAura;

	// index: 並び, resId: キャラの絵, loadOrder: 読み込み順, startX: 出発位置
	public void Initialize(int index, int resId, int loadOrder, int startX, bool isSupport)
	{
		mIndex = index;
		mResId = resId;
		mLoadOrder = loadOrder;
		mIsSupport = isSupport;
		// Only x is set; y and z keep their current values.
		transform.localPosition = new Vector3(startX, transform.localPosition.y, transform.localPosition.z);
		mState = eState.Load;
	}

	// 止まる位置
	public void SetPos(float x){ mTargetX = x; }

	// CharacterLoader keeps a member's data by party slot, a support memoria's after the party's
	public bool IsLoadFinish(){ return mState != eState.Load || mResId < 0 || CharacterLoader.GetData((mIsSupport ? GameResData.PLAYER_MAX : 0) + mIndex) != null; }
	public void SetRun(){ mState = eState.Run; }
	public bool IsWait(){ return mState == eState.Wait; }
	public void SetOut(){ mState = eState.Out; }
	public bool IsEnd(){ return mState == eState.End; }

	// コスモスのオーラ
	public void LoadCosmosAura(int index, int masterId, bool isShow){ mIsCosmosAura = isShow; }
	public void HideCosmosAura(){ mIsCosmosAura = false; }
	public bool IsCosmosAura(){ return mIsCosmosAura; }

	void Update()
	{
		Vector3 p = transform.localPosition;
		switch (mState)
		{
		case eState.Run:
			// Moves a fixed 8 units per frame: going from 0 to a target of 400 takes 50 frames.
			// MoveTowards lands exactly on the target, so the equality check holds.
			p.x = Mathf.MoveTowards(p.x, mTargetX, RUN_SPEED);
			if (p.x == mTargetX) mState = eState.Wait;
			break;
		case eState.Out:
			p.x = Mathf.MoveTowards(p.x, OUT_X, RUN_SPEED);
			if (p.x == OUT_X) mState = eState.End;
			break;
		// Load, Wait and End leave the position alone.
		default:
			return;
		}
		transform.localPosition = p;
	}
}
