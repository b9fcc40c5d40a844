/*
 * Decides whether a player character's own job skill triggers during its attack and, if it does,
 * sets up that skill's animation, damage and state flags. AttackSkillCheck first checks that the
 * requested skill matches the skill id in the character's GameResData entry and clears the
 * per-skill counters and flags. It ends the action outright if GetEnemyObjects(true) returns null,
 * then branches on the skill. Most branches test their own gates (break gauge, buffs, memento
 * type, use counters), build an animation body id from weapon type or stage, and set
 * skillBonus.strRate, the damage limit or the status just long enough for SetSkillNormalDamage or
 * SetSkillMagicDamage. They then start the JobSkillController and PlaySkillAbility and set the
 * m-flags that drive the rest of the turn. Branches that reach the end of the switch, other than
 * Sange, set mIsUpdateHumbaver when IsHumbaverBelt returns true.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// A skill that fails its gate returns early. It leaves the flags as reset below, and it skips
	/// the mIsUpdateHumbaver step at the end.
	/// </summary>
	private void AttackSkillCheck(Define.eSkill skill)
	{
		// Only the character's configured skill can fire. Any other id returns before any state is
		// changed.
		if (skill != (Define.eSkill)GameResData.player[mId].skillData.id)
		{
			return;
		}
		// These resets happen before the enemy check, so the counters and flags are cleared even
		// when the action ends at once.
		mSkillSetCnt = 0f;
		mIsSkillAct = false;
		mIsMultiTarget = false;
		mAttackCnt = 0;
		if (BattleCommon.GetEnemyObjects(true) == null)
		{
			gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
			return;
		}
		// This flag is set before the switch, so it stays set even when the chosen skill's gate
		// returns early.
		if (!BreakGauge.IsBreakActive())
		{
			mIsMoruboruSkip = true;
		}
		switch (skill)
		{
		// With weaponType 1 the body id keeps the "w01" variant. Any other weapon type switches it
		// to "w00". This branch also ends the turn through mIsTurnEndJs and turns arousal off.
		case Define.eSkill.s013_Jump:
		{
			string bodyId = "AbiStart_Com_013_w01_Control";
			if (GameResData.player[mId].weaponType != 1)
			{
				bodyId = "AbiStart_Com_013_w00_Control";
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkillAct = true;
			mIsSkillEnd = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			SetArousalActive(false);
			mIsTurnEndJs = true;
			break;
		}
		// Holy and Flare leave all of their setup to PlayJobSkillAbility.
		case Define.eSkill.s006_Holy:
		case Define.eSkill.s008_Flare:
			PlayJobSkillAbility(skill);
			break;
		// The body id comes from formatting 177 with "000", giving "AbiStart_Mag_177_Control".
		// Damage goes through the magic path with the skillElement attack type.
		case Define.eSkill.s047_ElementalBurst:
			if (!BreakGauge.IsBreakActive(true))
			{
				return;
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Mag_" + 177.ToString("000") + "_Control", Vector3.zero, Vector3.zero, false, false, false);
			ChangeAnim(EAnim.CAMotion);
			SetSkillMagicDamage(skill, Define.eAbilityAttackType.skillElement);
			mIsAnimDefault = true;
			mIsSkill = true;
			mIsSkillEnd = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			SetExaSkillId();
			break;
		// There are two gates: the gauge count must be at least param2, and skillPlayCnt must be
		// below param1. With param1 = 2, the third attempt sees 2 >= 2 and returns. Unlike the
		// attack branches, the summon branches leave mIsSkillEnd false and mark a CA play with the
		// summonSkill state.
		case Define.eSkill.s021_Bahamut:
			if (BreakGauge.GetBreakGaugeNum(true) < GameResData.player[mId].skillData.param2 || GameResData.player[mId].skillBonus.skillPlayCnt >= GameResData.player[mId].skillData.param1)
			{
				return;
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Smn_003_Control", Vector3.zero, Vector3.zero);
			ChangeAnim(EAnim.Summon);
			SetSkillMagicDamage(skill, Define.eAbilityAttackType.skillSummon);
			mIsAnimDefault = false;
			mIsSkill = true;
			mIsSkillEnd = false;
			mIsCaPlay = true;
			mCaStatus = eAbilityState.summonSkill;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			// This increment is the counter that the param1 gate above checks on the next attempt.
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			SetExaSkillId();
			break;
		// No use-count limit applies here. The skill is refused only when break is not active or
		// the neoBahamut buff is already on, though skillPlayCnt is still counted.
		case Define.eSkill.s052_NeoBahamut:
			if (!BreakGauge.IsBreakActive(true) || IsSetBuff(Define.eStateEffectId.neoBahamut))
			{
				return;
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Smn_056_Control", Vector3.zero, Vector3.zero);
			ChangeAnim(EAnim.Summon);
			SetSkillMagicDamage(skill, Define.eAbilityAttackType.skillSummon);
			mIsAnimDefault = false;
			mIsSkill = true;
			mIsSkillEnd = false;
			mIsCaPlay = true;
			mCaStatus = eAbilityState.summonSkill;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			SetExaSkillId();
			break;
		case Define.eSkill.s011_Iai:
		{
			// The damage for slot 0 is computed with strRate set to param0.
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			SetJobSkillName(true);
			string weapon;
			// Grouped weapons share a suffix. Spear, nail and throwing use their own weaponType
			// value padded to two digits, so a value of 5 gives "w05". Types not listed get "w99".
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.axe:
				weapon = "w09";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.throwing:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			// Job ids 42 and 487 override the weapon suffix with "w23" whatever weapon they hold.
			if (GameResData.player[mId].jobId == 42 || GameResData.player[mId].jobId == 487)
			{
				weapon = "w23";
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_011_" + weapon + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			// mIsMultiResult is set only in this branch.
			mIsMultiResult = true;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s031_OverRush:
		{
			// When the blowOfAkatsuki ability state or the chargeAttack buff is active, the
			// memento, gauge and use-count gates are all skipped.
			if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.blowOfAkatsuki) && !IsSetBuff(Define.eStateEffectId.chargeAttack))
			{
				// Any memento type other than 0 blocks the normal path.
				if (QuestResData.memento.type != 0)
				{
					return;
				}
				if (BreakGauge.GetBreakGaugeNum(true) < GameResData.player[mId].skillData.param2 || GameResData.player[mId].skillBonus.skillPlayCnt >= GameResData.player[mId].skillData.param1)
				{
					return;
				}
			}
			// The caller's strRate is saved and put back after the damage is computed, so param0
			// applies only to this skill's slot 0.
			int strRate = GameResData.player[mId].skillBonus.strRate;
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			SetJobSkillName(true);
			GameResData.player[mId].skillBonus.strRate = strRate;
			// The effect is placed at the target's local position, raised by 64 for gsize 1 or 96
			// for gsize 2, and left as is for other sizes. A target at y = 10 with gsize 2 gets y
			// = 106.
			Vector3 localPosition = gobjTargetObject.transform.localPosition;
			GameResData.CharaStatus status = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus();
			switch (status.gsize)
			{
			case 1:
				localPosition.y += 64f;
				break;
			case 2:
				localPosition.y += 96f;
				break;
			}
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.gun:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.axe:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			default:
				weapon = "w99";
				break;
			}
			// Job id 92 always uses the "w17" suffix.
			if (GameResData.player[mId].jobId == 92)
			{
				weapon = "w17";
			}
			// This is the only branch that uses the "Abi_Com_" prefix and a non-zero position. It
			// also sets mIsDamageSkip.
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "Abi_Com_031_" + weapon + "_Control", localPosition, Vector3.zero, false, false, true);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			mIsSkillEnd = true;
			SetExaSkillId();
			mIsDamageSkip = true;
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			break;
		}
		case Define.eSkill.s014_Disturbance:
		{
			SetJobSkillName(true);
			// All nine skill target slots are cleared, so gobjSkillTarget must hold at least nine
			// entries.
			for (int i = 0; i < 9; i++)
			{
				gobjSkillTarget[i] = null;
			}
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			// Slots 0 and 1 are always filled. The weighted roll below adds slot 2, or slots 2 and
			// 3.
			SetSkillNormalDamage(0);
			SetSkillNormalDamage(1, true);
			int weight0 = GameResData.player[mId].skillData.param1;
			int weight1 = GameResData.player[mId].skillData.param2;
			int weight2 = GameResData.player[mId].skillData.param3;
			// Random.Range(int, int) excludes its upper bound. With weights 50, 30 and 20, the
			// roll falls in 0..99. Because the tests use <=, rolls 0..50 pick variant 00, 51..80
			// pick 01 and 81..99 pick 02. A zero total keeps the roll at 0, which picks variant
			// 00.
			int totalWeight = weight0 + weight1 + weight2;
			int roll = 0;
			if (totalWeight > 0)
			{
				roll = Random.Range(0, totalWeight);
			}
			string bodyId = string.Empty;
			// The disturbance id from the JobSkillController is padded to two digits and becomes
			// the weapon part of every variant's body id.
			int disturbanceId = gobjJobSkill.GetComponent<JobSkillController>().GetDisturbanceId(mId);
			if (roll <= weight0)
			{
				bodyId = "AbiStart_Com_014_00_w" + disturbanceId.ToString("00") + "_Control";
			}
			else if (roll <= weight0 + weight1)
			{
				bodyId = "AbiStart_Com_014_01_w" + disturbanceId.ToString("00") + "_Control";
				SetSkillNormalDamage(2, true);
			}
			else
			{
				bodyId = "AbiStart_Com_014_02_w" + disturbanceId.ToString("00") + "_Control";
				SetSkillNormalDamage(2, true);
				SetSkillNormalDamage(3, true);
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsAnimDefault = true;
			mAttackCnt = 0;
			mTargetCnt = 0;
			mIsSkill = true;
			mIsSkillAct = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			SetExaSkillId();
			break;
		}
		// Dark Sword only chooses a weapon suffix here. All further setup and gating happen in
		// SetSkillDark.
		case Define.eSkill.s018_DarkSword:
		{
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weapon = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			SetSkillDark(Define.eSkill.s018_DarkSword, weapon);
			break;
		}
		case Define.eSkill.s033_Mystery:
		{
			// Unlike Dark Sword, this map has no shuriken, blitzball or boomerang group, so those
			// weapons fall to "w99".
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.axe:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			}
			SetSkillDark(Define.eSkill.s033_Mystery, weapon);
			break;
		}
		case Define.eSkill.s022_Dance:
		{
			// The roll runs 0..99, and an active sensualDance state forces it to 100. Below 25 (a
			// 25% chance) the dance fails: the action ends with mJobSkillType 0. Rolls of 25..49
			// give type 1, 50..74 give type 2, and 75 or more give type 3.
			int roll = Random.Range(0, 100);
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.sensualDance))
			{
				roll = 100;
			}
			if (roll < 25)
			{
				gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
				mJobSkillType = 0;
				return;
			}
			SetJobSkillName(true);
			// The finalDancePenelo state adds a party heal through the controller before the dance
			// plays.
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.finalDancePenelo))
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetDanceHeal();
			}
			// Only the sword family gets "_w08". Dance body ids carry no "_Control" suffix.
			string weaponSuffix = "_w99";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weaponSuffix = "_w08";
				break;
			}
			string danceName;
			string bodyId;
			if (roll < 50)
			{
				danceName = "ウィークポルカ";
				bodyId = "AbiStart_Com_022_00" + weaponSuffix;
				mJobSkillType = 1;
			}
			else if (roll < 75)
			{
				danceName = "ドレインサンバ";
				bodyId = "AbiStart_Com_022_01" + weaponSuffix;
				mJobSkillType = 2;
			}
			else
			{
				danceName = "剣の舞";
				bodyId = "AbiStart_Com_022_02" + weaponSuffix;
				// Only the third dance raises strRate, to param2.
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param2;
				mJobSkillType = 3;
			}
			MsgWindow.SetMessage(danceName, MsgWindow.ePriority.jobSkill, true, 0, 60);
			SetSkillNormalDamage(0);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkill = true;
			mIsSkillAct = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			// strRate is cleared after every dance, once the damage has been computed.
			GameResData.player[mId].skillBonus.strRate = 0;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s053_EncoreDance:
		{
			if (!BreakGauge.IsBreakActive(true))
			{
				return;
			}
			// The dance is read from the persisted jobSkillRand table at the current offset.
			// Values above 2 wrap modulo 3, so 4 becomes 1.
			int jobSkillRandOfs = QuestResData.resumeBattle.jobSkillRandOfs;
			int dance = QuestResData.resumeBattle.jobSkillRand[mId][jobSkillRandOfs];
			if (dance > 2)
			{
				dance %= 3;
			}
			// Debuff slot 105 is cleared on the first attack, so a stale encore state is not
			// carried into it.
			if (IsAttackFirst())
			{
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(105);
			}
			PlayerCharaDebuffController.DebuffData debuffDataOne = GetDebuffDataOne(Define.eStateEffectId.encoreDance);
			// A live encoreDance debuff replays its stored dance (option) and counts up its turn.
			// When the turn reaches param5 the debuff is cleared; otherwise it is rewritten. With
			// param5 = 3, turn 1 becomes 2 and is rewritten, and the next time 2 becomes 3 and is
			// cleared. With no debuff, a new one starts at turn 1 holding the chosen dance.
			if (debuffDataOne.isActive)
			{
				debuffDataOne.turn++;
				dance = debuffDataOne.option;
				if (debuffDataOne.turn >= GameResData.player[mId].skillData.param5)
				{
					gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(105);
				}
				else
				{
					SetDebuffState(Define.eStateEffectId.encoreDance, debuffDataOne.turn, 10, -2, dance);
				}
			}
			else
			{
				SetDebuffState(Define.eStateEffectId.encoreDance, 1, 0, -2, dance);
			}
			SetJobSkillName(true);
			string bodyId = string.Empty;
			string weaponSuffix = "_w99";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weaponSuffix = "_w08";
				break;
			}
			string danceName;
			if (dance == 0)
			{
				danceName = "ウィークダンス";
				bodyId = "AbiStart_Com_053_00" + weaponSuffix;
			}
			else if (dance == 1)
			{
				danceName = "ドレインダンス";
				bodyId = "AbiStart_Com_053_01" + weaponSuffix;
			}
			else
			{
				danceName = "アタックダンス";
				bodyId = "AbiStart_Com_053_02" + weaponSuffix;
				// The attack dance uses strRate param0. If param1 is above 9999, the excess is
				// added to the damage limit, so a limit of 9999 with param1 = 15000 becomes 15000.
				// The original limit is restored after slot 0 is computed.
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
				int damageLimit = GameResData.player[mId].damageLimit;
				if (GameResData.player[mId].skillData.param1 > 9999)
				{
					damageLimit += GameResData.player[mId].skillData.param1 - 9999;
				}
				SetDamageLimit(damageLimit);
			}
			MsgWindow.SetMessage(danceName, MsgWindow.ePriority.jobSkill, true, 0, 60);
			SetSkillNormalDamage(0);
			if (dance == 2)
			{
				SetDamageLimit(GameResData.player[mId].damageLimit);
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkill = true;
			mIsSkillAct = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetExaSkillId();
			mTagDebuffId = 0;
			// The consumed entry is refilled with a new roll of 0..2, and the offset alternates 0,
			// 1, 0, 1, so two dances per character are kept ahead in the persisted state.
			QuestResData.resumeBattle.jobSkillRand[mId][jobSkillRandOfs] = Random.Range(0, 3);
			QuestResData.resumeBattle.jobSkillRandOfs++;
			if (QuestResData.resumeBattle.jobSkillRandOfs > 1)
			{
				QuestResData.resumeBattle.jobSkillRandOfs = 0;
			}
			break;
		}
		case Define.eSkill.s023_MagicSword:
		{
			// strRate is cleared first. Any of the four party element-add states then blocks Magic
			// Sword.
			GameResData.player[mId].skillBonus.strRate = 0;
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fireAddParty) || AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.darkAddParty) || AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.saintAddParty) || AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.windAddParty))
			{
				return;
			}
			// If SetSkillNormalDamage reports failure, the action ends without an animation.
			if (!SetSkillNormalDamage(0))
			{
				gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
				return;
			}
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.sword:
				weapon = "w00";
				break;
			}
			SetJobSkillName(true);
			// The current mMagicSwordId, padded to two digits, picks the animation variant.
			string bodyId = "AbiStart_Com_023_" + mMagicSwordId.ToString("00") + "_" + weapon + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkillEnd = true;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s027_Decapitate:
		{
			// This fires only on the last attack while break is active. mIsSkillReq is cleared
			// when it fires.
			if (!mIsAttackLast || !BreakGauge.IsBreakActive(true))
			{
				return;
			}
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weapon = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_027_" + weapon + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkillAct = true;
			mIsSkillReq = false;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s050_FullPower:
		{
			// A failed gate resets skillQuest to 0, so the stage sequence starts again from the
			// beginning.
			if (!mIsAttackLast || !BreakGauge.IsBreakActive(true))
			{
				GameResData.player[mId].skillBonus.skillQuest = 0;
				return;
			}
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weapon = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			// skillQuest counts up and is capped at the number of table entries. With three
			// entries, a fourth use stays at stage 3.
			int stageCount = MasterData.UnitJobSkillFullPowerData.Count;
			GameResData.player[mId].skillBonus.skillQuest++;
			if (GameResData.player[mId].skillBonus.skillQuest > stageCount)
			{
				GameResData.player[mId].skillBonus.skillQuest = stageCount;
			}
			int key = 0;
			int found = 0;
			// The loop scans integer keys from 0 upward, counting only keys that exist. It stops
			// at the entry whose Id equals skillQuest, or after stageCount entries. A match sets
			// strRate and overwrites skillData.param3 with that entry's LimitBreak. That param3
			// value is not restored in this method.
			while (found < stageCount)
			{
				if (MasterData.UnitJobSkillFullPowerData.ContainsKey(key))
				{
					m_unit_job_skill_full_power m_unit_job_skill_full_power = MasterData.UnitJobSkillFullPowerData[key];
					if (GameResData.player[mId].skillBonus.skillQuest == m_unit_job_skill_full_power.Id)
					{
						GameResData.player[mId].skillBonus.strRate = m_unit_job_skill_full_power.Param;
						GameResData.player[mId].skillData.param3 = m_unit_job_skill_full_power.LimitBreak;
						break;
					}
					found++;
				}
				key++;
			}
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetJobSkillName(true);
			int stage = GameResData.player[mId].skillBonus.skillQuest;
			string bodyId = string.Empty;
			// The stage is not padded: stage 3 with a sword gives
			// "AbiStart_Com_050_3_w00_Control".
			bodyId = "AbiStart_Com_050" + "_" + stage.ToString() + "_" + weapon + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkillAct = true;
			mIsSkillReq = false;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s032_Throw:
		{
			// Criticals are recomputed without the skill first, and damageRate is cleared. Throw
			// fires only if that attack is critical, after which the critical is recomputed for
			// the skill.
			UpdateCritical(false, false);
			GameResData.player[mId].skillBonus.damageRate = 0;
			if (!DamageController.IsCritical(gameObject, gobjTargetObject))
			{
				return;
			}
			UpdateCritical(true, true);
			// The throw id picks both the UnitThrowData name shown in the message and the
			// animation variant.
			mJobSkillType = GetThrowId();
			string throwName = MasterData.UnitThrowData[mJobSkillType].Name;
			int flyBonus = GameResData.player[mId].flyBonus;
			GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			// Throw type 2 marks the status as a skill element with skillAttribute[0] = 1. Other
			// types use the fly attribute. When the main weapon's attrFly is negative and
			// fervidBlaser is off, flyBonus rises by 1 for this calculation only.
			if (mJobSkillType == 2)
			{
				status.isSkillElement = true;
				status.skillAttribute[0] = 1;
			}
			else
			{
				bool isFervidBlaser = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fervidBlaser);
				if (GameResData.player[mId].equipMainWeapon.attrFly < 0 && !isFervidBlaser)
				{
					SetFlyBonus(1 + flyBonus);
				}
				status.skillAttrFly = true;
			}
			// The changed status must be written before SetSkillNormalDamage so the calculation
			// sees it. It is cleared and written again afterwards.
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			SetSkillNormalDamage(0);
			// For job id 407 with magic damage type, the throw also adds one to that character's
			// premCount.
			if (GameResData.player[mId].jobId == 407 && GameResData.player[mId].damageType == Define.eDamageType.magic)
			{
				QuestResData.resumeBattle.premCount[mId]++;
			}
			if (GameResData.player[mId].equipMainWeapon.attrFly < 0)
			{
				SetFlyBonus(flyBonus);
			}
			status.skillAttribute[0] = 0;
			status.skillAttrFly = false;
			status.isSkillElement = false;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			// Throw type 3 also applies a -20 damage rate to the target enemy.
			if (mJobSkillType == 3)
			{
				gobjTargetObject.GetComponent<Enemy>().SetDamageRate(-20f);
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_032_0" + mJobSkillType.ToString() + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			MsgWindow.SetMessage(throwName, MsgWindow.ePriority.jobSkill, true, 0, 60);
			// Slot 0 is forced to show as critical, matching the gate above.
			mDamageParam[0].isCritical = true;
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkillEnd = true;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s038_Dark:
		{
			if (BreakGauge.GetBreakGaugeNum(true) < GameResData.player[mId].skillData.param2)
			{
				return;
			}
			// param1 is a percentage of HP: 30 becomes 0.3, and the skill fires only when the HP
			// rate is strictly above it. A max HP below 10 also blocks it.
			float minHpRate = (float)GameResData.player[mId].skillData.param1 / 100f;
			int maxHp = HpController.GetMaxHp();
			if (maxHp < 10)
			{
				return;
			}
			float hpRate = HpController.GetHpRate();
			if (hpRate <= minHpRate)
			{
				return;
			}
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetJobSkillName(true);
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weapon = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_038_" + weapon + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			mIsSkillEnd = true;
			SetExaSkillId();
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			break;
		}
		case Define.eSkill.s039_ShadowAlterEgo:
		{
			// skillQuest must be at least 1. animIndex is skillQuest - 1, so skillQuest 2 with
			// weaponType 5 gives "AbiStart_Com_039_01_w05_Control".
			if (GameResData.player[mId].skillBonus.skillQuest <= 0)
			{
				return;
			}
			int animIndex = GameResData.player[mId].skillBonus.skillQuest - 1;
			int weaponType = GameResData.player[mId].weaponType;
			string bodyId = "AbiStart_Com_039_" + animIndex.ToString("00") + "_w" + weaponType.ToString("00") + "_Control";
			EnableShadowAlterEgo(false);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			// Slot 0 is computed before strRate is set to param0, so it uses whatever strRate
			// already holds. Slot 1 and, from animIndex 1 on, slot 2 use param0.
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			if (animIndex >= 0)
			{
				SetSkillNormalDamage(1, false, true);
			}
			if (animIndex >= 1)
			{
				SetSkillNormalDamage(2, false, true);
			}
			GameResData.player[mId].skillBonus.strRate = 0;
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			mIsSkillEnd = true;
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			break;
		}
		case Define.eSkill.s041_ShootOverlaid:
		{
			// SetTarget(null) chooses the target. If there is still none, the skill does not fire.
			SetTarget(null);
			if (gobjTargetObject == null)
			{
				return;
			}
			int shootOverlaidNum = gobjTargetObject.GetComponent<Enemy>().GetShootOverlaidNum();
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			// The overlay count picks the rate: 0 uses param0, 1 uses param1, and 2 or more uses
			// param2. The count is clamped to 2 for the body id, so 5 gives "02".
			if (shootOverlaidNum == 1)
			{
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param1;
			}
			else if (shootOverlaidNum >= 2)
			{
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param2;
				shootOverlaidNum = 2;
			}
			SetSkillNormalDamage(0, false, true);
			SetJobSkillName(true);
			string weapon;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				// Unlike most maps here, unlisted weapons use their own padded weaponType value
				// instead of "w99".
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.sword:
				weapon = "w00";
				break;
			case Define.eWeaponType.rod:
			case Define.eWeaponType.cane:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_041_" + shootOverlaidNum.ToString("00") + "_" + weapon + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			mIsSkillEnd = true;
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s045_Sange:
		{
			if (!BreakGauge.IsBreakActive(true))
			{
				return;
			}
			mIsCritical = false;
			// The animation step is skillPlayCnt + 1, so a count of 0 gives
			// "AbiStart_Com_045_01_Control". This branch does not increment skillPlayCnt.
			int animIndex = GameResData.player[mId].skillBonus.skillPlayCnt + 1;
			string bodyId = "AbiStart_Com_045_" + animIndex.ToString("00") + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, bodyId, Vector3.zero, Vector3.zero, false, false, true);
			SetJobSkillName(true);
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			int flyBonus = GameResData.player[mId].flyBonus;
			bool isFervidBlaser = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fervidBlaser);
			// Same temporary fly handling as Throw: the bonus is raised for slot 0 only, and the
			// status flag is set and then cleared around the calculation.
			if (GameResData.player[mId].equipMainWeapon.attrFly < 0 && !isFervidBlaser)
			{
				SetFlyBonus(1 + flyBonus);
			}
			status.skillAttrFly = true;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			SetSkillNormalDamage(0);
			if (GameResData.player[mId].equipMainWeapon.attrFly < 0)
			{
				SetFlyBonus(flyBonus);
			}
			status.skillAttrFly = false;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
			// mIsCritical reflects whether slot 0 was critical.
			if (mDamageParam[0].isCritical)
			{
				mIsCritical = true;
			}
			if (GameResData.player[mId].jobId == 407 && GameResData.player[mId].damageType == Define.eDamageType.magic)
			{
				QuestResData.resumeBattle.premCount[mId]++;
			}
			mAttackCnt = 0;
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			mIsSkillEnd = true;
			break;
		}
		case Define.eSkill.s048_Meikyo:
		{
			mIsCritical = false;
			// param1 is a percentage compared with the break gauge component's count, so 50 means
			// 0.5. If the gate fails, the branch breaks instead of returning, so the belt check at
			// the end still runs.
			float b = (float)GameResData.player[mId].skillData.param1 / 100f;
			if (mIsAttackLast && gobjBreakGauge.GetComponent<BreakGauge>().GetGaugeNum(true) >= b)
			{
				string weapon;
				// Shuriken, blitzball and boomerang fall to "w99" here.
				switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
				{
				default:
					weapon = "w99";
					break;
				case Define.eWeaponType.sword:
				case Define.eWeaponType.knightSword:
				case Define.eWeaponType.dagger:
				case Define.eWeaponType.katana:
				case Define.eWeaponType.axe:
					weapon = "w09";
					break;
				case Define.eWeaponType.spear:
					weapon = "w01";
					break;
				case Define.eWeaponType.nail:
					weapon = "w05";
					break;
				case Define.eWeaponType.cane:
				case Define.eWeaponType.rod:
					weapon = "w03";
					break;
				}
				string value = "AbiStart_Com_048_" + weapon + "_Control";
				gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, value, Vector3.zero, Vector3.zero, false, false, true);
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
				SetSkillNormalDamage(0);
				SetSkillNormalDamage(1, false, true);
				SetJobSkillName(true, "燕返し");
				GameResData.player[mId].skillBonus.strRate = 0;
				mAttackCnt = 0;
				HideChara();
				mIsAnimDefault = true;
				mIsSkillAct = true;
				mIsSkill = true;
				mIsSkillEnd = true;
				gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			}
			break;
		}
		case Define.eSkill.s054_LightningStorm:
		{
			// Lightning Storm needs either an active break or the chargeAttack buff.
			if (!BreakGauge.IsBreakActive(true) && !IsSetBuff(Define.eStateEffectId.chargeAttack))
			{
				return;
			}
			string weapon = "w01";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
				weapon = "w00";
				break;
			case Define.eWeaponType.spear:
				weapon = "w01";
				break;
			case Define.eWeaponType.cane:
				weapon = "w03";
				break;
			case Define.eWeaponType.nail:
				weapon = "w05";
				break;
			case Define.eWeaponType.knightSword:
				weapon = "w07";
				break;
			case Define.eWeaponType.dagger:
				weapon = "w08";
				break;
			case Define.eWeaponType.katana:
				weapon = "w09";
				break;
			case Define.eWeaponType.axe:
				weapon = "w10";
				break;
			case Define.eWeaponType.rod:
				weapon = "w11";
				break;
			default:
				weapon = "w99";
				break;
			}
			// Job id 487 always uses "w99".
			if (GameResData.player[mId].jobId == 487)
			{
				weapon = "w99";
			}
			// The stage defaults to 0. LightningStorm1 on the target sets it to 2. LightningStorm0
			// is checked last, so it gives 1 even when both debuffs are present. The stage indexes
			// the master table for strRate and for the LimitBreak copied into param3.
			int stormStage = 0;
			SetTarget(null);
			if (gobjTargetObject.GetComponent<Enemy>().GetDebuffData(EnemyDebuffIcon.eType.LightningStorm1).isSet)
			{
				stormStage = 2;
			}
			if (gobjTargetObject.GetComponent<Enemy>().GetDebuffData(EnemyDebuffIcon.eType.LightningStorm0).isSet)
			{
				stormStage = 1;
			}
			m_unit_job_skill_lightningstorm m_unit_job_skill_lightningstorm = MasterData.UnitJobSkillLightningStormData[stormStage];
			GameResData.player[mId].skillBonus.strRate = m_unit_job_skill_lightningstorm.Param;
			// The damage slot follows mTagCnt, shifted by one when it is non-zero: 0 stays 0, and
			// 2 becomes 3.
			mAttackCnt = mTagCnt;
			if (mAttackCnt > 0)
			{
				mAttackCnt++;
			}
			GameResData.player[mId].skillData.param3 = m_unit_job_skill_lightningstorm.LimitBreak;
			SetSkillNormalDamage(mAttackCnt, false, true);
			GameResData.player[mId].skillBonus.strRate = 0;
			string value = "AbiStart_Com_054_" + stormStage.ToString("00") + "_" + weapon + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, value, Vector3.zero, Vector3.zero, false, false, true);
			SetJobSkillName(true, "追撃");
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			break;
		}
		case Define.eSkill.s055_WaveShock:
		{
			// Wave Shock fires only on an attack that is not the last one, and only while the
			// waveShock buff is set.
			if (mIsAttackLast || !IsSetBuff(Define.eStateEffectId.waveShock))
			{
				return;
			}
			string weapon = "w00";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				weapon = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.sword:
				weapon = "w00";
				break;
			case Define.eWeaponType.rod:
			case Define.eWeaponType.cane:
				weapon = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				weapon = "w18";
				break;
			}
			if (GameResData.player[mId].jobId == 92)
			{
				weapon = "w17";
			}
			// The buff's data supplies strRate (param0), a skill damage limit (option) and the
			// turn used in the body id.
			PlayerCharaDebuffController.DebuffData dataOne = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.waveShock);
			int turn = dataOne.turn;
			SetJobSkillName(true);
			GameResData.player[mId].skillBonus.strRate = dataOne.param0;
			int damageLimit = GameResData.player[mId].damageLimit;
			int skillDamageLimit = dataOne.option;
			// When both limits exceed 9999, the character's excess is added. With option 20000 and
			// damageLimit 15000, the result is 26000. The support memoria bonus is added next, and
			// a total of 0 falls back to the character's own limit.
			if (skillDamageLimit > 9999 && damageLimit > 9999)
			{
				skillDamageLimit += damageLimit - 9999;
			}
			skillDamageLimit += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(GameResData.player[mId].skillData.id);
			if (skillDamageLimit == 0)
			{
				skillDamageLimit = damageLimit;
			}
			// The ignored damage type and the raised limit apply only to slot 0. Both are restored
			// afterwards, and the buff is consumed by resetting slot 115 and hiding its effect.
			SetDamageType(Define.eDamageType.ignored);
			SetDamageLimit(skillDamageLimit);
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(115);
			EnableWaveShockEffect(false);
			SetDamageLimit(damageLimit);
			SetDamageType(mBaseDamageType);
			// The turn is not padded: turn 3 with a sword gives "AbiStart_Com_055_3_w00_Control".
			string value = "AbiStart_Com_055_" + turn.ToString("0") + "_" + weapon + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, value, Vector3.zero, Vector3.zero, false, false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			break;
		}
		case Define.eSkill.s057_ReleaseOfAnger:
		{
			if (!IsSetBuff(Define.eStateEffectId.releaseOfAnger))
			{
				return;
			}
			Define.eMemento type = QuestResData.memento.type;
			// Only memento type 0 or wisdom may use this skill.
			if (type != 0 && type != Define.eMemento.wisdom)
			{
				return;
			}
			string weapon = string.Empty;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				weapon = "w00";
				break;
			case Define.eWeaponType.spear:
				weapon = "w01";
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				weapon = "w03";
				break;
			case Define.eWeaponType.axe:
				weapon = "w10";
				break;
			default:
				weapon = "w99";
				break;
			}
			int damageLimit = GameResData.player[mId].damageLimit;
			int skillDamageLimit = GameResData.player[mId].skillData.param5;
			int animIndex = 0;
			// With no memento, strRate becomes param1 and param5 becomes the limit, extended like
			// Wave Shock. Wisdom uses param2 and keeps the character's limit.
			switch (type)
			{
			case Define.eMemento.none:
				animIndex = 0;
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param1;
				if (skillDamageLimit > 9999 && damageLimit > 9999)
				{
					skillDamageLimit += damageLimit - 9999;
				}
				skillDamageLimit += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(GameResData.player[mId].skillData.id);
				if (skillDamageLimit == 0)
				{
					skillDamageLimit = damageLimit;
				}
				SetDamageLimit(skillDamageLimit);
				break;
			case Define.eMemento.wisdom:
				animIndex = 1;
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param2;
				break;
			}
			SetJobSkillName(true);
			string value = "AbiStart_Com_057_" + animIndex.ToString("0") + "_" + weapon + "_Control";
			// The skill id is passed as the literal 57 rather than through the enum cast.
			gobjJobSkill.GetComponent<JobSkillController>().Set(57, value, Vector3.zero, Vector3.zero, false, false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			// Damage is computed in this method only for the no-memento case, after
			// PlaySkillAbility. A param3 other than 1 passes all = true, and the character's limit
			// is restored right after.
			if (type == Define.eMemento.none)
			{
				bool all = GameResData.player[mId].skillData.param3 != 1;
				SetSkillNormalDamage(0, all, false, true);
				SetDamageLimit(damageLimit);
			}
			UpdateReleaseOfAnger(false);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			break;
		}
		// Unhandled skills return here and never reach the belt check.
		default:
			return;
		}
		// The belt update runs for every branch that completes, except Sange.
		if (IsHumbaverBelt() && skill != Define.eSkill.s045_Sange)
		{
			mIsUpdateHumbaver = true;
		}
	}
}
