/// <summary>
/// ダンジョン入場演出
/// </summary>
using UnityEngine;
//--------------------------------------------------------------------

public class MenuExaOpeningScript : MonoBehaviour {

    //! メイン状態
    public enum eMainStat {
        /// <summary>
        /// States advance in order: load, then wait or straight to input, then end, then fade. The
        /// load state can skip wait when the character text has already stopped.
        /// </summary>
        load,
        wait,   //!< 戦闘登場側で発生する待ち演出
        input,
        end,
        fade,   //!< 演出側で発生するフェード演出

        max
    };
    public GameObject       gobjCharaController;
    public GameObject       gobjFadeObject;
    private float           mFadeAlpha;
    public GameObject       gobjTapStartMsg;
    public GameObject       uiCameraObject;
    private GameObject gobjSceneFade;
    /// <summary>
    /// Static, so the additive load handle is shared by every instance and outlives this object.
    /// </summary>
    private static AsyncOperation battleLoadOperation = null;
    public GameObject       gobjExaFeverEffect;
    public GameObject       gobjExaHighFeverEffect;

    public GameObject       gobjNowLoading;
    public GameObject[]     sceneObject;
    private bool mIsLoadFinish;
    private bool mIsTouch;
    private int startWait;
    private bool mIsPlayBgm;
    private eMainStat mMainStat;
    //--------------------------------------------------------------------

    void Awake() {
        // The scene's object, as the quest's initialize finds it.
        gameObject.name = "ExOpeningMain";
        // The scene's objects the battle's start hides (filled in the editor): the opening itself.
        if (sceneObject == null) {
            // With no list set, the battle start hides only this object.
            sceneObject = new GameObject[] { gameObject };
        }
        Application.targetFrameRate = 60;
        gobjFadeObject.transform.localPosition = Vector3.zero;
        mFadeAlpha = 0;
        QuestResData.resumeBattle = new ResumeData.BattleResume();
        gobjTapStartMsg.SetActive(false);

        if (GameResData.questData != null) {
            SoundLoader.LoadBgm(25);
            string bgmName = "plusp_bgm025";
            QuestResData.bgm = bgmName;
        }

        gobjExaFeverEffect.SetActive(false);
        gobjExaHighFeverEffect.SetActive(false);

        // A fever status of 2 shows the high-fever effect and 1 the normal one; any other value
        // leaves both hidden.
        if (Menu_ExaEntry.FeverStat() == 2) {
            gobjExaHighFeverEffect.SetActive(true);
        } else if (Menu_ExaEntry.FeverStat() == 1) {
            gobjExaFeverEffect.SetActive(true);
        }

        QuestSave.CreateSlotSummonList();
    }

    void Start () {
        if (GameResData.exaData == null) {
            GameResData.exaData = new GameResData.ExaData();
        }
        startWait = 0;
    }

    // Update is called once per frame
    void Update() {
        // Until the scene's color fade object exists, each frame only retries the lookup and does
        // nothing else.
        if (gobjSceneFade == null) {
            gobjSceneFade = GameObject.Find("FadeObject_Color(Clone)");
            Utility.Log(gobjSceneFade);
            return;
        }

        // Nothing below runs until that fade has finished fading in.
        if (gobjSceneFade.GetComponent<FadeObject_Color>().isEndFadeIn) {
        } else {
            return;
        }

        // The music starts on the first frame its load has ended. This does not block the rest of
        // the frame.
        if(!mIsPlayBgm) {
            if (SoundLoader.isBgmLoadEnd()) {
                string bgmName = "plusp_bgm025";
                SoundDrv.PlayBgm(bgmName);
                mIsPlayBgm = true;
                Utility.Log("PlayBgm" + bgmName);
            }
        }

        // Counting frames after the fade-in: the first frame only counts, the second starts
        // loading QuestMain additively with activation held back, and frames three to ten fall
        // through to the state machine.
        if (startWait < 2) {
            startWait++;

            if( startWait == 2) {
                battleLoadOperation = Application.LoadLevelAdditiveAsync("QuestMain");
                battleLoadOperation.allowSceneActivation = false;
            }
            return;
        } else if (startWait < 10) { 
            startWait++;
        } else if (battleLoadOperation.allowSceneActivation == false) {
            if (battleLoadOperation.progress >= 0.9f) {
                battleLoadOperation.allowSceneActivation = true;
            }
            return;
        }
        
        // Marks the label changed every frame while it is shown, so it is redrawn.
        if(gobjTapStartMsg.activeSelf) {
            UILabel label = gobjTapStartMsg.GetComponentInChildren<UILabel>();
            label.MarkAsChanged();
        }

        // The touch flag is read and cleared once per frame. A touch made during an early return
        // stays set until a frame reaches this point.
        bool isTouch = mIsTouch;
        mIsTouch = false;
        switch (mMainStat) {
            case eMainStat.load:
                if (mIsLoadFinish) {
                    // A touch finishes all character text at once. If the text is already waiting
                    // in the same frame, the next check moves straight on to input.
                    if (isTouch) {
                        gobjCharaController.GetComponent<MenuQuestPartyCharacterController>().SetAll();
                        mMainStat = eMainStat.wait;
                    }

                    if (IsCharaTextEnd()) {
                        mMainStat = eMainStat.input;
                    }
                }
                break;
            case eMainStat.wait:
                if (IsCharaTextEnd()) {
                    mMainStat = eMainStat.input;
                }
                break;
            case eMainStat.input:
                if (mIsLoadFinish) {
                    if (!gobjTapStartMsg.activeSelf) {
                        gobjTapStartMsg.SetActive(true);
                    }
                    // Only a touch made after the prompt is shown starts the exit, because a
                    // loaded state is needed here too.
                    if (isTouch) {
                        gotoBattleAnimation();
                        gobjTapStartMsg.SetActive(false);
                        mMainStat = eMainStat.end;
                        SoundDrv.PlaySe("se1034");
                    }
                }

                break;
            case eMainStat.end:
                // Waits for every character's exit animation started by the touch before zooming
                // the camera out.
                if(gobjCharaController.GetComponent<MenuQuestPartyCharacterController>().IsAllEnd()){
                    finishAnimation_MoveOutQuestStart();
                    mMainStat = eMainStat.fade;

                }
                break;
            case eMainStat.fade:
                // Adding 0.03 each frame reaches 1 after 34 frames (34 × 0.03 = 1.02), and the
                // value is then clamped.
                mFadeAlpha += 0.03f;   //30F→0.5F
                if (mFadeAlpha >= 1)
                {
                    mFadeAlpha = 1;
                }


                gobjFadeObject.GetComponentInChildren<UISlicedSprite>().alpha = mFadeAlpha;
                break;
        }


    }
    
    //--------------------------------------------------------------------
    /// <summary>
    /// キャラクターのテキストの再生が終了しているか
    /// </summary>
    /// <returns></returns>
    private bool IsCharaTextEnd()
    {
        // The controller's wait state is taken to mean its text has finished.
        bool isEnd = gobjCharaController.GetComponent<MenuQuestPartyCharacterController>().IsWait();

        return isEnd;
    }
    
    //--------------------------------------------------------------------

    private void OnLoadFinish() {
        mIsLoadFinish = true;
        // Only this sets the flag that the load and input states check before they act on a touch.
        gobjNowLoading.GetComponentInChildren<Animation>().Play("Nowloading_Out");
        Utility.Log("LoadFinish");
    }

    private void gotoBattleAnimation() {
        gobjCharaController.GetComponent<MenuQuestPartyCharacterController>().SetOut();
    }

    private void finishAnimation_MoveOutQuestStart() {

        // Shrinks the UI camera's orthographic size to 0 over 0.8 seconds, then calls battleStart
        // by name on this object.
        TweenOrthoSize to = TweenOrthoSize.Begin(uiCameraObject, 0.8f, 0.0f);
        to.method = UITweener.Method.EaseInOut;
        to.eventReceiver = this.gameObject;
        to.callWhenFinished = "battleStart";
    }
        
    void battleStart() {
        // Looks up the QuestMain scene's Initialize object and starts the quest. Only then are the
        // opening's objects hidden.
        GameObject gobjInit = GameObject.Find("Initialize");
        gobjInit.GetComponent<QuestInitialize>().GameStart();

        foreach (GameObject obj in sceneObject) {
            obj.SetActive(false);
        }
    }
    
    void OnTouchLow() {
        // Only latches the touch. Update consumes it on its next full pass.
        mIsTouch = true;
    }
}
