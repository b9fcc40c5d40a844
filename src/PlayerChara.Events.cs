/*
 * Reacts to battle events and sprite-animation callbacks for a player character. SetEvent takes an
 * event id from the battle controller and handles each premium skill in one of two ways. It either
 * ends the event early (missing buff, no enemies, rejected target) or starts a JobSkillController
 * animation, updates the premium-skill state fields, may hide the character or start the battle
 * controller, and reports the action start. While animations play, SpriteStudio user-data
 * callbacks arrive in the private UserDataFunc, which routes by part name to effect spawning,
 * sound playback or the public UserDataFunc, whose text keys move the character or forward
 * messages. Effect spawning and the MoveTarget key read gobjTargetObject, so a target must be
 * stored before those animations run.
 */
using System;
using UnityEngine;



public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// Dispatches one event by arg.eventId; an id that matches no case falls through the switch and
	/// changes nothing. Many skill cases share a shape: check the needed buff, enemies or target;
	/// end the event through EndPremiumEventState or EndPremiumEventStateActive when a check fails;
	/// otherwise reset mIsMultiTarget and mAttackCnt, start the skill animation, set
	/// mPremiumSkillState and mIsPlayPremiumSkill, and finish with SetMultiActionStartPs.
	/// </summary>
	private void SetEvent(BattleController.ActionArg arg)
	{
		switch (arg.eventId)
		{
		// Haste plays no animation here: the controller turns haste off and the event is closed at
		// once through BattleCharaCommon.
		case (int)PlayerChara.ePlayerEvent.haste:
			gobjPlayerController.GetComponent<PlayerCharaController>().HasteEnable(false);
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
			break;
		case (int)PlayerChara.ePlayerEvent.autoPotion:
			// Auto potion starts with no buff, enemy or target check.
			gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_0471_01_Control", Vector3.zero, Vector3.zero, false, false, false);
			// A state of 5 on entry becomes 6, and any other state becomes 4. The same rule recurs
			// in shadowFang, quickDraw and bomer.
			if (this.mPremiumSkillState == 5)
			{
				this.mPremiumSkillState = 6;
			}
			else
			{
				this.mPremiumSkillState = 4;
			}
			this.mIsPlayPremiumSkill = true;
			// The break gauge is turned off here and nothing in this method turns it back on.
			this.gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
			this.SetMultiActionStartPs(arg.eventId);
			break;
		case (int)PlayerChara.ePlayerEvent.shadowFang:
			// A target carried by the event replaces the stored one; a null one keeps the previous
			// gobjTargetObject, so an earlier target can still be used.
			if (arg.targetObject != null)
			{
				this.gobjTargetObject = arg.targetObject;
			}
			// Without a target, or with one that IsLiveFastOrNotEndAction rejects, the event ends
			// through the Active variant of the end call.
			if (this.gobjTargetObject == null)
			{
				this.EndPremiumEventStateActive();
			}
			else if (!this.gobjTargetObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction())
			{
				this.EndPremiumEventStateActive();
			}
			else
			{
				// Unlike the cases that reset premCount to 0, this one increments this character's
				// count in the resume-battle data.
				QuestResData.resumeBattle.premCount[this.mId]++;
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_0641_Impact_Control", Vector3.zero, Vector3.zero, false, false, false);
				// Damage is prepared against the single stored target; the area-style cases pass
				// null instead.
				this.SetPremiumSkillDamage(1, this.gobjTargetObject);
				if (this.mPremiumSkillState == 5)
				{
					this.mPremiumSkillState = 6;
				}
				else
				{
					this.mPremiumSkillState = 4;
				}
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				this.gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;


		// Needs both the damageCharge buff and at least one enemy; GetEnemyObjects(true) returning
		// null ends the event.
		case (int)PlayerChara.ePlayerEvent.damageCharge:
			if (!this.IsSetBuff(Define.eStateEffectId.damageCharge))
			{
				this.EndPremiumEventState();
			}
			else if (BattleCommon.GetEnemyObjects(true) == null)
			{
				this.EndPremiumEventState();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_1911_01_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, null);
				BattleCommon.StartBattleController();
				// HideChara follows StartBattleController, the same order used by the other cases
				// that hide the character.
				this.HideChara();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;


		case (int)PlayerChara.ePlayerEvent.revengeMode:
			if (!this.IsSetBuff(Define.eStateEffectId.revengeMode))
			{
				this.EndPremiumEventState();
			}
			else if (BattleCommon.GetEnemyObjects(true) == null)
			{
				// premCount is cleared even though the skill does not play, so the count does not
				// carry past a failed revenge mode.
				QuestResData.resumeBattle.premCount[this.mId] = 0;
				this.EndPremiumEventState();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_0571_01_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, null);
				BattleCommon.StartBattleController();
				this.HideChara();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				QuestResData.resumeBattle.premCount[this.mId] = 0;
				this.SetMultiActionStartPs(arg.eventId);
				// EnableJobSkillEffect(false) comes after SetMultiActionStartPs, as in the other
				// cases that call it.
				this.EnableJobSkillEffect(false);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.hissatsu:
			// SetAnimEnd(true) runs before the checks, so the premium animation is flagged ended
			// even when the event then ends early.
			this.gobjPremiumSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
			if (!this.IsSetBuff(Define.eStateEffectId.hissatsu))
			{
				this.EndPremiumEventState();
			}
			else if (BattleCommon.GetEnemyObjects(true) == null)
			{
				this.EndPremiumEventState();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				// Of the cases in this method, only hissatsu clears mIsSkillAct.
				this.mIsSkillAct = false;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_1091_01_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, null);
				BattleCommon.StartBattleController();
				this.HideChara();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				QuestResData.resumeBattle.premCount[this.mId] = 0;
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;


		case (int)PlayerChara.ePlayerEvent.spilitWave:
			// This case, like sing, riotSword, shirudora and safetyGuard, starts without any buff,
			// enemy or target check and marks the event started through
			// BattleCharaCommon.SetEventStart instead of hiding the character.
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_1121_01_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventStart();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.SetMultiActionStartPs(arg.eventId);
			break;
		case (int)PlayerChara.ePlayerEvent.sing:
		{
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_4551_03_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventStart();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			// Copies the first Param0 value of premium parameter set 1 into this player's
			// premiumData.param0 in GameResData.
			m_unit_premium_skill premParameter = this.GetPremiumParam(1);
			GameResData.player[this.mId].premiumData.param0 = premParameter.Param0[0];
			this.EnableJobSkillEffect(false);
			this.SetMultiActionStartPs(arg.eventId);
			break;
		}
		case (int)PlayerChara.ePlayerEvent.riotSword:
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_3521_01_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventStart();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.SetMultiActionStartPs(arg.eventId);
			break;
		case (int)PlayerChara.ePlayerEvent.shirudora:
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_0841_01_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventStart();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.SetMultiActionStartPs(arg.eventId);
			break;


		case (int)PlayerChara.ePlayerEvent.safetyGuard:
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_2411_01_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventStart();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.SetMultiActionStartPs(arg.eventId);
			this.EnableJobSkillEffect(false);
			break;


		case (int)PlayerChara.ePlayerEvent.arousal:

			// On the battle field, the character is shown again only if it is hidden and the
			// job-skill animation is not playing, then the arousal end is applied. Off the field,
			// it enters through SetIn and mIsEndReqPremiumSkill requests the end of the premium
			// skill.
			if (this.mIsBattleField)
			{
				if (this.mIsHide && !this.gobjJobSkill.GetComponent<JobSkillController>().IsPlaying())
				{
					this.gobjCharaPosition.SetActive(true);
					this.gobjPremiumSkill.SetActive(true);
					this.ShowChara();
					// The hidden flag on BattleCharaCommon is cleared together with ShowChara so
					// both record the same state.
					base.gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
				}
				this.SetArousalEnd();
				this.mPremiumSkillState = 4;
			}
			else
			{
				this.SetIn();
				this.gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate(this.mId, true);
				this.mIsEndReqPremiumSkill = true;
			}
			break;
		case (int)PlayerChara.ePlayerEvent.airSuperiority:
		{
			// Same as arousal but without the re-show step.
			if (this.mIsBattleField)
			{
				this.SetArousalEnd();
				this.mPremiumSkillState = 4;
			}
			else
			{
				this.SetIn();
				this.gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate(this.mId, true);
				this.mIsEndReqPremiumSkill = true;
			}
			break;
		}
		case (int)PlayerChara.ePlayerEvent.angelo:
			// Only the angeloStrike buff is checked before PlayPremiumAngelo is called.
			if (!this.IsSetBuff(Define.eStateEffectId.angeloStrike))
			{
				this.EndPremiumEventState();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.PlayPremiumAngelo();
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.helpOfFairy:
			// The fairy skill runs with no check at all.
			this.PlayPremiumFairy();
			this.SetMultiActionStartPs(arg.eventId);
			break;
		case (int)PlayerChara.ePlayerEvent.quickDraw:
			// A null target ends through EndPremiumEventState, while a target rejected by
			// IsLiveFastOrNotEndAction ends through EndPremiumEventStateActive. The target is not
			// taken from arg here, so it must already be stored.
			if (this.gobjTargetObject == null)
			{
				this.EndPremiumEventState();
			}
			else if (!this.gobjTargetObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction())
			{
				this.EndPremiumEventStateActive();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				// SetQuickDrawEnd is called before the attack animation starts.
				this.SetQuickDrawEnd();
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "Abi_Prem_2491_Attack_06_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, this.gobjTargetObject);
				BattleCommon.StartBattleController();
				this.HideChara();
				if (this.mPremiumSkillState == 5)
				{
					this.mPremiumSkillState = 6;
				}
				else
				{
					this.mPremiumSkillState = 4;
				}
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.friendThrow:
			if (!this.IsSetBuff(Define.eStateEffectId.friendThrow))
			{
				this.EndPremiumEventState();
			}
			else if (BattleCommon.GetEnemyObjects(true) == null)
			{
				this.EndPremiumEventState();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				// flag selects the self version of the throw. It is set when there is no last
				// member, when mIsAttackLast is true, or when the last member is this character.
				// Example: this id 1, last member id 3, mIsAttackLast false leaves flag false,
				// sets mLastMemoriaId to 3, applies member 3's base material and starts the _01
				// animation with its last argument true; with last member id 1, flag is true and
				// the _02 animation uses this character.
				bool flag = false;
				GameObject lastMemberObject = this.gobjPlayerController.GetComponent<PlayerCharaController>().GetLastMemberObject();
				if (lastMemberObject == null)
				{
					flag = true;
				}
				else
				{
					int num = lastMemberObject.GetComponent<PlayerChara>().GetId();
					if (this.mIsAttackLast || num == this.mId)
					{
						flag = true;
					}
					else
					{
						this.mLastMemoriaId = lastMemberObject.GetComponent<PlayerChara>().GetId();
						CharacterLoader.CharaData data = CharacterLoader.GetData(this.mLastMemoriaId);
						// The material comes from CharacterLoader data for the last member's id,
						// so the premium skill object is drawn with that member's base material.
						this.gobjPremiumSkill.GetComponent<JobSkillController>().SetMaterial(data.baseMaterial, null, null);
						this.gobjPremiumSkill.GetComponent<JobSkillController>().ResetPosition();
						this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_0701_01_Control", Vector3.zero, Vector3.zero, false, false, true);
					}
				}
				if (flag)
				{
					this.mLastMemoriaId = this.mId;
					this.gobjPremiumSkill.GetComponent<JobSkillController>().ResetPosition();
					this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_0701_02_Control", Vector3.zero, Vector3.zero, false, false, false);
				}
				this.SetPremiumSkillDamage(1, null);
				BattleCommon.StartBattleController();
				this.HideChara();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				this.SetMultiActionStartPs(arg.eventId);
				this.EnableJobSkillEffect(false);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.praise:
			// Praise and catchOut only hand a battle-start skill value to the controller and close
			// the event immediately.
			this.gobjPlayerController.GetComponent<PlayerCharaController>().SetPraiseSkill(QuestDefine.eBattleStartSkill.Praise);
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
			break;
		case (int)PlayerChara.ePlayerEvent.catchOut:
			this.gobjPlayerController.GetComponent<PlayerCharaController>().SetPraiseSkill(QuestDefine.eBattleStartSkill.CatchOut);
			base.gameObject.GetComponent<BattleCharaCommon>().SetEventEnd();
			break;
		case (int)PlayerChara.ePlayerEvent.redBeard:
			// The animation name is built from the job id instead of being written out; see
			// SetPremiumEvent.
			this.SetPremiumEvent(1);
			BattleCommon.StartBattleController();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.mPlayCaInterrupt = false;
			this.SetMultiActionStartPs(arg.eventId);
			break;
		case (int)PlayerChara.ePlayerEvent.magicReflection:
			// When the stored target fails IsLiveFastOrNotEndAction, the reflection flag is
			// cleared and the event ends.
			if (!this.gobjTargetObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction())
			{
				this.mIsMagicReflection = false;
				this.EndPremiumEventState();
			}
			else
			{
				// A character off the field is moved to the local origin, plays the In animation
				// and is marked as on the field with skill skip off; one already on the field only
				// sets mIsSkillSkip.
				if (!this.mIsBattleField)
				{
					this.gobjCharaPosition.transform.localPosition = new Vector3(0f, 0f, 0f);
					this.gobjPremiumSkill.transform.localPosition = new Vector3(0f, 0f, 0f);
					this.ChangeAnim(PlayerChara.EAnim.In);
					this.mIsAbilityIn = true;
					this.mIsBattleField = true;
					this.mIsSkillSkip = false;
					this.gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate(this.mId, true);
				}
				else
				{
					this.mIsSkillSkip = true;
				}
				this.gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
				// Both branches then reset the debuff controller with 65, clear the reflection
				// flag and start the ability in its init state with mIsPremAbility set, instead of
				// starting a premium animation.
				this.gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(65);
				this.mIsMagicReflection = false;
				this.mIsCaPlay = true;
				this.mAttackCnt = 0;
				this.mCaStatus = PlayerChara.eAbilityState.init;
				this.mIsPremAbility = true;
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.grandTrine:
			// grandTrine and mutsukiBomb hand input to the controller and set states 8 and 9;
			// neither calls SetMultiActionStartPs here.
			this.gobjPlayerController.GetComponent<PlayerCharaController>().SetGrandTrineInput(this.mId);
			this.mPremiumSkillState = 8;
			this.mIsPlayPremiumSkill = true;
			break;
		case (int)PlayerChara.ePlayerEvent.mutsukiBomb:
			this.gobjPlayerController.GetComponent<PlayerCharaController>().SetMutsukiBombInput(this.mId);
			this.mPremiumSkillState = 9;
			this.mIsPlayPremiumSkill = true;
			break;
		case (int)PlayerChara.ePlayerEvent.bomer:
			// Same target handling as shadowFang, but this case leaves premCount and
			// mPlayCaInterrupt untouched.
			if (arg.targetObject != null)
			{
				this.gobjTargetObject = arg.targetObject;
			}
			if (this.gobjTargetObject == null)
			{
				this.EndPremiumEventStateActive();
			}
			else if (!this.gobjTargetObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction())
			{
				this.EndPremiumEventStateActive();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "Abi_Prem_3891_counter_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, this.gobjTargetObject);
				if (this.mPremiumSkillState == 5)
				{
					this.mPremiumSkillState = 6;
				}
				else
				{
					this.mPremiumSkillState = 4;
				}
				this.mIsPlayPremiumSkill = true;
				this.gobjBreakGauge.GetComponent<BreakGauge>().SetActive(false);
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;


		case (int)PlayerChara.ePlayerEvent.sonicHarrisen:
			// A missing buff ends through EndPremiumEventState, but no enemies ends through
			// EndPremiumEventStateActive; machineGun uses the same split.
			if (!this.IsSetBuff(Define.eStateEffectId.sonicHarrisen))
			{
				this.EndPremiumEventState();
			}
			else if (BattleCommon.GetEnemyObjects(true) == null)
			{
				this.EndPremiumEventStateActive();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_4181_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, null);
				BattleCommon.StartBattleController();
				this.HideChara();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				QuestResData.resumeBattle.premCount[this.mId] = 0;
				this.SetMultiActionStartPs(arg.eventId);
				this.EnableJobSkillEffect(false);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.tetradisaster:
			// Only the buff is checked; no damage is prepared and the character is not hidden.
			if (!this.IsSetBuff(Define.eStateEffectId.tetradisaster))
			{
				this.EndPremiumEventState();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_4291_01_Control", Vector3.zero, Vector3.zero, false, false, false);
				BattleCommon.StartBattleController();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				QuestResData.resumeBattle.premCount[this.mId] = 0;
				this.SetMultiActionStartPs(arg.eventId);
			}
			break;
		case (int)PlayerChara.ePlayerEvent.gathering:
			// gathering and areaAid run unchecked and reset premCount; areaAid also shows battle
			// message 133.
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_4241_01_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.mPlayCaInterrupt = false;
			QuestResData.resumeBattle.premCount[this.mId] = 0;
			this.SetMultiActionStartPs(arg.eventId);
			break;
		case (int)PlayerChara.ePlayerEvent.areaAid:
			this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_5021_02_Control", Vector3.zero, Vector3.zero, false, false, false);
			BattleCommon.StartBattleController();
			this.mPremiumSkillState = 4;
			this.mIsPlayPremiumSkill = true;
			this.mPlayCaInterrupt = false;
			QuestResData.resumeBattle.premCount[this.mId] = 0;
			this.SetMultiActionStartPs(arg.eventId);
			BattleMsg.SetMsg(133, false, false);
			break;
		case (int)PlayerChara.ePlayerEvent.machineGun:
			if (!this.IsSetBuff(Define.eStateEffectId.machineGun))
			{
				this.EndPremiumEventState();
			}
			else if (BattleCommon.GetEnemyObjects(true) == null)
			{
				this.EndPremiumEventStateActive();
			}
			else
			{
				this.mIsMultiTarget = false;
				this.mAttackCnt = 0;
				this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, "AbiStart_Prem_5061_01_Control", Vector3.zero, Vector3.zero, false, false, false);
				this.SetPremiumSkillDamage(1, null);
				BattleCommon.StartBattleController();
				this.HideChara();
				this.mPremiumSkillState = 4;
				this.mIsPlayPremiumSkill = true;
				this.mPlayCaInterrupt = false;
				QuestResData.resumeBattle.premCount[this.mId] = 0;
				this.SetMultiActionStartPs(arg.eventId);
				this.EnableJobSkillEffect(false);
			}
			break;
		}
	}


	/// <summary>
	/// Starts the premium animation whose name is built from the job id and type. Example: jobId 57
	/// and typeId 1 give "AbiStart_Prem_" + "057" + "1_" + "01" + "_Control", that is
	/// AbiStart_Prem_0571_01_Control. The "000" format pads to three digits but does not shorten
	/// larger ids, so jobId 1234 gives AbiStart_Prem_12341_01_Control.
	/// </summary>
	private void SetPremiumEvent(int typeId)
	{
		int jobId = GameResData.player[this.mId].jobId;
		string skillStartMotion = "AbiStart_Prem_" + jobId.ToString("000") + "1_" + typeId.ToString("00") + "_Control";
		this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(100, skillStartMotion, Vector3.zero, Vector3.zero, false, false, false);
	}

    /// <summary>
    /// SpriteStudio user-data callback that routes by part name. Effect_In parts spawn effects,
    /// Sound parts play a sound, UserData parts go to the public overload, and any other part name
    /// is ignored. The part's parent object is passed on, and the GameObject argument makes the
    /// call bind to the public overload rather than to this method.
    /// </summary>
    private void UserDataFunc(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data, bool FlagWayBack)
    {
        if (PartsName == "Effect_In")
        {
            this.EffectDataFunc(InstanceRoot.transform.parent.gameObject, Data);
            return;
        }
        if (PartsName == "Sound")
        {
            this.SoundDataFunc(Data);
            return;
        }
        if (!(PartsName == "UserData"))
        {
            return;
        }
        this.UserDataFunc(InstanceRoot.transform.parent.gameObject, Data);

    }

    /// <summary>
    /// Animation-end callback: when mAnimStat is Catch or any later value in EAnim's order, the
    /// controlling object is deactivated. It returns true in every case.
    /// </summary>
    public bool AnimEndCall(Script_SpriteStudio_Root root, GameObject objectColtrol)
	{
		if (this.mAnimStat >= PlayerChara.EAnim.Catch)
		{
			objectColtrol.SetActive(false);
		}
		return true;
	}


	/// <summary>
	/// Handles one user-data key from an animation. The SpriteStudio data is copied into a
	/// ReceiveData with master ability -1 and no sender. Only text data is acted on, after
	/// trimming. Unmatched strings, ChangeBg and ReturnBg do nothing.
	/// </summary>
	public void UserDataFunc(GameObject partsObj, Library_SpriteStudio.Data.AttributeUserData ssData)
	{
		AttackEffectController.ReceiveData data = default(AttackEffectController.ReceiveData);
		data.str = ssData.Text;
		data.num = (int)ssData.Number;
		data.point.x = ssData.Coordinate.x;
		data.point.y = ssData.Coordinate.y;
		data.masterAbiId = -1;
		data.gobjSender = null;
		if (ssData.IsText)
		{
			data.str = data.str.Trim();
			string text = data.str;
			switch (text)
			{
			case "Trans":
				this.AnimCallBack(CharaMgr.eStatus.position, data.num);
				break;
			case "MoveTarget":
				// MoveTarget reads gobjTargetObject, so a target must be set first; the key's
				// number is passed as a float to SetCharaMove.
				this.SetCharaMove(this.gobjTargetObject.transform.localPosition, (float)data.num);
				break;
			case "MoveBase":
				this.SetCharaMove(this.mBasePosition, (float)data.num);
				break;
			case "MoveCenter":
				this.SetCharaMove(GameResData.battleFieldCenter, (float)data.num);
				break;
			case "Damage":
			case "Heal":
				this.ReceiveMessage(data);
				break;
			case "Drain":
				// Drain is forwarded as a Heal message; only the str field changes.
				data.str = "Heal";
				this.ReceiveMessage(data);
				break;
			case "ShakeField":
				this.ReceiveMessage(data);
				break;
			case "SkillEffect":
				this.SetSkillEffect(data.num);
				break;
			case "SummonOut":
				// SummonOut is skipped when the controller object has no PlayerCharaController.
				if (this.gobjPlayerController.GetComponent<PlayerCharaController>() != null)
				{
					this.gobjPlayerController.GetComponent<PlayerCharaController>().SetSummonOther(this.mId, true);
				}
				break;



			// These keys get no handling here and are passed to ReceiveMessage unchanged.
			case "Rabbit":
			case "NextTarget":
			case "DamageMotionRandom":
			case "DamageMotionOne":
			case "RementoBreak":
			case "AtkDown":
				this.ReceiveMessage(data);
				break;
			case "ChangeBg":
				break;
			case "ReturnBg":
				break;
			}
		}
	}

	public void SoundDataFunc(Library_SpriteStudio.Data.AttributeUserData ssData)
	{
		// The key text is used as the sound name without trimming.
		SoundDrv.PlaySe(ssData.Text);
	}

	/// <summary>
	/// Spawns one free attack effect per comma-separated name in the key text, each placed at the
	/// target's local position with z set to 0.
	/// </summary>
	public void EffectDataFunc(GameObject partsObj, Library_SpriteStudio.Data.AttributeUserData ssData)
	{
		AttackEffectController.ReceiveData data = default(AttackEffectController.ReceiveData);
		data.str = ssData.Text;
		data.num = (int)ssData.Number;
		data.point.x = ssData.Coordinate.x;
		data.point.y = ssData.Coordinate.y;
		string[] effectNames = data.str.Split(new char[] { ',' });
		for (int i = 0; i < effectNames.Length; i++)
		{
			effectNames[i] = effectNames[i].Trim();
			Vector3 position = this.gobjTargetObject.transform.localPosition;
			position.z = 0f;
			if (effectNames[i].IndexOf("Weapon") >= 0)
			{
				// Names containing Weapon are rebuilt around mStrBasicEffect. The first 23
				// characters are dropped and the rest kept as the suffix, so such a name must be
				// at least 23 characters long or Remove throws. If the rebuilt name's length
				// differs from the original, the key number is used instead. Example:
				// mStrBasicEffect Sword and Number 3 give Job_Sword_03, then Job_Sword_03_Control.
				string suffix = effectNames[i].Remove(0, 23);
				string effectName = "Job_" + this.mStrBasicEffect + suffix;
				if (effectNames[i].Length != effectName.Length)
				{
					if (!ssData.IsNumber)
					{
						// A missing number is only logged, and the fallback name is still built
						// from data.num.
						Utility.Log("Error : ssData.IsNumber == false");
					}
					effectName = "Job_" + this.mStrBasicEffect + "_" + data.num.ToString("00");
				}
				effectNames[i] = effectName + "_Control";
			}
			Vector3 offset = Vector3.zero;
			// The key's coordinate becomes an offset only when it is flagged as set; the same flag
			// is passed to SetFree.
			if (ssData.IsCoordinate)
			{
				offset.x = ssData.Coordinate.x;
				offset.y = ssData.Coordinate.y;
			}
			GameResData.CharaStatus status = this.gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus();
			// Height depends on the target's gsize: 1 raises the effect by 64, 2 by 96, and any
			// other size leaves it unchanged. Example: a target at y 100 with gsize 2 gets its
			// effect at y 196.
			if (status.gsize == 1)
			{
				position.y += 64f;
			}
			else if (status.gsize == 2)
			{
				position.y += 96f;
			}
			this.gobjAttackEffect.GetComponent<AttackEffectController>().SetFree(effectNames[i], position, offset, ssData.IsCoordinate, false);
		}
	}

	private void SetTargetList(GameObject[] targets)
	{
		// Stores the array reference itself, so later changes to the caller's array are seen here.
		this.gobjEnemyObjects = targets;
	}


	/// <summary>
	/// Builds premium-skill damage data from its master record. Each of the 8 element flags is true
	/// only when the matching Attr entry equals 1. Example: Attr starting 0, 1, 2 gives flags
	/// false, true, false. Attr and result.element need at least 8 entries.
	/// </summary>
	private DamageController.DamageData GetPremDamageData()
	{
		DamageController.DamageData result = new DamageController.DamageData();
		int master_id = GameResData.player[this.mId].premiumData.master_id;
		m_unit_premium_skill m_unit_premium_skill = MasterData.UnitPremiumSkill[master_id];
		for (int i = 0; i < 8; i++)
		{
			result.element[i] = (m_unit_premium_skill.Attr[i] == 1);
		}
		return result;
	}
}
