/*
 * Computes damage and heal values from the attacker's and target's BattleCharaCommon status and
 * shows the numbers as spawned objects. Normal attacks and abilities follow the same steps: a base
 * value, a defence cut in ApplyDefence, an element rate, optional critical and debuff factors,
 * then Finish truncates and clamps to an int within the cap. The premium path reuses the ability
 * result and scales it again, and the all-target methods apply each result to a player character
 * and add them up. Initialize sets the static instance and prefab that SetDamage uses.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダメージ計算と、ダメージ数値の表示
/// </summary>
public class DamageController : MonoBehaviour
{
	public enum eDamageResultType { normal = 0, weak, light, reflection, drain, poison, self, }

	// プレイヤーからの攻撃の種類 (反撃判定用)
	public class PlayerAttackData
	{
		public Define.eSkill skillId = (Define.eSkill)(-1);
		public int abiId = -1;
		public bool[] element = new bool[8];
	}

	// 計算結果
	public class DamageData
	{
		public int damageNum;
		public eDamageResultType param = eDamageResultType.normal;
		public Define.eDamageType damageType;
		public bool isDamage = true;
		public bool isCritical;
		public bool isMiss;
		/// <summary>
		/// Filled by ElementRate: an entry becomes true for each attack element with a positive
		/// value.
		/// </summary>
		public bool[] element = new bool[8];
	}

	// 敵の攻撃力・範囲の一時上書き
	public class OverrideAtkData
	{
		public float atk;
		public int attackArea;
	}

	public const float CRITICAL_RATE = 1.5f;	// クリティカル倍率
	public const float WEAK_RATE = 2.0f;		// 弱点倍率
	public const float RESIST_RATE = 0.5f;		// 耐性倍率
	/// <summary>
	/// Default cap when no damage limit above zero is given.
	/// </summary>
	public const int DAMAGE_MAX = 9999;

	private static DamageController s_this;
	/// <summary>
	/// Toggled by SetDebugDamageFlag; while set, every damage that lands and every heal becomes 1.
	/// </summary>
	private static bool s_isDebugDamage;		// デバッグ: 常に 1 ダメージ
	private static GameObject s_damagePrefab;

	public void Initialize()
	{
		s_this = this;
		// If the prefab is missing, SetDamage falls back to an empty object.
		s_damagePrefab = Resources.Load("Prefab/Battle/DamageNum") as GameObject;
	}

	public static void SetDebugDamageFlag()
	{
		s_isDebugDamage = !s_isDebugDamage;
	}

	// 防御値 (物理は def, 魔法は mdef。バフ/デバフ倍率込み)
	public static float GetDefNum(GameResData.CharaStatus status, bool isPhysical)
	{
		if (status == null) return 0f;
		float def = isPhysical ? status.def : status.mdef;
		// E.g. def 100 with defMdefUpRate 20 gives 120, and a physical defOpt of 0.5 halves that
		// to 60; a defOpt of 0 is skipped rather than zeroing defence.
		float rate = 1f + status.defMdefUpRate / 100f;
		if (isPhysical && status.defOpt != 0f) rate *= status.defOpt;
		return Mathf.Max(0f, def * rate);
	}

	// クリティカル判定: 攻撃側の critical(%) + 補正。target の回避は考えない
	public static bool IsCritical(GameObject atkObj, GameObject tagObj, bool isSkill = false)
	{
		GameResData.CharaStatus status = atkObj.GetComponent<BattleCharaCommon>().GetStatus();
		if (status.isCritical) return true;
		if (isSkill && QuestResData.partyBonus.skillCritical) return true;
		float rate = status.critical + status.criticalBonus;
		// Float range: a total of 25 crits about a quarter of the time, and 100 or more always
		// crits.
		return Random.Range(0f, 100f) < rate;
	}

	// 防御による軽減: atk * 100 / (100 + def)
	private static float ApplyDefence(float atk, float def)
	{
		// E.g. atk 200 against def 100 gives 100; def 0 leaves the attack unchanged.
		return atk * 100f / (100f + def);
	}

	// 属性補正: 敵の弱点/耐性。弱点があれば weak
	private static float ElementRate(GameResData.CharaStatus tag, int[] attr, bool[] element, ref eDamageResultType type)
	{
		if (tag == null || attr == null) return 1f;
		float rate = 1f;
		// Loops up to ATTR_MAX or the attack's own array length, whichever is smaller.
		for (int i = 0; i < GameResData.ATTR_MAX && i < attr.Length; i++)
		{
			if (attr[i] <= 0) continue;
			element[i] = true;
			// A weak element sets 2.0 even if a resist came first, while a resist applies only
			// while the rate is still 1, so weakness wins and resists never go below 0.5.
			if (tag.weakAttribute != null && i < tag.weakAttribute.Length && (tag.weakAttribute[i] > 0 || (tag.buffAttribute != null && tag.buffAttribute[i] == -1)))
			{
				rate = WEAK_RATE;
				type = eDamageResultType.weak;
			}
			else if (tag.resistAttribute != null && i < tag.resistAttribute.Length && tag.resistAttribute[i] != 0 && rate == 1f)
			{
				rate = RESIST_RATE;
			}
		}
		return rate;
	}

	private static int Finish(float damage, int limit)
	{
		// Debug mode returns 1 before any clamping.
		if (s_isDebugDamage) return 1;
		int max = limit > 0 ? limit : DAMAGE_MAX;
		// The cast truncates before clamping, so 0.4 gives 1 and 12000.9 with no limit gives 9999.
		return Mathf.Clamp((int)damage, 1, max);
	}

	/// <summary>
	/// 通常攻撃のダメージ。opt は倍率 (ブレイク等)
	/// </summary>
	public static DamageData CalcDamageNum(GameObject atkObj, GameObject tagObj, float opt, bool isNormal = true, OverrideAtkData overrideAtkData = null)
	{
		DamageData data = new DamageData();
		GameResData.CharaStatus atk = atkObj.GetComponent<BattleCharaCommon>().GetStatus();
		GameResData.CharaStatus tag = tagObj != null ? tagObj.GetComponent<BattleCharaCommon>().GetStatus() : null;
		// An override replaces only the attack value; elements, limit and hit chance still come
		// from the attacker's status.
		float atkNum = overrideAtkData != null ? overrideAtkData.atk : atk.atk;

		// 暗闇: hitDown(%) で外れる
		if (atk.hitDown > 0 && !atk.isNotavoid && Random.Range(0, 100) < atk.hitDown)
		{
			// Integer Random.Range gives 0 to 99, so hitDown 30 misses on 30 of 100 rolls and 100
			// always misses unless isNotavoid is set; a miss reports -1 and no damage.
			data.isMiss = true;
			data.isDamage = false;
			data.damageNum = -1;	// ミス
			return data;
		}
		data.damageType = atk.damageType;
		// opt multiplies the attack before defence: atk 200, opt 1.5 and def 100 give 150.
		float damage = ApplyDefence(atkNum * opt, GetDefNum(tag, true));
		damage *= ElementRate(tag, atk.atkAttribute, data.element, ref data.param);
		// Only isNormal attacks can roll a critical.
		if (isNormal && IsCritical(atkObj, tagObj))
		{
			data.isCritical = true;
			damage *= CRITICAL_RATE;
		}
		// debuffRate is applied only when it is above 0.
		if (tag != null && tag.debuffRate > 0f) damage *= tag.debuffRate;
		data.damageNum = Finish(damage, atk.damageLimit);
		return data;
	}

	/// <summary>
	/// アビリティの効果値。攻撃系は (攻撃力 or 魔力) * 効果値% を防御で軽減、回復系は魔力 * 効果値%
	/// </summary>
	public static DamageData CalcAbilityValue(GameResData.CharaAbilityData abiData, GameObject atkObj, GameObject tagObj, float opt)
	{
		DamageData data = new DamageData();
		GameResData.CharaStatus atk = atkObj.GetComponent<BattleCharaCommon>().GetStatus();
		GameResData.CharaStatus tag = tagObj != null ? tagObj.GetComponent<BattleCharaCommon>().GetStatus() : null;
		GameResData.CommandAbilityData ab = abiData.data;
		// Any sorcery type other than none makes this magic: it scales with intelligence and is
		// reduced by the target's mdef instead of def.
		bool isMagic = ab.sorceryType != Define.eSorceryType.none;
		float baseNum = isMagic ? atk.intelligence * (1f + atk.intAttackMul) : atk.atk;
		// E.g. atk 300, effectValue 150 and opt 1 give 450 before defence.
		float value = baseNum * ab.effectValue / 100f * opt;
		data.damageType = isMagic ? Define.eDamageType.magic : atk.damageType;

		if (IsHealEffect(ab.effectType))
		{
			data.isDamage = false;
			// Heals skip defence and elements and use intelligence with intRecoveryMul: 200, 0.5,
			// effectValue 50 and opt 1 give 150.
			data.damageNum = s_isDebugDamage ? 1 : Mathf.Max(0, (int)(atk.intelligence * (1f + atk.intRecoveryMul) * ab.effectValue / 100f * opt));
			return data;
		}
		value = ApplyDefence(value, GetDefNum(tag, !isMagic));
		value *= ElementRate(tag, ab.attr, data.element, ref data.param);
		// abilityDamageRate is a percent, so 20 adds a fifth.
		if (atk.abilityDamageRate > 0f) value *= 1f + atk.abilityDamageRate / 100f;
		if (tag != null && tag.debuffRate > 0f) value *= tag.debuffRate;
		// The ability's own limit wins, then the attacker's, then DAMAGE_MAX.
		data.damageNum = Finish(value, ab.damageLimit > 0 ? ab.damageLimit : atk.damageLimit);
		return data;
	}

	// プレミアムスキル: 効果値% に premDamageRate を掛ける
	public static DamageData CalcPremiumValue(GameResData.CharaAbilityData abiData, GameObject atkObj, GameObject tagObj, float opt, bool isCritical)
	{
		DamageData data = CalcAbilityValue(abiData, atkObj, tagObj, opt);
		// Heal results are returned as the ability path made them.
		if (!data.isDamage) return data;
		GameResData.CharaStatus atk = atkObj.GetComponent<BattleCharaCommon>().GetStatus();
		// This scales the already capped ability damage: 1000 with premDamageRate 50 becomes 1500,
		// or 2250 on a critical, and premLimit or 9999 then caps it again.
		float value = data.damageNum * (1f + atk.premDamageRate / 100f);
		if (isCritical)
		{
			data.isCritical = true;
			value *= CRITICAL_RATE;
		}
		int limit = atk.premLimit > 0 ? atk.premLimit : DAMAGE_MAX;
		data.damageNum = Finish(value, limit);
		return data;
	}

	private static bool IsHealEffect(Define.eAbilityEffectType type)
	{
		string name = type.ToString();
		// Decided by the enum member's name, so renaming a member can move it between heal and
		// damage.
		return name.StartsWith("heal") || name.StartsWith("cure") || name.Contains("Heal");
	}

	// 敵の全体攻撃: 出撃中の全員に通常攻撃し、与えた合計を返す
	public static int CalcDamageAllEnemy(GameObject atkObj, float opt, bool isNormal, int wait, OverrideAtkData overrideAtkData)
	{
		int sum = 0;
		GameObject[] players = BattleCommon.GetPlayerObjects(0, false, wait, false);
		if (players == null) return 0;
		foreach (GameObject p in players)
		{
			if (p == null) continue;
			// Each player is computed separately, so criticals and misses are rolled per target.
			DamageData d = CalcDamageNum(atkObj, p, opt, isNormal, overrideAtkData);
			p.GetComponent<PlayerChara>().SetDamageFast(false);
			p.GetComponent<PlayerChara>().SetDamage(d.damageNum, d.param, d.damageType, atkObj, -1);
			// Misses add nothing to the total, though their -1 still goes to SetDamage.
			if (!d.isMiss) sum += d.damageNum;
		}
		return sum;
	}

	// 敵の全体アビリティ
	public static int CalcAbilityAllEnemy(GameResData.CharaAbilityData abiData, GameObject atkObj, float opt)
	{
		int sum = 0;
		GameObject[] players = BattleCommon.GetPlayerObjects(abiData.data.damageType, true);
		if (players == null) return 0;
		foreach (GameObject p in players)
		{
			if (p == null) continue;
			DamageData d = CalcAbilityValue(abiData, atkObj, p, opt);
			p.GetComponent<PlayerChara>().SetDamageFast(true);
			p.GetComponent<PlayerChara>().SetDamage(d.damageNum, d.param, d.damageType, atkObj, abiData.data.masterId);
			// Heal results are applied but left out of the total.
			if (d.isDamage) sum += d.damageNum;
		}
		return sum;
	}

	/// <summary>
	/// ダメージ数値を出す。scale は表示の大きさ
	/// </summary>
	public static GameObject SetDamage(Vector3 pos, int damage, eDamageResultType type, float scale = 1.0f)
	{
		// Each call makes a new object, from the prefab when it is loaded and empty otherwise,
		// placed under the controller when one exists.
		GameObject obj = s_damagePrefab != null ? Object.Instantiate(s_damagePrefab) : new GameObject("DamageNum");
		if (s_this != null) obj.transform.parent = s_this.transform;
		obj.transform.localPosition = pos;
		obj.transform.localScale = new Vector3(scale, scale, 1f);
		DamageNum num = obj.GetComponent<DamageNum>();
		// DamageNum is added when the object lacks one.
		if (num == null) num = obj.AddComponent<DamageNum>();
		num.Set(damage, type);
		return obj;
	}
}
