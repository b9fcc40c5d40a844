/*
 * Handles the player character's job-skill damage and skill effects. GetThrowId runs a weighted
 * draw from the unit throw table and writes the chosen damage rate into
 * GameResData.player[mId].skillBonus. The dark, magic and generic damage skills build damage data,
 * apply it to the enemy with SetDamageFast, add the result to the exa turn totals and run
 * CounterCheck. They share mDamageParam[0], gobjTargetObject and mNowAttackType.
 * IsSkillArakureInvoc sets mIsArakureInvoc and mIsSetAttrSkill, and SetSkillEffect reads and
 * clears them in phase 1, so the check must run before that phase.
 */
using UnityEngine;
using System;
using JsonFx.Json;

/// <summary>
/// プレイヤーキャラ.
/// </summary>
public partial class PlayerChara : MonoBehaviour
{
	/// <summary>スロウターゲット抽選.</summary>
	private int GetThrowId() {
		// With an empty throw table no draw is possible and -1 is returned; the lookups below read
		// entries 1 to 4.
		if ( MasterData.UnitThrowData.Count == 0 ) {
			return -1;
		}

		// The int overload of Random.Range excludes its upper bound, so rand is 0 to 99 and
		// compares against rates read as percent points.
		int rand = UnityEngine.Random.Range( 0, 100 );
		int rateWhole = MasterData.UnitThrowData[1].InvocRate;	// 全体
		int rateStr = MasterData.UnitThrowData[2].InvocRate;	// 攻撃力
		int rateAgi = MasterData.UnitThrowData[3].InvocRate;	// 速さ
		int rateLuk = MasterData.UnitThrowData[4].InvocRate;	// 幸運
		// Each 30 points of a boosted stat becomes one rate point, and 30 is also the cap on the
		// luck share.
		int rateParam = 30;

		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();

		// ジョブスキルボーナス.
		// 攻.
		float atk = status.intelligence + status.mementoParam.inte + QuestResData.partyBonus.premStatus.intr;
		// param0 of the intUp state is a percent, so 20 gives atk * 1.2; it is applied before the
		// leader skill and multipliers.
		PlayerCharaDebuffController.DebuffData intUpData = GetDebuffDataOne( Define.eStateEffectId.intUp );
		if ( intUpData.param0 > 0 ) {
			atk *= 1.0f + (float)intUpData.param0 / 100.0f;
		}

		float atkRate = PlayerJobSkillBonus.GetSkillRate( PlayerJobSkillBonus.eBonus.inte );
		float atkGysahlRate = QuestResData.partyBonus.gysahlParam[ 2 ];

		// リーダースキル.
		atk = LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo003_IntUp, atk );
		// The job-skill rate and the gysahl factor are applied after the leader skill, so they
		// scale its result too.
		atk *= atkRate;
		atk *= atkGysahlRate;

		// atk is cut to an int before the integer division, so 95.7 becomes 95 / 30 = 3.
		int atkParam = (int)atk / rateParam;

		// 速.
		float agi = status.agility + status.mementoParam.agi + QuestResData.partyBonus.premStatus.agi;

		float agiRate = PlayerJobSkillBonus.GetSkillRate( PlayerJobSkillBonus.eBonus.agi );
		float agiGysahlRate = QuestResData.partyBonus.gysahlParam[ 3 ];

		// リーダースキル.
		agi = (int)LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo004_AgiUp, agi );
		agi *= agiRate;
		agi *= agiGysahlRate;

		int agiParam = (int)agi / rateParam;

		// 幸.
		float luk = status.luck + status.luckBuffNum + status.mementoParam.luk + QuestResData.partyBonus.premStatus.luk;

		float lukRate = PlayerJobSkillBonus.GetSkillRate( PlayerJobSkillBonus.eBonus.luk );
		float lukGysahlRate = QuestResData.partyBonus.gysahlParam[ 4 ];

		// リーダースキル.
		luk = LeaderSkill.GetCalcParam( Define.eLeaderSkillOut.lo005_LukUp, luk );
		luk *= lukRate;
		luk *= lukGysahlRate;

		// Only the luck share is capped, so luck 1200 gives 40, which is clamped to 30.
		int lukParam = (int)luk / rateParam;
		if ( lukParam > rateParam ){
			lukParam = rateParam;
		}

		// 補正.
		rateWhole = rateWhole - atkParam - agiParam - lukParam;
		// Each stat raises its own rate threefold and lowers the other two; with atk 3, agi 1, luk
		// 2 the attack rate gains 9 - 1 - 2 = 6 and the whole rate loses 6.
		rateStr = rateStr + atkParam * 3 - agiParam - lukParam;
		rateAgi = rateAgi + agiParam * 3 - atkParam - lukParam;
		rateLuk = rateLuk + lukParam * 3 - atkParam - agiParam;

		int id = 1;
		float bonusRate = 0;

		// 征竜の影響.
		int critical = (int)( GameResData.player[ mId ].criticalBonus * 100 );

		// Bands are cumulative in the order luck, speed, attack, and the rest goes to whole; with
		// rates 10, 20 and 30, rand 0-9 is luck, 10-29 speed, 30-59 attack and 60-99 whole.
		if( rand < rateLuk ){
			// 幸運.
			id = 4;
			// The bonus uses the boosted stat, not its 30-point share; luck 500 with StatusRate 10
			// adds floor(50) = 50 to the base DamageRate.
			bonusRate = MasterData.UnitThrowData[ id ].StatusRate;
			GameResData.player[ mId ].skillBonus.damageRate = MasterData.UnitThrowData[ id ].DamageRate;
			// damageRate is assigned fresh in every branch, so values from an earlier draw never
			// pile up.
			GameResData.player[ mId ].skillBonus.damageRate += Mathf.FloorToInt( luk * ( bonusRate / 100 ) );
		}else if( rand < rateLuk + rateAgi ){
			// 速さ.
			id = 3;
			bonusRate = MasterData.UnitThrowData[ id ].StatusRate;
			GameResData.player[ mId ].skillBonus.damageRate = MasterData.UnitThrowData[ id ].DamageRate;
			GameResData.player[ mId ].skillBonus.damageRate += Mathf.FloorToInt( agi * ( bonusRate / 100 ) );
		}else if( rand < rateLuk + rateAgi + rateStr ){
			// 攻撃力.
			id = 2;
			bonusRate = MasterData.UnitThrowData[ id ].StatusRate;
			GameResData.player[ mId ].skillBonus.damageRate = MasterData.UnitThrowData[ id ].DamageRate;
			GameResData.player[ mId ].skillBonus.damageRate += Mathf.FloorToInt( atk * ( bonusRate / 100 ) );
		}else{
			// 全体.
			id = 1;
			// The whole outcome takes only the table's base DamageRate, with no stat bonus.
			GameResData.player[ mId ].skillBonus.damageRate = MasterData.UnitThrowData[ id ].DamageRate;
		}

		// フリーマスターの影響.
		float efVal;
		// The free-master ability value is added to the crit share only when positive.
		efVal = AbilityStateController.GetStateValue( true, Define.eAbilityEffectType.freeMaster, 0 );
		if ( efVal > 0 ) {
			critical += (int)efVal;
		}

		GameResData.player[ mId ].skillBonus.damageRate += critical;

		// id is 1 to 4 here and picks the throw table entry used.
		return id;
	}

	/// <summary>暗闇スキル用.</summary>
	private void SetSkillDark( Define.eSkill sId, string skillWewponStr ){
		// The target is reselected, passing null, before damage is worked out against
		// gobjTargetObject.
		SetTarget( null, false, false );
		// mOptNum is the damage factor handed to the normal damage formula below.
		float opt = gameObject.GetComponent<BattleCharaCommon>().mOptNum;
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();

		// The status is written back at once so the damage calculation sees current values.
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );

		// ダメージ計算.
		DamageController.DamageData damageData;

		damageData = DamageController.CalcDamageNum( gameObject, gobjTargetObject, opt, true, null );

		mDamageParam[ 0 ].damage  = damageData.damageNum;
		mDamageParam[ 0 ].isCritical = damageData.isCritical;
		mDamageParam[ 0 ].type = damageData.param;
		// Zero marks a single-target attack for the code that reads mNowAttackType.
		mNowAttackType = 0;

		DamageController.PlayerAttackData playerAtkData = new DamageController.PlayerAttackData();
		playerAtkData.skillId = sId;

		// mCalcSkip is raised before damage is applied and lowered only after the skill playback
		// on the finishing path.
		mCalcSkip = true;
		int dmg;

		// The dark finisher plays only when the hit would kill and is not a drain; otherwise the
		// damage lands as a plain hit, the counter is checked as a normal attack, and no exa or
		// skill animation follows.
		if ( mDamageParam[ 0 ].type == DamageController.eDamageResultType.drain
			|| gobjTargetObject.GetComponent<Enemy>().IsDeadDamage( damageData.damageNum ) == false ) {
			gobjTargetObject.GetComponent<Enemy>().SetDamageFast( (int)mDamageParam[ 0 ].damage, playerAtkData, mDamageParam[ 0 ].type );
			CounterCheck( gobjTargetObject, Enemy.eCounterType.NormalAttack, playerAtkData, damageData );
			return;
		}

		// On the finishing path the counter check is typed as a job skill and the damage dealt is
		// kept for the exa total.
		dmg = gobjTargetObject.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, playerAtkData, damageData.param );
		CounterCheck( gobjTargetObject, Enemy.eCounterType.JobSkill, playerAtkData, damageData );

		// 目移し表示を消す.
		SetJobSkillName( true, string.Empty );

		// Dark Sword uses the 018 animation and every other skill routed here uses 033, each
		// suffixed by the weapon string.
		if ( sId == Define.eSkill.s018_DarkSword ) {
			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "AbiStart_Com_018_" + skillWewponStr + "_Control", Vector3.zero, Vector3.zero, false, false, true );

		} else {
			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "AbiStart_Com_033_" + skillWewponStr + "_Control", Vector3.zero, Vector3.zero, false, false, true );
		}

		// The character is hidden before the skill ability plays, and the three flags below mark
		// the skill as active.
		HideChara();

		mIsAnimDefault = true;
		mIsSkill = true;
		mIsSkillAct = true;
		gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility( mId );

		mCalcSkip = false;

		// エクサ.
		QuestResData.exaTurnData.skill_damage += dmg;
		SetExaSkillId();

		// ブレイバー.
		if ( GameResData.player[ mId ].jobId == 29 ) {
			QuestResData.resumeBattle.premCount[ mId ]++;
		}
	}

	/// <summary>魔法ダメージスキル.</summary>
	private void SetSkillMagicDamage( Define.eSkill skillId, Define.eAbilityAttackType atkType, GameObject target = null ){
		// ターゲット変更.
		SetTarget( target, false, false );

		// With no target nothing is set, not even mIsSkill or mIsSkillEnd.
		if ( gobjTargetObject == null ) {
			return;
		}

		// opt is a percent that defaults to 100 and is divided by 100 below, so a gauge reading of
		// 150 gives a factor of 1.5.
		float opt = 100;
		// ブレイクゲージICON.
		if ( gobjBreakGauge != null ) {
			opt = gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum( false );
		}

		// ダメージ計算.
		GameResData.CharaAbilityData abiData = new GameResData.CharaAbilityData();	

		// 威力.
		abiData.data.effectValue = GameResData.player[ mId ].skillData.param0;

		// 属性.
		abiData.data.attackType = atkType;

		abiData.data.effectType = Define.eAbilityEffectType.damage;
		abiData.data.effectArea = 0;
		abiData.data.effectRate = 100;
		// param3 of the skill is carried as the second effect value, such as the infliction chance
		// used by the summon path.
		abiData.data.effectValue2 = GameResData.player[ mId ].skillData.param3;
		mNowAttackType = 0;
		// Type max keeps this ad-hoc ability separate from the character's own ability slots.
		abiData.type = Define.eAbilityType.max;

		// デュアルマジック・白.
		if ( atkType == Define.eAbilityAttackType.skillWhite
			|| atkType == Define.eAbilityAttackType.skillHolyRay ) {
			// White and holy-ray attacks set attribute slot 5.
			abiData.data.attr[ 5 ] = 1;
		}

		// Elemental Burst uses the sub ability in slot 1 only when it is set and black; its power
		// and attributes replace the skill's, including slot 5.
		if ( skillId == Define.eSkill.s047_ElementalBurst ) {
			// エレメントバースト.
			GameResData.CharaAbilityData subAbiData = GameResData.player[ mId ].abilityData[ 1 ];

			// サブ装備.
			if ( subAbiData.isSet && subAbiData.data.sorceryType == Define.eSorceryType.black ) {
				// 威力.
				abiData.data.effectValue = subAbiData.data.effectValue;

				// 属性.
				for ( int i = 0; i < abiData.data.attr.Length; i++ ) {
					abiData.data.attr[ i ] = subAbiData.data.attr[ i ];
				}

				int damageLimit = GameResData.player[ mId ].damageLimit;	// 上限.

				if ( subAbiData.data.damageLimit > 9999 ) {
					// Only the sub ability's limit above 9999 is added, so a sub limit of 12000 on
					// a base of 9999 gives 9999 + 2001 = 12000.
					damageLimit += ( subAbiData.data.damageLimit - 9999 );
				}

				SetDamageLimit( damageLimit );
			}

			// ブレイバー.
			if ( GameResData.player[ mId ].jobId == 407 ){
				QuestResData.resumeBattle.premCount[ mId ]++;
			}
		}

		// Summon-type attacks hit three in a line through the all-target path and skip the
		// single-target bookkeeping.
		if ( atkType == Define.eAbilityAttackType.skillSummon ) {
			// ウェポンスキル・嵐.
			abiData.data.damageType = 2;
			abiData.data.effectValue2 = GameResData.player[ mId ].skillData.param3;	// 付与確率.
			mNowAttackType = (int) Define.eUnitAreaType.line3;

			SetSkillDamageAll( abiData, true );
		} else {
			abiData.data.damageType = 1;

			DamageController.PlayerAttackData playerAtkData = new DamageController.PlayerAttackData();
			playerAtkData.skillId = skillId;

			int dmg;

			DamageController.DamageData damageData = DamageController.CalcAbilityValue( abiData, gameObject, gobjTargetObject, opt / 100f );
			// The strength rate is cleared only after the calculation so this hit still uses it.
			GameResData.player[ mId ].skillBonus.strRate = 0;	// スキルレートを0にしておく.

			mDamageParam[ 0 ].damage  = damageData.damageNum;
			// Skill damage shown here is never marked critical, whatever the calculation found.
			mDamageParam[ 0 ].isCritical = false;
			mDamageParam[ 0 ].type = damageData.param;

			dmg = gobjTargetObject.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, playerAtkData, damageData.param );

			// エクサ.
			QuestResData.exaTurnData.skill_damage += dmg;

			CounterCheck( gobjTargetObject, Enemy.eCounterType.JobSkill, playerAtkData, damageData );
		}

		// 元に戻しておく.
		if ( skillId == Define.eSkill.s047_ElementalBurst ) {
			// Restores the character's own damage limit raised for Elemental Burst, so later
			// attacks are not affected.
			SetDamageLimit( GameResData.player[ mId ].damageLimit );
		}

		mIsSkill = true;
		mIsSkillEnd = true;
	}

	/// <summary>ダメージスキル.</summary>
	private void SetSkillDamage( int effectValue, int effectArea ){
		// ダメージ計算.
		GameResData.CharaAbilityData abiData = new GameResData.CharaAbilityData();

		// ターゲット変更.
		SetTarget( null );

		// 威力.
		abiData.data.effectValue = effectValue;

		// Attack type max leaves the hit without a skill element.
		abiData.data.attackType = Define.eAbilityAttackType.max;
		abiData.data.effectType = Define.eAbilityEffectType.damage;
		abiData.data.effectArea = effectArea;
		abiData.data.effectRate = 100;
		abiData.data.damageType = 2;
		// The area value doubles as mNowAttackType so later code knows how many targets were hit.
		mNowAttackType = effectArea;
		abiData.type = Define.eAbilityType.max;

		// Only the single-target area is worked out here; every other area goes to
		// SetSkillDamageAll.
		if ( abiData.data.effectArea == (int)Define.eUnitAreaType.single ) {
			// ダメージ計算.
			DamageController.DamageData damageData;
			damageData = DamageController.CalcAbilityValue( abiData, gameObject, gobjTargetObject, 1.0f );

			mDamageParam[ 0 ].damage  = damageData.damageNum;
			mDamageParam[ 0 ].isCritical = false;
			mDamageParam[ 0 ].type = damageData.param;

			DamageController.PlayerAttackData playerAtkData = new DamageController.PlayerAttackData();
			// Every single-target hit from this method is tagged as Preparation, whatever skill
			// called it.
			playerAtkData.skillId = Define.eSkill.s020_Preparation;

			int dmg;

			dmg = gobjTargetObject.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, playerAtkData, damageData.param );

			// エクサ.
			QuestResData.exaTurnData.skill_damage += dmg;

			// No damage data is passed to the counter check on this path.
			CounterCheck( gobjTargetObject, Enemy.eCounterType.JobSkill, playerAtkData, null );

			// In multiplayer the damage is sent to all peers as hate for this player.
			if ( GameResData.questData.isMulti ) {
				PffMultiPlay.PffmpManager pffmpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
				pffmpManager.AddHateDamage( pffmpManager.myPlayerID, new int[]{ (int)mDamageParam[ 0 ].damage }, PhotonTargets.All );
			}
		} else {
			SetSkillDamageAll( abiData );
		}
	}

	/// <summary>盗む.インスタンスクリエイト化.</summary>
	public void SetSteal(){
		// The skill name label takes the character's x and y but keeps its own depth.
		Vector3 pos = gobjSkillName.transform.localPosition;
		gobjSkillName.transform.localPosition = new Vector3(
			gobjCharaPosition.transform.localPosition.x,
			gobjCharaPosition.transform.localPosition.y,
			pos.z
		);

		// 目移し表示を消す.
		SetJobSkillName( true, string.Empty );

		ChangeAnim( EAnim.CAMotion );

		mIsAnimDefault = true;
		// Down and miss-down are cleared so the steal motion is not overridden.
		mIsDown = false;
		mIsMissDown = false;
	}

	/// <summary>怒りの解放の更新.</summary>
	public void UpdateReleaseOfAnger( bool isUp = true ){
		// Only a character whose skill is Release of Anger keeps this stacking state.
		if(  GameResData.player[ mId ].skillData.id != Define.eSkill.s057_ReleaseOfAnger ){
			return;
		}

		PlayerCharaDebuffController.DebuffData releaseOfAngerData = GetDebuffDataOne( Define.eStateEffectId.releaseOfAnger );

		if ( isUp ) {
			// The skill effect plays on each increase, including when the state is first created.
			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)Define.eSkill.s057_ReleaseOfAnger, "AbiStart_Com_057_Control", Vector3.zero, Vector3.zero, false, false, false );
		}

		// An inactive state always starts at level 1, even on a decrease call.
		if ( releaseOfAngerData.isActive == false ) {
			SetDebuffState( Define.eStateEffectId.releaseOfAnger, 1, 1, -2, 0 );
			return;
		}

		if ( isUp ){
			// 上昇.
			if( releaseOfAngerData.turn >= GameResData.player[ mId ].skillData.param0 ){
				return;
			}

			SetDebuffState( Define.eStateEffectId.releaseOfAnger, releaseOfAngerData.turn + 1, 1, -2, 0 );
		}else{
			// 下降.
			if ( releaseOfAngerData.turn <= 1 ) {
				gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset( (int)Define.eStateEffectId.releaseOfAnger );
				return;
			}

			SetDebuffState( Define.eStateEffectId.releaseOfAnger, releaseOfAngerData.turn - 1, 1, -2, 0 );
		}
	}

	/// <summary>アラクレの発動判定.</summary>
	private bool IsSkillArakureInvoc(){
		int rand = UnityEngine.Random.Range( 0, 100 );
		int prob = GameResData.player[ mId ].skillData.param0;

		// The flag is cleared first so a failed roll leaves phase 1 of SetSkillEffect with nothing
		// to show.
		mIsArakureInvoc = false;

		Define.eSkill sId = GameResData.player[ mId ].skillData.id;
		// Support memoria adds percent points to the activation chance from param0.
		prob += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam( sId, Define.eMementoSupportParamData.skillProb );

		// 恍惚のしらせ.
		if ( IsSetBuff( Define.eStateEffectId.chargeAttack ) ) {
			// The chargeAttack buff forces rand to 0, so the skill fires whenever the chance is
			// above zero.
			rand = 0;
		}

		if ( rand >= prob ) {
			return false;
		}

		// param1 to param3 give the weak-element type, rate and turns for the enemy.
		int type = GameResData.player[ mId ].skillData.param1;
		int rate = GameResData.player[ mId ].skillData.param2;
		int turn = GameResData.player[ mId ].skillData.param3;

		// Arakure applies thunder and any other skill here applies fire; each needs the matching
		// skillAttribute slot to be zero or less.
		if ( sId == Define.eSkill.s019_Arakure ) {
			// ライトニングベール.
			if ( GameResData.player[mId].skillAttribute[2] <= 0 ) {
				bool ret = gobjTargetObject.GetComponent<Enemy>().SetWeakElementParam( Define.eCharaAttr.thunder, type, rate, turn );

				// 状態異常スキルによる属性付与を行ったら、一度だけ守りの印を消すチェックを行う.
				if ( ret ) {
					mIsSetAttrSkill = true;
					CheckMoruboruHood();	// 守りの印チェック.
				}
			}
		} else {
			// ファイアヴェール.
			if ( GameResData.player[mId].skillAttribute[0] <= 0 ) {
				var ret = gobjTargetObject.GetComponent<Enemy>().SetWeakElementParam( Define.eCharaAttr.fire, type, rate, turn );

				// 状態異常スキルによる属性付与を行ったら、一度だけ守りの印を消すチェックを行う.
				if ( ret ) {
					mIsSetAttrSkill = true;
					CheckMoruboruHood();	// 守りの印チェック.
				}
			}
		}

		int damageLimit = GameResData.player[ mId ].damageLimit;					// 上限.
		int addDamageLimit = gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam( sId, Define.eMementoSupportParamData.skillParam );

		// The limit is raised by the support memoria value on every success, even when no element
		// was applied.
		SetDamageLimit( damageLimit + addDamageLimit );
		mIsArakureInvoc = true;

		return true;
	}

	/// <summary>各スキルダメージ処理.</summary>
	private void SetSkillAttack(){
		Define.eSkill sId = GameResData.player[ mId ].skillData.id;

		switch ( sId ) {
		case Define.eSkill.s013_Jump:	// ジャンプ.
			SetTarget( null );

			// With no target left, the action ends only once no jumps remain, and the skill act
			// flag is cleared.
			if ( gobjTargetObject == null ) {
				if ( mJumpNum <= 0 ) {
					gameObject.GetComponent<BattleCharaCommon>().ActionEnd();	// 会心判定表示のため遅らせる.
				}

				mIsSkillAct = false;
				return;
			}

			SetJumpDamage();
			SetExaSkillId();

			string skillAnim = "Abi_Com_013_Dive_Control";

			// Weapons other than swords use the w00 dive animation.
			if ( GameResData.player[ mId ].weaponType != (int)Define.eCharaWeaponType.sword ) {
				skillAnim = "Abi_Com_013_Dive_w00_Control";	// 武器によって食らいモーションが変わる.
			}

			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, skillAnim, gobjTargetObject.transform.localPosition, Vector3.zero, false, false, true );
			gameObject.GetComponent<BattleCharaCommon>().IsHide = false;

			// マルチ.
			if ( GameResData.questData.isMulti ) {
				PffMultiPlay.PffmpManager pffmpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
				// In multiplayer the jump start is broadcast to all peers.
				pffmpManager.SetActionStart( mId, PffMultiPlay.ePffmpAction.JobSkill, (int)sId, PhotonTargets.All );
			}

			break;
		}
	}

	/// <summary>オーバーパワー表示.</summary>
	private void SetOverPowerNum( int num, int posX = 0 ){
		gobjOverPower.SetActive( true );

		Vector3 pos = new Vector3( posX, 0, 0 );
		// The label's parent is moved so the number sits at posX.
		gobjOverPower.transform.parent.gameObject.transform.localPosition = pos;

		gobjOverPower.GetComponent<UILabel>().text = "+" + num.ToString();

		gobjOverPower.GetComponent<UILabel>().GetComponent<Animation>().Play( "OverPower_Num" );
	}

	/// <summary>オーバーパワーによる攻撃力補正.</summary>
	private int UpdateOverPowerStr(){
		float plusPow = 0;
		GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		float str = status.atk;

		// Each stack adds param0 percent of attack including earlier gains; attack 1000, param0 10
		// and two stacks give 100, then 110, for 210.
		for ( int i = 0; i < GameResData.player[ mId ].skillBonus.skillQuest; i++ ) {
			plusPow += str * ( GameResData.player[ mId ].skillData.param0 / 100f );

			str = status.atk + plusPow;
		}

		// The fraction is dropped on return.
		return (int)plusPow;
	}

	/// <summary>各スキルエフェクト.</summary>
	private void SetSkillEffect( int num ){
		Define.eSkill sId = GameResData.player[ mId ].skillData.id;

		// param1 to param3 are the weak-element type, rate and turns for the Arakure and Snipe
		// phases.
		int type = GameResData.player[ mId ].skillData.param1;
		int rate = GameResData.player[ mId ].skillData.param2;
		int turn = GameResData.player[ mId ].skillData.param3;

		switch ( sId ) {
		case Define.eSkill.s036_WarCry:
			// 勇殺のウォークライ.
			if ( BreakGauge.IsBreakActive( false ) == false ) {
				GameResData.player[ mId ].skillBonus.strUp = 0;
				GameResData.player[ mId ].skillBonus.skillQuest = 0;
				break;
			}
			goto case Define.eSkill.s001_OverPower;

		case Define.eSkill.s001_OverPower:
			// オーバーパワー.
			if ( num != 1 ) {
				break;
			}

			SetJobSkillName( false, string.Empty );
			// The id is zero-padded to three digits, so War Cry 36 gives AbiStart_Com_036_Control.
			string skillName = "AbiStart_Com_" + ( (int)sId ).ToString( "000" ) + "_Control"; 

			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, skillName, Vector3.zero, Vector3.zero, false, false, false );

			GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
			// The gain is capped at attack times param1 percent minus one; attack 1000 with param1
			// 150 caps it at 500.
			int limitPow = (int)( status.atk * ( GameResData.player[ mId ].skillData.param1 / 100f - 1 ) );

			// The stack count rises before the gain is worked out, so the first trigger already
			// gives one stack.
			GameResData.player[ mId ].skillBonus.skillQuest++;
			GameResData.player[ mId ].skillBonus.strUp = UpdateOverPowerStr();

			if ( GameResData.player[ mId ].skillBonus.strUp > limitPow ) {
				GameResData.player[ mId ].skillBonus.strUp = limitPow;
			}

			// The number shown is the capped gain.
			SetOverPowerNum( GameResData.player[ mId ].skillBonus.strUp );
			SetExaSkillId();

			break;

		case Define.eSkill.s010_Berserk:
			// 怪力乱心.
			if ( num != 2 ) {
				break;
			}

			SetJobSkillName( true, string.Empty );
			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "AbiStart_Com_010_Control", Vector3.zero, Vector3.zero, false, false, false );
			SetExaSkillId();
			break;

		case Define.eSkill.s019_Arakure:	// アラクレ.
			if ( num != 1 ) {
				break;
			}

			// PFF仕様変更(スキル発動後で属性付与も含めて).
			if ( mIsArakureInvoc ) {
				SetJobSkillName( true, string.Empty );
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "AbiStart_Com_019_Control", Vector3.zero, Vector3.zero, false, false, false );
				mIsArakureInvoc = false;

				if ( mIsSetAttrSkill ) {
					gobjTargetObject.GetComponent<Enemy>().SetWeakElement( Define.eCharaAttr.thunder, type, rate, turn );
					mIsSetAttrSkill = false;
					SetExaSkillId();
				} else {
					// 属性が付かなかったら守りの印.
					gobjTargetObject.GetComponent<Enemy>().SetProtectEffect();
				}
			}

			break;

		case Define.eSkill.s025_Snipe:
			if ( num != 1 ) {
				break;
			}

			// PFF仕様変更(スキル発動後で属性付与も含めて).
			if ( mIsArakureInvoc ) {
				SetJobSkillName( true, string.Empty );
				gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "AbiStart_Com_025_Control", Vector3.zero, Vector3.zero, false, false, false );
				mIsArakureInvoc = false;

				if ( mIsSetAttrSkill ) {
					// Snipe applies the fire weakness that IsSkillArakureInvoc worked out.
					gobjTargetObject.GetComponent<Enemy>().SetWeakElement( Define.eCharaAttr.fire, type, rate, turn );
					mIsSetAttrSkill = false;
					SetExaSkillId();
				} else {
					// 属性が付かなかったら守りの印.
					gobjTargetObject.GetComponent<Enemy>().SetProtectEffect();
				}
			}

			break;

		case Define.eSkill.s015_Charge:	// チャージ.
			if ( num != 1 ) {
				return;
			}

			// The charge impact plays only while the charge animation is still running.
			if ( gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() == false ) {
				return;
			}

			// アニメ中断.
			gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
			// The charge strength rate is cleared once the charge ends.
			GameResData.player[ mId ].skillBonus.strRate = 0;

			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "Abi_Com_015_Impact_Control", Vector3.zero, Vector3.zero, false, false, false );

			// チャージインパクトのヒット.
			gobjJobSkill.GetComponent<JobSkillController>().Set( (int)sId, "Abi_Com_015_Hit", gobjTargetObject.transform.localPosition, Vector3.zero, false, false, false );
			SetExaSkillId();

			// The damage type goes back to the character's base type after the charge.
			SetDamageType( mBaseDamageType );
			break;
		}
	}

	/// <summary>暗黒.</summary>
	public void SetMagicDisturbance( int num = -1 ){
		// Zero or negative counts, including the default -1, become 1.
		if ( num <= 0 ){
			num = 1;
		}
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Add( Define.eStateEffectId.magicDisturbance, num, 0, -2, 0, 0 );
	}

	/// <summary>暗黒解除.</summary>
	public void ResetMagicDisturbance( bool isAbiReset = false ){
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset( (int)Define.eStateEffectId.magicDisturbance );

		// Ability slot 1 alone is cleared, wiping its activation count and ready flag.
		if ( isAbiReset ) {
			int abiNo = 1;	// 固定.
			GameResData.player[ mId ].abilityCnt[ abiNo ] = 0;		// 発動状況.
			GameResData.player[ mId ].abilityData[ abiNo ].isReady = false;
		}
	}

	/// <summary>プレミアムスキル・カットイン.</summary>
	public void PlayCutInPlremiumSkill(){
		// Does nothing when the premium skill is not enabled.
		if ( GameResData.player[ mId ].premiumData.enable == false ) {
			return;
		}

		mPremMsgCnt = 0;
		// State 1 starts the premium skill sequence and the message count is reset.
		mPremiumSkillState = 1;
		mIsPlayPremiumSkill = true;

		gameObject.SetActive( true );
		ChangeAnim( EAnim.In );

		gobjCharaPosition.transform.localPosition = new Vector3( 0, 0, 0 );
		gobjPremiumSkill.SetActive( true );
		gobjPremiumSkill.transform.localPosition = new Vector3( 0, 0, 0 );

		// オーラ再生を許可する.
		mIsBattleField = true;

		int jobId = GameResData.player[ mId ].jobId;

		AssetLoader.LoadIllust( GameResData.player[ mId ].masterId );

		// プレミアムスキル発動前に、キャラの位置を真ん中の決められた位置へ.
		// 戦いのカットインはキャラが真ん中にいること前提で作っているから.
		Vector3 pos = gameObject.transform.localPosition;

		// ソフィーとシルヴァリエ.
		if ( jobId == 196 || jobId == 316 ) {
			// Jobs 196 and 316 sit 48 units above the shared centre point.
			gameObject.transform.localPosition = new Vector3( PlayerCharaController.charaCenterPos[ 0 ], PlayerCharaController.charaCenterPos[ 1 ] + 48, pos.z );
		}else{
			gameObject.transform.localPosition = new Vector3( PlayerCharaController.charaCenterPos[ 0 ], PlayerCharaController.charaCenterPos[ 1 ], pos.z );
		}

		// PFF消費専用キャラ.
		if ( jobId == 354 ||
			jobId == 375 ||
			jobId == 453 ||
			jobId == 458 ||
			jobId == 487 ||
			jobId == 481 ||
			jobId == 478 ) {
			// These jobs are moved 500 units to the side and lose the cosmos aura during the
			// cut-in.
			gobjCharaPosition.transform.localPosition = new Vector3(500, 0, 0);
			gobjCosmosAura.SetActive( false );
		}

		mPlayCaInterrupt = false;

		// Each cut-in adds one to the premium skill count kept for resuming the battle.
		QuestResData.resumeBattle.premiumSkillCnt++;	// プレミアムスキル発動数.

		if ( GameResData.questData.isMulti ) {
			PffMultiPlay.PffmpManager pffmpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
			// In multiplayer the premium skill is queued for all peers through the server.
			pffmpManager.AddQueuePlayerA( mId, PffMultiPlay.ePffmpAction.PremiumSkill, PhotonTargets.AllViaServer );
		}

		mPremSelectId = -1;
		gobjPlayerController.GetComponent<PlayerCharaController>().CheckSonicHarrisen( mId );
		Utility.Log( "PlayPremiumSkill : " + GameResData.player[ mId ].premiumData.name + " : " + mId );

		// ブレイク状態じゃなかったらモルボル消す.
		if ( BreakGauge.IsBreakActive( false ) == false ) {
			// Without an active break, mIsMoruboruSkip is set before the premium skill plays.
			mIsMoruboruSkip = true;
		}

		// サポートメモリア表示終わるまで待つ.
		gobjPlayerController.GetComponent<PlayerCharaController>().SetSupportMemoriaWindow( false, true );
	}
}
