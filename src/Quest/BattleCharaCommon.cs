/*
 * A shared battle wrapper for either a party member or an enemy: it stores the status and the
 * target. Each Set...Common call marks the action as running before passing it on, by message to
 * the party member's object or by a direct call to Enemy. Callers poll IsActionEnd, which becomes
 * true again through ActionEnd, SetEventEnd or Initialize. SetCharacterType must be called for
 * party members, because the side flag starts false and it picks which side's code and data array
 * are used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 味方・敵共通の戦闘キャラ部品: ステータスと行動状態を持ち、行動を PlayerChara / Enemy に渡す
/// </summary>
public class BattleCharaCommon : MonoBehaviour
{
	public bool mIsEnable = true;
	public bool IsHide;
	public float mOptNum = 1.0f;

	private GameResData.CharaStatus mStatus;
	private int mId;
	private bool mIsPlayer;
	private GameObject gobjPosition;
	private GameObject gobjTarget;
	private bool mIsActionEnd = true;
	private bool mIsPlayEvent;
	private bool mIsOfsUpdate;

	public void Initialize(GameResData.CharaStatus status, int id, GameObject position)
	{
		mStatus = status;
		mId = id;
		gobjPosition = position;
		mIsEnable = true;
		mIsActionEnd = true;
		mIsPlayEvent = false;
		IsHide = false;
	}

	public void SetCharacterType(bool isPlayer){ mIsPlayer = isPlayer; }
	public bool IsPlayer(){ return mIsPlayer; }
	public GameResData.CharaStatus GetStatus(){ return mStatus; }
	public void UpdateStatus(GameResData.CharaStatus status)
	{
		mStatus = status;
		// The side flag decides which global array mId writes into.
		if (mIsPlayer) GameResData.player[mId] = status;
		else GameResData.enemy[mId] = status;
	}
	public int GetJobId(){ return mStatus.jobId; }
	public int GetCharacterId(){ return mStatus.cid; }
	public void SetEnable(bool isEnable){ mIsEnable = isEnable; }
	public void SetOptNum(float opt){ mOptNum = opt; }
	public void SetOfsUpdate(bool isUpdate){ mIsOfsUpdate = isUpdate; }

	// 位置 (表示位置の基準)
	public Vector3 GetTranslate()
	{
		GameObject pos = gobjPosition != null ? gobjPosition : gameObject;
		return pos.transform.position;
	}

	public void SetTargetObject(GameObject target){ gobjTarget = target; }
	public GameObject GetTargetObject()
	{
		// Party members ask PlayerChara for their target, and only enemies return the stored one;
		// GetAbilityTarget returns the stored one for both sides.
		if (mIsPlayer) return gameObject.GetComponent<PlayerChara>().GetTargetObject();
		return gobjTarget;
	}
	public GameObject GetAbilityTarget(){ return gobjTarget; }

	// 行動の開始と終了
	public void ActionEnd(){ mIsActionEnd = true; }
	public bool IsActionEnd(){ return mIsActionEnd; }
	private void ActionStart(){ mIsActionEnd = false; }

	// 行動できない (倒れている・いない)
	public bool IsNotAction()
	{
		if (!mIsEnable) return true;
		if (mIsPlayer) return gameObject.GetComponent<PlayerChara>().IsDownOrDownState();
		// A party member needs a PlayerChara component here, and an enemy needs an Enemy
		// component.
		return !gameObject.GetComponent<Enemy>().IsLiveFastOrNotEndAction();
	}

	// イベント行動
	public void SetEventStart(){ mIsPlayEvent = true; }
	public void SetEventEnd(){ mIsPlayEvent = false; mIsActionEnd = true; }
	public bool IsPlayEvnet(){ return mIsPlayEvent; }

	public void SetEventCommon(GameObject target, float opt, BattleController.ActionArg actionArg)
	{
		mOptNum = opt;
		mIsPlayEvent = true;
		ActionStart();
		if (mIsPlayer) gameObject.SendMessage("SetEvent", actionArg);
		else gameObject.GetComponent<Enemy>().SetEvent(actionArg);
	}

	public void SetAttackCommon(GameObject target, float opt, BattleController.ActionArg actionArg)
	{
		mOptNum = opt;
		gobjTarget = target;
		ActionStart();
		if (mIsPlayer)
		{
			BattleController.ActionArg arg = actionArg != null ? actionArg : new BattleController.ActionArg();
			// If a supplied argument has no target, it is changed in place to hold this one.
			if (arg.targetObject == null) arg.targetObject = target;
			gameObject.SendMessage("SetAttack", arg);
		}
		else gameObject.GetComponent<Enemy>().SetAttack(target, opt, actionArg, false);
	}

	public void SetSpAttackCommon(GameObject target, float opt, BattleController.ActionArg actionArg)
	{
		mOptNum = opt;
		gobjTarget = target;
		ActionStart();
		// Enemies get true here as the special-attack flag, where SetAttackCommon passes false.
		if (mIsPlayer) gameObject.SendMessage("SetAttack", actionArg != null ? actionArg : new BattleController.ActionArg());
		else gameObject.GetComponent<Enemy>().SetAttack(target, opt, actionArg, true);
	}

	public void SetCommandAbilityCommon(GameObject target)
	{
		gobjTarget = target;
		ActionStart();
		// Enemies have no command ability, so their action ends at once and IsActionEnd stays
		// true.
		if (mIsPlayer) gameObject.GetComponent<PlayerChara>().SetCommandAbility();
		else ActionEnd();
	}

	public void SetSkillAttackCommon(GameObject target, float opt)
	{
		mOptNum = opt;
		gobjTarget = target;
		ActionStart();
		// Enemy skill attacks also end at once.
		if (mIsPlayer) gameObject.SendMessage("SetSkillAttack");
		else ActionEnd();
	}

	// 攻撃後のジョブスキル
	public void AttackSkillCheckCommon(Define.eSkill skill)
	{
		// Enemies return before ActionStart, so their action state is left untouched.
		if (!mIsPlayer) return;
		ActionStart();
		gameObject.SendMessage("AttackSkillCheck", skill);
	}
	public bool IsAttackSkillSet(){ return mIsPlayer && gameObject.GetComponent<PlayerChara>().IsSkillAct(); }
	/// <summary>
	/// True while a job skill is set and the action begun by AttackSkillCheckCommon has not yet
	/// ended.
	/// </summary>
	public bool IsAttackSkillPlaying(){ return mIsPlayer && gameObject.GetComponent<PlayerChara>().IsSkillAct() && !mIsActionEnd; }
}
