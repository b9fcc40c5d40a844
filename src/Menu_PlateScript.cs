/*
 * Runs the plate menu screen and switches between a plate menu and a deposit menu under one root.
 * Awake stores static references to the root and both child menus and records the starting layout
 * of several header objects. backPlate reopens the body menu and routes to setPlateMenu.
 * setPlateMenu hides both menus and hands this instance to a newly created Plate_checkmogbonus
 * component. finishCheckMogBonus takes an optional bonus deadline, fills the plate counts, shows
 * the plate menu and a countdown badge, and sets input for the tutorial step. Update refreshes the
 * notification icons whenever the static flag asks for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Menu_PlateScript : BodyMenuBase
{
	public static int freePlateState;

	private const float BonusDispOffset = -30f;

	private const float ChaosBannerOffset = -140f;

	private const float MogpoInfoOffset = 55f;

	/// <summary>
	/// These references are static and set in Awake, so the most recent instance to wake owns them.
	/// </summary>
	private static GameObject menuPlateScriptObject;

	private static GameObject plateMenuObject;

	private static GameObject depositMenuObject;

	public UILabel textPlateNum;

	public UILabel textClearNum;

	public GameObject plateNotidicationIcon;

	public GameObject pictNotidicationIcon;

	/// <summary>
	/// Update reads and clears this flag only while the plate menu is active, so a request made
	/// while the menu is hidden waits until it is shown.
	/// </summary>
	public static bool plateNotificationUpdate;

	public GameObject gobjFreeOwnPanel;

	public GameObject gobjGilOwnPanel;

	public UILabel gobjGilOwnNum;

	public GameObject gobjGilChainPanel;

	public UILabel gobjGilChainNum;

	public GameObject gobjDailyGemPanel;

	public UILabel textDaylyGemNum;

	public GameObject gobjChainSaleGemPanel;

	public UILabel textChainSaleGemNum;

	public GameObject gobjNormalGemPanel;

	public UILabel textNormalGemNum;

	public GameObject gobjChainGemPanel;

	public UILabel textChainGemNum;

	public GameObject gobjFestaGemPanel;

	public UILabel textFestaGemNum;

	public GameObject gobjFestaChainGemPanel;

	public UILabel textFestaChainGemNum;

	public GameObject gobjLimitedGemPanel;

	public UILabel textLimitedGemNum;

	public GameObject gobjLimitedChainGemPanel;

	public UILabel textLimitedChainGemNum;

	public GameObject gobjMogNutPanel;

	public GameObject plateMenuRoot;

	public PlateBannerLoader bannerLoader;

	public GameObject bannerTemplate;

	public GameObject bannerRoot;

	public GameObject plateNewsButton;

	public GameObject plateMogCursor;

	public GameObject advMogBanner;

	public GameObject setAllGoldObject;

	public UILabel textAllGoldGemNum;

	public GameObject setNewAllGoldObject;

	public UILabel textNewAllGoldGemNum;

	public GameObject setChaosObject;

	public UILabel textChaosGemNum;

	public UISprite sprChaosBanner;

	public GameObject entranceMogBonus;

	public UILabel entranceMogBonusLabel;

	public GameObject NormalMogBg;

	public GameObject TopMog;

	public GameObject TopSelf;

	public GameObject TopNut;

	public GameObject TopAllGold;

	public GameObject TopChaos;

	public GameObject mogBonus_AllGold_Normal;

	public UILabel mogBonus_AllGold_Normal_Point;

	public GameObject mogBonus_AllGold_Special;

	public UILabel mogBonus_AllGold_Special_Point;

	public UILabel mogBonus_AllGold_Special_Ratio;

	public GameObject mogBonus_NewAllGold_Normal;

	public UILabel mogBonus_NewAllGold_Normal_Point;

	public GameObject mogBonus_NewAllGold_Special;

	public UILabel mogBonus_NewAllGold_Special_Point;

	public UILabel mogBonus_NewAllGold_Special_Ratio;

	public GameObject mogBonus_Mog_Normal;

	public UILabel mogBonus_Mog_Normal_Point;

	public GameObject mogBonus_Mog_Special;

	public UILabel mogBonus_Mog_Special_Point;

	public UILabel mogBonus_Mog_Special_Ratio;

	public GameObject mogBonus_MogChain_Normal;

	public UILabel mogBonus_MogChain_Normal_Point;

	public GameObject mogBonus_MogChain_Special;

	public UILabel mogBonus_MogChain_Special_Point;

	public UILabel mogBonus_MogChain_Special_Ratio;

	public GameObject buttonSet;

	public GameObject mogInfo;

	public CrossFadeObjectManager mogInfoList;

	public GameObject mogInfoTemplate;

	private Dictionary<PlateBonusType, MogBonus> bonusMogData;

	private Dictionary<int, UIAtlas> bannerAtlas = new Dictionary<int, UIAtlas>();

	/// <summary>
	/// This field and the InitPos fields below are captured in Awake before anything moves them, so
	/// they keep the layout as first loaded.
	/// </summary>
	private Vector3 InitScale_NormalMog;

	private Vector3 InitPos_TopMog;

	private Vector3 InitPos_TopSelf;

	private Vector3 InitPos_TopNut;

	private Vector3 InitPos_TopAllGold;

	private Vector3 InitPos_Chaos;

	public static GameObject MenuPlateScriptObject => menuPlateScriptObject;

	public static bool PlateEventExist
	{
		get;
		set;
	}

	public static bool PictEventExist
	{
		get;
		set;
	}

	private void Awake()
	{
		menuPlateScriptObject = base.gameObject;
		// Transform.Find returns null for a missing path, and reading .gameObject from that null
		// then throws, so these child paths must exist in the hierarchy.
		plateMenuObject = base.gameObject.transform.Find("Anchor/Plate Menu").gameObject;
		depositMenuObject = base.gameObject.transform.Find("Anchor/Plate Deposit Menu").gameObject;
		InitScale_NormalMog = NormalMogBg.transform.localScale;
		InitPos_TopMog = TopMog.transform.localPosition;
		InitPos_TopSelf = TopSelf.transform.localPosition;
		InitPos_TopNut = TopNut.transform.localPosition;
		InitPos_TopAllGold = TopAllGold.transform.localPosition;
		InitPos_Chaos = TopChaos.transform.localPosition;
	}

	private void Start()
	{
	}

	public override GameObject Initialize()
	{
		return base.gameObject;
	}

	private void Update()
	{
		if (plateMenuObject.activeSelf && plateNotificationUpdate)
		{
			plateNotificationUpdate = false;
			plateNotidicationIcon.SetActive(PlateEventExist);
			pictNotidicationIcon.SetActive(PictEventExist);
		}
	}

	private void backLogo()
	{
		SeqList.Menu_MakerLogo.EntryLoading();
	}

	private void backTitle()
	{
		SeqList.Title.EntryLoading();
	}

	private void backPlate()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MenuCommon.staminaRatioCheckFlag = true;
		// setPlateMenu is passed by name as a string, so renaming that method must be matched
		// here.
		MainMenuScript.changeBodyMenu("Menu_Plate", menuPlateScriptObject, "setPlateMenu", null, true, true, false, false);
	}

	private void setPlateMenu()
	{
		// Both menus stay hidden while the bonus check runs; finishCheckMogBonus is the step that
		// shows the plate menu again.
		plateMenuObject.SetActive(value: false);
		depositMenuObject.SetActive(value: false);
		// The check runs on its own new GameObject, and the component receives this instance
		// through startCheck.
		GameObject obj = new GameObject("plate_checkmogbonus_apiobj");
		Plate_checkmogbonus plate_checkmogbonus = obj.AddComponent<Plate_checkmogbonus>();
		plate_checkmogbonus.startCheck(this);
	}

	public void finishCheckMogBonus(DateTime? limited)
	{
		// The total is the number of entries in PlateDataDict, and the loop below counts the
		// entries whose IsClear is true.
		textPlateNum.text = MenuCommon.PlateDataDict.Count.ToString();
		int num = 0;
		foreach (PlateData value in MenuCommon.PlateDataDict.Values)
		{
			if (value.IsClear)
			{
				num++;
			}
		}
		textClearNum.text = num.ToString();
		MainMenuScript.setSubCategoryName(string.Empty, false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Plate);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		// Key 0 must be present in ActivityTextDataDict, or the lookup throws.
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[0]);
		plateMenuObject.transform.localPosition = Vector3.zero;
		plateMenuObject.SetActive(value: true);
		depositMenuObject.SetActive(value: false);
		plateNotidicationIcon.SetActive(PlateEventExist);
		pictNotidicationIcon.SetActive(PictEventExist);
		if (limited.HasValue)
		{
			entranceMogBonus.SetActive(value: true);
			DateTime value2 = limited.Value;
			// The first nonzero unit wins. A deadline 2 days 5 hours away gives Days 2 and
			// "のこり2日". One 3 hours 10 minutes away gives "のこり3時間". One 40 minutes away gives
			// "のこり40分". A negative Minutes component hides the badge and leaves the text empty.
			TimeSpan timeSpan = value2 - DateTime.Now;
			string text = string.Empty;
			if (timeSpan.Days > 0)
			{
				text = $"のこり{timeSpan.Days}日";
			}
			else if (timeSpan.Hours > 0)
			{
				text = $"のこり{timeSpan.Hours}時間";
			}
			else if (timeSpan.Minutes >= 0)
			{
				text = $"のこり{timeSpan.Minutes}分";
			}
			else
			{
				entranceMogBonus.SetActive(value: false);
			}
			// The label is written even when the badge was just hidden, which clears any older
			// text.
			entranceMogBonusLabel.text = text;
		}
		else
		{
			entranceMogBonus.SetActive(value: false);
		}
		// At tutorial step 9, input is narrowed to the deposit entry. This branch masks the
		// footer, disables the Pictlogica collider and the template items, shows the cursor, and
		// hides both notification icons before the tutorial continues.
		if (MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == 9)
		{
			MainMenuScript.dispFooterInputMask();
			plateMenuObject.transform.Find("Plate Pictlogica").GetComponent<BoxCollider>().enabled = false;
			plateMenuObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(isEnabled: false);
			plateMenuObject.transform.Find("Plate Deposit/TutorialSelectCursor").gameObject.SetActive(value: true);
			plateNotidicationIcon.SetActive(value: false);
			pictNotidicationIcon.SetActive(value: false);
			TutorialCommon.SetContinue(0);
		}
		else
		{
			plateMenuObject.transform.Find("Plate Deposit/TutorialSelectCursor").gameObject.SetActive(value: false);
		}
		// Input is restored only outside the tutorial. A tutorial step other than 9 leaves the
		// collider and the template manager in whatever state they already had.
		if (!MainMenuScript.IsTutorial)
		{
			plateMenuObject.transform.Find("Plate Pictlogica").GetComponent<BoxCollider>().enabled = true;
			plateMenuObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(isEnabled: true);
		}
	}
}
