/*
 * Holds the weapon master record: it is built from a positional string row or a named DataRow, and
 * genInsertQuery turns the same 31 columns back into an SQL INSERT. Its instance methods combine
 * that record with MasterData tables: UnitWeaponRecipeData and RecipeAlchemyData decide whether an
 * alchemy recipe is open, and UnitJobSkillData maps a skill to a per-kind status block. Small
 * holder classes give the limit break, destroyer and bonus values. The same file declares plain
 * record types for user defaults, the yakata entries with fixed-size memoria and reward slots, and
 * the memoria entry whose slot lookup searches its equip list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Master;
using System.Data;
using System.Text;

public class m_unit_weapon
{
    /// <summary>
    /// One block of stat values per skill kind. A weapon keeps these in jsStatus, keyed by the
    /// SkillKind that getJsStatusFromSkillID looks up.
    /// </summary>
    public class m_unit_weapon_js
    {
        public int Hp { get; set; }
        public int Str { get; set; }
        public int Agi { get; set; }
        public int Int { get; set; }
        public int Luk { get; set; }
        public int Def { get; set; }
        public int Mdef { get; set; }
        public int Cri { get; set; }
        public int Avoid { get; set; }
        public int Damage { get; set; }
        public int PhyDamage { get; set; }
        public int MgcDamage { get; set; }
        public int LimitBreak { get; set; }
    }

    /// <summary>
    /// All three constructors set up the same defaults: empty alchemy lists, a null LimitBreak,
    /// isKillCountTarget false and an empty jsStatus. Destroyer and WeaponBonus are left null.
    /// </summary>
    public m_unit_weapon()
    {
        AlchemyElementType = new List<int>();
        AlchemyElementLv = new List<int>();
        AlchemyElementCoefficient = new List<float>();
        LimitBreak = null;
        isKillCountTarget = false;
        jsStatus = new Dictionary<int, m_unit_weapon_js>();
    }

    /// <summary>
    /// Reads columns by position from 0 to 30, in the same order as the column list in
    /// genInsertQuery. A field missing from the row throws IndexOutOfRangeException, and text that
    /// is not a number throws FormatException.
    /// </summary>
    public m_unit_weapon(string[] record)
    {
        AlchemyElementType = new List<int>();
        AlchemyElementLv = new List<int>();
        AlchemyElementCoefficient = new List<float>();
        LimitBreak = null;
        isKillCountTarget = false;
        jsStatus = new Dictionary<int, m_unit_weapon_js>();

        // Values not read here, such as UpHp, AttributeType, SellPrice or GilgameshExp, keep their
        // defaults until other code sets them.
        Id = Convert.ToInt32(record[0]);
        DispId = Convert.ToInt32(record[1]);
        Name = Convert.ToString(record[2]);
        Gid = Convert.ToInt32(record[3]);
        Rare = Convert.ToInt32(record[4]);
        Kind = Convert.ToInt32(record[5]);
        Hp = Convert.ToInt32(record[6]);
        Str = Convert.ToInt32(record[7]);
        Agi = Convert.ToInt32(record[8]);
        Int = Convert.ToInt32(record[9]);
        Luk = Convert.ToInt32(record[10]);
        Def = Convert.ToInt32(record[11]);
        Mdef = Convert.ToInt32(record[12]);
        Attr1 = Convert.ToInt32(record[13]);
        Attr2 = Convert.ToInt32(record[14]);
        Attr3 = Convert.ToInt32(record[15]);
        Attr4 = Convert.ToInt32(record[16]);
        Attr5 = Convert.ToInt32(record[17]);
        Attr6 = Convert.ToInt32(record[18]);
        Attr7 = Convert.ToInt32(record[19]);
        Attr8 = Convert.ToInt32(record[20]);
        AttrFly = Convert.ToInt32(record[21]);
        LimitLv = Convert.ToInt32(record[22]);
        ExpId = Convert.ToInt32(record[23]);
        Limits = Convert.ToInt32(record[24]);
        // Only the exact value 1 gives true, so 2 or -1 read as false. genInsertQuery writes it
        // back as 1 or 0.
        MagicBoost = Convert.ToInt32(record[25]) == 1;
        ExRare = Convert.ToInt32(record[26]);
        Info = Convert.ToString(record[27]);
        Critical = Convert.ToInt32(record[28]);
        Avoid = Convert.ToInt32(record[29]);
        SortLv = Convert.ToInt32(record[30]);
    }

    /// <summary>
    /// Reads the same 31 fields as the string array constructor, but by column name, so the column
    /// order of the DataRow does not matter. A missing column throws.
    /// </summary>
    public m_unit_weapon(DataRow record)
    {
        AlchemyElementType = new List<int>();
        AlchemyElementLv = new List<int>();
        AlchemyElementCoefficient = new List<float>();
        LimitBreak = null;
        isKillCountTarget = false;
        jsStatus = new Dictionary<int, m_unit_weapon_js>();

        Id = Convert.ToInt32(record["id"]);
        DispId = Convert.ToInt32(record["disp_id"]);
        Name = Convert.ToString(record["name"]);
        Gid = Convert.ToInt32(record["gid"]);
        Rare = Convert.ToInt32(record["rare"]);
        Kind = Convert.ToInt32(record["kind"]);
        Hp = Convert.ToInt32(record["hp"]);
        Str = Convert.ToInt32(record["str"]);
        Agi = Convert.ToInt32(record["agi"]);
        // The Int property comes from the column named inte, which genInsertQuery also uses.
        Int = Convert.ToInt32(record["inte"]);
        Luk = Convert.ToInt32(record["luk"]);
        Def = Convert.ToInt32(record["def"]);
        Mdef = Convert.ToInt32(record["mdef"]);
        Attr1 = Convert.ToInt32(record["attr1"]);
        Attr2 = Convert.ToInt32(record["attr2"]);
        Attr3 = Convert.ToInt32(record["attr3"]);
        Attr4 = Convert.ToInt32(record["attr4"]);
        Attr5 = Convert.ToInt32(record["attr5"]);
        Attr6 = Convert.ToInt32(record["attr6"]);
        Attr7 = Convert.ToInt32(record["attr7"]);
        Attr8 = Convert.ToInt32(record["attr8"]);
        AttrFly = Convert.ToInt32(record["attr_fly"]);
        LimitLv = Convert.ToInt32(record["limit_lv"]);
        ExpId = Convert.ToInt32(record["exp_id"]);
        Limits = Convert.ToInt32(record["limits"]);
        MagicBoost = Convert.ToInt32(record["magic_boost"]) == 1;
        ExRare = Convert.ToInt32(record["ex_rare"]);
        Info = Convert.ToString(record["info"]);
        Critical = Convert.ToInt32(record["critical"]);
        Avoid = Convert.ToInt32(record["avoid"]);
        SortLv = Convert.ToInt32(record["sort_lv"]);
    }

    public int Id { get; set; }
    public int DispId { get; set; }
    public string Name { get; set; }
    public int Gid { get; set; }
    public int Rare { get; set; }
    public int Kind { get; set; }
    public int Hp { get; set; }
    public int Str { get; set; }
    public int Agi { get; set; }
    public int Int { get; set; }
    public int Luk { get; set; }
    public int Def { get; set; }
    public int Mdef { get; set; }
    public int Attr1 { get; set; }
    public int Attr2 { get; set; }
    public int Attr3 { get; set; }
    public int Attr4 { get; set; }
    public int Attr5 { get; set; }
    public int Attr6 { get; set; }
    public int Attr7 { get; set; }
    public int Attr8 { get; set; }
    public int AttrFly { get; set; }
    /// <summary>
    /// No constructor reads AttributeType, AttributeParam or the Up multipliers, so they stay 0
    /// unless something sets them later.
    /// </summary>
    public int AttributeType { get; set; }
    public int AttributeParam { get; set; }
    public float UpHp { get; set; }
    public float UpStr { get; set; }
    public float UpAgi { get; set; }
    public float UpInt { get; set; }
    public float UpLuk { get; set; }
    public float UpDef { get; set; }
    public float UpMdef { get; set; }
    public int LimitLv { get; set; }
    public int ExpId { get; set; }
    public int BaseExp { get; set; }
    public int Limits { get; set; }
    public int ActGrp { get; set; }
    /// <summary>
    /// The three alchemy lists start empty and are filled elsewhere. Their indexes are meant to
    /// line up, type with level with coefficient.
    /// </summary>
    public List<int> AlchemyElementType { get; set; }
    public List<int> AlchemyElementLv { get; set; }
    public List<float> AlchemyElementCoefficient { get; set; }
    public int SellPrice { get; set; }
    public int DamageType { get; set; }
    public int AtkAddition { get; set; }
    public bool MagicBoost { get; set; }
    public int ExRare { get; set; }
    public bool Treasure { get; set; }
    public string Info { get; set; }
    public int Critical { get; set; }
    public int Avoid { get; set; }
    public int GilgameshExp { get; set; }
    public int GilgameshExpBonus { get; set; }
    /// <summary>
    /// Null means no limit break data, and getLimitBreak then returns 0. getLimitBreakWeaponNum
    /// counts weapons where this is not null.
    /// </summary>
    public m_unit_weapon_limitbreak LimitBreak { get; set; }
    public int SortLv { get; set; }
    public m_unit_weapon_destroyer Destroyer { get; set; }
    public m_unit_weapon_bonus WeaponBonus { get; set; }
    /// <summary>
    /// Starts false in every constructor, so getKillCountWeaponNum only counts weapons whose flag
    /// was set later.
    /// </summary>
    public bool isKillCountTarget { get; set; }
    public Dictionary<int, m_unit_weapon_js> jsStatus { get; set; }

    // 大幻相連環レシピがあるか.
    public bool isTakeAlchemyRecipe(int kill_count=0)
    {
        // Checks the recipes in RecipeID order and returns true at the first alchemy recipe that
        // is open. Example: EnableCount values 100 and 50 with kill_count 60 skip the first and
        // accept the second. A weapon with no recipe entry gives false.
        bool isHave = false;
        if (MasterData.UnitWeaponRecipeData.ContainsKey(Id))
        {
            m_unit_recipe unitrecipe = MasterData.UnitWeaponRecipeData[Id];
            for (int i = 0; i < unitrecipe.RecipeID.Count; ++i)
            {
                // Recipe ids that are not in RecipeAlchemyData are skipped, so ordinary fusion
                // recipes never count.
                if (MasterData.RecipeAlchemyData.ContainsKey(unitrecipe.RecipeID[i]))
                {
                    //大幻相連環可能回数がセットされているかチェック.
                    m_recipe_alchemy recipe = MasterData.RecipeAlchemyData[unitrecipe.RecipeID[i]];
                    // An EnableCount of zero or less means no kill requirement, so the recipe is
                    // open even with the default kill_count of 0.
                    if (recipe.EnableCount <= 0)
                    {
                        isHave = true;
                        break;
                    }
                    // The count must be reached or passed; with EnableCount 50, a kill_count of
                    // exactly 50 gives true.
                    if (recipe.EnableCount <= kill_count)
                    {
                        isHave = true;
                        break;
                    }
                    else if (recipe.EnableCount > kill_count)
                    {
                        continue;
                    }
                }
            }
        }
        return isHave;
    }

    // 大幻相連環可能回数を取得.
    public int getCountAlchemyRecipeKillCount()
    {
        // Returns the first positive EnableCount in RecipeID order, or 0 when every alchemy recipe
        // has no requirement or there are none. Example: counts 0, 30 and 80 give 30.
        int kill_count = 0;
        if (MasterData.UnitWeaponRecipeData.ContainsKey(Id))
        {
            m_unit_recipe unitrecipe = MasterData.UnitWeaponRecipeData[Id];
            for (int i = 0; i < unitrecipe.RecipeID.Count; ++i)
            {
                if (MasterData.RecipeAlchemyData.ContainsKey(unitrecipe.RecipeID[i]))
                {
                    //大幻相連環可能回数がセットされているかチェック.
                    m_recipe_alchemy recipe = MasterData.RecipeAlchemyData[unitrecipe.RecipeID[i]];
                    // Recipes with EnableCount of zero or less are passed over, so they never
                    // count as the required kill count.
                    if (recipe.EnableCount > 0)
                    {
                        kill_count = recipe.EnableCount;
                        break;
                    }
                }
            }
        }
        return kill_count;
    }

    // 剛力制御
    public int getLimitBreak()
    {
        // Returns the largest of Physic, Magic and Mystic through m_unit_weapon_limitbreak, or 0
        // when LimitBreak is null.
        if (LimitBreak != null)
            return LimitBreak.getLimitBreak();
        else
            return 0;
    }

    // 破壊力制御
    public int getDestroyer()
    {
        // Returns Destroyer.Param when a destroyer record is attached, and 0 when it is not.
        if (Destroyer != null)
            return Destroyer.Param;
        else
            return 0;
    }

    // 武技からjsStatusを取得.
    public m_unit_weapon_js getJsStatusFromSkillID(int skill_id)
    {
        // Two lookups: the skill id gives SkillKind through UnitJobSkillData, and that kind then
        // picks the weapon's jsStatus entry. Returns null when either lookup fails, so callers
        // must check the result.
        if (MasterData.UnitJobSkillData.ContainsKey(skill_id))
        {
            if (jsStatus.ContainsKey(MasterData.UnitJobSkillData[skill_id].SkillKind))
            {
                return jsStatus[MasterData.UnitJobSkillData[skill_id].SkillKind];
            }
        }
        return null;
    }

    /// <summary>
    /// インサートクエリを作る
    /// </summary>
    public string genInsertQuery()
    {
        // Every value is written as a quoted literal, numbers included. The column list and the
        // value order must stay the same as in the constructors so that a row survives the round
        // trip.
        var strbld = new StringBuilder();
        strbld.Append("INSERT INTO `m_unit_weapon` ( ");

        strbld.Append("`id`,`disp_id`,`name`,`gid`,`rare`,`kind`,`hp`,`str`,`agi`,`inte`,`luk`,`def`,`mdef`,");
        strbld.Append("`attr1`,`attr2`,`attr3`,`attr4`,`attr5`,`attr6`,`attr7`,`attr8`,`attr_fly`,");
        strbld.Append("`limit_lv`,`exp_id`,`limits`,`magic_boost`,`ex_rare`,`info`,`critical`,`avoid`,`sort_lv`");

        strbld.Append(" ) VALUES ( ");

        // Name is escaped by doubling single quotes, for example O'Neil becomes O''Neil. A null
        // Name throws NullReferenceException at the Replace call.
        strbld.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}',", Id, DispId, Name.Replace("'", "''"), Gid, Rare, Kind, Hp, Str, Agi, Int, Luk, Def, Mdef);
        strbld.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}',", Attr1, Attr2, Attr3, Attr4, Attr5, Attr6, Attr7, Attr8, AttrFly);
        // Info is treated as empty when null before escaping, and MagicBoost becomes 1 or 0 so
        // that the constructor reads it back the same way.
        strbld.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}'", LimitLv, ExpId, Limits, MagicBoost ? "1" : "0", ExRare, (Info ?? string.Empty).Replace("'", "''"), Critical, Avoid, SortLv);

        strbld.Append(" )");

        return strbld.ToString();
    }

    /// <summary>
    /// Counts every weapon in MasterData.UnitWeaponData whose isKillCountTarget is true. It throws
    /// if the table has not been loaded.
    /// </summary>
    public static int getKillCountWeaponNum()
    {
        return MasterData.UnitWeaponData.Values.Where(p => p.isKillCountTarget == true).Count();
    }

    /// <summary>
    /// Counts every weapon in the table that has LimitBreak data attached.
    /// </summary>
    public static int getLimitBreakWeaponNum()
    {
        return MasterData.UnitWeaponData.Values.Where(p => p.LimitBreak != null).Count();
    }
}

/// <summary>
/// Plain holder for a weapon's bonus values, attached through WeaponBonus. Nothing in these files
/// fills it.
/// </summary>
public class m_unit_weapon_bonus
{
    public int Summon { get; set; }
    public int Damage { get; set; }
    public int PhyDamage { get; set; }
    public int MgcDamage { get; set; }
    public int LimitBreak { get; set; }
}

public class m_unit_weapon_destroyer
{
    public int Param { get; set; }
}

/// <summary>
/// Limit break values split by physical, magic and mystic. Only their maximum is used, through
/// getLimitBreak.
/// </summary>
public class m_unit_weapon_limitbreak
{
    public int Physic { get; set; }
    public int Magic { get; set; }
    public int Mystic { get; set; }

    // 物理・魔法・神秘のうち最大値.
    public int getLimitBreak()
    {
        // Example: Physic 3, Magic 5 and Mystic 2 give 5. If all three are negative the result is
        // negative too.
        return Mathf.Max(Physic, Mathf.Max(Magic, Mystic));
    }
}

[System.Serializable]
public class m_user_default
{
    /// <summary>
    /// Every value starts at 0 until it is set, because the empty constructor sets nothing.
    /// </summary>
    public m_user_default()
    {

    }

    public int Exp { get; set; }
    public int Rank { get; set; }
    public int Gem { get; set; }
    public int FriendPoint { get; set; }
    public int Gil { get; set; }
    public int Stamina { get; set; }
    public int RankMax { get; set; }
    public int SearchInterval { get; set; }
    public int StaminaInterval { get; set; }
    public int CharacterInventoryCap { get; set; }
    public int ItemInventoryCap { get; set; }
    public int MogSecretNeedMogPoint { get; set; }
    public int MogSecretNeedGoldTicket { get; set; }
    public int MogSecretNeedSilverTicket { get; set; }
    public int SearchGil { get; set; }
    public int HarvestInterval { get; set; }
    public int SkillFusionCost { get; set; }
    public int SkillFusionMaterialID { get; set; }
    public int SearchGilChain { get; set; }
    public int MemoriaItemScripTradeLimit { get; set; }
    public int OtherScripTradeLimit { get; set; }
    public int JobSkillLvUpCost { get; set; }
}

public class m_yakata
{
    // 課題内容.
    public enum YakataMissionType
    {
        /// <summary>
        /// The values are implicit and run from Null at 0 up to Max at 19. Max is the count of real
        /// types, and inserting a member shifts every later number that is stored as an int in
        /// MissionAdventType or MissionAchieveType.
        /// </summary>
        Null,               // なし
        QuestClear,         // クエストクリア数
        NQuestClear,        // ノーマルクエスト数
        SPQuestClear,       // スペシャルクエスト数
        YQuestClear,        // 闇クエスト数
        PlayerRank,         // プレイヤーランク
        AlchemyLv,          // 大幻境【覚醒】回数
        AlchemyEx,          // 大幻境【連環】回数
        FusionLv,           // 結晶錬金実行数
        FusionEx,           // 結晶錬金限界突破実行数
        FusionSkill,        // 結晶錬金武技実行数
        FusionOver,         // 結晶錬金限界超越実行数
        FusionPremium,      // 結晶錬金プレミア武技実行数
        PictlogicaClear,    // ピクトロジカクエスト
        PictlogicaPClear,   // PピクトロジカNorE
        LoginNum,           // 開拓日数
        PremiumMemoriaNum,  // マモリエ作成数.
        Review,             // レビュー.
        ThanksGalbelia,         // 合唱.
        Max
    };

    // 報酬取得状態.
    public enum Status
    {
        /// <summary>
        /// None is 0, Clear is 1 and GotReward is 2, in that order.
        /// </summary>
        None,
        Clear,
        GotReward
    };

    /// <summary>
    /// RewardMax sets the length of all three reward arrays, so RewardType, RewardId and
    /// RewardElement share the indexes 0 to 5.
    /// </summary>
    public const int RewardMax = 6;

    public m_yakata()
    {
        // Memoria always has five entries, all null at first, so code can index or assign a slot
        // from 0 to 4 without growing the list.
        Memoria = new List<m_yakata_memoria>();
        // 固定で5スロット.
        for (int i = 0; i < 5; ++i)
        {
            Memoria.Add(null);
        }
        // The three reward arrays hold zeros at first and are read together by index; a change to
        // one length must be made to all three.
        RewardType = new int[RewardMax];
        RewardId = new int[RewardMax];
        RewardElement = new int[RewardMax];
    }

    public int Id { get; set; }                       // ID
    public int SortId { get; set; }                   // ソートID
    public string Title { get; set; }                // 大幻境の名前
    public string Info { get; set; }                 // 大幻境の説明
    public int InfoPicId { get; set; }                // 大幻境の情報絵のID
    public int Difficulty { get; set; }               // 難易度
    public int PicDifficulty { get; set; }            // 難易度トロフィー絵. -1はなし.
    public int MissionAdventType { get; set; }        // 大幻境課題.

    public int MissionAdventParam1 { get; set; }      // 課題用パラメータ１.
    public int MissionAdventParam2 { get; set; }      // 課題用パラメータ２.
    public int MissionAchieveType { get; set; }       // 大幻境課題達成条件.
    public int MissionAchieveParam1 { get; set; }     // 条件用パラメータ１.
    public int MissionAchieveParam2 { get; set; }     // 条件用パラメータ２.
    public string Script { get; set; }               // スクリプト
    public int Bgm { get; set; }                      // BGM
    public List<m_yakata_memoria> Memoria { get; set; }              // マモリエ

    public string RewardName { get; set; }           // 報酬名
    public int RewardGil { get; set; }                // ギル
    public int RewardGem { get; set; }                // ジェム
    public int[] RewardType { get; set; }            // アイテムタイプ
    public int[] RewardId { get; set; }              // 報酬のID
    public int[] RewardElement { get; set; }         // 報酬の星属性

    public Status Stat { get; set; }
    public bool IsNew { get; set; }
}

public class m_yakata_memoria
{

    /// <summary>
    /// Equip starts as an empty list, so getSlotItem returns null until items are added.
    /// </summary>
    public m_yakata_memoria()
    {
        Equip = new List<u_item>();
    }

    public int Id { get; set; }
    public Master.u_character MemoriaData { get; set; }
    public List<Master.u_item> Equip{ get; set; }

    /// <summary>
    /// Returns the first item in Equip order whose EquipSlot equals slot, or null when none
    /// matches. Equip must not be null and must not contain null items.
    /// </summary>
    public Master.u_item getSlotItem(int slot)
    {
        Master.u_item ret = null;

        foreach (var it in Equip) {
            if( it.EquipSlot == slot ) {
                ret = it;
                break;
            }
        }
        return ret;
    }
}
