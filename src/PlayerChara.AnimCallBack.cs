/*
 * Handles an ally character's entry to and exit from the battle field, its down states and panel
 * position updates, and the events raised by its character animation. AnimCallBack is the centre:
 * on a damage event it picks the target or targets, applies attack additions and mystic-weapon
 * effects, damages enemies or reflects the hit onto a player, then raises the break gauge and runs
 * skill follow-ups. On a position event it toggles the body's vertical offset toward the target.
 * It shares per-attack state with the rest of the class: mAttackCnt indexes gobjSkillTarget and
 * mDamageParam, whose per-hit values are read here, and mIsBattleField is set by SetIn/InStart and
 * cleared by SetOut. Helpers at the end turn addition data into enemy poison, darkness and bio
 * debuffs and call CheckMoruboruHood when the enemy reports it.
 */
using UnityEngine;
using PffMultiPlay;
using System.Collections.Generic;

/// <summary>
/// 味方キャラ表示制御用
/// </summary>
public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// アビリティ状態リセット
	/// </summary>
	private void ResetCaStatus()
	{
		// Restarting the count at 0 makes the next multi-hit sequence read gobjSkillTarget and
		// mDamageParam from their first entry.
		mAttackCnt					= 0;	// 攻撃カウント

		mIsMultiTarget				= false;
		mAbilityGaugeRate			= 0f;	// ブレイクゲージ上昇倍率
		gobjEnemyObjects			= null;
		mIsCaPlay					= false;
		mIsSkillSkip				= false;
		mPlayCaInterrupt			= true;

		// 被ダメージ上限
		SetDamageLimit(GameResData.player[mId].damageLimit);

		//記憶の欠片リセット
		mSkillMemento = -1;
		mSkillMementoCnt = 0;

		// スキル効果[s049_Encouraged]リセット
		if (GameResData.player[mId].skillData.id == Define.eSkill.s049_Encouraged) {
			// Only characters whose skill is s049_Encouraged get this flag cleared; others keep
			// their value.
			mIsSkillHeal	= false;
		}
	}

	/// <summary>
	/// バトルアクティブか
	/// </summary>
	/// <returns></returns>
	private bool IsActiveEnemy()
	{
		// バトルアクティブか
		if (BattleCommon.IsActiveBattleController()) {
			// Any one of the three checks is enough; the later component lookups run only when the
			// earlier checks fail.
			return true;
		}

		// メッセージ中か
		if (gobjBattleController.GetComponent<BattleController>().IsMsgProcStop()) {
			return true;
		}

		// エネミー側の処理中か
		if (gobjEnemyController.GetComponent<EnemyController>().IsPlayAbility()) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// ベースアニメに戻す
	/// </summary>
	public void SetBaseAnim()
	{
		// With this flag false, the next position callback offsets the body toward the target
		// instead of resetting it.
		mIsChangeMoveLine			= false;
		mIsAnimDefault				= false;
		mAnimStat					= EAnim.Stand;

		mIsAttack					= false;
		mPlayCaInterrupt			= true;

		this.gameObject.GetComponent<BattleCharaCommon>().ActionEnd();

		// 戦場にいるか
		if (mIsBattleField) {
			// On the field the body is re-centred and stands. Off the field it is parked at x=500,
			// the same spot SetOut uses, and no animation is changed.
			gobjCharaPosition.transform.localPosition	= Vector3.zero;
			ChangeAnim(EAnim.Stand);
		} else {
			gobjCharaPosition.transform.localPosition	= new Vector3(500.0f, 0.0f, 0.0f);
		}
	}

	/// <summary>
	/// バトルフィールドへの侵入開始
	/// </summary>
	/// <param name="isDown"></param>
	public void InStart(bool isDown=false)
	{
		// Runs even when the character is already on the field; the early return below only skips
		// the entry setup.
		ResetPosition(true);

		// 戦場にすでにいるか
		if (mIsBattleField) {
			return;
		}

		this.gameObject.SetActive(true);

		if (isDown) {
			mIsMissDown	= true;
			ChangeAnim(EAnim.Down);
			EnableSingEffect(true);
			SetArousalActive(true);
			SetLastResortActive(true);
			SetHissatsuActive(true);
			SetViolentActive(true);
			// Same debuff-controller offset that SetDown uses and that the non-down branch uses
			// for a character that cannot act.
			gobjDebuffController.transform.localPosition	= new Vector3(0.0f, 0.0f, -1.0f);
		} else {
			ChangeAnim(EAnim.In);
			
			EnableJobSkillEffect(true);
			if (IsCanNotAction()) {
				gobjDebuffController.transform.localPosition	= new Vector3(0.0f, 0.0f, -1.0f);
			}
			SetArousalActive(true);
			SetLastResortActive(true);
			SetHissatsuActive(true);
			SetViolentActive(true);
		}
		gobjCharaPosition.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
		gobjPremiumSkill.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
		mIsBattleField	= true;
		mIsAnimDefault	= true;
		// These two job ids show the cosmos aura; SetIn applies the same check.
		if (GameResData.player[mId].jobId == 354 || GameResData.player[mId].jobId == 352) {
			gobjCosmosAura.SetActive(true);
		}
		// A character that cannot act is recorded as mIsMissDown even when isDown was false and
		// the In animation was played.
		if (IsCanNotAction()) {
			isDown	= true;
		}
		mIsMissDown		= isDown;
		mSkillSetCnt	= 0.0f;

		// オーバーパワーオーラOFF
		gobjOverPower.SetActive(false);
	}

	/// <summary>
	/// ダウン状態になる
	/// </summary>
	public void SetDown(bool isPremium=false)
	{
		ChangeAnim(EAnim.Down);
		if (!isPremium) {
			EnableSingEffect(true);
		}
		gobjDebuffController.transform.localPosition	= new Vector3(0.0f, 0.0f, -1.0f);
		// A premium down sets mIsDown and leaves mIsAnimDefault and the sing effect alone. An
		// ordinary down sets mIsMissDown and mIsAnimDefault instead.
		if (isPremium) {
			mIsDown	= true;
		} else {
			mIsMissDown	= true;
	        mIsAnimDefault = true;
		}
	}

	/// <summary>
	/// ダウン状態をセットする
	/// </summary>
	public void SetDownState()
	{
		// This reset and the job 112 count clear run before the early return, so they happen
		// whether or not the character is on the field.
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(25);	// ツヨイチョップリセット

		// スピリットウェーブ
		if (GameResData.player[mId].jobId == 112) {
			QuestResData.resumeBattle.premCount[mId]	= 0;
		}

		// 戦闘準備中ならダウンでフルパワーカウント破棄
		if (mIsBattleField) {
			// Because of this return, the s050_FullPower skill quest is cleared only while
			// mIsBattleField is false.
			return;
		}
		// s050_FullPower ダウンでスキルクエスト破棄
		if (GameResData.player[mId].skillData.id == Define.eSkill.s050_FullPower) {
			GameResData.player[mId].skillBonus.skillQuest	= 0;
		}
	}

	/// <summary>
	/// スピリットウェーブのデバフをリセットする
	/// </summary>
	public void ResetSpritWave()
	{
		// Only job 112 is affected. Its count is zeroed and PlayerCharaController is asked to
		// refresh this character's attributes.
		if (GameResData.player[mId].jobId != 112) {
			return;
		}
		QuestResData.resumeBattle.premCount[mId]	= 0;
		gobjPlayerController.GetComponent<PlayerCharaController>().UpdateAttrChara(mId, false);
	}

	/// <summary>
	/// パネルの位置変動設定
	/// </summary>
	/// <param name="linePanelNum"></param>
	/// <param name="setNum"></param>
	public void SetPanelNum(int linePanelNum, int setNum)
	{
		Define.eSkill	skillId	= GameResData.player[mId].skillData.id;

		// The bonuses fire only when the panel lands on the line's own number; for example,
		// linePanelNum 3 with setNum 3 flags the arithmetic request and applies the
		// decorationSword effectValue2 as premium damage up.
		if (linePanelNum == setNum) {
			if (skillId == Define.eSkill.s026_Arithmetic) {		// s026_Arithmetic アリスメティック
				mIsPlayArithmeticReq	= true;
			}
			GameResData.StateEffect	effect	= AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.decorationSword);
			if (effect != null) {
				SetPremDamageUp((int)effect.effectValue2);	// p116_AH_Excel 追加効果
			}
		}

		// GetSortieNum returns this value; -1 marks a character that cannot act.
		mSortieNum	= setNum;
		if (IsCanNotAction()) {
			mSortieNum	= -1;
		}

		// While the machine-gun buff is on, premCount mirrors the panel number. Any non-zero value
		// also resets debuff 128.
		if (IsSetBuff(Define.eStateEffectId.machineGun)) {
			QuestResData.resumeBattle.premCount[mId]	= setNum;	// 機関銃の弾数を更新
			if (setNum != 0) {
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(128);
			}
		}

		// リキの効果判定
		if (IsSetBuff(Define.eStateEffectId.pair) && setNum == 0 && !IsCanNotAction()) {
			int	turn	= GameResData.player[mId].premiumData.param0;
			SetDebuffState(Define.eStateEffectId.pairDamage, GameResData.player[mId].premiumData.param1, turn);
		}
	}

	/// <summary>
	/// パネル位置取得
	/// </summary>
	public int GetSortieNum()
	{
		return mSortieNum;
	}

	/// <summary>
	/// 戦場に侵入
	/// </summary>
	public void SetIn()
	{
		// Taken before mIsBattleField is set true below, so it records whether the character was
		// already on the field when SetIn was called.
		mIsSingBattleField	= mIsBattleField;

		if (GameResData.questData.isChocoboDungeon) {
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(86);	// チョコボの歌リセット
			
			// For job 380 in the chocobo dungeon the down flag is cleared so it can enter.
			if (GameResData.player[mId].jobId == 380) {
				// ダウンしていた場合、オメガウェポン血晶はチョコダンを進入可能にする
				mIsDown = false;
			}

		}

		// Already on the field with no pending premium-skill end: only the stand animation plays,
		// and none of the flags after this block are touched.
		if (mIsBattleField && !mIsEndReqPremiumSkill) {
			ChangeAnim(EAnim.Stand);
			return;
		} else {
			if (GameResData.questData.isChocoboDungeon) {
				// In the chocobo dungeon a character already playing In returns here, skipping the
				// field flags and aura below.
				if(mAnimStat == EAnim.In){
					return;
				}
				if (mEscapeStat == 3 && GameResData.player[mId].jobId == 46) {
					ShowCharaAnimEnd();
					// Clears the escape state so the position restore runs once per escape.
					mEscapeStat	= 0;
					// Zは変えず、X Y だけもとの座標に戻す
					Vector3		charaPos	= this.gameObject.transform.localPosition;
					this.gameObject.transform.localPosition	
						= new Vector3(PlayerCharaController.charaDefaultPos[mId, 0], PlayerCharaController.charaDefaultPos[mId, 1], charaPos.z);
					
				}
				
				EnableSingEffect(true);
			}
			gobjCharaPosition.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
			gobjPremiumSkill.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);

			this.gameObject.SetActive(true);

			// オーバーパワーオーラOFF
			gobjOverPower.SetActive(false);

			ChangeAnim(EAnim.In);
		}
		// Reached only on the entry branch; the stand branch has already returned.
		mIsAnimDefault	= true;

		mIsBattleField	= true;
		if (GameResData.player[mId].jobId == 354 || GameResData.player[mId].jobId == 352) {
			gobjCosmosAura.SetActive(true);
		}
	}

	/// <summary>
	/// 戦場から退場
	/// </summary>
	public void SetOut()
	{
		// 戦場にいないなら終了
		if (mIsBattleField == false) {
			return;
		}
		// Not on the field, or an EXA support character: SetOut does nothing and mIsBattleField
		// stays as it was.
		if (QuestResData.IsExaSupport(mId)) {
			return;
		}

		mIsBattleField	= false;
		mIsCounterIn	= false;

		// 隠蔽中か非表示にしていて退場した
		if (mIsHide || (IsCanNotAction() && !mIsPlayPremiumSkill)) {

			// ラストリゾート状態になっているか
			bool	isLastResort	= IsSetBuff(Define.eStateEffectId.lastResortDown);

			// ShowChara is called only when the lastResortDown buff is absent.
			if (!isLastResort) {
				ShowChara();
			}

			// 戦場外へ
			gobjCharaPosition.transform.localPosition	= new Vector3(500.0f, 0.0f, 0.0f);

			// A hidden or disabled character is removed at once, with its effect layers off and no
			// Out animation. Otherwise the Out animation plays and the object stays active.
			this.gameObject.SetActive(false);

			EnableJobSkillEffect(false);
			SetArousalActive(false);
			SetLastResortActive(false);
			EnableAlterEgo(false);
			EnableShadowAlterEgo(false);
			SetHissatsuActive(false);
			SetViolentActive(false);
			mIsAnimDefault	= false;
		} else {
			ChangeAnim(EAnim.Out);
			mIsAnimDefault = true;
		}
	}

	/// <summary>
	/// キャラアニメのコールバック
	/// </summary>
	/// <param name="stat"></param>
	/// <param name="dataId"></param>
	public void AnimCallBack(CharaMgr.eStatus stat, int dataId)
	{
		// actionEnd only clears the attack flag. damage resolves one hit, and position toggles the
		// move offset.
		switch (stat) {
		case CharaMgr.eStatus.actionEnd:	// 行動終了
			mIsAttack	= false;
			break;

		case CharaMgr.eStatus.damage:		// ダメージ発生
		{
			bool	isCritical		= false;
			mIsSplitAttack			= false;	//スキルタイプで分割は[s011_Iai 居合]のみ
			if (GameResData.player[mId].skillData.id == Define.eSkill.s011_Iai && mIsSkillAct) {
				mIsSplitAttack		= true;
			}

			// ballsRatio stays 0 unless the break is active, where it takes the dragon-power
			// bonus.
			float	ballsRatio		= 0f;
			int		firstAttackDamage = 0;
			int		firstAttackUniqueCounter = 0;
			bool	isBallsDamageProc = false;
			bool	isSkipBallsDamageProc = false;

			mIsDamage				= true;

			// 単体攻撃
			if (mNowAttackType == 0) {
				
				// skillCnt selects the entry in mDamageParam and gobjSkillTarget for this hit.
				int	skillCnt				= mAttackCnt;
				if (mIsPlayPremiumSkill) {
					// 「もみじおろし」「アルティマチェイン」「凡骨ダンス」リミットスキルならスキルカウント無視
					if (GameResData.player[mId].jobId == 358 || GameResData.player[mId].jobId == 382 ||GameResData.player[mId].jobId == 374 ||GameResData.player[mId].jobId == 469
						||GameResData.player[mId].jobId == 473 ) {
						// For these job ids during a premium skill, every hit reads entry 0, while
						// mAttackCnt still advances below.
						skillCnt	= 0;
					}
				}
				
				// ターゲットが複数指定可能ならターゲット選択
				Define.eSkill	skillId	= GameResData.player[mId].skillData.id;
				if (mIsSkillAct) {
					if (skillId == Define.eSkill.s014_Disturbance || skillId == Define.eSkill.s048_Meikyo) {		// s014_Disturbance 撹乱, s048_Meikyo 明鏡止水
						// Skill target lists replace the current target only while the skill is
						// acting. For s039/s054, they are also skipped during a premium skill or
						// CA.
						gobjTargetObject	= gobjSkillTarget[skillCnt];
					}
					if (skillId == Define.eSkill.s039_ShadowAlterEgo || skillId == Define.eSkill.s054_LightningStorm) {		// s039_ShadowAlterEgo シャドウアルターエゴ, s054_LightningStorm 閃空雷歩
						if (!mIsPlayPremiumSkill && !mIsCaPlay) {
							gobjTargetObject	= gobjSkillTarget[skillCnt];
						}
					}
				}
				if (mIsMultiTarget) {
					// 複数ターゲット（配列上限を超えた場合は帰還）
					if (gobjSkillTarget.Length <= skillCnt) {
						// Each early return here skips the rest of the hit, including the
						// mAttackCnt increment, the gauge and the reset of mIsPoison.
						return;
					}

					gobjTargetObject				= gobjSkillTarget[skillCnt];

					// ターゲットが空なら終了
					if (gobjTargetObject == null) {
						return;
					}

					// ターゲットオブジェクトの表示・非表示判定（表示状態でないと次へ向かう）
					if (gobjTargetObject.activeSelf == false) {
						return;
					}
				}

				if (gobjTargetObject == null) {
					return;
				}

				bool	isPlayerChara	= gobjTargetObject.GetComponent<BattleCharaCommon>().IsPlayer();
				if (!isPlayerChara && !gobjTargetObject.GetComponentInChildren<Enemy>().IsSetDamageTarget()) {
					// Breaks out of the switch. The gauge, critical effect and flag resets after
					// the single/area branch are skipped for a target that can no longer take
					// damage.
					break;
				}

				// ターゲットダウン効果
				if (mIsSkillAct) {
					if (skillId == Define.eSkill.s022_Dance || skillId == Define.eSkill.s053_EncoreDance) {	// s022_Dance ダンス・s053_EncoreDance アンコールダンス
						// Dance ends the skill ability on hit. Only job skill type 1 also lowers
						// the target's damage using skillData.param0.
						mIsSkill	= false;
						gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility(mId);
						if (mJobSkillType == 1) {
							mTagDebuffId	= 0;
							SetTargetParamDown(EnemyDebuffIcon.eType.DamageDown, GameResData.player[mId].skillData.param0);
						}
					}
				}
				if (mIsSkillAct && skillId == Define.eSkill.s032_Throw && mJobSkillType == 3) {		// s032_Throw 投擲
					int	param	= GameResData.player[mId].skillData.param0;
					SetTargetParamDown(EnemyDebuffIcon.eType.DefDown, param);
				}

				// 追加効果攻撃
				int		baseDamage	= (int)mDamageParam[skillCnt].damage;
				List<int>	additionIdList	= GetAttackAdditionalList();
				// Attack additions are not applied during a premium skill.
				if (additionIdList.Count > 0 && !mIsPlayPremiumSkill) {
					for (int i = 0; i < additionIdList.Count; i++) {
						int	id	= additionIdList[i];
						if (MasterData.UnitAttackAdditionData == null) {
							continue;
						}
						// Entries missing from the master table are skipped rather than failing.
						if (!MasterData.UnitAttackAdditionData.ContainsKey(id)) {
							continue;
						}
						m_unit_attack_addition		addition	= MasterData.UnitAttackAdditionData[id];

						// Drain amount: Param0 as a fixed value, else Param1 as a percent of base
						// damage, else the full base damage. For example, base 1000 with Param1 20
						// gives 200, and a memento healRate of 10 gives 220, healed to the whole
						// party.
						if (addition.Type == 2) {		// Hp吸収は命中判定なしで
							int	drainValue	= baseDamage;
							if (addition.Param0 > 0) {
								drainValue	= addition.Param0;
							} else if (addition.Param1 > 0) {
								drainValue	= (int)(drainValue * (addition.Param1 / 100f));
							}
							// 記憶の欠片＋6%回復
							if (GameResData.player[mId].mementoParam.healRate > 0) {
								drainValue	= (int)(drainValue * (1f + (GameResData.player[mId].mementoParam.healRate / 100f)));
							}
							gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(drainValue);
						}
						// Other addition types need a hit roll; types without a branch here do
						// nothing.
						if (AtkAdditionCommon.IsHit(addition)) {
							if (addition.Type == 0) {		// 毒
								SetPoisonAddBuff(gobjTargetObject, addition, 0);
							}
							if (addition.Type == 8) {		// 暗闇
								SetDarknessAddBuff(gobjTargetObject, addition);
							}
						}
					}
				}

				// 追加効果・ミスティックウェポン
				GameResData.MysticAdditionData	mysticAddition	= GetMysticAddition(m_mystic_additional.AdditionalType.DeathSickle);
				bool							isMysticDeath	= false;
				if (IsMysticAttackAddition()) {
					// デスサイズ・魔女の禁書
					if (mIsDeathAttack) {
						// The death check is consumed once. isMysticDeath then stops the normal
						// damage call below and the unique-counter update.
						gobjTargetObject.GetComponentInChildren<Enemy>().SetDeathCheck();
						mIsDeathAttack	= false;
						isMysticDeath	= true;
					}
					// ブラックアウト（やみあれ２）
					mysticAddition	= GetMysticAddition(m_mystic_additional.AdditionalType.BlackOut);
					if (mysticAddition != null && MysticWeaponCommon.IsHit(mysticAddition.rate)) {
						bool		isMoruboru	= gobjTargetObject.GetComponentInChildren<Enemy>().SetDarknessBuff(mysticAddition.turn, (int)mysticAddition.param, true);
						if (isMoruboru) {
							CheckMoruboruHood();
						}
					}
					mysticAddition	= GetMysticAddition(m_mystic_additional.AdditionalType.VenomBite);
					if (mysticAddition != null && MysticWeaponCommon.IsHit(mysticAddition.rate)) {
						float	targetMaxHp	= gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
						// Poison is a percent of the target's max HP, at least 1 and capped by
						// limit when limit is positive. For example, max HP 50000 with param 2
						// gives 1000, capped to 500 if limit is 500.
						float	poisonFixed		= targetMaxHp * (mysticAddition.param / 100f);
						if (poisonFixed <= 0f) {
							poisonFixed		= 1f;
						}
						if (poisonFixed > mysticAddition.limit && mysticAddition.limit > 0) {
							poisonFixed	= mysticAddition.limit;
						}
						SetPoisonBuff(gobjTargetObject, mysticAddition.turn, (int)poisonFixed, 0, true);
					}
				}

				// クリティカル判定
				isCritical	= mDamageParam[skillCnt].isCritical;

				// ダメージ発生
				if (!isPlayerChara) {
					// Stays 0 when the mystic death check was used, so no premium-skill damage is
					// added for that hit.
					int		attackDamage	= 0;
					if (!isMysticDeath) {
						attackDamage	= gobjTargetObject.GetComponentInChildren<Enemy>().SetDamage(baseDamage, mDamageParam[skillCnt].type, mIsSplitAttack);
					}
					Utility.Log("SetDamage : " + baseDamage + " ID:" + gobjTargetObject.GetComponentInChildren<Enemy>().GetId() + " AtkID:" + skillCnt);

					//おまもりで加算したパリィダメージ発生
					if(mPictLightDamage > 0){
						// おまもり効果一回消費
						if(mPictLightCnt > 0){
							mPictLightCnt--;
						}
						if(mPictLightCnt==0){
							gobjTargetObject.GetComponentInChildren<Enemy>().SetDamage(mPictLightDamage, DamageController.eDamageResultType.light, mIsSplitAttack);
							mPictLightDamage	= 0;
						}
					}

					// Read after the damage so that, during a limit skill, a target this hit has
					// just killed (its death waits for the skill's end) is kept from filling the
					// break gauge.
					bool	isLiveTarget	= gobjTargetObject.GetComponentInChildren<Enemy>().IsSetDamageTarget();

					// アビリティ状態チェック用のダメージ
					if (mIsPlayPremiumSkill) {
						QuestResData.exaTurnData.characteristic_skill_damage	+= attackDamage;
						if (!isLiveTarget) {
							isSkipBallsDamageProc = true;
						}
					}

					// カウンター
					if (!gobjTargetObject.GetComponentInChildren<Enemy>().IsSetDamageTarget()) {
						UpdateWeaponOption();
						if (GameResData.player[mId].jobId != 439) {		// ミドガルズオルム以外
							QuestResData.resumeBattle.leaderSkillCnt[mId]++;
							QuestResData.resumeBattle.monsterKillCnt[mId]++;

							// コスモス状態インスパイア中
							if (IsSetBuff(Define.eStateEffectId.destructiveSword) && mIsCaPlay && mCaStatus != PlayerChara.eAbilityState.cometEnd) {
								m_unit_premium_skill	cometParam	= GetCosmosParam();
								mAbilityChargeReqNum	+= GetAbilityRateCharge(cometParam.Param2, true);
								mAbilityChargeReqCnt	= 30f;		// 0.5秒後
							}
						}
					}
				} else {
					// こちらからのターゲットへのダメージを反撃とする
					gobjCounterObject	= this.gameObject;
					gobjTargetObject.GetComponentInChildren<PlayerChara>().SetDamageFast(true);
					gobjTargetObject.GetComponentInChildren<PlayerChara>().SetDamage(baseDamage, DamageController.eDamageResultType.reflection, Define.eDamageType.max, gobjCounterObject);
				}
				// A damage value of -1 marks no damage, so it does not raise the break gauge.
				if (mDamageParam[skillCnt].damage != -1) {
					isBallsDamageProc = true;
				}

				// s030_HpDrain HP吸収
				if (skillId == Define.eSkill.s030_HpDrain && mIsSkillReq) {
					SetJobSkillName(true);
					gobjJobSkill.GetComponent<JobSkillController>().Set((int)skillId, "AbiStart_Com_030_Control", Vector3.zero, Vector3.zero, false, false);
				}
				// バイオ効果発生
				if (mIsPoison) {
					SetBioBuff(gobjTargetObject);
				}

				// ヴィゾフォニル[AH_Weapon_117]状態なら弱点攻撃でゲージ貯める
				if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.vizophonil) && mIsCaPlay && mDamageParam[mAttackCnt].type == DamageController.eDamageResultType.weak && GetAbiData().sorceryType == Define.eSorceryType.black) {
					// Adds Param0/1000 of premium option 346 to the gauge. This needs the
					// vizophonil state, a CA, a weak hit on entry mAttackCnt and a black-sorcery
					// ability.
					m_unit_premium_option		option	= MasterData.UnitPremiumOption[346];
					AddGaugeSimple(option.Param0 / 1000f);
				}

				// カウントアップ
				if ((mIsSkillAct && (skillId == Define.eSkill.s014_Disturbance || skillId == Define.eSkill.s048_Meikyo || skillId == Define.eSkill.s039_ShadowAlterEgo)) || mIsMultiTarget) {
					// The counter only advances for these skills or multi-target attacks and wraps
					// at 9, so it stays within 0..8; 8 becomes 9, then 0.
					mAttackCnt++;
					if (mAttackCnt >= 9) {
						mAttackCnt	= mAttackCnt - 9;
					}
				}

				// ハイボルテージ（ミスティックウェポン）
				if (IsMysticAttackAddition()) {
					mysticAddition	= GetMysticAddition(m_mystic_additional.AdditionalType.HighVoltage);
					if (mysticAddition != null) {
						BreakGauge.SetGaugeNumberEx(mysticAddition.param);
					}
				}

				// もみじおろし
				if (IsSetBuff(Define.eStateEffectId.bradPayne) && isCritical) {
					AddGaugeSimple(GameResData.player[mId].premiumData.param0 / 1000f);
				}

				// Entry 0 feeds the dark-sword drain below. Drain-type hits and mystic-death hits
				// leave the unique counter at 0, which blocks the drain.
				firstAttackDamage			= (int)mDamageParam[0].damage;
				firstAttackUniqueCounter	= 0;

				// HPドレイン以外をブレイク順で使用
				if (mDamageParam[0].type != DamageController.eDamageResultType.drain && !isMysticDeath) {
					firstAttackUniqueCounter	= (int)mDamageParam[0].damage;
				}
			}
			// 範囲攻撃（多段のダメージはゲージブレイクもする。ただし範囲時のダメージ算出２回目はしない（modeDamageProcで判定）
			else {
				GameObject[]	tagObjects	= BattleCommon.GetEnemyObjects();

				// i walks mDamageParam, mIsMultiReflection and gobjSkillTarget in step with the
				// enemy list.
				int		i		= 0;
				int		retDmg	= 0;
				GameObject	cntobj = null;
				if (tagObjects != null) {
					foreach (GameObject tagObject in tagObjects) {

						int		damageValue	= (int)mDamageParam[i].damage;

						// During a CA, a slot flagged for reflection whose skill target is a
						// player adds its damage to retDmg. The enemy at that slot is not hit, and
						// the last such player is kept in cntobj.
						if (mIsCaPlay && mIsMultiReflection[i] &&
							gobjSkillTarget[i] != null && gobjSkillTarget[i].GetComponent<BattleCharaCommon>().IsPlayer()) {

							retDmg			+= damageValue;
							cntobj		= gobjSkillTarget[i];

							i++;
							isBallsDamageProc	= true;
							continue;
						}

						tagObject.GetComponentInChildren<Enemy>().SetDamage(damageValue, mDamageParam[i].type, mIsSplitAttack);

						if (mDamageParam[i].isCritical) {
							isCritical = true;
						}

						// firstAttackDamage sums every hit, while the unique counter keeps only
						// the last non-drain value. For example, hits of 100, 200 and 300 give 600
						// and 300.
						firstAttackDamage += damageValue;
						if (mDamageParam[i].type != DamageController.eDamageResultType.drain) {
							firstAttackUniqueCounter = damageValue;
						}

						// バイオ効果発生
						if (mIsPoison) {
							SetBioBuff(tagObject, i);
						}

						i++;
						if (damageValue != -1) {
							isBallsDamageProc	= true;
						}

						// アビリティ状態チェック用のダメージ
						if (mIsPlayPremiumSkill) {
							QuestResData.exaTurnData.characteristic_skill_damage	+= damageValue;
						}

						// カウンター
						if (!tagObject.GetComponentInChildren<Enemy>().IsSetDamageTarget()) {
							UpdateWeaponOption();
							if (GameResData.player[mId].jobId != 439) {		// ミドガルズオルム以外
								QuestResData.resumeBattle.leaderSkillCnt[mId]++;
								QuestResData.resumeBattle.monsterKillCnt[mId]++;
							}
						}
					}
					// Entry 0 now holds the total, which later readers of mDamageParam[0] see.
					mDamageParam[0].damage	= firstAttackDamage;
				}

				// かがや筋
				if (retDmg > 0) {
					gobjCounterObject	= this.gameObject;
					// All reflected damage is sent to a single player as one reflection hit.
					cntobj.GetComponentInChildren<PlayerChara>().SetDamageFast(true);
					cntobj.GetComponentInChildren<PlayerChara>().SetDamage(retDmg, DamageController.eDamageResultType.reflection, Define.eDamageType.max, gobjCounterObject);
				}

				// デバック処置
				for (int _i = 0; _i < mIsMultiReflection.Length; _i++) {
					// Flags are cleared after every area hit, so they have to be set again before
					// the next one.
					mIsMultiReflection[_i] = false;
				}
			}

			mIsSplitAttack	= false;

			// バイオ効果リセット
			mIsPoison		= false;

			// クリティカルエフェクト発動
			if (isCritical && gobjCriticalEffect != null) {
				gobjCriticalEffect.GetComponent<CriticalEffect>().Play();
			}
			// ブレイクゲージを増やす
			if (gobjBreakGauge != null && isBallsDamageProc && !isSkipBallsDamageProc) {
				Define.eSkill	skillId	= GameResData.player[mId].skillData.id;
				if (skillId != Define.eSkill.s048_Meikyo || !mIsSkillAct) {
					if (BreakGauge.IsBreakActive()) {
						// ドラゴンパワー（ドラゴンパーティスキル）
						ballsRatio			= QuestResData.partyBonus.dragonPower;
						gobjBreakGauge.GetComponent<BreakGauge>().AddBreak(ballsRatio);
					} else {
						// ヘルメスゲージ（ミスティックウェポン追加効果）
						PlayerCharaDebuffController.DebuffData		debuffParam	= (this.gameObject.GetComponent<PlayerChara>()).GetDebuffDataOne(Define.eStateEffectId.hermesGauge);
						float	hermesMul	= 1.0f;
						// The shelling rate takes priority and is used up here. For example, 50
						// gives a multiplier of 1.5; otherwise the hermes debuff param0 applies
						// outside premium skills.
						if (QuestResData.shellingGaugeRate > 0)
						{
							hermesMul	+= QuestResData.shellingGaugeRate / 100f;
							QuestResData.shellingGaugeRate = 0;
						}
						else if (debuffParam.param0 > 0 && !mIsPlayPremiumSkill)
						{
							hermesMul	+= debuffParam.param0 / 100f;
						}

						gobjBreakGauge.GetComponent<BreakGauge>().AddGauge(ballsRatio, mAbilityGaugeRate, hermesMul, !mIsPlayPremiumSkill);	// リミットスキル中は上昇しない
					}
				}
				gobjBreakGauge.GetComponent<BreakGauge>().BreakTmpReset();	// ブレイクゲージ毎ターン用の積算ダメージ量
			}

			// 護り石の更新(リミットスキル発動中は更新しない)
			// 範囲攻撃の場合、親玉に攻撃が当たらなくてもダメージ確定タイミングで更新される
			if (mIsUpdateHumbaver && !mIsCaPlay) {
				UpdateHumbaverBelt();
				mIsUpdateHumbaver = false;
			}

			// s034_Slot スロット役フィーバー発動
			if (GameResData.player[mId].skillData.id == Define.eSkill.s034_Slot && mSlotFeverOfs > 0) {
				// Fever stage 1 sets toy-soldier damage. Stage 2 sets damage to max HP, or 7777
				// when the break gauge reads 777. The stage then advances, so each stage's effect
				// runs once.
				if (mSlotFeverOfs == 1) {
					SetSlotDamage(PlayerChara.eSlotSet.ToySoldier);	// ブリキのおもちゃ兵隊系
				} else if (mSlotFeverOfs == 2) {
					// 役によるダメージ設定
					mDamageParam[0].damage	= HpController.GetMaxHp();

					int		breakGauge	= (int)BreakGauge.GetBreakGaugeNum(true);	// フィーバー中
					if (mSlotFeverOfs > 0 && breakGauge == 777) {
						mDamageParam[0].damage	= 7777;
					}
				}
				mSlotFeverOfs++;
			}

			// マジックコンボ
			if (mIsMagicCombo) {
				// Counts down once per damage event; on reaching 0, the combo plays and entry 2's
				// damage data is copied into entry 0.
				mIsMagicComboReq--;
				if (mIsMagicComboReq == 0) {
					int		ofs				= GameResData.player[mId].equipMainWeapon.magicComboElementId;
					gobjPlayerController.GetComponent<PlayerCharaController>().PlayMagicCombo(this.gameObject, ofs);
					mDamageParam[0]			= mDamageParam[2];
					mIsMagicComboActive		= true;
					mIsMagicCombo			= false;
				}
			}
			// PVPの設定をする
			if (GameResData.questData.isMulti) {
				// In multiplayer, current HP and monster HP are sent to all players after each
				// damage event.
				PffmpManager pffmgr = PffmpManager.GetPffmpManager();
				pffmgr.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp(), PhotonTargets.All);
			}
			// バンパイア吸血処理
			if (IsSetBuff(Define.eStateEffectId.darkSword) && !mIsPlayPremiumSkill && mDamageParam[0].type != DamageController.eDamageResultType.reflection
				&& firstAttackUniqueCounter > 0) {
				AttackEffectController.ReceiveData	data	= new AttackEffectController.ReceiveData();
				data.str	= "DrainDarkSword";
				data.num	= firstAttackUniqueCounter;
				this.ReceiveMessage(data);
			}
		}
		break;

		case CharaMgr.eStatus.position:		// 位置変更
		{
			// Alternates between offsetting and resetting on each call. For example, target y 120
			// and own y 40 give a body offset of 80; the next call returns it to 0.
			Vector3		ofsPos	= gobjCharaPosition.transform.localPosition;

			// 移動位置基準が攻撃演出の時
			if (mIsChangeMoveLine) {		// 「aboveAttackLine,underAttackLine」
				gobjCharaPosition.transform.localPosition	= Vector3.zero;
				gobjAttackEffect.GetComponent<AttackEffectController>().SetPositionOfs(0.0f, 0.0f);
				mIsChangeMoveLine	= false;
			} else {
				Vector3		moveTarget		= gobjTargetObject.transform.localPosition;
				Vector3		moveBase		= this.gameObject.transform.localPosition;
				ofsPos.y					= moveTarget.y - moveBase.y;
				gobjCharaPosition.transform.localPosition	= ofsPos;
				gobjAttackEffect.GetComponent<AttackEffectController>().SetPositionOfs(0.0f, ofsPos.y);
				mIsChangeMoveLine			= true;
			}
		}
		break;
		}
	}

	/// <summary>
	/// 武器の追加効果を更新する
	/// </summary>
	private void UpdateWeaponOption()
	{
		// Called on each kill. Only weapon 7153 stacks the element bonus, and the earring check
		// below runs for any weapon.
		int		id	= GameResData.player[mId].equipMainWeapon.id;
		if (id == 7153) {			// [AH_Weapon_153]ビカム・スマート
			// 敵の弱点属性「風」が「攻撃属性(威力:10%)」になる
			PlayerCharaDebuffController.DebuffData	debuff	= gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.weaponElement);
			// The stack is 1 when the debuff is inactive, otherwise turn+1 capped at 3. For
			// example, turn 2 gives 3, stored as 30 in slot 7.
			int					value	= 1;
			if (debuff.isActive) {
				value	= debuff.turn + 1;
				if (value > 3) {
					value	= 3;
				}
			}
			GameResData.CharaStatus	status	= this.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			status.weaponElement[7]	= value * 10;	// 風属性（値は10%単位）
			this.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			SetDebuffState(Define.eStateEffectId.weaponElement, value, value * 10, -2);
		}

		// [AH_EX_07004]アーリマンの耳飾
		m_unit_ability	ability	= GetEquipExItem(Define.IID_AHRIMAN_EARRING);
		// No earring equipped ends the update; otherwise both earring debuffs are refreshed with
		// the same turn count.
		if (ability == null) {
			return;
		}
		int		turn	= (int)ability.EffectParam2;
		SetDebuffState(Define.eStateEffectId.ahrimanDamageUp, turn, (int)ability.EffectParam0, -2);
		SetDebuffState(Define.eStateEffectId.ahrimanDamageDown, turn, (int)ability.EffectParam1, -2);
	}

	/// <summary>
	/// 武器の追加効果を戻す
	/// </summary>
	public void ResetWeaponOption()
	{
		// Zeroes every element slot, including the one set by UpdateWeaponOption, and writes the
		// status back.
		GameResData.CharaStatus	status	= this.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		for (int i = 0; i < status.weaponElement.Length; i++) {
			status.weaponElement[i]	= 0;
		}
		this.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
	}

	/// <summary>
	/// アクセサリーの残り戦闘回数更新
	/// </summary>
	private void UpdateAccessoryCount()
	{
		// Each active earring debuff loses one turn per call and is reset once it is at 1 or
		// below. For example, turn 3 goes to 2, then 1, then it is reset.
		PlayerCharaDebuffController.DebuffData	debuff1	= GetDebuffDataOne(Define.eStateEffectId.ahrimanDamageUp);
		if (debuff1.isActive) {
			if (debuff1.turn <= 1) {	// 最大ターンに到達
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(117);
			} else {
				SetDebuffState(Define.eStateEffectId.ahrimanDamageUp, debuff1.turn - 1, debuff1.param0, -2);
			}
		}
		PlayerCharaDebuffController.DebuffData	debuff2	= GetDebuffDataOne(Define.eStateEffectId.ahrimanDamageDown);
		if (debuff2.isActive) {
			if (debuff2.turn <= 1) {	// 最大ターンに到達
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(118);
			} else {
				SetDebuffState(Define.eStateEffectId.ahrimanDamageDown, debuff2.turn - 1, debuff2.param0, -2);
			}
		}
	}

	/// <summary>
	/// 現在の召喚獣を取得する
	/// </summary>
	/// <returns></returns>
	private GameResData.CommandAbilityData GetAbiData()
	{
		// The memento type selects the ability slot, but a premium ability forces slot 1.
		int		ofs			= (int)QuestResData.memento.type;
		if (mIsPremAbility) {
			ofs				= 1;
		}
		return GameResData.player[mId].abilityData[ofs].data;
	}

	/// <summary>
	/// ミスティックウェポン効果の有効判定
	/// </summary>
	/// <returns></returns>
	private bool IsMysticAttackAddition()
	{
		// 判定から除くもの
		if (mIsPlayPremiumSkill || mIsCaPlay) {
			// Checks run in order, and the first match decides. Premium skills and CA are excluded
			// first, and self-buff skills count even while a job skill plays.
			return false;
		}

		Define.eSkill	skillId	= GameResData.player[mId].skillData.id;

		// 自分の能力アップ系スキル
		if (skillId == Define.eSkill.s012_AlterEgo ||	// オルターエゴ
			skillId == Define.eSkill.s001_OverPower ||	// オーバーパワー
			skillId == Define.eSkill.s036_WarCry) {		// ウォークライ
			return true;
		}

		// スキル攻撃時は通常攻撃判定除く
		if (skillId == Define.eSkill.s010_Berserk) {		// バーサク
			return false;
		}

		// s030_HpDrain HP吸収, s019_Arakure 荒供養, s025_Snipe スナイプ, s057_ReleaseOfAnger 怒りの解放
		if ((skillId == Define.eSkill.s030_HpDrain && mIsSkillReq) ||
			((skillId == Define.eSkill.s019_Arakure || skillId == Define.eSkill.s025_Snipe) && mIsArakureInvoc) ||
			skillId == Define.eSkill.s057_ReleaseOfAnger) {
			return false;
		}

		// s055_WaveShock ウェーブ・ショック
		if (skillId == Define.eSkill.s055_WaveShock && !mIsSkillAct) {
			return true;
		}

		// When no job skill is playing, every skill that reached this point qualifies; while one
		// plays, only the listed skills do.
		bool	isActiveJobSkill	= gobjJobSkill.GetComponent<JobSkillController>().IsPlaying();
		if (!isActiveJobSkill) {
			return true;
		}

		switch (skillId) {
		case Define.eSkill.s002_Guard:			// ガード
		case Define.eSkill.s003_Mantra:			// マントラ
		case Define.eSkill.s004_Steal:			// スチール
		case Define.eSkill.s005_Blessings:		// ブレッシング
		case Define.eSkill.s007_Fountain:		// ファウンテン
		case Define.eSkill.s009_Continuous:		// コンティニュアス
		case Define.eSkill.s024_Sing:			// 歌
		case Define.eSkill.s026_Arithmetic:		// アリスメティック
		case Define.eSkill.s028_Aura:			// オーラ
		case Define.eSkill.s016_AstralFlow:		// アストラルフロー
		case Define.eSkill.s049_Encouraged:		// 騎兵隊歓声
			return true;
		default:								// その他
			return false;
		}
	}

	/// <summary>
	/// 攻撃追加効果リスト取得
	/// </summary>
	/// <returns></returns>
	private List<int>	GetAttackAdditionalList()
	{
		// Holy, Flare and Preparation during a skill get a fresh empty list. Other cases return
		// the list object held in GameResData or the ability data.
		List<int>	list	= new List<int>();
		if (mIsSkill) {
			Define.eSkill	skillId	= GameResData.player[mId].skillData.id;
			if (skillId == Define.eSkill.s006_Holy || skillId == Define.eSkill.s008_Flare || skillId == Define.eSkill.s020_Preparation) {
				return list;
			}
		}
		// 通常状態
		if (!mIsCaPlay) {
			return GameResData.player[mId].attackAddition;
		}
		// 召喚カウント中
		if (mIsPlaySlot) {
			// While the slot is playing, the current summon's additions are used; otherwise the
			// memento-selected ability's additions are used.
			GameResData.CharaAbilityData	summon	= gobjPlayerController.GetComponent<PlayerCharaController>().GetPlaySummonData();
			return summon.data.atkAddition;
		}
		// 召喚獣ゲージMAX時
		int		ofs		= (int)QuestResData.memento.type;
		return GameResData.player[mId].abilityData[ofs].data.atkAddition;
	}

	/// <summary>
	/// ミスティックウェポン効果を取得
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	private GameResData.MysticAdditionData	GetMysticAddition(m_mystic_additional.AdditionalType type)
	{
		// During a skill, only Over Power and Berserk keep their mystic effects. Outside a skill,
		// CA or slot play yields none.
		if (mIsSkill) {
			Define.eSkill	skillId	= GameResData.player[mId].skillData.id;
			if (skillId != Define.eSkill.s001_OverPower && skillId != Define.eSkill.s010_Berserk) {	// オーバーパワー, バーサク
				return null;
			}
		}
		// リミットスキル、召喚中
		else if (mIsCaPlay || mIsPlaySlot) {
			return null;
		}

		// Returns the first entry of the requested type, or null when the weapon has none.
		for (int i = 0; i < GameResData.player[mId].equipMainWeapon.mysticAddition.Count; i++) {
			if (GameResData.player[mId].equipMainWeapon.mysticAddition[i].type == type) {
				return GameResData.player[mId].equipMainWeapon.mysticAddition[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 毒効果発生
	/// </summary>
	/// <param name="gobjTarget"></param>
	/// <param name="turn"></param>
	/// <param name="damage"></param>
	/// <param name="count"></param>
	/// <param name="isEffect"></param>
	private void SetPoisonBuff(GameObject gobjTarget, int turn, int damage, int count=0, bool isEffect=true, bool isBio=false)
	{
		// When the enemy reports the moruboru case, the hood check runs; the darkness and param
		// helpers do the same.
		bool	isMoruboru	= gobjTarget.GetComponentInChildren<Enemy>().SetPoisonBuff(turn, damage, count, isEffect, isBio);
		if (isMoruboru) {
			CheckMoruboruHood();
		}
	}

	/// <summary>
	/// デバフ数値効果更新
	/// </summary>
	/// <param name="gobjTarget"></param>
	/// <param name="type"></param>
	/// <param name="turn"></param>
	/// <param name="count"></param>
	/// <param name="param0"></param>
	private void SetDebuffParamUpdate(GameObject gobjTarget, EnemyDebuffIcon.eType type, int turn, int count, int param0)
	{
		// Looks up Enemy on the target object itself, where the other helpers search its children.
		bool	isMoruboru	= gobjTarget.GetComponent<Enemy>().ParamUpdate(type, turn, count, param0);
		if (isMoruboru) {
			CheckMoruboruHood();
		}
	}

	/// <summary>
	/// バイオ効果発生
	/// </summary>
	/// <param name="tag"></param>
	/// <param name="atkId"></param>
	private void SetBioBuff(GameObject tag, int atkId=0)
	{
		int		ofs			= (int)QuestResData.memento.type;
		float	value1		= GameResData.player[mId].abilityData[ofs].data.effectValue2;
		float	value2		= GameResData.player[mId].intelligence * GameResData.player[mId].intMul;
		// Bio damage is intelligence times intMul over effectValue2, plus 1/15 of the hit damage,
		// and is at least 1. For example, 3000/10 gives 300, and a 1500 hit adds 100 for 400.
		int		damage		= (int)(value2 / value1);
		// ダメージの1/15加算
		damage				+= (int)(mDamageParam[atkId].damage / 15f);
		// 必ずダメージは発生
		if (damage <= 0) {
			damage			= 1;
		}
		int		turn		= GameResData.player[mId].abilityData[ofs].data.effectTurn;
		SetPoisonBuff(tag, turn, damage, 0, true, true);
	}

	/// <summary>
	/// 追加効果：毒
	/// </summary>
	/// <param name="tag"></param>
	/// <param name="addition"></param>
	/// <param name="atkId"></param>
	private void SetPoisonAddBuff(GameObject tag, m_unit_attack_addition addition, int atkId=0)
	{
		float	targetMaxHp	= tag.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
		// Damage comes from the addition, the target's max HP, this hit's damage and intelligence.
		// It is raised to 1 when non-positive, and its duration is the addition's Turn.
		int		damage		= AtkAdditionCommon.CalcPoisonDamage(addition, targetMaxHp, mDamageParam[atkId].damage, GameResData.player[mId].intelligence);
		// 必ずダメージは発生
		if (damage <= 0) {
			damage			= 1;
		}
		int		turn		= addition.Turn;
		SetPoisonBuff(tag, turn, damage, 0, true);
	}

	/// <summary>
	/// 追加効果：暗闇
	/// </summary>
	/// <param name="tag"></param>
	/// <param name="addition"></param>
	private void SetDarknessAddBuff(GameObject tag, m_unit_attack_addition addition)
	{
		int		turn		= addition.Turn;
		// Turn and strength come straight from the addition's Turn and Param0.
		bool	isMoruboru	= tag.GetComponentInChildren<Enemy>().SetDarknessBuff(turn, addition.Param0, true);
		if (isMoruboru) {
			CheckMoruboruHood();
		}
	}
}
