/*
 * Prepares the static battle state for an expert capture battle from the selections held in
 * Menu_ExaBattlia, copies a unit's premium skill figures from master data into a player slot, and
 * drives the menu's popup windows. The generic popup, the detail popup and the two mail windows
 * are prebuilt GameObjects kept in static fields or lists; showing one means resizing its parts
 * for the message, wiring each button's UIButtonMessage target and method name, and activating it.
 * The generic and detail popups share isMenuWindowDisplay, so each display method refuses while it
 * is set and each close method clears it, while the read and send mail windows share
 * isMailWindowDisplay in the same way. Buttons left without a receiver call defaultCloseMenuWindow
 * or defaultCloseMenuWindowDetail on mainMenuScriptObject by name, which play a sound and close
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public partial class MainMenuScript : MonoBehaviour {

    //=========================================================================
    // 保護データ保存用
    // [引数] 
    // id      : キャラクタのユニークID
    //
    // [戻り値]
    // なし
    private static void SetProtectData(int id, string protect)
    {
        // An empty string means no index is listed, so the flags stay exactly as they were.
        if ( protect == string.Empty ) {
            return;
        }

        // The string is a comma-separated list of indices; for example "0,3" sets protect[0] and
        // protect[3] to true. An item that is not an integer makes int.Parse throw, so every item
        // after it is left unprocessed.
        string[] params_ = protect.Split(new char[]{','});
        for(int i = 0 ; i < params_.Length ; i++){
            int idx = int.Parse(params_[i]);

            // 配列の範囲チェック強化
            if(idx < 0 || idx >= GameResData.player[id].protect.Length){
                // Indices outside the player's protect array, such as 7 for an array of length 5
                // or any negative value, are skipped so one bad entry does not stop the rest.
                continue;
            }

            // Flags are only ever set here, never cleared, so any entry not listed keeps whatever
            // value it already had.
            GameResData.player[id].protect[idx] = true;
        }
    }

    //=========================================================================
    // エキスパートモンスター「生け捕り」用のセット
    // [引数] なし
    // [戻り値] なし
    public static void SetExaMonster()
    {
        // クエストデータリセット
        GameResData.questData = new GameResData.QuestData(1);
        // questData, exaData and the two lists below are replaced by new objects, so nothing from
        // an earlier quest carries over; isExa marks the new quest as the expert capture kind.
        GameResData.questData.isExa = true;

        // マップデータリセット
        Menu_QuestScript.SelectMapID = -1;

        // エキサパート
        GameResData.exaData = new GameResData.ExaData();
        // These lists are filled in step with exaData.monsterList: each monster adds one entry to
        // each list at the same index, and the battle wave built later maps enemy slot i and
        // position slot i to index i.
        GameResData.enemyPosData = new List<GameResData.EnemyPositionData>();
        GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();

        // 初期化に使ったデータを使用している？
        if ( Menu_ExaBattlia.matMonster != null )
        {
            // The limit's time_stamp is truncated to int and becomes the battle length; the
            // monster's times value becomes the retry count. Both are taken only when a matMonster
            // is present.
            GameResData.exaData.battleTime = (int)Menu_ExaBattlia.matMonster.limitTime.time_stamp;
            GameResData.exaRetryNum = Menu_ExaBattlia.matMonster.times;

            #region フィーバーなのか？
            GameResData.exaData.isFever = Menu_ExaBattlia.matMonster.isFever;
            #endregion
            
            #region フィーバー設定
            GameResData.exaData.plateNum = Menu_ExaBattlia.matMonster.plate;
            #endregion

            #region モンスターの設定
            // Each MonsterDat produces three records: a display record for results, a screen
            // position, and battle stats. Every display record gets the same label from
            // matMonster.lv, so lv 30 gives "Lv 30" for each monster.
            foreach ( Menu_ExaBattlia.MonsterDat dat in Menu_ExaBattlia.matMonster.monList )
            {
                // モンスター情報（バトル後の結果表示などで使用）
                GameResData.ExaMonsterData exaMonsterData = new GameResData.ExaMonsterData();
                exaMonsterData.no		= "Lv " + Menu_ExaBattlia.matMonster.lv;
                exaMonsterData.size	    = dat.size;
                exaMonsterData.id       = dat.gid;
                exaMonsterData.name     = dat.name;
                exaMonsterData.hp       = dat.hp;
                exaMonsterData.hpMax    = dat.hp_max;
                exaMonsterData.menuSize = dat.menu_size;
		        GameResData.exaData.monsterList.Add( exaMonsterData );

                // モンスターの位置
                GameResData.EnemyPositionData positionData = new GameResData.EnemyPositionData();
                int position = dat.position;
                m_battle_monster_position monPosData;
                // A position id missing from BattleMonsterPositionData falls back to entry 1, so
                // unknown positions put the monster at the first slot's coordinates.
                if ( MasterData.BattleMonsterPositionData.ContainsKey( position ) )
                {
                    monPosData = MasterData.BattleMonsterPositionData[ position ];
                }
                else
                {
                    monPosData = MasterData.BattleMonsterPositionData[ 1 ];
                }
                positionData.x = monPosData.PosX;
                positionData.y = monPosData.PosY;
                GameResData.enemyPosData.Add( positionData );

                // モンスターのステータス
                GameResData.QuestMonsterParam questMonData = new GameResData.QuestMonsterParam();
                questMonData.grapId  = dat.gid;
                questMonData.name    = dat.name;
                questMonData.maxHp   = dat.hp_max;
                questMonData.hp      = dat.hp;
                questMonData.def     = dat.def;
                questMonData.def_rate     = dat.def_rate;
                questMonData.mdef    = dat.mdef;
                questMonData.mdef_rate    = dat.mdef_rate;
                questMonData.resistData = dat.reg_data;
                questMonData.weakData   = dat.week_data;
                questMonData.addParam = dat.add_param;
                questMonData.dispOfsY = dat.disp_ofs_y;
                // picDifficulty is overwritten on every pass, so the quest ends up with the
                // difficulty of the last monster in monList.
                GameResData.questData.picDifficulty = dat.difficulty;
                GameResData.questMonsterDataList.Add( questMonData );
            }
            #endregion

            #region フィーバーの場合は７匹目のモンスター設定を上書き
            // In fever mode the position and stat lists just built are thrown away and refilled
            // with one entry from feverMonster, while exaData.monsterList keeps all normal
            // monsters for the result display.
            if ( GameResData.exaData.isFever )
            {
                GameResData.enemyPosData = new List<GameResData.EnemyPositionData>();
                GameResData.questMonsterDataList = new List<GameResData.QuestMonsterParam>();

                // モンスターの位置
                GameResData.EnemyPositionData positionData = new GameResData.EnemyPositionData();
                // feverMonster.position has 1 added before the lookup, so position 0 reads key 1
                // and position 6 reads key 7; a missing key again falls back to entry 1.
                int position = Menu_ExaBattlia.feverMonster.position + 1;
                m_battle_monster_position monPosData;
                if ( MasterData.BattleMonsterPositionData.ContainsKey( position ) )
                {
                    monPosData = MasterData.BattleMonsterPositionData[ position ];
                }
                else
                {
                    monPosData = MasterData.BattleMonsterPositionData[ 1 ];
                }
                positionData.x = monPosData.PosX;
                positionData.y = monPosData.PosY;
                GameResData.enemyPosData.Add( positionData );

                // モンスターのステータス
                GameResData.QuestMonsterParam questMonData = new GameResData.QuestMonsterParam();
                questMonData.grapId  = Menu_ExaBattlia.feverMonster.gid;
                questMonData.name    = Menu_ExaBattlia.feverMonster.name;
                questMonData.maxHp   = Menu_ExaBattlia.feverMonster.hp_max;
                questMonData.hp      = Menu_ExaBattlia.feverMonster.hp;
                questMonData.def     = Menu_ExaBattlia.feverMonster.def;
                questMonData.def_rate     = Menu_ExaBattlia.feverMonster.def;
                questMonData.mdef    = Menu_ExaBattlia.feverMonster.def;
                questMonData.mdef_rate    = Menu_ExaBattlia.feverMonster.def;
                questMonData.resistData = Menu_ExaBattlia.feverMonster.reg_data;
                questMonData.weakData   = Menu_ExaBattlia.feverMonster.week_data;
                questMonData.addParam = Menu_ExaBattlia.feverMonster.add_param;
                questMonData.dispOfsY = Menu_ExaBattlia.feverMonster.disp_ofs_y;
                GameResData.questData.picDifficulty = Menu_ExaBattlia.feverMonster.difficulty;
                GameResData.questMonsterDataList.Add( questMonData );
            }
            #endregion
        }
        else
        {
            // Without a matMonster, placeholder values are used: no fever, no plates, a battle
            // time of 60, and one display record with HP 5000 of 10000. Only a position is added
            // on this path, so questMonsterDataList stays empty.
            GameResData.exaData.isFever = false;
            GameResData.exaData.plateNum = 0;
            GameResData.exaData.battleTime = 60;

            GameResData.ExaMonsterData exaMonsterData = new GameResData.ExaMonsterData();
            exaMonsterData.id     = 0;
            exaMonsterData.no     = "No.000";
            exaMonsterData.name   = "exa_monster";
            exaMonsterData.hp     = 5000;
            exaMonsterData.hpMax  = 10000;
            exaMonsterData.size   = 1.0f;
            exaMonsterData.menuSize = 1.0f;
            GameResData.exaData.monsterList.Add( exaMonsterData );

            // モンスターの位置
            GameResData.EnemyPositionData positionData = new GameResData.EnemyPositionData();
            // Position is fixed at 1, so both branches of the lookup below read entry 1.
            int position = 1;
            m_battle_monster_position monPosData;
            if ( MasterData.BattleMonsterPositionData.ContainsKey( position ) )
            {
                monPosData = MasterData.BattleMonsterPositionData[ position ];
            }
            else
            {
                monPosData = MasterData.BattleMonsterPositionData[ 1 ];
            }
            positionData.x = monPosData.PosX;
            positionData.y = monPosData.PosY;
            GameResData.enemyPosData.Add( positionData );
        }

        // バトルデータ
        GameResData.questBattleData = new GameResData.QuestBattleData[1];
        GameResData.QuestBattleData battleData = new GameResData.QuestBattleData();
        // monNum is the number of display records, or 1 in fever mode because only the fever
        // monster's stats and position were loaded. Three normal monsters fill enemyId and
        // positionId slots 0, 1 and 2 with 0, 1 and 2.
        int monNum = GameResData.exaData.monsterList.Count;
        // フィーバー選択中なら７匹目固定
        if ( GameResData.exaData.isFever )
        {
            monNum = 1;
        }
        for ( int i = 0; i < monNum; ++i )
        {
            battleData.enemyId[ i ] = i;
            battleData.positionId[ i ] = i;
        }
        battleData.bgId       = 0;
        battleData.kind       = 0;
        battleData.sortType   = 1;

        GameResData.questBattleData[0] = battleData;

        // ドロップがある場合はドロップ設定を有効に
        QuestResData.isDropSet = true;

        // The guest slot is disabled and reinitialized before it may be reused for the assist
        // monster, so no earlier guest data stays in it.
        GameResData.player[(int)Define.eChara.GUEST].enable = false;
        GameResData.player[(int)Define.eChara.GUEST].Initialize();
        // With an assist monster selected, its fields are copied to exaData.assistMonster, the
        // guest is enabled with the monster's gid as jobId, and CharacterLoader is asked to load
        // the guest's resources.
        if ( Menu_ExaBattlia.selectAssistMonster != null )
        {
            GameResData.exaData.assistMonster.id = Menu_ExaBattlia.selectAssistMonster.id;
            GameResData.exaData.assistMonster.gid = Menu_ExaBattlia.selectAssistMonster.gid;
            GameResData.exaData.assistMonster.lv = Menu_ExaBattlia.selectAssistMonster.lv;
            GameResData.exaData.assistMonster.effectType = Menu_ExaBattlia.selectAssistMonster.effect_type;
            GameResData.exaData.assistMonster.effectValue = Menu_ExaBattlia.selectAssistMonster.effect_value;
            GameResData.exaData.assistMonster.text = Menu_ExaBattlia.selectAssistMonster.effect_text;

            GameResData.player[(int)Define.eChara.GUEST].enable = true;
            GameResData.player[(int)Define.eChara.GUEST].jobId = Menu_ExaBattlia.selectAssistMonster.gid;
            CharacterLoader.LoadRequestAll((int)Define.eChara.GUEST);
        }
        else
        {
            // Without a selection the assist record gets id -1 and zero or empty fields; the guest
            // is still enabled, but with jobId -1 and no load request.
            GameResData.exaData.assistMonster.id = -1;
            GameResData.exaData.assistMonster.gid = 0;
            GameResData.exaData.assistMonster.lv = 0;
            GameResData.exaData.assistMonster.effectType = 0;
            GameResData.exaData.assistMonster.effectValue = 0;
            GameResData.exaData.assistMonster.text = string.Empty;

            GameResData.player[(int)Define.eChara.GUEST].enable = true;
            GameResData.player[(int)Define.eChara.GUEST].jobId = -1;
        }

        // In both cases the guest gets no skill and a leader skill id of -1.
        GameResData.player[(int)Define.eChara.GUEST].skillData.id = Define.eSkill.none;
        GameResData.player[(int)Define.eChara.GUEST].leaderSkillData.id = -1;

        // 制限時間延長効果があるならここで設定
        float time = SupportMonsterCommon.GetParam(SupportMonsterCommon.EParam.time);
        // This runs after battleTime is set on either path, so the bonus is added on top: a base
        // of 60 with a time param of 15.7 gives 75, since the bonus is truncated to int. Zero or
        // negative values leave the time unchanged.
        if ( time > 0.0f )
        {
            GameResData.exaData.battleTime += (int)time;
        }
    }

    //=========================================================================
    // プレミアムスキルのセットアップ
    // [引数]
    // char_data : 編成に使用してるデータ
    // id        : ゲーム開始処理でキャラデータを取得するときに使用してた値。
    // isInit    : 初期化するならtrue。通常は未指定でOK。
    // [戻り値] なし
    public static void SetPremiumSkill(u_character char_data, int id, bool isInit = true)
    {
        //　モード切替中のポップアップで使う
        MenuCommon.PremiumAssetVer tmp_ver = GameResData.player [id].premiumData.assetversion;
        // assetversion and isHide are read before Initialize resets premiumData, because the reset
        // would discard them. The version is always restored; isHide is restored only when isInit
        // is false, so with the default true it keeps whatever Initialize set.
        bool tmp_isHide = GameResData.player [id].premiumData.isHide;

        GameResData.player[ id ].premiumData.Initialize();

        //　ver 設定を引き継ぐ
        GameResData.player[ id ].premiumData.assetversion = tmp_ver;

        //　Hideのon/offは必要ならば引き継ぐ。
        if ( !isInit ) {
            GameResData.player[ id ].premiumData.isHide = tmp_isHide;
        }

        // A PremiumSkillID of zero or less, or one absent from UnitPremiumSkill, leaves
        // premiumData just as Initialize left it apart from the restored fields.
        if ( char_data.PremiumSkillID > 0 )
        {
            int master_id = char_data.PremiumSkillID;
            if ( MasterData.UnitPremiumSkill.ContainsKey( master_id ) )
            {
                // Rarity selects the column of the per-rarity arrays: Rare 2 gives index 0 and
                // Rare 6 gives index 4. Any Rare outside 2 to 6, such as 1 or 7, falls back to
                // index 0, so each of those arrays needs at least five entries for the top rarity.
                int rare_index = char_data.Rare - 2;
                if ( rare_index < 0 || rare_index > 4 ) {
                    rare_index = 0;
                }

                m_unit_premium_skill premium_skill_data = MasterData.UnitPremiumSkill[ master_id ];

                GameResData.player[ id ].premiumData.enable = true;
                GameResData.player[ id ].premiumData.master_id  = premium_skill_data.Id;
                GameResData.player[ id ].premiumData.name       = premium_skill_data.Name;
                GameResData.player[ id ].premiumData.pointMax   = premium_skill_data.GaugeMax;

                GameResData.player[ id ].premiumData.damage     = premium_skill_data.DamageNum[ rare_index ];
                GameResData.player[ id ].premiumData.param0     = premium_skill_data.Param0[ rare_index ];
                GameResData.player[ id ].premiumData.param1     = premium_skill_data.Param1[ rare_index ];
                // Param2 and Rate are single values, taken as they are regardless of rarity.
                GameResData.player[ id ].premiumData.param2     = premium_skill_data.Param2;
                GameResData.player[ id ].premiumData.strRate    = premium_skill_data.StrRate[ rare_index ];
                GameResData.player[ id ].premiumData.intRate    = premium_skill_data.IntRate[ rare_index ];
                GameResData.player[ id ].premiumData.agiRate    = premium_skill_data.AgiRate[ rare_index ];
                GameResData.player[ id ].premiumData.lukRate    = premium_skill_data.LukRate[ rare_index ];
                GameResData.player[ id ].premiumData.rate       = premium_skill_data.Rate;

                // Exactly four memento entries are copied, so both the master Memento array and
                // premiumData.memento need at least four elements.
                for ( int i = 0; i < 4; ++i )
                {
                    GameResData.player[ id ].premiumData.memento[ i ] = premium_skill_data.Memento[ i ];
                }
            }
        }
    }

    //=========================================================================
    // [引数] なし
    // [戻り値] なし
    public static void QuestDataUpdate()
    {
    }

    //=========================================================================
    // スタミナ回復処理
    // [引数] なし
    // [戻り値] なし
    private void runStaminaRecovery()
    {
        // Any open popup is closed first, which also hides the input mask through closeMenuWindow.
        closeMenuWindow();

        SoundDrv.PlaySe( "se1001" );

        bool isChallenge = false;
        // Any quest category other than the enum's default value marks the recovery request as a
        // challenge.
        if ( MenuCommon.nowQuestCategorie != default(MenuCommon.QuestType) )
        {
            isChallenge = true;
        }

        // ゲームオブジェクトを生成してパラメータを渡す。
        GameObject obj = new GameObject("param_staminarecovery_apiobj");
        // The new object carries the challenge flag and the currently selected map and quest ids;
        // startSet hands over the request and this method returns without waiting for it.
        Param_staminarecovery apiObject = obj.AddComponent<Param_staminarecovery>();
        apiObject.startSet(isChallenge, Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID);

        // The input mask is shown again after the close above hid it, blocking menu input while
        // the recovery request runs.
        dispMenuInputMask();
    }

    //=========================================================================
    // プレミアム解放制限購入詳細ボタン
    // [引数] なし
    // [戻り値] なし
    private void pushBuyLimitButton()
    {
        Utility.Log("詳細表示");
        // The shop window object is activated before CheckWidowActive is called on its
        // Shop_AgeWindow component.
        GameObject shopWindowObj = Shop_AgeWindow.GetInstance();
        shopWindowObj.SetActive(true);
        shopWindowObj.GetComponent<Shop_AgeWindow>().CheckWidowActive(true);

    }

    #region 汎用方式メニューウインドウ表示
    /// <summary>
    /// 汎用メニューウインドウを表示する
    /// <summary>
    /// <param name="type">ウインドウのタイプ</param>
    /// <param name="message">ウインドウに表示するメッセージ</param>
    /// <param name="offset">ウインドウを表示するワールドオフセット位置</param>
    /// <param name="event_receiver1">type別 1番目のボタンイベント受取先. nullの場合defaultの閉じる処理をイベント受取先になる.</param>
    /// <param name="event_method1">type別 1番目のボタンイベント受取メソッド名</param>
    /// <param name="button_label1">type別 1番目のボタンテキスト. nullの場合はデフォルトテキストが入る.</param>
    /// <param name="event_receiver2">type別 2番目のボタンイベント受取先. nullの場合defaultの閉じる処理をイベント受取先になる.</param>
    /// <param name="event_method2">type別 2番目のボタンイベント受取メソッド名</param>
    /// <param name="button_label2">type別 2番目のボタンテキスト. nullの場合はデフォルトテキストが入る.</param>
    /// <returns>ウインドウの表示に成功ならtrue（すでにウインドウを表示中ならfalse）</returns>
    public static bool dispMenuWindow( MenuCommon.WindowType type, 
                                       string message, 
                                       Vector2 offset, 
                                       GameObject event_receiver1 = null,
                                       string event_method1 = null, 
                                       string button_label1 = "はい", 
                                       GameObject event_receiver2 = null,
                                       string event_method2 = null,
                                       string button_label2 = "いいえ",
                                       bool check_enable = false,
                                       string check_message = "プレミアムメモリアを返喚する"
                                      )
    {
        // Returns false without touching any object while a generic or detail popup is already
        // shown or bodySceneChangeFlag is set.
        if ( isMenuWindowDisplay || bodySceneChangeFlag ) {		// すでにウインドウ使用中
            return false;
        }

        // menuWindowList is indexed by the WindowType value, and the chosen window is reset to the
        // origin at z -200 before its parts are laid out.
        GameObject windowObj = menuWindowList[(int)type];
        windowObj.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f );

        // テキスト部分のサイズの調整
        string newlineString = "\n";
        // Line count is the number of "\n" plus one: "A\nB\nC" has length 5 and length 3 with
        // newlines removed, so (5 - 3) / 1 + 1 gives 3 lines. The shadow height is then both
        // shadow offsets plus three text line heights.
        int message_line_num = (message.Length - message.Replace(newlineString, string.Empty).Length) / newlineString.Length + 1;
        float shadow_height = MenuCommon.WindowSize.ShadowUpperOffset + MenuCommon.WindowSize.ShadowLowerOffset + MenuCommon.WindowSize.TextLineHight * message_line_num;
        // Only a YES_NO window with check_enable gets extra checkbox height; for any other type
        // check_enable is forced false, so the checkbox and Yes-button lock below are skipped.
        if ( type == MenuCommon.WindowType.YES_NO && check_enable ) {
            shadow_height += MenuCommon.WindowSize.CheckBoxHight;
        } else {
            check_enable = false;
        }

        // ウィンドウのサイズ調整
        GameObject windowWindowObj = windowObj.transform.Find("Window").gameObject;
        // The frame height is the shadow height plus the window's upper and lower offsets; its y
        // becomes half that height plus offset.y, and its x is moved by offset.x from its current
        // position.
        windowWindowObj.transform.localScale = new Vector3( windowWindowObj.transform.localScale.x,
                                                            shadow_height + MenuCommon.WindowSize.WindowUpperOffset + MenuCommon.WindowSize.WindowLowerOffset,
                                                            windowWindowObj.transform.localScale.z );

        windowWindowObj.transform.localPosition = new Vector3( windowWindowObj.transform.localPosition.x + offset.x,
                                                               windowWindowObj.transform.localScale.y / 2 + offset.y, 
                                                               windowWindowObj.transform.localPosition.z );

        // メニューウィンドウの背景の調整
        GameObject pattern0Obj = windowObj.transform.Find("Menu_BGPattern_0").gameObject;
        // The background pattern is 60 units shorter than the frame, but never under 1, and sits
        // 26 below the frame's y; a frame height of 200 gives a pattern height of 140.
        pattern0Obj.transform.localScale = new Vector3( pattern0Obj.transform.localScale.x,
                                                        Mathf.Max( ( windowWindowObj.transform.localScale.y - 60.0f ), 1.0f ),
                                                        pattern0Obj.transform.localScale.z );
        pattern0Obj.transform.localPosition = new Vector3( windowWindowObj.transform.localPosition.x,
                                                           windowWindowObj.transform.localPosition.y - 26.0f,
                                                           windowWindowObj.transform.localPosition.z );

        // シャドウウィンドウのサイズ調整
        GameObject windowShadowObj = windowObj.transform.Find("WindowShadow").gameObject;
        // The shadow takes exactly the computed height and follows the frame's y plus
        // WindowShadowOffset. Text, checkbox and buttons are placed from the shadow's position and
        // height, so they have to be set after this.
        windowShadowObj.transform.localScale = new Vector3( windowShadowObj.transform.localScale.x,
                                                            shadow_height,
                                                            windowShadowObj.transform.localScale.z );
        windowShadowObj.transform.localPosition = new Vector3( windowShadowObj.transform.localPosition.x, 
                                                               windowWindowObj.transform.localPosition.y + MenuCommon.WindowSize.WindowShadowOffset, 
                                                               windowShadowObj.transform.localPosition.z );

        // テキスト配置位置の調整
        GameObject textObj = windowObj.transform.Find("TextFont").gameObject;
        textObj.GetComponent<AutoScaleLabel>().setString(message);
        // The label text is set before its position, which is the shadow's y plus
        // ShadowTextOffset.
        textObj.transform.localPosition = new Vector3( textObj.transform.localPosition.x, windowShadowObj.transform.localPosition.y + MenuCommon.WindowSize.ShadowTextOffset, textObj.transform.localPosition.z );

        // プレミアムねっとメモリアの保護チェックボックスの初期化
        mainMenuScriptObject.GetComponent< MainMenuScript >().premiumCheckBoxState = false;


        if ( type == MenuCommon.WindowType.YES_NO )
        {
            // The checkbox belongs only to the YES_NO window. When enabled it is placed from the
            // shadow's y minus its height plus ShadowCheckBoxOffset and shown with the
            // Menu_CheckBox_3 sprite, the same sprite pushPremiumCheckBox uses for the unchecked
            // state.
            GameObject checkBoxObj = windowObj.transform.Find( "CheckBox" ).gameObject;
            if ( check_enable )
            {
                // ウインドウのチェック部分の配置位置を調整する
                checkBoxObj.transform.localPosition = new Vector3( checkBoxObj.transform.localPosition.x,
                                                                   windowShadowObj.transform.localPosition.y - windowShadowObj.transform.localScale.y + MenuCommon.WindowSize.ShadowCheckBoxOffset,
                                                                   checkBoxObj.transform.localPosition.z );

                // プレミアムねっとメモリアの保護チェックボックスの表画像の設定
                checkBoxObj.transform.Find("check").GetComponent<UISprite>().spriteName = "Menu_CheckBox_3";

                // ウインドウチェックボックスの文章の初期化
                checkBoxObj.transform.Find("text").GetComponent<AutoScaleLabel>().setString(check_message);

                checkBoxObj.SetActive( true );
            }
            else
            {
                checkBoxObj.SetActive( false );
            }
        }

        // The type is stored so SetMenuWindowCursor can tell whether the OK window is the one
        // showing.
        menuWindowType = type;

        switch( type )
        {
        case MenuCommon.WindowType.OK:		// OKウインドウ
            {
                // The OK button sits at the shadow's y minus its height plus ShadowButtonOffset,
                // the same formula the Yes and No buttons use.
                GameObject buttonObj = windowObj.transform.Find("OKButton").gameObject;
                buttonObj.transform.localPosition = new Vector3( buttonObj.transform.localPosition.x,
                                                                 windowShadowObj.transform.localPosition.y - windowShadowObj.transform.localScale.y + MenuCommon.WindowSize.ShadowButtonOffset,
                                                                 buttonObj.transform.localPosition.z );

                // OKボタンの処理
                UIButtonMessage popupOkButton = buttonObj.transform.Find("Button1").gameObject.GetComponent<UIButtonMessage>();

                // event_receiverがnullの場合やevent_methodが指定無しの場合は、「ウインドウだけ閉じる汎用処理」をポップアップさせます。
                if ( event_receiver1 == null || string.IsNullOrEmpty( event_method1 ) ) {
                    popupOkButton.target = mainMenuScriptObject;
                    popupOkButton.functionName = "defaultCloseMenuWindow";
                }
                else {
                    popupOkButton.target = event_receiver1;
                    popupOkButton.functionName = event_method1;
                }

                UILabel popupOkLabel = popupOkButton.transform.Find("ButtonText").gameObject.GetComponent<UILabel>();
                // The label is set even when the default close handler is wired, so a plain OK
                // window still shows button_label1, "はい" unless given.
                popupOkLabel.text = button_label1;
            }
            break;

        case MenuCommon.WindowType.YES_NO:	// YESNOウインドウ
            {
                // OKボタンの処理.
                GameObject yesButtonObj = windowObj.transform.Find("YesButton").gameObject;
                yesButtonObj.transform.localPosition = new Vector3( yesButtonObj.transform.localPosition.x,
                                                                     windowShadowObj.transform.localPosition.y - windowShadowObj.transform.localScale.y + MenuCommon.WindowSize.ShadowButtonOffset,
                                                                     yesButtonObj.transform.localPosition.z );

                // Yes uses receiver 1, method 1 and label 1; No below uses the second set, and
                // each falls back to defaultCloseMenuWindow on its own.
                UIButtonMessage yesButton = yesButtonObj.transform.Find("Button1").gameObject.GetComponent<UIButtonMessage>();

                // event_receiverがnullの場合やevent_methodが指定無しの場合は、「ウインドウだけ閉じる汎用処理」をポップアップさせます。
                if ( event_receiver1 == null || string.IsNullOrEmpty( event_method1 )) {
                    yesButton.target = mainMenuScriptObject;
                    yesButton.functionName = "defaultCloseMenuWindow";
                }
                else {
                    yesButton.target = event_receiver1;
                    yesButton.functionName = event_method1;
                }

                UILabel yesLabel = yesButton.transform.Find("ButtonText").gameObject.GetComponent<UILabel>();
                yesLabel.text = button_label1;

                // キャンセルボタンの処理
                GameObject noButtonObj = windowObj.transform.Find("NoButton").gameObject;
                noButtonObj.transform.localPosition = new Vector3( noButtonObj.transform.localPosition.x,
                                                                   windowShadowObj.transform.localPosition.y - windowShadowObj.transform.localScale.y + MenuCommon.WindowSize.ShadowButtonOffset,
                                                                   noButtonObj.transform.localPosition.z );
                UIButtonMessage noButton = noButtonObj.transform.Find("Button2").gameObject.GetComponent<UIButtonMessage>();

                // event_receiverがnullの場合やevent_methodが指定無しの場合は、「ウインドウだけ閉じる汎用処理」をポップアップさせます。
                if ( event_receiver2 == null || string.IsNullOrEmpty( event_method2 )) {
                    noButton.target = mainMenuScriptObject;
                    noButton.functionName = "defaultCloseMenuWindow";
                }
                else {
                    noButton.target = event_receiver2;
                    noButton.functionName = event_method2;
                }

                UILabel noLabel = noButton.transform.Find("ButtonText").gameObject.GetComponent<UILabel>();
                noLabel.text = button_label2;

                // With the checkbox shown, Yes starts disabled both in look and in its
                // UIButtonMessage until pushPremiumCheckBox checks the box. Without it Yes is
                // enabled, which undoes a lock left from an earlier checkbox display of the same
                // window.
                if ( check_enable )
                {
                    yesButtonObj.GetComponent<ItemTemplateEnabledManager>().setEnabled( false );
                    yesButtonObj.transform.Find("Button1").GetComponent<UIButtonMessage>().enabled = false;
                }
                else
                {
                    yesButtonObj.GetComponent<ItemTemplateEnabledManager>().setEnabled( true );
                    yesButtonObj.transform.Find("Button1").GetComponent<UIButtonMessage>().enabled = true;
                }
            }
            break;

        // Any other type logs an error and returns false; the window has already been resized and
        // its text set, but it stays inactive and the display flag stays clear.
        default:		// ありえない
            Utility.LogError( "ありえない..[" + MethodBase.GetCurrentMethod().Name + "]");
            return false;
        }

        // The window is activated and the shared flag set only after all layout and wiring
        // succeeded.
        windowObj.SetActive( true );
        isMenuWindowDisplay = true;
        return true;
    }
    #endregion

    /// <summary>
    /// Shows or hides the tutorial cursor on the OK button of the generic OK window.
    /// </summary>
    public static void SetMenuWindowCursor( bool active )
    {
        // Does nothing unless a popup is displayed and the last generic window shown was the OK
        // type.
        if ( !isMenuWindowDisplay ) {
            return;
        }

        if ( menuWindowType != MenuCommon.WindowType.OK ) {
            return;
        }

        GameObject windowObj = menuWindowList[(int)MenuCommon.WindowType.OK];
        // The cursor is the TutorialSelectCursor child under OKButton in the OK window.
        windowObj.transform.Find("OKButton/TutorialSelectCursor").gameObject.SetActive( active );
    }

    // 基本のメニューウインドウ閉じる処理.
    private void closeAllWindow() {
        // Closes the generic popup, the detail popup and the input mask; each close clears the
        // shared display flag.
        closeMenuWindow();
        closeMenuWindowDetail();
        closeMenuInputMask();
    }

    /// <summary>
    /// Invoked by name through the UIButtonMessage functionName set in dispMenuWindow, so renaming
    /// it breaks those default buttons.
    /// </summary>
    private void defaultCloseMenuWindow() {
        SoundDrv.PlaySe("se1001");        
        closeMenuWindow();
    }

    public static void closeMenuWindow(){
        // Every generic window is deactivated, not just the one last shown, so the call is
        // harmless when none is open.
        foreach( KeyValuePair<int, GameObject> it in menuWindowList ){
            it.Value.SetActive( false );
        }

        isMenuWindowDisplay = false;

        SetMenuWindowCursor( false );
        // Hiding the mask here means callers that keep blocking input, such as runStaminaRecovery,
        // must show it again afterwards.
        closeMenuInputMask();
    }

    #region プレミアムねっとメモリアの保護チェックボックス
    /// <summary>
    /// プレミアムねっとメモリアの保護チェックボックスを押したとき
    /// <summary>
    /// <returns>なし</returns> 
    private void pushPremiumCheckBox()
    {
        SoundDrv.PlaySe("se1001");

        // Index 1 of menuWindowList is used directly, so that entry has to be the window with the
        // CheckBox and YesButton children that dispMenuWindow sets up for YES_NO.
        UISprite popupCheckBoxImage = menuWindowList[1].transform.Find("CheckBox/check").GetComponent<UISprite>();
        ItemTemplateEnabledManager popupYesTemplate = menuWindowList[1].transform.Find("YesButton").GetComponent<ItemTemplateEnabledManager>();
        UIButtonMessage popupYesButton = popupYesTemplate.transform.Find("Button1").GetComponent<UIButtonMessage>();

        // Toggles the stored state: checked goes to the Menu_CheckBox_3 sprite with Yes disabled,
        // unchecked goes to Menu_CheckBox_2 with Yes enabled, so Yes can be clicked only while the
        // box is ticked.
        if ( premiumCheckBoxState )
        {
            popupCheckBoxImage.spriteName = "Menu_CheckBox_3";
            popupYesTemplate.setEnabled( false );
            popupYesButton.enabled = false;
            premiumCheckBoxState = false;
        }
        else
        {
            popupCheckBoxImage.spriteName = "Menu_CheckBox_2";
            popupYesTemplate.setEnabled( true );
            popupYesButton.enabled = true;
            premiumCheckBoxState = true;
        }
    }
    #endregion

    #region 汎用方式メニューウインドウ詳細表示
    /// <summary>
    /// 汎用メニューウインドウ詳細表示する
    /// <summary>
    /// <param name="type">ウインドウの詳細タイプ</param>
    /// <param name="category">表示カテゴリタイプ</param>
    /// <param name="id">s_quest_data_picturelogicaのid</param>
    /// <param name="title_text">ウインドウのタイトルに表示する文字列</param>
    /// <param name="message">ウインドウに表示するメッセージ</param>
    /// <param name="offset">ウインドウの位置オフセット</param>
    /// <param name="event_receiver1">type別 1番目のボタンイベント受取先. nullの場合defaultの閉じる処理をイベント受取先になる.</param>
    /// <param name="event_method1">type別 1番目のボタンイベント受取メソッド名</param>
    /// <returns>ウインドウの表示に成功ならtrue（すでにウインドウを表示中ならfalse）</returns>
    public static bool dispMenuWindowDetail( MenuCommon.WindowDetailType type, MenuCommon.WindowDetailCategory category, 
                                             int id, string title_text, string message, Vector2 offset, GameObject event_receiver1 = null, 
                                             string event_method1 = null, GameObject event_receiver2 = null, string event_method2 = null )
    {
        // Shares isMenuWindowDisplay with dispMenuWindow, so a detail window cannot open over a
        // generic popup or the reverse.
        if ( isMenuWindowDisplay || bodySceneChangeFlag ) {		// すでにウインドウ使用中
            return false;
        }

        // An id of 0 is only logged; the master lookup below still runs with it.
        if ( id == 0 ) {
            Utility.Log( "Error : dispMenuWindowDetail : id == 0" );
        }
        // The plate's DispId is the key used for every PlateDataDict lookup below, so both
        // PictlogicaData and PlateDataDict must contain the entries.
        m_pictlogica cplateData = MasterData.PictlogicaData[id];

        GameObject windowObj = menuWindowDetailList[(int)type];
        windowObj.transform.localPosition = Vector3.zero;
        // Unlike dispMenuWindow, the window is activated before its parts are filled, so on an
        // unknown type it remains active even though false is returned.
        windowObj.SetActive( true );


        // テキスト部分のサイズの調整
        int messageLineNum = 0;
        // Null or empty text counts as 0 lines; otherwise lines are counted as in dispMenuWindow,
        // newlines plus one.
        if ( false == string.IsNullOrEmpty( message ) ) {
            string newlineString = "\n";
            messageLineNum = (message.Length - message.Replace(newlineString, string.Empty).Length) / newlineString.Length + 1;
        }
        float shadow_height = MenuCommon.WindowSize.DetailWindowTextLineHeight * messageLineNum;

        Utility.Log( shadow_height );

        GameObject pictureClearIconWindowObj = windowObj.transform.Find("PictClearIcon").gameObject;
        GameObject pictureClearWindowObj = windowObj.transform.Find("PictClear").gameObject;

        // A cleared plate shows the badge and icon, gold sprites for a perfect clear and silver
        // otherwise; an uncleared plate hides both.
        if ( MenuCommon.PlateDataDict[cplateData.DispId].IsClear )	// クリア済み
        {
            pictureClearIconWindowObj.SetActive( true );
            pictureClearWindowObj.SetActive( true );

            if( MenuCommon.PlateDataDict[cplateData.DispId].IsPerfect ) {	// 完全クリア
                pictureClearIconWindowObj.GetComponent<UISprite>().spriteName = "Menu_GoldClear_0";
                pictureClearWindowObj.GetComponent<UISprite>().spriteName = "Menu_GoldClear_1";
            } else {
                pictureClearIconWindowObj.GetComponent<UISprite>().spriteName = "Menu_SilverClear_0";
                pictureClearWindowObj.GetComponent<UISprite>().spriteName = "Menu_SilverClear_1";
            }
        }
        else
        {
            pictureClearIconWindowObj.SetActive( false );
            pictureClearWindowObj.SetActive( false );
        }

        GameObject textCharaNumObj = windowObj.transform.Find("Text_CharaNum").gameObject;
        // DispId is zero-padded to three digits, so 7 shows as "No.007".
        textCharaNumObj.GetComponent<UILabel>().text = string.Format("No.{0:000}", cplateData.DispId );
        GameObject textCharaNameObj = windowObj.transform.Find("Text_CharaName").gameObject;
        textCharaNameObj.GetComponent<UILabel>().text = title_text;

        int size = cplateData.Size;
        GameObject textQuestionSizeObj = windowObj.transform.Find("Text_QuestionSize").gameObject;
        // The plate size fills both sides of the label, so 15 shows as "15マス×15マス".
        textQuestionSizeObj.GetComponent<UILabel>().text = string.Format("{0}マス×{0}マス", size, size);

        GameObject DetailcharacterObj = windowObj.transform.Find("DetailCharacter").gameObject;
        // Only the CHARACTER category swaps the portrait to the character atlas, with a sprite
        // name from the character gid padded to three digits, e.g. gid 12 gives Menu_Job_012_0;
        // other categories leave the portrait as it was.
        switch( category )
        {
        case MenuCommon.WindowDetailCategory.CHARACTER:	// キャラ
            {
                DetailcharacterObj.GetComponentInChildren<UISprite>().atlas = AssetLoader.GetCharaAtlas();
                DetailcharacterObj.GetComponentInChildren<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", MasterData.getCharacterGid(cplateData.Id));
            }
            break;
        default:
            break;
        }

        GameObject text00Obj = windowObj.transform.Find("Text00").gameObject;
        GameObject text_PerfectClearObj = windowObj.transform.Find("Text_PerfectClear").gameObject;

        if ( MenuCommon.PlateDataDict[cplateData.DispId].IsClear )	// クリア済み
        {
            if( MenuCommon.PlateDataDict[cplateData.DispId].IsPerfect ) {	// 完全クリア
                text00Obj.SetActive( false );
                text_PerfectClearObj.SetActive( true );

                int min;
                int sec;
                // ClearRecord is split as seconds into minutes and seconds, so 125 shows "02 :
                // 05"; a negative record shows "99 : 99".
                if ( MenuCommon.PlateDataDict[cplateData.DispId].ClearRecord >= 0 )
                {
                    min = MenuCommon.PlateDataDict[cplateData.DispId].ClearRecord / 60;
                    sec = MenuCommon.PlateDataDict[cplateData.DispId].ClearRecord - ( min * 60 );
                }
                else
                {
                    min = 99;
                    sec = 99;
                }

                text_PerfectClearObj.transform.Find("TextPerfectClearTime").GetComponent<UILabel>().text = string.Format("{0:D2} : {1:D2}", min, sec );
            } else {
                // A clear without perfect shows a prompt in Text00 instead of the time panel; an
                // uncleared plate shows the reward interval text from MenuCommon.
                text00Obj.SetActive( true );
                text00Obj.GetComponent<UILabel>().text = "ノーミスクリアで報酬がパワーアップ！";
                text_PerfectClearObj.SetActive( false );
            }
        }
        else
        {
            text00Obj.SetActive( true );
            text00Obj.GetComponent<UILabel>().text = string.Format("クリアで{0}に1回報酬を獲得できます。", MenuCommon.getPictlogicaRewardIntervalText() );
            text_PerfectClearObj.SetActive( false );
        }


        GameObject textTimeObj = windowObj.transform.Find("TextTime").gameObject;
        // The message text goes into the TextTime label as it is.
        textTimeObj.GetComponent<UILabel>().text = message;

        GameObject textWarningObj = windowObj.transform.Find("TextWarning").gameObject;
        textWarningObj.GetComponent<UILabel>().text = string.Format("※アイテムを獲得できるのは{0}に1回です。", MenuCommon.getPictlogicaRewardIntervalText() );

        // When the plate has neither an element nor a gil amount, the single slot shows its item
        // icon and count, PerfectItemNum after a perfect clear and ItemNum otherwise.
        if ( cplateData.ElementNum == 0 && cplateData.GilNum == 0 ) {
            windowObj.transform.Find("RewardSingle").gameObject.SetActive( true );
            windowObj.transform.Find("RewardDouble").gameObject.SetActive( false );

            GameObject getItemSlotDropObj = windowObj.transform.Find("RewardSingle/GetItem_Slot_Drop").gameObject;
            string sprName = MenuCommon.GetIconSprName( cplateData.ItemType, cplateData.ItemId );
            getItemSlotDropObj.GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
            getItemSlotDropObj.GetComponent<UISprite>().spriteName = sprName;

            GameObject textGetItemNumObj = windowObj.transform.Find("RewardSingle/Text_GetItemNum").gameObject;

            int num = 0;
            if ( MenuCommon.PlateDataDict[cplateData.DispId].IsPerfect ) {
                num = cplateData.PerfectItemNum;
            } else {
                num = cplateData.ItemNum;
            }
            textGetItemNumObj.GetComponent<UILabel>().text = num.ToString();
        }
        else
        {
            // Both amounts switch to their perfect values after a perfect clear, so the layout
            // below may differ between normal and perfect results for the same plate.
            int elementValue = ( MenuCommon.PlateDataDict[cplateData.DispId].IsPerfect ) ? cplateData.PerfectElementNum : cplateData.ElementNum;
            int gilValue = ( MenuCommon.PlateDataDict[cplateData.DispId].IsPerfect ) ? cplateData.PerfectGilNum : cplateData.GilNum;

            // Both amounts positive gives the double layout: the element as a BATTLE item with
            // ElementId in slot 1 and gil in slot 2.
            if ( elementValue > 0 && gilValue > 0 ) {

                windowObj.transform.Find("RewardSingle").gameObject.SetActive( false );
                windowObj.transform.Find("RewardDouble").gameObject.SetActive( true );

                // 獲得アイテム1
                UISprite getItemIcon1 = windowObj.transform.Find("RewardDouble/Item1/Icon").GetComponent<UISprite>();
                getItemIcon1.atlas = AssetLoader.GetItemAtlas();
                getItemIcon1.spriteName = MenuCommon.GetIconSprName( (int)Define.eItemType.BATTLE, cplateData.ElementId );

                UILabel getItemNum1 = windowObj.transform.Find("RewardDouble/Item1/Num").GetComponent<UILabel>();
                getItemNum1.text = elementValue.ToString();

                // 獲得アイテム2
                UISprite getItemIcon2 = windowObj.transform.Find("RewardDouble/Item2/Icon").GetComponent<UISprite>();
                getItemIcon2.atlas = AssetLoader.GetItemAtlas();
                getItemIcon2.spriteName = MenuCommon.GetIconSprName( (int)Define.eItemType.GIL, 0 );

                UILabel getItemNum2 = windowObj.transform.Find("RewardDouble/Item2/Num").GetComponent<UILabel>();
                getItemNum2.text = gilValue.ToString();
            }
            else
            {
                windowObj.transform.Find("RewardSingle").gameObject.SetActive( true );
                windowObj.transform.Find("RewardDouble").gameObject.SetActive( false );

                GameObject getItemSlotDropObj = windowObj.transform.Find("RewardSingle/GetItem_Slot_Drop").gameObject;
                getItemSlotDropObj.GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();

                // Only one amount positive shows that one in the single slot; if the element
                // amount is not positive, the gil icon and gil amount are shown.
                Define.eItemType getItemIconType = ( elementValue > 0 ) ? Define.eItemType.BATTLE : Define.eItemType.GIL;
                getItemSlotDropObj.GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName( (int)getItemIconType, cplateData.ElementId );

                UILabel textGetItemNum = windowObj.transform.Find("RewardSingle/Text_GetItemNum").GetComponent<UILabel>();
                textGetItemNum.text = ( elementValue > 0 ) ? elementValue.ToString() : gilValue.ToString();
            }
        }

        switch( type )
        {
        // Only the OK detail type is handled; it wires both Yes and No, each falling back to
        // defaultCloseMenuWindowDetail when its receiver or method is missing.
        case MenuCommon.WindowDetailType.OK:	// OKウインドウ
            {
                GameObject yesButtonObj = windowObj.transform.Find("YesButton").gameObject;
                UIButtonMessage yesButton = yesButtonObj.transform.Find("Button1").gameObject.GetComponent<UIButtonMessage>();

                // event_receiverがnullの場合やevent_methodが指定無しの場合は、「ウインドウだけ閉じる汎用処理」をポップアップさせます。
                if ( event_receiver1 == null || string.IsNullOrEmpty( event_method1 ) ) {
                    yesButton.target = mainMenuScriptObject;
                    yesButton.functionName = "defaultCloseMenuWindowDetail";
                }
                else {
                    yesButton.target = event_receiver1;
                    yesButton.functionName = event_method1;
                }

                GameObject noButtonObj = windowObj.transform.Find("NoButton").gameObject;
                UIButtonMessage noButton = noButtonObj.transform.Find("Button2").gameObject.GetComponent<UIButtonMessage>();

                // event_receiverがnullの場合やevent_methodが指定無しの場合は、「ウインドウだけ閉じる汎用処理」をポップアップさせます。
                if ( event_receiver2 == null || string.IsNullOrEmpty( event_method2 ) ) {
                    noButton.target = mainMenuScriptObject;
                    noButton.functionName = "defaultCloseMenuWindowDetail";
                }
                else {
                    noButton.target = event_receiver2;
                    noButton.functionName = event_method2;
                }
            }
            break;

        default:		// ありえない
            Utility.LogError( "ありえない..[" + MethodBase.GetCurrentMethod().Name + "]");
            return false;
        }

        // The flag is set only once wiring succeeded, which blocks further generic or detail
        // popups until a close clears it.
        isMenuWindowDisplay = true;
        return true;
    }

    /// <summary>
    /// Invoked by name from the detail window's default buttons, so its name must match the string
    /// set in dispMenuWindowDetail.
    /// </summary>
    private void defaultCloseMenuWindowDetail() {
        SoundDrv.PlaySe("se1001");        
        closeMenuWindowDetail();
    }

    public static void closeMenuWindowDetail(){
        // Every detail window is deactivated, then the shared flag and input mask are cleared.
        foreach( KeyValuePair<int, GameObject> it in menuWindowDetailList ){
            it.Value.SetActive( false );
        }

        isMenuWindowDisplay = false;
        closeMenuInputMask();
    }
    #endregion

    public static Friend_MailWindow getFriendMailWindow() {
        // Returns the Friend_MailWindow component on the stored read mail window object.
        return readMailWindow.GetComponent<Friend_MailWindow>();
    }

    public static bool dispReadMaillWindow(){
        // Read and send mail windows share isMailWindowDisplay, so this returns false while either
        // one is open; it does not check the popup flag.
        if( !isMailWindowDisplay ){		// すでにウインドウ使用中	
            readMailWindow.transform.localPosition = Vector3.zero;
            readMailWindow.SetActive( true );
            isMailWindowDisplay = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called by name as a button handler; plays the click sound, then closes the read window.
    /// </summary>
    private void defaultCloseReadMailWindow() {
        SoundDrv.PlaySe("se1001");        
        closeReadMailWindow();
    }

    //	フレンド受信メールウインドウを閉じる
    public static void closeReadMailWindow(){
        // Deactivates the read window and clears the flag shared with the send window.
        readMailWindow.SetActive( false );
        isMailWindowDisplay = false;
    }

    //	フレンド受信メールウインドウ削除ボタンクリック時のコールバック
    private void pushDeleteReadingMail() {

        // 処理中は再度ボタンを押せないようにしておく。
        if ( Friend_MailWindow.isClick ){
            // Friend_MailWindow.isClick is a static guard: while it is true, further presses
            // return at once, and it is set here and not cleared by this method.
            return ;
        }
        Friend_MailWindow.isClick = true;

        // サウンドを鳴らす
        SoundDrv.PlaySe( "se1001" );
        
    }

    public static Friend_SendMailWindow getFriendSendMailWindow() {
        // Returns the Friend_SendMailWindow component on the stored send mail window object.
        return sendMailWindow.GetComponent<Friend_SendMailWindow>();
    }

    public static bool dispSendMaillWindow(){
        // Same shared flag as the read window: opens at the origin only when no mail window is
        // showing, otherwise returns false.
        if( !isMailWindowDisplay ){		// すでにウインドウ使用中	
            sendMailWindow.transform.localPosition = Vector3.zero;
            sendMailWindow.SetActive( true );
            isMailWindowDisplay = true;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Called by name as a button handler; plays the click sound, then closes the send window.
    /// </summary>
    private void defaultCloseSendMailWindow() {
        SoundDrv.PlaySe("se1001");        
        closeSendMailWindow();
    }

    //	フレンド送信メールウインドウを閉じる
    public static void closeSendMailWindow(){
        // Deactivates the send window and clears the flag shared with the read window.
        sendMailWindow.SetActive( false );
        isMailWindowDisplay = false;
    }
}
