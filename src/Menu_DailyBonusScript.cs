/*
 * Runs the login bonus presentation as a frame-driven phase machine held in nowPhase.
 * dispDailyBonus builds the regular board from the static PrizeDataSet. Update counts frames,
 * reveals the check mark on today's cell and then opens overlayWindow. pushWindowOK, from a tap or
 * Escape, closes the current window and finishWindowOutAnimation chains in turn to the monthly
 * friend EP window, the endless one and then each special bonus through checkSpecialBonus, which
 * waits for a card atlas before dispSpecialBonus builds that board and slides it in. When no
 * special bonus remains, EndBonus hands control back to the main menu. The static properties must
 * be filled before the board is shown, and the *_Special lists are read in parallel by
 * specialBonusIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class Menu_DailyBonusScript : BodyMenuBase
{
    /// <summary>
    /// Assigned in Awake and exposed through MenuDailyBonusScriptObject; a later instance that
    /// wakes overwrites an earlier one.
    /// </summary>
    static GameObject menuDailyBonusScriptObject;

    /// ログインボーナスオーバーレイウィンドウ
    public LoginBonusOverlayWindow overlayWindow;
    /// ログボランダム
    public EpBonusOverlayWindow epBonusWindow;

    /// ログインボーナス1項目テンプレートオブジェクト
    public GameObject itemTemplate;

    /// ログインボーナスウィンドウメインアンカーオブジェクト
    public UIAnchor mainAnchor;

    /// ログインボーナス1項目配置リストオブジェクト
    public GameObject itemList;

    /// フレンド紹介アイテムのアトラス
    public UIAtlas itemDefaultAtlas;

    /// 累計日数テキスト
    public UILabel totalDay;

    /// 特別ログインボーナスのカード絵
    public UISprite cardBG;

    /// 特別ログインボーナス用に非表示にするオブジェクト群
    public List<GameObject> specialRemoveItems;

    /// エンドレスフレンド報酬ウィンドウ
    public EpBonusOverlayWindow epBonusEndlessWindow;

    /// 残りルーキー日数テキスト
    public UILabel restRookieDay;

    //ログインボーナス受け渡し用パラメタ群
    /// ログインボーナスの報酬アイテム種別
    public static Define.eItemType BonusType { get; set; }
    /// ログインボーナスの報酬アイテムID
    public static int BonusID { get; set; }
    /// ログインボーナスの報酬アイテム数
    public static int BonusAmount { get; set; }
    /// ログイン月間日数
    public static int LoginCount { get; set; }
    /// 報酬詳細データのセット
    public static List<PrizeData> PrizeDataSet { get; set; }
    /// 特別ログインボーナスの報酬アイテム種別
    public static List<Define.eItemType> BonusType_Special { get; set; }
    /// 特別ログインボーナスの報酬アイテムID
    public static List<int> BonusID_Special { get; set; }
    /// 特別ログインボーナスの報酬アイテム数
    public static List<int> BonusAmount_Special { get; set; }
    /// 特別ログイン月間日数
    public static List<int> LoginCount_Special { get; set; }
    /// 特別報酬詳細データのセット
    public static List<List<PrizeData>> PrizeDataSet_Special { get; set; }
    //カードIDのセット
    public static List<int> CardID_Special { get; set; }
    //ルーキー判定値
    public static List<bool> IsRookie_Special { get; set; }
    //残りルーキー日数
    public static List<int> RookieDay_Special { get; set; }
    //初回累計ボーナス判定値
    public static List<bool> IsNewRookie_Special { get; set; }

    /// 累計ログイン日数
    public static int LoginNum { get; set; }
    public static string LabelText { get; set; }
    /// 月間ログインフレンド人数
    public static int FriendNum { get; set; }
    /// 月間ログインイーピー数
    public static int TakeNum { get; set; }
    /// 加算イーピー数
    public static int GetEpNum { get; set; }
    /// 月間ログインフレンド判定値
    public static bool IsNoFriend { get; set; }
    /// 返却されるイーピー数
    public static int BaseTakeEp { get; set; }
    /// エンドレスログインフレンド人数
    public static int FriendNumEndless { get; set; }
    /// エンドレスログインイーピー数
    public static int TakeNumEndless { get; set; }
    /// エンドレス加算イーピー数
    public static int GetEpNumEndless { get; set; }
    /// エンドレスログインフレンド判定値
    public static bool IsNoFriendEndless { get; set; }
    /// エンドレス返却されるイーピー数
    public static int BaseTakeEpEndless { get; set; }

	/// <summary>
	/// ログインボーナス演出ステータス
	/// </summary>
	private enum LoginBonusPhase
    {
        /// <summary>ログイン報酬チェック中(ラッキーアイテムが出る前)</summary>
        DefaultCheck = 0,
        /// <summary>ログイン報酬チェック中(ラッキーアイテムが出た後)</summary>
        DefaultCheckWait = 1,
        /// <summary>ログイン報酬ウィンドウ閉じ中</summary>
        DefaultOut = 2,
        /// <summary>フレンド報酬ウィンドウ表示中</summary>
        GetEPBonus = 3,
        /// <summary>フレンド報酬ウィンドウ閉じ中</summary>
        GetEPBonusEnd = 4,
        /// <summary>エンドレスフレンド報酬ウィンドウ表示中</summary>
        GetEndlessEPBonus = 5,
        /// <summary>エンドレスフレンド報酬ウィンドウ閉じ中</summary>
        GetEndlessEPBonusEnd = 6,
        /// <summary>特別ログイン背景読み込み中</summary>
        SpecialBGLoad = 7,
        /// <summary>特別ログイン報酬ウィンドウ表示中</summary>
        SpecialIn = 8,
        /// <summary>特別ログイン報酬チェック中</summary>
        SpecialCheck = 9,
        /// <summary>特別ログイン報酬チェック中(ラッキーアイテムが出た後)</summary>
        SpecialCheckWait = 10,
        /// <summary>特別ログイン報酬ウィンドウ閉じ中</summary>
        SpecialOut = 11
    }
    /// ウィンドウ演出ステータス
    private LoginBonusPhase nowPhase;

    /// ウィンドウ演出用テンポラリオブジェクト
    private GameObject animObject;

    /// ウィンドウ演出待機ウェイト
    private int waitCount;

    /// ラッキー演出用テンポラリオブジェクト
    private GameObject checkAnimObject;

    /// 特別ログイン順チェック用インデックス
    private int specialBonusIndex = 0;

    /// <summary>
    /// ログインボーナスの報酬内容チェック用構造体
    /// </summary>
    public class PrizeData
    {
        /// <summary>報酬アイテム種別</summary>
        public Define.eItemType type;
        /// <summary>報酬アイテムID</summary>
        public int id;
        /// <summary>報酬アイテム数</summary>
        public int amount;
    }

    public static GameObject MenuDailyBonusScriptObject
    {
        get { return menuDailyBonusScriptObject; }
    }

	/// <summary>
	/// フレンド紹介アイテムリストの座標配置リストを定義
	/// </summary>
	private static List<Vector3> itemPositionList_Full = new List<Vector3> {
		// full用リスト
		new Vector3(-200, 35, 0), new Vector3(-100, 35, 0), new Vector3(0, 35, 0), new Vector3(100, 35, 0), new Vector3(200, 35, 0),//  nn1111
		new Vector3(200, -100, 0), new Vector3(100, -100, 0), new Vector3(0, -100, 0), new Vector3(-100, -100, 0), new Vector3(-200, -100, 0),         // 1n1112
		new Vector3(-200, -235, 0), new Vector3(-100, -235,0), new Vector3(0, -235, 0), new Vector3(100, -235, 0), new Vector3(200, -235, 0)
	};

	/// <summary>
	/// Ten slots for special boards with 6 to 10 prizes: a row of five at y -100 running left to
	/// right, then a row at y -235 running right to left, so the path snakes. The full list above
	/// uses the same snake over three rows of five (15 slots).
	/// </summary>
	private static List<Vector3> itemPositionList_Half = new List<Vector3> {
		// half用リスト
		new Vector3(-200, -100, 0), new Vector3(-100, -100, 0), new Vector3(0, -100, 0), new Vector3(100, -100, 0), new Vector3(200, -100, 0),        // nn1112用
		new Vector3(200, -235, 0), new Vector3(100, -235, 0), new Vector3(0, -235, 0), new Vector3(-100, -235, 0), new Vector3(-200, -235, 0)
	};

    /// <summary>
    /// Fifteen slots with the same snaking order as the full list but tighter rows (y -50, -145,
    /// -240); used for rookie and first-time cumulative special boards.
    /// </summary>
    private static List<Vector3> itemPositionList_Rookie = new List<Vector3> {
        // rookie用リスト
        new Vector3(-200, -50, 0), new Vector3(-100, -50, 0), new Vector3(0, -50, 0), new Vector3(100, -50, 0), new Vector3(200, -50, 0),//  nn1111
        new Vector3(200, -145, 0), new Vector3(100, -145, 0), new Vector3(0, -145, 0), new Vector3(-100, -145, 0), new Vector3(-200, -145, 0),         // 1n1112
        new Vector3(-200, -240, 0), new Vector3(-100, -240, 0), new Vector3(0, -240, 0), new Vector3(100, -240, 0), new Vector3(200, -240, 0)
    };

    /// <summary>
    /// アイテムリストの中央位置;
    /// </summary>
    private static Vector3 itemPosition_Center = new Vector3(0, -165, 0);

    /// <summary>
    /// ログインボーナスの個数による移動幅
    /// </summary>
    private static float itemSetWidth = 100;

    /// <summary>
    /// 標準ログイン報酬の矢印位置
    /// </summary>
    private static List<int> defaultItemArrow = new List<int> {
        0, 0, 0, 0, 2, //nn111R,
        1, 1, 1, 1, 2, // 1n111R,
        0, 0, 0, 0, -1 // 1n111n
	};

    void Awake()
    {
        // Set in Awake rather than Start, so the static accessor is valid before any Start method
        // runs.
        menuDailyBonusScriptObject = this.gameObject;
        // The regular board's cumulative-day count, hidden on special boards (wired in the scene).
        if (specialRemoveItems == null) specialRemoveItems = new List<GameObject> { totalDay.gameObject };
        // The special boards' card loader (LoginBonusBgLoader), part of this scene.
        if (LoginBonusBgLoader.thisObj == null) gameObject.AddComponent<LoginBonusBgLoader>();
    }

	void Start()
	{
		overlayWindow.Initialize(); //ログボ受取画面の初期化メソッド
	}

	public override GameObject Initialize()
    {
        // Only returns this object; the board itself is built by dispDailyBonus and
        // dispSpecialBonus.
        return this.gameObject;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // While a slide tween holder exists, Update only copies its x into the anchor's
        // relativeOffset, so phase timing and Escape are paused during slides. An x of 1.5 places
        // the panel off to the right, 0 centres it and -1.5 places it off to the left.
        if (animObject != null)
        {
            mainAnchor.relativeOffset = new Vector2(animObject.transform.localPosition.x, 0.0f);
        }
        else
        {
            switch (nowPhase)
            {
                case LoginBonusPhase.DefaultCheck:
                    // waitCount counts frames, not seconds. It equals 30 exactly once, and that
                    // frame reveals and animates today's check mark; after frame 150 (about 2.5 s
                    // at 60 fps) the reward overlay opens. If no cell matched LoginCount,
                    // checkAnimObject is null, so no mark animates, but the overlay still opens.
                    waitCount++;
                    if (waitCount == 30)
                    {
                        if (checkAnimObject != null)
                        {
                            checkAnimObject.SetActive(true);
                            checkAnimObject.GetComponent<Animation>().Play();
                        }
                    }
                    else if (waitCount > 150)
                    {
                        // The last argument false marks the regular board; the special board
                        // passes true.
                        overlayWindow.Initialize(BonusType, BonusID, BonusAmount, LoginCount, PrizeDataSet, false);
                        overlayWindow.scaleOpen();
                        // Update has no case for DefaultCheckWait, so the flow waits here until
                        // pushWindowOK.
                        nowPhase = LoginBonusPhase.DefaultCheckWait;
                    }
                    break;
                case LoginBonusPhase.SpecialBGLoad:
                    // Polls the card atlas each frame. dispSpecialBonus switches the phase to
                    // SpecialIn, so it runs only once per special bonus.
                    UIAtlas atlas = LoginBonusBgLoader.GetAtlas();
                    if(atlas!=null)
                    {
                        dispSpecialBonus();
                    }
                    break;
                case LoginBonusPhase.SpecialCheck:
                    waitCount++;
                    if (waitCount == 30)
                    {
                        if (checkAnimObject != null)
                        {
                            checkAnimObject.SetActive(true);
                            checkAnimObject.GetComponent<Animation>().Play();
                        }
                    }
                    else if (waitCount > 150)
                    {
                        // All five special lists are indexed by the same specialBonusIndex.
                        overlayWindow.Initialize(BonusType_Special[specialBonusIndex], BonusID_Special[specialBonusIndex], BonusAmount_Special[specialBonusIndex], LoginCount_Special[specialBonusIndex], PrizeDataSet_Special[specialBonusIndex],true);
                        overlayWindow.scaleOpen();
                        nowPhase = LoginBonusPhase.SpecialCheckWait;
                    }
                    break;
                default:
                    break;
            }

            // Escape behaves like a tap; pushWindowOK ignores it in any phase except the four
            // waiting ones.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                pushWindowOK();
            }
        }
    }

    /// <summary>
    /// ログインボーナス画面の表示処理
    /// </summary>
    void dispDailyBonus()
    {
        // Resetting specialBonusIndex to 0 makes the later special chain start from the first
        // special bonus.
        nowPhase = LoginBonusPhase.DefaultCheck;
        checkAnimObject = null;
        specialBonusIndex = 0;
        waitCount = 0;
        //ログインボーナスの作り直し
        clearItem();
        //ログイン日数
        totalDay.text = LoginNum.ToString();
        restRookieDay.gameObject.SetActive(false);
        
        // Builds listNum + 1 cells; the extra last cell repeats prize 0, dimmed, to show where the
        // cycle wraps. With 14 prizes there are 15 cells, and cell 14 shows prize 0 labelled "1".
        // The layout list and the arrow table each have 15 entries, so PrizeDataSet needs at least
        // 1 and at most 14 prizes.
        for (int i = 0, listNum = PrizeDataSet.Count; i < listNum + 1; i++)
        {
            int prizeId = i;
            bool isDispLast = false;
            ///ログボ見開き分のアイテムの最後部分をリストの1番目から持ってくるための判定処理
            if (i == listNum)
            {
                prizeId = 0;
                isDispLast = true;
            }

            PrizeData prizeData = PrizeDataSet[prizeId];

            GameObject _item = Instantiate(itemTemplate) as GameObject;
            _item.name = "item" + i;
            _item.transform.parent = itemList.transform;
            // Cell i takes slot i of the snaking 15-slot layout.
            _item.transform.localPosition = itemPositionList_Full[i];//「1n1112」配置を標準とする

            _item.transform.localScale = Vector3.one;
            UILabel serialLabel = _item.transform.Find("TextFont_TotalNum").GetComponent<UILabel>();
            // Shows the prize's position in the cycle, so the wrap cell reads 1, not listNum + 1.
            serialLabel.text = (prizeId + 1).ToString();

            UISprite itemIconSprite = _item.transform.Find("ItemIcon").GetComponent<UISprite>();
            UILabel itemLabel = _item.transform.Find("TextFont_ItemlNum").GetComponent<UILabel>();
            //マルチラベル アイテム個数
            AutoScaleLabel itemMultiLabel = _item.transform.Find("TextFont_ItemlNum").GetComponent<AutoScaleLabel>();

            // plate uses the character atlas and hides the count; weapon, ability and material use
            // the item atlas and hide the count; stock uses the item atlas and shows the amount;
            // any other type uses itemDefaultAtlas and shows the amount.
            switch (prizeData.type)
            {
                case Define.eItemType.plate:
                    itemIconSprite.atlas = AssetLoader.GetCharaAtlas();
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemLabel.gameObject.SetActive(false);
                    break;
                case Define.eItemType.weapon:
                case Define.eItemType.ability:
                case Define.eItemType.material:
                    itemIconSprite.atlas = AssetLoader.GetItemAtlas();
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemLabel.gameObject.SetActive(false);
                    break;
                case Define.eItemType.stock: // ストック
                    itemIconSprite.atlas = AssetLoader.GetItemAtlas();
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemMultiLabel.setString(prizeData.amount.ToString());
                    break;
                default:
                    itemIconSprite.atlas = itemDefaultAtlas;
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemMultiLabel.setString(prizeData.amount.ToString());
                    break;
            }

            //矢印　左右の矢印有無を制御
            UISprite arrowUpSprite = _item.transform.Find("Direction_0").GetComponent<UISprite>();
            UISprite arrowDownSprite = _item.transform.Find("Direction_1").GetComponent<UISprite>();
            UISprite arrowRightSprite = _item.transform.Find("Direction_2").GetComponent<UISprite>();
            // Each case leaves only one of the three direction sprites visible: 0 keeps
            // Direction_0, 1 keeps Direction_1, 2 keeps Direction_2, and -1 hides all three. The
            // table gives 0 to slots 0–3 and 10–13, 2 to slots 4 and 9 (the row turns), 1 to slots
            // 5–8, and -1 to slot 14, the last slot.
            switch (defaultItemArrow[i])
            {
                case 0://下向き矢印
                    arrowDownSprite.gameObject.SetActive(false);
                    arrowRightSprite.gameObject.SetActive(false);
                    break;
                case 1://上向き矢印
                    arrowUpSprite.gameObject.SetActive(false);
                    arrowRightSprite.gameObject.SetActive(false);
                    break;
                case 2://左向き矢印
                    arrowUpSprite.gameObject.SetActive(false);
                    arrowDownSprite.gameObject.SetActive(false);
                    break;
                case -1://矢印なし
                default:
                    arrowUpSprite.gameObject.SetActive(false);
                    arrowDownSprite.gameObject.SetActive(false);
                    arrowRightSprite.gameObject.SetActive(false);
                    break;
            }

            //チェックマーク 未チェック・チェック済みを制御
            UISprite checkMarkSprite = _item.transform.Find("Check/CheckMark").GetComponent<UISprite>();
            // Cells before LoginCount count as claimed. With LoginCount 3, cells 0–2 get the "_1"
            // arrow sprite and a visible check mark, and cell 3 becomes today's cell.
            if (i < LoginCount)
            {
                //チェック済
                arrowUpSprite.spriteName = arrowDownSprite.spriteName = arrowRightSprite.spriteName = "Menu_Longbo_Direction_1";
                checkMarkSprite.gameObject.SetActive(true);
            }
            else
            {
                //未チェック
                arrowUpSprite.spriteName = arrowDownSprite.spriteName = arrowRightSprite.spriteName = "Menu_Longbo_Direction_0";
                checkMarkSprite.gameObject.SetActive(false);
            }

            //カーソル 未チェック時のみ表示
            if (i == LoginCount)
            {
                // Today's check mark stays hidden here; Update shows and animates it at frame 30.
                // Only today's cell keeps its FrameCursor.
                checkAnimObject = _item.transform.Find("Check/CheckMark").gameObject as GameObject;
            }
            else
            {
                _item.transform.Find("FrameCursor").gameObject.SetActive(false);
            }

            if (isDispLast)
            {
                // Dims the wrap cell to set it apart from the real days.
                itemIconSprite.alpha = 0.5f;
                serialLabel.alpha = 0.5f;
                itemLabel.alpha = 0.5f;
            }

            // Activated only after all its parts are configured.
            _item.SetActive(true);
        }
    }

    //アニメーションオブジェクト・ロック解除
    void positionInitialize()
    {
        // Puts the panel off to the right, at the same offset windowSlideIn starts from.
        mainAnchor.relativeOffset = new Vector2(1.5f, 0.0f);
    }

    //tlicコンテンツアイテムの削除処理
    void clearItem()
    {
        // Walks the children from last to first. Destroy takes effect at the end of the frame, so
        // childCount and the indices stay stable during the loop.
        int itemNum = itemList.transform.childCount;
        for (int i = itemNum - 1; i >= 0; i--)
        {
            Destroy(itemList.transform.GetChild(i).gameObject);
        }
    }

    //登場アニメーション
    void windowSlideIn()
    {
        // Drops any running tween holder, so only one object drives the anchor offset.
        if (animObject != null)
        {
            Destroy(animObject);
            animObject = null;
        }

        animObject = new GameObject("anim_object");
        animObject.transform.localPosition = new Vector3(1.5f, 0.0f, 0.0f);
        animObject.transform.localScale = Vector3.one;

        // Tweens the empty holder's x from 1.5 to 0 in 0.15 s. Update mirrors that x into the
        // anchor, and on finish the tween sends finishWindowInAnimation to this object.
        TweenPosition tweenPos = TweenPosition.Begin(animObject, 0.15f, new Vector3(0.0f, 0.0f, 0.0f));
        tweenPos.method = UITweener.Method.EaseOut;
        tweenPos.eventReceiver = this.gameObject;
        tweenPos.callWhenFinished = "finishWindowInAnimation";
    }

    void finishWindowInAnimation()
    {
        // Snaps the anchor into place and clears animObject, which lets Update resume its phase
        // logic.
        mainAnchor.relativeOffset = Vector2.zero;
        Destroy(animObject);
        animObject = null;
        mainAnchor.gameObject.SetActive(true);
        if(nowPhase == LoginBonusPhase.SpecialIn)
        {
            // Restarts the 30/150-frame check sequence for the special board that just slid in.
            nowPhase = LoginBonusPhase.SpecialCheck;
            waitCount = 0;
        }
    }


    //ウィンドウ指定箇所押下時処理
    void pushWindowOK()
    {
        // Each accepted phase first moves to its matching closing phase, so a second tap during
        // the close animation is ignored.
        if (nowPhase == LoginBonusPhase.DefaultCheckWait)
        {
            SoundDrv.PlaySe("se1001");

            nowPhase = LoginBonusPhase.DefaultOut;

            overlayWindow.scaleClose();

            windowSlideOut();
        }
        else if (nowPhase == LoginBonusPhase.GetEPBonus)
        {
            SoundDrv.PlaySe("se1001");

            nowPhase = LoginBonusPhase.GetEPBonusEnd;
            // The EP windows close with a scale animation instead of a slide, and their close
            // callback is pointed at the same finishWindowOutAnimation that ends a slide, so the
            // chain continues from one place.
            epBonusWindow.closeEventObject = this.gameObject;
            epBonusWindow.closeEventMethod = "finishWindowOutAnimation";
            epBonusWindow.scaleClose();
        }
        else if (nowPhase == LoginBonusPhase.GetEndlessEPBonus)
        {
            SoundDrv.PlaySe("se1001");

            nowPhase = LoginBonusPhase.GetEndlessEPBonusEnd;
            epBonusEndlessWindow.closeEventObject = this.gameObject;
            epBonusEndlessWindow.closeEventMethod = "finishWindowOutAnimation";
            epBonusEndlessWindow.scaleClose();
        }
        else if(nowPhase == LoginBonusPhase.SpecialCheckWait)
        {
            SoundDrv.PlaySe("se1001");

            nowPhase = LoginBonusPhase.SpecialOut;

            overlayWindow.scaleClose();

            windowSlideOut();
        }
    }

    //ウィンドウ消去アニメーション
    void windowSlideOut()
    {
        if (animObject != null)
        {
            Destroy(animObject);
            animObject = null;
        }

        animObject = new GameObject("anim_object");
        animObject.transform.localPosition = Vector3.zero;
        animObject.transform.localScale = Vector3.one;

        // Mirror of windowSlideIn: the holder moves from 0 to -1.5, so the panel leaves to the
        // left.
        TweenPosition tweenPos = TweenPosition.Begin(animObject, 0.15f, new Vector3(-1.5f, 0.0f, 0.0f));
        tweenPos.method = UITweener.Method.EaseOut;
        tweenPos.eventReceiver = this.gameObject;
        tweenPos.callWhenFinished = "finishWindowOutAnimation";
    }

    void finishWindowOutAnimation()
    {
        // Reached either from a slide-out tween or from an EP window's close callback; the phase
        // set in pushWindowOK decides what comes next.
        mainAnchor.relativeOffset = new Vector2(-1.5f, 0.0f);

        if (animObject != null)
        {
            Destroy(animObject);
            animObject = null;
        }
        mainAnchor.gameObject.SetActive(false);
        // Order after the regular board: the monthly EP window unless IsNoFriend, then the endless
        // EP window unless IsNoFriendEndless, then the special bonuses. For example, with
        // IsNoFriend true and IsNoFriendEndless false, the monthly window is skipped and the
        // endless one opens.
        if (nowPhase == LoginBonusPhase.DefaultOut)
        {
            if(IsNoFriend)
            {
                if(IsNoFriendEndless)
                {
                    checkSpecialBonus();
                }
                else
                {
                    nowPhase = LoginBonusPhase.GetEndlessEPBonus;
                    epBonusEndlessWindow.Initialize(FriendNumEndless, TakeNumEndless, BaseTakeEpEndless, GetEpNumEndless);
                    epBonusEndlessWindow.scaleOpen();
                }
            }
            else
            {
                nowPhase = LoginBonusPhase.GetEPBonus;
                epBonusWindow.Initialize(FriendNum, TakeNum, BaseTakeEp, GetEpNum);
                epBonusWindow.scaleOpen();
            }
        }
        else if (nowPhase == LoginBonusPhase.GetEPBonusEnd)
        {
            if (IsNoFriendEndless)
            {
                checkSpecialBonus();
            }
            else
            {
                nowPhase = LoginBonusPhase.GetEndlessEPBonus;
                epBonusEndlessWindow.Initialize(FriendNumEndless, TakeNumEndless, BaseTakeEpEndless, GetEpNumEndless);
                epBonusEndlessWindow.scaleOpen();
            }
        }
        else if(nowPhase == LoginBonusPhase.GetEndlessEPBonusEnd)
        {
            checkSpecialBonus();
        }
        else if(nowPhase == LoginBonusPhase.SpecialOut)
        {
            // Advances to the next special bonus before checking, so each special board is shown
            // once.
            specialBonusIndex++;
            checkSpecialBonus();
        }
    }

    //特別ログインボーナスが残っていないかの判定処理
    void checkSpecialBonus()
    {
        // Only BonusType_Special's count decides how many special boards run; the other special
        // lists need at least that many entries.
        if(specialBonusIndex>= BonusType_Special.Count)
        {
            //ログインボーナスは終了です
            EndBonus();
        }
        else
        {
            nowPhase = LoginBonusPhase.SpecialBGLoad;
            // Starts loading the card for this bonus; Update polls GetAtlas in the SpecialBGLoad
            // phase.
            LoginBonusBgLoader.BgLoad(CardID_Special[specialBonusIndex]);
        }
    }

    //特別ログインボーナスの表示処理
    void dispSpecialBonus()
    {
        nowPhase = LoginBonusPhase.SpecialIn;
        checkAnimObject = null;
        waitCount = 0;
        //ログインボーナスの作り直し
        clearItem();

        // Hides the items listed for removal, such as the cumulative-day label, before the special
        // board is built.
        foreach(GameObject removeItem in specialRemoveItems)
        {
            removeItem.SetActive(false);
        }

        if (IsRookie_Special[specialBonusIndex])
        {
            restRookieDay.gameObject.SetActive(true);
            restRookieDay.text = RookieDay_Special[specialBonusIndex].ToString();
        }
        else
        {
            restRookieDay.gameObject.SetActive(false);
        }

        //カード絵を設定
        cardBG.atlas = LoginBonusBgLoader.GetAtlas();
        // The card id is zero-padded to three digits, so card 7 selects the sprite
        // "DailyBonusBG_007".
        cardBG.spriteName = string.Format("DailyBonusBG_{0:D3}", CardID_Special[specialBonusIndex]);

        int length = PrizeDataSet_Special[specialBonusIndex].Count;
        for (int i = 0; i < length; i++)
        {
            PrizeData prizeData = PrizeDataSet_Special[specialBonusIndex][i];

            GameObject _item = Instantiate(itemTemplate) as GameObject;
            _item.name = "item" + i;
            _item.transform.parent = itemList.transform;
            _item.transform.localScale = Vector3.one;

            // Layout choice: rookie or first-time cumulative boards use the 15-slot rookie list;
            // otherwise 11 or more prizes use the full list, 6–10 the half list, and 1–5 a single
            // centred row.
            if (IsRookie_Special[specialBonusIndex] || IsNewRookie_Special[specialBonusIndex])
            {
                _item.transform.localPosition = itemPositionList_Rookie[i];
            }
            else if (length >= 11)
            {
                _item.transform.localPosition = itemPositionList_Full[i];//「1n1112」配置を標準とする
            }
            else if (length >= 6)
            {
                _item.transform.localPosition = itemPositionList_Half[i];
            }
            else
            {
                // Centres the row on x 0 with 100 between cells. For 3 prizes, first_pos.x = 0 − 2
                // × 50 = −100, giving cells at −100, 0 and 100 on y −165.
                Vector3 first_pos = new Vector3(itemPosition_Center.x - (length - 1) * (itemSetWidth / 2), itemPosition_Center.y, itemPosition_Center.z);
                _item.transform.localPosition = new Vector3(first_pos.x + itemSetWidth * i, first_pos.y, first_pos.z);
            }

            UILabel serialLabel = _item.transform.Find("TextFont_TotalNum").GetComponent<UILabel>();
            serialLabel.text = (i + 1).ToString();

            UISprite itemIconSprite = _item.transform.Find("ItemIcon").GetComponent<UISprite>();
            UILabel itemLabel = _item.transform.Find("TextFont_ItemlNum").GetComponent<UILabel>();
            AutoScaleLabel itemMultiLabel = _item.transform.Find("TextFont_ItemlNum").GetComponent<AutoScaleLabel>();

            switch (prizeData.type)
            {
                case Define.eItemType.plate:
                    itemIconSprite.atlas = AssetLoader.GetCharaAtlas();
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemLabel.gameObject.SetActive(false);
                    break;
                case Define.eItemType.weapon:
                case Define.eItemType.ability:
                case Define.eItemType.material:
                    itemIconSprite.atlas = AssetLoader.GetItemAtlas();
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemLabel.gameObject.SetActive(false);
                    break;
                case Define.eItemType.stock:
                    itemIconSprite.atlas = AssetLoader.GetItemAtlas();
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemMultiLabel.setString(prizeData.amount.ToString());
                    break;
                default:
                    itemIconSprite.atlas = itemDefaultAtlas;
                    itemIconSprite.spriteName = MenuCommon.GetIconSprName((int)prizeData.type, prizeData.id);
                    itemMultiLabel.setString(prizeData.amount.ToString());
                    break;
            }
            //矢印

            UISprite arrowUpSprite = _item.transform.Find("Direction_0").GetComponent<UISprite>();
            UISprite arrowDownSprite = _item.transform.Find("Direction_1").GetComponent<UISprite>();
            UISprite arrowRightSprite = _item.transform.Find("Direction_2").GetComponent<UISprite>();

            int arrowData;
            // The last real prize gets no arrow, so the path ends there rather than at table slot
            // 14; the special board has no wrap cell.
            if (i == (length - 1))
            {
                arrowData = -1;
            }
            else
            {
                arrowData = defaultItemArrow[i];
            }

            switch (arrowData)
            {
                case 0://下向き矢印
                    arrowDownSprite.gameObject.SetActive(false);
                    arrowRightSprite.gameObject.SetActive(false);
                    break;
                case 1://上向き矢印
                    arrowUpSprite.gameObject.SetActive(false);
                    arrowRightSprite.gameObject.SetActive(false);
                    break;
                case 2://左向き矢印
                    arrowUpSprite.gameObject.SetActive(false);
                    arrowDownSprite.gameObject.SetActive(false);
                    break;
                case -1://矢印なし
                default:
                    arrowUpSprite.gameObject.SetActive(false);
                    arrowDownSprite.gameObject.SetActive(false);
                    arrowRightSprite.gameObject.SetActive(false);
                    break;
            }

            //チェックマーク
            UISprite checkMarkSprite = _item.transform.Find("Check/CheckMark").GetComponent<UISprite>();
            // Same check rule as the regular board, but using this special bonus's own LoginCount.
            if (i < LoginCount_Special[specialBonusIndex])
            {
                //チェック済
                arrowUpSprite.spriteName = arrowDownSprite.spriteName = arrowRightSprite.spriteName = "Menu_Longbo_Direction_1";
                checkMarkSprite.gameObject.SetActive(true);
            }
            else
            {
                //未チェック
                arrowUpSprite.spriteName = arrowDownSprite.spriteName = arrowRightSprite.spriteName = "Menu_Longbo_Direction_0";
                checkMarkSprite.gameObject.SetActive(false);
            }


            //カーソル 未チェック時のみ表示
            if (i == LoginCount_Special[specialBonusIndex])
            {
                checkAnimObject = _item.transform.Find("Check/CheckMark").gameObject as GameObject;
            }
            else
            {
                _item.transform.Find("FrameCursor").gameObject.SetActive(false);
            }

            _item.SetActive(true);
        }

        // The board appears by sliding in; finishWindowInAnimation then moves SpecialIn to
        // SpecialCheck.
        windowSlideIn();
    }

    //ログインボーナスの終了処理
    void EndBonus()
    {
        // The flag is cleared before menuPriorityDispMode runs, so the main menu can pick what to
        // show next without this bonus.
        MenuCommon.DispDailyBonus = false;
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().menuPriorityDispMode();
    }

    /// <summary>
    /// ログインボーナスの報酬アイテムの名称取得メソッド
    /// </summary>
    /// <param name="type">Type.</param>
    /// <param name="id">Identifier.</param>
    /// <param name="amount">Amount.</param>
    public static string getLoginBonusItemMessage(Define.eItemType type, int id, int amount)
    {
        //ストック、キャラ、装備、アイテム、マテリアルすべてに対応したError回避メソッド(GetItemNameはサーバーのItemTypeと通信に使うIDを使った引数でなく、ローカルで所持しているアイテムリスト・キャラリストからIDを確認して取得している)
        string message = Utility.GetItemNameTypeC((int)type, id, amount);

        return message;
    }
}
