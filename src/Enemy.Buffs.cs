/*
 * Handles this enemy's side of battle-animation callbacks and keeps its buffs and debuffs in sync
 * with its combat stats. ReceiveMessage_Op reads the callback's command string and sends it to
 * damage, healing, targeting, positioning, or to the buff methods further down. Each buff or
 * debuff method checks liveness and protection flags before adding an entry to the EnemyDebuffIcon
 * component. It then calls BuffStateUpdate, which recomputes the shared GameResData.enemy[mId]
 * rates from scratch out of the entries that are currently set. Turn, poison and element-weakness
 * bookkeeping also live here; elements are tracked in buffAttribute, indexed by attribute.
 */
using System.Collections.Generic;
using UnityEngine;

//=====================================
// 敵クラス
//=====================================
public partial class Enemy : MonoBehaviour {

	//====================================
	// アニメーションコールバック
	//====================================
	void ReceiveMessage_Op( AttackEffectController.ReceiveData data ){
		// A masterAbiId of -1 means the callback carries no ability; m_ab then stays null. An id
		// missing from UnitAbilityData drops the whole callback, whatever its command.
		int id = data.masterAbiId;
		m_unit_ability m_ab = null;
		if(id != -1){
			if(!MasterData.UnitAbilityData.ContainsKey(id)){
				return;
			}
			m_ab = MasterData.UnitAbilityData[id];
		}
		// The command string selects the action. Strings that match no case are ignored.
		switch( data.str ){
		case "Damage":		//ダメージ
		case "DamageSetId":	//攻撃側IDをセットしてダメージ
			{
				// While a DamageSkip/DamageSkipEnd window is open, damage callbacks are swallowed,
				// so an animation can play hit frames without applying damage.
				if(mIsDamageSkip){
					break;
				}
				AnimCallBack( CharaMgr.eStatus.damage, (int)data.num );
			}
			break;
		case "DamageSkip":	//ダメージスキップ
			{
				mIsDamageSkip = true;
			}
			break;
		case "DamageSkipEnd":	//ダメージスキップ終了
			{
				mIsDamageSkip = false;
			}
			break;
		case "Sound":
			// The sound id is zero-padded to four digits to build the resource path; for example
			// num 12 loads "Sound/SE_0012".
			AudioClip clip = Resources.Load("Sound/SE_"+((int)data.num).ToString("0000")) as AudioClip;
			gobjEnemy.GetComponent<AudioSource>().clip = clip;
			gobjEnemy.GetComponent<AudioSource>().Play();
			break;	
		case "Heal":		//回復
			{
				// A num of 0 means the heal amount comes from the ability's EffectParam0.
				if(data.num == 0){
					data.num = (int)m_ab.EffectParam0;
				}
				// For EffectKind 19, the amount is instead a share of the sender's current HP.
				// EffectParam3 is a percentage, and 0 means the whole amount: with param3 = 50 and
				// sender HP 800, the heal is 800 * 0.5 = 400.
				if ( m_ab.EffectKind == 19 )
				{
					float param = m_ab.EffectParam3;
					if ( param == 0 ) {
						param = 1;
					}else
					{
						param /= 100;
					}
					data.num = (int)(data.gobjSender.GetComponent<Enemy>().GetHpCur() * param);
				}
				// The party-wide branch applies only during a special attack and when EffectParam1
				// is 1. In every other case, only this enemy is healed, after the heal-reduction
				// check.
				if((mIsSpAttack || mIsSpAttackOp) && m_ab.EffectParam1 == 1 ){	//全体効果
					gobjEnemyController.GetComponent<EnemyController>().SetHealAll(data.num);
				}else{															//単体効果
					data.num = HealDownCheck((int)data.num);
					// IsZombie gets the amount, and the heal animation is skipped when it returns
					// true.
					if ( !IsZombie((int)data.num) ){
						AnimCallBack( CharaMgr.eStatus.heal, (int)data.num, (int)data.num );
					}
				}
			}
			break;
		case "healAll":		//回復
			{
				data.num = HealDownCheck((int)data.num);
				if ( !IsZombie((int)data.num) ){
					AnimCallBack( CharaMgr.eStatus.heal, (int)data.num, (int)data.num );
				}
			}
			break;
		case "Drain":		//回復
			{
				// Drain heals by the stored mDrainNum rather than by the callback's num. The
				// callback's num is still passed to the animation as its first value.
				mDrainNum = HealDownCheck(mDrainNum);
				if ( !IsZombie((int)mDrainNum) ){
					AnimCallBack( CharaMgr.eStatus.heal, (int)data.num, (int)mDrainNum );
				}
			}
			break;
		case "DamageMotionAll":			//全体に攻撃受け取りモーション
			{
				BattleCommon.SetDamageMotion(-1, true);
			}
			break;
		case "DamageMotionRandom":		//ランダムに攻撃受け取りモーション
			{
				BattleCommon.SetDamageMotion((int)data.num, false);
			}
			break;
		case "DamageMotionOne":			//ターゲットに攻撃受け取りモーション
			{
				// Only the current target plays its hit motion, and the target is assumed to carry
				// PlayerChara.
				if(gobjTarget != null){
					gobjTarget.GetComponent<PlayerChara>().SetDamageMotion( false );
				}
			}
			break;
		case "AttackUp":		//攻撃力上昇
			{
				// EffectParam1 == 1 spreads the buff to every enemy through the controller; any
				// other value buffs only this enemy. EffectParam2 is passed as the turn count and
				// EffectParam0 as the strength. The same pattern is repeated for MagicUp, Guard
				// and Shell.
				if(m_ab.EffectParam1 == 1 ){	//全体効果
					gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(
										EnemyDebuffIcon.eType.AtkUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}else{															//単体効果
					SetParamUp(EnemyDebuffIcon.eType.AtkUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}
			}
			break;
		case "MagicUp":			//魔力上昇
			{
				if(m_ab.EffectParam1 == 1 ){	//全体効果
					gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(
										EnemyDebuffIcon.eType.MgcUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}else{															//単体効果
					SetParamUp(EnemyDebuffIcon.eType.MgcUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}
			}
			break;
		case "Guard":			//防御力上昇
			{
				if(m_ab.EffectParam1 == 1 ){	//全体効果
					gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(
										EnemyDebuffIcon.eType.DefUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}else{															//単体効果
					SetParamUp(EnemyDebuffIcon.eType.DefUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}
			}
			break;
		case "Shell":			//魔防上昇
			{
				if(m_ab.EffectParam1 == 1 ){	//全体効果
					gobjEnemyController.GetComponent<EnemyController>().SetParamDownAll(
										EnemyDebuffIcon.eType.MdefUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}else{															//単体効果
					SetParamUp(EnemyDebuffIcon.eType.MdefUp, (int)m_ab.EffectParam2, 0, (int)m_ab.EffectParam0, 0);
				}
			}
			break;
		case "MoveOwnPosition":	//現在位置を変更
			{
				// The destination comes from the current special operation's arg1, looked up in
				// the battle-position master table.
				GameResData.OpOutAbilitySp sp = mStatus.operationData[mSpAttackOpIndex].outData.abilitySp;
				m_battle_monster_position mbp = MasterData.BattleMonsterPositionData[sp.arg1];
				int iX = mbp.PosX;
				int iY = mbp.PosY;
				gameObject.transform.localPosition = new Vector3(iX,iY,0);
				// The attack-effect anchor is moved along with the enemy so effects spawn at the
				// new spot.
				gobjAttackBase.GetComponent<AttackEffectController>().SetPosition(gameObject.transform.localPosition);
				
				// レジューム用
				QuestResData.resumeBattle.monsterUseOpPosition[mId] = true;
				QuestResData.resumeBattle.monsterPosition[mId] = gameObject.transform.localPosition;
			}
			break;
		case "ShowChara":		//キャラ表示
			{
				if( !gobjEnemy.activeSelf )
				{
					gobjEnemy.SetActive( true );
				
					// A hidden enemy could have held the target lock. When it reappears, the lock
					// is released and the controller is told to update the click state.
					if ( mIsTargetLock ) {
						EnemyController control = gobjEnemyController.GetComponent<EnemyController>();
						mIsTargetLock = false;
						control.SetLockTargetClick(false);
						control.OnEnemyClick(mId, false);
					}
				}
			}
			break;
		case "HideChara":		//キャラ非表示
			{
				gobjEnemy.SetActive( false );
			}
			break;
		case "SetTarget":	//攻撃対象名セット
			{
				// The player list is fetched lazily and cached for later SetTarget and
				// AbilityChargeUp calls.
				if(gobjPlayerObjects == null){
					gobjPlayerObjects = BattleCommon.GetPlayerObjects(0, true );
				}
				mIsMultiTarget = true;
				// An out-of-range slot falls back to the first player and restarts the attack
				// counter. For example, with 3 players and num 3, slot 3 gets player 0 and
				// mTagAtkCnt becomes 0.
				if(gobjPlayerObjects.Length <= data.num){
					gobjSkillTarget[data.num] = gobjPlayerObjects[0];
					mTagAtkCnt = 0;
				}else{
					mTagCnt = (int)data.num;
					gobjSkillTarget[data.num] = gobjPlayerObjects[data.num];
				}
			}
			break;
		case "RandomTarget":	//攻撃対象ランダム攻撃セット
			{
				// With no active players the command does nothing, and the multi-target flag is
				// left unchanged.
				if(BattleCommon.GetPlayerObjectsActive() == null){
					break;
				}
				mIsMultiTarget = true;
				mTagCnt = (int)data.num;
				gobjSkillTarget[mTagCnt] = gameObject.GetComponent<BattleCharaCommon>().GetTargetObject();
			}
			break;
		case "AbilityChargeUp":	//必殺技ゲージアップ
			{
				int addValue = (int)m_ab.EffectParam0;
				int addRate = (int)m_ab.EffectParam3;
				// Charge gain uses EffectParam0 as a flat value and EffectParam3 as a rate.
				if(m_ab.EffectParam1 == 0){	//単体効果
					gobjTarget.GetComponent<PlayerChara>().AddAbilityCharge(addValue,addRate);
				}else{						//全体効果
					// After SetTarget has run, each callback charges the next player in order and
					// advances mTagAtkCnt. Without SetTarget, every player is charged at once.
					if(mIsMultiTarget){
						gobjPlayerObjects[mTagAtkCnt].GetComponent<PlayerChara>().AddAbilityCharge(addValue,addRate);
						mTagAtkCnt++;
					}else{
						GameObject[] targets = BattleCommon.GetPlayerObjects(0, true );
						for ( int i = 0;i < targets.Length;++i ){
							targets[i].GetComponent<PlayerChara>().AddAbilityCharge(addValue,addRate);
						}
					}
				}
			}
			break;
		case "Reflecting":	//反射
			{
				// Reflect takes EffectParam2 as its turn count and uses no strength values.
				SetParamUp(EnemyDebuffIcon.eType.Reflecting, (int)m_ab.EffectParam2);
			}
			break;
		case "ShakeField":	//画面揺らし
			{
				gobjEnemyController.GetComponent<EnemyController>().SetBgEffect((int)data.num);
			}
			break;
		case "SetTargetDead":	//ターゲットの即死攻撃セット
			{
				// The target is assumed to be an Enemy here. Nothing happens if it has none.
				Enemy targetEnemy = gobjTarget.GetComponent<Enemy>();
				if(targetEnemy != null){
					targetEnemy.SetDeadFast();
				}
			}
			break;
		case "TargetDeath":		//ターゲットの死亡処理セット
			{
				// EffectParam1 == 1 applies the death effect to the whole party; otherwise only
				// the current target dies. This enemy is passed in as the source in both cases.
				if(m_ab.EffectParam1 == 1){
					BattleCommon.GetPlayerController().GetComponent<PlayerCharaController>().SetDeathAll( gameObject );
				}else{
					gobjTarget.GetComponent<PlayerChara>().SetDeath( gameObject );
				}
			}
			break;
		case "Esuna":		//状態異常回復
			{
				// All debuffs are cleared, and the stats are recomputed at once so the cleared
				// penalties stop applying.
				gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetDebuff();
				BuffStateUpdate();
			}
			break;
		case "AddCharge":		//ドーピング使用
			{
				// The first use charges for 1 turn with EffectParam2. If a charge is already set,
				// it becomes 2 with EffectParam3. The turn argument is -1, and the 1 or 2 goes
				// into the count slot.
				EnemyDebuffIcon.IconData iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Charge);
				int attackTurn = 1;
				int attackParam = (int)m_ab.EffectParam2;
				if(iconData.isSet){
					attackTurn = 2;
					attackParam = (int)m_ab.EffectParam3;
				}
				SetParamUp(EnemyDebuffIcon.eType.Charge, -1, attackTurn, attackParam);
			}
			break;
		case "ResetCharge":
			{
				gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetBuff( EnemyDebuffIcon.eType.Charge );
				BuffStateUpdate();
			}
			break;
		case "ShootOverlaid":	//ダイレクトショット倍化
			{
				// A missed attack consumes the miss flag and skips the effect, so the flag is
				// cleared at this point.
				if(mIsMiss == true){
					mIsMiss = false;
					break;
				}
				List<m_unit_attack_addition> list = GetAttackAdditional( true );
				for(int i = 0;i < list.Count;++i){
					// Only additional-attack entries with Type 17 apply the overlaid shot, using
					// Param0 and Param1.
					if(list[i].Type == 17){
						gobjTarget.GetComponent<PlayerChara>().SetShootOverLaid(list[i].Param0, list[i].Param1);
					} 
				}
			}
			break;
		case "CatchOut":	//キャッチアウト
			{
				// The effect applies only if the ability hits the target. SetDamageFast is
				// switched on just for the duration of the catch-out debuff call, then switched
				// back off.
				if(gobjTarget.GetComponent<PlayerChara>().IsHitAbility(gameObject)){
					gobjTarget.GetComponent<PlayerChara>().SetRevenge(gameObject);
					gobjTarget.GetComponent<PlayerChara>().SetDamageFast(true);
					gobjTarget.GetComponent<PlayerChara>().SetDebuffState(Define.eStateEffectId.catchOut,
																	-1 , (int)m_ab.EffectParam0);
					gobjTarget.GetComponent<PlayerChara>().SetDamageFast(false);
				}
			}
			break;
		case "Dispel":
			{
				// On a hit, the target records this enemy for its revenge handling and resets its
				// debuffs with false passed to ResetDebuff.
				if(gobjTarget.GetComponent<PlayerChara>().IsHitAbility(gameObject)){
					gobjTarget.GetComponent<PlayerChara>().SetRevenge(gameObject);
					gobjTarget.GetComponent<PlayerChara>().ResetDebuff(false);
				}
			}
			break;
		case "SetMsgWindow":
			{
				if((int)data.num <= 0){
				}else{
					// Only positive message ids are shown.
					BattleMsg.SetMsg((int)data.num, false, true );
				}
			}
			break;
		}
	}
	//Hp回復処理
	public void ResetHp()
	{
		// The HP check value, the status HP and the gauge are all set to max HP together so they
		// agree. A status object is created first if none exists yet.
		mCheckHp = mMaxHp;
		if(mStatus == null){
			mStatus = new GameResData.CharaStatus();
		}
		mStatus.hp = mMaxHp;
		gobjHpGauge.GetComponent<CharaHpGauge>().SetHp( mMaxHp );
	}
	
	public bool SetWeakElementInit(Define.eCharaAttr attr, int downNum, int limit, int turn, bool isResume = false)
	{
		// A zero turn count is rejected before any state changes.
		if(turn == 0){
			return false;
		}
		// The max attribute is the one that fails while the enemy is flying. The protect effect is
		// shown instead.
		if(attr == Define.eCharaAttr.max){
			if( GameResData.enemy[mId].isFly ){
				SetProtectEffect();	//飛行時は状態付与無効
				return false;
			}
		}
		// The order matters. SetWeakElementParam marks buffAttribute as -1 first, and
		// SetWeakElement adds the icon only when that entry is negative.
		bool isRet = SetWeakElementParam(attr, downNum, limit, turn, true, isResume);
		SetWeakElement(attr, downNum, limit, turn, isResume);
		return isRet;
	}
	
	public bool SetWeakElementParam(Define.eCharaAttr attr, int downNum, int limit, int turn, bool cutEffect=true, bool isResume = false)
	{
		// The enemy must be alive and have no death pending. After that, the debuff-cut,
		// protection and element-eligibility checks are skipped when resuming, so resumed state is
		// restored without re-validation.
		if( !mIsLiveFast || !mIsLive || mIsDeadReq ){
			return false;
		}
		if(!isResume){
			if( GameResData.enemy[mId].isDebuffCut ){
				if( cutEffect ){
					SetProtectEffect();	//弱体化無効
				}
				return false;
			}
			if(IsProtectBuff( typeTbl[(int)attr] )){
				if( cutEffect ){
					SetProtectEffect();	//弱体化無効
				}
				return false;
			}
			if(!IsElementBuff(attr)){
				if( cutEffect ){
					SetProtectEffect();	//弱体化無効
				}
				return false;
			}
		}
		// A value of -1 in buffAttribute marks this element as currently weakened.
		GameResData.enemy[mId].buffAttribute[(int)attr] = -1;
		return true;
	}
	
	public void SetWeakElement(Define.eCharaAttr attr, int downNum, int limit, int turn, bool isResume = false)
	{
		// The same guards as SetWeakElementParam are repeated here, but no protect effect is
		// shown, because the parameter call already showed it.
		if( !mIsLiveFast || !mIsLive || mIsDeadReq ){
			return;
		}
		if(!isResume){
			if( GameResData.enemy[mId].isDebuffCut ){
				return;
			}
			if(IsProtectBuff( typeTbl[(int)attr] )){
				return;
			}
			if(!IsElementBuff(attr)){
				return;
			}
		}
		// The icon is added only when the element is marked weakened. This lets a failed parameter
		// step block the icon.
		if(GameResData.enemy[mId].buffAttribute[(int)attr] < 0){
			gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add( typeTbl[(int)attr], turn );
			UpdateOperation_State( typeTbl[(int)attr] );
		}
	}
	
	public bool SetParamDown(EnemyDebuffIcon.eType type, int turn=1, int count=0, int param0=0, int param1=0){
		if(!mIsLiveFast || mIsDeadReq){
			return false;
		}
		// デバフ無効
		if(GameResData.enemy[mId].isDebuffCut && type >= EnemyDebuffIcon.eType.StateProtectBase){
			SetProtectEffect();	//弱体化無効
			return false;
		}
		if(IsProtectBuff(type)){
			SetProtectEffect();	//弱体化無効
			return false;
		}
		//停止トリガー
		if(type == EnemyDebuffIcon.eType.Stop){
			if(mIsStopFast == false){
				return false;
			}
			BattleCommon.ResetActionList(false, mId, BattleController.ActionType.max, -1);
			mIsStopFast = false;
		}
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add( type, turn, count, param0,param1 );
		BuffStateUpdate();
		UpdateOperation_State( type );
		return true;
	}
	
	public void SetParamDownResume(EnemyDebuffIcon.eType type, int turn=1, int count=0, int param0=0, int param1=0){
		// Used when restoring saved state, so only the first liveness flag is checked. No
		// protection rules are applied.
		if(!mIsLiveFast){
			return;
		}
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add( type, turn, count, param0, param1 );
		BuffStateUpdate();
		UpdateOperation_State( type );
	}
	
	public void SetParamUp(EnemyDebuffIcon.eType type, int turn=1, int count=0, int param0=0, int param1=0){
		// Buffs skip every protection check; only the first liveness flag gates them.
		if(!mIsLiveFast){
			return;
		}
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add( type, turn, count, param0, param1 );
		BuffStateUpdate();
		UpdateOperation_State( type );
	}
	
	public bool ParamUpdate(EnemyDebuffIcon.eType type, int turn, int count, int param0){
		if(!mIsLiveFast){
			return false;
		}
		// Protection or debuff-cut rejects the update and shows the protect effect. Here
		// debuff-cut applies to every type.
		if(IsProtectBuff(type) || GameResData.enemy[mId].isDebuffCut){
			SetProtectEffect();	//弱体化無効
			return false;
		}
		EnemyDebuffIcon.IconData iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(type);
		// An existing entry stacks its strength. For example, 10 already set plus 15 incoming
		// stores 25, with the new turn and count values.
		if(iconData.isSet){
			param0 += iconData.param0;
		}
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add( type, turn, count, param0 );
		BuffStateUpdate();
		UpdateOperation_State( type );
		return true;
	}
	
	public void SetDamageRate(float damOpt)
	{
		if(GameResData.enemy[mId].isDebuffCut){
			return;	//弱体化無効
		}
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// The rate is written through the BattleCharaCommon status. The next BuffStateUpdate
		// resets debuffRate to 1.0 and rebuilds it from the icons.
		status.debuffRate = damOpt;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	public int GetShootOverlaidNum()
	{
		EnemyDebuffIcon.IconData iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ShootOverlaid);
		// The controller is told to reset its overlaid-shot state for this id before the check.
		// This happens even when nothing is set.
		gobjEnemyController.GetComponent<EnemyController>().ResetElsShootOverlaid( mId );
		if(!iconData.isSet){
			return 0;
		}
		// The icon's count holds the number of overlays.
		return iconData.count;
	}
	
	public void ResetShootOverlaid()
	{
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetBuff( EnemyDebuffIcon.eType.ShootOverlaid );
	}
	
	public void SetStopFast(){
		if(!mIsLiveFast){
			return;
		}
		EnemyDebuffIcon.eType eStop = EnemyDebuffIcon.eType.Stop;
		// Stop is armed only if neither debuff-cut nor the Stop protection applies. SetParamDown
		// later consumes the arming.
		if(GameResData.enemy[mId].isDebuffCut){
			return;	//無効
		}
		if(IsProtectBuff(eStop)){
			return;	//無効
		}
		mIsStopFast = true;
	}
	
	//防御型判定
	private bool IsProtectBuff(EnemyDebuffIcon.eType type)
	{
		// Protectable types lie at or above StateProtectBase, and their offset from that base is
		// what protectData lists. Types below the base are never protected.
		int idx = (int)type-(int)EnemyDebuffIcon.eType.StateProtectBase;
		if(idx < 0){
			return false;
		}
		if(GameResData.enemy[mId].protectData == null){
			return false;
		}
		if(GameResData.enemy[mId].protectData == string.Empty){
			return false;
		}
		// protectData is a comma-separated list of offsets. For example, "1,3" protects types
		// StateProtectBase+1 and +3. int.Parse throws on an entry that is not an integer.
		string[] param = GameResData.enemy[mId].protectData.Split(',');
		for(int i = 0;i < param.Length;++i){
			if(idx == int.Parse(param[i])){
				return true;
			}
		}
		return false;
	}
	
	//エレメント効果
	private bool IsElementBuff(Define.eCharaAttr attr)
	{
		EnemyDebuffIcon.eType type = typeTbl[(int)attr];
		if(IsProtectBuff(type)){
			return false;
		}
		// The max attribute is blocked only while flying. Any other element is eligible only when
		// the enemy has neither a resistance nor a weakness to it.
		if(attr == Define.eCharaAttr.max){
			if( GameResData.enemy[mId].isFly ){
				return false;
			}
		}else{
			if( GameResData.enemy[mId].resistAttribute[(int)attr] != 0 ){
				return false;
			}
			if( GameResData.enemy[mId].weakAttribute[(int)attr] != 0 ){
				return false;
			}
		}
		return true;
	}
	
	public void BreakBuffUpdate(){
	}
	
	public bool IsSetDebuff(EnemyDebuffIcon.eType type){
		if(type == EnemyDebuffIcon.eType.all){
			// The all type asks whether any debuff is set; any other type checks only its own
			// entry.
			return gobjBuffIcon.GetComponent<EnemyDebuffIcon>().IsSetDebuff();
		}else{
			return gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(type).isSet;
		}
	}
	
	//デバフ種別アイコンリセット
	public void ResetDebuff(EnemyDebuffIcon.eType type){
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetBuff(type);
		BuffStateUpdate();
	}
	
	//バフ状態を全てリセット
	public void ResetAll(){
		// Unlike ResetBuff, this also resets skill state before clearing the icons.
		SkillReset();
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetBuff();
		BuffStateUpdate();
	}

	//バフ状態を全てリセット
	public void ResetBuff(){
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().ResetBuff();
		BuffStateUpdate();
	}
	
	//ターン更新で発動するバフ状態を更新
	public void BuffStateUpdate(){
		// CharaStatus is a reference type, so status and GameResData.enemy[mId] are the same
		// object. The resets below are what the accumulation then starts from.
		GameResData.CharaStatus status = GameResData.enemy[mId];
		GameResData.enemy[mId].atkBuffRate = 1.0f;
		GameResData.enemy[mId].mgcBuffRate = 1.0f;
		GameResData.enemy[mId].defBuffNum = 0;
		GameResData.enemy[mId].mdefBuffRate = 1.0f;
		GameResData.enemy[mId].defSkip = false;
		GameResData.enemy[mId].mdefSkip = false;
		GameResData.enemy[mId].defCut = 1.0f;		//物理防御軽減
		GameResData.enemy[mId].mdefCut = 1.0f;		//魔法防御軽減
		GameResData.enemy[mId].debuffRate = 1.0f;
		GameResData.enemy[mId].hitDown = 0;
		GameResData.enemy[mId].isCriticalDown = false;
		GameResData.enemy[mId].receivePhysicalUp = 1.0f;
		GameResData.enemy[mId].receiveMagicUp = 1.0f;
		GameResData.enemy[mId].catchOut = 0;
		//ぜんたい、こうげき
		EnemyDebuffIcon.IconData iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.AtkDown);
		if(iconData.isSet){
			status.atkBuffRate -= iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DamageDown);
		if(iconData.isSet){
			status.atkBuffRate -= iconData.param0 / 100.0f;
			status.mgcBuffRate -= iconData.param0 / 100.0f;
		}
		
		//ぼうぎょ
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DefDown);
		// Every received-damage type adds to the same debuffRate, so they stack. DefDown 20 plus
		// ReceiveUp 10 gives 1.3.
		if(iconData.isSet){
			status.debuffRate += iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ReceiveUpStack);
		if(iconData.isSet){
			status.debuffRate += iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ReceiveUp);
		if(iconData.isSet){
			status.debuffRate += iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ReceiveUpShift);
		if(iconData.isSet){
			status.debuffRate += iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ReceiveUpHarrisen);
		if(iconData.isSet){
			status.debuffRate += iconData.param0 / 100.0f;
		}
		
		//ウィザード
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Faith);
		// Faith raises magic damage received by param0 percent and this enemy's magic rate by
		// param1 percent.
		if(iconData.isSet){
			status.receiveMagicUp += iconData.param0 / 100.0f;
			status.mgcBuffRate += iconData.param1 / 100.0f;
		}

		//バッファー上昇
		//バッファー攻撃
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.AtkUp);
		if(iconData.isSet){
			status.atkBuffRate += iconData.param0 / 100.0f;
		}
		
		//バッファー攻撃
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Charge);
		if(iconData.isSet){
			status.atkBuffRate += iconData.param0 / 100.0f;
		}
		
		//バッファー防御
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DefUp);
		if(iconData.isSet){
			// Defense up is a flat amount added to defBuffNum, not a rate.
			status.defBuffNum += iconData.param0;
		}
		//バッファー魔力
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.MgcUp);
		if(iconData.isSet){
			status.mgcBuffRate += iconData.param0 / 100.0f;
		}
		//バッファー魔防
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.MdefUp);
		if(iconData.isSet){
			// MdefUp lowers mdefBuffRate by param0 percent.
			status.mdefBuffRate -= iconData.param0 / 100.0f;
		}
		
		//バッファー防御powa
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DefErase);
		if(iconData.isSet){
			status.defSkip = true;
		}
		//バッファー魔防
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.MdefErase);
		if(iconData.isSet){
			status.mdefSkip = true;
		}
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DefCut);
		if(iconData.isSet){
			// DefCut and MdefCut replace the factor instead of stacking. For example, param0 60
			// sets the factor to 0.6.
			status.defCut = iconData.param0 / 100.0f;
		}
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.MdefCut);
		if(iconData.isSet){
			status.mdefCut = iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Darkness);
		if(iconData.isSet){
			status.hitDown = iconData.param0;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Critical);
		if(iconData.isSet){
			GameResData.enemy[mId].isCriticalDown = true;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ReceivePhysicalUp);
		if(iconData.isSet){
			GameResData.enemy[mId].receivePhysicalUp = iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.ReceiveMagicUp);
		if(iconData.isSet){
			GameResData.enemy[mId].receiveMagicUp += iconData.param0 / 100.0f;
		}
		
		iconData =  gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.CatchOut);
		if(iconData.isSet){
			GameResData.enemy[mId].catchOut = iconData.param0;
		}
		
		// The attack rate is floored at 0.01, so stacked attack-down debuffs never drop it to zero
		// or below.
		if(status.atkBuffRate <= 0.0f){
			status.atkBuffRate = 0.01f;
		}
		//補正を確実に出すために、突っ込みで代入
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
	}
	
	//ダメージ計算上防御を帯びているかを確認
	public bool IsDefenceParam(){
		//防御低下軽減が付いている
		if(gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DefErase).isSet){
			return false;
		}
		//侵攻基本値で防御を持ってる
		if(GameResData.enemy[mId].def > 0.0f){
			return true;
		}
		//侵攻割合値で防御を持ってる
		if(GameResData.enemy[mId].defRate > 0.0f){
			return true;
		}
		//防御上昇が付いている
		if(gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.DefUp).isSet){
			return true;
		}
		return false;
	}
	
	//終了ターン数を減らす
	public void TurnStateUpdate(){
		// Turns are counted down first, so every later check below reads the remaining counts.
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().UpdateTurn();
		
		//残りターン数を反映
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetParam( EnemyDebuffIcon.eType.Poison, -1, mPoisonCount );
		
		//飛行判定は外さなければ有り
		if(GameResData.enemy[mId].buffAttribute[8] == -1){
			// Index 8 of buffAttribute tracks the fly weakening. It is reset to 0 only once no Fly
			// entry remains.
			int num = gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetSetNum( EnemyDebuffIcon.eType.Fly );
			if(num == 0){
				GameResData.enemy[mId].buffAttribute[8] = 0;
			}
		}
		
		//暗闇
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// Darkness's hit penalty is cleared once its icon count has run out.
		if(status.hitDown != 0){
			int num = gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetSetNum( EnemyDebuffIcon.eType.Darkness );
			if(num == 0){
				status.hitDown = 0;
			}
			gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
		}
		
		//ターン数で弱体耐性を更新
		for(int i = 0;i < 8;++i){
			if(typeTbl[i] == default(EnemyDebuffIcon.eType)){
				continue;
			}
			int remainNum = gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetSetNum( typeTbl[i] );
			GameResData.enemy[mId].buffAttribute[i] = -remainNum;
		}
		
		//ステータスを更新
		BuffStateUpdate();
		
		// The reflection flag lasts only until the next turn update.
		mIsReflection = false;
	}
	
	//オプション効果を確認して弱体扱いに耐性を変更
	private void BuffResetElement(){
		//飛行判定は外さなければ有り
		GameResData.enemy[mId].buffAttribute[8] = 0;
		//ターン数で弱体耐性を更新
		for(int i = 0;i < 8;++i){
			if(typeTbl[i] == default(EnemyDebuffIcon.eType)){
				continue;
			}
			int num = gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetSetNum( typeTbl[i] );
			GameResData.enemy[mId].buffAttribute[i] += num;
		}
	}
	
	//ボス戦演出でエフェクトを非表示に
	public void SetHideWeakElement()
	{
		// Hides both the buff icons and the protect effect for the boss-battle presentation.
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetActive(false);
		gobjProtectEffect.SetActive(false);
	}
	
	//追加ターン設定
	public void SetExtension(EnemyDebuffIcon.eType type, bool isExtension){
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetExtension(type, isExtension);
	}
	
	//毒状態セット
	public bool SetPoisonBuff(int turn, int damage, int count=0 ,bool isEffect=true, bool isBio=false){
		// Poison needs the enemy alive and no death pending. It is blocked by debuff-cut or by
		// Poison protection, even when the Bio variant is requested.
		if(!mIsLiveFast || !mIsLive || mIsDeadReq){
			return false;
		}
		if( GameResData.enemy[mId].isDebuffCut ){
			SetProtectEffect();		//状態異常無効
			return false;
		}
		if(IsProtectBuff(EnemyDebuffIcon.eType.Poison)){
			SetProtectEffect();		//状態異常無効
			return false;
		}
		// Only Bio stores the count and damage that AddPoisonCount later reads.
		if(isBio){
			mPoisonCount = count;
			mPoisonDamage = damage;
		}
		// Both variants store the damage as param0 and are added with count 0.
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add(isBio?EnemyDebuffIcon.eType.Bio:EnemyDebuffIcon.eType.Poison, turn, 0, damage);
		UpdateOperation_State(isBio?EnemyDebuffIcon.eType.Bio:EnemyDebuffIcon.eType.Poison);
		if(isEffect){
			Vector3 effectPos = gameObject.transform.localPosition;
			gobjStateHitEffect.GetComponent<StateHitEffectController>().SetEffect(0, effectPos);
			SoundDrv.PlaySe("se2142");
		}
		return true;
	}
	
	//毒状態セット再開
	public void SetPoisonBuffResume(int turn, int damage, int count=0 , bool isEffect=true, bool isBio=false){
		// The resume path restores the icon without any checks or effect. The Bio counter and
		// damage are not restored here.
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add(isBio?EnemyDebuffIcon.eType.Bio:EnemyDebuffIcon.eType.Poison, turn, 0, damage);
		UpdateOperation_State(isBio?EnemyDebuffIcon.eType.Bio:EnemyDebuffIcon.eType.Poison);
	}
	
	//敵ターン変更時に毒の残存ターンを削る、3ターン経過で発動
	public void AddPoisonCount()
	{
		// While a Slip entry is set, each call advances the counter, and the third call deals
		// mPoisonDamage and resets it. Calls 1 and 2 give 1 and 2; call 3 reaches 3, becomes 0 and
		// deals damage.
		if(gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetSetNum( EnemyDebuffIcon.eType.Slip ) > 0){
			mPoisonCount += 1;
			if(mPoisonCount >= 3){
				mPoisonCount = 0;
				SetDamage(mPoisonDamage,DamageController.eDamageResultType.poison, false, false);
				// The HP check value is synced after the poison damage, and the damage is added to
				// the record's debuff total.
				mCheckHp = (int)mStatus.hp;
				//討伐記録のデバッフダメージを更新
				QuestResData.exaTurnData.debuff_damage += mPoisonDamage;
			}
		}
	}
	
	//暗闇状態セット
	public bool SetDarknessBuff(int turn, int param, bool isEffect=true){
		if(!mIsLiveFast || !mIsLive || mIsDeadReq){
			return false;
		}
		if( GameResData.enemy[mId].isDebuffCut ){
			SetProtectEffect();		//状態異常無効
			return false;
		}
		if(IsProtectBuff(EnemyDebuffIcon.eType.Darkness)){
			SetProtectEffect();		//状態異常無効
			return false;
		}
		// The hit penalty is also written straight into the status. This lets it take effect
		// before the next BuffStateUpdate.
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add(EnemyDebuffIcon.eType.Darkness, turn, 0, param);
		if(isEffect){
			Vector3 effectPos = gameObject.transform.localPosition;
			gobjStateHitEffect.GetComponent<StateHitEffectController>().SetEffect(2, effectPos);
			SoundDrv.PlaySe("se2143");
		}
		GameResData.CharaStatus status = base.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.hitDown = param;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
		UpdateOperation_State( EnemyDebuffIcon.eType.Darkness );
		return true;
	}
	
	//暗闇状態セット再開
	public void SetDarknessBuffResume(int turn, int param, bool isEffect=true){
		// Resuming skips the death-pending and protection checks, and plays no effect.
		if(!mIsLiveFast || !mIsLive ){
			return;
		}
		GameResData.CharaStatus status = base.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		status.hitDown = param;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
		gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Add(EnemyDebuffIcon.eType.Darkness, turn, 0, param);
	}

	//ターゲッティング対象をタップした
	//====================================
	// ターゲッティング可能な時にタップしてやる
	//====================================
	void OnTargetClick()
	{
		// 敵が透明化していたらタップを受けない
		if ( this.mIsTransparency ) {
			// Taps are ignored while the enemy is transparent, escaping or dead; otherwise the
			// controller gets OnEnemyClick with this id.
			return;
		}
		// 逃走中はタップ無効
		if( gameObject.GetComponent<EnemySub>().IsEscape() ){
			return;
		}
		// 生存してなければ、ターゲット不可
		if ( !this.mIsLive ) {
			return;
		}
		gobjEnemyController.SendMessage( "OnEnemyClick", mId );
	}

	//====================================
	// ステータス情報表示する
	//====================================
	public void SetInfoStat( bool isSet )
	{
		Vector3 v = Vector3.zero;
		if ( isSet ) {
			// When shown, the gauges' z cancels this enemy's own z plus 2.0 so they sit in front.
			// The HP gauge is activated only while HP is above 0.
			v.z =  -base.gameObject.transform.localPosition.z + 2.0f;
			if ( mStatus.hp > 0 ) {
				gobjHpGauge.SetActive (true);
			}
		}else{
			v.z = 0.0f;
		}
		//バフアイコン位置を調整
		if(gobjBuffIcon != null){
			Vector3 v2 = Vector3.zero;
			v2.y = mOptOfsY;
			gobjBuffIcon.transform.localPosition = v2;
		}
		
		v.y = mOptOfsY;
		gobjHpGauge.transform.localPosition = v;
		// The turn gauge gets the same position as the HP gauge, shifted by the enemy's abiOfs.
		gobjTurnGauge.transform.localPosition = v + GameResData.enemy[mId].abiOfs;
	}
}
