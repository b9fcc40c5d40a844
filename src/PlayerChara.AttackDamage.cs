/*
 * Runs one player character's part of a battle: its outgoing attacks, the hits it takes, its
 * memento bonus stats and its animation changes. SetAttack picks a target through SetTarget,
 * computes hits with DamageController, applies them to Enemy components and writes them into
 * mDamageParam slots. It then adds optional follow-up hits, updates the turn damage totals, fills
 * the break gauge and starts the attack animation. SetDamage receives incoming hits, where some
 * negative values act as codes rather than amounts, and runs guard checks and state resets. Both
 * paths share per-character fields such as mIsAttack, gobjTargetObject and mIsSkillAct, plus the
 * GameResData.player[mId] record. Every pose goes through ChangeAnim, which can swap the requested
 * animation for a status-effect pose.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class PlayerChara : MonoBehaviour {
	/// <summary>
	/// When QuestResData.IsExaSupport(mId) holds, only mIsAttack is cleared; the Joy pose and the
	/// mIsMoruboruSkip reset are skipped.
	/// </summary>
	public void SetWin()
	{
		if(QuestResData.IsExaSupport(mId))
		{
			mIsAttack = false;
			
			return;
		}

		if( mIsBattleField ) {
			ChangeAnim( (int)EAnim.Joy );
		}
		
		mIsAttack = false;

		mIsMoruboruSkip = false;
	}

	/// <summary>
	/// Does nothing outside the battle field. Otherwise it marks the character as down and plays
	/// the Down pose.
	/// </summary>
	public void SetDie()
	{
		if( !mIsBattleField ) {
			return;
		}
		
		mIsMissDown	= true;
		ChangeAnim( (int)EAnim.Down );
		// Cleared after ChangeAnim has run, so the value set here is the one left in place.
		mIsAnimDefault = false;
	}

	/// <summary>
	/// Clears the receive-damage state and resets only the debuff category (eResetType.debuff). It
	/// also clears the debuff-grant flag, magic reflection and the Moruboru skip flag.
	/// </summary>
	public void SetDieState()
	{
		SetReceiveDamageState(false,0.0f);	
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().ResetAll(PlayerCharaDebuffController.eResetType.debuff);
		GameResData.player[mId].isDebuffGrant = false;

		mIsMagicReflection = false;

		mIsMoruboruSkip = false;
	}

	/// <summary>
	/// Reads the status from BattleCharaCommon and overwrites defOpt. It recomputes the memento
	/// bonus, keeps that result in GameResData.player as well, then pushes the status back with
	/// UpdateStatus.
	/// </summary>
	public void UpdateMementoStatus(float def)
	{
		GameResData.CharaStatus setStatus = this.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		setStatus.defOpt = def;
		setStatus.mementoParam = SetMementoAbilityData();
		GameResData.player[mId].mementoParam = setStatus.mementoParam;
		this.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(setStatus);
	}

	/// <summary>
	/// Sums every bonus row whose Iid matches an equipped item and whose Memento matches the
	/// current quest's memento type. If the ability table is null, the new MementoParam is returned
	/// with no bonus added.
	/// </summary>
	public GameResData.MementoParam SetMementoAbilityData()
	{
		GameResData.MementoParam memento = new GameResData.MementoParam();

		int type = (int)QuestResData.memento.type;

		Dictionary<int, m_unit_ability_memento_bonus> bonusData = MasterData.UnitAbilityMementoBonusData;

		if(bonusData != null)
		{
			// Pass 0 reads the ability table over four ability slots. Pass 1 switches to the
			// weapon table and uses the main weapon id.
			for(int i = 0;i < 2;i++)
			{
				if(i == 1){
					bonusData = MasterData.UnitWeaponMementoBonusData;
				}

				for(int j = 0;j < 4;j++)
				{
					int setid = -1;
					if(i == 0){
						// Empty ability slots add nothing.
						if(!GameResData.player[mId].abilityData[j].isEquip)
							continue;

						setid = GameResData.player[mId].abilityData[j].masterId;
					}else{
						setid = GameResData.player[mId].equipMainWeapon.id;
						// Setting j to 4 makes the weapon pass run its body only once: after the
						// body, j++ makes it 5, which fails j < 4.
						j = 4;
					}

					// Every row in the table is scanned, and all matches add up. For example, two
					// rows for the same id and type with Str 5 and Str 3 give str +8. The same
					// ability equipped in two slots is counted twice.
					foreach (var arrBonus in bonusData.Values)
					{
						if(arrBonus.Iid == setid && arrBonus.Memento == type)
						{
							memento.str		+= arrBonus.Str;
							memento.inte	+= arrBonus.Inte;
							memento.agi		+= arrBonus.Agi;
							memento.luk		+= arrBonus.Luk;
							memento.def		+= arrBonus.Def;
							memento.mdef	+= arrBonus.Mdef;
							memento.damageUp += arrBonus.DamageUp;
							memento.damageDown += arrBonus.DamageDown;
							memento.strMul	+= arrBonus.StrMul;
							memento.whiteMul += arrBonus.WhiteMul;
							memento.whiteStar += arrBonus.WhiteStar;
							memento.blackMul += arrBonus.BlackMul;
							memento.summonMul += arrBonus.SummonMul;
							memento.evasion += arrBonus.Evasion;
							memento.critical += arrBonus.Critical;
							memento.physicalUp += arrBonus.PhysicalUp;
							memento.magicUp	+= arrBonus.MagicUp;
							memento.healRate += arrBonus.HealRate;
							memento.limit	+= arrBonus.Limit;
						}
					}
				}
			}
		}

		return memento;
	}

	/// <summary>
	/// Resets mNowAttackType to 0, the single-target branch, and passes a null argument so that
	/// SetTarget chooses the enemy.
	/// </summary>
	public void SetAttack()
	{
		mNowAttackType = 0;
		SetAttack(null);
	}

	/// <summary>
	/// Returns false when an attack is already running, when no target can be found, or when the
	/// mCalcSkip path finds no enemy. On success it sets mIsAttack, which blocks re-entry until
	/// something clears it, for example SetWin.
	/// </summary>
	private bool SetAttack(BattleController.ActionArg arg) {
		if( mIsAttack ) {
			return false;
		}

		GameObject target = null;
		if(arg != null)
			target = ((BattleController.ActionArg)arg).targetObject;

		// Captured before SetJobSkillDamageLimit can change it, so that Berserk can restore it
		// after its hit.
		int limit = GameResData.player[mId].damageLimit;

		// mCalcSkip skips target selection and every damage calculation in this method.
		if ( !mCalcSkip ) {
			bool isForceRandom = false;

			// Berserk and ReleaseOfAnger always target at random and apply the job-skill damage
			// limit first.
			if( GameResData.player[mId].skillData.id == Define.eSkill.s010_Berserk ||
				GameResData.player[mId].skillData.id == Define.eSkill.s057_ReleaseOfAnger)
			{
				isForceRandom = true;
				SetJobSkillDamageLimit();

				if( GameResData.player[mId].skillData.id == Define.eSkill.s057_ReleaseOfAnger ){
					///メリクリはスキルバフを必ず乗せる
					GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param4;
				}
			}

			// On failure, SetTarget has already ended the action.
			if( !SetTarget( target, isForceRandom ) ) {
				return false;
			}
		}

		if(!BreakGauge.IsBreakActive())
		{
			// Set only while the break gauge is not active.
			mIsMoruboruSkip = true;
		}

		// The same option value feeds every CalcDamageNum call in this method.
		float paramNum  = this.gameObject.GetComponent<BattleCharaCommon>().mOptNum;

		switch( GameResData.player[mId].skillData.id ) {
		case Define.eSkill.s019_Arakure:
		case Define.eSkill.s025_Snipe:
			// These two skills also get their damage limit reset from damageLimit at the end of
			// the method.
			IsSkillArakureInvoc();
			break;
		}

		DamageController.DamageData damageData;
		int damageivs = 0;

		bool isCounter = false;

		if(IsHumbaverBelt())
		{
			mIsUpdateHumbaver = true;
		}

		DamageController.PlayerAttackData paData = new DamageController.PlayerAttackData();

		// Stays NormalAttack unless a skill branch below changes it. When it becomes JobSkill,
		// paData.skillId is filled in before CounterCheck.
		Enemy.eCounterType ct = Enemy.eCounterType.NormalAttack;

		// The enemy found here is only checked for existence; gobjTargetObject keeps the value it
		// already had. isCounter is still set, so the follow-up hits below can run.
		if( mCalcSkip ) {
			GameObject obj = BattleCommon.GetEnemyObject( false, false );
			if( obj == null ) {
				gobjTargetObject = null;
				this.gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
				return false;
			}

			isCounter = true;

			if( GameResData.questData.isMulti )
			{
				PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
				if( mIsSkillAct ) {
					PffMgr.SetActionStart( mId, PffMultiPlay.ePffmpAction.JobSkill, (int)GameResData.player[mId].skillData.id, PhotonTargets.All );
				} else {
					PffMgr.SetActionStart( mId, PffMultiPlay.ePffmpAction.Normal, 0, PhotonTargets.All );
				}
			}
		} else {
			// Type 0 hits the single target. Any other value hits every object from
			// GetEnemyObjects(true), with one mDamageParam slot per enemy.
			switch(mNowAttackType)
			{
				case 0:
					// Slot 0 holds the main hit, slot 1 the rapid-fire second hit and slot 2 the
					// magic combo hit.
					damageData		= DamageController.CalcDamageNum(this.gameObject, gobjTargetObject, paramNum, true);
					mDamageParam[0].damage = damageData.damageNum;
					mDamageParam[0].isCritical = damageData.isCritical;
					mDamageParam[0].type	= damageData.param;

					switch( GameResData.player[mId].skillData.id ) {
					case Define.eSkill.s030_HpDrain:
						// mIsSkillReq becomes true only when the result type is weak.
						mIsSkillReq		= false;
						
						if( mDamageParam[0].type == DamageController.eDamageResultType.weak ) {
							mIsSkillReq	= true;
						}
						break;
					}

					///デスサイス
					GameResData.MysticAdditionData dData = GetMysticAddition(m_mystic_additional.AdditionalType.DeathSickle);
					// DeathSickle needs the mystic attack addition, a DeathSickle entry and a
					// non-Exa quest, and its rate roll must hit. The SetDeathFast result then
					// replaces the normal damage.
					if(IsMysticAttackAddition() && dData != null && !GameResData.questData.isExa && MysticWeaponCommon.IsHit(dData.rate))
					{
						mIsDeathAttack = gobjTargetObject.GetComponentInChildren<Enemy>().SetDeathFast();
					}

					if(!mIsDeathAttack)
					{
						// damageivs is the value SetDamageFast returns. It feeds the hate report
						// and the Exa damage totals.
						damageivs	= gobjTargetObject.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, paData, damageData.param );
					}

					// This chain picks the counter type and decides whether follow-ups run.
					// Berserk, Charge while its effect plays, active ShadowAlterEgo, weak-hit
					// HpDrain and Arakure invocation become JobSkill but leave isCounter false, so
					// no second hit, light hit or combo follows. OverPower, WarCry during break,
					// active AlterEgo, ReleaseOfAnger and plain attacks do set isCounter.
					if( GameResData.player[mId].skillData.id == Define.eSkill.s010_Berserk ||
						( GameResData.player[mId].skillData.id == Define.eSkill.s015_Charge && gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() ) ) {
						ct = Enemy.eCounterType.JobSkill;

						if( GameResData.questData.isMulti ) {
							PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
							PffMgr.SetActionStart( mId, PffMultiPlay.ePffmpAction.Normal, 0, PhotonTargets.All );
						}
					} else if( GameResData.player[mId].skillData.id == Define.eSkill.s039_ShadowAlterEgo && mIsSkillAct ) {
						ct = Enemy.eCounterType.JobSkill;
						
						if( GameResData.questData.isMulti ) {
							PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
							PffMgr.SetActionStart( mId, PffMultiPlay.ePffmpAction.Normal, 0, PhotonTargets.All );
						}
					} else if( GameResData.player[mId].skillData.id == Define.eSkill.s030_HpDrain && mDamageParam[0].type == DamageController.eDamageResultType.weak ) {
						ct = Enemy.eCounterType.JobSkill;
					} else if(GameResData.player[mId].skillData.id == Define.eSkill.s001_OverPower || (GameResData.player[mId].skillData.id == Define.eSkill.s036_WarCry && BreakGauge.IsBreakActive()) ||
						   (GameResData.player[mId].skillData.id == Define.eSkill.s012_AlterEgo && mIsSkillAct))
					{
						ct = Enemy.eCounterType.JobSkill;
						isCounter = true;
						
						if( GameResData.questData.isMulti ) {
							PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
							PffMgr.SetActionStart( mId, PffMultiPlay.ePffmpAction.Normal, 0, PhotonTargets.All );
						}
					} else if( GameResData.player[mId].skillData.id == Define.eSkill.s057_ReleaseOfAnger ) {
						ct = Enemy.eCounterType.JobSkill;
						// ReleaseOfAnger also updates its own state, shows the skill name and
						// records the Exa skill id.
						UpdateReleaseOfAnger(true);
						isCounter = true;
						SetJobSkillName(true, string.Empty);

						SetExaSkillId();
					} else if( mIsArakureInvoc ) {
						ct = Enemy.eCounterType.JobSkill;
					} else {
						if( GameResData.questData.isMulti ) {
							PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
							PffMgr.SetActionStart( mId, PffMultiPlay.ePffmpAction.Normal, 0, PhotonTargets.All );
						}
						isCounter = true;
					}
					
					if( GameResData.questData.isMulti ) {
						PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
						// Reports only this first hit's value as hate for the local player.
						PffMgr.AddHateDamage( PffMgr.myPlayerID, new int[] { damageivs }, PhotonTargets.All );
					}

					if( ct == Enemy.eCounterType.JobSkill ) {
						paData.skillId = GameResData.player[mId].skillData.id;
					}

					CounterCheck( gobjTargetObject, ct, paData, damageData );

					switch( GameResData.player[mId].skillData.id ) {
					case Define.eSkill.s010_Berserk:
						// Restores the limit captured before SetJobSkillDamageLimit ran.
						SetDamageLimit(limit);
						break;
					}
					break;
				default:
					GameObject[] gobjs = BattleCommon.GetEnemyObjects(true);
					int t = 0;
					damageivs = 0;
					foreach(GameObject gobj in gobjs)
					{
						damageData = DamageController.CalcDamageNum(this.gameObject, gobj, paramNum, true);
						mDamageParam[t].damage = damageData.damageNum;
						mDamageParam[t].isCritical = damageData.isCritical;
						mDamageParam[t].type = damageData.param;
						// The per-enemy results add up into damageivs, and each counter check uses
						// NormalAttack.
						damageivs	+= gobj.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, paData, damageData.param );
						CounterCheck( gobjTargetObject, Enemy.eCounterType.NormalAttack, paData, damageData );
						t++;
					}
					break;
			}
		}

		switch( GameResData.player[mId].skillData.id ) {
		case Define.eSkill.s032_Throw:
			// The throw damage bonus is cleared once the damage has been computed, so it is not
			// carried into later attacks.
			GameResData.player[mId].skillBonus.damageRate		= 0;
			break;
		}

		bool isSecondHit = false;
		// Only decides whether the second hit adds a second break-gauge step.
		bool isRapidFire = true;

		mPictLightCnt = 0;
		if( isCounter ) {
			// The extra gauge step is cancelled if the first hit killed the target or was a death
			// attack.
			if( !gobjTargetObject.GetComponent<Enemy>().IsLiveFast() || mIsDeathAttack) {
				isRapidFire = false;
			}
			mIsMultiTarget = false;

			mAttackCnt = 0;
			// Random.Range(0,100) returns 0 to 99. A rate of 30 therefore triggers on rolls 0 to
			// 29, a 30% chance. A rate of 0 never triggers and a rate of 100 always does.
			if(mIsRapidFireRate > Random.Range(0,100)){
				damageData = DamageController.CalcDamageNum(this.gameObject, gobjTargetObject, paramNum, true);
				mDamageParam[1].damage = damageData.damageNum;
				mDamageParam[1].isCritical = damageData.isCritical;
				mDamageParam[1].type = damageData.param;

				// Both skill-target slots point at the same enemy for the two-hit display.
				gobjSkillTarget[0] = gobjTargetObject;
				gobjSkillTarget[1] = gobjTargetObject;
				mIsMultiTarget = true;

				isSecondHit = true;

				///ハイボルテージ
				if(IsMysticAttackAddition())
				{
					// HighVoltage adds gauge once when the second hit triggers, and again below if
					// that hit dealt damage.
					GameResData.MysticAdditionData hvData = GetMysticAddition(m_mystic_additional.AdditionalType.HighVoltage);

					if(hvData != null)
					{
						BreakGauge.SetGaugeNumberFast(hvData.param);
					}
				}

				int eDamage = 0;
				if(!mIsDeathAttack)
				{
					eDamage = gobjTargetObject.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, paData, damageData.param );
					damageivs += eDamage;
				}

				CounterCheck( gobjTargetObject, ct, paData, damageData );

				if(eDamage != 0 && damageData.damageNum > 0)
				{
					if(IsMysticAttackAddition())
					{
						GameResData.MysticAdditionData hvData = GetMysticAddition(m_mystic_additional.AdditionalType.HighVoltage);
						if(hvData != null)
						{
							BreakGauge.SetGaugeNumberFast(hvData.param);
						}
					}
				}

				if( GameResData.questData.isMulti ) {
					PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
					// Reports the computed second-hit damage, not eDamage.
					PffMgr.AddHateDamage( PffMgr.myPlayerID, new int[] { (int)mDamageParam[1].damage }, PhotonTargets.All );
				}
				// Counts extra hits: the second hit and the light hit each add one, for a total of
				// 0 to 2.
				mPictLightCnt++;
			}

			GameResData.MysticAdditionData gdata = GetMysticAddition(m_mystic_additional.AdditionalType.PictlogicaOfLight);
			// Needs a PictlogicaOfLight entry and a first hit above zero.
			if(gdata != null && mDamageParam[0].damage > 0)
			{
				float minDamage = 1;

				if(mDamageParam[0].damage > 0){
					// Example: first hit 1000 with param 30 gives a minimum of 300, so the roll
					// below is 300 to 1000 inclusive, because the upper bound is +1.
					minDamage = (mDamageParam[0].damage * gdata.param / 100);
				}

				if(minDamage == 0)
					minDamage = 1;

				mPictLightDamage = UnityEngine.Random.Range((int)minDamage,(int)mDamageParam[0].damage+1);
				mPictLightCnt++;
				if(!mIsDeathAttack){
					damageivs += gobjTargetObject.GetComponent<Enemy>().SetDamageFast( mPictLightDamage, paData, DamageController.eDamageResultType.light );
				}

				if( GameResData.questData.isMulti ) {
					PffMultiPlay.PffmpManager PffMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
					// Sends the running damageivs total, which already includes the first and any
					// second hit.
					PffMgr.AddHateDamage( PffMgr.myPlayerID, new int[] { (int)damageivs }, PhotonTargets.All );
				}
			}

			// A combo is rolled only while the target is alive. mIsMagicComboReq is 1, or 2 when a
			// second hit also landed.
			if(gobjTargetObject.GetComponent<Enemy>().IsLiveFast())
			{
				gdata = GetMysticAddition(m_mystic_additional.AdditionalType.MagicCombo);
				mIsMagicCombo = false;
				mIsMagicComboReq = 0;
				if(gdata != null && MysticWeaponCommon.IsHit(gdata.rate))
				{
					SetMagicCombo(gdata);
					mIsMagicComboReq = 1;
					if(isSecondHit)
						mIsMagicComboReq = 2;
					mIsMagicCombo = true;
				}
			}
		}

		// Berserk damage counts as skill damage; all other damage counts as physical.
		if(GameResData.player[mId].skillData.id == Define.eSkill.s010_Berserk){
			QuestResData.exaTurnData.skill_damage += damageivs;
		}else{
			QuestResData.exaTurnData.physical_damage += damageivs;
		}

		if( isSecondHit ) {
			ChangeAnim( (int)EAnim.SpAttack );
		} else {
			ChangeAnim( (int)EAnim.Attack );
		}

		// Disables this character's position collider while the attack plays.
		gobjCharaPosition.GetComponent<BoxCollider>().enabled = false;
		mAnimStat = EAnim.Attack;

		switch( GameResData.player[mId].skillData.id ) {
		case Define.eSkill.s048_Meikyo:
			// Meikyo adds no gauge while its skill is active.
			if( mIsSkillAct ) {
				break;
			}

			// One gauge step per hit. The second step needs both the second hit and a target that
			// survived without a death attack.
			gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeFast();
			if( isSecondHit && isRapidFire ) {
				gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeFast();
			}
			break;
		default:
			gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeFast();
			if( isSecondHit && isRapidFire ) {
				gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeFast();
			}
			break;
		}

		mIsAnimDefault = true;
		mIsAttack = true;

		int charaJobId = GameResData.player[mId].jobId;

		///タイムアタック
		if(charaJobId == 29){
			// Job id 29 counts every attack in premCount.
			QuestResData.resumeBattle.premCount[mId]++;
		}
		///恋愛がたり器
		if(GameResData.player[mId].damageType == Define.eDamageType.magic && charaJobId == 407)
		{
			// Job 407 counts attacks only when its damage type is magic; SetMagicCombo adds its
			// own count.
			QuestResData.resumeBattle.premCount[mId]++;
		}

		///投網
		switch( GameResData.player[mId].skillData.id ) {
		case Define.eSkill.s019_Arakure:
		case Define.eSkill.s025_Snipe:
			// Resets the limit from damageLimit for Arakure and Snipe.
			SetDamageLimit(GameResData.player[mId].damageLimit);
			break;
		}

		return true;
	}

	/// <summary>
	/// Builds a one-off ability record and resolves it against gobjTargetObject. Its result goes
	/// into slot 2 and is never critical.
	/// </summary>
	private void SetMagicCombo(GameResData.MysticAdditionData mysticData)
	{
		DamageController.PlayerAttackData paData = new DamageController.PlayerAttackData();
		GameResData.CharaAbilityData cData = new GameResData.CharaAbilityData();

		float weaponStats = GameResData.player[mId].equipMainWeapon.strength + GameResData.player[mId].equipMainWeapon.intelligence;
		float baseStats = GameResData.player[mId].baseStr + GameResData.player[mId].baseInt;

		// Example: param 100, weapon str 40 and int 60, base str 20 and int 30 give 100 + (100 +
		// 50) * 0.5 = 175.
		cData.data.effectValue	= mysticData.param + ((weaponStats + baseStats) * 0.5f);
		cData.data.attackType	= Define.eAbilityAttackType.magicCombo;
		cData.data.effectType	= Define.eAbilityEffectType.damage;
		cData.data.effectArea	= 1;
		cData.data.effectRate	= 100;
		cData.data.damageType	= 1;

		// The element comes from the main weapon's magicComboElementId.
		cData.data.attr[GameResData.player[mId].equipMainWeapon.magicComboElementId]	= 1;
		cData.data.attrFly		= 0;
		cData.type				= Define.eAbilityType.magicCombo;

		// The break gauge number is scaled by 0.01 before use.
		DamageController.DamageData damageData = DamageController.CalcAbilityValue(cData, this.gameObject, gobjTargetObject, BreakGauge.GetBreakGaugeNum()*0.01f);
		mDamageParam[2].damage = damageData.damageNum;
		mDamageParam[2].isCritical = false;
		mDamageParam[2].type = damageData.param;

		gobjTargetObject.GetComponent<Enemy>().SetDamageFast( damageData.damageNum, paData, damageData.param );
		gobjSkillTarget[2] = gobjTargetObject;
		if(GameResData.player[mId].jobId == 407){
			QuestResData.resumeBattle.premCount[mId]++;
		}
	}

	/// <summary>
	/// Uses an explicit target as given. Only when none is passed does it pick an enemy, at random
	/// if asked, under the valley buff, or under the rarelyLaw state for non-ability actions. The
	/// result is passed to BattleCharaCommon even when it is null; a null result then ends the
	/// action and returns false.
	/// </summary>
	private bool SetTarget( GameObject target, bool random = false, bool isAbility = false) {
		gobjTargetObject	= target;

		bool r = random;
		if( IsSetBuff( Define.eStateEffectId.valley ) ) {
			r = true;
		}
		if(!isAbility && AbilityStateController.IsActiveState(true,Define.eAbilityEffectType.rarelyLaw) )
		{
			r = true;
		}
		
		if( target == null ) {
			gobjTargetObject = BattleCommon.GetEnemyObject( r );
		}
		this.gameObject.GetComponent<BattleCharaCommon>().SetTargetObject( gobjTargetObject );
		
		if( gobjTargetObject == null ) {
			this.gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only stores the flag. SetDamage later passes it to the revenge and reflection checks, and it
	/// blocks the Sentinel interrupt.
	/// </summary>
	public void SetDamageFast(bool isAbility)
	{
		mIsNextDamageAbility = isAbility;
	}

	/// <summary>
	/// Negative amounts act as codes. -1 counts toward avoidCnt and returns before any hit
	/// reaction. -2, -4, -10 and -11 show no number and add nothing to the turn totals. -2 and -11
	/// turn off the guard checks' flag. -10 skips the state resets and the damage pose.
	/// </summary>
	public void SetDamage(int damage, DamageController.eDamageResultType damageResultType, Define.eDamageType damageType, GameObject counterObject,int abiId = -1)
	{
		mGuardTargetId = -1;

		bool isDamage = false;
		bool isTransBack = false;
		bool isAtkUp = false;
		bool isDamageGuard = false;
		bool isGuardianDeity = false;
		bool isSleepDebuff = false;

		if(damageResultType == DamageController.eDamageResultType.reflection)
		{
			mIsReflection = true;
		}

		if( damage != -2 && damage != -10 && damage != -11 && damage != -4 ) {
			Vector3 pos	= this.gameObject.transform.localPosition;
			Define.eSkill chaSkillId	= GameResData.player[mId].skillData.id;
			
			if( mIsSkillAct ) {
				switch( chaSkillId ) {
				case Define.eSkill.s002_Guard:
				case Define.eSkill.s043_Sentinel:
					// While Guard or Sentinel is active, the popup shifts 24 units left.
					pos.x	-= 24;
					break;
				}
			}

			if (damage == -1) {
				DamageController.SetDamage(pos,damage,damageResultType,1.0f);

				///マタドール
				GameResData.MysticAdditionData matadorData = GetMysticAddition(m_mystic_additional.AdditionalType.Matador);
				if(matadorData != null)
				{
					// Matador heals by a percentage of max HP, scaled up by healAcceRate. Example:
					// max 2000, param 10 and rate 0.5 give 200 + 100 = 300.
					float healAmount = HpController.GetMaxHp() * (matadorData.param * 0.01f);
					healAmount = healAmount + (healAmount * GameResData.player[mId].healAcceRate);
					gobjPlayerController.GetComponent<PlayerCharaController>().SetHealAll((int)healAmount,false,false,mId);
				}

				switch( chaSkillId ) {
				case Define.eSkill.s012_AlterEgo:
					mIsSkill = false;
					mIsSkillAct = false;

					GameResData.player[mId].skillBonus.damageRate	= 0;
					GameResData.player[mId].skillBonus.skillTurn	= 0;

					this.gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
					gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
					break;
				case Define.eSkill.s039_ShadowAlterEgo:
					// ShadowAlterEgo uses up one skillQuest charge per -1 hit, and the skill ends
					// when the count reaches 0.
					GameResData.player[mId].skillBonus.skillQuest--;
					if(GameResData.player[mId].skillBonus.skillQuest <= 0){
						GameResData.player[mId].skillBonus.skillQuest = 0;
						mIsSkill = false;
						mIsSkillAct = false;

						this.gameObject.GetComponent<BattleCharaCommon>().IsHide = false;
						gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
					}else{
						EnableShadowAlterEgo(true);
					}
					break;
				}
				
				QuestResData.resumeBattle.avoidCnt[mId]++;

				EntryQuickDraw(counterObject);

				CheckTechnicalCancel();
			} else if( gobjDamage == null ) {
				gobjDamage		= DamageController.SetDamage(pos,damage,damageResultType,1.0f);
				QuestResData.turnDamageNum++;
				isDamage		= true;
			} else {
				// Only one popup is kept: the previous one is sent out before a new one is
				// created.
				gobjDamage.GetComponent<DamageNum>().SetOut(-1);
				gobjDamage		= DamageController.SetDamage(pos,damage,damageResultType,1.0f);
				QuestResData.turnDamageNum++;
				isDamage		= true;
			}
			if(damage > 0)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().SetDamageOne( damage,true );
			}

			if( isDamage ) {
				// Only hits that created a popup trigger revenge.
				gobjPlayerController.GetComponent<PlayerCharaController>().SetRevenge(counterObject,mIsNextDamageAbility,mIsReflection);
			}

			QuestResData.turnDamageTotal += damage;
		}

		if( damage != -1 ) {
			// GuardianDeity is checked first. Each later check is skipped only when the check just
			// before it succeeded. For example, when MasterSummon succeeds, AerialPulse is skipped
			// but Stoneskin still runs.
			isGuardianDeity = CheckGuardianDeity();
			if( !isGuardianDeity ) {
				isAtkUp = CheckMasterSummon( damage!=-11 && damage!=-2 );
				if(!isAtkUp)
				{
					isTransBack = CheckAerialPulse( damage!=-11 && damage!=-2 );
				}
				if(!isTransBack)
				{
					isDamageGuard = CheckStoneskin( damage!=-11 && damage!=-2 );
				}
				if( !isDamageGuard ) {
					isSleepDebuff = CheckEncouraged( damage!=-11 && damage!=-2 );
				}
			}
		} else {
			// For -1, equipping the breeze cloak item sets the breeze flag.
			int breeze = (int)IsEquipExItem(Define.IID_BREEZECLOAK);
			if(breeze > 0)
			{
				mIsSetBreeze = true;
			}
		}

		// Read and cleared before the early returns, so one hit uses it at most once.
		bool isMafukenDamage = mIsMafukenDamage; ///アタックチェイン中は残しておく
		mIsMafukenDamage = false;

		// During its own attack, the character only logs the hit and runs no reaction.
		if( mIsAttack ) {
			Utility.Log("Attack -> Damage" + mId);
		} else {
			bool isShield = IsSetBuff( Define.eStateEffectId.shieldOfLight );
			if(damageType == Define.eDamageType.assist && isShield)
			{
				gobjPremiumSkill.GetComponent<JobSkillController>().Set( 100, "AbiStart_Prem_1761_Impact_Control", Vector3.zero, Vector3.zero, false, false, false );
			}

			if(!isGuardianDeity && damage != -1)
			{
				int  skillId = (int)GameResData.player[mId].skillData.id;
				if( !IsCanNotAction(true) && !IsDown() ) {
					// Sentinel interrupts only when the character can act and is not down, the
					// break gauge is active, the hit is not an ability and mTransBackCnt is 0.
					if( GameResData.player[mId].skillData.id == Define.eSkill.s043_Sentinel && BreakGauge.IsBreakActive(true) && !mIsNextDamageAbility && mTransBackCnt == 0 ) {
						//職スキルオプションに「他アビ割り込み発動」スキルを追加
						gobjJobSkill.GetComponent<JobSkillController>().Set( mId, "AbiStart_Com_" + skillId.ToString("000") + "_00_Control", Vector3.zero, Vector3.zero, false, false, true );
						mIsSkillAct			= true;
						mIsSkillEnd			= true;
						SetJobSkillName(true,string.Empty);
						HideChara();
					}
				}
			}

			// Read and cleared. While it was set, the debuff reset with id 4 and the avoid update
			// below are skipped.
			bool isCheckSleepDebuffParam = mIsSetSleepDebuffTurn;
			mIsSetSleepDebuffTurn		= false;
			
			///マジックリフレクション系
			if(!mIsReflection)
			{
				gobjPlayerController.GetComponent<PlayerCharaController>().CheckMagicReflection(counterObject,mIsNextDamageAbility,mIsReflection);
			}
			
			// Cleared after the check, so a reflected hit stays reflected for that call only.
			mIsReflection = false;
			
			if( damage == -1 ) {
				return;
			}

			// Parsed as (any guard flag && damage <= 0) || (shieldOfLight && damage == 0). Either
			// case keeps the Stand or Down pose and skips the resets below.
			if( (isTransBack || isAtkUp || isDamageGuard || isSleepDebuff || isGuardianDeity) && damage <= 0 || (isShield && damage == 0) ) {
				if( IsDown() ) {
					ChangeAnim( (int)EAnim.Down );
				} else {
					ChangeAnim( (int)EAnim.Stand );
				}

				if(isMafukenDamage)
				{
					SetMafukenDrain();
				}

				return;
			}

			if( !mIsGuardTarget ) {
				// A -10 skips the sing, summon, accessory and skill resets but still goes through
				// the debuff checks.
				if( damage != -10 ) {
					ResetPremiumSingState();
					ResetSingState();
					SetEarthquakeState( false );
					UpdatePsSummon();
					UpdateAngerRing();
					ResetPremSingState();
					ResetCrystalEye();

					gobjPlayerController.GetComponent<PlayerCharaController>().DownSortieSkill();
					SetAngelNecklaceParam(0);

					UpdateAccessoryCount();
					UpdateReleaseOfAnger(true);

					if( IsSetBuff( Define.eStateEffectId.alterEgo ) ) {
						gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset( 108 );
						gobjPlayerController.GetComponent<PlayerCharaController>().ResetBuffAttack(mId);
					}
					if(mIsPlayTurnPremium && GameResData.player[mId].jobId == 313)
					{
						AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.aria,true);
						mIsPlayTurnPremium = false;
					}
				}
				if( !isCheckSleepDebuffParam ) {
					gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset( 4 );
					
					if( !IsSetBuff( Define.eStateEffectId.slow ) && !IsSetBuff( Define.eStateEffectId.freeze ) ) {
						UpdateAvoid( false );
					}
				}

				// Freeze is reset only by a listed ability whose Attr1 is above 0.
				if( (abiId != -1) && MasterData.UnitAbilityData.ContainsKey(abiId) && MasterData.UnitAbilityData[abiId].Attr1 > 0 )
				{
					if( IsSetBuff( Define.eStateEffectId.freeze ) ) {
						gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset( 7 );
					}
				}
			}

			// A guard target only clears its flag and gets none of the follow-ups below.
			if( mIsGuardTarget ) {
				mIsGuardTarget = false;
				return;
			}

			mIsGuardTarget		= false;

			bool isAutoPotion	= IsSetBuff( Define.eStateEffectId.autoPotion );
			if( isAutoPotion ) {
				PlayAutoPotion();
			}

			bool isShelltron = IsSetBuff( Define.eStateEffectId.shelltron );
			if( isShelltron ) {
				SetShelltronCharge();
			}

			if(damage == -10)
				return;

			if(isMafukenDamage)
			{
				SetMafukenDrain();
				return;
			}

			// While mTransBackCnt is nonzero, the character is hidden instead of playing the
			// damage pose.
			if( mTransBackCnt == 0 ) {
				ChangeAnim( (int)EAnim.Damage );
				mIsAnimDefault		= true;
			} else {
				HideChara();
			}
		}
	}

	public void CheckProtect()
	{
		// Copies whether the healSong state is active into the party's protect flag.
		QuestResData.partyBonus.isProtect = AbilityStateController.IsActiveState(true,Define.eAbilityEffectType.healSong);
	}

	public void ChangeAnim(int id)
	{
		ChangeAnim((EAnim)id);
	}

	private void ChangeAnim( EAnim id ) {
		CharaMgr charaMgr	= gobjCharaPosition.GetComponent<CharaMgr>();

		// Indexed by EAnim value; only the first three poses loop.
		bool[] loops		= new bool[] { true,  true,  true,  false, false, false, false, false, false,	false, false, false, false, false,	false, false, false };

		// Premium skill, CA play, sing start and the four summon poses keep their requested
		// animation. Otherwise freeze wins over sleep, and paralysis shows as Down.
		if( !( mIsPlayPremiumSkill || mIsCaPlay ) && !mIsSingStart && id != EAnim.SummonOtherStart && id != EAnim.SummonDownStart && id != EAnim.SummonDownEnd && id != EAnim.SummonEnd ) {
			if( IsSetBuff( Define.eStateEffectId.freeze ) ) {
				id			= EAnim.Freeze;
			} else if( IsSetBuff( Define.eStateEffectId.sleep ) ) {
				id			= EAnim.Sleep;
			} else if( IsSetBuff( Define.eStateEffectId.paralysis ) ) {
				id			= EAnim.Down;
			}
		}

		GameObject gobj = null;

		// A sprite object is created only when GameResData.isBasicAttack is set. Otherwise only
		// mAnimStat and the effects below change.
		if(GameResData.isBasicAttack)
		{
			gobj = charaMgr.ChangeSsAnim( (CharaMgr.eCharaStat)id, loops[(int)id] );
		}
		mAnimStat			= id;

		///ユーザーデータを登録
		if(id == EAnim.Attack || id == EAnim.SpAttack)
		{
			if( gobj != null && gobj.GetComponentInChildren<Script_SpriteStudio_Root>() != null ) {
				gobj.GetComponentInChildren<Script_SpriteStudio_Root>().FunctionUserData	= UserDataFunc;
				gobj.GetComponentInChildren<Script_SpriteStudio_Root>().FunctionPlayEnd		= AnimEndCall;
			}
		}

		Define.eSkill skillId = GameResData.player[mId].skillData.id;

		// Alter-ego images show only in the Stand or Down pose, and only when no premium skill is
		// playing.
		if( skillId == Define.eSkill.s012_AlterEgo || skillId == Define.eSkill.s039_ShadowAlterEgo ) {
			if( id == EAnim.Stand || id == EAnim.Down ) {
				if( !mIsPlayPremiumSkill ) {
					EnableAlterEgo(true);
					EnableShadowAlterEgo(true);
				} else {
					EnableAlterEgo(false);
					EnableShadowAlterEgo(false);
				}
			} else {
				EnableAlterEgo(false);
				EnableShadowAlterEgo(false);
			}
		}

		// A hidden Jump character returns before the debuff and quick-draw effects update.
		if( ( skillId == Define.eSkill.s013_Jump ) && this.gameObject.GetComponent<BattleCharaCommon>().IsHide ) {
			return;
		}

		ChangeAnimDebuff( id );

		bool isQuickDraw = IsSetBuff( Define.eStateEffectId.quickDraw );
		if( isQuickDraw ) {
			int animId	= (int)id;
			// Example: anim id 3 gives the clip "Abi_Prem_2491_Under03_Control".
			string clip	= "Abi_Prem_2491_Under" + animId.ToString( "00" ) + "_Control";

			gobjPremiumSkill.GetComponent<JobSkillController>().SetAnimEnd(true);
			gobjPremiumSkill.GetComponent<JobSkillController>().Set( 100, clip, Vector3.zero, Vector3.zero, false, false, true );
		}
	}

	/// <summary>
	/// Updates the debuff visuals for the new pose using the character's stateGrapType.
	/// </summary>
	private void ChangeAnimDebuff( EAnim id ) {
		int charaId =GameResData.player[mId].stateGrapType;
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().UpdateBuff(id, charaId);
	}
}
