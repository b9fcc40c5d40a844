/*
 * Keeps one break gauge in static fields: the gauge runs from 0 to 1, and filling it requests a
 * break that SetBreakActive(true) starts, raising the damage multiplier (in percent, 100 for none)
 * for BREAK_TURN calls of SetBreakActive(false). Initialize must run first; it resets the state,
 * sets the static instance the static adders use, and applies leader-skill start values. Outside a
 * break the getters report the gauge as a percent, and during one they report the multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ブレイクゲージ: パズルの正解でたまり、満タンでブレイク (与ダメージ倍率が上がる) になる。
/// 倍率は % (100 が等倍)。ゲージは 0～1
/// </summary>
public class BreakGauge : MonoBehaviour
{
	public const float BREAK_START_NUM = 150f;	// ブレイク開始時の倍率(%)
	public const float BREAK_MAX_NUM = 999f;	// 倍率の上限(%)
	public const int BREAK_TURN = 3;			// ブレイクの続くターン

	/// <summary>
	/// Set by Initialize; the static helpers that need an instance do nothing while it is null.
	/// </summary>
	private static BreakGauge s_this;
	private static float s_gauge;			// 0～1
	private static float s_breakNum = 100f;	// 倍率(%)
	private static bool s_isBreak;			// ブレイク中
	private static bool s_isBreakReq;		// 満タンになった (次の行動からブレイク)
	private static bool s_isEnable = true;	// ゲージが増えるか
	private static int s_breakTurn;
	/// <summary>
	/// Adds the raw amounts passed to AddGaugeOne, including any part cut off at 1, until
	/// BreakTmpReset clears it.
	/// </summary>
	private static float s_turnAdd;			// このターンに増えた量
	private static float s_premStartRate;	// プレミアムで開始時に足す倍率(%)
	private float mStatusBonus = 1f;		// 編成による増加倍率
	private bool mIsActive = true;
	private bool mIsRedGauge;				// ゲージを赤で出す (満タン・ブレイク中)
	private bool mIsStartWait;				// 次の問題の開始 (SetBreakActive(true)) を待っている

	public void Initialize()
	{
		s_this = this;
		s_gauge = 0f;
		s_breakNum = 100f;
		s_isBreak = false;
		s_isBreakReq = false;
		s_isEnable = true;
		s_breakTurn = 0;
		s_turnAdd = 0f;
		s_premStartRate = 0f;
		UpdateStatusBonus();
		// リーダースキル: 開始時のゲージ(%)
		s_gauge = Mathf.Clamp01(LsNum(Define.eLeaderSkillOut.lo041_BreakStart) / 100f);
	}

	// isNow: 満タンになった直後 (まだ開始していない) も含める
	public static bool IsBreakActive(bool isNow = true){ return s_isBreak || (isNow && s_isBreakReq); }
	public bool IsBreak(){ return s_isBreak; }

	public static float GetBreakRate(){ return s_gauge; }
	/// <summary>
	/// Mixed units: during a break this returns the multiplier, such as 150, and otherwise the
	/// gauge as a percent, such as 40 for 0.4.
	/// </summary>
	public static float GetBreakGaugeNum(bool isNow = true){ return IsBreakActive(isNow) ? s_breakNum : s_gauge * 100f; }
	public float GetBreakNum(bool isNow = true){ return IsBreakActive(isNow) ? s_breakNum : 100f; }
	// ゲージの溜まり具合 (%)
	public float GetGaugeNum(bool isNow = false){ return s_gauge * 100f; }
	public static float GetBreakTime(){ return s_breakTurn; }

	// リーダースキルの加算値 (表が無ければ 0)
	private static int LsNum(Define.eLeaderSkillOut outp){ return GameResData.leaderSkill == null ? 0 : LeaderSkill.GetNum(outp); }

	// 編成のボーナス (リーダースキルのゲージ上昇)
	public void UpdateStatusBonus()
	{
		// E.g. a leader-skill value of 20 makes gauge gains 1.2 times larger.
		mStatusBonus = 1f + LsNum(Define.eLeaderSkillOut.lo042_GaugeUp) / 100f;
	}

	/// <summary>
	/// ゲージを足す。abilityRate はアビリティゲージ側の倍率、mul はその他の倍率
	/// isSkill が false (リミットスキル中) なら増えない
	/// </summary>
	public void AddGauge(float addNum, float abilityRate, float mul, bool isSkill)
	{
		// Nothing is added while gains are disabled, during a limit skill, or during a break.
		if (!s_isEnable || !isSkill || s_isBreak) return;
		// A mul of zero or less counts as 1: addNum 0.1 with mul 1.5 and a bonus of 1.2 adds 0.18.
		float m = mul > 0f ? mul : 1f;
		AddGaugeOne(addNum * m * mStatusBonus);
	}

	public void AddGaugeOne(float addNum)
	{
		// This path ignores s_isEnable, so AddGaugeNumber and AddSkillGauge still fill the gauge
		// while gains are disabled.
		if (s_isBreak) return;
		s_gauge += addNum;
		s_turnAdd += addNum;
		// A full gauge is clamped to 1 and only requests a break; the break starts at the next
		// SetBreakActive(true) or AddGaugeFast.
		if (s_gauge >= 1f)
		{
			s_gauge = 1f;
			s_isBreakReq = true;
		}
	}

	public void AddGaugeNumber(int percent){ AddGaugeOne(percent / 100f); }
	public static void AddSkillGauge(int percent){ if (s_this != null) s_this.AddGaugeOne(percent / 100f); }
	public void AddGaugeFast(){ if (s_isBreakReq) SetBreakActive(true); }

	// ブレイク中の倍率加算 (addNum 0.25 で +25%)
	public void AddBreak(float addNum)
	{
		if (!IsBreakActive(true)) return;
		// Adds in percent points and caps at 999: a multiplier of 150 plus 0.25 becomes 175.
		s_breakNum = Mathf.Min(BREAK_MAX_NUM, s_breakNum + addNum * 100f);
	}

	public void BreakTmpReset(){ s_turnAdd = 0f; }

	// ブレイク開始/終了
	public void SetBreakActive(bool isActive)
	{
		if (isActive)
		{
			mIsStartWait = false;
			// Nothing starts without a request or a running break.
			if (!s_isBreakReq && !s_isBreak) return;
			if (!s_isBreak)
			{
				s_isBreak = true;
				// E.g. a premium start rate of 50 and no leader skill give 200.
				s_breakNum = BREAK_START_NUM + s_premStartRate + LsNum(Define.eLeaderSkillOut.lo048_BreakRate);
				s_breakTurn = BREAK_TURN;
			}
			// During a running break this only clears the request and leaves the remaining turns
			// as they are.
			s_isBreakReq = false;
			return;
		}
		// ターン経過: 残りが無くなれば終わる
		if (!s_isBreak) return;
		// Each call during a break takes one turn, so three calls after the start end it and empty
		// the gauge.
		s_breakTurn--;
		if (s_breakTurn <= 0) EndBreak();
	}

	public void EndBreak()
	{
		s_isBreak = false;
		s_isBreakReq = false;
		s_gauge = 0f;
		s_breakNum = 100f;
		s_breakTurn = 0;
	}

	// ゲージを減らす (isRate なら % で、そうでなければ値で)
	public static void GaugeDown(int num, bool isRate)
	{
		// No effect during a break. With isRate the cut is a share of the current gauge, so 0.8
		// with num 25 loses 0.2; otherwise num is percent points, so 0.8 becomes 0.55.
		if (s_isBreak) return;
		float sub = isRate ? s_gauge * num / 100f : num / 100f;
		s_gauge = Mathf.Max(0f, s_gauge - sub);
		// Dropping below full withdraws a pending break request.
		if (s_gauge < 1f) s_isBreakReq = false;
	}

	public void GaugeDownSub(float num, bool isRate, bool isBreak)
	{
		// During a break this acts only when isBreak is true, and then cuts the multiplier by num
		// percent points, never below 100.
		if (s_isBreak && !isBreak) return;
		if (s_isBreak)
		{
			s_breakNum = Mathf.Max(100f, s_breakNum - num);
			return;
		}
		// Outside a break, isRate treats num as percent points (25 takes 0.25), while otherwise
		// num is subtracted as a gauge fraction.
		s_gauge = Mathf.Max(0f, isRate ? s_gauge - num / 100f : s_gauge - num);
		if (s_gauge < 1f) s_isBreakReq = false;
	}

	public void SetGauge(float gauge)
	{
		s_gauge = Mathf.Clamp01(gauge);
		// Setting a full gauge requests a break, and any lower value withdraws the request.
		s_isBreakReq = s_gauge >= 1f;
	}

	// 倍率の下限を num(%) にする (ブレイク外はゲージを num に)
	public static void SetGaugeNumberEx(float num)
	{
		// During a break the multiplier is only raised: at 180, num 150 leaves it and num 200
		// makes it 200; outside a break num is a gauge percent.
		if (IsBreakActive(true)) s_breakNum = Mathf.Clamp(Mathf.Max(s_breakNum, num), 100f, BREAK_MAX_NUM);
		else if (s_this != null) s_this.SetGauge(num / 100f);
	}
	public static void SetGaugeNumberFast(float num){ SetGaugeNumberEx(num); }

	public void SetPremStartRate(int rate){ s_premStartRate = rate; }
	public static void SetGaugeEnable(bool isEnable){ s_isEnable = isEnable; }

	// 再開: QuestMain.QuestDataSave の値 (gaugeNum はゲージ%, gaugeRate はブレイク中の倍率) から戻す
	public void ResumeBreakCheck()
	{
		// The saved gauge is a percent, so 40 restores 0.4; a saved break multiplier below 100
		// becomes 100.
		s_gauge = Mathf.Clamp01(QuestResData.resumeBattle.gaugeNum / 100f);
		s_isBreak = QuestResData.resumeBattle.isBreak;
		s_isBreakReq = false;
		s_breakNum = s_isBreak ? Mathf.Max(100f, QuestResData.resumeBattle.gaugeRate) : 100f;
		// The remaining turns are not restored from the save, so a resumed break gets the full
		// BREAK_TURN when none are left.
		if (s_isBreak && s_breakTurn <= 0) s_breakTurn = BREAK_TURN;
	}

	// 表示
	public void SetActive(bool isActive){ mIsActive = isActive; gameObject.SetActive(isActive); }
	public void SetGaugeActive(bool isActive){ mIsActive = isActive; }
	/// <summary>
	/// Red while a break runs or is pending.
	/// </summary>
	public void GaugeRedUpdate(){ mIsRedGauge = IsBreakActive(true); }
	public void NextStartWait(){ mIsStartWait = true; }

	// デバッグ: 満タン/指定値
	public void SetDebugGauge(float gauge = 1f){ SetGauge(gauge); }
}
