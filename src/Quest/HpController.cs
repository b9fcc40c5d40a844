/*
 * Keeps the party's single shared HP gauge in static fields, so every HpController instance and
 * every static caller reads and changes the same numbers. SetPlayerHp starts a quest, and the rate
 * and bonus methods rebuild the maximum through UpdateMax. Damage, heal and over-heal move the
 * current value between 0 and the maximum plus over-heal. DeadCheck turns an empty gauge into a
 * party loss.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティ共通の体力 (全員の最大HPの合計を 1 本のゲージで持つ)
/// </summary>
public class HpController : MonoBehaviour
{
	public const int HP_MAX = 999999;

	private static int s_nowHp;			// 現在値
	private static int s_baseMaxHp;		// パーティ最大HP (ボーナス前)
	private static int s_maxHp;			// 最大HP (ボーナス込み)
	private static int s_bonusHp;		// 一時的な最大HP加算
	private static int s_overHp;		// 最大を超えた分 (オーバーヒール)
	private static int s_intAll;		// パーティの知性合計 (回復量)
	private static int s_mementoInt;
	private static float s_maxRate = 100f;	// 最大HP倍率 (%)
	private static int s_redHp;			// 赤ゲージ (直前の値)
	private int mSlipDamage;
	public GameObject gobjPlayerController;
	public GameObject gobjQuestMain;

	public static int GetNowHp(){ return s_nowHp; }

	// The party gauge's figures, "now / max", on its label.
	void Update()
	{
		UILabel label = GetComponent<UILabel>() ?? gameObject.AddComponent<UILabel>();
		label.text = s_nowHp + " / " + s_maxHp;
	}

	public static int GetMaxHp(){ return s_maxHp; }
	/// <summary>
	/// Returns 0 before any maximum has been set, which avoids a division by zero.
	/// </summary>
	public static float GetHpRate(){ return s_maxHp <= 0 ? 0f : (float)s_nowHp / s_maxHp; }

	// 敵の残りHP (協力プレイの結果送信)
	public static int[] GetMonsterHp()
	{
		if (GameResData.enemy == null) return new int[0];
		int[] ret = new int[GameResData.enemy.Length];
		// Empty enemy slots report 0.
		for (int i = 0; i < ret.Length; i++) ret[i] = GameResData.enemy[i] == null ? 0 : (int)GameResData.enemy[i].hp;
		return ret;
	}

	// クエスト開始: 現在値も最大にする
	public static void SetPlayerHp(int hp, int intAll)
	{
		s_baseMaxHp = hp;
		s_intAll = intAll;
		s_bonusHp = 0;
		s_overHp = 0;
		s_maxRate = 100f;
		// The maximum is rebuilt before the current value is filled up to it.
		UpdateMax();
		s_nowHp = s_maxHp;
		// 再開は保存した現在値から (QuestMain.QuestDataSave の nowHp。チョコボダンジョンは自分で戻す)
		if (GameResData.questData != null && GameResData.questData.isResume && !GameResData.questData.isChocoboDungeon) s_nowHp = Mathf.Min(QuestResData.resumeBattle.nowHp, s_maxHp);
		s_redHp = s_nowHp;
	}

	private static void UpdateMax()
	{
		// Example: base 5000 at 120% with a bonus of 500 gives 6500. The result is clamped to
		// 1..HP_MAX, and the current value is pulled down if it exceeds the maximum plus
		// over-heal.
		s_maxHp = Mathf.Clamp((int)(s_baseMaxHp * s_maxRate / 100f) + s_bonusHp, 1, HP_MAX);
		if (s_nowHp > s_maxHp + s_overHp) s_nowHp = s_maxHp + s_overHp;
	}

	// 最大HPの割合変更 (rate は 100 を基本とする %: 呼び手が 100 + 各効果の分 を足して渡す, isNow なら現在値も増えた分だけ増やす)
	public static void UpdateHpMax(float rate, bool isNow)
	{
		int oldMax = s_maxHp;
		s_maxRate = rate;
		UpdateMax();
		// Only a rise is added: a maximum going from 5000 to 6000 raises the current value by
		// 1000, while a drop just clamps it.
		if (isNow && s_maxHp > oldMax) s_nowHp += s_maxHp - oldMax;
	}

	// 編成の変更などで最大を変える (現在値は割合ではなく差分で追従)
	public void UpdateTotalHpIntMax(int currentHp, int hp, int intAll)
	{
		s_baseMaxHp = hp;
		s_intAll = intAll;
		UpdateMax();
		// A negative currentHp keeps the current value, which UpdateMax has already clamped.
		if (currentHp >= 0) s_nowHp = Mathf.Min(currentHp, s_maxHp);
	}

	public void SetTotalHpMulti(int totalHp)
	{
		s_baseMaxHp = totalHp;
		UpdateMax();
		s_nowHp = s_maxHp;
	}

	public static void SetHp(int hp){ s_nowHp = Mathf.Clamp(hp, 0, s_maxHp + s_overHp); }
	public void SetHpSub(int value){ SetHp(value); }

	// 現在HPの rate% を削るダメージ (最低 1, 残り 1 は残す)
	public static int SetDamageRate(int rate)
	{
		// Example: 1000 HP at rate 30 loses 300. At 1 HP the computed 1 is reduced to 0, so this
		// never empties the gauge.
		int damage = Mathf.Max(1, (int)(s_nowHp * rate / 100f));
		if (damage >= s_nowHp) damage = Mathf.Max(0, s_nowHp - 1);
		s_nowHp -= damage;
		return damage;
	}

	// 回復量 (最大HPに対する %) を実数に
	public static int GetHealRate(int rate){ return (int)(s_maxHp * rate / 100f); }

	public void SetDamage(int damage, bool isDeadCheck)
	{
		if (damage <= 0) return;
		s_redHp = s_nowHp;
		// Damage first eats into the over-heal pool, and then the full amount also comes off the
		// current value: at 1200 with 200 over-heal, 300 damage leaves 900 and no over-heal.
		if (s_overHp > 0)
		{
			int cut = Mathf.Min(s_overHp, damage);
			s_overHp -= cut;
		}
		s_nowHp = Mathf.Max(0, s_nowHp - damage);
		if (isDeadCheck) DeadCheck();
	}

	// HP 0 でパーティを戦闘不能にする
	public void DeadCheck()
	{
		if (s_nowHp > 0) return;
		s_nowHp = 0;
		// 一人用は全滅 (QuestMain.PlayerLose: 戦闘不能からゲームオーバーへ)。協力プレイはフェーズが PlayerLose を出す
		if (gobjQuestMain != null && !GameResData.questData.isMulti) gobjQuestMain.GetComponent<QuestMain>().PlayerLose();
		else if (gobjPlayerController != null) gobjPlayerController.GetComponent<PlayerCharaController>().SetDie();
	}

	public void Heal(int heal, bool isOver)
	{
		// Returns on a non-positive heal, and on an empty gauge unless isOver is set.
		if (heal <= 0 || s_nowHp <= 0 && !isOver) return;
		s_nowHp += heal;
		if (s_nowHp > s_maxHp)
		{
			// With isOver the excess becomes the over-heal pool and never shrinks it; without
			// isOver, only an existing pool lets the value stay above the maximum.
			if (isOver) s_overHp = Mathf.Max(s_overHp, s_nowHp - s_maxHp);
			s_nowHp = Mathf.Min(s_nowHp, s_maxHp + s_overHp);
		}
	}

	public void SetOverHp(int overHp){ s_overHp = Mathf.Max(0, overHp); }
	public bool IsOverHp(){ return s_overHp > 0 && s_nowHp > s_maxHp; }

	public void SetBonusHp(int addHp, bool isNowUpdate)
	{
		s_bonusHp = addHp;
		UpdateMax();
		if (isNowUpdate) s_nowHp = Mathf.Min(s_nowHp + addHp, s_maxHp);
	}
	public void ResetBonusHp(bool isNowUpdate)
	{
		s_bonusHp = 0;
		UpdateMax();
	}
	public void ResetMaxHp(){ s_maxRate = 100f; s_bonusHp = 0; s_overHp = 0; UpdateMax(); }

	// 全回復 (isBase なら最大HPの補正も戻す)
	public void Reset(bool isBase = false)
	{
		if (isBase) ResetMaxHp();
		s_nowHp = s_maxHp;
		s_redHp = s_nowHp;
	}

	public void SetMementoIntBonus(int intBonus){ s_mementoInt = intBonus; }

	// ポーションの効果倍率 (%): 基本 100 に知性ボーナスを足す
	public int UsePotionRate(bool isUse, bool isTurn)
	{
		// Uses integer division: intelligence 2500 plus a bonus of 300 gives 100 + 28 = 128.
		return 100 + (s_intAll + s_mementoInt) / 100;
	}

	public void SetSlipDamage(int damage){ mSlipDamage = damage; SetDamage(damage, false); }
	public void InitGaugeRed(){ s_redHp = s_nowHp; }

	/// <summary>
	/// Halves the current value but never goes below 1.
	/// </summary>
	public static void DebugDamage(){ s_nowHp = Mathf.Max(1, s_nowHp / 2); }
}
