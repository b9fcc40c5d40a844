/*
 * Binds an enemy object to slot id of GameResData.enemy. It copies that status's HP, resets the
 * battle flags, makes sure a BattleCharaCommon exists and builds the operation data before the
 * entry animation starts. Many flags come in pairs: the Fast value holds the outcome decided
 * before effects play, and the plain value follows the effects. SetAttack and SetEvent run one
 * action each, and both report the end back to BattleCharaCommon. Each frame, Update steps any
 * active move, counts the one-shot animation down and then either returns the enemy to Stand or
 * marks a finished death. It handles a pending death request only once no animation is playing.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	敵クラス: フィールド、初期化、毎フレーム処理
*/
public partial class Enemy : MonoBehaviour
{
	// 表示オブジェクト (EnemyController が生成時に設定する)
	public GameObject gobjEnemy;
	public GameObject gobjEnemyController;
	public GameObject gobjBreakGauge;
	public GameObject gobjAttackBase;
	public GameObject gobjBuffIcon;
	public GameObject gobjHpGauge;
	public GameObject gobjTurnGauge;
	public GameObject gobjDamage;
	public GameObject gobjDeathEffect;
	public GameObject gobjHate;
	public GameObject gobjInvincibleEffect;
	public GameObject gobjProtectEffect;
	public GameObject gobjStateHitEffect;
	public GameObject gobjTarget;
	public GameObject[] gobjPlayerObjects;
	/// <summary>
	/// Fixed at nine entries.
	/// </summary>
	public GameObject[] gobjSkillTarget = new GameObject[9];

	private new int mId;
	private GameResData.CharaStatus mStatus;
	private eEnemyAnim mAnimStat;
	private bool mIsAnimDefault;
	private EMoveData mMoveData;
	/// <summary>
	/// Every ChangeAnim restarts this count, and Update decrements mAnimFrame toward zero from it.
	/// </summary>
	private const int ANIM_FRAME = 30;		// 1 回のアニメのフレーム数
	private int mAnimFrame;

	// 生死 (Fast は演出前に確定した値)
	public bool mIsLive;
	/// <summary>
	/// Set together with mIsLive in Initialize and SetEvent. EnemyController.SetDead reads this
	/// Fast value to decide the wipe before death effects finish.
	/// </summary>
	public bool mIsLiveFast;
	public bool mIsEnd;
	public bool mIsEndAction;
	public bool mIsEndActionFast;
	public bool mIsDeadReq;
	public bool mIsDeathFast;
	public bool mIsDeadRevival;
	public bool mIsStopFast;
	public bool mIsTransparency;
	public bool mIsDestruct;
	public bool mIsInvincible;
	public bool mIsInvincibleEffect;
	public bool mIsMorph;
	public bool mIsMorphTurn;
	public bool mIsBuffHold;
	public bool mIsTargetLock;

	// 攻撃
	public bool mIsSpAttack;
	public bool mIsSpAttackOp;
	public int mSpAttackMasterId;
	public int mSpAttackOpIndex;
	public bool mIsMultiTarget;
	public bool mIsMafukenAtiliby;
	public bool mIsMiss;
	public bool mIsReflection;
	public bool mIsReflectionReq;
	public bool mIsDamageSkip;
	public bool mIsDamageLink;
	public int mTagCnt;
	public int mTagAtkCnt;
	public int mAttackEffectWait;
	/// <summary>
	/// Multiplier for the current attack. Initialize resets it to 1 and SetAttack replaces it with
	/// the caller's opt.
	/// </summary>
	public float mDamageOpt = 1.0f;
	public DamageController.OverrideAtkData mOverrideAtkData;

	// 体力
	public int mCheckHp;
	public int mMaxHp;
	public int mOverDamage;
	public int mDrainNum;
	public int mPoisonCount;
	public int mPoisonDamage;
	public float mOptOfsY;

	// ターンゲージ
	public bool mIsTurnGaugeActive;
	public bool mIsTurnGaugeHold;

	// 予約中のオペレーション (index → 発動タイミング)
	public Dictionary<int, int> mOperationReserveList = new Dictionary<int, int>();

	// 属性(eCharaAttr)ごとの弱体アイコン
	private static readonly EnemyDebuffIcon.eType[] typeTbl = {
		EnemyDebuffIcon.eType.Fire,
		EnemyDebuffIcon.eType.Ice,
		EnemyDebuffIcon.eType.Thunder,
		EnemyDebuffIcon.eType.none,
		EnemyDebuffIcon.eType.Earth,
		EnemyDebuffIcon.eType.Saint,
		EnemyDebuffIcon.eType.none,
		EnemyDebuffIcon.eType.Dark,
	};

	/// <summary>
	/// 戦闘に出す。id は GameResData.enemy の番号
	/// </summary>
	public void Initialize(int id, GameObject controller, GameObject[] players)
	{
		mId = id;
		gobjEnemyController = controller;
		gobjPlayerObjects = players;
		if (gobjEnemy == null) gobjEnemy = gameObject;
		mStatus = GameResData.enemy[id];
		mMaxHp = (int)mStatus.maxHp;
		mCheckHp = (int)mStatus.hp;
		// An enemy whose status already has 0 HP (for example, after resuming) starts dead in both
		// the plain and the Fast flag.
		mIsLive = mIsLiveFast = mStatus.hp > 0;
		mIsEnd = mIsEndAction = mIsEndActionFast = false;
		mIsDeadReq = mIsDeathFast = mIsDeadRevival = mIsStopFast = false;
		mIsTransparency = mIsDestruct = mIsInvincible = false;
		mIsSpAttack = false;
		mDamageOpt = 1.0f;
		mOperationReserveList.Clear();
		mAnimStat = eEnemyAnim.In;
		// AddComponent runs only when the object has no BattleCharaCommon, so the one that
		// EnemyController.CreateEnemy adds is reused.
		if (gameObject.GetComponent<BattleCharaCommon>() == null) gameObject.AddComponent<BattleCharaCommon>();
		gameObject.GetComponent<BattleCharaCommon>().Initialize(mStatus, id, gameObject);
		// false marks this character as an enemy in the shared component.
		gameObject.GetComponent<BattleCharaCommon>().SetCharacterType(false);
		CreateOperationInData();
		CreateOperationOutData();
		ChangeAnim(eEnemyAnim.In);
	}

	public int GetId(){ return mId; }
	public int GetSize(){ return mStatus.gsize; }
	public Material GetMaterial()
	{
		Renderer r = gobjEnemy != null ? gobjEnemy.GetComponentInChildren<Renderer>() : null;
		return r != null ? r.material : null;
	}

	// 味方の攻撃に反撃するか (反撃の種類と攻撃の中身を見る)
	public bool CounterCheck(GameObject atkObj, eCounterType atkType, DamageController.PlayerAttackData attackData)
	{
		// Dead enemies (by the Fast value), enemies with a pending death request and statuses
		// without ability data never counter.
		if (!mIsLiveFast || mIsDeadReq || mStatus.abilityData == null) return false;
		for (int i = 0; i < mStatus.abilityData.Length; i++)
		{
			GameResData.CharaAbilityData abi = mStatus.abilityData[i];
			// counter は 1 始まりの反撃種別 (0 は反撃なし)
			if (abi == null || !abi.isSet || abi.data.counter <= 0) continue;
			// counter is 1-based, so counter 1 maps to eCounterType value 0.
			eCounterType type = (eCounterType)(abi.data.counter - 1);
			// Element and WeaponId counters are checked against any attack type; every other
			// counter type must equal atkType exactly.
			if (type != atkType && type != eCounterType.Element && type != eCounterType.WeaponId) continue;
			// When attackData is null, the check gets ability id -1 and a fresh empty
			// PlayerAttackData instead.
			if (!IsCounter(type, new List<int>(), atkObj, atkType, attackData != null ? attackData.abiId : -1, attackData ?? new DamageController.PlayerAttackData())) continue;
			// 反撃: このアビリティで攻撃者に特殊行動を割り込ませる
			QuestResData.resumeBattle.monsterPlayAbilityId[mId] = i;
			BattleController.ActionArg arg = new BattleController.ActionArg();
			arg.targetObject = atkObj;
			// The counter is queued as an exAttack from this enemy aimed at the attacker.
			BattleCommon.InsertBattleController(gameObject, atkObj, BattleController.ActionType.exAttack, 1.0f, true, arg);
			return true;
		}
		return false;
	}

	// 生死の判定
	public bool IsLiveFast(){ return mIsLiveFast; }
	/// <summary>
	/// True while the enemy is alive by the Fast value, or has died but has not finished its final
	/// action.
	/// </summary>
	public bool IsLiveFastOrNotEndAction(){ return mIsLiveFast || !mIsEndActionFast; }
	public bool IsLiveOrDeadRevival(){ return mIsLive || mIsDeadRevival; }
	public bool IsLiveOrTransparencyOrDeadRevival(){ return mIsLive || mIsTransparency || mIsDeadRevival; }
	/// <summary>
	/// A transparent enemy (escaped or translated) is never a live target, even while mIsLive is
	/// set.
	/// </summary>
	public bool IsLiveTarget(){ return mIsLive && !mIsTransparency; }
	// 今ダメージを受けられるか (HP が残っている。予測の生死は IsLiveFastOrNotEndAction)
	public bool IsSetDamageTarget(){ return mIsLive && mStatus.hp > 0 && !mIsTransparency && !mIsDeadReq; }

	// アニメーション切替 (ボスは種類が 0 より大きい)
	private void ChangeAnim(eEnemyAnim anim)
	{
		mAnimStat = anim;
		// The frame count restarts even when there is no display object, so Update still times the
		// animation.
		mAnimFrame = ANIM_FRAME;
		if (gobjEnemy == null) return;
		CharaMgr mgr = gobjEnemy.GetComponent<CharaMgr>();
		// Animation values above Down are clamped to Down before being passed on. Stand is the
		// only animation that passes true as the second argument.
		if (mgr != null) mgr.ChangeSsAnim((CharaMgr.eCharaStat)Mathf.Min((int)anim, (int)CharaMgr.eCharaStat.Down), anim == eEnemyAnim.Stand);
	}

	// 当たり判定
	private void SetBoxCollider(bool isEnable)
	{
		BoxCollider box = gameObject.GetComponent<BoxCollider>();
		if (box != null) box.enabled = isEnable;
	}

	// 復活までのターン
	private void SetRevivalTurn()
	{
		// The enemy keeps a pending revival only if it has a revival out-operation.
		mIsDeadRevival = IsExistsRevivalOperation(Define.eCharaOpOut.revival);
	}

	// 位置移動 (frame 数で point へ)
	public void SetMoveAction(float frame, Vector2 point)
	{
		mMoveData.isActive = true;
		mMoveData.targetPos = point;
		Vector3 now = transform.localPosition;
		// The offset is measured from the current local position. Update later rebuilds the start
		// point as the target minus this offset.
		mMoveData.moveLen = new Vector2(point.x - now.x, point.y - now.y);
		// A minimum of 1 frame keeps the division in Update from using zero. Moving from (0,0) to
		// (30,60) over 30 frames advances (1,2) per frame.
		mMoveData.moveFrame = Mathf.Max(1f, frame);
		mMoveData.moveCnt = 0f;
	}


	//==================================================
	// 行動 (BattleCharaCommon から)
	//==================================================

	// 攻撃: 対象を決め、攻撃モーションのダメージ点でダメージを計算し、行動を終える
	public void SetAttack(GameObject target, float opt, BattleController.ActionArg actionArg, bool isSpAttack)
	{
		mDamageOpt = opt;
		mIsSpAttack = isSpAttack;
		mIsMiss = false;
		// Only special attacks started from an operation record the operation index and its
		// special ability id.
		if (isSpAttack && actionArg != null && actionArg.operationIndex >= 0)
		{
			mIsSpAttackOp = true;
			mSpAttackOpIndex = actionArg.operationIndex;
			mSpAttackMasterId = mStatus.operationData[actionArg.operationIndex].outData.abilitySp.abilityId;
		}
		gobjTarget = target;
		// A missing target, or one that is not a player, is replaced by
		// BattleCommon.GetPlayerObject.
		if (gobjTarget == null || !gobjTarget.GetComponent<BattleCharaCommon>().IsPlayer())
		{
			gobjTarget = BattleCommon.GetPlayerObject(0, isSpAttack, mAttackEffectWait);
		}
		// With no player to hit, the action ends without any motion or damage.
		if (gobjTarget == null)
		{
			gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
			return;
		}
		SetAttackMotion();
		// Triggers the damage point of the motion right away, so the damage is calculated before
		// ActionEnd below.
		AnimCallBack(CharaMgr.eStatus.damage, 0, 0);
		// Only special attacks that did not come from an operation advance the turn gauge. The
		// flag is then cleared for the next attack.
		if (mIsSpAttack && !mIsSpAttackOp) AddGaugeTurn();
		mIsSpAttackOp = false;
		gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
	}

	// オペレーションのイベント行動 (eEnemyEvent)
	public void SetEvent(BattleController.ActionArg arg)
	{
		BattleCharaCommon common = gameObject.GetComponent<BattleCharaCommon>();
		int opIndex = arg != null ? arg.operationIndex : -1;
		// An index that is out of range, or the -1 used when arg is null, leaves opData null.
		// Cases that need it then do nothing.
		GameResData.CharaOperation opData = (opIndex >= 0 && opIndex < mStatus.operationData.Count) ? mStatus.operationData[opIndex] : null;
		// A null arg maps to eEnemyEvent.max, which matches no case. RunOperation and SetEventEnd
		// still run below.
		switch (arg != null ? (eEnemyEvent)arg.eventId : eEnemyEvent.max)
		{
		case eEnemyEvent.morph:
			if (opData != null) ApplyOperationMorphStart(opData.outData.morph);
			break;
		case eEnemyEvent.escape:
		case eEnemyEvent.translate:
			// Escape and translate take the enemy out of battle. It becomes untargetable and
			// finished, and its display object is hidden.
			mIsTransparency = true;
			mIsLive = mIsLiveFast = false;
			mIsEnd = true;
			if (gobjEnemy != null) gobjEnemy.SetActive(false);
			break;
		case eEnemyEvent.destruct:
			SetDestruct();
			break;
		case eEnemyEvent.turnBody:
			mIsTransparency = false;
			break;
		case eEnemyEvent.selfDamage:
			if (opData != null && opData.outData.selfDamage != null) SetDamage(opData.outData.selfDamage.damage, DamageController.eDamageResultType.self, false, true);
			break;
		case eEnemyEvent.movePosition:
			if (opData != null && opData.outData.movePosition != null)
			{
				Vector3 pos = gobjEnemyController.GetComponent<EnemyController>().GetSlotPosition(opData.outData.movePosition.posId);
				// Moves to the slot position over 30 frames.
				SetMoveAction(30f, new Vector2(pos.x, pos.y));
			}
			break;
		}
		RunOperation(opIndex);
		common.SetEventEnd();
	}

	/// <summary>
	/// One-shot animations after which a live enemy goes back to Stand. Die, Split and BossDie are
	/// not listed, so a dead enemy keeps its final pose.
	/// </summary>
	private static bool IsReturnStand(eEnemyAnim anim)
	{
		switch (anim)
		{
		case eEnemyAnim.In:
		case eEnemyAnim.Attack:
		case eEnemyAnim.Damage:
		case eEnemyAnim.Revival:
		case eEnemyAnim.Summon_In:
		case eEnemyAnim.NoMotionAttack:
			return true;
		default:
			return false;
		}
	}

	void Update()
	{
		// 移動
		if (mMoveData.isActive)
		{
			// rate grows by 1/moveFrame per frame and is clamped at 1, so the last step lands
			// exactly on targetPos before the move stops.
			mMoveData.moveCnt += 1f;
			float rate = Mathf.Min(1f, mMoveData.moveCnt / mMoveData.moveFrame);
			Vector2 start = mMoveData.targetPos - mMoveData.moveLen;
			Vector2 p = start + mMoveData.moveLen * rate;
			transform.localPosition = new Vector3(p.x, p.y, transform.localPosition.z);
			if (rate >= 1f) mMoveData.isActive = false;
		}

		// 1 回きりのアニメが終わったら待機へ戻す (死亡・退場はそのまま)
		if (mAnimFrame > 0 && --mAnimFrame == 0)
		{
			// Runs once, on the frame the count reaches zero.
			mIsAnimDefault = false;
			// A dead enemy never returns to Stand.
			if (mIsLive && IsReturnStand(mAnimStat)) ChangeAnim(eEnemyAnim.Stand);
			// 死亡の演出が終わった (復活するものは除く)
			if (!mIsLive && !mIsDeadRevival && (mAnimStat == eEnemyAnim.Die || mAnimStat == eEnemyAnim.Split || mAnimStat == eEnemyAnim.BossDie)) mIsEnd = true;
		}

		// 死亡要求
		if (mIsDeadReq && !IsAnimPlay())
		{
			// A death request waits until the current animation has finished playing.
			DeadReqCheck();
		}
	}
}
