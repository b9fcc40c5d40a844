/*
 * Runs the offline main menu shell that sits around the swappable "body" scenes. Awake registers
 * the static instance and hides every overlay. The first Update starts the fade-in and requests
 * the home body scene, and Update also routes the Escape key. Every frame LateUpdate finishes any
 * body-scene swap, loads requested deploy-menu scenes and snaps the weapon and ability filter
 * carousels. changeBodyMenu records a swap request in the asyncChange* fields and slides the
 * current body out. LateUpdate then activates the additively loaded or cached scene, parents it
 * under generalofMenu and slides it in. backStateManager holds ReturnData entries that
 * pushBackButton_Pop pops to navigate back. The remaining methods open and close detail windows,
 * the sort window, the illustration preview and the input masks, and show or hide header parts
 * from MenuCommon.UI_OFFLINE bit flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// メインメニューのオフライン
/// </summary>
public class MainMenuScriptOffline : MonoBehaviour
{
    /// <summary>
    /// メインメニューのインスタンス
    /// </summary>
    public static MainMenuScriptOffline mainMenuOffline;
    /// <summary>
    /// メインメニューのGameObject
    /// </summary>
    public static GameObject mainMenuOfflineObj;

    /// <summary>
    /// ページ上部要素
    /// </summary>
    public GameObject generalofMenu; //!< メインメニューの要素。非表示にして描画を消している

    /// <summary>
    /// Set only in Awake, from MenuCommon.UserCore.UserName; this class never refreshes it
    /// afterwards.
    /// </summary>
    public UILabel userName;
    /// <summary>
    /// Set only in Awake from MenuCommon.UserCore.Rank, converted with ToString.
    /// </summary>
    public UILabel userRank;
    /// <summary>
    /// Awake scales this sprite to the screen size in pixels, for example 1920 by 1080 at z scale
    /// 1, so it covers the whole view.
    /// </summary>
    public UISprite bgFilter;

    /// <summary>
    /// setUI shows this only when the Categorie bit is set, and subCategoryObject always copies its
    /// active state.
    /// </summary>
    public GameObject categoryObject;
    public GameObject subCategoryObject;
    /// <summary>
    /// Its active state picks the Escape behaviour in Update: visible means step back through the
    /// stack, hidden with at most one stack entry means offer the return-to-title dialog.
    /// </summary>
    public GameObject menuBackButton;
    /// <summary>
    /// Filled by dispMenuWindowDetail, which finds its children by fixed names such as
    /// "PictClearIcon", "Text_CharaNum", "YesButton/Button1" and "NoButton/Button2", so those child
    /// names must stay unchanged.
    /// </summary>
    public GameObject pictlogicaWindow;
    /// <summary>
    /// Its text is checked by updateSearchText, which empties it when it holds characters that are
    /// not allowed, before the text goes to the item list.
    /// </summary>
    public UIInput searchText;
    public ScrollActivity scrollActivity;
    public UILabel categoryText;
    public UILabel subCategoryText;
    public UIButtonMessage filterSortButton;
    public UIButtonMessage listOrderButton;
    /// <summary>
    /// Written by updateDispNum as a plain integer string.
    /// </summary>
    public UILabel itemNumMole;
    /// <summary>
    /// Numerator of the picture-book count; updatePictDispNum writes it together with pictNumDenom.
    /// </summary>
    public UILabel pictNumMole;
    public UILabel pictNumDenom;
    /// <summary>
    /// While active, LateUpdate runs the weapon carousel snapping each frame; setWeaponFilter fills
    /// its ArmSelect/ArmsIconList child with one icon per weapon kind.
    /// </summary>
    public GameObject weaponFilterObject;
    /// <summary>
    /// Both tab icons receive the same sprite name in finishFilterSortCategoryAnim after the
    /// carousel settles on a weapon kind.
    /// </summary>
    public UISprite listTabArmsIcon;
    public UISprite listTab2ArmsIcon;

    public GameObject listTabObject;
    public GameObject listTab2Object;
    public GameObject scrollBarObject;
    public GameObject filterSortButtonObject;
    public GameObject noItemObject;
    public GameObject listOrderButtonObject;
    public GameObject dispItemNumObject;
    public GameObject scrollActivityObject;
    public GameObject dispPictItemNumObject;
    public GameObject searchTextObject;
    /// <summary>
    /// Opened by dispFilterSortWindow; while active it blocks the Escape back action and is closed
    /// by Escape itself.
    /// </summary>
    public GameObject sortWindow;
    /// <summary>
    /// dispFilterSortWindow sets its scale to 760 by 295 for character lists and to 760 by 500 for
    /// the other lists.
    /// </summary>
    public GameObject sortWindowFrame;//!< ウィンドウ枠。幅が変わるので、スクリプトで変えないと行けない。
    /// <summary>
    /// Shown by dispMenuInputMask to block menu taps, for example while returning to the title;
    /// closeMenuWindowDetail and closeAllWindow also hide it.
    /// </summary>
    public GameObject inputMask;
    /// <summary>
    /// changeBodyMenu shows this at the start of every body swap, and finishBodyInAnimation hides
    /// it, so taps stay blocked for the whole slide-out, load and slide-in.
    /// </summary>
    public GameObject inputMaskAlpha;

    /// <summary>
    /// A fresh copy is instantiated each time a detail window opens, and any previous copy is
    /// destroyed first, so each container holds at most one detail sheet.
    /// </summary>
    public DetailItemData itemDetailPrefab;
    /// <summary>
    /// Container for the item detail sheet; while it is active, dispItemDetailWindow refuses to
    /// open another one and returns false.
    /// </summary>
    public GameObject itemDetail;
    /// <summary>
    /// Container for the overlay detail sheet, which dispItemDetailOverlayWindow replaces even
    /// while it is already shown.
    /// </summary>
    public GameObject itemDetailOverlay;
    public GameObject jobSkillFilterObject;
    public AutoScaleLabel jobSkillFilterName;
    public GameObject illustPreviewObject;
    public UISprite illustPreviewMask;
    public UISprite illustPreview;
    /// <summary>
    /// Closed in Awake; when Escape is pressed while it is open, touchMask is called on it instead
    /// of closing it directly.
    /// </summary>
    public JobSkillOverlayWindow jsOverlayWindow;
    /// <summary>
    /// Sized once in the first LateUpdate from the positions of safeareaTL and safeareaBR, and
    /// disabled when the measured area is empty.
    /// </summary>
    public GameObject bottomSafeAreaMask;
    public GameObject safeareaTL;
    public GameObject safeareaBR;
    /// <summary>
    /// Loaded deploy-menu scene roots are reparented under this object once their additive load
    /// completes.
    /// </summary>
    public GameObject onMenuDeployManager;
    public GameObject menuBodyTL;
    public GameObject menuBodyBR;
    public GameObject menuBodyTL_FilterMask;
    public GameObject menuBodyTL_FilterAllMask;

    /// <summary>
    /// Indexed from 0 to MainMenuScript.SortTypeNum - 1 by the sort window code, so it needs at
    /// least that many buttons; the label and handler arrays in dispFilterSortWindow hold 21
    /// entries.
    /// </summary>
    public List<GameObject> sortWindowButton;

    /// <summary>
    /// Awake deactivates this object, so body scenes reparented under it are hidden but kept alive
    /// as a cache for later swaps.
    /// </summary>
    public GameObject bodySceneCacheObject;

	/// <summary>
	/// setUI shows it only when the TitleButton bit is set.
	/// </summary>
	public GameObject returnToTitleButton;

    /// <summary>
    /// The first LateUpdate sets this, so the safe-area mask is measured only once, after layout
    /// has placed the corner objects.
    /// </summary>
    private bool isAlreadyMaskInitialize = false; //!< 確保したpanelクリッピングマスクによる下部オブジェクトの非表示が完了しているか。

    /// <summary>
    /// 表示中のボディーシーンのオブジェクト
    /// </summary>
    private GameObject activeBodySceneObject = null;
    /// <summary>
    /// 生成されてるボディーシーン表示用のリスト
    /// </summary>
    private Dictionary<string, GameObject> loadedBodyScene;

    /// <summary>
    /// ボディーメニュー切り替え中フラグ
    /// </summary>
    private bool bodySceneChangeFlag = false;
    /// <summary>
    /// ボディーメニュー読み込みのためのオペレーション
    /// </summary>
    private AsyncOperation bodyMenuAsyncOperation;

    /// <summary>
    /// ボディーシーン読み込み開始フラグ
    /// </summary>
    private bool bodyMenuAsyncLoadFlag = false;

    /// <summary>
    /// 読み込んでるシーン名(一時保存)
    /// </summary>
    private string asyncChangeTempSceneName;

    /// <summary>
    /// 読み込んでるシーンのイベントレシーバー(一時保存)
    /// </summary>
    private GameObject asyncChangeEventReceiver;

    /// <summary>
    /// 読み込んでるシーンのイベントメソッド(一時保存)
    /// </summary>
    private string asyncChangeEventMethod;

    /// <summary>
    /// 読み込んでるシーンに渡す引数オブジェクト(一時保存)
    /// </summary>
    private object asyncChangeEventArgument;

    /// <summary>
    /// 読み込んでるシーンが戻る時のデータをリセットするかのフラグ
    /// </summary>
    private bool asyncChangeEventResetReturn;

    /// <summary>
    /// 読み込んでるシーンが戻る時のデータがあるか
    /// </summary>
    private bool asyncChangeEventPushReturn;

    /// <summary>
    /// ボディーシーン変更アニメーション用オブジェクト
    /// </summary>
    private GameObject asyncChangeAnimationObject = null;

    /// <summary>
    /// ボディーシーン変更アニメーション用アンカー
    /// </summary>
    private UIAnchor asyncChangeAnimationAnchor = null;

    /// <summary>
    /// ボディーシーン変更アニメーションが終了しているか
    /// </summary>
    private bool asyncChangeAnimationFinishChecker = true;

    /// <summary>
    /// 次のシーンに出るアニメーションを飛ばすかどうか
    /// </summary>
    private bool bodyMenuAnimSkipOut = false;

    /// <summary>
    /// 来たシーンに出るアニメーションを飛ばすかどうか
    /// </summary>
    private bool bodyMenuAnimSkipIn = false;

    /// <summary>
    /// 拡大表示中
    /// </summary>
    private bool illustPreviewing = false;

    /// <summary>
    /// エスケープのスキップ
    /// </summary>
    private bool escapeSkip = false;

    /// <summary>
    /// メニュー上乗せオブジェクトの設置フラグ
    /// </summary>
    private bool deployMenuLoadFlag = false;

    /// <summary>
    /// DeployMenuLoadFlagのゲッタ・セッタ
    /// </summary>
    public bool DeployMenuLoadFlag {
        get {
            return deployMenuLoadFlag;
        }
        // Setting this to true, after AsyncDeployMenuTempSceneName has been set, makes LateUpdate
        // start the additive load as soon as Fade reports isEndFadeOut; LateUpdate clears the flag
        // when the load starts.
        set {
            deployMenuLoadFlag = value;
        }
    }

    /// <summary>
    /// メニュー上乗せオブジェクトのシーン一時名
    /// </summary>
    private string asyncDeployMenuTempSceneName;

    /// <summary>
    /// AsyncDeployMenuTempSceneNameのゲッタ・セッタ
    /// </summary>
    public string AsyncDeployMenuTempSceneName {
        get {
            return asyncDeployMenuTempSceneName;
        }
        // Used both as the scene to load and as the name passed to GameObject.Find, so the loaded
        // scene's root object must have the same name as the scene.
        set {
            asyncDeployMenuTempSceneName = value;
        }
    }

    /// <summary>
    /// メニュー上乗せオブジェクトのシーン一時オペレーション(シーン切り替え時に必要)
    /// </summary>
    private AsyncOperation onMenuDeployAsyncOperation = null;

    /// <summary>
    /// ボディーシーンへの遷移状態かどうかを返すゲッタ
    /// </summary>
    public bool BodySceneChangeFlag {
        // True from an accepted changeBodyMenu call until LateUpdate has attached the new body
        // scene; while it is true, detail windows, the sort window and further scene changes are
        // refused.
        get {
            return bodySceneChangeFlag;
        }
    }

    /// <summary>
    /// ソート武器選択のサークルアニメ用
    /// </summary>
    private bool filterSortWeaponPressed = false;

    /// <summary>
    /// ソート武器選択のサークルアニメ用
    /// </summary>
    private float filterSortAnimatonMagnitude = 0f;

    /// <summary>
    /// ソート武器選択の離された後の確認フラグ
    /// </summary>
    private bool filterSortWeaponCheck = false;

    /// <summary>
    /// ソート／絞り込みの武器フィルターの中央の表示されているオブジェクト
    /// </summary>
    private GameObject weaponCenterObject = null;

    /// <summary>
    /// 武器フィルターの中央の表示されているオブジェクト
    /// </summary>
    public GameObject WeaponCenterObject {
        get {
            return weaponCenterObject;
        }
        // LateUpdate overwrites this every frame with the carousel item nearest the centre and
        // plays a sound when it changes, so a value set here only affects that comparison.
        set {
            weaponCenterObject = value;
        }
    }

    /// <summary>
    /// ソート／絞り込みのアビリティフィルターの中央の表示されているオブジェクト
    /// </summary>
    private GameObject jobSkillCenterObject = null;

    /// <summary>
    /// ソート／絞り込みのアビリティフィルターの中央の表示されているオブジェクト
    /// </summary>
    public GameObject JobSkillCenterObject {
        get {
            return jobSkillCenterObject;
        }
        set {
            jobSkillCenterObject = value;
        }
    }

    /// <summary>
    /// ソートアビリティ選択のサークルアニメ用
    /// </summary>
    private bool filterSortJobSkillPressed = false;

    /// <summary>
    /// ソートアビリティ選択のサークルアニメ用
    /// </summary>
    private float filterSortAnimatonMagnitude_JobSkill = 0f;

    /// <summary>
    /// ソートアビリティ選択の離された後の確認フラグ
    /// </summary>
    private bool filterSortJobSkillCheck = false;

    /// <summary>
    /// ソート／絞り込みウィンドウの武器フィルター移動アニメ用
    /// </summary>
    private GameObject filterSortAnimationObject = null;

    /// <summary>
    /// FilterSortAnimatonMagnitudeのゲッツ・セッター
    /// </summary>
    public float FilterSortAnimatonMagnitude {
        get {
            return filterSortAnimatonMagnitude;
        }
        // Target x of the current weapon snap tween; finishFilterSortCategoryAnim moves the panel
        // to minus this value and sets the clip centre to it.
        set {
            filterSortAnimatonMagnitude = value;
        }
    }

    /// <summary>
    /// Job-skill counterpart of FilterSortAnimatonMagnitude, used by
    /// finishFilterSortCategoryAnim_JobSkill when the ability carousel settles.
    /// </summary>
    public float FilterSortAnimatonMagnitude_JobSkill {
        get {
            return filterSortAnimatonMagnitude_JobSkill;
        }
        set {
            filterSortAnimatonMagnitude_JobSkill = value;
        }
    }

    /// <summary>
    /// ソート／絞り込みウィンドウの武器フィルター移動アニメ用
    /// </summary>
    public GameObject FilterSortAnimationObject {
        get {
            return filterSortAnimationObject;
        }
        // Non-null only while a weapon snap tween runs; during that time LateUpdate makes the
        // panel follow this object's x instead of reading drag input.
        set {
            filterSortAnimationObject = value;
        }
    }

    /// <summary>
    /// ソート／絞り込みウィンドウのフィルター移動アニメ用
    /// </summary>
    private GameObject filterSortAnimationObject_JobSkill = null;

    /// <summary>
    /// ソート／絞り込みウィンドウのフィルター移動アニメ用
    /// </summary>
    public GameObject FilterSortAnimationObject_JobSkill {
        get {
            return filterSortAnimationObject_JobSkill;
        }
        // Non-null only while an ability snap tween runs; during that time LateUpdate makes the
        // ability panel follow this object's x.
        set {
            filterSortAnimationObject_JobSkill = value;
        }
    }

    /// <summary>
    /// ディテールオブジェクト
    /// </summary>
    private DetailItemData itemDetailObject;
    /// <summary>
    /// overlayディテールオブジェクト
    /// </summary>
    private DetailItemData itemDetailOverlayObject;

    //戻り値のスタック
    private Stack<ReturnData> backStateManager = new Stack<ReturnData>();

    /// <summary>
    /// 画面全体のUI設定
    /// </summary>
    private MenuCommon.UI_OFFLINE uiData;

    /// <summary>
    /// False until the first Update, which starts the fade-in and requests the home body scene once
    /// and then sets it.
    /// </summary>
    private bool isPlayFade = false;

    /// <summary>
    /// Set by pushReturnToTitleButton; once true, Update returns before the Escape handling and the
    /// confirmation cannot start a second title load.
    /// </summary>
    private bool isReturnTitle = false;

    /// <summary>
    /// Sets up global state and hides every overlay before the first frame; the static
    /// mainMenuOffline reference is assigned here, so other objects can reach it once Awake has
    /// run.
    /// </summary>
    void Awake ()
    {
        // Frame rate comes from the saved options and sleep follows the system setting while the
        // menu runs.
        Application.targetFrameRate = MenuCommon.Option.Fps;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        mainMenuOffline = this;
        mainMenuOfflineObj = gameObject;
        // Marks the shared MenuCommon state as offline for the rest of the session.
        MenuCommon.isOffline = true;

        isPlayFade = false;

        // Must be inactive before any body scene is cached, because reparenting under it is the
        // only way this class hides an inactive body scene.
        bodySceneCacheObject.SetActive(false);

        // Every overlay is forced closed with the variants that play no sound, so the scene opens
        // quietly with no window or mask left on from the editor.
        closeMenuInputMask();
        closeMenuInputMaskAlpha();
        closeIllustPreview();
        illustPreviewing = false;
        closeMenuWindowDetail();
        closeFilterSortWindow_NoSE();
        closeItemDetailWindow_NoSE();
        closeItemDetailOverlayWindow_NoSE();
        jsOverlayWindow.closeWindow();
        userName.text = MenuCommon.UserCore.UserName;
        userRank.text = MenuCommon.UserCore.Rank.ToString();

        // Created before the first Update, whose changeBodyMenu call searches this cache.
        loadedBodyScene = new Dictionary<string, GameObject>();

        // None clears every header flag; body scenes later turn on what they need through setUI,
        // addUI or removeUI.
        setUI(MenuCommon.UI_OFFLINE.None);

        bgFilter.transform.localScale = new Vector3(Screen.width, Screen.height, 1);
    }

    void Start()
    {
        // Background music starts in Start, after every Awake in the scene has run.
        SoundDrv.PlayBgm("plusp_bgm002");
    }



    /// <summary>
    /// Update関数
    /// </summary>
	void Update ()
    {
        // Runs once: starts the fade-in and requests Offline_Home with reset_return and
        // push_return true, so the stack ends with Home as its only entry. Because no body scene
        // is active yet, changeBodyMenu starts the load at once, and skip_anim_in true shows Home
        // without sliding. For a newly loaded scene LateUpdate replaces the receiver passed here
        // with the object returned by BodyMenuBase.Initialize.
        if (!isPlayFade)
        {
            isPlayFade = true;
            Fade.fadeObject.StartFadeIn();
            changeBodyMenu("Offline_Home",
                           HomeOffline.HomeOfflineObj,"initHomeOffline",
                           null,
                           true,
                           true,
                           false,
                           true);
        }

        if (isReturnTitle)
        {
            return;
        }

        // Cleared at the start of every frame, so the value set when closing the illustration
        // preview never carries into the next frame's check.
        escapeSkip = false;

        // Escapeキーによる終了
        if (!escapeSkip && asyncChangeAnimationObject == null && !OfflineDeployMenuScript.DeployMenuLoading && !bodySceneChangeFlag && Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape counts only when no slide object exists, no deploy menu is loading and no
            // body change is pending. With the back button shown and no window, preview or error
            // dialog open, it behaves like the back button.
            if (menuBackButton.activeSelf && !pictlogicaWindow.activeSelf && !Utility.isDispErrorDialog() && !illustPreviewing && !jsOverlayWindow.gameObject.activeSelf && !itemDetail.activeSelf && !itemDetailOverlay.activeSelf && !sortWindow.activeSelf)
            {
                pushBackButton();
            }
            else if (!menuBackButton.activeSelf && backStateManager.Count <= 1 && !pictlogicaWindow.activeSelf && !Utility.isDispErrorDialog() && !illustPreviewing && !jsOverlayWindow.gameObject.activeSelf && !itemDetail.activeSelf && !itemDetailOverlay.activeSelf && !sortWindow.activeSelf)
            {
                // With the back button hidden and at most one stack entry, Escape asks whether to
                // return to the title; "はい" calls pushReturnToTitleButton and "いいえ" calls
                // closeReturnToTitleWindow on this object.
                SoundDrv.PlaySe("se1001");
                Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO,
                                          MenuCommon.WindowTextDataDict[61],
                                          Vector2.zero,
                                          gameObject,
                                          "pushReturnToTitleButton",
                                          "はい",
                                          gameObject,
                                          "closeReturnToTitleWindow",
                                          "いいえ");
            }
            else if (illustPreviewing)
            {
                // Otherwise the topmost overlay closes, checked in this order: illustration
                // preview, picture detail, ability overlay, overlay detail, item detail and sort
                // window.
                escapeSkip = true;
                closeIllustAnimation();
            }
            else if (pictlogicaWindow.activeSelf)
            {
                defaultCloseMenuWindowDetail();
            }
            else if (jsOverlayWindow.gameObject.activeSelf)
            {
                jsOverlayWindow.touchMask();
            }
            else if (itemDetailOverlay.activeSelf)
            {
                closeItemDetailOverlayWindow();
            }
            else if (itemDetail.activeSelf)
            {
                closeItemDetailWindow();
            }
            else if (sortWindow.activeSelf)
            {
                closeFilterSortWindow();
            }
        }
    }

    /// <summary>
    /// Late Update関数
    /// </summary>
    void LateUpdate ()
    {
        // 下部非表示用のマスクがまだ初期化されていない場合
        if (!isAlreadyMaskInitialize)
        {
            // Runs once, on the first LateUpdate, after the safe-area corner objects have been
            // laid out.
            isAlreadyMaskInitialize = true; // 初期化済みにする

            // 確保したpanelクリッピングマスクによる下部オブジェクトの非表示 ///////////
            Vector3 positionTL = safeareaTL.transform.parent.localPosition + safeareaTL.transform.localPosition;
            // Each corner's position is its own local position plus its parent's, so only one
            // level of nesting is counted.
            Vector3 positionBR = safeareaBR.transform.parent.localPosition + safeareaBR.transform.localPosition;
            // Width adds 10 to the horizontal span and height subtracts 7 from the vertical span,
            // both clamped at zero. For example, TL (-300, -400) and BR (300, -460) give a width
            // of 610 and a height of 53.
            float width  = Math.Max(positionBR.x - positionTL.x + 10.0f, 0.0f); // 確保panelの横
            float height = Math.Max(positionTL.y - positionBR.y - 7.0f, 0.0f); // 確保panelの縦
            // A zero width or height, such as on a screen with no bottom safe area, disables the
            // mask instead of scaling it to nothing.
            if (width > 0.0f && height > 0.0f)
            {
                bottomSafeAreaMask.SetActive(true);
                bottomSafeAreaMask.transform.localScale = new Vector3(width, height, 0.0f);
            }
            else
            {
                bottomSafeAreaMask.SetActive(false);
            }
        }

        // While a slide runs, in or out, the tweened x of the helper object is copied into the
        // anchor's horizontal relativeOffset every frame, which moves the whole body scene
        // sideways.
        if (!asyncChangeAnimationFinishChecker && activeBodySceneObject != null)
            asyncChangeAnimationAnchor.relativeOffset = new Vector2(asyncChangeAnimationObject.transform.localPosition.x, 0);

        // The swap waits until the slide-out has finished, whether by tween callback, skip or
        // error path.
        if (bodySceneChangeFlag && asyncChangeAnimationFinishChecker)
        {
            // With allowSceneActivation false, Unity holds an async load at 0.9 progress; once
            // that point is reached, activation is allowed and the load flag is cleared so the
            // isDone test below can pass.
            if (bodyMenuAsyncOperation != null && bodyMenuAsyncOperation.progress >= 0.9f && !bodyMenuAsyncOperation.allowSceneActivation && bodyMenuAsyncLoadFlag)
            {
                bodyMenuAsyncOperation.allowSceneActivation = true;
                bodyMenuAsyncLoadFlag = false; // ロード完了しました
            }

            // Proceeds when the scene came from the cache, with no operation, or when the additive
            // load has fully completed.
            if (bodyMenuAsyncOperation == null || bodyMenuAsyncOperation != null && bodyMenuAsyncOperation.isDone && !bodyMenuAsyncLoadFlag)
            {

                // メニューシーン表示処理
                bool isFindActiveObject = true;
                if (bodyMenuAsyncOperation == null)
                {
                    if (activeBodySceneObject != null)
                    {
                        // The outgoing scene moves under the inactive cache parent, which hides it
                        // while keeping it for reuse.
                        activeBodySceneObject.transform.parent = bodySceneCacheObject.transform;
                    }
                    else
                    {
                        isFindActiveObject = false;
                    }
                    // Cached path: the object is taken from the dictionary by name, which
                    // changeBodyMenu already confirmed exists.
                    GameObject loadedObject = loadedBodyScene[asyncChangeTempSceneName];
                    loadedObject.transform.parent = generalofMenu.transform;
                    this.activeBodySceneObject = loadedObject;
                }
                else
                {
                    // ロードしたシーンはキャッシュとして残してやる
                    GameObject body = GameObject.Find(asyncChangeTempSceneName);
                    body.transform.parent = generalofMenu.transform;
                    // Only scenes that were not cached reach this branch, so the name is new and
                    // Add does not meet a duplicate key.
                    loadedBodyScene.Add(asyncChangeTempSceneName, body);
                    if (activeBodySceneObject != null)
                    {
                        activeBodySceneObject.transform.parent = bodySceneCacheObject.transform;
                    }
                    else
                    {
                        isFindActiveObject = false;
                    }
                    this.activeBodySceneObject = body;
                    // Initialize runs only on the first load of a scene, and its return value
                    // replaces the receiver given to changeBodyMenu; the replacement is also what
                    // gets pushed below.
                    asyncChangeEventReceiver = activeBodySceneObject.GetComponent<BodyMenuBase>().Initialize();
                }
                bodyMenuAsyncOperation = null;
                bodySceneChangeFlag = false;
                // With reset and push both true, the stack is emptied and then holds only this
                // scene; with both false it is left as the back button set it.
                if (asyncChangeEventResetReturn)
                {
                    backStateManager.Clear();
                }
                if (asyncChangeEventPushReturn)
                {
                    backStateManager.Push(new ReturnData(asyncChangeTempSceneName, asyncChangeEventReceiver, asyncChangeEventMethod, asyncChangeEventArgument));
                }

                // The event runs after the scene is attached; DontRequireReceiver avoids an error
                // when the receiver has no such method.
                if (asyncChangeEventReceiver != null && !string.IsNullOrEmpty(asyncChangeEventMethod))
                {
                    asyncChangeEventReceiver.SendMessage(asyncChangeEventMethod, asyncChangeEventArgument, SendMessageOptions.DontRequireReceiver);
                }

                // offsetをずらして滑り込みイン
                // ずれて開始
                asyncChangeAnimationFinishChecker = false;
                // Slide-in starts the anchor at an offset of 1.5 and tweens a helper object from x
                // 1.5 to 0 with EaseOut over BodyMenuTransAnimDuration; LateUpdate copies the x
                // and finishBodyInAnimation runs at the end.
                if (isFindActiveObject && !bodyMenuAnimSkipIn)
                {
                    try
                    {
                        asyncChangeAnimationAnchor = activeBodySceneObject.transform.GetComponentInChildren<UIAnchor>();
                        asyncChangeAnimationAnchor.relativeOffset = new Vector2(1.5f, 0);

                        asyncChangeAnimationObject = new GameObject("anim_object");
                        asyncChangeAnimationObject.transform.localPosition = new Vector3(1.5f, 0, 0);
                        asyncChangeAnimationObject.transform.localScale = Vector3.one;

                        // ゼロまでアニメーションさせて終了
                        TweenPosition tween = TweenPosition.Begin(asyncChangeAnimationObject, MainMenuScript.BodyMenuTransAnimDuration, new Vector3(0, 0, 0));
                        tween.method = UITweener.Method.EaseOut;
                        tween.eventReceiver = gameObject;
                        tween.callWhenFinished = "finishBodyInAnimation";
                    }
                    catch (Exception e)
                    {
                        // If the slide-in cannot be set up, for example when the scene has no
                        // UIAnchor child, the change is marked finished and the alpha mask removed
                        // so input does not stay blocked.
                        asyncChangeAnimationFinishChecker = true;
                        closeMenuInputMaskAlpha();
                        if (asyncChangeAnimationObject != null)
                        {
                            Destroy(asyncChangeAnimationObject);
                            asyncChangeAnimationObject = null;
                        }

                        Utility.Log(e);
                    }
                }
                else
                {
                    // Without a slide-in the anchor is reset to zero offset and
                    // finishBodyInAnimation is invoked through SendMessage, which runs the same
                    // cleanup and unblocks input.
                    asyncChangeAnimationFinishChecker = true;
                    asyncChangeAnimationAnchor = activeBodySceneObject.transform.GetComponentInChildren<UIAnchor>();
                    asyncChangeAnimationAnchor.relativeOffset = new Vector2(0, 0);
                    if (asyncChangeAnimationObject != null)
                    {
                        Destroy(asyncChangeAnimationObject);
                        asyncChangeAnimationObject = null;
                    }
                    SendMessage("finishBodyInAnimation");
                }
            }
        }


        // OnMenuオブジェクトの切り替え処理
        if (deployMenuLoadFlag && Fade.fadeObject.isEndFadeOut)
        {
            // The deploy-menu load starts only after the fade-out has ended, and the flag is
            // cleared so it starts once.
            deployMenuLoadFlag = false;

            Utility.Log("メニュー上乗せシーン読み込み開始:" + asyncDeployMenuTempSceneName);
            // Loaded additively with activation held back; the block below allows activation once
            // progress reaches 0.9.
            onMenuDeployAsyncOperation = Application.LoadLevelAdditiveAsync(asyncDeployMenuTempSceneName);
            onMenuDeployAsyncOperation.allowSceneActivation = false;
        }

        // 読み込みが完了していたら切り替え
        if (onMenuDeployAsyncOperation != null)
        {
            // 読み込み中にキャンセルが来たときの対応版
            if (onMenuDeployAsyncOperation.progress >= 0.9f && !onMenuDeployAsyncOperation.allowSceneActivation)
            {
                onMenuDeployAsyncOperation.allowSceneActivation = true;
            }

            // 読み込み完了したら
            if (onMenuDeployAsyncOperation.isDone)
            {
                // Once loaded, other deploy-menu objects are cleared, the new root is reparented
                // under onMenuDeployManager, windows close, the whole menu is hidden and the
                // fade-in starts. The return skips the carousel updates for this frame.
                OfflineDeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObjectNoFade();
                // シーンを移動したオブジェクトを指定のカメラに移動
                GameObject boy = GameObject.Find(asyncDeployMenuTempSceneName);
                boy.transform.parent = onMenuDeployManager.transform;

                closeAllWindow();
                setAllMenuActive(false);
                onMenuDeployAsyncOperation = null;

                Fade.fadeObject.StartFadeIn();
                return;
            }
        }


        // ソート武器選択のサークルアニメ
        if (weaponFilterObject.activeSelf)
        {
            // アニメーション終了処理
            if (filterSortAnimationObject != null)
            {
                UIPanel panel = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject.GetComponent<UIPanel>();
                Vector3 localPos = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject.transform.localPosition;
                Vector4 clipPos = panel.clipRange;

                FilterSortWeaponCategoryDaisyChain.DraggablePanelObject.transform.localPosition = new Vector3(-(filterSortAnimationObject.transform.localPosition.x), localPos.y, localPos.z);
                panel.clipRange = new Vector4(filterSortAnimationObject.transform.localPosition.x, clipPos.y, clipPos.z, clipPos.w);
            }
            else
            {
                GameObject sortCategoryPanelObject = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
                UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
                UIDraggablePanel drag = sortCategoryPanelObject.GetComponent<UIDraggablePanel>();

                // 押している間はスクロール状態の復元タイミングではないので
                if (drag.Pressed)
                {
                    // Holding the panel cancels any pending snap, so the carousel never snaps
                    // under the finger.
                    filterSortWeaponCheck = false;
                }
                else
                {
                    // 押し中から離された時の認識を取る。
                    if (filterSortWeaponPressed && !drag.Pressed)
                    {
                        // A release is recognised on the first frame where the previous state was
                        // pressed and the current one is not.
                        filterSortWeaponCheck = true;
                    }
                }

                filterSortWeaponPressed = drag.Pressed;

                if (filterSortWeaponCheck)
                {
                    // The snap waits after release until the drag momentum falls below 0.001, so a
                    // flicked carousel coasts before settling.
                    if (drag.currentMomentum.magnitude < 0.001f)
                    {
                        if (filterSortAnimationObject == null)
                        {
                            GameObject nearCategoryObject = FilterSortWeaponCategoryDaisyChain.findNearCenterCategory();

                            // The nearest kind is written into the current catalog category's
                            // filter settings and saved before the tween starts; the list is
                            // refreshed in finishFilterSortCategoryAnim.
                            MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].weapon = nearCategoryObject.GetComponent<FilterSortWeaponCategoryDaisyChain>().WeaponCategory;
                            MenuCommon.SaveSort();

                            Vector4 clip = panel.clipRange;


                            // アニメーションを行う用のダミーオブジェクトを作成
                            filterSortAnimationObject = new GameObject("filter_anim_object");
                            // The helper starts at the current clip centre and tweens to the
                            // chosen icon's x in 0.1 seconds; while it exists the branch above
                            // drives the panel.
                            filterSortAnimationObject.transform.localPosition = new Vector3(clip.x, 0, 0);
                            filterSortAnimationObject.transform.localScale = Vector3.one;


                            TweenPosition tween = TweenPosition.Begin(filterSortAnimationObject, 0.1f, new Vector3(nearCategoryObject.transform.localPosition.x, 0, 0));
                            tween.eventReceiver = gameObject;
                            tween.callWhenFinished = "finishFilterSortCategoryAnim";

                            // The target x is stored so the finish callback can place the panel
                            // exactly, whatever the last tween frame reached.
                            filterSortAnimatonMagnitude = nearCategoryObject.transform.localPosition.x;

                            // Momentum is zeroed so the draggable panel does not keep moving
                            // against the tween.
                            drag.currentMomentum = Vector3.zero;
                        }
                        filterSortWeaponCheck = false;
                    }
                }
            }

            FilterSortWeaponCategoryDaisyChain.chainUpdate();


            // A sound plays when the centred icon changes; on the first frame weaponCenterObject
            // is null, so no sound plays.
            GameObject cameraObject = FilterSortWeaponCategoryDaisyChain.findNearCenterCategory();
            if (weaponCenterObject != null && weaponCenterObject != cameraObject)
            {
                SoundDrv.PlaySe("se1038");
            }
            weaponCenterObject = cameraObject;
        }

        // アビリティのフィルター
        if (jobSkillFilterObject.activeSelf)
        {
            // アニメーション終了処理
            if (filterSortAnimationObject_JobSkill != null)
            {
                // Same follow, release, snap and sound logic as the weapon carousel, but it writes
                // the jobskill setting and calls finishFilterSortCategoryAnim_JobSkill at the end.
                UIPanel panel = JobSkillFilterDaisyChain.DraggablePanelObject.GetComponent<UIPanel>();
                Vector3 localPos = JobSkillFilterDaisyChain.DraggablePanelObject.transform.localPosition;
                Vector4 clipPos = panel.clipRange;

                JobSkillFilterDaisyChain.DraggablePanelObject.transform.localPosition = new Vector3(-(filterSortAnimationObject_JobSkill.transform.localPosition.x), localPos.y, localPos.z);
                panel.clipRange = new Vector4(filterSortAnimationObject_JobSkill.transform.localPosition.x, clipPos.y, clipPos.z, clipPos.w);
            }
            else
            {
                GameObject sortCategoryPanelObject = JobSkillFilterDaisyChain.DraggablePanelObject;
                UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
                UIDraggablePanel drag = sortCategoryPanelObject.GetComponent<UIDraggablePanel>();

                // 押している間はスクロール状態の復元タイミングではないので
                if (drag.Pressed)
                {
                    filterSortJobSkillCheck = false;
                }
                else
                {
                    // 押し中から離された時の認識を取る。
                    if (filterSortJobSkillPressed && !drag.Pressed)
                    {
                        filterSortJobSkillCheck = true;
                    }
                }

                filterSortJobSkillPressed = drag.Pressed;

                if (filterSortJobSkillCheck)
                {
                    if (drag.currentMomentum.magnitude < 0.001f)
                    {
                        if (filterSortAnimationObject_JobSkill == null)
                        {
                            GameObject nearCategoryObject = JobSkillFilterDaisyChain.findNearCenterCategory();

                            // The chosen ability id, with -1 for the "ALL" entry, is saved for the
                            // current catalog category before the snap tween starts.
                            MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].jobskill = nearCategoryObject.GetComponent<JobSkillFilterDaisyChain>().JobSkillId;
                            MenuCommon.SaveSort();

                            Vector4 clip = panel.clipRange;


                            // アニメーションを行う用のダミーオブジェクトを作成
                            filterSortAnimationObject_JobSkill = new GameObject("filter_anim_object");
                            filterSortAnimationObject_JobSkill.transform.localPosition = new Vector3(clip.x, 0, 0);
                            filterSortAnimationObject_JobSkill.transform.localScale = Vector3.one;

                            TweenPosition tween = TweenPosition.Begin(filterSortAnimationObject_JobSkill, 0.1f, new Vector3(nearCategoryObject.transform.localPosition.x, 0, 0));
                            tween.eventReceiver = gameObject;
                            tween.callWhenFinished = "finishFilterSortCategoryAnim_JobSkill";

                            filterSortAnimatonMagnitude_JobSkill = nearCategoryObject.transform.localPosition.x;


                            drag.currentMomentum = Vector3.zero;
                        }
                        filterSortJobSkillCheck = false;
                    }
                }
            }

            JobSkillFilterDaisyChain.chainUpdate();


            GameObject cameraObject = JobSkillFilterDaisyChain.findNearCenterCategory();
            // As with weapons, the sound plays only when the centred entry changes after the first
            // frame.
            if (jobSkillCenterObject != null && jobSkillCenterObject != cameraObject)
            {
                SoundDrv.PlaySe("se1038");
            }
            jobSkillCenterObject = cameraObject;
        }


    }

    private void pushReturnToTitleButton()
    {
        // The isReturnTitle guard makes a second confirmation do nothing. Assets are unloaded, the
        // party is fixed, the dialog hides and the input mask blocks taps while the title loading
        // sequence begins.
        if (!isReturnTitle)
        {
            isReturnTitle = true;

            AssetLoader.Unload();
            SoundDrv.PlaySe("se1001");

            // 全体表示パーティを削除する
            Menu_PartyScript.ReturnFixParty();

            Utility.HideUtilityWindow();
            dispMenuInputMask();

            SeqList.Title.EntryLoading();
        }
    }

    private void closeReturnToTitleWindow()
    {
        // Only plays the sound and closes the dialog; no menu state changes.
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();
    }

    /// <summary>
    /// 全体を表示を切り替える
    /// </summary>
    /// <param name="active">表示するかどうかのフラグ</param>
    public void setAllMenuActive(bool active) {
        // Deactivating generalofMenu also hides the active body scene, because it is parented
        // under it.
        generalofMenu.SetActive(active);
    }

    /// <summary>
    /// カテゴリー名の変更
    /// </summary>
    /// <param name="type">カテゴリタイプ</param>
    public void changeCategory(MenuCommon.MenuType type)
    {
        // Stores the category in shared state and looks up its label by the enum's integer value,
        // so CategoryNameDict must contain that key.
        MenuCommon.nowCategory = type;
        Utility.Log("ChangeCategory : " + MenuCommon.nowCategory);
        categoryText.text = MenuCommon.CategoryNameDict[(int)type];
    }

    /// <summary>
    /// サブカテゴリーの変更
    /// </summary>
    /// <param name="name">カテゴリタイプ</param>
    public void setSubCategoryName(string name) {
        // Sets the label text directly; an empty string clears it.
        subCategoryText.text = name;
    }

    /// <summary>
    /// バックボタンを押す
    /// </summary>
    public void pushBackButton() {
        // Plays the sound and steps back one entry.
        SoundDrv.PlaySe("se1001");
        pushBackButton_Pop(1);
    }

    /// <summary>
    /// バックボタンを押す(SEなし)
    /// </summary>
    public void pushBackButtonNoSE() {
        pushBackButton_Pop(1);
    }

    /// <summary>
    /// The stack top is the scene now shown. With more than two entries, popNum entries are popped
    /// and the new top is shown without touching the stack; popNum must be less than the count, or
    /// Peek meets an empty stack and throws. For example, [Home, A, B] with popNum 1 shows A and
    /// leaves [Home, A].
    /// </summary>
    public void pushBackButton_Pop(int popNum = 1) {
        ReturnData data;
        if (backStateManager.Count > 2)
        {
            for(int i = 0; i < popNum; ++i) {
                backStateManager.Pop();
            }
            data = backStateManager.Peek();
            changeBodyMenu (data.returnScene, data.returnGameObject, data.returnMethodName, data.returnArgumentObject, false, false);
        }
        else if (backStateManager.Count > 1)
        {
            // With exactly two entries the current one is popped and the remaining one is shown
            // with reset and push, so the stack again holds only that entry.
            backStateManager.Pop(); // Stackをポップ
            data = backStateManager.Peek();
            changeBodyMenu (data.returnScene, data.returnGameObject, data.returnMethodName, data.returnArgumentObject, true, true);
        }
        else if (backStateManager.Count > 0)
        {
            // With one entry the same scene is requested again with reset and push, leaving one
            // entry; an empty stack does nothing.
            data = backStateManager.Peek();
            changeBodyMenu (data.returnScene, data.returnGameObject, data.returnMethodName, data.returnArgumentObject, true, true);
        }
    }

    /// <summary>
    /// バックステートを1つだけポップする
    /// </summary>
    public void popBackState() {
        // Removes the top entry without changing scenes; Stack.Pop throws
        // InvalidOperationException when the stack is empty.
        backStateManager.Pop(); // Stackをポップ
    }

	/// <summary>
	/// 全てのウィンドウを閉じる
	/// </summary>
	void closeAllWindow()
	{
		// Closes the picture detail window and the tap-blocking input mask; the sort, item detail
		// and preview windows are left as they are.
		closeMenuWindowDetail ();
        closeMenuInputMask ();
	}

    /// <summary>
    /// アイコンのディテールを出す
    /// </summary>
    /// <param name="id">IDのNo.</param>
    /// <param name="title_text">タイトルテキスト</param>
    /// <param name="offset">設置するポジション</param>
    /// <param name="event_receiver1">Yesボタン以上押した場合に呼ばれるスクプリットが収まってるオブジェクト</param>
    /// <param name="event_method1">Yesボタン以上押した場合のメソッド名</param>
    /// <param name="event_receiver2">Noボタン以上押した場合に呼ばれるスクプリットが収まってるオブジェクト</param>
    /// <param name="event_method2">Noボタン以上押した場合のメソッド名</param>
    /// <returns>正確に開いた場合はtrue</returns>
    public bool dispMenuWindowDetail(int id, string title_text, string message, Vector2 offset, GameObject event_receiver1 = null, string event_method1 = null, GameObject event_receiver2 = null, string event_method2 = null)
    {
        // Refused with false while a body change is pending; an id of 0 is only logged, and the
        // master-data lookup still runs.
        if (!bodySceneChangeFlag)
        {
            if(id == 0)
            {
                Utility.Log ("Error : dispMenuWindowDetail : id == 0");
            }

            m_pictlogica data = MasterData.PictlogicaData[id];

            pictlogicaWindow.transform.localPosition = Vector3.zero;
            pictlogicaWindow.SetActive(true);


            // The line count is the number of "\n" occurrences plus one, and 0 for a null or empty
            // message. For example, "A\nB" has length 3, or 2 with the newline removed, giving (3
            // - 2) / 1 + 1 = 2 lines. The resulting height is logged.
            int lineNum = 0;
            if (null != message && 0 < message.Length) {
                string newLine = "\n";
                lineNum = ((message.Length - message.Replace(newLine, string.Empty).Length) / newLine.Length) + 1; // 改行の数
            }
            float lineHeight = (MenuCommon.WindowSize.DetailWindowTextLineHeight * lineNum); // 追加するテキスト行分の高さ
            Utility.Log(lineHeight);


            // クリア表示
            GameObject clearIconObj = pictlogicaWindow.transform.Find("PictClearIcon").gameObject;
            GameObject clearObj = pictlogicaWindow.transform.Find("PictClear").gameObject;
            // Clear state comes from PlateDataDict by DispId: perfect shows the gold sprites,
            // cleared but not perfect shows silver, and not cleared hides both.
            if (MenuCommon.PlateDataDict[data.DispId].IsClear)
            {
                clearIconObj.SetActive(true);
                clearObj.SetActive(true);
                //クリアランクによって、表記を変える
                if (MenuCommon.PlateDataDict[data.DispId].IsPerfect)
                {
                    //文字がゴールド
                    clearIconObj.GetComponent<UISprite>().spriteName = "Menu_GoldClear_0";
                    clearObj.GetComponent<UISprite>().spriteName = "Menu_GoldClear_1";
                }
                else
                {
                    //文字がシルバー
                    clearIconObj.GetComponent<UISprite>().spriteName = "Menu_SilverClear_0";
                    clearObj.GetComponent<UISprite>().spriteName = "Menu_SilverClear_1";
                }
            }
            else
            {
                clearIconObj.SetActive(false);
                clearObj.SetActive(false);
            }

            // No.
            GameObject idTextObj = pictlogicaWindow.transform.Find("Text_CharaNum").gameObject;
            // Zero-padded to three digits, so a DispId of 7 shows "No.007".
            idTextObj.GetComponent<UILabel>().text = string.Format("No.{0:000}", data.DispId);

            // キャラの名前
            GameObject nameTextObj = pictlogicaWindow.transform.Find("Text_CharaName").gameObject;
            nameTextObj.GetComponent<UILabel>().text = title_text;

            // マス目の表示
            int size = data.Size;
            GameObject sizeTextObj = pictlogicaWindow.transform.Find("Text_QuestionSize").gameObject;
            // Both placeholders use the size, so a size of 15 shows "15マス×15マス".
            sizeTextObj.GetComponent<UILabel>().text = string.Format("{0}マス×{0}マス", size, size);

            // キャラの顔の表示
            GameObject characterObj = pictlogicaWindow.transform.Find("DetailCharacter").gameObject;
            characterObj.GetComponentInChildren<UISprite>().atlas = AssetLoader.GetCharaAtlas();
            // The face sprite comes from the character atlas, named from the character gid padded
            // to three digits, for example gid 12 gives "Menu_Job_012_0".
            characterObj.GetComponentInChildren<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", MasterData.getCharacterGid(data.Id));

            GameObject clearObj2 = pictlogicaWindow.transform.Find("Text_PerfectClear").gameObject;
            if (MenuCommon.PlateDataDict[data.DispId].IsClear)
            {
                if (MenuCommon.PlateDataDict[data.DispId].IsPerfect)
                {
                    clearObj2.SetActive(true);
                    int recordM;
                    int recordS;
                    // ClearRecord is split into minutes and seconds; 125 gives 2 and 5 and shows
                    // "02 : 05". A negative record shows "99 : 99", and 6000 or more gives a
                    // three-digit minute field.
                    if (MenuCommon.PlateDataDict[data.DispId].ClearRecord >= 0)
                    {
                        recordM = MenuCommon.PlateDataDict[data.DispId].ClearRecord / 60;
                        recordS = MenuCommon.PlateDataDict[data.DispId].ClearRecord - recordM * 60;
                    }
                    else
                    {   // クリアタイムがマイナスだったら表示を99：99にする
                        recordM = 99;
                        recordS = 99;
                    }
                    clearObj2.transform.Find("TextPerfectClearTime").GetComponent<UILabel>().text = string.Format("{0:D2} : {1:D2}", recordM, recordS);
                }
                else
                {
                    clearObj2.SetActive(false);
                }
            }
            else
            {
                clearObj2.SetActive(false);
            }

            // YesButton
            GameObject yesButtonObj = pictlogicaWindow.transform.Find("YesButton").gameObject;
            UIButtonMessage yesMessage = yesButtonObj.transform.Find("Button1").gameObject.GetComponent<UIButtonMessage>();
            // With no receiver or no method name, the button falls back to
            // defaultCloseMenuWindowDetail on this object, which plays a sound and closes the
            // window.
            if (null == event_receiver1 || string.IsNullOrEmpty(event_method1))
            {
                yesMessage.target = gameObject;
                yesMessage.functionName = "defaultCloseMenuWindowDetail";
            }
            else
            {
                yesMessage.target = event_receiver1;
                yesMessage.functionName = event_method1;
            }


            // NoButton
            GameObject noButtonObj = pictlogicaWindow.transform.Find("NoButton").gameObject;
            UIButtonMessage noMessage = noButtonObj.transform.Find("Button2").gameObject.GetComponent<UIButtonMessage>();
            if (null == event_receiver2 || string.IsNullOrEmpty(event_method2))
            {
                noMessage.target = gameObject;
                noMessage.functionName = "defaultCloseMenuWindowDetail";
            }
            else
            {
                noMessage.target = event_receiver2;
                noMessage.functionName = event_method2;
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Button fallback handler: plays the sound, then hides the window and the input mask.
    /// </summary>
    void defaultCloseMenuWindowDetail()
    {
        SoundDrv.PlaySe("se1002");
        closeMenuWindowDetail();
    }

    /// <summary>
    /// アイコンのディテールを非表示する
    /// </summary>
    public void closeMenuWindowDetail() {
    	// Hiding the window also removes the input mask, so callers need no separate unmask.
    	pictlogicaWindow.SetActive(false);
    	closeMenuInputMask ();
    }

    /// <summary>
    /// ソート/絞り込みウィンドウを開く
    /// </summary>
    public void dispFilterSortWindow()
    {
        // Refused while a body change is pending, so the buttons are not rebound under a scene
        // that is leaving.
        if (bodySceneChangeFlag)
        {
            return ;
        }

        // Character-style catalog categories use the shorter sort layout; categories in the second
        // group, and any not listed, use the full layout.
        bool isJobList = false;
        switch (ItemListScriptOffline.itemListOffline.CatalogCategory)
        {
            // ジョブ系の時
            case MenuCommon.ItemCatalogCategory.SelectPartyCharacter:
            case MenuCommon.ItemCatalogCategory.CharacterList:
            case MenuCommon.ItemCatalogCategory.FusionCharacter:
            case MenuCommon.ItemCatalogCategory.OverFusionCharacter:
            case MenuCommon.ItemCatalogCategory.SkillFusionPremium:
            case MenuCommon.ItemCatalogCategory.ExFusionCharacter:
            case MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion:
            case MenuCommon.ItemCatalogCategory.SkillFusionMaterial:
            case MenuCommon.ItemCatalogCategory.OverFusionMaterial:
            case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
            case MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter:
            case MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial:
            case MenuCommon.ItemCatalogCategory.SelectLeader:
            case MenuCommon.ItemCatalogCategory.SelectPartySupport:
            case MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter:
            case MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter:
            case MenuCommon.ItemCatalogCategory.TransParamBaseCharacter:
            case MenuCommon.ItemCatalogCategory.TransParamMoveCharacter:
                isJobList = true;
                break;
            // メモリア系の時
            case MenuCommon.ItemCatalogCategory.Weapon:
            case MenuCommon.ItemCatalogCategory.NoOwnerItem:
            case MenuCommon.ItemCatalogCategory.ItemList:
            case MenuCommon.ItemCatalogCategory.ItemAlchemy:
            case MenuCommon.ItemCatalogCategory.ItemExAlchemy:
            case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
            case MenuCommon.ItemCatalogCategory.SkillPrismMaterial:
            case MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon:
            case MenuCommon.ItemCatalogCategory.GilgameshPresent:
            case MenuCommon.ItemCatalogCategory.RecycleWeapon:
            case MenuCommon.ItemCatalogCategory.SelectGearAbility:
            case MenuCommon.ItemCatalogCategory.SelectSetGear:
                isJobList = false;
                break;
        }

        string selectSprName = "Menu_QuestInfoWindow_3";
        string normalSprName = "Menu_QuestInfoWindow_0";

        // Every button is re-enabled first, because disables from the previous opening would
        // otherwise remain.
        initSortToggleEnable ();

        Menu_ItemListScript.FilterSortSet filterSortSet = MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory];

        if (isJobList)
        {
            // Twelve labelled sorts followed by nine empty entries; an empty handler name hides
            // that button in the loop below.
            string[] function = { "pushSortToggle1", "pushSortToggle2", "pushSortToggle3", "pushSortToggle4", "pushSortToggle5", "pushSortToggle6",
                "pushSortToggle7", "pushSortToggle8", "pushSortToggle9", "pushSortToggle10", "pushSortToggle11", "pushSortToggle12",
                "", "", "", "", "", "", "", "", "" };
            string[] text = { "お気に入り", "レベル", "入手", "No.", "HP", "力", "知性", "素早さ", "幸運", "グレード", "パーティー", "オーバーフュージョン",
                                "", "", "", "", "", "", "", "", "" };

            sortWindowFrame.transform.localScale = new Vector3(760, 295, 1);

            for (int i = 0; i < MainMenuScript.SortTypeNum; i++)
            {
                GameObject sortButtonObject = sortWindowButton[i];
                UIButtonMessage message = sortButtonObject.GetComponent<UIButtonMessage>();
                message.target = gameObject;
                message.functionName = function[i];

                GameObject labelObject = sortButtonObject.transform.Find("ButtonText").gameObject;
                labelObject.GetComponent<AutoScaleLabel>().setString(text[i]);

                GameObject bgObject = sortButtonObject.transform.Find("Background").gameObject;
                UISprite bgSprite = bgObject.GetComponent<UISprite>();
                // The button whose index equals the saved sort type gets the highlighted
                // background; all others get the normal one.
                if ((int)filterSortSet.sort == i)
                {
                    bgSprite.spriteName = selectSprName;
                }
                else
                {
                    bgSprite.spriteName = normalSprName;
                }

                if (string.IsNullOrEmpty(function[i]))
                {
                    sortButtonObject.SetActive(false);
                }
                else
                {
                    sortButtonObject.SetActive(true);
                }
            }

            // For character lists, index 0 (お気に入り) and index 10 (パーティー) are always disabled; the
            // filter type then disables more.
            initSortToggleDisable (0);
            initSortToggleDisable (10);

            switch (filterSortSet.filter)
            {
                case Menu_ItemListScript.FilterType.Memoria_Job:	// JOB
                    initSortToggleDisable (11);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Other:	// Other
                    // The Memoria_Other filter disables every sort except 入手 (2) and No. (3), as
                    // well as the always-disabled 0.
                    initSortToggleDisable (9);
                    initSortToggleDisable (1);
                    initSortToggleDisable (10);
                    initSortToggleDisable (4);
                    initSortToggleDisable (5);
                    initSortToggleDisable (6);
                    initSortToggleDisable (7);
                    initSortToggleDisable (8);
                    initSortToggleDisable (11);
                    break;
            }
        }
        else
        {
            // All 21 entries have handlers, so every button is shown for the full layout.
            string[] function = { "pushSortToggle1", "pushSortToggle2", "pushSortToggle3", "pushSortToggle4", "pushSortToggle5", "pushSortToggle6",
                "pushSortToggle7", "pushSortToggle8", "pushSortToggle9", "pushSortToggle10", "pushSortToggle11", "pushSortToggle12",
                "pushSortToggle13", "pushSortToggle14", "pushSortToggle15", "pushSortToggle16", "pushSortToggle17", "pushSortToggle18",
                "pushSortToggle19", "pushSortToggle20", "pushSortToggle21"};
            string[] text = { "お気に入り", "レベル", "入手", "装備中", "種類", "レア", "錬金経験値", "HP", "力", "知性", "素早さ", "幸運", "物防", "魔防", "回避率", "クリティカル率", "属性", "チャージ", "スロット＋", "限界突破", "特殊" };

            sortWindowFrame.transform.localScale = new Vector3(760, 500, 1);

            for(int i = 0; i < MainMenuScript.SortTypeNum; i++)
            {
                GameObject sortButtonObject = sortWindowButton[i];
                UIButtonMessage message = sortButtonObject.GetComponent<UIButtonMessage>();
                message.target = gameObject;
                message.functionName = function[i];

                GameObject labelObject = sortButtonObject.transform.Find("ButtonText").gameObject;
                labelObject.GetComponent<AutoScaleLabel>().setString(text[i]);

                GameObject bgObject = sortButtonObject.transform.Find("Background").gameObject;
                UISprite bgSprite = bgObject.GetComponent<UISprite>();
                if ((int)filterSortSet.sort == i)
                {
                    bgSprite.spriteName = selectSprName;
                }
                else
                {
                    bgSprite.spriteName = normalSprName;
                }

                if (string.IsNullOrEmpty(function[i]))
                {
                    sortButtonObject.SetActive(false);
                }
                else
                {
                    sortButtonObject.SetActive(true);
                }
            }

            // For non-character lists, 0 (お気に入り), 3 (装備中) and 6 (錬金経験値) are always disabled.
            initSortToggleDisable (0);
            initSortToggleDisable (3);
            initSortToggleDisable (6);

            switch (filterSortSet.filter)
            {
                case Menu_ItemListScript.FilterType.Memoria_Weapon:	// 武器
                    initSortToggleDisable  (17);
                    initSortToggleDisable  (18);
                    initSortToggleDisable  (20);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Job:	// アビリティ
                    initSortToggleDisable  (20);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Premium:	// 特殊
                    initSortToggleDisable  (1);
                    initSortToggleDisable  (17);
                    initSortToggleDisable  (19);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_JobSkill:	// アビリティスキル
                    // The Memoria_JobSkill filter leaves only sorts 2 (入手), 4 (種類) and 5 (レア)
                    // usable.
                    initSortToggleDisable (1);
                    initSortToggleDisable (3);
                    initSortToggleDisable (7);
                    initSortToggleDisable (8);
                    initSortToggleDisable (9);
                    initSortToggleDisable (10);
                    initSortToggleDisable (11);
                    initSortToggleDisable (17);
                    initSortToggleDisable (12);
                    initSortToggleDisable (13);
                    initSortToggleDisable (14);
                    initSortToggleDisable (15);
                    initSortToggleDisable (16);
                    initSortToggleDisable (18);
                    initSortToggleDisable (19);
                    initSortToggleDisable (20);
                    break;
            }
        }

        // The window is reset to the origin and shown only after every button has been configured.
        sortWindow.transform.localPosition = Vector3.zero;
        sortWindow.SetActive(true);
    }

    void closeFilterSortWindow()
    {
        SoundDrv.PlaySe("se1001");
        sortWindow.SetActive(false);
    }

    void closeFilterSortWindow_NoSE()
    {
        sortWindow.SetActive(false);
    }

    /// <summary>
    /// UIButtonMessage calls handlers by name without arguments, so each button needs its own
    /// method; each maps to its zero-based index.
    /// </summary>
    void pushSortToggle1()
    {
        sortChangeFunc(0);
    }

    void pushSortToggle2()
    {
        sortChangeFunc(1);
    }

    void pushSortToggle3()
    {
        sortChangeFunc(2);
    }

    void pushSortToggle4()
    {
        sortChangeFunc(3);
    }

    void pushSortToggle5()
    {
        sortChangeFunc(4);
    }

    void pushSortToggle6()
    {
        sortChangeFunc(5);
    }

    void pushSortToggle7()
    {
        sortChangeFunc(6);
    }

    void pushSortToggle8()
    {
        sortChangeFunc(7);
    }

    void pushSortToggle9()
    {
        sortChangeFunc(8);
    }

    void pushSortToggle10()
    {
        sortChangeFunc(9);
    }

    void pushSortToggle11()
    {
        sortChangeFunc(10);
    }

    void pushSortToggle12()
    {
        sortChangeFunc(11);
    }

    void pushSortToggle13()
    {
        sortChangeFunc(12);
    }

    void pushSortToggle14()
    {
        sortChangeFunc(13);
    }

    void pushSortToggle15()
    {
        sortChangeFunc(14);
    }

    void pushSortToggle16()
    {
        sortChangeFunc(15);
    }

    void pushSortToggle17()
    {
        sortChangeFunc(16);
    }

    void pushSortToggle18()
    {
        sortChangeFunc(17);
    }

    void pushSortToggle19()
    {
        sortChangeFunc(18);
    }

    void pushSortToggle20()
    {
        sortChangeFunc(19);
    }

    void pushSortToggle21()
    {
        sortChangeFunc(20);
    }

    void sortChangeFunc(int index)
    {
        // Choosing the sort already in use only closes the window. A different choice saves the
        // new sort with is_reverse cleared and closes the window. It then resets the saved scroll
        // under "catalog" plus the category number, for example "catalog5", to 0 and rebuilds the
        // list.
        if ((int)MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].sort != index)
        {
            MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].sort = (Menu_ItemListScript.SortType)index;
            MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].is_reverse = false;
            MenuCommon.SaveSort();
            closeFilterSortWindow();

            //初めから表示してあげると良さそう
            ItemListScriptOffline.itemListOffline.dragSetting.saveScroll(
                "catalog" + (int)ItemListScriptOffline.itemListOffline.CatalogCategory, 0);
            ItemListScriptOffline.itemListOffline.updateListData();
        }
        else
        {
            closeFilterSortWindow();
        }
    }

    /// <summary>
    /// ソートウィンドウを初期化する
    /// </summary>
    void initSortToggleEnable()
    {
        // Re-enables both the UIButtonMessage component and the template's enabled state for each
        // of the first SortTypeNum buttons.
        for (int i = 0; i < MainMenuScript.SortTypeNum; i++)
        {
            GameObject sortButtonObject = sortWindowButton[i];
            UIButtonMessage message = sortButtonObject.GetComponent<UIButtonMessage>();
            Behaviour compo = message;
            compo.enabled = true;
            ItemTemplateEnabledManager oTemplateEnabledManager = sortButtonObject.GetComponent<ItemTemplateEnabledManager>();
            oTemplateEnabledManager.setEnabled(true);
        }
    }

    /// <summary>
    /// 指定したソートボタンを押せなくする
    /// </summary>
    /// <param name="index">Index.</param>
    void initSortToggleDisable(int index)
    {
        // Indexes outside 0 to SortTypeNum - 1 are ignored silently, so a disable call never
        // throws on a bad index.
        if (index < 0 || MainMenuScript.SortTypeNum <= index)
        {
            return;
        }

        GameObject sortButtonObject = sortWindowButton[index];
        UIButtonMessage message = sortButtonObject.GetComponent<UIButtonMessage>();
        Behaviour compo = message;
        compo.enabled = false;
        ItemTemplateEnabledManager oTemplateEnabledManager = sortButtonObject.GetComponent<ItemTemplateEnabledManager>();
        oTemplateEnabledManager.setEnabled(false);
    }

    /// <summary>
    /// 武器用のフィルタを用意する
    /// </summary>
    public void setWeaponFilter()
    {

        // The list starts with -1, the "all" entry, followed in ascending order by each kind from
        // 0 to 98 that appears in UnitWeaponData; kind 99 is never added as a number.
        List<int> weaponKindList = new List<int>();

        // すべてを最初に追加する
        weaponKindList.Add(-1);

        const int defaultStartType = 0;
        bool minusStartFlag = true;
        for (int i = defaultStartType; i <= 99; i++)
        {
            // 未所示武器の場合
            if (i == 99)
            {
                // -1が含まれていない場合
                if (!weaponKindList.Contains(-1))
                {
                    // 入れる
                    weaponKindList.Add(-1);
                }
            }
            else
            {
                bool existsFlag = false;

                // Each kind scans the whole weapon table until its first match, so the cost grows
                // with 99 times the table size.
                foreach (KeyValuePair<int, m_unit_weapon> pair in MasterData.UnitWeaponData)
                {
                    if (pair.Value.Kind == i)
                    {
                        existsFlag = true;
                        break;
                    }
                }

                if (existsFlag)
                {
                    if (!weaponKindList.Contains(i))
                        weaponKindList.Add(i);
                }
            }
        }

        if (!minusStartFlag)
        {
            for (int i = 0; i < defaultStartType; i++)
            {
                bool existsFlag = false;

                foreach (KeyValuePair<int, m_unit_weapon> pair in MasterData.UnitWeaponData)
                {
                    if (pair.Value.Kind == i)
                    {
                        existsFlag = true;
                        break;
                    }
                }

                if (existsFlag)
                {
                    weaponKindList.Add(i);
                }
            }
        }


        // The hidden template is cloned once per kind into ArmsIconList; both paths under
        // weaponFilterObject must exist.
        GameObject templateWeaponKindObject = weaponFilterObject.transform.Find("ArmSelect/ArmsIconTemplate").gameObject;
        GameObject weaponKindMemberPanelObject = weaponFilterObject.transform.Find("ArmSelect/ArmsIconList").gameObject;

        GameObject beforeObject = null;
        GameObject firstObject = null;

        int maxCountNum = weaponKindList.Count;
        for (int i = 0; i < maxCountNum; i++)
        {
            int kind = weaponKindList[i];
            string spriteName;

            Color spriteColor = Color.white;
            // The -1 entry uses the Menu_ArmsIcon_99 sprite tinted orange (1, 0.35, 0); other
            // kinds use two-digit names, so kind 5 gives "Menu_ArmsIcon_05".
            if (kind == -1)
            {
                spriteName = "Menu_ArmsIcon_99";
                spriteColor = new Color(1.0f, 0.35f, 0.0f);
            }
            else
            {
                spriteName = string.Format("Menu_ArmsIcon_{0:00}", kind);
            }
            GameObject templateWeapon = GameObject.Instantiate(templateWeaponKindObject) as GameObject;



            templateWeapon.transform.parent = weaponKindMemberPanelObject.transform;
            templateWeapon.name = "CategoryIcon" + i;
            // Icons are spaced evenly: with an interval of 100, the icon at index 3 sits at x 300.
            templateWeapon.transform.localPosition = new Vector3(MainMenuScript.FilterSortWeaponInterval * i, 0, 0);
            templateWeapon.transform.localScale = templateWeaponKindObject.transform.localScale;
            templateWeapon.GetComponent<UISprite>().spriteName = spriteName;
            templateWeapon.GetComponent<UISprite>().color = spriteColor;

            templateWeapon.SetActive(true);


            // Each icon is linked to the previous one, and the last links back to the first, so
            // the chain is circular; with only the -1 entry, that icon is its own neighbour on
            // both sides.
            if (beforeObject != null)
            {
                templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>().BeforeChain = beforeObject.GetComponent<FilterSortWeaponCategoryDaisyChain>();
                beforeObject.GetComponent<FilterSortWeaponCategoryDaisyChain>().NextChain = templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>();
            }
            if (firstObject == null)
            {
                firstObject = templateWeapon ;
                FilterSortWeaponCategoryDaisyChain.StartChain = templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>();
                FilterSortWeaponCategoryDaisyChain.DraggablePanelObject = weaponFilterObject.transform.Find("ArmSelect").gameObject;
            }

            if (i == maxCountNum - 1)
            {
                firstObject.GetComponent<FilterSortWeaponCategoryDaisyChain>().BeforeChain = templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>();
                templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>().NextChain = firstObject.GetComponent<FilterSortWeaponCategoryDaisyChain>();
            }

            beforeObject = templateWeapon;

            templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>().WeaponCategory = kind;
            templateWeapon.GetComponent<FilterSortWeaponCategoryDaisyChain>().FilterCategory = FilterSortWeaponCategoryDaisyChain.Category.Weapon;

            // The -1 entry is at index 0 and x 0, so the panel and its clip centre start over the
            // "all" icon.
            if (kind == -1)
            {
                // 現在の位置を-1にする
                GameObject sortCategoryPanelObject = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
                UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
                Vector3 localPos = sortCategoryPanelObject.transform.localPosition;
                Vector4 clipPos = panel.clipRange;

                sortCategoryPanelObject.transform.localPosition = new Vector3(-(templateWeapon.transform.localPosition.x), localPos.y, localPos.z);
                panel.clipRange = new Vector4(templateWeapon.transform.localPosition.x, clipPos.y, clipPos.z, clipPos.w);
            }
            else
            {
                // 絵柄の色を白に戻す
                templateWeapon.GetComponent<UISprite>().color = Color.white;
            }
        }

    }

    /// <summary>
    /// アビリティ用にフィルタを用意する
    /// </summary>
    public void setJobSkillFilter()
    {
        // Builds the ability list like the weapon list: -1 for "ALL" first, then ids 0 to 198 that
        // have a level-1 entry in UnitJobSkillData, skipping every id named as a ChangeSkillId.
        List<int> jobSkillKindList = new List<int>();

        // すべてを最初に追加する
        jobSkillKindList.Add(-1);

        const int defaultStartType = 0;
        bool minusStartFlag = true;

        // Collects the ChangeSkillId values without duplicates, so abilities that appear only as
        // change targets are left out of the carousel.
        List<int> changeSkillIdList = new List<int>();
        foreach (KeyValuePair<int, m_unit_job_skill_change> pair in MasterData.UnitJobSkillChangeData)
        {
            if (!changeSkillIdList.Contains(pair.Value.ChangeSkillId))
            {
                changeSkillIdList.Add(pair.Value.ChangeSkillId);
            }
        }

        for (int i = defaultStartType; i <= 199; i++)
        {
            // 特殊要素の場合
            if (i == 199)
            {
                // -1が含まれていない場合
                if (!jobSkillKindList.Contains(-1))
                {
                    // 入れる
                    jobSkillKindList.Add(-1);
                }
            }
            else
            {
                // 変化するアビリティのIDならフィルターにかけない
                if (changeSkillIdList.Contains(i))
                {
                    continue;
                }

                bool existsFlag = false;

                foreach (KeyValuePair<int, m_unit_job_skill> pair in MasterData.UnitJobSkillData)
                {
                    if (pair.Value.Id == i
                     && pair.Value.SkillLv == 1)
                    {
                        existsFlag = true;
                        break;
                    }
                }

                if (existsFlag)
                {
                    if (!jobSkillKindList.Contains(i)) jobSkillKindList.Add(i);
                }
            }
        }

        if (!minusStartFlag)
        {
            for (int i = 0; i < defaultStartType; i++)
            {
                bool existsFlag = false;

                foreach (KeyValuePair<int, m_unit_job_skill> pair in MasterData.UnitJobSkillData)
                {
                    if (pair.Value.Id == i
                        && pair.Value.SkillLv == 1)
                    {
                        existsFlag = true;
                        break;
                    }
                }

                if (existsFlag)
                {
                    jobSkillKindList.Add(i);
                }
            }
        }

        GameObject templateJobSkillObject =
            jobSkillFilterObject.transform.Find("JobSkillSelect/JobSkillTemplate").gameObject;
        GameObject jobSkillMemberPanelObject =
            jobSkillFilterObject.transform.Find("JobSkillSelect/JobSkillList").gameObject;

        GameObject beforeObject = null;
        GameObject firstObject = null;

        int maxCountNum = jobSkillKindList.Count;
        for (int i = 0; i < maxCountNum; ++i)
        {
            int kind = jobSkillKindList[i];
            string jobSkillName;

            Color spriteColor = Color.white;
            if (kind == -1)
            {
                jobSkillName = "ALL";
                spriteColor = new Color(1.0f, 0.35f, 0.0f);
            }
            else
            {
                // The label comes from UnitJobSkillData looked up by the id as key, so this relies
                // on that dictionary's key matching the Id field tested above.
                jobSkillName = MasterData.UnitJobSkillData[kind].Name;
            }

            GameObject templateJobSkill = GameObject.Instantiate(templateJobSkillObject) as GameObject;

            templateJobSkill.transform.parent = jobSkillMemberPanelObject.transform;
            templateJobSkill.name = "CategoryIcon" + i;
            templateJobSkill.transform.localPosition = new Vector3(MainMenuScript.FilterSortJobSkillInterval * i, 0, 0);
            templateJobSkill.transform.localScale = templateJobSkillObject.transform.localScale;
            templateJobSkill.GetComponent<AutoScaleLabel>().setString(jobSkillName);
            // Entries are labels rather than sprites, so the orange tint for "ALL" goes on the
            // UILabel colour.
            templateJobSkill.GetComponent<UILabel>().color = spriteColor;

            templateJobSkill.SetActive(true);

            if (beforeObject != null)
            {
                templateJobSkill.GetComponent<JobSkillFilterDaisyChain>().BeforeChain = beforeObject.GetComponent<JobSkillFilterDaisyChain>();
                beforeObject.GetComponent<JobSkillFilterDaisyChain>().NextChain = templateJobSkill.GetComponent<JobSkillFilterDaisyChain>();
            }
            if (firstObject == null)
            {
                firstObject = templateJobSkill;
                JobSkillFilterDaisyChain.StartChain = templateJobSkill.GetComponent<JobSkillFilterDaisyChain>();
                JobSkillFilterDaisyChain.DraggablePanelObject =
                    jobSkillFilterObject.transform.Find("JobSkillSelect").gameObject;
            }

            if (i == maxCountNum - 1)
            {
                firstObject.GetComponent<JobSkillFilterDaisyChain>().BeforeChain = templateJobSkill.GetComponent<JobSkillFilterDaisyChain>();
                templateJobSkill.GetComponent<JobSkillFilterDaisyChain>().NextChain = firstObject.GetComponent<JobSkillFilterDaisyChain>();
            }

            beforeObject = templateJobSkill;

            templateJobSkill.GetComponent<JobSkillFilterDaisyChain>().JobSkillId = kind;

            if (kind == -1)
            {
                // 現在の位置を-1にする
                GameObject sortCategoryPanelObject = JobSkillFilterDaisyChain.DraggablePanelObject;
                UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
                Vector3 localPos = sortCategoryPanelObject.transform.localPosition;
                Vector4 clipPos = panel.clipRange;

                sortCategoryPanelObject.transform.localPosition = new Vector3(-(templateJobSkill.transform.localPosition.x), localPos.y, localPos.z);
                panel.clipRange = new Vector4(templateJobSkill.transform.localPosition.x, clipPos.y, clipPos.z, clipPos.w);
            }

            // The collider width is divided by the label's x scale so its width after scaling
            // stays 96; for example, a scale of 24 gives a local width of 4, while the height of
            // 1.3 stays local.
            float boxColliderDefaultWidth = 96f;
            float boxColliderDefaultHeight = 1.3f;
            float boxColliderWidth = boxColliderDefaultWidth / templateJobSkill.transform.localScale.x;
            templateJobSkill.GetComponent<BoxCollider>().size =
                new Vector3(boxColliderWidth, boxColliderDefaultHeight, 1.0f);
        }
    }

    /// <summary>
    /// メモリア&通常装備の詳細画面を表示する
    /// </summary>
    /// <param name="target_item">表示するアイテム</param>
    /// <param name="target_obj">ground、itemStockのItemTemplateオブジェクト</param>
    /// <param name="disp_favorite">表示するかどうか</param>
    /// <param name="check_owner">持ち主がいるか表示するか</param>
    /// <param name="disp_use">装備のボタンを表示するかどうか</param>
    /// <param name="disp_remove">解除のボタンを表示するかどうか</param>
    /// <returns></returns>
    public bool dispItemDetailWindow(u_item target_item, GameObject target_obj = null, bool disp_favorite = true, bool check_owner=true, bool disp_use=true, bool disp_remove=false)
    {
        // Refused while a body change is pending or a detail is already shown. Any earlier sheet
        // is destroyed before a new copy is placed under itemDetail at z -1550.
        if (!bodySceneChangeFlag && !itemDetail.activeSelf)
        {
            // すでに存在する場合は破棄してから生成する
            if (null != itemDetailObject)
            {
                UnityEngine.Object.Destroy(itemDetailObject.gameObject);
                itemDetailObject = null;
            }

            // シートを生成
            itemDetailObject = GameObject.Instantiate(itemDetailPrefab) as DetailItemData;
            itemDetailObject.transform.parent = itemDetail.transform;
            itemDetailObject.transform.localPosition = new Vector3(0, 0, -1550);
            itemDetailObject.transform.localScale = Vector3.one;

            // Shown with no action buttons; disp_favorite and target_obj are passed on, and the
            // other flag arguments are fixed here.
            itemDetailObject.dispDetailData(target_item, disp_favorite, target_obj, DetailItemData.ButtonType.None, "", "", false, false, true);

            itemDetail.transform.localPosition = Vector3.zero;
            itemDetail.SetActive(true);

            return true;
        }
        return false;
    }

    /// <summary>
    /// 戦闘アイテム所持数の詳細画面を表示する
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="id">Identifier.</param>
    public void dispDetailWindow(Define.eItemType type, int id)
    {
        // Weapon, ability and material ids are wrapped in a new u_item with Id "-999", Uid 0, Exp
        // 0 and level 1. A weapon gets Kind 0 and its stats copied from UnitWeaponData; an ability
        // gets Kind 2 and a material Kind 3.
        bool is_opened = true;
        switch (type)
        {
            case Define.eItemType.weapon:
            case Define.eItemType.ability:
            case Define.eItemType.material:
                u_item item = new u_item();
                item.Id = "-999";
                item.Uid = 0;
                item.Iid = id;
                item.Exp = 0;
                item.Lv = 1;
                if (type == Define.eItemType.weapon)
                {
                    item.Kind = 0;
                    m_unit_weapon weapon = MasterData.UnitWeaponData[id];
                    item.Kind = 0;
                    item.Hp = weapon.Hp;
                    item.Str = weapon.Str;
                    item.Int = weapon.Int;
                    item.Agi = weapon.Agi;
                    item.Luk = weapon.Luk;
                    item.Def = weapon.Def;
                    item.Mdef = weapon.Mdef;
                }
                else if (type == Define.eItemType.ability)
                {
                    item.Kind = 2;
                }
                else if (type == Define.eItemType.material)
                {
                    item.Kind = 3;
                }
                // Opens with favourite, owner, use and remove all off; the sound plays only when
                // the window really opened.
                is_opened = this.dispItemDetailWindow(item, null, false, false, false, false);
                if (is_opened)
                {
                    SoundDrv.PlaySe("se1001");
                }
                break;

            case Define.eItemType.stock:
                SoundDrv.PlaySe("se1001");
                // Stock ids are wrapped in a u_stock with a count of 1 and shown through the stock
                // overload.
                u_stock stock = new u_stock();
                stock.Id = "-999";
                stock.Iid = id;
                stock.Num = 1;

                is_opened = this.dispItemDetailWindow(stock);
                if (is_opened)
                {
                    SoundDrv.PlaySe("se1001");
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 戦闘アイテム所持数の詳細画面を表示する
    /// </summary>
    /// <param name="target_item">表示するアイテム</param>
    /// <returns></returns>
    public bool dispItemDetailWindow(u_stock target_item)
    {
        // Same guards and replacement as the u_item overload, but the sheet is named "Detail" and
        // filled from the stock record.
        if (!bodySceneChangeFlag && !itemDetail.activeSelf)
        {
            // すでに存在する場合は破棄してから生成する
            if (null != itemDetailObject)
            {
                UnityEngine.Object.Destroy(itemDetailObject.gameObject);
                itemDetailObject = null;
            }

            // シートを生成
            itemDetailObject = GameObject.Instantiate(itemDetailPrefab) as DetailItemData;
            itemDetailObject.transform.parent = itemDetail.transform;
            itemDetailObject.name = "Detail";
            itemDetailObject.transform.localPosition = new Vector3(0, 0, -1550);
            itemDetailObject.transform.localScale = Vector3.one;

            itemDetailObject.dispDetailData(target_item);

            itemDetail.transform.localPosition = Vector3.zero;
            itemDetail.SetActive(true);

            return true;
        }
        return false;
    }

    /// <summary>
    /// ディテールウィンドウを非表示にする
    /// </summary>
    void closeItemDetailWindow()
    {
        SoundDrv.PlaySe("se1001");
        itemDetail.SetActive(false);
    }

    /// <summary>
    /// ディテールウィンドウを非表示にする。(SEなし)
    /// </summary>
    void closeItemDetailWindow_NoSE()
    {
        itemDetail.SetActive(false);
    }

    /// <summary>
    /// メモリア/通常装備/アビリティ/つよさアップアイテムの詳細画面を重ね合わせて表示する
    /// </summary>
    /// <param name="type">アイテムタイプ</param>
    /// <param name="id">アイテムID</param>
    public void dispItemDetailOverlayWindow(Define.eItemType type, int id)
    {
        // Unlike the item detail, this opens even when the overlay is already shown, destroying
        // the previous sheet. The new sheet goes under itemDetailOverlay at z -1850.
        if (!bodySceneChangeFlag)
        {
            // すでに存在する場合は破棄してから生成する
            if (null != itemDetailOverlayObject)
            {
                UnityEngine.Object.Destroy(itemDetailOverlayObject.gameObject);
                itemDetailOverlayObject = null;
            }

            // シートを生成
            itemDetailOverlayObject = GameObject.Instantiate(itemDetailPrefab) as DetailItemData;
            itemDetailOverlayObject.transform.parent = itemDetailOverlay.transform;
            itemDetailOverlayObject.name = "Detail";
            itemDetailOverlayObject.transform.localPosition = new Vector3(0, 0, -1850);
            itemDetailOverlayObject.transform.localScale = Vector3.one;

            itemDetailOverlayObject.dispDetailData(type, id, 0, DetailItemData.ButtonType.None, "", "", true, true);

            itemDetailOverlay.transform.localPosition = Vector3.zero;
            itemDetailOverlay.SetActive(true);
        }
    }

    /// <summary>
    /// メモリア/通常装備/アビリティ/つよさアップアイテムの詳細画面の重ね合わせ版を非表示にする
    /// </summary>
    void closeItemDetailOverlayWindow()
    {
        SoundDrv.PlaySe("se1001");
        itemDetailOverlay.SetActive(false);
    }

    /// <summary>
    /// メモリア/通常装備/アビリティ/つよさアップアイテムの詳細画面の重ね合わせ版を非表示にする(SEなし)
    /// </summary>
    void closeItemDetailOverlayWindow_NoSE()
    {
        itemDetailOverlay.SetActive(false);
    }

	/// <summary>
	/// 全体のメニュー大項目のタップを無効化する入力マスクを表示する
	/// (通常のメニュータップ命令は、戻り値で親ビュー部分に返していくため、
	///  これを入れる対象のボタンは、親ビューに対して直下に置かないと、うまく機能しない)
	/// </summary>
	public void dispMenuInputMask()
	{
		// Reset to the origin before being shown, in case the mask was moved elsewhere in the
		// layout.
		inputMask.transform.localPosition = Vector3.zero;
		inputMask.SetActive (true);
	}

	private void defaultCloseMenuInputMask()
	{
		closeMenuInputMask ();
	}

	/// <summary>
	/// 全体のメニュータップ無効化マスクを解除する
	/// </summary>
	public void closeMenuInputMask()
	{
		inputMask.SetActive (false);
	}

	/// <summary>
	/// 全体のメニュー大項目のタップを無効化と見えなくする入力マスクを表示する
	/// (通常のメニュータップ命令は、戻り値で親ビュー部分に返していくため、
	///  これを入れる対象のボタンは、親ビューに対して直下に置かないと、うまく機能しない)
	/// </summary>
	public void dispMenuInputMaskAlpha()
	{
		// Reset to the origin before being shown; changeBodyMenu calls this on every accepted
		// change.
		inputMaskAlpha.transform.localPosition = Vector3.zero;
		inputMaskAlpha.SetActive (true);
	}

	/// <summary>
	/// 消えた状態の入力マスクを解除する
	/// </summary>
	private void defaultCloseMenuInputMaskAlpha()
	{
		closeMenuInputMaskAlpha ();
	}

	/// <summary>
	/// 消えた状態の入力マスクを解除する
	/// </summary>
	public void closeMenuInputMaskAlpha()
	{
		inputMaskAlpha.SetActive (false);
	}
    /// <summary>
    /// イラストの拡大表示を開く
    /// </summary>
    /// <param name="base_illust"></param>
    public void dispIllustPreview(UISprite base_illust)
    {
		// Ignored while a preview is already open. The mask fades from 0 to 1 and the sprite grows
		// from 470 to 600 over 0.1 seconds, and the finish callbacks set those final values
		// exactly.
		if (!this.illustPreviewing)
		{
			this.illustPreviewing = true;
			this.illustPreviewObject.transform.localPosition = Vector3.zero;
			this.illustPreviewMask.alpha = 0f;
			this.illustPreview.transform.localScale = new Vector3(470f, 470f, 1f);
			this.illustPreview.transform.GetComponent<UISprite>().atlas = base_illust.atlas;
			this.illustPreview.transform.GetComponent<UISprite>().spriteName = base_illust.spriteName;

			TweenAlpha tAlpha = TweenAlpha.Begin(this.illustPreviewMask.gameObject, 0.1f, 1f);
			tAlpha.eventReceiver = gameObject;
			tAlpha.callWhenFinished = "finishIllustPreviewAnimAlpha";

			TweenScale tScale = TweenScale.Begin(this.illustPreview.gameObject, 0.1f, new Vector3(600f, 600f, 1f));
			tScale.eventReceiver = gameObject;
			tScale.callWhenFinished = "finishIllustPreviewAnimScale";

			this.illustPreviewObject.SetActive(true);
		}
    }

	void finishIllustPreviewAnimAlpha()
	{
		// Snaps the mask to fully opaque after the fade-in tween ends.
		this.illustPreviewMask.alpha = 1f;
	}

	void finishIllustPreviewAnimScale()
	{
		// Snaps the preview to its full 600 by 600 size after the grow tween ends.
		this.illustPreview.transform.localScale = new Vector3(600f, 600f, 1f);
	}

	/// <summary>
	/// 拡大画像表示を強制的に閉じる
	/// 親ビューのelseで判定取りをしているためスキップが必要になる
	/// </summary>
	private void closeIllustAnimation()
	{
		// The flag is cleared at once so Escape and dispIllustPreview see the preview as closed.
		// The mask fades to 0 and the sprite shrinks back to 470, and closeIllustPreview
		// deactivates the object when the fade ends.
		if (this.illustPreviewing)
        {
			this.illustPreviewing = false;

            TweenAlpha tAlpha = TweenAlpha.Begin(this.illustPreviewMask.gameObject, 0.1f, 0f);
            tAlpha.eventReceiver = gameObject;
            tAlpha.callWhenFinished = "closeIllustPreview";

            TweenScale tScale = TweenScale.Begin(this.illustPreview.gameObject, 0.1f, new Vector3(470f, 470f, 1f));
        }
	}

	private void closeIllustPreview()
	{
        // Called directly in Awake and as the end-of-fade callback from closeIllustAnimation.
        this.illustPreviewObject.SetActive(false);
	}

	/// <summary>
	/// 待機状態画面を切り替える最終地点(呼び出す前に適切な余りの切り替えをすること)
	/// </summary>
	public void changeBodyMenu(	string scene_name, GameObject event_receiver, string event_method, object arg_object,
								bool reset_return, bool push_return,
								bool skip_anim_out = false, bool skip_anim_in = false)
	{
		// Ignored while another change is pending. Otherwise the request is stored for LateUpdate
		// and the scene is looked up in the cache by name. For an uncached scene the additive load
		// starts after the slide-out, at once when nothing is shown, or immediately when
		// skip_anim_out is true.
		if(!bodySceneChangeFlag)
        {
			// 初期化
			bodySceneChangeFlag = true;
		    asyncChangeTempSceneName = scene_name;
		    asyncChangeEventReceiver = event_receiver;
		    asyncChangeEventMethod = event_method;
		    asyncChangeEventArgument = arg_object;
		    asyncChangeEventResetReturn = reset_return;
		    asyncChangeEventPushReturn = push_return;
		    bodyMenuAnimSkipOut = skip_anim_out;
		    bodyMenuAnimSkipIn = skip_anim_in;

		    // キャッシュされたかチェック
		    bool isCached = false;
		    foreach (string scene in loadedBodyScene.Keys)
		    {
		        if (scene == scene_name)
		        {
		            isCached = true;
		            break;
		        }
		    }

		    // キャッシュされてるか否かで読み込みのフラグを変える
		    if (isCached)
		    {
		        bodyMenuAsyncOperation = null;
		        bodyMenuAsyncLoadFlag = false;
		    }
		    else
		    {
		        bodyMenuAsyncLoadFlag = true;
		    }

		    // アニメーションと合わせる
		    asyncChangeAnimationFinishChecker = false;
		    // Slide-out resets the anchor offset to 0 and tweens a helper object to -1.5 with
		    // EaseIn over BodyMenuTransAnimDuration; LateUpdate copies the x, and
		    // finishBodyOutAnimation starts the load.
		    if (!bodyMenuAnimSkipOut)
		    {
		        if(activeBodySceneObject != null)
                {
                    try
    		        {
    		            asyncChangeAnimationAnchor = activeBodySceneObject.transform.GetComponentInChildren<UIAnchor>();
    		            asyncChangeAnimationAnchor.relativeOffset = Vector2.zero;

    		            asyncChangeAnimationObject = new GameObject("anim_object");
    		            asyncChangeAnimationObject.transform.localPosition = Vector3.zero;
    		            asyncChangeAnimationObject.transform.localScale = Vector3.one;

    		            TweenPosition tween = TweenPosition.Begin(asyncChangeAnimationObject, MainMenuScript.BodyMenuTransAnimDuration, new Vector3(-1.5f, 0, 0));
    		            tween.method = UITweener.Method.EaseIn;
    		            tween.eventReceiver = gameObject;
    		            tween.callWhenFinished = "finishBodyOutAnimation";
    		        }
    		        catch (Exception e)
    		        {
    		            // If the slide-out cannot be set up, for example with no UIAnchor in the
    		            // scene, the animation is marked finished and any pending load starts at
    		            // once.
    		            asyncChangeAnimationFinishChecker = true;
    		            if (asyncChangeAnimationObject != null)
    		            {
    		                Destroy(asyncChangeAnimationObject);
    		                asyncChangeAnimationObject = null;
    		            }

    		            if (bodyMenuAsyncLoadFlag)
    		            {
    		                Utility.Log("未ロード読み込み開始:" + scene_name);
    		                bodyMenuAsyncOperation = Application.LoadLevelAdditiveAsync(scene_name);
    		                bodyMenuAsyncOperation.allowSceneActivation = false;
    		            }

    		            Utility.Log(e);
    		        }
                }
                else
                {
                    // With no scene on screen there is nothing to slide out, so the load starts at
                    // once.
                    asyncChangeAnimationFinishChecker = true;
                    if (bodyMenuAsyncLoadFlag)
                    {
                        Utility.Log("未ロード読み込み開始:" + scene_name);
                        bodyMenuAsyncOperation = Application.LoadLevelAdditiveAsync(scene_name);
                        bodyMenuAsyncOperation.allowSceneActivation = false;
                    }
                }
		    }
		    else
		    {
		        finishBodyOutAnimation();
		    }

		    // The transparent mask blocks taps from now until finishBodyInAnimation or the error
		    // path removes it.
		    dispMenuInputMaskAlpha();

	    }
	}

	private void finishBodyInAnimation()
	{
	    // Clears the pending-animation state and the anchor offset so the scene rests in place,
	    // then lifts the input mask from the change.
	    asyncChangeAnimationFinishChecker = true;
	    if (asyncChangeAnimationObject != null)
	    {
			asyncChangeAnimationAnchor.relativeOffset = new Vector2(0,0);
	        Destroy(asyncChangeAnimationObject);
	        asyncChangeAnimationObject = null;
	    }

	    closeMenuInputMaskAlpha();
	}

	private void finishBodyOutAnimation()
	{
	    // With a cached scene no load starts and the operation stays null, so LateUpdate swaps the
	    // cached object on its next pass.
	    asyncChangeAnimationFinishChecker = true;
	    if (asyncChangeAnimationObject != null)
	    {
	        Destroy(asyncChangeAnimationObject);
	        asyncChangeAnimationObject = null;
	    }

	    if (bodyMenuAsyncLoadFlag)
	    {
	        Utility.Log("未ロード読み込み開始:" + asyncChangeTempSceneName);
	        bodyMenuAsyncOperation = Application.LoadLevelAdditiveAsync(asyncChangeTempSceneName);
	        bodyMenuAsyncOperation.allowSceneActivation = false;
	    }
	}

    /// <summary>
    /// ソート/絞り込みウィンドウのカテゴリアニメーション終了
    /// </summary>
    void finishFilterSortCategoryAnim()
    {
        // Ends the weapon snap: removes the helper, places the panel at the stored target and
        // updates both list tab icons, using Menu_ArmsIcon_99 for -1. It then resets the saved
        // scroll and rebuilds the list only if the filter is still shown.
        if (filterSortAnimationObject != null)
        {
            Destroy(filterSortAnimationObject);
            filterSortAnimationObject = null;
            filterSortWeaponPressed = false;

            GameObject sortCategoryPanelObject = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
            UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
            Vector3 localPos = sortCategoryPanelObject.transform.localPosition;
            Vector4 clipPos = panel.clipRange;

            sortCategoryPanelObject.transform.localPosition = new Vector3(-(filterSortAnimatonMagnitude), localPos.y, localPos.z);
            panel.clipRange = new Vector4(filterSortAnimatonMagnitude, clipPos.y, clipPos.z, clipPos.w);

            // 表示を切り替える
            int weaponFilterIndex = MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].weapon;

            string spriteName;
            if (weaponFilterIndex == -1)
            {
                spriteName = "Menu_ArmsIcon_99";
            }
            else
            {
                spriteName = string.Format("Menu_ArmsIcon_{0:00}", weaponFilterIndex);
            }

            listTabArmsIcon.spriteName = spriteName;
            listTab2ArmsIcon.spriteName = spriteName;

            //初めから表示してあげると良さそう
            ItemListScriptOffline.itemListOffline.dragSetting.saveScroll(
                "catalog" + (int)ItemListScriptOffline.itemListOffline.CatalogCategory, 0);
            if (weaponFilterObject.activeSelf)
            {
                ItemListScriptOffline.itemListOffline.updateListData();
            }
        }
    }

    /// <summary>
    /// ソート/絞り込みウィンドウのカテゴリアニメーション終了
    /// </summary>
    void finishFilterSortCategoryAnim_JobSkill()
    {
        // Ends the ability snap in the same way, showing "ALL" for -1 or the ability name from
        // UnitJobSkillData in jobSkillFilterName.
        if (filterSortAnimationObject_JobSkill != null)
        {
            Destroy(filterSortAnimationObject_JobSkill);
            filterSortAnimationObject_JobSkill = null;
            filterSortJobSkillPressed = false;

            GameObject sortCategoryPanelObject = JobSkillFilterDaisyChain.DraggablePanelObject;
            UIPanel panel = sortCategoryPanelObject.GetComponent<UIPanel>();
            Vector3 localPos = sortCategoryPanelObject.transform.localPosition;
            Vector4 clipPos = panel.clipRange;

            sortCategoryPanelObject.transform.localPosition = new Vector3(-(filterSortAnimatonMagnitude_JobSkill), localPos.y, localPos.z);
            panel.clipRange = new Vector4(filterSortAnimatonMagnitude_JobSkill, clipPos.y, clipPos.z, clipPos.w);

            // 表示を切り替える
            int jobSkillFilterIndex = MenuCommon.Sort.FilterSortSetting[(int)ItemListScriptOffline.itemListOffline.CatalogCategory].jobskill;

            string sprName;
            if (jobSkillFilterIndex == -1)
            {
                sprName = "ALL";
            }
            else
            {
                sprName = MasterData.UnitJobSkillData[jobSkillFilterIndex].Name;
            }

            jobSkillFilterName.setString(sprName);

            //初めから表示してあげると良さそう
            ItemListScriptOffline.itemListOffline.dragSetting.saveScroll(
                "catalog" + (int)ItemListScriptOffline.itemListOffline.CatalogCategory, 0);
            if (jobSkillFilterObject.activeSelf)
            {
                ItemListScriptOffline.itemListOffline.updateListData();
            }
        }
    }

    /// <summary>
    /// 所持数表示を更新する
    /// </summary>
    /// <param name="molecular">表示する所持数</param>
    public void updateDispNum(int molecular)
    {
        // Shows only the count; no denominator is written here.
        itemNumMole.text = molecular.ToString();
    }

    /// <summary>
    /// 図鑑用の取得数表示を更新する
    /// </summary>
    /// <param name="molecular">分子 所持数</param>
    /// <param name="denominator">分母 増殖合計数</param>
    public void updatePictDispNum(int molecular, int denominator)
    {
        // Writes the owned count and the total in one call so the two labels stay in step.
        pictNumMole.text = molecular.ToString();
        pictNumDenom.text = denominator.ToString();
    }

    public void updateMaterialWindow(string text)
    {
        // Passes the text to the scroll activity display without changing it.
        scrollActivity.updateActivityText(text);
    }

    /// <summary>
    /// サーチワードを初期化する
    /// </summary>
    private void initSearchText()
    {
        // Clearing the field and then running the usual validation also pushes the empty search
        // text to the item list.
        searchText.text = string.Empty;
        updateSearchText();
    }

    private void updateSearchText()
    {
        // Text with surrogate or combining characters, or with characters the font lacks, is
        // cleared and an OK dialog is shown. The text, cleared or not, is always passed to the
        // item list.
        bool isValueChange = true;
        if (Utility.CheckSurrogateOrCombiningCharacter(searchText.text))
        {
            isValueChange = false;
        }
        else if (!Utility.isIncludeFont(searchText))
        {
            isValueChange = false;
        }

        if (!isValueChange)
        {
            // 問題があったので初期化
            searchText.text = string.Empty;

            Utility.dispUtilityWindow(MenuCommon.WindowType.OK,
                                  "使用できない文字列が\n含まれています",
                                  Vector2.zero,
                                  null,
                                  null,
                                  "はい",
                                  null,
                                  null,
                                  "いいえ");
        }

        ItemListScriptOffline.itemListOffline.setSearchText(searchText.text);
    }

    /// <summary>
    /// MenntCommon全体の画面の設定をする
    /// </summary>
    /// <param name="ui"></param>
    public void setUI(MenuCommon.UI_OFFLINE ui)
    {
        // Each header object is active exactly when its flag bit is set, and the FilterSort bit
        // controls both the filter and order buttons. For example, Categorie | ReturnButton shows
        // the category, subcategory and back button and hides everything else.
        uiData = ui;

        categoryObject.SetActive((ui & MenuCommon.UI_OFFLINE.Categorie) == MenuCommon.UI_OFFLINE.Categorie);
        subCategoryObject.SetActive(categoryObject.activeSelf);

        menuBackButton.SetActive((ui & MenuCommon.UI_OFFLINE.ReturnButton) == MenuCommon.UI_OFFLINE.ReturnButton);
        dispItemNumObject.SetActive((ui & MenuCommon.UI_OFFLINE.DispNum) == MenuCommon.UI_OFFLINE.DispNum);
        scrollActivityObject.SetActive((ui & MenuCommon.UI_OFFLINE.ScrollActivity) == MenuCommon.UI_OFFLINE.ScrollActivity);

        scrollBarObject.SetActive((ui & MenuCommon.UI_OFFLINE.ScrollBar) == MenuCommon.UI_OFFLINE.ScrollBar);
        dispPictItemNumObject.SetActive((ui & MenuCommon.UI_OFFLINE.PictDispNum) == MenuCommon.UI_OFFLINE.PictDispNum);
        filterSortButtonObject.SetActive((ui & MenuCommon.UI_OFFLINE.FilterSort) == MenuCommon.UI_OFFLINE.FilterSort);
        listOrderButtonObject.SetActive((ui & MenuCommon.UI_OFFLINE.FilterSort) == MenuCommon.UI_OFFLINE.FilterSort);
        noItemObject.SetActive((ui & MenuCommon.UI_OFFLINE.NoItemText) == MenuCommon.UI_OFFLINE.NoItemText);

        listTabObject.SetActive((ui & MenuCommon.UI_OFFLINE.ListTab) == MenuCommon.UI_OFFLINE.ListTab);
        weaponFilterObject.SetActive((ui & MenuCommon.UI_OFFLINE.WeaponFilter) == MenuCommon.UI_OFFLINE.WeaponFilter);

        listTab2Object.SetActive((ui & MenuCommon.UI_OFFLINE.ListTab2) == MenuCommon.UI_OFFLINE.ListTab2);

        searchTextObject.SetActive((ui & MenuCommon.UI_OFFLINE.SearchBox) == MenuCommon.UI_OFFLINE.SearchBox);

        jobSkillFilterObject.SetActive((ui & MenuCommon.UI_OFFLINE.JobSkillFilter) == MenuCommon.UI_OFFLINE.JobSkillFilter);

		returnToTitleButton.SetActive((ui & MenuCommon.UI_OFFLINE.TitleButton) == MenuCommon.UI_OFFLINE.TitleButton);
    }

    /// <summary>
    /// MenntCommon全体の画面の設定を追加する
    /// </summary>
    /// <param name="ui"></param>
    public void addUI(MenuCommon.UI_OFFLINE ui)
    {
        // ORs the new bits into the stored flags and reapplies all of them, so parts that are
        // already shown stay shown.
        uiData = uiData | ui;
        setUI(uiData);
    }

    /// <summary>
    /// MenntCommon全体の画面の削除の設定を追加する
    /// </summary>
    /// <param name="ui"></param>
    public void removeUI(MenuCommon.UI_OFFLINE ui)
    {
        // Clears only the given bits from the stored flags and reapplies, leaving the other parts
        // as they were.
        uiData = uiData & ~ui;
        setUI(uiData);
    }

    /// <summary>
    /// スクロールバーの長さを決定する(自分がいるシーン情報のClippingSizeを用いる)
    /// </summary>
    /// <param name="setting">設定</param>
    public void setScrollBarLength(BodyCommonDraggableSetting setting)
    {
        // The track height is the clipping height minus 63, so a clip height of 600 gives 537. The
        // y position comes from the first true flag in order: detail -130, filter -190 with the
        // all row or -115 without it, equip -205, tab -60, otherwise 0.
        Vector3 localScale = scrollBarObject.transform.Find("Background").localScale;
        scrollBarObject.transform.Find("Background").localScale = new Vector3(localScale.x,
                                                                              setting.ClippingSize.y - 63f,
                                                                              localScale.z);
        if (setting.IsDetailDispFlag)
        {
            scrollBarObject.transform.localPosition = new Vector3(scrollBarObject.transform.localPosition.x,
                                                                  -130,
                                                                  scrollBarObject.transform.localPosition.z);
        }
        else if (setting.IsFilterlDispFlag)
        {
            if (setting.IsFilterlAllDispFlag)
            {
                scrollBarObject.transform.localPosition = new Vector3(scrollBarObject.transform.localPosition.x,
                                                                      -190,
                                                                      scrollBarObject.transform.localPosition.z);
            }
            else
            {
                scrollBarObject.transform.localPosition = new Vector3(scrollBarObject.transform.localPosition.x,
                                                                      -115,
                                                                      scrollBarObject.transform.localPosition.z);
            }
        }
        else if (setting.IsEquipDispFlag)
        {
            scrollBarObject.transform.localPosition = new Vector3(scrollBarObject.transform.localPosition.x,
                                                                  -205,
                                                                  scrollBarObject.transform.localPosition.z);
        }
        else if (setting.IsTabDispFlag)
        {
            scrollBarObject.transform.localPosition = new Vector3(scrollBarObject.transform.localPosition.x,
                                                                  -60,
                                                                  scrollBarObject.transform.localPosition.z);
        }
        else
        {
            scrollBarObject.transform.localPosition = new Vector3(scrollBarObject.transform.localPosition.x,
                                                                  0,
                                                                  scrollBarObject.transform.localPosition.z);
        }
    }

	/// <summary>
	/// Shows the same yes/no confirmation as Escape on the home screen, with the same handlers on
	/// this object.
	/// </summary>
	private void pushReturnTitleButton()
	{
		SoundDrv.PlaySe("se1001");
		Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO,
                                  MenuCommon.WindowTextDataDict[61],
                                  Vector2.zero,
                                  gameObject,
                                  "pushReturnToTitleButton",
                                  "はい",
                                  gameObject,
                                  "closeReturnToTitleWindow",
                                  "いいえ");
	}
}
