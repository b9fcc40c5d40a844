/*
 * Works out and applies the damage and effects of a player character's job skills: slot, blue
 * magic, preparations, jump, shelling and fast boost. Most damaging skills follow one path: they
 * build a synthetic CharaAbilityData whose effectValue comes from the character's stats and
 * bonuses, pass it to DamageController.CalcAbilityValue for each target, and store the result in
 * mDamageParam. The damage is then applied with Enemy.SetDamageFast, followed by CounterCheck, and
 * the applied amount is added to QuestResData.exaTurnData.skill_damage. In multiplayer, per-target
 * damage is also sent through AddHateDamage. Jump differs: it changes strRate, the damage limit
 * and the fly state before CalcDamageNum, then puts them back afterwards.
 */
using UnityEngine;
using System.Collections.Generic;


public partial class PlayerChara : MonoBehaviour
{
    // スロットダメージ設定
    void SetSlotDamage(eSlotSet slotId)
    {
        //ダメージ計算
        float effectValue;
        // The base effect value comes from the slot master entry for this slot id, and falls back
        // to 100 when no entry exists.
        if (MasterData.UnitSlotData.ContainsKey((int)slotId))
        {
            effectValue = MasterData.UnitSlotData[(int)slotId].Param;
        }
        else
        {
            effectValue = 100.0f;
        }
        // The premium table replaces the value only when the guide state is active and the premium
        // table has this slot id.
        if( (MasterData.UnitPremiumSlotData.ContainsKey( (int)slotId ) ) && (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guide)) )
        {
            effectValue = MasterData.UnitPremiumSlotData[(int)slotId].Param;
        }

        // フィーバータイム効果適用
        if (mSlotFeverOfs > 0 && MasterData.UnitSlotData.ContainsKey(6))
        {
            // During fever, master entry 6 gives a percentage multiplier. For example, a Param of
            // 150 becomes ×1.5, while 100 or less gives 1 or below and is ignored, so fever never
            // lowers the value.
            float baiRitu = MasterData.UnitSlotData[6].Param;
            if(AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guide) )
            {
                baiRitu = MasterData.UnitPremiumSlotData[6].Param;
            }

            baiRitu /= 100;
            if (baiRitu > 1)
            {
                effectValue *= baiRitu;
            }
        }

        BattleCharaCommon common = gameObject.GetComponent<BattleCharaCommon>();
        GameResData.CharaStatus status = common.GetStatus();
        float rate = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.luk);
        // Luck is the sum of the base stat, the luck buff, the memento bonus and the premium party
        // bonus.
        float luck = (status.luck + status.luckBuffNum + status.mementoParam.luk + QuestResData.partyBonus.premStatus.luk);
        float plusGysaParam = QuestResData.partyBonus.gysahlParam[4];
        // The leader-skill result for luck is scaled by gysahlParam[4], then by the luk job-skill
        // rate, and half of it is added. For example, a base of 100 with plus 40 and rate 1.0
        // gives 100 + 20 = 120.
        float plus = LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo005_LukUp, luck);
        plus *= plusGysaParam;
        // The ability is built in place rather than taken from an equipped ability; its type is
        // set to max.
        GameResData.CharaAbilityData fakeAbility = new GameResData.CharaAbilityData();
        fakeAbility.data.attackType = Define.eAbilityAttackType.slot;
        fakeAbility.data.effectType = Define.eAbilityEffectType.damage;
        fakeAbility.data.effectArea = 0;
        fakeAbility.data.effectRate = 100;
        fakeAbility.data.effectValue = effectValue + ((plus * rate) / 2);
        // The multi-target skills here set mNowAttackType to 1, and the single-target paths set it
        // to 0.
        mNowAttackType = 1;
        fakeAbility.type = Define.eAbilityType.max;
        // SevenFlash uses damageType 1; every other slot result uses 0.
        if (slotId == eSlotSet.SevenFlash)
        {
            fakeAbility.data.damageType = 1;
        }
        else
        {
            fakeAbility.data.damageType = 0;
        }

        GameObject[] enemyObjects = BattleCommon.GetEnemyObjects(false);
        // With no enemies the method returns before any damage is applied and before skill_damage
        // is updated.
        if (enemyObjects == null) return;

        int nIdx = 0;
        int inGameDamageSum = 0;
        foreach (GameObject enemy in enemyObjects)
        {
            // The break gauge reading, divided by 100, is passed as a multiplier; a reading of 150
            // gives 1.5.
            DamageController.DamageData damageData = DamageController.CalcAbilityValue(fakeAbility, gameObject, enemy, BreakGauge.GetBreakGaugeNum(false) / 100);
            int breakGaugeVal = (int) BreakGauge.GetBreakGaugeNum(true);
            // While fever is active and the gauge reads exactly 777, the calculated damage for
            // every enemy is replaced by 7777.
            if (mSlotFeverOfs > 0 && breakGaugeVal == 777) damageData.damageNum = 7777;

            // ゲーム内に表示するための、ダメージデータ作製
            DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
            attackData.skillId = Define.eSkill.s034_Slot;

            // mDamageParam slots follow the order of enemyObjects, one slot per enemy.
            mDamageParam[nIdx].damage = damageData.damageNum;
            mDamageParam[nIdx].isCritical = false;
            mDamageParam[nIdx].type = damageData.param;
            // The result is recorded for every enemy, but it is applied and counter-checked only
            // when the calculation reports isDamage.
            if (damageData.isDamage)
            {
                // SetDamageFast returns the damage actually applied, and these values are summed
                // for the turn record.
                inGameDamageSum += enemy.GetComponent<Enemy>().SetDamageFast((int)mDamageParam[nIdx].damage, attackData, mDamageParam[nIdx].type);
                CounterCheck(enemy, Enemy.eCounterType.JobSkill, attackData, damageData);
            }
            ++nIdx;
        }

        if (GameResData.questData.isMulti)
        {
            // The array is sized to the number of enemies processed, so it holds exactly the
            // stored values and is sent to all players.
            int[] dmgs = new int[nIdx];
            for (int i = 0; i < nIdx; ++i)
                dmgs[i] = (int)mDamageParam[i].damage;
            PffMultiPlay.PffmpManager pffmp = PffMultiPlay.PffmpManager.GetPffmpManager();
            pffmp.AddHateDamage(pffmp.myPlayerID, dmgs, PhotonTargets.All);
        }

        QuestResData.exaTurnData.skill_damage += inGameDamageSum;
    }

    // スロットID取得
    int GetSlotId()
    {
        // A gauge reading of 777 forces slot id 6 and skips the weighted roll.
        int breakGaugeVal = (int)BreakGauge.GetBreakGaugeNum(true);
        if (breakGaugeVal == 777)
        {
            return 6;
        }

        // nextSlotRand is the roll, consumed by subtracting each slot's weight in turn.
        int targetValue = QuestResData.resumeBattle.nextSlotRand;
        // The HP percentage picks the weight column. With param1 50 and param2 20, HP at 30% gives
        // target 1 and uses Rate2; below 20% uses Rate3.
        float hpValue = HpController.GetHpRate() * 100;
        int target = 0;
        if (hpValue < GameResData.player[mId].skillData.param2)
        {
            target = 2;
        }
        else if (hpValue < GameResData.player[mId].skillData.param1)
        {
            target = 1;
        }
        else
        {
            target = 0;
        }
        // Keys 1 to Count are read directly, so the slot table must have contiguous ids starting
        // at 1.
        for (int i = 1; i < MasterData.UnitSlotData.Count + 1; ++i)
        {
            m_unit_slot slotData = MasterData.UnitSlotData[i];
            // While guide is active, the weights come from the premium table instead.
            if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.guide))
            {
                slotData = MasterData.UnitPremiumSlotData[i];
            }

            int rote = 0;
            switch (target)
            {
                case 0:
                    rote = slotData.Rate;
                    break;
                case 1:
                    rote = slotData.Rate2;
                    break;
                case 2:
                    rote = slotData.Rate3;
                    break;
            }

            // The support memoria value divided by 10 moves weight from slot 7 to slot 6. For
            // example, a value of 50 gives +5 and −5, and slot 7 is clamped at 0.
            if (i == 6)
            {
                rote += (int)(gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(Define.eSkill.s034_Slot, 0) / 10.0f);
            }
            else if (i == 7)
            {
                rote -= (int)(gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(Define.eSkill.s034_Slot, 0) / 10.0f);
                if (rote < 0) rote = 0;
            }

            // Cumulative pick: a roll of 25 against weights 10 and 20 fails the first (25 ≥ 10),
            // drops to 15, and then returns the second slot's Id.
            if (targetValue < rote)
            {
                return slotData.Id;
            }
            targetValue -= rote;
        }
        // When the roll is not below the total weight, 8 is returned.
        return 8;
    }

    // ブルーマジックを設定
    bool SetBlueMagic()
    {
        // msgId 40 and the zero-padded magic index build the prefab name. For example, skill value
        // 3 gives index 2 and "AbiStart_Com_040_02_Control".
        int msgId = 40;
        ChangeAnim(EAnim.CAMotion);
        mIsAnimDefault = true;
        eSkillBlueMagic tmpSkill = (eSkillBlueMagic)(mSortieNum + 1);
        // When grandTrineId is not -1, it replaces the choice based on mSortieNum; both are
        // shifted by 1 to match the enum.
        if (QuestResData.grandTrineId != -1)
        {
            tmpSkill = (eSkillBlueMagic)(QuestResData.grandTrineId + 1);
        }
        // The master data is keyed by the enum value.
        m_unit_job_skill_bluemagic bmData = MasterData.UnitJobSkillBlueMagicData[(int)tmpSkill];
        BattleCharaCommon common = gameObject.GetComponent<BattleCharaCommon>();
        GameResData.CharaStatus status = common.GetStatus();

        int magicIdx = (int)tmpSkill - 1;
        string animPrefab = "AbiStart_Com_0" + msgId + "_" + magicIdx.ToString("00") + "_Control";
        gobjJobSkill.GetComponent<JobSkillController>().Set(msgId, animPrefab, Vector3.zero, Vector3.zero, false, false, false);
        MsgWindow.SetMessage(bmData.Name, MsgWindow.ePriority.jobSkill);

        //ダメージ計算
        int flyNum = bmData.Fly ? 1 : 0;
        switch (tmpSkill)
        {
            case eSkillBlueMagic.goblinPunch:
                if (IsHumbaverBelt())
                {                
                    // The damaging variants set mIsUpdateHumbaver whenever IsHumbaverBelt is true.
                    mIsUpdateHumbaver = true;
                }
                // Attack is Param percent of the summed atk, memento str and premium str. For
                // example, Param 200 with a total of 500 gives 1000.
                float attackValue = (((float)bmData.Param / 100) * (status.atk + status.mementoParam.str + QuestResData.partyBonus.premStatus.str));//攻撃力合計にドリーマーボーナスを加える

                // 進呈攻撃時の、デバフ効果
                PlayerCharaDebuffController.DebuffData debuff = GetDebuffDataOne(Define.eStateEffectId.praise);
                // An active praise debuff above 100 multiplies attack by param0/100; 150 gives
                // ×1.5.
                if (debuff.isActive && debuff.param0 > 100)
                {
                    attackValue = attackValue * (((float)debuff.param0 / 100));
                }

                float rateSkill = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.str);
                float plusSkill = LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo002_StrUp, attackValue);
                float plusGysaParam = QuestResData.partyBonus.gysahlParam[1];
                // The result of the leader skill, the str job-skill rate and gysahlParam[1] is
                // truncated to an int and becomes the effect value.
                int damageValue = (int)(plusSkill * rateSkill * plusGysaParam);
                SetBlueMagicDamage(damageValue, flyNum);
                if(GameResData.questData.isMulti)
                {
                    PffMultiPlay.PffmpManager pffmp = PffMultiPlay.PffmpManager.GetPffmpManager();
                    // The hate value sent here is damageValue, the input to the calculation, not
                    // mDamageParam's final damage.
                    pffmp.AddHateDamage(pffmp.myPlayerID, new int[1] { damageValue }, PhotonTargets.All);
                }
                break;
            case eSkillBlueMagic.MagicHummer:
            // These two variants deal no damage here; they only pick a target and run a counter
            // check with null damage data.
            case eSkillBlueMagic.GuardOffa:
                SetTarget(null, false, false);
                DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
                attackData.skillId = Define.eSkill.s040_BlueMagic;
                CounterCheck(gobjTargetObject, Enemy.eCounterType.JobSkill, attackData, null);
                break;
            case eSkillBlueMagic.WhiteWind:
                // WhiteWind stores a heal amount in slot 0: HP × Param%. HP 1000 with Param 30
                // gives 300, and a memento healRate of 20 raises it to 360.
                mDamageParam[0].damage = ((float)status.hp *( (float)bmData.Param / 100));
                if (GameResData.player[mId].mementoParam.healRate > 0)
                {
                    mDamageParam[0].damage = (int)(mDamageParam[0].damage * (1 + ((float)GameResData.player[mId].mementoParam.healRate / 100)));
                }
                break;
            case eSkillBlueMagic.TaneCannon:
                if (IsHumbaverBelt())
                {
                    mIsUpdateHumbaver = true;
                }
                // The intUp data raises intelligence by param0 percent whenever param0 is
                // positive, whether or not isActive is set.
                float inteValue = (status.intelligence + status.mementoParam.inte + QuestResData.partyBonus.premStatus.intr);
                PlayerCharaDebuffController.DebuffData debuffIntUp = GetDebuffDataOne(Define.eStateEffectId.intUp);
                if (debuffIntUp.param0 > 0)
                {
                    inteValue = inteValue * (1 + ((float)debuffIntUp.param0 / 100));
                }
                float rateInta = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.inte);
                float plusGysaParam2 = QuestResData.partyBonus.gysahlParam[2];
                float plus2 = LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo003_IntUp, inteValue);
                // The same intUp data is read again, and only when it is active and above 100 does
                // it add a second factor of 1 + param0/100 on the leader-skill result.
                PlayerCharaDebuffController.DebuffData debuffIntUp2 = GetDebuffDataOne(Define.eStateEffectId.intUp);
                float debuffIntUpRate = 1;
                if (debuffIntUp2.isActive && debuffIntUp2.param0 > 100)
                {
                    debuffIntUpRate = 1 + ((float)debuffIntUp2.param0 / 100);
                }
                // Param is added as a flat amount on top of the scaled intelligence term.
                int damageValue2 = bmData.Param + (int)(plus2 * rateInta * plusGysaParam2 * debuffIntUpRate);
                SetBlueMagicDamage(damageValue2, flyNum);
                if (GameResData.questData.isMulti)
                {
                    PffMultiPlay.PffmpManager pffmp = PffMultiPlay.PffmpManager.GetPffmpManager();
                    pffmp.AddHateDamage(pffmp.myPlayerID, new int[1] { damageValue2 }, PhotonTargets.All);
                }
                break;
        }

        // mJobSkillType records which blue magic was used.
        mJobSkillType = (int)tmpSkill;
        float breakGaugeVal = BreakGauge.GetBreakGaugeNum(false);
        int rateVal = (int)(breakGaugeVal / 100);
        // The gauge is truncated to whole hundreds before param3 is added. For example, a reading
        // of 250 gives 200 + param3.
        GameResData.player[mId].skillBonus.skillPlayCnt = (rateVal * 100) + GameResData.player[mId].skillData.param3;

        return true;
    }


    // ブルーマジックダメージ設定
    void SetBlueMagicDamage(float effectValue, int flyNum)
    {
        GameResData.CharaAbilityData fakeAbility = new GameResData.CharaAbilityData();
        // SetTarget runs first so that gobjTargetObject is set before it is used below.
        SetTarget(null, false, false);
        fakeAbility.data.effectValue = effectValue;
        fakeAbility.data.attackType = Define.eAbilityAttackType.skillBlue;
        fakeAbility.data.effectType = Define.eAbilityEffectType.damage;
        fakeAbility.data.effectArea = 0;
        fakeAbility.data.effectRate = 100;
        fakeAbility.data.damageType = 0;
        fakeAbility.type = Define.eAbilityType.max;
        // The fly flag from the caller decides the attrFly used in the damage calculation.
        fakeAbility.data.attrFly = flyNum;
        mNowAttackType = 0;
        // The blue magic hits a single target, using the same break-gauge multiplier as the slot.
        DamageController.DamageData damageData = DamageController.CalcAbilityValue(fakeAbility, gameObject, gobjTargetObject, BreakGauge.GetBreakGaugeNum(false) / 100);
        mDamageParam[0].damage = damageData.damageNum;
        mDamageParam[0].isCritical = false;
        mDamageParam[0].type = damageData.param;

        DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
        attackData.skillId = Define.eSkill.s040_BlueMagic;
        // Only the amount SetDamageFast reports is counted toward skill_damage.
        int inGameDamageVal = gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,attackData, damageData.param);

        QuestResData.exaTurnData.skill_damage += inGameDamageVal;

        CounterCheck(gobjTargetObject, Enemy.eCounterType.JobSkill, attackData, damageData);
    }

    // 準備を設定（防御、爆弾、ブーストなど）
    bool SetPreparation()
    {
        // The message table is indexed by the preparation type, so its order must follow the
        // eSkillPreparation values.
        string[] debugMsg = {
            "バッカスの酒"
            , "守りの薬"
            , "手榴弾"
            , "シャドウフレア"
            , "ドラゴンパワー"
            , "ドレインキッス"
            , "ファイアBOM"
            , "ブリザドBOM"
            , "サンダーBOM"
        };

        // 準備の種別を取得
        int type = (int)GetPreparationType();
        // A type of -1 means there is nothing to prepare, and the method reports failure.
        if (type == -1)
            return false;
        // Damaging preparations need at least one enemy; without one the method fails before any
        // animation or message starts.
        if (type == (int)eSkillPreparation.bomb ||
            type == (int)eSkillPreparation.drainKiss ||
            type == (int)eSkillPreparation.shadowFlare)
        {
            if (BattleCommon.GetEnemyObjects(true) == null)
            {
                return false;
            }
        }

        int msgId = 20;
        ChangeAnim(EAnim.CAMotion);
        mIsAnimDefault = true;
        // The prefab name uses msgId 20 and the zero-padded type, for example
        // "AbiStart_Com_020_03_Control" for type 3.
        string animPrefab = "AbiStart_Com_0" + msgId + "_" + type.ToString("00") + "_Control";
        gobjJobSkill.GetComponent<JobSkillController>().Set(msgId, animPrefab, Vector3.zero, Vector3.zero, false, false, false);
        MsgWindow.SetMessage(debugMsg[type], MsgWindow.ePriority.jobSkill);
        // The effect is applied after the animation and message are queued.
        SetPreparationData(type);

        return true;
    }
    // 準備を設定処理
    void SetPreparationData(int type)
    {
        // This ability template is used only by the state-based preparations: a one-turn skill
        // state with damageType 2.
        GameResData.CharaAbilityData ability = new GameResData.CharaAbilityData();
        ability.type = Define.eAbilityType.skill;
        ability.data.type = Define.eAbilityType.skill;
        ability.data.effectArea = 0;
        ability.data.effectTurn = 1;
        ability.data.damageType = 2;

        m_unit_preparation prepData = new m_unit_preparation();
        // The master entry is keyed by type + 1; if it is missing, a default-constructed entry
        // supplies Param and Coefficient.
        if (MasterData.UnitPreparationData.ContainsKey(type + 1)) prepData = MasterData.UnitPreparationData[type + 1];

        BattleCharaCommon common = gameObject.GetComponent<BattleCharaCommon>();
        GameResData.CharaStatus status = common.GetStatus();
        switch ((eSkillPreparation)type)
        {
            case eSkillPreparation.shadowFlare:
                if (IsHumbaverBelt())
                {
                    mIsUpdateHumbaver = true;
                }

                // 計算
                float rateInta = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.inte);
                // Intelligence sums the base stat, the memento bonus and the premium bonus, and is
                // raised by the intUp percent whenever param0 is positive.
                float inteValue = (status.intelligence + status.mementoParam.inte + QuestResData.partyBonus.premStatus.intr);
                PlayerCharaDebuffController.DebuffData debuffIntDown = GetDebuffDataOne(Define.eStateEffectId.intUp);
                if (debuffIntDown.param0 > 0)
                {
                    inteValue = inteValue * (1 + ((float)debuffIntDown.param0 / 100));
                }
                float plusGysaParam = QuestResData.partyBonus.gysahlParam[2];
                float plus = LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo003_IntUp, inteValue);
                plus *= plusGysaParam;

                PlayerCharaDebuffController.DebuffData debuffPraise = GetDebuffDataOne(Define.eStateEffectId.praise);
                float debuffPraiseRate = 1;
                // An active praise debuff above 100 becomes a plain factor of param0/100.
                if (debuffPraise.isActive && debuffPraise.param0 > 100)
                {
                    debuffPraiseRate = (float)debuffPraise.param0 / 100;
                }
                PlayerCharaDebuffController.DebuffData debuffIntUp = GetDebuffDataOne(Define.eStateEffectId.intUp);
                float debuffIntUpRate = 1;
                if (debuffIntUp.isActive && debuffIntUp.param0 > 100)
                {
                    debuffIntUpRate = 1 + ((float)debuffIntUp.param0 / 100);
                }
                // Damage is Param plus the truncated product of leader-skill intelligence, gysahl,
                // job rate, Coefficient and both debuff factors.
                int damageValue = prepData.Param + (int)(plus * rateInta * prepData.Coefficient * debuffPraiseRate * debuffIntUpRate);
                SetSkillDamage(damageValue, 0);
                break;
            case eSkillPreparation.drainKiss:
                if (IsHumbaverBelt())
                {
                    mIsUpdateHumbaver = true;
                }
                int bomValue = prepData.Param;
                float coefficient = prepData.Coefficient;

                // Drain kiss adds maxHp × Coefficient to Param. For example, Param 100 with maxHp
                // 2000 and Coefficient 0.1 gives 300; a maxHp of 0 or less leaves just Param.
                float hpValue = GameResData.player[mId].maxHp;
                if (hpValue > 0)
                {
                    bomValue += (int)(hpValue * coefficient);
                }
                SetSkillDamage((bomValue), 0);
                break;
            case eSkillPreparation.bomb:
                if (IsHumbaverBelt())
                {
                    mIsUpdateHumbaver = true;
                }

                // 計算
                float rateAgi = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.agi);
                // The bomb scales on agility with gysahlParam[3] and is the only one of these
                // damaging preparations that passes 1 as the second argument to SetSkillDamage.
                float agiValue = (status.agility + status.mementoParam.agi + QuestResData.partyBonus.premStatus.agi);
                float plus2 = LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo004_AgiUp, agiValue);
                float plusGysaParam2 = QuestResData.partyBonus.gysahlParam[3];
                int damageValue2 = prepData.Param + (int)(plus2 * rateAgi * plusGysaParam2 * prepData.Coefficient);
                SetSkillDamage(damageValue2, 1);
                break;
            case eSkillPreparation.dragonPower:
                ability.data.id = 2;
                ability.data.effectValue = GameResData.player[mId].skillData.param4;
                ability.data.effectType = Define.eAbilityEffectType.gauge;
                // Dragon power sets a gauge state worth param4, sets breakRate to 1 + Param/100
                // (for example, 50 gives 1.5), and adds Coefficient to the accumulated
                // dragonPower.
                AbilityStateController.SetState(true, ability);
                QuestResData.partyBonus.breakRate = 1 + ((float)prepData.Param / 100);
                QuestResData.partyBonus.dragonPower += prepData.Coefficient;
                break;
            case eSkillPreparation.defence:
                ability.data.id = 0;
                ability.data.effectValue = prepData.Param;
                ability.data.effectType = Define.eAbilityEffectType.guard;
                // Defence adds a guard state worth Param and sets mCommandSkip.
                AbilityStateController.AddState(true, ability);
                mCommandSkip = true;
                break;
            case eSkillPreparation.bacchus:
                ability.data.id = 1;
                ability.data.effectValue = prepData.Param;
                ability.data.effectType = Define.eAbilityEffectType.power;
                // Bacchus adds a power state worth Param.
                AbilityStateController.AddState(true, ability);
                break;
            case eSkillPreparation.fireBomb:
            case eSkillPreparation.blizBomb:
            case eSkillPreparation.ThunderBomb:
                if (IsHumbaverBelt())
                {
                    mIsUpdateHumbaver = true;
                }
                // The three elemental bombs share one routine that differs only in which element
                // is set.
                SetPreparationBomb((eSkillPreparation)type, prepData);
                break;
        }
        // Both end flags are set for every type, including types with no matching case.
        mIsSkill = true;
        mIsSkillEnd = true;
    }

    // 準備の種類を取得
    eSkillPreparation GetPreparationType()
    {
        // A mutsukiBombId other than -1 fixes the type directly and skips the random pick.
        if (QuestResData.mutsukiBombId != -1)
        {
            return (eSkillPreparation)QuestResData.mutsukiBombId;
        }
        // Only the first four ability slots are checked; each equipped slot adds two candidates.
        bool[] abilityState = new bool[4];
        for (int i = 0; i < 4; ++i)
        {
            abilityState[i] = GameResData.player[mId].abilityData[i].isEquip;
        }

        // Bacchus and defence can be added twice, which doubles their chance. With slots 0 and 1
        // equipped the list is bacchus, bomb, bacchus, shadowFlare, so bacchus has a 1/2 chance.
        List<eSkillPreparation> kindList = new List<eSkillPreparation>();
        if(abilityState[0])
        {
            kindList.Add(eSkillPreparation.bacchus);
            kindList.Add(eSkillPreparation.bomb);
        }
        if(abilityState[1])
        {
            kindList.Add(eSkillPreparation.bacchus);
            kindList.Add(eSkillPreparation.shadowFlare);
        }
        if (abilityState[2])
        {
            kindList.Add(eSkillPreparation.defence);
            kindList.Add(eSkillPreparation.dragonPower);
        }
        if (abilityState[3])
        {
            kindList.Add(eSkillPreparation.defence);
            kindList.Add(eSkillPreparation.drainKiss);
        }
        if(kindList.Count == 0)
        {
            return eSkillPreparation.none;
        }
        // The integer Random.Range excludes its upper bound, so every index in the list can be
        // picked.
        return kindList[Random.Range(0, kindList.Count)];
    }


    // 準備の爆弾を設定
    void SetPreparationBomb(eSkillPreparation id, m_unit_preparation preparationData)
    {
        GameResData.CharaAbilityData fakeAbility = new GameResData.CharaAbilityData();
        // effectValue is set to Param only when an enabled member among the first five players has
        // jobId 338; otherwise it keeps its default.
        for (int i = 0; i < 5; ++i)
        {
            if (!GameResData.player[i].enable) continue;
            if (GameResData.player[i].jobId == 338)
            {
                fakeAbility.data.effectValue = preparationData.Param;
                break;
            }
        }
        fakeAbility.data.attackType = Define.eAbilityAttackType.max;
        fakeAbility.data.effectType = Define.eAbilityEffectType.damage;
        // The bomb uses effectArea 1 and damageType 1, and sets mNowAttackType to 1 like the other
        // multi-target paths.
        fakeAbility.data.effectArea = 1;
        fakeAbility.data.effectRate = 100;
        fakeAbility.data.damageType = 1;
        mNowAttackType = 1;
        fakeAbility.type = Define.eAbilityType.max;

        // Fire, blizzard and thunder set element index 0, 1 and 2 respectively.
        switch (id)
        {
            case eSkillPreparation.fireBomb:
                fakeAbility.data.attr[0] = 1;
                break;
            case eSkillPreparation.blizBomb:
                fakeAbility.data.attr[1] = 1;

                break;
            case eSkillPreparation.ThunderBomb:
                fakeAbility.data.attr[2] = 1;
                break;
        }
        // Damage to every target is handed to SetSkillDamageAll.
        SetSkillDamageAll(fakeAbility, false,false);
    }

    // ジョブスキルIDの判定処理
    public bool IsJobSkill(Define.eSkill skill)
    {
        // The check compares only this player's own skill id.
        if (GameResData.player[mId].skillData.id == skill)
        {
            return true;
        }
        return false;
    }

    // 砲弾発射がほかのキャラで既に使われているかチェック
    bool ShellingEffectCheck()
    {
        // Only players after this one in index order are checked, skipping disabled and downed
        // ones. When several living players have Shelling, only the last of them gets true.
        for (int i = mId + 1; i < 5; ++i)
        {
            if (!GameResData.player[i].enable) continue;
            if (gobjPlayerController.GetComponent<PlayerCharaController>().IsDown(i)) continue;
            if (GameResData.player[i].skillData.id == Define.eSkill.s017_Shelling)
            {
                return false;
            }
        }
        return true;
    }

    // ジャンプダメージ設定
    void SetJumpDamage()
    {
        BattleCharaCommon common = gameObject.GetComponent<BattleCharaCommon>();
        float optNum = common.mOptNum;

        // 攻撃と被攻撃者の情報
        GameResData.player[mId].skillBonus.strRate = GameResData.player[mId].skillData.param0;
        // A blueDragonBlood state adds its effectValue to the temporary strRate.
        GameResData.StateEffect dragonAbility = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.blueDragonBlood);
        if (dragonAbility != null)
        {
            GameResData.player[mId].skillBonus.strRate += (int)dragonAbility.effectValue;
            // When this player is the state's source and the option count is below premium param2,
            // the state is set again with turn + 1 and option + 1.
            if (dragonAbility.effectValue2 == mId)
            {
                if (dragonAbility.option < GameResData.player[mId].premiumData.param2)
                {
                    SetPremiumAbilityState2(dragonAbility.effectType, dragonAbility.effectValue, mId, dragonAbility.turn + 1, 0, dragonAbility.isExtension, -1, dragonAbility.option + 1);
                }
            }
        }

        // The player's own limit is saved, the job-skill limit is used for the calculation, and
        // the saved limit is restored before SetDamageFast.
        int damageLimit = GameResData.player[mId].damageLimit;
        SetJobSkillDamageLimit();

        // 飛行
        int saveFlyBonus = GameResData.player[mId].flyBonus;
        int saveFlyAcesory = GameResData.player[mId].flyAccesory;
        SetFlyStatus(true);
        int weaponId = GameResData.player[mId].equipMainWeapon.id;
        if (weaponId < 1000)
        {
            // Ids below 1000 are combined with kind × 1000; for example, id 84 with kind 1 becomes
            // 1084. The listed ids give one extra fly level.
            weaponId += (GameResData.player[mId].equipMainWeapon.kind * 1000);
        }
        int jumpPlus = 0;
        if (weaponId == 1084 || weaponId == 1085 || weaponId == 1086 || weaponId == 1114 || weaponId == 1115)
        {
            jumpPlus = 1;
        }

        bool isDragonTreasure = IsSetBuff(Define.eStateEffectId.dragonTreasure);
        bool isSalty = AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.fervidBlaser);
        // For a weapon without fly, the bonus is saveFlyBonus + param1 − 1. With fervidBlaser
        // active and no dragonTreasure, it is instead param1 + accessory + the weapon's attrFly.
        // For a weapon with fly, both branches give saveFlyBonus + param1 + jumpPlus.
        if(GameResData.player[mId].equipMainWeapon.attrFly <= 0)
        {
            int flyNum = saveFlyBonus + GameResData.player[mId].skillData.param1 - 1;
            if (isSalty && !isDragonTreasure)
            {
                flyNum = GameResData.player[mId].skillData.param1 + saveFlyAcesory + GameResData.player[mId].equipMainWeapon.attrFly;
            }
            SetFlyBonus(flyNum);
        }else if(isSalty)
        {
            SetFlyBonus(saveFlyBonus + GameResData.player[mId].skillData.param1 + jumpPlus);
        }
        else
        {
            SetFlyBonus(saveFlyBonus + GameResData.player[mId].skillData.param1 + jumpPlus); 
        }

        // ダメージ計算
        DamageController.DamageData damageData;
        // The damage is calculated only while the temporary strRate, limit and fly bonus are in
        // effect.
        damageData = DamageController.CalcDamageNum(gameObject, gobjTargetObject, optNum, true);

        SetFlyBonus(saveFlyBonus);
        SetFlyStatus(false);

        // 攻撃と被攻撃者の情報を戻す
        GameResData.player[mId].skillBonus.strRate = 0;

        // ジャンプ・ダメージ設定
        mDamageParam[0].damage = damageData.damageNum;
        mDamageParam[0].isCritical = damageData.isCritical;
        mDamageParam[0].type = damageData.param;
        DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
        attackData.skillId = Define.eSkill.s013_Jump;

        SetDamageLimit(damageLimit);
        int inGameDamageSum = gobjTargetObject.GetComponent<Enemy>().SetDamageFast(damageData.damageNum,attackData, damageData.param);
        CounterCheck(gobjTargetObject, Enemy.eCounterType.JobSkill, attackData, damageData);

        // Jump ends the skill here and resets mNowAttackType.
        mIsSkillEnd = true;
        mIsSkillAct = false;
        mNowAttackType = 0;

        QuestResData.exaTurnData.skill_damage += inGameDamageSum;
    }

    // ジャンプの取得
    public int GetJumpNum(bool isUpdate = true)
    {
        // A count of zero or less returns 0 and is never decremented below that.
        if (mJumpNum <= 0)
        {
            return 0;
        }

        if (!isUpdate)
        {
            return mJumpNum;
        }

        // The count before the decrement is returned. For example, with mJumpNum 2 the call
        // returns 2 and leaves 1.
        int tmp = mJumpNum;
        --mJumpNum;

        return tmp;
    }

    // ジョブスキルにおけるダメージリミットを設定
    void SetJobSkillDamageLimit()
    {
        int damageLimit = GameResData.player[mId].damageLimit;
        int jobSkillLimit = GameResData.player[mId].skillData.limitBreak;
        // When both limits exceed 9999, the player's excess is added. For example, a skill limit
        // of 15000 and a player limit of 12000 give 17999.
        if (jobSkillLimit > 9999 && damageLimit > 9999)//両方が突破している場合、プレイヤー側が技しか突破していないのはおかしいので仕様を追加
        {
            jobSkillLimit += (damageLimit - 9999);
        }
        // The support memoria value for this skill id is added next.
        jobSkillLimit += gobjPlayerController.GetComponent<PlayerCharaController>().GetSupportMemoriaparam(GameResData.player[mId].skillData.id, 0);     //サポートメモリアの効果追加

        if (jobSkillLimit == 0)//0の場合、システム的に防御力無視扱いになるので
        {
            jobSkillLimit = damageLimit;
        }
        SetDamageLimit(jobSkillLimit);
    }


    // ターン終了時のジョブスキルセット
    public bool SetTurnEndJs()
    {
        // The flag makes this run at most once per setting.
        if (!mIsTurnEndJs)
        {
            return false;
        }
        var arg = new BattleController.ActionArg();


        // A skill action is entered into the battle controller before a Normal action for this
        // player is queued to all players via the server.
        BattleCommon.EntryBattleController(gameObject, null, BattleController.ActionType.skill, 0.0f, arg, true);
        var pffmp = PffMultiPlay.PffmpManager.GetPffmpManager();
        pffmp.AddQueuePlayerB(mId, PffMultiPlay.ePffmpAction.Normal, PhotonTargets.AllViaServer);
        mIsTurnEndJs = false;
        return true;

    }

    // 砲弾発射によるダメージ計算
    void SetShellingDamage()
    {
        // The shelling gauge rate is cleared each time shelling fires.
        QuestResData.shellingGaugeRate = 0;

        GameResData.CharaAbilityData ability = new GameResData.CharaAbilityData();;
        ability.data.attackType = Define.eAbilityAttackType.max;
        ability.data.effectType = Define.eAbilityEffectType.damage;
        ability.data.effectArea = 1;
        ability.data.effectRate = 100;
        ability.data.damageType = 2;
        // param0 is the base value that CalcShellingDamage receives through the ability.
        ability.data.effectValue = GameResData.player[mId].skillData.param0;
        mNowAttackType = 1;
        ability.type = Define.eAbilityType.max;

        int[] damageValue = new int[5];
        // The returned array replaces the one allocated above, and its length decides how many
        // mDamageParam slots are filled.
        damageValue = gobjPlayerController.GetComponent<PlayerCharaController>().CalcShellingDamage(ability);

        // Every slot is stored as a normal, non-critical hit; no SetDamageFast call is made in
        // this method.
        for (int i = 0; i < damageValue.Length; ++i)
        {
            mDamageParam[i].damage = damageValue[i];
            mDamageParam[i].isCritical = false;
            mDamageParam[i].type = DamageController.eDamageResultType.normal;
        }

        GameObject[] gobjEnemys = BattleCommon.GetEnemyObjects(false);
        // Each enemy after the first adds 0.3 to breakShellingRate, plus 0.2 more unless the
        // memento is wisdom. For example, three enemies without wisdom add 1.0.
        for (int i = 0; i < gobjEnemys.Length; ++i)
        {
            if (i >= 1)
            {
                QuestResData.partyBonus.breakShellingRate += 0.3f;
                if (QuestResData.memento.type != Define.eMemento.wisdom)
                {
                    QuestResData.partyBonus.breakShellingRate += 0.2f;
                }
            }
        }
    }

    // 高速詠唱によるダメージ計算
    void SetFastBoostDamage()
    {
        // ランダムで対象を決める
        GameObject[] gobjEnemys = BattleCommon.GetEnemyObjects(true);
        // With no live enemies, nothing is targeted or damaged.
        if (gobjEnemys == null)
        {
            return;
        }
        // 生きている対象の配列
        List<GameObject> alive = new List<GameObject>();
        // Drawing without replacement gives up to three distinct targets; when there are fewer
        // enemies, the leftover slots stay null.
        for (int i = 0; i < gobjEnemys.Length; ++i)
        {
            alive.Add(gobjEnemys[i]);
        }
        // 抽選
        for (int i = 0; i < 3; ++i)
        {
            if (alive.Count > 0)
            {
                int target = Random.Range(0, alive.Count);
                gobjSkillTarget[i] = alive[target];
                alive.RemoveAt(target);
            }
            else
            {
                gobjSkillTarget[i] = null;
            }
        }

        // バンブル亜人判定
        if (IsHumbaverBelt())
        {
            mIsUpdateHumbaver = true;
        }

        BattleCharaCommon common = gameObject.GetComponent<BattleCharaCommon>();
        GameResData.CharaStatus status = common.GetStatus();

        GameResData.CharaAbilityData fakeAbility = new GameResData.CharaAbilityData();

        float strValue = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.atk);
        float plus1 = LeaderSkill.GetCalcParam(Define.eLeaderSkillOut.lo002_StrUp, status.strength + QuestResData.partyBonus.premStatus.str);
        // Attack is the leader-skill result on strength plus premium str, plus the atk state value
        // and memento str.
        float newAtk = plus1 + strValue + status.mementoParam.str;
        float plusGysaParam = QuestResData.partyBonus.gysahlParam[1];
        float rate = PlayerJobSkillBonus.GetSkillRate(PlayerJobSkillBonus.eBonus.str);
        float param = GameResData.player[mId].skillData.param0;

        // 進呈攻撃時の、デバフ効果
        PlayerCharaDebuffController.DebuffData debuff = GetDebuffDataOne(Define.eStateEffectId.praise);
        float debuffRate = 1;
        // An active praise debuff above 100 becomes the factor param0/100.
        if (debuff.isActive && debuff.param0 > 100)
        {
            debuffRate = (float)debuff.param0 / 100;
        }

        float aPlusAtk = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.rarelyLaw);
        float plusAtkRate = 1;
        // A positive rarelyLaw value adds its percentage: 20 gives ×1.2.
        if (aPlusAtk > 0)
        {
            plusAtkRate = 1 + ((float)aPlusAtk / 100);
        }

        float breakGaugeVal = BreakGauge.GetBreakGaugeNum(false);
        // The break gauge is applied here, which is why CalcAbilityValue later gets 1.0. For
        // example, newAtk 1000, param 200, gauge 100 and all other factors 1 give 2000.
        fakeAbility.data.effectValue = (newAtk * rate * (param / 100) * debuffRate * (breakGaugeVal / 100)) * plusGysaParam * plusAtkRate;

        fakeAbility.data.attackType = Define.eAbilityAttackType.max;
        fakeAbility.data.effectType = Define.eAbilityEffectType.damage;
        fakeAbility.data.effectArea = 0;
        fakeAbility.data.effectRate = 100;
        // A param1 of 0 gives damageType 2; otherwise the player's own damageType is used.
        if (GameResData.player[mId].skillData.param1 == 0)
        {
            fakeAbility.data.damageType = 2;
        }
        else
        {
            fakeAbility.data.damageType = (int)GameResData.player[mId].damageType;
        }

        // A party addElement of 0 or more sets that single element, raised by the player's
        // atkAttribute − 1. Otherwise the weapon's eight elements are copied and each non-zero one
        // is raised the same way.
        if (QuestResData.partyBonus.addElement >= 0)
        {
            int index = QuestResData.partyBonus.addElement;
            fakeAbility.data.attr[index] = 1;

            if (GameResData.player[mId].atkAttribute[index] > 0)
            {
                fakeAbility.data.attr[index] += GameResData.player[mId].atkAttribute[index] - 1;
            }
        }
        else
        {
            for (int i = 0; i < 8; ++i)
            {
                fakeAbility.data.attr[i] = GameResData.player[mId].equipMainWeapon.attr[i];
                if (fakeAbility.data.attr[i] > 0)
                {
                    if (GameResData.player[mId].atkAttribute[i] > 0)
                    {
                        fakeAbility.data.attr[i] += GameResData.player[mId].atkAttribute[i] - 1;
                    }
                }
            }
        }

        // 飛行
        if(GameResData.player[mId].equipMainWeapon.attrFly <= 0)
        {
            fakeAbility.data.attrFly = 1 + GameResData.player[mId].flyAccesory;
        }
        else
        {
            fakeAbility.data.attrFly = GameResData.player[mId].flyBonus;
        }

        int isSalty = (int)AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.fervidBlaser);
        // A fervidBlaser value above 1 overrides this with value − 1 + (accessory − weapon fly),
        // where a negative weapon fly is treated as 0 and paired with flyAccesory.
        if (isSalty > 1)
        {
            int addFlyNum = GameResData.player[mId].equipMainWeapon.attrFly;
            int accesoryFlyNum = GameResData.player[mId].flyBonus;
            if(addFlyNum < 0)
            {
                addFlyNum = 0;
                accesoryFlyNum = GameResData.player[mId].flyAccesory;
            }
            fakeAbility.data.attrFly = isSalty - 1 + (accesoryFlyNum - addFlyNum);
        }

        // attrFly is raised to at least 1.
        if (fakeAbility.data.attrFly <= 0)
        {
            fakeAbility.data.attrFly = 1;
        }

        mNowAttackType = 0;
        fakeAbility.type = Define.eAbilityType.max;

        DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
        attackData.skillId = Define.eSkill.s029_FastBoost;
        for (int i = 0; i < 3; ++i)
        {
            DamageController.DamageData damage;

            // Empty slots are filled with a random live enemy, which can repeat an earlier target;
            // the loop stops if none are left.
            if (gobjSkillTarget[i] == null)
            {
                gobjEnemys = BattleCommon.GetEnemyObjects(true);
                if (gobjEnemys == null)
                {
                    break;
                }
                gobjSkillTarget[i] = gobjEnemys[(int)Random.Range(0, gobjEnemys.Length)];
            }
            damage = DamageController.CalcAbilityValue(fakeAbility, gameObject, gobjSkillTarget[i], 1.0f);
            mDamageParam[i].damage = damage.damageNum;
            mDamageParam[i].isCritical = false;
            mDamageParam[i].type = damage.param;

            // Each hit is applied, counted and counter-checked on its own.
            int inGameDamageSum = gobjSkillTarget[i].GetComponent<Enemy>().SetDamageFast(damage.damageNum, attackData, damage.param);

            QuestResData.exaTurnData.skill_damage += inGameDamageSum;
            CounterCheck(gobjSkillTarget[i], Enemy.eCounterType.JobSkill, attackData, damage);
        }

        // The multi-target flag is set and the attack counter is reset so that the three targets
        // can be processed from the start.
        mIsMultiTarget = true;
        mAttackCnt = 0;

        if(GameResData.questData.isMulti)
        {
            // The three stored damages are sent, including any left from an earlier skill if the
            // loop stopped early.
            int[] dmgs = new int[3];
            for (int i = 0; i < 3; ++i)
                dmgs[i] = (int)mDamageParam[i].damage;
            var pffmp = PffMultiPlay.PffmpManager.GetPffmpManager();
            pffmp.AddHateDamage(pffmp.myPlayerID, dmgs, PhotonTargets.All);
        }

    }
}
