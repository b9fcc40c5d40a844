/*
 * Works out and applies a player character's premium-skill damage, and provides lookups into the
 * premium master tables. SetPremiumSkillDamage starts from the character's premium data and its
 * m_unit_premium_skill row. A long run of job-specific branches can then overwrite the effect
 * value, area, damage type or side state before the hit is applied: to a single target through
 * DamageController.CalcPremiumValue, or spread with SetSkillDamageAll. The table helpers walk
 * dictionaries keyed from 1 and return the first row for a character whose threshold is met,
 * falling back to 1 or null. PlayNocturne picks one skill row by a stored roll and applies it the
 * same way; each roll-based branch re-draws its stored roll after reading it.
 */
using UnityEngine;
using System.Collections.Generic;
public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// id selects a skill variant for several jobs, and tag is handed to SetTarget to choose
	/// gobjTargetObject. Branches run top to bottom on one shared inputData, so when a character's
	/// job matches more than one branch, the later assignment wins. Several branches return early;
	/// those returns skip the temporary damage limit and its restore at the end.
	/// </summary>
	private void SetPremiumSkillDamage(int id, GameObject tag = null)
	{
		int jobId = GameResData.player[mId].jobId;
		int masterId = GameResData.player[mId].premiumData.master_id;
		m_unit_premium_skill data = MasterData.UnitPremiumSkill[masterId];
		// The skip flag is only ever raised here, outside an active break; this method never
		// clears it.
		if(!BreakGauge.IsBreakActive())
		{
			mIsMoruboruSkip = true;
		}
		// For job 64 with id 1 the row after the character's own master id is used, so its
		// DamageNum, DamageLimit, area and attributes replace the base row's.
		if(jobId == 64 && id == 1)
		{
			data = MasterData.UnitPremiumSkill[masterId+1];
		}
		GameResData.CharaAbilityData inputData = new GameResData.CharaAbilityData();
		SetTarget(tag,false,true);
		// The default value is the stored premium damage; the fields below copy area, damage type
		// and the eight attribute slots from the chosen row.
		inputData.data.effectValue = GameResData.player[mId].premiumData.damage;
		inputData.data.attackType = Define.eAbilityAttackType.premium;
		inputData.data.effectType = Define.eAbilityEffectType.damage;
		inputData.data.effectArea = data.DamageArea;
		inputData.data.effectRate = 100;
		inputData.data.damageType = data.DamageType;
		for(int i=0;i<8;i++)
		{
			inputData.data.attr[i] = data.Attr[i];
		}
		inputData.data.attrFly = data.AttrFly;
		mNowAttackType = data.DamageArea;
		inputData.type = Define.eAbilityType.premium;
		// Param0[0] of the row is read later as a percentage chance of instant death by the job
		// 202 branch.
		mPremDeathRate = data.Param0[0];
		if(jobId == 90 && id == 1)
		{
			inputData.data.effectValue = GameResData.player[mId].premiumData.param1;
		}
		if(jobId == 64 && id == 1)
		{
			// The value grows with the premium use count, e.g. DamageNum[0] 200 and premCount 3
			// give 600. A DamageLimit of 500 caps that to 500, while a DamageLimit of 0 means no
			// cap.
			inputData.data.effectValue = data.DamageNum[0]*QuestResData.resumeBattle.premCount[mId];
			if(inputData.data.effectValue > data.DamageLimit && data.DamageLimit > 0)
			{
				inputData.data.effectValue = data.DamageLimit;
			}
		}
		if(jobId == 52 && id == 1)
		{
			inputData.data.effectValue = GameResData.player[mId].premiumData.param0;
		}
		if(jobId == 70 && id == 1)
		{
			// param0 is a percentage of the last memoria's HP, e.g. param0 50 and HP 3000 give
			// 1500.
			float rate = GameResData.player[mId].premiumData.param0 / 100.0f;
			float hp = gobjPlayerController.GetComponent<PlayerCharaController>().GetMemoriaHp(mLastMemoriaId);
			inputData.data.effectValue = hp * rate;
		}
		// Job 59 takes the character's skill row with SkillId id+1 and replaces the value, area
		// and attributes with it. GetPremiumSkillData returns null when no row matches, so this
		// expects one to exist.
		if(jobId == 59)
		{
			int charaId = GameResData.player[mId].masterId;
			m_unit_premium_skill skillData = new m_unit_premium_skill();
			skillData = GetPremiumSkillData(id+1,charaId);
			inputData.data.effectValue = skillData.DamageNum[0];
			inputData.data.effectArea = skillData.DamageArea;
			for(int j=0;j<8;j++)
			{
				inputData.data.attr[j] = skillData.Attr[j];
			}
			mNowAttackType = skillData.DamageArea;
		}
		// Job 94 does the same with the row whose SkillId is 0.
		if(jobId == 94)
		{
			int charaId = GameResData.player[mId].masterId;
			m_unit_premium_skill skillData = new m_unit_premium_skill();
			skillData = GetPremiumSkillData(0,charaId);
			inputData.data.effectValue = skillData.DamageNum[0];
			inputData.data.effectArea = skillData.DamageArea;
			for(int j=0;j<8;j++)
			{
				inputData.data.attr[j] = skillData.Attr[j];
			}
			mNowAttackType = skillData.DamageArea;
		}
		if(jobId == 29)
		{
			int num = QuestResData.resumeBattle.premCount[mId];
			// The bonus is added to the base damage and then capped, e.g. damage 100, param0 20
			// and count 4 give 180, which param1 150 lowers to 150.
			inputData.data.effectValue += GameResData.player[mId].premiumData.param0*num;
			if(inputData.data.effectValue > GameResData.player[mId].premiumData.param1)
			{
				inputData.data.effectValue = GameResData.player[mId].premiumData.param1;
			}
		}
		if(jobId == 191 && id == 1)
		{
			// A percentage of the damage total stored for the turn, e.g. 4000 with param0 25 gives
			// 1000.
			inputData.data.effectValue = QuestResData.turnDamageTotal * (GameResData.player[mId].premiumData.param0/100.0f);
		}
		if(jobId == 57 && id == 1)
		{
			int num = QuestResData.resumeBattle.premCount[mId];
			inputData.data.effectValue += GameResData.player[mId].premiumData.param2*num;
		}
		if(jobId == 181)
		{
			inputData.data.effectValue = HpController.GetNowHp();
		}
		if(jobId == 32)
		{
			GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			inputData.data.effectValue = status.hp * GameResData.player[mId].premiumData.param2;
		}
		// The adversity branches run only when that table is loaded. With isRate true the lookup
		// compares the HP percentage; with isRate false it compares maximum HP.
		if(MasterData.UnitPremiumAdversity != null)
		{
			if(jobId == 127)
			{
				inputData.data.effectValue = GetPremiumAdversityDamage(GameResData.player[mId].cid,true);
			}
			else if(jobId == 196)
			{
				inputData.data.effectValue = GetPremiumAdversityDamage(GameResData.player[mId].cid,false);
			}
			else if(jobId == 113)
			{
				inputData.data.effectValue = GetPremiumAdversityDamage(GameResData.player[mId].cid,false);
			}
			else if(jobId == 326)
			{
				inputData.data.effectValue = GetPremiumAdversityDamage(GameResData.player[mId].cid,true);
			}
			else if(jobId == 116)
			{
				inputData.data.effectValue = GetPremiumAdversityDamage(GameResData.player[mId].cid,true);
			}
			else if(jobId == 389 && id == 1)
			{
				inputData.data.effectValue = GetPremiumAdversityDamage(GameResData.player[mId].cid,true);
			}
			else if(jobId == 264)
			{
				// The lookup uses current HP minus one, and any result under 1 becomes 0.
				float nowHp = HpController.GetNowHp()-1;
				if(nowHp < 1)
				{
					nowHp = 0;
				}
				inputData.data.effectValue = GetPremiumAdversitySnowStormDamage(GameResData.player[mId].cid,nowHp);
			}
		}
		// Job 87 stores the break-tier damage into premiumData.param0 instead of the effect value.
		if(MasterData.UnitPremiumBreak != null)
		{
			if(jobId == 272)
			{
				inputData.data.effectValue = GetPremiumBreakDamage(GameResData.player[mId].cid);
			}
            if (jobId == 87)
            {
                GameResData.player[mId].premiumData.param0 = GetPremiumBreakDamage(GameResData.player[mId].cid);
            }
			if(jobId == 443)
			{
				inputData.data.effectValue = GetPremiumBreakDamage(GameResData.player[mId].cid);
			}
		}
		if(MasterData.UnitPremiumCosmos != null)
		{
			// Every listed case flags isPlayCosmosSkill. Case 343 also uses id as the damage type,
			// case 344 passes mPremiumGaugeBreakNum in place of the live gauge, and case 480 only
			// sets the flag.
			switch(jobId)
			{
			case 343:
				inputData.data.damageType = id;
				inputData.data.effectValue = GetPremiumCosmosDamage(GameResData.player[mId].cid);
				QuestResData.resumeBattle.isPlayCosmosSkill = true;
				break;
			case 341:
			case 342:
			case 345:
			case 346:
			case 347:
			case 348:
			case 349:
			case 350:
			case 351:
			case 352:
			case 353:
			case 355:
			case 356:
			case 492:
				inputData.data.effectValue = GetPremiumCosmosDamage(GameResData.player[mId].cid);
				QuestResData.resumeBattle.isPlayCosmosSkill = true;
				break;
			case 344:
				inputData.data.effectValue = GetPremiumCosmosDamage(GameResData.player[mId].cid, mPremiumGaugeBreakNum);
				QuestResData.resumeBattle.isPlayCosmosSkill = true;
				break;
			case 480:
				QuestResData.resumeBattle.isPlayCosmosSkill = true;
				break;
			}
		}
		if(jobId == 86)
		{
			// The synchro drive row is chosen by the memento type, and its Param0[0] is stored as
			// a side effect.
			m_unit_premium_skill skillData = GetSynchroDriveDamage();
			inputData.data.effectValue = skillData.DamageNum[0];
			inputData.data.damageType = skillData.DamageType;
		}
		if(jobId == 416)
		{
			// The row is picked by memento type and written into premiumData. It also replaces
			// data, so the DamageLimit applied later comes from this row.
			m_unit_premium_skill skillData = GetPremiumSkillData((int)QuestResData.memento.type,GameResData.player[mId].masterId);
			GameResData.player[mId].premiumData.Set(skillData);
			inputData.data.effectValue = skillData.DamageNum[0];
			inputData.data.damageType = skillData.DamageType;
			inputData.data.effectArea = skillData.DamageArea;
			mNowAttackType = inputData.data.effectArea;
			if((int)QuestResData.memento.type == (int)QuestResData.eRewardMementoBasic.DamagePrem)
			{
				int rate = skillData.Rate;
				// The roll is stored from the previous draw and must be below Rate to hit. For
				// example, Rate 70 with roll 70 misses and zeroes the value, and the zero check
				// below then returns with no damage. PremEvasion on the target raises the rate to
				// 100, so any roll from 0 to 99 hits.
				int random = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
				if(gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
				{
					rate = 100;
				}
				if(random >= rate)
				{
					inputData.data.effectValue = 0;
					mDamageParam[0].damage = 0.0f;
				}
				// Random.Range with int bounds gives 0 to 99, and the new roll is kept for the
				// next use.
				QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0,100);
			}
			data = skillData;
		}
		if(jobId == 261)
		{
			if(LeaderSkill.CheckJobMemoria(true))
			{
				inputData.data.effectValue = GameResData.player[mId].premiumData.param2;
			}
		}
		if(jobId == 99)
		{
			int usedCnt = QuestResData.resumeBattle.leaderSkillCnt[mId];
			inputData.data.effectValue = GetPremiumSkillNumData(usedCnt);
		}
		if(jobId == 308)
		{
			int cnt = QuestResData.resumeBattle.avoidCnt[mId];
			inputData.data.effectValue = GetPremiumSkillNumData(cnt);
		}
		if(jobId == 331)
		{
			int num = QuestResData.resumeBattle.premCount[mId];
			inputData.data.effectValue = GetPremiumSkillNumData(num);
		}
		if(jobId == 384)
		{
			int memoriaType = (int)QuestResData.memento.type;
			GameResData.CharaAbilityData abilityData = GameResData.player[mId].abilityData[memoriaType];
			int use = 0;
			if(abilityData.isSet && abilityData.data.sorceryType == Define.eSorceryType.black)
			{
				// The count is the set invocation total minus the remaining ability count, and
				// only a set black-sorcery ability adds to it; otherwise the tier lookup gets 0.
				use = abilityData.invocSet-GameResData.player[mId].abilityCnt[memoriaType];
			}
			inputData.data.effectValue = GetPremiumSkillNumData(use);
		}
		if(jobId == 245 && id == 1)
		{
			inputData.data.effectValue = GameResData.player[mId].premiumData.param0;
		}
		if(jobId == 247)
		{
			GameObject[] enemys = BattleCommon.GetEnemyObjects();
			// The value is shared out over the current enemy count.
			inputData.data.effectValue = inputData.data.effectValue / enemys.Length;
		}
		if(jobId == 30)
		{
			// The break gauge count, truncated to int, is kept for the job 344 cosmos lookup.
			mPremiumGaugeBreakNum = (int)BreakGauge.GetBreakGaugeNum();
		}
		// isCritical is passed only to the single-target calculation; the spread path does not
		// receive it.
		bool isCritical = false;
		if(jobId == 92)
		{
			isCritical = DamageController.IsCritical(gameObject,null,true);
			// param2 is a percentage, stored as a fraction, e.g. 30 becomes 0.3.
			QuestResData.partyBonus.breakShellingRate = GameResData.player[mId].premiumData.param2/100.0f;
			UpdateCritical(false,false);
		}
		if(jobId == 115)
		{
			isCritical = DamageController.IsCritical(gameObject,null,true);
			QuestResData.partyBonus.breakShellingRate = GameResData.player[mId].premiumData.param2/100.0f;
			UpdateCritical(false,false);
		}
		if(jobId == 506)
		{
			QuestResData.partyBonus.breakShellingRate = GameResData.player[mId].premiumData.param2/100.0f;
			mIsSkillAct = false;
		}
		if(jobId == 232)
		{
			bool ice = gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.Ice);
			GameResData.CharaStatus enemyStatus = gobjTargetObject.GetComponent<BattleCharaCommon>().GetStatus();
			// A target that is iced, or that has a nonzero value in weakAttribute slot 1, is
			// stopped without a roll.
			if(ice || enemyStatus.weakAttribute[1] > 0)
			{
				gobjTargetObject.GetComponent<Enemy>().SetStopFast();
			}
		}
		else if(jobId == 188)
		{
			bool isFly = gobjTargetObject.GetComponent<Enemy>().IsFly();
			// Flying targets are stopped outright. Other targets need the stored roll below
			// param0, where a param0 of 0 counts as 100.
			if(isFly)
			{
				gobjTargetObject.GetComponent<Enemy>().SetStopFast();
			}
			else
			{
				int random = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
				int rate = GameResData.player[mId].premiumData.param0;
				if(rate == 0)
				{
					rate = 100;
				}
				if(gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
				{
					rate = 100;
				}
				if(random < rate)
				{
					gobjTargetObject.GetComponent<Enemy>().SetStopFast();
				}
				QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0,100);
			}
		}
		else if(jobId == 187)
		{
			int random = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
			int rate = GameResData.player[mId].premiumData.param0;
			if(rate == 0)
			{
				rate = 100;
			}
			if(gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
			{
				rate = 100;
			}
			if(random < rate)
			{
				gobjTargetObject.GetComponent<Enemy>().SetStopFast();
			}
			QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0,100);
		}
		else if(jobId == 268)
		{
			int rate = GameResData.player[mId].premiumData.param0;
			GameObject[] enemys = BattleCommon.GetEnemyObjects();
			if(enemys != null)
			{
				for(int i=0;i<enemys.Length;i++)
				{
					// Each enemy uses its own roll slot by index, so premSkillRandomAll[mId] needs
					// at least as many entries as there are enemies. A rate of 0 stops every
					// enemy.
					int random = QuestResData.resumeBattle.premSkillRandomAll[mId][i];
					int enemyRate = rate;
					if(enemys[i].GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
					{
						enemyRate = 100;
					}
					if(random < enemyRate || enemyRate == 0)
					{
						enemys[i].GetComponent<Enemy>().SetStopFast();
					}
					QuestResData.resumeBattle.premSkillRandomAll[mId][i] = UnityEngine.Random.Range(0,100);
				}
			}
		}
		// These jobs set only message counters or the use count, which are read outside this
		// method.
		if(jobId == 312)
		{
			mPremMsgCnt = QuestResData.resumeBattle.leaderSkillCnt[mId];
		}
		if(jobId == 311)
		{
			GameObject[] enemys = BattleCommon.GetEnemyObjects();
			mPremMsgCnt = enemys.Length;
		}
		if(jobId == 360)
		{
			QuestResData.resumeBattle.premCount[mId] += 1;
			mPremMsgCnt = QuestResData.resumeBattle.premCount[mId];
		}
		if(jobId == 323)
		{
			QuestResData.resumeBattle.premCount[mId] = 1;
		}
		if(jobId == 260 && id == 1)
		{
			inputData.data.effectValue = GameResData.player[mId].premiumData.param0;
		}
		if(jobId == 410)
		{
			// The value applies only when the target's HP rate is exactly 1.0, meaning full HP.
			if(gobjTargetObject.GetComponentInChildren<Enemy>().GetHpRate() == 1.0f)
			{
				inputData.data.effectValue = GameResData.player[mId].premiumData.param2;
			}
		}
		if(jobId == 383)
		{
			// param0 applies when this character is the leader or when mId is 4.
			if(QuestResData.leaderId == mId || mId == 4)
			{
				inputData.data.effectValue = GameResData.player[mId].premiumData.param0;
			}
		}
		if(jobId == 240)
		{
			// During an active break, job 240 switches to an all-target blade beam and returns, so
			// none of the later steps, including the damage limit handling, run.
			if(BreakGauge.IsBreakActive(true))
			{
				inputData.data.effectArea = 1;
				mNowAttackType = 1;
				mPremDamageCnt = 0;
				SetBladeBeamDamageAll(inputData);
				return;
			}
		}
		if(jobId == 322)
		{
			if(gobjTargetObject.GetComponent<Enemy>().IsDefenceParam())
			{
				inputData.data.effectValue = GameResData.player[mId].premiumData.param0;
			}
		}
		if(jobId == 202)
		{
			int random = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
			if(gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.PremEvasion))
			{
				mPremDeathRate = 100;
			}
			// The && means SetDeathFast is only tried when the roll passes. If the kill succeeds
			// the method returns with no damage; the roll is re-drawn either way.
			if(random < mPremDeathRate && gobjTargetObject.GetComponentInChildren<Enemy>().SetDeathFast())
			{
				QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0,100);
				return;
			}
			else
			{
				QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0,100);
			}
		}
		if(GameResData.player[mId].jobId == 330)
		{
			// The instant kill needs at least param0 weak elements and a successful SetDeathFast;
			// otherwise damage continues as normal.
			int weak = gobjTargetObject.GetComponentInChildren<Enemy>().GetWeakElementNum();
			if(weak >= GameResData.player[mId].premiumData.param0)
			{
				if(gobjTargetObject.GetComponentInChildren<Enemy>().SetDeathFast())
				{
					return;
				}
			}		
		}
		if(jobId == 124)
		{
			// Row 1 supplies the frog cap. The slot at mId 4 uses guestFrog without a cap. Other
			// slots add userFrog and frogTotal and clamp to Param2, e.g. 3 + 4 with Param2 5 gives
			// 5. Row 0 then adds Param0[0] for each frog, e.g. 30 × 5 = 150.
			m_unit_premium_skill skillData = GetPremiumParam(1);
			if((int)QuestResData.memento.type == (int)QuestResData.eRewardMementoBasic.DamagePrem)
			{
				int frog = QuestResData.guestFrog;
				if(mId != 4)
				{
					frog = QuestResData.userFrog;
					frog += QuestResData.frogTotal;
					if(frog > skillData.Param2)
					{
						frog = skillData.Param2;
					}
				}
				skillData = GetPremiumParam(0);
				inputData.data.effectType = (Define.eAbilityEffectType)skillData.DamageType;
				inputData.data.effectValue += skillData.Param0[0]*frog;
			}
			else
			{
				inputData.data.effectType = (Define.eAbilityEffectType)skillData.DamageType;
				inputData.data.effectValue = skillData.DamageNum[0];
			}
			inputData.data.damageType = skillData.DamageType;
		}
        if (jobId == 61 && id == 1)
        {
            // Base damage plus param0 for each elapsed turn, e.g. 500 + 10 × 12 = 620.
            inputData.data.effectValue = GameResData.player[mId].premiumData.damage + GameResData.player[mId].premiumData.param0 * QuestResData.resumeBattle.totalTurn;
        }
		if(jobId == 336)
		{
			// Missing HP becomes the damage. A full-HP character gets 1 instead of 0, so the zero
			// check below does not abort.
			float hp = HpController.GetMaxHp() - HpController.GetNowHp();
			if(hp <= 0)
			{
				hp = 1;
			}
			inputData.data.effectValue = hp;
		}
		if(jobId == 425)
		{
			GameObject[] enemyss = BattleCommon.GetEnemyObjects(false);
			// Only the enemy count is recorded; the damage itself is unchanged.
			QuestResData.abilityKillNum = enemyss.Length;
		}
		if(jobId == 454)
		{
			int num = gobjPlayerController.GetComponent<PlayerCharaController>().GetDebuffNum();
			// param0 is added once for each debuff counted by the controller.
			inputData.data.effectValue += num*GameResData.player[mId].premiumData.param0;
		}
		if(jobId == 473)
		{
			gobjBreakGauge.GetComponent<BreakGauge>().SetPremStartRate(GameResData.player[mId].premiumData.param0);
		}
		if(jobId == 469)
		{
			QuestResData.resumeBattle.premCount[mId] = 1;
		}
		if(jobId == 356)
		{
			m_unit_premium_option option = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
			// For job 356, id 1 uses option Param0 as damage. id 3 heals instead, e.g. Param2 1000
			// with healAcceRate 0.2 gives 1200, passes it through GetHealRate into mDamageParam
			// and returns. Other nonzero ids return, and id 0 continues with damage.
			if(id == 1)
			{
				inputData.data.effectValue = option.Param0;
			}
			else
			{
				if(id == 3)
				{
					int healTotal = option.Param2;
					healTotal = (int)(healTotal*(1.0f+GameResData.player[mId].healAcceRate));
					mDamageParam[0].damage = HpController.GetHealRate(healTotal);
					return;
				}
				else if(id != 0)
				{
					return;
				}
			}
		}
		if(jobId == 495)
		{
			m_unit_premium_skill skillData = GetPremiumParam(id);
			inputData.data.effectValue = skillData.DamageNum[0];
			inputData.data.damageType = skillData.DamageType;
		}
		DamageController.PlayerAttackData addData = new DamageController.PlayerAttackData();
		// A zero value applies nothing, and mDamageParam is left as it was.
		if(inputData.data.effectValue == 0)
		{
			return;
		}
		// The row's limit is used when it is positive; otherwise the limit is 9999. Either way the
		// character's own limit is restored at the end.
		if(data.DamageLimit > 0)
		{
			SetDamageLimit(data.DamageLimit);
		}
		else
		{
			SetDamageLimit(9999);
		}
		// Area 0 hits only gobjTargetObject, and the recorded damage is rounded up, e.g. 123.2
		// becomes 124. In multiplayer that figure is also sent as hate damage to all players.
		if(inputData.data.effectArea == 0)
		{
			DamageController.DamageData damageData = DamageController.CalcPremiumValue(inputData,gameObject,gobjTargetObject,1.0f,isCritical);
			mDamageParam[0].damage = Mathf.Ceil(damageData.damageNum);
			mDamageParam[0].isCritical = damageData.isCritical;
			mDamageParam[0].type = damageData.param;
			gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,addData,damageData.param);
			CounterCheck(gobjTargetObject,Enemy.eCounterType.Premium,addData,damageData);
			if(GameResData.questData.isMulti == true)
			{
				PffMultiPlay.PffmpManager mpm = PffMultiPlay.PffmpManager.GetPffmpManager();
				mpm.AddHateDamage(mpm.myPlayerID,new int[]{(int)mDamageParam[0].damage},PhotonTargets.All);
			}
		}
		else
		{
			SetSkillDamageAll(inputData,false,true);
		}
		mPremDamageCnt = 0;
		SetDamageLimit(GameResData.player[mId].damageLimit);
	}
	/// <summary>
	/// The loop counts only keys that exist, so gaps in the 1-based keys are skipped until Count
	/// rows have been seen. A positive setNum replaces the live gauge. The first row for cid whose
	/// BreakNum the gauge reaches wins, e.g. rows BreakNum 10 then 5 with gauge 7 return the second
	/// row's Damage. Without a match the result is 1.
	/// </summary>
	private int GetPremiumBreakDamage(int cid,int setNum = -1)
	{
		float breakGaugeNum = BreakGauge.GetBreakGaugeNum();
		if(setNum > 0)
		{
			breakGaugeNum = setNum;
		}
		int cnt=0;
		for(int i=0;cnt<MasterData.UnitPremiumBreak.Count;i++)
		{
			if(MasterData.UnitPremiumBreak.ContainsKey(i+1) == false)
			{
				continue;
			}
			m_unit_premium_break data = MasterData.UnitPremiumBreak[i+1];
			if(data.Cid == cid)
			{
				if(breakGaugeNum >= data.BreakNum)
				{
					return data.Damage;
				}
			}
			++cnt;
		}
		return 1;
	}
	/// <summary>
	/// Same walk as GetPremiumBreakDamage, but returns the matching row itself, or null when none
	/// qualifies.
	/// </summary>
	private m_unit_premium_break GetPremiumBreakData(int cid,int setNum = -1)
	{
		float breakGaugeNum = BreakGauge.GetBreakGaugeNum();
		if(setNum > 0)
		{
			breakGaugeNum = setNum;
		}
		int cnt=0;
		for(int i=0;cnt<MasterData.UnitPremiumBreak.Count;i++)
		{
			if(MasterData.UnitPremiumBreak.ContainsKey(i+1) == false)
			{
				continue;
			}
			m_unit_premium_break data = MasterData.UnitPremiumBreak[i+1];
			if(data.Cid == cid)
			{
				if(breakGaugeNum >= data.BreakNum)
				{
					return data;
				}
			}
			++cnt;
		}
		return null;
	}
	/// <summary>
	/// This loop stops at i &lt; Count, so keys above Count are not visited. With isRate the first
	/// row whose HpRate is at or above the HP percentage wins; otherwise the first row whose HpRate
	/// is at or below maximum HP wins. The fallback is 1.
	/// </summary>
	private int GetPremiumAdversityDamage(int cid,bool isRate)
	{
		float hpP = 0;
		if(isRate)
		{
			hpP = HpController.GetHpRate()*100;
		}
		else
		{
			hpP = HpController.GetMaxHp();
		}
		for(int i=0;i<MasterData.UnitPremiumAdversity.Count;i++)
		{
			if(MasterData.UnitPremiumAdversity.ContainsKey(i+1) == false)
			{
				continue;
			}
			m_unit_premium_adversity data = MasterData.UnitPremiumAdversity[i+1];
			if(data.Cid == cid)
			{
				if(isRate)
				{
					if(hpP <= data.HpRate)
					{
						return data.Damage;
					}
				}
				else
				{
					if(hpP >= data.HpRate)
					{
						return data.Damage;
					}
				}
			}
		}
		return 1;
	}
	/// <summary>
	/// The first row for cid whose HpRate is at or below the given value returns its Damage, with
	/// gaps in the keys skipped as in the break lookup.
	/// </summary>
	private int GetPremiumAdversitySnowStormDamage(int cid,float rate)
	{
		int cnt=0;
		for(int i=0;cnt<MasterData.UnitPremiumAdversity.Count;i++)
		{
			if(MasterData.UnitPremiumAdversity.ContainsKey(i+1) == false)
			{
				continue;
			}
			m_unit_premium_adversity data = MasterData.UnitPremiumAdversity[i+1];
			if(data.Cid == cid)
			{
				if(rate >= data.HpRate)
				{
					return data.Damage;
				}
			}
			++cnt;
		}
		return 1;
	}
	/// <summary>
	/// Any optBreak other than -1, including 0, replaces the live gauge. This differs from the
	/// break lookup, which only overrides for positive values.
	/// </summary>
	private int GetPremiumCosmosDamage(int cid,int optBreak = -1)
	{
		float breakGaugeNum = BreakGauge.GetBreakGaugeNum();
		if(optBreak != -1)
		{
			breakGaugeNum = optBreak;
		}
		int cnt=0;
		for(int i=0;cnt<MasterData.UnitPremiumCosmos.Count;i++)
		{
			if(MasterData.UnitPremiumCosmos.ContainsKey(i+1) == false)
			{
				continue;
			}
			m_unit_premium_cosmos data = MasterData.UnitPremiumCosmos[i+1];
			if(data.Cid == cid)
			{
				if(breakGaugeNum >= data.BreakNum)
				{
					return data.Param;
				}
			}
			++cnt;
		}
		return 1;
	}
	/// <summary>
	/// The skill id is the memento type plus one. Because the loop does not break, the last
	/// matching row wins, and an empty row is used when none matches. Its Param0[0] is copied into
	/// premiumData.param0.
	/// </summary>
	private m_unit_premium_skill GetSynchroDriveDamage()
	{
		int premId = (int)QuestResData.memento.type+1;
		m_unit_premium_skill ret = new m_unit_premium_skill();
		foreach(m_unit_premium_skill data in MasterData.UnitPremiumSkill.Values)
		{
			if(GameResData.player[mId].cid == data.Cid && data.SkillId == premId)
			{
				ret = data;
			}
		}
		GameResData.player[mId].premiumData.param0 = ret.Param0[0];
		return ret;
	}
	/// <summary>
	/// The buff always reads the row with SkillId 4 for this character. When turn is -1 the
	/// duration comes from Param1[1].
	/// </summary>
	private void SetSynchroDriveBuff(int turn=-1)
	{
		int premId = -1;
		premId = 4;
		
		m_unit_premium_skill data = new m_unit_premium_skill();
		foreach(m_unit_premium_skill da in MasterData.UnitPremiumSkill.Values)
		{
			if(GameResData.player[mId].cid == da.Cid && da.SkillId == premId)
			{
				data = da;
			}
		}
		if(turn == -1)
		{
			turn = data.Param1[1];
		}
		SetPremiumAbilityState(Define.eAbilityEffectType.synchroDrive,data.Param0[0],turn);
	}
	/// <summary>
	/// The first row for this character whose PlayNum the count reaches gives the Rate, e.g. rows
	/// PlayNum 5 then 2 with count 3 return the second row's Rate. The fallback is 1.
	/// </summary>
	private float GetPremiumSkillNumData(int num)
	{
		int cnt=0;
		for(int i=0;cnt<MasterData.UnitPremiumNum.Count;i++)
		{
			if(MasterData.UnitPremiumNum.ContainsKey(i+1) == false)
			{
				continue;
			}
			m_unit_premium_num data = MasterData.UnitPremiumNum[i+1];
			if(data.Cid == GameResData.player[mId].cid)
			{
				if(num >= data.PlayNum)
				{
					return data.Rate;
				}
			}
			++cnt;
		}
		return 1;
	}
	/// <summary>
	/// The first row whose Param the value reaches sets all six party stats and returns. If isSet
	/// is false or no row qualifies, the stats are reset with Initialize.
	/// </summary>
	private void SetPremiumPartyBonus(bool isSet,int param)
	{
		if(isSet)
		{
			for(int i=0;i<MasterData.UnitPremiumStatus.Count;i++)
			{
				int id = i+1;
				if(MasterData.UnitPremiumStatus.ContainsKey(id) == false)
				{
					continue;
				}
				m_unit_premium_status data = MasterData.UnitPremiumStatus[id];
				if(param >= data.Param)
				{
					QuestResData.partyBonus.premStatus.str = data.Str;
					QuestResData.partyBonus.premStatus.intr = data.Intr;
					QuestResData.partyBonus.premStatus.agi = data.Agi;
					QuestResData.partyBonus.premStatus.luk = data.Luk;
					QuestResData.partyBonus.premStatus.def = data.Def;
					QuestResData.partyBonus.premStatus.mdef = data.Mdef;
					return;
				}
			}
		}
		QuestResData.partyBonus.premStatus.Initialize();
	}
	/// <summary>
	/// cid is a key into UnitCharacterData (callers pass masterId), and rows are matched on that
	/// character's Cid plus the skill id.
	/// </summary>
	private m_unit_premium_skill GetPremiumSkillData(int id,int cid)
	{
		m_unit_character cd = MasterData.UnitCharacterData[cid];
		foreach(m_unit_premium_skill data in MasterData.UnitPremiumSkill.Values)
		{
			if(cd.Cid == data.Cid && data.SkillId == id)
			{
				return data;
			}
		}
		return null;
	}
	private m_unit_premium_skill GetEnCourageData()
	{
		foreach(m_unit_premium_skill data in MasterData.UnitPremiumSkill.Values)
		{
			if(data.Cid == 315)
			{
				return data;
			}
		}
		return null;
	}
	/// <summary>
	/// With no enemies, the premium skill ends through NocturneEndCheck and nothing is rolled or
	/// applied.
	/// </summary>
	private void PlayNocturne()
	{
		if(BattleCommon.GetEnemyObjects() == null)
		{
			mIsPlayPremiumSkill = false;
			NocturneEndCheck();
			return;
		}
		SetTarget(null,false,true);
		int charaId = GameResData.player[mId].masterId;
		m_unit_character charaData = MasterData.UnitCharacterData[charaId];
		List<m_unit_premium_skill> skillDataList = new List<m_unit_premium_skill>();
		foreach(m_unit_premium_skill data in MasterData.UnitPremiumSkill.Values)
		{
			// The DamagePrem skill id is never a candidate. Job 494 also drops SkillId 3 and above
			// against non-boss targets.
			if(charaData.Cid == data.Cid && data.SkillId != (int)QuestResData.eRewardMementoBasic.DamagePrem)
			{
				if(GameResData.player[mId].jobId == 494 && gobjTargetObject.GetComponent<Enemy>().IsBoss() == false && data.SkillId >= 3)
				{
					continue;
				}
				skillDataList.Add(data);
			}
		}

		// A weighted pick: each row's weight is subtracted from the roll until the result reaches
		// 0 or below, e.g. weights 30, 50, 20 with roll 45 give 15 and then pick the second row.
		// premId is that row's SkillId minus one, and it stays 0 if the weights run out first.
		int random = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
		int premId = 0;
		bool isset = false;
		if(GameResData.player[mId].jobId == 494)
		{
			if(GameResData.questData.isChocoboDungeon == false)
			{
				int num = gobjTargetObject.GetComponent<Enemy>().GetStealNum();
				// Outside the Chocobo dungeon, enough steals (param0, nonzero) select the fishing
				// boss skill without rolling.
				if(num >= GameResData.player[mId].premiumData.param0 && GameResData.player[mId].premiumData.param0 != 0)
				{
					isset = true;
					premId = (int)QuestResData.eRewardMementoBasic.FishingBossSkill;
				}
			}
			if(isset == false && gobjTargetObject.GetComponent<Enemy>().IsBoss() == false)
			{
				for(int i=0;i<skillDataList.Count;i++)
				{
					if(random - skillDataList[i].Param2 <= 0)
					{
						premId = skillDataList[i].SkillId-1;
						break;
					}
					random -= skillDataList[i].Param2;
				}
                isset = true;
			}
		}
		if(isset == false)
		{
			for(int i=0;i<skillDataList.Count;i++)
			{
				if(random - skillDataList[i].Rate <= 0)
				{
					premId = skillDataList[i].SkillId-1;
					break;
				}
				random -= skillDataList[i].Rate;
			}
		}

		// Job 375 shifts premId up by one only for the animation name and shifts it back after
		// Set.
		if(GameResData.player[mId].jobId == 375)
		{
			premId += 1;
		}

		QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0,100);
		int job = GameResData.player[mId].jobId;
		// Job is padded to three digits and premId to two, e.g. job 7 and premId 2 give
		// "AbiStart_Prem_0071_02_Control".
		string animeName = "AbiStart_Prem_"+job.ToString("000")+"1_"+premId.ToString("00")+"_Control";
		bool set = gobjPremiumSkill.GetComponent<JobSkillController>().Set(0+100,animeName,Vector3.zero,Vector3.zero,false,false,true);
		// If the animation cannot start, nothing is applied, although the roll has already been
		// re-drawn.
		if(set == false)
		{
			return;
		}
		if(GameResData.player[mId].jobId == 494)
		{
			// The fishing boss skill only records the message count; no damage is applied here.
			// Any other pick adds one steal to the target.
			if(premId == (int)QuestResData.eRewardMementoBasic.FishingBossSkill)
			{
				mPremMsgCnt = premId;
				
				return;
			}
			else
			{
				gobjTargetObject.GetComponent<Enemy>().AddStealNum();
			}
		}
		if(GameResData.player[mId].jobId == 375)
		{
			premId -= 1;
		}
		// The first candidate is the fallback when no row has SkillId premId+1.
		m_unit_premium_skill skillData = skillDataList[0];
		for(int i=0;i<skillDataList.Count;i++)
		{
			if(skillDataList[i].SkillId == premId+1)
			{
				skillData = skillDataList[i];
				break;
			}
		}
		// For jobs 455 and 494 the chosen index is kept as the use count and the message count.
		if(GameResData.player[mId].jobId == 455 || GameResData.player[mId].jobId == 494)
		{
			QuestResData.resumeBattle.premCount[mId] = premId;
			mPremMsgCnt = premId;
		}

		GameResData.CharaAbilityData inputData = new GameResData.CharaAbilityData();
		inputData.data.effectValue = skillData.DamageNum[0];
		inputData.data.attackType = Define.eAbilityAttackType.premium;
		inputData.data.effectType = Define.eAbilityEffectType.damage;
		inputData.data.effectArea = skillData.DamageArea;
		inputData.data.effectRate = 100;
		inputData.data.damageType = skillData.DamageType;
		for(int i=0;i<8;i++)
		{
			inputData.data.attr[i] = skillData.Attr[i];
		}
		inputData.data.attrFly = skillData.AttrFly;
		mNowAttackType = skillData.DamageArea;
		inputData.type = Define.eAbilityType.premium;
		mPremDeathRate = skillData.Param0[0];

		DamageController.PlayerAttackData addData = new DamageController.PlayerAttackData();
		// The damage limit works as in SetPremiumSkillDamage: the row's limit if positive,
		// otherwise 9999, then the character's own limit again.
		if(skillData.DamageLimit > 0)
		{
			SetDamageLimit(skillData.DamageLimit);
		}
		else
		{
			SetDamageLimit(9999);
		}
		if(inputData.data.effectValue != 0)
		{
			if(inputData.data.effectArea == 0)
			{
				DamageController.DamageData damageData = DamageController.CalcPremiumValue(inputData,gameObject,gobjTargetObject,1.0f,false);
				// Unlike SetPremiumSkillDamage, this path never rolls a critical and does not
				// round the recorded damage up.
				mDamageParam[0].damage = damageData.damageNum;
				mDamageParam[0].isCritical = false;
				mDamageParam[0].type = damageData.param;
				gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,addData,damageData.param);
				CounterCheck(gobjTargetObject,Enemy.eCounterType.Premium,addData,damageData);
			}
			else
			{
				SetSkillDamageAll(inputData,false,true);
			}
		}
        else if (GameResData.player[mId].jobId == 408)
        {
            GameResData.player[mId].premiumData.param0 = skillData.Param0[0];
        }
		SetDamageLimit(GameResData.player[mId].damageLimit);
		// Attack and targeting state is cleared and mPremiumSkillState is set to 3 after the hit.
		HideChara();
		mIsAnimDefault = true;
		mAttackCnt = 0;
		mIsMultiTarget = false;
		mTagCnt = 0;
		mTagMotionId = 0;
		mTagDebuffId = 0;
		gobjEnemyObjects = null;
		mPremiumSkillState = 3;
		mIsNotBack = false;

		// The master id is added to the turn record. In multiplayer the chosen row's Id is
		// broadcast as the start of a premium skill action.
		QuestResData.exaTurnData.characteristic_skill_id_list.Add(GameResData.player[mId].premiumData.master_id);
		if(GameResData.questData.isMulti == true)
		{
			PffMultiPlay.PffmpManager mpm = PffMultiPlay.PffmpManager.GetPffmpManager();
			mpm.SetActionStart(mId,PffMultiPlay.ePffmpAction.PremiumSkill,skillData.Id,PhotonTargets.All);
		}
	}
}
