/*
 * Runs a player character's job skills: guard placement, gauge-gated magic and comet skills, skill
 * states registered with AbilityStateController, and the lingering skill effects that are released
 * or rebuilt as the character leaves or enters the field. Most methods read the character's entry
 * GameResData.player[mId] and write to its skillBonus, to QuestResData.partyBonus or to the shared
 * status through BattleCharaCommon. The Update methods are per-frame state machines on
 * mJobSkillPlayStat. Stage 1 counts mSkillSetCnt down in 60 fps frames, later stages wait for an
 * animation or effect to end, and stage 0 means idle. Each returns true only on the frame a new
 * phase starts.
 */
using UnityEngine;

public partial class PlayerChara : MonoBehaviour
{
    /// <summary>
    /// Only a character whose skill is Guard has its guard-rate bonus cleared. The status is
    /// fetched, edited and passed back through UpdateStatus; other skills leave it untouched.
    /// </summary>
    public void ResetGuardState()
    {
        Define.eSkill skillId = GameResData.player[mId].skillData.id;

        if (skillId == Define.eSkill.s002_Guard)
        {
            GameResData.CharaStatus status = this.gameObject.GetComponent<BattleCharaCommon>().GetStatus();

            status.skillBonus.guardRate = 0;

            this.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
        }
    }

    public void ResetGuardTarget()
    {
        mIsGuardTarget = false;
    }

    /// <summary>
    /// Reports a guard bonus when the shieldOfLight buff is set, or when a premium skill is playing
    /// and the character's jobId is 102. Otherwise it returns false.
    /// </summary>
    public bool IsGuardSkillBonus()
    {
        bool isBuff = IsSetBuff( Define.eStateEffectId.shieldOfLight );
        if( isBuff == true )
        {
            return true;
        }
        // 聖騎士
        int jobId = GameResData.player[mId].jobId;
        if( mIsPlayPremiumSkill == true &&
            jobId == 102 )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For Sentinel only, the guard rate follows the break state. It is param1 while the break is
    /// active and the character can act and is standing, and 0 in every other case. Example: with
    /// param1 30 and an active break, a standing character gets 30 and a downed one 0. The status
    /// is written back on every call, even when the rate did not change.
    /// </summary>
    private void UpdateSentinel()
    {
        if( GameResData.player[mId].skillData.id != Define.eSkill.s043_Sentinel )
        {
            return;
        }
        GameResData.CharaStatus status = this.gameObject.GetComponent<BattleCharaCommon>().GetStatus();

        if( IsCanNotAction() == true ||
            IsDown() == true )
        {
            status.skillBonus.guardRate = 0;
        }
        else if( BreakGauge.IsBreakActive() == true )
        {
            status.skillBonus.guardRate = GameResData.player[mId].skillData.param1;
        }
        else
        {
            status.skillBonus.guardRate = 0;
        }
        this.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus( status );
    }

    /// <summary>
    /// tId indexes charaDefaultPos, so it must be a valid ally slot. With a positive count, only
    /// the play count and target are stored: the count is reduced by 2 and held at 1 or more (5
    /// gives 3, 2 gives 1), and the method returns before any move or effect. A count of 0 runs the
    /// full guard start.
    /// </summary>
    public void SetGuardSkill( int tId, int count = 0 )
    {
        mGuardPlayCnt = count;
        mGuardTargetId = tId;

        if (count > 0)
        {
            mGuardPlayCnt -= 2;
            if (mGuardPlayCnt < 1)
            {
                mGuardPlayCnt = 1;
            }

            return;
        }

        // 味方移動
        Vector3 pos = this.gameObject.transform.localPosition;
        // The guard is moved onto the protected ally's default x and y, with a fixed z of 0.5.
        pos.x = PlayerCharaController.charaDefaultPos[tId, 0];
        pos.y = PlayerCharaController.charaDefaultPos[tId, 1];
        pos.z = 0.5f;
        this.gameObject.transform.localPosition = pos;

        GameResData.CharaStatus status = this.gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        // The guard rate comes from the skill's param1, the same value UpdateSentinel uses.
        status.skillBonus.guardRate = GameResData.player[mId].skillData.param1;
        this.gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);

        int skillId = (int)GameResData.player[mId].skillData.id;

        // Skill id 2 uses an effect name without the "_01" segment, and every other id uses the
        // "_01" form. ToString("000") zero-pads the id, so 43 becomes "043".
        if (skillId == 2)
        {
            gobjJobSkill.GetComponent<JobSkillController>().Set(tId, "AbiStart_Com_" + skillId.ToString("000") + "_Control", Vector3.zero, Vector3.zero, false, false, true);
        }
        else
        {
            gobjJobSkill.GetComponent<JobSkillController>().Set(tId, "AbiStart_Com_" + skillId.ToString("000") + "_01_Control", Vector3.zero, Vector3.zero, false, false, true);
        }

        mTransBackCnt = 18;
        mIsSkillAct = true;
        mIsSkillEnd = true;

        // The flags set just above mark the skill as acting and ended before the skill name is
        // shown.
        SetJobSkillName(true);
    }

    public void GuardTarget()
    {
        mIsGuardTarget = true;
    }

    /// <summary>
    /// A target id of -1 means no guard request is pending.
    /// </summary>
    public bool IsGuardSkillReq()
    {
        return mGuardTargetId != -1;
    }

    /// <summary>
    /// The Repeatedly debuff is not applied while the party protect bonus, the guardianDeity state
    /// or a positive architecturePrayer value is in effect. Otherwise the first hit uses shot1 with
    /// type 1. A character who already carries Repeatedly gets shot2 with type 2.
    /// </summary>
    public void SetShootOverLaid( int shot1, int shot2 )
    {
        if( QuestResData.partyBonus.isProtect == true )
        {
            return;
        }

        // 守護神像の状態時は破る
        if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.guardianDeity ) == true )
        {
            return;
        }

        // The float state value is truncated to int, so a value of 0.5 becomes 0 and does not
        // block the debuff.
        int valid = (int)AbilityStateController.GetStateValue( true, Define.eAbilityEffectType.architecturePrayer, 1 );
        if( valid > 0 )
        {
            return;
        }

        int shot = shot1;
        int type = 1;
        if( IsSetBuff( Define.eStateEffectId.Repeatedly ) == true )
        {
            shot = shot2;
            type = 2;
        }

        gobjDebuffController.GetComponent<PlayerCharaDebuffController>().Add( Define.eStateEffectId.Repeatedly, type, shot, -2, 0, 0 );

        // The debuff flag is read again after Add so that isDebuffGrant reflects the debuff just
        // added.
        GameResData.player[mId].isDebuffGrant = IsSetBuff( Define.eStateEffectId.debuff );

        SetReceiveDamageState( true, shot );
    }

    /// <summary>
    /// Returns false at once when the encouraged state is not active. With isReset set and no
    /// encouraged count left, the state is reset and the turn-premium flag cleared, but the method
    /// carries on. With effectSkip set it therefore still returns true after such a reset.
    /// </summary>
    public bool CheckEncouraged( bool isReset, bool effectSkip = false )
    {
        bool isActive = AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.encouraged );
        if( isActive == false )
        {
            return false;
        }

        if( isReset == true &&
            QuestResData.partyBonus.encouraged <= 0 )
        {
            AbilityStateController.ResetState( true, Define.eAbilityEffectType.encouraged );
            mIsPlayTurnPremium = false;
        }

        if( effectSkip == true )
        {
            return true;
        }

        gobjPlayerController.GetComponent<PlayerCharaController>().PlayEncouragedGuard( mId, gameObject );

        // The count is checked after the guard effect has played. At zero or below it is held at
        // 0, the premium flag is cleared and false is returned.
        if( QuestResData.partyBonus.encouraged <= 0 )
        {
            QuestResData.partyBonus.encouraged = 0;
            mIsPlayTurnPremium = false;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only an Encouraged-skill character plays the impact effect, which is attached to tagObj
    /// through SetFellow.
    /// </summary>
    public void SetEncouragedGuard( GameObject tagObj )
    {
        if( GameResData.player[mId].skillData.id != Define.eSkill.s049_Encouraged )
        {
            return;
        }

        this.gobjJobSkill.GetComponent<JobSkillController>().SetFellow( "Abi_Com_049_Impact_Control", tagObj );
    }

    /// <summary>
    /// Two gauge gates apply. The integer gauge must reach param2. When skillPlayCnt is 100 or
    /// more, the gauge must also reach that value. A skillPlayCnt below 100, such as 0, skips the
    /// second gate.
    /// </summary>
    private void PlayJobSkillAbility( Define.eSkill skillId )
    {
        float gauge = BreakGauge.GetBreakGaugeNum();
        if( (int)gauge < GameResData.player[mId].skillData.param2 )
        {
            return;
        }
        // 「こんなんじゃ全然足りねぇ！」は残りゲージが参照値以上なら何回でも発動できる
        if( GameResData.player[mId].skillBonus.skillPlayCnt >= 100 &&
            (int)gauge < GameResData.player[mId].skillBonus.skillPlayCnt )
        {
            return;
        }
        SetJobSkillName(true);

        int addTime, motionNo;
        string jobSkillName;
        Define.eAbilityAttackType attackType;

        // 白魔
        addTime = 14;
        if( skillId == Define.eSkill.s008_Flare )
        {
            addTime = 13;
        }

        motionNo = addTime;
        jobSkillName = "AbiStart_Mag_" + motionNo.ToString("000") + "_Control";
        gobjJobSkill.GetComponent<JobSkillController>().Set( (int)skillId, jobSkillName, Vector3.zero, Vector3.zero, false, false, false );

        ChangeAnim( EAnim.CAMotion );

        // The attack type defaults to skillWhite, and Flare, Bahamut and HolyRay each map to their
        // own type before the magic damage is set.
        attackType = Define.eAbilityAttackType.skillWhite;
        if( skillId == Define.eSkill.s008_Flare ) // 黒魔
        {
            attackType = Define.eAbilityAttackType.skillBlack;
        }
        else if( skillId == Define.eSkill.s021_Bahamut ) // 召喚
        {
            attackType = Define.eAbilityAttackType.skillSummon;
        }
        else if( skillId == Define.eSkill.s056_HolyRay ) // ホーリーレイ
        {
            attackType = Define.eAbilityAttackType.skillHolyRay;
        }
        SetSkillMagicDamage( skillId, attackType );

        mIsAnimDefault = true;
        mIsSkill = true;
        mIsSkillEnd = true;

        gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility( mId );

        // The next gate is the next hundred above the current gauge. A gauge of 250 gives playCnt
        // 2 and a stored threshold of 300, so the skill cannot fire again until the gauge reaches
        // 300.
        int playCnt = (int)( gauge / 100f );
        GameResData.player[mId].skillBonus.skillPlayCnt = playCnt * 100 + 100;

        SetExaSkillId();

        // Only jobId 407 increments its resume premium counter here.
        if( GameResData.player[mId].jobId == 407 )
        {
            QuestResData.resumeBattle.premCount[mId]++;
        }

        // クリスタルメモリー
        if( skillId == Define.eSkill.s006_Holy ||
            skillId == Define.eSkill.s056_HolyRay )
        {
            // For Holy and HolyRay, a positive crystalMemory value is scaled down by 1000 and
            // added to the gauge. A value of 50 adds 0.05.
            float add = AbilityStateController.GetStateValue( true, Define.eAbilityEffectType.crystalMemory, 1 );
            if( add > 0 )
            {
                AddGaugeSimple( add / 1000f );
            }
        }
    }

    /// <summary>
    /// The comet count is the CometNum of the character's ability in the current memento category,
    /// plus one while cometUp is active. Counts 1, 2 and 3 pick motions 158, 159 and 160, and any
    /// other count picks 190. Example: CometNum 2 with cometUp gives 3, so
    /// "AbiStart_Mag_160_Control" is used.
    /// </summary>
    private void PlayJobSkillComet()
    {
        SetJobSkillName(true);

        int addTime;
        addTime = 0;

        int mementoType = (int)QuestResData.memento.type;
        int abilityId = GameResData.player[mId].abilityData[mementoType].masterId;
        int validCnt = MasterData.UnitAbilityData[abilityId].CometNum;
        if( AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.cometUp ) == true )
        {
            validCnt++;
        }

        if( validCnt == 1 )
        {
            addTime = 158;
        }
        else if( validCnt == 2 )
        {
            addTime = 159;
        }
        else if( validCnt == 3 )
        {
            addTime = 160;
        }
        else
        {
            addTime = 190;
        }
        int motionNo = addTime;
        string jobSkillName = "AbiStart_Mag_" + motionNo.ToString("000") + "_Control";
        Define.eAbilityAttackType attackType = Define.eAbilityAttackType.skillComet;
        gobjJobSkill.GetComponent<JobSkillController>().Set( (int)Define.eSkill.s044_Comet, jobSkillName, Vector3.zero, Vector3.zero, false, false, false );

        ChangeAnim( EAnim.CAMotion );
        SetSkillMagicDamage( Define.eSkill.s044_Comet, attackType );
        mIsAnimDefault = true;
        mIsSkill = true;
        mIsSkillEnd = true;

        gobjPlayerController.GetComponent<PlayerCharaController>().PlaySkillAbility( mId );

        SetExaSkillId();

        // The comet is flagged as multi-target, and the first skill-target slot takes the current
        // target object.
        mIsMultiTarget = true;
        gobjSkillTarget[0] = gobjTargetObject;
    }

    /// <summary>
    /// Only a Mantra-skill character registers the state, built from scratch. It lasts `turn` turns
    /// (2 by default) and its effect value is param2. Any other skill registers nothing and returns
    /// false.
    /// </summary>
    public bool SetMantraState( int turn = 2 )
    {
        if( GameResData.player[mId].skillData.id == Define.eSkill.s003_Mantra )
        {
            GameResData.CharaAbilityData tempData = new GameResData.CharaAbilityData();
            tempData.type = Define.eAbilityType.skill;
            tempData.data.effectTurn = turn;
            tempData.data.type = Define.eAbilityType.mantra;
            tempData.data.id = 300;
            tempData.data.effectType = Define.eAbilityEffectType.mantra;
            tempData.data.effectValue = GameResData.player[mId].skillData.param2;

            AbilityStateController.SetState( true, tempData );

            return true;
        }

        return false;
    }

    /// <summary>
    /// Like mantra, but registered with effectTurn -1 and the given count, using its own id and
    /// type. Non-Meikyo skills return false.
    /// </summary>
    public bool SetMeikyoState( int count )
    {
        if (GameResData.player[mId].skillData.id == Define.eSkill.s048_Meikyo)
        {
            GameResData.CharaAbilityData tempData = new GameResData.CharaAbilityData();
            tempData.type = Define.eAbilityType.skill;
            tempData.data.effectTurn = -1;
            tempData.data.count = count;
            tempData.data.id = 28;
            tempData.data.effectType = Define.eAbilityEffectType.meikyo;

            tempData.data.type = Define.eAbilityType.meikyo;

            AbilityStateController.SetState( true, tempData );

            return true;
        }

        return false;
    }

    /// 鼓舞状態としてAbilityStateControllerに登録する。
    /// <return>状態の設定に成功したらtrueを返す。</return>
    public bool SetEncouragedState()
    {
        if( GameResData.player[mId].skillData.id == Define.eSkill.s049_Encouraged )
        {
            GameResData.CharaAbilityData tempData = new GameResData.CharaAbilityData();
            tempData.type = Define.eAbilityType.skill;
            // Registered with effectTurn -1 and no count or effect value, unlike the mantra and
            // meikyo states.
            tempData.data.effectTurn = -1;
            tempData.data.id = 154;
            tempData.data.effectType = Define.eAbilityEffectType.encouraged;
            tempData.data.type = Define.eAbilityType.encouraged;

            AbilityStateController.SetState( true, tempData );

            return true;
        }

        return false;
    }

    /// <summary>
    /// Registered without any skill check, for a duration of `turn` turns (1 by default). The
    /// effect value is 0 unless the guide state is active, in which case it copies the guide's
    /// value at index 1.
    /// </summary>
    public void SetLukeyGirlState(int turn = 1)
    {
        GameResData.CharaAbilityData tempData = new GameResData.CharaAbilityData();
        tempData.type = Define.eAbilityType.skill;
        tempData.data.effectTurn = turn;
        tempData.data.type = Define.eAbilityType.luckyGirl;
        tempData.data.id = 318;
        tempData.data.effectType = Define.eAbilityEffectType.luckyGirl;
        tempData.data.effectValue = 0f;

        bool isGuide = AbilityStateController.IsActiveState( true, Define.eAbilityEffectType.guide );
        if( isGuide == true )
        {
            tempData.data.effectValue = AbilityStateController.GetStateValue( true, Define.eAbilityEffectType.guide, 1 );
        }

        AbilityStateController.SetState( true, tempData );
    }

    /// <summary>
    /// Passes the same flag to five handlers. Each handler does nothing unless its own skill, or
    /// for Sing the premium-sing flag, applies to this character.
    /// </summary>
    public void EnableJobSkillEffect( bool enable )
    {
        EnableOverPowerEffect( enable );
        EnableWarCryEffect( enable ); //戦場の雄叫び
        EnableWaveShockEffect( enable );
        EnableSingEffect( enable );
        EnableArithmeticEffect( enable );
    }

    /// <summary>
    /// Disabling ends the OverPower effect. Enabling rebuilds the lingering effect only while a
    /// strength bonus (strUp above 0) remains.
    /// </summary>
    private void EnableOverPowerEffect( bool enable )
    {
        if( gobjJobSkill == null )
        {
            return;
        }

        int skillId = (int)GameResData.player[mId].skillData.id;

        if( skillId == (int)Define.eSkill.s001_OverPower )
        {
            if( enable == false )
            {
                // 戦場に出ていない時メモリの解放
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
            }
            else
            {
                if( GameResData.player[mId].skillBonus.strUp > 0 )
                {
                    // 戦場に出た時メモリの残ったデータの作り直し
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_001_During_Control", Vector3.zero, Vector3.zero, false, false, false );
                }
            }
        }
    }

    /// <summary>
    /// Works the same way as OverPower, with WarCry's skill id and its own lingering effect name.
    /// </summary>
    private void EnableWarCryEffect( bool enable )
    {
        if( gobjJobSkill == null )
        {
            return;
        }

        int skillId = (int)GameResData.player[mId].skillData.id;

        if( skillId == (int)Define.eSkill.s036_WarCry )
        {
            if( enable == false )
            {
                // 戦場に出ていない時メモリの解放
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
            }
            else
            {
                if( GameResData.player[mId].skillBonus.strUp > 0 )
                {
                    // 戦場に出た時メモリの残ったデータの作り直し
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_036_During_Control", Vector3.zero, Vector3.zero, false, false, false );
                }
            }
        }
    }

    /// <summary>
    /// Acts only for skill id 12. Enabling while mIsSkillAct is set first ends any effect left
    /// over, then starts the down or the stand variant depending on whether the character is down.
    /// </summary>
    private void EnableAlterEgo( bool enable )
    {
        int skillId = (int)GameResData.player[mId].skillData.id;

        if( skillId != 12 )
        {
            return;
        }
        
        if( enable == false )
        {
            // 戦場に出ていない時メモリの解放
            gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
        }
        else
        {
            if( mIsSkillAct == true )
            {
                // 戦場に出た時メモリの残ったデータの作り直し
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
                if( IsDown() == true )
                {
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_012_Under_Down_Control", Vector3.zero, Vector3.zero, false, false, true );
                }
                else
                {
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_012_Under_Stand_Control", Vector3.zero, Vector3.zero, false, false, true );
                }
            }
        }
    }

    /// <summary>
    /// Acts only for skill id 39. Disabling uses the SetAnimEnd overload that takes "Under". When
    /// skillQuest is positive, a value of exactly 1 picks the plain Down or Stand effect and any
    /// higher value picks the "2" variant.
    /// </summary>
    private void EnableShadowAlterEgo( bool enable )
    {
        int skillId = (int)GameResData.player[mId].skillData.id;

        if( skillId != 39 )
        {
            return;
        }
        
        if( enable == false )
        {
            // 戦場に出ていない時メモリの解放
            gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( "Under" );
        }
        else
        {
            if( GameResData.player[mId].skillBonus.skillQuest > 0 )
            {
                // 戦場に出た時メモリの残ったデータの作り直し
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
                if( IsDown() == true )
                {
                    if( GameResData.player[mId].skillBonus.skillQuest == 1 )
                    {
                        gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_039_Under_Down_Control", Vector3.zero, Vector3.zero, false, false, true );
                    }
                    else
                    {
                        gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_039_Under_Down2_Control", Vector3.zero, Vector3.zero, false, false, true );
                    }
                }
                else
                {
                    if( GameResData.player[mId].skillBonus.skillQuest == 1 )
                    {
                        gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_039_Under_Stand_Control", Vector3.zero, Vector3.zero, false, false, true );
                    }
                    else
                    {
                        gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_039_Under_Stand2_Control", Vector3.zero, Vector3.zero, false, false, true );
                    }
                }
            }
        }
    }

    private void EnableSingEffect( bool enable )
    {
        if( gobjJobSkill == null )
        {
            return;
        }

        int skillId = (int)GameResData.player[mId].skillData.id;
        // The premium-sing flag forces id 24, so this effect is handled even when the character's
        // own skill is different.
        if( mIsPlayPremiumSing == true )
        {
            skillId = 24;
        }

        if( skillId == 24 )
        {
            if( enable == false )
            {
                // 戦場に出ていない時メモリの解放
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
            }
            else
            {
                // The sing effect is rebuilt when the skill is acting or the premium sing is
                // playing.
                if( mIsSkillAct == true || mIsPlayPremiumSing == true )
                {
                    // 戦場に出た時メモリの残ったデータの作り直し
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_024_During_Control", Vector3.zero, Vector3.zero, false, false, false );
                }
            }
        }
    }

    private void EnableArithmeticEffect( bool enable )
    {
        if( gobjJobSkill == null )
        {
            return;
        }

        int skillId = (int)GameResData.player[mId].skillData.id;

        if( skillId == (int)Define.eSkill.s026_Arithmetick )
        {
            if( enable == false )
            {
                // 戦場に出ていない時メモリの解放
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
            }
            else
            {
                // The Arithmetick effect is rebuilt only while mIsPlayArithmetic is still set.
                if( mIsPlayArithmetic == true )
                {
                    // 戦場に出た時メモリの残ったデータの作り直し
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_026_During_Control", Vector3.zero, Vector3.zero, false, false, true );
                }
            }
        }
    }

    private void EnableWaveShockEffect( bool enable )
    {
        if( gobjJobSkill == null )
        {
            return;
        }

        int skillId = (int)GameResData.player[mId].skillData.id;

        if( skillId == (int)Define.eSkill.s055_WaveShock )
        {
            if( enable == false )
            {
                // 戦場に出ていない時メモリの解放
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
            }
            else
            {
                // The WaveShock effect is rebuilt only while the waveShock buff is present.
                if( IsSetBuff( Define.eStateEffectId.waveShock ) == true )
                {
                    // 戦場に出た時メモリの残ったデータの作り直し
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_055_During_Control", Vector3.zero, Vector3.zero, false, false, false );
                }
            }
        }
    }

    /// <summary>
    /// Job-specific checks run first and can only veto. Jobs 178 and 107 veto when the ability's
    /// masterId in the current memento category is 91 or 92, or lies in 189–194 inclusive. Job 121
    /// vetoes while mIsPremAbility is set. The skill must then be Continuous and not hidden.
    /// </summary>
    private bool IsSkillContinuous()
    {
        Define.eSkill skillId = GameResData.player[mId].skillData.id;

        // 獣神暗陽
        if( GameResData.player[ mId ].jobId == 178 )
        {
            // アビカテ２はパッシブスキルを確率発動にする（獣玉　闇）
            int mementoType = (int)QuestResData.memento.type;
            int masterId = GameResData.player[mId].abilityData[mementoType].data.masterId;
            if( masterId == 91 ||
                masterId == 92 )
            {
                return false;
            }
        }
        // モグ時空竜騎士
        else if( GameResData.player[ mId ].jobId == 107 )
        {
            // アビカテ２はパッシブスキルを確率発動にする（初期アビ）
            int mementoType = (int)QuestResData.memento.type;
            int masterId = GameResData.player[mId].abilityData[mementoType].data.masterId;
            if( 189 <= masterId && masterId <= 194 )
            {
                return false;
            }
        }
        // 共通鼓舞のフォロースキル発動条件
        else if( GameResData.player[mId].jobId == 121 && mIsPremAbility == true )
        {
            return false;
        }

        if( skillId != Define.eSkill.s009_Continuous )
        {
            return false;
        }

        if( GameResData.player[mId].skillData.isHide == true )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// All four conditions must hold: the memento type is wisdom, the skill is MagicDisturbance, it
    /// is not hidden, and mMagicDisturbance is at least 1.
    /// </summary>
    private bool IsSkillMagicDisturbance()
    {
        Define.eSkill skillId = GameResData.player[mId].skillData.id;

        if( QuestResData.memento.type != Define.eMemento.wisdom )
        {
            return false;
        }

        if( skillId != Define.eSkill.s051_MagicDisturbance )
        {
            return false;
        }

        if( GameResData.player[mId].skillData.isHide == true )
        {
            return false;
        }

        if( mMagicDisturbance < 1 )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Comet fires only when none of these hold: a skipped skill, a null enemy list, sleep, freeze,
    /// or a CometNum of 0. The CometNum comes from the character's ability in the current memento
    /// category.
    /// </summary>
    private bool IsSkillComet()
    {
        Define.eSkill skillId = GameResData.player[mId].skillData.id;

        if( skillId != Define.eSkill.s044_Comet )
        {
            return false;
        }

        // スキルをスキップしているので発動しない
        if( mIsSkillSkip == true )
        {
            return false;
        }

        // 敵数が0の場合は発動しない
        if( BattleCommon.GetEnemyObjects() == null )
        {
            return false;
        }

        if( IsSetBuff( Define.eStateEffectId.sleep ) == true )
        {
            return false;
        }
        if( IsSetBuff( Define.eStateEffectId.freeze ) == true )
        {
            return false;
        }

        //このキャラクターの記憶カテゴリのアビリティ取得
        int mementoType = (int)QuestResData.memento.type;
        int abilityMasterId = GameResData.player[ mId ].abilityData[ mementoType ].masterId;
        //このアビリティの隕石ストックボーナス取得
        int stockBouns = MasterData.UnitAbilityData[ abilityMasterId ].CometNum;

        // コメットのストック数が1以上なら発動可能
        if( stockBouns == 0 )
        {
            return false;
        }

        return true;
    }

    public bool IsMeikyo()
    {
        // スキルが明鏡止水ではないならここで終了
        if( GameResData.player[mId].skillData.id != Define.eSkill.s048_Meikyo )
        {
            return false;
        }

        // ゲージの必要な割合
        float percent = GameResData.player[mId].skillData.param1 / 100f;

        // ラストアタックな上、ゲージ増加量が参照値以上なら発動
        if(mIsAttackLast == true && gobjBreakGauge.GetComponent<BreakGauge>().GetGaugeNum() >= percent)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs once per reset request, since it clears mIsResetPosition at the end. The move time in
    /// frames is read from the table by mId, so mId must be 0–4. In a chocobo dungeon, the time is
    /// 20 for every slot and the debuff display is hidden.
    /// </summary>
    public void SetStealMove()
    {
        if( mIsResetPosition == false )
        {
            return;
        }

        int[] moveTimes = new int[] { 55, 20, 55, 40, 40 };
        int time = moveTimes[ mId ];
        if( GameResData.questData.isChocoboDungeon == true )
        {
            gobjDebuffController.GetComponent<PlayerCharaDebuffController>().SetActive( false );
            time = 20;
        }
        // The destination is the slot's default position with z set to 0.
        SetCharaMove( new Vector3( PlayerCharaController.charaDefaultPos[ mId, 0 ], PlayerCharaController.charaDefaultPos[ mId, 1 ], 0 ), time );

        mIsResetPosition = false;
    }

    /// <summary>
    /// Starting a sing also clears both down flags. Passing false only clears the sing flag.
    /// </summary>
    public void SetSingStart( bool active )
    {
        mIsSingStart = active;
        if( active == true )
        {
            mIsDown = false;
            mIsMissDown = false;
        }
    }

    /// <summary>
    /// Without isExaNext, the character always leaves the field and plays Out. With it, a character
    /// still flagged as on the sing field returns without leaving. Otherwise LowCharacterUpdate
    /// runs before the exit.
    /// </summary>
    public void SetSingOut( bool isExaNext )
    {
        // 交代歌姫
        if( isExaNext == true )
        {
            // 戦場にいる状態は除く
            if( mIsSingBattleField == true )
            {
                return;
            }
            gobjPlayerController.GetComponent<PlayerCharaController>().LowCharacterUpdate( mId );
        }

        mIsBattleField = false;
        ChangeAnim( EAnim.Out );
        mIsAnimDefault = true;
    }

    /// <summary>
    /// Stage 0 does nothing even while mIsPlayArithmetic is set. Stage 1 counts down and then
    /// starts the motion. Stage 2 waits for the Stand animation, then applies the gauge bonus, ends
    /// the effect and clears all arithmetic flags.
    /// </summary>
    private bool UpdateArithmetic()
    {
        if( mIsPlayArithmetic == false )
        {
            return false;
        }

        if( mJobSkillPlayStat == 1 )
        {
            // deltaTime times 60 counts in 60 fps frames whatever the frame rate, so an
            // mSkillSetCnt of 30 runs out after about half a second.
            mSkillSetCnt -= Time.deltaTime * 60f;
            if( mSkillSetCnt <= 0 )
            {
                mSkillSetCnt = 0;

                SetJobSkillName(true, string.Empty);

                ChangeAnim( EAnim.CAMotion );
                mIsAnimDefault = true;
                // Returning true marks the frame on which the motion starts. Stage 2 never returns
                // true.
                mJobSkillPlayStat = 2;
                return true;
            }
        }
        else if( mJobSkillPlayStat == 2 )
        {
            if( mAnimStat == EAnim.Stand )
            {
                AddGaugeBonus();
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
                mJobSkillPlayStat = 0;
                mIsSkillAct = false;
                mIsSkill = false;
                mIsPlayArithmetic = false;
                mIsPlayArithmeticReq = false;

                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Same countdown as arithmetic, but stage 2 waits for the job-skill effect to stop playing
    /// rather than for the Stand animation.
    /// </summary>
    private bool UpdatePraise()
    {
        if( mJobSkillPlayStat == 0 )
        {
            return false;
        }

        if( mJobSkillPlayStat == 1 )
        {
            mSkillSetCnt -= Time.deltaTime * 60f;
            if( mSkillSetCnt <= 0 )
            {
                mSkillSetCnt = 0;
                int skillId = (int)Define.eSkill.s042_Praise;

                SetJobSkillName(true, string.Empty);

                gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "AbiStart_Com_" + skillId.ToString("000") + "_Control", Vector3.zero, Vector3.zero, false, false, true );

                Vector3 me = this.gameObject.transform.localPosition;
                // z is zeroed so that each praise effect's offset (neighbour position minus own
                // position) lies in the x-y plane. A neighbour id of -1 means no effect is sent
                // that way.
                me.z = 0;

                if( mPraiseBeforeId != -1 )
                {
                    Vector3 before = new Vector3( PlayerCharaController.charaDefaultPos[mPraiseBeforeId, 0], PlayerCharaController.charaDefaultPos[mPraiseBeforeId, 1], 0 );
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_042_Homeru_Control", Vector3.zero, before - me, false, false, true );
                }
                if( mPraiseAfterId != -1 )
                {
                    Vector3 after = new Vector3( PlayerCharaController.charaDefaultPos[mPraiseAfterId, 0], PlayerCharaController.charaDefaultPos[mPraiseAfterId, 1], 0 );
                    gobjJobSkill.GetComponent<JobSkillController>().Set( skillId, "Abi_Com_042_Homeru_Control", Vector3.zero, after - me, false, false, true );
                }

                // The character is hidden while the praise effects play.
                HideChara();
                mIsSkillEnd = true;
                mIsAnimDefault = true;
                mJobSkillPlayStat = 2;
                return true;
            }
        }
        else if( mJobSkillPlayStat == 2 )
        {
            if( gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() == false )
            {
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
                mJobSkillPlayStat = 0;
                mIsSkillAct = false;
                mIsSkill = false;
                mIsPlayArithmetic = false;
                mIsPlayArithmeticReq = false;

                return false;
            }
        }

        return false;
    }

    private bool UpdateCatchOut()
    {
        if( mJobSkillPlayStat == 0 )
        {
            return false;
        }

        if( mJobSkillPlayStat == 1 )
        {
            mSkillSetCnt -= Time.deltaTime * 60f;
            if( mSkillSetCnt <= 0 )
            {
                mSkillSetCnt = 0;
                // The target is cleared, the start effect is shown, and a counter check runs
                // against gobjTargetObject with the JobSkill counter type and a CatchOut attack
                // record.
                SetTarget( null, false );
                int skillId = (int)Define.eSkill.s046_CatchOut;

                SetJobSkillName(true, string.Empty);

                gobjJobSkill.GetComponent<JobSkillController>().Set( 42, "AbiStart_Com_" + skillId.ToString("000") + "_Control", Vector3.zero, Vector3.zero, false, false, true );

                DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
                attackData.skillId = Define.eSkill.s046_CatchOut;
                CounterCheck( gobjTargetObject, Enemy.eCounterType.JobSkill, attackData );

                HideChara();
                mIsSkillEnd = true;
                mIsAnimDefault = true;
                mJobSkillPlayStat = 2;

                return true;
            }
        }
        else if( mJobSkillPlayStat == 2 )
        {
            if( gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() == false )
            {
                gobjJobSkill.GetComponent<JobSkillController>().SetAnimEnd( true );
                mJobSkillPlayStat = 0;
                mIsSkillAct = false;
                mIsSkill = false;

                // Stage 2 ends the effect and clears only the acting and skill flags.
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Stage 1 counts down and starts the motion. Stage 2 waits for Stand, spins the slot, and
    /// branches on the result stored in mJobSkillType: 3 goes to stage 3, 4 and 6 to stage 4, and
    /// any other result to stage 5. Each of those stages waits for the effect to end and then
    /// returns to 0.
    /// </summary>
    private bool UpdateSlot()
    {
        if( mIsPlaySlot == false )
        {
            return false;
        }

        if( mJobSkillPlayStat == 1 )
        {
            mSkillSetCnt -= Time.deltaTime * 60f;
            if( mSkillSetCnt <= 0 )
            {
                mSkillSetCnt = 0;

                SetJobSkillName(true, string.Empty);

                ChangeAnim( EAnim.CAMotion );
                mIsAnimDefault = true;
                mIsUpdateHumbaver = false;
                mJobSkillPlayStat = 2;
                return true;
            }
        }
        else if( mJobSkillPlayStat == 2 )
        {
            if( mAnimStat == EAnim.Stand )
            {
                SetSlot();
                if( mJobSkillType == 3 )
                {
                    mJobSkillPlayStat = 3;
                }
                else if( mJobSkillType == 4 || mJobSkillType == 6 )
                {
                    mJobSkillPlayStat = 4;
                }
                else
                {
                    mJobSkillPlayStat = 5;
                }
                return true;
            }
        }
        else if( mJobSkillPlayStat == 3 )
        {
            if( gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() == false )
            {
                // Result 3 hands over to a shared ability. It sets the skip flag and starts the CA
                // sequence at init. Unlike stages 4 and 5, it does not set mIsSkillEnd.
                gobjPlayerController.GetComponent<PlayerCharaController>().PlayShareAbility( mId );
                // スキップをTRUEに切り替える
                mIsSkillSkip = true;

                mIsCaPlay = true;
                mCaStatus = eAbilityState.init;

                mJobSkillPlayStat = 0;
            }
        }
        else if( mJobSkillPlayStat == 4 )
        {
            if( gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() == false )
            {
                // Results 4 and 6 register the lucky-girl state for one turn. Result 6 also
                // updates the belt.
                SetLukeyGirlState();
                mJobSkillPlayStat = 0;
                mIsSkillEnd = true;
                if( mJobSkillType == 6 )
                {
                    UpdateHumbaverBelt();
                    mIsUpdateHumbaver = false;
                }
            }
        }
        else if( mJobSkillPlayStat == 5 )
        {
            if( gobjJobSkill.GetComponent<JobSkillController>().IsPlaying() == false )
            {
                mIsSkillEnd = true;
                mJobSkillPlayStat = 0;
                // Among the stage-5 results, only 1 and 2 update the belt.
                if( mJobSkillType == 1 || mJobSkillType == 2 )
                {
                    UpdateHumbaverBelt();
                    mIsUpdateHumbaver = false;
                }
            }
        }

        return false;
    }

    private void SetSlot()
    {
        int slotId = GetSlotId();
        // param defaults to 1.0 when the slot id has no master entry.
        float param = 1.0f;
        if( MasterData.UnitSlotData.ContainsKey( slotId ) == true )
        {
            param = MasterData.UnitSlotData[ slotId ].Param;
        }

        int width = 140;
        int height = 60;

        switch( (eSlotSet)slotId )
        {
            case eSlotSet.SevenFlash:
            {
                SetSlotDamage( (eSlotSet)slotId );
                break;
            }
            case eSlotSet.ToySoldier:
            {
                SetSlotDamage( (eSlotSet)slotId );
                break;
            }
            case eSlotSet.RandomSummon:
            {
                // The summon multiplier is a tenth of param, so a param of 15 gives 1.5.
                QuestResData.partyBonus.slotSummonMul = param / 10f;
                break;
            }
            case eSlotSet.LuckyGirl:
            {
                QuestResData.partyBonus.skillCritical = true;
                break;
            }
            case eSlotSet.MoogleDance:
            {
                // The value is the full max HP, raised by healRate percent when that is positive.
                // Max HP 1000 with a healRate of 20 gives 1200.
                mDamageParam[0].damage = HpController.GetMaxHp();
                
                // 体力増加スキル
                if( GameResData.player[mId].mementoParam.healRate > 0 )
                {
                    mDamageParam[0].damage = (int)( mDamageParam[0].damage * ( 1f + ( GameResData.player[mId].mementoParam.healRate / 100f ) ) );
                }
                break;
            }
            case eSlotSet.Fever:
            {
                // Fever sets the fever offset, reuses the SevenFlash damage and turns on skill
                // criticals.
                mSlotFeverOfs = 1;
                SetSlotDamage( eSlotSet.SevenFlash );
                QuestResData.partyBonus.skillCritical = true;
                break;
            }
            case eSlotSet.Joker:
            {
                break;
            }
            case eSlotSet.Rabbit:
            {
                // The value is param percent of max HP, then healRate applies as for MoogleDance.
                // Max HP 1000 with param 30 gives 300, or 360 at a healRate of 20. Rabbit also
                // widens the message window to 180 by 90.
                mDamageParam[0].damage = HpController.GetMaxHp() * ( param / 100f );
                
                // 体力増加スキル
                if( GameResData.player[mId].mementoParam.healRate > 0 )
                {
                    mDamageParam[0].damage = (int)( mDamageParam[0].damage * ( 1f + ( GameResData.player[mId].mementoParam.healRate / 100f ) ) );
                }
                width = 180;
                height = 90;
                break;
            }
        }
        // Slot id 3 shows no message. Every other id reads its name straight from UnitSlotData.
        if( slotId != 3 )
        {
            MsgWindow.SetMessage( MasterData.UnitSlotData[ slotId ].Name, MsgWindow.ePriority.jobSkill, true, width, height );
        }

        // mJobSkillType keeps the id before any reroll, so UpdateSlot still branches on 8. For id
        // 8, Random.Range(1, 7) picks 1–6 and the "_02" effect for that id is used. A roll of 4
        // gives "AbiStart_Com_034_04_02_Control", and the "00" format pads 5 to "05".
        mJobSkillType = slotId;
        string jobSkillName = "AbiStart_Com_034_" + slotId.ToString( "00" ) + "_01_Control";
        if( slotId == 8 )
        {
            slotId = Random.Range( 1, 7 );
            jobSkillName = "AbiStart_Com_034_" + slotId.ToString( "00" ) + "_02_Control";
        }
        gobjJobSkill.GetComponent<JobSkillController>().Set( (int)Define.eSkill.s034_Slot, jobSkillName, Vector3.zero, Vector3.zero, false, false, false );
        // skillPlayCnt goes up by one for each spin.
        GameResData.player[mId].skillBonus.skillPlayCnt++;
    }
}
