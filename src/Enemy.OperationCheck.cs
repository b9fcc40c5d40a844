/*
 * Turns each operation's text scripts into typed trigger and action data, then tests those
 * triggers against the live battle state, alongside accessors for HP and debuff icons.
 * CreateOperationInData and CreateOperationOutData walk mStatus.operationData and fill inData and
 * outData from comma-separated fields. LoadOperationEffect reads outData, so it must run after
 * CreateOperationOutData. The CheckOpIn_/CheckOnIn_ methods read inData, and most of them reject
 * an operation whose validNum is 0 or whose procTiming differs from the timing passed in.
 * ResetOperation restores the per-operation counters and shares mOperationReserveList with the
 * rest of the class.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class Enemy : MonoBehaviour
{
	/// <summary>
	/// Adds the gauge object's local position to the enemy's own local position and then raises y
	/// by 37. For example, gauge (0,50,0) and enemy (100,-20,0) give (100,67,0).
	/// </summary>
	public Vector3 GetHpGaugeTrans()
	{
		Vector3 trans = gobjHpGauge.transform.localPosition + gameObject.transform.localPosition;
		trans.y += 37f;
		return trans;
	}

	/// <summary>
	/// Returns 0 whenever mCheckHp is zero or below, so a negative overkill value never gives a
	/// negative rate. Otherwise it is a fraction such as 250/1000 = 0.25.
	/// </summary>
	public float GetHpRate()
	{
		if (mCheckHp <= 0)
		{
			return 0f;
		}
		return mCheckHp / (float)mMaxHp;
	}
	public int GetHpCur()
	{
		return mCheckHp;
	}
	public int GetHpMax()
	{
		return mMaxHp;
	}

	/** 割合ダメージを受けるか */
	public bool CheckRatioDamage()
	{
		// Ratio damage is refused if this enemy's entry has isDebuffCut set or if the status lacks
		// isRatioDamage. The protect effect plays before the false result, so callers get the
		// visual feedback for free.
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		if (GameResData.enemy[mId].isDebuffCut || !status.isRatioDamage)
		{
			SetProtectEffect();
			return false;
		}

		return true;
	}

	/** スキル・バフ・デバフのリセット */
	public void SkillReset()
	{
		/** バフ・デバフのリセット */
		for (int i = 0; i < 9; ++i)
		{
			// Clears the first nine buffAttribute slots of this enemy's shared entry in
			// GameResData.enemy.
			GameResData.enemy[mId].buffAttribute[i] = 0;
		}

		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Reset();

		// Runs after both the attributes and the icons are cleared, so the recomputed state starts
		// from zero.
		BuffStateUpdate();
	}

	/** 今の発動アビリティの取得 */
	public GameResData.CharaAbilityData GetPlayAbilityData()
	{
		// The chosen ability index is stored per enemy id in the resume data and is then used as
		// an index into this enemy's abilityData.
		int num = QuestResData.resumeBattle.monsterPlayAbilityId[mId];
		return GameResData.enemy[mId].abilityData[num];
	}
	public float GetPlayAbilityValue()
	{
		// While IsEnabledOperation is true, the value comes from master row mSpAttackMasterId's
		// EffectParam0. Otherwise it falls back to the resumed ability's effectValue.
		if (IsEnabledOperation())
		{
			m_unit_ability Data = MasterData.UnitAbilityData[mSpAttackMasterId];
			return Data.EffectParam0;
		}
		int num = QuestResData.resumeBattle.monsterPlayAbilityId[mId];
		return GameResData.enemy[mId].abilityData[num].data.effectValue;
	}
	public int GetPlayAbilityMasterId()
	{
		return mSpAttackMasterId;
	}

	/** 現在のデバフターンを取得 */
	public int GetDebuffTurn(EnemyDebuffIcon.eType type)
	{
		return gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetTurn(type);
	}

	public EnemyDebuffIcon.IconData[] GetDebuffData()
	{
		return gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetIconDatas();
	}

	public EnemyDebuffIcon.IconData GetDebuffData(EnemyDebuffIcon.eType type)
	{
		return gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(type);
	}

	public void SetEndPhase()
	{
		// Poison ticks only when at least one poison icon is set, and the tick damage is that
		// icon's param0.
		if (gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetSetNum(EnemyDebuffIcon.eType.Poison) > 0)
		{
			EnemyDebuffIcon.IconData iconData = gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Poison);
			if (gobjDamage != null)
			{
				// Calls SetOut(-1) on any damage number still on screen before the poison damage
				// is applied.
				gobjDamage.GetComponent<DamageNum>().SetOut(-1);
			}
			SetDamageFast(iconData.param0, null, DamageController.eDamageResultType.poison);
			SetDamage(iconData.param0, DamageController.eDamageResultType.poison, false, false);
			BattleCommon.StartBattleController();
			// スキル発動ログ用
			QuestResData.exaTurnData.debuff_damage += iconData.param0;
			// Each poison tick adds param0 to the turn's debuff damage total and appends 0 to the
			// debuff id log.
			QuestResData.exaTurnData.debuff_id_list.Add(0);
		}
		// Cleared on every end phase, whether or not poison ticked.
		mIsMorphTurn = false;
	}

	public bool IsEndPhaseEnd()
	{
		// Callers poll this method; the end phase counts as finished only once the state hit
		// effect has stopped playing.
		if (gobjStateHitEffect.GetComponent<StateHitEffectController>().IsPlaying())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The parse chosen depends on inId, and inIds without a case leave inData untouched. The lock,
	/// unlock and override id lists are appended to rather than cleared, so calling this twice adds
	/// every id again.
	/// </summary>
	public void CreateOperationInData()
	{
		foreach (GameResData.CharaOperation charaOpData in mStatus.operationData)
		{
			switch (charaOpData.inId)
			{
				case Define.eCharaOpIn.hp:
				case Define.eCharaOpIn.hpNum:
					GameResData.OpInHp opHp = new GameResData.OpInHp();
					// The layout is rate,comp,target,timing. For example, "30,1,-1,-1" gives rate
					// 30, comp 1, target -1 and timing 0, because -1 timing is mapped to 0.
					string[] datasHp = charaOpData.inScript.Split(',');
					opHp.rate = int.Parse(datasHp[0]);
					opHp.compType = (GameResData.OpInHp.Comp)int.Parse(datasHp[1]);
					opHp.target = int.Parse(datasHp[2]);
					int timing = int.Parse(datasHp[3]);
					if (timing == -1)
					{
						timing = 0;
					}
					opHp.procTiming = (GameResData.OpInHp.Timing)timing;
					// hpNum makes CheckOpIn_Hp compare absolute HP instead of a percentage.
					opHp.isCheckNum = (charaOpData.inId == Define.eCharaOpIn.hpNum);
					charaOpData.inData.hp = opHp;
					break;

				case Define.eCharaOpIn.battleStart:
					GameResData.OpInBattleStart opBis = new GameResData.OpInBattleStart();
					string[] datasBs = charaOpData.inScript.Split(',');
					// An empty script splits into one empty field, so it lands here too. Any
					// script with fewer than two fields, including a lone number, becomes turn 1
					// with comp equal.
					if (datasBs[0] == string.Empty || datasBs.Length == 1)	//パラメータが入っていないなら 初回の戦闘開始時に行動
					{
						opBis.turn = 1;
						opBis.turnNow = opBis.turn;
						opBis.compType = GameResData.OpInBattleStart.Comp.equal;
					}
					else
					{
						opBis.turn = int.Parse(datasBs[0]);		//戦闘開始
						// turnNow is not read by CheckOpIn_BattleStart; it is copied from turn at
						// parse time.
						opBis.turnNow = opBis.turn;
						if (datasBs.Length > 1)
						{
							opBis.compType = (GameResData.OpInBattleStart.Comp)int.Parse(datasBs[1]);
						}
						else
						{
							opBis.compType = GameResData.OpInBattleStart.Comp.equal;
						}
					}
					charaOpData.inData.battleStart = opBis;
					break;

				case Define.eCharaOpIn.turn:
					GameResData.OpInTurn opTurn = new GameResData.OpInTurn();
					string[] datasT = charaOpData.inScript.Split(',');
					opTurn.turn = int.Parse(datasT[0]);
					// turnNow is the countdown that CheckOpIn_Turn decrements, and ResetOperation
					// restores it from turn.
					opTurn.turnNow = opTurn.turn;
					opTurn.compType = (GameResData.OpInTurn.Comp)int.Parse(datasT[1]);
					// The timing field is optional and defaults to turnEnd. Fields 1 and 2 are
					// required.
					if (datasT.Length >= 3)
					{
						opTurn.procTiming = (GameResData.OpInTurn.Timing)int.Parse(datasT[2]);
					}
					else
					{
						opTurn.procTiming = GameResData.OpInTurn.Timing.turnEnd;
					}
					charaOpData.inData.turn = opTurn;
					break;

				case Define.eCharaOpIn.damage:
					GameResData.OpInDamage opDamage = new GameResData.OpInDamage();
					string[] datasD = charaOpData.inScript.Split(',');
					// A bracketed script such as "[2,10]" has its brackets stripped and is split
					// again, giving type 2 and arg1 10. Any fields after the second are ignored.
					if (charaOpData.inScript.IndexOf('[') >= 0)
					{
						string script = charaOpData.inScript.Replace("[", string.Empty);
						script = script.Replace("]", string.Empty);
						datasD = script.Split(',');
					}
					opDamage.damageType = (GameResData.OpInDamage.Type)int.Parse(datasD[0]);
					opDamage.arg1 = int.Parse(datasD[1]);
					charaOpData.inData.damage = opDamage;
					break;

				case Define.eCharaOpIn.breakNum:
					GameResData.OpInBreakNum opBreak = new GameResData.OpInBreakNum();
					string[] datasB = charaOpData.inScript.Split(',');
					opBreak.breakNum = int.Parse(datasB[0]);
					// compType stays a plain int. CheckOnIn_BreakNum treats 0 as "gauge count at
					// least breakNum" and 1 as "gauge count at most breakNum".
					opBreak.compType = int.Parse(datasB[1]);
					charaOpData.inData.breakNum = opBreak;
					break;

				case Define.eCharaOpIn.state:
					GameResData.OpInState opState = new GameResData.OpInState();
					opState.stateIdList = new List<int>();
					// In the bracketed form, every field but the last is a state id and the last
					// is the timing. For example, "[3,5,1]" gives ids 3 and 5 with timing 1.
					if (charaOpData.inScript.IndexOf(']') >= 0)
					{
						string script = charaOpData.inScript.Replace("[", string.Empty);
						script = script.Replace("]", string.Empty);
						string[] datasS = script.Split(',');
						for (int i = 0; i < datasS.Length - 1; ++i)
						{
							opState.stateIdList.Add(int.Parse(datasS[i]));
						}
						int timStat = int.Parse(datasS[datasS.Length - 1]);
						if (timStat == -1)
						{
							timStat = 0;
						}
						opState.procTiming = (GameResData.OpInState.Timing)timStat;
					}
					else
					{
						string[] datasS = charaOpData.inScript.Split(',');
						opState.stateIdList.Add(int.Parse(datasS[0]));
						// Without a second field, procTiming keeps the default of the new
						// OpInState. A -1 timing becomes 0.
						if (datasS.Length > 1)
						{
							int timState = int.Parse(datasS[1]);
							if (timState == -1)
							{
								timState = 0;
							}
							opState.procTiming = (GameResData.OpInState.Timing)timState;
						}
					}
					charaOpData.inData.state = opState;
					break;

				case Define.eCharaOpIn.premium:
					GameResData.OpInPremium opPrem = new GameResData.OpInPremium();
					opPrem.premIdList = new List<int>();
					// In the bracketed form every field is a premium id and there is no timing. In
					// the plain form only the first field is read.
					if (charaOpData.inScript.IndexOf(']') >= 0)
					{
						string script = charaOpData.inScript.Replace("[", string.Empty);
						script = script.Replace("]", string.Empty);
						string[] datasP = script.Split(',');
						for (int i = 0; i < datasP.Length; ++i)
						{
							opPrem.premIdList.Add(int.Parse(datasP[i]));
						}
					}
					else
					{
						string[] datasP = charaOpData.inScript.Split(',');
						opPrem.premIdList.Add(int.Parse(datasP[0]));
					}
					charaOpData.inData.premium = opPrem;
					break;

				case Define.eCharaOpIn.jobSkill:
				case Define.eCharaOpIn.jobSkillKind:
					GameResData.OpInJobSkill opJobSkill = new GameResData.OpInJobSkill();
					opJobSkill.jobSkillIdList = new List<int>();
					if (charaOpData.inScript.IndexOf(']') >= 0)
					{
						string script = charaOpData.inScript.Replace("[", string.Empty);
						script = script.Replace("]", string.Empty);
						string[] datasP = script.Split(',');
						for (int i = 0; i < datasP.Length; ++i)
						{
							opJobSkill.jobSkillIdList.Add(int.Parse(datasP[i]));
						}
					}
					else
					{
						string[] datasP = charaOpData.inScript.Split(',');
						opJobSkill.jobSkillIdList.Add(int.Parse(datasP[0]));
					}
					// jobSkill and jobSkillKind share one parse and differ only in which inData
					// slot receives the result.
					if (charaOpData.inId == Define.eCharaOpIn.jobSkill)
					{
						charaOpData.inData.jobSkill = opJobSkill;
					}
					else
					{
						charaOpData.inData.jobSkillKind = opJobSkill;
					}
					break;

				case Define.eCharaOpIn.answerSpeed:
					GameResData.OpInAnswerSpeed opSpeed = new GameResData.OpInAnswerSpeed();
					string[] datasSp = charaOpData.inScript.Split(',');
					opSpeed.speed = int.Parse(datasSp[0]);
					// The layout is speed,comp,timing, and all three fields are required. A -1
					// comp means equal, and a -1 timing means turnEnd.
					if (int.Parse(datasSp[1]) == -1)
					{
						opSpeed.compType = GameResData.OpInAnswerSpeed.Comp.equal;
					}
					else
					{
						opSpeed.compType = (GameResData.OpInAnswerSpeed.Comp)int.Parse(datasSp[1]);
					}
					if (int.Parse(datasSp[2]) == -1)
					{
						opSpeed.procTiming = GameResData.OpInAnswerSpeed.Timing.turnEnd;
					}
					else
					{
						opSpeed.procTiming = (GameResData.OpInAnswerSpeed.Timing)int.Parse(datasSp[2]);
					}
					charaOpData.inData.answer = opSpeed;
					break;

				case Define.eCharaOpIn.memento:
					GameResData.OpInMemento opMemento = new GameResData.OpInMemento();
					string[] datasMe = charaOpData.inScript.Split(',');
					// The layout is memento type,timing; a -1 timing means turnEnd.
					opMemento.compType = (Define.eMemento)int.Parse(datasMe[0]);
					if (int.Parse(datasMe[1]) == -1)
					{
						opMemento.procTiming = GameResData.OpInMemento.Timing.turnEnd;
					}
					else
					{
						opMemento.procTiming = (GameResData.OpInMemento.Timing)int.Parse(datasMe[1]);
					}
					charaOpData.inData.memento = opMemento;
					break;

				case Define.eCharaOpIn.monsterNum:
					GameResData.OpInMonsterNum opMNum = new GameResData.OpInMonsterNum();
					// The layout is num,comp,timing; a -1 timing means turnEnd.
					string[] datasMn = charaOpData.inScript.Split(',');
					opMNum.num = int.Parse(datasMn[0]);
					opMNum.compType = (GameResData.OpInMonsterNum.Comp)int.Parse(datasMn[1]);
					if (int.Parse(datasMn[2]) == -1)
					{
						opMNum.procTiming = GameResData.OpInMonsterNum.Timing.turnEnd;
					}
					else
					{
						opMNum.procTiming = (GameResData.OpInMonsterNum.Timing)int.Parse(datasMn[2]);
					}
					charaOpData.inData.monsterNum = opMNum;
					break;

				case Define.eCharaOpIn.opCountWork:
					GameResData.OpInOperationCountWork opWork = new GameResData.OpInOperationCountWork();
					string[] datasWo = charaOpData.inScript.Split(',');
					opWork.workId = int.Parse(datasWo[0]);
					opWork.num = int.Parse(datasWo[1]);
					opWork.compType = (GameResData.OpInOperationCountWork.Comp)int.Parse(datasWo[2]);
					// The length test is checked first, so a three-field script defaults to
					// turnEnd without indexing past the array.
					if (datasWo.Length < 4 || int.Parse(datasWo[3]) == -1)
					{
						opWork.procTiming = GameResData.OpInOperationCountWork.Timing.turnEnd;
					}
					else
					{
						opWork.procTiming = (GameResData.OpInOperationCountWork.Timing)int.Parse(datasWo[3]);
					}
					charaOpData.inData.opWork = opWork;
					break;
			}

			// The lock, unlock and override scripts are comma lists of ids. An empty string adds
			// nothing.
			if (charaOpData.lockScript != string.Empty)
			{
				string[] datas = charaOpData.lockScript.Split(',');
				for (int i = 0; i < datas.GetLength(0); ++i)
				{
					charaOpData.lockOpIdList.Add(int.Parse(datas[i]));
				}
			}

			if (charaOpData.unlockScript != string.Empty)
			{
				string[] datas = charaOpData.unlockScript.Split(',');
				for (int i = 0; i < datas.GetLength(0); ++i)
				{
					charaOpData.unlockOpIdList.Add(int.Parse(datas[i]));
				}
			}
			if (charaOpData.overrideScript != string.Empty)
			{
				string[] datas = charaOpData.overrideScript.Split(',');
				for (int i = 0; i < datas.GetLength(0); ++i)
				{
					charaOpData.overrideOpIdList.Add(int.Parse(datas[i]));
				}
			}
		}
	}

	/// <summary>
	/// Splits outScript once per operation, and each case reads its fields by position. outIds
	/// without a case, including empty18 and empty19, leave outData untouched.
	/// </summary>
	public void CreateOperationOutData()
	{
		foreach (GameResData.CharaOperation charaOpData in mStatus.operationData)
		{
			string[] data = charaOpData.outScript.Split(',');
			switch (charaOpData.outId)
			{
				case Define.eCharaOpOut.attack:
					GameResData.OpOutAttack opAttack = new GameResData.OpOutAttack();
					opAttack.damage = int.Parse(data[0]);
					// A damage of -1 means this enemy's attack stat, truncated to int. isFirst is
					// true only when the field is exactly 1.
					if (opAttack.damage == -1)
					{
						opAttack.damage = (int)mStatus.atk;
					}
					opAttack.isFirst = (int.Parse(data[1]) == 1);
					opAttack.attackNum = int.Parse(data[2]);
					opAttack.attackType = (GameResData.OpOutAttack.AttackType)int.Parse(data[3]);
					opAttack.messageId = int.Parse(data[4]);
					charaOpData.outData.attack = opAttack;
					break;

				case Define.eCharaOpOut.ability:
					GameResData.OpOutAbility opAbility = new GameResData.OpOutAbility();
					opAbility.abilityId = int.Parse(data[0]);
					opAbility.targetType = (GameResData.OpOutAbility.Target)int.Parse(data[1]);
					opAbility.targetNo = int.Parse(data[2]);
					opAbility.isFirst = int.Parse(data[3]) == 1;
					// deadTarget and entryMsg are optional fields 5 and 6. When they are absent,
					// they keep the defaults of the new OpOutAbility.
					if (data.Length > 4)
					{
						opAbility.deadTarget = int.Parse(data[4]);
					}
					if (data.Length > 5)
					{
						opAbility.entryMsg = int.Parse(data[5]);
					}
					charaOpData.outData.ability = opAbility;
					break;

				case Define.eCharaOpOut.morph:
					GameResData.OpOutMorph opMorph = new GameResData.OpOutMorph();
					opMorph.id = int.Parse(data[0]);
					opMorph.animType = (GameResData.OpOutMorph.Type)int.Parse(data[1]);
					opMorph.msgBefore = int.Parse(data[2]);
					opMorph.msgAfter = int.Parse(data[3]);
					int resT = int.Parse(data[4]);
					// A -1 in the reset, ability or buff type fields maps to 0. The direction
					// field is optional and defaults to 0.
					if (resT == -1)
					{
						resT = 0;
					}
					opMorph.resetType = (GameResData.OpOutMorph.ResetType)resT;
					opMorph.hpType = int.Parse(data[5]);
					int abiT = int.Parse(data[6]);
					if (abiT == -1)
					{
						abiT = 0;
					}
					opMorph.abilityType = (GameResData.OpOutMorph.AbilityType)abiT;
					int bufT = int.Parse(data[7]);
					if (bufT == -1)
					{
						bufT = 0;
					}
					opMorph.buffType = (GameResData.OpOutMorph.BuffType)bufT;
					opMorph.dir = 0;
					if (data.Length > 8)
					{
						opMorph.dir = int.Parse(data[8]);
					}

					charaOpData.outData.morph = opMorph;
					// validNum is forced to 1 for morph operations, replacing whatever count the
					// operation was loaded with.
					charaOpData.validNum = 1;
					break;

				case Define.eCharaOpOut.revival:
				// revival and addition share one layout, animId,messageId,hpRate, and both are
				// stored in outData.revival.
				case Define.eCharaOpOut.addition:
					GameResData.OpOutRevival opRevival = new GameResData.OpOutRevival();
					opRevival.animId = int.Parse(data[0]);
					opRevival.messageId = int.Parse(data[1]);
					opRevival.hpRate = int.Parse(data[2]);
					charaOpData.outData.revival = opRevival;
					break;

				case Define.eCharaOpOut.paramChange:
					GameResData.OpOutParam opParam = new GameResData.OpOutParam();
					opParam.type = (GameResData.OpOutParam.Type)int.Parse(data[0]);
					int arg1 = int.Parse(data[1]);
					opParam.arg1 = arg1;

					switch (opParam.type)
					{
						case GameResData.OpOutParam.Type.immortal:
							if (arg1 > 0)
							{
								// A positive immortal value is a percentage of max HP converted to
								// HP. For example, 25 with mMaxHp 2000 gives 500. This reads
								// mMaxHp, so max HP must be set before this runs.
								opParam.arg1 = (int)(mMaxHp * (arg1 / 100.0f));
							}
							break;

						// For immortalNum the raw value is kept as given. A zero or negative arg1
						// is kept raw for both types.
						case GameResData.OpOutParam.Type.immortalNum:
							if (arg1 > 0)
							{
								opParam.arg1 = arg1;
							}
							break;
					}

					charaOpData.outData.param = opParam;
					break;

				case Define.eCharaOpOut.abilitySp:
					GameResData.OpOutAbilitySp opAbi = new GameResData.OpOutAbilitySp();
					opAbi.type = (GameResData.OpOutAbilitySp.Type)int.Parse(data[0]);
					opAbi.abilityId = int.Parse(data[1]);
					opAbi.arg1 = int.Parse(data[2]);
					charaOpData.outData.abilitySp = opAbi;
					break;

				case Define.eCharaOpOut.resetOp:
					GameResData.OpOutResetOP opReset = new GameResData.OpOutResetOP();
					opReset.targetType = (GameResData.OpOutResetOP.Type)int.Parse(data[0]);
					opReset.targetId = int.Parse(data[1]);
					// Fields 3 to 6 are flags where any nonzero value means true. Their order
					// matches the entry, turn, validNum and play-count flags of ResetOperation.
					opReset.isEntry = int.Parse(data[2]) == 0 ? false : true;
					opReset.isTurn = int.Parse(data[3]) == 0 ? false : true;
					opReset.isValidNum = int.Parse(data[4]) == 0 ? false : true;
					opReset.isPlayNum = int.Parse(data[5]) == 0 ? false : true;

					charaOpData.outData.resetOp = opReset;
					break;

				case Define.eCharaOpOut.selfDamage:
					GameResData.OpOutSelfDamage opSelf = new GameResData.OpOutSelfDamage();
					opSelf.damage = int.Parse(data[0]);
					charaOpData.outData.selfDamage = opSelf;
					break;

				case Define.eCharaOpOut.movePosition:
					GameResData.OpOutMovePosition opMove = new GameResData.OpOutMovePosition();
					opMove.posId = int.Parse(data[0]);
					charaOpData.outData.movePosition = opMove;
					break;

				case Define.eCharaOpOut.opCountWork:
					GameResData.OpOutOperationCountWork opWork = new GameResData.OpOutOperationCountWork();
					opWork.workId = int.Parse(data[0]);
					opWork.setType = (GameResData.OpOutOperationCountWork.eSetType)int.Parse(data[1]);
					opWork.num = int.Parse(data[2]);
					charaOpData.outData.opWork = opWork;
					break;

				case Define.eCharaOpOut.empty18:break;
				case Define.eCharaOpOut.empty19:break;
			}
		}
	}

	/// <summary>
	/// Restores only the turn countdowns of every operation, then drops all reserved operations.
	/// </summary>
	public void ResetOperation()
	{
		for (int i = 0; i < mStatus.operationData.Count; ++i)
		{
			ResetOperation(i, false, true, false, false);
		}

		mOperationReserveList.Clear();
	}

	public void ResetOperation(int opIndex, bool isResetEntry, bool isResetTurn, bool isResetValidNum, bool isResetPlayCount)
	{
		// An index outside the operation list is ignored silently.
		if (opIndex < 0)
		{
			return;
		}
		if (opIndex >= mStatus.operationData.Count)
		{
			return;
		}

		GameResData.CharaOperation opData = mStatus.operationData[opIndex];

		// validNum goes back to validNumMax and playCount back to 0, each only when its flag is
		// set.
		if (isResetValidNum)
		{
			opData.validNum = opData.validNumMax;
		}
		if (isResetPlayCount)
		{
			opData.playCount = 0;
		}

		if (isResetTurn)
		{
			if (opData.inId == Define.eCharaOpIn.turn)
			{
				opData.inData.turn.turnNow = opData.inData.turn.turn;

				if (opData.outId == Define.eCharaOpOut.ability)
				{
					// The turn gauge is reactivated only if this operation is the turn-ability
					// operation that the gauge currently tracks. The gauge then shows the restored
					// count.
					if (GetOperationTurnAbilityIndex(mStatus.operationWork.playAbiNo) == opIndex)
					{
						mIsTurnGaugeActive = true;
						gobjTurnGauge.GetComponent<EnemyTurnGauge>().SetTurn(opData.inData.turn.turnNow);
					}
				}
			}
		}

		if (isResetEntry)
		{
			// Removes this enemy's queued actions for this operation index and any reservation for
			// it. The operation's masterId is then logged as reset.
			BattleCommon.ResetActionList(false, mId, BattleController.ActionType.max, opIndex);
			if (mOperationReserveList.ContainsKey(opIndex))
			{
				mOperationReserveList.Remove(opIndex);
			}

			//スキル発動ログ用
			GameResData.enemy[mId].resetOpIdList.Add(opData.masterId);
		}
	}

	/// <summary>
	/// Applies the per-index reset to every operation with the given outId. If none match, nothing
	/// happens.
	/// </summary>
	public void ResetOperation(Define.eCharaOpOut outId, bool isResetEntry, bool isResetTurn, bool isResetValidNum, bool isResetPlayCount)
	{
		for (int i = 0; i < mStatus.operationData.Count; ++i)
		{
			GameResData.CharaOperation opData = mStatus.operationData[i];

			if (opData.outId != outId)
			{
				continue;
			}

			ResetOperation(i, isResetEntry, isResetTurn, isResetValidNum, isResetPlayCount);
		}
	}

	/// <summary>
	/// Only ability and abilitySp outputs carry an ability id, and every other output is skipped.
	/// Each matching operation registers its master effect group with the attack effect controller,
	/// with no deduplication here.
	/// </summary>
	public void LoadOperationEffect()
	{
		foreach (GameResData.CharaOperation charaOpData in mStatus.operationData)
		{
			int abilityId = -1;
			switch (charaOpData.outId)
			{
				case Define.eCharaOpOut.ability:
					abilityId = charaOpData.outData.ability.abilityId;
					break;

				case Define.eCharaOpOut.abilitySp:
					abilityId = charaOpData.outData.abilitySp.abilityId;
					break;
			}

			if (abilityId == -1)
			{
				continue;
			}

			var AbilityMaster = MasterData.UnitAbilityData[abilityId];
			Define.eAbilityType abType = (Define.eAbilityType)AbilityMaster.Kind;
			gobjAttackBase.GetComponent<AttackEffectController>().JoinAbility(AbilityMaster.EffectGrp, abType, gobjAttackBase);
		}
	}

	/// <summary>
	/// Pure test with no validNum or timing check. It is true only for an init trigger paired with
	/// a paramChange output.
	/// </summary>
	public bool CheckOpIn_Init(GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.init)
		{
			return false;
		}
		if (opData.outId != Define.eCharaOpOut.paramChange)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Same pairing rule as CheckOpIn_Init, but for the revivalInit trigger.
	/// </summary>
	public bool CheckOpIn_RevivalInit(GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.revivalInit)
		{
			return false;
		}
		if (opData.outId != Define.eCharaOpOut.paramChange)
		{
			return false;
		}
		return true;
	}

	/** ブレイクゲージ数を確認 */
	public bool CheckOnIn_BreakNum(GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.breakNum)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}

		GameResData.OpInBreakNum opin = opData.inData.breakNum;
		// The gauge count is a float compared with the integer threshold. Any compType other than
		// 0 or 1 gives false.
		float breakNum = BreakGauge.GetBreakGaugeNum(false);

		switch (opin.compType)
		{
			case 0:
				if (opin.breakNum <= breakNum)
				{
					return true;
				}
				break;

			case 1:
				if (opin.breakNum >= breakNum)
				{
					return true;
				}
				break;
		}

		return false;
	}

	/** ＨＰの指定割合以上、未満を確認 */
	public bool CheckOpIn_Hp(GameResData.OpInHp.Timing timingId, GameResData.CharaOperation opData, GameObject[] enemies = null)
	{
		// Both hp and hpNum triggers are accepted here; isCheckNum decides between an absolute
		// comparison and a percentage comparison.
		if (opData.inId != Define.eCharaOpIn.hp && opData.inId != Define.eCharaOpIn.hpNum)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}

		GameResData.OpInHp opin = opData.inData.hp;

		if (timingId != opin.procTiming)
		{
			return false;
		}

		if (opin.isCheckNum)
		{
			int hp = mCheckHp;
			// A target of -1 or this enemy's own id uses mCheckHp. Any other target needs the
			// enemies array, indexed directly by target.
			if (opin.target != -1 && opin.target != mId)
			{
				if (enemies == null)
				{
					return false;
				}
				hp = enemies[opin.target].GetComponent<Enemy>().GetHpCur();
			}

			switch (opin.compType)
			{
				// over and under are both inclusive. With rate 50 and HP exactly half of max, both
				// hold.
				case GameResData.OpInHp.Comp.over:
					if (opin.rate <= hp)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.under:
					if (opin.rate >= hp)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.equal:
					if (opin.rate == hp)
					{
						return true;
					}
					break;
			}
		}
		else
		{
			// Computes the same value as GetHpRate for this enemy. A zero or negative HP gives a
			// rate of 0.
			float hpRate = mCheckHp / (float)mMaxHp;
			if (mCheckHp <= 0)
			{
				hpRate = 0f;
			}
			if (opin.target != -1 && opin.target != mId)
			{
				if (enemies == null)
				{
					return false;
				}
				hpRate = enemies[opin.target].GetComponent<Enemy>().GetHpRate();
			}

			float rt = hpRate * 100.0f;
			switch (opin.compType)
			{
				case GameResData.OpInHp.Comp.over:
					if (opin.rate <= rt)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.under:
					if (opin.rate >= rt)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.equal:
					// This is an exact float comparison. For example, a third of max HP gives
					// 33.33…, which never equals a rate of 33.
					if (opin.rate == rt)
					{
						return true;
					}
					break;
			}
		}

		return false;
	}

	/// <summary>
	/// This handles only HP triggers aimed at another enemy. The check runs only when that enemy is
	/// the one just damaged (damageId), and the comparison always uses that enemy's HP.
	/// </summary>
	public bool CheckOnIn_HpEls(GameResData.OpInHp.Timing timingId, GameResData.CharaOperation opData, GameObject[] enemies, int damageId)
	{
		if (opData.inId != Define.eCharaOpIn.hp && opData.inId != Define.eCharaOpIn.hpNum)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}

		GameResData.OpInHp opin = opData.inData.hp;

		if (timingId != opin.procTiming)
		{
			return false;
		}

		if (opin.target != -1 && opin.target != mId)
		{
			if (enemies == null)
			{
				return false;
			}
			if (opin.target != damageId)
			{
				return false;
			}

			// When the target is no longer alive and the output is an ability, the script's target
			// field must also equal that enemy's GetId(). If it does not, the check fails.
			if (enemies[opin.target].GetComponent<Enemy>().mIsLiveFast == false)
			{
				int myId = enemies[opin.target].GetComponent<Enemy>().GetId();

				if (opData.outId == Define.eCharaOpOut.ability)
				{
					string[] datasSk = opData.inScript.Split(',');
					if (int.Parse(datasSk[2]) != myId)
					{
						return false;
					}
				}
			}
		}
		else
		{
			return false;
		}

		if (opin.isCheckNum)
		{
			int hp = enemies[opin.target].GetComponent<Enemy>().GetHpCur();

			switch (opin.compType)
			{
				case GameResData.OpInHp.Comp.over:
					if (opin.rate <= hp)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.under:
					if (opin.rate >= hp)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.equal:
					if (opin.rate == hp)
					{
						return true;
					}
					break;
			}
		}
		else
		{
			float hpRate = enemies[opin.target].GetComponent<Enemy>().GetHpRate();

			float rt = hpRate * 100.0f;
			switch (opin.compType)
			{
				case GameResData.OpInHp.Comp.over:
					if (opin.rate <= rt)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.under:
					if (opin.rate >= rt)
					{
						return true;
					}
					break;

				case GameResData.OpInHp.Comp.equal:
					if (opin.rate == rt)
					{
						return true;
					}
					break;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true for every dead trigger, with no validNum check. As a side effect, mOverDamage
	/// is zeroed unless the script's first field is nonzero. For example, "1" keeps it, while "0"
	/// or an empty script clears it.
	/// </summary>
	public bool CheckOnIn_Dead(GameResData.OpInHp.Timing timing, GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.dead)
		{
			return false;
		}

		if (opData.inScript != string.Empty)
		{
			string[] datas = opData.inScript.Split(',');
			if (int.Parse(datas[0]) == 0)
			{
				mOverDamage = 0;
			}
		}
		else
		{
			mOverDamage = 0;
		}
		return true;
	}

	/** ターンを確認 */
	public bool CheckOpIn_Turn(GameResData.OpInTurn.Timing timing, GameResData.CharaOperation opData)
	{
		if (opData.validNum == 0)
		{
			return false;
		}
		if (opData.inId != Define.eCharaOpIn.turn)
		{
			return false;
		}
		// Ability outputs are excluded here. At turnEnd and turnEndLate timings, addition and
		// revival outputs are also excluded.
		if (opData.outId == Define.eCharaOpOut.ability)
		{
			return false;
		}

		GameResData.OpInTurn opin = opData.inData.turn;

		if (timing == GameResData.OpInTurn.Timing.turnEnd || timing == GameResData.OpInTurn.Timing.turnEndLate)
		{
			if (opData.outId == Define.eCharaOpOut.addition)
			{
				return false;
			}
			if (opData.outId == Define.eCharaOpOut.revival)
			{
				return false;
			}
		}

		if (opin.procTiming != timing)
		{
			return false;
		}

		// Each passing call spends one turn. A turn of 3 returns true on the third matching call,
		// and later calls keep decrementing and stay true until ResetOperation restores turnNow.
		opin.turnNow--;
		if (opin.turnNow <= 0)
		{
			return true;
		}

		return false;
	}

	/** 状態異常を確認 */
	public bool CheckOpIn_State(GameResData.OpInState.Timing timing, GameResData.CharaOperation opData, EnemyDebuffIcon.eType type = EnemyDebuffIcon.eType.none)
	{
		if (opData.inId != Define.eCharaOpIn.state)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}

		//スタンなら入らない
		if (GetDebuffTurn(EnemyDebuffIcon.eType.Stop) > 0 || mIsStopFast)
		{
			return false;
		}

		GameResData.OpInState opin = opData.inData.state;

		if (opin.procTiming != timing)
		{
			return false;
		}

		for (int i = 0; i < opin.stateIdList.Count; ++i)
		{
			// When a specific type is passed, listed ids for other types are skipped. Ids of 0 or
			// below are never skipped.
			if (type != EnemyDebuffIcon.eType.none && opin.stateIdList[i] > 0 && opin.stateIdList[i] != (int)type)
			{
				continue;
			}

			// An id of 0 or below means any debuff, and it decides the result at once. Entries
			// after it are never examined.
			if (opin.stateIdList[i] <= 0)
			{
				if (gobjBuffIcon.GetComponent<EnemyDebuffIcon>().IsSet())
				{
					return true;
				}
				return false;
			}
			else if (gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne((EnemyDebuffIcon.eType)opin.stateIdList[i]).isSet)
			{
				return true;
			}
		}

		return false;
	}

	bool CheckOpIn_AnswerSpeed(GameResData.OpInAnswerSpeed.Timing timing, GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.answerSpeed)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}
		if (GetDebuffTurn(EnemyDebuffIcon.eType.Stop) > 0 || mIsStopFast)
		{
			return false;
		}

		GameResData.OpInAnswerSpeed opin = opData.inData.answer;

		if (opin.procTiming != timing)
		{
			return false;
		}

		// equal requires the configured speed to match the puzzle speed. Every other comp value
		// requires the two to differ.
		if (opin.compType == GameResData.OpInAnswerSpeed.Comp.equal)
		{
			return (opin.speed == QuestResData.resumeBattle.puzzleSpeed);
		}
		else
		{
			return (opin.speed != QuestResData.resumeBattle.puzzleSpeed);
		}
	}

	bool CheckOpIn_Memento(GameResData.OpInMemento.Timing timing, GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.memento)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}
		if (GetDebuffTurn(EnemyDebuffIcon.eType.Stop) > 0 || mIsStopFast)
		{
			return false;
		}

		GameResData.OpInMemento opin = opData.inData.memento;

		if (opin.procTiming != timing)
		{
			return false;
		}

		// True when the configured memento type equals the quest's current memento type.
		return (opin.compType == QuestResData.memento.type);
	}

	bool CheckOpIn_MonsterNum(GameResData.OpInMonsterNum.Timing timing, GameResData.CharaOperation opData)
	{
		if (opData.inId != Define.eCharaOpIn.monsterNum)
		{
			return false;
		}
		if (opData.validNum == 0)
		{
			return false;
		}
		if (GetDebuffTurn(EnemyDebuffIcon.eType.Stop) > 0 || mIsStopFast)
		{
			return false;
		}

		GameResData.OpInMonsterNum opin = opData.inData.monsterNum;

		if (opin.procTiming != timing)
		{
			return false;
		}

		// The living-monster count comes from EnemyController. over and under are inclusive, as in
		// the HP checks.
		int num = gobjEnemyController.GetComponent<EnemyController>().GetMonsterNum();
		switch (opin.compType)
		{
			case GameResData.OpInMonsterNum.Comp.over:
				if (opin.num <= num)
				{
					return true;
				}
				break;

			case GameResData.OpInMonsterNum.Comp.under:
				if (opin.num >= num)
				{
					return true;
				}
				break;

			case GameResData.OpInMonsterNum.Comp.equal:
				if (opin.num == num)
				{
					return true;
				}
				break;
		}
		return false;
	}

	public bool CheckOpIn_BattleStart(GameResData.CharaOperation opData, bool isFirst = true)
	{
		if (opData.validNum == 0)
		{
			return false;
		}

		if (opData.inId != Define.eCharaOpIn.battleStart)
		{
			return false;
		}

		GameResData.OpInBattleStart opin = opData.inData.battleStart;

		int battleTurn = QuestResData.battleTurn;

		switch (opin.compType)
		{
			// loop with turn 0 fires on every battle start. Otherwise it fires on multiples of
			// turn; for example, turn 3 fires on battle turns 3, 6 and 9.
			case GameResData.OpInBattleStart.Comp.loop:
				if (opin.turn == 0)
				{
					return true;
				}
				else
					if (battleTurn % opin.turn == 0)
				{
					return true;
				}
				break;
			case GameResData.OpInBattleStart.Comp.over:
				if (opin.turn <= battleTurn)
				{
					return true;
				}
				break;

			case GameResData.OpInBattleStart.Comp.under:
				if (opin.turn >= battleTurn)
				{
					return true;
				}
				break;

			case GameResData.OpInBattleStart.Comp.equal:
				if (opin.turn == battleTurn)
				{
					return true;
				}
				break;
		}

		return false;
	}

	public bool CheckOpIn_TurnStart(GameResData.CharaOperation opData)
	{
		if (opData.validNum == 0)
		{
			return false;
		}
		// Any turnStart trigger with uses left passes; there is no timing or counter.
		if (opData.inId == Define.eCharaOpIn.turnStart)
		{
			return true;
		}

		return false;
	}

	public bool CheckOpIn_TurnEnd(GameResData.CharaOperation opData)
	{
		if (opData.validNum == 0)
		{
			return false;
		}
		// addition and revival outputs never fire from turnEnd, matching the exclusion in
		// CheckOpIn_Turn.
		if (opData.outId == Define.eCharaOpOut.addition)
		{
			return false;
		}
		if (opData.outId == Define.eCharaOpOut.revival)
		{
			return false;
		}
		if (opData.inId == Define.eCharaOpIn.turnEnd)
		{
			return true;
		}

		return false;
	}
}
