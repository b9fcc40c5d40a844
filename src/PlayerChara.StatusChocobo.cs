/*
 * Handles a battle character's status: damage motion, ability gauge changes, attack counts,
 * avoiding death, and refreshing abilities, status and weapon after a summon. Most methods read
 * and write the shared per-character record GameResData.player[mId], and some also read or write
 * components such as BattleCharaCommon and PlayerCharaDebuffController. UpdateBaseStatus copies
 * the base values into the BattleCharaCommon status and then calls UpdateChocoboState, which
 * layers buff-based strength changes on top through UpdateStrUpState. UpdateChocoboWeapon does
 * nothing unless SetChocoboWeaponUpdate has raised its flag, and it clears that flag once it has
 * finished. GetAttackNum rebuilds mJumpNum as a side effect, so read that field only after calling
 * it.
 */
using UnityEngine;
using static Define;

/// <summary>
/// プレイヤー表示.
/// </summary>
public partial class PlayerChara : MonoBehaviour {

	#region 処理

	/// <summary>
	/// ダメージ時モーションの設定.
	/// </summary>
	/// <param name="isPrem">If set to <c>true</c> is premium.</param>
	public void SetDamageMotion(bool isPrem=false){
		// 非表示状態なら動かさない.
		if (mIsHide) return;
		// The motion is skipped if either the local hide flag or the BattleCharaCommon hide flag
		// is set.
		if (gameObject.GetComponent<BattleCharaCommon>().IsHide) return;
		ChangeAnim(EAnim.Damage);
		// プレミアムスキルでは通常状態へ戻らないようにする.
		if (!isPrem){
			// Only non-premium calls raise mIsAnimDefault; a premium call leaves the flag with
			// whatever value it already had.
			mIsAnimDefault = true;
		}
	}
	/// <summary>
	/// プレイヤーのアビリティ攻撃区間通過状態の取得.
	/// </summary>
	/// <returns><c>true</c> if this instance is play interrupt; otherwise, <c>false</c>.</returns>
	public bool IsPlayInterrupt(){ return mPlayCaInterrupt; }

	/// <summary>
	/// マジックコンボ中取得.
	/// </summary>
	/// <returns><c>true</c>, if magic comb was ised, <c>false</c> otherwise.</returns>
	public bool IsMagicCombo(){ return mIsMagicCombo || mIsMagicComboReq > 0; }

	/// <summary>
	/// アビリティ攻撃中取得.
	/// </summary>
	/// <returns><c>true</c>, if play effect was ised, <c>false</c> otherwise.</returns>
	public bool IsPlayEffect(){
		// The result comes straight from the AttackEffectController on gobjAttackEffect.
		return gobjAttackEffect.GetComponent<AttackEffectController>().IsPlaying();
	}

	/// <summary>
	/// アビリティチャージ演出の表示（アビリティ数が1体の場合のみ使用）.
	/// </summary>
	/// <param name="chargePoint">チャージポイント.</param>
	private void ChargeAbilityOne(int chargePoint){
		Vector3 chargePos = Vector3.zero;
		// The effect is placed at an offset from the character's default table position. For
		// example, a default of (100, 200) gives (148, 264, -5).
		chargePos.x = PlayerCharaController.charaDefaultPos[mId, 0] + 48;
		chargePos.y = PlayerCharaController.charaDefaultPos[mId, 1] + 64;
		chargePos.z = -5.0f;
		// The controller's ability point display is updated for this character before the charge
		// effect itself is spawned.
		gobjPlayerController.GetComponent<PlayerCharaController>().UpdateCaPoint(chargePoint, mId, true, eSorceryType.none);
		gobjAbilityCharge.GetComponent<ChargeAbility>().Set(chargePoint, chargePos, defaultAbiColor);
	}

	/// <summary>
	/// アビリティチャージ.
	/// </summary>
	/// <param name="addValue">Add value.</param>
	/// <param name="addRate">Add rate.</param>
	public void AddAbilityCharge(int addValue, int addRate){
		// Guardian Deity状態の場合はアビリティゲージが上昇しない.
		if (CheckGuardianDeity()) return;
		// The skill id is read up front because the hidden branch below needs it to spot AlterEgo.
		Define.eSkill skillId = GameResData.player[mId].skillData.id;
		// ベノムフォグでの避け.
		if (gameObject.GetComponent<BattleCharaCommon>().IsHide){
			// An AlterEgo hide is used up by this one call: the skill turn and damage rate go to
			// 0, both skill flags are cleared, the hide flag is dropped and the visual is
			// disabled.
			if (skillId == Define.eSkill.s012_AlterEgo){
				GameResData.player[mId].skillBonus.skillTurn = 0;
				mIsSkill = false;
				mIsSkillAct = false;
				gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
				GameResData.player[mId].skillBonus.damageRate = 0;
				EnableAlterEgo(false);
			}
			Vector3 offsetPosition = gameObject.transform.localPosition;
			// While hidden, the gauge is left unchanged. Instead, a damage popup with the value -1
			// is shown at the character's position, and the method returns.
			DamageController.SetDamage(offsetPosition, -1, DamageController.eDamageResultType.normal, 1.0f);
			return;
		}
		// The debuff data is captured before the Reset on the next line runs, so the loops below
		// work from the turn count and active flag the debuff had before the reset.
		PlayerCharaDebuffController.DebuffData debuffData = GetDebuffDataOne(Define.eStateEffectId.magicDisturbance);
		// 一度、強制リセット（不具合対策）.
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.magicDisturbance);
		// nowABV holds one total. That same total is then subtracted from every slot, not a
		// per-slot share.
		int nowABV = 0;
		// 減少実行.
		if (addValue >0){
			// 減少させるabilityゲージの計算.
			for (int i = 0; i < 4; i++){
				if(GameResData.player[mId].abilityData[i].isSet != true) continue;
				// Each set slot adds the full addValue. With addValue 10 and 3 set slots, nowABV
				// is 30, and it becomes 60 if IsSkillContinuous is true.
				nowABV += addValue;
			}
			// ゲージ連続攻撃スキル線を考慮する.
			if(IsSkillContinuous()){
				nowABV *= 2;
			}
			// 減少させるabilityゲージを減算.
			for (int i = 0; i < 4; i++){
				// This loop does not skip unset slots. Under maximum magic disturbance, slot 1 is
				// assigned invocSet minus the total instead of having the total subtracted, and
				// the disturbance turn drops by one per call.
				if(PlayerCharaController.IsMagicDisturbanceMax(mId) && i == 1){
					GameResData.player[mId].abilityCnt[i] = GameResData.player[mId].abilityData[i].invocSet - nowABV;
					// 魔法陣デバフ持続ターン数を減らす.
					SetMagicDisturbance(debuffData.turn - 1);
					// Slot 1 loses its ready state here only when the disturbance had 1 or fewer
					// turns left before this call.
					if(debuffData.turn <= 1){
						GameResData.player[mId].abilityData[i].isReady = false;
					}
				}else{
					GameResData.player[mId].abilityCnt[i] -= nowABV;
					// While the disturbance is active, slot 1 keeps its ready flag; every other
					// slot is always made not ready.
					if(!debuffData.isActive || i != 1){
						GameResData.player[mId].abilityData[i].isReady = false;
					}
				}
			}
		}else{
			// 減少させるabilityゲージの計算（割合）.
			float rate = ((float)addRate / 100);
			// This rate branch runs whenever addValue is 0 or negative. Each set slot contributes
			// its invocSet times the rate, truncated: invocSet 200 at addRate 15 gives 30, so two
			// such slots give 60.
			for (int i = 0; i < 4; i++){
				if(GameResData.player[mId].abilityData[i].isSet != true) continue;
				nowABV += (int)((float)GameResData.player[mId].abilityData[i].invocSet * rate);
			}
			// ゲージ連続攻撃スキル線を考慮する.
			if(IsSkillContinuous()){
				nowABV *= 2;
			}
			// 減少させるabilityゲージを減算.
			for (int i = 0; i < 4; i++){
				if(PlayerCharaController.IsMagicDisturbanceMax(mId) && i == 1){
					GameResData.player[mId].abilityCnt[i] = GameResData.player[mId].abilityData[i].invocSet - nowABV;
					// 魔法陣デバフ持続ターン数を減らす.
					SetMagicDisturbance(debuffData.turn - 1);
					if(debuffData.turn <= 1){
						GameResData.player[mId].abilityData[i].isReady = false;
					}
				}else{
					GameResData.player[mId].abilityCnt[i] -= nowABV;
					if(!debuffData.isActive || i != 1){
						GameResData.player[mId].abilityData[i].isReady = false;
					}
				}
			}
		}
		// The animation is given the combined total, not any single slot's change.
		PlayAbilityChargeAnim(0, nowABV, 1);
	}

	/// <summary>
	/// アビリティゲージチャージ値の取得.
	/// </summary>
	/// <returns>The ability rate charge.</returns>
	/// <param name="addRate">Add rate.</param>
	/// <param name="isPremium">If set to <c>true</c> is premium.</param>
	/// <param name="isSummon">If set to <c>true</c> is summon.</param>
	/// <param name="isEffect">If set to <c>true</c> is effect.</param>
	public int GetAbilityRateCharge(int addRate, bool isPremium=false, bool isSummon=false, bool isEffect=true){
		int totalCharge = 0;
		for (int i = 0; i < 4; i++){
			if(GameResData.player[mId].abilityData[i].isSet != true) continue;
			// 召喚時の上昇制御
			if(isSummon){
				if (GameResData.player[mId].abilityData[i].data.sorceryType != eSorceryType.summon) continue;
			}
			// Each slot's gain is truncated toward zero. For example, invocSet 30 at addRate 3
			// gives 0.9, which truncates to 0 and is raised to 1 on the next line. Only an exact 0
			// is raised, so negative results are kept.
			int nowCharge = (int)((GameResData.player[mId].abilityData[i].invocSet * addRate) / 100.0f);
			// 1未満の場合は表記的に1とする.
			if (nowCharge == 0) nowCharge = 1;
			GameResData.player[mId].abilityCnt[i]  += nowCharge;
			totalCharge += nowCharge;
		}
		// With isEffect false, the gauges still change and the total is still returned; only the
		// on-screen number is skipped.
		if (isEffect){
			SetAbilityChargeNum(totalCharge, isPremium);
		}
		return totalCharge;
	}

	/// <summary>
	///  アビリティゲージチャージ値の取得（MAX時に必要値分のみ計算し、超過分は無視される）.
	/// </summary>
	/// <returns>MAXにする為のチャージ値.</returns>
	/// <param name="isPremium">If set to <c>true</c> is premium.</param>
	/// <param name="isSummon">If set to <c>true</c> is summon.</param>
	/// <param name="isEffect">If set to <c>true</c> is effect.</param>
	public int GetAbilityFullCharge(bool isPremium, bool isSummon, bool isEffect=true){
		// When isSummon is true, only slots whose sorcery type is summon are charged.
		int totalCharge = 0;
		for (int i = 0; i < 4; i++){
			if(GameResData.player[mId].abilityData[i].isSet != true) continue;
			// 召喚時の上昇制御
			if(isSummon){
				if (GameResData.player[mId].abilityData[i].data.sorceryType != eSorceryType.summon) continue;
			}
			// ゲージMAXに必要な値を一時保管.
			int addValue = GameResData.player[mId].abilityData[i].invocSet;
			// 現時点のゲージがマイナスの場合、マイナス分を加算.
			if (GameResData.player[mId].abilityCnt[i] < 0){
				// Any negative deficit is added on top of invocSet. A gauge at -20 with invocSet
				// 100 receives 120 and ends at 100, while a gauge already at 50 receives 100 and
				// ends at 150.
				addValue += -GameResData.player[mId].abilityCnt[i];
			}
			// ゲージをMAXまで上昇させる.
			GameResData.player[mId].abilityCnt[i] += addValue;
			// 最終的に上昇させるゲージ量を蓄積.
			totalCharge += addValue;
		}
		if (isEffect){
			SetAbilityChargeNum(totalCharge, isPremium);
		}
		return totalCharge;
	}
	/// <summary>
	/// キャラのレベルの取得.
	/// </summary>
	/// <returns>The level.</returns>
	public int GetLevel(){
		return GameResData.player[mId].lv;
	}
	/// <summary>
	/// スキルがアイアル(s011)で初回攻撃の場合、アタック中は敵を止めるフラグ.
	/// </summary>
	/// <returns><c>true</c>, if attack lock was ised, <c>false</c> otherwise.</returns>
	public bool IsAttackLock(){
		// This is true only for the s011_Iai skill on the first attack, as reported by
		// IsAttackFirst.
		if (GameResData.player[mId].skillData.id != eSkill.s011_Iai)
			return false;
		if(!IsAttackFirst()){
			return false;
		}
		return true;
	}

	/// <summary>
	/// 攻撃回数（LS等による増減のみ、武器マスタの攻撃回数は加算していないので注意）.
	/// </summary>
	/// <returns>The attack number.</returns>
	public int GetAttackNum(){
		int atkNum = 1;
		// mJumpNum is cleared on every call and rebuilt by the branches below alongside the attack
		// count.
		mJumpNum = 0;
		// リーダースキル.
		if (QuestResData.leaderId == mId && GameResData.player[4].enable == true && GameResData.player[4].jobId == 484 && GameResData.player[4].leaderSkillData.isActive){
			// This applies when this character is the leader and slot 4 is enabled, has job 484
			// and has an active leader skill. With the Jump skill, one extra jump is also counted.
			atkNum += 1;
			if (GameResData.player[mId].skillData.id == eSkill.s013_Jump){
				mJumpNum += 1;
			}
		}
		// This is the mirror case, where this character is slot 4 and the leader has that job. If
		// the leader is slot 4 itself, both checks pass and 2 is added.
		if (mId == 4 && GameResData.player[QuestResData.leaderId].enable == true && GameResData.player[QuestResData.leaderId].jobId == 484 && GameResData.player[QuestResData.leaderId].leaderSkillData.isActive){
			atkNum += 1;
			if (GameResData.player[mId].skillData.id == eSkill.s013_Jump){
				mJumpNum += 1;
			}
		}
		// プレミアムスキル.
		if (IsSetBuff(eStateEffectId.doubleSword)){
			int cid = GameResData.player[mId].cid;
			m_unit_premium_option data = MasterData.UnitPremiumOption[cid];
			// The stored roll is split by cumulative thresholds. With Param0 40, Param1 30 and
			// Param2 20, a roll of 35 adds 0, 50 adds 1, 75 adds 2 and 95 adds 3.
			int rand = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
			if (rand >= data.Param0){
				rand -= data.Param0;
				if (rand < data.Param1){
					atkNum += 1;
				}else{
					rand -= data.Param1;
					if (rand < data.Param2){
						atkNum += 2;
					}else{
						atkNum += 3;
					}
				}
			}
			// A fresh roll from 0 to 99 is stored for the next call. It lives in the resume data
			// rather than in this object.
			QuestResData.resumeBattle.premSkillRandomAll[mId][0] = Random.Range(0, 100);
		}
		// From here on, each active effect returns at once, so only the first match in this order
		// adds to the count. For example, with shout and pair both active, only the shout bonus is
		// applied.
		bool	prem_shout = IsSetBuff(eStateEffectId.shout);
		if (prem_shout){
			// Shout adds this character's premium count on top of everything accumulated so far.
			return	atkNum + QuestResData.resumeBattle.premCount[mId];
		}
		bool	prem_shippujinrai = IsSetBuff(eStateEffectId.shippujinrai);
		if (prem_shippujinrai){
			return atkNum + 1;
		}
		bool	prem_jechtShoot = IsSetBuff(eStateEffectId.jechtShoot);
		if (prem_jechtShoot){
			return atkNum + 1;
		}
		bool	prem_pair = IsSetBuff(eStateEffectId.pair);
		if (prem_pair){
			return atkNum + 1;
		}
		PlayerCharaDebuffController.DebuffData data0 = GetDebuffDataOne(eStateEffectId.glenStance);
		if (data0.isActive){
			// Each glen stance adds param0 minus one, so a param0 of 3 adds 2 attacks. Only the
			// first active stance, in the order 1 to 4, is applied.
			return atkNum + (data0.param0 - 1);
		}
		data0 = GetDebuffDataOne(eStateEffectId.glenStance2);
		if (data0.isActive){
			return atkNum + (data0.param0 - 1);
		}
		data0 = GetDebuffDataOne(eStateEffectId.glenStance3);
		if (data0.isActive){
			return atkNum + (data0.param0 - 1);
		}
		data0 = GetDebuffDataOne(eStateEffectId.glenStance4);
		if (data0.isActive){
			return atkNum + (data0.param0 - 1);
		}
		bool prem_hekaton = IsSetBuff(eStateEffectId.hekatonkheires);
		if(prem_hekaton){
			// Hekatonkheires is the only effect in this chain that also adds jumps, adding 2 of
			// them.
			mJumpNum += 2;
			return atkNum + 2;
		}
		bool prem_alterEgo = IsSetBuff(eStateEffectId.alterEgo);
		if(prem_alterEgo){
			return atkNum + 1;
		}
		PlayerCharaDebuffController.DebuffData data1 = GetDebuffDataOne(eStateEffectId.aggressor);
		if(data1.isActive){
			// Aggressor adds its param1 rather than param0.
			return atkNum + data1.param1;
		}
		return atkNum;
	}

	/// <summary>
	/// 敵の攻撃が始まらない.
	/// </summary>
	/// <returns><c>true</c>, if attack skip was ised, <c>false</c> otherwise.</returns>
	public bool IsAttackSkip(){
		return false;
	}

	/// <summary>
	/// リーダースキルによる攻撃回数増加の判定.
	/// </summary>
	/// <returns><c>true</c>, if destructive sword attack was ised, <c>false</c> otherwise.</returns>
	public bool IsDestructiveSwordAttack(){
		// These are the same two leader-skill conditions that GetAttackNum uses, but this check
		// leaves mJumpNum untouched.
		if (QuestResData.leaderId == mId && GameResData.player[4].enable == true && GameResData.player[4].jobId == 484 && GameResData.player[4].leaderSkillData.isActive){
			return true;
		}
		if (mId == 4 && GameResData.player[QuestResData.leaderId].enable == true && GameResData.player[QuestResData.leaderId].jobId == 484 && GameResData.player[QuestResData.leaderId].leaderSkillData.isActive){
			return true;
		}
		return false;
	}

	/// <summary>
	/// 麻痺、睡眠、凍結状態のチェック.
	/// </summary>
	/// <returns><c>true</c>, if can not action was issed, <c>false</c> otherwise.</returns>
	/// <param name="isPrem">If set to <c>true</c> is premium.</param>
	public bool IsCanNotAction(bool isPrem = true){
		// 麻痺、睡眠、凍結.
		bool s = IsSetBuff(eStateEffectId.paralysis);
		bool t = IsSetBuff(eStateEffectId.sleep);
		bool p = IsSetBuff(eStateEffectId.freeze);
		// lastResortDown stops action only for premium checks, and isPrem defaults to true.
		bool b = IsSetBuff(eStateEffectId.lastResortDown);
		// プレミアムスキル以外ではlastResortDownでも動く.
		if (!isPrem) b = false;
		return s || t || p || b;
	}
	/// <summary>
	/// 効果のあるスキル/魔法数の取得.
	/// </summary>
	/// <returns>The active buff number.</returns>
	public int GetActiveBuffNum(){
		// Every active entry in the debuff controller counts once, and the switch below can add at
		// most one more.
		PlayerCharaDebuffController.DebuffData[] datas = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataAll();
		int iRet = 0;
		for (int i = 0; i < datas.Length; ++i){
			if (datas[i].isActive){
				iRet++;
			}
		}
		// These skills track their effect outside the debuff list, so an active bonus value or
		// hide state counts as one extra effect.
		switch (GameResData.player[mId].skillData.id){
			// 非デバフ（攻撃力しか効果がないので別途判定.
			case Define.eSkill.s036_WarCry:
			case Define.eSkill.s001_OverPower:
				if (GameResData.player[mId].skillBonus.strUp > 0){
					iRet++;
				}
				break;
			case Define.eSkill.s039_ShadowAlterEgo:
			case Define.eSkill.s012_AlterEgo:
				if (gameObject.GetComponent<BattleCharaCommon>().IsHide){
					iRet++;
				}
				break;
			case Define.eSkill.s023_MagicSword:
				if (GameResData.player[mId].skillBonus.skillQuest > 0){
					iRet++;
				}
				break;
			case Define.eSkill.s045_Sange:
				if (GameResData.player[mId].skillBonus.skillPlayCnt > 0){
					iRet++;
				}
				break;
			case Define.eSkill.s037_AstralPassage:
				if (GameResData.player[mId].skillBonus.skillQuest > 0){
					iRet++;
				}
				break;
		}
		return iRet;
	}
	
	/// <summary>
	/// Debuff表示数の取得.
	/// </summary>
	/// <returns>The debuff number.</returns>
	public int GetDebuffNum(){
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDebuffNum();
	}
	
	/// <summary>
	/// 白魔法攻撃力の変動取得.
	/// </summary>
	/// <returns>The white magic up.</returns>
	public float GetWhiteMagicUp(){
		PlayerCharaDebuffController.DebuffData data0 = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(eStateEffectId.whiteAbilityUpOne);
		if (data0.isActive){
			// param0 is read as a percentage bonus, so 25 gives 1.25. When the effect is inactive,
			// the multiplier is 1.0.
			return(1 + data0.param0/100.0f);
		}else{
			return(1.0f);
		}
	}
	/// <summary>
	/// 死亡チェック.
	/// </summary>
	/// <returns><c>true</c>, if death was set, <c>false</c> otherwise.</returns>
	/// <param name="counterObject">Counter object.</param>
	/// <param name="isMissEffect">If set to <c>true</c> is miss effect.</param>
	public bool SetDeath(GameObject counterObject, bool isMissEffect=true){
		// 非表示状態なら死亡させない.
		if (IsHide() || gameObject.GetComponent<BattleCharaCommon>().IsHide){
			// A hidden character avoids death: the method returns false, and the hide-granting
			// skill is consumed or counted down.
			Define.eSkill skillId = GameResData.player[mId].skillData.id;
			if (skillId == Define.eSkill.s012_AlterEgo){
				mIsSkill = false;
				mIsSkillAct = false;
				GameResData.player[mId].skillBonus.damageRate = 0;
				GameResData.player[mId].skillBonus.skillTurn = 0;
				gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
				// HIDE状態をリセットして再発動可能状態に戻さないと次のアビリティで発動が出来ない.
				gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
			}
			// シャドウアルターエゴは残り回数を減らし、無くなったら解除.
			if (skillId == Define.eSkill.s039_ShadowAlterEgo){
				// Each avoided hit uses up one charge. Going from 2 to 1 keeps the effect and
				// reapplies its visual, while going from 1 to 0 clamps the count at 0 and ends the
				// hide.
				GameResData.player[mId].skillBonus.skillQuest--;
				if (GameResData.player[mId].skillBonus.skillQuest <= 0){
					GameResData.player[mId].skillBonus.skillQuest = 0;
					mIsSkill = false;
					mIsSkillAct = false;
					gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
					gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
				}else{
					EnableShadowAlterEgo(true);
				}
			}
			// The avoid counter goes up for every avoided death, whatever the skill.
			QuestResData.resumeBattle.avoidCnt[mId]++;
			// The attacking object is passed on so a quick-draw response can be queued against it.
			EntryQuickDraw(counterObject);
			// ミス表示は標準、ミストレイは表示させない.
			if (isMissEffect){
				SetMissAnim();
			}
			return(false);
		}else{
			// A visible character reports the death to the controller and returns true.
			gobjPlayerController.GetComponent<PlayerCharaController>().SetDeathUpdate();
		}
		return(true);
	}
	
	/// <summary>
	/// クエストクリア時の処理.
	/// </summary>
	public void QuestClear(){
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(102);
	}

	/// <summary>
	/// 特定のスキルに反応するかチェック.
	/// </summary>
	/// <returns><c>true</c>, if check was countered, <c>false</c> otherwise.</returns>
	/// <param name="tagObj">Tag object.</param>
	/// <param name="counterType">Counter type.</param>
	/// <param name="attackData"> Attack data</param>
	/// <param name="damageData">Damage data.</param>
	private bool CounterCheck(GameObject tagObj, Enemy.eCounterType counterType, DamageController.PlayerAttackData attackData, DamageController.DamageData damageData = null){
		// When damageData is given, its element replaces the one in attackData before the enemy's
		// own check runs; otherwise attackData is passed through as it is.
		if (damageData != null)
			attackData.element = damageData.element;
		return tagObj.GetComponent<Enemy>().CounterCheck(gameObject, counterType, attackData);
	}
	/// <summary>
	/// クエスト開始時の初回モーション用初期化.
	/// </summary>
	public void ChocoboBattleStartInit () {
		// 状態保持.
		mPlayCaInterrupt = true;
	}
	/// <summary>
	/// 初期移動の設定.
	/// </summary>
	public void SetChocoboMove(){
		// BattleFieldでは画面外から表示.
		if (!mIsBattleField){
			// Until SetStand has run once, mIsBattleField is false and this entry path is used
			// instead.
			SetIn ();
		}else{
			// 気合ため連撃中の攻撃ではリセットしない.
			if (mPremiumSkillState < 3){
				// 表示されている状態から戦闘状態へ.
				if (mIsHide){
					// A hidden character finishes its show animation and loses the
					// BattleCharaCommon hide flag before it rejoins combat.
					ShowCharaAnimEnd();
					gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
				}else{
					// 表示にもどったつぎにリセットするステルス移動位置.
					if (mIsResetPosition){
						// ステルス移動位置.
						SetStealMove ();
					}else{
						// The down state is cleared only on the plain path, when there is neither
						// a hide nor a pending position reset.
						mIsDown = false;
						ChangeAnim (EAnim.Stand);
					}
				}	
			}
		}
		// 付与時のエフェクトは非表示.
		EnableArithmeticEffect(false);
	}
	/// <summary>
	/// 退却状態から待機状態へのモーションへ.
	/// </summary>
	public void SetStand(){
		ChangeAnim (EAnim.Stand);
		if(mIsBattleField && GameResData.player[mId].skillData.id == Define.eSkill.s013_Jump){
			// A hidden Jump character is brought back only once its job skill animation has
			// stopped, so a jump still in progress stays hidden.
			if(mIsHide && !gobjJobSkill.GetComponent<JobSkillController>().IsPlaying()){
				gobjCharaPosition.SetActive(true);
				gobjPremiumSkill.SetActive(true);
				ShowChara();
				gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
			}
		}
		// The first call sets mIsBattleField, which switches SetChocoboMove onto its battlefield
		// branch from then on.
		if (!mIsBattleField){
			mIsBattleField = true;
		}
	}
	/// <summary>
	/// 召喚後のアビリティ情報の更新.
	/// </summary>
	public void UpdateChocoboAbility(){
		LeaderSkill.CheckSkillAwake(false);
		// 召喚後のアビリティアニメを設定.
		bool abiAdd = false;
		for (int i = 0; i < 4; i++){
			if (GameResData.player[mId].abilityData[i].isSet != true)
				continue;
			int id = GameResData.player[mId].abilityData[i].data.id;
			eAbilityType type = GameResData.player[mId].abilityData[i].data.type;
			// Abilities gained through a summon are loaded when their animation name is not yet
			// enabled on the effect controller.
			string name = gobjAttackEffect.GetComponent<AttackEffectController>().GetAbilityName(id, type);
			if (!gobjAttackEffect.GetComponent<AttackEffectController>().IsEnableAbility(name)) {
				gobjAttackEffect.GetComponent<AttackEffectController>().JoinAbility(id, type, gobjAttackEffect);
				abiAdd = true;
			}
		}
		// 新たなアビリティアニメの読込時には再度、初期化が必要.
		if (abiAdd){
			// Initialize runs once, and only after at least one new ability animation was joined.
			gobjAttackEffect.GetComponent<AttackEffectController>().Initialize(gameObject);
		}
		// マジックソードの再取得.
		eSkill skillId = GameResData.player[mId].skillData.id;
		// mMagicSwordId is reset for every skill but recalculated only for s023_MagicSword, so
		// other skills always end with -1.
		mMagicSwordId = -1;
		if (skillId == eSkill.s023_MagicSword){
			int id = 1;
			mMagicSwordId = -1;
			if(GameResData.player[mId].abilityData[id].isSet){
				for(int i=0; i<8; i++){
					// Only slot 1 is examined. A non-zero attack type breaks out at once and
					// leaves -1; otherwise the first attribute index from 0 to 7 with a positive
					// value wins, so attributes {0, 0, 5, ...} give 2.
					if((int)GameResData.player[mId].abilityData[id].data.attackType != 0){
						break;
					}
					int val = GameResData.player[mId].abilityData[id].data.attr[i];
					if(val > 0){
						mMagicSwordId = i;
						break;
					}
				}
			}
			GameResData.CharaStatus data = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			// The magic sword flag follows whether an index was found, and all skill attributes
			// are cleared before the status is written back.
			data.isMagicSword = (mMagicSwordId == -1) ? false : true;
			for (int i = 0; i < data.skillAttribute.Length; i++){
				data.skillAttribute[i] = 0;
			}
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(data);
		}
	
		if (IsSetBuff(eStateEffectId.psSummon)) {
			// While the summon premium buff is active, the premium data is refilled from
			// GetPremiumParam(1).
			GameResData.player [mId].premiumData.Set (GetPremiumParam (1));
		}

	}
	/// <summary>
	/// ステータス変更系メソッド呼び出し箇所とバトルセットアップ箇所に変更が加わった場合は
	///  UpdateChocoboState、UpdateBaseStatus、ChocoboBattleStartを検索し
	/// 影響がないかを確認してください　
	/// ステータスのアップデート.
	/// </summary>
	public void UpdateChocoboState(){
		// プレミアムスキル.
		if(IsSetBuff(eStateEffectId.arousal)){
			// Each active buff reapplies a strength percentage. These checks are independent, so
			// several active buffs each call UpdateStrUpState in turn.
			UpdateStrUpState(GameResData.player[mId].premiumData.param0);
		}
		if(IsSetBuff(eStateEffectId.superNova) || IsSetBuff(eStateEffectId.grandCross)){
			m_unit_premium_skill data = GetCosmosParam();
			UpdateStrUpState(data.Param0[0]);
		}
		if(IsSetBuff(eStateEffectId.completeAltema)){
			PlayerCharaDebuffController.DebuffData comData = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(eStateEffectId.completeAltema);
			// The message count is taken from the completeAltema entry's option before its
			// strength is applied.
			mPremMsgCnt = comData.option;
			// GetChaosNumState(true) is scaled by 100 into the percentage form that
			// UpdateStrUpState expects.
			UpdateStrUpState(GetChaosNumState(true) * 100.0f);
		}
		if (IsSetBuff(Define.eStateEffectId.lastResort)){
			UpdateStrUpState(GameResData.player[mId].premiumData.param0);
			// Last resort uses param0 for strength and param2 for the premium damage limit.
			SetPremDamageLimit(GameResData.player[mId].premiumData.param2);
		}
	}
	/// <summary>
	/// GameResDataの更新.
	/// </summary>
	public void UpdateBaseStatus(){
		// The copy must finish before UpdateChocoboState runs, because UpdateStrUpState reads atk
		// and baseStr from this same status.
		GameResData.CharaStatus data = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// ステータス.
		data.maxHp = GameResData.player[mId].maxHp;
		data.hp = GameResData.player[mId].hp;
		data.atk = GameResData.player[mId].atk;
		data.strength = GameResData.player[mId].strength;
		data.intelligence = GameResData.player[mId].intelligence;
		data.agility = GameResData.player[mId].agility;
		data.luck = GameResData.player[mId].luck;
		data.def = GameResData.player[mId].def;
		data.mdef = GameResData.player[mId].mdef;
		data.baseStr = GameResData.player[mId].baseStr;
		data.baseInt = GameResData.player[mId].baseInt;
		data.critical = GameResData.player[mId].critical;
		data.avoid = GameResData.player[mId].avoid;
		data.intSummonMul = GameResData.player[mId].intSummonMul;
		// The loop is bounded by the source array, so the status array must be at least as long as
		// it.
		for (int i = 0; i < GameResData.player[mId].atkAttribute.Length; i++){
			data.atkAttribute[i] = GameResData.player[mId].atkAttribute[i];
		}
		data.equipMainWeapon = GameResData.player[mId].equipMainWeapon;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(data);

		// GameResDataに設定されたボーナスステータスの反映.
		UpdateChocoboState();
	}
	/// <summary>
	/// 攻撃力にアップ率を加算した結果に更新する
	/// Param :　現在の量.
	/// </summary>
	/// <param name="param">Parameter.</param>
	private void UpdateStrUpState(float param){
		GameResData.CharaStatus data = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// 白魔法、黒魔法の切り替え時には白魔法のStrが足されてしまうので上記を除いた加算値を退避.
		int strTmp = (int)(data.atk - data.baseStr);
		// 攻撃力アップ.
		int strUp = (int)(data.baseStr * (param / 100.0f));
		// Whatever atk holds above baseStr is kept, and baseStr is scaled. With atk 150, baseStr
		// 100 and param 130, the result is 130 + 50 = 180, and calling again with 130 gives 210.
		// Repeated calls therefore compound, while a param of 100 leaves atk unchanged.
		data.atk = (strUp + strTmp);
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(data);
	}
	/// <summary>
	/// 武器変更を伝搬する.
	/// </summary>
	public void SetChocoboWeaponUpdate(){
		// The flag only marks pending work, which UpdateChocoboWeapon consumes later.
		mIsChocoboChangeWeapon = true;
	}
	/// <summary>
	/// 召喚後の武器情報の更新.
	/// </summary>
	public void UpdateChocoboWeapon(){
		// 武器変更がない場合は、なにもしない.
		if (!mIsChocoboChangeWeapon) return;

		CharacterLoader.CharaData charaData = CharacterLoader.GetData(mId);
		CharaMgr charaMgr = gameObject.GetComponentInChildren<CharaMgr>();
		// 弓、両手剣、槍の場合は武器モーションが変化するようAddAnimationを更新.
		if (GameResData.player[mId].weaponType == 22 ||
		GameResData.player[mId].weaponType == 18 ||
		GameResData.player[mId].weaponType == 20)
		{
			// The old added animation is removed before the attack animation is added, so the set
			// is replaced rather than stacked.
			charaMgr.SubAnim();
			charaMgr.AddAttackAnim(charaData.attackAnim, null);
		}
		// 武器背景エフェクトマテリアルを取得.
		matWeaponEffect = null;
		if(GameResData.player[mId].weaponType == 2){
			// クロスボウの場合は別途対応.
			Material[] tmp = charaData.weaponEffect.GetComponentInChildren<Script_SpriteStudio_Root>().TableMaterial;
			// The table is scanned with a stride of 4, and the first material whose name contains
			// the effect object's name is taken.
			for(int i=0; i<tmp.Length; i+=4){
				if (tmp[i].name.IndexOf(charaData.weaponEffect.name) >= 0){
					matWeaponEffect = tmp[i];
					break;
				}
			}
		}
		// ジョブスキル
		gobjJobSkill.GetComponent<JobSkillController>().SetMaterial(null, charaData.weaponMaterial, matWeaponEffect);
		// プレミアムスキル
		gobjPremiumSkill.GetComponent<JobSkillController>().SetMaterial(null, charaData.weaponMaterial, matWeaponEffect);
		// 武器
		charaMgr.SetWeaponMaterial(charaData.weaponMaterial);

		// 攻撃エフェクト背景を変更.
		JoinBasicAttackEffect();
		// ドラゴンテイマーのdragonTreasure中の武器処理.
		if (GameResData.player[mId].jobId == 395){
			// The stealth material has to be set after the normal weapon material above, or it
			// would be overwritten.
			if (IsSetBuff(eStateEffectId.dragonTreasure)){
				// 武器をステルスへ.
				charaMgr.SetWeaponMaterial(matTransMaterial);
				mStrBasicEffect = "WeaponEffect_00_801";
			}
		}
		charaMgr.SetWeaponUpdate();
		// Clearing the flag makes further calls do nothing until SetChocoboWeaponUpdate is called
		// again.
		mIsChocoboChangeWeapon = false;
		gobjAttackEffect.GetComponent<AttackEffectController>().Initialize(gameObject);
		// デフォルトのダメージ上限の取得.
		GameResData.player[mId].damageLimit = 9999;
		for (int i = 0, max=GameResData.player[mId].equipMainWeapon.mysticAddition.Count; i<max; i++){
			GameResData.MysticAdditionData wpnAddData = GameResData.player[mId].equipMainWeapon.mysticAddition[i];
			if (wpnAddData.type == m_mystic_additional.AdditionalType.LimitBreak){
				GameResData.player[mId].damageLimit = (int)wpnAddData.param;
			}
		}
		SetDamageLimit(GameResData.player[mId].damageLimit);
	}
	/// <summary>
	/// プレミアムブレイク中断時リセット.
	/// </summary>
	public void ChocoboBattleEndReset() {
		// エノキアンのステータス効果解除・無効化.
		if(gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.enochian).isActive){
			// Each of the three effects is reset and its state turned off only if it is active at
			// that moment.
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.enochian);
			SetEnochianState(false, false);
		}
		if(gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.sealMagic).isActive){
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.sealMagic);
			SetSealMagicState(false, false);
		}
		if(gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.remember).isActive){
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.remember);
			SetRememberState(false, false, false);
		}
	}
	#endregion
	
}
