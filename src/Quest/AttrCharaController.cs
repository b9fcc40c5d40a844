/*
 * Tracks the five party members' state on the bar (out, down, hidden gauge), their debuff and
 * job-skill icons and their ability counts. It also runs the premium gauge stored in each member's
 * premiumData. Gauge math works in units per thousand, scaled to each member's pointMax, with 1000
 * as the fallback maximum. Two flags gate input: mIsBoxCollider blocks both member touches and the
 * premium button, while mIsPremiumBtn blocks only the premium button. Initialize must run first:
 * it finds the PlayerCharaController when none is assigned, sets the gauges and creates the Chara0
 * to Chara4 touch objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画面下のパーティ欄: キャラの出入り・ダウン表示と、プレミアムゲージ (premiumData.point / pointMax) を持つ。
/// 満タンのキャラのボタンでプレミアムスキルを出す
/// </summary>
public class AttrCharaController : MonoBehaviour
{
	public const int CHARA_MAX = 5;
	public const int DEFAULT_GAUGE_MAX = 1000;

	public GameObject gobjPlayer;	// PlayerCharaController

	private bool[] mIsOut = new bool[CHARA_MAX];
	private bool[] mIsDown = new bool[CHARA_MAX];
	private bool[] mIsHideGauge = new bool[CHARA_MAX];
	private int[] mAbilityNum = new int[CHARA_MAX];		// 下段に出すアビリティの数 (今のメメントの枠のチャージ)
	private List<Define.eStateEffectId>[] mDebuffIcon = new List<Define.eStateEffectId>[CHARA_MAX];	// 下段に出している状態異常
	private bool[] mIsLeaderSkillEffect = new bool[CHARA_MAX];	// リーダースキルの演出を出したキャラ
	private bool[] mIsLeaderSkillSelf = new bool[CHARA_MAX];	// その演出が本人の発動か
	private Define.eSkill[] mSkillIcon = new Define.eSkill[CHARA_MAX];	// 下段のジョブスキルのアイコン (隠しは none)
	private bool mIsSkillIconReq;
	private bool mIsBoxCollider = true;
	private bool mIsPremiumBtn = true;
	private int mEnergyShareTurn;
	/// <summary>
	/// A value of -1 lets any member fire the premium skill; a member id limits OnPremiumSkillBtn
	/// to that member.
	/// </summary>
	private int mSelectPremium = -1;

	public void Initialize()
	{
		if (gobjPlayer == null)
		{
			PlayerCharaController pc = FindObjectOfType<PlayerCharaController>();
			if (pc != null) gobjPlayer = pc.gameObject;
		}
		for (int i = 0; i < CHARA_MAX; i++)
		{
			mIsOut[i] = false;
			mIsDown[i] = false;
			mIsHideGauge[i] = false;
		}
		InitPremiumGauge(true, false);
		// The members' places on the bar (Chara<i>): a touch opens the member's detail window.
		for (int i = 0; i < CHARA_MAX; i++)
		{
			// Touch objects that already exist are kept, so calling Initialize again does not
			// duplicate them.
			if (transform.Find("Chara" + i) != null) continue;
			GameObject chara = new GameObject("Chara" + i);
			chara.transform.parent = transform;
			UIButtonMessage button = chara.AddComponent<UIButtonMessage>();
			button.target = gameObject;
			button.functionName = "OnCharaTouch";
		}
	}

	// A member's place touched (PlayerCharaController.SetCharacterTouch, as the character's button).
	void OnCharaTouch(GameObject chara)
	{
		// This takes the number after the five letters of "Chara", so "Chara3" gives 3.
		int id = int.Parse(chara.name.Substring(5));
		if (!mIsBoxCollider || GameResData.player[id] == null || !GameResData.player[id].enable) return;
		PlayerCharaController.SetCharacterTouch(id);
	}

	private static GameResData.CharaPremiumData Prem(int id)
	{
		return GameResData.player[id] != null ? GameResData.player[id].premiumData : null;
	}

	private static int GaugeMax(int id)
	{
		GameResData.CharaPremiumData p = Prem(id);
		// Missing data, or a pointMax of 0 or less, falls back to 1000.
		return (p == null || p.pointMax <= 0) ? DEFAULT_GAUGE_MAX : p.pointMax;
	}

	// プレミアムゲージが満タンか
	public bool IsPremiumFull(int id)
	{
		GameResData.CharaPremiumData p = Prem(id);
		return p != null && p.enable && !mIsDown[id] && p.point >= GaugeMax(id);
	}

	// ゲージの初期化 (isInit: 0 から / 再開の値から)
	public void InitPremiumGauge(bool isInit, bool isNext)
	{
		for (int i = 0; i < CHARA_MAX; i++)
		{
			GameResData.CharaPremiumData p = Prem(i);
			if (p == null) continue;
			// Resuming restores the saved points and a fresh start zeroes them, while isNext true
			// leaves every point as it is.
			if (GameResData.questData.isResume && !isNext) p.point = QuestResData.resumeBattle.premiumGaugePoint[i];
			else if (isInit && !isNext) p.point = 0;
		}
	}

	// 1 人のゲージを足す (num は 1000 分率の加算値)
	public void SetPremiumGaugeOne(int id, int num)
	{
		GameResData.CharaPremiumData p = Prem(id);
		if (p == null || !p.enable) return;
		// num is scaled with integer math before clamping to the range 0 to max. With pointMax
		// 3000, a num of 250 adds 750; with pointMax 1500, a num of 1 adds 1. A negative num
		// lowers the gauge.
		p.point = Mathf.Clamp(p.point + num * GaugeMax(id) / DEFAULT_GAUGE_MAX, 0, GaugeMax(id));
	}

	// 全員 (playId 以外) のゲージを rate% 足す
	public void SetPremiumGaugeRate(int playId, int rate)
	{
		for (int i = 0; i < CHARA_MAX; i++)
		{
			if (i == playId || GameResData.player[i] == null || !GameResData.player[i].enable) continue;
			// A rate of 20 becomes 200 per thousand, a fifth of each gauge. A playId of -1
			// includes every member.
			SetPremiumGaugeOne(i, DEFAULT_GAUGE_MAX * rate / 100);
		}
	}

	// 全員満タン (デバッグ) / 指定値
	public void SetPremiumGauge(int num){ for (int i = 0; i < CHARA_MAX; i++) SetPremiumGaugeOne(i, num); }

	public void ResetPremiumGauge(int id, bool isKeep)
	{
		GameResData.CharaPremiumData p = Prem(id);
		if (p != null && !isKeep) p.point = 0;
	}

	// 満タンのキャラのボタン: 最初の満タンのキャラがプレミアムスキルを出す
	public void OnPremiumSkillBtn()
	{
		if (!mIsPremiumBtn || !mIsBoxCollider || gobjPlayer == null) return;
		for (int i = 0; i < CHARA_MAX; i++)
		{
			// With no selection, the lowest-index full member fires, and only one skill fires per
			// press.
			if (mSelectPremium >= 0 && i != mSelectPremium) continue;
			if (!IsPremiumFull(i)) continue;
			gobjPlayer.GetComponent<PlayerCharaController>().PlayPremiumSkill(i);
			return;
		}
	}
	public void SelectPremium(int id){ mSelectPremium = id; }

	public void PremiumBtnOut(){ mIsPremiumBtn = false; }
	public void PremiumGaugeAnime(bool isOn){ mIsPremiumBtn = isOn; }
	public void ChangePremiumSkill(int id){ ResetPremiumGauge(id, true); }
	/// <summary>
	/// This adds a full 1000 to each enabled member, and the clamp turns that into a full gauge.
	/// </summary>
	public void DebugPremiumSkillInit(){ SetPremiumGauge(DEFAULT_GAUGE_MAX); }

	// 出入り・ダウン
	public void SetIn(int id, bool isPsUpdate){ mIsOut[id] = false; }
	public void SetOut(int id, int outType){ mIsOut[id] = true; }
	public void SetOutAll(){ for (int i = 0; i < CHARA_MAX; i++) mIsOut[i] = true; }
	public bool IsOut(int id){ return mIsOut[id]; }
	public void UpdateChara(int id, bool isDown){ mIsDown[id] = isDown; }
	public void SetCharaDownSkill(int id){ mIsDown[id] = true; }
	public bool IsDown(int id){ return mIsDown[id]; }
	public void HideGauge(int id){ mIsHideGauge[id] = true; }

	// コンティニュー: 全員戻す
	public void SetContinue()
	{
		for (int i = 0; i < CHARA_MAX; i++) { mIsDown[i] = false; mIsOut[i] = false; }
		mIsPremiumBtn = true;
	}

	// 状態異常の表示
	private List<Define.eStateEffectId> DebuffIcon(int id){ return mDebuffIcon[id] ?? (mDebuffIcon[id] = new List<Define.eStateEffectId>()); }
	// 全員の状態異常が治った: アイコンを消す
	public void RecoveryDebuff(){ for (int i = 0; i < CHARA_MAX; i++) DebuffIcon(i).Clear(); }
	// 1 つの状態が終わった: そのアイコンを消す
	public void ResetDebuffOne(int id, Define.eStateEffectId endState){ DebuffIcon(id).Remove(endState); }
	// 1 人のアビリティの数を今のメメントの枠のチャージにする
	public void ChangeMementoOne(int id)
	{
		if (QuestResData.memento == null || GameResData.player[id] == null || GameResData.player[id].abilityCnt == null) return;
		// The memento type's number picks which entry of the member's abilityCnt is shown.
		mAbilityNum[id] = GameResData.player[id].abilityCnt[(int)QuestResData.memento.type];
	}
	public void SetLeaderSkillEffect(int id, bool isSelf){ mIsLeaderSkillEffect[id] = true; mIsLeaderSkillSelf[id] = isSelf; }

	// アビリティの数
	public void ResetAbilityNum(int id){ mAbilityNum[id] = 0; }
	public void UpdateGaugeNum(){ for (int i = 0; i < CHARA_MAX; i++) ChangeMementoOne(i); }
	// 全員の表示を今の状態に合わせる (アビリティの数と状態異常のアイコン)
	public void SetSpriteAll()
	{
		UpdateGaugeNum();
		GameObject[] charas = gobjPlayer != null ? gobjPlayer.GetComponent<PlayerCharaController>().GetCharacterAll() : null;
		for (int i = 0; i < CHARA_MAX; i++)
		{
			DebuffIcon(i).Clear();
			// Icons are rebuilt from scratch, so a member with no character object or no debuff
			// controller ends up with none.
			PlayerChara pc = (charas != null && i < charas.Length && charas[i] != null) ? charas[i].GetComponent<PlayerChara>() : null;
			if (pc == null || pc.gobjDebuffController == null) continue;
			foreach (PlayerCharaDebuffController.DebuffData d in pc.GetDebuffData())
			{
				if (d != null && d.isActive && PlayerCharaDebuffController.IsDebuff(d.id)) DebuffIcon(i).Add(d.id);
			}
		}
	}
	// ジョブスキルのアイコン: 次のバトルの頭で出し直す
	public void SetSkillIconReq(){ mIsSkillIconReq = true; }
	public void SetSkillIcon()
	{
		// This runs once per SetSkillIconReq; later calls do nothing until the next request.
		if (!mIsSkillIconReq) return;
		mIsSkillIconReq = false;
		for (int i = 0; i < CHARA_MAX; i++)
		{
			GameResData.CharaStatus p = GameResData.player[i];
			// A member that is missing or disabled, or whose skill is missing or hidden, shows no
			// icon.
			mSkillIcon[i] = (p == null || !p.enable || p.skillData == null || p.skillData.isHide) ? Define.eSkill.none : p.skillData.id;
		}
	}
	// エクストラの再挑戦: サポート枠 (4) を戻す (ジョブが無ければゲージを隠す)
	public void UpdateSupportCharacter()
	{
		int id = CHARA_MAX - 1;
		if (!QuestResData.IsExaSupport(id)) return;
		mIsDown[id] = false;
		// Slot 4 comes back standing, and its gauge is hidden when the slot has no member or has a
		// jobId of -1.
		mIsHideGauge[id] = GameResData.player[id] == null || GameResData.player[id].jobId == -1;
	}

	// エネルギー譲受のクールタイム
	public void SetEnergyShareNext(){ if (mEnergyShareTurn > 0) mEnergyShareTurn--; }
	public bool IsEnergyShareTurn(){ return mEnergyShareTurn > 0; }

	// 入力
	public void SetBoxColliderEnable(bool isEnable, bool isPremium)
	{
		mIsBoxCollider = isEnable;
		// With isPremium false the premium button flag is left alone, but the button still stays
		// blocked while mIsBoxCollider is off.
		if (isPremium) mIsPremiumBtn = isEnable;
	}
	public bool IsBoxColliderEnable(){ return mIsBoxCollider; }

	// 次の問題: ボタンを戻す
	public void NextQuestion(){ mIsPremiumBtn = true; mIsBoxCollider = true; }
}
