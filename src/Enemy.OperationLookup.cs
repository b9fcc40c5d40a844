/*
 * Looks up, checks and applies the enemy's operations in mStatus.operationData, and answers a few
 * state queries. Operations are found by masterId or by list position. Turn-driven ability
 * operations (inId turn with outId ability) are numbered in list order, and
 * GetOperationTurnAbilityIndex maps that number back to a list index for the next-ability search
 * and the attack step. Parameter changes store the operation's index in mStatus.operationWork
 * fields, where -1 means none. Morph start and end set and clear the same three hold flags.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/*
	敵クラス
*/
public partial class Enemy : MonoBehaviour
{
	/// <summary>
	/// IsAnimPlay treats every state except Stand as animating.
	/// </summary>
	public enum eEnemyAnim {
		In,
		Stand,
		Attack,
		Damage,
		Die,
		Split,		// 分裂＋死亡
		BossDie,	// ボス死亡（エフェクトを出さない演出が特別必要）
		Out,		// 消滅
		Revival,	// 復活
		Summon_In,	// 召喚:登場
		Summon_Out,	// 召喚:退場
		NoMotionAttack,	// モーション無し攻撃
		Max,
	};

	// イベント
	public enum eEnemyEvent {		// 仕様：他のイベントに上書きされて消えるイベントの場合、リストの上のイベントの方が優先度が高い
		morph,			// 変身
		escape,			// 逃走
		translate,		// 変容(前・後アニメだけ再生して何もせず消える)
		destruct,
		turnBody,		// ターン制の体力変更
		selfDamage,		// 体力減少＆道連れ

		movePosition,	// 現在位置の変更

		max
	};

	// 移動情報構造体
	private struct EMoveData {
		public bool isActive;
		public Vector2 targetPos;
		public Vector2 moveLen;
		public float moveFrame;
		public float moveCnt;
	};

	public enum eCounterType {
		/// <summary>
		/// Normal is an alias with the same value as NormalAttack, so both name the first entry.
		/// </summary>
		NormalAttack, Normal = NormalAttack,
		Ability,
		Element,
		Weapon,		// max=4
		JobSkill,	// max=3
		Special,
		Premium,	// max=2
		WeaponId,	// max=1
		EnemyAbility,
		max
	}

	// 上書き対象のオペレーションをリセット
	public bool SetOverrideOperation(GameResData.CharaOperation opData)
	{
		// An empty override list returns false without scanning the enemy's operations.
		if( opData.overrideOpIdList.Count == 0 ){
			// そもそも無いので無視
			return false;
		}

		bool ret = false;
		// Every entry whose masterId matches any listed id is reset, including duplicates. The
		// result is true if at least one reset happened.
		foreach( int setOpId in opData.overrideOpIdList ){
			// リストを走査して対象出力をチェック
			for( int cnt=0; cnt<mStatus.operationData.Count; cnt++ ){
				GameResData.CharaOperation operation = mStatus.operationData[cnt];
				if( operation.masterId != setOpId ){
					// IDが異なります
					continue;
				}

				// 設定したいオペレーションをリセットする
				ResetOperation( cnt, true, false, false, false );
				ret = true;
			}
		}

		return ret;
	}

	// オペレーションIDからオペレーションのステータス配列インデックスを取得
	public int GetOperationIndexById( int masterId )
	{
		// Returns the first matching position, or -1 when no entry has this masterId.
		for( int cnt=0; cnt<mStatus.operationData.Count; cnt++ ){
			GameResData.CharaOperation operation = mStatus.operationData[cnt];

			if( operation.masterId != masterId ){
				// IDが異なります
				continue;
			}

			return cnt;
		}

		return -1;	// 未登録の場合
	}
	
	// NPCがターンを進めていいかどうか調べる
	public bool IsEnabledOperation()
	{
		// The stop debuff or mIsStopFast blocks the turn before the empty-list check is reached.
		if( GetDebuffTurn( EnemyDebuffIcon.eType.Stop ) > 0 || mIsStopFast) {
			// 強制ターンストップ中
			return false;
		}
		
		if( mStatus.operationData.Count == 0 ){
			// オペレーション未登録
			return false;
		}

		return true;
	}

	// 指定された出力属性が使用される可能性があるオペレーションがあるか
	public bool IsExistsOperation(Define.eCharaOpOut outId)
	{
		foreach( GameResData.CharaOperation operation in mStatus.operationData ){
			// An operation with validNum 0 can never match.
			if( operation.validNum == 0 ){
				// 無効なオペレーションは無視
				continue;
			}

			if( operation.outId == outId ){
				return true;
			}
		}

		return false;
	}

	// 特定条件で属性が変化し使用される可能性があるオペレーションがあるか
	public bool IsExistsRevivalOperation(Define.eCharaOpOut outId)
	{
		foreach( GameResData.CharaOperation operation in mStatus.operationData ){
			if( operation.validNum == 0 ){
				// 無効なオペレーションは無視
				continue;
			}

			if( operation.outId == outId ){
				// On resume, if the enemy is alive with hp above 0 and the first valid matching
				// operation already has playCount above 0, the method returns false without
				// looking at later operations.
				if( GameResData.questData.isResume ){
					// 復帰の場合
					if( mIsLive && (mStatus.hp > 0.0f) ){
						// 生存している
						if( operation.playCount > 0 ){
							// 使用済み扱いのオペレーションは実行中断中扱い
							return false;
						}
					}
				}

				return true;
			}
		}

		return false;
	}

	// オペレーション：ターン進行能力の数を取得します
	public int GetOperationTurnAbilityNum()
	{
		// Counts only entries that are both turn-triggered and ability-output. This is the
		// numbering GetOperationTurnAbilityIndex uses.
		int ret = 0;
		for( int cnt=0; cnt<mStatus.operationData.Count; cnt++ ){
			if( mStatus.operationData[cnt].inId != Define.eCharaOpIn.turn ){
				continue;
			}
			if( mStatus.operationData[cnt].outId != Define.eCharaOpOut.ability ){
				continue;
			}

			ret++;
		}

		return ret;
	}

	// 次に実行するターン進行能力の番号を検出
	public int GetOperationTurnAbilityNext( int startNo, out int outNextAbiNo )
	{
		int ret = -1;

		int abimax = GetOperationTurnAbilityNum();

		// Scans abilities cyclically from startNo, wrapping once. With abimax 3 and startNo 2, it
		// tries ability numbers 2, 0, 1.
		for( int cnt=0; cnt<abimax; cnt++ ){
			int no = startNo + cnt;
			if( no >= abimax ){
				no -= abimax;
			}

			int index = GetOperationTurnAbilityIndex( no );
			GameResData.CharaOperation opData = mStatus.operationData[index];
			// Only an ability that is valid, not locked and unlocked is chosen. outNextAbiNo
			// receives its ability number and the list index is returned.
			if( (index != -1) && (mStatus.operationData[index].validNum != 0) && (!IsLockOperation(opData)) && IsUnlockOperation(opData) ){
				outNextAbiNo = no;
				return index;
			}
		}

		// When no ability qualifies, both the ability number and the return value are -1.
		outNextAbiNo = -1;
		return ret;
	}

	// オペレーション：ターン進行能力の実オペレーションの配列インデックスを取得
	public int GetOperationTurnAbilityIndex(int no)
	{
		int ret = -1;
		int abiNo = -1;

		// A negative number returns -1 before any scan.
		if( no < 0 ){
			return -1;
		}

		for( int cnt=0; cnt<mStatus.operationData.Count; cnt++ ){
			if( mStatus.operationData[cnt].inId != Define.eCharaOpIn.turn ){
				continue;
			}

			if( mStatus.operationData[cnt].outId != Define.eCharaOpOut.ability ){
				continue;
			}
	
			// abiNo counts qualifying entries from 0. With list [turn/ability, other,
			// turn/ability], number 1 resolves to index 2.
			abiNo++;
			if( abiNo != no ){
				continue;
			}

			ret = cnt;
			break;
		}
		
		return ret;
	}

	// オペレーション：ターン進行能力を攻撃
	public bool AttackOperationTurnAbility()
	{
		// playAbiNo -1 means no turn ability is selected, so nothing is attacked.
		if( mStatus.operationWork.playAbiNo == -1 ){
			return false;
		}
		
		// ターン進行能力オペレーションを実行
		int index = GetOperationTurnAbilityIndex( mStatus.operationWork.playAbiNo );
		// EntryOperation is called, passing the ability's isFirst, and true is returned only when
		// turnNow is 0. Otherwise the method returns false.
		GameResData.OpInTurn inData = mStatus.operationData[index].inData.turn;
		GameResData.OpOutAbility outData = mStatus.operationData[index].outData.ability;

		// ターン数が溜まっている場合のみ攻撃情報のセットまで実施する
		if( inData.turnNow == 0 ){
			// 攻撃情報のセット
			EntryOperation( index, true, outData.isFirst, null, -1 );
		}else{
			// ターンが終了していない
			return false;
		}

		return true;
	}

	// 特定の出力に設定された効果を適用
	public void ApplyOperationParamChange( int opIndex )
	{
		GameResData.CharaOperation opData = mStatus.operationData[opIndex];
		GameResData.OpOutParam tgtData = opData.outData.param;

		// 種別毎に処理を分ける
		switch( tgtData.type ){
		// arg1 of 0 or less clears the immortal index. The value -2 also marks the enemy dead in
		// both the enemy table and the resume data. A positive arg1 stores this operation's index
		// and clears both death flags.
		case GameResData.OpOutParam.Type.immortal:
		case GameResData.OpOutParam.Type.immortalNum:
			if( tgtData.arg1 <= 0 ){
				mStatus.operationWork.immortalOpIndex = -1;
				
				if( tgtData.arg1 == -2 ){
					// 死亡状態にする
					GameResData.enemy[mId].isDeath = true;
					QuestResData.resumeBattle.monsterDeathState[mId] = true;
				}
			}else{
				mStatus.operationWork.immortalOpIndex = opIndex;

				// 死亡状態を解除する
				GameResData.enemy[mId].isDeath = false;
				QuestResData.resumeBattle.monsterDeathState[mId] = false;
			}
			break;
		case GameResData.OpOutParam.Type.animDamage:
			// ダメージモーションの再生の強制をON/OFF
			mStatus.operationWork.animDamageOpIndex = -1;
			// Only arg1 1 enables the forced damage motion. Any other value leaves it off.
			if( tgtData.arg1 == 1 ){
				mStatus.operationWork.animDamageOpIndex = opIndex;
			}
			break;
		case GameResData.OpOutParam.Type.animAttack:
			// 攻撃モーションの再生の強制をON/OFF
			mStatus.operationWork.animAttackOpIndex = -1;
			// Same rule as the damage case: only arg1 1 enables the forced attack motion.
			if( tgtData.arg1 == 1 ){
				mStatus.operationWork.animAttackOpIndex = opIndex;
			}
			break;
		}
	}

	// 変身開始時に適用される処理を記述
	public void ApplyOperationMorphStart( GameResData.OpOutMorph opData )
	{
		mIsMorph = true;
		mIsTurnGaugeHold = true;
		mIsBuffHold = true;
	}

	// 変身終了時に適用される処理を記述
	public void ApplyOperationMorphEnd()
	{
		mIsMorph = false;
		mIsTurnGaugeHold = false;
		mIsBuffHold = false;
	}

	// 必殺オペレーションの攻撃判定用フラグ取得
	public bool IsSpAttackOp() { return( mIsSpAttackOp ); }

	// アニメ中かどうかをチェック：攻撃アニメは含めない
	public bool IsAnimPlay()
	{
		// A dead enemy never counts as animating.
		if( !mIsLive ){
			// もう居ない
			return false;
		}

		if( mAnimStat != eEnemyAnim.Stand ){
			// 立ち状態ではありません
			return true;
		}

		// An inactive enemy object counts as animating even in Stand.
		if( !gobjEnemy.activeSelf ){
			// 立っていない
			return true;
		}

		return false;
	}

	// 敵の空飛ぶ判定取得
	public bool IsFly()
	{
		// The enemy counts as flying if its fly flag is set or if buffAttribute entry 8 is -1.
		return( GameResData.enemy[mId].isFly || (GameResData.enemy[mId].buffAttribute[8] == -1) );
	}

	// 弱属性判定
	public bool IsWeakElement( Define.eCharaAttr ele )
	{
		// 属性補正が-1の場合も弱点扱い
		return( (GameResData.enemy[mId].weakAttribute[(int)ele] > 0) || (GameResData.enemy[mId].buffAttribute[(int)ele] == -1) );
	}

	// アビリティのチャージターン数を取得
	public int GetAbilityChargeCount()
	{
		// An enemy without an active turn gauge reports 0. Otherwise the count comes from the
		// EnemyTurnGauge on gobjTurnGauge.
		if( !mIsTurnGaugeActive ){
			// ターン制では無い
			return 0;
		}

		return( gobjTurnGauge.GetComponent<EnemyTurnGauge>().GetTurn() );
	}
}
