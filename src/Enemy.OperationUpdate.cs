/*
 * Picks which of this enemy's scripted operations fire at each battle moment and carries out their
 * effects. Each UpdateOperation_ method walks mStatus.operationData, tests the trigger conditions
 * for that moment through the CheckOpIn_ helpers, and passes each hit to EntryOperation.
 * EntryOperation applies its gates (stop state, lock, unlock and reset lists, use cap), adds one
 * pending use to mOperationReserveList, and then either queues battle-controller actions or calls
 * RunOperation at once. RunOperation spends one use and takes that pending use back off. State
 * that must survive a resume (counter array, resumeActive flags, BGM id, mission flags) is written
 * into QuestResData.resumeBattle along the way.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Enemy : MonoBehaviour
{
	/// <summary>
	/// ターン終了直前のオペレーションチェック.
	/// </summary>
	/// <param name='opData'>Op data.</param>
	public bool CheckOpIn_TurnEndLate(GameResData.CharaOperation opData)
	{
		// validNum 0 means no uses are left; addition and revival outputs are excluded here and
		// picked up only by UpdateOperation_AddRevival.
		if (opData.validNum == 0) {return false;}
		if (opData.outId == Define.eCharaOpOut.addition) {return false;}
		if (opData.outId == Define.eCharaOpOut.revival) {return false;}
		
		if (opData.inId == Define.eCharaOpIn.turnEndLate) {return true;}
		
		return false;
	}

	/// <summary>
	/// オペレーションカウンタ変数のチェック.
	/// </summary>
	/// <returns>The op in operation count work.</returns>
	/// <param name="timing">Timing.</param>
	/// <param name="opData">Op data.</param>
	public bool CheckOpIn_OperationCountWork(GameResData.OpInOperationCountWork.Timing timing, GameResData.CharaOperation opData)
	{
		if (opData.validNum == 0) { return false; }
		if (opData.inId != Define.eCharaOpIn.opCountWork) { return false; }

		// opWork carries the timing, the counter slot, the comparison and the threshold this
		// trigger tests.
		GameResData.OpInOperationCountWork arg = opData.inData.opWork;

		if (arg.procTiming != timing) {return false;}

		int workId = arg.workId;

		// The counter array is shared resume data and is changed by UpdateOperationCountWork, so
		// several operations, including those of other enemies, can react to one counter.
		int workUnit = QuestResData.resumeBattle.operationCountWork[workId];

		// Comparison of threshold num against the counter: over fires when the counter is at least
		// num (num 3, counter 5 fires), under when it is at most num, equal only on a match; any
		// other compType returns false.
		switch (arg.compType)
		{
			case GameResData.OpInOperationCountWork.Comp.over:
				if (arg.num <= workUnit) {return true;}
				break;
			case GameResData.OpInOperationCountWork.Comp.under:
				if (arg.num >= workUnit) {return true;}
				break;
			case GameResData.OpInOperationCountWork.Comp.equal:
				if (arg.num == workUnit) {return true;}
				break;
		}

		return false;
	}
	
	/// <summary>
	/// カウント0 のオペレーション更新.
	/// </summary>
	public void UpdateOperation_Init()
	{
		// paramChange operations triggered by the init input are entered here; every other output
		// waits for UpdateOperation_BattleStart.
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			if (CheckOpIn_Init(opData) == false) {continue;}
			
			// 割り込み以外のパラメータ変更のみ行う.
			// paramChange 以外は UpdateOperation_BattleStart() で実行
			if (opData.outId != Define.eCharaOpOut.paramChange) {continue;}
			// A paramChange operation with no uses left is skipped.
			if (opData.validNum == 0) {continue;}
			
			// バトル開始時に演出はあり得ないので、直接アニメオペレーション更新.
			EntryOperation(op, false, false);
		}
	}

	/// <summary>
	/// 復帰処理初期化時のオペレーション更新.
	/// </summary>
	public void UpdateOperation_RevivalInit()
	{
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			// Runs any output whose trigger is the revival-init check and that still has uses,
			// with isEntryAction false, so no ActionArg is built.
			if (CheckOpIn_RevivalInit(opData) == false) {continue;}
			
			if (opData.validNum == 0) {continue;}
			
			EntryOperation(op, false, false);
		}
	}

	/// <summary>
	/// ダメージ直後のオペレーション更新.
	/// </summary>
	public int UpdateOperation_DamageFast(DamageController.PlayerAttackData attackData)
	{
		// Each operation whose HP trigger holds at damage timing is inserted into the running
		// action sequence; the result of EntryOperation is not checked and the method returns -1
		// in every case.
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			bool isInsert = false;
			
			GameResData.CharaOperation opData = mStatus.operationData[op];

			if (CheckOpIn_Hp(GameResData.OpInHp.Timing.damage, opData))
			{
				isInsert = true;
			}
			
			if (isInsert)
			{
				EntryOperation(op, true, true);
			}
		}
		
		return -1;
	}

	public void UpdateOperation_DamageFast_ElsMonster(GameObject[] enemies, int damageId)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return;
		}

		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			bool isInsert = false;

			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			// The HP trigger here is tested against the enemies array and the id of the damage, so
			// damage that lands on another monster can also fire this enemy's operations.
			if (CheckOnIn_HpEls(GameResData.OpInHp.Timing.damage, opData, enemies, damageId))
			{
				isInsert = true;
			}

			if (isInsert)
			{
				EntryOperation(op, true, true);
			}
		}
	}

	/// <summary>
	/// 自身が倒された時のオペレーション更新.
	/// </summary>
	/// <returns><c>true</c>, if operation_ self dead was updateed, <c>false</c> otherwise.</returns>
	/// <param name="attackData">Attack data.</param>
	private bool UpdateOperation_SelfDead(DamageController.PlayerAttackData attackData)
	{
		// Set once the first non-morph death operation has been handled, so the revival event
		// below is inserted at most once per call.
		bool isEnableUpdate = false;
		
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			bool isInsert = false;
			
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			if (CheckOnIn_Dead(GameResData.OpInHp.Timing.dead, opData))
			{
				isInsert = true;
			}
			
			// A morph output starts the revival path right away through SetDeadRevival instead of
			// being entered on its own.
			if (isInsert == true && opData.outId == Define.eCharaOpOut.morph)
			{
				// モーフの場合は即座に復活演出開始.
				mIsDeadRevival = true;
				SetDeadRevival();
			}
			else
			{
				// 復活勧誘などは次のオペへ移行.
				if (isInsert == true && isEnableUpdate == false)
				{				
					// リザーブ攻撃以上は再エントリーしない.
					bool reserve = false;
					
					// A full reservation (pending count reached validNum, where -1 means no limit)
					// means the operation is already queued as often as allowed, so no extra event
					// is inserted for it.
					if (mOperationReserveList.ContainsKey(op))
					{
						int cnt = mOperationReserveList[op];
						if (opData.validNum != -1 && cnt >= opData.validNum)
						{
							reserve = true;
						}
					}
					
					// 復活復活勧誘オペが登録されていない場合は、eventAction を入れる.
					if (!reserve)
					{
						BattleController.ActionArg actionArg = null;
						actionArg = new BattleController.ActionArg();
						actionArg.targetObject = null;
						// eventId 3 is the same event id that the destruct output of
						// EntryOperation queues.
						actionArg.eventId = 3;					
						actionArg.continueLock = true;
						BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);
					}
					
					isEnableUpdate = true;
				}
				
				// オペレーションエントリー.
				if (isInsert)
				{
					// Every death-triggered operation that is not a morph is entered, not just the
					// first one, even after the event has been inserted.
					EntryOperation(op, true, true);
				}
			}
		}

		// True when at least one non-morph death operation matched, even if EntryOperation then
		// refused it.
		return isEnableUpdate;
	}

	private void SetDeadRevival()
	{
		// EntryOperation refuses everything while mIsStopFast is set, so the flag is cleared for
		// the loop below and restored afterwards.
		bool fBackupStopFast = mIsStopFast;

		mIsStopFast = false;
		// Resets the Stop icon on the debuff display before the morph operations are entered.
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Reset(EnemyDebuffIcon.eType.Stop);

		// 次の有効オペレーションに移行
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			bool isInsert = false;
				
			GameResData.CharaOperation opData = mStatus.operationData[op];

			// Only death-triggered morph operations reach EntryOperation; the other death
			// operations are left to UpdateOperation_SelfDead.
			if (CheckOnIn_Dead(GameResData.OpInHp.Timing.dead, opData))
			{
				isInsert = true;
			}
			
			// モーフィング以外は飛ばす.
			if (isInsert == true && opData.outId != Define.eCharaOpOut.morph)
			{
				continue;
			}

			// オペレーションエントリー.
			if (isInsert)
			{
				EntryOperation(op, true, true);
			}
		}

		// ポップアップ発生前に1度モンスターステータス更新.
		mIsStopFast = fBackupStopFast;

		// Called after the flag is restored, so the controller reads this enemy's status with the
		// morph entries already in place.
		gobjEnemyController.GetComponent<EnemyController>().SetBattleNextStatus();
	}

	/// <summary>
	/// HP下限が設定されている場合の、自身の最終ダメージ値を返す.
	/// </summary>
	/// <returns>The operation_ damage value.</returns>
	/// <param name="damage">Damage.</param>
	public int UpdateOperation_DamageValue(int damage, int curHp, bool invinCheck = false)
	{
		// -1 means no HP-floor operation is active, so damage passes through unchanged.
		if (mStatus.operationWork.immortalOpIndex == -1)
		{
			return damage;
		}
		
		// arg1 of that operation's param output is the lowest HP the enemy may be left with.
		float hpMin = mStatus.operationData[mStatus.operationWork.immortalOpIndex].outData.param.arg1;
		if ((curHp - damage) <= hpMin)
		{
			// Cuts damage so HP ends exactly on the floor, e.g. curHp 100, damage 150, floor 1
			// gives 99; with curHp 1 and damage 10 it gives 0.
			damage = curHp - (int)hpMin;

			// Only when the caller asks for it and the damage is cut to zero is the invincible
			// effect flag raised.
			if (invinCheck && damage == 0)
			{
				mIsInvincibleEffect = true;
			}
		}
		
		return damage;
	}

	/// <summary>
	/// 復帰ターンオペレーションの更新.
	/// </summary>
	public void UpdateOperation_RevivalTurn()
	{		
		foreach (GameResData.CharaOperation opData in mStatus.operationData)
		{
			// 復帰オペレーションの場合、ターンを設定値で初期化.
			if (opData.inId == Define.eCharaOpIn.turn && opData.outId == Define.eCharaOpOut.revival)
			{
				// Resets the countdown to its configured length for every turn-triggered revival
				// operation, so a revival begins a fresh countdown.
				GameResData.OpInTurn arg = opData.inData.turn;
				arg.turnNow = arg.turn;
			}
		}
	}

	/// <summary>
	/// 追加HP・復活のオペレーション更新.
	/// </summary>
	/// <returns><c>true</c>, if operation_ add revival was updateed, <c>false</c> otherwise.</returns>
	/// <param name="enemies">Enemies.</param>
	/// <param name="arg">Argument.</param>
	public bool UpdateOperation_AddRevival(GameObject[] enemies, GameResData.RevivalArg arg)
	{
		// 生きてたら実行しない.
		if (mIsLive) {return false;}
				
		// When any addition output is present, plain revival operations are skipped in the loop
		// below.
		bool fAdditionExists = IsExistsOperation(Define.eCharaOpOut.addition);
		
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];

			if (opData.validNum == 0) {continue;}

			// 追加ＨＰと復活以外はスルー.
			if (opData.outId != Define.eCharaOpOut.addition && 
				opData.outId != Define.eCharaOpOut.revival)
			{
				continue;
			}

			bool isInsert = false;
			
			// 追加がある場合は、通常の復活オペレーションはスルー.
			if (fAdditionExists && opData.outId == Define.eCharaOpOut.revival) {continue;}
			
			if (opData.inId == Define.eCharaOpIn.hp || opData.inId == Define.eCharaOpIn.hpNum)
			{
				// HP-based triggers are tested at both turnEnd and turnEndLate timing; either one
				// is enough.
				if (CheckOpIn_Hp(GameResData.OpInHp.Timing.turnEnd, opData, enemies))
				{
					isInsert = true;
				}
				if (CheckOpIn_Hp(GameResData.OpInHp.Timing.turnEndLate, opData, enemies))
				{
					isInsert = true;
				}
			}
			
			if (opData.inId == Define.eCharaOpIn.turn)
			{
				GameResData.OpInTurn opIn = opData.inData.turn;
				
				// Counts the turn trigger down on every call, whether or not the operation fires;
				// it fires on the call that brings it to exactly 0.
				opIn.turnNow--;
				if (opIn.turnNow == 0) {isInsert = true;}
			}
			
			if (opData.outId == Define.eCharaOpOut.revival || opData.outId == Define.eCharaOpOut.addition)
			{
				// arg is filled in from every revival or addition operation that is looked at,
				// including ones that do not fire, so it ends up holding the last one seen before
				// the loop stops.
				GameResData.OpOutRevival opOut = opData.outData.revival;
				
				arg.animId = opOut.animId;
				arg.messageId = opOut.messageId;
				// hpRate is stored as a percentage, e.g. 50 becomes 0.5.
				arg.hpRate = (float)opOut.hpRate / 100f;
			}
			
			if (isInsert == true)
			{
				// Stops at the first operation that fires and returns whether EntryOperation
				// accepted it; later operations are not looked at.
				bool res = EntryOperation(op, false, false);
				return res;
			}
		}

		return false;
	}

	public bool UpdateOperation_BattleStart()
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		bool fFirstEntry = false;

		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			bool isInsert = false;
			
			// The second argument of CheckOpIn_BattleStart is true.
			if (CheckOpIn_BattleStart(opData, true))
			{
				isInsert = true;
			}

			if (CheckOpIn_OperationCountWork(GameResData.OpInOperationCountWork.Timing.battleStart, opData))
			{
				isInsert = true;
			}
			
			// An operation fires once even when both conditions hold, and is appended to the
			// action list rather than inserted.
			if (isInsert == true)
			{
				EntryOperation(op, true, false);
				fFirstEntry = true;
			}				
		}

		// True when any operation was handed to EntryOperation, whether or not it was accepted.
		return fFirstEntry;
	}

	/// <summary>
	/// ターン開始時のオペレーション更新.
	/// </summary>
	public bool UpdateOperation_TurnStart(GameObject[] enemies)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		bool fFirstEntry = false;
		
		// The checks below are ORed, so an operation whose turn, HP, break, state, answer-speed,
		// memento, monster-count or counter condition holds is entered once.
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			bool isInsert = false;
			
			if (CheckOpIn_Turn(GameResData.OpInTurn.Timing.turnStart, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_TurnStart(opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Hp(GameResData.OpInHp.Timing.turnStart, opData, enemies))
			{
				isInsert = true;
			}
			
			if (CheckOnIn_BreakNum(opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_State(GameResData.OpInState.Timing.turnStart, opData, EnemyDebuffIcon.eType.none))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_AnswerSpeed(GameResData.OpInAnswerSpeed.Timing.turnStart, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Memento(GameResData.OpInMemento.Timing.turnStart, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_MonsterNum(GameResData.OpInMonsterNum.Timing.turnStart, opData))
			{
				isInsert = true;
			}

			if (CheckOpIn_OperationCountWork(GameResData.OpInOperationCountWork.Timing.turnStart, opData))
			{
				isInsert = true;
			}

			if (isInsert == true)
			{
				EntryOperation(op, true, false);
				fFirstEntry = true;
			}
		}
		
		return fFirstEntry;
	}

	/// <summary>
	/// ターン終了時のオペレーション更新.
	/// </summary>
	public bool UpdateOperation_TurnEnd(GameObject[] enemies)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		bool fFirstEntry = false;
				
		// Same ORed pattern as turn start, at turnEnd timing, without the break-count check.
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];

			bool isInsert = false;
			
			if (CheckOpIn_Turn(GameResData.OpInTurn.Timing.turnEnd, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_TurnEnd(opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Hp(GameResData.OpInHp.Timing.turnEnd, opData, enemies))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_State(GameResData.OpInState.Timing.turnEnd, opData, EnemyDebuffIcon.eType.none))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_AnswerSpeed(GameResData.OpInAnswerSpeed.Timing.turnEnd, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Memento(GameResData.OpInMemento.Timing.turnEnd, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_MonsterNum(GameResData.OpInMonsterNum.Timing.turnEnd, opData))
			{
				isInsert = true;
			}

			if (CheckOpIn_OperationCountWork(GameResData.OpInOperationCountWork.Timing.turnEnd, opData))
			{
				isInsert = true;
			}

			if (isInsert == true)
			{
				EntryOperation(op, true, false);
				fFirstEntry = true;
			}
		}
		
		return fFirstEntry;
	}

	/// <summary>
	/// ターン終了直前のオペレーション更新.
	/// </summary>
	public bool UpdateOperation_TurnEndLate(GameObject[] enemies)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		bool fFirstEntry = false;
				
		// Same ORed pattern at turnEndLate timing; CheckOpIn_TurnEndLate leaves addition and
		// revival outputs to UpdateOperation_AddRevival.
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];

			bool isInsert = false;
			
			if (CheckOpIn_Turn(GameResData.OpInTurn.Timing.turnEndLate, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_TurnEndLate(opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Hp(GameResData.OpInHp.Timing.turnEndLate, opData, enemies))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_State(GameResData.OpInState.Timing.turnEndLate, opData, EnemyDebuffIcon.eType.none))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_AnswerSpeed(GameResData.OpInAnswerSpeed.Timing.turnEndLate, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Memento(GameResData.OpInMemento.Timing.turnEndLate, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_MonsterNum(GameResData.OpInMonsterNum.Timing.turnEndLate, opData))
			{
				isInsert = true;
			}

			if (CheckOpIn_OperationCountWork(GameResData.OpInOperationCountWork.Timing.turnEndLate, opData))
			{
				isInsert = true;
			}

			if (isInsert == true)
			{
				EntryOperation(op, true, false);
				fFirstEntry = true;
			}
		}
		
		return fFirstEntry;
	}

	/// <summary>
	/// 攻撃エントリー時のオペレーション更新.
	/// </summary>
	public bool UpdateOperation_AttackEntry(GameObject[] enemies, bool isAbilityOn)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		for (int op = 0; op < mStatus.operationData.Count; op++)
		{			
			GameResData.CharaOperation opData = mStatus.operationData[op];

			bool isInsert = false;
			
			if (CheckOpIn_Turn(GameResData.OpInTurn.Timing.attackEntry, opData))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_Hp(GameResData.OpInHp.Timing.attackEntry, opData, enemies))
			{
				isInsert = true;
			}
			
			if (CheckOpIn_AnswerSpeed(GameResData.OpInAnswerSpeed.Timing.attackEntry, opData))
			{
				isInsert = true;
			}

			if (CheckOpIn_OperationCountWork(GameResData.OpInOperationCountWork.Timing.attackEntry, opData))
			{
				isInsert = true;
			}

			// 'ターン経過で特技発動'の場合は、ターンを戻す.
			if (isInsert == true && isAbilityOn == true && opData.outId == Define.eCharaOpOut.attack)
			{
				if (opData.inId == Define.eCharaOpIn.turn && opData.inData.turn.turnNow <= 0)
				{
					opData.inData.turn.turnNow = opData.inData.turn.turn;
				}
			}
			else
			if (isInsert == true)
			{
				EntryOperation(op, true, false);
			}
		}

		// Returns true whenever the liveness gate passes, whether or not anything fired.
		return true;
	}
	
	public bool UpdateOperation_EnemyDead(GameObject[] enemies)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		bool fFirstEntry = false;
		
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			bool isInsert = false;
			
			// Fires on another enemy's death through an HP check at dead timing or a monster-count
			// check, inserting into the running sequence.
			if (CheckOpIn_Hp(GameResData.OpInHp.Timing.dead, opData, enemies))
			{
				isInsert = true;
			}			
			
			if (CheckOpIn_MonsterNum(GameResData.OpInMonsterNum.Timing.dead, opData))
			{
				isInsert = true;
			}
			
			if (isInsert == true)
			{
				EntryOperation(op, true, true);
				fFirstEntry = true;
			}			
		}
		
		return fFirstEntry;
	}

	public int UpdateOperation_State(EnemyDebuffIcon.eType type)
	{
		// リジューム時は演出しない.
		if (GameResData.questData.isResume)
		{
			return -1;
		}
		
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			bool isInsert = false;
			
			GameResData.CharaOperation opData = mStatus.operationData[op];

			// ステートオペレーションのみ.
			if (opData.inData.state == null) {continue;}
			
			// 発生前のステートオペレーションも飛ばす.
			if (opData.inData.state.procTiming != GameResData.OpInState.Timing.none) {continue;}
			
			// Fires when the state check passes at awake timing for the debuff type that was
			// passed in.
			if (CheckOpIn_State(GameResData.OpInState.Timing.awake, opData, type))
			{
				isInsert = true;
			}			
			
			if (isInsert == true)
			{
				EntryOperation(op, true, true);
			}
		}

		return -1;
	}

	public bool UpdateOperation_ResumeContinue(GameObject[] enemies)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}
		
		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];

			// 継続して発動する
			if (opData.resumeActive)
			{
				EntryOperation(op, true, true);
			}
		}
		
		return true;
	}

	public bool UpdateOperation_PremiumSkill(int masterId)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			if (opData.inData.premium == null) {continue;}
			
			List<int> premIdList = opData.inData.premium.premIdList;
			
			if (opData.validNum == 0) {continue;}
			
			for (int idx = 0; idx < premIdList.Count; idx++)
			{
				// A list entry of -1 matches any skill id; break keeps an operation from being
				// entered twice when several entries match.
				if (premIdList[idx] == masterId || premIdList[idx] == -1)
				{
					EntryOperation(op, true, true);
					break;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// ジョブ個別スキル発動オペレーションの更新
	/// </summary>
	/// <returns><c>true</c>, if operation_ skill was updateed, <c>false</c> otherwise.</returns>
	/// <param name="skill">Skill identifier.</param>
	/// <param name="playObject">Play object.</param>
	public bool UpdateOperation_JobSkill(int skill, GameObject playObject)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			if (opData.inData.jobSkill == null) {continue;}
			
			if (opData.validNum == 0) {continue;}
			
			List<int> jobSkillIdList = opData.inData.jobSkill.jobSkillIdList;
			
			for (int idx = 0; idx < jobSkillIdList.Count; idx++)
			{
				// An id with remainder 1 modulo 3 also matches the next two ids, e.g. 4 matches 4,
				// 5 and 6; -1 has remainder -1 in C#, so it goes to the else branch and matches
				// any skill there.
				if (jobSkillIdList[idx] % 3 == 1)
				{
					if (jobSkillIdList[idx] == skill || jobSkillIdList[idx]+1 == skill || jobSkillIdList[idx]+2 == skill || jobSkillIdList[idx] == -1)
					{
						EntryOperation(op, true, true, playObject);
						break;
					}
				}
				else
				{
					if (jobSkillIdList[idx] == skill || jobSkillIdList[idx] == -1)
					{
						EntryOperation(op, true, true, playObject);
						break;
					}
				}
			}
		}
		
		// The target is recorded even when no operation fired.
		gobjTarget = playObject;
		
		return true;
	}
	
	/// <summary>
	/// ジョブ個別スキル種別呼び出しオペレーションの更新
	/// </summary>
	/// <returns><c>true</c>, if operation_ skill kind was updateed, <c>false</c> otherwise.</returns>
	/// <param name="skillKind">Skill kind.</param>
	/// <param name="playObject">Play object.</param>
	public bool UpdateOperation_JobSkillKind(int skillKind, GameObject playObject)
	{
		// マルチ時は、他Playerのダメージならスルー.
		if (mIsLive == false && mIsTransparency == false)
		{
			return false;
		}

		for (int op = 0; op < mStatus.operationData.Count; op++)
		{
			GameResData.CharaOperation opData = mStatus.operationData[op];
			
			if (opData.inData.jobSkillKind == null) {continue;}
			
			if (opData.validNum == 0) {continue;}
			
			List<int> jobSkillIdList = opData.inData.jobSkillKind.jobSkillIdList;
			
			for (int idx = 0; idx < jobSkillIdList.Count; idx++)
			{
				// Plain match on skill kind, or -1 for any kind; the entered action targets
				// playObject.
				if (jobSkillIdList[idx] == skillKind || jobSkillIdList[idx] == -1)
				{
					EntryOperation(op, true, true, playObject);
					break;
				}
			}
		}
		
		gobjTarget = playObject;
		
		return true;
	}

	/// <summary>
	/// オペレーション登録処理
	/// </summary>
	/// <param name="opIndex">Operation index.</param>
	/// <param name="isEntryAction">If set to <c>true</c> is entry action.</param>
	/// <param name="isInsertAction">If set to <c>true</c> is insert action.</param>
	/// <param name="tagObj">Tag object.</param>
	/// <param name="exParam">Ex parameter.</param>
	public bool EntryOperation(int opIndex, bool isEntryAction,
									bool isInsertAction, GameObject tagObj = null, int exParam = -1)
	{
		// 行動不能か?
		if (GetDebuffTurn(EnemyDebuffIcon.eType.Stop) > 0) {return false;}
		// Stop debuff and the stop-fast flag both refuse the entry before any state is touched.
		if (mIsStopFast) {return false;}
		
		// 早送り中のパラメータ変更以外は演出しない.
		if (GameResData.skipOpType == 2 && mStatus.operationData[opIndex].outId != Define.eCharaOpOut.paramChange)
		{
			// skipOpType 2 lets only paramChange operations through.
			return false;
		}

		GameResData.CharaOperation opData = mStatus.operationData[opIndex];

		// バトルコントローラーのActionArg作成.
		BattleController.ActionArg actionArg = null;
		// Without isEntryAction, actionArg stays null; the paramChange, revival, addition,
		// bgmChange, resetOp, entryReset and opCountWork branches do not set fields on it, and
		// RunOperation is given only the index.
		if (isEntryAction)
		{
			actionArg = new BattleController.ActionArg();
			actionArg.targetObject = tagObj;
			actionArg.operationIndex = opIndex;
			actionArg.eventId = -1;
			// continueLock 1 in the data makes the action hold its lock and marks the operation
			// for resume.
			actionArg.continueLock = (opData.continueLock == 1);
		}

		// ロック対象のオペレーション発動チェック.
		if (IsLockOperation(opData)) { return false; }

		// アンロック対象のオペレーション発動チェック.
		if (IsUnlockOperation(opData) == false) { return false; }

		// リセット対象のオペレーションチェック.
		if (IsResetOperation(opData)) { return false; }

		// 特殊オペレーションのオーバーライドチェック.
		SetOverrideOperation(opData);

		// 復帰データに継続設定を保存.
		if (actionArg != null)
		{
			// Written both to the live status and to the resume copy, so
			// UpdateOperation_ResumeContinue can re-enter the operation after a restart.
			mStatus.operationData[opIndex].resumeActive = actionArg.continueLock;
			QuestResData.resumeBattle.operationDataList[mId][opIndex].resumeActive = actionArg.continueLock;
		}
		
		// リザーブ数を増やす.
		if (mOperationReserveList.ContainsKey(opIndex))
		{
			int cnt = mOperationReserveList[opIndex];
			// 既定回数を超えた.
			if (opData.validNum != -1 && cnt >= opData.validNum)
			{
				return false;
			}
			// The pending count goes up by one here and comes back down in RunOperation, so
			// IsLockOperation and IsUnlockOperation see the operation as busy until it has run.
			mOperationReserveList[opIndex] = cnt + 1;
		}
		else
		{
			mOperationReserveList.Add(opIndex, 1);
		}
		
		bool fEntryActionOperate = false;

		switch (mStatus.operationData[opIndex].outId)
		{
			case Define.eCharaOpOut.attack:
			{ // 攻撃
				GameResData.OpOutAttack arg = opData.outData.attack;
				
				actionArg.exParam = exParam;

				if (!isInsertAction)
				{
					if (arg.messageId != -1)
					{
						BattleCommon.EntryBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message, arg.messageId, actionArg);
					}
				}

				// Queues attackNum attack actions against tagObj; an attackNum of 0 or less queues
				// none.
				for (int idx = 0; idx < arg.attackNum; idx++)
				{
					if (isInsertAction)
					{
						// isFirst in the attack data is passed to the insert call; the append path
						// has no such argument.
						BattleCommon.InsertBattleController(this.gameObject, tagObj, BattleController.ActionType.attack, 1.0f, arg.isFirst, actionArg);
					}
					else
					{
						BattleCommon.EntryBattleController(this.gameObject, tagObj, BattleController.ActionType.attack, 1.0f, actionArg);
					}
				}

				// In insert mode the message goes in after the attacks, while in append mode it is
				// queued before them.
				if (isInsertAction)
				{
					if (arg.messageId != -1)
					{
						BattleCommon.InsertBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message, arg.messageId, false, actionArg);
					}
				}

				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.ability:
			{ // 特殊攻撃
				GameResData.OpOutAbility arg = opData.outData.ability;

				actionArg.exParam = exParam;

				SetDebugEntryOperation("ability:" + arg.abilityId.ToString());

				if (isInsertAction)
				{
					if (isEntryAction)
					{
						BattleCommon.InsertBattleController(this.gameObject, tagObj, BattleController.ActionType.exAttack,
						                                    1.0f, arg.isFirst, actionArg);
					}
				}
				else
				{
					if (isEntryAction)
					{
						BattleCommon.EntryBattleController(this.gameObject, tagObj, BattleController.ActionType.exAttack,
						                                   1.0f, actionArg);
					}
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.morph:
			{ // モーフィング
				GameResData.OpOutMorph arg = opData.outData.morph;
				
				SetDebugEntryOperation("morph:" + arg.id.ToString());

				// eventId 0 tells the event action that this is a morph.
				actionArg.eventId = 0;

				if (isInsertAction)
				{
					// Clears this enemy's queued message actions before the morph sequence is
					// inserted.
					BattleCommon.ResetActionList(false, mId, BattleController.ActionType.message);

					// The insert branch adds msgAfter, the event and msgBefore in the reverse of
					// the order the append branch uses; -1 skips a message.
					if (arg.msgAfter != -1)
					{
						BattleCommon.InsertBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message,
						                                    arg.msgAfter, false, actionArg);
					}

					BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);

					if (arg.msgBefore != -1)
					{
						BattleCommon.InsertBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message,
						                                    arg.msgBefore, false, actionArg);
					}
				}
				else
				{
					if (arg.msgBefore != -1)
					{
						BattleCommon.EntryBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message,
						                                   arg.msgBefore, actionArg);
					}

					BattleCommon.EntryBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                   1.0f, actionArg);

					if (arg.msgAfter != -1)
					{
						BattleCommon.EntryBattleController(this.gameObject, this.gameObject, BattleController.ActionType.message,
						                                   arg.msgAfter, actionArg);
					}
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.revival:
			{ // 復活
				SetDebugEntryOperation("revival");
				// 即時実行.
				RunOperation(opIndex);
			} break;
			case Define.eCharaOpOut.addition:
			{ // 追加HP
				SetDebugEntryOperation("addition");
				// 即時実行.
				RunOperation(opIndex);
			} break;
			case Define.eCharaOpOut.message:
			{ // メッセージ演出
				// outScript is a comma list: the first field is the message id, and a second field
				// of 1 makes this enemy the target; a field that is not a number makes int.Parse
				// throw FormatException.
				string[] arg = opData.outScript.Split(new char[] { ',' });
				SetDebugEntryOperation("message");

				GameObject targetObj = null;
				if (arg.Length > 1 && int.Parse(arg[1]) == 1)
				{ // 自分を演出対象とする.
					targetObj = this.gameObject;
				}
				BattleCommon.InsertBattleController(this.gameObject, targetObj, BattleController.ActionType.message,
				                                    int.Parse(arg[0]), false, actionArg);

				// 即時実行.
				RunOperation(opIndex);
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.paramChange:
			{ // パラメータ変更
				// バトルステータスのパラメータ変更を反映.
				// 即時実行.
				ApplyOperationParamChange(opIndex);
				RunOperation(opIndex);
			} break;
			case Define.eCharaOpOut.turnBody:
			{ // 強制実体化
				SetDebugEntryOperation("turnBody");

				// eventId 4 selects forced materialisation in the event action.
				actionArg.eventId = 4;

				if (isInsertAction)
				{
					BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);
				}
				else
				{
					BattleCommon.EntryBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                   1.0f, actionArg);
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.destruct:
			{ // 吹き飛ばし
				SetDebugEntryOperation("destruct");

				// The destruct flag is set on the enemy before the eventId 3 event is queued
				// against tagObj.
				mIsDestruct = true;

				actionArg.eventId = 3;

				if (isInsertAction)
				{
					BattleCommon.InsertBattleController(this.gameObject, tagObj, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);
				}
				else
				{
					BattleCommon.EntryBattleController(this.gameObject, tagObj, BattleController.ActionType.eventAction,
					                                   1.0f, actionArg);
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.escape:
			{ // 逃亡
				SetDebugEntryOperation("escape");

				actionArg.eventId = 1;
				// exParam defaults to 0 and is replaced by the number in outScript when there is
				// one.
				actionArg.exParam = 0;
				if (opData.outScript != string.Empty)
				{
					actionArg.exParam = int.Parse(opData.outScript);
				}

				if (isInsertAction)
				{
					BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);
				}
				else
				{
					BattleCommon.EntryBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                   1.0f, actionArg);
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.bgmChange:
			{ // BGM変更
				int bgmId = 0;
				if (opData.outScript != string.Empty)
				{
					bgmId = int.Parse(opData.outScript);
				}

				SetDebugEntryOperation("bgmChange:" + bgmId.ToString());

				SoundDrv.PlayBgmOnLoad(bgmId);

				// Stored in the resume data so the same BGM id is recorded for a resumed battle.
				QuestResData.resumeBattle.bgmId = bgmId;
			} break;
			case Define.eCharaOpOut.abilitySp:
			{ // 特殊攻撃
				if (isInsertAction)
				{
					if (isEntryAction)
					{
						BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.exAttack,
						                                    1.0f, false, actionArg);
					}
				}
				else
				{
					if (isEntryAction)
					{
						BattleCommon.EntryBattleController(this.gameObject, null, BattleController.ActionType.exAttack,
						                                   1.0f, actionArg);
					}
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.resetOp:
			{ // リセットオペレーション
				GameResData.OpOutResetOP arg = opData.outData.resetOp;

				SetDebugEntryOperation("resetOp:" + arg.targetId.ToString());

				// The reset target is either every operation with a given output id or the
				// operation whose id GetOperationIndexById resolves; the four flags choose which
				// parts are reset.
				if (arg.targetType == GameResData.OpOutResetOP.Type.outId)
				{ // 出力値で対象を決める.
					ResetOperation((Define.eCharaOpOut)arg.targetId, arg.isEntry, arg.isTurn, arg.isValidNum, arg.isPlayNum);
				}
				else
				{ // 登録されているオペIdで対象を決める.
					int porcOpIndex = GetOperationIndexById(arg.targetId);
					ResetOperation(porcOpIndex, arg.isEntry, arg.isTurn, arg.isValidNum, arg.isPlayNum);
				}

				// 即時実行.
				RunOperation(opIndex);
			} break;
			case Define.eCharaOpOut.entryReset:
			{ // エントリーリセットオペレーション
				if (opData.outScript != string.Empty)
				{
					// outScript 1 resets only the player's queued actions; any other number, or an
					// empty script, resets every queued action.
					int entryType = int.Parse(opData.outScript);
					if (entryType == 1)
					{ // プレイヤーのみ
						BattleCommon.ResetPlayerActionList();
					}
					else
					{ // 全てのアクションをリセット
						BattleCommon.ResetActionListAll();
					}
				}
				else
				{ // 全てのアクションをリセット
					BattleCommon.ResetActionListAll();
				}
			} break;
			case Define.eCharaOpOut.selfDamage:
			{ // 自己ダメージ
				// eventId 5 selects self-damage; movePosition below uses 6.
				actionArg.eventId = 5;
				
				if (isInsertAction)
				{
					BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);
				}
				else
				{
					BattleCommon.EntryBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                   1.0f, actionArg);
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.movePosition:
			{
				SetDebugEntryOperation("movePosition");

				actionArg.eventId = 6;
				if (isInsertAction)
				{
					BattleCommon.InsertBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                    1.0f, false, actionArg);
				}
				else
				{
					BattleCommon.EntryBattleController(this.gameObject, null, BattleController.ActionType.eventAction,
					                                   1.0f, actionArg);
				}
				fEntryActionOperate = true;
			} break;
			case Define.eCharaOpOut.opCountWork:
			{
				SetDebugEntryOperation("workUpdate");

				// Updates the shared counters and spends the use at once, so the counter
				// operations of later entries see the new value.
				UpdateOperationCountWork(opData.outData.opWork);

				// 即時実行.
				RunOperation(opIndex);
			} break;
		}


		// マルチの場合は、ネットワークにオペレーションを送信する.
		if (GameResData.questData.isMulti && opData.inId != Define.eCharaOpIn.init)
		{
			// Only actions entered for later are sent (an enemy phase hands them out); those
			// inserted into the running sequence or run at once here are not, nor init-triggered ones.
			if (fEntryActionOperate && !isInsertAction)
			{			
				PffMultiPlay.PffmpManager pffm = PffMultiPlay.PffmpManager.GetPffmpManager();
				pffm.AddQueueEnemy(pffm.myPlayerID, mId, PhotonTargets.All);
			}
		}

		return true;
	}

	public void SetDebugEntryOperation(string msg)
	{
	}

	public void SetDebugRunOperation(string msg)
	{
	}

	/// <summary>
	/// 敵個別のオペレーションカウンタを更新する
	/// </summary>
	/// <param name="outData">Out data.</param>
	void UpdateOperationCountWork(GameResData.OpOutOperationCountWork outData)
	{
		int workId = outData.workId;

		switch (outData.setType)
		{
			case GameResData.OpOutOperationCountWork.eSetType.set:
				// workId -1 applies the change to every counter slot.
				if (workId == -1)
				{
					for (int i = 0; i < QuestResData.resumeBattle.operationCountWork.Length; i++)
					{
						QuestResData.resumeBattle.operationCountWork[i] = outData.num;
					}
				}
				else
				{
					QuestResData.resumeBattle.operationCountWork[workId] = outData.num;
				}
				break;
			case GameResData.OpOutOperationCountWork.eSetType.reset:
				if (workId == -1)
				{
					for (int i = 0; i < QuestResData.resumeBattle.operationCountWork.Length; i++)
					{
						QuestResData.resumeBattle.operationCountWork[i] = 0;
					}
				}
				else
				{
					QuestResData.resumeBattle.operationCountWork[workId] = 0;
				}
				break;
			// add and sub change the slot in place, e.g. add with num 3 on a counter of 5 gives 8.
			case GameResData.OpOutOperationCountWork.eSetType.add:
				if (workId == -1)
				{
					for (int i = 0; i < QuestResData.resumeBattle.operationCountWork.Length; i++)
					{
						QuestResData.resumeBattle.operationCountWork[i] += outData.num;
					}
				}
				else
				{
					QuestResData.resumeBattle.operationCountWork[workId] += outData.num;
				}
				break;
			case GameResData.OpOutOperationCountWork.eSetType.sub:
				if (workId == -1)
				{
					for (int i = 0; i < QuestResData.resumeBattle.operationCountWork.Length; i++)
					{
						QuestResData.resumeBattle.operationCountWork[i] -= outData.num;
					}
				}
				else
				{
					QuestResData.resumeBattle.operationCountWork[workId] -= outData.num;
				}
				break;
		}
	}

	/// <summary>
	/// オペレーション内容の実行
	/// </summary>
	public bool RunOperation(int no)
	{
		// A negative index, such as a failed lookup, is ignored and returns false.
		if (no < 0) { return false; }

		GameResData.CharaOperation opData = mStatus.operationData[no];

		// Only a positive count is spent, so -1 (no limit) stays -1 and 0 stays 0.
		if (opData.validNum > 0) { opData.validNum--; }

		opData.playCount ++;

		// A turn-triggered operation rearms its countdown once it has run, unless its output is
		// ability.
		if (opData.inId == Define.eCharaOpIn.turn && opData.outId != Define.eCharaOpOut.ability)
		{
			opData.inData.turn.turnNow = opData.inData.turn.turn;
		}

		// リザーブ数を減らす.
		if (mOperationReserveList.ContainsKey(no))
		{
			int cnt = mOperationReserveList[no];
			// Takes back the pending use added by EntryOperation.
			mOperationReserveList[no] = cnt - 1;
		}

		// 復帰データに実行完了であることをセット.
		QuestResData.resumeBattle.operationDataList[mId][no].resumeActive = false;

		// A positive mission flag is added to the resume data each time the operation runs.
		if (opData.missionFlag > 0)
		{
			QuestResData.resumeBattle.missionFlag.Add(opData.missionFlag);
		}

		return true;
	}

	/// <summary>
	/// 実行ロック対象のオペレーション発動状態を取得
	/// </summary>
	/// <returns><c>true</c>, if lock operation was ised, <c>false</c> otherwise.</returns>
	/// <param name="opData">Op data.</param>
	public bool IsLockOperation(GameResData.CharaOperation opData)
	{
		// リストが無い場合はロック対象では無し.
		if (opData.lockOpIdList.Count == 0) { return false; }

		// An operation is blocked while any operation whose masterId is in its lock list is
		// pending or has run at least once.
		foreach (int lockOpId in opData.lockOpIdList)
		{
			for (int op = 0; op < mStatus.operationData.Count; op++)
			{
				GameResData.CharaOperation tmpOpData = mStatus.operationData[op];

				if (tmpOpData.masterId != lockOpId)
				{
					continue;
				}

				// 予約中がある場合はロック中.
				if (mOperationReserveList.ContainsKey(op) && mOperationReserveList[op] > 0)
				{
					return true;
				}

				// プレイ済がある場合はロック中.
				if (tmpOpData.playCount > 0)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// アンロック対象のオペレーション発動状態を取得
	/// </summary>
	/// <returns><c>true</c>, if lock operation was ised, <c>false</c> otherwise.</returns>
	/// <param name="opData">Op data.</param>
	public bool IsUnlockOperation(GameResData.CharaOperation opData)
	{
		// リストが無い場合はアンロック済み扱い.
		if (opData.unlockOpIdList.Count == 0) { return true; }

		// With a non-empty unlock list, the operation may fire only after one of the listed
		// operations is pending or has run.
		foreach (int unlockOpId in opData.unlockOpIdList)
		{
			for (int op = 0; op < mStatus.operationData.Count; op++)
			{
				GameResData.CharaOperation tmpOpData = mStatus.operationData[op];

				if (tmpOpData.masterId != unlockOpId)
				{
					continue;
				}

				// 予約中がある場合はアンロック.
				if (mOperationReserveList.ContainsKey(op) && mOperationReserveList[op] > 0)
				{
					return true;
				}

				// プレイ済がある場合はアンロック.
				if (tmpOpData.playCount > 0)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// リセット対象のオペレーション発動状態を取得
	/// </summary>
	/// <returns><c>true</c>, if lock operation was ised, <c>false</c> otherwise.</returns>
	/// <param name="opData">Op data.</param>
	public bool IsResetOperation(GameResData.CharaOperation opData)
	{
		// リストが無い場合はリセット対象では無し.
		if (GameResData.enemy[mId].resetOpIdList == null) { return false; }
		if (GameResData.enemy[mId].resetOpIdList.Count == 0) { return false; }

		// Looks up the reset list of this enemy's own data by mId; an operation whose masterId is
		// in it is refused by EntryOperation.
		foreach (int resetOpId in GameResData.enemy[mId].resetOpIdList)
		{
			if (resetOpId == opData.masterId)
			{
				return true;
			}
		}

		return false;
	}
}
