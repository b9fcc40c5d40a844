/*
 * Manages the leader and guest plates of Menu_PartyScript's quest-start and party-organize
 * screens, party tab switching, quest and Exabattlia launch, and the fusion effect's texture
 * setup. Leader buttons for plates 0–3 either toggle the leader-skill detail page, when the
 * pressed slot is already the leader, or create a Party_setleaderindex object to change the
 * leader. finishLeaderChange and finishEditLeaderChange redraw the plates from the current party
 * and close the detail view. Characters come from MenuCommon.UserUnit's current party and
 * PossData, or from FixParty when UseFixParty is set, and their job and main-weapon ids are copied
 * into GameResData.player before loading. Each of the isStart…/isEdit…ExtDispMode flags must match
 * the Page1/Page2 visibility that the setDisp methods apply.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class Menu_PartyScript : BodyMenuBase
{
    //---- 開始クエスト ----//
    public void startQuestUpdate()
    {
        //クエスト・エンドレス・闇のかがり火開始時
        MainMenuScript.QuestPartyUpdate(true);
        // QuestPartyUpdate receives true here, while the Exabattlia start path in
        // successBattleStart passes false; the leader skill awake check runs after the party
        // update.
        LeaderSkill.CheckSkillAwake(false);
    }

    //リーダースキル詳細ボタン0
    private void pushLeaderExtension0()
    {
        SoundDrv.PlaySe("se1001");
        // Each of the four leader plate buttons plays the same sound and then passes its fixed
        // slot 0–3. The sound plays even when the slot turns out to have no leader skill.
        funcLeaderExtension(0);
    }
    //リーダースキル詳細ボタン1
    private void pushLeaderExtension1()
    {
        SoundDrv.PlaySe("se1001");
        funcLeaderExtension(1);
    }
    //リーダースキル詳細ボタン2
    private void pushLeaderExtension2()
    {
        SoundDrv.PlaySe("se1001");
        funcLeaderExtension(2);
    }
    //リーダースキル詳細ボタン3
    private void pushLeaderExtension3()
    {
        SoundDrv.PlaySe("se1001");
        funcLeaderExtension(3);
    }

    //リーダースキル詳細ボタン処理
    private void funcLeaderExtension(int index)
    {
        // A press on the plate that is already the leader toggles its skill detail page. A press
        // on any other slot 0–3 is treated as a request to make that slot the leader.
        if (checkLeaderIndex(index))		//リーダーインデックスチェック
        {
            u_user_party current_party = MenuCommon.UserUnit.getCurrentParty();
            u_character target_character = null;
            // A normal party resolves the character through the id stored in the current party's
            // chara array, and a fixed party takes it from FixParty. If neither yields a
            // character, the press does nothing.
            if (UseFixParty == false && MenuCommon.UserUnit.PossData.ContainsKey(current_party.chara[index]))
            {
                target_character = MenuCommon.UserUnit.PossData[current_party.chara[index]];
            }
            else if (UseFixParty == true && FixParty[index] != null)
            {
                target_character = FixParty[index].MemoriaData;
            }

            // The toggle happens only when the character also has a leader skill, so pressing a
            // leader without one leaves the plate on Page1.
            if (target_character != null)
            {
                //リーダースキルデータ取得
                m_unit_leader_skill unit_leader_skill = target_character.getUnitLeaderSkill();

                //リーダースキル取得できていたら
                if (unit_leader_skill != null)
                {
                    //詳細表示非表示切り替え
                    if (isStartLeaderExtDispMode)
                    {
                        // The flag is flipped together with setDispStartLeader so that the next
                        // press reverses the page. Changing one without the other would put the
                        // view and the toggle out of step.
                        setDispStartLeader(false);
                        isStartLeaderExtDispMode = false;
                    }
                    else
                    {
                        setDispStartLeader(true);
                        isStartLeaderExtDispMode = true;
                    }
                }
            }
        }
        else	//リーダー未設定の場合はAPIでリーダー設定
        {
            // A new GameObject hosting Party_setleaderindex is created for each request. The last
            // argument false marks the quest-start screen, while funcEditLeaderExtension passes
            // true.
            GameObject party_setleaderindex_parts = new GameObject("party_setleaderindex_apiobj");
            var party_setleaderindex_script = party_setleaderindex_parts.AddComponent<Party_setleaderindex>();
            party_setleaderindex_script.startSet(index, this, false);
            // QuestResData.leaderId and the awake check are updated at once with the requested
            // slot, without waiting for startSet to complete.
            QuestResData.leaderId = index;
            LeaderSkill.CheckSkillAwake(false);
        }
    }

    //リーダー切り替え処理終了
    public void finishLeaderChange()
    {
        // Redraws the quest-start plates from the party's current LeaderIndex, so it must run
        // after that index has changed.
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        for (int i = 0; i < 5; ++i)
        {
            // Slot 4 is skipped, so the loop only touches Plate_0 to Plate_3. The guest plate is
            // drawn elsewhere and only toggled by pushFriendExtension.
            if (i == 4) continue;

            // Plates are found by name under startingQuestObject, so Plate_0 to Plate_3 must exist
            // there, each with the child objects used below.
            GameObject plate_object = startingQuestObject.transform.Find("Plate_" + i).gameObject;

            // The button and collider are re-enabled only outside the tutorial. During the
            // tutorial their current state is left as it is.
            if (!MainMenuScript.IsTutorial)
            {
                plate_object.GetComponent<UIButtonMessage>().enabled = true;
                plate_object.GetComponent<BoxCollider>().enabled = true;
            }

            u_character target_character = null;
            if (UseFixParty == false && MenuCommon.UserUnit.PossData.ContainsKey(party_data.chara[i]))
            {
                target_character = MenuCommon.UserUnit.PossData[party_data.chara[i]];
            }
            else if (UseFixParty == true && FixParty[i] != null)
            {
                target_character = FixParty[i].MemoriaData;
            }

            if (target_character != null)
            {
                m_unit_leader_skill unit_leader_skill = target_character.getUnitLeaderSkill();
                //リーダー選択表示
                plate_object.transform.Find("LeaderSelect").gameObject.SetActive(true);

                // Only a leader with a leader skill gets the cursor, particle and name filter. A
                // leader without one keeps the leader icon, but these are hidden and the particle
                // is stopped.
                if (i == party_data.LeaderIndex)	//リーダー
                {
                    plate_object.transform.Find("LeaderSelect").GetComponent<UISprite>().spriteName = "Menu_LeaderSelectBtn_1";       //アイコン差し替え

                    if (unit_leader_skill != null)  //リーダースキルがあったら表示
                    {
                        plate_object.transform.Find("Cursor").gameObject.SetActive(true);                                               //カーソル表示
                        plate_object.transform.Find("Particle").gameObject.SetActive(true);                                             //パーティクル表示
                        plate_object.transform.Find("Particle/Particle1").GetComponent<ParticleSystem>().Play();                        //パーティクル再生開始
                        plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(true);                            //リーダープレート名フィルタ表示切替
                    }
                    else                            //リーダースキルがなかったら
                    {
                        plate_object.transform.Find("Cursor").gameObject.SetActive(false);                                              //カーソル非表示
                        plate_object.transform.Find("Particle").gameObject.SetActive(false);                                           //パーティクル非表示
                        plate_object.transform.Find("Particle/Particle1").GetComponent<ParticleSystem>().Stop();                       //パーティクル停止
                        plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(false);                           //リーダープレート名フィルタ表示切替
                    }

                }
                else	//リーダー以外
                {
                    plate_object.transform.Find("LeaderSelect").GetComponent<UISprite>().spriteName = "Menu_LeaderSelectBtn_0";       //アイコン差し替え
                    plate_object.transform.Find("Cursor").gameObject.SetActive(false);                                                  //カーソル非表示
                    plate_object.transform.Find("Particle").gameObject.SetActive(false);                                                //パーティクル非表示
                    plate_object.transform.Find("Particle/Particle1").GetComponent<ParticleSystem>().Stop();                           //パーティクル停止
                    plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(false);                               //リーダープレート名フィルタ表示切替
                }

                //リーダースキル説明設定
                if (unit_leader_skill != null)
                {
                    // Page2 text is set for any slot whose character has a leader skill, not only
                    // for the leader. setDispStartLeader later decides which Page2 is actually
                    // visible.
                    plate_object.transform.Find("Page2/LeaderCharacteristic").gameObject.SetActive(true);
                    plate_object.transform.Find("Page2/LeaderCharacteristic/Text_LeaderCharacteristicData").GetComponent<AutoScaleLabel>().setString(unit_leader_skill.getInfoText(false));
                }
                else
                {
                    plate_object.transform.Find("Page2/LeaderCharacteristic").gameObject.SetActive(false);
                }

                //プレミアムスキル設定とメモリアデータ受け渡し
                MainMenuScript.SetPremiumSkill(target_character, i, true);
            }
            else	//キャラデータが取れないときに完全に初期化する
            {
                // When no character is found for the slot, every indicator is hidden and
                // GameResData.player for that slot has its premium data reinitialised.
                plate_object.transform.Find("Cursor").gameObject.SetActive(false);
                plate_object.transform.Find("Particle").gameObject.SetActive(false);
                plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(false);
                plate_object.transform.Find("Page2/LeaderCharacteristic").gameObject.SetActive(false);
                plate_object.transform.Find("LeaderSelect").gameObject.SetActive(false);

                GameResData.player[i].premiumData.Initialize();
            }

        }

        // Every plate 0–3 is reset to Page1 with an unrotated cursor, and the flag is cleared to
        // match, because the leader slot may have moved.
        setDispStartLeader(false);
        isStartLeaderExtDispMode = false;
    }

    //開始クエスト画面リーダースキル詳細表示切り替え
    private void setDispStartLeader(bool setting)
    {
        // LeaderIndex is read on each call, so the detail page always follows the current leader,
        // and non-leader plates are forced back to Page1. Example: with LeaderIndex 2 and setting
        // true, Plate_2's cursor turns 180° about Y and its Page2 shows, while Plate_0, 1 and 3
        // show Page1.
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        for (int i = 0; i < 4; ++i)
        {
            string path_header = string.Format("Plate_{0}", i);
            if (i == party_data.LeaderIndex)
            {
                startingQuestObject.transform.Find(path_header + "/Cursor").localRotation = setting ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.Euler(0f, 0f, 0f);
                startingQuestObject.transform.Find(path_header + "/Page1").gameObject.SetActive(!setting);
                startingQuestObject.transform.Find(path_header + "/Page2").gameObject.SetActive(setting);
            }
            else
            {
                startingQuestObject.transform.Find(path_header + "/Cursor").localRotation = Quaternion.Euler(0f, 0f, 0f);
                startingQuestObject.transform.Find(path_header + "/Page1").gameObject.SetActive(true);
                startingQuestObject.transform.Find(path_header + "/Page2").gameObject.SetActive(false);
            }
        }
    }

    //フレンドキャラ
    private void pushFriendExtension()
    {
        // The guest comes from Menu_GuestSelectScript in a normal party and from FixParty slot 4
        // in a fixed party. Unlike the leader buttons, the sound plays only when the toggle
        // actually happens.
        u_character target_character = null;
        if (UseFixParty == false)
        {
            target_character = Menu_GuestSelectScript.GuestCharacterData;
        }
        else if (FixParty[4] != null)
        {
            target_character = FixParty[4].MemoriaData;
        }

        if (target_character != null)
        {
            m_unit_leader_skill unit_leader_skill = target_character.getUnitLeaderSkill();
            if (unit_leader_skill != null)
            {
                SoundDrv.PlaySe("se1001");

                // isStartFriendExtDispMode is kept in step with setDispStartFriend in the same way
                // as the leader flag.
                if (isStartFriendExtDispMode)
                {
                    setDispStartFriend(false);
                    isStartFriendExtDispMode = false;
                }
                else
                {
                    setDispStartFriend(true);
                    isStartFriendExtDispMode = true;
                }
            }
        }
    }

    /// <summary>
    /// Shows Page2 and turns the guest cursor 180° about Y when setting is true. When it is false,
    /// Page1 is restored with an unrotated cursor.
    /// </summary>
    private void setDispStartFriend(bool setting)
    {
        startingQuestObject.transform.Find("Plate_Guest/Cursor").localRotation = setting ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.Euler(0f, 0f, 0f);
        startingQuestObject.transform.Find("Plate_Guest/Page1").gameObject.SetActive(!setting);
        startingQuestObject.transform.Find("Plate_Guest/Page2").gameObject.SetActive(setting);
    }

    //---- 開始クエスト終わり ----//

    //---- パーティ編成 ----//

    //リーダースキル詳細ボタン0
    private void pushEditLeaderExtension0()
    {
        SoundDrv.PlaySe("se1001");
        // These are the same fixed-slot buttons as on the quest-start screen, routed to the
        // organize plates under partyOrganizeRootObject.
        funcEditLeaderExtension(0);
    }
    //リーダースキル詳細ボタン1
    private void pushEditLeaderExtension1()
    {
        SoundDrv.PlaySe("se1001");
        funcEditLeaderExtension(1);
    }
    //リーダースキル詳細ボタン2
    private void pushEditLeaderExtension2()
    {
        SoundDrv.PlaySe("se1001");
        funcEditLeaderExtension(2);
    }
    //リーダースキル詳細ボタン3
    private void pushEditLeaderExtension3()
    {
        SoundDrv.PlaySe("se1001");
        funcEditLeaderExtension(3);
    }

    //リーダースキル詳細ボタン処理
    private void funcEditLeaderExtension(int index)
    {
        if (checkLeaderIndex(index))		//リーダーインデックスチェック
        {
            u_user_party current_party = MenuCommon.UserUnit.getCurrentParty();
            // Only PossData is consulted here. Fixed parties are not considered on the organize
            // screen.
            u_character target_character = MenuCommon.UserUnit.PossData[current_party.chara[index]];
            if (target_character != null)
            {
                //リーダースキルデータ取得
                m_unit_leader_skill unit_leader_skill = target_character.getUnitLeaderSkill();
                //リーダースキル取得できていたら
                if (unit_leader_skill != null)
                {
                    //詳細表示非表示切り替え
                    if (isEditLeaderExtDispMode)
                    {
                        setDispEditLeader(false);
                        isEditLeaderExtDispMode = false;
                    }
                    else
                    {
                        setDispEditLeader(true);
                        isEditLeaderExtDispMode = true;
                    }
                }
            }
        }
        else	//リーダー未設定の場合はAPIでリーダー設定
        {
            GameObject party_setleaderindex_parts = new GameObject("party_setleaderindex_apiobj");
            var party_setleaderindex_script = party_setleaderindex_parts.AddComponent<Party_setleaderindex>();
            // The third argument true marks the request as coming from the organize screen.
            // QuestResData and the awake check are not touched on this path.
            party_setleaderindex_script.startSet(index, this, true);
        }
    }

    /// <summary>
    /// <リーダー変更終了
    /// </summary>
    public void finishEditLeaderChange()
    {
        // Organize-screen counterpart of finishLeaderChange for Plate_0 to Plate_3. It handles the
        // icon, cursor, name filter and Page2 text, but it has no particle, no tutorial collider
        // handling and no premium skill setup.
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        for (int i = 0; i < 4; ++i)
        {
            GameObject plate_object = partyOrganizeRootObject.transform.Find("Plate_" + i).gameObject;

            //キャラデータ取得
            if (MenuCommon.UserUnit.PossData.ContainsKey(party_data.chara[i]))
            {
                u_character character_data = MenuCommon.UserUnit.PossData[party_data.chara[i]];
                m_unit_character target_character_unit = character_data.getUnitData();
                m_unit_leader_skill unit_leader_skill = character_data.getUnitLeaderSkill();

                //リーダー選択表示
                plate_object.transform.Find("LeaderSelect").gameObject.SetActive(true);

                if (i == party_data.LeaderIndex)	//リーダー
                {
                    plate_object.transform.Find("LeaderSelect").GetComponent<UISprite>().spriteName = "Menu_LeaderSelectBtn_1";       //アイコン差し替え

                    if (unit_leader_skill != null)  //リーダースキルがあったら表示
                    {
                        plate_object.transform.Find("Cursor").gameObject.SetActive(true);       //カーソル表示
                        plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(true);       //リーダープレート名フィルタ表示切替
                    }
                    else                            //リーダースキルがなかったら
                    {
                        plate_object.transform.Find("Cursor").gameObject.SetActive(false);      //カーソル非表示
                        plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(false);       //リーダープレート名フィルタ表示切替
                    }

                }
                else	//リーダー以外
                {
                    plate_object.transform.Find("LeaderSelect").GetComponent<UISprite>().spriteName = "Menu_LeaderSelectBtn_0";       //アイコン差し替え
                    plate_object.transform.Find("Cursor").gameObject.SetActive(false);      //カーソル非表示
                    plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(false);       //リーダープレート名フィルタ表示切替
                }

                //リーダースキル説明設定
                if (unit_leader_skill != null)
                {
                    plate_object.transform.Find("Page2/LeaderCharacteristic").gameObject.SetActive(true);
                    plate_object.transform.Find("Page2/LeaderCharacteristic/Text_LeaderCharacteristicData").GetComponent<AutoScaleLabel>().setString(unit_leader_skill.getInfoText(false));
                }
                else
                {
                    plate_object.transform.Find("Page2/LeaderCharacteristic").gameObject.SetActive(false);
                }
            }
            else	//キャラデータが取れないときに完全に初期化する
            {
                plate_object.transform.Find("Cursor").gameObject.SetActive(false);
                plate_object.transform.Find("CharacteristicFrameFilter").gameObject.SetActive(false);
                plate_object.transform.Find("Page2/LeaderCharacteristic").gameObject.SetActive(false);
                plate_object.transform.Find("LeaderSelect").gameObject.SetActive(false);
            }
        }

        // Closes the detail page and clears isEditLeaderExtDispMode, so the next press on the
        // leader opens the page again.
        setDispEditLeader(false);
        isEditLeaderExtDispMode = false;
    }

    //編成のリーダーインデックスを判別
    private bool checkLeaderIndex(int index)
    {
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        // True only when index equals the current party's LeaderIndex. This single check decides
        // between toggling the detail page and requesting a leader change.
        return (party_data.LeaderIndex == index);
    }

    //パーティ編成リーダースキル詳細表示切り替え
    private void setDispEditLeader(bool setting)
    {
        // Applies the same layout rule as setDispStartLeader, but under partyOrganizeRootObject.
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        for (int i = 0; i < 4; ++i)
        {
            string path_header = string.Format("Plate_{0}", i);
            if (i == party_data.LeaderIndex)
            {
                partyOrganizeRootObject.transform.Find(path_header + "/Cursor").localRotation = setting ? Quaternion.Euler(0f, 180f, 0f) : Quaternion.Euler(0f, 0f, 0f);
                partyOrganizeRootObject.transform.Find(path_header + "/Page1").gameObject.SetActive(!setting);
                partyOrganizeRootObject.transform.Find(path_header + "/Page2").gameObject.SetActive(setting);
            }
            else
            {
                partyOrganizeRootObject.transform.Find(path_header + "/Cursor").localRotation = Quaternion.Euler(0f, 0f, 0f);
                partyOrganizeRootObject.transform.Find(path_header + "/Page1").gameObject.SetActive(true);
                partyOrganizeRootObject.transform.Find(path_header + "/Page2").gameObject.SetActive(false);
            }
        }

    }

    //---- パーティ編成終わり ----//

    /// <summary>
    /// 通常パーティの装備・職業をゲームデータへ戻す
    /// </summary>
    public static void ReturnFixParty()
    {
        // Copies each normal-party member's job id and main weapon into GameResData.player slots
        // 0–3, then reloads all characters. This overwrites whatever gotoQuest wrote from a fixed
        // party.
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        for (int i = 0; i < 5; ++i)
        {
            // Slot 4 is never restored here. Ids not found in PossData and null entries are
            // skipped, which leaves that player's earlier data unchanged.
            if (i == 4) continue;
            if (!MenuCommon.UserUnit.PossData.ContainsKey(party_data.chara[i])) continue;

            u_character character_data = MenuCommon.UserUnit.PossData[party_data.chara[i]];
            if (character_data == null) continue;

            m_unit_character unit_data = character_data.getUnitData();
            GameResData.player[i].jobId = unit_data.Gid;
            // The character's item at position 0 from getItemData is used as the main weapon.
            u_item weapon_item = MenuCommon.UserItem.getItemData(character_data.Id, 0);
            // The weapon kind is the item id divided by 1000 with integer division. For example,
            // an Iid of 12345 gives kind 12 and id 12345.
            GameResData.player[i].equipMainWeapon.kind = weapon_item.Iid / 1000;
            GameResData.player[i].equipMainWeapon.id = weapon_item.Iid;
        }
        CharacterLoader.AllLoad();
    }

    /// <summary>
    /// クエスト開始
    /// </summary>
    public static void gotoQuest()
    {
        //固定パーティの装備・職業を設定
        if (IsYakata && UseFixParty)
        {
            // When IsYakata and UseFixParty are both set, all five slots, including the guest,
            // take their job and Equip[0] weapon from FixParty. Null entries keep their previous
            // values.
            for (int i = 0; i < 5; ++i)
            {
                if (FixParty[i] != null)
                {
                    m_unit_character unit_data = FixParty[i].MemoriaData.getUnitData();
                    GameResData.player[i].jobId = unit_data.Gid;
                    GameResData.player[i].equipMainWeapon.kind = FixParty[i].Equip[0].Iid / 1000;
                    GameResData.player[i].equipMainWeapon.id = FixParty[i].Equip[0].Iid;
                }
            }
            // AllLoad runs once, after every slot has been written, rather than once per slot.
            CharacterLoader.AllLoad();
        }

        //チュートリアル時のゲストキャラ設定
        if (MainMenuScript.IsTutorial && Menu_QuestScript.SelectMapID == 701)
        {
            // For map 701, quests 2 and 3, during the tutorial, the guest's job is always written
            // to slot 4. The weapon is applied only when a Kind 0 item exists and updateCharacter
            // is set.
            if (Menu_QuestScript.SelectQuestID == 2 || Menu_QuestScript.SelectQuestID == 3)
            {
                int guest_index = 4;
                // The guest unit comes from Menu_GuestSelectScript.GuestCharacterData, so that
                // data must be set before this tutorial quest starts.
                m_unit_character guest_unit = Menu_GuestSelectScript.GuestCharacterData.getUnitData();
                GameResData.player[guest_index].jobId = guest_unit.Gid;

                m_unit_weapon guest_weapon = null;
                List<u_item> guest_items = Menu_GuestSelectScript.GuestItem;
                if (guest_items != null)
                {
                    foreach (u_item item in guest_items)
                    {
                        // The first item with Kind 0 is taken as the weapon and looked up in
                        // MasterData.UnitWeaponData by its Iid. Any later Kind 0 items are
                        // ignored.
                        if (item.Kind == 0)
                        {
                            guest_weapon = MasterData.UnitWeaponData[item.Iid];
                            break;
                        }
                    }

                    if (guest_weapon != null && Menu_GuestSelectScript.updateCharacter)
                    {
                        GameResData.player[4].equipMainWeapon.kind = guest_weapon.Id / 1000;
                        GameResData.player[4].equipMainWeapon.id = guest_weapon.Id;
                        // Only slot 4 is reloaded. updateCharacter is then cleared, so a repeated
                        // call does not reload the guest again.
                        CharacterLoader.LoadRequestAll(4);
                        Menu_GuestSelectScript.updateCharacter = false;
                    }
                }
            }
        }

        // These flags are set before the loading sequence starts. The Exabattlia flag is cleared,
        // and the endless flag mirrors IsEndless, which also chooses Endless_OP over Opening.
        MenuCommon.isGotoExabattlia = false;
        MenuCommon.isGotoEndless = IsEndless;
        MainMenuScript.MenuUINumUpdate = true;
        if (IsEndless)
        {
            SeqList.Endless_OP.EntryLoading();
        }
        else
        {
            SeqList.Opening.EntryLoading();
        }
    }

    //エクサバトリア開始
    private void gotoExabattlia()
    {
        SoundDrv.PlaySe("se1001");
        // The input mask blocks the menu while the request is in flight; failureBattleStart closes
        // it again.
        MainMenuScript.dispMenuInputMask();
        // An existing API_Access on this object is reused, and one is added only when none is
        // present.
        API_Access api_access = gameObject.GetComponent<API_Access>();
        if (api_access == null)
        {
            api_access = gameObject.AddComponent<API_Access>();
        }
        api_access.StartAccess(DefineURL.EXABATTLIA_BATTLE_START, null, new DelegateSuccess(successBattleStart), new DelegateFailure(failureBattleStart), false, false);
    }

    //エクサバトリア開始通信成功
    private void successBattleStart(Dictionary<string, object> retDat)
    {
        // The flag and the party update come first, and then Exa_OP loading is requested. The
        // response fields below are written after that request.
        MenuCommon.isGotoExabattlia = true;
        MainMenuScript.QuestPartyUpdate(false);
        SeqList.Exa_OP.EntryLoading();

        // Each of the five players gets a default of an empty directory and version 0. These
        // defaults are overwritten only when the response carries psver.
        MenuCommon.PremiumAssetVer[] asset_versions = new MenuCommon.PremiumAssetVer[5];
        for (int i = 0; i < 5; ++i)
        {
            asset_versions[i] = new MenuCommon.PremiumAssetVer() { Directory = string.Empty, Version = 0 };
        }

        if (retDat.ContainsKey("returnData"))
        {
            Dictionary<string, object> return_data = (Dictionary<string, object>)retDat["returnData"];
            // Values are converted through ToString and int.Parse, so fp, plate and feverRem must
            // all be present and numeric whenever returnData exists.
            MenuCommon.UserPoint.FriendPoint = int.Parse(return_data["fp"].ToString());
            Menu_ExaBattlia.matMonster.plate = int.Parse(return_data["plate"].ToString());
            Menu_ExaBattlia.feverDat.remTime = int.Parse(return_data["feverRem"].ToString());
        }

        if (retDat.ContainsKey("psver"))
        {
            // psver is read as an array, and its first five entries are used, one per player slot,
            // so it needs at least five elements.
            Dictionary<string, object>[] ps_versions = (Dictionary<string, object>[])retDat["psver"];
            for (int i = 0; i < 5; ++i)
            {
                // Convert.ToString and Convert.ToInt32 turn each entry's dir and ver into the
                // PremiumAssetVer for that slot.
                asset_versions[i] = new MenuCommon.PremiumAssetVer() { Directory = System.Convert.ToString(ps_versions[i]["dir"]), Version = System.Convert.ToInt32(ps_versions[i]["ver"]) };
            }
        }

        for (int i = 0; i < 5; ++i)
        {
            // Null player slots are skipped. Every other slot receives its version, either the
            // default or the one from the response.
            if (GameResData.player[i] == null) continue;
            GameResData.player[i].premiumData.assetversion = asset_versions[i];
        }

        MainMenuScript.SetExaMonster();
    }

    //エクサバトリア開始通信失敗
    private void failureBattleStart(Dictionary<string, object> retDat)
    {
        // The window and both masks are closed first, so every branch below starts from a cleared
        // screen.
        MainMenuScript.closeMenuWindow();
        MainMenuScript.closeMenuInputMaskAlpha();
        MainMenuScript.closeMenuInputMask();

        bool disp_window = false;
        if (retDat.ContainsKey("returnData"))
        {
            Dictionary<string, object> return_data = (Dictionary<string, object>)retDat["returnData"];
            if (return_data.ContainsKey("errorCode"))
            {
                int error_code = int.Parse(return_data["errorCode"].ToString());
                string message = string.Empty;
                string callback = string.Empty;
                // The error code chooses a message and the name of a method on this component
                // (returnTop, returnQuest or returnEntry), which is handed to the OK window
                // together with gameObject as the target. Code 109 and a missing errorCode both
                // open the ep window instead, and any other code shows nothing.
                switch (error_code)
                {
                    case 200:
                        message = "ヒュージプレートが完成しました";
                        callback = "returnTop";
                        disp_window = true;
                        break;
                    case 210:
                        message = "エクサバトリアは終了しました";
                        callback = "returnQuest";
                        disp_window = true;
                        break;
                    case 109:
                        MainMenuScript.closeMenuWindow();
                        MainMenuScript.closeMenuInputMask();
                        MEnu_ExaEpWindow.InitEpWindow(0);
                        return;
                    case 180:
                        // Code 180 also refreshes the friend point from the response and flags the
                        // menu numbers for update. Code 181 only shows its message.
                        MenuCommon.UserPoint.FriendPoint = int.Parse(return_data["fp"].ToString());
                        MainMenuScript.MenuUINumUpdate = true;
                        message = "このモンスターは逃走しました\n直前に使用したePは返却されます";
                        callback = "returnEntry";
                        disp_window = true;
                        break;
                    case 181:
                        message = "このモンスターは逃走しました";
                        callback = "returnEntry";
                        disp_window = true;
                        break;
                    default:
                        disp_window = false;
                        break;
                }

                if (disp_window)
                {
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, message, Vector2.zero, gameObject, callback, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
                }
            }
            else
            {
                MainMenuScript.closeMenuWindow();
                MainMenuScript.closeMenuInputMask();
                MEnu_ExaEpWindow.InitEpWindow(0);
            }
        }
        else
        {
            // Without returnData, a generic failure window is shown with no target and no
            // callback.
            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, "通信に失敗しました", Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
        }
    }

    //エクサバトリアトップへ戻る
    private void returnTop()
    {
        // Each return handler plays the OK sound, switches the body menu, and then closes the
        // window it was called from.
        ExabUtility.PlaySE_OK();
        MainMenuScript.startExabattliaFestival();
        MainMenuScript.changeBodyMenu("Menu_ExaBattlia", Menu_ExaBattlia.GobjMyself, "TopPanelActive", null, false, true, false, false);
        MainMenuScript.closeMenuWindow();
    }

    //クエスト画面へ戻る
    private void returnQuest()
    {
        ExabUtility.PlaySE_OK();
        // Leaving for the quest screen ends Exabattlia, hides the tutorial cursor on footer button
        // 1, clears IsQuestSelect and sets staminaRatioCheckFlag before switching to Menu_Quest.
        MainMenuScript.endExabattlia();
        MainMenuScript.FooterObject.transform.Find("FooterButton1/TutorialSelectCursor").gameObject.SetActive(false);
        Menu_QuestScript.IsQuestSelect = false;
        MenuCommon.staminaRatioCheckFlag = true;
        MainMenuScript.changeBodyMenu("Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "genMapItem", null, true, true, false, false);
        MainMenuScript.closeMenuWindow();
    }

    //前の画面へ戻る
    private void returnEntry()
    {
        ExabUtility.PlaySE_OK();
        MainMenuScript.closeMenuWindow();
        // Goes back through MainMenuScript's own back-button handler.
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
    }

    private void OnDisable()
    {
    }

    //---- パーティ切り替え ----//
    private void pushTab0() { if (MenuCommon.UserUnit.CurrentPartyNo != 0 && MainMenuScript.BodySceneChangeFlag == false) { SoundDrv.PlaySe("se1001"); setTab(0); } }
    /// <summary>
    /// Each tab button ignores a press on the tab already selected and any press made during a body
    /// scene change.
    /// </summary>
    private void pushTab1() { if (MenuCommon.UserUnit.CurrentPartyNo != 1 && MainMenuScript.BodySceneChangeFlag == false) { SoundDrv.PlaySe("se1001"); setTab(1); } }
    private void pushTab2() { if (MenuCommon.UserUnit.CurrentPartyNo != 2 && MainMenuScript.BodySceneChangeFlag == false) { SoundDrv.PlaySe("se1001"); setTab(2); } }
    private void pushTab3() { if (MenuCommon.UserUnit.CurrentPartyNo != 3 && MainMenuScript.BodySceneChangeFlag == false) { SoundDrv.PlaySe("se1001"); setTab(3); } }
    private void pushTab4() { if (MenuCommon.UserUnit.CurrentPartyNo != 4 && MainMenuScript.BodySceneChangeFlag == false) { SoundDrv.PlaySe("se1001"); setTab(4); } }

    private void setTab(int index)
    {
        // A new Party_switchparty object is created for each switch and started with the target
        // index and this menu.
        GameObject party_switchparty_parts = new GameObject("party_switchparty_apiobj");
        var party_switchparty_script = party_switchparty_parts.AddComponent<Party_switchparty>();
        party_switchparty_script.startSwitch(index, this, false, null, false);
    }

    //---- パーティ切り替え終わり ----//

    //リーダー設定
    private void pushLeaderSet()
    {
        SoundDrv.PlaySe("se1001");
        MainMenuScript.dispLeaderSettingWindow();
    }

    /// <summary>
    /// パーティの切り替え終了
    /// </summary>
    public void finishSwitchParty()
    {
        // The input mask stays up while the coroutine runs. The coroutine is started by its method
        // name string, so renaming switchCharacterLoad would stop it from starting.
        MainMenuScript.dispMenuInputMask();
        StartCoroutine("switchCharacterLoad");
    }

    /// <summary>
    /// キャラクター情報更新コルーチン
    /// </summary>
    IEnumerator switchCharacterLoad()
    {
        // Slots 0–3 are handled one at a time, and the loop waits for CharacterLoader to go idle
        // before each request, so every load starts only when the loader is free.
        u_user_party party_data = MenuCommon.UserUnit.getCurrentParty();
        for (int i = 0; i < 4; ++i)
        {
            //読み込み完了まで待つ
            while (CharacterLoader.IsLoading())
            {
                yield return 0;
            }


            u_character change_character = null;
            string c_id = party_data.chara[i];
            if (MenuCommon.UserUnit.PossData.ContainsKey(c_id))
            {
                change_character = MenuCommon.UserUnit.PossData[c_id];
                MenuCommon.LoadCharacter(i, change_character);
            }
            // updateCharacterStatus is called for every slot, with null when the party's id is not
            // in PossData, so empty slots are refreshed as well.
            MainMenuScript.updateCharacterStatus(i, change_character);
        }

        //読み込み完了まで待つ
        while (CharacterLoader.IsLoading())
        {
            yield return 0;
        }

        // After the last load finishes, isQuestStartEdit selects which screen is rebuilt.
        if (isQuestStartEdit)
        {
            setStartingQuestMenu();
        }
        else
        {
            setPartyOrganizeRootMenu();
        }
    }

    /// <summary>
    /// Shows the LINE object only under the tab for the current party number, among ListTab_0 to
    /// ListTab_4.
    /// </summary>
    private void tabInitialize()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i == MenuCommon.UserUnit.CurrentPartyNo)
            {
                MainMenuScript.PartyPresetTabObject.transform.Find(string.Format("ListTab_{0}/LINE", i)).gameObject.SetActive(true);
            }
            else
            {
                MainMenuScript.PartyPresetTabObject.transform.Find(string.Format("ListTab_{0}/LINE", i)).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// サポートメモリアの入れ替え演出の開始
    /// </summary>
    private void selectEditSupport()
    {
        //サポートメモリアの交換が可能かどうか
        if (MenuCommon.isSupportMemoriaEnabled)
        {
            // When support memoria editing is disabled, nothing happens, not even the sound.
            // Otherwise the support window is initialised with the current party.
            SoundDrv.PlaySe("se1001");
            MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().editSupportWindow.Initialize(MenuCommon.UserUnit.getCurrentParty());
        }
    }

    /// <summary>
    /// キャラクター合成テクスチャ読込
    /// </summary>
    private IEnumerator loadTexture_Fusion()
    {
        // The list is cleared and then filled in a fixed order: the fusion target's texture first,
        // then one texture for each non-null MaterialBox entry in index order. The texture indices
        // used further down depend on this order.
        effectTextureList.Clear();

        // 合成先
        Texture2D reading;

        do
        {
            // GetCharaTexture is polled once per frame until it returns a texture.
            reading = AssetLoader.GetCharaTexture(OldFusionTarget.getGid());
            yield return reading;
        } while (reading == null);

        effectTextureList.Add(reading);

        // 合成素材 
        for (int i = 0; i < 10; i++)
        {
            if (MaterialBox[i] != null)
            {
                do
                {
                    reading = AssetLoader.GetCharaTexture(MaterialBox[i].CharacterData.getGid());
                    yield return reading;
                } while (reading == null);

                effectTextureList.Add(reading);
            }
        }

        // The effect root is reset to the origin and hidden before setup, so a previous run is
        // stopped before its textures are replaced.
        MainMenuScript.mainMenuScript.windowManager.FusionEffect.transform.localPosition = Vector3.zero;

        //すでに出現してたらけす
        MainMenuScript.mainMenuScript.windowManager.FusionEffect.SetActive(false);
        GameObject effectroot;
        // The prefab is instantiated only the first time. It is placed at z -1000 under
        // FusionEffect on the same layer and named enshutu_fusion, so later runs find it by that
        // name.
        if (MainMenuScript.mainMenuScript.windowManager.FusionEffect.transform.childCount == 0)
        {
            effectroot = Object.Instantiate(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().fusionEffectPrefab) as GameObject;
            effectroot.layer = MainMenuScript.mainMenuScript.windowManager.FusionEffect.layer;
            effectroot.transform.parent = MainMenuScript.mainMenuScript.windowManager.FusionEffect.transform;

            Vector3 effect_local_pos = new Vector3(0.0f, 0.0f, -1000.0f);
            effectroot.transform.localPosition = effect_local_pos;
            effectroot.transform.localScale = Vector3.one;
            effectroot.name = "enshutu_fusion";
        }
        else
        {
            effectroot = MainMenuScript.mainMenuScript.windowManager.FusionEffect.transform.Find("enshutu_fusion").gameObject;
        }

        // エフェクトの再生を行う
        Script_SpriteStudio_Root[] srs = effectroot.GetComponentsInChildren<Script_SpriteStudio_Root>();
        foreach (Script_SpriteStudio_Root r in srs)
        {
            // Every SpriteStudio root under the effect is started with the same play arguments
            // before the textures are swapped.
            r.AnimationPlay(-1, 1, -1, 0.0f);
        }

        // エフェクトのテクスチャを差し替える
        int tex_count = 0;

        // fusionTex goes into material slot 8 of the background part and slot 16 of the effect
        // part, each only when that part has a SpriteStudio root.
        Script_SpriteStudio_Root mr = effectroot.transform.Find("fusion_BG_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
        if (mr != null)
        {
            mr.TableMaterial[8].mainTexture = fusionTex;
        }
        mr = effectroot.transform.Find("fusion_Effect_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
        if (mr != null)
        {
            mr.TableMaterial[16].mainTexture = fusionTex;
        }

        // 合成先ベースキャラ
        GameObject basecharaprefab = effectroot.transform.Find("fusion_baseChara_Control").gameObject;
        // tex_count walks effectTextureList in the order it was filled, so entry 0 is the base
        // character.
        Texture2D basecharatex = effectTextureList[tex_count]; tex_count++;
        Script_SpriteStudio_Root basecharapart = basecharaprefab.GetComponentInChildren<Script_SpriteStudio_Root>();
        basecharapart.TableMaterial[0].mainTexture = basecharatex;

        // 合成素材
        for (int i = 0; i < 10; i++)
        {
            // Material plates are named with a two-digit, one-based number: i = 0 finds
            // fusion_sozai01_Control and i = 9 finds fusion_sozai10_Control. Each texture goes
            // into material (i + 6) * 4, so slot 0 uses material 24 and slot 9 uses material 60.
            GameObject sozaimatPrefab = effectroot.transform.Find(string.Format("fusion_sozai{0,0:D2}_Control", i + 1)).gameObject;
            if (MaterialBox[i] != null)
            {
                sozaimatPrefab.SetActive(true);
                // tex_count advances only for non-null materials, matching the entries skipped
                // during loading. For example, with materials in slots 0 and 3, slot 3 reads list
                // entry 2.
                Texture2D tex = effectTextureList[tex_count]; tex_count++;
                Script_SpriteStudio_Root part = sozaimatPrefab.GetComponentInChildren<Script_SpriteStudio_Root>();
                part.TableMaterial[(i + 6) * 4].mainTexture = tex;

            }
            else
            {
                sozaimatPrefab.SetActive(false);
            }
        }

        // The waiting flag is set before the effect is shown and its sound played, and the
        // coroutine ends right after.
        isWaitingFusionEffect = true;
        MainMenuScript.mainMenuScript.windowManager.FusionEffect.SetActive(true);
        SoundDrv.PlaySe("se1031");
        yield break;
    }
}
