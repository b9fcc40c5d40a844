/*
 * Holds PlayerChara's enums and small premium-skill helpers that the rest of the class calls.
 * Premium masters are found from the player's premium master id and its Cid, and buffs are
 * registered through SetPremiumAbilityState2 into AbilityStateController. Many helpers check a
 * buff with IsSetBuff and then queue an event action with EntryEvent, which inserts an eventAction
 * whose eventId is the ePlayerEvent value. The guard checks use shared remaining counts in
 * QuestResData.partyBonus. Cosmos, chaos and grand lethal strength values all feed
 * UpdateStrUpState.
 */
using UnityEngine;

/// <summary>
/// プレイヤーキャラクター: 列挙と、他の部分から呼ばれるプレミアム状態の小処理
/// </summary>
public partial class PlayerChara : MonoBehaviour {

	// アニメーション (CharaMgr の並び; Attack 以降は行動中, Catch 以降は制御オブジェクトを隠す)
	public enum EAnim
	{
		Stay = 0,
		Stand,
		Ready,
		Joy,
		Down,
		Damage,
		In,
		Out,
		Attack,
		SpAttack,
		Freeze,
		Sleep,
		Skill,
		CAMotion,
		Summon,
		SummonEnd,
		Catch,
		SummonOtherStart,
		SummonDownStart,
		SummonDownEnd,
	}

	// コマンドアビリティ/召喚の再生状態
	public enum eAbilityState
	{
		init = 0,
		playCommandAction,
		playCommandMine,
		playCommandEnd,
		playSummonAction,
		playSummonMine,
		playSummonEnd,
		summonSkill,
		summonSkillEnd,
		playJobSkillEnd,
		nextSkill,
		comet,
		cometEnd,
		endEnemyWait,
		end,
	}

	// バトルのイベント行動 (ActionArg.eventId)
	public enum ePlayerEvent
	{
		haste = 0,
		autoPotion,
		shadowFang,
		damageCharge,
		revengeMode,
		hissatsu,
		spilitWave,
		sing,
		riotSword,
		shirudora,
		safetyGuard,
		arousal,
		quickDraw,
		bomer,
		magicReflection,
		sonicHarrisen,
		machineGun,
		redBeard,
		airSuperiority,
		angelo,
		areaAid,
		catchOut,
		friendThrow,
		gathering,
		grandTrine,
		helpOfFairy,
		mutsukiBomb,
		praise,
		tetradisaster,
	}

	// スロットの出目 (マスターの Id)
	public enum eSlotSet
	{
		SevenFlash = 1,
		ToySoldier,
		RandomSummon,
		LuckyGirl,
		MoogleDance,
		Fever,
		Joker,
		Rabbit,
	}

	// 青魔法 (1 始まり)
	public enum eSkillBlueMagic
	{
		none = 0,
		goblinPunch,
		MagicHummer,
		GuardOffa,
		WhiteWind,
		TaneCannon,
	}

	// 準備 (SetPreparation の表示名の並び)
	public enum eSkillPreparation
	{
		none = -1,
		bacchus = 0,
		defence,
		bomb,
		shadowFlare,
		dragonPower,
		drainKiss,
		fireBomb,
		blizBomb,
		ThunderBomb,
	}

	// 位置移動 (SetCharaMove)
	private struct MoveData
	{
		public bool isActive;
		public float moveCnt;
		public Vector3 targetPos;
		public Vector3 moveVec;
	}

	/// <summary>
	/// Passed as skillIndex to GetPremiumParam by GetCosmosParam.
	/// </summary>
	public const int c_cosmosSkillId = 10;		// コスモス効果の段 (SkillId)
	private bool mIsArousalActive;
	private bool mIsLastResortActive;
	private bool mIsHissatsuActive;
	private bool mIsViolentActive;
	private bool mIsMafukenEnable;
	private float mGrandLethalParam;
	private bool mIsReceiveDamageState;
	private float mReceiveDamageParam;

	public int GetLastMemoriaId(){ return mLastMemoriaId; }
	public bool IsSkillAct(){ return mIsSkillAct; }

	// 敵からの反撃を受けて、リベンジ状態ならイベントに積む
	public void SetRevenge(GameObject enemyObj)
	{
		if (!IsSetBuff(Define.eStateEffectId.revengeMode)) return;
		EntryEvent(ePlayerEvent.revengeMode, enemyObj);
	}

	//==================================================
	// プレミアムスキルのマスター
	//==================================================

	// 自分のプレミアムスキルの skillIndex 段目のマスター (同じ Cid の SkillId)
	public m_unit_premium_skill GetPremiumParam(int skillIndex)
	{
		int masterId = GameResData.player[mId].premiumData.master_id;
		if (!MasterData.UnitPremiumSkill.ContainsKey(masterId)) return null;
		int cid = MasterData.UnitPremiumSkill[masterId].Cid;
		foreach (m_unit_premium_skill ups in MasterData.UnitPremiumSkill.Values)
		{
			if (ups.Cid == cid && ups.SkillId == skillIndex) return ups;
		}
		return MasterData.UnitPremiumSkill[masterId];
	}

	// コスモス効果の段
	public m_unit_premium_skill GetCosmosParam()
	{
		return GetPremiumParam(c_cosmosSkillId);
	}

	//==================================================
	// プレミアムの状態(バフ)登録
	//==================================================

	public void SetPremiumAbilityState(Define.eAbilityEffectType type, float effectValue, int effectValue2 = 0, int turn = 0, bool isExtension = false, int count = -1, int option = -1)
	{
		// A negative count (the default is -1) becomes 0, and the target is always this character;
		// isExtension moves after count in the argument order.
		SetPremiumAbilityState2(type, effectValue, effectValue2, turn, count < 0 ? 0 : count, isExtension, mId, option);
	}

	public void SetPremiumAbilityState2(Define.eAbilityEffectType type, float effectValue, int effectValue2, int turn, int count, bool isExtension, int charaId, int option)
	{
		GameResData.CharaAbilityData abi = new GameResData.CharaAbilityData();
		abi.type = Define.eAbilityType.premium;
		abi.masterId = GameResData.player[mId].premiumData.master_id;
		abi.data.type = Define.eAbilityType.premium;
		abi.data.effectType = type;
		abi.data.effectValue = effectValue;
		abi.data.effectValue2 = effectValue2;
		abi.data.effectTurn = turn;
		abi.data.count = count;
		// A negative charaId targets this character.
		AbilityStateController.SetState(true, abi, charaId < 0 ? mId : charaId, isExtension, option);
	}

	// コスモスの能力上昇 (コスモスの段の Param0%)。再開時はメッセージ数を戻さない
	private void SetCosmosAbilityState(bool isResume)
	{
		m_unit_premium_skill data = GetCosmosParam();
		if (data == null) return;
		// The cosmos row's first Param0 entry is used as the strength rate.
		UpdateStrUpState(data.Param0[0]);
		SetCosmosAuraActive(true);
		// On a fresh set, the current message count is saved into the resume data; a resume keeps
		// the saved value.
		if (!isResume) QuestResData.resumeBattle.premCount[mId] = mPremMsgCnt;
	}

	// カオスの能力上昇 (段数 × premiumData.param0%)
	private void SetChaosAbilityState(bool isAdd)
	{
		if (isAdd) mPremMsgCnt++;
		// Strength is 100 + multiplier × 100; for example, param0 50 and count 2 give a multiplier
		// of 1.0 and a strength of 200.
		UpdateStrUpState(100f + GetChaosNumState(true) * 100.0f);
	}

	// カオスの段数による倍率 (isAtk: 攻撃, それ以外は防御)
	private float GetChaosNumState(bool isAtk)
	{
		int rate = isAtk ? GameResData.player[mId].premiumData.param0 : GameResData.player[mId].premiumData.param1;
		// The multiplication is done in integers before dividing by 100f; for example, count 3 and
		// rate 30 give 90 / 100 = 0.9.
		return mPremMsgCnt * rate / 100f;
	}

	public void UpdateChaosAtkBuffRate()
	{
		// Recomputes the rate only while completeAltema is active, without raising the count.
		if (IsSetBuff(Define.eStateEffectId.completeAltema)) SetChaosAbilityState(false);
	}

	// 行動順上昇のプレミアム状態を(引数で)付け直す。null なら自分の分を解除
	private void SetChaosPremState(GameResData.StateEffect data)
	{
		// With null, premHaste is removed only when this character owns it; otherwise data's
		// values are registered again on this character.
		if (data == null)
		{
			GameResData.StateEffect now = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.premHaste);
			if (now != null && now.charaId == mId) AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.premHaste, true);
			return;
		}
		SetPremiumAbilityState2(data.effectType, data.effectValue, data.effectValue2, data.turn, data.count, data.isExtension, mId, data.option);
	}

	// 詠唱アイコン(プレミアム)
	private void SetPremiumSingIcon(int turn, bool isExtension = false)
	{
		SetSingIcon(Define.eAbilityType.premium, turn, isExtension);
	}

	private void ResetPremiumSingState()
	{
		ResetPremSingState();
	}

	//==================================================
	// プレミアム演出の表示切替
	//==================================================

	private void SetPremiumLook(bool isActive)
	{
		// The effect object is toggled only while a premium skill is playing.
		if (gobjPremiumSkill != null && mIsPlayPremiumSkill) gobjPremiumSkill.SetActive(isActive);
	}

	public void SetArousalActive(bool isActive){ mIsArousalActive = isActive; SetPremiumLook(isActive); }
	public void SetLastResortActive(bool isActive){ mIsLastResortActive = isActive; SetPremiumLook(isActive); }
	public void SetHissatsuActive(bool isActive){ mIsHissatsuActive = isActive; SetPremiumLook(isActive); }
	public void SetViolentActive(bool isActive){ mIsViolentActive = isActive; SetPremiumLook(isActive); }

	public void SetCosmosAuraActive(bool isActive)
	{
		// The aura shows only when it is asked for and superNova or grandCross is active.
		if (gobjCosmosAura != null) gobjCosmosAura.SetActive(isActive && (IsSetBuff(Define.eStateEffectId.superNova) || IsSetBuff(Define.eStateEffectId.grandCross)));
	}

	// 変身系の終了: 表示を戻してプレミアム演出を閉じる
	private void SetTransEnd()
	{
		// Clears the playing flag and hides the effect before the character is shown again.
		mIsPlayPremiumSkill = false;
		if (gobjPremiumSkill != null) gobjPremiumSkill.SetActive(false);
		ShowChara();
	}
	public void SetArousalEnd(){ mIsArousalActive = false; SetTransEnd(); }
	private void SetLastResortEnd(){ mIsLastResortActive = false; SetTransEnd(); }
	public void SetQuickDrawEnd(){ gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.quickDraw); }

	private void SetDolphinBuff(bool isActive){ SetStateLook(Define.eStateEffectId.dolphine, isActive); }
	private void SetPremFlyBuff(bool isActive){ SetStateLook(Define.eStateEffectId.massiveAnchor, isActive); }

	private void SetStateLook(Define.eStateEffectId id, bool isActive)
	{
		// Turning a look off clears its slot first; the look is refreshed from the current
		// animation either way.
		if (!isActive) gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)id);
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().UpdateBuff(mAnimStat, GameResData.player[mId].stateGrapType);
	}

	public void SetGrandLethalParam(float param, bool start)
	{
		// When start is false the parameter drops to 0, and that 0 is passed to UpdateStrUpState.
		mGrandLethalParam = start ? param : 0f;
		UpdateStrUpState(mGrandLethalParam);
	}

	// 被ダメージで発動する状態 (連撃・ダメージチャージ)
	private void SetReceiveDamageState(bool isActive, float param = 0f)
	{
		mIsReceiveDamageState = isActive;
		// The parameter is cleared whenever the state turns off.
		mReceiveDamageParam = isActive ? param : 0f;
	}

	//==================================================
	// イベント行動の終了
	//==================================================

	// 発動できなかったイベントの後始末
	private void EndPremiumEventState()
	{
		mIsPlayPremiumSkill = false;
		// Lets BattleCharaCommon know the event has ended.
		gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
	}

	// 発動できなかったイベント(演出中の表示を戻す)
	private void EndPremiumEventStateActive()
	{
		EndPremiumEventState();
		ShowChara();
		gobjBreakGauge.GetComponent<BreakGauge>().SetActive(true);
	}

	private void EntryEvent(ePlayerEvent ev, GameObject target)
	{
		BattleController.ActionArg arg = new BattleController.ActionArg();
		// The target may be null for events aimed at no one, such as autoPotion.
		arg.targetObject = target;
		arg.eventId = (int)ev;
		BattleCommon.InsertBattleController(gameObject, target, BattleController.ActionType.eventAction, 1.0f, false, arg);
	}

	// 回避後の早撃ち
	private void EntryQuickDraw(GameObject counterObject)
	{
		if (!IsSetBuff(Define.eStateEffectId.quickDraw)) return;
		// Stores the counter target on the character before queueing the event.
		gobjTargetObject = counterObject;
		EntryEvent(ePlayerEvent.quickDraw, counterObject);
	}
	public void SetShadowFang(GameObject counterObject)
	{
		if (!IsSetBuff(Define.eStateEffectId.shadowFang)) return;
		EntryEvent(ePlayerEvent.shadowFang, counterObject);
	}
	public void SetMagicReflection(GameObject counterObject)
	{
		if (!IsSetBuff(Define.eStateEffectId.magicReflection)) return;
		EntryEvent(ePlayerEvent.magicReflection, counterObject);
	}
	public void SetRevengeCharge()
	{
		// Both events can be queued in one call, revenge first.
		if (IsSetBuff(Define.eStateEffectId.revengeMode)) EntryEvent(ePlayerEvent.revengeMode, null);
		if (IsSetBuff(Define.eStateEffectId.damageCharge)) EntryEvent(ePlayerEvent.damageCharge, null);
	}
	private void PlayAutoPotion()
	{
		if (!IsSetBuff(Define.eStateEffectId.autoPotion)) return;
		EntryEvent(ePlayerEvent.autoPotion, null);
	}
	public void CheckSonicHarrisen(int id)
	{
		// Acts only when the id is this character's.
		if (id != mId || !IsSetBuff(Define.eStateEffectId.sonicHarrisen)) return;
		EntryEvent(ePlayerEvent.sonicHarrisen, null);
	}

	// 回避でテクニカルキャンセルの段を戻す
	private void CheckTechnicalCancel()
	{
		if (!IsSetBuff(Define.eStateEffectId.technicalCancel)) return;
		// Adds premiumData.param0 as ability charge.
		AddAbilityCharge(GameResData.player[mId].premiumData.param0, 0);
	}

	// シェルトロン: 被弾でチャージ
	private void SetShelltronCharge()
	{
		if (!IsSetBuff(Define.eStateEffectId.shelltron)) return;
		AddAbilityCharge(GameResData.player[mId].premiumData.param0, 0);
	}

	//==================================================
	// 被ダメージ時の守り (残り回数は partyBonus)
	//==================================================

	private bool CheckGuardianDeity()
	{
		return AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guardianDeity);
	}

	public bool CheckMasterSummon(bool isReset, bool effectSkip = false)
	{
		// Unlike aerial pulse and stoneskin, no partyBonus count is checked or used up here.
		if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.masterSummon)) return false;
		if (effectSkip) return true;
		gobjPlayerController.GetComponent<PlayerCharaController>().PlayMasterSummonGuard(mId);
		return true;
	}

	public bool CheckAerialPulse(bool isReset, bool effectSkip = false)
	{
		if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.aerialPulse)) return false;
		// When isReset is set and no uses remain, the state is ended and the guard fails.
		if (isReset && QuestResData.partyBonus.aerialPulse <= 0)
		{
			AbilityStateController.ResetState(true, Define.eAbilityEffectType.aerialPulse);
			return false;
		}
		// effectSkip returns before the effect plays and before the count drops. For example, with
		// aerialPulse 1 and isReset, the guard plays and the count becomes 0; the next such call
		// ends the state and returns false.
		if (effectSkip) return true;
		gobjPlayerController.GetComponent<PlayerCharaController>().PlayAerialPulseGuard(mId);
		if (isReset) QuestResData.partyBonus.aerialPulse--;
		return true;
	}

	public bool CheckStoneskin(bool isReset, bool effectSkip = false)
	{
		if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.stoneskin)) return false;
		if (isReset && QuestResData.partyBonus.stoneskin <= 0)
		{
			AbilityStateController.ResetState(true, Define.eAbilityEffectType.stoneskin);
			return false;
		}
		if (effectSkip) return true;
		gobjPlayerController.GetComponent<PlayerCharaController>().PlayStoneskin(mId, gameObject);
		if (isReset) QuestResData.partyBonus.stoneskin--;
		return true;
	}

	public void SetStoneskin(GameObject tagObj){ SetPremiumGuardEffect("Abi_Prem_Stoneskin_Impact_Control", tagObj); }
	public void SetMasterSummonGuard(){ SetPremiumGuardEffect("Abi_Prem_MasterSummon_Impact_Control", gameObject); }
	public void SetAerialPulseGuard(){ SetPremiumGuardEffect("Abi_Prem_AerialPulse_Impact_Control", gameObject); }
	public void SetGurdianGuard(GameObject tagObj){ SetPremiumGuardEffect("Abi_Prem_GuardianDeity_Impact_Control", tagObj); }

	private void SetPremiumGuardEffect(string clip, GameObject tagObj)
	{
		// Guard effects play only when the premium is enabled.
		if (!GameResData.player[mId].premiumData.enable) return;
		gobjPremiumSkill.GetComponent<JobSkillController>().SetFellow(clip, tagObj);
	}

	// エアリアルヒール: ターン回復
	public bool PlayAerialHeal()
	{
		if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.aerialHeal)) return false;
		GameResData.StateEffect data = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.aerialHeal);
		// True only when the heal state is active and this character owns it.
		return data != null && data.charaId == mId;
	}

	// ノクターンの効果が切れたら表示を戻す
	private void NocturneEndCheck()
	{
		// Nothing happens while the noctune buff remains.
		if (IsSetBuff(Define.eStateEffectId.noctune)) return;
		SetTransEnd();
	}

	public bool IsPlaySoulVoice()
	{
		return mIsPlayPremiumSkill && AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.soulVoice);
	}

	// プレミアムの終了フェーズ: 効果が切れた段を戻す
	private bool SetEndPhase_Premium(int category, bool isChocoboReset)
	{
		if (!GameResData.player[mId].premiumData.enable) return false;
		if (isChocoboReset) ResetPremSingState();
		// Returns true only when a premium skill is playing and at least one of arousal, last
		// resort, hissatsu or violent is active.
		if (mIsPlayPremiumSkill && !mIsArousalActive && !mIsLastResortActive && !mIsHissatsuActive && !mIsViolentActive) return false;
		return mIsPlayPremiumSkill;
	}

	public void CheckEndPremium()
	{
		// Requests the premium end when a skill is playing and this character's saved count is 0.
		if (mIsPlayPremiumSkill && QuestResData.resumeBattle.premCount[mId] == 0) mIsEndReqPremiumSkill = true;
	}

	// 魔封剣
	public void SetMafukenEnable(bool isEnable){ mIsMafukenEnable = isEnable; }
	public void ResetMafuken(){ mIsMafukenEnable = false; mPlayMafuken = false; mIsMafukenDamage = false; }
	private void SetMafukenDrain()
	{
		// Charges only once per recorded mafuken hit, because the flag is consumed afterwards.
		if (!mIsMafukenEnable || !mIsMafukenDamage) return;
		AddAbilityCharge(GameResData.player[mId].premiumData.param0, 0);
		mIsMafukenDamage = false;
	}

	private void UpdateGlenStance()
	{
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().UpdateBuff(mAnimStat, GameResData.player[mId].stateGrapType);
	}

	/// <summary>
	/// Clears the mine-bullet flag once the count reaches 0 or below.
	/// </summary>
	public void CheckMineBullets(){ if (mIsSetMineBullets && mMineBulletsNum <= 0) mIsSetMineBullets = false; }
	public void CheckBearKilling(){ if (!IsSetBuff(Define.eStateEffectId.machineGun)) return; EntryEvent(ePlayerEvent.machineGun, null); }

	// 戦闘開始時のプレミアム/アクセサリの再計算
	public void UpdateBattleStartPremBuff(){ UpdateChaosAtkBuffRate(); }
	public void UpdateBattleStartAcce(){ SetLsHpAndBuff(false); }
}
