/*
 * Turns named events from attack-effect playback into battle actions for one party member,
 * choosing the action by the event string. Each case reads this member's job, skill, ability and
 * premium parameters from the shared game data, then calls into the enemy, the party controller,
 * the break gauge or this character's own state setters. Many cases prepare a value and jump to
 * another case with goto, so heals, party buffs and damage are finished by a few shared cases.
 * Damage values carry between events in the per-target slots of mDamageParam. Random rolls come
 * from per-member tables in the resumable battle data, and each case that rolls writes a fresh 0
 * to 99 value after use.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class PlayerChara : MonoBehaviour
{

	/// <summary>
	/// Handles one event per call. The same event name can act quite differently depending on
	/// whether a premium skill, a job skill (mIsSkillAct) or a character ability (mIsCaPlay) is
	/// playing, and on the member's job id. Several cases read slots or counters that earlier
	/// events filled, so the order in which one attack's events arrive matters.
	/// </summary>
	private void ReceiveMessage(AttackEffectController.ReceiveData data)
	{
		// The memento type picks which entry of this member's ability data the ability cases read.
		// NextTarget may replace it with 1 for premium abilities.
		int abilityIndex = (int)QuestResData.memento.type;
		Define.eSkill skillId = GameResData.player[mId].skillData.id;
		// Default buff type. The Guard, Shell, AttackUp and other buff cases overwrite it before
		// jumping to the shared paramUp or PremParamUp cases, which read it.
		Define.eAbilityEffectType type = Define.eAbilityEffectType.damage;
		// One attack record tagged with the current skill id goes to every enemy damage call in
		// this event. NextTarget also writes the ability master id into it before dealing damage.
		DamageController.PlayerAttackData playerAttackData = new DamageController.PlayerAttackData();
		playerAttackData.skillId = skillId;
		int jobId = GameResData.player[mId].jobId;
		switch (data.str)
		{
		case "Damage":
			// While a DamageSkip event is in effect, damage events end the call here, so even the
			// damage animation callback below is not made.
			if (mIsDamageSkip)
			{
				return;
			}
			// For single-target premium skills, a hit applies the damage stored in slot 0 only
			// when mPremDamageCnt is already above zero, and every hit increments the counter
			// afterwards. So with the counter at 0, the first of three hits applies nothing and
			// the next two apply the slot 0 value.
			if (mIsPlayPremiumSkill && !mIsMultiTarget)
			{
				if (gobjTargetObject == null)
				{
					return;
				}
				// The damage-target check goes through GetComponentInChildren, while the damage
				// itself is applied through GetComponent on the same object.
				if (mPremDamageCnt > 0 && gobjTargetObject.GetComponentInChildren<Enemy>().IsSetDamageTarget())
				{
					// Job 115 routes each hit through SetPremiumSkillDamage with index 0 instead
					// of applying the stored slot 0 value directly.
					if (GameResData.player[mId].jobId == 115)
					{
						SetPremiumSkillDamage(0, gobjTargetObject);
					}
					else
					{
						gobjTargetObject.GetComponent<Enemy>().SetDamageFast((int)mDamageParam[0].damage, playerAttackData, mDamageParam[0].type);
						// For jobs 341, 101 and 469, every applied hit also runs the enemy counter
						// check, with the premium damage record updated to the amount just
						// applied.
						if (GameResData.player[mId].jobId == 341 || GameResData.player[mId].jobId == 101 || GameResData.player[mId].jobId == 469)
						{
							DamageController.DamageData premDamageData = GetPremDamageData();
							premDamageData.damageNum = (int)mDamageParam[0].damage;
							CounterCheck(gobjTargetObject, Enemy.eCounterType.Premium, playerAttackData, premDamageData);
						}
					}
				}
				if (mIsSkillAct && skillId == Define.eSkill.s045_Sange && !mIsPlayPremiumSkill && gobjSkillTarget[data.num].GetComponentInChildren<Enemy>().IsSetDamageTarget())
				{
					gobjSkillTarget[data.num].GetComponent<Enemy>().SetDamageFast((int)mDamageParam[data.num].damage, playerAttackData, mDamageParam[data.num].type);
				}
				mPremDamageCnt++;
			}
			// Every damage event that is not skipped ends with the damage animation callback for
			// target index data.num.
			AnimCallBack(CharaMgr.eStatus.damage, data.num);
			break;
		case "DamageSetId":
			// The event number is reduced into 0..8 by repeated subtraction before falling into
			// Damage, e.g. 20 becomes 11 and then 2. A negative number is left as it is.
			mAttackCnt = data.num;
			while (mAttackCnt >= 9)
			{
				mAttackCnt -= 9;
			}
			Utility.Log("DamageSetId : " + mAttackCnt);
			goto case "Damage";
		case "ExDamage":
			SetPremiumSkillDamage(1, gobjTargetObject);
			AnimCallBack(CharaMgr.eStatus.damage, data.num);
			break;
		case "RatioDamage":
		{
			// Ability path: damage is a percentage of the skill target's current HP. Example:
			// 50000 HP at effectValue 10 gives 5000. The result is floored at 0 and capped at
			// damageLimit, where a limit of 0 or less means 9999, so 200000 HP at 10 percent gives
			// 9999.
			if (mIsCaPlay)
			{
				GameResData.CharaAbilityData characterAData = GameResData.player[mId].abilityData[abilityIndex];
				float effectValue2 = characterAData.data.effectValue;
				float hpCur = gobjSkillTarget[mAttackCnt].GetComponent<Enemy>().GetHpCur();
				mDamageParam[mAttackCnt].damage = hpCur * (effectValue2 / 100f);
				if (mDamageParam[mAttackCnt].damage <= 0f)
				{
					mDamageParam[mAttackCnt].damage = 0f;
				}
				int damageLimit = characterAData.data.damageLimit;
				if (damageLimit <= 0)
				{
					damageLimit = 9999;
				}
				if (mDamageParam[mAttackCnt].damage >= (float)damageLimit)
				{
					mDamageParam[mAttackCnt].damage = damageLimit;
				}
				// An enemy whose CheckRatioDamage is false takes 0 but still receives the hit
				// call. The result type is forced to normal either way.
				if (!gobjSkillTarget[mAttackCnt].GetComponent<Enemy>().CheckRatioDamage())
				{
					mDamageParam[mAttackCnt].damage = 0f;
				}
				mDamageParam[mAttackCnt].type = DamageController.eDamageResultType.normal;
				gobjSkillTarget[mAttackCnt].GetComponent<Enemy>().SetDamageFast((int)mDamageParam[mAttackCnt].damage, playerAttackData, mDamageParam[mAttackCnt].type);
			}
			else
			{
				// Premium path: same formula against the main target and slot 0, with premium
				// param0 as the percentage and param2 as the cap (0 or less again means 9999).
				float param = GameResData.player[mId].premiumData.param0;
				float hpCur2 = gobjTargetObject.GetComponent<Enemy>().GetHpCur();
				mDamageParam[0].damage = hpCur2 * (param / 100f);
				if (mDamageParam[0].damage <= 0f)
				{
					mDamageParam[0].damage = 0f;
				}
				int param2 = GameResData.player[mId].premiumData.param2;
				if (param2 <= 0)
				{
					param2 = 9999;
				}
				if (mDamageParam[0].damage >= (float)param2)
				{
					mDamageParam[0].damage = param2;
				}
				if (!gobjTargetObject.GetComponent<Enemy>().CheckRatioDamage())
				{
					mDamageParam[0].damage = 0f;
				}
				mDamageParam[0].type = DamageController.eDamageResultType.normal;
				gobjTargetObject.GetComponent<Enemy>().SetDamageFast((int)mDamageParam[0].damage, playerAttackData, mDamageParam[0].type);
			}
			AnimCallBack(CharaMgr.eStatus.damage, data.num);
			break;
		}
		case "LostHpDamage":
			// LostHpDamage is handled exactly like Damage.
			goto case "Damage";
		case "DamageSkip":
			// Sets the flag the Damage case checks. It stays set until a DamageSkipEnd event
			// clears it.
			mIsDamageSkip = true;
			break;
		case "DamageSkipEnd":
			mIsDamageSkip = false;
			break;
		case "RemainingHpDamage":
			AnimCallBack(CharaMgr.eStatus.damage, data.num);
			break;
		case "SkillDamage":
			AnimCallBack(CharaMgr.eStatus.damage, data.num);
			break;
		case "DamageMotionOne":
			SetTargetDamageMotion(false);
			break;
		case "DamageMotionAll":
			// Job 357's premium skill plays the party-wide damage motion through the party
			// controller instead of the per-target motion.
			if (mIsPlayPremiumSkill && jobId == 357)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetDamageMotion(5, true, true);
			}
			else
			{
				SetTargetDamageMotionAll();
			}
			break;
		case "DamageMotionRandom":
			SetTargetDamageMotion(true);
			break;
		case "DamageAndDebuff":
		{
			// A zero damage value in slot 0 shows a miss and ends the event, with no debuff roll
			// and no damage callback.
			if (mDamageParam[0].damage == 0f)
			{
				gobjTargetObject.GetComponent<Enemy>().SetMiss();
				break;
			}
			// The roll is read from index 1 of this member's premium random table, and a
			// PremEvasion debuff on the target forces it to 100. DefErase is applied when premium
			// param0 is below the roll, e.g. param0 30 with roll 45 applies it, while roll 20 does
			// not.
			int hitRoll = QuestResData.resumeBattle.premSkillRandomAll[mId][1];
			if (gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
			{
				hitRoll = 100;
			}
			if ((float)GameResData.player[mId].premiumData.param0 < (float)hitRoll)
			{
				int turn = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.DefErase, 0, turn, 0, 0);
			}
			// The used roll is replaced with a new 0..99 value before the damage step runs, so the
			// next event that reads this entry gets a fresh roll.
			QuestResData.resumeBattle.premSkillRandomAll[mId][1] = UnityEngine.Random.Range(0, 100);
			goto case "Damage";
		}
		case "Rabbit":
			// Clears party debuffs and rechecks slip effects before running the normal heal.
			gobjPlayerController.GetComponent<PlayerCharaController>().ResetDebuff(false, false);
			gobjPlayerController.GetComponent<PlayerCharaController>().CheckSlipData();
			goto case "Heal";
		case "Heal":
		{
			// Without a party controller component, no heal is done at all.
			if (!(gobjPlayerController.GetComponent<PlayerCharaController>() != null))
			{
				break;
			}
			Define.eSkill skill = GameResData.player[mId].skillData.id;
			// The base heal comes from slot 0 of mDamageParam. During premium skill states up to 4
			// it is replaced: job 502 uses its premium option Param0, job 494 uses the first
			// Param0 of the premium entry after mPremMsgCnt, and every job except 44, 429, 356 and
			// 496 uses premium param0.
			int healPoint = (int)mDamageParam[0].damage;
			if (mIsPlayPremiumSkill && mPremiumSkillState <= 4)
			{
				if (jobId == 502)
				{
					m_unit_premium_option unitPremiumOption = MasterData.UnitPremiumOption[502];
					healPoint = unitPremiumOption.Param0;
				}
				else if (jobId == 494)
				{
					m_unit_premium_skill premiumParam = GetPremiumParam(mPremMsgCnt + 1);
					healPoint = premiumParam.Param0[0];
				}
				else if (jobId != 44 && jobId != 429 && jobId != 356 && jobId != 496)
				{
					healPoint = GameResData.player[mId].premiumData.param0;
				}
			}
			int lostHp = 0;
			// For Encouraged, the HP missing before the heal is measured now, because SetHealAll
			// changes it. Example: max 1000 and current 700 give 300.
			if (skill == Define.eSkill.s049_Encouraged && mIsSkillHeal)
			{
				lostHp = HpController.GetMaxHp() - HpController.GetNowHp();
				if (lostHp < 0)
				{
					lostHp = 0;
				}
			}
			if (skill == Define.eSkill.s056_HolyRay && mIsSkillAct)
			{
				// HolyRay scales the heal by skill param2 percent, e.g. 800 at 50 gives 400.
				healPoint = (int)((float)healPoint * (float)GameResData.player[mId].skillData.param2 / 100f);
			}
			// BlueMagic sets the premium flag only around the SetHealAll call, so that heal is
			// passed as a premium heal; the flag is cleared right after.
			if (mIsSkillAct && skill == Define.eSkill.s040_BlueMagic)
			{
				mIsPlayPremiumSkill = true;
			}
			// When point.x is anything but -1, the heal is multiplied by 1 plus healAcceRate, e.g.
			// 1000 at 0.2 gives 1200. At -1 this multiplier is skipped.
			if (data.point.x != -1f)
			{
				healPoint = (int)((float)healPoint * (1f + GameResData.player[mId].healAcceRate));
			}
			// SetHealAll's return value replaces healPoint, and the Encouraged step below uses
			// that returned amount.
			healPoint = gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healPoint, false, mIsPlayPremiumSkill, -1);
			if (mIsSkillAct && skill == Define.eSkill.s040_BlueMagic)
			{
				mIsPlayPremiumSkill = false;
			}
			if (skill == Define.eSkill.s049_Encouraged && mIsSkillHeal)
			{
				// The Encouraged bonus is the returned heal capped at the HP that was missing.
				// Example: a 500 heal with 300 missing stores 300, and a result of zero stores
				// nothing. mIsSkill is cleared either way.
				int encouragedPoint = healPoint;
				if (encouragedPoint > lostHp)
				{
					encouragedPoint = lostHp;
				}
				if (encouragedPoint > 0)
				{
					QuestResData.partyBonus.encouraged = encouragedPoint;
					if (QuestResData.partyBonus.encouraged > 0)
					{
						SetEncouragedState();
					}
				}
				mIsSkill = false;
			}
			// A Slot skill with an active guide state also cleanses debuffs after the heal.
			if (skill == Define.eSkill.s034_Slot && mIsSkill && mIsPlaySlot && AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guide))
			{
				goto case "Esuna";
			}
			break;
		}
		case "Esuna":
			// The premium play flag is passed through to the debuff reset.
			gobjPlayerController.GetComponent<PlayerCharaController>().ResetDebuff(false, mIsPlayPremiumSkill);
			gobjPlayerController.GetComponent<PlayerCharaController>().CheckSlipData();
			break;
		case "FullCure":
			gobjPlayerController.GetComponent<PlayerCharaController>().ResetDebuff(false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().CheckSlipData();
			// After clearing debuffs, heals for the full max HP as a premium heal.
			gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(HpController.GetMaxHp(), false, true, -1);
			break;
		case "OverHeal":
			if (gobjPlayerController.GetComponent<PlayerCharaController>() != null)
			{
				// Same as Heal's final call but with true as the second SetHealAll argument.
				// Premium skills use param0 instead of the slot 0 value.
				int healPoint2 = (int)mDamageParam[0].damage;
				if (mIsPlayPremiumSkill)
				{
					healPoint2 = GameResData.player[mId].premiumData.param0;
				}
				gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healPoint2, true, mIsPlayPremiumSkill, -1);
			}
			break;
		case "Drain":
		{
			// Drain first hands job skills to their own heal cases: Dance to DanceHeal and
			// EncoreDance to RateHeal. HpDrain goes to SkillHpDrain once per request, since its
			// flag is cleared. HolyRay goes to Heal unless slot 0 already holds a drain result.
			if (GameResData.player[mId].skillData.id == Define.eSkill.s022_Dance && mIsSkillAct)
			{
				goto case "DanceHeal";
			}
			if (GameResData.player[mId].skillData.id == Define.eSkill.s053_EncoreDance && mIsSkillAct)
			{
				goto case "RateHeal";
			}
			if (GameResData.player[mId].skillData.id == Define.eSkill.s030_HpDrain && mIsSkillReq)
			{
				mIsSkillReq = false;
				goto case "SkillHpDrain";
			}
			if (GameResData.player[mId].skillData.id == Define.eSkill.s056_HolyRay && mIsSkillAct)
			{
				if (mDamageParam[0].type == DamageController.eDamageResultType.drain)
				{
					break;
				}
				goto case "Heal";
			}
			// An ability drain with effectValue2 above zero heals from mAbilityDrainNum directly
			// and ends the event. Example: 2000 drained at effectValue2 50 gives 1000,
			// healAcceRate 0.2 raises it to 1200, and memento healRate 10 raises it to 1320.
			if (GameResData.player[mId].abilityData[abilityIndex].isSet && mIsCaPlay)
			{
				if (GameResData.player[mId].abilityData[abilityIndex].data.effectValue2 > 0f)
				{
					int drainHeal = (int)((float)mAbilityDrainNum * GameResData.player[mId].abilityData[abilityIndex].data.effectValue2 / 100f);
					drainHeal = (int)((float)drainHeal * (1f + GameResData.player[mId].healAcceRate));
					if (GameResData.player[mId].mementoParam.healRate > 0)
					{
						drainHeal = (int)((float)drainHeal * (1f + (float)GameResData.player[mId].mementoParam.healRate / 100f));
					}
					gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(drainHeal, false, false, -1);
					break;
				}
				// Otherwise the drained amount is copied into slot 0, so the later steps heal from
				// it.
				mDamageParam[0].damage = mAbilityDrainNum;
			}
			if (mIsPlaySlot)
			{
				// For slot summons whose effectValue2 is 0, the heal base is likewise the drained
				// amount.
				GameResData.CharaAbilityData playSummonData = gobjPlayerController.GetComponent<PlayerCharaController>().GetPlaySummonData();
				if (playSummonData.data.effectValue2 == 0f)
				{
					mDamageParam[0].damage = mAbilityDrainNum;
				}
			}
			// Premium drains stop when slot 0 is already a drain result. Job 494 heals the full
			// slot 0 value; others heal premium param0 percent of it, e.g. 3000 at 25 gives 750.
			if (mIsPlayPremiumSkill)
			{
				if (mDamageParam[0].type == DamageController.eDamageResultType.drain)
				{
					break;
				}
				if (jobId == 494)
				{
					int healPoint = (int)mDamageParam[0].damage;
					gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healPoint, false, true, -1);
					break;
				}
				int healPoint3 = (int)(mDamageParam[0].damage * GameResData.player[mId].premiumData.param0 / 100f);
				gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healPoint3, false, true, -1);
				break;
			}
			// Non-premium drains raise slot 0 by the memento heal rate (e.g. 1000 at 15 gives
			// 1150) and finish in Heal, which applies the heal acceleration and calls SetHealAll.
			if (GameResData.player[mId].mementoParam.healRate > 0)
			{
				mDamageParam[0].damage = (int)(mDamageParam[0].damage * (1f + (float)GameResData.player[mId].mementoParam.healRate / 100f));
			}
			goto case "Heal";
		}
		case "DrainAll":
			// DrainAll applies the same memento scaling to slot 0 and then heals through Heal.
			if (GameResData.player[mId].mementoParam.healRate > 0)
			{
				mDamageParam[0].damage = (int)(mDamageParam[0].damage * (1f + (float)GameResData.player[mId].mementoParam.healRate / 100f));
			}
			goto case "Heal";
		case "DrainDarkSword":
		{
			// Heals premium param2 percent of the amount carried in data.num, e.g. 3000 at 20
			// gives 600. The product is taken in integers before the division.
			int healPoint4 = (int)(data.num * GameResData.player[mId].premiumData.param2 / 100f);
			gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healPoint4, false, true, -1);
			break;
		}
		case "RateHeal":
			// data.str is rewritten to Heal before the heal is applied. DanceHeal and SkillHpDrain
			// do the same.
			data.str = "Heal";
			// Job 354 raises its slot 0 value by healAcceRate, converts it with
			// HpController.GetHealRate and applies it as a premium heal.
			if (jobId == 354)
			{
				int healValue = (int)mDamageParam[0].damage;
				healValue = (int)((float)healValue * (1f + GameResData.player[mId].healAcceRate));
				int healRate2 = HpController.GetHealRate(healValue);
				gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healRate2, false, true, -1);
			}
			else
			{
				if (!(gobjPlayerController.GetComponent<PlayerCharaController>() != null))
				{
					break;
				}
				// Other members start from skill param0. EncoreDance uses param2 and HolyRay uses
				// param1 while the skill acts. The rate is raised by healAcceRate, converted by
				// GetHealRate, then raised by the memento heal rate.
				int rateValue = GameResData.player[mId].skillData.param0;
				if (GameResData.player[mId].skillData.id == Define.eSkill.s053_EncoreDance && mIsSkillAct)
				{
					rateValue = GameResData.player[mId].skillData.param2;
				}
				if (GameResData.player[mId].skillData.id == Define.eSkill.s056_HolyRay && mIsSkillAct)
				{
					rateValue = GameResData.player[mId].skillData.param1;
				}
				rateValue = (int)((float)rateValue * (1f + GameResData.player[mId].healAcceRate));
				int healRate = HpController.GetHealRate(rateValue);
				if (GameResData.player[mId].mementoParam.healRate > 0)
				{
					healRate = (int)((float)healRate * (1f + (float)GameResData.player[mId].mementoParam.healRate / 100f));
				}
				gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healRate, false, false, -1);
			}
			break;
		case "DanceHeal":
			data.str = "Heal";
			if (gobjPlayerController.GetComponent<PlayerCharaController>() != null)
			{
				// Dance heals by skill param1, using the same rate conversion and multipliers as
				// RateHeal.
				int rate = GameResData.player[mId].skillData.param1;
				rate = (int)((float)rate * (1f + GameResData.player[mId].healAcceRate));
				int healRate = HpController.GetHealRate(rate);
				if (GameResData.player[mId].mementoParam.healRate > 0)
				{
					healRate = (int)((float)healRate * (1f + (float)GameResData.player[mId].mementoParam.healRate / 100f));
				}
				gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(healRate, false, false, -1);
			}
			break;
		case "SkillHpDrain":
		{
			data.str = "Heal";
			if (!(gobjPlayerController.GetComponent<PlayerCharaController>() != null))
			{
				break;
			}
			// HpDrain heals skill param0 percent of slot 0, e.g. 4000 at 30 gives 1200. Heal
			// acceleration and the memento rate are then applied, as in the other drains.
			int drainHeal = (int)((float)mDamageParam[0].damage * (float)GameResData.player[mId].skillData.param0 / 100f);
			drainHeal = (int)((float)drainHeal * (1f + GameResData.player[mId].healAcceRate));
			if (GameResData.player[mId].mementoParam.healRate > 0)
			{
				drainHeal = (int)((float)drainHeal * (1f + (float)GameResData.player[mId].mementoParam.healRate / 100f));
			}
			gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll(drainHeal, false, false, -1);
			break;
		}
		case "Guard":
		{
			// Guard resolves in priority order. First comes job 68's premium violent guard, then a
			// pending command skip (consumed), then a pending extra ability (applied and cleared).
			// Only after those does a plain defense buff go through paramUp.
			if (mIsPlayPremiumSkill && GameResData.player[mId].jobId == 68)
			{
				m_unit_premium_skill fairyPremiumSkill4 = GetFairyPremiumSkill(4);
				SetPremiumAbilityState(Define.eAbilityEffectType.violentGuard, fairyPremiumSkill4.Param0[0], fairyPremiumSkill4.Param1[0], 2, false, 2, -1);
			}
			else if (mCommandSkip)
			{
				mCommandSkip = false;
			}
			else if (exAbiData != null)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateSimple(exAbiData, mId, false);
				exAbiData = null;
			}
			else
			{
				type = Define.eAbilityEffectType.def;
				goto case "paramUp";
			}
			break;
		}
		case "Shell":
		{
			// Premium Shell: job 68 takes fairy entry 3 and job 496 takes the fairy entry after
			// mPremMsgCnt, each for its own state. Other jobs go to PremParamUp with shell16.
			if (mIsPlayPremiumSkill)
			{
				if (GameResData.player[mId].jobId == 68)
				{
					m_unit_premium_skill fairyPremiumSkill3 = GetFairyPremiumSkill(3);
					SetPremiumAbilityState(Define.eAbilityEffectType.violentShell, fairyPremiumSkill3.Param0[0], fairyPremiumSkill3.Param1[0], 1, false, 2, -1);
					break;
				}
				if (GameResData.player[mId].jobId == 496)
				{
					m_unit_premium_skill fairyPremiumSkill2 = GetFairyPremiumSkill(mPremMsgCnt + 1);
					SetPremiumAbilityState(Define.eAbilityEffectType.burinaShell, fairyPremiumSkill2.Param0[0], fairyPremiumSkill2.Param1[0], 0, false, -1, -1);
					break;
				}
				type = Define.eAbilityEffectType.shell16;
				goto case "PremParamUp";
			}
			// Outside premium skills, a pending extra ability takes priority over the magic
			// defense buff and is cleared once applied.
			if (exAbiData != null)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateSimple(exAbiData, mId, false);
				exAbiData = null;
			}
			else
			{
				type = Define.eAbilityEffectType.mdef;
				goto case "paramUp";
			}
			break;
		}
		case "paramUp":
		{
			GameResData.CharaAbilityData charaAbilityData;
			// The source is the summon data during a slot, otherwise this member's ability at
			// abilityIndex. Job 107 keeps the ability's own premShell or premDef type instead of
			// the requested one.
			if (mIsPlaySlot)
			{
				charaAbilityData = gobjPlayerController.GetComponent<PlayerCharaController>().GetPlaySummonData();
			}
			else
			{
				charaAbilityData = GameResData.player[mId].abilityData[abilityIndex];
				if (GameResData.player[mId].jobId == 107 && (charaAbilityData.data.effectType == Define.eAbilityEffectType.premShell || charaAbilityData.data.effectType == Define.eAbilityEffectType.premDef))
				{
					type = charaAbilityData.data.effectType;
				}
			}
			// effectType and effectArea are overwritten only for the SetAbilityStateAll call and
			// then put back. The buff is applied with the requested type and area 1, while the
			// ability keeps its own values for later reads.
			Define.eAbilityEffectType effectType = charaAbilityData.data.effectType;
			charaAbilityData.data.effectType = type;
			int effectArea = charaAbilityData.data.effectArea;
			charaAbilityData.data.effectArea = 1;
			gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateAll(charaAbilityData, mId, false, -1, -1);
			charaAbilityData.data.effectType = effectType;
			charaAbilityData.data.effectArea = effectArea;
			break;
		}
		case "AttackUp":
			type = Define.eAbilityEffectType.atk;
			// AttackUp uses premium parameters during a premium skill and the ability parameters
			// otherwise.
			if (mIsPlayPremiumSkill)
			{
				goto case "PremParamUp";
			}
			goto case "paramUp";
		case "AttackUpOne":
			// Job 266 puts an attack-up state on itself, using premium param1 and param0, and
			// turns on round slash. Other members grant encourage through the party controller,
			// keyed by mPraiseBeforeId.
			if (jobId == 266)
			{
				SetDebuffState(Define.eStateEffectId.attackUp, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
				SetRoundSlashState(true);
			}
			else
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetDebuffState(mPraiseBeforeId, Define.eStateEffectId.encourage, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0);
			}
			break;
		case "MagicUp":
			if (mIsPlayPremiumSkill)
			{
				type = Define.eAbilityEffectType.mgc;
				SetPremiumAbilityState(type, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			}
			else
			{
				type = Define.eAbilityEffectType.mgc;
				goto case "paramUp";
			}
			break;
		case "Regenerate":
			// Outside premium skills, Regenerate applies turnHeal through paramUp. The premium
			// version applies whiteMagicCura with param2 as the value and param1 as the turns.
			type = Define.eAbilityEffectType.turnHeal;
			if (mIsPlayPremiumSkill)
			{
				type = Define.eAbilityEffectType.whiteMagicCura;
				SetPremiumAbilityState(type, GameResData.player[mId].premiumData.param2, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
				break;
			}
			goto case "paramUp";
		case "Stoneskin":
			// Stoneskin stores premium param0 in the party bonus before the state is set.
			QuestResData.partyBonus.stoneskin = GameResData.player[mId].premiumData.param0;
			type = Define.eAbilityEffectType.stoneskin;
			goto case "PremParamUp";
		case "MasterSummon":
			// Job 310 sets its own state with param1 turns and stops. Other jobs record param0 as
			// the party master-summon bonus and mark a turn premium before the shared step.
			if (jobId == 310)
			{
				SetDebuffState(Define.eStateEffectId.bahamutShin, GameResData.player[mId].premiumData.param1, 0, 0, 0);
				break;
			}
			QuestResData.partyBonus.masterSummon = GameResData.player[mId].premiumData.param0;
			type = Define.eAbilityEffectType.masterSummon;
			mIsPlayTurnPremium = true;
			goto case "PremParamUp";
		case "RevengeMode":
			if (mIsPlayPremiumSkill)
			{
				SetDebuffState(Define.eStateEffectId.revengeMode, GameResData.player[mId].premiumData.param1, 0, 0, 0);
				SetRevengeModeState(true);
			}
			break;
		case "ShadowFang":
			SetDebuffState(Define.eStateEffectId.shadowFang, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			break;
		case "PremParamUp":
			// Shared end of many premium buff cases: applies the state held in type, with premium
			// param0 as the value and param1 as the turns.
			SetPremiumAbilityState(type, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			break;
		case "PictFever":
			type = Define.eAbilityEffectType.pictFever;
			SetPremiumAbilityState(type, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			// After setting the state, asks the battle controller to set up its 5x5 question.
			gobjBattleController.GetComponent<BattleMain>().Set5x5Question();
			break;
		case "GrandTrine":
			type = Define.eAbilityEffectType.GrandTrine;
			SetPremiumAbilityState(type, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			break;
		case "ShakeField":
			gobjBattleController.GetComponent<BattleMain>().SetBgEffect(data.num);
			break;
		case "Continuity":
			// Each Continuity event of Disturbance moves the common target to the next skill
			// target and advances mTargetCnt.
			if (skillId == Define.eSkill.s014_Disturbance && mIsSkillAct)
			{
				base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(gobjSkillTarget[mTargetCnt]);
				mTargetCnt++;
			}
			break;
		case "HideChara":
			HideChara2();
			break;
		case "ShowChara":
			ShowCharaAnimEnd();
			break;
		case "GaugeUp":
		{
			float gaugeNum = 0f;
			// Job 417 adds param0 percent only against flying targets, and job 502 adds its option
			// Param1 divided by 1000. Other enabled premiums add param2 percent, with job 269
			// disabling the break gauge first. Outside premium skills, AddGaugeBonus receives 0.
			if (mIsPlayPremiumSkill && jobId == 417)
			{
				if (gobjTargetObject.GetComponent<Enemy>().IsFly())
				{
					gaugeNum = (float)GameResData.player[mId].premiumData.param0 / 100f;
					AddGaugeSimple(gaugeNum);
				}
			}
			else if (mIsPlayPremiumSkill && jobId == 502)
			{
				m_unit_premium_option unitPremiumOption2 = MasterData.UnitPremiumOption[502];
				gaugeNum = (float)unitPremiumOption2.Param1 / 1000f;
				AddGaugeSimple(gaugeNum);
			}
			else if (mIsPlayPremiumSkill && GameResData.player[mId].premiumData.enable)
			{
				gaugeNum = (float)GameResData.player[mId].premiumData.param2 / 100f;
				if (jobId == 269)
				{
					BreakGauge.SetGaugeEnable(false);
				}
				AddGaugeSimple(gaugeNum);
			}
			else
			{
				AddGaugeBonus(gaugeNum);
			}
			break;
		}
		case "GaugeDrain":
		{
			// The drained amount is also banked as a fraction in meikyoNum for a later
			// GaugeRecvery. A drain of 100 or more stops here. Smaller drains raise the meikyo
			// stack to the active count plus one, e.g. 4 becomes 5, capped at 10.
			float drainNum = GameResData.player[mId].skillData.param1;
			BreakGauge.GaugeDown((int)drainNum, true);
			QuestResData.resumeBattle.meikyoNum += drainNum / 100f;
			int meikyoCount = 1;
			if ((drainNum * (float)meikyoCount) >= 100f)
			{
				break;
			}
			GameResData.StateEffect activeAbilityData = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.meikyo);
			if (activeAbilityData != null)
			{
				meikyoCount = activeAbilityData.count + 1;
			}
			if (meikyoCount > 10)
			{
				meikyoCount = 10;
			}
			SetMeikyoState(meikyoCount);
			break;
		}
		case "GaugeRecvery":
			// Returns the banked fraction to the gauge and clears the bank.
			AddGaugeSimple(QuestResData.resumeBattle.meikyoNum);
			QuestResData.resumeBattle.meikyoNum = 0f;
			break;
		case "PremiumGaugeUpAll":
		{
			// Halves current HP with integer division but keeps at least 1, e.g. 7 becomes 3 and 1
			// stays 1. It then gives every member premium param0 gauge.
			int halfHp = HpController.GetNowHp() / 2;
			if (halfHp <= 0)
			{
				halfHp = 1;
			}
			HpController.SetHp(halfHp);
			int gaugeNum = GameResData.player[mId].premiumData.param0;
			gobjPlayerController.GetComponent<PlayerCharaController>().AddPremiumGaugeAll(mId, gaugeNum);
			break;
		}
		case "AllDown":
		{
			// Premium AllDown stops after the party call. Otherwise, when skill param6 is 1 and no
			// guardian deity state is active, the break gauge also drops by 100.
			if (mIsPlayPremiumSkill)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().AllDown(true);
				break;
			}
			bool isGaugeDown = GameResData.player[mId].skillData.param6 == 1;
			gobjPlayerController.GetComponent<PlayerCharaController>().AllDown(false);
			if (isGaugeDown && !AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guardianDeity))
			{
				BreakGauge.GaugeDown(100, false);
			}
			break;
		}
		case "NextTarget":
		{
			// When no new target is found, the first skill target becomes the main target and is
			// also copied into slot 1.
			if (!SetTarget(null, false, true))
			{
				gobjTargetObject = gobjSkillTarget[0];
				gobjSkillTarget[1] = gobjSkillTarget[0];
				base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetObject);
				break;
			}
			int targetIndex = 1;
			GameResData.CharaAbilityData abilityData = new GameResData.CharaAbilityData();
			GameResData.CharaAbilityData sourceData = new GameResData.CharaAbilityData();
			// Without a memento skill (mSkillMemento -1), the ability at abilityIndex is used, or
			// index 1 for premium abilities. Otherwise the memento slot's ability is used if it is
			// set, else the abilityIndex one.
			if (mSkillMemento == -1)
			{
				if (mIsPremAbility)
				{
					abilityIndex = 1;
				}
				sourceData = GameResData.player[mId].abilityData[abilityIndex];
			}
			else if (!GameResData.player[mId].abilityData[mSkillMemento].isSet)
			{
				sourceData = GameResData.player[mId].abilityData[abilityIndex].Clone();
			}
			else
			{
				sourceData = GameResData.player[mId].abilityData[mSkillMemento].Clone();
			}
			// Both the wrapper and its data are cloned, so the attack type and reflection flag set
			// below do not change the stored ability.
			abilityData = sourceData.Clone();
			abilityData.data = sourceData.data.Clone();
			playerAttackData.abiId = abilityData.data.masterId;
			mIsReflection = false;
			// A reflecting enemy redirects the hit to this character, which becomes the target and
			// slot 1. With mIsReflection set, the enemy damage and counter steps below are
			// skipped.
			if (gobjTargetObject.GetComponent<Enemy>().IsReflection(0, (int)abilityData.data.sorceryType, true, true))
			{
				gobjTargetObject = base.gameObject;
				gobjSkillTarget[1] = base.gameObject;
				base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetObject);
				mIsReflection = true;
				abilityData.data.isReflection = true;
			}
			gobjSkillTarget[targetIndex] = gobjTargetObject;
			mIsRfAbility = true;
			float breakNum = 100f;
			// Break strength defaults to 100 when no break gauge object exists. It is passed to
			// the damage calculation as a factor, e.g. 150 becomes 1.5.
			if (gobjBreakGauge != null)
			{
				breakNum = gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum(false);
			}
			mNowAttackType = abilityData.data.effectArea;
			mIsPoison = false;
			DamageController.DamageData damageData = null;
			if (mIsPremAbility)
			{
				abilityData.data.attackType = Define.eAbilityAttackType.premBlack;
			}
			// Job 407 counts each chained ability hit in its premium counter.
			if (GameResData.player[mId].jobId == 407)
			{
				QuestResData.resumeBattle.premCount[mId]++;
			}
			// An ability limit of 0 takes the member's own limit. Otherwise, a member limit above
			// 9999 raises the ability limit by the excess, e.g. ability 5000 with member 12000
			// gives 8000. Faith on a non-reflected target then adds option 364's Param0.
			int damageLimit = abilityData.data.damageLimit;
			if (damageLimit == 0)
			{
				damageLimit = GameResData.player[mId].damageLimit;
			}
			else if (GameResData.player[mId].damageLimit > 9999)
			{
				damageLimit += GameResData.player[mId].damageLimit - 9999;
			}
			if (!mIsReflection && gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.Faith))
			{
				m_unit_premium_option unitPremiumOption3 = MasterData.UnitPremiumOption[364];
				damageLimit += unitPremiumOption3.Param0;
			}
			SetDamageLimit(damageLimit);
			damageData = DamageController.CalcAbilityValue(abilityData, base.gameObject, gobjTargetObject, breakNum / 100f);
			// Calculated damage is scaled by the aura rate percent (e.g. 10000 at 120 gives
			// 12000), and for white magic by GetWhiteMagicUp. Critical is cleared and the result
			// type copied into slot 1.
			int auraRate = BattleCommon.GetAuraRate(abilityData.data.id, mId);
			float auraRatio = (float)auraRate / 100f;
			mDamageParam[targetIndex].damage = (int)((float)damageData.damageNum * auraRatio);
			if (abilityData.data.sorceryType == Define.eSorceryType.white)
			{
				float whiteMagicUp = GetWhiteMagicUp();
				mDamageParam[targetIndex].damage = (int)((float)mDamageParam[targetIndex].damage * whiteMagicUp);
			}
			mDamageParam[targetIndex].isCritical = false;
			mDamageParam[targetIndex].type = damageData.param;
			// The damage actually dealt, as returned by the enemy, is added to the turn's magical
			// damage total.
			if (damageData.isDamage && !mIsReflection)
			{
				int dealtDamage = gobjTargetObject.GetComponent<Enemy>().SetDamageFast((int)mDamageParam[targetIndex].damage, playerAttackData, mDamageParam[targetIndex].type);
				QuestResData.exaTurnData.magical_damage += dealtDamage;
			}
			if (abilityData.data.counter == 1 && !mIsReflection)
			{
				CounterCheck(gobjTargetObject, Enemy.eCounterType.Ability, playerAttackData, damageData);
				BattleCommon.StartBattleController();
			}
			// In multiplayer, the slot 1 damage is sent to all clients as hate damage for this
			// player.
			if (GameResData.questData.isMulti)
			{
				PffMultiPlay.PffmpManager pffmpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
				pffmpManager.AddHateDamage(pffmpManager.myPlayerID, new int[1] { (int)mDamageParam[targetIndex].damage }, PhotonTargets.All);
			}
			break;
		}
		case "SetTarget":
			// Jobs 427, 425 and 360 ignore SetTarget events entirely.
			if (GameResData.player[mId].jobId == 427)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 425)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 360)
			{
				break;
			}
			// The enemy list is fetched once and cached. An index at or past its length leaves the
			// targets unchanged, though the multi-target flag is already set.
			if (gobjEnemyObjects == null)
			{
				gobjEnemyObjects = BattleCommon.GetEnemyObjects(false);
			}
			mIsMultiTarget = true;
			if (gobjEnemyObjects.Length <= data.num)
			{
				break;
			}
			mTagCnt = data.num;
			gobjSkillTarget[mTagCnt] = gobjEnemyObjects[data.num];
			// Damage is computed here only for premium skills of jobs other than 66, 44, 318, 285,
			// 416 and 375, and only while damage is not skipped.
			if (!mIsPlayPremiumSkill)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 66)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 44)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 318)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 285)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 416)
			{
				break;
			}
			if (GameResData.player[mId].jobId == 375)
			{
				break;
			}
			if (!mIsDamageSkip)
			{
				// SetPremiumSkillDamage writes into slot 0, so slot 0 is saved first. The new
				// result is then moved into slot mTagCnt and slot 0 restored; for index 0 the new
				// result stays in slot 0.
				float savedDamage = mDamageParam[0].damage;
				DamageController.eDamageResultType savedType = mDamageParam[0].type;
				SetPremiumSkillDamage(0, gobjSkillTarget[mTagCnt]);
				if (mTagCnt > 0)
				{
					mDamageParam[mTagCnt].damage = mDamageParam[0].damage;
					mDamageParam[mTagCnt].type = mDamageParam[0].type;
					mDamageParam[0].damage = savedDamage;
					mDamageParam[0].type = savedType;
				}
			}
			break;
		case "RandomTarget":
		{
			if (BattleCommon.GetEnemyObjects(false) == null)
			{
				break;
			}
			mIsMultiTarget = true;
			mTagCnt = data.num;
			// The target index is reduced into 0..8 as in DamageSetId, and that slot takes the
			// common target object.
			while (mTagCnt >= 9)
			{
				mTagCnt -= 9;
			}
			gobjSkillTarget[mTagCnt] = base.gameObject.GetComponent<BattleCharaCommon>().GetTargetObject();
			// Job 68's premium only records the target.
			if (GameResData.player[mId].jobId == 68 && mIsPlayPremiumSkill)
			{
				break;
			}
			if (mIsCaPlay)
			{
				// The character-ability path computes Comet damage for this target and makes it
				// the main target if none exists. Slot 0's result is then copied into this
				// target's slot below.
				SetSkillMagicDamage(Define.eSkill.s044_Comet, Define.eAbilityAttackType.skillComet, gobjSkillTarget[mTagCnt]);
				if (gobjTargetObject == null)
				{
					gobjTargetObject = gobjSkillTarget[mTagCnt];
				}
			}
			else
			{
				if (mIsSkillAct)
				{
					// The job-skill path picks a new target first. If none is found, the event
					// ends.
					SetTarget(null, true, false);
					if (gobjTargetObject == null)
					{
						break;
					}
					gobjSkillTarget[mTagCnt] = gobjTargetObject;
					GameResData.CharaStatus status = base.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
					if (GameResData.player[mId].skillData.id == Define.eSkill.s045_Sange)
					{
						// Sange hits with the fly attribute. For a weapon with a negative fly
						// attribute and no fervid blaser state, the fly bonus is raised by one for
						// this hit. Whenever the weapon's fly attribute is negative, the bonus is
						// set back to the saved value afterwards. The status flag is on only
						// around the damage call.
						int flyBonus = GameResData.player[mId].flyBonus;
						bool isFervidBlaser = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fervidBlaser);
						if (GameResData.player[mId].equipMainWeapon.attrFly < 0 && !isFervidBlaser)
						{
							SetFlyBonus(1 + flyBonus);
						}
						status.skillAttrFly = true;
						base.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
						SetSkillNormalDamage(mTagCnt, false, true, true);
						if (GameResData.player[mId].equipMainWeapon.attrFly < 0)
						{
							SetFlyBonus(flyBonus);
						}
						status.skillAttrFly = false;
					}
					else if (GameResData.player[mId].skillData.id == Define.eSkill.s057_ReleaseOfAnger)
					{
						// ReleaseOfAnger sets the strength rate to skill param2 for this hit only,
						// then resets it to 0.
						GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param2;
						SetSkillNormalDamage(mTagCnt, true, false, true);
						GameResData.player[mId].skillBonus.strRate = 0;
					}
					else
					{
						// Other skills use param0 as the strength rate and add an extra factor of
						// break percent times memento attack bonus, e.g. break 150 and bonus 20
						// give 1.5 × 0.2 = 0.3. LightningStorm passes false as the last damage
						// argument.
						GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
						float optNum = gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum(false) / 100f;
						optNum *= QuestResData.memento.atkBonus / 100f;
						base.gameObject.GetComponent<BattleCharaCommon>().SetOptNum(optNum);
						SetSkillNormalDamage(mTagCnt, false, true, GameResData.player[mId].skillData.id != Define.eSkill.s054_LightningStorm);
						GameResData.player[mId].skillBonus.strRate = 0;
					}
					base.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
					// Job 407 with magic damage counts each hit in its premium counter.
					if (GameResData.player[mId].jobId == 407 && GameResData.player[mId].damageType == Define.eDamageType.magic)
					{
						QuestResData.resumeBattle.premCount[mId]++;
					}
					// Any critical slot marks the whole skill as critical.
					if (mDamageParam[mTagCnt].isCritical)
					{
						mIsCritical = true;
					}
					Utility.Log("RandomTarget " + mTagCnt + ": " + gobjSkillTarget[mTagCnt].GetComponent<Enemy>().GetId());
					break;
				}
				// Premium path: the same save, compute and restore of slot 0 as SetTarget, also
				// carrying the critical flag. Slot 0 keeps the new result when the index is 0.
				float savedDamage = mDamageParam[0].damage;
				bool savedCritical = mDamageParam[0].isCritical;
				SetPremiumSkillDamage(0, gobjSkillTarget[mTagCnt]);
				mDamageParam[mTagCnt].damage = mDamageParam[0].damage;
				mDamageParam[mTagCnt].type = mDamageParam[0].type;
				mDamageParam[mTagCnt].isCritical = mDamageParam[0].isCritical;
				if (mTagCnt != 0)
				{
					mDamageParam[0].damage = savedDamage;
					mDamageParam[0].isCritical = savedCritical;
				}
				break;
			}
			mDamageParam[mTagCnt].damage = mDamageParam[0].damage;
			mDamageParam[mTagCnt].type = mDamageParam[0].type;
			mDamageParam[mTagCnt].isCritical = mDamageParam[0].isCritical;
			break;
		}
		case "RandomNext":
			if (BattleCommon.GetEnemyObjects(false) == null)
			{
				break;
			}
			// Applies the damage already stored for slot data.num to the current main target. The
			// number is not reduced into 0..8 here.
			mTagCnt = data.num;
			gobjTargetObject.GetComponent<Enemy>().SetDamageFast((int)mDamageParam[mTagCnt].damage, playerAttackData, mDamageParam[mTagCnt].type);
			break;
		case "RandomHitEffect":
		{
			// hitRate is the Rate of the first premium skill entry whose Cid matches this member's
			// cid, found by walking keys upward from 0. Absent keys are skipped without counting,
			// and the walk ends once as many present keys as the table holds have been checked.
			// With no match the rate stays 0.
			int hitRate = 0;
			int cid = GameResData.player[mId].cid;
			int key = 0;
			for (int count = 0; count < MasterData.UnitPremiumSkill.Count; key++)
			{
				if (!MasterData.UnitPremiumSkill.ContainsKey(key))
				{
					continue;
				}
				m_unit_premium_skill premiumSkill = MasterData.UnitPremiumSkill[key];
				if (premiumSkill.Cid == cid)
				{
					hitRate = premiumSkill.Rate;
					break;
				}
				count++;
			}
			if (gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
			{
				hitRate = 100;
			}
			// Liveness is read before the effect plays, so a target that is no longer alive shows
			// a miss.
			bool isLive = gobjTargetObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction();
			string str = "Abi_Prem_" + GameResData.player[mId].jobId + "1_";
			// mAttackCnt advances before it indexes the roll table, so a counter of 0 reads index
			// 1.
			mAttackCnt++;
			Vector3 translate = gobjTargetObject.GetComponent<BattleCharaCommon>().GetTranslate();
			base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(gobjTargetObject);
			// A stored roll below the rate on a living target plays the hit effect at the target
			// and raises the premium counter. Otherwise a miss effect plays 96 units to one random
			// side of the target.
			if (QuestResData.resumeBattle.premSkillRandomAll[mId][mAttackCnt] < hitRate && isLive)
			{
				gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, str + "Hit_Control", translate, Vector3.zero, false, false, false);
				QuestResData.resumeBattle.premCount[mId]++;
			}
			else
			{
				switch (UnityEngine.Random.Range(0, 4))
				{
				case 0:
					translate.x += 96f;
					break;
				case 1:
					translate.x -= 96f;
					break;
				case 2:
					translate.y += 96f;
					break;
				case 3:
					translate.y -= 96f;
					break;
				}
				gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, str + "Miss01_Control", translate, Vector3.zero, false, false, false);
			}
			// The used roll is replaced so the next event reading this entry gets a new value.
			QuestResData.resumeBattle.premSkillRandomAll[mId][mAttackCnt] = UnityEngine.Random.Range(0, 100);
			break;
		}
		case "SetMiss":
			gobjTargetObject.GetComponent<Enemy>().SetMiss();
			break;
		case "SoundWave":
		{
			int turn = GameResData.player[mId].premiumData.param1;
			int value = GameResData.player[mId].premiumData.param2;
			// All three debuffs share premium param2 as the value and param1 as the turns.
			SetTargetParamDown(EnemyDebuffIcon.eType.DamageDown, value, turn, 0, 0);
			SetTargetParamDown(EnemyDebuffIcon.eType.DefCut, value, turn, 0, 0);
			SetTargetParamDown(EnemyDebuffIcon.eType.MdefCut, value, turn, 0, 0);
			break;
		}
		case "Darkness":
		{
			int turn = GameResData.player[mId].premiumData.param1;
			int value = GameResData.player[mId].premiumData.param2;
			// Moruboru hood is checked only when the darkness was actually set.
			bool isSet = gobjTargetObject.GetComponent<Enemy>().SetDarknessBuff(turn, value, true);
			if (isSet)
			{
				CheckMoruboruHood();
			}
			break;
		}
		case "SetRandomDebuff":
		{
			int rate = GameResData.player[mId].premiumData.param0;
			int turn = GameResData.player[mId].premiumData.param1;
			// The roll sits at mAttackCnt plus 5 in the member's table. Below param0, job 358
			// applies darkness and other jobs a poison from the first premium debuff entry whose
			// Cid equals the job id. A roll at or above the rate applies silence instead.
			if ((float)QuestResData.resumeBattle.premSkillRandomAll[mId][mAttackCnt + 5] < (float)rate)
			{
				if (GameResData.player[mId].jobId == 358)
				{
					int value = GameResData.player[mId].premiumData.param2;
					bool isSet = gobjTargetObject.GetComponent<Enemy>().SetDarknessBuff(turn, value, true);
					if (isSet)
					{
						CheckMoruboruHood();
					}
				}
				else
				{
					m_unit_premium_debuff premiumDebuff = new m_unit_premium_debuff();
					foreach (m_unit_premium_debuff debuff in MasterData.UnitPremiumDebuff.Values)
					{
						if (debuff.Cid == GameResData.player[mId].jobId)
						{
							premiumDebuff = debuff;
							break;
						}
					}
					// Poison per turn is Param percent of the target's max HP, at least 1 and at
					// most Limit. Example: 100000 HP at Param 3 gives 3000, capped to 2000 by a
					// Limit of 2000.
					float maxHp = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
					float poisonDamage = maxHp * (premiumDebuff.Param / 100f);
					if (poisonDamage <= 0f)
					{
						poisonDamage = 1f;
					}
					if (poisonDamage > premiumDebuff.Limit)
					{
						poisonDamage = premiumDebuff.Limit;
					}
					SetPoisonBuff(gobjTargetObject, turn, (int)poisonDamage, 0, true, false);
				}
			}
			else
			{
				SetTargetParamDown(EnemyDebuffIcon.eType.Silence, 0, turn, 0, 0);
			}
			QuestResData.resumeBattle.premSkillRandomAll[mId][mAttackCnt + 5] = UnityEngine.Random.Range(0, 100);
			break;
		}
		case "RementoBreak":
			// Adds 100 skill gauge only while break is not active.
			if (!BreakGauge.IsBreakActive(true))
			{
				BreakGauge.AddSkillGauge(100);
			}
			break;
		case "GivnDamageDown":
			if (mIsPlayPremiumSkill)
			{
				int param8 = GameResData.player[mId].premiumData.param0;
				int param9 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.DamageDown, param8, param9, 0, 0);
			}
			break;
		case "AttackDown":
			if (mIsPlayPremiumSkill)
			{
				if (jobId == 463)
				{
					int arg = GameResData.player[mId].premiumData.param0;
					int param10 = GameResData.player[mId].premiumData.param2;
					SetTargetParamDown(EnemyDebuffIcon.eType.AtkDown, arg, param10, 0, 0);
				}
				else
				{
					int arg2 = GameResData.player[mId].premiumData.param0;
					int param11 = GameResData.player[mId].premiumData.param1;
					SetTargetParamDown(EnemyDebuffIcon.eType.AtkDown, arg2, param11, 0, 0);
				}
			}
			else if (mIsSkillAct && GameResData.player[mId].skillData.id == Define.eSkill.s053_EncoreDance)
			{
				int param12 = GameResData.player[mId].skillData.param3;
				int param13 = GameResData.player[mId].skillData.param4;
				SetTargetParamDown(EnemyDebuffIcon.eType.AtkDown, param12, param13, 0, 0);
			}
			break;
		case "DefenceErase":
			if (mIsPlayPremiumSkill)
			{
				int param14 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.DefErase, 0, param14, 0, 0);
			}
			break;
		case "MagicDefenceErase":
			if (mIsPlayPremiumSkill)
			{
				int param15 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.MdefErase, 0, param15, 0, 0);
			}
			break;
		case "DefenceCut":
			if (mIsPlayPremiumSkill)
			{
				int param16 = GameResData.player[mId].premiumData.param1;
				int param17 = GameResData.player[mId].premiumData.param0;
				SetTargetParamDown(EnemyDebuffIcon.eType.DefCut, param17, param16, 0, 0);
			}
			break;
		case "MagicDefenceCut":
			if (mIsPlayPremiumSkill)
			{
				int param18 = GameResData.player[mId].premiumData.param1;
				int param19 = GameResData.player[mId].premiumData.param0;
				SetTargetParamDown(EnemyDebuffIcon.eType.MdefCut, param19, param18, 0, 0);
			}
			break;
		case "BothDefenceErase":
			if (mIsPlayPremiumSkill)
			{
				int param20 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.DefErase, 0, param20, 0, 0);
				SetTargetParamDown(EnemyDebuffIcon.eType.MdefErase, 0, param20, 0, 0);
			}
			break;
		case "ReceiveMagicUp":
		{
			// Both receive cases read the blue magic entry selected by mJobSkillType and reset
			// mTagDebuffId to 0 first.
			m_unit_job_skill_bluemagic blueMagic = MasterData.UnitJobSkillBlueMagicData[mJobSkillType];
			mTagDebuffId = 0;
			// The magic version passes Param minus 100, e.g. 130 gives 30, while the physical
			// version passes Param unchanged.
			SetTargetParamDown(EnemyDebuffIcon.eType.ReceiveMagicUp, blueMagic.Param - 100, blueMagic.Turn, 0, 0);
			break;
		}
		case "ReceivePhysicalUp":
		{
			m_unit_job_skill_bluemagic blueMagic2 = MasterData.UnitJobSkillBlueMagicData[mJobSkillType];
			mTagDebuffId = 0;
			SetTargetParamDown(EnemyDebuffIcon.eType.ReceivePhysicalUp, blueMagic2.Param, blueMagic2.Turn, 0, 0);
			break;
		}
		case "TargetDeathCheck":
		{
			// No instant death in Exa quests. A single-target attack (mNowAttackType 0) kills the
			// main target without a roll.
			if (GameResData.questData.isExa)
			{
				break;
			}
			int deathRate = mPremDeathRate;
			if (mNowAttackType == 0)
			{
				gobjTargetObject.GetComponent<Enemy>().SetDeath();
			}
			else
			{
				// Area attacks roll per enemy, using the table entry at the enemy's position in
				// the list against mPremDeathRate. PremEvasion raises that enemy's threshold to
				// 100, and each used entry is refilled.
				GameObject[] enemyObjects = BattleCommon.GetEnemyObjects(false);
				if (enemyObjects != null)
				{
					for (int k = 0; k < enemyObjects.Length; k++)
					{
						int roll = QuestResData.resumeBattle.premSkillRandomAll[mId][k];
						int enemyRate = deathRate;
						if (enemyObjects[k].GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
						{
							enemyRate = 100;
						}
						if (roll < enemyRate)
						{
							enemyObjects[k].GetComponentInChildren<Enemy>().SetDeathFast();
							enemyObjects[k].GetComponentInChildren<Enemy>().SetDeath();
						}
						QuestResData.resumeBattle.premSkillRandomAll[mId][k] = UnityEngine.Random.Range(0, 100);
					}
				}
			}
			break;
		}
		case "OverDeathAll":
		{
			// Only enemies at exactly full HP are killed, and only when SetDeathFast succeeds. All
			// others, and every enemy in Exa quests, show a miss. Activation is marked afterwards.
			GameObject[] enemyObjects2 = BattleCommon.GetEnemyObjects(false);
			for (int l = 0; l < enemyObjects2.Length; l++)
			{
				if (GameResData.questData.isExa)
				{
					enemyObjects2[l].GetComponentInChildren<Enemy>().SetMiss();
				}
				else if (enemyObjects2[l].GetComponentInChildren<Enemy>().GetHpRate() == 1f)
				{
					if (enemyObjects2[l].GetComponentInChildren<Enemy>().SetDeathFast())
					{
						enemyObjects2[l].GetComponentInChildren<Enemy>().SetDeath();
					}
					else
					{
						enemyObjects2[l].GetComponentInChildren<Enemy>().SetMiss();
					}
				}
				else
				{
					enemyObjects2[l].GetComponentInChildren<Enemy>().SetMiss();
				}
			}
			SetActivated();
			break;
		}
		case "RecoveryEffectDown":
		{
			int arg3 = GameResData.player[mId].premiumData.param0;
			int param21 = GameResData.player[mId].premiumData.param1;
			SetTargetParamDown(EnemyDebuffIcon.eType.HealDown, arg3, param21, 0, 0);
			break;
		}
		case "Sing":
			AddSingState(true, jobId);
			break;
		case "ChargeAbility":
		{
			// Outside premium skills the charge point stays 0, so ChargeAbilityPointAll receives
			// 0. Job 481 hands off to ChargeAbilityOne, and jobs 356, 423 and 352 charge by rate
			// and stop. Job 487 also resets its display position before using param2.
			int chargePoint = 0;
			if (mIsPlayPremiumSkill)
			{
				if (jobId == 481)
				{
					goto case "ChargeAbilityOne";
				}
				if (jobId == 356)
				{
					m_unit_premium_option unitPremiumOption4 = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
					gobjPlayerController.GetComponent<PlayerCharaController>().ChargeAbilityRateAll(unitPremiumOption4.Param3);
					break;
				}
				if (jobId == 423)
				{
					int premiumAdversityDamage = GetPremiumAdversityDamage(GameResData.player[mId].cid, true);
					gobjPlayerController.GetComponent<PlayerCharaController>().ChargeAbilityRateAll(premiumAdversityDamage);
					gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);
					break;
				}
				if (jobId == 352)
				{
					GameResData.StateEffect activeAbilityData2 = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.riotSword);
					// Job 352 reads the riot sword state's effectValue2 as the charge rate.
					gobjPlayerController.GetComponent<PlayerCharaController>().ChargeAbilityRateAll((int)activeAbilityData2.effectValue2);
					gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);
					break;
				}
				if (jobId == 487)
				{
					gobjCharaPosition.transform.localPosition = new Vector3(0f, 0f, 0f);
					chargePoint = GameResData.player[mId].premiumData.param2;
				}
				else
				{
					chargePoint = GameResData.player[mId].premiumData.param2;
				}
			}
			gobjPlayerController.GetComponent<PlayerCharaController>().ChargeAbilityPointAll(mId, chargePoint);
			gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);
			break;
		}
		case "ChargeAbilityOne":
		{
			int chargeNum = 0;
			Define.eSorceryType sType = Define.eSorceryType.none;
			// Default popup position. Job 37 charges its master DamageArea and places the popup 48
			// right and 64 up from its default slot, or from the shared centre position in premium
			// state 6.
			Vector3 pos = new Vector3(220f, 300f, -5f);
			if (jobId == 37)
			{
				int masterId = GameResData.player[mId].premiumData.master_id;
				m_unit_premium_skill premiumSkill = MasterData.UnitPremiumSkill[masterId];
				chargeNum = premiumSkill.DamageArea;
				if (mPremiumSkillState == 6)
				{
					pos.x = PlayerCharaController.charaCenterPos[0] + 48f;
					pos.y = PlayerCharaController.charaCenterPos[1] + 64f;
				}
				else
				{
					pos.x = (float)PlayerCharaController.charaDefaultPos[mId, 0] + 48f;
					pos.y = (float)PlayerCharaController.charaDefaultPos[mId, 1] + 64f;
				}
				pos.z = -5f;
			}
			if (jobId == 359)
			{
				// Job 359 fully charges summon abilities and stops without a popup, and job 84
				// charges by rate param0 and stops. Jobs 385 and 481 fall through to the shared
				// update and popup.
				sType = Define.eSorceryType.summon;
				chargeNum = GetAbilityFullCharge(true, true, true);
				gobjPlayerController.GetComponent<PlayerCharaController>().UpdateCaPoint(chargeNum, mId, true, sType);
				gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);
				break;
			}
			if (jobId == 385)
			{
				chargeNum = GameResData.player[mId].premiumData.param0;
				SetDebuffState(Define.eStateEffectId.aspirSlash, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			}
			if (jobId == 84)
			{
				GetAbilityRateCharge(GameResData.player[mId].premiumData.param0, true, false, true);
				gobjPlayerController.GetComponent<PlayerCharaController>().UpdateCaPoint(0, mId, true, Define.eSorceryType.none);
				break;
			}
			if (jobId == 481)
			{
				chargeNum = GetAbilityFullCharge(true, false, false);
				SetDebuffState(Define.eStateEffectId.crystalEye, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			}
			gobjPlayerController.GetComponent<PlayerCharaController>().UpdateCaPoint(chargeNum, mId, true, sType);
			gobjAbilityCharge.GetComponent<ChargeAbility>().Set(chargeNum, pos, defaultAbiColor);
			gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);
			break;
		}
		case "AbilityChargeUp":
		{
			int abilityChargeCount = gobjTargetObject.GetComponent<Enemy>().GetAbilityChargeCount();
			int rate = 0;
			// The rate follows the enemy's charge count: 0 or 1 uses param0, 2 uses param1, and
			// any other value uses param2.
			switch (abilityChargeCount)
			{
			case 0:
			case 1:
				rate = GameResData.player[mId].premiumData.param0;
				break;
			case 2:
				rate = GameResData.player[mId].premiumData.param1;
				break;
			default:
				rate = GameResData.player[mId].premiumData.param2;
				break;
			}
			GetAbilityRateCharge(rate, true, false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().UpdateCaPoint(0, mId, true, Define.eSorceryType.none);
			gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);
			break;
		}
		case "TargetMoveTrans":
		{
			// Moves the main target by data.num toward the event's x and y point. The All version
			// does the same for every enemy.
			Vector2 point = new Vector2(data.point.x, data.point.y);
			gobjTargetObject.GetComponent<Enemy>().SetMoveAction(data.num, point);
			break;
		}
		case "TargetMoveTransAll":
		{
			GameObject[] enemyObjects3 = BattleCommon.GetEnemyObjects(false);
			foreach (GameObject enemy in enemyObjects3)
			{
				Vector2 point2 = new Vector2(data.point.x, data.point.y);
				enemy.GetComponent<Enemy>().SetMoveAction(data.num, point2);
			}
			break;
		}
		case "MightyGuard":
			type = Define.eAbilityEffectType.mightyGuard;
			goto case "PremParamUp";
		case "PartyAllParamUp":
			type = Define.eAbilityEffectType.seiki;
			// mPremMsgCnt is passed as the last argument and then reset to 0 for the next premium
			// play.
			SetPremiumAbilityState(type, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 0, false, -1, mPremMsgCnt);
			mPremMsgCnt = 0;
			break;
		case "DefMdefUp":
			// Job 86 applies its synchro drive buff; every other job applies the Angelo search
			// buff.
			if (jobId == 86)
			{
				SetSynchroDriveBuff(-1);
			}
			else
			{
				SetAngeloSearch(-1);
			}
			break;
		case "EvasionUpAll":
			type = Define.eAbilityEffectType.blink16;
			goto case "PremParamUp";
		case "EnFire":
			// Job 438 uses its own fire state with 1 as the fourth argument. Other jobs go through
			// the shared step with enFire.
			if (jobId == 438)
			{
				SetPremiumAbilityState(Define.eAbilityEffectType.enFireIrina, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 1, false, -1, -1);
			}
			else
			{
				type = Define.eAbilityEffectType.enFire;
				goto case "PremParamUp";
			}
			break;
		case "EnWater":
			type = Define.eAbilityEffectType.enWater;
			goto case "PremParamUp";
		case "EnWind":
			type = Define.eAbilityEffectType.enWind;
			goto case "PremParamUp";
		case "EnEarth":
			// Only job 437 gets a state from EnEarth; other jobs do nothing.
			if (jobId == 437)
			{
				SetPremiumAbilityState(Define.eAbilityEffectType.enEarthRude, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 1, false, -1, -1);
			}
			break;
		case "EnDark":
			type = Define.eAbilityEffectType.enDark;
			goto case "PremParamUp";
		case "SafetyGuard":
			SetPremiumAbilityState(Define.eAbilityEffectType.safetyGuard, GameResData.player[mId].premiumData.param2, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			break;
		case "GuardianDeity":
			type = Define.eAbilityEffectType.guardianDeity;
			// Activation is marked before the shared step sets the guardian deity state.
			SetActivated();
			goto case "PremParamUp";
		case "Nocturne":
			SetDebuffState(Define.eStateEffectId.noctune, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			break;
		case "HelpOfFairy":
			SetDebuffState(Define.eStateEffectId.helpOfFairy, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			break;
		case "ChangeBg":
			if (!GameResData.questData.isExa)
			{
				BattleBgController.ChangeBgPremium();
			}
			break;
		case "ReturnBg":
			if (mIsPlayPremiumSkill)
			{
				NocturneEndCheck();
			}
			break;
		case "ElementFireAddParty":
			// Each party-element case clears the previous state of its type and records an element
			// index in the party bonus before applying the new state.
			ResetElementParty(Define.eAbilityEffectType.fireAddParty);
			QuestResData.partyBonus.addElement = 0;
			type = Define.eAbilityEffectType.fireAddParty;
			goto case "PremParamUp";
		case "ElementDarkAddParty":
			ResetElementParty(Define.eAbilityEffectType.darkAddParty);
			QuestResData.partyBonus.addElement = 7;
			type = Define.eAbilityEffectType.darkAddParty;
			goto case "PremParamUp";
		case "ElementSaintAddParty":
			ResetElementParty(Define.eAbilityEffectType.saintAddParty);
			QuestResData.partyBonus.addElement = 5;
			type = Define.eAbilityEffectType.saintAddParty;
			goto case "PremParamUp";
		case "ElementWindAddParty":
			ResetElementParty(Define.eAbilityEffectType.windAddParty);
			QuestResData.partyBonus.addElement = 3;
			type = Define.eAbilityEffectType.windAddParty;
			goto case "PremParamUp";
		case "ElementIceAddParty":
			// Job 443 takes its value from premium break Param1 and its turns from Param0. Other
			// jobs go to the shared step with type as it stands.
			if (jobId == 443)
			{
				m_unit_premium_break premiumBreakData = GetPremiumBreakData(jobId, -1);
				int param24 = premiumBreakData.Param0;
				int param25 = premiumBreakData.Param1;
				SetPremiumAbilityState(Define.eAbilityEffectType.iceUpParty, param25, param24, 0, false, -1, -1);
			}
			else
			{
				goto case "PremParamUp";
			}
			break;
		case "PartyCometUp":
			// Any existing comet-up state is reset before the new one is applied.
			AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.cometUp, true);
			type = Define.eAbilityEffectType.cometUp;
			goto case "PremParamUp";
		case "ElementFireDown":
		{
			// ShootOverlaid's chance depends on the target's stacks: param3 with none, param4 with
			// one and param5 with two or more. A fresh 0..99 roll below the rate weakens fire and
			// plays the flame effect.
			if (GameResData.player[mId].skillData.id == Define.eSkill.s041_ShootOverlaid && !mIsPlayPremiumSkill)
			{
				int roll = UnityEngine.Random.Range(0, 100);
				int overlaidNum = gobjTargetObject.GetComponent<Enemy>().GetShootOverlaidNum();
				int rate = GameResData.player[mId].skillData.param3;
				if (overlaidNum == 1)
				{
					rate = GameResData.player[mId].skillData.param4;
				}
				else if (overlaidNum >= 2)
				{
					rate = GameResData.player[mId].skillData.param5;
				}
				if (roll < rate)
				{
					SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.fire, 1, 1, -1);
					gobjJobSkill.GetComponent<JobSkillController>().Set(41, "Abi_Com_041_Flame_Control", gobjTargetObject.transform.localPosition, Vector3.zero, false, false, false);
				}
				break;
			}
			// A single-target attack weakens the main target. An area attack weakens each enemy
			// returned by GetEnemyObjects(true).
			if (mNowAttackType == 0)
			{
				SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.fire, 1, 1, -1);
				break;
			}
			GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
			if (enemies == null)
			{
				break;
			}
			foreach (GameObject enemy in enemies)
			{
				SetWeakElementParam(enemy, Define.eCharaAttr.fire, 1, 1, -1);
			}
			break;
		}
		case "ElementIceDown":
			SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.ice, 1, 1, -1);
			break;
		case "ElementThunderDown":
			// LightningStorm applies thunder weakness only when skillAttribute[2] is 0 or below,
			// and then only on a fresh roll below param1. Any other source applies it
			// unconditionally.
			if (mIsSkillAct && GameResData.player[mId].skillData.id == Define.eSkill.s054_LightningStorm)
			{
				if (GameResData.player[mId].skillAttribute[2] <= 0)
				{
					int roll = UnityEngine.Random.Range(0, 100);
					int rate = GameResData.player[mId].skillData.param1;
					if (roll >= rate)
					{
						break;
					}
					SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.thunder, 1, 1, -1);
				}
			}
			else
			{
				SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.thunder, 1, 1, -1);
			}
			break;
		case "ElementEarthDown":
		{
			if (mNowAttackType == 0)
			{
				SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.earth, 1, 1, -1);
				break;
			}
			GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
			if (enemies == null)
			{
				break;
			}
			foreach (GameObject enemy in enemies)
			{
				SetWeakElementParam(enemy, Define.eCharaAttr.earth, 1, 1, -1);
			}
			break;
		}
		case "ElementSaintDown":
			if (mNowAttackType == 0)
			{
				// On single-target attacks, saint weakness comes only from HolyRay, rolling the
				// stored jobSkillRand[mId][0] against param1 and refilling it. Area attacks weaken
				// every enemy.
				if (GameResData.player[mId].skillData.id == Define.eSkill.s056_HolyRay && mIsSkillAct)
				{
					int roll = QuestResData.resumeBattle.jobSkillRand[mId][0];
					int rate = GameResData.player[mId].skillData.param1;
					if (roll < rate)
					{
						SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.saint, 1, 1, -1);
					}
					QuestResData.resumeBattle.jobSkillRand[mId][0] = UnityEngine.Random.Range(0, 100);
				}
			}
			else
			{
				GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
				if (enemies == null)
				{
					break;
				}
				foreach (GameObject enemy in enemies)
				{
					SetWeakElementParam(enemy, Define.eCharaAttr.saint, 1, 1, -1);
				}
			}
			break;
		case "ElementDarkDown":
			// Dark weakness is applied only for area attacks.
			if (mNowAttackType != 0)
			{
				GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
				if (enemies == null)
				{
					break;
				}
				foreach (GameObject enemy in enemies)
				{
					SetWeakElementParam(enemy, Define.eCharaAttr.dark, 1, 1, -1);
				}
			}
			break;
		case "ElementFlyAdd":
		{
			int param27 = GameResData.player[mId].premiumData.param1;
			// Fly weakness uses the attribute max, with premium param1 as the last argument.
			SetWeakElementParam(gobjTargetObject, Define.eCharaAttr.max, 1, 1, param27);
			break;
		}
		case "ElementFlyUpOne":
			SetDebuffState(Define.eStateEffectId.massiveAnchor, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetPremFlyBuff(true);
			break;
		case "ElementFlyAddAll":
		{
			GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
			if (enemies == null)
			{
				break;
			}
			int param28 = GameResData.player[mId].premiumData.param1;
			foreach (GameObject enemy in enemies)
			{
				SetWeakElementParam(enemy, Define.eCharaAttr.max, 1, 1, param28);
			}
			break;
		}
		case "ElementSaintUpParty":
			type = Define.eAbilityEffectType.saintUpParty;
			goto case "PremParamUp";
		case "ElementIceUpOne":
		{
			// The state value comes from GetPremiumSkillNumData on the count returned for this
			// element's weapons.
			int elementWeaponNum2 = GetElementWeaponNum(Define.eCharaAttr.ice);
			int premiumSkillNumData2 = (int)GetPremiumSkillNumData(elementWeaponNum2);
			SetDebuffState(Define.eStateEffectId.elementIceUpOne, GameResData.player[mId].premiumData.param1, premiumSkillNumData2, 0, 0);
			break;
		}
		case "ElementEarthUpOne":
		{
			int elementWeaponNum = GetElementWeaponNum(Define.eCharaAttr.earth);
			int premiumSkillNumData = (int)GetPremiumSkillNumData(elementWeaponNum);
			SetDebuffState(Define.eStateEffectId.elementEarthUpOne, GameResData.player[mId].premiumData.param1, premiumSkillNumData, 0, 0);
			break;
		}
		case "FlyDownEraseOne":
			SetDebuffState(Define.eStateEffectId.dolphine, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetDolphinBuff(true);
			break;
		case "CriticalDownAdd":
		{
			int param29 = GameResData.player[mId].premiumData.param1;
			// A single-target attack debuffs the main target; otherwise every enemy is debuffed.
			if (mNowAttackType == 0)
			{
				SetTargetParamDown(EnemyDebuffIcon.eType.Critical, 0, param29, 0, 0);
			}
			else
			{
				SetTargetParamDownAll(EnemyDebuffIcon.eType.Critical, 0, param29, 0);
			}
			break;
		}
		case "AllAnimEnd":
			gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
			break;
		case "AllCritical":
			// Sets the party critical flag before the final dance state is applied.
			QuestResData.partyBonus.skillCritical = true;
			type = Define.eAbilityEffectType.finalDance;
			goto case "PremParamUp";
		case "Transform":
			SetDebuffState(Define.eStateEffectId.dianaTrans, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "TransformStart":
			// Swaps in the transform material and sets the counter to param1, the same turn count
			// the transform state is given.
			gobjCharaPosition.GetComponent<CharaMgr>().SetMaterial(matTransMaterial);
			SetTransFormState(true);
			ChangeAnim(EAnim.Stand);
			QuestResData.resumeBattle.premCount[mId] = GameResData.player[mId].premiumData.param1;
			SetDebuffState(Define.eStateEffectId.transform, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			break;
		case "TransformEnd":
		{
			// Restores the base material from the loader data, keeps a joy animation that is
			// playing, otherwise stands, and clears the counter.
			CharacterLoader.CharaData charaData = CharacterLoader.GetData(mId);
			gobjCharaPosition.GetComponent<CharaMgr>().SetMaterial(charaData.baseMaterial);
			SetTransFormState(false);
			if (mAnimStat == EAnim.Joy)
			{
				ChangeAnim(EAnim.Joy);
			}
			else
			{
				ChangeAnim(EAnim.Stand);
			}
			QuestResData.resumeBattle.premCount[mId] = 0;
			break;
		}
		case "ArousalStart":
			SetDebuffState(Define.eStateEffectId.arousal, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			// Arousal is switched off before it is switched on, so it restarts even when already
			// active. LastResort does the same.
			SetArousalState(false);
			SetArousalState(true);
			QuestResData.resumeBattle.premCount[mId] = GameResData.player[mId].premiumData.param1;
			break;
		case "ArousalEnd":
			SetArousalState(false);
			// Ending arousal sets HP through HpController to 1.
			HpController.SetHp(1);
			QuestResData.resumeBattle.premCount[mId] = GameResData.player[mId].premiumData.param1;
			break;
		case "LastResort":
			SetDebuffState(Define.eStateEffectId.lastResort, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			SetLastResortState(false);
			SetLastResortState(true);
			QuestResData.resumeBattle.premCount[mId] = GameResData.player[mId].premiumData.param1;
			break;
		case "AddPoison":
		{
			// Ability poison per turn is effectValue2 percent of the target's max HP, using
			// HpController's max for player targets. It is at least 1 and capped at effectRate
			// when that is positive. Player targets get the poison as their own debuff state.
			if (mIsCaPlay)
			{
				GameResData.CharaAbilityData poisonAbility = GameResData.player[mId].abilityData[abilityIndex];
				int effectTurn = poisonAbility.data.effectTurn;
				float maxHp2 = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
				if (gobjTargetObject.GetComponent<BattleCharaCommon>().IsPlayer())
				{
					maxHp2 = HpController.GetMaxHp();
				}
				float poisonDamage = maxHp2 * (poisonAbility.data.effectValue2 / 100f);
				if (poisonDamage <= 0f)
				{
					poisonDamage = 1f;
				}
				if (poisonDamage > (float)poisonAbility.data.effectRate && poisonAbility.data.effectRate > 0)
				{
					poisonDamage = poisonAbility.data.effectRate;
				}
				if (gobjTargetObject.GetComponent<BattleCharaCommon>().IsPlayer())
				{
					gobjTargetObject.GetComponent<PlayerChara>().SetDebuffState(Define.eStateEffectId.poison, effectTurn, (int)poisonDamage, 0, 0);
				}
				else
				{
					SetPoisonBuff(gobjTargetObject, effectTurn, (int)poisonDamage, 0, true, false);
				}
				break;
			}
			// Job 440 uses premium param2 percent, capped by the master DamageLimit when that is
			// positive, over param1 turns.
			if (jobId == 440)
			{
				int masterId = GameResData.player[mId].premiumData.master_id;
				m_unit_premium_skill premiumSkill = MasterData.UnitPremiumSkill[masterId];
				int param30 = GameResData.player[mId].premiumData.param1;
				float maxHp3 = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
				float poisonDamage2 = maxHp3 * ((float)GameResData.player[mId].premiumData.param2 / 100f);
				if (poisonDamage2 <= 0f)
				{
					poisonDamage2 = 1f;
				}
				if (poisonDamage2 > (float)premiumSkill.DamageLimit && premiumSkill.DamageLimit > 0)
				{
					poisonDamage2 = premiumSkill.DamageLimit;
				}
				SetPoisonBuff(gobjTargetObject, param30, (int)poisonDamage2, 0, true, false);
				break;
			}
			// Default premium poison: param0 percent of max HP, capped at param2 when positive,
			// over param1 turns. Example: 80000 HP at 2 gives 1600, and a cap of 1000 leaves 1000.
			int param31 = GameResData.player[mId].premiumData.param1;
			float maxHp4 = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
			float poisonDamage3 = maxHp4 * ((float)GameResData.player[mId].premiumData.param0 / 100f);
			if (poisonDamage3 <= 0f)
			{
				poisonDamage3 = 1f;
			}
			if (poisonDamage3 > (float)GameResData.player[mId].premiumData.param2 && GameResData.player[mId].premiumData.param2 > 0)
			{
				poisonDamage3 = GameResData.player[mId].premiumData.param2;
			}
			SetPoisonBuff(gobjTargetObject, param31, (int)poisonDamage3, 0, true, false);
			break;
		}
		case "Silence":
		{
			// Silence applies only during premium skills.
			if (!mIsPlayPremiumSkill)
			{
				break;
			}
			int deathRate = mPremDeathRate;
			// Job 317 rolls per enemy against mPremDeathRate, with PremEvasion raising the
			// threshold to 100. A rate of 0 also silences, and each roll entry is refilled.
			if (jobId == 317)
			{
				if (gobjSkillTarget == null || gobjSkillTarget.Length <= mTagDebuffId)
				{
					break;
				}
				int param32 = GameResData.player[mId].premiumData.param1;
				GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
				if (enemies == null)
				{
					break;
				}
				for (int m = 0; m < enemies.Length; m++)
				{
					int roll = QuestResData.resumeBattle.premSkillRandomAll[mId][m];
					int enemyRate = deathRate;
					if (enemies[m].GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
					{
						enemyRate = 100;
					}
					if (roll < enemyRate || enemyRate == 0)
					{
						bool isSet = enemies[m].GetComponent<Enemy>().SetParamDown(EnemyDebuffIcon.eType.Silence, param32, 0, 0, 0);
						if (isSet)
						{
							CheckMoruboruHood();
						}
					}
					QuestResData.resumeBattle.premSkillRandomAll[mId][m] = UnityEngine.Random.Range(0, 100);
				}
				break;
			}
			if (jobId == 284)
			{
				// Job 284 silences every enemy only while an all-type state is active; otherwise
				// the call returns.
				bool isActive = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.all);
				if (!isActive)
				{
					return;
				}
				int param33 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDownAll(EnemyDebuffIcon.eType.Silence, 0, param33, 0);
				break;
			}
			if (jobId == 356)
			{
				// Job 356 silences only when its option Param5 is 1, for Param1 turns. Job 495
				// takes the turns from the premium entry after mPremMsgCnt.
				m_unit_premium_option unitPremiumOption5 = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
				if (unitPremiumOption5.Param5 == 1)
				{
					SetTargetParamDown(EnemyDebuffIcon.eType.Silence, 0, unitPremiumOption5.Param1, 0, 0);
				}
				break;
			}
			if (jobId == 495)
			{
				m_unit_premium_skill premiumParam2 = GetPremiumParam(mPremMsgCnt + 1);
				SetTargetParamDown(EnemyDebuffIcon.eType.Silence, 0, premiumParam2.Param1[0], 0, 0);
				break;
			}
			// Generic silence rolls index 0 against mPremDeathRate, which PremEvasion raises to
			// 100. A rate of 0 always silences, and the roll is refilled.
			int hitRoll = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
			if (gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
			{
				deathRate = 100;
			}
			if (hitRoll < deathRate || deathRate == 0)
			{
				int param34 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.Silence, 0, param34, 0, 0);
			}
			QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0, 100);
			break;
		}
		case "Paralysis":
		{
			if (!mIsPlayPremiumSkill)
			{
				break;
			}
			if (jobId == 397)
			{
				// Job 397 paralyzes only while this member has a debuff state, and job 381 only
				// targets weak to thunder. Jobs 318 and 282 hit all enemies.
				if (IsSetBuff(Define.eStateEffectId.debuff))
				{
					int param35 = GameResData.player[mId].premiumData.param1;
					int param36 = GameResData.player[mId].premiumData.param0;
					SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, param35, param36, 0);
				}
				break;
			}
			if (jobId == 381)
			{
				if (gobjTargetObject.GetComponent<Enemy>().IsWeakElement(Define.eCharaAttr.thunder))
				{
					int param37 = GameResData.player[mId].premiumData.param1;
					SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, param37, 0, 0);
				}
				break;
			}
			if (jobId == 318 || jobId == 282)
			{
				int param38 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDownAll(EnemyDebuffIcon.eType.Paralysis, 0, param38, 0);
				break;
			}
			// Job 457 paralyzes unconditionally, job 356 only when option Param4 is 1, job 495
			// from its premium entry, and job 474 for param2 turns.
			if (jobId == 457)
			{
				int param39 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, param39, 0, 0);
				break;
			}
			if (jobId == 356)
			{
				m_unit_premium_option unitPremiumOption6 = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
				if (unitPremiumOption6.Param4 == 1)
				{
					SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, unitPremiumOption6.Param1, 0, 0);
				}
				break;
			}
			if (jobId == 495)
			{
				m_unit_premium_skill premiumParam3 = GetPremiumParam(mPremMsgCnt + 1);
				SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, premiumParam3.Param1[0], 0, 0);
				break;
			}
			if (jobId == 474)
			{
				int param40 = GameResData.player[mId].premiumData.param2;
				SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, param40, 0, 0);
				break;
			}
			// Generic paralysis rolls index 0 against mPremDeathRate, raised to 100 by
			// PremEvasion. Unlike Silence, a rate of 0 gives no paralysis. The roll is refilled
			// afterwards.
			int deathRate = mPremDeathRate;
			int roll = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
			if (gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
			{
				deathRate = 100;
			}
			if (roll < deathRate)
			{
				int param41 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, param41, 0, 0);
			}
			QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0, 100);
			break;
		}
		case "StopStatus":
			if (mIsPlayPremiumSkill)
			{
				int param42 = GameResData.player[mId].premiumData.param1;
				// A single-target attack stops the main target; otherwise every enemy is stopped.
				if (mNowAttackType == 0)
				{
					SetTargetParamDown(EnemyDebuffIcon.eType.Stop, 0, param42, 0, 0);
				}
				else
				{
					SetTargetParamDownAll(EnemyDebuffIcon.eType.Stop, 0, param42, 0);
				}
			}
			break;
		case "PremEvasionDown":
		{
			int param43 = GameResData.player[mId].premiumData.param1;
			// Puts PremEvasion on every enemy for premium param1 turns.
			SetTargetParamDownAll(EnemyDebuffIcon.eType.PremEvasion, 0, param43, 0);
			break;
		}
		case "ZombieAddOne":
		{
			int param44 = GameResData.player[mId].premiumData.param1;
			SetTargetParamDown(EnemyDebuffIcon.eType.Zombie, 0, 0, param44, 0);
			break;
		}
		case "MineBullets":
		{
			int param45 = GameResData.player[mId].premiumData.param1;
			SetTargetParamDown(EnemyDebuffIcon.eType.MineBullets, 0, 0, param45, 0);
			break;
		}
		case "Mafuken":
			// After setting its own state, tells the party controller to reset mafuken on the
			// other members.
			SetDebuffState(Define.eStateEffectId.mafuken, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetMafukenParam(true);
			gobjPlayerController.GetComponent<PlayerCharaController>().ResetMafukenOther(mId);
			break;
		case "PremHaste":
			if (jobId == 269)
			{
				// Job 269 applies premHasteFairy with value 0 and turns from fairy entry 2.
				m_unit_premium_skill fairyPremiumSkill = GetFairyPremiumSkill(2);
				SetPremiumAbilityState(Define.eAbilityEffectType.premHasteFairy, 0f, fairyPremiumSkill.Param1[0], 2, false, 2, -1);
			}
			else
			{
				type = Define.eAbilityEffectType.premHaste;
				goto case "PremParamUp";
			}
			break;
		case "PremHasteOne":
			if (jobId == 186)
			{
				// Job 186's shout level rises by one per event up to 2 and is passed as the
				// state's second argument. Job 328 and all other jobs set their own states
				// instead.
				if (QuestResData.resumeBattle.premCount[mId] < 2)
				{
					QuestResData.resumeBattle.premCount[mId]++;
				}
				SetDebuffState(Define.eStateEffectId.shout, QuestResData.resumeBattle.premCount[mId], GameResData.player[mId].premiumData.param0, -2, 0);
				SetShoutState(true);
			}
			else if (jobId == 328)
			{
				SetDebuffState(Define.eStateEffectId.hekatonkheires, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			else
			{
				SetDebuffState(Define.eStateEffectId.shippujinrai, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			break;
		case "ElementAllUp":
		{
			m_unit_premium_skill fairyPremiumSkill5 = GetFairyPremiumSkill(1);
			SetPremiumAbilityState(Define.eAbilityEffectType.elementAllUp, fairyPremiumSkill5.Param0[0], fairyPremiumSkill5.Param1[0], 1, false, 1, -1);
			break;
		}
		case "SensualDance":
			type = Define.eAbilityEffectType.sensualDance;
			goto case "PremParamUp";
		case "PretendStrong":
			// The pretend-strong counter rises on every event with no cap here, and its value is
			// passed as the state level.
			QuestResData.resumeBattle.premCount[mId]++;
			SetPretendStrongState(true);
			SetDebuffState(Define.eStateEffectId.pretendStrong, QuestResData.resumeBattle.premCount[mId], GameResData.player[mId].premiumData.param0, -2, 0);
			break;
		case "MagicReflection":
			SetDebuffState(Define.eStateEffectId.magicReflection, GameResData.player[mId].premiumData.param1, 0, -2, 0);
			break;
		case "DebuffExtension":
			// Extends all enemy debuffs by premium param1 turns.
			gobjEnemyController.GetComponent<EnemyController>().AddDebuffTurn(GameResData.player[mId].premiumData.param1);
			break;
		case "CriticalUpOne":
			SetDebuffState(Define.eStateEffectId.fiveWayShot, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param2, 0);
			break;
		case "Bomber":
			SetDebuffState(Define.eStateEffectId.bomber, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param2, 0);
			break;
		case "ShieldOfLight":
			SetDebuffState(Define.eStateEffectId.shieldOfLight, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetShieldOfLightState(true);
			break;
		case "DeschSupport":
			SetDebuffState(Define.eStateEffectId.deschSupport, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			QuestResData.resumeBattle.premCount[mId] = 1;
			break;
		case "Enochian":
			SetEnochianState(true, false);
			SetDebuffState(Define.eStateEffectId.enochian, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "LuckUpOne":
			SetDebuffState(Define.eStateEffectId.bloodyCard, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetLuckUpState(true);
			break;
		case "ElementDarkAddOne":
			SetDebuffState(Define.eStateEffectId.elementDark, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetAddElement(7);
			break;
		case "AutoPotion":
			SetDebuffState(Define.eStateEffectId.autoPotion, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, -2, 0);
			break;
		case "DamageCharge":
			SetDebuffState(Define.eStateEffectId.damageCharge, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			break;
		case "CanonLaser":
			SetDebuffState(Define.eStateEffectId.canonLaser, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			QuestResData.resumeBattle.premCount[mId] = 1;
			break;
		case "PsSummon":
			SetDebuffState(Define.eStateEffectId.psSummon, GameResData.player[mId].premiumData.param1, 0, -2, 0);
			// Replaces this member's premium data with premium entry 1, then has the party
			// controller switch to that premium skill.
			GameResData.player[mId].premiumData.Set(GetPremiumParam(1));
			gobjPlayerController.GetComponent<PlayerCharaController>().ChangePremiumSkill(mId);
			break;
		case "Rouse":
		{
			m_unit_premium_skill cosmosParam = GetCosmosParam();
			SetDebuffState(Define.eStateEffectId.rouse, cosmosParam.Param1[0], cosmosParam.Param0[0], 0, 0);
			break;
		}
		case "Violent":
			SetActivated();
			SetDebuffState(Define.eStateEffectId.violent, GameResData.player[mId].premiumData.param1, 0, 0, mPremSelectId);
			break;
		case "SonicHarrisen":
		{
			// A pending turn-end flag is consumed and skips setting the state once. Every enemy
			// still gets the harrisen receive-up update.
			if (mIsTurnEndHarrisen)
			{
				mIsTurnEndHarrisen = false;
			}
			else
			{
				SetDebuffState(Define.eStateEffectId.sonicHarrisen, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			}
			GameObject[] enemies = BattleCommon.GetEnemyObjects(true);
			if (enemies == null)
			{
				break;
			}
			for (int n = 0; n < enemies.Length; n++)
			{
				SetDebuffParamUpdate(enemies[n], EnemyDebuffIcon.eType.ReceiveUpHarrisen, GameResData.player[mId].premiumData.param2, 0, GameResData.player[mId].premiumData.param0);
			}
			break;
		}
		case "MutsukiBomb":
			// Only when the skill is Preparation and not hidden. param0 is overwritten with mId,
			// so the shared step stores this member's index as the state value.
			if (GameResData.player[mId].skillData.id != Define.eSkill.s020_Preparation || GameResData.player[mId].skillData.isHide)
			{
				break;
			}
			GameResData.player[mId].premiumData.param0 = mId;
			type = Define.eAbilityEffectType.mutsukiBomb;
			goto case "PremParamUp";
		case "DownOne":
			// Marks this member down; jobs 275 and 113 each also set their own state.
			gobjPlayerController.GetComponent<PlayerCharaController>().SetDown(mId);
			if (jobId == 275)
			{
				SetDebuffState(Define.eStateEffectId.eclipse, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			}
			if (jobId == 113)
			{
				SetDebuffState(Define.eStateEffectId.enterprise, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			}
			break;
		case "SetMsgWindow":
			// During premium skills, the message window id is chosen by job and mPremMsgCnt. Job
			// 196 advances mPremMsgCnt itself, while other jobs read it as it stands.
			if (mIsPlayPremiumSkill)
			{
				if (jobId == 250)
				{
					BattleMsg.SetMsg(100, false, true);
				}
				if (jobId == 261)
				{
					if (mPremMsgCnt == 0)
					{
						BattleMsg.SetMsg(102, false, false);
					}
					else if (mPremMsgCnt == 1)
					{
						BattleMsg.SetMsg(101, false, false);
						// Job 261's second message also adds premium param0 gil to the quest
						// drops.
						QuestResData.dropData.gil += GameResData.player[mId].premiumData.param0;
					}
					else
					{
						BattleMsg.SetMsg(103, false, false);
					}
				}
				if (jobId == 66)
				{
					// Job 66's message id is 104 plus the counter, so no table is needed for it.
					BattleMsg.SetMsg(104 + mPremMsgCnt, false, true);
				}
				if (jobId == 52)
				{
					if (mPremMsgCnt == 0)
					{
						BattleMsg.SetMsg(108, false, false);
					}
					else if (mPremMsgCnt == 1)
					{
						BattleMsg.SetMsg(109, false, false);
					}
				}
				if (jobId == 196)
				{
					switch (mPremMsgCnt)
					{
					case 0:
						BattleMsg.SetMsg(110, false, false);
						break;
					case 1:
						BattleMsg.SetMsg(111, false, false);
						break;
					}
					mPremMsgCnt++;
				}
				if (jobId == 257)
				{
					BattleMsg.SetMsg(112, false, false);
				}
				if (jobId == 113)
				{
					BattleMsg.SetMsg(113, false, false);
				}
				if (jobId == 375)
				{
					BattleMsg.SetMsg(114, false, false);
				}
				if (jobId == 377)
				{
					switch (mPremMsgCnt)
					{
					case 0:
						BattleMsg.SetMsg(115, false, false);
						break;
					case 1:
						BattleMsg.SetMsg(116, false, false);
						break;
					case 2:
						BattleMsg.SetMsg(117, false, false);
						break;
					case 3:
						BattleMsg.SetMsg(118, false, false);
						break;
					case 4:
						BattleMsg.SetMsg(119, false, false);
						break;
					}
				}
				if (jobId == 438)
				{
					BattleMsg.SetMsg(120, false, false);
				}
				if (jobId == 455)
				{
					switch (mPremMsgCnt)
					{
					case 0:
						BattleMsg.SetMsg(121, false, false);
						break;
					case 1:
						BattleMsg.SetMsg(122, false, false);
						break;
					case 2:
						BattleMsg.SetMsg(123, false, false);
						break;
					}
				}
				if (jobId == 495)
				{
					switch (mPremMsgCnt)
					{
					case 0:
						BattleMsg.SetMsg(124, false, false);
						break;
					case 1:
						BattleMsg.SetMsg(125, false, false);
						break;
					case 2:
						BattleMsg.SetMsg(126, false, false);
						break;
					case 3:
						BattleMsg.SetMsg(130, false, false);
						break;
					}
				}
				if (jobId == 496)
				{
					switch (mPremMsgCnt)
					{
					case 0:
						BattleMsg.SetMsg(127, false, false);
						break;
					case 1:
						BattleMsg.SetMsg(128, false, false);
						break;
					case 2:
						BattleMsg.SetMsg(129, false, false);
						break;
					case 3:
						BattleMsg.SetMsg(130, false, false);
						break;
					}
				}
				if (jobId == 502)
				{
					BattleMsg.SetMsg(131, false, false);
				}
				if (jobId == 494)
				{
					// Job 494 chooses between a pair of messages at each step, by whether data.num
					// is 0.
					switch (mPremMsgCnt)
					{
					case 0:
						if (data.num == 0)
						{
							BattleMsg.SetMsg(134, false, false);
						}
						else
						{
							BattleMsg.SetMsg(135, false, false);
						}
						break;
					case 1:
						if (data.num == 0)
						{
							BattleMsg.SetMsg(136, false, false);
						}
						else
						{
							BattleMsg.SetMsg(137, false, false);
						}
						break;
					case 2:
						if (data.num == 0)
						{
							BattleMsg.SetMsg(138, false, false);
						}
						else
						{
							BattleMsg.SetMsg(139, false, false);
						}
						break;
					case 3:
						if (data.num == 0)
						{
							BattleMsg.SetMsg(140, false, false);
						}
						else
						{
							BattleMsg.SetMsg(141, false, false);
						}
						break;
					case 4:
						BattleMsg.SetMsg(142, false, false);
						break;
					}
				}
			}
			break;
		case "PremiumPlayEnd":
			mPlayPremiumEnd = true;
			break;
		case "SpiritWave":
			if (mIsPlayPremiumSkill)
			{
				SetDebuffState(Define.eStateEffectId.spilitWave, GameResData.player[mId].premiumData.param1, 0, 0, 0);
				gobjPlayerController.GetComponent<PlayerCharaController>().UpdateAttrChara(mId, false);
				QuestResData.resumeBattle.premCount[mId] = 1;
			}
			break;
		case "HealSong":
			type = Define.eAbilityEffectType.healSong;
			QuestResData.resumeBattle.premCount[mId] = 1;
			// Sets the counter to 1 and the party protect flag before the heal song state is
			// applied.
			QuestResData.partyBonus.isProtect = true;
			goto case "PremParamUp";
		case "BlackRequiem":
			type = Define.eAbilityEffectType.blackRequiem;
			QuestResData.resumeBattle.premCount[mId] = 1;
			goto case "PremParamUp";
		case "ForceOfMore":
			// The party force counter stacks up to 5. Each accepted stack also raises this
			// member's premium counter.
			if (QuestResData.partyBonus.forceOfMore < 5)
			{
				QuestResData.partyBonus.forceOfMore++;
				QuestResData.resumeBattle.premCount[mId]++;
				SetForceOfMoreParam(true);
			}
			break;
		case "SetCrystalCore":
			BattleBgController.StartCrystalCore();
			type = Define.eAbilityEffectType.crystalCore;
			goto case "PremParamUp";
		case "PartyHp1":
			HpController.SetHp(1);
			break;
		case "PartyHpRateDown":
			// During the Dark skill, HpController applies skill param1 as a rate and returns the
			// damage, which is shown at this character's position.
			if (skillId == Define.eSkill.s038_Dark && mIsSkillAct)
			{
				int rate = GameResData.player[mId].skillData.param1;
				int damageValue = HpController.SetDamageRate(rate);
				Vector3 damagePoint = base.gameObject.transform.localPosition;
				DamageController.SetDamage(damagePoint, damageValue, DamageController.eDamageResultType.normal, 1f);
			}
			break;
		case "BuffExtension":
			// Extends both ability states and party buffs by premium param1 turns.
			AbilityStateController.AddTurn(true, GameResData.player[mId].premiumData.param1);
			gobjPlayerController.GetComponent<PlayerCharaController>().AddBuffTurn(GameResData.player[mId].premiumData.param1);
			break;
		case "SetPremInputWindow":
			if (jobId == 52)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetButigireInput(mId);
			}
			break;
		case "PhysicalMitigation":
		{
			// Job 204 applies jobChangeSing instead.
			if (jobId == 204)
			{
				type = Define.eAbilityEffectType.jobChangeSing;
				goto case "PremParamUp";
			}
			// Builds a summon-type ability that copies the current ability's id, master id and
			// turns, with effectValue2 as its value and area 0, and applies it as a familiar
			// state.
			GameResData.CharaAbilityData familiarData = new GameResData.CharaAbilityData();
			familiarData.type = Define.eAbilityType.summon;
			familiarData.data.type = Define.eAbilityType.summon;
			familiarData.data.id = GameResData.player[mId].abilityData[abilityIndex].data.id;
			familiarData.data.masterId = GameResData.player[mId].abilityData[abilityIndex].data.masterId;
			familiarData.data.effectType = Define.eAbilityEffectType.familiar;
			familiarData.data.effectValue = GameResData.player[mId].abilityData[abilityIndex].data.effectValue2;
			familiarData.data.effectTurn = GameResData.player[mId].abilityData[abilityIndex].data.effectTurn;
			familiarData.data.effectArea = 0;
			gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateAll(familiarData, mId, false, mId, -1);
			break;
		}
		case "AngeloStrike":
			SetDebuffState(Define.eStateEffectId.angeloStrike, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "EndPremLoopAnim":
			gobjPremiumSkill.GetComponent<JobSkillController>().SetLoopAnimEnd();
			break;
		case "Dispel":
			if (jobId == 321)
			{
				gobjTargetObject.GetComponent<Enemy>().ResetBuff();
			}
			else
			{
				gobjTargetObject.GetComponent<Enemy>().ResetAll();
			}
			break;
		case "DispelOverall":
			ResetBuffAll();
			gobjPlayerController.GetComponent<PlayerCharaController>().DispelResetAll(mId, true);
			break;
		case "LimitBreak":
		{
			// The party buff count is read before DispelResetAll clears the buffs. It is converted
			// to the state value, and the state is set only when that value is positive.
			int partyBuffNum = gobjPlayerController.GetComponent<PlayerCharaController>().GetPartyBuffNum();
			gobjPlayerController.GetComponent<PlayerCharaController>().DispelResetAll(mId, true);
			GameResData.CharaAbilityData limitBreakData = new GameResData.CharaAbilityData();
			limitBreakData.type = Define.eAbilityType.premium;
			limitBreakData.data.type = Define.eAbilityType.premium;
			limitBreakData.data.effectArea = 0;
			limitBreakData.data.effectTurn = GameResData.player[mId].premiumData.param1;
			limitBreakData.data.id = GameResData.player[mId].jobId;
			limitBreakData.data.effectType = Define.eAbilityEffectType.limitBreak;
			limitBreakData.data.effectValue = (int)GetPremiumSkillNumData(partyBuffNum);
			if (limitBreakData.data.effectValue > 0f)
			{
				AbilityStateController.SetState(true, limitBreakData, mId, false, -1);
			}
			break;
		}
		case "PremiumGaugeUp":
		{
			// Gauge is added only when the computed break damage is not exactly 1.
			int premiumBreakDamage = GetPremiumBreakDamage(GameResData.player[mId].cid, mPremiumGaugeBreakNum);
			if (premiumBreakDamage != 1)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().AddPremiumGauge(mId, premiumBreakDamage);
			}
			break;
		}
		case "MemberShot":
			SetDebuffState(Define.eStateEffectId.friendThrow, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "HideFriend":
			gobjPlayerController.GetComponent<PlayerCharaController>().SetActiveFriend(false, mLastMemoriaId);
			break;
		case "ShowFriend":
			gobjPlayerController.GetComponent<PlayerCharaController>().SetActiveFriend(true, mLastMemoriaId);
			break;
		case "SetCosmosSkillBuff":
			SetCosmosAbilityState(false);
			break;
		case "SetChaosSkillBuff":
			SetChaosAbilityState(true);
			break;
		case "ShootOverlaid":
		{
			// Stacks are capped at 2, so an event at two stacks does nothing.
			int shootOverlaidNum = gobjTargetObject.GetComponent<Enemy>().GetShootOverlaidNum();
			shootOverlaidNum++;
			if (shootOverlaidNum > 2)
			{
				break;
			}
			mTagDebuffId = 0;
			SetTargetParamDown(EnemyDebuffIcon.eType.ShootOverlaid, 0, 0, shootOverlaidNum, 0);
			break;
		}
		case "Praise":
			gobjPlayerController.GetComponent<PlayerCharaController>().SetPraiseBuff(mId, mPraiseBeforeId, mPraiseAfterId);
			break;
		case "SetWeaponEffect":
		{
			// The effect name is built from mStrBasicEffect. The position sits at z 0 and is
			// raised 64 for gsize 1 and 96 for gsize 2.
			string str = "Job_" + mStrBasicEffect;
			Vector3 pos2 = gobjTargetObject.transform.localPosition;
			pos2.z = 0f;
			GameResData.CharaStatus status2 = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus();
			if (status2.gsize == 1)
			{
				pos2.y += 64f;
			}
			else if (status2.gsize == 2)
			{
				pos2.y += 96f;
			}
			gobjAttackEffect.GetComponent<AttackEffectController>().SetFree(str, pos2, Vector2.zero, false, false);
			break;
		}
		case "PartyReceiveDamageUp":
			SetDebuffState(Define.eStateEffectId.hissatsu, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			type = Define.eAbilityEffectType.hissatsu;
			QuestResData.resumeBattle.premCount[mId] = GameResData.player[mId].premiumData.param1;
			goto case "PremParamUp";
		case "ReceiveDamageUp":
			// Job 362 applies ReceiveUp only while this member has a debuff state. Jobs 410, 440
			// and 208 hit the main target and job 490 every enemy.
			if (jobId == 362)
			{
				if (IsSetBuff(Define.eStateEffectId.debuff))
				{
					int arg4 = GameResData.player[mId].premiumData.param0;
					int param47 = GameResData.player[mId].premiumData.param1;
					SetTargetParamDown(EnemyDebuffIcon.eType.ReceiveUp, arg4, param47, 0, 0);
				}
			}
			else if (jobId == 410)
			{
				int arg5 = GameResData.player[mId].premiumData.param0;
				int param48 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.ReceiveUp, arg5, param48, 0, 0);
			}
			else if (jobId == 440)
			{
				int arg6 = GameResData.player[mId].premiumData.param0;
				int param49 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.ReceiveUp, arg6, param49, 0, 0);
			}
			else if (jobId == 208)
			{
				int arg7 = GameResData.player[mId].premiumData.param0;
				int param50 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.ReceiveUp, arg7, param50, 0, 0);
			}
			else if (jobId == 490)
			{
				int arg8 = GameResData.player[mId].premiumData.param0;
				int param51 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDownAll(EnemyDebuffIcon.eType.ReceiveUp, arg8, param51, 0);
			}
			else
			{
				// Other jobs stack ReceiveUpStack on each live skill target, with param1 as turns
				// and param0 as the last argument.
				for (int i = 0; i < gobjSkillTarget.Length; i++)
				{
					if (!(gobjSkillTarget[i] == null) && gobjSkillTarget[i].GetComponent<Enemy>().IsLiveFast())
					{
						int param52 = GameResData.player[mId].premiumData.param0;
						int param53 = GameResData.player[mId].premiumData.param1;
						SetDebuffParamUpdate(gobjSkillTarget[i], EnemyDebuffIcon.eType.ReceiveUpStack, param53, 0, param52);
					}
				}
			}
			break;
		case "Earthquake":
			// -1 is passed as the turn count for the earthquake state.
			SetDebuffState(Define.eStateEffectId.earthquake, -1, GameResData.player[mId].premiumData.param0, 0, 0);
			SetEarthquakeState(true);
			break;
		case "BlowOfAkatsuki":
			type = Define.eAbilityEffectType.blowOfAkatsuki;
			goto case "PremParamUp";
		case "Aria":
			SetPremiumStateEx(Define.eAbilityEffectType.aria, false, -1);
			break;
		case "CatchOut":
		{
			int param54 = GameResData.player[mId].skillData.param0;
			int param55 = GameResData.player[mId].skillData.param1;
			mTagDebuffId = 0;
			SetTargetParamDown(EnemyDebuffIcon.eType.CatchOut, param54, param55, 0, 0);
			break;
		}
		case "ReceivePhysicalUpBossBonus":
			type = Define.eAbilityEffectType.redBeard;
			SetPremiumStateEx(Define.eAbilityEffectType.redBeard, false, -1);
			gobjPlayerController.GetComponent<PlayerCharaController>().ResetTurnPremium(mId, 357);
			mIsPlayTurnPremium = true;
			break;
		case "UltraBaall":
			type = Define.eAbilityEffectType.ultraBaall;
			SetPremiumStateEx(Define.eAbilityEffectType.ultraBaall, false, -1);
			break;
		case "SetAbilityBuff":
			// Without any ability kills, the event returns with no effect.
			if (QuestResData.abilityKillNum == 0)
			{
				return;
			}
			SetKnightsOfRound(GameResData.player[mId].abilityData[abilityIndex].data.effectTurn, false, 0);
			break;
		case "SetDebuff":
			SetChaosDebuff();
			break;
		case "Architecture":
			Architecture();
			break;
		case "GuidingLight":
			type = Define.eAbilityEffectType.guidingLight;
			SetPremiumStateEx(Define.eAbilityEffectType.guidingLight, false, -1);
			break;
		case "WhiteAbilityUpOne":
			SetDebuffState(Define.eStateEffectId.whiteAbilityUpOne, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "agicInvalidation":
			type = Define.eAbilityEffectType.agicInvalidation;
			goto case "PremParamUp";
		case "RoyalBash":
		{
			float defNum = DamageController.GetDefNum(base.gameObject.GetComponent<BattleCharaCommon>().GetStatus(), true);
			// Paralysis applies only when this character's rounded defense reaches premium param2.
			if ((int)defNum >= GameResData.player[mId].premiumData.param2)
			{
				int param56 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.Paralysis, 0, param56, 0, 0);
			}
			break;
		}
		case "DebuffTurnDown":
			// Stores premium param2 minus 1 as the buff-down turn count.
			QuestResData.buffDownTurn = GameResData.player[mId].premiumData.param2 - 1;
			break;
		case "BradPayne":
			SetDebuffState(Define.eStateEffectId.bradPayne, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "RarelyLaw":
			type = Define.eAbilityEffectType.rarelyLaw;
			SetPremiumAbilityState2(type, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param2, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			break;
		case "DragonTreasure":
			SetDebuffState(Define.eStateEffectId.dragonTreasure, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			UpdateDragonTreasure(true);
			break;
		case "ChargeAttack":
			SetDebuffState(Define.eStateEffectId.chargeAttack, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "Tempest":
			// The tempest state needs at least param2 ability kills.
			if (QuestResData.abilityKillNum >= GameResData.player[mId].premiumData.param2)
			{
				SetDebuffState(Define.eStateEffectId.tempest, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			break;
		case "SealMagic":
			SetSealMagicState(true, false);
			SetActivated();
			break;
		case "Remember":
			SetRememberState(true, false, false);
			SetActivated();
			// The remember state records the master ids of abilities 1 and 2.
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(96);
			SetDebuffState(Define.eStateEffectId.remember, GameResData.player[mId].premiumData.param1, GameResData.player[mId].abilityData[1].data.masterId, GameResData.player[mId].abilityData[2].data.masterId, 0);
			break;
		case "Guide":
			type = Define.eAbilityEffectType.guide;
			SetPremiumStateEx(Define.eAbilityEffectType.guide, false, -1);
			break;
		case "HolyBreath":
		{
			GameObject[] enemies = BattleCommon.GetEnemyObjects(false);
			if (enemies != null)
			{
				for (int i = 0; i < enemies.Length; i++)
				{
					// The state is set once when any enemy has any debuff; the loop ends at the
					// first such enemy.
					if (enemies[i].GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.all))
					{
						SetDebuffState(Define.eStateEffectId.holyBreath, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
						break;
					}
				}
			}
			break;
		}
		case "ExtremeLight":
			SetDebuffState(Define.eStateEffectId.extremeLight, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "Tetradisaster":
		{
			int masterId = GameResData.player[mId].premiumData.master_id;
			m_unit_premium_skill premiumSkill = MasterData.UnitPremiumSkill[masterId];
			GameObject[] enemies = BattleCommon.GetEnemyObjects(false);
			int weakCount = 0;
			// Counts the distinct attributes, out of 8, that the master entry flags and at least
			// one enemy is weak to. Example: fire weakness on one enemy and ice on another gives
			// 2. The state is set only when the count is nonzero.
			bool[] isWeak = new bool[8];
			if (enemies != null)
			{
				for (int i = 0; i < enemies.Length; i++)
				{
					for (int attr = 0; attr < 8; attr++)
					{
						if (premiumSkill.Attr[attr] != 0 && enemies[i].GetComponent<Enemy>().IsWeakElement((Define.eCharaAttr)attr))
						{
							isWeak[attr] = true;
						}
					}
				}
			}
			for (int attr = 0; attr < isWeak.Length; attr++)
			{
				if (isWeak[attr])
				{
					weakCount++;
				}
			}
			if (weakCount != 0)
			{
				SetDebuffState(Define.eStateEffectId.tetradisaster, GameResData.player[mId].premiumData.param1, weakCount, 0, 0);
			}
			break;
		}
		case "TetradisasterHeal":
		{
			PlayerCharaDebuffController.DebuffData debuffDataOne = GetDebuffDataOne(Define.eStateEffectId.tetradisaster);
			m_unit_premium_option premiumOption = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
			// The thresholds are cumulative: 4 or more sets the break gauge to option Param3, 3 or
			// more adds Param2/1000 premium gauge, 2 or more charges Param1 ability points, and 1
			// or more heals Param0 through Heal. A count of 2 therefore charges and heals.
			if (debuffDataOne.param0 > 3)
			{
				BreakGauge.SetGaugeNumberEx(premiumOption.Param3);
			}
			if (debuffDataOne.param0 > 2)
			{
				AddGaugeSimple((float)premiumOption.Param2 / 1000f);
			}
			if (debuffDataOne.param0 > 1)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().ChargeAbilityPointAll(mId, premiumOption.Param1);
			}
			if (debuffDataOne.param0 > 0)
			{
				mDamageParam[0].damage = premiumOption.Param0;
				goto case "Heal";
			}
			break;
		}
		case "Protect":
		{
			float gaugeNum = 0f;
			float premiumGaugeNum = 0f;
			GameObject[] enemies = BattleCommon.GetEnemyObjects(false);
			if (enemies != null)
			{
				// For each enemy that is neither alive nor still acting, adds skill param2 to the
				// break gauge and param3/1000 to the premium gauge. Two such enemies at param2 10
				// give 20.
				for (int i = 0; i < enemies.Length; i++)
				{
					if (!enemies[i].GetComponent<Enemy>().IsLiveFastOrNotEndAction())
					{
						gaugeNum += (float)GameResData.player[mId].skillData.param2;
						premiumGaugeNum += (float)GameResData.player[mId].skillData.param3;
					}
				}
			}
			if (gaugeNum > 0f)
			{
				BreakGauge.SetGaugeNumberEx(gaugeNum);
			}
			if (premiumGaugeNum > 0f)
			{
				AddGaugeSimple(premiumGaugeNum / 1000f);
			}
			SetDebuffState(Define.eStateEffectId.neoBahamut, GameResData.player[mId].skillData.param1, 0, 0, 0);
			break;
		}
		case "FinalDance":
			type = Define.eAbilityEffectType.finalDancePenelo;
			goto case "PremParamUp";
		case "Shelltron":
			// Sets the shelltron debuff with param2 as its value, then the party state through the
			// shared step.
			SetDebuffState(Define.eStateEffectId.shelltron, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param2, 0, 0);
			type = Define.eAbilityEffectType.shelltron;
			goto case "PremParamUp";
		case "BlueDragonBlood":
		{
			GameResData.StateEffect activeAbilityData3 = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.blueDragonBlood);
			// The blue dragon blood state keeps its owner's index in effectValue2. One owned by
			// another member is reset before this member's is applied.
			if (activeAbilityData3 != null && activeAbilityData3.effectValue2 != (float)mId)
			{
				AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.blueDragonBlood, true);
			}
			SetPremiumAbilityState2(Define.eAbilityEffectType.blueDragonBlood, GameResData.player[mId].premiumData.param0, mId, GameResData.player[mId].premiumData.param1, 0, false, -1, 0);
			break;
		}
		case "Intimidation":
			SetDebuffState(Define.eStateEffectId.intimidation, GameResData.player[mId].premiumData.param2, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "AlterEgo":
			SetDebuffState(Define.eStateEffectId.alterEgo, -1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "KnifeThrow":
			SetDebuffState(Define.eStateEffectId.knifeThrow, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			break;
		case "LightningStormDebuff":
		{
			int turn = GameResData.player[mId].skillData.param2;
			// A target at stage 1 is left alone, stage 0 is upgraded to 1, and a target with
			// neither gets stage 0. Each uses skill param2 turns and 10 as the last argument.
			if (gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.LightningStorm1))
			{
				break;
			}
			if (gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.LightningStorm0))
			{
				gobjTargetObject.GetComponent<Enemy>().ResetDebuff(EnemyDebuffIcon.eType.LightningStorm0);
				SetDebuffParamUpdate(gobjTargetObject, EnemyDebuffIcon.eType.LightningStorm1, turn, 0, 10);
			}
			else
			{
				SetDebuffParamUpdate(gobjTargetObject, EnemyDebuffIcon.eType.LightningStorm0, turn, 0, 10);
			}
			break;
		}
		case "CrystalMemory":
			SetPremiumAbilityState2(Define.eAbilityEffectType.crystalMemory, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param2, GameResData.player[mId].premiumData.param1, 0, false, -1, -1);
			break;
		case "MeteorStrike":
		{
			int luckNum = 0;
			// During break the luck state turns on and param0 becomes the luck value; otherwise it
			// is 0. Premium param2 becomes the premium damage limit.
			if (BreakGauge.IsBreakActive(false))
			{
				SetLuckUpState(true);
				luckNum = GameResData.player[mId].premiumData.param0;
			}
			else
			{
				SetLuckUpState(false);
			}
			SetDebuffState(Define.eStateEffectId.meteorStrike, GameResData.player[mId].premiumData.param1, luckNum, 0, 0);
			SetPremDamageLimit(GameResData.player[mId].premiumData.param2);
			break;
		}
		case "WeaponPhysicalDamageUp":
		{
			// Only the leader or member index 4 applies the weapon state; job 438 and job 437 each
			// have their own.
			if (mId != QuestResData.leaderId && mId != 4)
			{
				break;
			}
			m_unit_premium_option weaponOption = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
			if (jobId == 438)
			{
				SetPremiumAbilityState(Define.eAbilityEffectType.weaponUpThrow, weaponOption.Param0, weaponOption.Param1, 2, false, -1, -1);
			}
			else if (jobId == 437)
			{
				SetPremiumAbilityState(Define.eAbilityEffectType.weaponUpNail, weaponOption.Param0, weaponOption.Param1, 2, false, -1, -1);
			}
			break;
		}
		case "DarkSword":
			SetDebuffState(Define.eStateEffectId.darkSword, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param2, 0, 0);
			break;
		case "HoleyBreath":
		{
			// The state value comes from the current premium counter.
			int premiumSkillNumData3 = (int)GetPremiumSkillNumData(QuestResData.resumeBattle.premCount[mId]);
			SetDebuffState(Define.eStateEffectId.holeyBreath, GameResData.player[mId].premiumData.param1, premiumSkillNumData3, 0, 0);
			break;
		}
		case "PremSing":
		{
			// The sing level is the premium counter plus one. Its premium entry supplies the
			// value, and the old sing state is reset before the new one is applied.
			int singCount = QuestResData.resumeBattle.premCount[mId] + 1;
			m_unit_premium_skill premiumParam4 = GetPremiumParam(singCount);
			AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.premSing, true);
			SetPremiumAbilityState2(Define.eAbilityEffectType.premSing, premiumParam4.Param0[0], singCount, -1, singCount, false, mId, -1);
			break;
		}
		case "Charge":
			// The first use sets wave shock stage 1 from skill param0 and param1. While it is
			// active, stage 2 is set from param2 and param3.
			if (!gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.waveShock).isActive)
			{
				SetDebuffState(Define.eStateEffectId.waveShock, 1, GameResData.player[mId].skillData.param0, -2, GameResData.player[mId].skillData.param1);
			}
			else
			{
				SetDebuffState(Define.eStateEffectId.waveShock, 2, GameResData.player[mId].skillData.param2, -2, GameResData.player[mId].skillData.param3);
			}
			break;
		case "Faith":
		{
			int param58 = GameResData.player[mId].premiumData.param0;
			int param59 = GameResData.player[mId].premiumData.param1;
			int param60 = GameResData.player[mId].premiumData.param2;
			// Faith gives the target premium param0 as its value, param1 as its turns and param2
			// as its last argument.
			SetTargetParamDown(EnemyDebuffIcon.eType.Faith, param58, param59, 0, param60);
			break;
		}
		case "SetPremBuff":
			if (jobId == 486)
			{
				m_unit_premium_option aggressorOption = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
				int aggressorValue = 0;
				// Job 486 adds option Param1 as an extra value when HP percent is at or below
				// option Param0, e.g. Param0 30 with HP at 25 percent.
				if ((float)aggressorOption.Param0 >= HpController.GetHpRate() * 100f)
				{
					aggressorValue = aggressorOption.Param1;
				}
				SetDebuffState(Define.eStateEffectId.aggressor, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, aggressorValue, 0);
			}
			else if (jobId == 487)
			{
				m_unit_premium_option aerialOption = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
				// Job 487 gets the aerial drive state only when the break gauge is at least option
				// Param0.
				if (aerialOption.Param0 <= (int)BreakGauge.GetBreakGaugeNum(false))
				{
					type = Define.eAbilityEffectType.aerialDrive;
					goto case "PremParamUp";
				}
			}
			else if (jobId == 424)
			{
				QuestResData.resumeBattle.premActivated[mId] = 1;
			}
			else if (jobId == 84)
			{
				SetDebuffState(Define.eStateEffectId.shirudora, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			else if (jobId == 365)
			{
				if ((float)GameResData.player[mId].premiumData.param2 >= HpController.GetHpRate() * 100f)
				{
					SetDebuffState(Define.eStateEffectId.tackleBiran, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
				}
			}
			else if (jobId == 451)
			{
				SetDebuffState(Define.eStateEffectId.doubleSword, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			else if (jobId == 94)
			{
				// Job 94 keeps the higher of the new dice value in slot 0 and the active dice
				// state's value.
				int diceValue = (int)mDamageParam[0].damage;
				GameResData.StateEffect activeAbilityData4 = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.dice);
				if (activeAbilityData4 != null && (float)diceValue < activeAbilityData4.effectValue)
				{
					diceValue = (int)activeAbilityData4.effectValue;
				}
				SetPremiumAbilityState(Define.eAbilityEffectType.dice, diceValue, -1, 0, false, -1, -1);
			}
			else if (jobId == 229)
			{
				SetDebuffState(Define.eStateEffectId.technicalCancel, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			else if (jobId == 508)
			{
				SetDebuffState(Define.eStateEffectId.valley, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param2, 0);
			}
			else if (jobId == 478)
			{
				gobjCharaPosition.transform.localPosition = new Vector3(0f, 0f, 0f);
				type = Define.eAbilityEffectType.merryChristmas;
				goto case "PremParamUp";
			}
			else if (jobId == 502)
			{
				SetDebuffState(Define.eStateEffectId.areaAid, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			else if (jobId == 506)
			{
				SetDebuffState(Define.eStateEffectId.machineGun, -1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			else if (jobId == 490)
			{
				SetDebuffState(Define.eStateEffectId.darkFate, GameResData.player[mId].premiumData.param2, 10, 0, 0);
			}
			else if (jobId == 494)
			{
				m_unit_premium_skill premiumParam5 = GetPremiumParam(mPremMsgCnt + 1);
				SetPremiumAbilityState2(Define.eAbilityEffectType.chainPlate, premiumParam5.Param0[0], premiumParam5.Param2, premiumParam5.Param1[1], 0, false, -1, -1);
			}
			else if (jobId == 523)
			{
				SetDebuffState(Define.eStateEffectId.pair, GameResData.player[mId].premiumData.param1, 0, 0, 0);
			}
			else if (jobId == 525)
			{
				// Job 525 clears its counter before updating its stance.
				QuestResData.resumeBattle.premCount[mId] = 0;
				UpdateGlenStance();
			}
			else if (jobId == 463)
			{
				SetDebuffState(Define.eStateEffectId.aidingShooting, GameResData.player[mId].premiumData.param1, GameResData.player[mId].premiumData.param0, 0, 0);
			}
			break;
		case "SetPremDebuff":
			if (jobId == 488)
			{
				// Job 488 debuffs by weapon attribute index. No attribute, or index 0 or 1, gives
				// darkness. Indices 2 to 4 give poison of Param2 percent capped at Param4 over
				// Param3 turns. Indices 5 to 7 give silence for Param5 turns. Several groups can
				// apply together.
				int[] attr = GameResData.player[mId].equipMainWeapon.attr;
				m_unit_premium_option debuffOption = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
				bool isNoAttr = true;
				for (int i = 0; i < attr.Length; i++)
				{
					if (attr[i] > 0)
					{
						isNoAttr = false;
					}
				}
				if (isNoAttr || attr[0] > 0 || attr[1] > 0)
				{
					int param62 = debuffOption.Param0;
					int param63 = debuffOption.Param1;
					bool isSet = gobjTargetObject.GetComponent<Enemy>().SetDarknessBuff(param63, param62, true);
					if (isSet)
					{
						CheckMoruboruHood();
					}
				}
				if (attr[2] > 0 || attr[3] > 0 || attr[4] > 0)
				{
					float maxHp5 = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus().maxHp;
					float poisonDamage = maxHp5 * ((float)debuffOption.Param2 / 100f);
					if (poisonDamage <= 0f)
					{
						poisonDamage = 1f;
					}
					if (poisonDamage > (float)debuffOption.Param4)
					{
						poisonDamage = debuffOption.Param4;
					}
					SetPoisonBuff(gobjTargetObject, debuffOption.Param3, (int)poisonDamage, 0, true, false);
				}
				if (attr[5] > 0 || attr[6] > 0 || attr[7] > 0)
				{
					SetTargetParamDown(EnemyDebuffIcon.eType.Silence, 0, debuffOption.Param5, 0, 0);
				}
			}
			else if (jobId == 366)
			{
				// Job 366 applies ReceiveUp only when HP percent is at or below premium param2.
				if ((float)GameResData.player[mId].premiumData.param2 >= HpController.GetHpRate() * 100f)
				{
					SetTargetParamDown(EnemyDebuffIcon.eType.ReceiveUp, GameResData.player[mId].premiumData.param0, GameResData.player[mId].premiumData.param1, 0, 0);
				}
			}
			else if (jobId == 500)
			{
				// Job 500 picks a target first, then applies Bowl tagged with mId and a defense
				// cut, both for param1 turns.
				SetTarget(null, false, false);
				int param64 = GameResData.player[mId].premiumData.param1;
				SetTargetParamDown(EnemyDebuffIcon.eType.Bowl, GameResData.player[mId].premiumData.param0, param64, 0, mId);
				SetTargetParamDown(EnemyDebuffIcon.eType.DefCut, GameResData.player[mId].premiumData.param0, param64, 0, 0);
			}
			break;
		case "HideAssist":
			gobjPlayerController.GetComponent<PlayerCharaController>().SetSupportMemoriaEnable(false);
			break;
		case "ShowAssist":
			gobjPlayerController.GetComponent<PlayerCharaController>().SetSupportMemoriaEnable(true);
			break;
		case "PartyReceiveDamageDown":
		{
			// The area-aid state always takes its values from option entry 502, whatever this
			// member's job.
			m_unit_premium_option unitPremiumOption7 = MasterData.UnitPremiumOption[502];
			SetPremiumAbilityState(Define.eAbilityEffectType.areaAid, unitPremiumOption7.Param4, unitPremiumOption7.Param3, 0, false, -1, -1);
			break;
		}
		}
	}
}
