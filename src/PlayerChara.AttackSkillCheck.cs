using UnityEngine;
using UnityEngine.SocialPlatforms;

public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// This method runs after an attack and decides whether the member's job skill fires. Each case
	/// either returns without effect or sets up the animation, damage and state flags for that
	/// skill.
	/// </summary>
	private void AttackSkillCheck(Define.eSkill skill)
	{
		// Only the member's own job skill can fire.
		if (skill != (Define.eSkill)GameResData.player[mId].skillData.id)
		{
			return;
		}
		// These are reset before any early exit, so a skill that does not fire leaves them
		// cleared.
		mSkillSetCnt = 0f;
		mIsSkillAct = false;
		mIsMultiTarget = false;
		mAttackCnt = 0;
		// With no enemies left, the action ends instead of starting a skill with nothing to hit.
		if (BattleCommon.GetEnemyObjects(true) == null)
		{
			gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
			return;
		}
		// This is set before the switch, so it stays set even when the case then returns.
		if (!BreakGauge.IsBreakActive())
		{
			mIsMoruboruSkip = true;
		}
		switch (skill)
		{
		case Define.eSkill.s013_Jump:
		{
			string text = "AbiStart_Com_013_w01_Control";
			// Weapon type 1 selects the w01 animation. Every other type uses w00.
			if (GameResData.player[mId].weaponType != 1)
			{
				text = "AbiStart_Com_013_w00_Control";
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, text, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkillAct = true;
			mIsSkillEnd = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			SetArousalActive(false);
			mIsTurnEndJs = true;
			break;
		}
		case Define.eSkill.s006_Holy:
		case Define.eSkill.s008_Flare:
			PlayJobSkillAbility(skill);
			break;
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
		case Define.eSkill.s021_Bahamut:
			// The gauge must be at least param2, and the skill has fired fewer than param1 times.
			// With param1 = 2 it fires at most twice, because the count is raised only after it
			// launches.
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
			GameResData.player[mId].skillBonus.skillPlayCnt++;
			SetExaSkillId();
			break;
		case Define.eSkill.s052_NeoBahamut:
			// This skill does not fire again while the neoBahamut buff is already present.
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
			// strRate is not restored in this case, so param0 stays in place after the hit.
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			SetJobSkillName(true);
			string text3;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				text3 = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.axe:
				text3 = "w09";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.throwing:
				// These weapons use their own type number, two digits wide, so type 5 gives "w05".
				text3 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				text3 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				text3 = "w18";
				break;
			}
			// Jobs 42 and 487 use the w23 animation whatever the weapon.
			if (GameResData.player[mId].jobId == 42 || GameResData.player[mId].jobId == 487)
			{
				text3 = "w23";
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_011_" + text3 + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			mIsMultiResult = true;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s031_OverRush:
		{
			// The memento, gauge and use-count limits apply only when neither the blowOfAkatsuki
			// state nor the chargeAttack buff is present. Otherwise the skill fires
			// unconditionally.
			if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.blowOfAkatsuki) && !IsSetBuff(Define.eStateEffectId.chargeAttack))
			{
				if (QuestResData.memento.type != 0)
				{
					return;
				}
				if (BreakGauge.GetBreakGaugeNum(true) < GameResData.player[mId].skillData.param2 || GameResData.player[mId].skillBonus.skillPlayCnt >= GameResData.player[mId].skillData.param1)
				{
					return;
				}
			}
			// strRate is saved and restored around the damage calculation, so param0 applies only
			// to this hit.
			int strRate = GameResData.player[mId].skillBonus.strRate;
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			SetJobSkillName(true);
			GameResData.player[mId].skillBonus.strRate = strRate;
			Vector3 localPosition = gobjTargetObject.transform.localPosition;
			GameResData.CharaStatus status = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus();
			// Size 1 raises the effect by 64 and size 2 by 96. Other sizes keep the target's own
			// height.
			switch (status.gsize)
			{
			case 1:
				localPosition.y += 64f;
				break;
			case 2:
				localPosition.y += 96f;
				break;
			}
			string text2;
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
				text2 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				text2 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				text2 = "w18";
				break;
			default:
				text2 = "w99";
				break;
			}
			if (GameResData.player[mId].jobId == 92)
			{
				text2 = "w17";
			}
			// This effect uses the "Abi_" prefix and is placed at the target position, unlike the
			// other skills, which start at the origin.
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "Abi_Com_031_" + text2 + "_Control", localPosition, Vector3.zero, false, false, true);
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
			// All nine skill target slots are cleared before new hits are set.
			for (int i = 0; i < 9; i++)
			{
				gobjSkillTarget[i] = null;
			}
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			SetSkillNormalDamage(1, true);
			int num = GameResData.player[mId].skillData.param1;
			int num2 = GameResData.player[mId].skillData.param2;
			int num3 = GameResData.player[mId].skillData.param3;
			// Weights param1, param2 and param3 pick one of three variants. Unity's integer
			// Random.Range excludes its upper bound, so the roll is 0..total-1. With 30/30/40 the
			// roll is 0..99: 0..30 gives variant 00, 31..60 gives 01, 61..99 gives 02. A total of
			// 0 always gives variant 00.
			int num4 = num + num2 + num3;
			int num5 = 0;
			if (num4 > 0)
			{
				num5 = Random.Range(0, num4);
			}
			string empty = string.Empty;
			int disturbanceId = gobjJobSkill.GetComponent<JobSkillController>().GetDisturbanceId(mId);
			if (num5 <= num)
			{
				empty = "AbiStart_Com_014_00_w" + disturbanceId.ToString("00") + "_Control";
			}
			else if (num5 <= num + num2)
			{
				empty = "AbiStart_Com_014_01_w" + disturbanceId.ToString("00") + "_Control";
				SetSkillNormalDamage(2, true);
			}
			else
			{
				empty = "AbiStart_Com_014_02_w" + disturbanceId.ToString("00") + "_Control";
				SetSkillNormalDamage(2, true);
				SetSkillNormalDamage(3, true);
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, empty, Vector3.zero, Vector3.zero, false, false, true);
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
		case Define.eSkill.s018_DarkSword:
		{
			string empty2;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty2 = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				empty2 = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				empty2 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				empty2 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				empty2 = "w18";
				break;
			}
			SetSkillDark(Define.eSkill.s018_DarkSword, empty2);
			break;
		}
		case Define.eSkill.s033_Mystery:
		{
			string empty3;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty3 = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.axe:
				empty3 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				empty3 = "w03";
				break;
			}
			SetSkillDark(Define.eSkill.s033_Mystery, empty3);
			break;
		}
		case Define.eSkill.s022_Dance:
		{
			// Rolls run 0..99. Below 25 no dance plays and the action ends. 25..49 gives dance 1,
			// 50..74 dance 2, and 75 or more dance 3. The sensualDance state forces 100, which
			// always gives dance 3.
			int num7 = Random.Range(0, 100);
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.sensualDance))
			{
				num7 = 100;
			}
			if (num7 < 25)
			{
				gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
				mJobSkillType = 0;
				return;
			}
			SetJobSkillName(true);
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.finalDancePenelo))
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetDanceHeal();
			}
			string text4 = "_w99";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				text4 = "_w08";
				break;
			}
			string value2;
			string text5;
			if (num7 < 50)
			{
				value2 = "ウィークポルカ";
				text5 = "AbiStart_Com_022_00" + text4;
				mJobSkillType = 1;
			}
			else if (num7 < 75)
			{
				value2 = "ドレインサンバ";
				text5 = "AbiStart_Com_022_01" + text4;
				mJobSkillType = 2;
			}
			else
			{
				value2 = "剣の舞";
				text5 = "AbiStart_Com_022_02" + text4;
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param2;
				mJobSkillType = 3;
			}
			MsgWindow.SetMessage(value2, MsgWindow.ePriority.jobSkill, true, 0, 60);
			SetSkillNormalDamage(0);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, text5, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkill = true;
			mIsSkillAct = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			// strRate is cleared after the skill is set up, so param2 applies only to the dance
			// damage.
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
			int jobSkillRandOfs = QuestResData.resumeBattle.jobSkillRandOfs;
			// The dance pick is rolled ahead of time and kept in resumeBattle, so a resumed battle
			// plays the same dance. Values above 2 are folded into 0..2 with %3.
			int num12 = QuestResData.resumeBattle.jobSkillRand[mId][jobSkillRandOfs];
			if (num12 > 2)
			{
				num12 %= 3;
			}
			if (IsAttackFirst())
			{
				// The first attack of a turn clears any leftover encore debuff, so it starts
				// fresh.
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(105);
			}
			PlayerCharaDebuffController.DebuffData debuffDataOne = GetDebuffDataOne(Define.eStateEffectId.encoreDance);
			// While the encore debuff is active, the earlier pick stored in its option is reused
			// and the turn count advances. Once the count reaches param5 the debuff is cleared,
			// and the next firing rolls afresh.
			if (debuffDataOne.isActive)
			{
				debuffDataOne.turn++;
				num12 = debuffDataOne.option;
				if (debuffDataOne.turn >= GameResData.player[mId].skillData.param5)
				{
					gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(105);
				}
				else
				{
					SetDebuffState(Define.eStateEffectId.encoreDance, debuffDataOne.turn, 10, -2, num12);
				}
			}
			else
			{
				SetDebuffState(Define.eStateEffectId.encoreDance, 1, 0, -2, num12);
			}
			SetJobSkillName(true);
			string empty4 = string.Empty;
			string value3 = "_w99";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				value3 = "_w08";
				break;
			}
			string value4;
			if (num12 == 0)
			{
				value4 = "ウィークダンス";
				empty4 = "AbiStart_Com_053_00" + value3;
			}
			else if (num12 == 1)
			{
				value4 = "ドレインダンス";
				empty4 = "AbiStart_Com_053_01" + value3;
			}
			else
			{
				value4 = "アタックダンス";
				empty4 = "AbiStart_Com_053_02" + value3;
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
				int num13 = GameResData.player[mId].damageLimit;
				// A param1 above 9999 raises the cap by the excess. With param1 = 12000 the cap
				// becomes damageLimit + 2001. The cap is put back after the damage is computed.
				if (GameResData.player[mId].skillData.param1 > 9999)
				{
					num13 += GameResData.player[mId].skillData.param1 - 9999;
				}
				SetDamageLimit(num13);
			}
			MsgWindow.SetMessage(value4, MsgWindow.ePriority.jobSkill, true, 0, 60);
			SetSkillNormalDamage(0);
			if (num12 == 2)
			{
				SetDamageLimit(GameResData.player[mId].damageLimit);
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, empty4, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkill = true;
			mIsSkillAct = true;
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetExaSkillId();
			mTagDebuffId = 0;
			// The slot just read gets a new roll for a later firing. The offset then alternates
			// between 0 and 1, so only two slots per member are used.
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
			GameResData.player[mId].skillBonus.strRate = 0;
			// This case returns without ending the action while any party element-add state is
			// active. The strRate is already cleared before the check.
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fireAddParty) || AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.darkAddParty) || AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.saintAddParty) || AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.windAddParty))
			{
				return;
			}
			// If no damage could be set, the action ends here instead of playing the skill.
			if (!SetSkillNormalDamage(0))
			{
				gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
				return;
			}
			string empty5;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty5 = "w99";
				break;
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
			case Define.eWeaponType.sword:
				empty5 = "w00";
				break;
			}
			SetJobSkillName(true);
			string text7 = "AbiStart_Com_023_" + mMagicSwordId.ToString("00") + "_" + empty5 + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, text7, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkillEnd = true;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s027_Decapitate:
		{
			// Fires only on the last attack and only while a break is active.
			if (!mIsAttackLast || !BreakGauge.IsBreakActive(true))
			{
				return;
			}
			string empty6;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty6 = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				empty6 = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				empty6 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				empty6 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				empty6 = "w18";
				break;
			}
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_027_" + empty6 + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkillAct = true;
			mIsSkillReq = false;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s050_FullPower:
		{
			if (!mIsAttackLast || !BreakGauge.IsBreakActive(true))
			{
				GameResData.player[mId].skillBonus.skillQuest = 0;
				return;
			}
			string empty7;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty7 = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				empty7 = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				empty7 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				empty7 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				empty7 = "w18";
				break;
			}
			int num14 = MasterData.UnitJobSkillFullPowerData.Count;
			// The stage advances once per firing and stops at the table size. It returns to 0
			// whenever the skill does not fire.
			GameResData.player[mId].skillBonus.skillQuest++;
			if (GameResData.player[mId].skillBonus.skillQuest > num14)
			{
				GameResData.player[mId].skillBonus.skillQuest = num14;
			}
			int num15 = 0;
			int num16 = 0;
			// Keys are scanned upward from 0, and only keys that exist count toward the table
			// size. Gaps in the key range are skipped, not counted.
			while (num16 < num14)
			{
				if (MasterData.UnitJobSkillFullPowerData.ContainsKey(num15))
				{
					m_unit_job_skill_full_power m_unit_job_skill_full_power = MasterData.UnitJobSkillFullPowerData[num15];
					if (GameResData.player[mId].skillBonus.skillQuest == m_unit_job_skill_full_power.Id)
					{
						GameResData.player[mId].skillBonus.strRate = m_unit_job_skill_full_power.Param;
						// param3 keeps the stage's limit value after this call; it is not
						// restored.
						GameResData.player[mId].skillData.param3 = m_unit_job_skill_full_power.LimitBreak;
						break;
					}
					num16++;
				}
				num15++;
			}
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetJobSkillName(true);
			int num17 = GameResData.player[mId].skillBonus.skillQuest;
			string empty8 = string.Empty;
			// The stage number is written without padding, as in "AbiStart_Com_050_3_w00_Control".
			empty8 = "AbiStart_Com_050" + "_" + num17.ToString() + "_" + empty7 + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, empty8, Vector3.zero, Vector3.zero, false, false, true);
			HideChara();
			mIsSkillAct = true;
			mIsSkillReq = false;
			SetExaSkillId();
			break;
		}
		case Define.eSkill.s032_Throw:
		{
			// Throw fires only on a critical hit. The critical state is recomputed first and then
			// confirmed for the damage pass.
			UpdateCritical(false, false);
			GameResData.player[mId].skillBonus.damageRate = 0;
			if (!DamageController.IsCritical(gameObject, gobjTargetObject))
			{
				return;
			}
			UpdateCritical(true, true);
			mJobSkillType = GetThrowId();
			string text = MasterData.UnitThrowData[mJobSkillType].Name;
			int flyBonus = GameResData.player[mId].flyBonus;
			GameResData.CharaStatus status2 = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			// Throw type 2 attacks with element slot 1. Every other type attacks as fly and gets a
			// temporary fly bonus of +1, unless the weapon's fly value is non-negative or
			// fervidBlaser is active.
			if (mJobSkillType == 2)
			{
				status2.isSkillElement = true;
				status2.skillAttribute[0] = 1;
			}
			else
			{
				bool num6 = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fervidBlaser);
				if (GameResData.player[mId].equipMainWeapon.attrFly < 0 && !num6)
				{
					SetFlyBonus(1 + flyBonus);
				}
				status2.skillAttrFly = true;
			}
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status2);
			SetSkillNormalDamage(0);
			if (GameResData.player[mId].jobId == 407 && GameResData.player[mId].damageType == Define.eDamageType.magic)
			{
				// Job 407 dealing magic damage adds to its premCount each time the throw fires.
				QuestResData.resumeBattle.premCount[mId]++;
			}
			// The fly bonus and status flags are put back once damage is set, so they do not leak
			// into later attacks.
			if (GameResData.player[mId].equipMainWeapon.attrFly < 0)
			{
				SetFlyBonus(flyBonus);
			}
			status2.skillAttribute[0] = 0;
			status2.skillAttrFly = false;
			status2.isSkillElement = false;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status2);
			if (mJobSkillType == 3)
			{
				gobjTargetObject.GetComponent<Enemy>().SetDamageRate(-20f);
			}
			SetJobSkillName(true);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_032_0" + mJobSkillType.ToString() + "_Control", Vector3.zero, Vector3.zero, false, false, true);
			MsgWindow.SetMessage(text, MsgWindow.ePriority.jobSkill, true, 0, 60);
			// Whatever the damage pass decided, the throw hit is always shown as critical.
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
			// param1 is a percentage threshold. With 50, the skill fires only while the HP rate is
			// above 0.5. Members with max HP under 10 never trigger it.
			float num18 = (float)GameResData.player[mId].skillData.param1 / 100f;
			int maxHp = HpController.GetMaxHp();
			if (maxHp < 10)
			{
				return;
			}
			float hpRate = HpController.GetHpRate();
			if (hpRate <= num18)
			{
				return;
			}
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			SetJobSkillName(true);
			string empty9;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty9 = "w99";
				break;
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				empty9 = "w00";
				break;
			case Define.eWeaponType.spear:
			case Define.eWeaponType.nail:
			case Define.eWeaponType.axe:
				empty9 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				empty9 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				empty9 = "w18";
				break;
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_038_" + empty9 + "_Control", Vector3.zero, Vector3.zero, false, false, true);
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
			if (GameResData.player[mId].skillBonus.skillQuest <= 0)
			{
				return;
			}
			// A skillQuest of 1 selects animation 00 and adds hit 1. A value of 2 selects 01 and
			// adds hits 1 and 2.
			int num10 = GameResData.player[mId].skillBonus.skillQuest - 1;
			int num11 = GameResData.player[mId].weaponType;
			string empty = "AbiStart_Com_039_" + num10.ToString("00") + "_w" + num11.ToString("00") + "_Control";
			EnableShadowAlterEgo(false);
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, empty, Vector3.zero, Vector3.zero, false, false, true);
			// Hit 0 is computed with the current strRate. Only the extra hits use param0, so this
			// order matters.
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			if (num10 >= 0)
			{
				SetSkillNormalDamage(1, false, true);
			}
			if (num10 >= 1)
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
			SetTarget(null);
			if (gobjTargetObject == null)
			{
				return;
			}
			int shootOverlaidNum = gobjTargetObject.GetComponent<Enemy>().GetShootOverlaidNum();
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			// Overlap counts of 2 or more are clamped to 2, so the animation index stays 00..02
			// and param2 applies.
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
			string empty10;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty10 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.sword:
				empty10 = "w00";
				break;
			case Define.eWeaponType.rod:
			case Define.eWeaponType.cane:
				empty10 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				empty10 = "w18";
				break;
			}
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, "AbiStart_Com_041_" + shootOverlaidNum.ToString("00") + "_" + empty10 + "_Control", Vector3.zero, Vector3.zero, false, false, true);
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
			// The animation index is the current use count plus one, as in
			// "AbiStart_Com_045_01_Control" for the first use. The count is not incremented in
			// this case.
			int num9 = GameResData.player[mId].skillBonus.skillPlayCnt + 1;
			string text6 = "AbiStart_Com_045_" + num9.ToString("00") + "_Control";
			gobjJobSkill.GetComponent<JobSkillController>().Set((int)skill, text6, Vector3.zero, Vector3.zero, false, false, true);
			SetJobSkillName(true);
			GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
			GameResData.CharaStatus status3 = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			int flyBonus2 = GameResData.player[mId].flyBonus;
			bool num17 = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fervidBlaser);
			if (GameResData.player[mId].equipMainWeapon.attrFly < 0 && !num17)
			{
				SetFlyBonus(1 + flyBonus2);
			}
			status3.skillAttrFly = true;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status3);
			SetSkillNormalDamage(0);
			if (GameResData.player[mId].equipMainWeapon.attrFly < 0)
			{
				SetFlyBonus(flyBonus2);
			}
			status3.skillAttrFly = false;
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status3);
			// mIsCritical reflects only the critical result of hit 0.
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
			// param1 is a percentage compared against the gauge, so 80 needs a gauge of at least
			// 0.8. This case breaks without returning even when it does not fire, so it still
			// reaches the belt check below.
			float b = (float)GameResData.player[mId].skillData.param1 / 100f;
			if (mIsAttackLast && gobjBreakGauge.GetComponent<BreakGauge>().GetGaugeNum(true) >= b)
			{
				string text8;
				switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
				{
				default:
					text8 = "w99";
					break;
				case Define.eWeaponType.sword:
				case Define.eWeaponType.knightSword:
				case Define.eWeaponType.dagger:
				case Define.eWeaponType.katana:
				case Define.eWeaponType.axe:
					text8 = "w09";
					break;
				case Define.eWeaponType.spear:
					text8 = "w01";
					break;
				case Define.eWeaponType.nail:
					text8 = "w05";
					break;
				case Define.eWeaponType.cane:
				case Define.eWeaponType.rod:
					text8 = "w03";
					break;
				}
				string value = "AbiStart_Com_048_" + text8 + "_Control";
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
			if (!BreakGauge.IsBreakActive(true) && !IsSetBuff(Define.eStateEffectId.chargeAttack))
			{
				return;
			}
			string empty11 = "w01";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
				empty11 = "w00";
				break;
			case Define.eWeaponType.spear:
				empty11 = "w01";
				break;
			case Define.eWeaponType.cane:
				empty11 = "w03";
				break;
			case Define.eWeaponType.nail:
				empty11 = "w05";
				break;
			case Define.eWeaponType.knightSword:
				empty11 = "w07";
				break;
			case Define.eWeaponType.dagger:
				empty11 = "w08";
				break;
			case Define.eWeaponType.katana:
				empty11 = "w09";
				break;
			case Define.eWeaponType.axe:
				empty11 = "w10";
				break;
			case Define.eWeaponType.rod:
				empty11 = "w11";
				break;
			default:
				empty11 = "w99";
				break;
			}
			if (GameResData.player[mId].jobId == 487)
			{
				empty11 = "w99";
			}
			int stormStage = 0;
			SetTarget(null);
			// LightningStorm0 is checked after LightningStorm1, so it takes priority: stage 1 when
			// it is set, stage 2 when only LightningStorm1 is set, and stage 0 when neither is
			// set.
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
			// The hit index continues from the tag count plus one. mTagCnt 2 gives index 3, and 0
			// stays 0.
			mAttackCnt = mTagCnt;
			if (mAttackCnt > 0)
			{
				mAttackCnt++;
			}
			// param3 is overwritten with the stage's limit value and is not restored here.
			GameResData.player[mId].skillData.param3 = m_unit_job_skill_lightningstorm.LimitBreak;
			SetSkillNormalDamage(mAttackCnt, false, true);
			GameResData.player[mId].skillBonus.strRate = 0;
			string value = "AbiStart_Com_054_" + stormStage.ToString("00") + "_" + empty11 + "_Control";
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
			// Fires only on a non-last attack while the waveShock buff is present.
			if (mIsAttackLast || !IsSetBuff(Define.eStateEffectId.waveShock))
			{
				return;
			}
			string empty12 = "w00";
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			default:
				empty12 = "w" + GameResData.player[mId].weaponType.ToString("00");
				break;
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.sword:
				empty12 = "w00";
				break;
			case Define.eWeaponType.rod:
			case Define.eWeaponType.cane:
				empty12 = "w03";
				break;
			case Define.eWeaponType.shuriken:
			case Define.eWeaponType.blitzBall:
			case Define.eWeaponType.boomerang:
				empty12 = "w18";
				break;
			}
			if (GameResData.player[mId].jobId == 92)
			{
				empty12 = "w17";
			}
			PlayerCharaDebuffController.DebuffData dataOne = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.waveShock);
			// The turn is read before debuff 115 is reset below, because it selects the animation
			// variant.
			int turn = dataOne.turn;
			SetJobSkillName(true);
			GameResData.player[mId].skillBonus.strRate = dataOne.param0;
			int damageLimit = GameResData.player[mId].damageLimit;
			int num8 = dataOne.option;
			// The stored cap is raised by however far the member's own cap exceeds 9999. With
			// option 15000 and damageLimit 12000 it becomes 17999. If it still totals 0, the
			// member's own cap is used.
			if (num8 > 9999 && damageLimit > 9999)
			{
				num8 += damageLimit - 9999;
			}
			num8 += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(GameResData.player[mId].skillData.id);
			if (num8 == 0)
			{
				num8 = damageLimit;
			}
			// The damage type and cap are changed only for this hit. Both are restored right after
			// SetSkillNormalDamage.
			SetDamageType(Define.eDamageType.ignored);
			SetDamageLimit(num8);
			SetSkillNormalDamage(0);
			GameResData.player[mId].skillBonus.strRate = 0;
			// Firing consumes the waveShock debuff and hides its effect.
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset(115);
			EnableWaveShockEffect(false);
			SetDamageLimit(damageLimit);
			SetDamageType(mBaseDamageType);
			string value = "AbiStart_Com_055_" + turn.ToString("0") + "_" + empty12 + "_Control";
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
			// Only no memento or the wisdom memento allow this skill. Under wisdom, only strRate
			// changes and no damage is computed in this call.
			if (type != 0 && type != Define.eMemento.wisdom)
			{
				return;
			}
			string empty13 = string.Empty;
			switch ((Define.eWeaponType)GameResData.player[mId].weaponType)
			{
			case Define.eWeaponType.sword:
			case Define.eWeaponType.knightSword:
			case Define.eWeaponType.dagger:
			case Define.eWeaponType.katana:
				empty13 = "w00";
				break;
			case Define.eWeaponType.spear:
				empty13 = "w01";
				break;
			case Define.eWeaponType.cane:
			case Define.eWeaponType.rod:
				empty13 = "w03";
				break;
			case Define.eWeaponType.axe:
				empty13 = "w10";
				break;
			default:
				empty13 = "w99";
				break;
			}
			int damageLimit2 = GameResData.player[mId].damageLimit;
			int num19 = GameResData.player[mId].skillData.param5;
			int num20 = 0;
			switch (type)
			{
			case Define.eMemento.none:
				num20 = 0;
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param1;
				if (num19 > 9999 && damageLimit2 > 9999)
				{
					num19 += damageLimit2 - 9999;
				}
				num19 += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(GameResData.player[mId].skillData.id);
				if (num19 == 0)
				{
					num19 = damageLimit2;
				}
				SetDamageLimit(num19);
				break;
			case Define.eMemento.wisdom:
				num20 = 1;
				GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param2;
				break;
			}
			SetJobSkillName(true);
			string value = "AbiStart_Com_057_" + num20.ToString("0") + "_" + empty13 + "_Control";
			// The skill id is passed as the literal 57, not as (int)skill.
			gobjJobSkill.GetComponent<JobSkillController>().Set(57, value, Vector3.zero, Vector3.zero, false, false, true);
			gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
			if (type == Define.eMemento.none)
			{
				// A param3 of exactly 1 limits the damage to a single target. Any other value hits
				// all targets.
				bool all = GameResData.player[mId].skillData.param3 != 1;
				SetSkillNormalDamage(0, all, false, true);
				SetDamageLimit(damageLimit2);
			}
			UpdateReleaseOfAnger(false);
			HideChara();
			mIsAnimDefault = true;
			mIsSkillAct = true;
			mIsSkill = true;
			break;
		}
		default:
			return;
		}
		// The belt flag is set only when a case breaks, never on an early return, and never for
		// Sange.
		if (IsHumbaverBelt() && skill != Define.eSkill.s045_Sange)
		{
			mIsUpdateHumbaver = true;
		}
	}
}
