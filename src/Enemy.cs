/*
 * Decides how an enemy reacts to incoming hits and carries it through to damage, death and the
 * animations that follow. IsReflection and IsCounter only answer whether a hit qualifies. Their
 * one state change is the pending-reflection flag, which the parameterless IsReflection reads and
 * clears. HP is tracked twice: SetDamageFast and IsDeadDamage work on the predicted mCheckHp so a
 * kill can be decided early, while SetDamage changes the displayed mStatus.hp, the gauge and the
 * shared GameResData.enemy entry when the hit is shown. AttackEndLifeCheck reconciles the two
 * after an attack. Death goes through SetDead, or is deferred through mIsDeadReq while a premium
 * skill plays, and every animation change passes through ChangeAnim.
 */
using System.Collections.Generic;
using UnityEngine;

// 敵共通
public partial class Enemy : MonoBehaviour
{
    //==================================================
    // 反射
    //==================================================

    // 反射リストをチェックする
    public bool IsReflection(int effectGrp, int sorceryType, bool isEffect = true, bool isPlayer = true)
    {
        // 大魔法/歌を除外
        if (sorceryType == 3) return (false);
        // Returns true only when the Reflecting debuff is set and no exclusion matches: sorcery
        // types 3, 4 and 5 and effect group 104 always fail, and sorcery type 1 fails when
        // isPlayer is true. These early returns leave both reflection flags untouched; only the
        // final non-reflecting path clears them.
        if (sorceryType == 4) return (false);
        if (sorceryType == 5) return (false);

        // 反射状態異常者のみ
        if (effectGrp == 104) return (false);

        if (isPlayer)
        {
            // 魔法を除外
            if (sorceryType == 1) return (false);
        }

        // The debuff icon component holds the Reflecting state; isEffect only decides whether the
        // impact effect plays, and the request flag is raised either way.
        if (gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Reflecting).isSet)
        {
            // 反射
            if (isEffect)
            {
                gobjAttackBase.GetComponent<AttackEffectController>().Set("AbiStart_Mag_104_Impact_Control", Vector3.zero, Vector3.zero, false, true);
            }
            mIsReflectionReq = true;
            return (true);
        }

        // Clearing here means a non-reflecting hit also cancels a reflection request that was
        // raised but not yet read.
        mIsReflection = false;
        mIsReflectionReq = false;
        return (false);

    }
    // 反射遅延演出チェック
    public bool IsReflection()
    {
        // Read-and-clear: the first call after a reflecting hit returns true, and later calls
        // return false until the other overload raises the flag again.
        bool b = mIsReflectionReq;
        mIsReflectionReq = false;
        return (b);
    }

    // 対象攻撃は反撃効果の対象か
    bool IsCounter(Enemy.eCounterType counterType, List<int> counterArg1, GameObject gobjAttackChara, Enemy.eCounterType atkType, int atkArg1,
        DamageController.PlayerAttackData attackData)
    {
        // The list is changed in place: an empty list gets a -1 entry so every later
        // counterArg1[0] read is in range and means no specific value, and the caller's list keeps
        // that entry.
        if (counterArg1.Count == 0)
        {
            counterArg1.Add(-1);
        }

        // Each case either returns a verdict or breaks to the final false, so an unmatched counter
        // type or attack type yields false.
        switch (counterType)
        {
            // 通常攻撃
            case (Enemy.eCounterType.NormalAttack):
                if (atkType == Enemy.eCounterType.Normal) return (true);
                break;
            // 装備武器参照
            case (Enemy.eCounterType.Weapon):
                // Weapon counters accept normal attacks and the job skills whitelisted by
                // CheckCounterJobSkill when abiId is not -2. They then compare counterArg1[0] with
                // the attacker's weaponType, so a -1 entry never triggers this counter.
                GameResData.CharaStatus attackStat = gobjAttackChara.GetComponent<BattleCharaCommon>().GetStatus();

                // 武器参照攻撃チェック
                if (atkType == Enemy.eCounterType.JobSkill)
                {
                    // 武器参照スキルチェック
                    if (!CheckCounterJobSkill(attackData.skillId)) return (false);

                    if (attackData.abiId == -2) return (false);
                }
                else
                {
                    if (atkType != Enemy.eCounterType.Normal) return (false);
                }

                if (counterArg1[0] != -1)
                {
                    // 装備武器種別チェック
                    if (counterArg1[0] == attackStat.weaponType) return (true);
                }
                break;
            // アビリティ参照
            case (Enemy.eCounterType.Ability):
            // Both ability counter types match only Ability attacks. An entry of 0 or more demands
            // that exact ability id, -1 accepts any ability, and -2, -3 and -4 require SorceryType
            // 2, 1 and 3 from the master data. Values below -4 miss the inner switch and reach the
            // return true below.
            case (Enemy.eCounterType.EnemyAbility):
                if (atkType == Enemy.eCounterType.Ability)
                {
                    if (counterArg1[0] >= 0)
                    {
                        // アビリティ指定
                        if (counterArg1[0] != atkArg1) return (false);
                    }
                    if (counterArg1[0] < -1)
                    {
                        // 魔法/歌指定
                        m_unit_ability abilityData = MasterData.UnitAbilityData[atkArg1];
                        // For example, an entry of -3 with an ability whose SorceryType is 1
                        // returns true, and the same ability against -2 returns false.
                        switch (counterArg1[0])
                        {
                            case -2:
                                // 魔法指定
                                if (abilityData.SorceryType == 2) return (true);
                                return (false);
                            case -3:
                                // 歌指定
                                if (abilityData.SorceryType == 1) return (true);
                                return (false);
                            case -4:
                                // エフェクト指定
                                if (abilityData.SorceryType == 3) return (true);
                                return (false);
                        }
                    }
                    return (true);
                }
                break;
            // ジョブスキル参照
            case (Enemy.eCounterType.JobSkill):
                // Job skill counters accept any job skill for -1; any other entry must equal
                // atkArg1.
                if (atkType == Enemy.eCounterType.JobSkill)
                {
                    if (counterArg1[0] != -1)
                    {
                        if (counterArg1[0] != atkArg1) return (false);
                    }
                    return (true);
                }
                break;
            // プレミアムスキル参照
            case (Enemy.eCounterType.Premium):
                if (atkType == Enemy.eCounterType.Premium) return (true);
                break;
            // 属性攻撃参照
            case (Enemy.eCounterType.Special):
                // Checks run when the attack carries an ability id or the entry is 20 or more;
                // entries of 20 and up test element flags, and lower entries look up the ability.
                // With atkArg1 at -1 and an entry below 20 nothing is tested and the result is
                // false.
                if (atkArg1 != -1 || counterArg1[0] >= 20)
                {
                    if (counterArg1[0] >= 20)
                    {
                        // Codes 21 to 28 map to element[0] to element[7], so 23 checks element[2].
                        // Code 29 matches only an attack with no element flag set, so one with
                        // element[4] true fails it. Code 20 and codes above 29 match nothing.
                        switch (counterArg1[0])
                        {
                            case (21):
                                if (attackData.element[0]) return (true);
                                break;
                            case (22):
                                if (attackData.element[1]) return (true);
                                break;
                            case (23):
                                if (attackData.element[2]) return (true);
                                break;
                            case (24):
                                if (attackData.element[3]) return (true);
                                break;
                            case (25):
                                if (attackData.element[4]) return (true);
                                break;
                            case (26):
                                if (attackData.element[5]) return (true);
                                break;
                            case (27):
                                if (attackData.element[6]) return (true);
                                break;
                            case (28):
                                if (attackData.element[7]) return (true);
                                break;
                            case (29):
                                for (int i=0; i<attackData.element.Length; ++i)
                                {
                                    if (attackData.element[i]) return (false);
                                }
                                return (true);
                        }
                    }
                    else
                    {
                        // atkArg1 indexes the master ability table directly on this path. Entries
                        // not listed in the switch, including -1, 0 and 10, break out and give
                        // false.
                        m_unit_ability abilityData = MasterData.UnitAbilityData[atkArg1];
                        switch (counterArg1[0])
                        {
                            case -2:
                                // 魔法指定
                                if (abilityData.SorceryType == 2) return (true);
                                break;
                            case -3:
                                // 歌指定
                                if (abilityData.SorceryType == 1) return (true);
                                break;
                            case -4:
                                // エフェクト指定
                                if (abilityData.SorceryType == 3) return (true);
                                break;

                            // Codes 1 to 9 match when GameUt.IsElementUp reports that the ability
                            // raises the named element. Codes 11 to 19 ask
                            // GameUt.IsLeaderSkillTarget about the listed leader-skill output
                            // instead.
                            case 1:
                                // 炎属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.fire)) return (true);
                                break;
                            case 2:
                                // 氷属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.ice)) return (true);
                                break;
                            case 3:
                                // 雷属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.thunder)) return (true);
                                break;
                            case 4:
                                // 風属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.wind)) return (true);
                                break;
                            case 5:
                                // 地属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.earth)) return (true);
                                break;

                            case 6:
                                // 光属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.saint)) return (true);
                                break;
                            case 7:
                                // 水属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.water)) return (true);
                                break;
                            case 8:
                                // 闇属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.dark)) return (true);
                                break;

                            case 9:
                                // 無属性魔法攻撃バフ
                                if (GameUt.IsElementUp(abilityData, Define.eCharaAttr.none)) return (true);
                                break;

                            case 11:
                                // 炎属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo030_Fire)) return (true);
                                break;
                            case 12:
                                // 氷属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo031_Blizzard)) return (true);
                                break;
                            case 13:
                                // 雷属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo032_Thunder)) return (true);
                                break;
                            case 14:
                                // 風属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo033_Aero)) return (true);
                                break;
                            case 15:
                                // 地属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo034_Quake)) return (true);
                                break;
                            case 16:
                                // 光属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo061_Dia)) return (true);
                                break;
                            case 17:
                                // 水属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo036_Water)) return (true);
                                break;
                            case 18:
                                // 闇属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo037_Dark)) return (true);
                                break;
                            case 19:
                                // 無属性魔法攻撃強化/自
                                if (GameUt.IsLeaderSkillTarget(abilityData, Define.eLeaderSkillOut.lo091_Ruin)) return (true);
                                break;
                        }
                    }
                }
                break;
            // 特定武器参照
            case (Enemy.eCounterType.WeaponId):
                // Ids below 1000 are widened to kind * 1000 + id so they compare with the list in
                // one form: kind 3 with id 25 gives 3025. Ids of 1000 or more are used as they
                // are.
                GameResData.CharaStatus attackStat1 = gobjAttackChara.GetComponent<BattleCharaCommon>().GetStatus();
                int weaponId = attackStat1.equipMainWeapon.id;
                if (weaponId < 1000) weaponId += (attackStat1.equipMainWeapon.kind * 1000);     //kind * 1000 + id

                // 武器参照攻撃チェック
                if (atkType == Enemy.eCounterType.JobSkill)
                {
                    // 武器参照スキルチェック
                    if (!CheckCounterJobSkill(attackData.skillId)) return (false);

                    if (attackData.abiId == -2) return (false);
                }
                else
                {
                    if (atkType != Enemy.eCounterType.Normal) return (false);
                }

                // Any entry in the list may match here, unlike the Weapon case, which reads only
                // the first entry.
                foreach (int weaponIdData in counterArg1)
                {
                    // 装備武器ID
                    if (weaponIdData == weaponId) return (true);
                }
                break;
        }

        return (false);
    }

    // ジョブスキル参照反撃/反射はtrue
    bool CheckCounterJobSkill(Define.eSkill skillId)
    {
        // A whitelist of skills that count as weapon-based for the Weapon and WeaponId counters;
        // any other skill id returns false, and IsCounter then rejects the attack.
        switch (skillId)
        {
            case Define.eSkill.s006_Holy:                   // 光の一撃
            case Define.eSkill.s008_Flare:                  // フレア
            case Define.eSkill.s010_Berserk:                // バーサーク
            case Define.eSkill.s011_Iai:                    // 居合い斬り
            case Define.eSkill.s012_AlterEgo:               // 分身演出
            case Define.eSkill.s013_Jump:                   // ジャンプ
            case Define.eSkill.s014_Disturbance:            // 破壊音波
            case Define.eSkill.s015_Charge:                 // チャージ
            case Define.eSkill.s019_Arakure:                // 荒ぶる刃
            case Define.eSkill.s021_Bahamut:                // バハムート
            case Define.eSkill.s022_Dance:                  // コロナの舞
            case Define.eSkill.s023_MagicSword:             // 魔剣演出
            case Define.eSkill.s025_Snipe:                  // スナイプ
            case Define.eSkill.s027_Decapitate:             // 一閃（いっせん）
            case Define.eSkill.s030_HpDrain:                // 生命体の破壊力
            case Define.eSkill.s031_OverRush:               // オーバーラッシュ
            case Define.eSkill.s032_Throw:                  // 投げる
            case Define.eSkill.s036_WarCry:                 // ウォークライ
            case Define.eSkill.s038_Dark:                   // 闇の演出
            case Define.eSkill.s039_ShadowAlterEgo:         // 分身の演出
            case Define.eSkill.s041_ShootOverlaid:          // ショットオーバーレイド
            case Define.eSkill.s045_Sange:                  // サンゲ演出
            case Define.eSkill.s047_ElementalBurst:         // エレメンタルバースト演出
            case Define.eSkill.s048_Meikyo:                 // 明鏡止水
            case Define.eSkill.s050_FullPower:              // プレミアムバハムート直接攻撃
            case Define.eSkill.s052_NeoBahamut:             // ネオ・バハムート演出
            case Define.eSkill.s053_EncoreDance:            // アンコールの舞演出
            case Define.eSkill.s054_LightningStorm:         // サンダーブランブラー演出
            case Define.eSkill.s055_WaveShock:              // ウェーブショック演出
            case Define.eSkill.s056_HolyRay:                // ホーリーレイ演出
            case Define.eSkill.s001_OverPower:              // オーバーパワー
                return (true);
        }
        return (false);
    }

    //==================================================


    // 攻撃によるダメージ処理（詠唱/歌/チャージ含む）
    public int SetDamage(int damage, DamageController.eDamageResultType type = DamageController.eDamageResultType.normal, bool isSplit = false, bool isLifeCheck = false)
    {
        // Dead or force-ended enemies take nothing and return 0 before any motion plays. Past
        // these checks the damage motion starts even at 0 hp, which then returns 0.
        if (mIsLive == false)
        {
            return (0);
        }
        if (mIsEndAction == true)
        {
            return (0);
        }

        SetDamageMotion();

        if (mStatus.hp == 0)
        {
            return (0);
        }

        // Drain on an enemy without Zombie is a heal: the amount goes through HealDownCheck and
        // the drain animation callback, and 0 is returned with no HP change here. With Zombie set,
        // the Zombie icon count is updated and the drain continues as damage.
        if (type == DamageController.eDamageResultType.drain)
        {
            if (!gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Zombie).isSet)
            {
                damage = HealDownCheck(damage);
                AnimCallBack(CharaMgr.eStatus.drain, damage, damage);
                return (0);
            }
            else
            {
                gobjBuffIcon.GetComponent<EnemyDebuffIcon>().UpdateCount(EnemyDebuffIcon.eType.Zombie);
            }
        }

        damage = UpdateOperation_DamageValue(damage, (int)mStatus.hp, true);

        bool isInvincibleEffect = false;
        // The invincibility effect is one-shot: it replays from the start with its sound and the
        // flag is cleared. isInvincibleEffect then suppresses a damage number of 0 for this hit.
        if (mIsInvincibleEffect)
        {
            gobjInvincibleEffect.SetActive(true);
            gobjInvincibleEffect.GetComponentInChildren<Animation>().Stop();
            gobjInvincibleEffect.GetComponentInChildren<Animation>().Play();
            SoundDrv.PlaySe("se2615");
            mIsInvincibleEffect = false;

            isInvincibleEffect = true;
        }

        // The returned value is capped at the hp left before the hit: with 300 hp and 500 damage,
        // hp becomes 0 and 300 is returned.
        int returnDamage = damage;
        if (damage >= 0)
        {
            gobjHpGauge.SetActive(true);
            int totalDamage = (int)mStatus.hp;
            mStatus.hp -= damage;
            // On reaching 0 the turn gauge, debuff icons and, in multiplayer, the hate display are
            // hidden before hp is clamped at 0.
            if (mStatus.hp <= 0)
            {
                returnDamage = totalDamage;
                gobjTurnGauge.SetActive(false);
                gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetActive(false);
                if (GameResData.questData.isMulti)
                {
                    gobjHate.SetActive(false);
                }

                mStatus.hp = 0;
            }

            // In Exa quests the running total grows only by damage that landed: the pre-hit hp on
            // a kill, otherwise the full damage.
            if (GameResData.questData.isExa)
            {
                if (mStatus.hp == 0)
                {
                    GameResData.exaData.totalDamage += totalDamage;
                }
                else
                {
                    GameResData.exaData.totalDamage += damage;
                }
                Utility.Log("TotalDamage : " + GameResData.exaData.totalDamage);
            }

            // The shared GameResData entry and the gauge are updated together so other readers see
            // the same hp as mStatus.
            GameResData.enemy[(int)mId].hp = mStatus.hp;
            gobjHpGauge.GetComponent<CharaHpGauge>().SetHp((int)mStatus.hp);
        }

        // -3 zeroes only the shared GameResData hp. mStatus.hp and the gauge keep their value, and
        // no damage number is shown.
        if (damage == -3)
        {
            // 即死無効
            gobjHpGauge.SetActive(true);
            GameResData.enemy[(int)mId].hp = 0;
            gobjHpGauge.GetComponent<CharaHpGauge>().SetHp((int)mStatus.hp);
        }
        else
        {
            // ダメージ表示
            if ((!isInvincibleEffect) || (damage != 0))
            {
                // A new number is spawned when none is linked, for a miss (-1), or when linking is
                // off. Otherwise the old number is first sent out with SetOut(-1) and then
                // replaced; both paths leave the number linked.
                if ((gobjDamage == null) || (damage == -1) || (!mIsDamageLink))
                {
                    Vector3 offset = gameObject.transform.localPosition;
                    offset.y += (mOptOfsY - 10);

                    gobjDamage = DamageController.SetDamage(offset, damage, type);
                    mIsDamageLink = true;
                }
                else
                {
                    gobjDamage.GetComponent<DamageNum>().SetOut(-1);

                    Vector3 offset = gameObject.transform.localPosition;
                    offset.y += (mOptOfsY - 10);
                    gobjDamage = DamageController.SetDamage(offset, damage, type);

                    mIsDamageLink = true;
                }
            }
        }

        // Resyncing mCheckHp to the displayed hp means AttackEndLifeCheck finds no gap for this
        // hit.
        if (isLifeCheck)
        {
            mCheckHp = (int)mStatus.hp;
        }

        // mIsEndActionFast is raised by SetDamageFast or SetDeath when UpdateOperation_SelfDead
        // returned true. Such an enemy at 0 hp is only ended, and mIsEndAction then blocks further
        // SetDamage calls, instead of dying.
        if ((mIsEndActionFast == true) &&
            (mStatus.hp <= 0))
        {
            // 強制終了
            gobjHpGauge.GetComponent<CharaHpGauge>().End();
            gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetActive(false);
            mIsEndAction = true;
        }
        else
        {
            if (mStatus.hp == 0)
            {
                // デッドリアクション処理
                if (BattleCommon.IsPlayPremiumSkill()   // プレミアムスキル使用中
                    && type != DamageController.eDamageResultType.self) // リフレクビームの反射を除く
                {
                    // While a premium skill plays, any non-self damage only requests the death;
                    // DeadReqCheck later calls SetDead.
                    mIsDeadReq = true;

                    // プレミアムスキルによるダメージ燃え尽きは遅延させる
                    gobjHpGauge.GetComponent<CharaHpGauge>().End();
                    gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetActive(false);
                }
                else
                {
                    SetDead(false);
                }
            }
        }

        return (returnDamage);
    }

    // 弱点属性の種類チェック
    public int GetWeakElementNum()
    {
        // Counts each of the 8 attribute slots once when it is weak or has a negative
        // buffAttribute, and the else-if stops a slot meeting both from counting twice.
        // weakAttribute {1,0,...} with buffAttribute {0,-1,...} gives 2.
        int weakNum = 0;
        int attrNum = 8;
        for (int i = 0; i < attrNum; i++)
        {
            // 弱点属性
            if (GameResData.enemy[(int)mId].weakAttribute[i] > 0)
            {
                ++weakNum;
            }
            // 弱点属性（ずっと有効）
            else if (GameResData.enemy[(int)mId].buffAttribute[i] < 0)
            {
                ++weakNum;
            }
        }
        return weakNum;
    }


#region 直接燃え尽きバトル

    // 即HP0チェック
    // 戻り値としてfalseの場合はこの中止
    public bool SetDeathFast()
    {
        // エクサの場合は対象外
        if (GameResData.questData.isExa) return (false);

        // Only arms mIsDeathFast, and nothing else changes until SetDeathCheck or SetDeath runs.
        // Exa quests and entries without isDeath return false with no change.
        if (!GameResData.enemy[(int)mId].isDeath) return (false);

        mIsDeathFast = true;

        return (true);
    }

    // 即HP0チェック
    public void SetDeathCheck()
    {
        if (!mIsDeathFast) return;

        SetDeath();
    }

    // 即HP0設定
    public void SetDeath()
    {
        // Guarded by the same flag, so calling it without a prior successful SetDeathFast does
        // nothing.
        if (!mIsDeathFast) return;

        // Both HP tracks, the shared entry and the gauge go to 0 together, so AttackEndLifeCheck
        // finds them equal.
        mStatus.hp = 0;
        mCheckHp = 0;
        GameResData.enemy[(int)mId].hp = 0;
        gobjHpGauge.GetComponent<CharaHpGauge>().SetHp(0);
        gobjTurnGauge.SetActive(false);
        gobjHate.SetActive(false);
        gobjBuffIcon.GetComponent<EnemyDebuffIcon>().SetActive(false);
        gobjDeathEffect.SetActive(true);

        gobjDeathEffect.GetComponentInChildren<Animation>().Play();

        DamageController.PlayerAttackData attackData = new DamageController.PlayerAttackData();
        // An empty PlayerAttackData is passed because no attacking hit exists. When
        // UpdateOperation_SelfDead returns true the enemy is ended without SetDead and
        // mIsDeathFast stays set; otherwise it dies now.
        if (UpdateOperation_SelfDead(attackData))
        {
            mIsEndActionFast = true;
            mIsEndAction = true;
            gobjHpGauge.GetComponent<CharaHpGauge>().End();
        }
        else
        {
            SetDead(false);
            // Dead確定したので0を変えない
            mIsDeathFast = false;
        }
    }

    // ダメージ0
    public void SetMiss()
    {
        // Shows the miss value -1 at mOptOfsY above the enemy, without the -10 used by SetDamage,
        // and without linking it to gobjDamage.
        if (!mIsLive) return;

        Vector3 offset = gameObject.transform.localPosition;
        offset.y += mOptOfsY;
        DamageController.SetDamage(offset, -1, DamageController.eDamageResultType.normal);
    }

#endregion

    // 即ダメージ
    public int SetDamageFast(int damage, DamageController.PlayerAttackData attackData, DamageController.eDamageResultType type)
    {
        // Works only on the predicted mCheckHp. Drain without Zombie raises it, capped at maxHp,
        // and returns 0; with Zombie the drain falls through and is treated as damage.
        if (type == DamageController.eDamageResultType.drain)
        {
            if (!gobjBuffIcon.GetComponent<EnemyDebuffIcon>().GetDataOne(EnemyDebuffIcon.eType.Zombie).isSet)
            {
                // HPゾンビ以外は回復無効（パッシブの分身等は回復する）
                mCheckHp += damage;
                if (mCheckHp > (int)mStatus.maxHp)
                {
                    mCheckHp = (int)mStatus.maxHp;
                }
                return (0);
            }
        }
        // -1 returns 0 without touching hp or running any operation.
        if (damage == -1)
        {
            return (0);
        }

        // -3 zeroes the predicted hp, clears the fast live flag and returns -3 unchanged.
        if (damage == -3)
        {
            // 即死無効
            mCheckHp = 0;
            mIsLiveFast = false;
            return (damage);
        }

        // Damage beyond the remaining predicted hp is clipped and the excess kept: with mCheckHp
        // 80 and damage 120, setDamage becomes 80 and mOverDamage 40. At 0 or below no clipping
        // happens and mOverDamage is left as it was.
        int setDamage = damage;
        if (mCheckHp > 0)
        {
            mOverDamage = 0;
            if ((mCheckHp - damage) <= 0)
            {
                if (mCheckHp > 0)
                {
                    mOverDamage = (damage - mCheckHp);
                }

                setDamage = mCheckHp;
            }
        }

        // Clipping comes first, so UpdateOperation_DamageValue sees at most the remaining hp.
        setDamage = UpdateOperation_DamageValue(setDamage, mCheckHp, false);

        mCheckHp = (mCheckHp - setDamage);
        // At 0, a true result from UpdateOperation_SelfDead sets mIsEndActionFast and returns
        // before the other operation updates run. Otherwise mIsLiveFast is cleared and processing
        // continues.
        if (mCheckHp <= 0)
        {
            mCheckHp = 0;
            mIsEndActionFast = false;
            if (attackData == null)
            {
                attackData = new DamageController.PlayerAttackData();
            }
            if (UpdateOperation_SelfDead(attackData))
            {
                mIsEndActionFast = true;
                return (setDamage);
            }
            mIsLiveFast = false;
        }

        // mOverDamage outlives this call only through the early return above.
        mOverDamage = 0;

        if (attackData == null)
        {
            attackData = new DamageController.PlayerAttackData();
        }

        // Operation updates for the other monsters run before this enemy's own damage operations.
        gobjEnemyController.GetComponent<EnemyController>().UpdateOperationElsMonster(mId);
        UpdateOperation_DamageFast(attackData);

        return (setDamage);
    }

    // HPを1になるように調整、即死無効の補填
    public bool IsDeadDamage(int damage)
    {
        // Predicts a kill without writing mCheckHp: damage is adjusted as in SetDamageFast and
        // compared, so mCheckHp 50 with adjusted damage 50 returns true.
        damage = UpdateOperation_DamageValue(damage, mCheckHp, false);

        // ダメージ判定は死亡判定。カウンターによるダメージ加算が入ると見た目1になっているべきものが0になった。
        return (mCheckHp - (damage) <= 0);
    }

    // ダメージモーションか
    public void SetDamageMotion()
    {
        // With animDamageOpIndex at -1 the damage motion always plays. Otherwise an arg1 of 1 in
        // the referenced operation skips it and leaves mAnimStat unchanged.
        if (mStatus.operationWork.animDamageOpIndex != -1)
        {
            int animType = mStatus.operationData[mStatus.operationWork.animDamageOpIndex].outData.param.arg1;
            if (animType == 1)
            {
                // ノーモーション指定
                return;
            }
        }

        ChangeAnim(eEnemyAnim.Damage);
        mAnimStat = eEnemyAnim.Damage;
        mIsAnimDefault = true;
    }

    // 攻撃モーション開始
    public void SetAttackMotion()
    {
        // An arg1 of 1 picks the no-motion attack with a wait of 30; anything else, including no
        // operation, plays the normal attack with no wait.
        int animType = 0;
        if (mStatus.operationWork.animAttackOpIndex != -1)
        {
            animType = mStatus.operationData[mStatus.operationWork.animAttackOpIndex].outData.param.arg1;
        }

        if (animType == 1)
        {
            // ノーモーション指定
            ChangeAnim(eEnemyAnim.NoMotionAttack);
            mAttackEffectWait = 30;
        }
        else
        {
            ChangeAnim(eEnemyAnim.Attack);
            mAttackEffectWait = 0;
        }

        // Overwrites the NoMotionAttack value ChangeAnim stored, so mAnimStat reads Attack in both
        // cases.
        mAnimStat = eEnemyAnim.Attack;
    }
    // 攻撃後のライフチェック
    public void AttackEndLifeCheck()
    {
        // enableDead is false only when both live flags are already off, so a fully dead enemy is
        // reconciled without dying again.
        bool enableDead = true;
        if ((!mIsLiveFast) && (!mIsLive))
        {
            enableDead = false;
        }

        if ((int)mStatus.hp == mCheckHp)
        {
            return;
        }

        Utility.Log("ID:" + mId + " EnemyHpCheck : " + mStatus.hp + " != " + mCheckHp);

        // Displayed hp at 0 wins and mCheckHp follows it. Otherwise a predicted 0 is copied into
        // mStatus.hp and the enemy dies: hp 40 with mCheckHp 0 sets hp to 0 and calls SetDead.
        // When both are positive, the displayed value is kept.
        if (mStatus.hp <= 0)
        {
            mCheckHp = (int)mStatus.hp;
            if (enableDead)
            {
                mIsLiveFast = false;
                SetDead(false);
            }
        }
        else if (mCheckHp <= 0)
        {
            mStatus.hp = mCheckHp;
            if (enableDead)
            {
                mIsLiveFast = true;
                SetDead(false);
            }
        }
        else
        {
            mCheckHp = (int)mStatus.hp;
        }
    }

    // プロテス魔法等のデータ設定
    public void SetProtectEffect()
    {
        // The effect sits mOptOfsY up, plus 64 for gsize 1 or 96 for gsize 2 (other sizes add
        // nothing), with z moved by -0.5. mOptOfsY 20 with gsize 2 gives y 116.
        Vector3 effectOfs = Vector3.zero;
        effectOfs.y += mOptOfsY;
        if (GameResData.enemy[(int)mId].gsize == 1)
        {
            effectOfs.y += 64;
        }
        else if (GameResData.enemy[(int)mId].gsize == 2)
        {
            effectOfs.y += 96;
        }
        effectOfs.z -= 0.5f;

        gobjProtectEffect.SetActive(true);
        gobjProtectEffect.transform.localPosition = effectOfs;
        
        Script_SpriteStudio_Root ssRoot = gobjProtectEffect.GetComponentInChildren<Script_SpriteStudio_Root>();

        ssRoot.AnimationPlay(-1, 1, -1);

        SoundDrv.PlaySe("se2102");
    }

    // ボスチェック
    public bool IsBoss()
    {
        // Only kind 1 counts here. SetDead uses the boss death for every kind except 0 and 2, and
        // ChangeAnim applies its Stand rule to every kind above 0.
        return (GameResData.enemy[(int)mId].kind == 1);
    }

    // 敵スティール済み回数取得
    public int GetStealNum()
    {
        // Steal counts live in the resume-battle data indexed by mId, not on this component.
        return (QuestResData.resumeBattle.monsterStealNum[(int)mId]);
    }
    // 敵スティール済み回数更新
    public void AddStealNum()
    {
        QuestResData.resumeBattle.monsterStealNum[(int)mId]++;
    }

    // 分裂
    public void SetDestruct()
    {
        // Zeroes mStatus.hp and the gauge only; mCheckHp and the shared GameResData hp are not
        // written before SetDead, which receives isSplit false.
        mStatus.hp = 0;
        gobjHpGauge.GetComponent<CharaHpGauge>().SetHp((int)mStatus.hp);
        SetDead(false);
    }

    // デッドリアクション遅延演出を実行する
    // プレミアムスキルのスキルオフ時に呼び出される
    public void DeadReqCheck()
    {
        // Does nothing unless SetDamage deferred a death; SetDead clears mIsDeadReq, so a second
        // call does nothing.
        if (mIsDeadReq)
        {
            SetDead(false);
        }
    }

    // 死亡
    public void SetDead(bool isSplit)
    {
        // Clears every live, end and fast flag, so no pending fast death, end action or deferred
        // death survives dying.
        mIsLive = false;
        mIsLiveFast = false;
        mIsEndAction = false;
        mIsEndActionFast = false;
        mIsStopFast = false;
        mIsDeathFast = false;

        mIsMorphTurn = false;   // MorphのONにする為にここでOFF
        mIsDeadReq = false;

        // With mIsDeadRevival set, the BattleCharaCommon stays enabled.
        if (!mIsDeadRevival)
        {
            gameObject.GetComponent<BattleCharaCommon>().SetEnable(false);
        }
        mAnimStat = eEnemyAnim.Die;
        gobjEnemyController.GetComponent<EnemyController>().SetDead((int)mId, false);
        // Kinds 0 and 2 use Die, or Split when isSplit, plus the controller's death sound. Other
        // kinds use BossDie and play its sound unless mIsTransparency is set.
        if ((GameResData.enemy[(int)mId].kind == 0) || (GameResData.enemy[(int)mId].kind == 2))
        {
            if (isSplit)
            {
                ChangeAnim(eEnemyAnim.Split);
            }
            else
            {
                ChangeAnim(eEnemyAnim.Die);
            }
            gobjEnemyController.GetComponent<EnemyController>().PlayDeadSe();
        }
        else
        {
            ChangeAnim(eEnemyAnim.BossDie);

            if (!mIsTransparency)
            {
                SoundDrv.PlaySe("se1036");
            }
        }
        // A linked damage number is sent out and unlinked, so the next SetDamage creates a fresh
        // one.
        if (gobjDamage != null)
        {
            gobjDamage.GetComponent<DamageNum>().SetOut(15);
            mIsDamageLink = false;
        }
        gobjHpGauge.GetComponent<CharaHpGauge>().End();
        gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Reset();
        GameResData.enemy[(int)mId].actCount = 0;

        // パーティターゲット除外
        SetBoxCollider(false);
        // Runs last, after all death state and targeting have been reset.
        SetRevivalTurn();
    }
    // 即死(死亡モーション無し)
    public void SetDeadFast()
    {
        // Reaches the same dead flags without animation, sound, EnemyController.SetDead or the
        // revival check, and also sets mIsEnd and zeroes both HP tracks and the shared hp.
        mStatus.hp = 0;
        mCheckHp = 0;
        GameResData.enemy[(int)mId].hp = 0;
        gobjHpGauge.GetComponent<CharaHpGauge>().SetHp(0);
        gobjTurnGauge.SetActive(false);

        mIsLive = false;
        mIsLiveFast = false;
        mIsEnd = true;
        mIsMorphTurn = false;

        gameObject.GetComponent<BattleCharaCommon>().SetEnable(false);
        gobjHpGauge.GetComponent<CharaHpGauge>().End();
        gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Reset();
        GameResData.enemy[(int)mId].actCount = 0;

        // パーティターゲット除外
        SetBoxCollider(false);
        SetRevivalTurn();
    }
    // 即死(デバッグ用)
    public void SetInstantDead()
    {
        // Also clears transparency and invincibility and notifies EnemyController. It plays
        // nothing and, unlike SetDead and SetDeadFast, does not call SetRevivalTurn.
        mIsLive = false;
        mIsLiveFast = false;
        mIsEnd = true;
        mIsStopFast = false;
        mIsTransparency = false;
        mIsInvincible = false;

        mIsMorphTurn = false;
        mStatus.hp = 0;
        mCheckHp = 0;
        GameResData.enemy[(int)mId].hp = 0;
        gobjHpGauge.GetComponent<CharaHpGauge>().SetHp(0);

        gameObject.GetComponent<BattleCharaCommon>().SetEnable(false);
        mAnimStat = eEnemyAnim.Die;
        gobjEnemyController.GetComponent<EnemyController>().SetDead((int)mId, false);
        gobjHpGauge.GetComponent<CharaHpGauge>().End();
        gobjBuffIcon.GetComponent<EnemyDebuffIcon>().Reset();
        GameResData.enemy[(int)mId].actCount = 0;

        // パーティターゲット除外
        SetBoxCollider(false);
    }
    // 即死デバッグ演出
    public void SetDebugInstantDead()
    {
        // The kind-dependent death animation and sound play first and a damage number of 1 is
        // shown; SetInstantDead then sets state, and the turn gauge is hidden last because
        // SetInstantDead leaves it alone.
        if ((GameResData.enemy[(int)mId].kind == 0)
            || (GameResData.enemy[(int)mId].kind == 2))
        {
            ChangeAnim(eEnemyAnim.Die);
            gobjEnemyController.GetComponent<EnemyController>().PlayDeadSe();
        }
        else
        {
            ChangeAnim(eEnemyAnim.BossDie);

            if (!mIsTransparency)
            {
                SoundDrv.PlaySe("se1036");
            }
        }
        Vector3 offset = gameObject.transform.localPosition;
        offset.y += mOptOfsY;
        DamageController.SetDamage(offset, 1, DamageController.eDamageResultType.normal);

        SetInstantDead();
        gobjTurnGauge.SetActive(false);
    }

    // こまもんすたー用アイテムバフチェック
    public void RevivalItemCheck()
    {
        if (GameResData.enemy[(int)mId].actParam0 == 6)
        {
            return;
        }
        if (IsExistsOperation(Define.eCharaOpOut.addition))
        {
            return;
        }
        if (GameResData.enemy[(int)mId].actParam0 == 5)
        {
            return;
        }
        if (IsExistsOperation(Define.eCharaOpOut.revival))
        {
            return;
        }
    }

    // 攻撃演出破棄
    public void AttackDestroy()
    {
        gobjAttackBase.GetComponent<AttackEffectController>().DestroyChild();
    }

    //------------------------------

    // アニメ差し替え
    public void ChangeAnim(eEnemyAnim id, bool bossCheck = true, bool animStatUpdate = true)
    {
        // For kind above 0, a Stand request with bossCheck true stops the animation at that index
        // instead of changing it, then returns.
        CharaMgr charaMgr = gobjEnemy.GetComponent<CharaMgr>();
        if (GameResData.enemy[(int)mId].kind > 0)
        {
            // ボス系の場合は強制的に戦闘待機状態へ。戦闘待機状態が無いなら無視。
            if ((bossCheck)
                && (id == eEnemyAnim.Stand))
            {
                charaMgr.StopAnim((int)id);
                if (animStatUpdate)
                {
                    mAnimStat = id;
                }
                return;
            }
        }

        // Loop flags are indexed by enum value: only Wait loops, and any id whose value falls
        // outside the 7 entries plays without looping.
        bool[] enableBoss = new bool[]
        {
            false,      //eEnemyAnim.Stand
            true,       //eEnemyAnim.Wait,
            false,      //eEnemyAnim.Die
            false,      //eEnemyAnim.Damage,
            false,      //eEnemyAnim.Attack
            false,      //eEnemyAnim.Split
            false       //eEnemyAnim.NoMotionAttack
        };

        bool isLoop = false;
        if ((int)id < enableBoss.Length)
        {
            isLoop = enableBoss[(int)id];
        }

        // eEnemyAnim is cast straight to CharaMgr.eCharaStat, so the two enums need matching
        // numbering.
        charaMgr.ChangeSsAnim((CharaMgr.eCharaStat)id, isLoop);

        // Passing animStatUpdate false changes the visible animation but leaves mAnimStat as it
        // was.
        if (animStatUpdate)
        {
            mAnimStat = id;
        }
    }
}
