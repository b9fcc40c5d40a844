/*
 * Sends battle messages to MsgWindow by id and keeps static state for a lock on actions and a
 * one-shot callback.
 */
using UnityEngine;

/// <summary>
/// 戦闘中のメッセージ (マスターのメッセージ番号) を MsgWindow に出す。表示中は行動を止められる
/// </summary>
public class BattleMsg : MonoBehaviour
{
	public const int SHOW_FRAME = 60;

	private static bool s_isLock;		// 表示の終わりまで行動を止める
	private static int s_lastMsgId = -1;
	private static System.Action s_func;	// 表示の終わりに呼ぶ処理

	public static int GetLastMsgId(){ return s_lastMsgId; }

	// isBonusMsg はボーナス表示 (優先度低), isPlayer は味方の行動による表示
	public static void SetMsg(int msgId, bool isBonusMsg = false, bool isPlayer = false)
	{
		if (msgId <= 0) return;
		s_lastMsgId = msgId;
		// Bonus messages get result priority, player messages get jobSkill, and all others get
		// premium.
		MsgWindow.ePriority priority = isBonusMsg ? MsgWindow.ePriority.result : (isPlayer ? MsgWindow.ePriority.jobSkill : MsgWindow.ePriority.premium);
		MsgWindow.SetMessage(msgId, priority, true, SHOW_FRAME, 0);
	}

	public static void SetLock(bool isLock){ s_isLock = isLock; }
	public static void SetFunc(System.Action func){ s_func = func; }

	// 表示の終わり
	public static void ResetFunc()
	{
		// The callback is cleared before it runs, so a new one it registers with SetFunc is kept.
		System.Action f = s_func;
		s_func = null;
		if (f != null) f();
	}

	public bool IsActive(){ return MsgWindow.IsActive(); }
	/// <summary>
	/// Stops actions only while the lock is set and the window is also showing.
	/// </summary>
	public bool IsProcStop(){ return s_isLock && MsgWindow.IsActive(); }
}
