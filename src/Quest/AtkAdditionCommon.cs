/*
 * Turns an enemy attack's addition record into a status effect on the party member it hit, after a
 * roll against Param0. Static helpers roll the chance, map the addition type to a state, and for
 * poison turn Param1 into damage per turn.
 */
using UnityEngine;

/// <summary>
/// 攻撃の追加効果 (m_unit_attack_addition: Type 0 毒, 8 暗闇 …, Param0 発生率%, Param1 強さ)
/// </summary>
public class AtkAdditionCommon : MonoBehaviour
{
	public const int TYPE_POISON = 0;
	public const int TYPE_DARKNESS = 8;
	public const int POISON_MAX = 9999;

	// 発生判定 (Param0 %)
	public static bool IsHit(m_unit_attack_addition addition)
	{
		if (addition == null) return false;
		if (addition.Param0 >= 100) return true;
		// Random.Range with ints excludes 100, so a Param0 of 30 hits on rolls 0 to 29, which is
		// 30 percent; a Param0 of 0 or less never hits.
		return Random.Range(0, 100) < addition.Param0;
	}

	// 毒の毎ターンダメージ: 対象最大HPの Param1%、上限あり
	public static int CalcPoisonDamage(m_unit_attack_addition addition, float targetMaxHp, float damage, float intelligence)
	{
		// A max HP of 2000 with Param1 5 gives 100; the result is held between 1 and 9999.
		int poison = (int)(targetMaxHp * addition.Param1 / 100f);
		return Mathf.Clamp(poison, 1, POISON_MAX);
	}

	// 追加効果の種類 → 状態
	public static Define.eStateEffectId GetStateId(int type)
	{
		switch (type)
		{
		case TYPE_POISON:	return Define.eStateEffectId.poison;
		case TYPE_DARKNESS:	return Define.eStateEffectId.darkness;
		case 1:				return Define.eStateEffectId.slip;
		case 2:				return Define.eStateEffectId.sleep;
		case 3:				return Define.eStateEffectId.silence;
		case 4:				return Define.eStateEffectId.paralysis;
		case 5:				return Define.eStateEffectId.freeze;
		case 6:				return Define.eStateEffectId.curse;
		// Any type not listed here, such as 7, becomes slow.
		default:			return Define.eStateEffectId.slow;
		}
	}

	/// <summary>
	/// 敵の攻撃の追加効果を味方に付ける。ミス(-1)や 0 ダメージでは付かない
	/// </summary>
	public static bool CheckEnemyAttackAddition(m_unit_attack_addition addition, GameObject target, int damageNum)
	{
		if (addition == null || target == null || damageNum <= 0) return false;
		PlayerChara chara = target.GetComponent<PlayerChara>();
		if (chara == null || !IsHit(addition)) return false;
		Define.eStateEffectId state = GetStateId(addition.Type);
		int param = addition.Param1;
		// For poison, the param is the per-turn damage worked out from the max HP that
		// HpController.GetMaxHp reports, instead of Param1.
		if (addition.Type == TYPE_POISON) param = CalcPoisonDamage(addition, HpController.GetMaxHp(), damageNum, 0f);
		chara.SetDebuffState(state, addition.Turn, param);
		return true;
	}
}
