using UnityEngine;

/// <summary>
/// 回復量の表示
/// </summary>
public class RecoveryController : MonoBehaviour
{
	public static Vector3 playerDefaultPos = new Vector3(0f, -200f, 0f);	// パーティ全体の表示位置
	private static RecoveryController s_this;
	private static int s_lastHeal;

	public void Initialize(){ s_this = this; }

	public static int GetLastHeal(){ return s_lastHeal; }

	// 回復数値を出す (isChara はキャラ位置)
	public static void SetRecovery(Vector3 pos, int healNum, bool isChara = false)
	{
		// Recorded even when no controller has been initialized.
		s_lastHeal = healNum;
		GameObject obj = new GameObject("Recovery");
		// Before Initialize the number has no parent, so pos acts as a world position.
		if (s_this != null) obj.transform.parent = s_this.transform;
		obj.transform.localPosition = pos;
		obj.AddComponent<DamageNum>().Set(healNum, DamageController.eDamageResultType.drain);
	}
}
