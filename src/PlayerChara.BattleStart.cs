/*
 * Handles a party member's battle events: deciding whether an incoming hit lands, showing the miss
 * popup, clearing debuffs, recovering after a continue, and setting up skills that play before the
 * enemies act. IsHitAbility can cancel a hit through protection, guardian, hiding or evasion
 * skills, and it undoes state that SetBattleStartSkill set up earlier, such as the alter ego
 * stacks. SetBattleOrder stores the first and last attacker flags, which several
 * SetBattleStartSkill branches read, so it has to run before them. SetBattleStartSkill only
 * decides whether a skill starts; on success it leaves counters and flags on the character. Most
 * per-character values live in GameResData.player[mId], and party-wide values live in
 * QuestResData.
 */
using UnityEngine;
using System;

/// <summary>
///バトル中の味方キャラクターの処理
/// </summary>
public partial class PlayerChara : MonoBehaviour
{
	//***** ここからイベント処理 *****

	/// <summary>
	///被弾可能かのチェック
	/// </summary>
	public bool IsHitAbility ( GameObject counterObject )
	{
		//守護天使の加護
		if ( QuestResData.partyBonus.isProtect )
		{
			// The party protection bonus cancels the hit before any other check, but it still
			// clears the premium sing state just as a landed hit does further down; it shows no
			// miss popup and changes no other state.
			ResetPremiumSingState();
			return false;
		}
		
		// An active guardian deity ability also cancels the hit, but the player controller plays a
		// guard effect for this character instead of the miss popup.
		if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.guardianDeity ) )
		{
			gobjPlayerController.GetComponent<PlayerCharaController>().PlayGurdianGuard( mId, gameObject );
			return false;
		}
		
		//スキル判定
		{
			// These skill checks are tried in order and each match returns false, so a hidden
			// AlterEgo or Jump character never reaches the quick draw, auto potion or shelltron
			// checks below.
			Define.eSkill nowSkillId = GameResData.player[mId].skillData.id;
			
			//身代わり
			if ( nowSkillId == Define.eSkill.s012_AlterEgo
			&& gameObject.GetComponent<BattleCharaCommon>().IsHide )
			{
				// Alter ego absorbs exactly one hit. It clears both skill flags, zeroes the
				// skillTurn and damageRate values it stored when it started, unhides the character
				// and ends the job skill animation.
				mIsSkill		= false;
				mIsSkillAct		= false;
				
				GameResData.player[mId].skillBonus.damageRate	= 0;
				GameResData.player[mId].skillBonus.skillTurn	= 0;
				gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
				gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
				
				SetMissAnim();
				return	false;
			}
			// Shadow alter ego spends one skillQuest stack per absorbed hit. For example, with 2
			// stacks one hit leaves 1 and the effect replays while the character stays hidden; the
			// next hit leaves 0 and the skill ends. The clamp keeps the count from going below
			// zero.
			if ( nowSkillId == Define.eSkill.s039_ShadowAlterEgo
			&& GameResData.player[mId].skillBonus.skillQuest > 0 )
			{
				GameResData.player[mId].skillBonus.skillQuest --;
				
				if ( GameResData.player[mId].skillBonus.skillQuest <= 0 )
				{
					GameResData.player[mId].skillBonus.skillQuest = 0;
					
					mIsSkill		= false;
					mIsSkillAct		= false;
					gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
					gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
				}
				else
				{
					// At least one stack remains, so the shadow effect is shown again rather than
					// ending.
					EnableShadowAlterEgo( true );
				}
				SetMissAnim();
				return	false;
			}
			// A hidden Jump character dodges the hit with only a miss popup and keeps all of its
			// skill state.
			if ( nowSkillId == Define.eSkill.s013_Jump
			&& gameObject.GetComponent<BattleCharaCommon>().IsHide )
			{
				SetMissAnim();
				return	false;
			}
			
			//クイックドロー発動時はさらに攻撃を回避
			if ( IsSetBuff( Define.eStateEffectId.quickDraw ) )
			{
				// Quick draw gets the attacker object for its counter, and the hit still counts as
				// a miss.
				EntryQuickDraw( counterObject );
				SetMissAnim();
				return	false;
			}
			
			//オートポーション回復
			bool	isAutoPotion = IsSetBuff( Define.eStateEffectId.autoPotion );
			// Auto potion and shelltron do not stop the hit. They fire their effect and then fall
			// through, so the method still returns true.
			if ( isAutoPotion )
			{
				PlayAutoPotion();
			}
			
			//シェルトロンカウント
			bool	isShelltron = IsSetBuff( Define.eStateEffectId.shelltron );
			if ( isShelltron )
			{
				SetShelltronCharge();
			}
		}
		
		// Everything from here on runs only for a hit that lands: the team damage count goes up,
		// and the sing and earthquake states are cancelled.
		QuestResData.turnDamageNum++;						//チームが受けたダメージカウントをプラス
		ResetPremiumSingState();							//プレミアム鼓舞解除

		ResetSingState(false);
		SetEarthquakeState( false );
		
		//プレミアム用アリア発動中の場合はオフにする
		if ( mIsPlayTurnPremium && GameResData.player[mId].jobId == (int)Define.eJobId.CasertsReine )
		{
			// The premium aria is reset only for the CasertsReine job while its turn flag is set.
			// Clearing the flag keeps the reset from repeating on later hits in the same turn.
			AbilityStateController.ResetPremiumState( Define.eAbilityEffectType.aria, true );
			mIsPlayTurnPremium = false;
		}
		// True tells the caller the hit can be applied.
		return	true;
	}
	
	/// <summary>
	///ミスアニメーションの表示
	/// </summary>
	public void SetMissAnim ()
	{
		//ミスアニメーションを表示
		Vector3	posMiss = gameObject.transform.localPosition;
		
		//バトル中のアニメーションが前に出る場合、位置調整
		Define.eSkill skillIdMiss = GameResData.player[mId].skillData.id;
		// Guard and Sentinel draw the character further forward while the skill is acting, so the
		// popup moves 24 units left to match. For example, a local x of 100 becomes 76.
		if ( mIsSkillAct )
		{
			if ( skillIdMiss == Define.eSkill.s002_Guard
			|| skillIdMiss == Define.eSkill.s043_Sentinel)
			{
				posMiss.x -= 24.0f;
			}
		}
		
		DamageController.SetDamage( posMiss, -1, DamageController.eDamageResultType.normal, 1.0f );
	}
	
	/// <summary>
	///デバフ関連解除
	/// </summary>
	public void ResetDebuff ( bool isState = true )
	{
		// Freeze and Sleep are checked before mAnimStat is overwritten, so a frozen or sleeping
		// character returns to the stand animation even when isState is false.
		bool	isContinue = isState;
		if(mAnimStat == EAnim.Freeze || mAnimStat == EAnim.Sleep){
			isContinue = true;
		}
		
		//スタンドにする
		if(isState){
			mAnimStat = EAnim.Stand;
		}
		
		//デバフを解除
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().ResetAll(PlayerCharaDebuffController.eResetType.debuff);
		
		//呪いの影解除
		QuestResData.maskLine[mId] = false;
		// Once the curse mask for this slot is cleared, the battle main recalculates darkness from
		// the updated flags.
		gobjBattleController.GetComponent<BattleMain>().SetDarknessUpdate();
		
		//敵の自身へのデバフ付与フラグを解除
		GameResData.player[mId].isDebuffGrant = false;
		
		//被弾時効果状態を解除
		SetReceiveDamageState(false, 0f);
		
		//アビリティ回避状態を解除
		UpdateAvoid(false);
		
		//スリップダメージをチェック
		gobjPlayerController.GetComponent<PlayerCharaController>().CheckSlipData();
		
		// With isState false and the character neither frozen nor asleep, the animation and down
		// flag are left as they are.
		if ( isContinue )
		{
			ChangeAnim( EAnim.Stand );							//アニメーションをチェンジ
			mIsDown		= false;							//倒れ中フラグを解除
		}
	}
	
	/// <summary>
	///コンティニューからの復帰
	/// </summary>
	public void ContinueState ( bool isResumeContinue )
	{
		// Both down flags are cleared on every continue, but SetOut runs only when resuming. The
		// next-battle premium check always runs last.
		mIsDown			= false;								//倒れ中フラグを解除
		mIsMissDown		= false;								//ミス倒れ中フラグを解除
		
		//打ち上げフラグ解除
		if ( isResumeContinue )
		{
			SetOut();
		}
		
		//次戦闘条件プレミアムスキルをチェック
		NextBattlePremCheck ();
	}
	
	/// <summary>
	///赤いバーがPOPされる場所を取得
	/// </summary>
	/// <returns>ターゲット位置</returns>
	public Vector3	GetAnimOfs()
	{
		// The red bar position is the character's local position plus the current animation offset
		// from CharaMgr.
		Vector3	animTrans = gobjCharaPosition.GetComponent<CharaMgr>().GetAnimTrans();
		return	gameObject.transform.localPosition + animTrans;
	}
	
	/// <summary>
	///攻撃する演出可否フラグ設定
	/// </summary>
	public void	SetBattleOrder(bool isFirst,bool isLast)
	{
		// The first and last flags gate the Charge, AlterEgo, WaveShock, ShadowAlterEgo,
		// Decapitate, Meikyo and FastBoost branches of SetBattleStartSkill.
		mIsAttackFirst	= isFirst;
		mIsAttackLast	= isLast;
	}
	
	/// <summary>
	///事前ジョブスキル開始時の設定
	/// </summary>
	public bool SetBattleFirstSkill(int setId)
	{
		Define.eSkill nowSkillId = GameResData.player[mId].skillData.id;
		// Only Sing is handled; any other skill does nothing.
		switch(nowSkillId){
			case	Define.eSkill.s024_Sing:	//シング発動設定
				SetJobSkillName(true,string.Empty);
				mIsSkill		= true;
				mIsSkillAct		= true;
				mIsDown			= false;
				mIsMissDown		= false;
				// Weapon type 4 picks the w04 variant of the Sing start effect, and every other
				// weapon type uses w00.
				string weaponStr = "w00";
				if(GameResData.player[mId].weaponType == 4){
					weaponStr = "w04";
				}
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)nowSkillId, "AbiStart_Com_024_"+weaponStr+"_Control", Vector3.zero, Vector3.zero, false,false,true);
				HideChara();
				AddSingState(true, -1);
				break;
		}
		// Returns false in every case, even after Sing has been started.
		return	false;
	}
	
	/// <summary>
	///攻撃終了時設定処理
	/// </summary>
	public void SetBattleOrderEnd()
	{
		//ファストブースト攻撃情報をリセット
		Define.eSkill nowSkillId = GameResData.player[mId].skillData.id;
		// Fast boost's multi-target flag and attack count are cleared once the attack finishes, so
		// the next attack starts from zero.
		if ( nowSkillId == Define.eSkill.s029_FastBoost ) {
			mIsMultiTarget  = false;
			mAttackCnt      = 0;
		}
	}
	
	/// <summary>
	///敵行動前の設定処理
	/// </summary>
	public bool SetBattleStartSkill(int OrderId,QuestDefine.eBattleStartSkill setId)
	{
		// Every branch below requires BattleCommon.GetEnemyObjects() to be non-null. A setId or
		// skill that matches no branch falls through to the final false.
		int jobId = GameResData.player[mId].jobId;
		Define.eSkill nowSkillId = GameResData.player[mId].skillData.id;
		
		//気絶・戦闘不能の場合は発動しない
		if ( IsDown() || IsCanNotAction(true) ) {
			if ( setId != QuestDefine.eBattleStartSkill.MasterSummon ) {
				if ( setId == QuestDefine.eBattleStartSkill.BahamutShin ) {
					//睡眠中は発動しない
					if ( IsSetBuff( Define.eStateEffectId.sleep ) ) {
						return	false;
					}
				}
				else {
					if ( jobId == (int)Define.eJobId.Caster && setId == QuestDefine.eBattleStartSkill.Nocturne && IsSetBuff( Define.eStateEffectId.noctune ) ) {
						NocturneEndCheck();
					}
					return	false;
				}
			}
		}
		
		//発動済みの場合は処理しない
		if ( mIsSkillFirstPlay )
		return	false;
		
		// Each premium branch checks that enemies exist, then the job and the buff or ability, and
		// on success it sets the same three premium fields.
		if (setId == QuestDefine.eBattleStartSkill.Nocturne)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.noctune))
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Caster)
			{
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.DarkFate)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.darkFate))
			{
				return	false;
			}
			//発動回数チェック
			if (QuestResData.resumeBattle.premCount[mId] != 1)
			{
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = 60f / 6f;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			
			QuestResData.resumeBattle.premCount[mId] = 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.BahamutShin)
		{
			//フラグON時は処理しない
			if ( mIsPremiumFirstPlay )
			{
				// mIsPremiumFirstPlay is shared by BahamutShin, AreaAid and AidingShooting, so
				// once one of them succeeds, all three return false while the flag stays set.
				return	false;
			}
			
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.bahamutShin))
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Princess)
			{
				return	false;
			}
			
			//フラグON
			mIsPremiumFirstPlay	= true;
			
			//演出開始
			mSkillSetCnt = 60f / 6f;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.MasterSummon)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Conjurer)
			{
				return	false;
			}
			//アビリティ発動フラグを持っているか
			if(!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.masterSummon)){
				// Without the master summon ability state, the accumulated turn premium flag is
				// cleared as well as the skill being refused.
				mIsPlayTurnPremium = false;
				return	false;
			}
			//累積プレミアムフラグの判定
			if(!mIsPlayTurnPremium){
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.ExtremeLight)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Supports)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.extremeLight))
			{
				return	false;
			}
			//HP40%以下の時
			if (HpController.GetHpRate() > 0.4f)
			{
				// Extreme light needs an HP rate of 0.4 or less; 0.45 is refused and 0.4 passes.
				// On success the extreme light state is consumed before the effect starts.
				return	false;
			}
			
			//エクストリームライト状態を解除
			gobjDebuffController.GetComponent<PlayerCharaDebuffController> ().Reset( (int)Define.eStateEffectId.extremeLight );
			
			//演出開始
			mSkillSetCnt = OrderId * 60 + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.HealSong)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//発動回数チェック
			if (QuestResData.resumeBattle.premCount[mId] == 0)
			{
				// Heal song needs a non-zero premCount, but unlike dark fate it does not change
				// the count here.
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Innkeeper)
			{
				return	false;
			}
			//アビリティ発動フラグを持っているか
			if(!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.healSong)){
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.AreaAid)
		{
			//フラグON時は処理しない
			if ( mIsPremiumFirstPlay )
			{
				return	false;
			}
			
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Machinery)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.areaAid))
			{
				return	false;
			}
			
			//フラグON
			mIsPremiumFirstPlay	= true;
			
			//演出開始
			mSkillSetCnt = OrderId * 60 + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.Suzaku)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.TypeTP)
			{
				return	false;
			}
			//250%演舞状態
			if (!gobjPlayerController.GetComponent<PlayerCharaController>().IsPlaySummonAibility())
			{
				return	false;
			}
			
			GameResData.StateEffect effectData = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.suzaku);
			// The active suzaku effect must belong to this character; an effect owned by another
			// party member is refused.
			if( effectData == null || effectData.charaId != mId )
			{
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.BlackRequiem)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//発動回数チェック
			if( QuestResData.resumeBattle.premCount[mId] == 0 )
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Dancer)
			{
				return	false;
			}
			//アビリティ発動フラグを持っているか
			if(!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.blackRequiem)){
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 * 2.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.PhantomSword)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.EntryJumpSamurai)
			{
				return	false;
			}
			
			GameResData.StateEffect effectData = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.phantomSword);
			if( effectData == null || effectData.charaId != mId )
			{
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 * 1.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.CanonLaser)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//発動回数チェック
			if( QuestResData.resumeBattle.premCount[mId] == 0 )
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.TP)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.canonLaser))
			{
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 * 1.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.AidingShooting)
		{
			//フラグON時は処理しない
			if ( mIsPremiumFirstPlay )
			{
				return	false;
			}
			
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.aidingShooting))
			{
				return	false;
			}
			
			//フラグON
			mIsPremiumFirstPlay	= true;
			
			//演出開始
			mSkillSetCnt = OrderId * 60 * 1.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.DeschSupport)
		{
			//発動可能か
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//発動回数チェック
			if( QuestResData.resumeBattle.premCount[mId] == 0 )
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.DemonSurgeon)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.deschSupport))
			{
				return	false;
			}
			
			//演出開始
			mSkillSetCnt = OrderId * 60 * 1.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.PsSummon)
		{
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Psychics)
			{
				return	false;
			}
			
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.psSummon))
			{
				return	false;
			}
			
			mSkillSetCnt = OrderId * 60 * 1.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		if (setId == QuestDefine.eBattleStartSkill.Violent)
		{
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return	false;
			}
			//[ジョブIDによる判定]
			if (jobId != (int)Define.eJobId.Viking)
			{
				return	false;
			}
			//状態判定
			if (!IsSetBuff(Define.eStateEffectId.violent))
			{
				return	false;
			}
			// Violent needs the buff and also IsPlayViolent to pass.
			if(!IsPlayViolent())
			{
				return	false;
			}
			//演出開始
			mSkillSetCnt = OrderId * 60 * 1.5f + 1;
			mIsPlayPremiumSkill	= true;
			mPremiumSkillState	= -1;
			mPremDamageCnt		= 0;
			return	true;
		}
		
		// In this switch, a skill whose condition fails breaks out and ends at the final false.
		if (setId == QuestDefine.eBattleStartSkill.First) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			switch(nowSkillId){
				case Define.eSkill.s015_Charge:	//チャージ発動設定
					if(mIsAttackLast){
						SetJobSkillName(true,string.Empty);
						gobjJobSkill.GetComponent<JobSkillController>().Set( (int)nowSkillId, "AbiStart_Com_015_Control", Vector3.zero, Vector3.zero, false,false,true);
						
						// strRate starts from param0 and then adds the support memoria bonus for
						// this skill.
						GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
						//装備品による強化値を加算する
						GameResData.player[mId].skillBonus.strRate += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(nowSkillId, 0);
						
						HideChara();
						mIsSkill		= true;
						mIsSkillEnd		= true;
						// The end wait is 60, or 90 when this character is both the first and the
						// last attacker.
						mSkillEndWait	= 60;
						if(mIsAttackLast && mIsAttackFirst){
							mSkillEndWait	= 90;
						}
						
						//ダメージ判定を停止
						if(GameResData.player[mId].skillData.param1 == 1){
							// A param1 of 1 turns this character's damage type to ignored while
							// charging.
							SetDamageType(Define.eDamageType.ignored);
						}
						return	true;
					}
					break;
				case Define.eSkill.s012_AlterEgo:	//身代わり発動設定
					//開始前に処理する
					if(mIsAttackFirst && !mIsSkillAct){
						SetJobSkillName(true,string.Empty);
						mIsSkill		= true;
						mIsSkillAct		= true;
						mSkillEndWait	= 60;
						gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
						GameResData.player[mId].skillBonus.skillTurn = GameResData.player[mId].skillData.param0;
						GameResData.player[mId].skillBonus.damageRate = GameResData.player[mId].skillData.param1;
	
						//演出開始
						EnableAlterEgo( true );
						SetExaSkillId();
						return	true;
					}
					break;
				case Define.eSkill.s053_EncoreDance:	//アンコールダンス発動設定
					// Encore dance checks IsAttackFirst() rather than the mIsAttackFirst field.
					if(GetDebuffDataOne(Define.eStateEffectId.encoreDance).isActive && !IsAttackFirst()){
						gobjJobSkill.GetComponent<JobSkillController>().Set( (int)nowSkillId , "AbiStart_Com_053_Control", Vector3.zero, Vector3.zero, false,false,true);
						
						HideChara();
						mIsSkill		= true;
						mIsSkillEnd		= true;
						mSkillEndWait	= 60;
						return	true;
					}
					break;
				case Define.eSkill.s055_WaveShock:	//ウェーブショック攻撃発動設定
					if(mIsAttackLast){
						if(IsSetBuff(Define.eStateEffectId.waveShock)){
							gobjJobSkill.GetComponent<JobSkillController>().Set( (int)nowSkillId , "AbiStart_Com_055_1_Control", Vector3.zero, Vector3.zero, false,false,true);
						}else{
							gobjJobSkill.GetComponent<JobSkillController>().Set( (int)nowSkillId , "AbiStart_Com_055_0_Control", Vector3.zero, Vector3.zero, false,false,true);
						}
						HideChara();
						mIsSkill		= true;
						mIsSkillEnd		= true;
						mSkillEndWait	= 60;
						
						// Wave shock also sets mIsAttackSkip. The start effect depends on whether
						// the wave shock buff is already set.
						mIsAttackSkip	= true;
						if(mIsAttackLast && mIsAttackFirst){
							mSkillEndWait	= 90;
						}
						return	true;
					}
					break;
				case Define.eSkill.s039_ShadowAlterEgo:	//シャドーの身代わり発動設定
					//開始前に処理する
					if(mIsAttackFirst && BreakGauge.IsBreakActive(true) && GameResData.player[mId].skillBonus.skillQuest < 2){
						SetJobSkillName(true,string.Empty);
						mIsSkill		= true;
						mIsSkillAct		= true;
						mSkillEndWait	= 60;
						gameObject.GetComponent<BattleCharaCommon>().IsHide = true;
						GameResData.player[mId].skillBonus.skillQuest ++;
						
						//演出開始
						EnableShadowAlterEgo( true );
						SetExaSkillId();
						return	true;
					}
					break;
				case Define.eSkill.s027_Decapitate:
					if(mIsAttackLast && BreakGauge.IsBreakActive(true)){
						// Decapitate only raises a request flag here and plays no effect.
						mIsSkillReq		= true;
						return	true;
					}
					break;
			}
		}
		else if(setId == QuestDefine.eBattleStartSkill.Praise) {
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//賛美を唄う
			if (nowSkillId == Define.eSkill.s042_Praise)
			{
				//累積プレミアム鼓舞が発動していない場合は処理しない
				if(!mIsPlayPremiumSing && mIsSkillAct){
					return	false;
				}
				
				mPraiseBeforeId	= gobjPlayerController.GetComponent<PlayerCharaController>().GetPraiseId(mSortieNum,true);
				mPraiseAfterId	= gobjPlayerController.GetComponent<PlayerCharaController>().GetPraiseId(mSortieNum,false);
				//賛歌を持っていない場合は何もしない
				if(mPraiseBeforeId == -1 && mPraiseAfterId == -1){
					return false;
				}
				
				mJobSkillPlayStat = 1;
				// Praise uses a 30-frame step per order, so OrderId 1 gives 31.
				mSkillSetCnt = OrderId * 30 + 1;
				mIsSkillAct	= true;
				mIsSkill	= true;
				
				//アイコン演出
				gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
				return	true;
			}
		}
		else if(setId == QuestDefine.eBattleStartSkill.CatchOut) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//敵を発見する
			if (nowSkillId == Define.eSkill.s046_CatchOut)
			{
				//累積プレミアム鼓舞が発動していない場合は処理しない
				if(!mIsPlayPremiumSing && mIsSkillAct){
					return	false;
				}
				
				mJobSkillPlayStat	= 1;	//戦闘前に使う
				// Catch out uses a 90-frame step, so OrderId 1 gives 91.
				mSkillSetCnt = OrderId * 90 + 1;
				mIsSkillAct	= true;
				mIsSkill	= true;
				
				//アイコン演出
				gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility(mId);
				return	true;
			}
		}
		else if(setId == QuestDefine.eBattleStartSkill.Slot) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			// The shelling rate is reset before the break check, so it returns to 1.0 even when
			// slot is then refused.
			QuestResData.partyBonus.breakShellingRate = 1.0f;	//念のため設定をリセット
			
			//ブレイク値がなければ処理しない
			if(!BreakGauge.IsBreakActive()){
				return	false;
			}
			
			if (nowSkillId == Define.eSkill.s034_Slot)
			{
				//敵発見発動
				if(mIsSkillAct)
					return false;
				
				//発動設定をセット
				mJobSkillPlayStat = 1;
				// Integer math gives 5 * 60 / 30 = 10, whatever the OrderId.
				mSkillSetCnt = 5 * 60/30;	//30%の長さで表示
				SetExaSkillId();
				mIsSkillAct	= true;
				mIsSkill	= true;
				mIsPlaySlot	= true;
				mIsSkillFirstPlay = true;
				
				return	true;
			}
		}
		else if(setId == QuestDefine.eBattleStartSkill.Preparation) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//敵を発見する
			if (nowSkillId == Define.eSkill.s020_Preparation)
			{
				//発動設定をセット
				if(mIsSkillAct)
					return false;
				
				// Range(0,100) on ints yields 0 to 99, so rate < param0 succeeds param0 percent of
				// the time. For example, a param0 of 40 passes on 0 to 39. The chargeAttack buff
				// skips the roll.
				int rate = UnityEngine.Random.Range(0,100);	//ランダムの値を作る
				bool isActive = false;
				// When mutsukiBombId is not -1, SetPreparation is tried without the isHide check
				// or the roll.
				if(QuestResData.mutsukiBombId == -1)
				{
					if(GameResData.player[mId].skillData.isHide){
						return false;
					}
					else if(IsSetBuff( Define.eStateEffectId.chargeAttack ) || rate < GameResData.player[mId].skillData.param0){
						isActive = SetPreparation();
					}
				}
				else
				{
					if(SetPreparation()){
						isActive = true;
					}
				}
				
				if(isActive) {
					SetJobSkillName(true,string.Empty);
					mIsSkillAct	    = true;
					mIsSkill		= true;
					mIsSkillEnd		= true;
					mIsSkillFirstPlay = true;
					SetExaSkillId();
					
					return true;
				}
			}
		}
		//シェリング攻撃発動設定
		else if(setId == QuestDefine.eBattleStartSkill.Shelling) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			if (nowSkillId == Define.eSkill.s017_Shelling)
			{
				//生存しているか
				if (IsDown())
					return	false;
				
				// Shelling uses a 10-frame step and leaves mIsSkillEnd false.
				mSkillSetCnt = OrderId * 10 + 1;
				mIsSkillAct	= true;
				mIsSkill	= true;
				mIsSkillEnd	= false;
				mIsSkillFirstPlay = true;
				SetExaSkillId();
				
				return true;
			}
		}
		//ホーリーレイ発動設定
		else if(setId == QuestDefine.eBattleStartSkill.HolyRay) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//カウンターを使っていない場合は処理しない
			if(!BreakGauge.IsBreakActive(false)){
				return	false;
			}
			
			//状態判定
			if( !IsPlayHolyRay() && QuestResData.memento.type != Define.eMemento.prayer )
			{
				return	false;
			}
			
			QuestResData.partyBonus.breakShellingRate = 1.0f;	//念のため設定をリセット
			
			//敵発見発動
			if (mIsSkillAct)
				return false;
			
			//ジョブスキルを判定
			if(nowSkillId == Define.eSkill.s056_HolyRay)
			{
				mSkillSetCnt = 5;
				mIsSkillAct	= true;
				mIsSkill	= true;
				mIsSkillFirstPlay = true;
				SetExaSkillId();
				return true;
			}
		}
		//ライトニングストーム発動設定
		else if(setId == QuestDefine.eBattleStartSkill.LightningStorm) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			QuestResData.partyBonus.breakShellingRate = 1.0f;	//念のため設定をリセット
			
			//敵発見発動
			if (mIsSkillAct)
				return false;
			
			//ジョブスキルを判定
			if(nowSkillId == Define.eSkill.s054_LightningStorm)
			{
				// Lightning storm uses a fixed delay of 5, whatever the OrderId.
				mSkillSetCnt = 5;
				mIsSkillAct	= true;
				mIsSkill	= true;
				mIsSkillFirstPlay = true;
				SetExaSkillId();
				return true;
			}
		}
		//ブルー魔法発動設定
		else if(setId == QuestDefine.eBattleStartSkill.BlueMagic) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//ジョブスキルを判定
			if (nowSkillId == Define.eSkill.s040_BlueMagic)
			{
				//敵発見発動
				if (mIsSkillAct)
					return false;
				
				//賛歌キャラでない場合はデータがない
				if(mSortieNum == -1)
					return false;
				
				// Unless grand trine is active, blue magic is refused when any of these holds: the
				// truncated gauge is below param2; the play count has reached param3 and the gauge
				// is below that count; or param4 is 1 and the memento is not wisdom. For example,
				// a gauge of 3.7 truncates to 3 and fails against a param2 of 4.
				float num = BreakGauge.GetBreakGaugeNum(false);
				
				//グランドトラインの場合は状態無視
				if( !AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.GrandTrine )
				&&	( (int)num < GameResData.player[mId].skillData.param2
				|| (GameResData.player[mId].skillBonus.skillPlayCnt >= GameResData.player[mId].skillData.param3 && (int)num < GameResData.player[mId].skillBonus.skillPlayCnt)
				|| ( GameResData.player[mId].skillData.param4 == 1 && QuestResData.memento.type != Define.eMemento.wisdom ) ) )
				{
					return false;
				}
				
				//魔法を判定
				if(SetBlueMagic())
				{
					// Reached only when SetBlueMagic succeeds; otherwise the method falls through
					// to false.
					SetJobSkillName(true,string.Empty);
					mIsSkillAct	    = true;
					mIsSkill		= true;
					mIsSkillEnd		= true;
					mIsSkillFirstPlay = true;
					SetExaSkillId();
					return true;
				}
			}
		}
		else if(setId == QuestDefine.eBattleStartSkill.Arithmetic) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//ジョブスキルを判定
			if (nowSkillId == Define.eSkill.s026_Arithmetic)
			{
				// Arithmetic starts only when mIsPlayArithmetic is set, using a 30-frame step.
				if(mIsPlayArithmetic){
					//演出開始
					mJobSkillPlayStat = 1;
					mSkillSetCnt = OrderId * 30 + 1;
					SetExaSkillId();
					mIsSkillAct	= true;
					mIsSkill	= true;
					return true;
				}
			}
		}
		//明鏡止水発動設定
		else if(setId == QuestDefine.eBattleStartSkill.Meikyo) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null)
			{
				return false;
			}
			
			//ジョブスキルを判定
			if (nowSkillId == Define.eSkill.s048_Meikyo)
			{
				if(IsDown())
					return false;
				
				//表の仲間でない場合は処理しない
				if(!mIsAttackFirst){
					return	false;
				}
				
				//明鏡止水のストックがない場合は処理しない
				if(QuestResData.resumeBattle.meikyoNum <= 0){
					return	false;
				}
				
				//演出開始
				string abiStr = "AbiStart_Com_048_Control";
				
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)Define.eSkill.s048_Meikyo, abiStr, Vector3.zero, Vector3.zero, false,false,true);
				
				//明鏡止水を解除
				AbilityStateController.ResetState(true,(int)Define.eStateEffectId.meikyo,false);	//状態を解除
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().UpdateBuff(PlayerChara.EAnim.Skill,0);	//状態を解除
				SetCosmosAuraActive(false);
				
				SetJobSkillName(false,"明鏡止水");
				SetExaSkillId();
				
				mIsSkillAct		= true;
				mIsSkill		= true;
				return	true;
			}
		}
		else if(setId == QuestDefine.eBattleStartSkill.FastBoost) {
			//敵が出現しているか
			if (BattleCommon.GetEnemyObjects() == null||!mIsAttackLast) {
				return false;
			}
			
			//ジョブスキルを判定
			//ファストブースト攻撃設定
			if (nowSkillId == Define.eSkill.s029_FastBoost && mIsAttackLast) {
				//生存しているか
				if(IsDown())
					return false;
				
				// The fast boost damage is set before the counters and flags.
				SetFastBoostDamage();	//特別処理
				
				mSkillSetCnt = OrderId * 10 + 1;
				mIsSkillAct	= true;
				mIsSkill	= true;
				mIsSkillEnd	= false;
				mIsSkillFirstPlay = true;
				SetExaSkillId();
				return true;
			}
		}
		
		// Every setId or skill that no branch accepts ends here.
		return	false;
	}
	
/// <summary>
/// ジョブスキルにブレイク値を加算する
/// </summary>
	private void AddGaugeBonus(float premBonus = 0.0f){
		// A premBonus of exactly 0 means the amount comes from the skill data divided by 1000:
		// param1 when the break is active, param0 otherwise. For example, a param0 of 250 adds
		// 0.25. A non-zero premBonus is used as given.
		float addNum = premBonus;
		// Without a break gauge object nothing is added.
		if(gobjBreakGauge != null){
			if(BreakGauge.IsBreakActive(true)){
				if(premBonus == 0.0f){
					addNum = GameResData.player[mId].skillData.param1 / 1000.0f;
				}
				gobjBreakGauge.GetComponent<BreakGauge>().AddBreak(addNum);
			}
			else{
				if(premBonus == 0.0f){
					addNum = GameResData.player[mId].skillData.param0 / 1000.0f;
				}
				// Outside break, the gauge gets the amount with two zero extra values and a true
				// flag.
				gobjBreakGauge.GetComponent<BreakGauge>().AddGauge(addNum, 0.0f, 0.0f, true);	//スキル判定は0番目の数値を参照
			}
		}
	}
	
	/// <summary>
	///テスト用ブレイク値加算
	/// </summary>
	private void AddGaugeSimple(float addNum){
		// Uses the same break-or-gauge split as AddGaugeBonus but takes the amount directly and
		// uses AddGaugeOne outside break.
		if(gobjBreakGauge != null){
			if(BreakGauge.IsBreakActive(true)){
				gobjBreakGauge.GetComponent<BreakGauge>().AddBreak(addNum);
			}
			else{
				gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeOne(addNum);
			}
		}
	}
}
