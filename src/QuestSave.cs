/*
 * Saves and restores the resume snapshot of a quest in progress as two encrypted binary files:
 * resumeQuest for quest-level data and resumeBattle for battle-level data, with a separate pair of
 * file names for endless mode. StartSet captures the snapshot when a quest begins, Continue and
 * EndSet update the battle part, and Load reads both files back. After Load, LoadGuestData
 * restores the menu and guest state and sets questData.isResume, which LoadDropData requires
 * before it rebuilds drops, steals and premium totals. Reset deletes all four files and writes
 * empty snapshots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using JsonFx.Json;

public class QuestSave : MonoBehaviour
{
    /// <summary>
    /// The early returns run in order. Yakata and extra-battle quests leave the snapshot untouched.
    /// A chocobo dungeon only rerolls premSkillRandomAll on the existing resumeBattle and saves
    /// nothing. Group 701 and multiplayer quests get new empty snapshot objects that are not filled
    /// or saved.
    /// </summary>
    public static void StartSet()
    {
        if (Menu_PartyScript.IsYakata)
        {
            return;
        }
        if (GameResData.questData.isExa)
        {
            return;
        }
        if (GameResData.questData.isChocoboDungeon)
        {
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    QuestResData.resumeBattle.premSkillRandomAll[i][j] = UnityEngine.Random.Range(0, 100);
                }
            }
            return;
        }
        // New objects replace any previous snapshot, so stale data from an earlier quest is not
        // carried into this one.
        QuestResData.resumeBattle = new ResumeData.BattleResume();
        QuestResData.resumeQuest = new ResumeData.QuestResume();
        
        if (GameResData.questData.groupId == 701)
        {
            return;
        }
        
        if (GameResData.questData.isMulti)
        {
            return;
        }
        
        QuestResData.continueNum = 0;
        QuestResData.resumeBattle.IsPlaying = true;
        QuestResData.resumeQuest.eP = QuestResData.eP;
        bool guestEnable = GameResData.player[4].enable;
        // State starts at 0 here. EndSet sets it to 4, and LoadDropData clears stealItem when it
        // reads back 2.
        QuestResData.resumeBattle.State = 0;
        QuestResData.resumeQuest.IsGuestEnable = guestEnable;
        // rootId and the menu selection are always stored. Guest details are stored only when
        // slot 4 is enabled. LoadGuestData reads rootId back either way.
        QuestResData.resumeQuest.rootId = GameResData.questData.rootId;
        QuestResData.resumeQuest.nowQuestCategorie = (int)MenuCommon.nowQuestCategorie;
        QuestResData.resumeQuest.SelectMapID = Menu_QuestScript.SelectMapID;
        QuestResData.resumeQuest.SelectQuestID = Menu_QuestScript.SelectQuestID;
        if (guestEnable)
        {
            QuestResData.resumeQuest.GuestRank = Menu_GuestSelectScript.GuestUserRank;
            QuestResData.resumeQuest.GuestName = Menu_GuestSelectScript.GuestName;
            QuestResData.resumeQuest.GuestUserID = Menu_GuestSelectScript.GuestUserID;
            QuestResData.resumeQuest.IsGuestFriend = Menu_GuestSelectScript.IsGuestFriend;
            QuestResData.resumeQuest.GuestCharacterData = Menu_GuestSelectScript.GuestCharacterData;
            QuestResData.resumeQuest.GuestItem = Menu_GuestSelectScript.GuestItem;
        }


        // Assumes that dropSet, battleGil and battleElement have at least one entry per battle and
        // six slots each.
        int battleNum = GameResData.questBattleData.Length;

        for (int i = 0; i < battleNum; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                QuestResData.resumeQuest.dropSet[i].id[j] = GameResData.questBattleData[i].dropData[j].itemId;
                QuestResData.resumeQuest.dropSet[i].type[j] = GameResData.questBattleData[i].dropData[j].itemType;
                QuestResData.resumeQuest.dropSet[i].num[j] = GameResData.questBattleData[i].dropData[j].itemNum;
            }
        }
        for (int i = 0; i < battleNum; i++)
        {
            QuestResData.resumeQuest.battleGil[i] = GameResData.questBattleData[i].gil;
            for (int j = 0; j < 6; j++)
            {
                QuestResData.resumeQuest.battleElement[i][j] = GameResData.questBattleData[i].element[j];
            }
        }

        // stealItem must be non-null, and its count must fit the stealSet arrays. LoadDropData
        // reads back at most five entries and stops at the first id of -1.
        for (int i = 0; i < QuestResData.stealItem.Count; i++)
        {
            QuestResData.resumeQuest.stealSet.id[i] = QuestResData.stealItem[i].id;
            QuestResData.resumeQuest.stealSet.type[i] = QuestResData.stealItem[i].type;
            QuestResData.resumeQuest.stealSet.num[i] = QuestResData.stealItem[i].num;
        }
        
        // Called after the new objects exist, so it fills them instead of creating its own.
        CreateSlotSummonList();

        // Unity's integer Random.Range excludes the maximum, so each stored roll is 0 to 99. The
        // rolls are saved with the snapshot, not rolled again on load by this class.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 12; j++)
            {
                // プレミアムスキル用
                QuestResData.resumeBattle.premSkillRandomAll[i][j] = UnityEngine.Random.Range(0, 100);
            }
            for (int j = 0; j < 2; j++)
            {
                // 職業スキル用
                QuestResData.resumeBattle.jobSkillRand[i][j] = UnityEngine.Random.Range(0, 100);
            }
        }

        // Picks a random slot from 0 to 4 until one is enabled and has a cid above 0. This relies
        // on at least one such slot existing, otherwise the loop does not end.
        while (true)
        {
            int rand = UnityEngine.Random.Range(0, 5);
            if (!GameResData.player[rand].enable)
            {
                continue;
            }
            if (GameResData.player[rand].cid <= 0)
            {
                continue;
            }

            QuestResData.resumeBattle.premEnCourageId = rand;
            break;
        }


        // エンドレスの時のみのIDをリザルトと共有する為に代入

        if (Menu_PartyScript.IsEndless)
        {
            QuestResData.resumeQuest.endlessId = Menu_Endless.mainData.eid;
        }

        // Stores the cid of all five support entries, whether or not the matching player slot is
        // enabled.
        for (int i = 0; i < 5; i++)
        {
            QuestResData.resumeQuest.supportId[i] = GameResData.support[i].cid;
        }
        QuestResData.resumeQuest.userFrog = QuestResData.userFrog;
        QuestResData.resumeQuest.guestFrog = QuestResData.guestFrog;
        QuestResData.resumeBattle.isGetPictroEp = QuestResData.isGetPictroEp;

        Utility.Log("QuestSave.StartSet()");
        // Writes both files at once, to the endless pair when in endless mode.
        QuestSave.SaveAll(Menu_PartyScript.IsEndless);
    }
    /// <summary>
    /// Fills resumeQuest.slotSummonList with ten ability ids picked from abilities with SorceryType
    /// 3 and IsSlot 1. Picks are made with replacement, so the same id can appear more than once.
    /// At least one ability must match, because Range(0, 0) returns 0 and indexing an empty list
    /// throws. Missing snapshot objects are created first.
    /// </summary>
    public static void CreateSlotSummonList()
    {
        if (QuestResData.resumeBattle == null)
        {
            QuestResData.resumeBattle = new ResumeData.BattleResume();
        }
        List<m_unit_ability> availableList = new List<m_unit_ability>();
        int num = 10;
        int[] satisfiedList = new int[num];
        for (int i = 0; i < num; i++)
        {
            satisfiedList[i] = -1;
        }
        foreach (m_unit_ability data in MasterData.UnitAbilityData.Values)
        {
            // 3 召喚魔法
            if (data.SorceryType == 3 && data.IsSlot == 1)
            {
                availableList.Add(data);
            }
        }

        for (int i = 0; i < num; i++)
        {
            int tmp = UnityEngine.Random.Range(0, availableList.Count);
            satisfiedList[i] = availableList[tmp].Id;
        }
        if (QuestResData.resumeQuest == null)
        {
            QuestResData.resumeQuest = new ResumeData.QuestResume();
        }
        for (int i = 0; i < num; i++)
        {
            QuestResData.resumeQuest.slotSummonList[i] = satisfiedList[i];
        }
        QuestResData.resumeBattle.nextSlotRand = UnityEngine.Random.Range(0, 100);
    }
    /// <summary>
    /// Copies the saved rootId and menu selection back into the live menu state whether or not a
    /// guest was saved. It sets questData.isResume, which LoadDropData checks. It returns false
    /// when no guest was saved and true after restoring the guest fields. An existing rootId array
    /// shorter than the saved one would make the copy index out of range.
    /// </summary>
    public static bool LoadGuestData()
    {
        if (GameResData.questData == null)
        {
            int length = QuestResData.resumeQuest.rootId.Length;
            GameResData.questData = new GameResData.QuestData(length);
            Utility.Log(length);
        }
        GameResData.questData.isResume = true;
        if (GameResData.questData.rootId == null)
        {
            int length = QuestResData.resumeQuest.rootId.Length;
            GameResData.questData.rootId = new string[length];
        }


        for (int i = 0; i < QuestResData.resumeQuest.rootId.Length; i++)
        {
            GameResData.questData.rootId[i] = QuestResData.resumeQuest.rootId[i];
            Utility.Log(QuestResData.resumeQuest.rootId[i]);
        }
        MenuCommon.nowQuestCategorie = (MenuCommon.QuestType)QuestResData.resumeQuest.nowQuestCategorie;
        Menu_QuestScript.SelectMapID = QuestResData.resumeQuest.SelectMapID;
        Menu_QuestScript.SelectQuestID = QuestResData.resumeQuest.SelectQuestID;
        if (!QuestResData.resumeQuest.IsGuestEnable)
        {
            return false;
        }

        // マルチ関連
        Menu_GuestSelectScript.GuestUserRank = QuestResData.resumeQuest.GuestRank;
        Menu_GuestSelectScript.GuestName = QuestResData.resumeQuest.GuestName;
        Menu_GuestSelectScript.GuestUserID = QuestResData.resumeQuest.GuestUserID;
        Menu_GuestSelectScript.IsGuestFriend = QuestResData.resumeQuest.IsGuestFriend;
        Menu_GuestSelectScript.GuestCharacterData = QuestResData.resumeQuest.GuestCharacterData;
        Menu_GuestSelectScript.GuestItem = QuestResData.resumeQuest.GuestItem;
        return true;
    }
    /// <summary>
    /// Returns without work unless LoadGuestData has marked the quest as resumed, and always skips
    /// chocobo dungeons.
    /// </summary>
    public static void LoadDropData()
    {
        if (GameResData.questData == null)
        {
            return;
        }
        if (!GameResData.questData.isResume)
        {
            return;
        }
        if (GameResData.questData.isChocoboDungeon)
        {
            return;
        }

        int battleNum = GameResData.questBattleData.Length;

        for (int i = 0; i < battleNum; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                // Every battle's saved drops are written back into questBattleData. Only battles
                // with an index below resumeBattle.BattleNum are added to the result list; for
                // example, with BattleNum 2, battles 0 and 1 count, and later battles are restored
                // but not yet counted.
                QuestResData.DropItem item = new QuestResData.DropItem();
                item.type = QuestResData.resumeQuest.dropSet[i].type[j];
                item.id = QuestResData.resumeQuest.dropSet[i].id[j];
                item.name = MenuCommon.GetItemName(item.type, item.id);
                item.num = QuestResData.resumeQuest.dropSet[i].num[j];
                GameResData.questBattleData[i].dropData[j].itemName = item.name;
                GameResData.questBattleData[i].dropData[j].itemType = item.type;
                GameResData.questBattleData[i].dropData[j].itemId = item.id;
                GameResData.questBattleData[i].dropData[j].itemNum = item.num;

                // まだ未処理のものは結果に入れない
                if (i < QuestResData.resumeBattle.BattleNum)
                {
                    // A type or id of -1 marks an empty drop slot.
                    if (item.type != -1 && item.id != -1)
                    {
                        bool is_found = false;
                        // Only artifacts are merged by type and id. For example, an existing
                        // artifact entry with num 1 plus a saved one with num 2 becomes a single
                        // entry with num 3. Other types are appended even when they repeat.
                        if (item.type == (int)Define.eItemType.artifact)
                        {
                            for (int k = 0; k < QuestResData.dropData.dropItem.Count; ++k)
                            {
                                QuestResData.DropItem targetItem = QuestResData.dropData.dropItem[k];
                                if (targetItem.type == item.type && targetItem.id == item.id)
                                {
                                    QuestResData.dropData.dropItem[k].num += item.num;
                                    is_found = true;
                                    break;
                                }
                            }
                        }
                        if (!is_found)
                        {
                            item.name = MenuCommon.GetItemName(item.type, item.id);
                            QuestResData.dropData.dropItem.Add(item);
                            Utility.Log("itemGet:" + item.name + ":" + item.type + ":" + item.id);
                        }
                    }
                }
            }
            GameResData.questBattleData[i].gil = QuestResData.resumeQuest.battleGil[i];
            for (int j = 0; j < 6; j++)
            {
                GameResData.questBattleData[i].element[j] = QuestResData.resumeQuest.battleElement[i][j];
            }
        }
        // The same DropItem object is added once per count, so every added entry shares one
        // instance, and changing num on one changes them all.
        if (QuestResData.resumeBattle.pictroGetChocobo > 0)
        {
            QuestResData.DropItem chocobo = new QuestResData.DropItem();
            chocobo.name = "チョコボ";
            chocobo.type = (int)Define.eItemType.more;
            chocobo.id = 126;
            chocobo.num = 1;
            for (int i = 0; i < QuestResData.resumeBattle.pictroGetChocobo; i++)
            {
                QuestResData.dropData.dropItem.Add(chocobo);
            }
        }

        // In any other state, the saved steals are appended to whatever stealItem already holds.
        // stealItem must be non-null here.
        if (QuestResData.resumeBattle.State == 2)
        {
            QuestResData.stealItem.Clear();
        }
        // Reads at most five entries and stops at the first id of -1. The name is looked up in the
        // master table for the item's type; other types keep an empty name, and an id missing from
        // its table makes the lookup throw.
        for (int i = 0; i < 5; i++)
        {
            QuestResData.DropItem item = new QuestResData.DropItem();
            item.id = QuestResData.resumeQuest.stealSet.id[i];
            item.type = QuestResData.resumeQuest.stealSet.type[i];
            item.num = QuestResData.resumeQuest.stealSet.num[i];
            if (item.id == -1)
            {
                break;
            }
            string name = string.Empty;
            switch ((Define.eItemType)item.type)
            {
                case Define.eItemType.plate:
                    {
                        m_unit_character data = MasterData.UnitCharacterData[item.id];
                        name = data.Name;
                    }
                    break;
                case Define.eItemType.weapon:
                    {
                        m_unit_weapon data = MasterData.UnitWeaponData[item.id];
                        name = data.Name;
                    }
                    break;
                case Define.eItemType.ability:
                    {
                        m_unit_ability data = MasterData.UnitAbilityData[item.id];
                        name = data.Name;
                    }
                    break;
                case Define.eItemType.material:
                    {
                        m_unit_material data = MasterData.UnitMaterialData[item.id];
                        name = data.Name;
                    }
                    break;
                case Define.eItemType.stock:
                    {
                        m_unit_stock data = MasterData.UnitStockData[item.id];
                        name = data.Name;
                    }
                    break;
            }
            item.name = name;
            QuestResData.stealItem.Add(item);
        }
        // The totals are rebuilt from the saved premCount of each enabled slot whose premium data
        // is enabled, grouped by jobId. For example, two such slots with jobId 261 and counts 3
        // and 4 give gilStealTotal 7.
        QuestResData.gilStealTotal = 0;
        QuestResData.frogTotal = 0;
        QuestResData.pictroPsTotal = 0;
        for (int i = 0; i < 5; i++)
        {
            if (!GameResData.player[i].enable)
            {
                continue;
            }
            if (!GameResData.player[i].premiumData.enable)
            {
                continue;
            }
            int jobId = GameResData.player[i].jobId;
            if (jobId == 261)
            {
                QuestResData.gilStealTotal += QuestResData.resumeBattle.premCount[i];
            }
            if (jobId == 124)
            {
                QuestResData.frogTotal += QuestResData.resumeBattle.premCount[i];
            }
            if (jobId == 377)
            {
                QuestResData.pictroPsTotal += QuestResData.resumeBattle.premCount[i];
            }
        }
        QuestResData.isGetPictroEp = QuestResData.resumeBattle.isGetPictroEp;
    }
    /// <summary>
    /// Marks the snapshot as finished (State 4, not playing) and rewrites both files. It does
    /// nothing if no battle snapshot exists.
    /// </summary>
    public static void EndSet()
    {
        if (QuestResData.resumeBattle == null)
        {
            return;
        }

        QuestResData.resumeBattle.State = 4;
        QuestResData.resumeBattle.IsPlaying = false;

        QuestSave.SaveAll(Menu_PartyScript.IsEndless);
    }
    /// <summary>
    /// Sets IsPlaying again and rewrites only the battle file; the quest file keeps its last saved
    /// contents.
    /// </summary>
    public static void Continue()
    {
        if (QuestResData.resumeBattle == null)
        {
            return;
        }
        QuestResData.resumeBattle.IsPlaying = true;
        QuestSave.SaveBattle(Menu_PartyScript.IsEndless);
    }
    /// <summary>
    /// Picks the normal or endless file pair. The objects created before the reads remain only if
    /// every later read throws before assigning.
    /// </summary>
    public static void Load(bool isEndless)
    {
        Utility.Log("QuestSave:Load 0");
        string resumeDataFileName = ResumeData.QuestResumeDataFileName;
        string battleResumeDataFileName = ResumeData.QuestBattleResumeDataFileName;
        if (isEndless)
        {
            resumeDataFileName = ResumeData.EndlessResumeDataFileName;
            battleResumeDataFileName = ResumeData.EndlessBattleResumeDataFileName;
        }
        Utility.Log("QuestSave:Load 1");
        if (QuestResData.resumeQuest == null)
        {
            QuestResData.resumeQuest = new ResumeData.QuestResume();
        }
        Utility.Log("QuestSave:Load 2");
        if (QuestResData.resumeBattle == null)
        {
            QuestResData.resumeBattle = new ResumeData.BattleResume();
        }
        Utility.Log("QuestSave:Load 3");
        // The LoadFile reads come first, and each deletes its file only when the call returns. If
        // one throws, the file is kept and the error is only logged.
        try
        {
            QuestResData.resumeQuest = SaveLoadUtility.LoadFile<ResumeData.QuestResume>(resumeDataFileName);
            if (File.Exists(resumeDataFileName))
            {
                File.Delete(resumeDataFileName);
            }
        }
        catch
        {
            Utility.Log("QuestSave:Load 4");
        }
        try
        {
            QuestResData.resumeBattle = SaveLoadUtility.LoadFile<ResumeData.BattleResume>(battleResumeDataFileName);
            if (File.Exists(battleResumeDataFileName))
            {
                File.Delete(battleResumeDataFileName);
            }
        }
        catch
        {
            Utility.Log("QuestSave:Load 5");
        }
        // Both binary reads share one try, so if the first throws, the second is not attempted.
        // Any exception deletes both files and writes the current in-memory objects back with
        // SaveAll.
        try
        {
            QuestResData.resumeQuest = SaveLoadUtility.LoadBinary<ResumeData.QuestResume>(resumeDataFileName, UserData.SaveDataCryptoKey);
            QuestResData.resumeBattle = SaveLoadUtility.LoadBinary<ResumeData.BattleResume>(battleResumeDataFileName, UserData.SaveDataCryptoKey);
        }
        catch
        {
            Utility.Log("QuestSave:Load 6");
            if (File.Exists(resumeDataFileName))
            {
                File.Delete(resumeDataFileName);
            }
            Utility.Log("QuestSave:Load 7");
            if (File.Exists(battleResumeDataFileName))
            {
                File.Delete(battleResumeDataFileName);
            }
            Utility.Log("QuestSave:Load 8");
            QuestSave.SaveAll(isEndless);
        }

        // エンドレスのID比較
        if (isEndless)
        {
            // With no quest snapshot, a fresh one is saved and resumeBattle keeps whatever was
            // loaded. An existing snapshot is only kept if its endlessId matches the current
            // endless id.
            if (QuestResData.resumeQuest == null)
            {
                QuestResData.resumeQuest = new ResumeData.QuestResume();
                QuestSave.SaveAll(isEndless);		// 一応保存
            }
            else if (QuestResData.resumeQuest.endlessId != Menu_Endless.mainData.eid)
            {
                // When endlessId differs from the current eid, both files are deleted and then
                // written again as empty data.
                if (File.Exists(resumeDataFileName))
                {
                    File.Delete(resumeDataFileName);
                }
                if (File.Exists(battleResumeDataFileName))
                {
                    File.Delete(battleResumeDataFileName);
                }
                QuestResData.resumeQuest = new ResumeData.QuestResume();
                QuestResData.resumeBattle = new ResumeData.BattleResume();
                QuestSave.SaveAll(isEndless);		// 一応保存
            }
        }
        Utility.Log("QuestSave:Load 15");
    }
    /// <summary>
    /// resumeBattle must be non-null because its isEndless flag is set before writing. Both objects
    /// are written encrypted with the same key to the pair chosen by isEndless.
    /// </summary>
    public static void SaveAll(bool isEndless)
    {
        QuestResData.resumeBattle.isEndless = isEndless;
        if (isEndless)
        {
            Utility.Log("EndlessSave:SaveAll");
            SaveLoadUtility.SaveBinary<ResumeData.QuestResume>(ResumeData.EndlessResumeDataFileName, QuestResData.resumeQuest, UserData.SaveDataCryptoKey);
            SaveLoadUtility.SaveBinary<ResumeData.BattleResume>(ResumeData.EndlessBattleResumeDataFileName, QuestResData.resumeBattle, UserData.SaveDataCryptoKey);
        }
        else
        {
            Utility.Log("QuestSave:SaveAll");
            SaveLoadUtility.SaveBinary<ResumeData.QuestResume>(ResumeData.QuestResumeDataFileName, QuestResData.resumeQuest, UserData.SaveDataCryptoKey);
            SaveLoadUtility.SaveBinary<ResumeData.BattleResume>(ResumeData.QuestBattleResumeDataFileName, QuestResData.resumeBattle, UserData.SaveDataCryptoKey);
        }
    }
    /// <summary>
    /// Writes only the battle file. Snapshot fields that live in resumeQuest are not updated by
    /// this call.
    /// </summary>
    public static void SaveBattle(bool isEndless)
    {
        QuestResData.resumeBattle.isEndless = isEndless;
        if (isEndless)
        {
            SaveLoadUtility.SaveBinary<ResumeData.BattleResume>(ResumeData.EndlessBattleResumeDataFileName, QuestResData.resumeBattle, UserData.SaveDataCryptoKey);
        }
        else
        {
            SaveLoadUtility.SaveBinary<ResumeData.BattleResume>(ResumeData.QuestBattleResumeDataFileName, QuestResData.resumeBattle, UserData.SaveDataCryptoKey);
        }
    }
    /// <summary>
    /// Deletes all four files, then writes the same pair of empty objects to both the endless and
    /// the normal file names. The endless battle file is written with isEndless true, and the later
    /// SaveAll(false) leaves the in-memory flag false.
    /// </summary>
    public static void Reset()
    {
        if (File.Exists(ResumeData.QuestResumeDataFileName))
        {
            File.Delete(ResumeData.QuestResumeDataFileName);
        }
        if (File.Exists(ResumeData.EndlessResumeDataFileName))
        {
            File.Delete(ResumeData.EndlessResumeDataFileName);
        }
        if (File.Exists(ResumeData.QuestBattleResumeDataFileName))
        {
            File.Delete(ResumeData.QuestBattleResumeDataFileName);
        }
        if (File.Exists(ResumeData.EndlessBattleResumeDataFileName))
        {
            File.Delete(ResumeData.EndlessBattleResumeDataFileName);
        }
        QuestResData.resumeQuest = new ResumeData.QuestResume();
        QuestResData.resumeBattle = new ResumeData.BattleResume();

        QuestSave.SaveAll(true);
        QuestSave.SaveAll(false);
    }
}
