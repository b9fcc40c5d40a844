using UnityEngine;
using PffMultiPlay;

public partial class PlayerChara : MonoBehaviour
{
	private void AbilityPlayFunc()
	{
		// In a multiplayer quest nothing advances while the manager is inactive: the call returns
		// before the switch, and mCaStatus keeps its value for the next call.
		if (GameResData.questData.isMulti)
		{
			PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
			if (!pffmpManager.IsActive)
			{
				return;
			}
		}
		switch (this.mCaStatus)
		{
		case eAbilityState.init:
		{
			// Init waits for the character animation to finish, but a chained run in skip mode
			// starts at once even while the animation is still playing.
			if (!this.gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying() || this.mIsSkillSkip)
			{
				// These per-run flags are cleared before any other check, so an early return
				// further down still leaves them reset.
				this.mPlayCaInterrupt = false;
				this.mAbilityGaugeRate = 0f;
				this.mIsDamage = false;
				// abilityIndex is the ability slot index used for the rest of init. A premium ability
				// always uses slot 1 and forces skip mode.
				int abilityIndex = (int)QuestResData.memento.type;
				if (this.mIsPremAbility)
				{
					abilityIndex = 1;
					this.mIsSkillSkip = true;
				}
				bool isSkillDamage = false;
				// mIsContinuousSkip is cleared on every run and set only when a continuous or
				// magic disturbance job skill is equipped but its condition fails. Later, a set
				// flag keeps playCommandEnd and playSummonEnd from moving to nextSkill.
				this.mIsContinuousSkip = false;
				if (GameResData.player[this.mId].skillData.id == Define.eSkill.s009_Continuous)
				{
					if (this.IsSkillContinuous())
					{
						// A first (non-skip) run with a continuousId of 0 or more only shows the
						// job skill name. Any other case sends this run's damage into skill damage
						// through isSkillDamage.
						if (!this.mIsSkillSkip && GameResData.player[this.mId].abilityData[abilityIndex].data.continuousId >= 0)
						{
							this.SetJobSkillName(true, string.Empty);
						}
						else
						{
							isSkillDamage = true;
						}
					}
					else
					{
						this.mIsContinuousSkip = true;
					}
				}
				if (GameResData.player[this.mId].skillData.id == Define.eSkill.s051_MagicDisturbance)
				{
					if (this.IsSkillMagicDisturbance())
					{
						if (!this.mIsSkillSkip)
						{
							this.SetJobSkillName(true, string.Empty);
						}
					}
					else
					{
						this.mIsContinuousSkip = true;
					}
				}
				// The 30 timeout is sent only at the start of a chain, while mSkillMemento is
				// still -1. Chained runs and runs with mIsRfAbility set do not send it again.
				if (GameResData.questData.isMulti && this.mSkillMemento == -1 && !this.mIsRfAbility)
				{
					PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
					pffmpManager.SetTimeoutCountAll(30, PhotonTargets.All);
				}
				// The first run of a continuous chain records its slot in mSkillMemento. Later
				// runs read the slot back from it, and nextSkill moves it forward. Example: a
				// chain started from slot 2 stores 2; if nextSkill moves it to 3, the next init
				// plays slot 3 whatever the memento type is.
				if (this.IsSkillContinuous())
				{
					if (this.mSkillMemento == -1)
					{
						this.mSkillMemento = abilityIndex;
					}
					else
					{
						abilityIndex = this.mSkillMemento;
					}
				}
				// Both branches below replace this object: slot play takes the summon data from
				// the controller, and every other run builds a copy from the player's slot.
				GameResData.CharaAbilityData charaAbilityData = new GameResData.CharaAbilityData();
				if (this.mIsPlaySlot)
				{
					charaAbilityData = this.gobjPlayerController.GetComponent<PlayerCharaController>().GetPlaySummonData();
				}
				else
				{
					// charaAbilityData.data is replaced by the result of data.Clone(). Later steps
					// write attackType and isReflection to charaAbilityData.data, and slot play
					// uses the controller's object as it is.
					GameResData.CharaAbilityData charaAbilityData2 = GameResData.player[this.mId].abilityData[abilityIndex].Clone();
					charaAbilityData = charaAbilityData2.Clone();
					charaAbilityData.data = charaAbilityData2.data.Clone();
				}
				if (GameResData.questData.isMulti)
				{
					PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
					pffmpManager.SetActionStart(this.mId, ePffmpAction.Ability, charaAbilityData.data.masterId, PhotonTargets.All);
					// Hate from using the ability is sent here. Hate from damage is sent
					// separately after the damage calculation, in both the single-target and the
					// multi-target branch.
					pffmpManager.AddHateAbility(pffmpManager.myPlayerID, PhotonTargets.All);
				}
				int id = charaAbilityData.data.id;
				DamageController.PlayerAttackData playerAttackData = new DamageController.PlayerAttackData();
				playerAttackData.abiId = charaAbilityData.data.masterId;
				string actName = charaAbilityData.data.actName;
				// When actName is null or empty, the ability's name is shown in the message window
				// instead.
				if (actName == string.Empty || actName == null)
				{
					actName = charaAbilityData.data.name;
				}
				MsgWindow.SetMessage(actName, MsgWindow.ePriority.jobSkill, true, 0, 60);
				Utility.Log(string.Concat(new object[]
				{
					this.mId,
					" : ",
					abilityIndex,
					" : ",
					actName
				}));
				// The type selects the motion, the effect name prefix and the next state: 0 and 3
				// go to playCommandAction, and 1 goes to playSummonAction. The id is padded to
				// three digits, so id 7 gives "Ability_007". Any other type clears mIsCaPlay and
				// returns, and mCaStatus stays init.
				int abilityType = (int)charaAbilityData.data.type;
				this.mIsMultiTarget = false;
				bool isSharePrem = false;
				string name;
				if (abilityType == 0)
				{
					this.ChangeAnim(PlayerChara.EAnim.CAMotion);
					name = "Ability_" + id.ToString("000");
					this.mCaStatus = PlayerChara.eAbilityState.playCommandAction;
					// For multiDamage, effectTurn is read as a percentage of the gauge: an
					// effectTurn of 40 gives an mAbilityGaugeRate of 0.4.
					if (charaAbilityData.data.effectType == Define.eAbilityEffectType.multiDamage)
					{
						this.mIsMultiTarget = true;
						this.mAbilityGaugeRate = (float)charaAbilityData.data.effectTurn / 100f;
					}
					// The abilities with these masterIds play through PlayShareAbilityPrem instead
					// of the attack effect controller, and the share-ability checks in later
					// states wait for that playback to end.
					if (charaAbilityData.data.masterId == 0x5B || charaAbilityData.data.masterId == 0x5C || charaAbilityData.data.masterId == 0xC3 || charaAbilityData.data.masterId == 0xC5 || charaAbilityData.data.masterId == 0xC4 || charaAbilityData.data.masterId == 0xBD || charaAbilityData.data.masterId == 0xBE || charaAbilityData.data.masterId == 0xBF || charaAbilityData.data.masterId == 0xC0 || charaAbilityData.data.masterId == 0xC1 || charaAbilityData.data.masterId == 0xC2)
					{
						isSharePrem = true;
					}
					// Each enemy from GetEnemyObjects(true) is placed into gobjSkillTarget at the
					// same index. The same masterId later skips the damage calculation and runs
					// only the accessory checks.
					if (charaAbilityData.data.masterId == 0xBF)
					{
						GameObject[] enemyObjects = BattleCommon.GetEnemyObjects(true);
						for (int i = 0; i < enemyObjects.Length; i++)
						{
							this.gobjSkillTarget[i] = enemyObjects[i];
						}
					}
					// For magic sword on slot 1, skillQuest grows by the slot's MagicSword value,
					// at least 1, and is capped at param1. Example: skillQuest 4, MagicSword 3 and
					// param1 5 give 7, which is cut to 5. playCommandAction later passes this
					// value to SetOverPowerNum.
					if (GameResData.player[this.mId].skillData.id == Define.eSkill.s023_MagicSword && !GameResData.player[this.mId].skillData.isHide && abilityIndex == 1)
					{
						int magicSwordAdd = (int)MasterData.UnitAbilityData[GameResData.player[this.mId].abilityData[abilityIndex].masterId].MagicSword;
						if (magicSwordAdd <= 0)
						{
							magicSwordAdd = 1;
						}
						GameResData.player[this.mId].skillBonus.skillQuest += magicSwordAdd;
						if (GameResData.player[this.mId].skillBonus.skillQuest > (long)GameResData.player[this.mId].skillData.param1)
						{
							GameResData.player[this.mId].skillBonus.skillQuest = GameResData.player[this.mId].skillData.param1;
						}
					}
					// Encouraged shows its job skill name only for a white heal cast while HP is
					// below maximum; at full HP lostHp is 0 and nothing is shown.
					if (GameResData.player[this.mId].skillData.id == Define.eSkill.s049_Encouraged)
					{
						if (charaAbilityData.data.sorceryType == Define.eSorceryType.white)
						{
							if (charaAbilityData.data.effectType == Define.eAbilityEffectType.heal)
							{
								int lostHp = HpController.GetMaxHp() - HpController.GetNowHp();
								if (lostHp > 0)
								{
									this.SetJobSkillName(true, string.Empty);
								}
							}
						}
					}
				}
				else if (abilityType == 1)
				{
					this.ChangeAnim(PlayerChara.EAnim.Summon);
					name = "Summon_" + id.ToString("000");
					this.mCaStatus = PlayerChara.eAbilityState.playSummonAction;
					// Summon id 4 is the only summon that sets mIsSplitAttack.
					if (id == 4)
					{
						this.mIsSplitAttack = true;
					}
					// These job skill and aura effects stay off for the whole summon.
					// playSummonEnd turns them back on, but only on its path where HP is above
					// zero.
					this.EnableJobSkillEffect(false);
					this.SetArousalActive(false);
					this.SetLastResortActive(false);
					this.SetHissatsuActive(false);
					this.SetViolentActive(false);
					this.SetCosmosAuraActive(false);
					if (GameResData.player[this.mId].skillData.id == Define.eSkill.s037_AstralPassage)
					{
						// Astral Passage keeps one decimal digit of skillQuest per ability slot,
						// and digitPlace = 10^abilityIndex picks that slot's digit. If the digit is even, the
						// slot's invocSet is halved and the digit becomes odd, so each slot is
						// halved at most once. Example: slot 2 with skillQuest 10 gives 10/100 =
						// 0, which is even, so skillQuest becomes 110 and invocSet 5 becomes 2. On
						// the next pass 110/100 = 1 is odd, so nothing changes.
						int digitPlace = 1;
						for (int j = 0; j < abilityIndex; j++)
						{
							digitPlace *= 10;
						}
						if (GameResData.player[this.mId].skillBonus.skillQuest / (long)digitPlace % 2L == 0L)
						{
							GameResData.player[this.mId].skillBonus.skillQuest += digitPlace;
							GameResData.player[this.mId].abilityData[abilityIndex].invocSet /= 2;
						}
					}
					this.gobjPlayerController.GetComponent<PlayerCharaController>().SetPlaySummonAbility();
					// Job 490 sets this character's premCount to exactly 1 instead of counting up.
					if (GameResData.player[this.mId].jobId == 490)
					{
						QuestResData.resumeBattle.premCount[this.mId] = 1;
					}
				}
				else if (abilityType == 3)
				{
					this.ChangeAnim(PlayerChara.EAnim.CAMotion);
					name = "Mon_SpAttack_" + id.ToString("000");
					this.mCaStatus = PlayerChara.eAbilityState.playCommandAction;
				}
				else
				{
					this.mIsCaPlay = false;
					return;
				}
				if (isSharePrem)
				{
					this.gobjPlayerController.GetComponent<PlayerCharaController>().PlayShareAbilityPrem(this.mId, name);
				}
				else
				{
					this.gobjAttackEffect.GetComponent<AttackEffectController>().SetParent(name, null, false);
				}
				// A premium ability skips target selection and is forced to the premBlack attack
				// type on the working copy.
				if (this.mIsPremAbility)
				{
					charaAbilityData.data.attackType = Define.eAbilityAttackType.premBlack;
				}
				else
				{
					// Magic disturbance in skip mode calls SetTarget with the second argument
					// true. If SetTarget returns false, the run stops with mIsCaPlay false, after
					// the motion and effect have already been started above.
					if (this.IsSkillMagicDisturbance() && this.mIsSkillSkip)
					{
						if (!this.SetTarget(null, true, true))
						{
							this.mIsCaPlay = false;
							return;
						}
					}
					else if (!this.SetTarget(null, false, true))
					{
						this.mIsCaPlay = false;
						return;
					}
					// When mMagicDisturbance has counted down to 1, the run switches into skip
					// mode; nextSkill then sees the count at 1 and ends the chain.
					if (this.IsSkillMagicDisturbance() && this.mMagicDisturbance == 1)
					{
						this.mIsSkillSkip = true;
					}
				}
				// This masterId runs no damage calculation, reflection, hate damage or exa turn
				// accounting here; it only checks the two accessories.
				if (charaAbilityData.data.masterId == 0xBF)
				{
					this.CheckBreakUpAccessory(charaAbilityData);
					this.CheckMagicUpAccessory(charaAbilityData);
				}
				else
				{
					if (GameResData.player[this.mId].skillData.id == Define.eSkill.s049_Encouraged && abilityType == 0)
					{
						this.mIsSkillHeal = true;
					}
					if (this.mIsMultiTarget)
					{
						this.gobjSkillTarget[0] = this.gobjTargetObject;
					}
					// With no break gauge, breakNum stays 100, so the damage calculation receives
					// a factor of 1.0.
					float breakNum = 100f;
					if (this.gobjBreakGauge != null)
					{
						breakNum = this.gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum(false);
					}
					this.mNowAttackType = charaAbilityData.data.effectArea;
					this.mIsPoison = false;
					int fastDamageLocal = 0;
					this.mAbilityDrainNum = 0;
					// The limit comes from the ability, unless it is 0, in which case the player's
					// limit is used. A player limit above 9999 raises a nonzero ability limit by
					// the excess: ability 9999 with player 19999 gives 19999. Under enochian,
					// masterIds 0x5B and 0x5C use the player limit directly. masterId is read from
					// the stored slot, not from the working copy.
					int damageLimit = charaAbilityData.data.damageLimit;
					bool isEnochian = this.IsSetBuff(Define.eStateEffectId.enochian);
					int masterId = GameResData.player[this.mId].abilityData[abilityIndex].data.masterId;
					if (isEnochian && (masterId == 0x5B || masterId == 0x5C))
					{
						damageLimit = GameResData.player[this.mId].damageLimit;
					}
					else if (damageLimit == 0)
					{
						damageLimit = GameResData.player[this.mId].damageLimit;
					}
					else if (GameResData.player[this.mId].damageLimit > 9999)
					{
						damageLimit += GameResData.player[this.mId].damageLimit - 9999;
					}
					bool isRateDamage = charaAbilityData.data.effectType == Define.eAbilityEffectType.rateDamage;
					// An effectArea of 0 hits the single current target; any other value runs the
					// per-enemy loop below.
					if (this.mNowAttackType == 0)
					{
						// mAbilityLimit is stored before the Faith bonus is added; the comet state
						// later restores this value with SetDamageLimit.
						this.mAbilityLimit = damageLimit;
						if (abilityType == 0)
						{
							// Only command abilities (type 0) against a target with the Faith
							// debuff add Param0 of premium option 0x16C to the limit.
							if (this.gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.Faith))
							{
								m_unit_premium_option m_unit_premium_option = MasterData.UnitPremiumOption[0x16C];
								damageLimit += m_unit_premium_option.Param0;
							}
						}
						this.SetDamageLimit(damageLimit);
						this.mIsReflection = false;
						// A reflected ability is aimed at the mafuken object, or at this character
						// when there is none. gobjCounterObject keeps the enemy that reflected it,
						// and the damage below is calculated against the new target.
						if (this.gobjTargetObject.GetComponent<Enemy>().IsReflection(0, (int)charaAbilityData.data.sorceryType, true, true))
						{
							this.gobjCounterObject = this.gobjTargetObject;
							GameObject mafukenObject = BattleCommon.GetMafukenObject();
							if (mafukenObject == null)
							{
								mafukenObject = base.gameObject;
							}
							else
							{
								mafukenObject.GetComponent<PlayerChara>().SetMafukenEnable(true);
							}
							this.gobjTargetObject = mafukenObject;
							this.gobjSkillTarget[0] = mafukenObject;
							base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(this.gobjTargetObject);
							this.mIsReflection = true;
							charaAbilityData.data.isReflection = true;
						}
						// The calculated damage is scaled by the aura rate as a percentage and
						// truncated: 1234 at rate 150 gives 1851. White sorcery is then multiplied
						// by GetWhiteMagicUp and truncated again.
						DamageController.DamageData damageData = DamageController.CalcAbilityValue(charaAbilityData, base.gameObject, this.gobjTargetObject, breakNum / 100f);
						int auraRate = BattleCommon.GetAuraRate(charaAbilityData.data.id, this.mId);
						float auraMultiplier = (float)auraRate / 100f;
						this.mDamageParam[0].damage = (float)((int)(damageData.damageNum * auraMultiplier));
						if (charaAbilityData.data.sorceryType == Define.eSorceryType.white)
						{
							float whiteMagicUp = this.GetWhiteMagicUp();
							this.mDamageParam[0].damage = (float)((int)(this.mDamageParam[0].damage * whiteMagicUp));
						}
						// The drain amount and the hate sent to other players both use the damage
						// before the rate-damage case below can replace it with -1.
						this.mAbilityDrainNum = (int)this.mDamageParam[0].damage;
						if (GameResData.questData.isMulti)
						{
							PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
							int[] damageParam = new int[]
							{
								(int)this.mDamageParam[0].damage
							};
							pffmpManager.AddHateDamage(pffmpManager.myPlayerID, damageParam, PhotonTargets.All);
						}
						// Rate damage against a boss, or in any isExa quest, stores -1 in place of
						// the calculated number.
						if (isRateDamage)
						{
							if (this.gobjTargetObject.GetComponent<Enemy>().IsBoss() || GameResData.questData.isExa)
							{
								this.mDamageParam[0].damage = -1f;
							}
						}
						this.mDamageParam[0].isCritical = false;
						this.mDamageParam[0].type = damageData.param;
						if (this.mIsReflection)
						{
							this.mDamageParam[0].type = DamageController.eDamageResultType.reflection;
						}
						// Job 407 counts non-white command abilities on a single target whether or
						// not damage landed. The multi-target branch counts only when some damage
						// landed, and counts white sorcery too.
						if (GameResData.player[this.mId].jobId == 407)
						{
							if (abilityType == 0)
							{
								if (charaAbilityData.data.sorceryType != Define.eSorceryType.white)
								{
									QuestResData.resumeBattle.premCount[this.mId]++;
								}
							}
						}
						// A reflected hit applies no damage, poison or counter to the enemy here.
						// fastDamageLocal keeps the value SetDamageFast returns, which is later
						// added to the exa turn data.
						if (!this.mIsReflection)
						{
							if (damageData.isDamage)
							{
								fastDamageLocal = this.gobjTargetObject.GetComponent<Enemy>().SetDamageFast((int)this.mDamageParam[0].damage, playerAttackData, this.mDamageParam[0].type);
							}
							if (charaAbilityData.data.effectType == Define.eAbilityEffectType.poison)
							{
								this.mIsPoison = true;
							}
							// Slot play is always counter-checked as a job skill. Ordinary
							// abilities are checked only when counter is 1.
							if (this.mIsPlaySlot)
							{
								this.CounterCheck(this.gobjTargetObject, Enemy.eCounterType.JobSkill, playerAttackData, damageData);
							}
							else if (charaAbilityData.data.counter == 1)
							{
								this.CounterCheck(this.gobjTargetObject, Enemy.eCounterType.Ability, playerAttackData, damageData);
							}
						}
					}
					else
					{
						// Index k is shared by the enemy list, mDamageParam, gobjSkillTarget and
						// mIsMultiReflection, so entries line up with the order
						// GetEnemyObjects(false) returns.
						GameObject[] enemyObjects = BattleCommon.GetEnemyObjects(false);
						int hitCount = 0;
						bool isAnyDamage = false;
						bool isReflected = false;
						bool isCounter = false;
						// abilityKillNum restarts at zero for each multi-target run and counts
						// defeated enemies for turnDamageUp.
						QuestResData.abilityKillNum = 0;
						for (int k = 0; k < enemyObjects.Length; k++)
						{
							GameObject gameObject = enemyObjects[k];
							// The limit is rebuilt for every enemy, so the Faith bonus of one
							// enemy is not carried over to the next. This branch has no enochian
							// case.
							damageLimit = charaAbilityData.data.damageLimit;
							if (damageLimit == 0)
							{
								damageLimit = GameResData.player[this.mId].damageLimit;
							}
							else if (GameResData.player[this.mId].damageLimit > 9999)
							{
								damageLimit += GameResData.player[this.mId].damageLimit - 9999;
							}
							if (abilityType == 0)
							{
								if (gameObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.Faith))
								{
									m_unit_premium_option m_unit_premium_option = MasterData.UnitPremiumOption[0x16C];
									damageLimit += m_unit_premium_option.Param0;
								}
							}
							this.SetDamageLimit(damageLimit);
							isReflected = false;
							charaAbilityData.data.isReflection = false;
							this.mIsMultiReflection[k] = false;
							// On reflection, gameObject is replaced by the mafuken object or this
							// character, so the damage calculation and the boss check below run
							// against that object, and gobjTargetObject keeps the last reflected
							// target.
							if (gameObject.GetComponent<Enemy>().IsReflection(0, (int)charaAbilityData.data.sorceryType, true, true))
							{
								this.gobjSkillTarget[k] = BattleCommon.GetMafukenObject();
								if (this.gobjSkillTarget[k] == null)
								{
									this.gobjSkillTarget[k] = base.gameObject;
								}
								else
								{
									this.gobjSkillTarget[k].GetComponent<PlayerChara>().SetMafukenEnable(true);
								}
								this.gobjCounterObject = gameObject;
								this.gobjTargetObject = this.gobjSkillTarget[k];
								base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(this.gobjTargetObject);
								isReflected = true;
								charaAbilityData.data.isReflection = true;
								this.mIsMultiReflection[k] = true;
								gameObject = this.gobjTargetObject;
							}
							DamageController.DamageData damageData = DamageController.CalcAbilityValue(charaAbilityData, base.gameObject, gameObject, breakNum / 100f);
							// Unlike the single-target branch, this damage is stored without aura
							// or white magic scaling.
							this.mDamageParam[k].damage = damageData.damageNum;
							// The drain amount ends as the largest single damage among all
							// enemies, not their sum.
							if (this.mAbilityDrainNum < (int)this.mDamageParam[k].damage)
							{
								this.mAbilityDrainNum = (int)this.mDamageParam[k].damage;
							}
							if (isRateDamage)
							{
								if (gameObject.GetComponent<Enemy>().IsBoss() || GameResData.questData.isExa)
								{
									this.mDamageParam[k].damage = -1f;
								}
							}
							this.mDamageParam[k].isCritical = false;
							this.mDamageParam[k].type = damageData.param;
							if (!isReflected)
							{
								if (damageData.isDamage)
								{
									// Fast damage is summed over every enemy that was not
									// reflected, and isAnyDamage records that at least one hit
									// landed.
									fastDamageLocal += gameObject.GetComponent<Enemy>().SetDamageFast((int)this.mDamageParam[k].damage, playerAttackData, this.mDamageParam[k].type);
									isAnyDamage = true;
								}
								if (charaAbilityData.data.effectType == Define.eAbilityEffectType.poison)
								{
									this.mIsPoison = true;
								}
								// hitCount counts enemies that were not reflected. The hate array
								// below takes the first hitCount entries of mDamageParam.
								hitCount++;
								if (this.mIsPlaySlot)
								{
									isCounter = this.CounterCheck(gameObject, Enemy.eCounterType.JobSkill, playerAttackData, damageData);
								}
								else if (charaAbilityData.data.counter == 1)
								{
									isCounter = this.CounterCheck(gameObject, Enemy.eCounterType.Ability, playerAttackData, damageData);
								}
								// An enemy that IsLiveFastOrNotEndAction reports as not alive
								// after this hit counts toward abilityKillNum, but only for
								// turnDamageUp abilities.
								if (!gameObject.GetComponentInChildren<Enemy>().IsLiveFastOrNotEndAction())
								{
									if (charaAbilityData.data.effectType == Define.eAbilityEffectType.turnDamageUp)
									{
										QuestResData.abilityKillNum++;
									}
								}
							}
						}
						// isCounter holds the result of the most recent counter check made in the
						// loop.
						if (isCounter)
						{
							BattleCommon.StartBattleController();
						}
						if (isAnyDamage)
						{
							if (GameResData.player[this.mId].jobId == 407)
							{
								if (abilityType == 0)
								{
									QuestResData.resumeBattle.premCount[this.mId]++;
								}
							}
						}
						if (GameResData.questData.isMulti)
						{
							int[] array = new int[hitCount];
							for (int l = 0; l < hitCount; l++)
							{
								array[l] = (int)this.mDamageParam[l].damage;
							}
							PffmpManager pffmpManager = PffmpManager.GetPffmpManager();
							pffmpManager.AddHateDamage(pffmpManager.myPlayerID, array, PhotonTargets.All);
						}
					}
					// Whether crystal memory applies is decided by the memento slot's sorcery
					// type, not the slot in abilityIndex. The state value is divided by 1000: 250
					// adds 0.25 to the gauge.
					if (GameResData.player[this.mId].abilityData[(int)QuestResData.memento.type].data.sorceryType == Define.eSorceryType.white)
					{
						float stateValue = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.crystalMemory, 1);
						if (stateValue > 0f)
						{
							this.AddGaugeSimple(stateValue / 1000f);
						}
					}
					this.CheckBreakUpAccessory(charaAbilityData);
					this.CheckMagicUpAccessory(charaAbilityData);
					// isSkillDamage is set when a continuous skill is in skip mode or has a negative
					// continuousId. Its damage counts as skill damage; otherwise it counts as
					// magic damage along with the ability id.
					if (isSkillDamage)
					{
						QuestResData.exaTurnData.skill_damage += fastDamageLocal;
						this.SetExaSkillId();
					}
					else
					{
						QuestResData.exaTurnData.magical_damage += fastDamageLocal;
						QuestResData.exaTurnData.magic_id_list.Add(charaAbilityData.data.masterId);
					}
				}
			}
			break;
		}
		// The wait here covers only the character motion and any shared ability. The case then
		// falls through to playCommandMine in the same call, whether or not this step advanced.
		case eAbilityState.playCommandAction:
			if (!this.gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying())
			{
				if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayShareAbility())
				{
					this.ChangeAnim(PlayerChara.EAnim.Stand);
					BattleCommon.StartBattleController();
					this.mCaStatus = PlayerChara.eAbilityState.playCommandMine;
					// The overpower number is set from the skillQuest total built up in init, and
					// only when the memento slot is 1.
					if (GameResData.player[this.mId].skillData.id == Define.eSkill.s023_MagicSword && !GameResData.player[this.mId].skillData.isHide)
					{
						int type = (int)QuestResData.memento.type;
						if (type == 1)
						{
							this.SetOverPowerNum(GameResData.player[this.mId].skillBonus.skillQuest, 30);
						}
					}
				}
			}
			goto case eAbilityState.playCommandMine;
		case eAbilityState.playCommandMine:
			if (!this.gobjAttackEffect.GetComponent<AttackEffectController>().IsPlaying())
			{
				if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayShareAbility())
				{
					// Mine bullets follow black sorcery: a premium ability checks slot 1, and
					// every other ability checks the memento slot.
					if (this.mIsPremAbility)
					{
						if (GameResData.player[this.mId].abilityData[1].data.sorceryType == Define.eSorceryType.black)
						{
							this.CheckMineBullets();
						}
					}
					else if (GameResData.player[this.mId].abilityData[(int)QuestResData.memento.type].data.sorceryType == Define.eSorceryType.black)
					{
						this.CheckMineBullets();
					}
					this.mCaStatus = PlayerChara.eAbilityState.playCommandEnd;
					// For job 121, a premium ability ends its event and sets the interrupt flag as
					// soon as the effect finishes, before playCommandEnd runs.
					if (GameResData.player[this.mId].jobId == 121)
					{
						if (this.mIsPremAbility)
						{
							this.mPlayCaInterrupt = true;
							base.gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
						}
					}
				}
			}
			break;
		// Nothing here runs until the effect, any shared ability and the mine bullets have all
		// finished.
		case eAbilityState.playCommandEnd:
			if (!this.gobjAttackEffect.GetComponent<AttackEffectController>().IsPlaying())
			{
				if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayShareAbility())
				{
					if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayMineBullets())
					{
						if (this.mIsPremAbility)
						{
							base.gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
						}
						// Outside the battle phase, an active enemy keeps the state at
						// playCommandEnd through the break, and the step is tried again on the
						// next call. A chain that is not in skip mode, or that still has magic
						// disturbance repeats left, does not wait here.
						if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsBattlePhase())
						{
							if (this.mIsPremAbility)
							{
								base.gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
							}
							if ((this.IsSkillContinuous() || this.IsSkillMagicDisturbance()) && !this.mIsPremAbility && !this.mIsContinuousSkip)
							{
								if (this.mIsSkillSkip && this.mMagicDisturbance <= 1)
								{
									this.mPlayCaInterrupt = true;
									if (this.IsActiveEnemy())
									{
										break;
									}
								}
								else if (BattleCommon.GetEnemyObjects(true) == null)
								{
								}
							}
							else
							{
								this.mPlayCaInterrupt = true;
								if (this.IsActiveEnemy())
								{
									break;
								}
							}
						}
						// A pending humbaver belt update is applied only after the playback has
						// finished.
						if (this.mIsDamage)
						{
							this.UpdateHumbaverBelt();
							this.mIsUpdateHumbaver = false;
							this.mIsDamage = false;
						}
						// At zero HP the state is reset and the chain stops here, with no
						// transition to nextSkill or end.
						if (HpController.GetNowHp() == 0)
						{
							this.ResetCaStatus();
							this.MultiCaEnd();
						}
						else
						{
							// The order sets priority: magic disturbance, aspirSlash, alterEgo,
							// comet, continuous, and otherwise end. A continuous chain with the
							// comet skill therefore goes to comet.
							if (this.IsSkillMagicDisturbance() && !this.mIsPremAbility && !this.mIsContinuousSkip)
							{
								this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
							}
							else if (this.IsSetBuff(Define.eStateEffectId.aspirSlash))
							{
								this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
							}
							else if (this.IsSetBuff(Define.eStateEffectId.alterEgo))
							{
								this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
							}
							else if (this.IsSkillComet())
							{
								this.mCaStatus = PlayerChara.eAbilityState.comet;
							}
							else if (this.IsSkillContinuous() && !this.mIsPremAbility && !this.mIsContinuousSkip)
							{
								this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
							}
							else
							{
								this.mCaStatus = PlayerChara.eAbilityState.end;
							}
							this.mAttackCnt = 0;
							this.mIsMultiTarget = false;
							this.mAbilityGaugeRate = 0f;
							this.gobjEnemyObjects = null;
							this.CheckBearKilling();
							if (this.IsDown())
							{
								this.ChangeAnim(PlayerChara.EAnim.Down);
							}
						}
					}
				}
			}
			break;
		// Slot play waits only for the shared ability and does not start the battle controller. An
		// ordinary summon waits for its attack effect and starts the controller itself.
		case eAbilityState.playSummonAction:
			if (this.mIsPlaySlot)
			{
				if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayShareAbility())
				{
					this.ChangeAnim(PlayerChara.EAnim.SummonEnd);
					this.mCaStatus = PlayerChara.eAbilityState.playSummonMine;
					this.gobjPlayerController.GetComponent<PlayerCharaController>().SetSummonOther(this.mId, false);
				}
			}
			else if (!this.gobjAttackEffect.GetComponent<AttackEffectController>().IsPlaying())
			{
				this.ChangeAnim(PlayerChara.EAnim.SummonEnd);
				this.mCaStatus = PlayerChara.eAbilityState.playSummonMine;
				BattleCommon.StartBattleController();
				this.gobjPlayerController.GetComponent<PlayerCharaController>().SetSummonOther(this.mId, false);
			}
			break;
		// The summon is done when the motion stops or the character is back at Stand. An mdef
		// summon on the memento slot skips the mine bullets.
		case eAbilityState.playSummonMine:
			if (!this.gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying() || this.mAnimStat == PlayerChara.EAnim.Stand)
			{
				if (GameResData.player[this.mId].abilityData[(int)QuestResData.memento.type].data.effectType != Define.eAbilityEffectType.mdef)
				{
					this.CheckMineBullets();
				}
				if (this.mIsPlaySlot)
				{
					this.mIsSkill = false;
				}
				this.mCaStatus = PlayerChara.eAbilityState.playSummonEnd;
			}
			break;
		// This mirrors playCommandEnd's wait and its choice of next state, but always waits for
		// active enemies, has no comet branch, and also runs the battle controller's enemy life
		// check.
		case eAbilityState.playSummonEnd:
		{
			if (!this.gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying() || this.mAnimStat == PlayerChara.EAnim.Stand)
			{
				if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayMineBullets())
				{
					if (this.IsSkillContinuous() || (this.IsSkillMagicDisturbance() && !this.mIsContinuousSkip))
					{
						if (this.mIsSkillSkip && this.mMagicDisturbance <= 1)
						{
							this.mPlayCaInterrupt = true;
							if (this.IsActiveEnemy())
							{
								break;
							}
						}
						else if (BattleCommon.GetEnemyObjects(true) == null)
						{
						}
					}
					else
					{
						this.mPlayCaInterrupt = true;
						if (this.IsActiveEnemy())
						{
							break;
						}
					}
					if (this.mIsDamage)
					{
						this.UpdateHumbaverBelt();
						this.mIsUpdateHumbaver = false;
						this.mIsDamage = false;
					}
					if (HpController.GetNowHp() == 0)
					{
						this.ResetCaStatus();
						this.ChangeAnim(PlayerChara.EAnim.Stand);
						this.MultiCaEnd();
					}
					else
					{
						if (this.gobjBattleController.GetComponent<BattleController>() != null)
						{
							this.gobjBattleController.GetComponent<BattleController>().CheckEnemyLife();
						}
						this.ChangeAnim(PlayerChara.EAnim.Stand);
						if (this.IsSkillMagicDisturbance() && !this.mIsPremAbility && !this.mIsContinuousSkip)
						{
							this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
						}
						else if (this.IsSetBuff(Define.eStateEffectId.aspirSlash))
						{
							this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
						}
						else if (this.IsSetBuff(Define.eStateEffectId.alterEgo))
						{
							this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
						}
						else if (this.IsSkillContinuous() && !this.mIsPremAbility && !this.mIsContinuousSkip)
						{
							this.mCaStatus = PlayerChara.eAbilityState.nextSkill;
						}
						else
						{
							this.mCaStatus = PlayerChara.eAbilityState.end;
						}
						this.EnableJobSkillEffect(true);
						this.SetArousalActive(true);
						this.SetLastResortActive(true);
						this.SetViolentActive(true);
						this.SetHissatsuActive(true);
						this.SetCosmosAuraActive(true);
						this.CheckBearKilling();
					}
				}
			}
			break;
		}
		// Only Bahamut and NeoBahamut move on from this state; with any other skill the state
		// stays summonSkill.
		case eAbilityState.summonSkill:
		{
			if (!this.gobjJobSkill.GetComponent<JobSkillController>().IsPlaying())
			{
				if (GameResData.player[this.mId].skillData.id == Define.eSkill.s021_Bahamut || GameResData.player[this.mId].skillData.id == Define.eSkill.s052_NeoBahamut)
				{
					this.gobjPlayerController.GetComponent<PlayerCharaController>().SetSummonOther(this.mId, false);
					this.ChangeAnim(PlayerChara.EAnim.SummonEnd);
					this.SetCosmosAuraActive(true);
					this.mCaStatus = PlayerChara.eAbilityState.summonSkillEnd;
				}
			}
			break;
		}
		// This ends the skill without passing through end: it sets mIsSkillEnd, clears mIsCaPlay
		// and mIsSkillSkip, and starts the battle controller only for slot play.
		case eAbilityState.summonSkillEnd:
		{
			if (!this.gobjCharaPosition.GetComponentInChildren<CharaMgr>().IsPlaying())
			{
				if (this.gobjBattleController.GetComponent<BattleController>() != null)
				{
					this.gobjBattleController.GetComponent<BattleController>().CheckEnemyLife();
				}
				this.gobjPlayerController.GetComponent<PlayerCharaController>().EndSkillAbility(this.mId);
				this.ChangeAnim(PlayerChara.EAnim.Stand);
				this.mIsAnimDefault = false;
				this.mIsCaPlay = false;
				this.mIsSkillEnd = true;
				this.mIsSkillSkip = false;
				if (this.mIsDamage)
				{
					this.UpdateHumbaverBelt();
					this.mIsUpdateHumbaver = false;
					this.mIsDamage = false;
				}
				if (this.mIsPlaySlot)
				{
					BattleCommon.StartBattleController();
				}
			}
			break;
		}
		// After at least one chained step, the ability state of the slot just played is applied to
		// everyone, except when that slot is a summon (type 1).
		case eAbilityState.nextSkill:
			if (this.mSkillMementoCnt > 0)
			{
				GameResData.CharaAbilityData charaAbilityData3 = GameResData.player[this.mId].abilityData[this.mSkillMemento];
				int mementoAbilityType = (int)GameResData.player[this.mId].abilityData[this.mSkillMemento].data.type;
				if (mementoAbilityType != 1)
				{
					this.gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateAll(charaAbilityData3, this.mId, false, -1, -1);
				}
			}
			// With no enemies left the chain is cleared. When enemies can still revive or act, the
			// state waits in endEnemyWait instead of going to end.
			if (BattleCommon.GetEnemyObjects(true) == null)
			{
				this.mSkillMementoCnt = 0;
				this.mSkillMemento = -1;
				this.mIsSkillSkip = false;
				this.mCaStatus = PlayerChara.eAbilityState.end;
				if (this.gobjEnemyController.GetComponent<EnemyController>().IsDeadRevival() || this.IsActiveEnemy())
				{
					this.mPlayCaInterrupt = true;
					this.mCaStatus = PlayerChara.eAbilityState.endEnemyWait;
				}
			}
			else if (this.IsSetBuff(Define.eStateEffectId.aspirSlash) || this.IsSetBuff(Define.eStateEffectId.alterEgo))
			{
				if (!this.mIsSkillSkip)
				{
					this.mCaStatus = PlayerChara.eAbilityState.init;
					this.mIsSkillSkip = true;
					this.gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(this.mId);
				}
				else
				{
					this.mSkillMementoCnt = 0;
					this.mSkillMemento = -1;
					this.mIsSkillSkip = false;
					this.mCaStatus = PlayerChara.eAbilityState.end;
				}
			}
			else if (this.IsSkillMagicDisturbance())
			{
				if (this.mMagicDisturbance > 1)
				{
					this.mCaStatus = PlayerChara.eAbilityState.init;
					this.mIsSkillSkip = true;
					this.mMagicDisturbance--;
					this.gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(this.mId);
				}
				else
				{
					this.mSkillMementoCnt = 0;
					this.mSkillMemento = -1;
					this.mIsSkillSkip = false;
					this.mCaStatus = PlayerChara.eAbilityState.end;
				}
			}
			else
			{
				// The slot index steps forward and wraps at 4, and every step adds to
				// mSkillMementoCnt across the whole chain. A set slot that shares the memento
				// slot's continuousId, when that id is not -1, restarts init in skip mode. Once
				// the count reaches 4, the chain is reset to end.
				do
				{
					this.mSkillMementoCnt++;
					this.mSkillMemento++;
					if (this.mSkillMemento >= 4)
					{
						this.mSkillMemento = 0;
					}
					if (GameResData.player[this.mId].abilityData[this.mSkillMemento].isSet)
					{
						int type2 = (int)QuestResData.memento.type;
						if (GameResData.player[this.mId].abilityData[type2].data.continuousId != -1)
						{
							if (GameResData.player[this.mId].abilityData[type2].data.continuousId == GameResData.player[this.mId].abilityData[this.mSkillMemento].data.continuousId)
							{
								this.mCaStatus = PlayerChara.eAbilityState.init;
								this.mIsSkillSkip = true;
								this.gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(this.mId);
								break;
							}
						}
					}
				}
				while (this.mSkillMementoCnt < 4);
				if (this.mSkillMementoCnt >= 4)
				{
					this.mSkillMementoCnt = 0;
					this.mSkillMemento = -1;
					this.mIsSkillSkip = false;
					this.mCaStatus = PlayerChara.eAbilityState.end;
				}
			}
			break;
		// The comet runs under mAbilityLimit, the limit saved before the Faith bonus, and
		// mIsSkillSkip is set for the duration of the comet.
		case eAbilityState.comet:
			this.SetDamageLimit(this.mAbilityLimit);
			this.PlayJobSkillComet();
			this.mCaStatus = PlayerChara.eAbilityState.cometEnd;
			this.mIsSkillSkip = true;
			break;
		// The humbaver belt is updated here unconditionally, without checking mIsDamage.
		case eAbilityState.cometEnd:
		{
			if (!this.gobjJobSkill.GetComponent<JobSkillController>().IsPlaying())
			{
				BattleCommon.StartBattleController();
				this.mCaStatus = PlayerChara.eAbilityState.playJobSkillEnd;
				this.UpdateHumbaverBelt();
				this.mIsUpdateHumbaver = false;
			}
			break;
		}
		// The interrupt flag is set as soon as the job skill and mine bullets finish. The state
		// then waits until the battle controller is no longer active before ending.
		case eAbilityState.playJobSkillEnd:
		{
			if (!this.gobjJobSkill.GetComponent<JobSkillController>().IsPlaying())
			{
				if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsPlayMineBullets())
				{
					this.mPlayCaInterrupt = true;
					if (!BattleCommon.IsActiveBattleController())
					{
						if (HpController.GetNowHp() == 0)
						{
							this.ResetCaStatus();
							this.MultiCaEnd();
						}
						else
						{
							this.mIsSkillSkip = false;
							this.mCaStatus = PlayerChara.eAbilityState.end;
							this.mAttackCnt = 0;
							this.mIsMultiTarget = false;
							this.mAbilityGaugeRate = 0f;
							this.gobjEnemyObjects = null;
						}
					}
				}
			}
			break;
		}
		// The state waits until no enemy is active; then zero HP resets the state, and any other
		// HP moves it to end.
		case eAbilityState.endEnemyWait:
			if (!this.IsActiveEnemy())
			{
				if (HpController.GetNowHp() == 0)
				{
					this.ResetCaStatus();
					this.MultiCaEnd();
				}
				else
				{
					this.mCaStatus = PlayerChara.eAbilityState.end;
				}
			}
			break;
		// For job 37 while a premium skill is playing, the break leaves the state at end with
		// mIsCaPlay still set, so this step is tried again on the next call.
		case eAbilityState.end:
			if (this.gobjBattleController.GetComponent<BattleController>() != null)
			{
				if (GameResData.player[this.mId].jobId == 37 && this.mIsPlayPremiumSkill)
				{
					break;
				}
				// Slot play sets the summon multiplier back to 1 and advances the slot summon
				// offset.
				if (this.mIsPlaySlot)
				{
					this.mIsSkillEnd = true;
					QuestResData.partyBonus.slotSummonMul = 1f;
					QuestResData.resumeBattle.slotSummonOfs++;
				}
				if (GameResData.player[this.mId].skillData.id == Define.eSkill.s049_Encouraged)
				{
					this.mIsSkillHeal = false;
				}
				// The character leaves the ability only when enemies are not ending fast and this
				// is not slot play. The full EndAbility is used when no other player's ability is
				// active; otherwise only LowCharacterUpdate runs.
				if (!this.gobjBattleController.GetComponent<BattleController>().CheckEnemyEndFast() && !this.mIsPlaySlot)
				{
					if (!this.mIsPremAbility || this.mIsAbilityIn)
					{
						if (!this.gobjPlayerController.GetComponent<PlayerCharaController>().IsElsPlayerAbilityActive(this.mId))
						{
							this.gobjPlayerController.GetComponent<PlayerCharaController>().EndAbility(this.mId, true, true);
						}
						else
						{
							this.gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate(this.mId, false);
						}
						this.SetOut();
						this.mIsAbilityIn = false;
					}
				}
			}
			this.mIsCaPlay = false;
			this.mIsSkillSkip = false;
			this.mPlayCaInterrupt = true;
			// A premium ability is cleared here and closed with EndAbility, with the second
			// argument false.
			if (this.mIsPremAbility)
			{
				this.mIsPremAbility = false;
				this.gobjPlayerController.GetComponent<PlayerCharaController>().EndAbility(this.mId, false, true);
			}
			this.MultiCaEnd();
			// The player's own damage limit is restored, replacing any ability limit set during
			// this run.
			this.SetDamageLimit(GameResData.player[this.mId].damageLimit);
			break;
		}
	}
}
