/*
 * Picks and starts the premium-skill animation for this player character, then resets per-attack
 * state. PlayPremiumSkill builds a control name of the form "AbiStart_Prem_" + three-digit job id
 * + "1_" + two-digit variant + "_Control" and hands it to the JobSkillController on
 * gobjPremiumSkill. The variant comes from break-gauge state, stored random rolls, counters in
 * QuestResData.resumeBattle, and the target enemy. Some job branches also set damage, targets,
 * rewards or counters before the animation is set. For job 94, InitDiceNumber stores dice rolls
 * that SetDiceDamage uses, then rerolls after each use.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// The job checks are separate ifs, not an else-if chain, so a later branch can overwrite a
	/// name set earlier. For example, job 416 gets "1_00" at the shared list and is then replaced
	/// with the memento-type variant further down.
	/// </summary>
	public void PlayPremiumSkill()
	{
		// skillIndex selects the damage entry passed to SetPremiumSkillDamage and tells
		// SetDiceDamage how many dice to show. It stays 0 unless a branch changes it.
		int skillIndex = 0;
		int jobId = GameResData.player[this.mId].jobId;
		// This is the default name with no two-digit variant. For example, job 7 gives
		// "AbiStart_Prem_0071_Control".
		string controlName = string.Concat(new object[]
		{
			"AbiStart_Prem_",
			jobId.ToString("000"),
			"1_Control"
		});
		if (jobId == 90)
		{
			skillIndex = 1;
			if (BreakGauge.IsBreakActive(true))
			{
				float breakRate = BreakGauge.GetBreakRate();
				// param0 is read as a percentage. With param0 50 the threshold is 0.5, so a break
				// rate of 0.3 falls back to variant 00. When break is inactive the variant stays
				// 01.
				if (breakRate < (float)GameResData.player[this.mId].premiumData.param0 / 100f)
				{
					skillIndex = 0;
				}
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				skillIndex.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 245)
		{
			if (BreakGauge.IsBreakActive(false))
			{
				skillIndex = 1;
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				skillIndex.ToString("00"),
				"_Control"
			});
			// The name already carries the break-state variant, but damage still uses entry 0.
			skillIndex = 0;
		}
		if (jobId == 59)
		{
			int masterId = GameResData.player[this.mId].masterId;
			m_unit_character character = MasterData.UnitCharacterData[masterId];
			m_unit_premium_skill premiumSkill = new m_unit_premium_skill();
			// Takes the first skill entry with this character's Cid and SkillId 1. If none
			// matches, the default-constructed object supplies Rate.
			foreach (m_unit_premium_skill skill in MasterData.UnitPremiumSkill.Values)
			{
				if (character.Cid == skill.Cid && skill.SkillId == 1)
				{
					premiumSkill = skill;
					break;
				}
			}
			skillIndex = 0;
			if (QuestResData.resumeBattle.premSkillRandomAll[this.mId][0] > premiumSkill.Rate)
			{
				skillIndex = 1;
			}
			QuestResData.resumeBattle.premSkillRandomAll[this.mId][0] = UnityEngine.Random.Range(0, 100);
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				skillIndex.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 94)
		{
			skillIndex = 0;
			// Slot 2 is -1 unless InitDiceNumber rolled a third die. So variant 01 and skillIndex
			// 1 mean three dice.
			if (QuestResData.resumeBattle.premSkillRandomAll[this.mId][2] != -1)
			{
				skillIndex = 1;
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				skillIndex.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 240)
		{
			skillIndex = 0;
			if (BreakGauge.IsBreakActive(true))
			{
				skillIndex = 1;
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				skillIndex.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 314)
		{
			skillIndex = 0;
			if (this.IsSetBuff(Define.eStateEffectId.psSummon))
			{
				skillIndex = 1;
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				skillIndex.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 61)
		{
			int masterId2 = GameResData.player[this.mId].masterId;
			this.SetTarget(null, false, true);
			int sketchCount = this.GetSketchAbiCount();
			int size = this.gobjTargetObject.GetComponent<Enemy>().GetSize();
			// sketchCount ranges 0..5, so each size gets a block of six variants. Size 1 with
			// sketchCount 3 gives motionIndex 9 and "_09_".
			int motionIndex = size * 6 + sketchCount;
			Material material = this.gobjTargetObject.GetComponent<Enemy>().GetMaterial();
			this.gobjPremiumSkill.GetComponent<JobSkillController>().ChangeMonsterMaterial(material);
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				motionIndex.ToString("00"),
				"_Control"
			});
			// This replaces the player's premium data with entry sketchCount + 1, and the death
			// rate is refreshed from it.
			GameResData.player[this.mId].premiumData.Set(this.GetPremiumSkillData(sketchCount + 1, masterId2));
			this.mPremDeathRate = GameResData.player[this.mId].premiumData.rate;
			skillIndex = sketchCount;
		}
		if (jobId == 35 || jobId == 37 || jobId == 191 || jobId == 47 || jobId == 250 || jobId == 57 || jobId == 50 || jobId == 235 || jobId == 168 || jobId == 52 || jobId == 310 || jobId == 269 || jobId == 70 || jobId == 241 || jobId == 260 || jobId == 109 || jobId == 112 || jobId == 44 || jobId == 357 || jobId == 68 || jobId == 389 || jobId == 354 || jobId == 380 || jobId == 375 || jobId == 416 || jobId == 419 || jobId == 429 || jobId == 352 || jobId == 424 || jobId == 498 || jobId == 502 || jobId == 506 || jobId == 490 || jobId == 463)
		{
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_00_Control"
			});
		}
		if (jobId == 291)
		{
			int mementoType = (int)QuestResData.memento.type;
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				mementoType.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 315)
		{
			this.mPraiseBeforeId = QuestResData.resumeBattle.premEnCourageId;
			// A stored id of -1 falls back to this character. That gives variant "00" and the
			// character's own base material.
			if (this.mPraiseBeforeId == -1)
			{
				this.mPraiseBeforeId = this.mId;
			}
			CharacterLoader.CharaData data = CharacterLoader.GetData(this.mPraiseBeforeId);
			this.gobjPremiumSkill.GetComponent<JobSkillController>().SetMaterial(data.baseMaterial, null, null);
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				(this.mId != this.mPraiseBeforeId) ? "01" : "00",
				"_Control"
			});
			QuestResData.resumeBattle.premEnCourageId = this.gobjPlayerController.GetComponent<PlayerCharaController>().GetEnCourageId(this.mId, this.mPraiseBeforeId);
			if (this.mId != this.mPraiseBeforeId)
			{
				this.gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate(this.mPraiseBeforeId, true);
			}
		}
		if (jobId == 495 || jobId == 496)
		{
			// The stored count cycles through 0, 1 and 2. At 0, the other job's memoria raises the
			// variant to 3. For example, job 495 with memoria 496 at count 0 gives variant 03 and
			// skillIndex 4, and stores count 1.
			int premCount = QuestResData.resumeBattle.premCount[this.mId];
			if (premCount == 0)
			{
				if (jobId == 495)
				{
					bool hasMemoria496 = LeaderSkill.CheckMemoriaId(496);
					if (hasMemoria496)
					{
						premCount = 3;
					}
				}
				else
				{
					bool hasMemoria495 = LeaderSkill.CheckMemoriaId(495);
					if (hasMemoria495)
					{
						premCount = 3;
					}
				}
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				premCount.ToString("00"),
				"_Control"
			});
			skillIndex = premCount + 1;
			this.mPremMsgCnt = premCount;
			QuestResData.resumeBattle.premCount[this.mId]++;
			// After the increment, any value above 2 wraps to 0.
			if (QuestResData.resumeBattle.premCount[this.mId] > 2)
			{
				QuestResData.resumeBattle.premCount[this.mId] = 0;
			}
			if (jobId == 496)
			{
				m_unit_premium_skill premiumParam = this.GetPremiumParam(skillIndex);
				this.mDamageParam[0].damage = premiumParam.Param0[0];
			}
		}
		if (jobId == 206 || jobId == 408 || jobId == 455 || jobId == 494)
		{
			// This returns before generic damage, JobSkillController.Set and the state resets
			// below, so PlayNocturne must do its own setup.
			this.PlayNocturne();
			return;
		}
		if (jobId == 344)
		{
			this.mPremiumGaugeBreakNum = (int)BreakGauge.GetBreakGaugeNum(false);
			this.mIsSkillAct = false;
		}
		if (jobId == 70)
		{
			this.gobjPremiumSkill.GetComponent<JobSkillController>().ResetPosition();
		}
		else if (jobId != 65 && jobId != 45 && jobId != 57 && jobId != 235 && jobId != 94 && jobId != 168 && jobId != 52 && jobId != 269 && jobId != 274 && jobId != 63 && jobId != 249 && jobId != 70 && jobId != 92 && jobId != 109 && jobId != 242 && jobId != 254 && jobId != 68 && jobId != 314 && jobId != 291 && jobId != 388 && jobId != 419 && jobId != 344 && jobId != 496 && jobId != 463)
		{
			this.SetPremiumSkillDamage(skillIndex, null);
		}
		if (jobId == 354)
		{
			QuestResData.resumeBattle.isPlayCosmosSkill = true;
		}
		if (MasterData.UnitPremiumStatus != null && jobId == 254)
		{
			// One less than current HP, floored at 0. HP 4 gives 3, and HP 1 gives 0.
			int bonusCount = HpController.GetNowHp() - 1;
			if (bonusCount < 1)
			{
				bonusCount = 0;
			}
			this.mPremMsgCnt = bonusCount;
			this.SetPremiumPartyBonus(true, bonusCount);
		}
		if (jobId == 52 || jobId == 274)
		{
			this.SetTarget(null, false, true);
		}
		if (jobId == 249)
		{
			this.SetDebuffState(Define.eStateEffectId.quickDraw, 1, 0, 0, 0);
		}
		if (jobId == 261)
		{
			this.mPremMsgCnt = 0;
			// The default variant is 01. On exa quests the message count is forced to 2.
			// Otherwise, while the target check is false and gilStealTotal is below param1, the
			// variant becomes 00 and both counters rise by one.
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_01_Control"
			});
			if (GameResData.questData.isExa)
			{
				this.mPremMsgCnt = 2;
			}
			else if (!this.gobjTargetObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction())
			{
				if (QuestResData.gilStealTotal < GameResData.player[this.mId].premiumData.param1)
				{
					controlName = string.Concat(new object[]
					{
						"AbiStart_Prem_",
						jobId.ToString("000"),
						"1_00_Control"
					});
					this.mPremMsgCnt = 1;
					QuestResData.resumeBattle.premCount[this.mId]++;
					QuestResData.gilStealTotal++;
				}
				else
				{
					this.mPremMsgCnt = 2;
				}
			}
		}
		if (jobId == 124)
		{
			// Memento type 0 always uses variant 02. Other types add Param1[0] or Param0[0] to
			// both frogTotal and this character's premCount, depending on the target check.
			if ((int)QuestResData.memento.type == 0)
			{
				controlName = string.Concat(new object[]
				{
					"AbiStart_Prem_",
					jobId.ToString("000"),
					"1_02_Control"
				});
			}
			else
			{
				m_unit_premium_skill premiumParam2 = this.GetPremiumParam(1);
				if (!this.gobjTargetObject.GetComponent<Enemy>().IsLiveFast())
				{
					controlName = string.Concat(new object[]
					{
						"AbiStart_Prem_",
						jobId.ToString("000"),
						"1_01_Control"
					});
					QuestResData.frogTotal += premiumParam2.Param1[0];
					QuestResData.resumeBattle.premCount[this.mId] += premiumParam2.Param1[0];
				}
				else
				{
					controlName = string.Concat(new object[]
					{
						"AbiStart_Prem_",
						jobId.ToString("000"),
						"1_00_Control"
					});
					QuestResData.frogTotal += premiumParam2.Param0[0];
					QuestResData.resumeBattle.premCount[this.mId] += premiumParam2.Param0[0];
				}
			}
		}
		if (MasterData.UnitPremiumBreak != null)
		{
			if (jobId == 101)
			{
				int breakIndex = this.GetPremiumBreakDamage(GameResData.player[this.mId].cid, -1) - 2;
				controlName = string.Concat(new object[]
				{
					"AbiStart_Prem_",
					jobId.ToString("000"),
					"1_",
					breakIndex.ToString("00"),
					"_Control"
				});
			}
			if (jobId == 100)
			{
				int breakIndex = this.GetPremiumBreakDamage(GameResData.player[this.mId].cid, -1) - 2;
				controlName = string.Concat(new object[]
				{
					"AbiStart_Prem_",
					jobId.ToString("000"),
					"1_",
					breakIndex.ToString("00"),
					"_Control"
				});
			}
		}
		if (jobId == 115)
		{
			int excellentNum = QuestResData.resumeBattle.excellentNum;
			int numIndex = (int)this.GetPremiumSkillNumData(excellentNum);
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				numIndex.ToString("00"),
				"_Control"
			});
		}
		// This is the control type passed to Set. It is 100 unless the job is one of the four
		// listed, which use 101.
		int controlType = 100;
		if (jobId == 250 || jobId == 109 || jobId == 68 || jobId == 380)
		{
			controlType = 101;
		}
		if (jobId == 86)
		{
			int mementoType = (int)QuestResData.memento.type;
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				mementoType.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 416)
		{
			int mementoType = (int)QuestResData.memento.type;
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				mementoType.ToString("00"),
				"_Control"
			});
		}
		if (jobId == 317)
		{
			this.gobjSkillTarget = BattleCommon.GetEnemyObjects(true);
		}
		if (jobId == 344)
		{
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_01_Control"
			});
			// Clears the skill's target list and both target references, so later code sees no
			// current target for this job.
			this.gobjPremiumSkill.GetComponent<JobSkillController>().ResetTargetList();
			base.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject(null);
			this.gobjTargetObject = null;
		}
		if (jobId == 492 || jobId == 356)
		{
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_00_Control"
			});
		}
		if (jobId == 377)
		{
			// With isGetPictroEp set, a roll of 37 gives 37 % 4 + 1 = 2, so result 0 cannot
			// repeat. With param0 0, a roll of 37 gives 37 % 5 = 2. Otherwise rolls 0..95 give 0
			// and 96..99 give 1..4. Ten or more totals, or an exa quest, force 5.
			int randomValue = QuestResData.resumeBattle.premSkillRandomAll[this.mId][0];
			int result = 0;
			if (QuestResData.isGetPictroEp)
			{
				result = randomValue % 4 + 1;
			}
			else if (GameResData.player[this.mId].premiumData.param0 == 0)
			{
				result = randomValue % 5;
			}
			else if (randomValue < 96)
			{
				result = 0;
			}
			else
			{
				result = randomValue - 95;
			}
			if (QuestResData.pictroPsTotal >= 10 || GameResData.questData.isExa)
			{
				result = 5;
			}
			this.mPremMsgCnt = result;
			QuestResData.resumeBattle.premCount[this.mId]++;
			QuestResData.pictroPsTotal++;
			m_unit_premium_option option = MasterData.UnitPremiumOption[GameResData.player[this.mId].cid];
			// Each result grants its reward and then maps to the animation variant. Results 3 and
			// 4 reuse variant 02, and 5 (default) uses variant 03.
			switch (result)
			{
			case 0:
				QuestResData.resumeBattle.pictroGetEp = option.Param0;
				QuestResData.isGetPictroEp = true;
				break;
			case 1:
				QuestResData.resumeBattle.pictroGetChocobo += option.Param1;
				QuestResData.DropItem value = new QuestResData.DropItem
				{
					name = "チョコボ",
					type = 1,
					id = 126,
					num = 1
				};
				QuestResData.dropData.dropItem.Add(value);
				break;
			case 2:
				QuestResData.resumeBattle.pictroGetGil += option.Param2;
				QuestResData.dropData.gil += option.Param2;
				break;
			case 3:
				QuestResData.resumeBattle.pictroGetGil += option.Param3;
				QuestResData.dropData.gil += option.Param3;
				result = 2;
				break;
			case 4:
				QuestResData.resumeBattle.pictroGetGil += option.Param4;
				QuestResData.dropData.gil += option.Param4;
				result = 2;
				break;
			default:
				result = 3;
				break;
			}
			controlName = string.Concat(new object[]
			{
				"AbiStart_Prem_",
				jobId.ToString("000"),
				"1_",
				result.ToString("00"),
				"_Control"
			});
			// A new roll is stored now for the next use of this skill.
			QuestResData.resumeBattle.premSkillRandomAll[this.mId][0] = UnityEngine.Random.Range(0, 100);
		}
		// If Set fails, the method stops here, so no dice damage is applied and no state is reset.
		bool isSet = this.gobjPremiumSkill.GetComponent<JobSkillController>().Set(controlType, controlName, Vector3.zero, Vector3.zero, false, false, true);
		if (!isSet)
		{
			return;
		}
		if (jobId == 94)
		{
			this.SetDiceDamage(skillIndex);
		}
		// These are per-attack fields, reset for the new premium skill.
		this.mIsAnimDefault = true;
		this.mAttackCnt = 0;
		this.mIsMultiTarget = false;
		this.mTagCnt = 0;
		this.mTagMotionId = 0;
		this.mTagDebuffId = 0;
		this.gobjEnemyObjects = null;
		this.mIsNotBack = false;
		// Records the premium skill's master id in this turn's exa data.
		QuestResData.exaTurnData.characteristic_skill_id_list.Add(GameResData.player[this.mId].premiumData.master_id);
	}

	/// <summary>
	/// Maps the target enemy's ability charge count to a sketch variant: 0→4, 1→3, 2→2, 3→1, 6→0.
	/// Any other count, including 4 and 5, gives 5.
	/// </summary>
	private int GetSketchAbiCount()
	{
		switch (this.gobjTargetObject.GetComponent<Enemy>().GetAbilityChargeCount())
		{
		case 0:
			return 4;
		case 1:
			return 3;
		case 2:
			return 2;
		case 3:
			return 1;
		case 6:
			return 0;
		}
		return 5;
	}

	/// <summary>
	/// Sets every roll slot to -1, then rolls two dice of 0..5. A third die is rolled only when a
	/// 0..99 roll exceeds Rate. With Rate 70, rolls 71..99 (29 of 100) add it.
	/// </summary>
	public void InitDiceNumber()
	{
		int masterId = GameResData.player[this.mId].masterId;
		m_unit_premium_skill premiumSkillData = this.GetPremiumSkillData(0, masterId);
		for (int i = 0; i < QuestResData.resumeBattle.premSkillRandomAll[this.mId].Length; i++)
		{
			QuestResData.resumeBattle.premSkillRandomAll[this.mId][i] = -1;
		}
		QuestResData.resumeBattle.premSkillRandomAll[this.mId][0] = UnityEngine.Random.Range(0, 6);
		QuestResData.resumeBattle.premSkillRandomAll[this.mId][1] = UnityEngine.Random.Range(0, 6);
		if (UnityEngine.Random.Range(0, 100) > premiumSkillData.Rate)
		{
			QuestResData.resumeBattle.premSkillRandomAll[this.mId][2] = UnityEngine.Random.Range(0, 6);
		}
	}

	/// <summary>
	/// Builds a premium damage ability from the master skill and the stored dice. It applies the
	/// result to the target at once, runs the counter check, plays the dice display, and rerolls.
	/// </summary>
	private void SetDiceDamage(int id)
	{
		int masterId = GameResData.player[this.mId].premiumData.master_id;
		m_unit_premium_skill premiumSkill = MasterData.UnitPremiumSkill[masterId];
		GameResData.CharaAbilityData charaAbilityData = new GameResData.CharaAbilityData();
		this.SetTarget(null, false, true);
		charaAbilityData.data.attackType = Define.eAbilityAttackType.premium;
		charaAbilityData.data.effectType = Define.eAbilityEffectType.damage;
		charaAbilityData.data.effectArea = premiumSkill.DamageArea;
		charaAbilityData.data.effectRate = 100;
		charaAbilityData.data.damageType = premiumSkill.DamageType;
		// Copies exactly eight attribute entries from the master skill.
		for (int i = 0; i < 8; i++)
		{
			charaAbilityData.data.attr[i] = premiumSkill.Attr[i];
		}
		charaAbilityData.data.attrFly = premiumSkill.AttrFly;
		this.mNowAttackType = premiumSkill.DamageArea;
		charaAbilityData.type = Define.eAbilityType.premium;
		this.mPremDeathRate = premiumSkill.Param0[0];
		int dice1 = QuestResData.resumeBattle.premSkillRandomAll[this.mId][0];
		int dice2 = QuestResData.resumeBattle.premSkillRandomAll[this.mId][1];
		int dice3 = QuestResData.resumeBattle.premSkillRandomAll[this.mId][2];
		int damage = GameResData.player[this.mId].premiumData.damage;
		// The dice are stored as 0..5, so +2 and +3 turn them into face values 1..6. Two dice 2,2
		// with damage 100 give (2+2+2)×2×100 = 1200.
		if (dice3 == -1)
		{
			int multiplier = 1;
			if (dice1 == dice2)
			{
				multiplier++;
			}
			charaAbilityData.data.effectValue = (dice1 + dice2 + 2) * multiplier * damage;
		}
		else
		{
			// Any matching pair doubles the value, and three of a kind triples it. For dice 3,3,3
			// the value is (3+3+3+3)×3×damage.
			int multiplier = 1;
			if (dice1 == dice2)
			{
				multiplier++;
				if (dice1 == dice3)
				{
					multiplier++;
				}
			}
			else if (dice1 == dice3)
			{
				multiplier++;
			}
			else if (dice2 == dice3)
			{
				multiplier++;
			}
			charaAbilityData.data.effectValue = (dice1 + dice2 + dice3 + 3) * multiplier * damage;
		}
		DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
		DamageController.DamageData damageData = DamageController.CalcPremiumValue(charaAbilityData, base.gameObject, this.gobjTargetObject, 1f, false);
		this.mDamageParam[0].damage = damageData.damageNum;
		this.mDamageParam[0].isCritical = false;
		this.mDamageParam[0].type = damageData.param;
		this.gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum, attackData, damageData.param);
		this.CounterCheck(this.gobjTargetObject, Enemy.eCounterType.Premium, attackData, damageData);
		this.mPremDamageCnt = 0;
		// id 0 shows two dice and any other id shows three, matching whether slot 2 held a roll.
		if (id == 0)
		{
			this.gobjPremiumSkill.GetComponentInChildren<PremDiceController>().PlayTwo(dice1, dice2);
		}
		else
		{
			this.gobjPremiumSkill.GetComponentInChildren<PremDiceController>().PlayThree(dice1, dice2, dice3);
		}
		// The shown dice are locals read before this call, so rerolling does not change the
		// current display or damage.
		this.InitDiceNumber();
	}
}
