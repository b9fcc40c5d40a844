/*
 * Handles one player character's turn-bound battle logic. A normal damage skill picks a target,
 * temporarily changes the character's status and damage limit, calculates and applies the hit,
 * then writes the status back. The sing buff is built from instrument master data, registered with
 * PlayerJobSkillBonus under mSingId, tracked per stat in the 16 mSingState flags, counted down
 * through mSingTurn and skillBonus.skillTurn, and cleared by ResetSingState. TurnUpdate ticks the
 * debuff controller and then undoes side effects of states that are no longer set, while
 * SetDebuffState applies new debuffs behind several blocking checks and SetEndPhase runs the
 * poison or ability-charge end phase.
 */
using UnityEngine;

/// <summary>
/// プレイヤーキャラクタークラス
/// </summary>
public partial class PlayerChara : MonoBehaviour
{
	/// <summary>
	/// 通常ダメージスキルをセット
	/// </summary>
	/// <param name="atkId">攻撃Id</param>
	/// <param name="random">random属性</param>
	/// <param name="isLock">ロックオン属性かどうか</param>
    /// <param name="isJsCounter">JSでカウンター発動させるかどうか</param>
	/// <returns></returns>
	private bool SetSkillNormalDamage(int atkId = 0, bool random = false, bool isLock = false, bool isJsCounter = true)
    {
        // When isLock is true the existing gobjTargetObject is kept as the target; otherwise
        // SetTarget chooses a new one, at random when random is true.
        if (!isLock)
        {
		    //target設定
		    SetTarget(null, random);
        }

		// Without a target, the target recorded for the previous hit (index atkId - 1) is reused,
		// so consecutive hits of one skill stay on the same enemy; this needs an earlier hit to
		// have been recorded.
		if (gobjTargetObject == null)
        {
			//対象がいない場合は前回の対象と同じにする
			gobjSkillTarget[atkId]	= gobjSkillTarget[atkId - 1];
		    gobjTargetObject        = gobjSkillTarget[atkId - 1];
		}
		else
        {
			gobjSkillTarget[atkId]	= gobjTargetObject;
		}
		
		//ステータス保存
		GameResData.CharaStatus	ownStatus = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
		// Cleared on every call so the magic sword flag stays set only when the s023 branch below
		// turns it on again.
		ownStatus.isMagicSword = false;
		
		//スキルチェック
		Define.eSkill skillId = GameResData.player[mId].skillData.id;
		if (skillId == Define.eSkill.s023_MagicSword)
        {
			// mMagicSwordId of -1 means no element has been chosen, so the action ends and false
			// is returned before UpdateStatus, damage calculation or any damage is applied.
			if (mMagicSwordId == -1)
            {
				gameObject.GetComponent<BattleCharaCommon>().ActionEnd();
				return false;
			}

			// The chosen element's attribute becomes skillQuest + 1, so skillQuest 2 gives 3;
			// param2 of the skill data is kept as the bonus for this calculation only.
			ownStatus.skillAttribute[mMagicSwordId] = GameResData.player[mId].skillBonus.skillQuest + 1;
			ownStatus.isMagicSword					= true;
			ownStatus.magicSwordBonus				= GameResData.player[mId].skillData.param2;

			//追加速攻で動いた場合にブレイクゲージを追加する
			gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeFast();
		}
		else if (skillId == Define.eSkill.s032_Throw)
        {
			// For s032, a target that already shows the Critical debuff icon raises the player's
			// skillBonus.damageRate by 100 before damage is calculated.
			bool existingEnemy = gobjTargetObject.GetComponent<Enemy>().IsSetDebuff(EnemyDebuffIcon.eType.Critical);
			if (existingEnemy)
            {
				GameResData.player[mId].skillBonus.damageRate	+= 100;
			}
		}

		// mOptNum of the own BattleCharaCommon is the attack rate handed to CalcDamageNum below.
		float defAtkRate = gameObject.GetComponent<BattleCharaCommon>().mOptNum;

		//一時的にステータス更新
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(ownStatus);
		
		// damageData carries the skill id to the enemy's SetDamageFast and to CounterCheck.
		DamageController.PlayerAttackData	damageData = new DamageController.PlayerAttackData();
		damageData.skillId	= skillId;
		
		DamageController.DamageData	damage;
		// Kept so the regular limit can be put back after the four skills below calculate with
		// their own cap.
		int damageLimit = GameResData.player[mId].damageLimit;

		//オーバーラッシュのみ若干変わるのでここに書く
		if (skillId == Define.eSkill.s031_OverRush ||
			skillId == Define.eSkill.s038_Dark ||
			skillId == Define.eSkill.s050_FullPower ||
			skillId == Define.eSkill.s054_LightningStorm)
        {
			// param3 is the skill's own cap. When both it and the player limit exceed 9999, the
			// player's excess over 9999 is added: param3 15000 with damageLimit 12000 gives 15000
			// + 3000 = 18000, and the support memoria bonus is added after that.
			int setNumLimit = GameResData.player[mId].skillData.param3;
			if (setNumLimit > 9999 && damageLimit > 9999)
            {
				//エレメントマスターチェック
				setNumLimit	+= ( damageLimit - 9999 );
			}

			//サポートメモリアチェック
			setNumLimit += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(skillId, 0);
			// A cap that still adds up to 0 falls back to the player's regular damage limit.
			if (setNumLimit == 0) setNumLimit = damageLimit;
			
			//ダメージリミット設定して、計算する
			SetDamageLimit(setNumLimit);
		}
        else if (skillId == Define.eSkill.s027_Decapitate)
        {
            // For s027 the base is the regular player limit, raised only by the support memoria
            // bonus.
            int setNumLimit = GameResData.player[mId].damageLimit;
            setNumLimit += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(skillId, 0);
            SetDamageLimit(setNumLimit);
        }

		// The damage is calculated against the temporarily updated status and limit; the result
		// supplies damageNum, isCritical and param.
		damage = DamageController.CalcDamageNum(gameObject, gobjTargetObject, defAtkRate);
		
		//オーバーラッシュのみ若干変わるのでここに書く
		if (skillId == Define.eSkill.s031_OverRush ||
			skillId == Define.eSkill.s038_Dark ||
			skillId == Define.eSkill.s050_FullPower ||
			skillId == Define.eSkill.s054_LightningStorm)
        {
			// Puts the saved limit back so later attacks are not calculated with the skill's cap.
			SetDamageLimit(damageLimit);
		}

		// Stored per hit index, so each hit of the skill keeps its own damage, critical flag and
		// type.
		mDamageParam[atkId].damage		= damage.damageNum;
		mDamageParam[atkId].isCritical	= damage.isCritical;
		mDamageParam[atkId].type        = damage.param;

        //カウンター無しにする場合
        if (!isJsCounter)
        {
            // An abiId of -2 is how the attack data marks that this hit must not start a counter.
            damageData.abiId = -2;
        }

        // SetDamageFast returns the damage actually applied; that total, not damage.damageNum,
        // goes into the turn statistics and the multiplayer hate below.
        int totalDamage = gobjTargetObject.transform.GetComponent<Enemy>().SetDamageFast(damage.damageNum, damageData, damage.param);
        // The counter check runs after the damage is applied, with the same attack data and
        // result, classed as a job skill.
        CounterCheck(gobjTargetObject, Enemy.eCounterType.JobSkill, damageData, damage);

		mNowAttackType	= 0;

		Utility.Log("SetDamageFast : " + damage.damageNum);

        // Adds to the running skill damage of the current turn record.
        QuestResData.exaTurnData.skill_damage += totalDamage;

        //マルチプレイならダメージを記録
        if (GameResData.questData.isMulti)
        {
            // In multiplayer the applied total is reported as hate damage for this client's own
            // player id.
            PffMultiPlay.PffmpManager pffm = PffMultiPlay.PffmpManager.GetPffmpManager();
            pffm.AddHateDamage(pffm.myPlayerID, new int[]{ totalDamage });
        }

		// Only the magic sword bonus is zeroed before writing the status back, so it affects this
		// one calculation; isMagicSword and the element attribute stay as set above.
		ownStatus.magicSwordBonus = 0;
		gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(ownStatus);

		return true;
	}

	/// <summary>
	/// サモン後の処理
	/// </summary>
	/// <param name="id"></param>
	/// <param name="isStart">サモン開始ならtrue</param>
	public void SetSummonOther(int id, bool isStart)
    {
		//自身のサモンなら飛ばす
		if (id == mId)
        {
            // When this character is the summoner, only the cosmos aura is hidden; its animation
            // and the other ability visuals are left alone.
            SetCosmosAuraActive(false);

			return;
		}

		//武器位置なので飛ばす
		if (!mIsBattleField)
        {
			// Characters not on the battle field (the weapon-position display) do not react to
			// another character's summon.
			return;
		}
		
		// Start and end mirror each other: the summon animation uses the down variant while
		// downed, and the idle flag, job-skill effect and all five ability visuals are switched
		// off at start and back on at end.
		if (isStart)
        {
			//アニメーション
			if (IsDown())
            {
				ChangeAnim(EAnim.SummonDownStart);
			}
            else
            {
				ChangeAnim(EAnim.SummonOtherStart);
			}

			//idleアニメーションはしばらく設定しない
			mIsAnimDefault = false;

            //カオティック専用発動エフェクト削除
            EnableJobSkillEffect(false);

			//アビリティ関連をまとめて削除
			SetArousalActive(false);
			SetLastResortActive(false);
			SetHissatsuActive(false);
			SetViolentActive(false);
            SetCosmosAuraActive(false);
		}
        else
        {
			if (IsDown())
            {
				ChangeAnim(EAnim.SummonDownEnd);
			}
            else
            {
				ChangeAnim(EAnim.SummonEnd);
			}

			//デフォルトにする
			mIsAnimDefault = true;

            //カオティック専用発動エフェクト表示
            EnableJobSkillEffect(true);

			//アビリティ関連をまとめて復帰
			SetArousalActive(true);
			SetLastResortActive(true);
			SetHissatsuActive(true);
			SetViolentActive(true);
            SetCosmosAuraActive(true);
        }
	}

	/// <summary>
	/// 詠唱スキルのターン加算
	/// </summary>
	/// <param name="turn"></param>
	private void AddSingTurn(int turn)
    {
		//延長チェック
		if (GameResData.player[mId].skillBonus.singExtension)
        {
			// A sing can be extended once: singExtension, set below, blocks further calls until
			// ResetSingState or a premium refresh clears it.
			return;
		}

		//詠唱しているかどうか
		if (mSingId < 0)
        {
			// A negative mSingId means no sing bonus is registered, so there is nothing to extend.
			return;
		}

		//継続中なら
		if (mSingTurn <= 0)
        {
			// With no turns left the sing has already run out and is not revived.
			return;
		}

		// For example 2 turns left plus turn 1 gives 3; skillBonus.skillTurn is not updated here
		// and catches up in the next TurnUpdate countdown.
		mSingTurn = mSingTurn + turn;
		GameResData.player[mId].skillBonus.singExtension = true;
	}

	/// <summary>
	/// 詠唱スキル追加
	/// </summary>
	private void AddSingState(bool isIconSet = true, int premId = -1)
    {
		// premId -1 is the normal sing; any other value marks a premium sing, which takes the
		// first instrument entry for the weapon regardless of level and scales every bonus by
		// defSummon.
		m_unit_instrument			instData	= GetInstData(premId);
		PlayerJobSkillBonus.SkillBonusData	bonusData	= new PlayerJobSkillBonus.SkillBonusData();
		float defSummon = 1f;
		if (premId != -1)
        {
			// param0 of the premium data is a percentage boost: 50 gives 1.5, and anything below 1
			// is raised to 1 so the bonus is never weakened.
			defSummon = 1f + ((float)GameResData.player[mId].premiumData.param0 / 100f);
			if (defSummon < 1f) defSummon = 1f;
		}
		
		bonusData.id			= mSingId;
		// Percent values become multipliers: Str 20 with defSummon 1.5 gives 0.2 * 1.5 + 1 = 1.3;
		// Def and Mdef stay flat numbers, scaled and truncated, so 15 * 1.5 becomes 22.
		bonusData.singStrRate	= ( ( (float)instData.Str / 100f ) * defSummon ) + 1f;
		bonusData.singIntRate	= ( ( (float)instData.Intr / 100f ) * defSummon ) + 1f;
		bonusData.singAgiRate	= ( ( (float)instData.Agi / 100f ) * defSummon ) + 1f;
		bonusData.singLukRate	= ( ( (float)instData.Luk / 100f ) * defSummon ) + 1f;
		bonusData.singDefNum	= (int)( (float)instData.Def * defSummon );
		bonusData.singMdefNum	= (int)( (float)instData.Mdef * defSummon );
		bonusData.singRecRate	= ( ( (float)instData.Rec / 100f ) * defSummon ) + 1f;
		bonusData.singSummon	= ( ( (float)instData.Smn / 100f ) * defSummon ) + 1f;

		// The eight element rates follow the same multiplier formula.
		for (int nn = 0; nn < 8; ++nn)
        {
			bonusData.singElement[nn]	= ((float)instData.Element[nn] / 100f * defSummon) + 1f;
		}

		//アイコン追加
		if (isIconSet && premId == -1)
        {
			// The forced reset removes the registered bonus and clears every mSingState flag while
			// keeping mSingId, mSingTurn and the skill flags, so the normal sing can be registered
			// afresh below.
			if (mIsPlayPremiumSing)
            {
				//プレミアムを上書きするため、状態を先回しで戻す
				ResetSingState(true);
			}

			// A stat gets an icon only when its multiplier exceeds 1 or its flat value exceeds 0,
			// so a zero master value adds no icon; SetSingIcon also sets the matching mSingState
			// flag.
			if (bonusData.singStrRate > 1)	SetSingIcon(Define.eAbilityType.singStr);
			if (bonusData.singIntRate > 1)	SetSingIcon(Define.eAbilityType.singInt);
			if (bonusData.singAgiRate > 1)	SetSingIcon(Define.eAbilityType.singAgi);
			if (bonusData.singLukRate > 1)	SetSingIcon(Define.eAbilityType.singLuk);
			if (bonusData.singDefNum > 0)	SetSingIcon(Define.eAbilityType.singDef);
			if (bonusData.singMdefNum > 0)	SetSingIcon(Define.eAbilityType.singMdef);
			if (bonusData.singRecRate > 1)	SetSingIcon(Define.eAbilityType.singRec);
			if (bonusData.singSummon > 1)	SetSingIcon(Define.eAbilityType.singSummon);

			for (int nn = 0; nn < 8; ++nn)
            {
				// Element icon types are consecutive from singElementFire, so nn picks the element
				// by offset.
				if (bonusData.singElement[nn] > 1)	SetSingIcon(Define.eAbilityType.singElementFire + nn);
			}

			// A normal sing with icons lasts 3 turns on skillBonus.skillTurn.
			GameResData.player[mId].skillBonus.skillTurn = 3;
		}
        else
        {
			// Without icons, or for a premium sing, the flags are set directly: indices 0 to 6 are
			// the stats, 7 to 14 the eight elements and 15 summon, the same layout ResetSingState
			// walks.
			if (bonusData.singStrRate > 1)	mSingState[0] = true;
			if (bonusData.singIntRate > 1)	mSingState[1] = true;
			if (bonusData.singAgiRate > 1)	mSingState[2] = true;
			if (bonusData.singLukRate > 1)	mSingState[3] = true;
			if (bonusData.singDefNum > 0)	mSingState[4] = true;
			if (bonusData.singMdefNum > 0)	mSingState[5] = true;
			if (bonusData.singRecRate > 1)	mSingState[6] = true;
			if (bonusData.singSummon > 1)	mSingState[15] = true;

			for (int nn = 0; nn < 8; ++nn)
            {
				if (bonusData.singElement[nn] > 1) mSingState[7 + nn] = true;
			}

			//プレミアムなら
			if (premId != -1 && isIconSet)
            {
				// After the reset, the premium icon is shown for param1 turns and the sing message
				// is started for this character alone.
				if (!mIsPlayPremiumSing)
                {
					//プレミアムを上書きするため、状態を先回しで戻す
					ResetSingState(true);
				}

				SetPremiumSingIcon(GameResData.player[mId].premiumData.param1);
				gobjPlayerController.GetComponent<PlayerCharaController>().SingMsgInit();
				gobjPlayerController.GetComponent<PlayerCharaController>().SingMsgOne(mId);
			}

			//継続時のみ再設定
			if (premId != -1)
            {
				//プレミアムの上書きならエフェクトのみは再設定する
				EnableSingEffect(true);
				// A premium sing counts down param1 turns through mSingTurn and may be extended
				// again; the normal no-icon path only resets skillTurn to 3.
				mSingTurn	= GameResData.player[mId].premiumData.param1;
				GameResData.player[mId].skillBonus.singExtension = false;

			}
            else
            {
				GameResData.player[mId].skillBonus.skillTurn		= 3;
			}
		}

		//定数スキル発動
		mSingId	= gobjSkillBonus.GetComponent<PlayerJobSkillBonus>().SetSkillState(bonusData);
	}

	/// <summary>
	/// 奏楽器マスターデータ取得
	/// </summary>
	/// <returns></returns>
	private m_unit_instrument GetInstData(int premId)
    {
		int		weaponType	= GameResData.player[mId].weaponType;
		int		weaponId	= GameResData.player[mId].weaponId;
		// The weapon code combines type and id, so type 3 with id 45 gives 3045; the same key
		// indexes UnitWeaponData in the fallback.
		int		weaponCode	= weaponType * 1000 + weaponId;
		
		m_unit_instrument		instData = null;
		
		int		cnt = 0;
		// Integer keys are walked upward, skipping gaps, and cnt counts only keys that exist, so
		// the scan stops after Count real entries; the first entry with a matching weapon and
		// skill level wins, and for a premium sing any matching weapon wins.
		for (int nn = 0;cnt < MasterData.UnitInstrumentData.Count; ++nn)
        {
			if (!MasterData.UnitInstrumentData.ContainsKey(nn)) continue;

			m_unit_instrument	instEntity = MasterData.UnitInstrumentData[nn];

			if (instEntity.Wid == weaponCode)
            {
				//武器レベルチェック（優先）
				if (GameResData.player[mId].skillData.lv == instEntity.Lv ||
					premId != -1)
				{
					instData = instEntity;
					break;
				}
			}
			++cnt;
		}

		// Without a match, an entry is picked by weapon rarity: Rare 5 gives key 1015 for cane,
		// rod or wave and 1005 otherwise, and a positive ExRare switches to the fixed keys 1060 or
		// 1050.
		if (instData == null)
        {
			m_unit_weapon		weaponData = MasterData.UnitWeaponData[weaponCode];

			int			traceNumber = weaponData.Rare;

			switch ((Define.eWeaponType)weaponType)
            {
				case Define.eWeaponType.cane:
				case Define.eWeaponType.rod:
				case Define.eWeaponType.wave:
	
				traceNumber = traceNumber + 1010;

				//UR+の時は表示に気をつける
				if (weaponData.ExRare > 0)
                {
					//楽器に付随している武器の表示に直す
					traceNumber	= 1060;
				}

				instData = MasterData.UnitInstrumentData[traceNumber];
				
				break;

				default:

				traceNumber = traceNumber + 1000;
				
				//UR+の時は表示に気をつける
				if (weaponData.ExRare > 0)
                {
					//楽器に付随している武器の表示に直す
					traceNumber	= 1050;
				}
				
				instData	= MasterData.UnitInstrumentData[traceNumber];
				break;
			}

		}

		return instData;
	}

    /// <summary>
    /// 発動した詠唱スキルアイコン設定
    /// </summary>
    /// <param name="singType"></param>
    /// <param name="isExtension"></param>
    public void SetSingIcon(Define.eAbilityType singType, int setTurn = 3, bool isExtension = false, bool isResume = false)
    {
        // Builds a skill-type ability record that covers area 0 and lasts setTurn turns.
        GameResData.CharaAbilityData abiData = new GameResData.CharaAbilityData();
        abiData.type = Define.eAbilityType.skill;
        abiData.data.type = singType;
        abiData.data.effectArea = 0;
        abiData.data.effectTurn = setTurn;

        // singType - 7 serves both as the mSingState index and as the offset from effect type 301,
        // so the ability type values must line up with both tables.
        int setData = (int)singType - 7;
        abiData.data.effectType = (Define.eAbilityEffectType)(301 + setData);

        //再開時は状態を更新しない
        if (!isResume) mSingState[setData] = true;

        abiData.data.id = (int)abiData.data.effectType;
        // The effect type doubles as the ability id; isExtension is passed on to
        // AbilityStateController unchanged.
        AbilityStateController.SetState(true, abiData, mId, isExtension);
    }

	/// <summary>
	/// 詠唱スキルをリジュームで追加
	/// </summary>
	/// <param name="turn">残りターン</param>
	public void SetSingResume(int turn)
    {
		//奏楽器の情報から取得
		m_unit_instrument	instData = GetInstData(-1);

		// Rebuilds a normal sing after a battle is resumed, with turn remaining on skillTurn; no
		// icons are added and flags are read from the raw master values.
		PlayerJobSkillBonus.SkillBonusData	bonusData = new PlayerJobSkillBonus.SkillBonusData();

		//通常スキルのアイコンを追加
		//影響するステータスを保持しておく
		if (instData.Str > 1)	mSingState[0] = true;
		if (instData.Intr > 1)	mSingState[1] = true;
		if (instData.Agi > 1)	mSingState[2] = true;
		if (instData.Luk > 1)	mSingState[3] = true;
		if (instData.Def > 0)	mSingState[4] = true;
		if (instData.Mdef > 0)	mSingState[5] = true;
		if (instData.Rec > 1)	mSingState[6] = true;
		if (instData.Smn > 1)	mSingState[15] = true;

		for (int nn = 0; nn < 8; ++nn)
        {
			if (instData.Element[nn] > 1)	mSingState[7 + nn] = true;
		}

		mIsSkillAct							= true;
		GameResData.player[mId].skillBonus.skillTurn	= turn;
		
		//定数スキル
		bonusData.id			= mSingId;
		// Same multiplier formula as the normal sing in AddSingState, without premium scaling.
		bonusData.singStrRate	= ((float)instData.Str / 100f) + 1f;
		bonusData.singIntRate	= ((float)instData.Intr / 100f) + 1f;
		bonusData.singAgiRate	= ((float)instData.Agi / 100f) + 1f;
		bonusData.singLukRate	= ((float)instData.Luk / 100f) + 1f;
		bonusData.singDefNum	= instData.Def;
		bonusData.singMdefNum	= instData.Mdef;
		bonusData.singRecRate	= ((float)instData.Rec / 100f) + 1f;

		for (int nn = 0; nn < 8; ++nn)
        {
			bonusData.singElement[nn]	= ((float)instData.Element[nn] / 100f) + 1f;
		}

		//定数スキル発動
		mSingId	= gobjSkillBonus.GetComponent<PlayerJobSkillBonus>().SetSkillState(bonusData);
	}
	
	/// <summary>
	/// 詠唱状態リセット
	/// </summary>
	public void ResetSingState(bool resetFast = false)
    {
		// The registered bonus is removed first, even when the sing fields below are kept.
		gobjSkillBonus.GetComponent<PlayerJobSkillBonus>().ResetSkillState(mSingId);

		Define.eSkill	skillId	= GameResData.player[mId].skillData.id;

		// Fields are cleared only for the s024 skill or a premium sing; with resetFast, mSingId,
		// mSingTurn and the skill flags stay so a following AddSingState can re-register.
		if (skillId == Define.eSkill.s024_Sing || mIsPlayPremiumSing)
        {
			//プレミアム対応
            if (!resetFast)
            {
			    EnableSingEffect(false);
			    mSingId			            = -1;
			    mIsSkill		            = false;
			    mIsSkillAct		            = false;
			    mSingTurn	                = 0;
			    GameResData.player[mId].skillBonus.singExtension = false;
			    GameResData.player[mId].skillBonus.skillTurn	 = mSingTurn;
            }
            // skillTurn ends at 0 on both paths.
            GameResData.player[mId].skillBonus.skillTurn		= 0;

		}

		// Each of the 16 flags that is set is cleared and passed to the controller's CheckSing
		// together with resetFast.
		for (int nn = 0; nn < 16; ++nn)
        {
			if (!mSingState[nn]) continue;

			mSingState[nn] = false;
			gobjPlayerController.GetComponent<PlayerCharaController>().CheckSing(nn, resetFast);
		}

        //一時的にプレミアムモードになっていたら解除する
		if (mIsPlayPremiumSing)
        {
			//イアラのみ特殊処理
			if (GameResData.player[mId].jobId == 313)
            {
                //奏弾のリセットは全体バフ終了時
                return;
            }
            else
            {
                AbilityStateController.ResetPremiumSingState(mId);
            }
			
			mIsPlayPremiumSing = false;
		}
	}

	/// <summary>
	/// 詠唱状態か
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public bool IsSingPlaying(int type)
    {
		// type indexes the same 16-flag layout that AddSingState and ResetSingState use.
		return mSingState[type];
	}

	/// <summary>
	/// プレミアムスキル系の共通リセット
	/// </summary>
	private void ResetPremSingState()
    {
		GameResData.StateEffect	data = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.premSing);
		// The premium reset runs only when the active premSing entry belongs to this character, so
		// another member's premium sing is left alone.
		if (data != null && data.charaId == mId)
        {
			AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.premSing);
		}
	}

	/// <summary>
	/// クリスタルアイリセット
	/// </summary>
	private void ResetCrystalEye()
    {
		// Ending the crystal eye replaces it with the crystalEyeDown debuff (turn -1, param0 5)
		// and hides this character's premium gauge.
		if (gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.crystalEye).isActive)
        {
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Reset((int)Define.eStateEffectId.crystalEye);

			//クリスタルアイダウン追加
			SetDebuffState(Define.eStateEffectId.crystalEyeDown, -1, 5, 0, 0);

			//プレミアムスキルゲージ消す
			gobjPlayerController.GetComponent<PlayerCharaController>().HidePremiumGauge(mId);
		}
	}
	
	/// <summary>
	/// ターン更新処理　バフ系のターン更新をここでしてる
	/// </summary>
	public void TurnUpdate()
    {
		//状態異常データ更新
		PlayerCharaDebuffController.DebuffData	debuffAddr		= gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.enochian);
		// These four are fetched before the debuff tick below; the later checks pair their turn ==
		// 1 with IsSetBuff after the tick to catch states in their final turn.
		PlayerCharaDebuffController.DebuffData	debuffSealMagic = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.sealMagic);
		PlayerCharaDebuffController.DebuffData	remember		= gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.remember);
		PlayerCharaDebuffController.DebuffData	receiveUp		= gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.receiveDamageUp);

		//次の戦闘で使用できるプレミアムスキルチェック
		NextBattlePremCheck();
		// The premium checks run before the debuff tick, while this turn's states are still set.
		NocturneEndCheck();

        //デバフ情報更新
		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().TurnUpdate();
		
		//グレンスタンスが残っていた場合は更新する
		if (IsSetBuff(Define.eStateEffectId.glenStance) || IsSetBuff(Define.eStateEffectId.glenStance2) ||
			IsSetBuff(Define.eStateEffectId.glenStance3) || IsSetBuff(Define.eStateEffectId.glenStance4))
        {
			UpdateGlenStance();
		}
		
        //バフダウン
		if (QuestResData.buffDownTurn > 0)
        {
			// A positive buffDownTurn removes that many extra turns from the debuffs each turn on
			// top of the normal tick.
			gobjDebuffController.GetComponent<PlayerCharaDebuffController>().SubDebuffTurn(QuestResData.buffDownTurn);
		}
		
		//暗闇状態
		if (QuestResData.maskLine[mId])
        {
			//もしステータスが無かったら解除する
			if (!IsSetBuff(Define.eStateEffectId.darkness))
            {
				// Darkness sets maskLine in SetDebuffState; the mask stays until the darkness
				// state is gone.
				QuestResData.maskLine[mId] = false;
			}
		}

		// Refreshed after the tick so the flag follows debuffs that just expired.
		GameResData.player[mId].isDebuffGrant = IsSetBuff(Define.eStateEffectId.debuff);

		//ターン制ジョブ専用特殊効果
		int jobId = GameResData.player[mId].jobId;
		// For each listed job, once its signature premium state is no longer set,
		// SetChaosPremState(null) is called; every other job id skips this step.
		switch (jobId)
        {
			case 96:	//トワイライトルーン

				//超新星の行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.superNova))
                {
					SetChaosPremState(null);
				}
			
			break;

			case 231:	//ロユ

				//ビッグバーンの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.bigBurn))
                {
					SetChaosPremState(null);
				}

			break;

			case 371:	//ダブルエイト

				//シャドウフレアの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.shadowFlare))
                {
					SetChaosPremState(null);
				}
			
			break;

			case 230:	//ガゼル

				//隕石10連の行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.meteorite10))
                {
					SetChaosPremState(null);
				}
			
			break;

			case 242:	//ジェクト

				//審判の雷の行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.thunderOfReferee))
                {
					SetChaosPremState(null);
				}

			break;

			case 257:	//エルオーネ

				//ミッシングの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.missing))
                {
					SetChaosPremState(null);
				}

			break;

			case 251:	//ケフカ

				//キョフテソウシュットの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.jechtShoot))
                {
					SetChaosPremState(null);
				}

			break;

			case 276:	//クルル

				//ウェイブチャノンの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.waveChannon))
                {
					SetChaosPremState(null);
				}

			break;

			case 265:	//ジタン

				//メガフレアの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.megaFlare))
                {
					SetChaosPremState(null);
				}

			break;

			case 312:	//アルテマ

				//コンプリートアルテマの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.completeAltema))
                {
					SetChaosPremState(null);
				}

			break;

			case 281:	//ティーダ

				//ギガフレアソードの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.gigaflareSword))
                {
					SetChaosPremState(null);
				}

			break;

			case 311:	//フレン

				//ニュートンの輪の行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.newtonsRings))
                {
					SetChaosPremState(null);
				}

			break;

			case 323:	//マラソディア

				//アポカリプスカオスの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.apocalypseChaos))
                {
					SetChaosPremState(null);
				}

			break;

			case 334:	//終焉・ラグナ

				//グランドクロスの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.grandCross))
                {
					SetChaosPremState(null);
				}

			break;

			case 360:	//カルツ

				//インプレーションの行動順上昇
				if (!IsSetBuff(Define.eStateEffectId.impration))
                {
					SetChaosPremState(null);
				}

			break;

			case 439: //雷砲レム

				if (!IsSetBuff(Define.eStateEffectId.eyebrowsDragon))
                {
					SetChaosPremState(null);
				}

			break;

            case 484:   //草薙蒼麻

                if(!IsSetBuff(Define.eStateEffectId.destructiveSword))
                {
                    SetChaosPremState(null);
                }

			break;

		}
		
		//シールドオブライトのリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.shieldOfLight))
        {
			// From here each check undoes the side effect of a state or job effect once the tick
			// has removed it; most of them run every turn and do nothing while the state is still
			// set.
			SetShieldOfLightState(false);
		}
		
		//シラベの属性混沌属性チェック
		if (jobId == 287 && !IsSetBuff(Define.eStateEffectId.elementDark))
        {
			SetAddElement(-1);
		}
		
		//エルドラドの運命
		if (jobId == 395 && !IsSetBuff(Define.eStateEffectId.dragonTreasure))
        {
			UpdateDragonTreasure(false);
		}

		//ハマーブローのリセットチェック
		if (jobId == (int)Define.eJobId.s464 && !IsSetBuff(Define.eStateEffectId.meteorStrike))
        {
			//ハマーブローなければ戻す
			SetPremDamageLimit(0);
		}

        //強化属性のリセットチェック
        if (!gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.elementUp).isActive)
        {
            UpdateAcceElementBonus(false, -1);
        }
		
		//詠唱加護のリセットチェック
		if (debuffAddr.turn == 1 && !IsSetBuff(Define.eStateEffectId.enochian))
        {
			SetEnochianState(false);
		}
		
		//封魔術のリセットチェック
		if (debuffSealMagic.turn == 1 && !IsSetBuff(Define.eStateEffectId.sealMagic))
        {
			SetSealMagicState(false);
		}
		
		//ルメンのリセットチェック
		if (remember.turn == 1 && !IsSetBuff(Define.eStateEffectId.remember))
        {
			SetRememberState(false, false, false);
		}
		
		//被ダメージ倍率のリセットチェック
		if (receiveUp.turn == 1)
        {
			// This reset depends only on the turn read before the tick, not on IsSetBuff.
			SetReceiveDamageState(false);
		}
		
		//ブラディカードのリセットチェック
		if (jobId == (int)Define.eJobId.s38 && !IsSetBuff(Define.eStateEffectId.bloodyCard))
        {
			SetLuckUpState(false);
		}

		//ハマーブローのリセットチェック
		if (jobId == (int)Define.eJobId.s464 && !IsSetBuff(Define.eStateEffectId.meteorStrike))
        {
			SetLuckUpState(false);

			SetPremDamageLimit(0);
		}
		
		//虚栄にはりぼて狩りのリセットチェック
		if (jobId == (int)Define.eJobId.s110 && !IsSetBuff(Define.eStateEffectId.pretendStrong))
        {
			SetPretendStrongState(false);
		}
		
		//剣技・孤影のリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.attackUp))
        {
			//デバフチェックにある
			SetRoundSlashState(false);
		}
        
		//鼓舞のリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.encourage))
        {
			SetEnCourageState(false);
		}
		
		//報労のリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.revengeMode))
        {
			//デバフチェックにある
			SetRevengeModeState(false);
		}
		
		//ドルフィネのリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.dolphine))
        {
			//デバフチェックにある
			SetDolphinBuff(false);
		}

		//マッシブアンカーのリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.massiveAnchor))
        {
			//デバフチェックにある
			SetPremFlyBuff(false);
		}
		
		//クイックドロウのリセットチェック
		if (!IsSetBuff(Define.eStateEffectId.quickDraw))
        {
			//デバフチェックにある
			SetQuickDrawEnd();
		}
        
        //ラストリゾートのチェック
        if (!IsSetBuff(Define.eStateEffectId.lastResort))
        {
            SetLastResortState(false);
        }

		//メルファ属性のリセットチェック
		if (QuestResData.partyBonus.addElement == 0 &&
			!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fireAddParty))
        {
			// Each party element value is tied to one party ability; when that ability is no
			// longer active the value falls back to -1, meaning no added element.
			QuestResData.partyBonus.addElement	= -1;
		}
		//ティナ属性のリセットチェック
		if (QuestResData.partyBonus.addElement == 7 &&
			!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.darkAddParty))
        {
			QuestResData.partyBonus.addElement = -1;
		}

		//エーコ属性のリセットチェック
		if (QuestResData.partyBonus.addElement == 5 &&
			!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.saintAddParty))
        {
			QuestResData.partyBonus.addElement = -1;
		}

		//風属性のリセットチェック
		if (QuestResData.partyBonus.addElement == 3 &&
			!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.windAddParty))
        {
			QuestResData.partyBonus.addElement = -1;
		}

		//召喚マスターのリセットチェック
		if (jobId == (int)Define.eJobId.s50 &&
			mIsPlayTurnPremium &&
			!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.masterSummon))
        {
			// Ends the turn-bound premium of job s50 and clears the party's summon master bonus
			// once its ability is gone.
			mIsPlayTurnPremium = false;
			QuestResData.partyBonus.masterSummon = 0;
		}

		//ブリーズクローク
		if (mIsSetBreeze)
        {
			// A pending breeze cloak applies the equipped item's value for one turn and clears the
			// flag; on any turn without the flag the parameter is reset to 0.
			int abi = (int)IsEquipExItem(Define.IID_BREEZECLOAK);
			SetDebuffState(Define.eStateEffectId.breezeCloak, 1, abi);
			SetBreezeCloakParam(abi);
			mIsSetBreeze = false;
		}
        else
        {
			SetBreezeCloakParam(0);
		}

		//取り巻きがいなくなった場合は雑魚勇者の威光を消す
		if (!AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.seiki))
        {
			SetPremiumPartyBonus(false, 0);
		}

		// Counts the sing down: with 1 turn left it reaches 0, the registered bonus is removed,
		// mSingId becomes -1 and skillTurn mirrors the remaining turns.
		if (mSingTurn > 0)
        {
			mSingTurn--;

			//ターンが切れた場合はリセットする
			if (mSingTurn == 0)
            {
				gobjSkillBonus.GetComponent<PlayerJobSkillBonus>().ResetSkillState(mSingId);
				mSingId			= -1;
				mIsSkill		= false;
				mIsSkillAct		= false;
			}

			GameResData.player[mId].skillBonus.skillTurn = mSingTurn;
		}
        
		// First-play, multi-target and attack-count state last one turn only.
		mIsSkillFirstPlay	 = false;
		mIsPremiumFirstPlay	 = false;
		mIsMultiTarget		 = false;
		mAttackCnt				= 0;
        
        //基本のアニメーション
		if (mAnimStat == EAnim.Stand)
        {
			// The stand animation is set again when the character is standing, restarting its idle
			// motion.
			ChangeAnim(EAnim.Stand);
		}

		//回避判定変更（スリープ・スロウではない）
		if (!IsSetBuff(Define.eStateEffectId.sleep) &&
			!IsSetBuff(Define.eStateEffectId.slow) &&
			!IsSetBuff(Define.eStateEffectId.freeze))
        {
			// Sleep, slow and freeze set avoidance with UpdateAvoid(true) in SetDebuffState, so
			// the normal value returns only once none of them is set.
			UpdateAvoid(false);
		}

		//被ダメージ倍率を初期化
		SetPremDamageUp(0);
	}

	/// <summary>
	/// デバフ状態を付加させる
	/// </summary>
	/// <param name="stateId"></param>
	/// <param name="turn"></param>
	/// <param name="param0"></param>
	/// <param name="param1"></param>
	/// <param name="option"></param>
	public void SetDebuffState(Define.eStateEffectId stateId, int turn, int param0, int param1 = 0, int option = 0)
    {
		// Only state ids up to 16 can be blocked by these checks; each one returns before anything
		// is added.
		if ((int)stateId <= 16)
        {
			//無敵設定
			if (FFPrsDebug.invincibleMode == 2)
            { 
				return;
			}

			//プロテス
            if (QuestResData.partyBonus.isProtect)
            {
                return;
            }
			
            //聖者の導き
            int guidance = (int)AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.architecturePrayer, 1);
            if (guidance > 0)
            {
                return;
            }

            //旅神遊行状態なら防ぐ
            if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guardianDeity))
            {
                return;
            }

            //セレモードチェック
            Define.eSkill skillId = GameResData.player[mId].skillData.id;
			// Sentinel blocks such debuffs only while the character can act, is not down, has no
			// pending next-damage ability and the break gauge is active.
			if (!IsCanNotAction(true) &&
				!IsDown() &&
				!mIsNextDamageAbility &&
				skillId == Define.eSkill.s043_Sentinel &&
				BreakGauge.IsBreakActive(true))
            {
				return;
			}
		}

		// Per-character protection blocks any state id that falls inside the protect array; ids
		// beyond its length are never blocked here.
		if ((int)stateId < GameResData.player[mId].protect.Length &&
			GameResData.player[mId].protect[(int)stateId])
        {
			return;
		}
		// Position is taken now for the hit effect shown after the switch.
		UnityEngine.Vector3	pos	= gameObject.transform.localPosition;

		gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Add(stateId, turn, param0, param1, 0, option);
		GameResData.player[mId].isDebuffGrant = IsSetBuff(Define.eStateEffectId.debuff);

		// Only the listed cases reach the hit effect and sing reset; slip and every unlisted state
		// return after being added, without an effect and without cancelling the sing.
		switch (stateId)
        {
			case Define.eStateEffectId.poison:

				//SEをセット
				SoundDrv.PlaySe("se2142");
			
			break;

			case Define.eStateEffectId.darkness:
				
				// The mask line set here is cleared by TurnUpdate once the darkness state is gone.
				QuestResData.maskLine[mId] = true;
				gobjBattleController.GetComponent<BattleMain>().SetDarknessUpdate();
				SoundDrv.PlaySe("se2143");

			break;

			case Define.eStateEffectId.slip:
				gobjPlayerController.GetComponent<PlayerCharaController>().CheckSlipData();
				return;

			case Define.eStateEffectId.paralysis:
				SoundDrv.PlaySe("se2345");
				break;

			case Define.eStateEffectId.silence:
				SoundDrv.PlaySe("se2344");
				break;

			case Define.eStateEffectId.sleep:
				
				SoundDrv.PlaySe("se2343");

				UpdateAvoid(true);

				//スリープターン更新用
				mIsSetSleepDebuffTurn = true;

			break;

			case Define.eStateEffectId.freeze:
				
				SoundDrv.PlaySe("se2502");
				UpdateAvoid(true);

			break;

			case Define.eStateEffectId.curse:
				
				SoundDrv.PlaySe("se2503");
			
			break;

			case Define.eStateEffectId.slow:

				SoundDrv.PlaySe("se2504");
				UpdateAvoid(true);

			break;

			// Repeatedly and catchOut have no extra handling but still show the hit effect and
			// cancel the sing.
			case Define.eStateEffectId.Repeatedly:
				
			break;

			//後方
			case Define.eStateEffectId.catchOut:

			break;

			case Define.eStateEffectId.receiveDamageUp:
				//警告チェック
				SetReceiveDamageState(true, param0);
			break;

			default:
				return;
		}

		//状態異常アニメーションセット
		gobjStateHitEffect.GetComponent<StateHitEffectController>().SetEffect((int)stateId, pos);

		// Any debuff that reaches this point cancels the current sing.
		ResetSingState();
	}

	/// <summary>
	/// 設置罠に引っかかった時の状態更新
	/// </summary>
	public void UpdateTrapDebuff()
    {
        // Replays the current animation state with ChangeAnim.
        ChangeAnim(mAnimStat);
	}

	/// <summary>
	/// 状態が設定されているか
	/// </summary>
	/// <param name="stateId"></param>
	/// <returns></returns>
	public bool IsSetBuff(Define.eStateEffectId stateId)
    {
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().IsSetBuff(stateId);
	}

	/// <summary>
	/// エンドフェイズ更新
	/// </summary>
	public bool SetEndPhase(PlayerCharaController.eEndPhaseStat stat, int category = 0, bool isChocoboReset = false)
    {
		//すでにエンドフェイズを設定しているならスルーする
		if (mIsPlayEndPhase) return false;

        bool ret = false;
		// Only the premium branch produces a result; the debuff and ability branches return false,
		// and SetEndPhase_Ability sets mIsPlayEndPhase so later calls are skipped.
		switch (stat)
        {
			//プレミアム
			case PlayerCharaController.eEndPhaseStat.premium:
				ret = SetEndPhase_Premium(category, isChocoboReset);
			break;

			//状態異常
			case PlayerCharaController.eEndPhaseStat.debuff:
				SetEndPhase_State();
			break;

			//アビリティ類
			case PlayerCharaController.eEndPhaseStat.ability:
				SetEndPhase_Ability();
			break;
		}
        return ret;
	}

    public PlayerCharaController.eEndPhaseStat GetEndPhaseState()
    {
        return mEndPhaseState;
    }

	/// <summary>
	/// 状態異常のエンドフェイズ処理
	/// </summary>
	private void SetEndPhase_State()
    {
        //旅神遊行状態なら状態異常を防ぐ
        if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guardianDeity))
        {
            return;
        }

		Vector3	pos	= gameObject.transform.localPosition;

		// Poison deals its param0 as damage: the previous damage number is sent out, a new one is
		// shown and the damage is applied through the controller.
		if (IsSetBuff(Define.eStateEffectId.poison))
        {
			PlayerCharaDebuffController.DebuffData	data = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.poison);

			if (gobjDamage != null)
            {
				gobjDamage.GetComponent<DamageNum>().SetOut(-1);
			}

			gobjDamage = DamageController.SetDamage(pos, data.param0, DamageController.eDamageResultType.poison);
			gobjPlayerController.GetComponent<PlayerCharaController>().SetDamageOne(data.param0);
			mEndPhaseState = PlayerCharaController.eEndPhaseStat.none;
		}
	}

	/// <summary>
	/// アビリティのエンドフェイズ処理
	/// </summary>
	private void SetEndPhase_Ability()
    {
		mIsPlayEndPhase = true;

		//アビリティチャージ系
		bool	isSetCharge = false;
        int     addCharge   = 0;
		// Only the first equipped matching slot of the four counts; the R6 ability is checked
		// first and the basic one only when the R6 check adds no charge.
		for (int nn = 0; nn < 4; ++nn)
        {
			if(GameResData.player[mId].abilityData[nn].isEquip &&
				GameResData.player[mId].abilityData[nn].masterId == Define.IID_WIZARDBREATH_R6)
			{
                addCharge += GetAbilityRateCharge(MasterData.UnitAbilityData[Define.IID_WIZARDBREATH_R6].EffectRate);
                
				isSetCharge	= true;
				break;
			}
		}

		if (addCharge == 0)
        {
            for (int nn = 0; nn < 4; ++nn)
            {
                if (GameResData.player[mId].abilityData[nn].isEquip &&
                    GameResData.player[mId].abilityData[nn].masterId == Define.IID_WIZARDBREATH)
                {
                    addCharge += GetAbilityRateCharge(MasterData.UnitAbilityData[Define.IID_WIZARDBREATH].EffectRate);
                    
                    isSetCharge = true;
                    break;
                }
            }
		}

		//アポカリプスカオスチェック
        if (GameResData.player[mId].jobId == 323 && IsSetBuff(Define.eStateEffectId.apocalypseChaos))
        {
			//通常スキルなら100%
			int	rateCharge = (int)GetPremiumSkillNumData(QuestResData.resumeBattle.premCount[mId]);
			addCharge += GetAbilityRateCharge(rateCharge);
			QuestResData.resumeBattle.premCount[mId]++;

			isSetCharge	= true;
		}

		//チャージを設定
		if (isSetCharge)
        {
			// The charge display is shown whenever a charge source was found, even when the amount
			// is 0.
			SetAbilityChargeNum(addCharge, false);

		}

        //アビリティがチャージされていたらゲーム側に更新を投げる
        if (addCharge > 0)
        {
            // The controller is told only when a positive charge was added.
            gobjPlayerController.GetComponent<PlayerCharaController>().UpdateCaPoint(0, mId, true);
        }
	}
	
	/// <summary>
	/// アビリティチャージ計算した値を設定
	/// </summary>
	/// <param name="addNum"></param>
	/// <param name="isPremium"></param>
	private void SetAbilityChargeNum(int addNum, bool isPremium)
    {
		Vector3	pos = gameObject.transform.localPosition;
        
		// A premium charge is offset from the character's current position (+48, +64); a normal
		// charge uses the default slot position from charaDefaultPos (+32, +64) at z -5.
		if (isPremium)
        {
			pos.x += 48;
			pos.y += 64;
		}
        else
        {
			pos.x = PlayerCharaController.charaDefaultPos[mId, 0] + 32;
			pos.y = PlayerCharaController.charaDefaultPos[mId, 1] + 64;
			pos.z = -5;
		}

		// Negative amounts are shown as 0.
		if (addNum < 0) addNum = 0;
		gobjAbilityCharge.GetComponent<ChargeAbility>().Set(addNum, pos, defaultAbiColor);
	}
	
	/// <summary>
	/// エンドフェイズが終了したか
	/// </summary>
	/// <returns></returns>
	public bool IsEndPhaseEnd()
	{
		// The end phase counts as finished once the state hit effect has stopped playing.
		if (gobjStateHitEffect.GetComponent<StateHitEffectController>().IsPlaying()) return false;

		return true;
	}

	/// <summary>
	/// デバフ情報取得
	/// </summary>
	/// <returns></returns>
	public PlayerCharaDebuffController.DebuffData[] GetDebuffData()
    {
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataAll();
	}

	/// <summary>
	/// デバフ情報取得 単個
	/// </summary>
	/// <returns></returns>
	public PlayerCharaDebuffController.DebuffData GetDebuffDataOne(Define.eStateEffectId state)
    {
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(state);
	}

	/// <summary>
	/// バフ数取得
	/// </summary>
	/// <returns></returns>
	public int GetBuffNum()
    {
		//アビリティの取得数も加算する
		int	num = gobjPlayerController.GetComponent<PlayerCharaController>().GetActiveAbilityNum();
		// The total is the controller's buff count plus the controller's active ability count.
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetBuffNum() + num;
	}

	/// <summary>
	/// スリップダメージ取得
	/// </summary>
	/// <returns></returns>
	public int GetSlipDamage()
    {
		// Returns the slip entry's param0 without checking that the slip state is active.
		return gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.slip).param0;
	}
}
