/*
 * Runs one picross puzzle session in Unity. Awake and Start restore or create a resume record.
 * Update then waits until PictLoad.LoadAssets has placed a Prs_Play board in PictResData.prs, and
 * from there moves through an optional hint roulette, play, pause and give-up windows, clear
 * detection and the hand-off to the result screen. Most shared state lives in the static
 * PictResData, which the loader, the main script and the hint script all read and write, and
 * progress is saved to the resume file so an interrupted puzzle can be replayed. PictMoogleHint
 * moves a character around the grid until a tap, then settles it on a cell whose column and row
 * become the hint lines, and several frame counters assume the 60 fps target set in Awake.
 */
using System;
using UnityEngine;
using PrsDefine;
using PrsEditor;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Drives the session as a state machine built from boolean flags that Update checks in a fixed
/// order; each early return hides the branches below it, so reordering the checks changes which
/// phase wins on a given frame.
/// </summary>
public class PicrossMain : MonoBehaviour
{
    public GameObject gobjRoot;

    /// <summary>
    /// Board model copied from PictResData.prs on the first Update where it is non-null; anything
    /// that reads prs.analizeH or prs.isClearable must not run before that.
    /// </summary>
    private Prs_Play prs;
    public GameObject gobjQuestionController;
    public GameObject gobjTimerController;
    public GameObject gobjCursorController;
    public GameObject gobjInputBtn;
    public GameObject gobjWindowController;
    public GameObject picross5x5;
    public GameObject picross10x10;
    public GameObject picross15x15;
    public GameObject gobjBtnPause;
    public GameObject gobjBtnUndo;
    public GameObject gobjPicrossParent;
    public GameObject gobjClear;
    public GameObject gobjGiveup;
    public GameObject gobjResult;

    public GameObject gobjMoogleHint;
    private bool playRoulette;

    /// <summary>
    /// True while a window opened through SetWindow is showing; Update then only handles Escape and
    /// skips all play logic.
    /// </summary>
    public bool IsSetWindow { get { return isSetWindow; } set { isSetWindow = value; } }

  
    /// <summary>
    /// Set by OnClearNextBtn; makes Update poll the result request and do nothing else until it can
    /// move on.
    /// </summary>
    private bool mIsResultAccess = false;
    /// <summary>
    /// Accumulates deltaTime*60, which is roughly a frame count at 60 fps; both the give-up delay
    /// and the post-clear delay use it.
    /// </summary>
    private float clearWaitCnt;

    private bool isClear = false;
    private bool isGiveup = false;
    private bool isResult = false;
    private bool isResume = false;
    private bool isSetWindow = false;

    /// <summary>
    /// When true, the next pass through Update starts play without the hint roulette; it is cleared
    /// once play has started.
    /// </summary>
    private bool noRouletteStart;

    /// <summary>
    /// Makes Initialize run once, on the first frame the board is available.
    /// </summary>
    private bool prsInitialize = false;
    /// <summary>
    /// Latch so OnNextBtn leaves the screen only once, however often it is called.
    /// </summary>
    private bool isDeployPushed = false;

    /// <summary>
    /// Set when the puzzle id is missing from master data; Start and Update then return at once.
    /// </summary>
    private bool isResumeError = false;

    
    /// <summary>
    /// Prepares static data and the board before any Start runs: it loads the resume file, adopts
    /// the saved puzzle id and penalty count when a puzzle was in progress, reads size and titles
    /// from master data, and activates the matching board object.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        
        PictResData.mainGame = null;

        gobjFps.SetActive(false);
        gobjDebugBtn.SetActive(false);

        //PictResData init
        if (PictResData.mondaiData == null)
        {
            PictResData.mondaiData = new PictResData.MondaiData();
        }
        if (PictResData.resumeData == null)
        {
            PictResData.resumeData = new ResumeData.PictResume();
        }
        if (PictResData.systemData == null)
        {
            PictResData.systemData = new ResumeData.PictSystemData();
        }
        
        // The record used from here on is whatever LoadFile returns, replacing the object the null
        // check above may have created.
        PictResData.resumeData = SaveLoadUtility.LoadFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName);
        // Offline play does not resume: the in-progress flag is cleared in memory, so the branch
        // below is skipped.
        if (MenuCommon.isOffline)
        {
            PictResData.resumeData.IsPlaying = false;
        }

        PictResData.resumeBack = false;
        PictResData.penaltyCount = 0;
        // A resumed session overrides mondaiData.id with the saved id and restores the penalty
        // count saved with it.
        if( PictResData.resumeData.IsPlaying )    {
            isResume = true;
            PictResData.mondaiData.id = PictResData.resumeData.MondaiId;
            PictResData.penaltyCount = PictResData.resumeData.PenaltyCount;
            PictResData.resumeBack = true;
        }
        Utility.Log("MondaiId : " + PictResData.mondaiData.id + " : " + isResume);
        
        noRouletteStart = false;

        //pictSystemData Load
        PictResData.systemData = SaveLoadUtility.LoadFile<ResumeData.PictSystemData>(ResumeData.PictSystemDataFileName);
        
        //resultParam Init
        PictResData.ResultParamInit();

        gobjQuestionController.GetComponent<PrsQuestionController>().LoadQuestion();
        picross5x5.SetActive( false );
        picross10x10.SetActive(false);
        picross15x15.SetActive(false);

        int id = PictResData.mondaiData.id;
        // Size defaults to 15 when master data is not loaded; any size other than 5 or 10 selects
        // the 15x15 board.
        int size = 15;

        isResumeError = false;

        
        if( null != MasterData.PictlogicaData ) {
            
            // An unknown id also clears the saved in-progress flag on disk, so the next launch
            // does not try to resume the same missing puzzle.
            if( false == MasterData.PictlogicaData.ContainsKey(id) ) {
                PictResData.resumeData.IsPlaying = false;
                SaveLoadUtility.SaveFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName, PictResData.resumeData);
                isResumeError = true;
                return;
            }
            m_pictlogica data = MasterData.PictlogicaData[id];
            PictResData.mondaiData.grpId = MasterData.getCharacterGid(data.Id);
            PictResData.mondaiData.dispId = data.DispId;
            PictResData.mondaiData.title = data.Title;
            size = data.Size;
        }


        PictResData.mondaiData.size = size;

        GameObject obj;
        if (size == 5)
        {
            obj = picross5x5;
        }
        else if (size == 10)
        {
            obj = picross10x10;
        }
        else
        {
            obj = picross15x15;
        }
        PictResData.fieldChipNum = size;

        obj.SetActive(true);
        obj.GetComponent<PrsSizeDataInit>().Initialize();

        // The roulette is offered by default; Initialize turns it off when the resume record shows
        // that play had already started.
        PictResData.systemData.HintRoulette = true;

        SoundDrv.PlayBgm("plusp_bgm027");
    }

    /// <summary>
    /// In moogle mode the input buttons are disabled and no resume record is written; otherwise a
    /// new puzzle gets a fresh record marking it in progress with state 0.
    /// </summary>
    void Start()
    {
        if( isResumeError ) {
            return;
        }
        
        if (PictResData.mondaiData.isMoogle)
        {
            gobjInputBtn.GetComponent<PrsInputBtn>().SetEnable(false);
            return;
        }

        if (PictResData.resumeData.IsPlaying == false)
        {
            SaveDataInit();
        }
    }


    /// <summary>
    /// Runs once from Update after the board is loaded. It builds the question view, then either
    /// opens the roulette window with hints, cursor and menu hidden, or flags that play should
    /// start directly.
    /// </summary>
    private void Initialize()
    {
        gobjQuestionController.GetComponent<PrsQuestionController>().Initialize();
        gobjQuestionController.GetComponent<PrsQuestionController>().CreateQuestion();

        gameObject.GetComponent<PrsDebugController>().Initialize(prs);

        // State 0 is written by SaveDataInit before play starts; Update writes 2 once play begins
        // and 3 after an online clear, so a resumed game in either of those states skips the
        // roulette.
        if (PictResData.resumeData.State != 0)
        {
            PictResData.systemData.HintRoulette = false;
        }

        if (PictResData.systemData.HintRoulette)
        {
            SetWindow(PrsWindowController.eWindowType.HintRoulette, true);
            gobjQuestionController.GetComponent<PrsQuestionController>().SetHintVisible(false);
            gobjCursorController.GetComponent<PrsCursorController>().SetVisible(false);
            SetMenuBtnEnable(false);
            noRouletteStart = false;
        }
        else
        {
            noRouletteStart = true;
        }



        isClear = false;
    }

    /// <summary>
    /// Starts the timer and places the cursor; the roulette path passes the fixed hint lines, and
    /// the other paths use 0,0.
    /// </summary>
    private void GameStart(int x = 0, int y = 0)
    {
        gobjTimerController.GetComponent<PrsTimerScript>().TimerStart();
        gobjCursorController.GetComponent<PrsCursorController>().Initialize(x,y);
    }

    /// <summary>
    /// Checks run in priority order and most branches return, so one phase acts per frame: result
    /// polling, board loading, resume replay, play start, roulette end, open windows, give-up,
    /// result screen, then clear detection and normal play.
    /// </summary>
    void Update()
    {
        if( isResumeError ) {
            return;
        }
        
        if (PictResData.mondaiData.isMoogle)
        {
            return;
        }

        if( mIsResultAccess ) {
            if (MenuCommon.isOffline)
            {
                OnNextBtn();
                mIsResultAccess = false;
            }
            else
            {
                // qbf is the request created in OnClearNextBtn; only code 1 lets this branch
                // continue, and any other value keeps it polling.
                int errCode = qbf.GetErrorCode();
                if (errCode == 1)
                {
                    if (PictResData.mondaiData.isReward)
                    {
                        SetWindow(PrsWindowController.eWindowType.ItemGet, true);
                    }
                    else
                    {
                        OnNextBtn();
                    }
                    mIsResultAccess = false;
                }
            }
            return;
        }
        

        // PictLoad.LoadAssets loads the board asynchronously; until it sets PictResData.prs, this
        // branch returns every frame.
        if (prsInitialize == false)   {

            prs = PictResData.prs;
            if (prs == null) {
                return;
            }

            Initialize();
            prsInitialize = true;
            // A resumed game returns here, so the saved paint is replayed on the next frame, after
            // Initialize has built the question view.
            if (isResume == true)   {
                return;
            }
        }
        else if (isResume)  {
            SaveDataResume();
            isResume = false;
            return;
        }

        // Direct start also writes state 2 and the current board to the resume file, so a restart
        // skips the roulette.
        if ( noRouletteStart ) {
            GameStart();
            gobjQuestionController.GetComponent<PrsQuestionController>().SetHintVisible(true);
            gobjQuestionController.GetComponent<PrsQuestionController>().SetAutoZero();
            gobjInputBtn.GetComponent<PrsInputBtn>().Initialize();
            SetMenuBtnEnable(true);
            gobjQuestionController.GetComponent<PrsQuestionController>().OnUpdateUndo();
            noRouletteStart = false;
            PictResData.resumeData.State = 2;
            SaveDataUpdate();
        }

        // IsEnd stays true after the hint finishes; clearing playRoulette below is what keeps this
        // block from running again.
        if (playRoulette && gobjMoogleHint.GetComponent<PictMoogleHint>().IsEnd())
        {
            var x = gobjMoogleHint.GetComponent<PictMoogleHint>().GetFixLineX();
            var y = gobjMoogleHint.GetComponent<PictMoogleHint>().GetFixLineY();
            gobjQuestionController.GetComponent<PrsQuestionController>().SetHintLine(x, y);

            playRoulette = false;
            // The cursor receives the row line as its first argument and the column line as its
            // second.
            GameStart(y, x);
            gobjInputBtn.GetComponent<PrsInputBtn>().Initialize();
            SetMenuBtnEnable(true);
            gobjQuestionController.GetComponent<PrsQuestionController>().OnUpdateUndo();

            PictResData.resumeData.State = 2;
            SaveDataUpdate();

        }

        // While a window is open, Escape calls the same handler as that window's button, checked
        // in the order roulette, pause, give-up, item get, and play logic is skipped.
        if ( isSetWindow ) {
            if( Input.GetKeyDown(KeyCode.Escape) ) {
                if( GetWindowEnabled(PrsWindowController.eWindowType.HintRoulette)) {
                    OnRouletteBtnNo();
                }else if( GetWindowEnabled(PrsWindowController.eWindowType.Pause)) {
                    OnPauseOk();
                }else if( GetWindowEnabled(PrsWindowController.eWindowType.Giveup)) {
                    OnGiveupCancel();
                }else if( GetWindowEnabled(PrsWindowController.eWindowType.ItemGet)) {
                    gobjResult.GetComponent<PrsResultFadeBg>().gobjResultWindow.GetComponent<PrsResultWindow>().pushConfirmItemGetBtn();
                }
            }
            return;
        }

        if ( false != isGiveup ) {
            // At 60 fps the threshold of 15 is about a quarter second; taps before it are ignored.
            clearWaitCnt += Time.deltaTime * 60.0f;
            if (clearWaitCnt > 15.0f && Input.GetMouseButtonDown(0) ) {
                gobjGiveup.SetActive(false);
                OnNextBtn();

                // Giving up ends the in-progress record with state 0, so the next launch starts
                // fresh.
                PictResData.resumeData.IsPlaying = false;
                PictResData.resumeData.State = 0;
                SaveDataUpdate();
            }
            return;
        }

        if ( false != isResult ) {
            if( Input.GetKeyDown(KeyCode.Escape) ) {
                if( isSetWindow ) {
                    if( GetWindowEnabled(PrsWindowController.eWindowType.ItemGet)) {
                        OnItemGetNext();
                    }
                }else if(gobjResult.GetComponent<PrsResultFadeBg>().gobjResultWindow.activeSelf) {
                    gobjResult.GetComponent<PrsResultFadeBg>().gobjResultWindow.GetComponent<PrsResultWindow>().pushConfirmButton();
                }
            }
            return;
        }

        // isClear latches, so the clear handling below runs only on the first frame prs reports
        // isClearable.
        if ( prs.isClearable == true && isClear == false ) {
            isClear = true;

            gobjTimerController.GetComponent<PrsTimerScript>().TimerStop();

            PrsHowToMessage.SelectMessage(PrsHowToMessage.E_HowToMsg.Congratulations);

            var time = gobjTimerController.GetComponent<PrsTimerScript>().GetTime();
            // The timer value is truncated to an int, so 95.8 becomes 95.
            PictResData.clearTime = (int)time;
            gobjInputBtn.GetComponent<PrsInputBtn>().End();
            SetMenuBtnEnable( false );

            //clear.
            if (MenuCommon.isOffline)
            {
                SaveOfflineData();
            }
            else
            {
                // An online clear submits through a new Pictlogica_update object; the branch below
                // waits on its static errorCode.
                var obj = new GameObject("quest_battle_apiobj");
                qbf = obj.AddComponent<Pictlogica_update>();
                qbf.startFetch();
            }
        }

        if (isClear == true) {
            if (MenuCommon.isOffline)
            {
                clearWaitCnt += Time.deltaTime * 60.0f;
                // 80 counts is about 1.3 seconds at 60 fps before the result screen is set up.
                if (clearWaitCnt >= 80.0f)    {
                    gobjResult.GetComponent<PrsResultFadeBg>().Set();
                    isResult = true;
                }
            }
            else
            {
                if (Pictlogica_update.errorCode == 1)
                {
                    // The IsPlaying check makes the state-3 save happen once, even though this
                    // branch runs every frame while it waits.
                    if (PictResData.resumeData.IsPlaying)
                    {
                        PictResData.resumeData.IsPlaying = false;
                        PictResData.resumeData.State = 3;
                        SaveDataUpdate();
                    }
                    clearWaitCnt += Time.deltaTime * 60.0f;
                    if (clearWaitCnt >= 80.0f)
                    {
                        gobjResult.GetComponent<PrsResultFadeBg>().Set();
                        isResult = true;
                    }
                }
            }
        }
        else    {
            // Escape pauses only during normal play, and not while the hint character is moving or
            // the pause window is already up.
            if (!playRoulette && Input.GetKeyDown(KeyCode.Escape) && !GetWindowEnabled(PrsWindowController.eWindowType.Pause) ) {
                OnPause();
            }
            SaveTimerCheck();
        }
        
    }

    private void SetMenuBtnEnable(bool enable)
    {
        gobjBtnPause.GetComponent<UIButton>().isEnabled = enable;
        gobjBtnUndo.GetComponent<UIButton>().isEnabled = enable;
    }

    /// <summary>
    /// Hands control to PictMoogleHint; Update finishes the start once it reports IsEnd, and the
    /// menu buttons stay disabled until then.
    /// </summary>
    private void OnRouletteBtnYes()
    {
        SoundDrv.PlaySe("se1001");

        SetWindow(PrsWindowController.eWindowType.HintRoulette, false);
        gobjQuestionController.GetComponent<PrsQuestionController>().SetHintVisible(true);
        gobjQuestionController.GetComponent<PrsQuestionController>().SetAutoZero();
        playRoulette = true;

        PrsHowToMessage.SelectMessage(PrsHowToMessage.E_HowToMsg.HintRoulette);
        gobjMoogleHint.GetComponent<PictMoogleHint>().Initialize();
        SetMenuBtnEnable(false);
    }

    /// <summary>
    /// Same start sequence as the noRouletteStart branch in Update, reached from the window button
    /// or from Escape.
    /// </summary>
    private void OnRouletteBtnNo()
    {
        SoundDrv.PlaySe("se1001");

        SetWindow(PrsWindowController.eWindowType.HintRoulette, false);

        GameStart();

        gobjQuestionController.GetComponent<PrsQuestionController>().SetHintVisible(true);
        gobjQuestionController.GetComponent<PrsQuestionController>().SetAutoZero();

        gobjInputBtn.GetComponent<PrsInputBtn>().Initialize();

        SetMenuBtnEnable(true);
        gobjQuestionController.GetComponent<PrsQuestionController>().OnUpdateUndo();

        PictResData.resumeData.State = 2;
        SaveDataUpdate();

    }


    /// <summary>
    /// Stores the input mode so OnPauseOk can tell whether it was changed while paused.
    /// </summary>
    private void OnPause()
    {
        SoundDrv.PlaySe("se1001");

        SetWindow(PrsWindowController.eWindowType.Pause, true);
        gobjTimerController.GetComponent<PrsTimerScript>().TimerStop();
        gobjInputBtn.GetComponent<PrsInputBtn>().SetEnable(false);

        mInputModeTmp = (E_InputMode)PictResData.systemData.InputMode;
    }

    PrsDefine.E_InputMode mInputModeTmp;


    private void OnPauseOk()
    {
        SoundDrv.PlaySe("se1001");

        SetWindow(PrsWindowController.eWindowType.Pause, false);

        gobjTimerController.GetComponent<PrsTimerScript>().TimerStart();
        gobjInputBtn.GetComponent<PrsInputBtn>().SetEnable(true);

        gobjQuestionController.GetComponent<PrsQuestionController>().UpdateHintColor();

        // The input mode is re-initialized only when the setting differs from the value stored at
        // pause time.
        if ((int)mInputModeTmp != PictResData.systemData.InputMode)
        {
            mInputModeTmp = (E_InputMode)PictResData.systemData.InputMode;
            gobjInputBtn.GetComponent<PrsInputBtn>().ModeInit();
        }
        
    }

    /// <summary>
    /// Pause is closed before Giveup is opened because SetWindow stores the last enable value in
    /// isSetWindow; this order leaves it true.
    /// </summary>
    private void OnGiveup()
    {
        SoundDrv.PlaySe("se1001");

        SetWindow(PrsWindowController.eWindowType.Pause, false, false);
        SetWindow(PrsWindowController.eWindowType.Giveup, true, false);
    }

    /// <summary>
    /// Switches Update into the give-up branch; the input is ended and the menu disabled, so play
    /// cannot continue.
    /// </summary>
    private void OnGiveupOk() {
        SoundDrv.PlaySe("se1001");
        
        SetWindow(PrsWindowController.eWindowType.Giveup, false, true);
        SetMenuBtnEnable( false );
        gobjInputBtn.GetComponent<PrsInputBtn>().End();

        PictResData.isGiveUp = true;
        gobjGiveup.GetComponent<PrsGiveup>().SetActive(true);

        isGiveup = true;

        PrsHowToMessage.SelectMessage(PrsHowToMessage.E_HowToMsg.None);

    }

    /// <summary>
    /// Reverses OnGiveup in the same order, so isSetWindow ends true with the pause window showing.
    /// </summary>
    private void OnGiveupCancel()
    {
        SoundDrv.PlaySe("se1001");

        SetWindow(PrsWindowController.eWindowType.Giveup, false, false);
        SetWindow(PrsWindowController.eWindowType.Pause, true, false);
    }

    /// <summary>
    /// Leaves the puzzle through the deploy menu's clear-all call, passing this object and the name
    /// clearWait, which matches the method below.
    /// </summary>
    private void OnNextBtn()
    {
        //GAエラー対策
        //コールバック呼ばれるの2回あったりする？
        if (!isDeployPushed)
        {
            isDeployPushed = true;

            if (MenuCommon.isOffline)
            {
                OfflineDeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(gameObject, "clearWait");
            }
            else
            {
                DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(gameObject, "clearWait");
            }
        }
    }

    private void OnItemGetNext()
    {
        OnNextBtn();
    }

    /// <summary>
    /// Not called directly in this class; OnNextBtn passes its name as a string. It restores menu
    /// music and changes the body menu for the current mode.
    /// </summary>
    private void clearWait()
    {
        MenuCommon.PlayMenuBgm();

        if (MenuCommon.isOffline)
        {
            MainMenuScriptOffline.mainMenuOffline.changeBodyMenu("Offline_Pict_Check", PictScriptOffline.pictScriptOfflineObj,
                "setPictlogicaItem", null, false, false, false, false);
        }
        else
        {
            MainMenuScript.changeBodyMenu("Menu_Pict_Check", Menu_PictScript.MenuPictScriptObject,
                "setPictlogicaItem", null, false, false, false, false);
        }
    }

    /// <summary>
    /// Saves or submits the result and sets mIsResultAccess, so Update moves on after the request
    /// returns code 1, or at once when offline.
    /// </summary>
    private void OnClearNextBtn()
    {
        Utility.Log("OnClearNextBtn");
        if (MenuCommon.isOffline)
        {
            SaveOfflineData();
        }
        else
        {
            var obj = new GameObject("pict_apiobj");
            qbf = obj.AddComponent<Pictlogica_update>();
            qbf.startFetch();
        }
        mIsResultAccess = true;
    }

    /// <summary>
    /// isSetWindow reflects only the last call, not whether any window is still open.
    /// </summary>
    private void SetWindow(PrsWindowController.eWindowType type, bool enable, bool isUpdateMask = true)
    {
        gobjWindowController.GetComponent<PrsWindowController>().SetWindow( type, enable, isUpdateMask );
        isSetWindow = enable;
    }

    private bool GetWindowEnabled(PrsWindowController.eWindowType type)
    {
        return gobjWindowController.GetComponent<PrsWindowController>().GetWindowEnabled(type);
    }



    /// <summary>
    /// Writes the clear to the local database and updates the cached plate data and the result
    /// flags read by the result screen.
    /// </summary>
    private void SaveOfflineData()
    {
        SqliteDatabase db = new SqliteDatabase("u_pictlogica.db", UserData.OfflineDBDirectory);


        int pictId = PictResData.mondaiData.id;
        int dispId = PictResData.mondaiData.dispId;

        int clearTime = PictResData.clearTime;
        // A ClearRecord of -1 means no time has been recorded yet.
        int oldRecord = MenuCommon.PlateDataDict[dispId].ClearRecord;
        bool perfect = MenuCommon.PlateDataDict[dispId].IsPerfect;
        bool myPerfect = false;
        
        if (PictResData.penaltyCount == 0)
        {
            //パーフェクト？
            perfect = true;
            myPerfect = true;
        }
        
        bool isNewRecord = false;
        // A record is replaced only by a perfect run. With an old record of 120, a clear time of
        // 95 and no penalties, 95 is stored and perfect becomes 1; with 2 penalties the record
        // stays 120 and perfect keeps its stored value.
        if (oldRecord > PictResData.clearTime || oldRecord == -1)
        {
            //プレイ結果がパーフェクトの場合だけ更新する
            if (myPerfect)
            {
                isNewRecord = true;
                oldRecord = clearTime;
            }
        }

        // The int values and the bool mapped to 1 or 0 are formatted straight into the SQL text.
        db.ExecuteNonQuery(String.Format("UPDATE `u_pictlogica` SET `record` = {0},`status` = 1, `perfect` ={1} WHERE pid = {2}", oldRecord,perfect ? 1:0,pictId));


        // These flags read the plate data before it is updated below; the first-clear and
        // first-perfect results depend on that order.
        PictResData.isFirstPlay = !MenuCommon.PlateDataDict[dispId].IsClear;
        PictResData.isPerfect = myPerfect;
        PictResData.isFirstPerfect = !MenuCommon.PlateDataDict[dispId].IsPerfect && myPerfect;
        PictResData.isNewRecord = isNewRecord;

        MenuCommon.PlateDataDict[dispId].IsClear = true;
        if (myPerfect)
        {
            // ClearRecord is written back only on a perfect run; oldRecord then holds either the
            // new time or the unchanged old one.
            MenuCommon.PlateDataDict[dispId].ClearRecord = oldRecord;
        }
        MenuCommon.PlateDataDict[dispId].IsPerfect = perfect;
    }

    private void OnDebugClear()
    {
        gameObject.GetComponent<PrsDebugController>().SetClear();
    }

    public void SetPenalty()
    {
    }

    private void SetMoogleAnswer()
    {
        gameObject.GetComponent<PrsDebugController>().SetMoogle();
    }

    /// <summary>
    /// Starts a resume record for the current puzzle with in-progress set, time 0 and state 0, and
    /// writes it to disk.
    /// </summary>
    private void SaveDataInit()
    {
        PictResData.resumeData.IsPlaying = true;
        PictResData.resumeData.MondaiId = PictResData.mondaiData.id;
        PictResData.resumeData.PlayTime = 0;
        PictResData.resumeData.State = 0;
        PictResData.resumeData.PenaltyCount = PictResData.penaltyCount;
        
        SaveLoadUtility.SaveFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName, PictResData.resumeData);
    }

    /// <summary>
    /// Saves the timer and every cell of prs.analizeH into NuriData as ints, row by row. NuriData
    /// needs at least Height rows of Width entries, and prs must already be loaded.
    /// </summary>
    private void SaveDataUpdate()
    {
        PictResData.resumeData.PlayTime = gobjTimerController.GetComponent<PrsTimerScript>().GetTime();
        var nuriArray = prs.analizeH;

        for (int y = 0; y < prs.Height; y++)
        {
            for (int x = 0; x < prs.Width; x++)
            {
                PictResData.resumeData.NuriData[y][x] = (int)nuriArray[y].line[x];
            }
        }

        PictResData.resumeData.PenaltyCount = PictResData.penaltyCount;

        SaveLoadUtility.SaveFile<ResumeData.PictResume>(ResumeData.PictResumeDataFileName, PictResData.resumeData);
    }

    /// <summary>
    /// Replays saved paint onto the board. State 0 means nothing was painted yet, so it returns;
    /// otherwise each non-zero cell is cast back to Analize.eAnalizeState and painted.
    /// </summary>
    private void SaveDataResume()
    {
        if (PictResData.resumeData.State == 0)
        {
            return;
        }
        //seを流さない
        PictResData.isPlayPaintSe = false;
        // Loops over size by size cells, matching the board chosen in Awake.
        var chipNum = PictResData.mondaiData.size;
        for (int y = 0; y < chipNum; y++)
        {
            for (int x = 0; x < chipNum; x++)
            {
                if (PictResData.resumeData.NuriData[y][x] == 0)
                {
                    continue;
                }

                var type = (Analize.eAnalizeState)PictResData.resumeData.NuriData[y][x];
                gobjQuestionController.GetComponent<PrsQuestionController>().SetPaint(x, y, type);
            }

        }
        //seを戻す
        PictResData.isPlayPaintSe = true;
        //タイマーの反映
        gobjTimerController.GetComponent<PrsTimerScript>().SetTime(PictResData.resumeData.PlayTime);
        // Matching saveTmpTime to the restored time keeps SaveTimerCheck from saving on the very
        // next frame.
        saveTmpTime = PictResData.resumeData.PlayTime;
    }

    private float saveTmpTime = 0;
    /// <summary>
    /// Autosaves when the timer has moved more than 5.0 from the last saved value in either
    /// direction; after a save at 10.0, the next one comes once the timer passes 15.0.
    /// </summary>
    private void SaveTimerCheck()
    {
        var currentTIme = gobjTimerController.GetComponent<PrsTimerScript>().GetTime();
        if (Math.Abs(saveTmpTime - currentTIme) > 5.0f)
        {
            SaveDataUpdate();
            saveTmpTime = currentTIme;
        }
    }

    private GameObject gobjCompEffectRoot;

    /// <summary>
    /// Current result request, created by the clear path or by OnClearNextBtn and polled in Update
    /// through GetErrorCode.
    /// </summary>
    private Pictlogica_update qbf;

    public GameObject gobjFps;
    public GameObject gobjDebugBtn;

}

/// <summary>
/// Static loader that fills PictResData.resData and PictResData.prs for the current puzzle id,
/// which PicrossMain.Update waits for.
/// </summary>
public class PictLoad : MonoBehaviour
{
    private static bool mIsLoading;

    private static string fileName = "PictlogicaPack";
    private static string charaPath = "pictlogica/";

    /// <summary>
    /// Coroutine that waits for the cache, downloads or reads the cached pack bundle, loads this
    /// puzzle's text asset and parses it into a Prs_Play. On a download error or a missing asset it
    /// falls back to LoadDummyPrsData.
    /// </summary>
    public static IEnumerator LoadAssets()
    {
        while (!Caching.ready)
            yield return null;

        var id = PictResData.mondaiData.id;
        string url = DefineURL.AssetBundleURL + charaPath + fileName + ".unity3d";

        // The number passed to the cache adds DefineURL.IUnityVersion to the pack's asset version,
        // so a change in either changes the version the cache compares against.
        int version = AssetLoader.GetAssetVersion(fileName);

        // ToString("000") zero-pads the id, so id 7 gives Pict_Job_007.
        string dataName = "Pict_Job_" + id.ToString("000");
        if (MenuCommon.isOffline)
        {
            url = DefineURL.OfflineAssetURL + fileName + ".unity3d";

        }
        Utility.Log(dataName);

        mIsLoading = true;
        // mIsLoading stays true until one of the three exits below clears it.
        WWW www = WWW.LoadFromCacheOrDownload(url, version + DefineURL.IUnityVersion);
        
        yield return www;

        if (www.error != null) {
            mIsLoading = false;
            Utility.Log("Download error:" + www.error);
            LoadDummyPrsData();
            yield break;
        }

        Utility.Log("Load Success");

        var bundle = www.assetBundle;
        Utility.Log(bundle);

        var request = bundle.LoadAssetAsync<TextAsset>(dataName);

        yield return request;
        if (request.asset == null)
        {
            // Unload(false) releases the bundle but keeps assets already loaded from it.
            bundle.Unload(false);
            www.Dispose();
            mIsLoading = false;
            LoadDummyPrsData();
            yield break;
        }

        var bin = request.asset as TextAsset;
        PictResData.resData = PrsRes.PrsResReader.Read(bin.bytes);
        PictResData.prs = new Prs_Play(PictResData.resData, false);
        
        bundle.Unload(false);
        www.Dispose();
        
        mIsLoading = false;
        yield break;
    }

    /// <summary>
    /// Reads the puzzle from Resources under Mondai, and uses Pict_Job_001 when that id has no
    /// file.
    /// </summary>
    private static void LoadDummyPrsData()
    {
        Utility.Log("LoadDummy");
        var textData = Resources.Load("Mondai/Pict_Job_" + PictResData.mondaiData.id.ToString("000")) as TextAsset;
        if (textData == null)
        {
            textData = Resources.Load("Mondai/Pict_Job_001") as TextAsset;
        }
        PictResData.resData = PrsRes.PrsResReader.Read(textData.bytes);
        PictResData.prs = new Prs_Play(PictResData.resData, false);
    }

    public static bool IsLoading()
    {
        return mIsLoading;
    }
}

/// <summary>
/// Animates the hint character: it wanders between random cells until tapped, jumps, glides to the
/// nearest cell center, exposes that cell as the hint lines, then hides itself.
/// </summary>
public class PictMoogleHint : MonoBehaviour
{
    public GameObject gobjMoogle;
    public GameObject gobjTouchToStart;


    /// <summary>
    /// Cell spacing in local units for the 10 and 15 layouts; any size other than 15 uses the 10
    /// layout.
    /// </summary>
    private const int c_panelSize10 = 42;
    private const int c_panelSize15 = 28;

    private const float c_minSpeed = 2.0f;
    private const float c_maxSpeed = 5.0f;

    /// <summary>
    /// Local position of cell 0,0 for each layout; the column index adds to x and the row index
    /// subtracts from y.
    /// </summary>
    private Vector3 c_baseTrans10 = new Vector3(-100.0f, 202.0f, 0.0f);
    private Vector3 c_baseTrans15 = new Vector3(-107.0f, 210.0f, 0.0f);

    private Vector3 baseTrans;
    private int panelSize;
    private float moveSpeed;

    private int indexX;
    private int indexY;

    private Vector3 targetPos;
    private Vector3 moveVec;

    private bool mIsActive;

    private int mFixLineX;
    private int mFixLineY;

    /// <summary>
    /// Movement budget before the next move sound; it starts at 90 and resets to 30 after each
    /// sound.
    /// </summary>
    private float soundCnt = 90.0f;
    private const float c_moveSeCnt = 30.0f;

    public enum eMoogleStat
    {
        none,
        move,
        jump,
        lastMove,
        waitFix,
        waitHide,
        max,
    };

    private eMoogleStat mStat;

    private bool mIsEnd;

    private const float c_jumpPow = 10.0f;
    private float mJumpCnt;

    /// <summary>
    /// Frames spent in the move state before taps are accepted; Initialize resets it to 30.
    /// </summary>
    private int mInputWait = 30;
    /// <summary>
    /// While positive, Update only counts it down and does nothing else.
    /// </summary>
    private int mWaitCnt;

    /// <summary>
    /// Stays hidden until PicrossMain calls Initialize after the roulette is accepted.
    /// </summary>
    public void Start()
    {
        gameObject.SetActive(false);
        mIsActive = false;
    }

    /// <summary>
    /// Shows the character on a random cell and picks a first target. For size 10 at index 3,2, the
    /// position is (-100+126, 202-84) = (26, 118).
    /// </summary>
    public void Initialize()
    {
        gameObject.SetActive(true);

        int pizeNum = PictResData.mondaiData.size;

        indexX = UnityEngine.Random.Range(0, pizeNum);
        indexY = UnityEngine.Random.Range(0, pizeNum);

        if (pizeNum == 15)
        {
            baseTrans = c_baseTrans15;
            panelSize = c_panelSize15;
        }
        else
        {
            baseTrans = c_baseTrans10;
            panelSize = c_panelSize10;
        }

        Vector3 initTrans = baseTrans;
        initTrans.x += panelSize * indexX;
        initTrans.y -= panelSize * indexY;
        gobjMoogle.transform.localPosition = initTrans;

        mIsActive = true;

        mInputWait = 30;
        SetNextMove();
        mStat = eMoogleStat.move;
    }

    void Update()
    {
        if (mIsActive == false)
        {
            return;
        }

	    if( mWaitCnt > 0 ) {
		    mWaitCnt--;
		    return;
	    }

        Vector3 current = gobjMoogle.transform.localPosition;
        Vector3 moveVecABS;

        switch (mStat)
        {
            default:

                break;

            case eMoogleStat.move:

                // moveVec points from the target to the current position, so subtracting it moves
                // toward the target by moveSpeed each frame.
                current -= moveVec;
                gobjMoogle.transform.localPosition = current;
                CheckSound();

                moveVecABS = current - targetPos;
                var absVec = Mathf.Sqrt(moveVecABS.x * moveVecABS.x + moveVecABS.y * moveVecABS.y);
                // Within one step of the target a new random target is chosen, so the character
                // keeps wandering until tapped.
                if (absVec <= moveSpeed)
                {
                    SetNextMove();
                }
                
                
                if( mInputWait > 0 ) {
                    mInputWait--;
                    return;
                }
                if (Input.GetMouseButtonDown(0))
                {
                    mStat = eMoogleStat.jump;
                    mJumpCnt = c_jumpPow;
                    SoundDrv.PlaySe("se1001");
                    gobjTouchToStart.SetActive(false);
                }
                break;

            case eMoogleStat.jump:

                // The jump adds 10, 9.5 and so on down to -10 over 41 frames; these sum to zero,
                // so the character lands at its starting height.
                current.y += mJumpCnt;
                gobjMoogle.transform.localPosition = current;

                mJumpCnt -= 0.5f;
                if (mJumpCnt < -(c_jumpPow))
                {
                    mStat = eMoogleStat.lastMove;
                    SetFixLine();

                    mWaitCnt = 30;
                }
                break;

            // Glides at speed 0.5 toward the cell center chosen by SetFixLine, then waits 30
            // frames.
            case eMoogleStat.lastMove:

                current -= moveVec;
                gobjMoogle.transform.localPosition = current;
                CheckSound();

                moveVecABS = current - targetPos;
                var absVec2 = Mathf.Sqrt(moveVecABS.x * moveVecABS.x + moveVecABS.y * moveVecABS.y);
                if (absVec2 <= moveSpeed)
                {
                    mWaitCnt = 30;
                    mStat = eMoogleStat.waitFix;
                }
                break;

            // mIsEnd is set after the pause on the fixed cell, and the character hides after
            // another 30 frames.
            case eMoogleStat.waitFix:

                mIsEnd = true;
                mWaitCnt = 30;
                mStat = eMoogleStat.waitHide;
                break;

            case eMoogleStat.waitHide:
                mIsActive = false;
                gameObject.SetActive(false);
                mStat = eMoogleStat.max;
                break;
        }
    }

    /// <summary>
    /// Plays the move sound when the budget drops below zero; the budget shrinks by moveSpeed per
    /// frame, so a faster character plays it more often.
    /// </summary>
    private void CheckSound()
    {
        soundCnt -= moveSpeed;
        if ( soundCnt < 0.0f)
        {
            SoundDrv.PlaySe("se1022");
            soundCnt = c_moveSeCnt;
        }
    }

    /// <summary>
    /// Rounds the landing point to the nearest cell: adding 0.5 to x and subtracting 0.5 from the
    /// negative y before truncation. For size 15 at fix (4.3, -6.6) this gives (4.8, -7.1), then
    /// (4, -7), so line X is 4 and line Y is 7, and the target is the center of that cell.
    /// </summary>
    private void SetFixLine()
    {
        Vector3 current = gobjMoogle.transform.localPosition;
        Vector3 fix = (current - baseTrans) / panelSize;
        fix.x += 0.5f;
        fix.y -= 0.5f;
        Vector3 resultVec = new Vector3((int)fix.x, (int)fix.y, 0.0f);

        mFixLineX = Mathf.Abs((int)fix.x);
        mFixLineY = Mathf.Abs((int)fix.y);

        targetPos = baseTrans + (resultVec * panelSize);
        moveSpeed = 0.5f;
        moveVec = (current - targetPos).normalized * moveSpeed;
    }

    /// <summary>
    /// Targets a random cell center, with the row negated because rows go down in y, at a random
    /// speed between 2 and 5.
    /// </summary>
    private void SetNextMove()
    {
        Vector3 current = gobjMoogle.transform.localPosition;

        int pizeNum = PictResData.mondaiData.size;
        Vector3 rand = new Vector3(UnityEngine.Random.Range(0, pizeNum), -(UnityEngine.Random.Range(0, pizeNum)), 0.0f);
        targetPos = baseTrans + (rand * panelSize);

        moveSpeed = UnityEngine.Random.Range(c_minSpeed, c_maxSpeed);

        moveVec = (current - targetPos).normalized * moveSpeed;
    }

    public bool IsEnd()
    {
        return mIsEnd;
    }

    public int GetFixLineX()
    {
        return mFixLineX;
    }

    public int GetFixLineY()
    {
        return mFixLineY;
    }
}
