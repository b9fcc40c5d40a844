using UnityEngine;

/// <summary>
/// ターンの終わりの回復 (リジェネ) と祈りの回復の演出。演出中は次の処理を待たせる
/// </summary>
public class PotionEffect : MonoBehaviour
{
	public const int PLAY_FRAME = 30;

	/// <summary>
	/// The last Awake wins, so with several instances only the newest is used.
	/// </summary>
	private static PotionEffect s_this;
	private static int s_frame;
	public GameObject gobjPlayer;	// PlayerCharaController

	void Awake(){ s_this = this; }

	public static bool IsActive(){ return s_frame > 0; }

	// リジェネ: 最大HPの num% を回復
	public static void Regenerate(int num)
	{
		if (num <= 0) return;
		Heal(HpController.GetHealRate(num));
	}

	// 祈りのメメント: パーティの回復
	public static void PlayerHeal()
	{
		int rate = QuestResData.memento != null ? QuestResData.memento.healRate : 0;
		// A negative heal rate is raised to 0, and a missing memento counts as 0.
		Heal(HpController.GetHealRate(Mathf.Max(rate, 0)));
	}

	private static void Heal(int heal)
	{
		if (heal <= 0) return;
		// The wait starts before the controller lookup, so IsActive stays true for 30 frames even
		// when no controller is found.
		s_frame = PLAY_FRAME;
		// Falls back to a scene search when the reference is not wired.
		PlayerCharaController pc = (s_this != null && s_this.gobjPlayer != null) ? s_this.gobjPlayer.GetComponent<PlayerCharaController>() : FindObjectOfType<PlayerCharaController>();
		if (pc != null) pc.SetHealAll(heal);
	}

	void Update(){ if (s_frame > 0) s_frame--; }
}
