/*
 * Applies and removes premium-skill effects for one player character, found by mId in
 * GameResData.player. Most methods follow a start/end pattern: on start they read premiumData
 * parameters or master-table rows and write them into the character's status, ability slots or
 * ability states, and on end they write neutral values back. Several random choices read a stored
 * roll from QuestResData.resumeBattle.premSkillRandomAll and store a fresh roll after use, so a
 * resumed battle can replay the same outcome. The max-HP setters share one formula, and each one
 * rebuilds the total from every HP-raising state, so whichever runs last still gives the full sum.
 */
using UnityEngine;

public partial class PlayerChara : MonoBehaviour
{
    /// <summary>
    /// リメンバー状態の開始/終了をセットします。
    /// </summary>
    /// <param name="start">開始する場合 true 、終了する場合 false。</param>
    /// <param name="isResume">レジュームする場合 true 、しない場合 false。</param>
    /// <param name="isOverwrite">重複設定する場合 true 、しない場合 false。</param>
    void SetRememberState(bool start, bool isResume = false, bool isOverwrite = false)
    {
        // The whole method works only for the one job id checked below; any other job returns at
        // once, so both the start and end paths are skipped.
        int jobId = GameResData.player[mId].jobId;
        if (jobId != 107)
        {
            return;
        }

        if (start)
        {
            // The remember debuff is read up front because the resume path below takes the chosen
            // ability ids from its param0 and param1.
            PlayerCharaDebuffController.DebuffData buff = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().GetDataOne(Define.eStateEffectId.remember);
            if (buff.isActive && !isResume)
            {
                // If remember is already active, it is first ended with isOverwrite set. This
                // restores slots 1 and 2 from enochianAbilityTmp before that array is replaced on
                // the next lines. The clone taken below therefore captures the original abilities,
                // not the ones swapped in last time.
                SetRememberState(false, false, true);
            }

            if (GameResData.player[mId].skillData.id == Define.eSkill.s051_MagicDisturbance)
            {
                GameResData.player[mId].skillData.isHide = false;
            }

            // Only indices 1 and 2 of this array are filled and later read back; 0 and 3 stay
            // null.
            enochianAbilityTmp = new GameResData.CommandAbilityData[4];

            // 詠唱変更の前ストック
            int invocBase = GameResData.player[mId].abilityData[0].invocBase;
            // Slots 0 and 3 are not replaced, but their cast counts are reset to the base value,
            // as on the end path.
            GameResData.player[mId].abilityData[0].invocSet = invocBase;
            GameResData.player[mId].abilityData[0].data.invocCount = invocBase;

            int invocBase2 = GameResData.player[mId].abilityData[3].invocBase;
            GameResData.player[mId].abilityData[3].invocSet = invocBase2;
            GameResData.player[mId].abilityData[3].data.invocCount = invocBase2;

            // Two passes: pass 0 replaces slot 1 using roll index 0, and pass 1 replaces slot 2
            // using roll index 1.
            for (int i = 0; i < 2; i++)
            {
                int changeIndex = 1;
                if (i == 1)
                {
                    changeIndex = 2;
                }

                enochianAbilityTmp[changeIndex] = new GameResData.CommandAbilityData();
                // Keeps a copy of the slot's current data so the end path can put it back.
                enochianAbilityTmp[changeIndex] = GameResData.player[mId].abilityData[changeIndex].data.Clone();

                m_unit_ability unitAbility = null;
                // The default id is used only if neither the roll nor the resume branch assigns
                // one.
                int id = 194;
                if (!isResume)
                {
                    // 詠唱変更
                    m_unit_premium_option option = MasterData.UnitPremiumOption[GameResData.player[mId].cid];
                    // A stored roll in 0 to 99 is compared with cumulative weights from the
                    // character's premium option row. For example, with Param0 30 and Param1 50, a
                    // roll of 45 fails 30 > 45 but passes 80 > 45, so the second id is chosen.
                    int rndNum = QuestResData.resumeBattle.premSkillRandomAll[mId][i];
                    if (i == 0)
                    {
                        if (option.Param0 > rndNum)
                        {
                            id = 189;
                        }
                        else if ((option.Param0 + option.Param1) > rndNum)
                        {
                            id = 190;
                        }
                        else
                        {
                            id = 191;
                        }
                    }
                    else
                    {
                        // Slot 2 uses Param3 and Param4 as its weights, in the same cumulative way
                        // as slot 1.
                        if (option.Param3 > rndNum)
                        {
                            id = 192;
                        }
                        else if ((option.Param3 + option.Param4) > rndNum)
                        {
                            id = 193;
                        }
                        else
                        {
                            id = 194;
                        }
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        // On resume, the ids chosen before are read back from the active remember
                        // debuff instead of being rolled again.
                        id = buff.param0;
                    }
                    else
                    {
                        id = buff.param1;
                    }
                }
                unitAbility = MasterData.UnitAbilityData[id];

                // masterId is written even when no master row is found; the other fields change
                // only when the row exists.
                GameResData.player[mId].abilityData[changeIndex].data.masterId = id;
                if (unitAbility != null)
                {
                    // 詠唱変更あり
                    GameResData.player[mId].abilityData[changeIndex].isSet = true;
                    GameResData.player[mId].abilityData[changeIndex].data.id = unitAbility.EffectGrp;
                    GameResData.player[mId].abilityData[changeIndex].data.name = unitAbility.Name;
                    GameResData.player[mId].abilityData[changeIndex].data.actName = string.Empty;
                    GameResData.player[mId].abilityData[changeIndex].data.type = (Define.eAbilityType)unitAbility.Kind;
                    GameResData.player[mId].abilityData[changeIndex].data.attackType = (Define.eAbilityAttackType)unitAbility.AttackType;
                    GameResData.player[mId].abilityData[changeIndex].data.sorceryType = (Define.eSorceryType)unitAbility.SorceryType;
                    GameResData.player[mId].abilityData[changeIndex].data.invocCount = unitAbility.InvocCount;
                    GameResData.player[mId].abilityData[changeIndex].data.effectValue = unitAbility.EffectParam0;
                    GameResData.player[mId].abilityData[changeIndex].data.effectType = (Define.eAbilityEffectType)unitAbility.EffectKind;
                    GameResData.player[mId].abilityData[changeIndex].data.effectArea = (int)unitAbility.EffectParam1;
                    GameResData.player[mId].abilityData[changeIndex].data.damageType = unitAbility.DamageType;
                    GameResData.player[mId].abilityData[changeIndex].data.damageLimit = unitAbility.DamageLimit;
                    // A new eight-element attribute array is allocated, so the slot does not share
                    // an array with the saved clone.
                    GameResData.player[mId].abilityData[changeIndex].data.attr = new int[8];
                    GameResData.player[mId].abilityData[changeIndex].data.attr[0] = unitAbility.Attr1;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[1] = unitAbility.Attr2;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[2] = unitAbility.Attr3;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[3] = unitAbility.Attr4;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[4] = unitAbility.Attr5;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[5] = unitAbility.Attr6;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[6] = unitAbility.Attr7;
                    GameResData.player[mId].abilityData[changeIndex].data.attr[7] = unitAbility.Attr8;
                    GameResData.player[mId].abilityData[changeIndex].data.counter = unitAbility.Counter;
                    GameResData.player[mId].abilityData[changeIndex].data.effectTurn = (int)unitAbility.EffectParam2;
                    GameResData.player[mId].abilityData[changeIndex].data.effectValue2 = (int)unitAbility.EffectParam3;
                    GameResData.player[mId].abilityData[changeIndex].data.effectRate = unitAbility.EffectRate;

                    // マナフォント
                    int calcInvoc = unitAbility.InvocCount;
                    float bonusRate = 0;
                    // Only the last Manafont entry on the main weapon counts, because each match
                    // overwrites bonusRate, and its param is truncated to an integer.
                    for (int j = 0, max = GameResData.player[mId].equipMainWeapon.mysticAddition.Count; j < max; j++)
                    {
                        GameResData.MysticAdditionData mystic = GameResData.player[mId].equipMainWeapon.mysticAddition[j];
                        if (mystic.type == m_mystic_additional.AdditionalType.Manafont)
                        {
                            bonusRate = (int)mystic.param;
                        }
                    }
                    // Cast count is reduced by that percentage and truncated. For example,
                    // InvocCount 10 with bonus 30 gives (int)(10 × 0.7) = 7.
                    calcInvoc = (int)(calcInvoc * ((100 - bonusRate) / 100));

                    GameResData.player[mId].abilityData[changeIndex].invocSet = calcInvoc;

                    // 魔法攪乱中の詠唱
                    bool isMagicDisturbance = IsSetBuff(Define.eStateEffectId.magicDisturbance);
                    // An active magic-disturbance buff is cleared when a new ability is set, but
                    // not on resume.
                    if (isMagicDisturbance && !isResume)
                    {
                        ResetMagicDisturbance(true);
                    }
                    GameResData.player[mId].abilityData[changeIndex].isReady = false;
                    if (!isResume)
                    {
                        // On a fresh start the slot's counter is set to 5000; on resume the saved
                        // counter is kept.
                        GameResData.player[mId].abilityCnt[changeIndex] = 5000;
                    }
                    // A fresh roll replaces the one just used, for the next activation. This
                    // happens only when a master row was found.
                    QuestResData.resumeBattle.premSkillRandomAll[mId][i] = UnityEngine.Random.Range(0, 100);
                }
            }

            // Slots 0 and 3 get the same counter value as the replaced slots, but only on a fresh
            // start.
            if (!isResume)
            {
                GameResData.player[mId].abilityCnt[0] = 5000;
                GameResData.player[mId].abilityCnt[3] = 5000;
            }
            // The controller is refreshed after every slot has been rewritten, so it sees the
            // final ability data.
            gobjPlayerController.GetComponent<PlayerCharaController>().InitAbilityJobSkill(mId, false, true);
            gobjPlayerController.GetComponent<PlayerCharaController>().SetCommandAbilityPoint(0, false, -1, false, Define.eSorceryType.none);
        }
        else
        {
            // On end, slots 1 and 2 always get their saved data back. Slots 0 and 3 are skipped
            // when isOverwrite is true, so a restart keeps their counters. Otherwise every slot is
            // marked not ready, its counter is zeroed and invocSet goes back to invocBase.
            for (int i = 0; i < 4; i++)
            {
                int idx = i;
                if (idx == 1 || idx == 2)
                {
                    // A saved id of 0 marks the slot as having had no ability, so it is flagged
                    // unset.
                    if (enochianAbilityTmp[idx].id == 0)
                    {
                        GameResData.player[mId].abilityData[idx].isSet = false;
                    }
                    GameResData.player[mId].abilityData[idx].data = enochianAbilityTmp[idx];
                }
                else if (isOverwrite)
                {
                    continue;
                }

                GameResData.player[mId].abilityData[idx].isReady = false;
                GameResData.player[mId].abilityCnt[idx] = 0;
                GameResData.player[mId].abilityData[idx].invocSet = GameResData.player[mId].abilityData[idx].invocBase;
            }
            // 詠唱変更時 invoc 変数退避
            int invocBase = GameResData.player[mId].abilityData[0].invocBase;
            GameResData.player[mId].abilityData[0].invocSet = invocBase;
            GameResData.player[mId].abilityData[0].data.invocCount = invocBase;

            int invocBase2 = GameResData.player[mId].abilityData[3].invocBase;
            GameResData.player[mId].abilityData[3].invocSet = invocBase2;
            GameResData.player[mId].abilityData[3].data.invocCount = invocBase2;

            // start is false here, so the job skill is re-initialised in its non-remember form.
            gobjPlayerController.GetComponent<PlayerCharaController>().InitAbilityJobSkill(mId, start, true);
            gobjPlayerController.GetComponent<PlayerCharaController>().UpdateLowAbility(mId, true);

            // Magic disturbance is cleared on every end, including the overwrite call made from
            // the start path.
            ResetMagicDisturbance(true);
        }
    }

    /// <summary>
    /// プレミアムスキル
    /// 妖精の攻勢を演出再生。
    /// </summary>
    void PlayPremiumFairy()
    {
        // Candidates are this character's premium-skill rows with a SkillId of 1 or more.
        int cid = GameResData.player[mId].cid;
        System.Collections.Generic.List<m_unit_premium_skill> fairyList = new System.Collections.Generic.List<m_unit_premium_skill>();
        foreach (m_unit_premium_skill pSkill in MasterData.UnitPremiumSkill.Values)
        {
            if (pSkill.SkillId < 1)
            {
                continue;
            }
            if (cid != pSkill.Cid)
            {
                continue;
            }
            fairyList.Add(pSkill);
        }

        BattleCommon.StartBattleController();

        // The premium-skill state and flags are set before the animation starts.
        mPremiumSkillState = 4;
        mIsPlayPremiumSkill = true;
        mPlayCaInterrupt = false;

        m_unit_premium_skill fairyData = new m_unit_premium_skill();
        // Weighted pick: the roll is lowered by each row's Rate until it falls below one. With
        // rates 40 and 60, a roll of 55 passes the first row (55 ≥ 40), becomes 15, and picks the
        // second.
        int rndNum = UnityEngine.Random.Range(0, 100);
        for (int i = 0; i < fairyList.Count; i++)
        {
            if (rndNum < fairyList[i].Rate)
            {
                // If no row is picked, fairyData stays as the newly constructed object, and its
                // SkillId and Param2 are used below.
                fairyData = fairyList[i];
                break;
            }
            rndNum -= fairyList[i].Rate;
        }

        string anim = string.Empty;
        // The picked SkillId is written with two digits into the animation name; for example, 3
        // gives "AbiStart_Prem_2691_03_Control".
        anim = "AbiStart_Prem_2691_" + fairyData.SkillId.ToString("00") + "_Control";
        gobjPremiumSkill.
            GetComponent<JobSkillController>().
            Set(100, anim, Vector3.zero, Vector3.zero, false, false, false);

        // The picked row's Param2 is stored in premiumData.param2 for later use.
        GameResData.player[mId].premiumData.param2 = fairyData.Param2;
    }

    /// <summary>
    /// プレミアムスキル
    /// 大天使捜索を演出再生。
    /// </summary>
    void PlayPremiumAngelo()
    {
        // The character id is fixed here, so the list holds that unit's rows and not the current
        // player's.
        int cid = 92;
        System.Collections.Generic.List<m_unit_premium_skill> angeloList = new System.Collections.Generic.List<m_unit_premium_skill>();
        foreach (m_unit_premium_skill pSkill in MasterData.UnitPremiumSkill.Values)
        {
            if (cid != pSkill.Cid)
            {
                continue;
            }
            angeloList.Add(pSkill);
        }

        BattleCommon.StartBattleController();
        HideChara();

        mPremiumSkillState = 4;
        mIsPlayPremiumSkill = true;
        mPlayCaInterrupt = false;

        string anim = string.Empty;

        // Step one uses the row with SkillId 2. Its Param2 is passed as the HP-rate value to the
        // enemy check.
        int nAngeloId = GetAngeloId(2, angeloList);
        int param = angeloList[nAngeloId].Param2;

        bool isMonsterActive = gobjEnemyController.GetComponent<EnemyController>().IsHpRateMonsterActive(param);
        // When the enemy check succeeds, the first animation plays and damage is dealt using the
        // chosen row, then the method ends.
        if (isMonsterActive)
        {
            // HP判断失敗
            anim = "AbiStart_Prem_0441_01_Control";
            gobjPremiumSkill.
                GetComponent<JobSkillController>().
                Set(100, anim, Vector3.zero, Vector3.zero, false, false, false);

            // 該当IDを一時退避
            int premId = GameResData.player[mId].premiumData.master_id;
            int premDamage = GameResData.player[mId].premiumData.damage;

            // The row's id and first damage value are put into premiumData only while
            // SetPremiumSkillDamage(1) runs. They are restored right after, so the player's own
            // premium data is unchanged afterwards.
            GameResData.player[mId].premiumData.master_id = angeloList[nAngeloId].Id;
            GameResData.player[mId].premiumData.damage = angeloList[nAngeloId].DamageNum[0];
            SetPremiumSkillDamage(1);

            // 該当IDを戻す
            GameResData.player[mId].premiumData.master_id = premId;
            GameResData.player[mId].premiumData.damage = premDamage;

            return;
        }

        // HP判断成功
        nAngeloId = GetAngeloId(3, angeloList);
        float param1 = angeloList[nAngeloId].Param2;

        // The HP rate is scaled by 100 to match the percentage. For example, a rate of 0.25 gives
        // 25, which passes a threshold of 30.
        if (HpController.GetHpRate() * 100 <= param1)
        {
            anim = "AbiStart_Prem_0441_02_Control";
            gobjPremiumSkill.
                GetComponent<JobSkillController>().
                Set(100, anim, Vector3.zero, Vector3.zero, false, false, false);

            // In this branch the first damage parameter is overwritten with the row's Param0[0].
            mDamageParam[0].damage = angeloList[nAngeloId].Param0[0];

            return;
        }

        nAngeloId = GetAngeloId(1, angeloList);
        // If neither check passes, the third animation plays with no further changes.
        anim = "AbiStart_Prem_0441_03_Control";
        gobjPremiumSkill.
            GetComponent<JobSkillController>().
            Set(100, anim, Vector3.zero, Vector3.zero, false, false, false);
    }
    /// <summary>
    /// プレミアムスキル
    /// 大天使捜索のリスト内の種類に対応する番号を検索し返します。
    /// </summary>
    /// <param name="skillId">プレミアムスキル種類</param>
    /// <param name="angeloList">大天使リスト</param>
    int GetAngeloId(int skillId, System.Collections.Generic.List<m_unit_premium_skill> angeloList)
    {
        // Linear search for the first row whose SkillId matches.
        for (int i = 0; i < angeloList.Count; i++)
        {
            if (angeloList[i].SkillId == skillId)
            {
                return i;
            }
        }
        // Returns 0 when nothing matches, so callers fall back to the first row of the list.
        return 0;
    }

    void SetAngeloSearch(int resumeTurn = -1)
    {
        // 大天使
        int cid = 92;
        System.Collections.Generic.List<m_unit_premium_skill> angeloList = new System.Collections.Generic.List<m_unit_premium_skill>();
        foreach (m_unit_premium_skill pSkill in MasterData.UnitPremiumSkill.Values)
        {
            if (cid != pSkill.Cid)
            {
                continue;
            }
            angeloList.Add(pSkill);
        }
        // The row with SkillId 1 supplies the effect value in Param0[0] and the default turn count
        // in Param1[0].
        int nAngeloId = GetAngeloId(1, angeloList);
        // A resumeTurn of -1 means a fresh start that uses the table's turn count; any other value
        // is the remaining turns being restored.
        if (resumeTurn == -1)
        {
            SetPremiumAbilityState(Define.eAbilityEffectType.angeloSearch, angeloList[nAngeloId].Param0[0], angeloList[nAngeloId].Param1[0]);
        }
        else
        {
            SetPremiumAbilityState(Define.eAbilityEffectType.angeloSearch, angeloList[nAngeloId].Param0[0], resumeTurn);
        }
    }

    /// <summary>
    /// プレミアムスキル
    /// 妖精のテーブルから取得
    /// </summary>
    /// <param name="skill_id">プレミアムスキルID</param>
    m_unit_premium_skill GetFairyPremiumSkill(int skill_id)
    {
        // index holds the player's cid and is matched against each row's Cid.
        int index = GameResData.player[mId].cid;

        foreach (m_unit_premium_skill pSkill in MasterData.UnitPremiumSkill.Values)
        {
            if (index != pSkill.Cid)
            {
                continue;
            }
            if (skill_id != pSkill.SkillId)
            {
                continue;
            }
            // Returns the first row matching both cid and skill id, in the order the dictionary
            // enumerates them. Returns null when none match.
            return pSkill;
        }
        return null;
    }

    /// <summary>
    /// プレミアムスキル
    /// 旧約創世記再生確率
    /// </summary>
    bool IsPlayViolent()
    {
        int cid = GameResData.player[mId].cid;
        foreach (m_unit_premium_skill pSkill in MasterData.UnitPremiumSkill.Values)
        {
            if (cid != pSkill.Cid)
            {
                continue;
            }

            // mPremSelectId is compared as zero-based: selection 0 matches SkillId 1.
            int num = mPremSelectId + 1;
            if (num != pSkill.SkillId)
            {
                continue;
            }

            // The stored roll is replaced with a fresh one before the comparison, so each call
            // consumes one roll. The roll stays untouched only when no row matches.
            int tmpRnd = QuestResData.resumeBattle.premSkillRandomAll[mId][0];
            QuestResData.resumeBattle.premSkillRandomAll[mId][0] = UnityEngine.Random.Range(0, 100);
            // For example, a Rate of 25 succeeds for stored rolls 0 to 24.
            if (tmpRnd < pSkill.Rate)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// ドラゴンの宝珠
    /// 演出再生。
    /// </summary>
    /// <param name="start">開始する場合は true 、終了する場合は false を指定してください。</param>
    void UpdateDragonTreasure(bool start)
    {
        // 武器
        CharaMgr charaMgr = gobjCharaPosition.GetComponentInChildren<CharaMgr>();
        // The parameter row is fetched on both paths but read only when starting.
        m_unit_premium_skill pSkill = GetCosmosParam();
        if (start)
        {
            // Start swaps in the transition weapon material, sets the added element to 100, sets
            // the damage limit from the row and sets a fixed weapon effect.
            charaMgr.SetWeaponMaterial(matTransMaterial);
            charaMgr.SetWeaponUpdate();

            SetAddElement(100);
            SetPremDamageLimit(pSkill.DamageLimit);
            mStrBasicEffect = "WeaponEffect_00_801";
        }
        else
        {
            CharacterLoader.CharaData data = CharacterLoader.GetData(mId);
            // End restores the weapon material from the loader data, sets the added element to -1
            // and sets the damage limit to 0.
            charaMgr.SetWeaponMaterial(data.weaponMaterial);
            charaMgr.SetWeaponUpdate();

            SetAddElement(-1);
            SetPremDamageLimit(0);

            int wtypeId = GameResData.player[mId].weaponType;
            // The effect name is rebuilt from the weapon type with two digits; for example, type 3
            // gives "WeaponEffect_03_000".
            mStrBasicEffect = "WeaponEffect_" + wtypeId.ToString("00") + "_000";
        }
    }

    /// <summary>
    /// 地水炎風属性の武器を持っている数取得
    /// </summary>
    /// <param name="attr">属性</param>
    /// <returns>戻り値 : int 属性所持数</returns>
    int GetElementWeaponNum(Define.eCharaAttr attr)
    {
        int num = 0;
        // Checks party slots 0 to 4 and skips disabled ones, so the result is between 0 and 5.
        for (int i = 0; i < 5; i++)
        {
            if (GameResData.player[i].enable == false)
            {
                continue;
            }

            // A member counts when their main weapon's value for this attribute index is above 0.
            if (GameResData.player[i].equipMainWeapon.attr[(int)attr] > 0)
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// 地水炎風属性バフ初期化
    /// </summary>
    /// <param name="type">属性(適用外)</param>
    void ResetElementParty(Define.eAbilityEffectType type)
    {
        // Resets every one of the four party-element states except the one passed in; a type
        // outside the four resets all of them.
        if (type != Define.eAbilityEffectType.fireAddParty)
        {
            AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.fireAddParty, true);
        }
        if (type != Define.eAbilityEffectType.darkAddParty)
        {
            AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.darkAddParty, true);
        }
        if (type != Define.eAbilityEffectType.saintAddParty)
        {
            AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.saintAddParty, true);
        }
        if (type != Define.eAbilityEffectType.windAddParty)
        {
            AbilityStateController.ResetPremiumState(Define.eAbilityEffectType.windAddParty, true);
        }
    }

    /// <summary>
    /// 大建築
    /// 演出再生。
    /// </summary>
    void Architecture()
    {
        // Adds up the counts of the four architecture states to get how many choices have been
        // made so far.
        int cnt = 0;
        GameResData.StateEffect state = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.architecturePower);
        if (state != null)
        {
            cnt += state.count;
        }

        state = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.architectureWizdom);
        if (state != null)
        {
            cnt += state.count;
        }

        state = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.architecturePrayer);
        if (state != null)
        {
            cnt += state.count;
        }

        state = AbilityStateController.GetActiveAbilityData(true, Define.eAbilityEffectType.architectureDefence);
        if (state != null)
        {
            cnt += state.count;
        }

        // 大建築スキルを選んだ人数が5人ならスルー
        if (cnt >= 5)
        {
            return;
        }

        int memento = (int)QuestResData.memento.type;
        // The effect type is found by adding the memento type to a fixed enum offset, so enum
        // order must line up with the memento values.
        Define.eAbilityEffectType nextType = (Define.eAbilityEffectType)(149 + memento);
        state = AbilityStateController.GetActiveAbilityData(true, nextType);

        int nextCnt = 0;
        if (state != null)
        {
            nextCnt = state.count;
        }
        // The stack count for this memento goes up by one and is capped at 5.
        nextCnt++;
        if (nextCnt > 5)
        {
            nextCnt = 5;
        }

        // The parameter row index is the memento type plus one.
        m_unit_premium_skill pSkill = GetPremiumParam(memento + 1);
        GameResData.CharaAbilityData data = new GameResData.CharaAbilityData();
        data.type = Define.eAbilityType.premium;
        data.data.type = Define.eAbilityType.premium;
        data.data.effectArea = 0;
        data.data.effectTurn = GameResData.player[mId].premiumData.param1;
        data.data.count = nextCnt;
        data.data.id = GameResData.player[mId].jobId;
        data.data.effectType = nextType;
        // The effect value grows with the stack count; for example, Param0[0] of 10 at count 3
        // gives 30.
        data.data.effectValue = pSkill.Param0[0] * nextCnt;
        // From count 3 on, the row's Param2 is added as a second value.
        if (nextCnt >= 3)
        {
            data.data.effectValue2 = pSkill.Param2;

            // 最大HP変化
            if (QuestResData.memento.type == Define.eMemento.defence && nextCnt == 3)
            {
                float fManaOverflowRate = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.forceOfMore);
                float fMemoryRate = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.omnislash);
                // Values above 100 have 100 taken off, so only the part above 100 is added. A
                // leader-skill rate of 1 or less counts as 0.
                if (fMemoryRate > 100f)
                {
                    fMemoryRate -= 100f;
                }
                float lsParam = LeaderSkill.GetRate(Define.eLeaderSkillOut.lo089_HpUpAndBuff);
                if (lsParam <= 1.0f)
                {
                    lsParam = 0.0f;
                }
                HpController.UpdateHpMax(pSkill.Param2 + fManaOverflowRate + fMemoryRate + lsParam, true);
            }
        }
        else
        {
            data.data.effectValue2 = 0;
        }

        // The state is applied with the memento type as its last argument.
        AbilityStateController.SetState(true, data, -1, false, memento);
    }

	/// <summary>
	/// カオスデバフ
	/// </summary>
    public void SetChaosDebuff()
    {
        // Each of the two branches below runs for one specific job id; other jobs do nothing.
        if (GameResData.player[mId].jobId == 334)
        {
            GameObject[] targetObjs = BattleCommon.GetEnemyObjects(true);
            if (targetObjs == null)
            {
                return;
            }

            for (int i = 0; i < targetObjs.Length; i++)
            {
                // Each enemy uses the stored roll at its own index, so the roll array needs at
                // least as many entries as there are enemies.
                int rndNum = QuestResData.resumeBattle.premSkillRandomAll[mId][i];
                int type = -1;
                m_unit_premium_debuff pDebuff = new m_unit_premium_debuff();
                // Debuff rows are read by keys from 1 to Count. The roll is lowered by each Rate
                // until it reaches 0 or less, and the type is the zero-based index of that row.
                // For example, a roll of 30 with rates 20 and 40 gives 10, then -30, so type 1 is
                // chosen.
                for (int j = 0; j < MasterData.UnitPremiumDebuff.Count; j++)
                {
                    pDebuff = MasterData.UnitPremiumDebuff[j + 1];
                    rndNum -= pDebuff.Rate;
                    if (rndNum <= 0)
                    {
                        type = j;
                        break;
                    }
                }

                bool isSet = false;
                // Types 0 to 2 apply silence, paralysis or stop, and only these report isSet. Type
                // 3 poisons, type 4 kills, and type -1 (no row reached) does nothing.
                switch (type)
                {
                    case 0:
                        isSet = targetObjs[i].GetComponent<Enemy>().SetParamDown(EnemyDebuffIcon.eType.Silence, pDebuff.Turn, 0, 0, 0);
                        break;
                    case 1:
                        isSet = targetObjs[i].GetComponent<Enemy>().SetParamDown(EnemyDebuffIcon.eType.Paralysis, pDebuff.Turn, 0, 0, 0);
                        break;
                    case 2:
                        // The fast stop is called before the stop debuff is applied.
                        targetObjs[i].GetComponent<Enemy>().SetStopFast();
                        isSet = targetObjs[i].GetComponent<Enemy>().SetParamDown(EnemyDebuffIcon.eType.Stop, pDebuff.Turn, 0, 0, 0);
                        break;
                    case 3:
                        float targetHp = targetObjs[i].GetComponent<BattleCharaCommon>().GetStatus().maxHp;
                        float calHp = pDebuff.Param;
                        // Poison damage is a percentage of the enemy's max HP, capped at the row's
                        // Limit. For example, 20000 HP at 5 gives 1000, which is cut to the Limit
                        // if that is smaller.
                        int poison = (int)(targetHp * (calHp / 100));
                        if (poison > pDebuff.Limit)
                        {
                            poison = pDebuff.Limit;
                        }
                        SetPoisonBuff(targetObjs[i], pDebuff.Turn, poison, 0, true);
                        break;
                    case 4:
                        targetObjs[i].GetComponentInChildren<Enemy>().SetDeathFast();
                        targetObjs[i].GetComponent<Enemy>().SetDeath();
                        break;
                }

                if (isSet)
                {
                    // Runs only after a silence, paralysis or stop debuff was applied.
                    CheckMoruboruHood();
                }
                // A fresh roll replaces the used one, for this enemy index.
                QuestResData.resumeBattle.premSkillRandomAll[mId][i] = UnityEngine.Random.Range(0, 100);
            }
        }
        else if (GameResData.player[mId].jobId == 439)
        {
            m_unit_premium_skill pSkill = GetCosmosParam();

            GameObject[] targetObjs = BattleCommon.GetEnemyObjects(true);
            if (targetObjs == null)
            {
                return;
            }

            for (int i = 0; i < targetObjs.Length; i++)
            {
                // SetTargetParamDown takes no target argument, so the target field is set before
                // each call. Afterwards it is left pointing at the last enemy.
                gobjTargetObject = targetObjs[i];
                SetTargetParamDown(
                    EnemyDebuffIcon.eType.ReceiveUp,
                    pSkill.Param2,
                    pSkill.Rate);
            }
        }
    }

    /// <summary>
    /// プレミアム
    /// アリア
    /// プレミアムスキル解除。
    /// </summary>
    public void ResetTurnPremium()
    {
        mIsPlayTurnPremium = false;
    }

    /// <summary>
    /// プレミアム
    /// アリア
    /// アリア解除。
    /// </summary>
    public void ResetAria()
    {
        // Applies only to the one job id checked; any other job does nothing.
        if (GameResData.player[mId].jobId != 313)
        {
            return;
        }

        // Clears the sing state for this player and also turns off the per-turn premium flag,
        // which ResetTurnPremium clears on its own.
        AbilityStateController.ResetPremiumSingState(mId);
        mIsPlayTurnPremium = false;
    }

    /// <summary>
    /// プレミアムスキルID保存　状態異常付加用
    /// </summary>
    /// <param name="type">プレミアムスキル内容</param>
    /// <param name="isExtension">バフ重ねがけ</param>
    /// <param name="turn">上書きするターン数。-1 ならスキル情報 param1 のターン</param>
    void SetPremiumStateEx(Define.eAbilityEffectType type, bool isExtension = false, int turn = -1)
    {
        GameResData.CharaAbilityData data = new GameResData.CharaAbilityData();
        data.type = Define.eAbilityType.premium;
        data.data.type = Define.eAbilityType.premium;
        data.data.id = GameResData.player[mId].jobId;
        data.data.effectType = type;
        // The value, turn count and second value come from premiumData param0, param1 and param2,
        // and effectArea is 1.
        data.data.effectValue = GameResData.player[mId].premiumData.param0;
        data.data.effectTurn = GameResData.player[mId].premiumData.param1;
        // A turn of -1 keeps param1; any other value replaces the turn count.
        if (turn != -1)
        {
            // ターンを上書き
            data.data.effectTurn = turn;
        }
        data.data.effectValue2 = GameResData.player[mId].premiumData.param2;
        data.data.effectArea = 1;
        gobjPlayerController.GetComponent<PlayerCharaController>().SetAbilityStateAll(data, mId, isExtension, mId, -1);

        // Only aria sets the per-turn flag and asks the controller to reset its aria handling.
        if (type == Define.eAbilityEffectType.aria)
        {
            mIsPlayTurnPremium = true;
            // アリア：ターン開始時スキル発動
            gobjPlayerController.GetComponent<PlayerCharaController>().ResetAria(mId);
        }
    }

    // バトルアビリティ処理
    // ボタン技
    public void SetButigireAbility(int playId, int msg)
    {
        // Stores the message count, then plays the animation for this step.
        mPremMsgCnt = msg;
        // The animation index is playId plus one, with two digits: playId 0 gives "..._01_...".
        string anim = "AbiStart_Prem_0521_" + (playId + 1).ToString("00") + "_Control";
        gobjPremiumSkill.
            GetComponent<JobSkillController>().
            Set(100, anim, Vector3.zero, Vector3.zero, false, false, false);
    }

    /// <summary>
    /// プレミアムスキル
    /// ボタン演出が終わったら起動
    /// </summary>
    public void SetButigireAbilityEnd(bool isSuccess)
    {
        // Success plays animation 07 and failure plays 08.
        string anim = "AbiStart_Prem_0521_07_Control";
        if (!isSuccess)
        {
            anim = "AbiStart_Prem_0521_08_Control";
        }

        gobjPremiumSkill.
            GetComponent<JobSkillController>().
            Set(100, anim, Vector3.zero, Vector3.zero, false, false, false);

        SetPremiumAbilityState(Define.eAbilityEffectType.butigire, 1, 1);
        // The damage index is 0 on success and 1 on failure, aimed at the current target field.
        SetPremiumSkillDamage((isSuccess) ? 0 : 1, gobjTargetObject);

        // 成否音をキャンセル
        SoundDrv.StopSe("se2361");
    }

    /// <summary>
    /// デバフによってシング延長が起こったら残ターンに加算
    /// </summary>
    /// <param name="turn">最大延長ターン数</param>
    public void AddBuffTurn(int turn)
    {
        // The same number of turns is added to the sing state and to the debuff controller.
        AddSingTurn(turn);
        gobjDebuffController.GetComponent<PlayerCharaDebuffController>().AddBuffTurn(turn);
    }

    /// <summary>
    /// プレミアム
    /// 力の溢れだし
    /// 倍率の計算とステート挿入。
    /// </summary>
    /// <param name="nowHpUpdate">HPを最大HPに変更する場合 true 、しない場合 false。</param>
    void SetForceOfMoreParam(bool nowHpUpdate = true)
    {
        // The rate is param0 times the party bonus; for example, 20 × 2 gives 40. The bonus is
        // also passed to the state.
        float rate = GameResData.player[mId].premiumData.param0 * QuestResData.partyBonus.forceOfMore;
        SetPremiumAbilityState(Define.eAbilityEffectType.forceOfMore, rate, GameResData.player[mId].premiumData.param1, QuestResData.partyBonus.forceOfMore);

        // omnislash本来の効果
        float omnislashRate = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.omnislash);
        if (omnislashRate > 100f)
        {
            omnislashRate -= 100f;
        }
        float nowState = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.architectureDefence, 1);
        if (nowState > 100f)
        {
            nowState -= 100f;
        }
        float lsHp = LeaderSkill.GetRate(Define.eLeaderSkillOut.lo089_HpUpAndBuff);
        if (lsHp <= 1.0f)
        {
            lsHp = 0.0f;
        }
        // Max HP percentage is 100 plus every HP-raising part. For example, 40 + 100 + 10 + 0 + 0
        // gives 150.
        HpController.UpdateHpMax(rate + 100f + nowState + omnislashRate + lsHp, nowHpUpdate);
    }

    /// <summary>
    /// プレミアム
    /// 慢心
    /// 倍率の計算とステート挿入。
    /// </summary>
    /// <param name="nowHpUpdate">HPを最大HPに変更する場合 true 、しない場合 false。</param>
    void SetOmnislashHp(bool nowHpUpdate = true)
    {
        m_unit_premium_skill pSkill = GetCosmosParam();
        // Uses the row's Param0[0] as its own share of the HP increase, and reads the other states
        // in the same way as SetForceOfMoreParam.
        float maxHpUp = pSkill.Param0[0];
        // 本来の最大HP
        float maxHpState = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.forceOfMore);
        if (maxHpState > 100f)
        {
            maxHpState -= 100f;
        }

        float nowState = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.architectureDefence, 1);
        if (nowState > 100f)
        {
            nowState -= 100f;
        }
        float lsHp = LeaderSkill.GetRate(Define.eLeaderSkillOut.lo089_HpUpAndBuff);
        if (lsHp <= 1.0f)
        {
            lsHp = 0.0f;
        }
        HpController.UpdateHpMax(maxHpUp + 100f + maxHpState + nowState + lsHp, nowHpUpdate);
    }

    /// <summary>
	/// リーダースキル
	/// HP増加、力、体、魔、抵抗補正
	/// </summary>
	/// <param name="nowHpUpdate">HPを最大HPに変更する場合 true 、しない場合 false。</param>
	public void SetLsHpAndBuff(bool nowHpUpdate = true)
	{
		// Adds the leader-skill rate only when it is above 1.0, and combines it with the three
		// premium HP states using the same formula as the other two setters.
		float lsParam = LeaderSkill.GetRate(Define.eLeaderSkillOut.lo089_HpUpAndBuff);
		if(lsParam <= 1.0f)
		{
			lsParam = 0.0f;
		}
        float memoryState = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.omnislash);
        if (memoryState > 100f)
        {
            memoryState -= 100f;
        }
        float saveMetal = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.forceOfMore);
        if (saveMetal > 100f)
        {
            saveMetal -= 100f;
        }
        float nowState = AbilityStateController.GetStateValue(true, Define.eAbilityEffectType.architectureDefence, 1);
        if (nowState > 100f)
        {
            nowState -= 100f;
        }
        HpController.UpdateHpMax(memoryState + 100f + saveMetal + nowState + lsParam, nowHpUpdate);
	}

    /// <summary>
    /// プレミアムスキル
    /// 光の↓の設定
    /// </summary>
    /// <param name="start">開始する場合は true 、終了する場合は false を指定してください。</param>
    void SetShieldOfLightState(bool start)
    {
        int cid = GameResData.player[mId].jobId;
        if (cid != 176)
        {
            return;
        }

        // These setters all read the status, change one field and write it back with UpdateStatus.
        // Without the write-back the change has no effect.
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // Start sets the flat defence buff to param0 and end sets it to 0, for the one job id
            // checked.
            status.defBuffNum = GameResData.player[mId].premiumData.param0;
        }
        else
        {
            status.defBuffNum = 0;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

    /// <summary>
    /// プレミアムスキル
    /// 全知の↓消去バフ
    /// </summary>
    /// <param name="start">開始する場合は true 、終了する場合は false を指定してください。</param>
    void SetEarthquakeState(bool start)
    {
        int cid = GameResData.player[mId].jobId;
        if (cid != 307)
        {
            return;
        }

        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // param0 is read as a percentage and stored as a rate; for example, 150 gives 1.5.
            status.tagMdefEraseUpRate = GameResData.player[mId].premiumData.param0 / 100f;
        }
        else
        {
            // On end, the related debuff is reset before the rate is cleared.
            gobjDebuffController.GetComponent<PlayerCharaDebuffController>().
                Reset(54);

            status.tagMdefEraseUpRate = 0;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

    /// <summary>
    /// 妖精召喚の残りターン数を更新。
    /// </summary>
    void UpdatePsSummon()
    {
        int cid = GameResData.player[mId].jobId;
        if (cid != 314)
        {
            return;
        }

        // 状態異常が付加されてない場合は return
        if (!IsSetBuff(Define.eStateEffectId.psSummon))
        {
            return;
        }

        // Counts the summon debuff's turns. When the result is 0, points go back to 0, premium
        // data goes back to row 0, the skill is changed and the debuff is removed.
        int updateCount = gobjDebuffController.GetComponent<PlayerCharaDebuffController>().
            CountUpdate(Define.eStateEffectId.psSummon);
        if (updateCount == 0)
        {
            GameResData.player[mId].premiumData.point = 0;
            GameResData.player[mId].premiumData.Set(GetPremiumParam(0));

            // スキル更新
            gobjPlayerController.GetComponent<PlayerCharaController>().
                ChangePremiumSkill(mId);

            // 状態異常解除
            gobjDebuffController.GetComponent<PlayerCharaDebuffController>().
                Reset(72);
        }
    }

    /// <summary>
    /// 妖精召喚を再度習得した場合ランク1に戻して開始
    /// </summary>
    void ResetPsSummon()
    {
        int cid = GameResData.player[mId].jobId;
        if (cid != 314)
        {
            return;
        }

        if (!IsSetBuff(Define.eStateEffectId.psSummon))
        {
            return;
        }

        // Same rank reset as when the summon ends, but the debuff stays, so the summon starts
        // again from rank 1.
        GameResData.player[mId].premiumData.point = 0;
        GameResData.player[mId].premiumData.Set(GetPremiumParam(0));

        // スキル更新
        gobjPlayerController.GetComponent<PlayerCharaController>().
            ChangePremiumSkill(mId);
    }

    /// <summary>
    /// 魔煌の加護
    /// 開始処理。
    /// </summary>
    void SetLuckUpState(bool start)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // 回避率変更設定
            status.luckBuffNum = GameResData.player[mId].premiumData.param0;
        }
        else
        {
            status.luckBuffNum = 0;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

	/// <summary>
	/// 見せかけの強さ
	/// 開始処理。
	/// </summary>
    void SetPretendStrongState(bool start)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        int cid = GameResData.player[mId].cid;
        if (start)
        {
            int cnt = 0;
            // cnt scans keys from 0 upward and skips any that are missing, while i counts the keys
            // found. The loop stops once Count keys have been checked.
            for (int i = 0; i < MasterData.UnitPremiumNum.Count; cnt++)
            {
                if (!MasterData.UnitPremiumNum.ContainsKey(cnt))
                {
                    continue;
                }

                m_unit_premium_num num = MasterData.UnitPremiumNum[cnt];
                // The first row in key order whose Cid matches and whose PlayNum is at or below
                // the play count wins. The count is then lowered to that PlayNum. For example,
                // count 7 with rows PlayNum 5 then 3 picks 5 and sets the count to 5.
                if (num.Cid == cid && (QuestResData.resumeBattle.premCount[mId] >= num.PlayNum))
                {
                    QuestResData.resumeBattle.premCount[mId] = num.PlayNum;
                    // 魔力変更
                    status.mgcBuffRate = num.Rate / 100f;
                    break;
                }

                i++;
            }
        }
        else
        {
            status.mgcBuffRate = 0;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

	/// <summary>
	/// プレミアムスキル 専守防衛ダメージUP
	/// </summary>
    void SetShoutState(bool start)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // Start uses param0 as a percentage. End sets the damage rate to 1, not 0, so off
            // matches a param0 of 100.
            status.premDamageRate = GameResData.player[mId].premiumData.param0 / 100f;
        }
        else
        {
            status.premDamageRate = 1;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

	/// <summary>
	/// 円月斬
	/// </summary>
    void SetRoundSlashState(bool start)
    {
        int cid = GameResData.player[mId].jobId;
        if (cid != 266)
        {
            return;
        }

        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // 攻撃倍率変更
            status.atkBuffRate = GameResData.player[mId].premiumData.param0 / 100f;
        }
        else
        {
            // For the one job id checked, end clears the attack rate to 0.
            status.atkBuffRate = 0;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

	/// <summary>
	/// 鼓舞
	/// </summary>
    public void SetEnCourageState(bool start, float param = 0)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // 攻撃倍率変更
            for (int i = 0; i < 5; i++)
            {
                if (!GameResData.player[i].enable)
                {
                    continue;
                }

                status.atkEnCourageRate = param / 100f;
                break;
            }
        }
        else
        {
            status.atkEnCourageRate = 0;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

	/// <summary>
	/// 変身
	/// </summary>
    void SetTransFormState(bool start)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // 攻撃倍率変更
            float rate = GameResData.player[mId].premiumData.param0 / 100f;
            // The damage multiplier comes from param0 as a percentage and goes back to 1 on end.
            // isTransForm is set to match start.
            status.premDamageRate = rate;
        }
        else
        {
            status.premDamageRate = 1f;
        }
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
        GameResData.player[mId].isTransForm = start;
    }

    
    /// <summary>
	/// プレミアム機能  システム
    /// マフ剣の防御画面
    /// </summary>
    /// <param name="start">開始する場合は true 、終了する場合は false を指定してください。</param>
    void SetMafukenParam(bool start)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // MDEF変更
            float rate = 1 - (GameResData.player[mId].premiumData.param0 / 100f);
            status.mdefBuffRate = rate;
        }
        else
        {
            status.mdefBuffRate = 0;
        }
        mPlayMafuken = start;
        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

    /// <summary>
    /// プレミアムスキル
    /// 自己メタモルフォーゼ用
    /// </summary>
    /// <param name="start">開始する場合は true 、終了する場合は false を指定してください。</param>
    void SetRevengeModeState(bool start)
    {
        // start is not used; the party bonus is recalculated on both start and end.
        gobjPlayerController.GetComponent<PlayerCharaController>().CalcSkillPartyBonus();
    }

    /// <summary>
    /// プレミアムスキル
    /// 自己メタモルフォーゼ用防御と魔防上昇置き換え
    /// </summary>
    /// <returns>戻り値 : int Def、Mdef上昇値</returns>
    public int GetSkillDefMdefBonus()
    {
        // Returns param0 while the revenge-mode buff is active and 0 otherwise.
        if (IsSetBuff(Define.eStateEffectId.revengeMode) == true)
        {
            return GameResData.player[mId].premiumData.param0;
        }
        return 0;
    }

    /// <summary>
    /// プレミアム機能ー最終手段
    /// </summary>
    /// <param name="start"></param>
    void SetLastResortState(bool start)
    {
        int cid = GameResData.player[mId].jobId;
        if (cid != 380)
        {
            return;
        }

        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // Attack is split into a base-strength part, which is scaled by param0 percent, and
            // everything else, which is kept. For example, atk 500 and baseStr 300 at 200 give 600
            // + 200 = 800.
            int exceptAtkPower = (int)(status.atk - status.baseStr);
            int calcPowerMul = (int)(status.baseStr * (GameResData.player[mId].premiumData.param0 / 100f));
            status.atk = calcPowerMul + exceptAtkPower;

            SetPremDamageLimit(GameResData.player[mId].premiumData.param2);
        }
        else
        {
            // End rebuilds attack as strength times strMul and clears the damage limit.
            status.atk = status.strength * status.strMul;
            SetPremDamageLimit(0);
        }

        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }

    /// <summary>
    /// プレミアムスキル
    /// 亡霊の覚醒
    /// </summary>
    /// <param name="start">開始する場合は true 、終了する場合は false を指定してください。</param>
    void SetArousalState(bool start)
    {
        GameResData.CharaStatus status = gameObject.GetComponent<BattleCharaCommon>().GetStatus();
        if (start)
        {
            // Scales the base-strength part of attack in the same way as SetLastResortState, and
            // also sets defence and magic-defence buffs to param2.
            int statusUp = GameResData.player[mId].premiumData.param2;
            int exceptAtkPower = (int)(status.atk - status.baseStr);
            int calcPowerMul = (int)(status.baseStr * (GameResData.player[mId].premiumData.param0 / 100f));
            status.atk = calcPowerMul + exceptAtkPower;

            status.defBuffNum = statusUp;
            status.mdefBuffNum = statusUp;
        }
        else
        {
            // End rebuilds attack from strength times strMul and clears both buffs.
            status.atk = status.strength * status.strMul;

            status.defBuffNum = 0;
            status.mdefBuffNum = 0;
        }

        gameObject.GetComponent<BattleCharaCommon>().UpdateStatus(status);
    }
}
