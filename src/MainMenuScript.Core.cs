/*
 * Builds and starts the main menu and drives changes of its body screen. The static constructor
 * passes each body scene name and its root script name to SeqList; Awake then publishes the
 * instance through static fields, makes the prefab-based parts, resets the statics left over from
 * an earlier menu scene and wires the scene's buttons. Start either skips to a resume or begins
 * the check sequence that ends in menuStart, which picks the priority screen through
 * changeBodyMenu. A body change keeps its arguments in statics across frames: a slide-out tween or
 * a direct call reaches finishBodyOutAnimation, which starts the additive load when the scene is
 * not cached. setUI shows or hides the frame parts from two flag sets, and the static accessors
 * read through the one mainMenuScript instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu's objects and state, its start (Awake/Start), the body-scene change and the
/// header parts that the other pieces of the class use.
/// </summary>
public partial class MainMenuScript : MonoBehaviour {

	//== ボディシーン名 → ルートクラス ==
	// The body screens are additive scenes loaded by name; each scene's root object carries its
	// script, which names the scene's root object after the scene.
	static readonly string[,] BodySceneRoots = {
		{ "Menu_Plate",			"Menu_PlateScript" },
		{ "Menu_Pict_Check",	"Menu_PictScript" },
		{ "Menu_NewPlate",		"Menu_NewPlate" },
		{ "Menu_Quest",			"Menu_QuestScript" },
		{ "Menu_Party",			"Menu_PartyScript" },
		{ "Menu_ItemList",		"Menu_ItemListScript" },
		{ "Menu_GuestSelect",	"Menu_GuestSelectScript" },
		{ "Menu_Gear",			"Menu_Gear" },
		{ "Menu_Mystic",		"Menu_Mystic" },
		{ "Menu_TransParam",	"Menu_TransParam" },
		{ "Menu_Shop",			"Shop_Main" },
		{ "Menu_Friend",		"Friend_Main" },
		{ "Menu_Others",		"Menu_OthersScript" },
		{ "Menu_DailyBonus",	"Menu_DailyBonusScript" },
		{ "Menu_FestaBonus",	"Menu_FestaBonusScript" },
		{ "Menu_CollaboReward",	"Menu_CollaboRewardScript" },
		{ "Menu_DailyQuest",	"Menu_DailyQuest" },
		{ "Menu_Yakata",		"Menu_Yakata" },
		{ "Menu_YakataQuest",	"Menu_YakataQuest" },
		{ "Menu_ExaBattlia",	"Menu_ExaBattlia" },
		{ "Menu_Endless",		"Menu_Endless" },
		{ "Menu_Multi",			"MultiPlayMenu.Menu_Multi" },
		{ "ChocoboEntrance",	"ChocoboEntrance" },
	};

	/// <summary>
	/// Runs once, before the type is first used, so every scene in BodySceneRoots is passed to
	/// SeqList.Entry before any menu code runs; a new body screen needs its own row here, with the
	/// scene name first and the root script name second.
	/// </summary>
	static MainMenuScript()
	{
		// GetLength(0) is the row count of the two-column table (23 rows here); column 0 is the
		// scene name and column 1 is its root script name.
		for( int i = 0; i < BodySceneRoots.GetLength(0); i++ ){
			SeqList.Entry( BodySceneRoots[i, 0], BodySceneRoots[i, 1] );
		}
	}

	//== エディタで設定するオブジェクト ==
	public GameObject mGeneralofMenu;
	/// <summary>
	/// Editor-wired scene objects; each is read either directly or through the static accessors
	/// below.
	/// </summary>
	public GameObject mMenuHeaderObject;
	public GameObject mCategoryObject;
	public GameObject mSubCategoryObject;
	public GameObject mScrollActivityObject;
	public GameObject mQuestTabObject;
	public GameObject mSelectThumbnailObject;
	public GameObject mQuestTextObject;
	public GameObject mEquipViewObject;
	public GameObject mPictCollectAllButtonObject;
	public GameObject mFooterObject;
	public GameObject mScrollBarObject;
	public GameObject mListTabObject;
	public GameObject mListTab2Object;
	public GameObject listTab3Object;
	public GameObject mPartyPresetTabObject;
	public GameObject mSellModeButtonObject;
	public GameObject mSellWindowObject;
	public GameObject mDeleteWindowObject;
	public GameObject mUtilityButtonObject;
	public GameObject mSelectMaterialObject;
	public GameObject mRemoveButtonObject;
	public GameObject mExtensionButtonObject;
	public GameObject mFilterSortButtonObject;
	public GameObject mListOrderButtonObject;
	public GameObject mMultiBackButton;
	public GameObject mMultiReadyButton;
	public GameObject mWeaponFilterObject;
	public GameObject mJobSkillFilterObject;
	public GameObject mReadMailWindow;
	public GameObject mSendMailWindow;
	public GameObject mQuestNextButtonObject;
	public GameObject mMenuBackButton;
	public GameObject mMenuBodyTL;
	public GameObject mMenuBodyBR;
	public GameObject mMenuBodyBR_Activity;
	public GameObject mMenuBodyBR_PremiumInfo;
	public GameObject mMenuBodyTL_DetailMask;
	public GameObject mMenuBodyTL_EquipMask;
	public GameObject mMenuBodyTL_FilterAllMask;
	public GameObject mMenuBodyTL_FilterMask;
	public GameObject mMenuBodyTL_TabMask;
	public GameObject mMenuWindowOK;
	public GameObject mMenuWindowYesNo;
	public GameObject mMenuWindowDetailOK;
	public GameObject mDispNumObject;
	public GameObject mDispPictNumObject;
	public GameObject mLabyrinthStoneObject;
	public GameObject mMenuHelpButton;
	public GameObject mPremiumInfoButton;
	public GameObject mPageChangeButtonObject;

	public GameObject searchTextObject;
	public GameObject changeNormalSupportButton;
	public GameObject guestReloadButtonObject;
	public GameObject userNameObject;
	public GameObject bodySceneCacheObject;
	public GameObject onMenuDeployManager;
	public GameObject safeareaTL;
	public GameObject safeareaBR;
	public GameObject bottomSafeAreaMask;
	public UILabel userTitle;
	public UISprite menuQuestBG;
	public UISprite menuQuestBGFilter;
	public UIPanel menuBGClipPanel;
	public MenuQuestBgClippingSetting menuBGClip;
	// Parts whose own objects are used; made in Awake from their prefabs.
	[NonSerialized] public MenuWindowManager windowManager;
	/// <summary>
	/// These parts are made from prefabs in Awake, so NonSerialized keeps Unity's serializer from
	/// storing or showing them in the inspector.
	/// </summary>
	[NonSerialized] public ChocoboDoor chocoboDoor;
	[NonSerialized] public GilQuestBuyWindow GilQuestBuyWindow;
	[NonSerialized] public GilQuestInfoManager GilQuestInfomationManager;
	[NonSerialized] public ItemUseWindow ItemUseWindowObject;
	[NonSerialized] public SimpleMemoriaDetailWindow simpleMemoriaDetailWindow;
	[NonSerialized] public ChocoboMissionWindow chocoboMissionWindow;
	[NonSerialized] public JobSkillTransCheckWindow jsTransCheckWindow;
	[NonSerialized] public PlusFusionMatWindow plusFusionMatWindow;
	public EventAnnounce announceObject;
	public MenuHelpView HelpView;
	public EditSupportWindow editSupportWindow;
	public RookieBonusConfirmWindow RookieBonusConfirmWindow;
	public QuickMenu QuickMenuObject;
	public ItemGetWindow itemGetWindow;
	public ScripShopWindow scripShopWindow;
	public CollectWindow collectWindow;
	public DailyNewsWindow dailyNewsWindow;
	public JobSkillOverlayWindow jsOverlayWindow;
	public DeployMenuScript deployMenu;
	public OriginalTabManager tabManager;
	public GameObject ItemDetailPrefab;
	public GameObject fusionEffectPrefab;
	public GameObject exFusionEffectPrefab;
	public GameObject alchemyEffectPrefab;
	public GameObject exAlchemyEffectPrefab;
	public UIScrollBar alphaScrollBar;

	//== 静的参照 ==
	public static MainMenuScript mainMenuScript;
	/// <summary>
	/// Set in Awake. changeBodyMenu uses it as the tween's event receiver, so
	/// finishBodyOutAnimation is called on this object.
	/// </summary>
	private static GameObject mainMenuScriptObject;
	public static GameObject MainMenuScriptObject { get { return mainMenuScriptObject; } }

	/// <summary>
	/// Every static accessor reads through mainMenuScript, which is only set in Awake; a static
	/// call made before that, or after the menu object is gone, fails with a
	/// NullReferenceException.
	/// </summary>
	static GameObject generalofMenu				{ get { return mainMenuScript.mGeneralofMenu; } }
	static GameObject menuHeaderObject			{ get { return mainMenuScript.mMenuHeaderObject; } }
	static GameObject categoryObject			{ get { return mainMenuScript.mCategoryObject; } }
	static GameObject subCategoryObject			{ get { return mainMenuScript.mSubCategoryObject; } }
	static GameObject scrollActivityObject		{ get { return mainMenuScript.mScrollActivityObject; } }
	static GameObject questTabObject			{ get { return mainMenuScript.mQuestTabObject; } }
	static GameObject selectThumbnailObject		{ get { return mainMenuScript.mSelectThumbnailObject; } }
	static GameObject questTextObject			{ get { return mainMenuScript.mQuestTextObject; } }
	static GameObject equipViewObject			{ get { return mainMenuScript.mEquipViewObject; } }
	static GameObject pictCollectAllButtonObject	{ get { return mainMenuScript.mPictCollectAllButtonObject; } }
	static GameObject footerObject				{ get { return mainMenuScript.mFooterObject; } }
	static GameObject scrollBarObject			{ get { return mainMenuScript.mScrollBarObject; } }
	static GameObject weaponFilterObject		{ get { return mainMenuScript.mWeaponFilterObject; } }
	static GameObject jobSkillFilterObject		{ get { return mainMenuScript.mJobSkillFilterObject; } }
	static GameObject readMailWindow			{ get { return mainMenuScript.mReadMailWindow; } }
	static GameObject sendMailWindow			{ get { return mainMenuScript.mSendMailWindow; } }
	static GameObject questNextButtonObject		{ get { return mainMenuScript.mQuestNextButtonObject; } }
	static GameObject menuBackButton			{ get { return mainMenuScript.mMenuBackButton; } }
	static GameObject sellWindowObject			{ get { return mainMenuScript.mSellWindowObject; } }
	public static GameObject FooterObject		{ get { return footerObject; } }
	public static GameObject ScrollBarObject	{ get { return scrollBarObject; } }
	public static GameObject ListTabObject		{ get { return mainMenuScript.mListTabObject; } }
	public static GameObject ListTab2Object		{ get { return mainMenuScript.mListTab2Object; } }
	public static GameObject PartyPresetTabObject	{ get { return mainMenuScript.mPartyPresetTabObject; } }
	public static GameObject SellModeButtonObject	{ get { return mainMenuScript.mSellModeButtonObject; } }
	public static GameObject SellWindowObject	{ get { return sellWindowObject; } }
	public static GameObject DeleteWindowObject	{ get { return mainMenuScript.mDeleteWindowObject; } }
	public static GameObject UtilityButtonObject	{ get { return mainMenuScript.mUtilityButtonObject; } }
	public static GameObject SelectMaterialObject	{ get { return mainMenuScript.mSelectMaterialObject; } }
	public static GameObject RemoveButtonObject	{ get { return mainMenuScript.mRemoveButtonObject; } }
	public static GameObject ExtensionButtonObject	{ get { return mainMenuScript.mExtensionButtonObject; } }
	public static GameObject FilterSortButtonObject	{ get { return mainMenuScript.mFilterSortButtonObject; } }
	public static GameObject ListOrderButtonObject	{ get { return mainMenuScript.mListOrderButtonObject; } }
	public static GameObject MultiBackButton	{ get { return mainMenuScript.mMultiBackButton; } }
	public static GameObject MultiReadyButton	{ get { return mainMenuScript.mMultiReadyButton; } }
	public static GameObject MenuBodyTL			{ get { return mainMenuScript.mMenuBodyTL; } }
	public static GameObject MenuBodyBR			{ get { return mainMenuScript.mMenuBodyBR; } }
	public static GameObject MenuBodyBR_Activity	{ get { return mainMenuScript.mMenuBodyBR_Activity; } }
	public static GameObject MenuBodyBR_PremiumInfo	{ get { return mainMenuScript.mMenuBodyBR_PremiumInfo; } }
	public static GameObject MenuBodyTL_DetailMask	{ get { return mainMenuScript.mMenuBodyTL_DetailMask; } }
	public static GameObject MenuBodyTL_EquipMask	{ get { return mainMenuScript.mMenuBodyTL_EquipMask; } }
	public static GameObject MenuBodyTL_FilterAllMask	{ get { return mainMenuScript.mMenuBodyTL_FilterAllMask; } }
	public static GameObject MenuBodyTL_FilterMask	{ get { return mainMenuScript.mMenuBodyTL_FilterMask; } }
	public static GameObject MenuBodyTL_TabMask	{ get { return mainMenuScript.mMenuBodyTL_TabMask; } }

	// Generic and detail windows by MenuCommon.WindowType / WindowDetailType.
	static Dictionary<int, GameObject> menuWindowList = new Dictionary<int, GameObject>();
	/// <summary>
	/// Keyed by (int)MenuCommon.WindowDetailType. Awake clears it and then adds the single OK
	/// entry.
	/// </summary>
	static Dictionary<int, GameObject> menuWindowDetailList = new Dictionary<int, GameObject>();
	static MenuCommon.WindowType menuWindowType;
	bool premiumCheckBoxState = false;
	// Party slot → the character shown in the header.
	static Dictionary<int, GameObject> headerCharacters = new Dictionary<int, GameObject>();

	//== 状態 ==
	public static int ExabattliaStatus = 0;
	public static int EndlessStatus = 0;
	public static int ChocoboStatus = 0;
	public static bool BeforeExabattliaEnable = false;
	public static bool BeforeEndlessEnable = false;
	public static bool IsTutorial = false;
	/// <summary>
	/// Raised in Awake, in menuStart and by Login_getFestaBonus after it stores a new gem count, so
	/// the header's numbers get refreshed.
	/// </summary>
	public static bool MenuUINumUpdate = false;
	/// <summary>
	/// Reset to true in Awake, because the static keeps its value from an earlier menu scene.
	/// </summary>
	public static bool EscapekeyEnabled = true;
	public static bool ExaTopSkipFlag = false;
	public static bool TutorialUtilityFlag = false;
	// freeSearch of the plate information reply: 0 while the free draw is still unused.
	public static int freePlateState = 0;
	public static GameObject ElementCenterObject = null;
	public static bool IsMenuWindowDisplay		{ get { return isMenuWindowDisplay; } }
	public static bool IsLeaderSettingDisplay	{ get { return isLeaderSettingDisplay; } }
	public static bool BodySceneChangeFlag		{ get { return bodySceneChangeFlag; } }
	public static GameObject AsyncChangeAnimationObject { get { return asyncChangeAnimationObject; } }
	public static bool IllustPreviewing = false;
	public bool ExaCheckFlag { get { return exaCheckFlag; } }
	// The item whose equipment the overlay detail window offers to remove.
	public u_item quickRemoveTargetItem;
	public bool CheckDeer = false;
	public bool CheckNewsPopup = false;

	static WebViewObject webViewObject = null;
	static MenuCommon.MenuType TempMenuType;
	static bool IsQuestBGFadeIn = false;
	static bool IsQuestBGFadeOut = false;
	static int guestReloadCount = 0;

	bool isAlreadyMaskInitialize = false;
	static bool exaCheckFlag = false;
	/// <summary>
	/// Set by Start when a battle or board is being resumed; in that case the event open check and
	/// the input mask are skipped.
	/// </summary>
	bool initCheckSkip = false;
	bool escapeSkip = false;
	bool questResumeChecker = false;
	bool pictlogicaResumeChecker = false;
	bool isTutorialFooterPartyCheck = false;
	bool isTutorialFooterPlateCheck = false;
	bool tutorialFadeSkil = false;
	/// <summary>
	/// Static, so unlike the instance flags beside it, it keeps its value across menu scenes; Awake
	/// does not reset it.
	/// </summary>
	static bool festaStartChecker = false;
	static bool festaEndChecker = false;
	/// <summary>
	/// The API_Access that Start adds to this object for the event open check; its callbacks
	/// continue the start sequence.
	/// </summary>
	API_Access exabattliaOpenChecker;
	API_Access loginBonusChecker;

	// Body change in progress (held over the frames the change takes).
	static Dictionary<string, GameObject> loadedBodyScene = new Dictionary<string, GameObject>();
	/// <summary>
	/// True when the requested scene is not in loadedBodyScene; finishBodyOutAnimation starts the
	/// additive load only in that case.
	/// </summary>
	static bool bodyMenuAsyncLoadFlag = false;
	/// <summary>
	/// The fields from here to asyncChangeEventPushReturn hold changeBodyMenu's arguments until the
	/// change completes over later frames; a second change is refused while bodySceneChangeFlag is
	/// set, so they are never overwritten mid-change.
	/// </summary>
	static string asyncChangeTempSceneName;
	static GameObject asyncChangeEventReceiver;
	static string asyncChangeEventMethod;
	static object asyncChangeEventArgument;
	static bool asyncChangeEventResetReturn;
	static bool asyncChangeEventPushReturn;
	/// <summary>
	/// An empty object that the slide-out tween moves. It exists only while an animation runs, and
	/// both finish methods destroy it and null it.
	/// </summary>
	static GameObject asyncChangeAnimationObject = null;
	/// <summary>
	/// The active body's first UIAnchor found in its children; its relativeOffset is zeroed when
	/// the slide-out starts and again when the slide-in ends.
	/// </summary>
	static UIAnchor asyncChangeAnimationAnchor = null;
	/// <summary>
	/// Copies of changeBodyMenu's skip_anim_out and skip_anim_in for the change in progress.
	/// </summary>
	static bool bodyMenuAnimSkipOut = false;
	static bool bodyMenuAnimSkipIn = false;

	// Overlay scene (DeployMenuScript) waiting for the fade-out.
	public static bool DeployMenuLoadFlag = false;
	public static string asyncDeployMenuTempSceneName;

	// Filter carousels and the mystic element ring.
	GameObject filterSortAnimationObject = null;
	GameObject filterSortAnimationObject_JobSkill = null;
	float filterSortAnimatonMagnitude = 0f;
	float filterSortAnimatonMagnitude_JobSkill = 0f;
	bool filterSortWeaponPressed = false;
	bool filterSortWeaponCheck = false;
	bool filterSortJobSkillPressed = false;
	bool filterSortJobSkillCheck = false;
	GameObject mysticElementAnimationObject = null;
	float mysticElementAnimatonMagnitude = 0f;
	bool mysticElementPressed = false;
	bool mysticElementCheck = false;
	// The carousel entries at the centre (set by LateUpdate, not wired).
	[NonSerialized] public GameObject WeaponCenterObject = null;
	[NonSerialized] public GameObject JobSkillCenterObject = null;

	// Parts shown in the frame around the body (setUI).
	static MenuCommon.UI uiData = MenuCommon.UI.None;
	static MenuCommon.UI2 uiData2 = MenuCommon.UI2.None;

	//== ユニティAPI ==
	void Awake() {
		// The frame rate comes from the player's option, and the sleep timeout follows the device
		// setting.
		Application.targetFrameRate = MenuCommon.Option.Fps;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// Must come first: the static accessors and the close methods called later in Awake all
		// read mainMenuScript.
		mainMenuScript = this;
		mainMenuScriptObject = gameObject;
		// Each part is made here, so it exists before the windows are closed and before any button
		// can reach it.
		windowManager = newPart<MenuWindowManager>( "WindowManager" );
		chocoboDoor = newPart<ChocoboDoor>( "ChocoboDoor" );
		GilQuestBuyWindow = newPart<GilQuestBuyWindow>( "GilQuestBuyWindow" );
		GilQuestInfomationManager = newPart<GilQuestInfoManager>( "GilQuestInfomationManager" );
		ItemUseWindowObject = newPart<ItemUseWindow>( "ItemUseWindow" );
		simpleMemoriaDetailWindow = newPart<SimpleMemoriaDetailWindow>( "SimpleMemoriaDetailWindow" );
		chocoboMissionWindow = newPart<ChocoboMissionWindow>( "ChocoboMissionWindow" );
		jsTransCheckWindow = newPart<JobSkillTransCheckWindow>( "JobSkillTransCheckWindow" );
		plusFusionMatWindow = newPart<PlusFusionMatWindow>( "PlusFusionMatWindow" );
		// Its five status labels (HP, STR, INT, AGI, LUK), wired in its prefab.
		plusFusionMatWindow.statusLabel = new List<UILabel>();
		foreach( string status in new[] { "Hp", "Str", "Int", "Agi", "Luk" } ){
			plusFusionMatWindow.statusLabel.Add( plusFusionMatWindow.transform.Find( "Status/" + status ).GetComponent<UILabel>() );
		}
		// The gil-quest info page's six element icons, wired in its prefab.
		GilQuestInfo gilQuestInfo = GilQuestInfomationManager.infoTemplate;
		// Filled as Element1 to Element6 in that order, so index 0 is Element1.
		gilQuestInfo.elementObject = new List<GameObject>();
		for( int i = 1; i <= 6; i++ ){
			gilQuestInfo.elementObject.Add( gilQuestInfo.transform.Find( "Element" + i ).gameObject );
		}
		MenuCommon.isOffline = false;

		// A new menu starts from a clean state: the statics outlive the previous menu scene.
		loadedBodyScene = new Dictionary<string, GameObject>();
		backStateManager.Clear();
		activeBodySceneObject = null;
		bodySceneChangeFlag = false;
		bodyMenuAsyncOperation = null;
		onMenuDeployAsyncOperation = null;
		asyncChangeAnimationObject = null;
		asyncChangeAnimationFinishChecker = true;
		exaCheckFlag = false;
		isMenuWindowDisplay = false;
		isMysticWindowDisplay = false;
		isLeaderSettingDisplay = false;
		isMailWindowDisplay = false;
		isFooterMaskDisplay = false;
		IllustPreviewing = false;
		EscapekeyEnabled = true;
		DeployMenuLoadFlag = false;
		webViewObject = null;
		bgLoadId = -1;
		isBgLoading = false;

		// Clear comes first because these dictionaries are static and survive a reload of the menu
		// scene, and Dictionary.Add throws on a key that is already present.
		menuWindowList.Clear();
		menuWindowList.Add( (int)MenuCommon.WindowType.OK, mMenuWindowOK );
		menuWindowList.Add( (int)MenuCommon.WindowType.YES_NO, mMenuWindowYesNo );
		menuWindowDetailList.Clear();
		menuWindowDetailList.Add( (int)MenuCommon.WindowDetailType.OK, mMenuWindowDetailOK );
		// Cleared for the same reason, then refilled with slots 0 to 3. Each slot gets its own
		// HeaderCharacter prefab: for example i = 2 loads Prefab/HeaderCharacter2.
		headerCharacters.Clear();
		for( int i = 0; i < 4; i++ ){
			headerCharacters.Add( i, newPart<MainMenuCharacterScript>( "HeaderCharacter" + i ).gameObject );
			// Its animation object, wired in its prefab.
			CharaMgr mgr = headerCharacters[i].GetComponent<CharaMgr>();
			// Each header character animates one object, its child named Anim.
			mgr.gobjAnimList = new GameObject[] { mgr.transform.Find( "Anim" ).gameObject };
		}

		// The cache holder stays hidden, so the cached body scenes under it are not shown.
		bodySceneCacheObject.SetActive( false );

		closeMenuWindow();
		closeMenuWindowDetail();
		closeMenuInputMask();
		closeMenuInputMaskAlpha();
		readMailWindow.SetActive( false );
		sendMailWindow.SetActive( false );
		windowManager.closeAll();
		// Every listed window starts hidden, whether it was wired in the editor or made by newPart
		// above. Order does not matter.
		foreach( Component window in new Component[] { HelpView, editSupportWindow, GilQuestBuyWindow, RookieBonusConfirmWindow, QuickMenuObject, ItemUseWindowObject, simpleMemoriaDetailWindow, itemGetWindow, scripShopWindow, collectWindow, dailyNewsWindow, chocoboMissionWindow, jsOverlayWindow, jsTransCheckWindow, announceObject } ){
			window.gameObject.SetActive( false );
		}

		// The footer's tab buttons, FooterButton + MenuType (wired in the scene).
		for( int i = 0; i <= (int)MenuCommon.MenuType.Other; i++ ){
			GameObject footerButton = mFooterObject.transform.Find( "FooterButton" + i ).gameObject;
			footerButton.GetComponent<FooterMenuScript>().itemType = (MenuCommon.MenuType)i;
			footerButton.GetComponent<UIButtonMessage>().functionName = "pushFooterButton";
		}
		// The quest mode tabs (wired in the scene).
		foreach( string tab in new string[] { "Normal", "Special", "Gil" } ){
			UIButtonMessage tabMessage = mQuestTabObject.transform.Find( tab ).GetComponent<UIButtonMessage>();
			tabMessage.target = gameObject;
			tabMessage.functionName = "push" + tab + "QuestModeTab";
		}
		// The quest info's next button (wired in the scene).
		UIButtonMessage questNext = mQuestNextButtonObject.GetComponent<UIButtonMessage>();
		questNext.target = gameObject;
		questNext.functionName = "pushQuestNextButton";
		// The back button (wired in the scene).
		UIButtonMessage back = mMenuBackButton.GetComponent<UIButtonMessage>();
		back.target = gameObject;
		back.functionName = "pushBackButton";
		// The header's name, a shortcut to the name change (wired in the scene).
		UIButtonMessage nameShortcut = userNameObject.GetComponent<UIButtonMessage>();
		nameShortcut.target = gameObject;
		nameShortcut.functionName = "changeNameTitleShortcut";

		// The periodic mail check of the footer's friend button.
		newPart<Friend_MailCheck>( "Friend_MailCheck" );

		// Progress values 0 to 10 count as tutorial; 11 and above do not.
		IsTutorial = MenuCommon.Tutorial2.Progress < 11;
		// With no flags set, every frame part is hidden until a body screen asks for its own.
		setUI( MenuCommon.UI.None, MenuCommon.UI2.None );
		MenuUINumUpdate = true;
	}

	// A part of the menu, made from its prefab (Resources/Prefab/name) under the menu.
	T newPart<T>( string name ) where T : Component {
		GameObject obj = Instantiate( Resources.Load( "Prefab/" + name ) ) as GameObject;
		obj.name = name;
		obj.transform.parent = transform;
		return obj.GetComponent<T>();
	}

	void Start() {
		// While a battle or a board is being resumed, the event checks are skipped; Update goes
		// straight to the resume.
		QuestSave.Load( false );
		// No input mask and no API call on this path, so nothing here waits for a server reply.
		if( QuestResData.resumeBattle.IsPlaying || isPictResume() ){
			initCheckSkip = true;
			return;
		}
		// The start sequence: event open check → login bonus → URL scheme → menuStart.
		dispMenuInputMaskAlpha();
		// The access component sits on the menu object, and the reference is kept in
		// exabattliaOpenChecker.
		exabattliaOpenChecker = gameObject.AddComponent<API_Access>();
		exabattliaOpenChecker.StartAccess( DefineURL.EXABATTLIA_CHECK_OPEN, null, checkExabattlia_Success, checkExabattlia_Failure );
	}

	// A board left unfinished (no save file: none).
	static bool isPictResume() {
		return PictResData.resumeData != null && PictResData.resumeData.IsPlaying;
	}

	//== メニュー開始 ==
	/// <summary>
	/// Opens the menu once the start checks are done: header, fade-in, then the screen that has
	/// priority (bonuses first, then the home screen).
	/// </summary>
	void menuStart() {
		// Closes the transparent mask that Start opened for the checks.
		closeMenuInputMaskAlpha();
		MenuUINumUpdate = true;
		setMenuAnnounce();
		Fade.fadeObject.StartFadeIn();
		// A resumed board goes to its overlay scene; the body stays empty under it.
		if( isPictResume() ){
			return;
		}
		// In the tutorial the message of the current step leads the way.
		if( IsTutorial ){
			TutorialCommon.SetStart( MenuCommon.Tutorial2.Progress );
		}
		// Chooses the body screen first, then QuestPartyUpdate fills the battle slots and the
		// header characters.
		menuPriorityDispMode();
		QuestPartyUpdate( true );
	}

	/// <summary>
	/// Shows the screen with the highest priority: the login bonus, the festa bonus, the
	/// collaboration rewards, the first news, and then the home screen. Each bonus screen clears
	/// its flag and calls this again when it ends.
	/// </summary>
	public void menuPriorityDispMode() {
		// The order is the priority. All calls reset the back stack. A bonus screen stays on top
		// until its flag or list is cleared, so the next call moves on to the next case.
		if( MenuCommon.DispDailyBonus ){
			changeBodyMenu( "Menu_DailyBonus", Menu_DailyBonusScript.MenuDailyBonusScriptObject, "dispDailyBonus", null, true, false, false, false );
		} else if( MenuCommon.DispFestaBonus ){
			changeBodyMenu( "Menu_FestaBonus", Menu_FestaBonusScript.MenuFestaBonusScriptObject, "dispFestaBonus", null, true, false, false, false );
		} else if( Menu_CollaboRewardScript.RewardList != null && Menu_CollaboRewardScript.RewardList.Count > 0 ){
			changeBodyMenu( "Menu_CollaboReward", Menu_CollaboRewardScript.MenuCollaboRewardScriptObject, "dispCollaboReward", null, true, false, false, false );
		} else if( MenuCommon.DispInitInformation && !IsTutorial ){
			// Cleared before the change, so the news opens once. It is also the only case that
			// pushes a return entry, letting the back button leave it.
			MenuCommon.DispInitInformation = false;
			Menu_OthersScript.IsFirstInformation = true;
			changeBodyMenu( "Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setOtherInformation", null, true, true, false, false );
		} else {
			// The home screen is the quest category, and the footer is switched to match.
			changeCategory( MenuCommon.MenuType.Quest );
			footerProc( MenuCommon.MenuType.Quest );
		}
	}

	/// <summary>
	/// OK/Yes-No window at the centre with the default buttons.
	/// </summary>
	public static bool dispMenuWindow( MenuCommon.WindowType type, string message ) {
		// Vector2.zero is passed as the position, which the overload takes as the centre of the
		// screen.
		return dispMenuWindow( type, message, Vector2.zero );
	}

	//== ボディシーン切り替え ==
	/// <summary>
	/// Starts changing the body screen to scene_name. The scene is loaded additively (or taken
	/// from the cache) and, once shown, event_method is sent to the receiver with arg_object.
	/// reset_return clears the back stack and push_return pushes this screen on it.
	/// </summary>
	public static void changeBodyMenu( string scene_name, GameObject event_receiver, string event_method, object arg_object,
									   bool reset_return, bool push_return,
									   bool skip_anim_out = false, bool skip_anim_in = false )
	{
		// Calls made while a change is in progress are dropped.
		if( bodySceneChangeFlag ){
			return;
		}
		bodySceneChangeFlag = true;
		asyncChangeTempSceneName = scene_name;
		asyncChangeEventReceiver = event_receiver;
		asyncChangeEventMethod = event_method;
		asyncChangeEventArgument = arg_object;
		asyncChangeEventResetReturn = reset_return;
		asyncChangeEventPushReturn = push_return;
		bodyMenuAnimSkipOut = skip_anim_out;
		bodyMenuAnimSkipIn = skip_anim_in;

		// A cached scene is reused; any other is loaded when the slide-out ends.
		bodyMenuAsyncOperation = null;
		// For example, changing to Menu_Quest a second time finds it in loadedBodyScene and skips
		// loading, while the first change loads it.
		bodyMenuAsyncLoadFlag = !loadedBodyScene.ContainsKey( scene_name );

		// Stays false until the slide-out ends; both finish methods set it back to true.
		asyncChangeAnimationFinishChecker = false;
		// With no active body, or when the slide-out is skipped, there is nothing to animate, and
		// finishBodyOutAnimation runs at once within this call.
		if( !bodyMenuAnimSkipOut && activeBodySceneObject != null ){
			try {
				asyncChangeAnimationAnchor = activeBodySceneObject.transform.GetComponentInChildren<UIAnchor>();
				asyncChangeAnimationAnchor.relativeOffset = Vector2.zero;
				// The tween moves an empty object, not the body itself, to x = -1.5 over
				// BodyMenuTransAnimDuration, easing in, and then calls finishBodyOutAnimation on
				// the menu object.
				asyncChangeAnimationObject = new GameObject( "anim_object" );
				asyncChangeAnimationObject.transform.localPosition = Vector3.zero;
				asyncChangeAnimationObject.transform.localScale = Vector3.one;
				TweenPosition tween = TweenPosition.Begin( asyncChangeAnimationObject, BodyMenuTransAnimDuration, new Vector3( -1.5f, 0f, 0f ) );
				tween.method = UITweener.Method.EaseIn;
				tween.eventReceiver = mainMenuScriptObject;
				tween.callWhenFinished = "finishBodyOutAnimation";
			} catch( Exception e ) {
				Utility.Log( e );
				mainMenuScript.finishBodyOutAnimation();
			}
		} else {
			mainMenuScript.finishBodyOutAnimation();
		}

		// The transparent mask blocks taps for the whole change; finishBodyInAnimation closes it.
		dispMenuInputMaskAlpha();
	}

	/// <summary>
	/// Runs either as the slide-out tween's callback or directly from changeBodyMenu, so it cannot
	/// rely on the animation object existing; it checks for null first.
	/// </summary>
	void finishBodyOutAnimation() {
		asyncChangeAnimationFinishChecker = true;
		if( asyncChangeAnimationObject != null ){
			Destroy( asyncChangeAnimationObject );
			asyncChangeAnimationObject = null;
		}
		if( bodyMenuAsyncLoadFlag ){
			Utility.Log( "未ロード読み込み開始:" + asyncChangeTempSceneName );
			// allowSceneActivation = false lets the scene load in the background without
			// activating; the operation is kept in bodyMenuAsyncOperation.
			bodyMenuAsyncOperation = Application.LoadLevelAdditiveAsync( asyncChangeTempSceneName );
			bodyMenuAsyncOperation.allowSceneActivation = false;
		}
	}

	/// <summary>
	/// Ends the change from the input side: the anchor offset is zeroed before the animation object
	/// is destroyed, and the transparent mask opened by changeBodyMenu is closed, so taps work
	/// again.
	/// </summary>
	void finishBodyInAnimation() {
		asyncChangeAnimationFinishChecker = true;
		if( asyncChangeAnimationObject != null ){
			asyncChangeAnimationAnchor.relativeOffset = Vector2.zero;
			Destroy( asyncChangeAnimationObject );
			asyncChangeAnimationObject = null;
		}
		closeMenuInputMaskAlpha();
	}

	//== ヘッダ・枠の表示 ==
	/// <summary>
	/// Shows the frame parts whose flags are set in ui and ui2 and hides the others.
	/// </summary>
	public static void setUI( MenuCommon.UI ui, MenuCommon.UI2 ui2 = MenuCommon.UI2.None ) {
		// Stored so that addUI and removeUI can change single flags without knowing the rest.
		uiData = ui;
		uiData2 = ui2;
		MainMenuScript m = mainMenuScript;
		categoryObject.SetActive( ( ui & MenuCommon.UI.Categorie ) != 0 );
		// The subcategory bar has no flag of its own and always follows the category bar.
		subCategoryObject.SetActive( categoryObject.activeSelf );
		menuBackButton.SetActive( ( ui & MenuCommon.UI.ReturnButton ) != 0 );
		scrollActivityObject.SetActive( ( ui & MenuCommon.UI.ScrollActivity ) != 0 );
		scrollBarObject.SetActive( ( ui & MenuCommon.UI.ScrollBar ) != 0 );
		m.mDispNumObject.SetActive( ( ui & MenuCommon.UI.DispNum ) != 0 );
		m.mDispPictNumObject.SetActive( ( ui & MenuCommon.UI.PictDispNum ) != 0 );
		pictCollectAllButtonObject.SetActive( ( ui & MenuCommon.UI.PictlogicaCollectAll ) != 0 );
		m.mFilterSortButtonObject.SetActive( ( ui & MenuCommon.UI.FilterSort ) != 0 );
		// The filter/sort button and the list order button share the FilterSort flag.
		m.mListOrderButtonObject.SetActive( ( ui & MenuCommon.UI.FilterSort ) != 0 );
		m.mListTabObject.SetActive( ( ui & MenuCommon.UI.ListTab ) != 0 );
		m.mListTab2Object.SetActive( ( ui & MenuCommon.UI.ListTab2 ) != 0 );
		weaponFilterObject.SetActive( ( ui & MenuCommon.UI.WeaponFilter ) != 0 );
		m.mSellModeButtonObject.SetActive( ( ui & MenuCommon.UI.SellModeButton ) != 0 );
		sellWindowObject.SetActive( ( ui & MenuCommon.UI.SellWindow ) != 0 );
		m.mExtensionButtonObject.SetActive( ( ui & MenuCommon.UI.ExtensionButton ) != 0 );
		m.mRemoveButtonObject.SetActive( ( ui & MenuCommon.UI.RemoveButton ) != 0 );
		selectThumbnailObject.SetActive( ( ui & MenuCommon.UI.SelectThumbnail ) != 0 );
		equipViewObject.SetActive( ( ui & MenuCommon.UI.EquipView ) != 0 );
		m.mSelectMaterialObject.SetActive( ( ui & MenuCommon.UI.MatSelectWindow ) != 0 );
		m.mDeleteWindowObject.SetActive( ( ui & MenuCommon.UI.DeleteWindow ) != 0 );
		m.guestReloadButtonObject.SetActive( ( ui & MenuCommon.UI.GuestReloadButton ) != 0 );
		m.mPartyPresetTabObject.SetActive( ( ui & MenuCommon.UI.PartyPresetTab ) != 0 );
		m.mPremiumInfoButton.SetActive( ( ui & MenuCommon.UI.PremiumSkillInfo ) != 0 );
		m.mMenuHelpButton.SetActive( ( ui & MenuCommon.UI.MenuHelp ) != 0 );
		questNextButtonObject.SetActive( ( ui & MenuCommon.UI.QuestNextButton ) != 0 );

		// The second flag set covers parts that do not fit in MenuCommon.UI; a part belongs to
		// exactly one of the two sets.
		m.searchTextObject.SetActive( ( ui2 & MenuCommon.UI2.SearchBox ) != 0 );
		jobSkillFilterObject.SetActive( ( ui2 & MenuCommon.UI2.JobSkillFilter ) != 0 );
		m.listTab3Object.SetActive( ( ui2 & MenuCommon.UI2.ListTab3 ) != 0 );
		m.alphaScrollBar.gameObject.SetActive( ( ui2 & MenuCommon.UI2.AlphaScrollBar ) != 0 );
		m.mPageChangeButtonObject.SetActive( ( ui2 & MenuCommon.UI2.PageChangeButton ) != 0 );
		m.plusFusionMatWindow.gameObject.SetActive( ( ui2 & MenuCommon.UI2.PlusFusionMatWindow ) != 0 );
		m.changeNormalSupportButton.SetActive( ( ui2 & MenuCommon.UI2.NormalSupportChange ) != 0 );
		m.chocoboDoor.gameObject.SetActive( ( ui2 & MenuCommon.UI2.ChocoboDoor ) != 0 );
		m.mLabyrinthStoneObject.SetActive( ( ui2 & MenuCommon.UI2.LabyrinthStone ) != 0 );
		m.mMultiBackButton.SetActive( ( ui2 & MenuCommon.UI2.MultiQuestBackButton ) != 0 );
		m.mMultiReadyButton.SetActive( ( ui2 & MenuCommon.UI2.MultiQuestReadyButton ) != 0 );
	}

	public static void addUI( MenuCommon.UI ui, MenuCommon.UI2 ui2 = MenuCommon.UI2.None ) {
		// Bitwise OR. For example, with ReturnButton shown, addUI(ScrollBar) shows both and leaves
		// every other part as it was.
		setUI( uiData | ui, uiData2 | ui2 );
	}

	public static void removeUI( MenuCommon.UI ui, MenuCommon.UI2 ui2 = MenuCommon.UI2.None ) {
		// Bitwise AND with the complement. Removing a flag that is not set changes nothing, and
		// every other shown part stays.
		setUI( uiData & ~ui, uiData2 & ~ui2 );
	}

	/// <summary>
	/// Possession count shown in the frame, as "count" or "count / capacity".
	/// </summary>
	public static void updateDispNum( int molecular, int denominator = -1 ) {
		UILabel label = mainMenuScript.mDispNumObject.transform.Find( "Num" ).GetComponent<UILabel>();
		// A negative denominator means there is no capacity: (12) shows "12" and (12, 50) shows
		// "12 / 50".
		label.text = denominator < 0 ? molecular.ToString() : molecular + " / " + denominator;
	}

	public static void updatePictDispNum( int molecular, int denominator ) {
		mainMenuScript.mDispPictNumObject.transform.Find( "Num" ).GetComponent<UILabel>().text = molecular + " / " + denominator;
	}

	public static void updateMogNutNum( int num ) {
		menuHeaderObject.transform.Find( "MogNut" ).GetComponent<UILabel>().text = num.ToString();
	}

	public static void updateMogSecretPoint( int num ) {
		menuHeaderObject.transform.Find( "MogPoint" ).GetComponent<UILabel>().text = num.ToString();
	}

	public static void updateLabyrinthStoneNum( int num ) {
		mainMenuScript.mLabyrinthStoneObject.transform.Find( "Num" ).GetComponent<UILabel>().text = num.ToString();
	}

	/// <summary>
	/// Sell window: total price, points and the number of selected entries.
	/// </summary>
	public static void updateSellPrice( int price, int point, int num ) {
		sellWindowObject.transform.Find( "Price" ).GetComponent<UILabel>().text = price.ToString();
		sellWindowObject.transform.Find( "Point" ).GetComponent<UILabel>().text = point.ToString();
		sellWindowObject.transform.Find( "Num" ).GetComponent<UILabel>().text = num.ToString();
	}

	/// <summary>
	/// Delete window: the number of selected entries.
	/// </summary>
	public static void updateDeleteWindow( int num ) {
		mainMenuScript.mDeleteWindowObject.transform.Find( "Num" ).GetComponent<UILabel>().text = num.ToString();
	}

	/// <summary>
	/// Material window of the level-up screens: its title follows the kind of level-up.
	/// </summary>
	public static void updateLvupMaterialWindow( MenuCommon.LvupMatType type ) {
		GameObject window = mainMenuScript.mSelectMaterialObject;
		// Assumes the LvupMatType values run from 0 to Skill and that children Title0 to
		// Title{Skill} exist; only the title whose index equals type stays active.
		for( int i = 0; i <= (int)MenuCommon.LvupMatType.Skill; i++ ){
			window.transform.Find( "Title" + i ).gameObject.SetActive( i == (int)type );
		}
	}

	/// <summary>
	/// Puts the current party's memoria into the battle player slots and, with disp_header, into
	/// the header characters too.
	/// </summary>
	public static void QuestPartyUpdate( bool disp_header ) {
		// For each party slot: an empty id, or an id not in PossData, gives no memoria and
		// disables the player slot, and then the slot's id fields keep their previous values.
		// GameResData.player needs at least as many entries as party.chara.
		u_user_party party = MenuCommon.UserUnit.getCurrentParty();
		for( int i = 0; i < party.chara.Count; i++ ){
			u_character chara = null;
			if( !string.IsNullOrEmpty( party.chara[i] ) && MenuCommon.UserUnit.PossData.ContainsKey( party.chara[i] ) ){
				chara = MenuCommon.UserUnit.PossData[party.chara[i]];
			}
			GameResData.player[i].enable = chara != null;
			if( chara != null ){
				GameResData.player[i].id = chara.Id;
				GameResData.player[i].masterId = chara.getMasterID();
				GameResData.player[i].cid = chara.Cid;
			}
			if( disp_header ){
				// Also called with a null memoria, so an empty slot gets its header character
				// updated as well.
				updateCharacterStatus( i, chara );
			}
		}
		// The leader and the battle data are set after the loop, once every slot is filled.
		QuestResData.leaderId = party.LeaderIndex;
		SetQuestPartyStatus();
		SetQuestBattleData();
	}
}
