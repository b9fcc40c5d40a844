/*
 * Drives a quest battle scene one Update at a time: a staged initialization, a start sequence,
 * then a loop that alternates between solving a puzzle (prs) and a result state machine
 * (mResultStatus) that plays the turn's battle, saves progress and loads the next puzzle. Update
 * checks its gates in a fixed order (scene end, error window, Exa API polling, endless menu,
 * initialization, co-op phases, game over, quest clear, start sequence), and several of them
 * return early so the later steps wait. Exa quests add a timer and server reporting, co-op games
 * follow the PffmpManager phase that the Photon master client advances, and Chocobo dungeon quests
 * switch between battles and a map through mChocoboResultState and ChocoboBase events. Progress
 * shared with other classes lives in the static GameResData and QuestResData; QuestDataSave copies
 * it into QuestResData.resumeBattle and writes it through QuestSave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class QuestMain : MonoBehaviour {

    /// <summary>
    /// Puzzle returned by QuestionController.LoadQuestion. Update stops before the result and
    /// puzzle steps while it is null, and its isClearable flag, checked while mIsClear is false,
    /// starts the turn's clear sequence. The zero-HP and running-action start paths and the Chocobo
    /// start load one so that this null check passes.
    /// </summary>
    private PrsEditor.Prs_Play prs;

    public GameObject gobjQuestInitialize;              //!< クエストイニシャライズ
    public GameObject gobjBreakGauge;                   //!< ブレイクゲージ
    public GameObject gobjFeberEffect;

    public GameObject gobjBgController;                 //!< 背景コントローラー
    public GameObject gobjBattleBg;                     //!< 背景
    public GameObject gobjAttrChara;                    //!< 鍵爪・プレミア
    public GameObject gobjChocoboTop;
    public GameObject gobjChocoboBottom;
    public GameObject gobjCharaWindow;                  //!< PC詳細
    public GameObject gobjNextQuestion;                 //!< 次の問題に進む時の演出
    public GameObject gobjQuestClear;                   //!< クエスト最終クリア演出
    public GameObject gobjFloorClear;                   //!< クエスト最終クリア演出
    public GameObject gobjBonusFloorClear;              //!< クエスト最終クリア演出
    public GameObject gobjGameOver;                     //!< ゲームオーバー
    public GameObject gobjBlackMaskHalf;
    public GameObject gobjBreak;
    public GameObject gobjGiveupScene;
    public GameObject gobjTimeupScene;
    public GameObject gobjExaSuccess;

    public GameObject gobjBattleMain;                   //!< 戦闘メイン
    public GameObject gobjPlayerCharaController;        //!< PCコントローラー
    public GameObject gobjEnemyCharaController;         //!< モンスターコントローラー
    public GameObject gobjInput;                        //!< 入力
    public GameObject gobjOptimaBtn;                    //!< オプティマボタン
    public GameObject gobjAbilityPanel;                 //!< アビリティパネル
    public GameObject gobjCompEffect;                   //!< 全消し演出
    public GameObject gobjExaTimer;
    public GameObject gobjExaChain;
    public GameObject gobjClearText;                    //!< クリア文章
    public GameObject gobjMenuBtn;
    public GameObject gobjBreakNum;

    /// <summary>
    /// Tutorial object from TutorialCommon.TryCreate in AwakeInit. Its TutorialController is read
    /// in Update, SetNextBattle and SetNextQuestion, each time behind an isTutorialQuest check.
    /// </summary>
    private GameObject gobjTutorial;

    /// <summary>
    /// Shown by OnDebugWindowBtn with puzzle input turned off, hidden by OnDebugWindowOk, which
    /// turns input back on only while GameResData.menuEnable is false.
    /// </summary>
    private GameObject gobjDebugWindow;
    /// <summary>
    /// Label showing the co-op puzzle's remaining time from the timeout manager, formatted with two
    /// decimals ("N2"), refreshed by the Puzzle case of Update's co-op switch.
    /// </summary>
    public GameObject gobjMultiTimer;

    /// <summary>
    /// Enabled by AwakeInit for ordinary quests and disabled for Chocobo dungeons; SetFeverBg
    /// recolors it through BattleSafeAreaMask.SetColor.
    /// </summary>
    public GameObject gobjSafeAreaMask;

    /// <summary>
    /// Counts Update calls, not time, in start step 0: after 15 calls the sequence moves to step 1
    /// and the count resets, so this delay changes with the frame rate.
    /// </summary>
    private int mStartWait;
    /// <summary>
    /// Shared counter in 60ths of a second (each frame adds Time.deltaTime * 60). It is reused
    /// stage after stage: result states Start (50) and FirstActionWait (20), the quest-clear wait
    /// (60, then CLEAR_TEXT_WAIT) and the Chocobo game-over states (60 and CLEAR_TEXT_WAIT), so
    /// each stage resets it before handing over. At 30 fps a frame adds about 2, so the 50 in Start
    /// takes about 25 frames, 0.83 s.
    /// </summary>
    private float mClearCnt;
    /// <summary>
    /// Delay in 60ths of a second before the half black mask fades in; FirstActionWait sets 45
    /// (0.75 s), and the countdown runs in the general part of Update.
    /// </summary>
    private float mSetMaskCnt;
    /// <summary>
    /// Timer of the NextQuestion state: step 0 loads the next puzzle at 60 (1 s), step 1 hands back
    /// to puzzle play at CLEAR_TEXT_WAIT - 45 = 75, a quarter second later.
    /// </summary>
    private float mNextQuestionCnt;
    /// <summary>
    /// 0 until the next puzzle is loaded, 1 while waiting to hand back control; reset to 0 together
    /// with the timer.
    /// </summary>
    private int mNextQuestionStat = 0;
    /// <summary>
    /// Set when the start sequence finishes (step 3) or is cut short (step 2, or a resumed clear in
    /// AwakeInit); while false, Update runs the start sequence and returns. The Exa restart result
    /// (103) clears it so the sequence plays again.
    /// </summary>
    private bool mIsStart = false;
    /// <summary>
    /// Start sequence step: 0 wait, 1 start the battle, 2 apply start state, 3 load the puzzle and
    /// open input. Step 2 jumps to 4 when the start ends in a game over or a running action; 4 has
    /// no case, and by then mIsStart is true.
    /// </summary>
    private int mStartStat = 0;
    /// <summary>
    /// True from the moment a puzzle is cleared (or a clear or game over is forced) until
    /// NextQuestion step 1 clears it; while true Update runs the mResultStatus machine instead of
    /// checking prs. Chocobo map mode keeps it true between battles.
    /// </summary>
    private bool mIsClear = false;
    /// <summary>
    /// The whole quest is cleared, so Update runs the clear presentation and result hand-off. Set
    /// by SetQuestClear or on resuming a battle saved with State 2; an endless tap or the Exa
    /// restart clears it.
    /// </summary>
    private bool mIsQuestClear = false;
    /// <summary>
    /// Game over pending: Update waits GAMEOVER_HALFMASK, shows the outcome and returns before
    /// every later step while this holds. SetContinue clears it.
    /// </summary>
    private bool mIsGameOver = false;
    /// <summary>
    /// Set once the outcome has been shown, so the wait does not fire again; SetContinue resets it.
    /// </summary>
    private bool mIsGameOverDisp = false;
    /// <summary>
    /// Exa clear presentation: 0 choose, 1 success animation playing, 2 send the final report, 3
    /// waiting while the API polling branch takes over.
    /// </summary>
    private int mExaResultStat = 0;
    private bool mIsError = false;
    /// <summary>
    /// While set, Update only polls ExabUtility.getResultStat and reacts to its code. SetExaResult
    /// sets it; some result codes clear it (see Update).
    /// </summary>
    private bool mIsExaApi = false;
    /// <summary>
    /// Whether the pending report is the final one; with result codes 1 and 2 it decides between
    /// ending the scene and resuming play.
    /// </summary>
    private bool mIsExaEnd = false;
    /// <summary>
    /// Scene-enabled flag read by the Escape pause check, PremiumSkillScene and the one-shot hide
    /// when enemies end. SceneEnable writes it, and several paths set it true directly so the menu
    /// button can react again.
    /// </summary>
    private bool mSceneEnable = false;
    /// <summary>
    /// Set while the premium skill explanation is open; it blocks the Escape pause.
    /// </summary>
    private bool mIsPremiumSkillScene = false;
    /// <summary>
    /// Keeps questData.isResume across start steps 1 and 2, where the flag is cleared while
    /// GameStart and the start skills run; step 2 restores it before StartSet.
    /// </summary>
    private bool mResumeTmp = false;
    /// <summary>
    /// Exa time-up latch, set by IsExaTimeup and cleared by ExaRestart. While set Update stops
    /// after the time check and SceneEnable refuses to enable the scene.
    /// </summary>
    private bool mIsTimeUp = false;
    /// <summary>
    /// Counts 60ths of a second toward GAMEOVER_HALFMASK after a game over.
    /// </summary>
    private float mGameOverWait;
    /// <summary>
    /// Update-call countdown, not time-based; stepping from 1 to 0 enables the attribute
    /// characters' colliders and the menu button and sets mSceneEnable. Start step 3 sets 10; paths
    /// that set 0 skip this enabling.
    /// </summary>
    private int mStartInputActiveWait = 0;
    /// <summary>
    /// Countdown in 60ths of a second; reaching 0 enables the menu button. NextQuestion step 1 sets
    /// 15, a quarter second.
    /// </summary>
    private float mBtnActiveWait = 0;

    /// <summary>
    /// Current state of the per-turn result machine; Update acts on it while mIsClear is true, and
    /// IsPhaseEndPhase and IsChocoboMapActive expose it.
    /// </summary>
    private eMainResultState mResultStatus = eMainResultState.Start;
    /// <summary>
    /// Set by Initialize; while set Update runs one initialization step per call and returns.
    /// </summary>
    private bool mIsInitialize = false;
    /// <summary>
    /// Initialization step 0 to 4. IsInitializeEnd reports true from step 3, which is reached after
    /// QuestionController.Initialize but one Update before StartInit runs.
    /// </summary>
    private int mInitializeStep = 0;
    /// <summary>
    /// Set from outside through InitializeEnd; until then Update returns after the co-op block,
    /// before game over, clear and start handling.
    /// </summary>
    private bool mIsInitializeEnd = false;
    /// <summary>
    /// Once set, Update returns at its first check; nothing in this class clears it.
    /// </summary>
    private bool mIsSceneEnd = false;
    /// <summary>
    /// Set by SetLoadQuestion; the next SetNextQuestion call clears it instead of loading a second
    /// puzzle. Start step 3 and the puzzle-clear step clear it directly.
    /// </summary>
    private bool mIsLoadingTurn = false;

    /// <summary>
    /// Normal quest clear: 0 before StealInit, 1 while StealAction runs; endless uses 1 to show the
    /// clear effect once.
    /// </summary>
    private int mQuestClearStat = 0;

    /// <summary>
    /// Set by the Exa restart result (103) and passed to GameStart; start step 3 then skips loading
    /// a puzzle and opening the battle UI. Nothing in this class resets it.
    /// </summary>
    private bool mExaNext = false;
    /// <summary>
    /// Makes the next TurnNext skip BattleController.TurnEndUpdate once; set by the Exa restart,
    /// cleared in TurnNext and in the endless NEXT_BATTLE step.
    /// </summary>
    private bool mTurnUpdateSkip = false;
    /// <summary>
    /// Passed to TurnEndUpdate and SetActiveReq, then cleared at the end of BattleUpdate, so it
    /// affects one turn.
    /// </summary>
    private bool mTurnUpdateEndress = false;
    /// <summary>
    /// isRetry of the last SetExaResult; ExaErrorRetry resends with it and the 103 restart passes
    /// it to BattleMain.ExaReStart.
    /// </summary>
    private bool mIsExaRetry = false;
    /// <summary>
    /// Set by SetNextBattle unless resuming; QuestDataSave clears it.
    /// </summary>
    private bool mIsNextBattle = false;

    //チョコボダンジョン

    public GameObject gobjChocoboLvUp;                  //!< チョコボレベルアップUI
    public GameObject gobjChocoboMask;                  //!< チョコボマスク

    /// <summary>
    /// State of the Chocobo sub-machine that Update runs while mResultStatus is ChocoboMoveWait;
    /// ChocoboBase event handlers and the dungeon event components' results move it on.
    /// </summary>
    private eChocoboStat mChocoboResultState;
    /// <summary>
    /// Item UI instance of the ChocoboItemUI prefab, created in AwakeInit for Chocobo dungeons.
    /// </summary>
    private GameObject gobjChocoboItemUI = null;
    /// <summary>
    /// Counter in 60ths of a second for the Chocobo waits (CHOCOBO_MOVE, CHOCOBO_GETITEM);
    /// ChocoboCallBack, the monster tap handler and the states that finish a wait reset it.
    /// </summary>
    private float mChocoboWait = 0;

    /// <summary>
    /// 120 in 60ths of a second, two seconds: the wait before the clear text and the Chocobo
    /// game-over result check, and (minus 45) the end of NextQuestion.
    /// </summary>
    private const float CLEAR_TEXT_WAIT = 120.0f;

    /// <summary>
    /// 30, half a second: the delay before the level-up display and before returning to the map.
    /// </summary>
    private const float CHOCOBO_MOVE = 30.0f;
    /// <summary>
    /// 30, half a second after a revival before the map buttons are enabled.
    /// </summary>
    private const float CHOCOBO_GETITEM = 30.0f;

    /// <summary>
    /// Arms the background scroll: the first Update that sees the chocobo moving only sets it, the
    /// next one scrolls, and a stopped chocobo clears it.
    /// </summary>
    private bool mIsChocoboMoveStart = false;

    /// <summary>
    /// While set, Update calls LeaderSkill.CalcUpdate whenever it passes the puzzle checks; set
    /// when a Chocobo battle starts, cleared by ChocoboAnimEnd and ChocoboNextBattle.
    /// </summary>
    private bool mIsChocoboLsUpdate = false;

    /// <summary>
    /// Two seconds (120 in 60ths) between a game over and its outcome being shown.
    /// </summary>
    private const float GAMEOVER_HALFMASK = 120.0f;

    /// <summary>
    /// Last co-op phase whose entry work has run; a case that compares it with the current phase
    /// does its one-time work on the first Update of that phase.
    /// </summary>
    private PffMultiPlay.ePffmpPhase mMultiPhaseInit;

    //! @brief     戦闘開始かどうか
    //! @param     なし
    //! @retval    true   戦闘開始済み
    //! @retval    false  戦闘開始してない
    public bool IsStart()
    {
        return mIsStart;
    }

    //! @brief     クエスト起動時処理
    //! @param     なし
    //! @retval    なし
    private void AwakeInit()
    {
        // Created on demand so tutorial code later in the quest finds an object.
        if (MenuCommon.Tutorial2 == null)
        {
            MenuCommon.Tutorial2 = new UserData.Tutorial2();
        }
        GameResData.gameMode = Define.eGameMode.quest;

        // Expects an active object named AttributeChara in the scene; GameObject.Find returns null
        // otherwise and the next line would throw.
        GameObject gobj = GameObject.Find("AttributeChara");
        Vector3 pos = gobj.transform.localPosition;
        gobj.transform.localPosition = pos;
        // Start and end flags begin clear; a resumed cleared battle sets some of them again below.
        mIsStart = false;
        mStartStat = 0;
        mIsTimeUp = false;
        mIsQuestClear = false;
        mGameOverWait = 0;
        mExaResultStat = 0;
        mIsExaEnd = false;

        gobjCompEffect.SetActive(false);

        // Ordinary quests hide the Exa timer and chain; Exa quests initialize the timer and show
        // the chain only for a Menu_ExaEntry.IsRensen run, refreshed with UpdateBattle.
        if (!GameResData.questData.isExa)
        {
            gobjExaTimer.SetActive(false);
            gobjExaChain.SetActive(false);
        }
        else
        {
            gobjExaTimer.GetComponent<ExaTimer>().Initialize();
            gobjExaChain.SetActive(false);
            if (Menu_ExaEntry.IsRensen())
            {
                gobjExaChain.SetActive(true);
                gobjExaChain.GetComponent<ExaChain>().UpdateBattle();
            }
        }

        // Input, break gauge, attribute colliders and the question timer stay off until the start
        // sequence opens them again.
        SceneEnable(false, false);

        // questData is passed by ref, so TryCreate may assign a new value to it.
        gobjTutorial = TutorialCommon.TryCreate(TutorialCommon.eTutoType.quest, GameResData.debugTutorialSkip, ref GameResData.questData);
        // The battle debug panel beside this object; OnDebugWindowBtn opens its window.
        if (gobjDebugWindow == null) gobjDebugWindow = QuestDebugWindow.Create(gameObject);

        // The clear text is parked at the origin and hidden until the quest-clear wait shows it.
        gobjClearText.transform.localPosition = new Vector3(0, 0, 0);
        gobjClearText.SetActive(false);

        // Exa, tutorial intro, Yakata parties and co-op get no menu button; because
        // MenuButtonEnable returns for a hidden button, later enable calls leave it hidden.
        if (GameResData.questData.isExa || GameResData.questData.isTutorialIntro ||
            Menu_PartyScript.IsYakata || GameResData.questData.isMulti)
        {
            gobjMenuBtn.SetActive(false);
        }

        MenuButtonEnable(false);

        // A battle saved with State 2 (QuestDataSave(true) on quest clear) resumes straight into
        // the clear presentation, with mIsStart skipping the start sequence. If the saved HP is 0
        // it resumes as a game over instead, and Update's game-over check runs before the clear
        // check.
        if (GameResData.questData.isResume && !GameResData.questData.isChocoboDungeon && QuestResData.resumeBattle.State == 2)
        {
            mIsQuestClear = true;
            mIsStart = true;
            if (QuestResData.resumeBattle.nowHp == 0)
            {
                mIsGameOver = true;
                mGameOverWait = 0;
                SceneEnable(false, false);
            }
        }

        // Co-op: the half mask fades in at low level, and a Photon player leaving resets the other
        // parties through PlayerDisconnect.
        if (GameResData.questData.isMulti)
        {
            gobjBlackMaskHalf.GetComponent<BlackMask>().SetInAnime();
            gobjBlackMaskHalf.GetComponent<BlackMask>().SetLowMask();
            PffMultiPlay.PffmpManager str = PffMultiPlay.PffmpManager.GetPffmpManager();

            str.photonPlayerDisconnectedEvent += PlayerDisconnect;

        }

        // The level-up UI and the safe-area mask swap roles between ordinary quests and Chocobo
        // dungeons.
        gobjChocoboLvUp.SetActive(false);
        gobjSafeAreaMask.SetActive(true);
        if (GameResData.questData.isChocoboDungeon)
        {
            gobjSafeAreaMask.SetActive(false);
            gobjChocoboLvUp.SetActive(true);
            gobjChocoboLvUp.GetComponent<ChocoboLvUpController>().Initialize();

            // A ChocoboUI component is added when the prefab lacks one, before the wiring reads
            // ChocoboUI.Instance.
            GameObject objResource = Resources.Load("Prefab/ChocoboItemUI") as GameObject;
            gobjChocoboItemUI = Instantiate(objResource);
            if (gobjChocoboItemUI.GetComponent<ChocoboUI>() == null) gobjChocoboItemUI.AddComponent<ChocoboUI>();
            ChocoboItemUIPrefab.Wire(ChocoboUI.Instance);
            // The prefab's popup time of the starting items (their window closes when its tween ends).
            ChocoboUI.Instance.defaultItemWindow.scaleAnimationTime = 0.2f;
            // Placed at the origin with unit scale; its camera depth 9 sits between the map UI
            // camera (8) and the fade camera (10), and Unity draws higher depths later, on top.
            gobjChocoboItemUI.transform.localPosition = new Vector3(0, 0, 0);
            gobjChocoboItemUI.transform.localScale = Vector3.one;
            gobjChocoboItemUI.GetComponentInChildren<Camera>().depth = 9;

            // Item UI parts stay hidden until SceneStart opens the map.
            ChocoboUI.Instance.setUI(ChocoboUI.UIType.None);

            // The map is built from Dungeon_floorstart.map_data, and ChocoboCallBack is handed
            // over to reset mChocoboWait. The depths set next order map (7), map UI (8), item UI
            // (9) and fade (10).
            ChocoboMap.GetInstance().InitChocoboMap(ChocoboCallBack, Dungeon_floorstart.map_data);
            ChocoboMap.GetInstance().SetMapCameraDepth(7);
            ChocoboMap.GetInstance().SetUICameraDepth(8);
            ChocoboMap.GetInstance().SetFadeCameraDepth(10);
            // A bare GameObject exists only to carry the item bar position as a Transform, because
            // SetMapRect takes two transforms.
            Vector3 barPos = ChocoboUI.Instance.itemShortcut.getBarPosition();
            GameObject barObj = new GameObject();
            Transform barTrans = barObj.transform;
            barTrans.localPosition = barPos;
            ChocoboMap.GetInstance().SetMapRect(gobjChocoboTop.transform, barTrans);

            // Seven ChocoboBase events drive the dungeon flow; OnDisable removes the same seven.
            ChocoboBase.evEnemyExclamationTap += ChocoboMonsterTap;
            ChocoboBase.evEnemyBattleTap += ChocoboBattleStart;
            ChocoboBase.evMapClear += ChocoboNextFloor;
            ChocoboBase.evBattlePosition += ChocoboBattlePosition;
            ChocoboBase.evAfterBattleAnimEnd += ChocoboAnimEnd;
            ChocoboBase.evMovOneStep += ChocoMoveEnd;
            ChocoboBase.evAddTrapDebuff += ChocoboTrapDebuff;

            // The map mask and the Chocobo mask start visible; SceneStart and ChocoboActiveMap
            // decide what shows next.
            ChocoboActiveMask(true);
            gobjChocoboMask.SetActive(true);
        }

    }
    /// <summary>
    /// Shows or hides the map's own mask, separate from gobjChocoboMask.
    /// </summary>
    private void ChocoboActiveMask(bool isActive)
    {
        ChocoboMap.GetInstance().SetActiveMask(isActive);
    }

    /// <summary>
    /// Shows or hides the map and gobjChocoboMask together. With isMenu the map's UI follows: five
    /// parts (shortcut, box, option, floor number, item check) and a refreshed shortcut bar when
    /// shown, no parts when hidden. While the break is active, the break number is visible only
    /// while the map is hidden.
    /// </summary>
    private void ChocoboActiveMap(bool isActive, bool isMenu = true)
    {
        ChocoboMap.SetActive(isActive);
        gobjChocoboMask.SetActive(isActive);
        if (isMenu)
        {
            if (isActive)
            {
                ChocoboUI.Instance.setUI(ChocoboUI.UIType.Shortcut
                                        |ChocoboUI.UIType.BoxButton
                                        |ChocoboUI.UIType.OptionButton
                                        |ChocoboUI.UIType.FloorNum
                                        |ChocoboUI.UIType.CheckItem);
                ChocoboUI.Instance.updateShortcut();
            }
            else
            {
                ChocoboUI.Instance.setUI(ChocoboUI.UIType.None);
            }
        }

        if (BreakGauge.IsBreakActive(false))
        {
            gobjBreakNum.SetActive(!isActive);
        }
    }


    /// <summary>
    /// Given to InitChocoboMap; restarts the Chocobo wait counter.
    /// </summary>
    public void ChocoboCallBack()
    {
        mChocoboWait = 0;
    }

    /// <summary>
    /// Chocobo dungeons only: hides the background's crystal core; other quests return at once.
    /// </summary>
    public void ChocoboInit()
    {
        if (!GameResData.questData.isChocoboDungeon)
        {
            return;
        }

        gobjBattleBg.GetComponent<BattleBgController>().SetCrystalCoreActive(false);
    }

    /// <summary>
    /// Raised per map step (evMovOneStep): lowers the break gauge by a tenth of
    /// chocoboData.gaugeDown, so gaugeDown 5 takes 0.5 per step.
    /// </summary>
    public void ChocoMoveEnd()
    {
        gobjBreakGauge.GetComponent<BreakGauge>().GaugeDownSub(GameResData.chocoboData.gaugeDown / 10.0f, true, false);
    }

    /// <summary>
    /// Tapping a monster's mark: the monster is set on ChocoboInitialize and the state becomes
    /// monsterCheck, which scrolls the background once the chocobo moves and sends the enemies out.
    /// </summary>
    public void ChocoboMonsterTap(int bId)
    {
        Utility.Log("Chocobo BattleID : " + bId);
        gobjQuestInitialize.GetComponent<ChocoboInitialize>().SetChocoboMonster(bId);
        mChocoboResultState = eChocoboStat.monsterCheck;
        mChocoboWait = 0;
    }

    /// <summary>
    /// Starts a battle from the map: menu locked, skill icons requested, the battle id stored, and
    /// a Dungeon_battlestart event started on a new GameObject. battleStartWait then waits for
    /// Dungeon_battlestart.result == 1 to bring the battle up.
    /// </summary>
    public void ChocoboBattleStart(int bId)
    {
        Utility.Log("Chocobo BattleID : " + bId);
        mIsChocoboMoveStart = false;
        MenuButtonEnable(false);
        gobjAttrChara.GetComponent<AttrCharaController>().SetSkillIconReq();
        GameResData.questData.isFirstTurn = true;
        GameResData.chocoboData.bid = bId;
        mChocoboResultState = eChocoboStat.battleStartWait;
        ChocoboUI.Instance.setStickyPress(true);
        var gobj = new GameObject("chocobo_battle_start");
        var event_data = gobj.AddComponent<Dungeon_battlestart>();
        event_data.start();
    }

    /// <summary>
    /// Floor cleared: a Dungeon_floorstart event for the next floor starts, and floorStartWait
    /// waits for its result before rebuilding the map.
    /// </summary>
    void ChocoboNextFloor()
    {
        mChocoboResultState = eChocoboStat.floorStartWait;
        var gobj = new GameObject("chocobo_next_floor");
        var event_data = gobj.AddComponent<Dungeon_floorstart>();
        event_data.start(true);
        ChocoboActiveMask(false);
    }

    /// <summary>
    /// Unpacks two 2D points from a Vector4: x and y are the chocobo's position, z and w the
    /// target's.
    /// </summary>
    void ChocoboBattlePosition(Vector4 trans)
    {
        GameResData.chocoboData.chocoboPos.x = trans.x;
        GameResData.chocoboData.chocoboPos.y = trans.y;
        GameResData.chocoboData.targetPos.x = trans.z;
        GameResData.chocoboData.targetPos.y = trans.w;
    }

    /// <summary>
    /// Called when the map's after-battle animation ends. In gameOverEnd it raises mIsGameOver,
    /// handing over to Update's game-over check; in phoenixWait it revives the party: heals all by
    /// Dungeon_battleend.mHealHp cast to int (1234.7 heals 1234), ends any message, restores player
    /// state, sends the enemies out, clears isRevival and sets turnEndWait in map mode. The
    /// leader-skill update flag is cleared in every case.
    /// </summary>
    void ChocoboAnimEnd(int num)
    {
        if (mChocoboResultState == eChocoboStat.gameOverEnd)
        {
            mIsGameOver = true;
        }
        if (mChocoboResultState == eChocoboStat.phoenixWait)
        {
            float healhp = Dungeon_battleend.mHealHp;
            gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetHealAll((int)healhp);

            mIsClear = true;
            mResultStatus = eMainResultState.ChocoboMoveWait;
            mChocoboResultState = eChocoboStat.turnEndWait;
            MsgWindow.EndMessage();

            gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetStand();
            // PC状態を元に戻す
            SetChocoboContinue();

            gobjEnemyCharaController.GetComponent<EnemyController>().SetOutAll(true);


            QuestResData.resumeBattle.isRevival = false;

            gobjBattleMain.GetComponent<BattleController>().SetEndPhase(false);
            gobjBattleMain.GetComponent<BattleController>().SetActive(true);

            gobjBattleMain.GetComponent<BattleController>().TonzuraInit();
        }

        mIsChocoboLsUpdate = false;
    }

    /// <summary>
    /// After a won battle: turn-end work runs, the background and player state return to map form,
    /// debuffs are saved and a Dungeon_battleend eEnd event starts. battleEndWait waits for its
    /// result before the experience display.
    /// </summary>
    public void ChocoboNextBattle()
    {
        mIsChocoboLsUpdate = false;
        mChocoboResultState = eChocoboStat.battleEndWait;
        mResultStatus = eMainResultState.ChocoboMoveWait;

        gobjBattleMain.GetComponent<BattleController>().TurnEndUpdate(false);
        if (gobjPlayerCharaController.GetComponent<PlayerCharaController>().IsPlayNocturne())
        {
            gobjBattleBg.GetComponent<BattleBgController>().BgChangeFast();
        }
        gobjBattleBg.GetComponent<BattleBgController>().SetCrystalCoreActive(false);

        gobjPlayerCharaController.GetComponent<PlayerCharaController>().ChocoboBattleEndReset();
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SaveDebuffData();

        var gobj = new GameObject("chocobo_battle_end");
        var event_data = gobj.AddComponent<Dungeon_battleend>();
        event_data.start(Dungeon_battleend.eStat.eEnd);
    }

    /// <summary>
    /// Escape from a battle: resets and saves player state, starts a Dungeon_battleend eEscape
    /// event and sets escapeWait, which returns to the map once that event's result is 1.
    /// </summary>
    public void ChocoboEscape()
    {
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().ChocoboBattleEndReset();
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().TurnEndUpdate(true);
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SaveDebuffData();

        var gobj = new GameObject("chocobo_battle_end");
        var event_data = gobj.AddComponent<Dungeon_battleend>();
        event_data.start(Dungeon_battleend.eStat.eEscape);

        mIsClear = true;
        mResultStatus = eMainResultState.ChocoboMoveWait;
        mChocoboResultState = eChocoboStat.escapeWait;
    }

    // 一定歩数以下はマップを見ると防げる罠から与えるデバフ
    public void ChocoboTrapDebuff(int trapId)
    {
        // MasterData.ChocoboTrapData is indexed by trapId; the debug keys 1 to 5 in Update call
        // this with 0 to 4.
        m_chocobo_trap trap = MasterData.ChocoboTrapData[trapId];

        // A fresh 5x10 flag array replaces the old one on each call, so only slot 0 of each of the
        // five players is marked; the trap's effect, turn count and two arguments go into that
        // player's first debuff slot, overwriting what was there.
        QuestResData.chocoboUpdate = new bool[5][];
        for (int i = 0; i < 5; i++)
        {
            QuestResData.chocoboUpdate[i] = new bool[10];
            QuestResData.chocoboUpdate[i][0] = true;

            QuestResData.resumeBattle.playerDebuffData[i][0].id = (Define.eStateEffectId)trap.id;
            QuestResData.resumeBattle.playerDebuffData[i][0].turn = trap.turn;
            QuestResData.resumeBattle.playerDebuffData[i][0].param0 = trap.arg0;
            QuestResData.resumeBattle.playerDebuffData[i][0].param1 = trap.arg1;
        }

        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetChocoboDebuff(trap);
    }


    //! @brief     クエスト終了時処理
    //! @param     なし
    //! @retval    なし
    void OnDisable()
    {
        // Runs for Chocobo dungeons, matching AwakeInit's subscriptions; the events are static on
        // ChocoboBase, so an attached handler would keep this object reachable and called after it
        // is disabled.
        if (GameResData.questData.isChocoboDungeon)
        {
            ChocoboBase.evEnemyExclamationTap -= ChocoboMonsterTap;
            ChocoboBase.evEnemyBattleTap -= ChocoboBattleStart;
            ChocoboBase.evMapClear -= ChocoboNextFloor;
            ChocoboBase.evBattlePosition -= ChocoboBattlePosition;
            ChocoboBase.evAfterBattleAnimEnd -= ChocoboAnimEnd;
            ChocoboBase.evMovOneStep -= ChocoMoveEnd;
            ChocoboBase.evAddTrapDebuff -= ChocoboTrapDebuff;
        }
    }

    /// <summary>
    /// Photon callback for a player leaving: the battle controller resets the other parties.
    /// </summary>
    void PlayerDisconnect(PhotonPlayer pId)
    {
        gobjBattleMain.GetComponent<BattleController>().ResetMultiOtherParty();
    }

    #region メニューボタン制御
    //! @brief     オプションボタンの有効無効設定
    //! @param     enable    true：有効 / false：無効
    //! @retval    なし
    private void MenuButtonEnable(bool enable)
    {
        // Returns while the button is hidden, so it cannot re-enable a button AwakeInit hid.
        if (!gobjMenuBtn.activeSelf)
        {
            return;
        }

        gobjMenuBtn.GetComponentInChildren<UIButton>().isEnabled = enable;
    }
    #endregion

    #region 共通処理
    //! @brief     スタート時初期化
    //! @param     なし
    //! @retval    なし
    private void StartInit()
    {
        //ペイントエフェクトの更新
        gameObject.GetComponent<PaintController>().Initialize();

        //アイテムUIの更新
        gobjOptimaBtn.GetComponent<Memento>().Initialize(GameResData.questData.isChocoboDungeon);

        //PCの更新
        gobjAttrChara.GetComponent<AttrCharaController>().Initialize();

        //ヒントの更新
        gameObject.GetComponent<HintController>().Initialize();

        //暫定措置
        GameObject.Find("BaseLeftTop").GetComponent<UISlicedSprite>().enabled = false;

    }

    //! @brief     スタート時初期化(Quest動作開始後に行う処理)
    //! @param     なし
    //! @retval    なし
    public void SceneStart()
    {
        // Chocobo dungeons open the map and its UI and return, skipping the tutorial start and the
        // boss-effect check that start step 1 waits on.
        if (GameResData.questData.isChocoboDungeon)
        {
            gobjBlackMaskHalf.GetComponent<BlackMask>().SetLowMask();
            ChocoboActiveMap(true);
            ChocoboUI.Instance.setFloorNum(GameResData.chocoboData.nowFloor);
            ChocoboUI.Instance.startDispDefaultItem();
            return;
        }

        if (GameResData.questData.isTutorialQuest)
        {
            TutorialCommon.SetStart(0);
        }

        // A resumed cleared battle has no boss effect to check.
        if (!mIsQuestClear)
        {
            gobjBattleMain.GetComponent<BattleMain>().CheckBossEffect();
        }
    }

    //! @brief     初期化開始
    //! @param     なし
    //! @retval    なし
    public void Initialize()
    {
        // Update picks this up on its next call and runs one initialization step per call.
        mIsInitialize = true;
    }

    //! @brief     初期化完了フラグ取得
    //! @param     なし
    //! @retval    true  初期化完了
    //! @retval    false 初期化中
    public bool IsInitializeEnd()
    {
        // True from step 3, after QuestionController.Initialize, though StartInit runs one Update
        // later; the player controller must also report its initialization done.
        return mInitializeStep >= 3 && gobjPlayerCharaController.GetComponent<PlayerCharaController>().IsInitializeEnd();
    }

    //! @brief     初期化完了
    //! @param     なし
    //! @retval    なし
    public void InitializeEnd()
    {
        // Lets Update go past its initialization gate into game over, clear and start handling.
        mIsInitializeEnd = true;
    }

    //! @brief     エクサデバック：API結果確認
    //! @param     isRetry   : リトライならtrue
    //! @param     isEnd 　　：最終レポート報告済みかどうか
    //! @retval    なし
    public void SetExaResult(bool isRetry, bool isEnd = false)
    {
        // QuestInitialize sends the result; Update then polls ExabUtility.getResultStat on each
        // call while mIsExaApi holds. isEnd marks the final report, which decides on codes 1 and 2
        // whether the scene ends. The enemies' Exa fever state is switched off.
        QuestInitialize.SetExaResult(isRetry);
        mIsExaApi = true;
        mIsExaEnd = isEnd;
        mIsExaRetry = isRetry;

        gobjEnemyCharaController.GetComponent<EnemyController>().SetExaFeverStat(false);
    }

    //! @brief     エクサAPIエラー報告
    //! @param     stat    :エラー番号
    //! @retval    なし
    public void SetExaErrorWindow(int stat)
    {
        // Each code picks a window text from MenuCommon.WindowTextDataDict and passes this object
        // with the name of one of the handlers below: 3 to PushExaRetryBtn, 4, 5 and 8 to
        // PushExaErrorBtn, -1 to ExaReturnMenu, any other code to ExaErrorRetry.
        if (stat == 3)
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, String.Format(MenuCommon.WindowTextDataDict[67], 0), Vector2.zero
                                , gameObject, "PushExaRetryBtn", "リトライ", null, null
                                , "いいえ", false);
        }
        else if (stat == 4)
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, String.Format(MenuCommon.WindowTextDataDict[14], 0), Vector2.zero
                                , gameObject, "PushExaErrorBtn", "OK", null, null
                                , "いいえ", false);
        }
        else if (stat == 5)
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, String.Format(MenuCommon.WindowTextDataDict[69], 0), Vector2.zero
                                , gameObject, "PushExaErrorBtn", "OK", null, null
                                , "いいえ", false);
        }
        else if (stat == 8)
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, String.Format(MenuCommon.WindowTextDataDict[22], 0), Vector2.zero
                                , gameObject, "PushExaErrorBtn", "OK", null, null
                                , "いいえ", false);
        }
        else if (stat == -1)
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, String.Format(MenuCommon.WindowTextDataDict[66], 0), Vector2.zero
                                    , gameObject, "ExaReturnMenu", "OK", null, null
                                    , "いいえ", false);
        }
        else
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, String.Format(MenuCommon.WindowTextDataDict[66], 0), Vector2.zero
                                , gameObject, "ExaErrorRetry", "OK", null, null
                                , "いいえ", false);
        }
        
        // Update does nothing while this is set. Only PushExaRetryBtn, PushExaNotGemBtn and
        // ExaErrorRetry clear it.
        mIsError = true;
    }

    //! @brief     エクサAPIエラー報告:OKだけ
    //! @param     なし
    //! @retval    なし
    void PushExaErrorBtn()
    {
        // Hides the window and loads the main menu; mIsError stays set, so Update does nothing
        // while the menu loads.
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();

        SeqList.MainMenu.EntryLoading();
    }
    //! @brief     エクサAPIエラー報告:最終レポート通信失敗
    //! @param     なし
    //! @retval    なし
    void ExaErrorRetry()
    {
        // Sends the same report again with the stored flags and clears mIsError; SetExaResult sets
        // mIsExaApi again, so Update resumes polling.
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();

        SetExaResult(mIsExaRetry, mIsExaEnd);
        mIsError = false;
    }

    // エクサの返喚通信失敗
    void ExaReturnMenu()
    {
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();

        SeqList.MainMenu.EntryLoading();
        mIsSceneEnd = true;     // 失敗しても返喚されるので、直接返喚
    }

    //! @brief     エクサAPIエラー報告:パウダーキャンディー使用
    //! @param     なし
    //! @retval    なし
    void PushExaRetryBtn()
    {
        // Resends through QuestInitialize as a final report without retry; mIsExaApi is still set
        // from the poll that raised the error, so clearing mIsError resumes polling.
        Utility.HideUtilityWindow();

        QuestInitialize.SetExaResult(false,true);
        mIsError = false;
    }
    //! @brief     エクサAPIエラー報告:画面遷移
    //! @param     なし
    //! @retval    なし
    void PushExaNotGemBtn()
    {
        // Only closes the window and lets Update run again.
        Utility.HideUtilityWindow();

        mIsError = false;
    }

    private void SetMultiNextPhase()
    {
        // Moves the co-op game to its next phase. From TurnEnd the next turn starts at
        // MementSelect; from LsGameOverAction it goes to GameOver if party HP is 0, else to
        // BattleEndEnemy; these two branches run on whichever client calls. Any other phase
        // advances one step with SetPhaseNextAll on the master client only, after the timeout
        // count is set to 10 when leaving BattleStartEnemy or 15 when leaving MementSelect.
        PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
        if( multiMgr.MyPhase == PffMultiPlay.ePffmpPhase.TurnEnd )
        {
            multiMgr.SetTimeoutCountAll(10, PhotonTargets.All);
            multiMgr.ClearExecAll();
            multiMgr.SetExecAll();
            multiMgr.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.MementSelect);
            Utility.Log("----------> TurnEnd : Next MementoSelect");
        }
        else if( multiMgr.MyPhase == PffMultiPlay.ePffmpPhase.LsGameOverAction )
        {
            multiMgr.SetTimeoutCountAll(10, PhotonTargets.All);
            multiMgr.ClearExecAll();
            multiMgr.SetExecAll();

            if (HpController.GetNowHp() == 0)
            {
                multiMgr.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.GameOver);
            }
            else
            {
                multiMgr.ClearExecAll();
                multiMgr.SetExecAll();
                multiMgr.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.BattleEndEnemy);
            }
        }
        else
        {
            if (multiMgr.MyPhase == PffMultiPlay.ePffmpPhase.BattleStartEnemy)
            {
                multiMgr.SetTimeoutCountAll(10, PhotonTargets.All);
            }
            if (multiMgr.MyPhase == PffMultiPlay.ePffmpPhase.MementSelect)
            {
                multiMgr.SetTimeoutCountAll(15, PhotonTargets.All);
            }

            if (PhotonNetwork.isMasterClient)
            {
                multiMgr.ClearExecAll();
                multiMgr.SetPhaseNextAll();
                multiMgr.SetExecAll();
                Utility.Log("----------> NextAll :" + System.Enum.GetName(typeof(PffMultiPlay.ePffmpPhase), multiMgr.MyPhase) +
                    " A:" + multiMgr.CountLocalQueuePlayerA +
                    " B:" + multiMgr.CountLocalQueuePlayerB +
                    " C:" + multiMgr.CountLocalQueuePlayerC +
                    " E:" + multiMgr.CountLocalQueueEnemy);
            }
        }
    }

    private void MultiMainUpdate()
    {

        // Master client only: hands the turn out from the action queue of the current phase. Enemy
        // phases use the enemy queue, PrayEffect and Puzzle queue A, ActionPlayer queue C, and
        // every other phase queue B. When all clients have ended the phase and that queue is
        // empty, the game moves on; otherwise, with entries queued and no active client (-1), the
        // front entry's client becomes active for all.
        PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
        PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;
        if( PhotonNetwork.isMasterClient )
        {
            if ( ( nPhase == PffMultiPlay.ePffmpPhase.ActionEnemy ||
                nPhase == PffMultiPlay.ePffmpPhase.PreemptiveEnemy ||
                nPhase == PffMultiPlay.ePffmpPhase.BattleEndEnemy)
                )
            {
                if (multiMgr.IsPhaseEndAll() && multiMgr.CountLocalQueueEnemy == 0)
                {
                    //全員終了していて、敵呪文終了したので次に進む
                    SetMultiNextPhase();
                }
                else if (multiMgr.CountLocalQueueEnemy > 0 && multiMgr.ActiveClient == -1)
                {
                    // For enemy entries the client chosen is the entry's Target, for player
                    // entries its Owner.
                    int targetId = multiMgr.FetchQueueEnemy().Target;
                    multiMgr.SetActiveClient(targetId,PhotonTargets.All);
                }
            }
            else if( nPhase == PffMultiPlay.ePffmpPhase.PrayEffect ||
                nPhase == PffMultiPlay.ePffmpPhase.Puzzle )
            {
                if (multiMgr.IsPhaseEndAll() && multiMgr.CountLocalQueuePlayerA == 0)
                {
                    //全員終了していて、A行動が終了したので次に進む
                    SetMultiNextPhase();
                }
                else if (multiMgr.CountLocalQueuePlayerA > 0 && multiMgr.ActiveClient == -1)
                {
                    int client = multiMgr.FetchQueuePlayerA().Owner;
                    
                    // A player entry is also put on the exec queue, and its Memoria goes to
                    // FFPrsDebug.multiMemoria.
                    multiMgr.AddQueueExec(multiMgr.FetchQueuePlayerA());

                    multiMgr.SetActiveClient(client, PhotonTargets.All);

                    FFPrsDebug.multiMemoria = multiMgr.FetchQueuePlayerA().Memoria;
                }
            }
            else if (nPhase == PffMultiPlay.ePffmpPhase.ActionPlayer)
            {
                if (multiMgr.IsPhaseEndAll() && multiMgr.CountLocalQueuePlayerC == 0)
                {
                    //全員終了していて、C行動が終了したので次に進む
                    SetMultiNextPhase();
                }
                else if (multiMgr.CountLocalQueuePlayerC > 0 && multiMgr.ActiveClient == -1)
                {
                    int client = multiMgr.FetchQueuePlayerC().Owner;

                    multiMgr.AddQueueExec(multiMgr.FetchQueuePlayerC());

                    multiMgr.SetActiveClient(client, PhotonTargets.All);

                    FFPrsDebug.multiMemoria = multiMgr.FetchQueuePlayerC().Memoria;
                }
            }
            else
            {
                if (multiMgr.IsPhaseEndAll() && multiMgr.CountLocalQueuePlayerB == 0)
                {
                    //全員終了していて、B行動が終了したので次に進む
                    SetMultiNextPhase();
                }
                else if (multiMgr.CountLocalQueuePlayerB > 0 && multiMgr.ActiveClient == -1)
                {
                    int client = multiMgr.FetchQueuePlayerB().Owner;

                    multiMgr.AddQueueExec(multiMgr.FetchQueuePlayerB());

                    multiMgr.SetActiveClient(client, PhotonTargets.All);

                    FFPrsDebug.multiMemoria = multiMgr.FetchQueuePlayerB().Memoria;
                }

            }
        }
    }

    private void DelateQueueAll()
    {
        // Clears the co-op action queues through ClearQueueAll.
        PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
        multiMgr.ClearQueueAll();
    }

    public bool IsChocoboMapActive()
    {
        // True while Update runs the Chocobo map sub-machine.
        return mResultStatus == eMainResultState.ChocoboMoveWait;
    }

    //! @brief     Update
    //! @param     なし
    //! @retval    なし
    private void Update()
    {
        // Each call tries its gates in order: scene end, open error window, Exa API polling,
        // endless menu and initialization each return when they apply. Co-op phase handling
        // follows and returns only while the enemies' fast end flag holds outside Clear; then game
        // over, quest clear and the start sequence. Past those, the call runs countdowns, debug
        // keys and the time-up check, then either the result machine (mIsClear) or the puzzle
        // clear check, and finally the Escape pause.
        if (mIsSceneEnd)
        {
            return;
        }

        if (mIsError)
        {
            return;
        }
        //エクサAPIチェック
        if (mIsExaApi)
        {
            // The code is logged, then switched on; 102 and codes not listed leave mIsExaApi set
            // so polling goes on. 5 and 6 open window 5 whatever the clear state.
            int stat = ExabUtility.getResultStat();
            Utility.Log(stat);

            switch (stat)
            {
                case 3:
                    SetExaErrorWindow(3);
                    break;
                case 4:
                    SetExaErrorWindow(4);
                    break;
                case -1:
                    SetExaErrorWindow(-1);
                    break;
                case 5:
                case 6:
                    if (mIsQuestClear)
                    {
                        SetExaErrorWindow(5);
                    }
                    else if (mIsExaEnd)
                    {
                        SetExaErrorWindow(5);
                    }
                    else
                    {
                        SetExaErrorWindow(5);
                    }
                    break;
                case 7:
                    // Code 7 stops polling and opens the continue window only while
                    // MEnu_ExaEpWindow is open; otherwise polling goes on.
                    if (MEnu_ExaEpWindow.IsOpen())
                    {
                        mIsExaApi = false;
                        gobjTimeupScene.SetActive(true);
                        gobjTimeupScene.GetComponent<ExaContinueWindow>().SetEnable(true);
                    }
                    break;
                case 8:
                    SetExaErrorWindow(8);
                    break;
                // eMainStat.questionClear is 0; that code only returns, leaving mIsExaApi set.
                case (int)eMainStat.questionClear:
                    return;
                case 1:
                case 2:
                    // Success: after the final report the scene ends, into the quest result if the
                    // quest was cleared or back to the main menu otherwise; after a per-turn
                    // report play resumes with the battle's total damage reset to 0.
                    if (mIsExaEnd)
                    {
                        if (mIsQuestClear)
                        {
                            gobjQuestInitialize.GetComponent<QuestInitialize>().SetQuestResult();
                        }
                        else
                        {
                            SeqList.MainMenu.EntryLoading();
                        }
                        mIsSceneEnd = true;
                    }
                    else
                    {
                        mIsExaApi = false;
                        GameResData.exaData.totalDamage = 0;
                    }
                    break;
                case 102:
                    break;
                case 103:
                    // Restart of the Exa battle: turn data, timer, break state, battle and
                    // question system reset, the quest is no longer cleared, and mIsStart = false
                    // with mStartStat = 0 makes Update replay the start sequence. mExaNext goes to
                    // that sequence and mTurnUpdateSkip makes the first TurnNext skip
                    // TurnEndUpdate. Retry, turn and frog counts restart at 0 and a new question
                    // is requested.
                    mIsExaApi = false;
                    ExaWorkReset();
                    gobjExaTimer.GetComponent<ExaTimer>().Initialize();
                    gameObject.GetComponent<QuestionController>().SetBreakEndExa();
                    gobjBattleMain.GetComponent<BattleMain>().ExaReStart(mIsExaRetry);
                    gameObject.GetComponent<QuestionController>().QuestionSystemInitialize();
                    gobjAbilityPanel.GetComponent<AbilityPanelController>().SetExaPanelOutAll();
                    gobjAttrChara.GetComponent<AttrCharaController>().UpdateSupportCharacter();
                    mExaResultStat = 0;
                    mIsQuestClear = false;
                    mIsStart = false;
                    mStartStat = 0;
                    mExaNext = true;
                    mTurnUpdateSkip = true;
                    QuestResData.retryNum = 0;
                    QuestResData.battleTurn = 0;
                    QuestResData.frogTotal = 0;
                    gameObject.GetComponent<QuestionCreater>().QuestionCreateReq();
                    gobjExaChain.SetActive(false);
                    if (Menu_ExaEntry.IsRensen())
                    {
                        gobjExaChain.SetActive(true);
                        gobjExaChain.GetComponent<ExaChain>().UpdateBattle();
                    }
                    break;
                default:
                    //待ち
                    break;
            }
            // While polling, nothing else in Update runs.
            return;
        }

        // Endless: while QuestEndlessProc is active, its choice is all that Update handles.
        // NEXT_BATTLE resets the turn and tentative drops, runs turn-end work and sets EndlessNext
        // for the result machine; RETRY continues the party; RETIRE shows the game-over window
        // once if the party is down, else goes to the endless end scene; BLOCK_CLEAR opens the
        // quest result. NEXT_BATTLE and RETRY call InitStatus so the choice is handled once.
        if (Menu_PartyScript.IsEndless && gameObject.GetComponent<QuestEndlessProc>().IsActive())
        {
            switch (gameObject.GetComponent<QuestEndlessProc>().GetState())
            {
                case Menu_EndlessNextBattle.eNextStatus.NEXT_BATTLE:
                    QuestResData.battleTurn = 0;
                    QuestResData.battleDropTmp.Reset();
                    gobjBattleMain.GetComponent<BattleController>().TurnEndUpdate(mTurnUpdateEndress);
                    mTurnUpdateSkip = false;
                    mResultStatus = eMainResultState.EndlessNext;
                    gameObject.GetComponent<QuestEndlessProc>().InitStatus();
                    QuestResData.frogTotal = 0;
                    GameResData.menuEnable = false;
                    gobjOptimaBtn.GetComponent<Memento>().SetPsBtnBoxCollider(false);
                    break;
                case Menu_EndlessNextBattle.eNextStatus.RETRY:
                    SetContinue();
                    gameObject.GetComponent<QuestEndlessProc>().InitStatus();
                    break;
                case Menu_EndlessNextBattle.eNextStatus.RETIRE:
                    // With a game over pending, the retire shows the game-over window and sets
                    // mIsGameOverDisp so the normal wait does not show it again; the save is ended
                    // in both branches.
                    if (mIsGameOver)
                    {
                        if (!gobjGameOver.activeSelf)
                        {
                            gobjGameOver.SetActive(true);
                            gobjGameOver.GetComponent<GameOver>().Set();
                            mIsGameOverDisp = true;
                            mGameOverWait = 0;
                            QuestSave.EndSet();
                        }
                    }
                    else
                    {
                        SeqList.Endless_End.EntryLoading();
                        mIsSceneEnd = true;
                        QuestSave.EndSet();
                    }
                    break;
                case Menu_EndlessNextBattle.eNextStatus.BLOCK_CLEAR:
                    gobjQuestInitialize.GetComponent<QuestInitialize>().SetQuestResult();
                    QuestSave.EndSet();
                    mIsSceneEnd = true;
                    break;
            }
            return;
        }

        //初期化
        if (mIsInitialize)
        {
            //クエスト起動時処理
            switch (mInitializeStep)
            {
                // Step 0 only delays by one Update.
                case 0:
                    mInitializeStep++;
                    break;
                case 1:
                    //Awake時処理
                    AwakeInit();

                    mInitializeStep++;
                    break;
                case 2:
                    //問題作成クラス初期化
                    gameObject.GetComponent<QuestionController>().Initialize();
                    mInitializeStep++;
                    break;
                case 3:
                    //スタート時初期化
                    StartInit();
                    // The break gauge is initialized only when its object is active.
                    if (gobjBreakGauge.activeSelf)
                    {
                        gobjBreakGauge.GetComponent<BreakGauge>().Initialize();
                    }

                    //初期化終了
                    mInitializeStep++;

                    // Ends initialization; a question is requested before play starts.
                    mIsInitialize = false;

                    gameObject.GetComponent<QuestionCreater>().QuestionCreateReq();
                    break;
            }
            // Each step takes a whole Update; nothing after this runs until step 3 is done.
            return;
        }

        if (GameResData.questData.isMulti)
        {
            // Co-op: runs once the initialization steps are done, even before InitializeEnd is
            // called.
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            PffMultiPlay.ePffmpPhase nPhase = multiMgr.MyPhase;

            if( !PhotonNetwork.isMasterClient )
            {
                // Non-master clients take the alliance HP as their total HP when it differs from
                // the current maximum and is not 0.
                int hp = multiMgr.allianceManager.hp;
                if( HpController.GetMaxHp() != hp && hp != 0 )
                {
                    gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetTotalHpMulti(hp);
                }
            }

            // The master client checks end conditions outside the None, Init, Clear, GameOver and
            // LsGameOverAction phases: all enemies down moves everyone to Clear, party HP 0 to
            // LsGameOverAction. Both can trigger in the same call; the HP check runs second, so
            // its phase is the one set last.
            if (PhotonNetwork.isMasterClient &&
                 nPhase != PffMultiPlay.ePffmpPhase.None &&
                 nPhase != PffMultiPlay.ePffmpPhase.Init &&
                 nPhase != PffMultiPlay.ePffmpPhase.Clear &&
                 nPhase != PffMultiPlay.ePffmpPhase.GameOver &&
                 nPhase != PffMultiPlay.ePffmpPhase.LsGameOverAction )
            {

                if ( gobjEnemyCharaController.GetComponent<EnemyController>().mIsEnd)
                {
                    DelateQueueAll();
                    multiMgr.ClearExecAll();
                    multiMgr.SetExecAll();
                    multiMgr.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.Clear);
                    DelateQueueAll();
                    Utility.Log(" -----> QuestMain : SetClear");
                }
                if( HpController.GetNowHp() == 0)
                {
                    multiMgr.ClearExecAll();
                    multiMgr.SetExecAll();
                    multiMgr.ClearPhaseStatAll(PffMultiPlay.ePffmpPhase.LsGameOverAction);
                    DelateQueueAll();
                    Utility.Log(" -----> QuestMain : LsGameOverAction");
                }
            }


            if (nPhase != PffMultiPlay.ePffmpPhase.Clear)
            {
                // Until the Clear phase, Update stops here while the enemies' fast end flag is
                // set.
                if( gobjEnemyCharaController.GetComponent<EnemyController>().mIsEndFast == true )
                {
                    return;
                }
            }

            if( mMultiPhaseInit != nPhase)
            {
                Utility.Log(" -----> PhaseStart" + System.Enum.GetName(typeof(PffMultiPlay.ePffmpPhase), nPhase));
            }
            switch (nPhase)
            {
                case PffMultiPlay.ePffmpPhase.Init:
                    mMultiPhaseInit = nPhase;
                    // Once every client has ended Init, the master sends the alliance HP to all,
                    // applies it locally and advances.
                    if (multiMgr.IsPhaseEndAll() && PhotonNetwork.isMasterClient)
                    {
                        multiMgr.SetAllianceHp(PhotonTargets.All);
                        int hp = multiMgr.allianceManager.hp;
                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetTotalHpMulti(hp);

                        SetMultiNextPhase();
                    }
                    break;

                case PffMultiPlay.ePffmpPhase.BattleStartPlayer:
                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry: the other parties' display is built.
                        gobjBattleMain.GetComponent<BattleController>().InitMultiOtherParty();
                        // A later wave was set by NextInit; the first one ends in the start sequence.
                        if (mIsStart) multiMgr.SetPhaseEnd(multiMgr.myPlayerID);
                        mMultiPhaseInit = nPhase;
                    }
                    MultiMainUpdate();
                    break;

                case PffMultiPlay.ePffmpPhase.BattleStartEnemy:
                    // The enemies' start was set with the players' (StartSet): this client ends the phase.
                    if (mMultiPhaseInit != nPhase) multiMgr.SetPhaseEnd(multiMgr.myPlayerID);
                    mMultiPhaseInit = nPhase;
                    MultiMainUpdate();
                    break;

                //------------------------------------

                //---- 問題 ----

                case PffMultiPlay.ePffmpPhase.MementSelect:
                    mMultiPhaseInit = nPhase;
                    // When the selection time runs out, this client keeps the memento in force.
                    if (multiMgr.timeoutManager.IsTimeout() && !multiMgr.IsPhaseEnd) multiMgr.SetPhaseEnd(multiMgr.myPlayerID);
                    // Every client runs this check; SetMultiNextPhase moves the phase on only for
                    // the master, though each caller resets the timeout count.
                    if (multiMgr.IsPhaseEndAll())
                    {
                        SetMultiNextPhase();
                    }
                    break;
                //---- 問題 ----

                case PffMultiPlay.ePffmpPhase.Puzzle:
                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry: applies the memento state, fades the mask out and opens the
                        // premium button and input for this client's puzzle.
                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetMementoStatusMulti();
                        gobjBlackMaskHalf.GetComponent<BlackMask>().SetOutAnime();
                        gobjOptimaBtn.GetComponent<Memento>().SetEnablePremiumBtn(true);
                        gobjInput.GetComponent<PrsInput>().SetActive(true);
                        mMultiPhaseInit = nPhase;
                    }

                    gobjMultiTimer.GetComponent<UILabel>().text = multiMgr.timeoutManager.remainTime().ToString("N2");
                    // Time out with no B entry queued: QuestionController ends the puzzle, and the
                    // puzzle check further down then ends it like a clear.
                    if (multiMgr.CountLocalQueuePlayerB <= 0 && multiMgr.timeoutManager.IsTimeout())
                    {
                        gameObject.GetComponent<QuestionController>().MultiTimeOut();
                    }

                    MultiMainUpdate();

                    break;

                case PffMultiPlay.ePffmpPhase.PrayEffect:
                    mMultiPhaseInit = nPhase;

                    MultiMainUpdate();

                    break;

                case PffMultiPlay.ePffmpPhase.PreemptivePlayer:
                    //戦闘開始アクション
                    mMultiPhaseInit = nPhase;
                    MultiMainUpdate();
                    break;

                case PffMultiPlay.ePffmpPhase.PreemptiveEnemy:
                    //戦闘開始アクション
                    mMultiPhaseInit = nPhase;
                    MultiMainUpdate();
                    break;
                //------------------------------------

                //---- プレイヤーアクション ----
                case PffMultiPlay.ePffmpPhase.PsEffectBeforeAction:
                    mMultiPhaseInit = nPhase;
                    MultiMainUpdate();
                    break;

                case PffMultiPlay.ePffmpPhase.JsEffectBeforeAction:
                    mMultiPhaseInit = nPhase;
                    MultiMainUpdate();
                    break;

                case PffMultiPlay.ePffmpPhase.ActionPlayer:

                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry work for player actions runs through SetMultiPlayerEntry.
                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetMultiPlayerEntry();
                        mMultiPhaseInit = nPhase;
                    }
                    
                    MultiMainUpdate();
                    break;

                //---- モンスターアクション ----
                case PffMultiPlay.ePffmpPhase.ActionEnemy:

                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry: the enemies' attack order list is built.
                        gobjEnemyCharaController.GetComponent<EnemyController>().EntryAttackTurnList();
                        mMultiPhaseInit = nPhase;
                    }

                    MultiMainUpdate();
                    break;

                //---- ターン終了のジョブスキル演出
                case PffMultiPlay.ePffmpPhase.JsEffectAfterAction:

                    if (mMultiPhaseInit != nPhase)
                    {
                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetMultiTurnEndJs();
                        mMultiPhaseInit = nPhase;
                    }

                    MultiMainUpdate();
                    break;

                //---- ターン終了の敵呪文演出
                case PffMultiPlay.ePffmpPhase.BattleEndEnemy:
                    if(mMultiPhaseInit != nPhase)
                    {
                        if(nPhase == PffMultiPlay.ePffmpPhase.LsGameOverAction)
                        {
                            SetContinue(false);
                        }

                        // Entry: the battle controller enters its end phase.
                        gobjBattleMain.GetComponent<BattleController>().SetEndPhase(true);

                        mMultiPhaseInit = nPhase;
                    }

                    MultiMainUpdate();
                    break;

                //---- 神モチーフのターン効果
                case PffMultiPlay.ePffmpPhase.PsEffectAfterAction:
                    mMultiPhaseInit = nPhase;
                    MultiMainUpdate();
                    break;

                //---- ターンの終了
                case PffMultiPlay.ePffmpPhase.TurnEnd:
                    if(mMultiPhaseInit != nPhase)
                    {
                        Utility.Log("-----> TurnEndInit");
                        mMultiPhaseInit = nPhase;
                    }
                    MultiMainUpdate();
                    break;

                case PffMultiPlay.ePffmpPhase.Clear:
                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry: the battle's co-op clear runs once.
                        gobjBattleMain.GetComponent<BattleController>().SetMultiClear();

                        mMultiPhaseInit = nPhase;
                    }
                    MultiMainUpdate();
                    break;

                //---- ゲームオーバー ----
                case PffMultiPlay.ePffmpPhase.LsGameOverAction:
                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry: the battle stack resets. With no revival pending and the
                        // invulnerability leader skill active, SetInvulnerability runs and this
                        // client does not end the phase; otherwise the loss plays and the client
                        // ends the phase for all.
                        gobjBattleMain.GetComponent<BattleController>().ResetStack();

                        if (!QuestResData.resumeBattle.isRevival)
                        {
                            if (LeaderSkill.IsActive(Define.eLeaderSkillOut.lo060_Invulnerability))
                            {
                                gobjBattleMain.GetComponent<BattleMain>().SetInvulnerability();
                            }
                            else
                            {
                                gobjBattleMain.GetComponent<BattleController>().PlayerLoseMulti();

                                multiMgr.SetPhaseEnd(multiMgr.myPlayerID, PhotonTargets.All);
                            }
                        }
                        else
                        {
                            gobjBattleMain.GetComponent<BattleController>().PlayerLoseMulti();

                            multiMgr.SetPhaseEnd(multiMgr.myPlayerID, PhotonTargets.All);
                        }
                        mMultiPhaseInit = nPhase;
                    }
                    MultiMainUpdate();
                    break;

                case PffMultiPlay.ePffmpPhase.GameOver:
                    if(mMultiPhaseInit != nPhase)
                    {
                        // Entry: the loss sequence plays once.
                        PlayerLose();
                        mMultiPhaseInit = nPhase;
                    }
                    MultiMainUpdate();
                    break;
            }
        }

        //初期化が終わってないなら抜ける
        if (!mIsInitializeEnd)
        {
            return;
        }

        // The plate-complete effect is hidden once its animation stops.
        if (gobjCompEffect.activeSelf)
        {
            if (!gobjCompEffect.GetComponentInChildren<Animation>().isPlaying)
            {
                gobjCompEffect.SetActive(false);
            }
        }

        // The break animation object is hidden once its SpriteStudio root stops playing.
        if (gobjBreak.activeSelf)
        {
            Script_SpriteStudio_Root ss_root = gobjBreak.GetComponentInChildren<Script_SpriteStudio_Root>();

            if (!ss_root.StatusIsPlaying)
            {
                gobjBreak.SetActive(false);
            }
        }

        // After GAMEOVER_HALFMASK (2 s; at 30 fps about 60 frames) the outcome is chosen once: the
        // tutorial intro continues at once, the invulnerability leader skill (not in Chocobo, no
        // revival pending) saves the party, endless reports failure, and otherwise the game-over
        // window opens.
        if (mIsGameOver)
        {
            if (!mIsGameOverDisp)
            {
                if (!gobjGameOver.activeSelf)
                {
                    mGameOverWait += Time.deltaTime * 60.0f;
                    if (mGameOverWait >= GAMEOVER_HALFMASK)
                    {
                        if (GameResData.questData.isTutorialIntro)
                        {
                            SetContinue();
                            return;
                        }

                        if (!QuestResData.resumeBattle.isRevival)
                        {
                            if (LeaderSkill.IsActive(Define.eLeaderSkillOut.lo060_Invulnerability)
                                && !GameResData.questData.isChocoboDungeon)
                            {
                                gobjBattleMain.GetComponent<BattleMain>().SetInvulnerability();
                            }
                            else if (Menu_PartyScript.IsEndless)
                            {
                                EndlessFailure();
                            }
                            else
                            {
                                gobjGameOver.SetActive(true);
                                gobjGameOver.GetComponent<GameOver>().Set();
                            }
                        }
                        else
                        {
                            if (Menu_PartyScript.IsEndless)
                            {
                                EndlessFailure();
                            }
                            else
                            {
                                gobjGameOver.SetActive(true);
                                gobjGameOver.GetComponent<GameOver>().Set();
                            }
                        }
                        mIsGameOverDisp = true;
                        mGameOverWait = 0.0f;
                    }
                }
            }
            return;
        }


        //クリア処理
        if (mIsQuestClear)
        {
            // Until a clear effect object shows, the wait depends on the mode: Exa jumps the
            // counter to 60 and shows no effect, endless jumps to 60 and shows the effect once,
            // and a normal quest counts to 60 (1 s), runs StealInit, repeats StealAction on each
            // call until it returns false, then shows the effect and restarts the counter at 0. So
            // Exa and endless reach CLEAR_TEXT_WAIT 60 units (1 s) after the jump, a normal quest
            // 120 units after the effect.
            if (!gobjQuestClear.activeSelf && !gobjFloorClear.activeSelf && !gobjBonusFloorClear.activeSelf)
            {
                if (GameResData.questData.isExa)
                {
                    if (mClearCnt < 60.0f)
                    {
                        mClearCnt = 60.0f;
                    }
                }
                else if (Menu_PartyScript.IsEndless)
                {
                    if (mClearCnt < 60.0f)
                    {
                        mClearCnt = 60.0f;
                    }

                    if (mQuestClearStat == 0)
                    {
                        SetQuestClearEffect();
                        mQuestClearStat = 1;
                    }
                }
                else
                {
                    if (mClearCnt < 60.0f)
                    {
                        mClearCnt += Time.deltaTime * 60.0f;
                    }

                    if (mClearCnt >= 60.0f)
                    {
                        if (mQuestClearStat == 0)
                        {
                            gobjPlayerCharaController.GetComponent<PlayerCharaController>().StealInit();
                            mQuestClearStat = 1;
                        }
                        else if (mQuestClearStat == 1)
                        {
                            if (gobjPlayerCharaController.GetComponent<PlayerCharaController>().StealAction())
                            {
                                return;
                            }
                            SetQuestClearEffect();
                            mClearCnt = 0.0f;
                            mQuestClearStat = 0;
                        }
                    }
                    return;
                }
            }

            if (mClearCnt < CLEAR_TEXT_WAIT)
            {
                mClearCnt += Time.deltaTime * 60.0f;
                if (mClearCnt >= CLEAR_TEXT_WAIT)
                {
                    // At CLEAR_TEXT_WAIT the end text shows if the quest has one and is neither
                    // Exa nor endless; the half mask fades in too if hidden.
                    if (GameResData.questData.questTextEd != string.Empty && !GameResData.questData.isExa && !Menu_PartyScript.IsEndless)
                    {
                        gobjClearText.SetActive(true);
                        gobjClearText.GetComponentInChildren<MenuQuestStartTextController>()
                            .Initialize(GameResData.questData.questTextEd, true);
                        gobjClearText.GetComponentInChildren<BlackMask>().SetInAnime();
                        gobjClearText.GetComponentInChildren<BlackMask>().SetMsgWindow();
                        if (!gobjBlackMaskHalf.activeSelf)
                        {
                            gobjBlackMaskHalf.GetComponent<BlackMask>().SetInAnime();
                        }
                    }
                }
            }
            else
            {
                //演出が終わっていたら、リザルトへ
                if (GameResData.questData.isExa)
                {
                    // Exa: a chained run (IsRensen) skips the success animation; otherwise it
                    // plays to its end and a sound follows. Step 2 sends the final report, which
                    // hands control to the API polling branch, and returns.
                    switch (mExaResultStat)
                    {
                        case 0:
                            if (Menu_ExaEntry.IsRensen())
                            {
                                mExaResultStat = 2;
                            }
                            else
                            {
                                gobjExaSuccess.SetActive(true);

                                gobjExaSuccess.GetComponentInChildren<Script_SpriteStudio_Root>()
                                            .AnimationPlay(-1, 1, -1, 0.0f,
                                                            Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "",
                                                            int.MinValue, "", int.MaxValue);
                                mExaResultStat = 1;
                            }
                            break;
                        case 1:
                            if (!gobjExaSuccess.GetComponentInChildren<Script_SpriteStudio_Root>().StatusIsPlaying)
                            {
                                gobjExaSuccess.SetActive(false);
                                SoundDrv.PlaySe("se1037");
                                mExaResultStat = 2;
                            }
                            break;
                        case 2:
                            SetExaResult(false,true);
                            mExaResultStat = 3;
                            return;
                    }
                }

                if (Menu_PartyScript.IsEndless)
                {
                    // Endless: a tap moves on to the next step and ends the clear state.
                    if (Input.GetMouseButtonDown(0))
                    {
                        gameObject.GetComponent<QuestEndlessProc>().Click_Next();
                        mIsQuestClear = false;
                    }
                    return;
                }
                else
                {
                    // Other quests wait for the end text to finish; then a tap (not Exa) opens the
                    // quest result and ends the scene.
                    if (gobjClearText.activeSelf)
                    {
                        if (!gobjClearText.GetComponentInChildren<MenuQuestStartTextController>().IsEnd())
                        {
                            return;
                        }
                    }
                    if (!GameResData.questData.isExa)
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            gobjQuestInitialize.GetComponent<QuestInitialize>().SetQuestResult();
                            mIsSceneEnd = true;
                        }
                    }
                }
            }
        }

        if (!mIsStart)
        {
            switch (mStartStat)
            {
                // Step 0: 15 Update calls, about 0.25 s at 60 fps or 0.5 s at 30.
                case 0:
                    mStartWait++;
                    if (mStartWait >= 15)
                    {
                        mStartStat = 1;
                        mStartWait = 0;
                    }
                    break;
                case 1:
                    // Step 1 waits for the boss effect, starts the battle with mExaNext, sets turn
                    // and start skills outside Chocobo dungeons, and clears isResume for step 2
                    // while keeping it in mResumeTmp.
                    if (gobjBattleMain.GetComponent<BattleMain>().IsBossEffect())
                    {
                        return;
                    }

                    gobjBattleMain.GetComponent<BattleController>().GameStart(mExaNext);
                    if (!GameResData.questData.isChocoboDungeon)
                    {
                        gobjBattleMain.GetComponent<BattleMain>().SetBattleTurn();
                    }

                    if (!GameResData.questData.isChocoboDungeon)
                    {
                        gobjBattleMain.GetComponent<BattleMain>().SetBattleStartSkill();
                    }

                    mResumeTmp = GameResData.questData.isResume;
                    GameResData.questData.isResume = false;
                    mStartStat = 2;

                    break;
                case 2:
                    // Step 2 waits for running actions, restores isResume, and in co-op waits for
                    // BattleStartPlayer before StartSet.
                    if (gobjBattleMain.GetComponent<BattleController>().IsAction())
                    {
                        return;
                    }

                    GameResData.questData.isResume = mResumeTmp;

                    if (GameResData.questData.isMulti)
                    {
                        PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;
                        if ( nPhase != PffMultiPlay.ePffmpPhase.BattleStartPlayer)
                        {
                            return;
                        }
                    }

                    gobjBattleMain.GetComponent<BattleMain>().StartSet();
                    gobjBreakGauge.GetComponent<BreakGauge>().ResumeBreakCheck();
                    mStartStat = 3;
                    // The players' battle start is set: this client's BattleStartPlayer ends.
                    if (GameResData.questData.isMulti) PffMultiPlay.PffmpManager.GetPffmpManager().SetPhaseEnd(PffMultiPlay.PffmpManager.MyPlayerID);
                    
                    // A continue made after the last save: resume data catches up and the party
                    // continues from turn 1 with resumed state. Example: saved 1, current 2, so
                    // the saved count becomes 2 and the continue is applied once.
                    if (QuestResData.continueNum > QuestResData.resumeBattle.ContinueNum)
                    {
                        QuestResData.resumeBattle.ContinueNum = QuestResData.continueNum;
                        QuestResData.battleTurn = 1;
                        gobjBattleMain.GetComponent<BattleMain>().UpdateTurn();
                        SetContinue(true, true);
                    }

                    // Start at 0 HP: the start ends at once in a game over without saving, with
                    // the result machine at TurnNext and a puzzle loaded so prs is not null.
                    if (HpController.GetNowHp() == 0)
                    {
                        SetGameOver(false);
                        mStartInputActiveWait = 0;
                        mResultStatus = eMainResultState.TurnNext;
                        mIsClear = true;
                        mIsStart = true;
                        mStartStat = 4;
                        GameResData.menuEnable = false;
                        GameResData.questData.isResume = false;
                        prs = gameObject.GetComponent<QuestionController>().LoadQuestion("", false);
                    }

                    // An action running after StartSet also ends the start at once, going to
                    // TurnNext; both shortcuts can run in the same call.
                    if( gobjBattleMain.GetComponent<BattleController>().IsAction() )
                    {
                        mStartInputActiveWait = 0;
                        mResultStatus = eMainResultState.TurnNext;
                        mIsClear = true;
                        mIsStart = true;
                        mStartStat = 4;
                        GameResData.menuEnable = false;
                        GameResData.questData.isResume = false;
                        prs = gameObject.GetComponent<QuestionController>().LoadQuestion("", false);
                    }
                    break;
                case 3:
                    // Step 3 waits for start skills and enemy initialization, and in co-op for
                    // MementSelect.
                    if (!gobjBattleMain.GetComponent<BattleMain>().IsSkillPlaying())
                    {
                        if (!gobjEnemyCharaController.GetComponent<EnemyController>().IsInitializeEnd())
                        {
                            return;
                        }

                        if (GameResData.questData.isMulti)
                        {
                            PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;
                            if ( nPhase != PffMultiPlay.ePffmpPhase.MementSelect )
                            {
                                return;
                            }
                        }

                        if (GameResData.questData.isExa)
                        {
                            gobjExaTimer.GetComponent<ExaTimer>().SetActive(true);
                        }

                        // Except after an Exa restart or in Chocobo dungeons, the puzzle is loaded
                        // (tutorials request theirs themselves) and the battle UI opens; co-op
                        // keeps input and the premium button closed until its Puzzle phase.
                        if (!mExaNext && !GameResData.questData.isChocoboDungeon)
                        {
                            if (GameResData.questData.isTutorialQuest)
                            {
                                //チュートリアルはソフト側から問題をリクエストする
                            }
                            else
                            {
                                if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.pictFever))
                                {
                                    SetLoadQuestion("", true);
                                }
                                else
                                {
                                    SetLoadQuestion();
                                }


                                // Cleared right after SetLoadQuestion set it, so the next
                                // SetNextQuestion loads again.
                                mIsLoadingTurn = false;
                            }
                            gobjAbilityPanel.GetComponent<AbilityPanelController>().SetPanelAll(false);
                            gobjOptimaBtn.GetComponent<Memento>().SetBtnActive(true,true,true, true);
                            gobjAttrChara.GetComponent<AttrCharaController>().SetSkillIcon();

                            gobjBattleMain.GetComponent<BattleController>().SetBattleStart();

                            if (GameResData.questData.isMulti)
                            {
                                gobjInput.GetComponent<PrsInput>().SetActive(false);
                                gobjOptimaBtn.GetComponent<Memento>().SetEnablePremiumBtn(false);
                            }

                        }

                        // The start is complete; the colliders and menu button open 10 Update
                        // calls later through mStartInputActiveWait.
                        mIsStart = true;
                        mStartInputActiveWait = 10;
                        GameResData.questData.isResume = false;
                        GameResData.menuEnable = false;

                        //次バトルID
                        int next_id = gobjBattleMain.GetComponent<BattleController>().GetNowBattleId();
                        QuestResData.resumeBattle.turnNum[next_id] = QuestResData.battleTurn;

                        // Enemies already down: the scene is disabled behind the mask.
                        if (gobjEnemyCharaController.GetComponent<EnemyController>().mIsEnd)
                        {
                            SceneEnable(false, true);
                        }

                        // Chocobo: the result machine switches to map mode, and the map state goes
                        // to move unless a battle tap already set battleStartWait. A puzzle is
                        // loaded so prs is not null, and the input wait is set to 0, so its
                        // enabling step does not run.
                        if (GameResData.questData.isChocoboDungeon)
                        {

                            mIsClear = true;
                            mResultStatus = eMainResultState.ChocoboMoveWait;
                            if (mChocoboResultState != eChocoboStat.battleStartWait)
                            {
                                mChocoboResultState = eChocoboStat.move;
                            }
                            prs = gameObject.GetComponent<QuestionController>().LoadQuestion("", false);
                            mStartInputActiveWait = 0;
                        }
                    }

                    break;
            }
            return;
        }


        //敵バフ入力可能ウエイト
        if (mStartInputActiveWait > 0)
        {
            mStartInputActiveWait--;

            if (mStartInputActiveWait == 0)
            {
                gobjAttrChara.GetComponent<AttrCharaController>().SetBoxColliderEnable(true, false);
                MenuButtonEnable(true);
                mSceneEnable = true;
            }
        }

        if (mBtnActiveWait > 0)
        {
            mBtnActiveWait -= Time.deltaTime * 60.0f;
            if (mBtnActiveWait <= 0.0f)
            {
                mBtnActiveWait = 0.0f;
                MenuButtonEnable(true);
            }
        }

        //マスク演出遅らせる
        if (mSetMaskCnt > 0.0f)
        {
            mSetMaskCnt -= Time.deltaTime * 60.0f;
            if (mSetMaskCnt <= 0)
            {
                mSetMaskCnt = 0.0f;
                if (gobjBlackMaskHalf.activeSelf)
                {
                    if (!gobjBlackMaskHalf.GetComponent<BlackMask>().IsIn())
                    {
                        gobjBlackMaskHalf.GetComponent<BlackMask>().SetInAnime();
                    }
                }
                else
                {
                    gobjBlackMaskHalf.SetActive(true);
                    gobjBlackMaskHalf.GetComponent<BlackMask>().SetInAnime();
                }
            }
        }

        //テスト用
        if (Input.GetKeyDown(KeyCode.A))
        {
            // Test keys: A loads the next puzzle, S and D load the named debug puzzles, and in
            // Chocobo dungeons 1 to 5 apply traps 0 to 4.
            SetNextQuestion();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            SetLoadQuestion("Pict_Debug00", true);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            SetLoadQuestion("Pict_Debug01", true);
        }
        if (GameResData.questData.isChocoboDungeon)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                ChocoboTrapDebuff(0);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ChocoboTrapDebuff(1);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                ChocoboTrapDebuff(2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                ChocoboTrapDebuff(3);
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                ChocoboTrapDebuff(4);
            }
        }

        // While BattleController.IsCaPlay is true, Update stops here.
        if (gobjBattleMain.GetComponent<BattleController>().IsCaPlay())
        {
            return;
        }

        //制限時間チェック
        if (!mIsClear && !gameObject.GetComponent<QuestionController>().IsComplate())
        {
            IsExaTimeup();
        }

        //タイムアップだったら抜ける
        if (mIsTimeUp)
        {
            return;
        }

        //パズル更新
        if (prs == null)
        {
            return;
        }

        //UIを非表示に
        //敵演出が終わったら一度だけ
        if (mSceneEnable)
        {
            // When the enemies' fast end is seen the scene is disabled; SceneEnable clears
            // mSceneEnable, so this runs once.
            if (gobjEnemyCharaController.GetComponent<EnemyController>().mIsEndFast)
            {
                SceneEnable(false, false);
                gobjBreakGauge.GetComponent<BreakGauge>().GaugeRedUpdate();
            }
        }

        // ここに入ったらLSデバフを１ターン進める
        if (GameResData.questData.isChocoboDungeon && mIsChocoboLsUpdate)
        {
            LeaderSkill.CalcUpdate();
        }

        //クリアしてたらお祭りモードへ
        if (mIsClear)
        {
            // Result machine for a cleared puzzle. A normal turn goes Start, PrayerWait,
            // FirstActionStart, FirstActionWait, TurnNext, BattleUpdate, BattleStartWait,
            // MessageWait if a message is up, then NextQuestion, which returns to the puzzle;
            // prayerMultiSet, EndlessNext and ChocoboMoveWait branch off this path.
            switch (mResultStatus)
            {
                case eMainResultState.Start:
                    // Start: co-op waits for PrayEffect. After 50 units (about 0.83 s) the next
                    // question is requested.
                    if (GameResData.questData.isMulti)
                    {
                        PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;
                        if ( nPhase !=  PffMultiPlay.ePffmpPhase.PrayEffect)
                        {
                            return;
                        }
                    }

                    mClearCnt += Time.deltaTime * 60.0f;
                    if (mClearCnt >= 50)
                    {
                        //次の問題を作成
                        gameObject.GetComponent<QuestionCreater>().QuestionCreateReq();

                        if (GameResData.questData.isMulti)
                        {
                            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();

                            mClearCnt = 0.0f;
                            // Co-op with the prayer memento queues an A action for all and waits
                            // in prayerMultiSet for this client's turn; other mementos end this
                            // client's phase. Single player heals at once for a prayer memento.
                            if(QuestResData.memento.type == Define.eMemento.prayer)
                            {
                                multiMgr.AddQueuePlayerA(0, PffMultiPlay.ePffmpAction.Normal,PhotonTargets.AllViaServer);
                                mResultStatus = eMainResultState.prayerMultiSet;
                            }
                            else
                            {
                                multiMgr.ClearActiveClient();
                                multiMgr.SetPhaseEnd(multiMgr.myPlayerID,PhotonTargets.All);

                                mResultStatus = eMainResultState.PrayerWait;
                            }


                        }
                        else
                        {
                            if (QuestResData.memento.type == Define.eMemento.prayer)
                            {
                                PotionEffect.PlayerHeal();
                            }
                            mClearCnt = 0.0f;
                            mResultStatus = eMainResultState.PrayerWait;
                        }
                    }

                    break;

                case eMainResultState.prayerMultiSet:

                    PffMultiPlay.PffmpManager target = PffMultiPlay.PffmpManager.GetPffmpManager();

                    // prayerMultiSet: waits until the manager reports this client active, then
                    // starts the prayer action, records hate recovery and heals.
                    if(!target.IsActive)
                    {
                        return;
                    }

                    target.SetActionStart(0, PffMultiPlay.ePffmpAction.Prayer);
                    target.AddHateRecover(target.myPlayerID);
                    PotionEffect.PlayerHeal();

                    mResultStatus = eMainResultState.PrayerWait;

                    break;

                case eMainResultState.PrayerWait:

                    // PrayerWait: waits for the potion effect to finish.
                    if (PotionEffect.IsActive())
                    {
                        //まだ祈り終わってない
                        break;
                    }

                    if(GameResData.questData.isMulti)
                    {
                        PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;

                        // Co-op in PrayEffect: this client's A entry is removed, its HP result
                        // reported and the phase ended once (IsPhaseEnd guards a repeat); Update
                        // returns here until the phase moves.
                        if (nPhase == PffMultiPlay.ePffmpPhase.PrayEffect)
                        {
                            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();

                            if (!multiMgr.IsPhaseEnd)
                            {
                                multiMgr.DeleteQueuePlayerA(multiMgr.FetchQueuePlayerA().Id);
                                multiMgr.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp());
                                multiMgr.ClearActiveClient();
                                multiMgr.SetPhaseEnd(multiMgr.myPlayerID,PhotonTargets.All);
                            }

                            return;
                        }
                    }

                    if(GameResData.questData.isTutorialQuest)
                    {
                        //チュートリアルは良いコンボが出ない場合もあるので即クリアはしない
                        if (!gobjTutorial.GetComponent<TutorialController>().IsBattleOn())
                        {
                            break;
                        }
                    }

                    // Battle start: attribute characters leave, players and enemies enter their
                    // battle phase and the battle controller is requested inactive.
                    GameResData.skipOpType = 0;

                    gobjAttrChara.GetComponent<AttrCharaController>().SetOutAll();
                    gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetBattleStartIn();
                    gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetBattlePhaseStart();
                    gobjEnemyCharaController.GetComponent<EnemyController>().SetBattlePhaseStart();

                    gobjBattleMain.GetComponent<BattleController>().SetActiveReq(false, true);

                    gobjBreakGauge.GetComponent<BreakGauge>().GaugeRedUpdate();
                    mResultStatus = eMainResultState.FirstActionStart;
                    break;

                case eMainResultState.FirstActionStart:
                    // FirstActionStart: after the controller settles, co-op waits for
                    // PreemptiveEnemy; then enemies are set, the controller requested active and
                    // the players' first skills started.
                    if (!gobjBattleMain.GetComponent<BattleController>().IsActiveOrActiveReq())
                    {
                        if (GameResData.questData.isMulti)
                        {
                            PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;

                            if ( nPhase != PffMultiPlay.ePffmpPhase.PreemptiveEnemy)
                            {
                                return;
                            }
                        }

                        gobjBattleMain.GetComponent<BattleController>().SetBattleEnemy();

                        gobjBattleMain.GetComponent<BattleController>().SetActiveReq(true, true);

                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().StartFirstSkill();
                        // Co-op: the enemies' first actions close this client's PreemptiveEnemy.
                        if (GameResData.questData.isMulti) gobjEnemyCharaController.GetComponent<EnemyController>().SetMultiPhaseEntry();

                        mResultStatus = eMainResultState.FirstActionWait;
                    }
                    break;

                case eMainResultState.FirstActionWait:

                    // FirstActionWait: co-op waits until the phase is past Puzzle, comparing
                    // ePffmpPhase values by order. 20 units (1/3 s) later TurnNext starts and the
                    // mask is due 45 units after that.
                    if(GameResData.questData.isMulti)
                    {
                        PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;

                        //パズル以前のフェーズ中は入らない
                        if(nPhase <= PffMultiPlay.ePffmpPhase.Puzzle)
                        {
                            return;
                        }
                    }
                    mClearCnt += Time.deltaTime * 60.0f;
                    if (mClearCnt >= 20)
                    {
                        mResultStatus = eMainResultState.TurnNext;
                        mSetMaskCnt = 45;
                    }

                    break;

                case eMainResultState.TurnNext:
                    // TurnNext proceeds while BattleMain.IsEndTurn is false. Co-op returns while
                    // the phase is at or before TurnEnd, except MementSelect. A false
                    // TurnEndUpdate retries on the next call; then the turn count rises and is
                    // recorded for the battle.
                    if (!gobjBattleMain.GetComponent<BattleMain>().IsEndTurn())
                    {
                        if(GameResData.questData.isMulti)
                        {
                            PffMultiPlay.ePffmpPhase nPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;

                            //プレイヤー行動、敵行動、クリア演出時は入らない
                            if(nPhase <= PffMultiPlay.ePffmpPhase.TurnEnd && nPhase != PffMultiPlay.ePffmpPhase.MementSelect)
                            {
                                return;
                            }
                        }

                        if (!mTurnUpdateSkip)
                        {
                            bool bCheck = gobjBattleMain.GetComponent<BattleController>().TurnEndUpdate(mTurnUpdateEndress);
                            if (!bCheck)
                            {
                                break;
                            }
                        }
                        mTurnUpdateSkip = false;

                        mResultStatus = eMainResultState.BattleUpdate;
                        QuestResData.battleTurn++;

                        int next_id = gobjBattleMain.GetComponent<BattleController>().GetNowBattleId();
                        QuestResData.resumeBattle.turnNum[next_id] = QuestResData.battleTurn;

                        gobjBattleMain.GetComponent<BattleMain>().UpdateTurn();
                        QuestResData.resumeBattle.totalTurn++;
                    }
                    break;

                //エンドレスの次を実行
                case eMainResultState.EndlessNext:
                    // EndlessNext: once BattleMain is done with the endless transition, the next
                    // battle is set and the turn counted as in TurnNext.
                    if (!gobjBattleMain.GetComponent<BattleMain>().IsEndlessNext())
                    {
                        gobjBattleMain.GetComponent<BattleMain>().SetNextBattle(false);

                        QuestResData.battleTurn++;

                        int next_id = gobjBattleMain.GetComponent<BattleController>().GetNowBattleId();
                        QuestResData.resumeBattle.turnNum[next_id] = QuestResData.battleTurn;

                        gobjBattleMain.GetComponent<BattleMain>().UpdateTurn();
                        QuestResData.resumeBattle.totalTurn++;

                        mResultStatus = eMainResultState.BattleUpdate;
                        mSceneEnable = true;
                    }
                    break;

                case eMainResultState.BattleUpdate:
                    //ターン管理アニメが終わるまで処理は継続する
                    if (!gobjBattleMain.GetComponent<BattleMain>().IsSkillPlaying() &&
                            !gobjBattleMain.GetComponent<BattleController>().IsPlayAction() &&
                            !gobjBattleMain.GetComponent<BattleMain>().IsBossEffect())
                    {
                        if (!gobjEnemyCharaController.GetComponent<EnemyController>().IsInitializeEnd())
                        {
                            return;
                        }

                        QuestResData.turnDamageTotal = 0;
                        QuestResData.turnDamageNum = 0;

                        gobjBattleMain.GetComponent<BattleController>().SkillNext();

                        QuestDataSave();

                        gobjEnemyCharaController.GetComponent<EnemyController>().BattleStartOperation();
                        gobjBattleMain.GetComponent<BattleController>().SetActiveReq(false, mTurnUpdateEndress);
                        mResultStatus = eMainResultState.BattleStartWait;
                        mTurnUpdateEndress = false;

                    }
                    break;

                case eMainResultState.BattleStartWait:
                    //敵モーションが動くまでウエイト
                    if (!gobjBattleMain.GetComponent<BattleController>().IsActive() &&
                            !gobjBattleMain.GetComponent<BattleMain>().IsPlaySing())
                    {
                        BreakGauge.SetGaugeEnable(false);

                        mClearCnt = 0.0f;
                        gobjBattleMain.GetComponent<BattleMain>().NextQuestionStart();
                        gobjBattleMain.GetComponent<BattleController>().NextPhaseInit();
                        if (gobjBattleMain.GetComponent<BattleMsg>().IsActive())
                        {
                            mResultStatus = eMainResultState.MessageWait;
                        }
                        else
                        {
                            mResultStatus = eMainResultState.NextQuestion;
                            if (GameResData.questData.isTutorialQuest)
                            {
                                gobjTutorial.GetComponent<TutorialController>().SetBattleEnd();
                            }

                            gobjBattleMain.GetComponent<BattleController>().SetActive(false);
                        }
                    }
                    break;

                //チェーナボイスウエイト
                case eMainResultState.MessageWait:
                    // MessageWait: also fades the half mask out, which the direct path to
                    // NextQuestion does not.
                    if (!gobjBattleMain.GetComponent<BattleMsg>().IsActive())
                    {
                        mResultStatus = eMainResultState.NextQuestion;
                        if (GameResData.questData.isTutorialQuest)
                        {
                            gobjTutorial.GetComponent<TutorialController>().SetBattleEnd();
                        }
                        gobjBlackMaskHalf.GetComponent<BlackMask>().SetOutAnime();
                        gobjBattleMain.GetComponent<BattleController>().SetActive(false);
                    }

                    break;
                case eMainResultState.ChocoboMoveWait:
                    //マップ側の処理
                    switch (mChocoboResultState)
                    {
                        case eChocoboStat.floorStartWait:
                            // The next floor is ready: the map is rebuilt from the new map data
                            // and the floor number and shortcut bar refreshed.
                            if (Dungeon_floorstart.result == 1)
                            {
                                mChocoboResultState = eChocoboStat.move;
                                ChocoboMap.GetInstance().InitChocoboMap(ChocoboCallBack, Dungeon_floorstart.map_data);
                                ChocoboActiveMask(false);

                                gobjBattleMain.GetComponent<BattleMain>().UpdateFloor();
                                ChocoboUI.Instance.setFloorNum(GameResData.chocoboData.nowFloor);
                                ChocoboUI.Instance.updateShortcut();
                            }
                            break;

                        case eChocoboStat.battleEndWait:
                            // Battle-end event done: premium button off, premium state updated,
                            // sticky press released; the experience display follows.
                            if (Dungeon_battleend.result == 1)
                            {
                                mChocoboResultState = eChocoboStat.expUpdate;
                                gobjOptimaBtn.GetComponent<Memento>().SetEnablePremiumBtn(false);
                                gobjPlayerCharaController.GetComponent<PlayerCharaController>().UpdateChocoboPremState();
                                ChocoboUI.Instance.setStickyPress(false);
                            }
                            break;

                        case eChocoboStat.expUpdate:
                            // Half a second (CHOCOBO_MOVE) later the level-up display opens;
                            // expWait waits for it, nextWait waits another half second, then the
                            // map returns with BattleEnd(0).
                            mChocoboWait += Time.deltaTime * 60.0f;
                            if (mChocoboWait >= CHOCOBO_MOVE)
                            {
                                gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetStand();
                                gobjChocoboLvUp.SetActive(true);
                                gobjChocoboLvUp.GetComponent<ChocoboLvUpController>().SetBaseData();
                                mChocoboResultState = eChocoboStat.expWait;
                                mChocoboWait = 0;
                            }
                            break;

                        case eChocoboStat.expWait:
                            if (!gobjChocoboLvUp.GetComponent<ChocoboLvUpController>().IsActiveUpdate())
                            {
                                mChocoboResultState = eChocoboStat.nextWait;
                                gobjPlayerCharaController.GetComponent<PlayerCharaController>().UpdateChocoboStatus();
                            }
                            break;

                        case eChocoboStat.nextWait:
                            mChocoboWait += Time.deltaTime * 60.0f;
                            if (mChocoboWait >= CHOCOBO_MOVE)
                            {
                                mChocoboResultState = eChocoboStat.move;
                                ChocoboActiveMap(true);
                                ChocoboMap.GetInstance().BattleEnd(0);
                                mChocoboWait = 0;
                                gobjBattleMain.GetComponent<BattleMain>().ReturnChocoboBgm();
                            }
                            break;

                        case eChocoboStat.turnEndWait:
                            // turnEndWait, reached after a phoenix revival: waits for the turn-end
                            // function, then reopens map operation and UI; itemWait enables the
                            // map buttons half a second (CHOCOBO_GETITEM) later.
                            if (gobjBattleMain.GetComponent<BattleController>().IsTurnEndFunc())
                            {
                                break;
                            }

                            gobjPlayerCharaController.GetComponent<PlayerCharaController>().TurnEndUpdate(false);

                            mChocoboResultState = eChocoboStat.itemWait;
                            ChocoboMap.GetInstance().MapOperationEnable();
                            ChocoboUI.Instance.setUI(ChocoboUI.UIType.Shortcut
                                                    | ChocoboUI.UIType.BoxButton
                                                    | ChocoboUI.UIType.OptionButton
                                                    | ChocoboUI.UIType.FloorNum
                                                    | ChocoboUI.UIType.CheckItem);
                            ChocoboUI.Instance.updateShortcut();
                            break;

                        case eChocoboStat.itemWait:
                            mChocoboWait += Time.deltaTime * 60.0f;
                            if (mChocoboWait >= CHOCOBO_GETITEM)
                            {
                                mChocoboWait = 0;
                                ChocoboMap.GetInstance().MapBtnEnable();
                                mChocoboResultState = eChocoboStat.move;
                            }
                            break;

                        case eChocoboStat.move:
                            // チョコボのスクロールが終わってからScroll値を移動
                            ChocoboMap map = ChocoboMap.GetInstance();
                            if (!gobjBattleBg.GetComponent<BattleBgController>().IsBgScroll())
                            {
                                if (map.isChocoboMove)
                                {
                                    if (mIsChocoboMoveStart)
                                    {
                                        if (map.ChocoboActionState == ChocoboMap.eChoActStat.move)
                                        {
                                            gobjBattleBg.GetComponent<BattleBgController>().SetBgScroll();
                                        }
                                    }
                                    else
                                    {
                                        mIsChocoboMoveStart = true;
                                    }
                                }
                                else
                                {
                                    mIsChocoboMoveStart = false;
                                }
                            }

                            break;

                        // 敵発見時の処理
                        case eChocoboStat.monsterCheck:
                            // monsterCheck: the same arming, but the scroll starts without the
                            // action check, then the enemies leave and the state returns to move.
                            ChocoboMap mapm = ChocoboMap.GetInstance();
                            if (mapm.isChocoboMove)
                            {
                                if (mIsChocoboMoveStart)
                                {
                                    gobjBattleBg.GetComponent<BattleBgController>().SetBgScroll();
                                    mChocoboResultState = eChocoboStat.move;
                                    gobjEnemyCharaController.GetComponent<EnemyController>().SetOutAll(false);
                                }
                                else
                                {
                                    mIsChocoboMoveStart = true;
                                }
                            }
                            else
                            {
                                mIsChocoboMoveStart = false;
                            }

                            break;

                        case eChocoboStat.battleStartWait:
                            // battleStartWait: the battle event is done, so the next battle is
                            // set, the turn counted, the result machine moved to BattleUpdate, the
                            // background switched to battle and the map hidden; mIsChocoboLsUpdate
                            // starts the leader-skill updates.
                            if (Dungeon_battlestart.result == 1)
                            {
                                gobjBattleMain.GetComponent<BattleMain>().SetNextBattle(true);
                                QuestResData.battleTurn++;
                                QuestResData.resumeBattle.totalTurn++;
                                gobjBattleMain.GetComponent<BattleMain>().UpdateTurn();
                                mResultStatus = eMainResultState.BattleUpdate;
                                gobjBattleMain.GetComponent<BattleMain>().SetChocoboNextBattle(true);
                                gobjPlayerCharaController.GetComponent<PlayerCharaController>().ChocoboWeaponUpdate();

                                if (gobjPlayerCharaController.GetComponent<PlayerCharaController>().IsPlayNocturne())
                                {
                                    gobjBattleBg.GetComponent<BattleBgController>().BgChangePrem();
                                }
                                gobjBattleBg.GetComponent<BattleBgController>().SetCrystalCoreActive(true);
                                ChocoboActiveMap(false);
                                gobjChocoboLvUp.SetActive(false);

                                mIsChocoboLsUpdate = true;

                                // シーンが無効の時はメニューボタンが無効になる
                                mSceneEnable = true;
                            }
                            break;

                        case eChocoboStat.revivalWait:
                            break;

                        case eChocoboStat.gameOverCheck:
                            // gameOverCheck: one second after SetGameOver. With no revival
                            // pending, the invulnerability leader skill saves the party
                            // (revivalWait); otherwise, and whenever a revival is pending, the map
                            // UI closes, the listed jobs' premium counts are cleared, player state
                            // is saved and a Dungeon_battleend eGameOver event starts.
                            mClearCnt += Time.deltaTime * 60.0f;
                            if (mClearCnt >= 60.0f)
                            {
                                mClearCnt = 0;
                                gobjBattleMain.GetComponent<BattleController>().ResetStack();
                                if (!QuestResData.resumeBattle.isRevival)
                                {
                                    if (LeaderSkill.IsActive(Define.eLeaderSkillOut.lo060_Invulnerability))
                                    {
                                        gobjBattleMain.GetComponent<BattleMain>().SetInvulnerability();
                                        mChocoboResultState = eChocoboStat.revivalWait;
                                        return;
                                    }
                                    else
                                    {
                                        mResultStatus = eMainResultState.ChocoboMoveWait;
                                        mChocoboResultState = eChocoboStat.gameOverWait;
                                        SceneEnable(false, false);
                                        ChocoboUI.Instance.setUI(ChocoboUI.UIType.None);
                                        ChocoboMap.GetInstance().MapBtnDisable();
                                        gobjAttrChara.GetComponent<AttrCharaController>().SetContinue();

                                        for (int i = 0; i < 5; ++i)
                                        {
                                            if (!GameResData.player[i].enable)
                                            {
                                                continue;
                                            }

                                            // ボスキラー
                                            if (GameResData.player[i].jobId == 122
                                                || GameResData.player[i].jobId == 399
                                                || GameResData.player[i].jobId == 68
                                                || GameResData.player[i].jobId == 407
                                                || GameResData.player[i].jobId == 481
                                                )
                                            {
                                                QuestResData.resumeBattle.premCount[i] = 0;
                                                QuestResData.resumeBattle.premActivated[i] = 0;
                                            }
                                        }

                                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().ChocoboBattleEndReset();
                                        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SaveDebuffData();

                                        var gobj = new GameObject("chocobo_battle_end");
                                        var event_data = gobj.AddComponent<Dungeon_battleend>();
                                        event_data.start(Dungeon_battleend.eStat.eGameOver);
                                    }
                                }
                                else
                                {
                                    mResultStatus = eMainResultState.ChocoboMoveWait;
                                    mChocoboResultState = eChocoboStat.gameOverWait;
                                    SceneEnable(false, false);
                                    ChocoboUI.Instance.setUI(ChocoboUI.UIType.None);
                                    ChocoboMap.GetInstance().MapBtnDisable();
                                    gobjAttrChara.GetComponent<AttrCharaController>().SetContinue();

                                    for (int i = 0; i < 5; ++i)
                                    {
                                        if (!GameResData.player[i].enable)
                                        {
                                            continue;
                                        }

                                        // ボスキラー
                                        if (GameResData.player[i].jobId == 122
                                            || GameResData.player[i].jobId == 399
                                            || GameResData.player[i].jobId == 68
                                            || GameResData.player[i].jobId == 407
                                            || GameResData.player[i].jobId == 481
                                            )
                                        {
                                            QuestResData.resumeBattle.premCount[i] = 0;
                                            QuestResData.resumeBattle.premActivated[i] = 0;
                                        }
                                    }

                                    gobjPlayerCharaController.GetComponent<PlayerCharaController>().ChocoboBattleEndReset();
                                    gobjPlayerCharaController.GetComponent<PlayerCharaController>().SaveDebuffData();

                                    var gobj = new GameObject("chocobo_battle_end");
                                    var event_data = gobj.AddComponent<Dungeon_battleend>();
                                    event_data.start(Dungeon_battleend.eStat.eGameOver);
                                }
                            }
                            break;

                        case eChocoboStat.gameOverWait:
                            // gameOverWait: after CLEAR_TEXT_WAIT the event's result picks the
                            // outcome: 1 returns to the map with BattleEnd(1) and gameOverEnd,
                            // where ChocoboAnimEnd raises the game over; 2 returns with
                            // BattleEnd(2) and phoenixWait, where ChocoboAnimEnd revives the
                            // party. Other results keep waiting while the counter rises.
                            mClearCnt += Time.deltaTime * 60.0f;
                            if (mClearCnt >= CLEAR_TEXT_WAIT)
                            {
                                if (Dungeon_battleend.result == 1)
                                {
                                    ChocoboActiveMap(true, false);
                                    ChocoboActiveMask(false);
                                    ChocoboMap.GetInstance().BattleEnd(1);
                                    mChocoboResultState = eChocoboStat.gameOverEnd;
                                    mClearCnt = 0;
                                }
                                else if (Dungeon_battleend.result == 2)
                                {
                                    ChocoboActiveMap(true, false);
                                    ChocoboActiveMask(false);
                                    ChocoboMap.GetInstance().BattleEnd(2);
                                    ChocoboUI.Instance.setStickyPress(false);
                                    mChocoboResultState = eChocoboStat.phoenixWait;
                                    mClearCnt = 0;
                                    gobjBattleMain.GetComponent<BattleMain>().ReturnChocoboBgm();

                                    if (gobjPlayerCharaController.GetComponent<PlayerCharaController>().IsPlayNocturne())
                                    {
                                        gobjBattleBg.GetComponent<BattleBgController>().BgChangeFast();
                                    }
                                    gobjBattleBg.GetComponent<BattleBgController>().SetCrystalCoreActive(false);
                                }
                            }
                            break;

                        case eChocoboStat.gameOverEnd:
                            break;

                        case eChocoboStat.phoenixWait:
                            break;

                        case eChocoboStat.escapeWait:
                            // escapeWait: once the escape event is done the enemies leave, the
                            // party and map return and the map plays BattleEnd(3).
                            if (Dungeon_battleend.result == 1)
                            {
                                gobjBattleMain.GetComponent<BattleController>().TonzuraInit();
                                gobjEnemyCharaController.GetComponent<EnemyController>().SetOutAll(false);
                                mIsClear = true;
                                mResultStatus = eMainResultState.ChocoboMoveWait;
                                mChocoboResultState = eChocoboStat.move;
                                ChocoboActiveMask(false);
                                ChocoboActiveMap(true);
                                gobjPlayerCharaController.GetComponent<PlayerCharaController>().ChocoboSetInAll();
                                gobjChocoboLvUp.SetActive(true);
                                gobjChocoboLvUp.GetComponent<ChocoboLvUpController>().InitEffect();
                                ChocoboUI.Instance.setStickyPress(false);
                                ChocoboMap.GetInstance().BattleEnd(3);
                                gobjBattleMain.GetComponent<BattleMain>().ReturnChocoboBgm();
                            }
                            break;

                    }
                    break;

                case eMainResultState.NextQuestion:
                    // NextQuestion: tutorials wait for their go-ahead, and an Exa time-up stops
                    // here.
                    if (GameResData.questData.isTutorialQuest)
                    {
                        if (!gobjTutorial.GetComponent<TutorialController>().IsNextQuestion())
                        {
                            break;
                        }
                    }

                    //エクサ制限時間切れチェック
                    if (IsExaTimeup())
                    {
                        break;
                    }

                    // First call: the next-question animation, panel hiding, break wait and low
                    // mask start.
                    if (!gobjNextQuestion.activeSelf)
                    {
                        gobjNextQuestion.SetActive(true);
                        gobjNextQuestion.GetComponent<NextQuestion>().SetInAnime();
                        gobjAbilityPanel.GetComponent<AbilityPanelController>().SetPanelOutAll();

                        if (gobjBreakGauge.activeSelf)
                        {
                            gobjBreakGauge.GetComponent<BreakGauge>().NextStartWait();
                        }

                        gobjOptimaBtn.GetComponent<Memento>().SetBtnActive(true,true,true,false);
                        gobjBlackMaskHalf.GetComponent<BlackMask>().SetLowMask();
                    }

                    //カウント進める
                    mNextQuestionCnt += Time.deltaTime * 60.0f;
                    switch (mNextQuestionStat)
                    {
                        case 0:
                            // At 60 units (1 s) the next puzzle loads and input opens; single
                            // player also fades the mask out and activates the premium button. If
                            // BattleCommon.IsSheldOfAsylumTurn, the premium skill button is
                            // pressed for the player.
                            if (mNextQuestionCnt >= 60)
                            {
                                SetNextQuestion();

                                gobjInput.GetComponent<PrsInput>().SetActive(true);

                                gobjBattleMain.GetComponent<BattleController>().OutCharacter();
                                if (!GameResData.questData.isMulti)
                                {
                                    gobjBlackMaskHalf.GetComponent<BlackMask>().SetOutAnime();
                                    gobjOptimaBtn.GetComponent<Memento>().PremiumBtnActive();
                                }
                                gobjPlayerCharaController.GetComponent<PlayerCharaController>().CheckPremiumSkillProc();

                                gobjAttrChara.GetComponent<AttrCharaController>().PremiumGaugeAnime(true);

                                gobjAttrChara.GetComponent<AttrCharaController>().NextQuestion();

                                gobjBreakGauge.GetComponent<BreakGauge>().SetBreakActive(true);

                                mNextQuestionStat = 1;
                                if (BattleCommon.IsSheldOfAsylumTurn())
                                {
                                    gobjAttrChara.GetComponent<AttrCharaController>().OnPremiumSkillBtn();
                                }
                            }
                            break;

                        case 1:

                            //完全に消えたら戻す
                            if (mNextQuestionCnt >= CLEAR_TEXT_WAIT - 45.0f)
                            {
                                // At 75 units (CLEAR_TEXT_WAIT - 45) the result state clears and
                                // play returns to the puzzle; the menu button follows 15 units
                                // later, and co-op input stays closed until its Puzzle phase.
                                gobjAbilityPanel.GetComponent<AbilityPanelController>().SetPanelAll(false);
                                mBtnActiveWait = 15;

                                mClearCnt = 0.0f;
                                mIsClear = false;
                                mNextQuestionCnt = 0.0f;
                                mNextQuestionStat = 0;
                                GameResData.skipOpType = 0;

                                if (GameResData.questData.isMulti)
                                {
                                    gobjInput.GetComponent<PrsInput>().SetActive(false);
                                }

                            }
                            break;
                    }

                    break;

            }
        }
        else
        {
            //パズル終了時の処理
            // (co-op: also when the puzzle time ran out, with the board as it stands)
            if (prs.isClearable || gameObject.GetComponent<QuestionController>().IsTimeOut())
            {
                //クリアフラグ立ててリザルト画面まで
                MenuButtonEnable(false);

                // A clear (or a co-op time-out) locks input, plays the plate effect and sound,
                // marks the question cleared and sets mIsClear with state Start, so the next
                // Update runs the result machine. Co-op ends this client's puzzle phase.
                gobjCompEffect.SetActive(true);
                gobjCompEffect.GetComponentInChildren<Animation>().Play("PlateCompEffect");
                gobjAttrChara.GetComponent<AttrCharaController>().SetBoxColliderEnable(false, true);
                gobjAttrChara.GetComponent<AttrCharaController>().PremiumGaugeAnime(false);

                mIsClear = true;
                mIsLoadingTurn = false;
                mResultStatus = eMainResultState.Start;
                gobjInput.GetComponent<PrsInput>().SetActive(false);
                gobjInput.GetComponent<PrsInput>().LockInit();
                gameObject.GetComponent<QuestionController>().SetLineEffect();

                gameObject.GetComponent<QuestionController>().CheckPremiumGauge();

                //テストパネルクリア演出開始
                gameObject.GetComponent<QuestionController>().SetClaerPanel();
                gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetBattleStartBuff();
                if (gobjBreakGauge.activeSelf)
                {
                    gobjBreakGauge.GetComponent<BreakGauge>().NextStartWait();
                    gobjBreakGauge.GetComponent<BreakGauge>().SetGaugeActive(false);
                }

                SoundDrv.PlaySe("se1011");

                gobjBattleMain.GetComponent<BattleMain>().SetQuestionClear();

                if (GameResData.questData.isMulti)
                {
                    PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
                    multiMgr.ClearActiveClient();
                    multiMgr.SetPhaseEnd(multiMgr.myPlayerID,PhotonTargets.All);
                    BreakGauge.SetGaugeEnable(false);
                }
            }
        }

        //項目詳細、メニューを開いた後にバックキーが効いてしまうため、1Fだけ制限をかける
        if (QuestResData.mainBackKeyWait > 0)
        {
            QuestResData.mainBackKeyWait--;
        }
        else if (!GameResData.questData.isExa && Input.GetKeyDown(KeyCode.Escape) && gobjMenuBtn.activeSelf && gobjMenuBtn.GetComponentInChildren<UIButton>().isEnabled && mSceneEnable && !mIsPremiumSkillScene)
        {
            // Escape opens the pause menu outside Exa when the menu button is visible and enabled,
            // the scene is enabled and no premium skill explanation is open.
            OnPauseMenu();
        }
    }

    //! @brief     ExaTimer用τターン目の最終処理
    //! @param     なし
    //! @retval    true　：エクサタイマー更新終了
    //! @retval    false ：エクサタイマー更新継続
    public bool IsPhaseEndPhase()
    {
        // True only in the BattleUpdate state.
        return mResultStatus == eMainResultState.BattleUpdate;
    }

    //! @brief     クリア演出セット
    //! @param     なし
    //! @retval    なし
    public void SetQuestClearEffect()
    {
        // Endless floors pick the bonus or normal floor clear animation; other quests show the
        // quest clear. The break ends in both cases.
        if (Menu_PartyScript.IsEndless)
        {
            if (Menu_Endless.isBonusStage)
            {
                gobjBonusFloorClear.SetActive(true);
                gobjBonusFloorClear.GetComponent<Quest_BonusFloorClear>().SetInAnime();
            }
            else
            {
                gobjFloorClear.SetActive(true);
                gobjFloorClear.GetComponent<Quest_FloorClear>().SetInAnime();
            }
        }
        else
        {
            gobjQuestClear.SetActive(true);
        }
        SoundDrv.PlaySe("se1040");
        SoundDrv.PlayBgm("plusp_bgm024");

        gobjBreakGauge.GetComponent<BreakGauge>().EndBreak();
    }

    //! @brief     エンドレス途中再開の場合、ターンの最初ではまだターン数が増加していないので
    //! @brief     ターン数更新をスキップしてクリア処理入れ込むフラグを入れる
    //! @param     なし
    //! @retval    なし
    public void SetEndressResume()
    {
        mTurnUpdateEndress = true;
    }

    //! @brief     次のバトル初期化
    //! @param     なし
    //! @retval    なし
    public void SetNextBattle(int battleId, bool isNext = true)
    {
        // battleId reaches only the tutorial; each call requests skill icons and sets
        // mSceneEnable.
        if (GameResData.questData.isTutorialQuest)
        {
            gobjTutorial.GetComponent<TutorialController>().SetStart(battleId);
        }

        gobjAttrChara.GetComponent<AttrCharaController>().SetSkillIconReq();
        if (!GameResData.questData.isResume)
        {
            mIsNextBattle = true;
        }

        //エクサバトル用
        mSceneEnable = true;
    }
    //! @brief     エンドレス専用処理
    //! @param     なし
    //! @retval    なし
    public void EndlessNextBattle()
    {
        // Goes to the next endless battle and saves with isNext, which writes State 3.
        gameObject.GetComponent<QuestEndlessProc>().Click_Next();

        gobjPlayerCharaController.GetComponent<PlayerCharaController>().FrogInit();

        QuestDataSave(false, true);
        GameResData.menuEnable = true;
    }
    //! @brief     エンドレスチーム全滅時の処理
    //! @param     なし
    //! @retval    なし
    void EndlessFailure()
    {
        gameObject.GetComponent<QuestEndlessProc>().Click_Faild();

    }
    //! @brief     エンドレスリタイア時の処理
    //! @param     なし
    //! @retval    なし
    void EndlessRetire()
    {
        gameObject.GetComponent<QuestEndlessProc>().Click_Retire();
    }

    //! @brief     エクサ用データを保存
    //! @param     なし
    //! @retval    なし
    public void ExaDataSave()
    {
        // Exa and endless quests record a turn: empty id lists get -1 so none is sent empty, HP of
        // up to six enemies, break, memento, retry and paint counts, elapsed time for Exa,
        // difficulty and the premium gauge of each enabled player. Example: a turn without magic
        // stores magic_id_list = [-1]. The record joins exaTurnList, and ExaTurnReset then gives
        // exaTurnData new lists, in every quest mode.
        if (GameResData.questData.isExa || Menu_PartyScript.IsEndless)
        {
            if (QuestResData.exaTurnData.magic_id_list.Count == 0)
            {
                QuestResData.exaTurnData.magic_id_list.Add(-1);
            }
            if (QuestResData.exaTurnData.skill_id_list.Count == 0)
            {
                QuestResData.exaTurnData.skill_id_list.Add(-1);
            }
            if (QuestResData.exaTurnData.characteristic_skill_id_list.Count == 0)
            {
                QuestResData.exaTurnData.characteristic_skill_id_list.Add(-1);
            }
            if (QuestResData.exaTurnData.debuff_id_list.Count == 0)
            {
                QuestResData.exaTurnData.debuff_id_list.Add(-1);
            }

            QuestResData.exaTurnData.party_hp = HpController.GetNowHp();
            if (GameResData.enemy != null)
            {
                for( int i = 0; i < 6; ++i)
                {
                    // Stops at the array's length when fewer than six enemies exist.
                    if( GameResData.enemy.Length <= i )
                    {
                        break;
                    }
                    QuestResData.exaTurnData.monster_hp_list.Add((int)GameResData.enemy[i].hp);
                }
            }
            QuestResData.exaTurnData.break_point = BreakGauge.GetBreakGaugeNum();
            QuestResData.exaTurnData.mement = (int)QuestResData.memento.type;
            QuestResData.exaTurnData.rem_break_time = BreakGauge.GetBreakTime();
            QuestResData.exaTurnData.retry_num = GameResData.exaRetryNum;
            QuestResData.exaTurnData.block_num = QuestResData.paintNum;

            if (GameResData.questData.isExa)
            {
                int nTime = gobjExaTimer.GetComponent<ExaTimer>().GetTime();
                QuestResData.exaTurnData.elapsed_time = nTime;
            }

            QuestResData.exaTurnData.difficulty = gameObject.GetComponent<QuestionCreater>().GetDifficulty();

            // Enemy debuffs are saved into the record, and the -1 padding is checked again after.
            gobjEnemyCharaController.GetComponent<EnemyController>().SaveExaDebuffData();
            if (QuestResData.exaTurnData.debuff_id_list.Count == 0)
            {
                QuestResData.exaTurnData.debuff_id_list.Add(-1);
            }

            for (int i = 0; i < 5; i++)
            {
                if (!GameResData.player[i].enable)
                {
                    continue;
                }
                QuestResData.exaTurnData.characteristic_skill_gauge.Add(GameResData.player[i].premiumData.point);
            }

            QuestResData.exaTurnList.Add(QuestResData.exaTurnData);
            // The paint count restarts for the next turn.
            QuestResData.paintNum = 0;
        }

        ExaTurnReset();
    }
    //! @brief     クエストデータを保存
    //! @param     なし
    //! @retval    なし
    public void QuestDataSave(bool isClear = false, bool isNext = false)
    {
        // Exa and endless turn data is recorded first, whether or not anything else is saved.
        ExaDataSave();

        // Without resume data nothing is saved.
        if (QuestResData.resumeBattle == null)
        {
            mIsNextBattle = false;
            return;
        }

        QuestResData.resumeBattle.nowHp = HpController.GetNowHp();

        QuestResData.resumeBattle.isGetPictroEp = QuestResData.isGetPictroEp;

        // State 2 after a quest clear (AwakeInit treats a resumed State 2 as cleared), 3 for the
        // next endless battle, 1 otherwise. A clear saves only player debuffs, HP, drops and the
        // continue count; the other states save the full battle.
        if (isClear)
        {
            gobjPlayerCharaController.GetComponent<PlayerCharaController>().SaveDebuffData();

            QuestResData.resumeBattle.State = 2;
        }
        else
        {
            //バトル中パズル終了
            if (isNext)
            {
                QuestResData.resumeBattle.State = 3;
            }
            else
            {
                QuestResData.resumeBattle.State = 1;
            }

            //バトル情報
            int nBattleId = gobjBattleMain.GetComponent<BattleController>().GetNowBattleId();

            //プレイヤー情報
            QuestResData.resumeBattle.isTurnFirst = GameResData.questData.isFirstTurn;
            for (int i = 0; i < 5; i++)
            {
                for (int index = 0; index < 4; ++index)
                {
                    // Four ability counters for each of five players.
                    QuestResData.resumeBattle.playerAbility[i][index] = GameResData.player[i].abilityCnt[index];
                }
                //スキルボーナス
                QuestResData.resumeBattle.skillPlayCnt[i] = GameResData.player[i].skillBonus.skillPlayCnt;
                QuestResData.resumeBattle.skillTurn[i] = GameResData.player[i].skillBonus.skillTurn;
                QuestResData.resumeBattle.skillQuest[i] = GameResData.player[i].skillBonus.skillQuest;
                QuestResData.resumeBattle.skillSingExtension[i] = GameResData.player[i].skillBonus.singExtension;

                // The premium gauge is saved only for players with premium data enabled.
                if (GameResData.player[i].premiumData.enable)
                {
                    QuestResData.resumeBattle.premiumGaugePoint[i] = GameResData.player[i].premiumData.point;
                }

            }

            //状態異常
            gobjPlayerCharaController.GetComponent<PlayerCharaController>().SaveDebuffData();

            //モンスターの情報
            for (int i = 0; i < 6; i++)
            {
                // The ability id stored in resume data picks which charge count is saved. Six
                // enemies are read without a length check, so GameResData.enemy must hold six
                // entries here.
                int ability_id = QuestResData.resumeBattle.monsterPlayAbilityId[i];

                QuestResData.resumeBattle.monsterHp[i] = (int)GameResData.enemy[i].hp;
                QuestResData.resumeBattle.monsterHpMax[i] = (int)GameResData.enemy[i].maxHp;
                QuestResData.resumeBattle.monsterActCnt[i] = GameResData.enemy[i].actCount;
                QuestResData.resumeBattle.monsterAbilityCharge[i] = GameResData.enemy[i].abilityCnt[ability_id];
                QuestResData.resumeBattle.monsterInvocCnt[i] = GameResData.enemy[i].invocCount;
            }

            //状態異常
            gobjEnemyCharaController.GetComponent<EnemyController>().SaveDebuffData();

            //ブレイク情報
            QuestResData.resumeBattle.BattleNum = nBattleId;
            QuestResData.resumeBattle.isBreak = gobjBreakGauge.GetComponent<BreakGauge>().IsBreak();
            QuestResData.resumeBattle.gaugeNum = gobjBreakGauge.GetComponent<BreakGauge>().GetGaugeNum();
            // The gauge rate is saved only while a break is active.
            if (QuestResData.resumeBattle.isBreak)
            {
                QuestResData.resumeBattle.gaugeRate = gobjBreakGauge.GetComponent<BreakGauge>().GetBreakNum();
            }

            //メメントモリア
            for (int index = 0; index < 10; ++index)
            {
                // Ten ability slots: an empty or expired slot (turn 0) is reinitialized; an active
                // one gets its remaining turn written into it before it is stored.
                GameResData.StateEffect effect = AbilityStateController.GetActiveAbilityData(true, index);
                int turn = AbilityStateController.GetActiveAbilityTurn(true, index);

                if (effect == null || turn == 0)
                {
                    QuestResData.resumeBattle.playerAbilityState[index].Initialize();
                }
                else
                {
                    effect.turn = turn;
                    QuestResData.resumeBattle.playerAbilityState[index] = effect;
                }
            }

            //付加機能
            QuestResData.resumeBattle.Memento = (int)QuestResData.memento.type;
            // Party bonuses are stored clamped to 0 or more; a stoneskin of -2 is saved as 0.
            QuestResData.resumeBattle.stoneskin = QuestResData.partyBonus.stoneskin;
            if (QuestResData.resumeBattle.stoneskin < 0)
            {
                QuestResData.resumeBattle.stoneskin = 0;
            }
            QuestResData.resumeBattle.masterSummon = QuestResData.partyBonus.masterSummon;
            if (QuestResData.resumeBattle.masterSummon < 0)
            {
                QuestResData.resumeBattle.masterSummon = 0;
            }

            //5章のまほう剣バフ
            QuestResData.resumeBattle.encouraged = QuestResData.partyBonus.encouraged;
            if (QuestResData.resumeBattle.encouraged < 0)
            {
                QuestResData.resumeBattle.encouraged = 0;
            }

            QuestResData.resumeBattle.aerialPulse = QuestResData.partyBonus.aerialPulse;
            if (QuestResData.resumeBattle.aerialPulse < 0)
            {
                QuestResData.resumeBattle.aerialPulse = 0;
            }

            QuestResData.resumeBattle.battleTurn = QuestResData.battleTurn;
        }

        // Saved drops are the sum of committed drops and this battle's tentative drops, for gil
        // and six elements.
        int gil = QuestResData.dropData.gil + QuestResData.battleDropTmp.gil;
        QuestResData.resumeBattle.gil = gil;
        for (int i = 0; i < 6; i++)
        {
            int element = (int)QuestResData.dropData.element[i] + (int)QuestResData.battleDropTmp.element[i];
            QuestResData.resumeBattle.element[i] = element;
        }

        // The continue count saved here is what start step 2 compares QuestResData.continueNum
        // against.
        QuestResData.resumeBattle.ContinueNum = QuestResData.continueNum;
        QuestSave.SaveBattle(Menu_PartyScript.IsEndless);
        GameResData.questData.isResume = false;

        mIsNextBattle = false;
    }

    public void MonsterSaveReset()
    {
        // Clears six monsters' position and scale overrides and sets their morph id to -1.
        for (int i = 0; i < 6; i++)
        {
            QuestResData.resumeBattle.monsterUseOpPosition[i] = false;
            QuestResData.resumeBattle.monsterUseOpScale[i] = false;
            QuestResData.resumeBattle.monsterMorphId[i] = -1;
        }
    }

    //! @brief     問題読み込み
    //! @param     なし
    //! @retval    なし
    public void SetLoadQuestion(string str = "", bool isDebug = false)
    {
        // Tutorials and debug loads use the given name; other quests pass an empty name.
        // mIsLoadingTurn makes the next SetNextQuestion skip its own load. Input opens and the
        // field resets only when a puzzle comes back.
        mIsLoadingTurn = true;
        if (GameResData.questData.isTutorialQuest || isDebug)
        {
            prs = gameObject.GetComponent<QuestionController>().LoadQuestion(str, false);
        }
        else
        {
            prs = gameObject.GetComponent<QuestionController>().LoadQuestion("", false);
        }
        if (prs != null)
        {
            gobjInput.GetComponent<PrsInput>().SetActive(true);
            gameObject.GetComponent<QuestionController>().FieldReset();
        }
    }

    //! @brief     エクサの時間切れ確認
    //! @param     なし
    //! @retval    なし
    bool IsExaTimeup()
    {
        // Non-Exa quests report no time-up here.
        if (!GameResData.questData.isExa)
        {
            return false;
        }

        // Reacts only on the first detection: the scene locks, the continue window opens for
        // time-up, the turn is recorded, and true is returned. Later calls return false, while
        // mIsTimeUp itself stops Update.
        if (!mIsTimeUp && gobjExaTimer.GetComponent<ExaTimer>().IsTimeUp())
        {
            mIsTimeUp = true;
            gameObject.GetComponent<QuestionController>().SetInputEnable(false);

            gobjTimeupScene.SetActive(true);
            gobjTimeupScene.GetComponent<ExaContinueWindow>().SetTimeUp();

            gobjAttrChara.GetComponent<AttrCharaController>().SetBoxColliderEnable(false, false);
            gobjCharaWindow.GetComponent<CharaWindow>().CloseWindow();

            gobjBattleMain.GetComponent<BattleController>().SetExaEnemyInOut(false);
            SceneEnable(false, false);

            ExaDataSave();

            return true;
        }

        return false;
    }
    //! @brief     エクサの再開処理
    //! @param     なし
    //! @retval    なし
    public void ExaRestart()
    {
        // Undoes a time-up. mIsTimeUp is cleared before SceneEnable(true) because SceneEnable
        // refuses to enable the Exa scene while it is set. The retry is counted and the turn
        // restarts at 1.
        gobjExaTimer.GetComponent<ExaTimer>().Initialize();
        gobjBattleMain.GetComponent<BattleController>().SetExaEnemyInOut(true);
        gobjAttrChara.GetComponent<AttrCharaController>().SetBoxColliderEnable(true, false);
        gobjAttrChara.GetComponent<AttrCharaController>().SetContinue();
        mIsTimeUp = false;
        ExaTurnReset();
        SceneEnable(true, false);
        gobjBattleMain.GetComponent<BattleMain>().ExaNextSing();
        gobjBattleMain.GetComponent<BattleController>().ExaSkillReset();
        gameObject.GetComponent<QuestionController>().SetInputEnable(true);

        QuestResData.retryNum++;
        QuestResData.battleTurn = 1;
        gobjBattleMain.GetComponent<BattleMain>().UpdateTurn();
    }
    //! @brief     エクサターンデータ初期化（関数型言語ならこんな処理必要ないよね…）
    //! @param     なし
    //! @retval    なし
    void ExaWorkReset()
    {
        QuestResData.exaTurnList.Clear();
        QuestResData.exaTurnList = new List<ExabUtility.BattleTurnData>();
        ExaTurnReset();
    }
    //! @brief     エクサターンデータ初期化（小分け）
    //! @param     なし
    //! @retval    なし
    void ExaTurnReset()
    {
        // New lists for each turn record, so records already in exaTurnList are not touched by the
        // next turn.
        QuestResData.exaTurnData = new ExabUtility.BattleTurnData();
        QuestResData.exaTurnData.magic_id_list = new List<int>();
        QuestResData.exaTurnData.skill_id_list = new List<int>();
        QuestResData.exaTurnData.debuff_id_list = new List<int>();
        QuestResData.exaTurnData.monster_hp_list = new List<int>();
        QuestResData.exaTurnData.debuff_id_list = new List<int>();
        QuestResData.exaTurnData.characteristic_skill_id_list = new List<int>();
        QuestResData.exaTurnData.characteristic_skill_gauge = new List<int>();

    }

    //! @brief     次の問題クリックイベント
    //! @param     なし
    //! @retval    なし
    private void SetNextQuestion()
    {
        SoundDrv.PlaySe("se1011");

        // Tutorials pick a random puzzle first.
        if (GameResData.questData.isTutorialQuest)
        {
            gobjTutorial.GetComponent<TutorialController>().SetRandomMondai();
        }

        // If SetLoadQuestion already loaded this turn's puzzle, the flag is consumed and nothing
        // more loads. Example: a debug key load sets it, so the next call here only clears it.
        if (mIsLoadingTurn)
        {
            mIsLoadingTurn = false;
            return;
        }
        prs = gameObject.GetComponent<QuestionController>().LoadQuestion("", false);
        gameObject.GetComponent<QuestionController>().FieldReset();
    }

    //! @brief     5*5モード変更イベント
    //! @param     なし
    //! @retval    なし
    public void Set5x5Question(bool isFever = true, bool isCreateReq = false)
    {
        // Tutorials are left alone. Other quests request creation in every case, but load only for
        // fever or an explicit request.
        if (GameResData.questData.isTutorialQuest)
        {
            return;
        }

        gameObject.GetComponent<QuestionCreater>().QuestionCreateReq();

        if (!isFever && !isCreateReq)
        {
            return;
        }

        prs = gameObject.GetComponent<QuestionController>().LoadQuestion("", isFever);
        gameObject.GetComponent<QuestionController>().FieldReset();
    }

    //! @brief     メニュー開く
    //! @param     なし
    //! @retval    なし
    void OnPauseMenu()
    {
        // Chocobo dungeons hide the hint count while the menu is open.
        if (GameResData.questData.isChocoboDungeon)
        {
            SetHintNumActive(false);
        }

        // Disables the scene and marks the menu open before the give-up window appears.
        SetWindowEnable(true);
        gobjGiveupScene.SetActive(true);
        // 降参ウィンドウ準備
        gobjGiveupScene.GetComponent<GiveupWindow>().SetGiveupWindow();
        SoundDrv.PlaySe("se1001");
    }

    public void SetHintNumActive(bool isActive)
    {
        gameObject.GetComponent<HintController>().HintNumActive(isActive);
    }

    //! @brief     シーンの有効、無効設定
    //! @param     enable      : true:有効、false:無効
    //! @param     isMask      : true:フィルターもかけてから無効に
    //! @retval    なし
    public void SceneEnable(bool enable, bool isMask)
    {
        // After an Exa time-up, enabling is refused before anything changes, while disabling still
        // works; otherwise the Exa timer follows the scene.
        if (GameResData.questData.isExa)
        {
            if (mIsTimeUp && enable)
            {
                return;
            }
            gobjExaTimer.GetComponent<ExaTimer>().SetActive(enable);
        }

        // Input, break gauge, attribute colliders and the question timer follow the flag.
        mSceneEnable = enable;
        gobjInput.GetComponent<PrsInput>().SetActive(enable);
        gobjBreakGauge.GetComponent<BreakGauge>().SetActive(enable);
        gobjAttrChara.GetComponent<AttrCharaController>().SetBoxColliderEnable(enable, false);
        gameObject.GetComponent<QuestionController>().SetTimeEnable(enable);

        // Disabling with isMask fades the half mask in; enabling fades it out when shown;
        // disabling without isMask leaves it as it is.
        if (!enable && isMask)
        {
            gobjBlackMaskHalf.SetActive(true);
            gobjBlackMaskHalf.GetComponent<BlackMask>().SetInAnime();
        }
        else if (enable)
        {
            if (gobjBlackMaskHalf.activeSelf)
            {
                gobjBlackMaskHalf.GetComponent<BlackMask>().SetOutAnime();
            }
        }
    }

    //! @brief     プレミアム説明画面の有効設定。
    //! @param     enable      : true:有効。
    //! @retval    true        : ゲーム側で制御可能(success)
    //! @retval    false       : ゲーム側で非制御(failed)
    public bool PremiumSkillScene(bool enable, bool hintOnly = false)
    {
        // Opening fails and returns false while the scene is disabled. Otherwise the scene follows
        // unless hintOnly, and the hint count hides while the explanation is open.
        if (enable)
        {
            if (!mSceneEnable)
            {
                return false;
            }
            if (!hintOnly)
            {
                SceneEnable(false, false);
            }
            gameObject.GetComponent<HintController>().HintNumActive(false);
        }
        else
        {
            if (!hintOnly)
            {
                SceneEnable(true, false);
            }
            gameObject.GetComponent<HintController>().HintNumActive(true);
        }

        mIsPremiumSkillScene = enable;
        return true;
    }

    //! @brief     UIの有効、無効設定
    //! @param     enable      true:有効、false:無効
    //! @retval    なし
    public void SetWindowEnable(bool enable, bool isMask = false)
    {
        // An open window disables the scene and a closed one enables it; co-op keeps the break
        // gauge shown while a window is open, and GameResData.menuEnable records the window state.
        SceneEnable(!enable, isMask);
        if (enable && GameResData.questData.isMulti)
        {
            gobjBreakGauge.GetComponent<BreakGauge>().SetGaugeActive(true);
        }
        if (GameResData.questData.isExa)
        {
            gobjExaTimer.GetComponent<ExaTimer>().SetActive(!enable);
        }

        GameResData.menuEnable = enable;
    }

    //! @brief     エクサのアイテム使用時はとりあえず止める
    //! @param     なし
    //! @retval    なし
    public void SetEndFast()
    {
        // Exa only: the timer stops; other quests ignore the call.
        if (GameResData.questData.isExa)
        {
            gobjExaTimer.GetComponent<ExaTimer>().SetActive(false);
        }
    }

    //! @brief     全敵クリアチェック
    //! @param     stat      : battle_idの順番
    //! @retval    なし
    public void SetClearStatus(int battleNum)
    {
        // One clear per turn: later calls are ignored until NextQuestion clears mIsClear, and
        // battleNum is not read. The machine starts at FirstActionStart, skipping Start and the
        // prayer states.
        if (mIsClear)
        {
            return;
        }
        mIsClear = true;
        mResultStatus = eMainResultState.FirstActionStart;
        mClearCnt = 0.0f;
    }

    //! @brief     クリア状態取得
    //! @param     なし
    //! @retval    true：クリア演出中 false：通常状態
    public bool IsClear()
    {
        return mIsClear;
    }

    //! @brief     最終クリア状態取得
    //! @param     なし
    //! @retval    true：クリア演出中 false：通常状態
    public void SetQuestClear()
    {
        Utility.Log("SetQuestClear");
        // Update switches to the clear presentation; the save with isClear writes State 2.
        mIsQuestClear = true;
        SceneEnable(false, false);
        gameObject.GetComponent<QuestionController>().SetBreakEnd();
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().ResetPlayerDebuff();

        QuestDataSave(true);

        gobjPlayerCharaController.GetComponent<PlayerCharaController>().QuestClear();
    }
    //! @brief     ゲームオーバー状態取得
    //! @param     なし
    //! @retval    true：ゲームオーバー
    public void SetGameOver(bool isSave = true)
    {
        // Chocobo: the map sub-machine's gameOverCheck handles it one second later.
        if (GameResData.questData.isChocoboDungeon)
        {
            mResultStatus = eMainResultState.ChocoboMoveWait;
            mChocoboResultState = eChocoboStat.gameOverCheck;
            mIsClear = true;
            BreakGauge.SetGaugeEnable(false);
            return;
        }

        // 敵一撃死の場合、MonsterHitWaitがinvalidになる
        // それによりIsSkillPlaying() が falseになる
        if (!mIsClear)
        {
            mStartInputActiveWait = 0;
            mResultStatus = eMainResultState.TurnNext;
            mIsClear = true;
            gameObject.GetComponent<QuestionController>().SetInputEnable(false);
        }

        // mIsGameOver makes Update show the outcome after GAMEOVER_HALFMASK. isSave false skips
        // the save, as start step 2 does.
        mIsGameOver = true;
        mGameOverWait = 0;
        SceneEnable(false, false);
        MenuButtonEnable(false);
        gobjBattleMain.GetComponent<BattleController>().ResetEnemyGauge();

        if (isSave)
        {
            QuestDataSave();
        }
    }
    //! @brief     復活状態セット
    //! @param     なし
    //! @retval    なし
    public void SetContinue(bool hpRec = true, bool isResumeContinue = false)
    {
        // Restores the party after a game over: turn count 0, game over cleared, states reset,
        // continue counted and saved. hpRec false keeps isRevival. The break is reactivated only
        // during puzzle play.
        QuestResData.battleTurn = 0;

        mIsGameOver = false;
        mIsGameOverDisp = false;
        gobjGameOver.SetActive(false);
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().ContinueState(isResumeContinue);
        gobjBattleMain.GetComponent<BattleController>().ResetScene(hpRec);
        gobjAttrChara.GetComponent<AttrCharaController>().SetContinue();

        QuestResData.resumeBattle.isPlayCosmosSkill = false;

        if (hpRec)
        {
            QuestResData.resumeBattle.isRevival = false;
        }
        QuestResData.continueNum++;
        QuestDataSave();
        if (!mIsClear && BreakGauge.IsBreakActive(true))
        {
            gobjBreakGauge.GetComponent<BreakGauge>().SetBreakActive(true);
        }
        

        // シーンが無効の時はメニューボタンが無効になる
        mSceneEnable = true;

        // Chocobo: the turn is refreshed and the result machine goes to TurnNext.
        if (GameResData.questData.isChocoboDungeon)
        {
            gobjBattleMain.GetComponent<BattleMain>().UpdateTurn();
            mResultStatus = eMainResultState.TurnNext;
            gobjBattleMain.GetComponent<BattleMain>().SetChocoboNextBattle(false);
        }        
    }
    private void SetChocoboContinue()
    {
        // Lighter restore for the Chocobo phoenix revival: no continue count and no save.
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().ContinueState(false);
        gobjBattleMain.GetComponent<BattleController>().ResetScene(false, false);
        QuestResData.resumeBattle.isPlayCosmosSkill = false;
    }

    //! @brief     降参ボタンイベント
    //! @param     なし
    //! @retval    なし
    void OnGameOverGiveUp()
    {
        gobjQuestInitialize.GetComponent<QuestInitialize>().SetGiveup();
    }

    //! @brief     勝負が減った時の演出と処理
    //! @param     なし
    //! @retval    なし
    public void PlayerLose()
    {
        // GameResData.skipOpType becomes 3; the prayer and next-question steps reset it to 0.
        gobjBattleMain.GetComponent<BattleController>().PlayerLose();
        GameResData.skipOpType = 3;
    }

    //! @brief     パネルフィーバーモードの切り替え
    //! @param     なし
    //! @retval    なし
    public void SetFeverBg(bool isSet)
    {
        // The background and safe-area color follow the fever state; a resumed Chocobo battle
        // skips the break animation, and ending fever runs the players' break end.
        gobjBgController.GetComponent<PictBgController>().ChangeBg();

        gobjSafeAreaMask.GetComponent<BattleSafeAreaMask>().SetColor(isSet);
        if (isSet)
        {
            if (GameResData.questData.isChocoboDungeon && GameResData.questData.isResume)
            {
                return;
            }

            gobjBreak.SetActive(true);
            gobjBreak.GetComponentInChildren<Script_SpriteStudio_Root>()
                        .AnimationPlay(-1, 1, -1, 0.0f,
                                        Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, "",
                                        int.MinValue, "", int.MaxValue);
        }
        else
        {
            gobjPlayerCharaController.GetComponent<PlayerCharaController>().BreakEndFunc();
        }
    }

    #endregion

    #region デバッグ用

    //! @brief     デバッグメニュー開く
    //! @param     なし
    //! @retval    なし
    void OnDebugWindowBtn()
    {
        gobjDebugWindow.SetActive(true);
        // The window's parent carries QuestDebugWindow, which gets the enemy controller; puzzle
        // input closes while the window is open.
        gobjDebugWindow.transform.parent.GetComponent<QuestDebugWindow>().SetEnemyObject(gobjEnemyCharaController);
        gobjInput.GetComponent<PrsInput>().SetActive(false);
    }
    //! @brief     デバッグメニュー閉じる
    //! @param     なし
    //! @retval    なし
    void OnDebugWindowOk()
    {
        gobjDebugWindow.SetActive(false);
        if (!GameResData.menuEnable)
        {
            gobjInput.GetComponent<PrsInput>().SetActive(true);
        }
    }

    //! @brief     デバッグメニューアビリティ意思集合
    //! @param     なし
    //! @retval    なし
    void OnDebugAbility()
    {
        // Adds 10 to the battle controller's CA count.
        gobjBattleMain.GetComponent<BattleController>().AddCACount(10);
    }
    //! @brief     デバッグブレイク
    //! @param     なし
    //! @retval    なし
    void OnDebugBreak()
    {
        gobjBreakGauge.GetComponent<BreakGauge>().SetDebugGauge();
    }
    //! @brief     デバッグブレイクゲージ指定
    //! @param     なし
    //! @retval    なし
    void OnDebugGauge(float gauge)
    {
        gobjBreakGauge.GetComponent<BreakGauge>().SetDebugGauge(gauge);
    }
    //! @brief     デバッグメメントブレイク時：オーバー50%アップ
    //! @param     なし
    //! @retval    なし
    void OnDebugRementOverUp()
    {
        gobjBreakGauge.GetComponent<BreakGauge>().AddGaugeNumber(50);
    }

    //! @brief     1000ダメージ
    //! @param     なし
    //! @retval    なし
    void OnDebugDamage()
    {
        // Co-op wraps the debug damage in a Debug action start and reports both HP values with
        // SetActionResult afterwards.
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionStart(-1, PffMultiPlay.ePffmpAction.Debug );
        }

        gobjBattleMain.GetComponent<BattleController>().SetEnemyDamage(1000);
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp());
        }
    }

    void OnDebugDamage10per()
    {
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionStart(-1, PffMultiPlay.ePffmpAction.Debug );
        }
        gobjBattleMain.GetComponent<BattleController>().SetEnemyDamageRate(10);
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp());
        }
    }



    //! @brief     D_PICT使用（パネルを解除します）
    //! @param     なし
    //! @retval    なし
    void OnDebugPict()
    {
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            // Co-op allows it only during the Puzzle phase.
            if (multiMgr.MyPhase != PffMultiPlay.ePffmpPhase.Puzzle)
            {
                return;
            }
        }

        gameObject.GetComponent<QuestionController>().DebugPictClear();
    }

    //! @brief     F_SKIP使用（倒して次に）
    //! @param     なし
    //! @retval    なし
    void OnDebugSkip()
    {
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionStart(-1, PffMultiPlay.ePffmpAction.Debug );
        }

        // Exa: the battle's total damage is set to 9999 before the enemies die and the clear is
        // set.
        if(GameResData.questData.isExa)
        {
            GameResData.exaData.totalDamage = 9999;
        }

        gobjBattleMain.GetComponent<BattleController>().SetEnemyDead();
        gobjBattleMain.GetComponent<BattleController>().SetClear();
    }

    //! @brief     F_NEXT使用（再生中ならスキップして次に）
    //! @param     なし
    //! @retval    なし
    void OnDebugNext()
    {
        gobjBattleMain.GetComponent<BattleController>().SetEnemyDead();
    }

    //! @brief     E_HP1使用（敵のHPを1だけ残す）
    //! @param     なし
    //! @retval    なし
    void OnDebugHP1()
    {
        if(GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionStart(-1, PffMultiPlay.ePffmpAction.Debug );
        }
        HpController.DebugDamage();
        if (GameResData.questData.isMulti)
        {
            PffMultiPlay.PffmpManager multiMgr = PffMultiPlay.PffmpManager.GetPffmpManager();
            multiMgr.SetActionResult(HpController.GetNowHp(), HpController.GetMonsterHp());
        }
    }

    //! @brief     C_GEM_SEL使用（次の問題へ）
    //! @param     なし
    //! @retval    なし
    void OnDebug5x5ModeChange()
    {
        SetNextQuestion();
    }

    //! @brief     マスクタップイベント
    //! @param     なし
    //! @retval    なし
    void OnMaskBtn()
    {
        SetNextQuestion();
    }

    //! @brief     プレミアムボタン溜まりデバック
    //! @param     なし
    //! @retval    なし
    void OnDebugPremiumBtn()
    {
        gobjAttrChara.GetComponent<AttrCharaController>().SetPremiumGauge(9999);
    }

    //! @brief     ミス用パズル読み込みイベント
    //! @param     なし
    //! @retval    なし
    void OnDebugMissPuzzle()
    {
        SetLoadQuestion("Pict_Debug01", true);
    }

    //! @brief     自分デバッグ（てすと）
    //! @param     debuffId      : 状態異常
    //! @retval    なし
    void OnDebugPlayerDebuff(Define.eStateEffectId debuffId)
    {
        gobjPlayerCharaController.GetComponent<PlayerCharaController>().SetDebuggPlayerDebuff(debuffId);
    }

    //! @brief     自分デバッグ（てすと）
    //! @param     type      : 状態異常
    //! @retval    なし
    void OnDebugEnemyDebuff(EnemyDebuffIcon.eType type)
    {
        gobjEnemyCharaController.GetComponent<EnemyController>().SetDebugEnemyDebuff(type);
    }
    #endregion
}
