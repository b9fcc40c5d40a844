/*
 * Runs a paged menu where each page is one plate event, and sends the draw request for the page
 * being viewed. startInitNewPlate resets the page state and starts an information request. Once
 * finishGetPlate receives the event list and bonus map, a coroutine loads one banner atlas per
 * event. finishLoadBanner then lays out the banners and the page dots. updatePage rebuilds the
 * current page's buttons, links, cursors and seen-log. A page change tweens moveAnimObj,
 * LateUpdate copies its x position onto the banner row, and finishChangePageAnim rebuilds the new
 * page. Button presses go through selectPlateButton, confirmation windows and execPlate, which
 * share dispEvent, selectType/selectChain and the getMogPoint/needGem values; plateFetchChecked,
 * plateFetchSuccess and plateFetchFailure handle the replies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_NewPlate : BodyMenuBase
{
	/// <summary>
	/// Each event page has one of these kinds. None (-1) is never a page type; it only marks "no
	/// previous draw" in beforePlateType.
	/// </summary>
	public enum PlateType
	{
		Gil = 0,
		Mog = 1,
		AllGold = 2,
		Chaos = 3,
		Nut = 4,
		None = -1
	}

	/// <summary>
	/// Keys of bonusMogData. updateEventDependData chooses one key for the single button and one
	/// for the chain button. Pages other than Mog keep None, so their lookup finds an entry only if
	/// the map holds a None key.
	/// </summary>
	public enum PlateBonusType
	{
		None = -1,
		Mog = 0,
		MogDaily = 1,
		MogChain = 2,
		MogChainDaily = 3,
		ExaMog = 4,
		ExaMogChain = 5,
		AdvMog = 6,
		AdvMogChain = 7,
		MogAllGold = 8,
		MogChaos = 9,
		NewMogAllGold = 10
	}

	/// <summary>
	/// Result codes handled by plateFetchFailure. Any code without a case there, including success
	/// and checkGemOk, goes to its default branch, which only clears
	/// NewPlateButtonTemplate.semaphore.
	/// </summary>
	public enum eResult
	{
		none = -1,
		success = 1,
		remainingTime = 11,
		notEnoughGem = 10,
		chara = 12,
		charaNumError = 13,
		notEnoughMogPoint = 14,
		notEnoughMogGoldTicket = 15,
		notEnoughMogSilverTicket = 16,
		notFesta = 17,
		notEvent = 18,
		festaStart = 19,
		eventStart = 20,
		dailyError = 23,
		notEnoughGil = 31,
		checkGemOk = 50,
		checkGemNg = 51,
		updateMogPoint = 100,
		max = 101
	}

	/// <summary>
	/// Data for one page. loadPlateBanner fills bannerAtlas. finishLoadBanner and
	/// updateEventDependData rewrite isNew and dailyNotification. The isDailyEnabled, isExa and
	/// isEndless flags choose the price branch and are also forwarded in the fetch requests.
	/// </summary>
	public class NewPlateEvent
	{
		public PlateType type;

		public int setID;

		public string assetName;

		public string bannerName;

		public UIAtlas bannerAtlas;

		public bool isNew;

		public bool isDailyEnabled;

		public bool isDailyChainEnabled;

		public bool isExa;

		public bool isEndless;

		public bool reAdvMode;

		public bool dailyNotification;

		public string newsURL;

		public string lineupParam;
	}

	/// <summary>
	/// Bonus data for one PlateBonusType. updateEventDependData passes it to seedNews and to the
	/// buttons.
	/// </summary>
	public class MogBonus
	{
		public int Normal { get; set; }

		public int Bonus { get; set; }

		public string RatioStr { get; set; }

		public int Iid { get; set; }

		public System.DateTime? Start { get; set; }

		public System.DateTime? End { get; set; }

		public System.DateTime? BonusStart { get; set; }

		public System.DateTime? BonusEnd { get; set; }

		/// <summary>
		/// Formats as month/day pairs joined by the wave dash, e.g. Start 3/5 and End 3/12 give
		/// "3/5～3/12". It returns an empty string when either date is null.
		/// </summary>
		public string getNormalDateString()
		{
			string text = string.Empty;
			if (Start.HasValue && End.HasValue)
			{
				text = string.Format("{0}/{1}～{2}/{3}", Start.Value.Month, Start.Value.Day, End.Value.Month, End.Value.Day);
			}
			return text;
		}

		/// <summary>
		/// Same format as getNormalDateString but uses the bonus period. It is empty unless both
		/// BonusStart and BonusEnd are set.
		/// </summary>
		public string getBonusDateString()
		{
			string text = string.Empty;
			if (BonusStart.HasValue && BonusEnd.HasValue)
			{
				text = string.Format("{0}/{1}～{2}/{3}", BonusStart.Value.Month, BonusStart.Value.Day, BonusEnd.Value.Month, BonusEnd.Value.Day);
			}
			return text;
		}

		public string getTargetName()
		{
			return MasterData.UnitStockData[Iid].Name;
		}
	}

	/// <summary>
	/// Set in Awake, so they point at whichever instance ran Awake most recently.
	/// </summary>
	public static Menu_NewPlate NewPlate;

	public static GameObject NewPlateObj;

	/// <summary>
	/// Button captions. The bracketed hex codes are NGUI colour tags and [-] ends the colour.
	/// updateEventDependData picks one per price branch, and the chain captions combine two
	/// colours.
	/// </summary>
	public static readonly string ButtonInfo_DailyGIl = "[F9FE19]1日1回限定![-]";

	public static readonly string ButtonInfo_Chain = "[20FF07]プレミアムメモリア確定![-]";

	public static readonly string ButtonInfo_DailyMog = "[F9FE19]1日1回限定![-]";

	public static readonly string ButtonInfo_DailyMogChain = "[20FF07]プレメモ確定![F9FE19]1日1回限定![-]";

	public static readonly string ButtonInfo_Exa = "[F9FE19]祝祭限定![-]";

	public static readonly string ButtonInfo_ExaChain = "[20FF07]プレメモ確定![F9FE19]祝祭限定![-]";

	public static readonly string ButtonInfo_Adv = "[F9FE19]期間限定![-]";

	public static readonly string ButtonInfo_AdvChain = "[20FF07]プレメモ確定![F9FE19]期間限定![-]";

	public static readonly string ButtonInfo_AllGold = "[F9FE19]1人1回限定![-]";

	public static readonly string ButtonInfo_Chaos = "[F9FE19]1人1回限定![-]";

	public static readonly string ButtonInfo_Nut = "[20FF07]プレミアムメモリア確定![-]";

	public GameObject plateRoot;

	public UIPanel platePanel;

	public NewPlateDraggableSetting plateDrag;

	public UIDraggablePanel plateDragPanel;

	public UISprite bannerTemplate;

	public GameObject bannerParent;

	/// <summary>
	/// Banner k is placed at bannerBasePosition.x + bannerInterval * k. calcBannerParentPosX shifts
	/// the whole row by the opposite amount.
	/// </summary>
	public Vector3 bannerBasePosition;

	public float bannerInterval;

	/// <summary>
	/// Tween target only. While isPlayingAnim is set, LateUpdate copies its x onto bannerParent so
	/// the banner row slides.
	/// </summary>
	public GameObject moveAnimObj;

	public float moveAnimDuration;

	public UITweener.Method moveAnimMethod;

	public MogSeedNews seedNews;

	public NewPlateButtonTemplate buttonTemplate;

	public GameObject buttonParent;

	/// <summary>
	/// One is used for single-button pages (AllGold, Chaos, Nut). L and R are used for the
	/// two-button pages (Mog, Gil).
	/// </summary>
	public Vector3 buttonBasePosition_One;

	public Vector3 buttonBasePosition_L;

	public Vector3 buttonBasePosition_R;

	public GameObject lineupButton;

	public GameObject newsButton;

	public GameObject nutRoot;

	public UILabel nutNum;

	public GameObject prePageCursor;

	public GameObject nextPageCursor;

	public GameObject pointBar;

	public NewPlatePagePointTemplate pointTemplate;

	public GameObject pointParent;

	/// <summary>
	/// Page dots are spaced by pointInterval and centred on pointBasePosition.x.
	/// pointBarOverScaleSize is added to the bar's x scale beyond the span of the dots.
	/// </summary>
	public Vector3 pointBasePosition;

	public float pointInterval;

	public float pointBarOverScaleSize;

	/// <summary>
	/// Animations that stay for every page. variableAnimList is refilled from the freshly built
	/// buttons on each page update.
	/// </summary>
	public List<NewPlateAnimSet> fixAnimList;

	public GameObject tutorialCursor;

	/// <summary>
	/// List order is page order. dispPageNum, pagePointList and the banner children all index it
	/// the same way.
	/// </summary>
	private List<NewPlateEvent> plateEventList;

	private Dictionary<PlateBonusType, MogBonus> bonusMogData;

	private List<NewPlateAnimSet> variableAnimList = new List<NewPlateAnimSet>();

	private List<NewPlatePagePointTemplate> pagePointList = new List<NewPlatePagePointTemplate>();

	/// <summary>
	/// Index of the visible page. Navigation methods start the tween first and then change this
	/// value, so finishChangePageAnim sees the new page.
	/// </summary>
	private int dispPageNum;

	/// <summary>
	/// Remembered by selectPlateButton so that playGem, called from a window, can repeat the same
	/// choice in execPlate.
	/// </summary>
	private PlateType selectType;

	private bool selectChain;

	private string plateLineupURL;

	private string plateNewsURL;

	/// <summary>
	/// Type of the last draw sent by execPlate. finishGetPlate keeps the current page only if the
	/// reloaded page still has this type.
	/// </summary>
	private PlateType beforePlateType;

	private NewPlateEvent dispEvent;

	public bool isPlayingAnim { get; set; }

	/// <summary>
	/// Sent with execPlate's requests and shown by plateFetchChecked. updatePage and
	/// startInitNewPlate reset them to 0.
	/// </summary>
	public int getMogPoint { get; set; }

	public int getMogPointID { get; set; }

	public int needGem { get; set; }

	/// <summary>
	/// When set, Update reloads the menu on the next frame and keeps the current page.
	/// </summary>
	public bool reloadPlate { get; set; }

	public NewPlateEvent DispEvent
	{
		get
		{
			return dispEvent;
		}
	}

	public bool isGemShopOpen { get; set; }

	private void Awake()
	{
		NewPlateObj = base.gameObject;
		NewPlate = this;
	}

	public override GameObject Initialize()
	{
		return base.gameObject;
	}

	/// <summary>
	/// Runs the reload from the main loop with false, so dispPageNum and beforePlateType survive
	/// the reload.
	/// </summary>
	private void Update()
	{
		if (reloadPlate)
		{
			reloadPlate = false;
			startInitNewPlate(false);
		}
	}

	/// <summary>
	/// LateUpdate runs after the tween has moved moveAnimObj this frame, so the banner row follows
	/// without a one-frame lag. Only x is copied.
	/// </summary>
	private void LateUpdate()
	{
		if (isPlayingAnim)
		{
			bannerParent.transform.localPosition = new Vector3(moveAnimObj.transform.localPosition.x, bannerParent.transform.localPosition.y, bannerParent.transform.localPosition.z);
		}
	}

	/// <summary>
	/// Takes an object so it can carry a boxed bool. A null or non-bool argument throws at the
	/// cast. true sends the menu back to page 0.
	/// </summary>
	public void startInitNewPlate(object init_page_obj)
	{
		if ((bool)init_page_obj)
		{
			dispPageNum = 0;
			beforePlateType = PlateType.None;
		}
		// Values from an earlier page or draw must not leak into the new request.
		isPlayingAnim = false;
		getMogPoint = 0;
		getMogPointID = 0;
		needGem = 0;
		MenuCommon.UI newUI = MenuCommon.UI.Categorie | MenuCommon.UI.ScrollActivity;
		if (!MainMenuScript.IsTutorial)
		{
			newUI |= MenuCommon.UI.ReturnButton;
		}
		MainMenuScript.updateMogNutNum(MenuCommon.UserPoint.MogNut);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Plate);
		MainMenuScript.setUI(newUI, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[1]);
		MainMenuScript.setSubCategoryName(string.Empty, false);
		// Reuses the main menu's alpha scroll bar as this panel's vertical bar, moved to y 0, and
		// shows it only while dragging.
		UIScrollBar component = MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().alphaScrollBar;
		component.transform.localPosition = new Vector3(component.transform.localPosition.x, 0f, component.transform.localPosition.z);
		plateDragPanel.verticalScrollBar = component;
		plateDragPanel.showScrollBars = UIDraggablePanel.ShowCondition.WhenDragging;
		// Kept hidden until finishLoadBanner has built the banners, and hidden for good if the
		// event list is empty.
		plateRoot.SetActive(false);
		new GameObject("plate_new_info_apiobj").AddComponent<Plate_newinformation>().startGet(this);
		Utility.startIndicator();
		MainMenuScript.dispMenuInputMask();
		// Clears the daily checks once the log is not marked as checked today, so daily dots can
		// show again.
		if (!MenuCommon.PlateDisplayLog.alreadyCheckToday())
		{
			MenuCommon.PlateDisplayLog.resetDailyCheck();
		}
	}

	/// <summary>
	/// Replaces the event list and bonus map, keeps or resets the page, then starts banner loading
	/// by coroutine name. Example: the user was on page 2, drew Mog, and page 2 is still Mog after
	/// the reload, so the page stays at 2. If page 2 now holds another type, or fewer than 3 events
	/// exist, it returns to 0.
	/// </summary>
	public void finishGetPlate(List<NewPlateEvent> event_list, Dictionary<PlateBonusType, MogBonus> bonus)
	{
		plateEventList = event_list;
		bonusMogData = bonus;
		if (plateEventList.Count <= dispPageNum)
		{
			dispPageNum = 0;
			beforePlateType = PlateType.None;
		}
		else if (plateEventList[dispPageNum].type != beforePlateType)
		{
			dispPageNum = 0;
			beforePlateType = PlateType.None;
		}
		StartCoroutine("loadPlateBanner");
	}

	/// <summary>
	/// Loads banners one event at a time, in list order, and calls finishLoadBanner once after the
	/// last one.
	/// </summary>
	private System.Collections.IEnumerator loadPlateBanner()
	{
		// LoadFromCacheOrDownload uses Unity's cache, so the loop waits until that cache is ready.
		while (!Caching.ready)
		{
			yield return null;
		}
		for (int i = 0; i < plateEventList.Count; i++)
		{
			string url = $"{DefineURL.AssetBundleURL}{plateEventList[i].assetName}";
			Utility.Log("AssetBundleURL : " + url);
			// The using block disposes each WWW at the end of its iteration, including when the
			// continue below skips the rest.
			using (WWW www = WWW.LoadFromCacheOrDownload(url, DefineURL.IUnityVersion))
			{
				yield return www;
				AssetBundle bundle;
				if (www.error == null)
				{
					bundle = www.assetBundle;
				}
				else
				{
					Utility.Log("AssetBundle Load Error1: " + www.error);
					Utility.Log("AssetBundle Load Error2: " + plateEventList[i].assetName);
					continue;
				}
				plateEventList[i].bannerAtlas = ((GameObject)bundle.mainAsset).GetComponent<UIAtlas>();
				// Unload(false) frees the bundle's data but leaves the already loaded atlas
				// usable.
				bundle.Unload(false);
				bundle = null;
			}
		}
		finishLoadBanner();
		yield break;
	}

	/// <summary>
	/// Rebuilds the banner row and the page dots from plateEventList, then shows page dispPageNum
	/// without animation.
	/// </summary>
	private void finishLoadBanner()
	{
		MainMenuScript.closeMenuInputMask();
		Utility.endIndicator();
		int childCount = bannerParent.transform.childCount;
		// Destroy takes effect at the end of the frame, so the children stay in place while the
		// loop indexes them by position.
		for (int i = 0; i < childCount; i++)
		{
			Object.Destroy(bannerParent.transform.GetChild(i).gameObject);
		}
		pagePointList.Clear();
		childCount = pointParent.transform.childCount;
		for (int j = 0; j < childCount; j++)
		{
			Object.Destroy(pointParent.transform.GetChild(j).gameObject);
		}
		plateRoot.transform.localPosition = Vector3.zero;
		// With no events, the old banners and dots are already removed and the menu stays hidden.
		// updatePage is never reached, so it never indexes an empty list.
		if (plateEventList == null || plateEventList.Count == 0)
		{
			plateRoot.SetActive(false);
			return;
		}
		for (int k = 0; k < plateEventList.Count; k++)
		{
			UISprite uISprite = Object.Instantiate(bannerTemplate);
			uISprite.transform.parent = bannerParent.transform;
			uISprite.transform.localScale = bannerTemplate.transform.localScale;
			// Example: with bannerInterval 600, page 2 sits 1200 right of the base, and
			// calcBannerParentPosX(2) = -1200 brings it back into view.
			uISprite.transform.localPosition = new Vector3(bannerBasePosition.x + bannerInterval * (float)k, bannerBasePosition.y, bannerBasePosition.z);
			uISprite.atlas = plateEventList[k].bannerAtlas;
			uISprite.spriteName = plateEventList[k].bannerName;
			uISprite.gameObject.SetActive(true);
			// isNew is recomputed from the saved display log. Only Mog, AllGold and Chaos can
			// become new; Gil and Nut pages are never new here.
			plateEventList[k].isNew = false;
			switch (plateEventList[k].type)
			{
			case PlateType.Mog:
				plateEventList[k].isNew = !MenuCommon.PlateDisplayLog.MogList.Contains(plateEventList[k].setID);
				// A Mog set already checked today, or Gil already checked today, loses its daily
				// dot. Otherwise the server value of dailyNotification is kept.
				if (MenuCommon.PlateDisplayLog.CheckDailyMogList.Contains(plateEventList[k].setID))
				{
					plateEventList[k].dailyNotification = false;
				}
				break;
			case PlateType.AllGold:
				plateEventList[k].isNew = !MenuCommon.PlateDisplayLog.AllGoldList.Contains(plateEventList[k].setID);
				break;
			case PlateType.Chaos:
				plateEventList[k].isNew = !MenuCommon.PlateDisplayLog.ChaosList.Contains(plateEventList[k].setID);
				break;
			case PlateType.Gil:
				if (MenuCommon.PlateDisplayLog.CheckDailyGil)
				{
					plateEventList[k].dailyNotification = false;
				}
				break;
			}
			NewPlatePagePointTemplate newPlatePagePointTemplate = Object.Instantiate(pointTemplate);
			newPlatePagePointTemplate.transform.parent = pointParent.transform;
			newPlatePagePointTemplate.transform.localScale = pointTemplate.transform.localScale;
			// Centres the dots on the base. Example: 3 events with pointInterval 40 give offsets
			// -40, 0 and 40.
			newPlatePagePointTemplate.transform.localPosition = new Vector3(pointBasePosition.x + (0f - pointInterval) * (float)(plateEventList.Count - 1) / 2f + pointInterval * (float)k, pointBasePosition.y, pointBasePosition.z);
			newPlatePagePointTemplate.Initialize(k, plateEventList[k].isNew, plateEventList[k].dailyNotification);
			newPlatePagePointTemplate.gameObject.SetActive(true);
			pagePointList.Add(newPlatePagePointTemplate);
		}
		// Clones copy the template's active state, so each clone is switched on explicitly and the
		// template is hidden only after cloning.
		bannerTemplate.gameObject.SetActive(false);
		pointTemplate.gameObject.SetActive(false);
		// Sizes the bar to cover the dot span. 3 events with interval 40 give x scale 80 +
		// pointBarOverScaleSize.
		pointBar.transform.localScale = new Vector3(pointInterval * (float)(plateEventList.Count - 1) + pointBarOverScaleSize, pointBar.transform.localScale.y, pointBar.transform.localScale.z);
		MainMenuScript.addUI(MenuCommon.UI.None, MenuCommon.UI2.AlphaScrollBar);
		updatePage(true);
		plateRoot.transform.localPosition = Vector3.zero;
		plateRoot.SetActive(true);
		plateDrag.clippingReset();
	}

	/// <summary>
	/// Requires a non-empty plateEventList with dispPageNum in range. It snaps the banner row to
	/// the page, clears the mog point and gem values of the previous page, then rebuilds the page's
	/// buttons.
	/// </summary>
	private void updatePage(bool skip_anim)
	{
		isPlayingAnim = false;
		bannerParent.transform.localPosition = new Vector3(calcBannerParentPosX(dispPageNum), bannerParent.transform.localPosition.y, bannerParent.transform.localPosition.z);
		getMogPoint = 0;
		getMogPointID = 0;
		needGem = 0;
		dispEvent = plateEventList[dispPageNum];
		updateEventDependData(plateEventList[dispPageNum], skip_anim);
	}

	/// <summary>
	/// The negative of the page's banner offset. Page 0 is at 0 and page 3 with interval 600 is at
	/// -1800.
	/// </summary>
	private float calcBannerParentPosX(int page)
	{
		return 0f - bannerInterval * (float)page;
	}

	/// <summary>
	/// Builds everything that depends on the page's event: prices and captions, the bonus panel,
	/// the buttons, web links, page cursors, animations, dots, the seen-log and the tutorial
	/// cursor.
	/// </summary>
	private void updateEventDependData(NewPlateEvent event_data, bool skip_anim)
	{
		int price = 0;
		int chainPrice = 0;
		string info = string.Empty;
		string chainInfo = string.Empty;
		PlateBonusType plateBonusType = PlateBonusType.None;
		PlateBonusType chainBonusType = PlateBonusType.None;
		bool isSale = false;
		bool isChainSale = false;
		variableAnimList.Clear();
		// Only Mog pages set prices here, in the order daily, Exa, Endless, then normal. The first
		// true flag wins. Other types keep price 0, an empty caption and bonus None.
		switch (event_data.type)
		{
		case PlateType.Mog:
			if (event_data.isDailyEnabled)
			{
				price = MasterData.UseGemDefineData["plate_moogle_daily"];
				info = ButtonInfo_DailyMog;
				plateBonusType = PlateBonusType.MogDaily;
				isSale = true;
			}
			else if (event_data.isExa)
			{
				price = MasterData.UseGemDefineData["festa_moogle_search"];
				info = ButtonInfo_Exa;
				plateBonusType = PlateBonusType.ExaMog;
				isSale = true;
			}
			else if (event_data.isEndless)
			{
				price = MasterData.UseGemDefineData["festa_moogle_search"];
				info = ButtonInfo_Adv;
				plateBonusType = PlateBonusType.AdvMog;
				isSale = true;
			}
			else
			{
				price = MasterData.UseGemDefineData["plate_moogle_search"];
				plateBonusType = PlateBonusType.Mog;
			}
			// The chain price is chosen separately, with the daily-chain flag first. So a page can
			// have a daily single draw and a non-daily chain draw.
			if (event_data.isDailyChainEnabled)
			{
				chainPrice = MasterData.UseGemDefineData["plate_limited_chain"];
				chainInfo = ButtonInfo_DailyMogChain;
				chainBonusType = PlateBonusType.MogChainDaily;
				isChainSale = true;
			}
			else if (event_data.isExa)
			{
				chainPrice = MasterData.UseGemDefineData["festa_moogle_chain"];
				chainInfo = ButtonInfo_ExaChain;
				chainBonusType = PlateBonusType.ExaMogChain;
				isChainSale = true;
			}
			else if (event_data.isEndless)
			{
				chainPrice = MasterData.UseGemDefineData["festa_moogle_chain"];
				chainInfo = ButtonInfo_AdvChain;
				chainBonusType = PlateBonusType.AdvMogChain;
				isChainSale = true;
			}
			else
			{
				chainPrice = MasterData.UseGemDefineData["plate_moogle_chain"];
				chainInfo = ButtonInfo_Chain;
				chainBonusType = PlateBonusType.MogChain;
			}
			break;
		}
		// seedNews is hidden when the chosen bonus type has no entry in bonusMogData.
		MogBonus mogBonus = null;
		if (bonusMogData != null && bonusMogData.ContainsKey(plateBonusType))
		{
			mogBonus = bonusMogData[plateBonusType];
		}
		seedNews.Initialize(mogBonus);
		seedNews.gameObject.SetActive(mogBonus != null);
		MogBonus chainMogBonus = null;
		if (bonusMogData != null && bonusMogData.ContainsKey(chainBonusType))
		{
			chainMogBonus = bonusMogData[chainBonusType];
		}
		// Old buttons are removed with a deferred destroy before the new ones are cloned under the
		// same parent.
		int childCount = buttonParent.transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			Object.Destroy(buttonParent.transform.GetChild(i).gameObject);
		}
		switch (event_data.type)
		{
		case PlateType.Mog:
		{
			NewPlateButtonTemplate newPlateButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateButtonTemplate.transform.parent = buttonParent.transform;
			newPlateButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateButtonTemplate.transform.localPosition = buttonBasePosition_L;
			// Mog single button on the left. Its flag after the caption is always true, while the
			// chain button's flag is false during the tutorial.
			newPlateButtonTemplate.Initialize(event_data.type, false, price.ToString(), info, true, isSale, mogBonus);
			newPlateButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateButtonTemplate.getAnimSet());
			NewPlateButtonTemplate newPlateChainButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateChainButtonTemplate.transform.parent = buttonParent.transform;
			newPlateChainButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateChainButtonTemplate.transform.localPosition = buttonBasePosition_R;
			newPlateChainButtonTemplate.Initialize(event_data.type, true, chainPrice.ToString(), chainInfo, !MainMenuScript.IsTutorial, isChainSale, chainMogBonus);
			newPlateChainButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateChainButtonTemplate.getAnimSet());
			break;
		}
		case PlateType.AllGold:
		{
			NewPlateButtonTemplate newPlateButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateButtonTemplate.transform.parent = buttonParent.transform;
			newPlateButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateButtonTemplate.transform.localPosition = buttonBasePosition_One;
			newPlateButtonTemplate.Initialize(event_data.type, true, MasterData.UseGemDefineData["plate_moogle_chain_gold_new"].ToString(), ButtonInfo_AllGold, !MainMenuScript.IsTutorial, false, mogBonus);
			newPlateButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateButtonTemplate.getAnimSet());
			break;
		}
		case PlateType.Chaos:
		{
			NewPlateButtonTemplate newPlateButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateButtonTemplate.transform.parent = buttonParent.transform;
			newPlateButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateButtonTemplate.transform.localPosition = buttonBasePosition_One;
			newPlateButtonTemplate.Initialize(event_data.type, true, MasterData.UseGemDefineData["plate_moogle_chain_chaos"].ToString(), ButtonInfo_Chaos, !MainMenuScript.IsTutorial, false, mogBonus);
			newPlateButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateButtonTemplate.getAnimSet());
			break;
		}
		case PlateType.Nut:
		{
			NewPlateButtonTemplate newPlateButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateButtonTemplate.transform.parent = buttonParent.transform;
			newPlateButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateButtonTemplate.transform.localPosition = buttonBasePosition_One;
			// The Nut price is always shown as 1, and the button's flag needs at least one MogNut
			// outside the tutorial.
			newPlateButtonTemplate.Initialize(event_data.type, false, "1", ButtonInfo_Nut, MenuCommon.UserPoint.MogNut > 0 && !MainMenuScript.IsTutorial, false, mogBonus);
			newPlateButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateButtonTemplate.getAnimSet());
			break;
		}
		case PlateType.Gil:
		{
			NewPlateButtonTemplate newPlateButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateButtonTemplate.transform.parent = buttonParent.transform;
			newPlateButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateButtonTemplate.transform.localPosition = buttonBasePosition_L;
			// freePlateState 1 shows a free Gil button. Otherwise the flag compares the Gil
			// balance with SearchGil. Example: 900 Gil against a cost of 1000 gives false.
			if (MainMenuScript.freePlateState == 1)
			{
				newPlateButtonTemplate.Initialize(event_data.type, false, "無料", ButtonInfo_DailyGIl, !MainMenuScript.IsTutorial, false, mogBonus);
			}
			else
			{
				newPlateButtonTemplate.Initialize(event_data.type, false, MasterData.UserDefaultData.SearchGil.ToString(), info, MenuCommon.UserPoint.Gil >= MasterData.UserDefaultData.SearchGil && !MainMenuScript.IsTutorial, false, mogBonus);
			}
			newPlateButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateButtonTemplate.getAnimSet());
			NewPlateButtonTemplate newPlateChainButtonTemplate = Object.Instantiate(buttonTemplate);
			newPlateChainButtonTemplate.transform.parent = buttonParent.transform;
			newPlateChainButtonTemplate.transform.localScale = buttonTemplate.transform.localScale;
			newPlateChainButtonTemplate.transform.localPosition = buttonBasePosition_R;
			// The Gil chain caption is chainInfo, which stays empty because only Mog pages set it.
			newPlateChainButtonTemplate.Initialize(event_data.type, true, MasterData.UserDefaultData.SearchGilChain.ToString(), chainInfo, MenuCommon.UserPoint.Gil >= MasterData.UserDefaultData.SearchGilChain && !MainMenuScript.IsTutorial, false, chainMogBonus);
			newPlateChainButtonTemplate.gameObject.SetActive(true);
			variableAnimList.AddRange(newPlateChainButtonTemplate.getAnimSet());
			break;
		}
		}
		// The template is hidden after use for the same reason as the banner and dot templates.
		buttonTemplate.gameObject.SetActive(false);
		switch (event_data.type)
		{
		case PlateType.Gil:
			plateLineupURL = DefineURL.PlateLineup_Gil;
			plateNewsURL = string.Empty;
			break;
		case PlateType.Mog:
			// Mog links exist only when the event supplies lineupParam or newsURL. The news link
			// also embeds the session ID. Other types use fixed lineup URLs and no news link.
			plateLineupURL = ((!string.IsNullOrEmpty(event_data.lineupParam)) ? $"{DefineURL.PlateLineup_Gem}{event_data.lineupParam}" : string.Empty);
			plateNewsURL = ((!string.IsNullOrEmpty(event_data.newsURL)) ? string.Format(DefineURL.PlateNews, MenuCommon.UserCore.SessionID, event_data.newsURL) : string.Empty);
			break;
		case PlateType.AllGold:
			plateLineupURL = DefineURL.PlateLineup_AllGold;
			plateNewsURL = string.Empty;
			break;
		case PlateType.Chaos:
			plateLineupURL = DefineURL.PlateLineup_Chaos;
			plateNewsURL = string.Empty;
			break;
		case PlateType.Nut:
			plateLineupURL = DefineURL.PlateLineup_MogNut;
			plateNewsURL = string.Empty;
			break;
		}
		// Each link button is shown only when its URL is non-empty.
		lineupButton.SetActive(!string.IsNullOrEmpty(plateLineupURL));
		newsButton.SetActive(!string.IsNullOrEmpty(plateNewsURL));
		nutRoot.SetActive(event_data.type == PlateType.Nut);
		nutNum.text = MenuCommon.UserPoint.MogNut.ToString();
		// The first page never shows the previous cursor, and a single page shows neither cursor.
		// The last page shows only the previous cursor.
		if (dispPageNum == 0)
		{
			prePageCursor.SetActive(false);
			if (plateEventList.Count > 1)
			{
				nextPageCursor.SetActive(true);
			}
			else
			{
				nextPageCursor.SetActive(false);
			}
		}
		else if (dispPageNum == plateEventList.Count - 1)
		{
			prePageCursor.SetActive(true);
			nextPageCursor.SetActive(false);
		}
		else
		{
			prePageCursor.SetActive(true);
			nextPageCursor.SetActive(true);
		}
		// The animated path plays the show animations. The skip path sets their scales to one and
		// resets the drag position instead.
		if (!skip_anim)
		{
			foreach (NewPlateAnimSet fixAnim in fixAnimList)
			{
				fixAnim.play(true);
			}
			foreach (NewPlateAnimSet variableAnim in variableAnimList)
			{
				variableAnim.play(true);
			}
		}
		else
		{
			foreach (NewPlateAnimSet fixAnim2 in fixAnimList)
			{
				fixAnim2.transform.localScale = Vector3.one;
			}
			foreach (NewPlateAnimSet variableAnim2 in variableAnimList)
			{
				variableAnim2.transform.localScale = Vector3.one;
			}
			plateDrag.posReset();
		}
		// Assumes pagePointList has one dot per event, as built by finishLoadBanner. Only the
		// current page's dot is enabled.
		for (int j = 0; j < plateEventList.Count; j++)
		{
			pagePointList[j].setEnabled(j == dispPageNum);
		}
		bool isLogChanged = false;
		// Records that this page was seen and saves only if a list changed. Example: a Mog set
		// with ID 7 seen for the first time is added to both Mog lists, then saved.
		switch (event_data.type)
		{
		case PlateType.Mog:
			if (!MenuCommon.PlateDisplayLog.MogList.Contains(event_data.setID))
			{
				MenuCommon.PlateDisplayLog.MogList.Add(event_data.setID);
				isLogChanged = true;
			}
			if (!MenuCommon.PlateDisplayLog.CheckDailyMogList.Contains(event_data.setID))
			{
				MenuCommon.PlateDisplayLog.CheckDailyMogList.Add(event_data.setID);
				isLogChanged = true;
			}
			plateEventList[dispPageNum].dailyNotification = false;
			break;
		case PlateType.AllGold:
			if (!MenuCommon.PlateDisplayLog.AllGoldList.Contains(event_data.setID))
			{
				MenuCommon.PlateDisplayLog.AllGoldList.Add(event_data.setID);
				isLogChanged = true;
			}
			break;
		case PlateType.Chaos:
			if (!MenuCommon.PlateDisplayLog.ChaosList.Contains(event_data.setID))
			{
				MenuCommon.PlateDisplayLog.ChaosList.Add(event_data.setID);
				isLogChanged = true;
			}
			break;
		// Gil sets the daily flag and saves on every view, even when the flag was already set.
		case PlateType.Gil:
			MenuCommon.PlateDisplayLog.CheckDailyGil = true;
			plateEventList[dispPageNum].dailyNotification = false;
			isLogChanged = true;
			break;
		}
		// The page's new mark is cleared locally whatever the type, so the dot loses it on the
		// next rebuild.
		plateEventList[dispPageNum].isNew = false;
		if (isLogChanged)
		{
			MenuCommon.SavePlateDispLog();
		}
		// Tutorial step 9 points the cursor at this page's buttons.
		if (MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == 9)
		{
			tutorialCursor.SetActive(true);
			TutorialCommon.SetContinue(0);
		}
		else
		{
			tutorialCursor.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the web view on the current page's lineup URL behind an input mask. Does nothing
	/// during the tutorial.
	/// </summary>
	private void selectLineupButton()
	{
		if (!MainMenuScript.IsTutorial)
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispMenuInputMask();
			MainMenuScript.dispWebViewCloseButton();
			MainMenuScript.setActiveWebView(true, plateLineupURL, false, false);
		}
	}

	private void selectNewsButton()
	{
		if (!MainMenuScript.IsTutorial)
		{
			SoundDrv.PlaySe("se1001");
			MainMenuScript.dispMenuInputMask();
			MainMenuScript.dispWebViewCloseButton();
			MainMenuScript.setActiveWebView(true, plateNewsURL, false, false);
		}
	}

	/// <summary>
	/// Has no bounds check. It relies on the previous cursor being hidden on the first page, and
	/// the next cursor on the last one.
	/// </summary>
	private void selectPrePageCursor()
	{
		if (!isPlayingAnim && !MainMenuScript.IsTutorial)
		{
			SoundDrv.PlaySe("se1001");
			changePage(dispPageNum, dispPageNum - 1);
			dispPageNum--;
		}
	}

	private void selectNextPageCursor()
	{
		if (!isPlayingAnim && !MainMenuScript.IsTutorial)
		{
			SoundDrv.PlaySe("se1001");
			changePage(dispPageNum, dispPageNum + 1);
			dispPageNum++;
		}
	}

	/// <summary>
	/// Ignored for the current page, during a page tween, and during the tutorial.
	/// </summary>
	public void selectPagePoint(int page)
	{
		if (dispPageNum != page && !isPlayingAnim && !MainMenuScript.IsTutorial)
		{
			SoundDrv.PlaySe("se1001");
			changePage(dispPageNum, page);
			dispPageNum = page;
		}
	}

	/// <summary>
	/// Unlike the cursor methods, the swipes check bounds themselves and play no sound.
	/// </summary>
	public void swipeLeft()
	{
		if (!isPlayingAnim && !MainMenuScript.IsTutorial && dispPageNum > 0)
		{
			changePage(dispPageNum, dispPageNum - 1);
			dispPageNum--;
		}
	}

	public void swipeRight()
	{
		if (!isPlayingAnim && !MainMenuScript.IsTutorial && dispPageNum < plateEventList.Count - 1)
		{
			changePage(dispPageNum, dispPageNum + 1);
			dispPageNum++;
		}
	}

	/// <summary>
	/// Moves moveAnimObj from the old page's position to the new one. Example: with interval 600,
	/// page 1 to 2 tweens from -600 to -1200. LateUpdate drags the banners along, and the tween
	/// calls finishChangePageAnim by name when done.
	/// </summary>
	private void changePage(int page_from, int page_to)
	{
		if (page_from != page_to)
		{
			moveAnimObj.transform.localPosition = new Vector3(calcBannerParentPosX(page_from), 0f, 0f);
			TweenPosition tweenPosition = TweenPosition.Begin(moveAnimObj, moveAnimDuration, new Vector3(calcBannerParentPosX(page_to), 0f, 0f));
			tweenPosition.method = moveAnimMethod;
			tweenPosition.eventReceiver = base.gameObject;
			tweenPosition.callWhenFinished = "finishChangePageAnim";
			// play(false) runs on all current animations for the outgoing page. The new page plays
			// its own animations after updatePage rebuilds it.
			foreach (NewPlateAnimSet fixAnim in fixAnimList)
			{
				fixAnim.play(false);
			}
			foreach (NewPlateAnimSet variableAnim in variableAnimList)
			{
				variableAnim.play(false);
			}
			// Blocks every navigation method until finishChangePageAnim clears it.
			isPlayingAnim = true;
		}
	}

	private void finishChangePageAnim()
	{
		isPlayingAnim = false;
		updatePage(false);
	}

	/// <summary>
	/// Entry point for a plate button. Gil and Nut go through a confirmation window whose callback
	/// calls execPlate. Mog, AllGold and Chaos send a request with 10 and zero mog point values
	/// right away. selectType and selectChain are stored for playGem.
	/// </summary>
	public void selectPlateButton(PlateType type, bool is_chain)
	{
		int num = -1;
		bool is_chaos = false;
		bool is_allgold = false;
		bool is_gil_chain = false;
		selectType = type;
		selectChain = is_chain;
		switch (type)
		{
		case PlateType.Gil:
			if (!is_chain)
			{
				// PlateSearch must have a value before the Gil draw, so a null one is set to
				// DateTime.MinValue.
				if (!MenuCommon.UserCore.PlateSearch.HasValue)
				{
					MenuCommon.UserCore.PlateSearch = System.DateTime.MinValue;
				}
				// freePlateState 0 asks for confirmation with the cost and balance. Any other
				// state draws for free without a window.
				if (MainMenuScript.freePlateState == 0)
				{
					MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[0], MasterData.UserDefaultData.SearchGil, MenuCommon.UserPoint.Gil), Vector2.zero, base.gameObject, "playGil", "はい", base.gameObject, "cancelPlate", "いいえ", false, "プレミアムメモリアを返喚する");
				}
				else
				{
					execPlate(PlateType.Gil, false, true);
				}
			}
			else
			{
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[1], MasterData.UserDefaultData.SearchGilChain, MenuCommon.UserPoint.Gil), Vector2.zero, base.gameObject, "playGilChain", "はい", base.gameObject, "cancelPlate", "いいえ", false, "プレミアムメモリアを返喚する");
			}
			break;
		case PlateType.Mog:
			if (!is_chain)
			{
				num = 10;
				MenuCommon.PlateMode = 10;
				if (MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == 9)
				{
					TutorialCommon.SetContinue(0);
				}
			}
			else
			{
				num = 10;
				MenuCommon.PlateMode = 10;
			}
			break;
		case PlateType.AllGold:
			num = 10;
			MenuCommon.PlateMode = 10;
			is_allgold = true;
			break;
		case PlateType.Nut:
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[8], MenuCommon.UserPoint.MogNut), Vector2.zero, base.gameObject, "playNut", "はい", base.gameObject, "cancelPlate", "いいえ", false, "プレミアムメモリアを返喚する");
			break;
		case PlateType.Chaos:
			num = 10;
			MenuCommon.PlateMode = 10;
			is_chaos = true;
			break;
		}
		// Gil and Nut leave num at -1, so only their windows are opened here.
		if (num != -1)
		{
			MainMenuScript.dispMenuInputMask();
			GameObject gameObject = new GameObject("plate_apiobj");
			if (!is_chain)
			{
				gameObject.AddComponent<Plate_get>().startFetch(this, num, dispEvent.setID, dispEvent.isDailyEnabled, dispEvent.isExa, dispEvent.isEndless, 0, 0);
			}
			else
			{
				// is_gil_chain is always false on this path.
				gameObject.AddComponent<Plate_chain>().startFetch(this, num, dispEvent.setID, dispEvent.isExa, dispEvent.isEndless, is_gil_chain, is_chaos, is_allgold, 0, 0);
			}
		}
	}

	/// <summary>
	/// Called by name from the confirmation windows. The window is closed and input masked before
	/// execPlate sends the request.
	/// </summary>
	private void playGil()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		execPlate(PlateType.Gil, false);
	}

	private void playGilChain()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		execPlate(PlateType.Gil, true);
	}

	private void playNut()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		execPlate(PlateType.Nut, false);
	}

	/// <summary>
	/// Callback of the window shown by plateFetchChecked. It repeats the choice stored by
	/// selectPlateButton.
	/// </summary>
	private void playGem()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		execPlate(selectType, selectChain);
	}

	/// <summary>
	/// Used as the no or close callback of every window here. Clearing semaphore lets the plate
	/// buttons take input again.
	/// </summary>
	private void cancelPlate()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		NewPlateButtonTemplate.semaphore = false;
	}

	/// <summary>
	/// Sends the actual draw request. num and MenuCommon.PlateMode are set per type and chain flag,
	/// and single draws use Plate_get while chain draws use Plate_chain. Gil single sends 0 when
	/// free and 5 when paid. Nut sends 6 with PlateMode 4.
	/// </summary>
	private void execPlate(PlateType type, bool is_chain, bool is_free = false)
	{
		int num = -1;
		bool is_chaos = false;
		bool is_allgold = false;
		bool is_gil_chain = false;
		switch (type)
		{
		case PlateType.Gil:
			if (!is_chain)
			{
				if (is_free)
				{
					num = 0;
					MenuCommon.PlateMode = 0;
				}
				else
				{
					num = 5;
					MenuCommon.PlateMode = 5;
				}
			}
			else
			{
				// The Gil ten-draw sends 0 with is_gil_chain set, which tells it apart from the other
				// chain draws that also send 0.
				num = 0;
				MenuCommon.PlateMode = 1;
				is_gil_chain = true;
			}
			break;
		case PlateType.Mog:
			if (!is_chain)
			{
				num = 1;
				MenuCommon.PlateMode = 1;
				// In tutorial step 9 the Mog single draw advances the tutorial to step 10 and
				// saves before the request.
				if (MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == 9)
				{
					TutorialCommon.SetContinue(0);
					MenuCommon.Tutorial2.Progress = 10;
					MenuCommon.SaveTutorial();
					MainMenuScript.closeFooterInputMask();
				}
			}
			else
			{
				num = 0;
				MenuCommon.PlateMode = 1;
			}
			break;
		case PlateType.AllGold:
			num = 0;
			is_allgold = true;
			MenuCommon.PlateMode = 1;
			break;
		case PlateType.Nut:
			num = 6;
			MenuCommon.PlateMode = 4;
			break;
		case PlateType.Chaos:
			num = 0;
			is_chaos = true;
			MenuCommon.PlateMode = 1;
			break;
		}
		if (num != -1)
		{
			// Recorded so that the menu reload in finishGetPlate stays on this page if it still
			// has the same type.
			beforePlateType = type;
			MainMenuScript.dispMenuInputMask();
			GameObject gameObject = new GameObject("plate_apiobj");
			if (!is_chain)
			{
				// Unlike selectPlateButton, these requests carry the current getMogPoint and
				// getMogPointID.
				gameObject.AddComponent<Plate_get>().startFetch(this, num, dispEvent.setID, dispEvent.isDailyEnabled, dispEvent.isExa, dispEvent.isEndless, getMogPoint, getMogPointID);
			}
			else
			{
				gameObject.AddComponent<Plate_chain>().startFetch(this, num, dispEvent.setID, dispEvent.isExa, dispEvent.isEndless, is_gil_chain, is_chaos, is_allgold, getMogPoint, getMogPointID);
			}
		}
	}

	/// <summary>
	/// Builds the confirmation for a gem draw. The window text index comes from the flags in
	/// priority order: chaos, all-gold, daily chain, Exa, Endless, then plain. For example, a Mog
	/// chain on an Exa page without the daily chain uses index 6. needGem and the gem balance fill
	/// the text.
	/// </summary>
	public void plateFetchChecked(bool is_chain, bool is_chaos, bool is_allgold)
	{
		bool indicatorDisp = false;
		MainMenuScript.closeMenuInputMask();
		int num;
		if (is_chain)
		{
			if (is_chaos)
			{
				num = 12;
			}
			else if (is_allgold)
			{
				num = 11;
			}
			else if (dispEvent.isDailyChainEnabled)
			{
				num = 7;
			}
			else if (plateEventList[dispPageNum].isExa)
			{
				num = 6;
			}
			else if (plateEventList[dispPageNum].isEndless)
			{
				num = 10;
			}
			else
			{
				num = 4;
			}
		}
		else if (dispEvent.isDailyEnabled)
		{
			num = 3;
		}
		else if (plateEventList[dispPageNum].isExa)
		{
			num = 5;
		}
		else if (plateEventList[dispPageNum].isEndless)
		{
			num = 9;
		}
		else
		{
			num = 2;
		}
		// In tutorial step 9 the window is an OK window with the cursor shown, so it cannot be
		// declined.
		MenuCommon.WindowType type = MenuCommon.WindowType.YES_NO;
		if (MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == 9)
		{
			type = MenuCommon.WindowType.OK;
			indicatorDisp = true;
		}
		string text = string.Format(MenuCommon.WindowTextDataDict[num], needGem, MenuCommon.UserPoint.Gem);
		// The mog point bonus line is added only when both values are positive and the ID exists
		// in UnitStockData. The validity line is added only when that entry returns a date string.
		if (getMogPoint > 0 && getMogPointID > 0 && MasterData.UnitStockData.ContainsKey(getMogPointID))
		{
			m_unit_stock m_unit_stock2 = MasterData.UnitStockData[getMogPointID];
			text += $"\n\n[E05050]{m_unit_stock2.Name}x{getMogPoint}プレゼント";
			string validDateString = m_unit_stock2.getValidDateString();
			if (!string.IsNullOrEmpty(validDateString))
			{
				text += $"\n有効期間：{validDateString}";
			}
		}
		MainMenuScript.dispMenuWindow(type, text, Vector2.zero, base.gameObject, "playGem", "はい", base.gameObject, "cancelPlate", "いいえ", false, "プレミアムメモリアを返喚する");
		MainMenuScript.SetMenuWindowCursor(indicatorDisp);
	}

	/// <summary>
	/// Advances the tutorial as execPlate does, then loads the single or chain presentation scene.
	/// </summary>
	public void plateFetchSuccess(bool is_chain)
	{
		if (MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == 9)
		{
			TutorialCommon.SetContinue(0);
			MenuCommon.Tutorial2.Progress = 10;
			MenuCommon.SaveTutorial();
			MainMenuScript.closeFooterInputMask();
		}
		if (!is_chain)
		{
			DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Enshutu_Plate");
		}
		else
		{
			DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Enshutu_PlateChain");
		}
	}

	/// <summary>
	/// Maps a failed request to a window. Most event and festa errors and dailyError send the user
	/// to the title. notEnoughGem and notEnoughGil only close via cancelPlate, and updateMogPoint
	/// reloads the plate menu.
	/// </summary>
	public void plateFetchFailure(eResult code, bool is_chain, bool is_chaos, bool is_allgold)
	{
		switch (code)
		{
		case eResult.notEnoughGem:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[14], Vector2.zero, base.gameObject, "cancelPlate", "かくにん", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		// Shows the Gil confirmation again without closing the current window first. Its yes runs
		// playGil.
		case eResult.remainingTime:
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[0], MasterData.UserDefaultData.SearchGil, MenuCommon.UserPoint.Gil), Vector2.zero, base.gameObject, "playGil", "はい", base.gameObject, "cancelPlate", "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.charaNumError:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[16], Vector2.zero, base.gameObject, "gotoTitle", "かくにん", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.notFesta:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[17], Vector2.zero, base.gameObject, "gotoTitle", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.festaStart:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[18], Vector2.zero, base.gameObject, "gotoTitle", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.notEvent:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[19], Vector2.zero, base.gameObject, "gotoTitle", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.eventStart:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[20], Vector2.zero, base.gameObject, "gotoTitle", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.notEnoughGil:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[34], Vector2.zero, base.gameObject, "cancelPlate", "かくにん", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		case eResult.dailyError:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[93], Vector2.zero, base.gameObject, "gotoTitle", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		// The draw count in the text is 10 for a chain and 1 otherwise, and the label depends on
		// all-gold or chaos.
		case eResult.checkGemNg:
		{
			MainMenuScript.closeMenuWindow();
			string text = "モーグリに頼んで探索";
			if (is_allgold)
			{
				text = "モーグリ総動員で探索";
			}
			else if (is_chaos)
			{
				text = "モーグリに頼んで探索【混沌の魔窟】";
			}
			// The shop button is offered only when isGemShopOpen is set. Otherwise a plain close
			// window is shown.
			if (isGemShopOpen)
			{
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[13], is_chain ? 10 : 1, needGem, MenuCommon.UserPoint.Gem, text), Vector2.zero, base.gameObject, "gotoShop", "ショップへ", base.gameObject, "cancelPlate", "とじる", false, "プレミアムメモリアを返喚する");
			}
			else
			{
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, string.Format(MenuCommon.WindowTextDataDict[13], is_chain ? 10 : 1, needGem, MenuCommon.UserPoint.Gem, text), Vector2.zero, base.gameObject, "cancelPlate", "とじる", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			}
			MainMenuScript.closeMenuInputMask();
			break;
		}
		case eResult.updateMogPoint:
			MainMenuScript.closeMenuWindow();
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[21], Vector2.zero, base.gameObject, "gotoPlateTop", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			MainMenuScript.closeMenuInputMask();
			break;
		default:
			NewPlateButtonTemplate.semaphore = false;
			break;
		}
	}

	/// <summary>
	/// Callback for the error windows that leave the menu. It starts loading the title sequence.
	/// </summary>
	private void gotoTitle()
	{
		SoundDrv.PlaySe("se1001");
		SeqList.Title.EntryLoading();
	}

	/// <summary>
	/// Switches the body menu to the shop top, closing this menu's window and input mask first.
	/// </summary>
	private void gotoShop()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MainMenuScript.closeMenuInputMask();
		MainMenuScript.changeBodyMenu("Menu_Shop", Shop_Main.GobjMyself, "ShopTopActive", null, true, true, false, false);
	}

	/// <summary>
	/// Switches to the Menu_Plate body menu with setPlateMenu, after mog point data changed during
	/// a draw.
	/// </summary>
	private void gotoPlateTop()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		MenuCommon.staminaRatioCheckFlag = true;
		MainMenuScript.changeBodyMenu("Menu_Plate", Menu_PlateScript.MenuPlateScriptObject, "setPlateMenu", null, true, true, false, false);
	}
}
