/*
 * Runs the entry window for an exa monster fight, kept as one static instance under a shared root.
 * apiAccess posts an empty entry request; successEntry parses the reply into this object and the
 * static fields of Menu_ExaBattlia, then Init lays out the party, the fever reel or timer, and the
 * support item buttons. Item clicks change local selections, then EpUpdate recomputes the cost and
 * SupportItemObjSet redraws, while Update counts fever down, rotates the shown monster and
 * refreshes the entry button. ClickBattle, or an automatic start during rensen, calls StartBattle,
 * whose reply successStart stores; both failure handlers let exaOpenError handle shared codes
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene uses one window built from the Exa_Entry prefab and tracked by the static goMySelf, so
/// while that object lives its instance fields carry over between openings and are reset piece by
/// piece in successEntry and Init rather than by creating a new object.
/// </summary>
public class Menu_ExaEntry : MonoBehaviour
{
    /// <summary>
    /// Enemy data parsed from the last entry reply. successEntry copies its id into
    /// Menu_ExaBattlia.befMonID before replacing it, and setReel compares that id with the new one
    /// to decide whether to spin the reel.
    /// </summary>
    MatchingMonster matchingMonster;
    Menu_Monster menuMon;   // 現在表示中のモンスター

    /// <summary>
    /// Index into the mDat list of the stage on screen. ClickMonsterL and SetChangeMonsterR wrap it
    /// within monsterCount, and successEntry and ClickStrong reset it to 0 because stages can hold
    /// different numbers of monsters.
    /// </summary>
    int menu_monster_index;
    public UILabel ul_hp;
    public UILabel ul_hp_max;
    public GameObject hpDown;
    public GameObject goMonster;
    public UILabel monster_name;
    public GameObject fReel;
    public UISprite[] fIcon;
    public GameObject fTimer;
    public UILabel fRemTime;
    public GameObject fNowAnim;
    public UISprite usFeverFrame;
    public GameObject goHiFeverAnim;
    public API_Access api;
    /// <summary>
    /// Set by ClickBattle, ClickBattleEnd and ClickPartyEdhit so their action runs once; while it
    /// is true the item, monster, assist, purchase and start handlers return early. Init clears it
    /// when the window reloads, and ClickBattleEndNo clears it when the end dialog is cancelled.
    /// </summary>
    bool isClick = false;

    /// <summary>
    /// True when the window belongs to the menu, false when it is shown from battle. It picks the
    /// render layer, the window size, which busy indicator is used, whether a rensen starts at
    /// once, and the scene the error dialogs lead to.
    /// </summary>
    bool isMenu = true;


    /// <summary>
    /// Local item selections the player is toggling, sent unchanged by StartBattle. elixir and
    /// textbook take 0 or 1; gravide, strong and rensen take 0 to 2 for off, first level and second
    /// level. The server-side counterparts in Menu_ExaBattlia.supportItem mark items already
    /// applied and lock their buttons.
    /// </summary>
    int elixir;
    int gravide;
    int textbook;
    int strong;
    int rensen;

    /// <summary>
    /// Base entry cost plus the selected items' costs. successEntry sets it to 0 when items are
    /// locked (stat 1 or a running rensen), and EpUpdate then returns at once, so the cost stays 0
    /// whatever is toggled.
    /// </summary>
    int totalUseEp = 0;

    /// <summary>
    /// Container of the fever reel icons, looked up by setReel and slid sideways by ReelAnim.
    /// </summary>
    GameObject icons;
    /// <summary>
    /// Seconds of fever left, copied from feverDat in Init and lowered in Update by the real time
    /// elapsed per frame.
    /// </summary>
    float remTime;
    /// <summary>
    /// realtimeSinceStartup at the previous frame; Update subtracts it to get an unscaled delta,
    /// and Init resets it so time spent waiting for the reply is not counted against the fever
    /// timer.
    /// </summary>
    float oldTime;
    /// <summary>
    /// -1 inactive, 0 reel shown, 1 fever timer shown. Update counts down only in 1, and the
    /// deselect paths of the item handlers reopen the elixir button only in 0.
    /// </summary>
    int mode = -1;
    /// <summary>
    /// Last sum of cost and owned eP seen by Update; -1 forces entryBtnUpDate on the next frame.
    /// </summary>
    int befFp = -1;

    /// <summary>
    /// Frames left, starting from 10, after an Escape press during which ClickBattle is ignored.
    /// </summary>
    int backKeyInterval = 0;

    static GameObject goRoot = null;   // Root(ItemGetWindow2も格納される)
    static GameObject goMySelf = null; // 子供(メニューから呼び出した場合はメニューの配下に格納されICONGETWINDOWから呼び出された場合はRootの配下に格納される)
    static GameObject itemGetWindow = null; //アイテム演出の子供
    /// <summary>
    /// Multiplier for rensen: 1 normally, 5 or 10 when five or ten fights are chosen. It scales the
    /// gravide, textbook and assist costs and is read elsewhere through rensenRate.
    /// </summary>
    static int rensen_rate = 0;
    static bool isRensen = false;

    public GameObject entryObj;
    public GameObject blackMask;
    public GameObject goBattleEnd;
    public GameObject goPartyEdit;
    public GameObject goBonusInfo;
    public GameObject goMonsterBtnR;
    public GameObject goMonsterBtnL;
    public GameObject goAssistMonsterWindow;
    public Menu_ExaAssistMonsterWindow assistMonsterWindow;
    public GameObject goAssistMonsterBtnSet;
    public GameObject goAssistMonsterBtn;
    public GameObject goAssistMonsterWidget;
    public UISprite usAssistMonster;
    public UILabel ulAssistMonsterLv;
    public GameObject goMonsterDotParent;
    public GameObject goMonsterDotOriginal;
    /// <summary>
    /// Dot objects built by CurrentMonster, one per monster of the shown stage, in mDat order.
    /// </summary>
    List<GameObject> goMonsterDotList = new List<GameObject>();

    public GameObject goItemDescription;
    public GameObject goItemDescriptionWindow;
    public UILabel itemDescription_0;

    // PLATE
    public GameObject goPlateNum;
    public UILabel ulPlateNum;



    /// <summary>
    /// Frames left before the item description hides; ShowDescription sets it to decShowTimeMax and
    /// Update counts it down, so 180 frames is three seconds at 60 frames per second.
    /// </summary>
    int decShowTime = 0;
    int decShowTimeMax = 180;

    /// <summary>
    /// Indexes itemDescription. Items with two levels take two slots, so a button's second level is
    /// its first slot plus one, as in ShowDescription((int)eItem.GRAVIDE + 1).
    /// </summary>
    public enum eItem
    {
        ELIXIR,
        GRAVIDE,
        GRAVIGA,
        TEXTBOOK,
        STRONG,
        STRONG2,
        RENSEN,
        RENSEN2,

        last
    };

    /// <summary>
    /// Indexes the five buttons and their label and sprite arrays. Only ELIXIR and GRAVIDE share
    /// values with eItem; Init uses the gap between the two last values, 8 - 5 = 3, to reach a
    /// button's price in useEp.
    /// </summary>
    public enum eItemBtn
    {
        ELIXIR,
        GRAVIDE,
        TEXTBOOK,
        STRONG,
        RENSEN,

        last
    };

    /// <summary>
    /// Parallel arrays indexed by eItemBtn: button object, name label, price label, frame sprite
    /// and button icon. goItemIcon is separate and holds the small icons of chosen items, filled
    /// from slot 0 by SupportItemObjSet.
    /// </summary>
    public GameObject[] goItemBtn;
    public UILabel[] ulItemName;
    public UILabel[] ulItemPrice;
    public UISprite[] usItemFrame;
    public UISprite[] usItemIcon;
    public GameObject[] goItemIcon;
    public GameObject goItemPriceIcon;
    public GameObject goItemFreeText;

    public UISprite baseWindow;
    public UILabel entryEp;
    public UISlicedSprite ssMonsterWindow;
	
    public GameObject fever100;

    public UIButton goEntryBtn;

    /// <summary>
    /// While true, item, monster, assist and purchase taps are ignored. CurrentMonster and
    /// StartChangeMonster set it, and LateUpdate clears it once no monster change is running, so a
    /// redraw blocks taps only for the rest of its frame while a change blocks them for the whole
    /// animation.
    /// </summary>
    bool isSingleTap = false;

    /// <summary>
    /// eItem id of the description on screen, -1 for none; HideDescription acts only when asked for
    /// this id, so deselecting one item does not close another item's text.
    /// </summary>
    int dispDescriptionID = -1;

    /// <summary>
    /// gid whose material is loaded on goMonster; MonsterGidSet reloads only when the gid differs,
    /// and -1 forces a load.
    /// </summary>
    int befGid = -1;    

    /// <summary>
    /// Dot count last built; CurrentMonster rebuilds the dots only when the stage's monster count
    /// differs, and 0 forces that.
    /// </summary>
    int befDotNum = 0;
    /// <summary>
    /// Monsters in the shown stage, refreshed by CurrentMonster; 1 or fewer hides the arrows and
    /// makes the arrow and rotation handlers return early.
    /// </summary>
    int monsterCount;

    /// <summary>
    /// eP the chosen assist monster adds to the entry cost, recomputed every frame in Update.
    /// </summary>
    int assistUseEp = 0;
    /// <summary>
    /// Assist id last drawn on the widget, -1 for none, so a change of selection triggers one
    /// widget refresh in Update.
    /// </summary>
    int bef_selectAssistID = -1;

    /// <summary>
    /// 1 while the ChangeMonster coroutine runs, else 0; it refuses a second change, keeps
    /// isSingleTap set and pauses the auto-rotation counter.
    /// </summary>
    int ChangeMonsterStat = 0;

    /// <summary>
    /// Description texts in eItem order with NGUI color tags; ShowDescription indexes it directly,
    /// so it must keep one entry per eItem value before last.
    /// </summary>
    string[] itemDescription = new string[]{
        "[ffffff]マジックポットをおびき出します\n[ffffff]※フィーバー発生率を100%にします",
        "[ffffff]モンスターが弱体化します\n[ffffff]※モンスターのHPが半減します",
        "[ffffff]モンスターが弱体化します\n[ffffff]※モンスターのHPが１／４になります",
        "[ffffff]ピクトロジカの理解が深まります\n[ffffff]※パズルの難易度が下がります",
        "[ffffff]強敵をおびき出します\n[ffffff]※討伐するとモンスターのHPが更に高まります",
        "[ffffff]強敵をおびき出します\n[ffffff]※討伐するとモンスターのHPが更に高まります",
        "[ffffff]エントリーを省略して5連戦します\n[ffffff]※フィーバー発生中は5戦全てに適用されます\n[ff0000]※このアイテムは日程終了1時間前は購入できません",
        "[ffffff]エントリーを省略して10連戦します\n[ffffff]※フィーバー発生中は10戦全てに適用されます\n[ff0000]※このアイテムは日程終了1時間前は購入できません",
    };

    /// <summary>
    /// Names indexed by button, then by level. For the strong button, indexes 0 and 1 are the two
    /// levels and 2 and 3 the same levels while bonusCharaNum is above 0.
    /// </summary>
    string[][] itemName = new string[][]{
        new string[]{ "EXAエリクサー" },
        new string[]{ "EXAグラビデ", "EXAグラビガ" },
        new string[]{ "EXA指南書" },
        new string[]{ "強敵挑戦", "超強敵挑戦", "ハイ強敵挑戦", "ハイ超強敵挑戦" },
        new string[]{ "連戦 5回", "連戦 10回" },
    };

    int dispDescription_no;

    /// <summary>
    /// Frames since the last monster change; Update calls SetChangeMonsterR once it passes 180, and
    /// StartChangeMonster resets it.
    /// </summary>
    int cntChangeMonster = 0;

    /// <summary>
    /// True when the reply held AssistMonster data; Init shows the assist button set only then.
    /// </summary>
    bool isAssistMonsterOn = false;
    /// <summary>
    /// True only when the reply has an enable_item_select key; without it button 4 is disabled
    /// again on every redraw and every toggle.
    /// </summary>
    bool isEnableSelectItem = false;

    /// <summary>
    /// Number of buttons to show, taken from Menu_ExaBattlia.exaItemNum; Init spreads them evenly
    /// across itemListWindowWith.
    /// </summary>
    int itemKindNum = 4;
    const int itemListWindowWith = 620;   // パネルゲームのアイテムリストの幅


    void Awake()
    {
        // Starting the clock here keeps the first Update delta small.
        oldTime = Time.realtimeSinceStartup;
        mode = -1;
        befFp = -1;
    }

    /// <summary>
    /// 連戦レート取得
    /// </summary>
    public static int rensenRate
    {
        // Set to 1 by Init and to 5 or 10 by ClickRensen.
        get { return rensen_rate; }
    }

    /// <summary>
    /// シーンルートインスタンスの取得
    /// </summary>
    /// <returns></returns>
    public static GameObject GetRootInstance()
    {
        // Creates the shared root on first use and returns it with the item window hidden. The
        // item window is looked up by path only once and kept in the static field.
        if (goRoot == null)
        {
            goRoot = Instantiate(Resources.Load("Prefab/Exa_Entry_Root")) as GameObject;
        }
        if (itemGetWindow == null)
        {
            // // ★メモ：Exa_Entry_Root配下の「Camera/Anchor/ItemGetWindow」オブジェクトの名前が変わると以下は動かなくなるので注意
            itemGetWindow = goRoot.transform.Find("Camera/Anchor/ItemGetWindow").gameObject;
        }
        itemGetWindow.SetActive(false);
        goRoot.SetActive(true);
        return goRoot;
    }
    /// <summary>
    /// モンスターウィンドウ呼び出し
    /// </summary>
    /// <param name="is_menu">進行中かの判定</param>
    /// <returns>画面に表示するGameObject</returns>
    public static GameObject GetInstance(bool is_menu = false)
    {
        // Shows the entry window, in battle mode unless told otherwise. Root and window are
        // created once and reused, so a later call reparents the same window under Camera/Anchor,
        // sets isMenu and requests fresh data.
        if (goRoot == null)
        {
            goRoot = Instantiate(Resources.Load("Prefab/Exa_Entry_Root")) as GameObject;
        }
        goRoot.SetActive(true);
        if (goMySelf == null)
        {
            goMySelf = Instantiate(Resources.Load("Prefab/Exa_Entry")) as GameObject;
        }
        goMySelf.SetActive(true);
        // Setting the parent keeps the world transform, so local position and scale are reset
        // right after to place the window at the anchor.
        goMySelf.transform.parent = goRoot.transform.Find("Camera/Anchor");
        goMySelf.transform.localPosition = Vector3.zero;
        goMySelf.transform.localScale = new Vector3(1f, 1f, 1f);

        goMySelf.GetComponent<Menu_ExaEntry>().isMenu = is_menu;
        // isMenu has to be set before apiAccess, which reads it to choose the layer and the busy
        // indicator.
        goMySelf.GetComponent<Menu_ExaEntry>().apiAccess();

        if (itemGetWindow == null)
        {
            itemGetWindow = goRoot.transform.Find("Camera/Anchor/ItemGetWindow").gameObject;
        }
        itemGetWindow.SetActive(false);

        return goMySelf;
    }

    /// <summary>
    /// アイテムウィンドウ呼び出し
    /// </summary>
    /// <returns>画面に表示するGameObject</returns>
    public static GameObject GetItemWindowInstance()
    {
        // Shows the item window instead of the entry panel. The entry window is still created and
        // marked non-menu, but entryObj is hidden, which makes Update and LateUpdate return at
        // once; no request is sent.
        if (goRoot == null)
        {
            goRoot = Instantiate(Resources.Load("Prefab/Exa_Entry_Root")) as GameObject;
        }
        goRoot.SetActive(true);
        if (itemGetWindow == null)
        {
            itemGetWindow = goRoot.transform.Find("Camera/Anchor/ItemGetWindow").gameObject;
        }
        itemGetWindow.SetActive(true);

        if (goMySelf == null)
        {
            goMySelf = Instantiate(Resources.Load("Prefab/Exa_Entry")) as GameObject;
        }
        goMySelf.SetActive(true);

        goMySelf.GetComponent<Menu_ExaEntry>().isMenu = false;
        goMySelf.GetComponent<Menu_ExaEntry>().entryObj.SetActive(false);

        // Returns the item window, not the entry window.
        return itemGetWindow;
    }
    /// <summary>
    /// モンスターウィンドウのインスタンスを取得
    /// </summary>
    /// <returns>モンスターウィンドウのインスタンス</returns>
    public static GameObject GetMyselfInstance()
    {
        return goMySelf;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void OnStart()
    {
        // Reopening from the menu: clears the back-key delay and forces a cost refresh before
        // requesting the data again.
        backKeyInterval = 0;
        isMenu = true;
        befFp = -1;
        apiAccess();
    }

    /// <summary>
    /// エクサモンスター情報を取得+モンスターウィンドウを作成
    /// </summary>
    public void apiAccess()
    {
        // Layer 0 for the menu camera, 14 when the window sits under the separate root;
        // NGUITools.SetLayer applies it to every child.
        if (isMenu == true)
        {
            // メニューから
            NGUITools.SetLayer(base.gameObject, 0);
        }
        else
        {
            // エクサモンスターからシンギュラルウィンドウを作成
            NGUITools.SetLayer(base.gameObject, 14);
        }
        // Hiding entryObj stops Update and LateUpdate until Init shows it again after the reply.
        goAssistMonsterWindow.SetActive(false);
        entryObj.SetActive(false);
        showInvalid();
        Dictionary<string, object> sendDat = new Dictionary<string, object>();
        sendDat.Clear();

        // Empty request body; the reply arrives in successEntry or failureEntry.
        api.StartAccess(DefineURL.EXABATTLIA_ENTRY, sendDat, new DelegateSuccess(successEntry), new DelegateFailure(failureEntry), false, false);
    
    }
    /// <summary>
    /// API Success Function
    /// </summary>
    /// <param name="retDat"></param>
    private void successEntry(Dictionary<string, object> retDat)
    {
        // Parses the reply in a fixed order: match stages, the fight in progress, fever, items, eP
        // prices, plates, assist monsters and token stock, then resets the UI bookkeeping and
        // calls Init. A missing required key or an unparsable value throws, and Init is then not
        // reached.
        closeInvalid();

        Utility.Log("Exabattlia Exa_Entry Start");
        Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];
        Dictionary<string, object> monster = (Dictionary<string, object>)returnData["monster"];
        Dictionary<string, object> matchData = (Dictionary<string, object>)returnData["match"];
        Dictionary<string, object>[] monsterDats = (Dictionary<string, object>[])returnData["monsterDats"];
        Dictionary<string, object>[] matchArray = (Dictionary<string, object>[])returnData["matchArray"];

        // On the first load matchingMonster is null, so befMonID stays 0 and setReel treats the
        // monster as new.
        Menu_ExaBattlia.befMonID = 0;       // 前回の編成モンスターID。戦闘終了時0にすることで必ず演出が入る
        if (matchingMonster != null)
        {
            Menu_ExaBattlia.befMonID = matchingMonster.id;
        }

        matchingMonster = null;
        matchingMonster = new MatchingMonster();
        matchingMonster.id = int.Parse(monster["id"].ToString());
        matchingMonster.stat = int.Parse(monster["stat"].ToString());
        matchingMonster.isFever = int.Parse(monster["fever"].ToString()) == 1 ? true : false;
        matchingMonster.assist_monster = int.Parse(monster["assist_monster"].ToString());

        matchingMonster.matchMonsterParty = new List<Match_MonsterParty>();
        // Each matchArray entry is one strength stage: index 0 is the normal party and 1 and 2 the
        // strong levels, since CurrentMonster indexes by the strong value and Init,
        // SupportItemObjSet and ClickStrong read lv_max at 1 and 2.
        foreach (Dictionary<string, object> mp in matchArray)
        {
            Match_MonsterParty need_md = new Match_MonsterParty();
            need_md.lv = int.Parse(mp["lv"].ToString());
            need_md.lv_max = int.Parse(mp["lv_max"].ToString()) == 1 ? true : false;
            need_md.plate = int.Parse(mp["plate"].ToString());
            need_md.plate_hi = int.Parse(mp["plate_hi"].ToString());

            need_md.mDat = new List<Menu_ExaBattlia.MonsterDat>();

            // Stage monster ids; the hp, pos_id and size arrays below are read at the same index,
            // so each must be at least as long as this one.
            object[] monId_array = (object[])mp["mon_id"];

            foreach (var obj in monId_array)
            {
                Menu_ExaBattlia.MonsterDat md = new Menu_ExaBattlia.MonsterDat();
                md.id = int.Parse(obj.ToString());
                need_md.mDat.Add(md);
            }

            object[] mon_hp_array = (object[])mp["hp"];
            object[] mon_pos_array = (object[])mp["pos_id"];
            object[] mon_size_array = (object[])mp["size"];

            for (int i = 0; i < need_md.mDat.Count; i++)
            {
                need_md.mDat[i].hp = int.Parse(mon_hp_array[i].ToString());
                // hp_max comes from the same hp array, so every stage monster starts at full
                // health.
                need_md.mDat[i].hp_max = int.Parse(mon_hp_array[i].ToString());
                need_md.mDat[i].position = int.Parse(mon_pos_array[i].ToString());
                need_md.mDat[i].size = float.Parse(mon_size_array[i].ToString());

                // マスターとの突き合わせ
                foreach (Dictionary<string, object> mon in monsterDats)
                {
                    // ID比較でマスターから該当するものを探し出す
                    if (int.Parse(mon["id"].ToString()) == need_md.mDat[i].id)
                    {
                        // The loop over monsterDats has no break, so if an id repeats the last
                        // record wins; a stage monster with no record keeps its default name and
                        // stats.
                        need_md.mDat[i].name = mon["name"].ToString();
                        need_md.mDat[i].gid = int.Parse(mon["gid"].ToString());
                        need_md.mDat[i].regist = int.Parse(mon["regist"].ToString());
                        need_md.mDat[i].week = int.Parse(mon["week"].ToString());
                        need_md.mDat[i].atk = int.Parse(mon["atk"].ToString());
                        need_md.mDat[i].def = int.Parse(mon["def"].ToString());
                        need_md.mDat[i].def_rate = int.Parse(mon["def_rate"].ToString());
                        need_md.mDat[i].mdef = int.Parse(mon["mdef"].ToString());
                        need_md.mDat[i].mdef_rate = int.Parse(mon["mdef_rate"].ToString());
                        need_md.mDat[i].disp_ofs_y = int.Parse(mon["disp_ofs_y"].ToString());
                        need_md.mDat[i].menu_size = float.Parse(mon["menu_size"].ToString());
                        // The weak_data key fills week_data; optional keys fall back to an empty
                        // string.
                        need_md.mDat[i].week_data = mon.ContainsKey("weak_data") ? mon["weak_data"].ToString() : string.Empty;
                        need_md.mDat[i].add_param = mon.ContainsKey("add_param") ? mon["add_param"].ToString() : string.Empty;
                        need_md.mDat[i].reg_data = mon.ContainsKey("resist_data") ? mon["resist_data"].ToString() : string.Empty;
                        need_md.mDat[i].difficulty = int.Parse(mon["difficulty"].ToString());
                    }
                }
            }

            // 「need_md」を「matchingMonster」に追加
            matchingMonster.matchMonsterParty.Add(need_md);
        }



        // マッチング後の手持ち情報
        Menu_ExaBattlia.matMonster = null;
        Menu_ExaBattlia.matMonster = new Menu_ExaBattlia.MatchingMonster();
        
            
        // Only a fight in progress (stat not 0) fills matMonster; otherwise it stays a fresh
        // object whose monList CurrentMonster checks before use.
        if (matchingMonster.stat != 0)
        {
            // 通常戦闘
            Menu_ExaBattlia.matMonster.id = int.Parse(monster["id"].ToString());
            Menu_ExaBattlia.matMonster.plate = int.Parse(monster["plate"].ToString());
            Menu_ExaBattlia.matMonster.plate_hi = int.Parse(monster["plate_hi"].ToString());
            Menu_ExaBattlia.matMonster.stat = int.Parse(monster["stat"].ToString());
            Menu_ExaBattlia.matMonster.times = int.Parse(monster["times"].ToString());
            Menu_ExaBattlia.matMonster.isFever = int.Parse(monster["fever"].ToString()) == 1 ? true : false;
            Menu_ExaBattlia.matMonster.limitTime = new Menu_ExaBattlia.RemainingTime(uint.Parse(monster["limit_times"].ToString()));
            Menu_ExaBattlia.matMonster.No = "No." + monster["id"].ToString() + monster["sid"].ToString();
            Menu_ExaBattlia.matMonster.lv = int.Parse(monster["lv"].ToString());
            Menu_ExaBattlia.matMonster.assist_monster = int.Parse(monster["assist_monster"].ToString());

            // カンマ区切りの手持ち情報
            string[] m_id = monster["monster_id_list"].ToString().Split(',');
            // Five parallel comma lists, one entry per monster, read by the same index, so they
            // are expected to have equal length.
            string[] m_now_hp = monster["hp_remain_list"].ToString().Split(',');
            string[] m_max_hp = monster["hp_max_list"].ToString().Split(',');
            string[] m_poss = monster["position_list"].ToString().Split(',');
            string[] m_scale = monster["size_list"].ToString().Split(',');

            Menu_ExaBattlia.matMonster.monList = new List<Menu_ExaBattlia.MonsterDat>();

            // matMonster.monListに要素を格納
            for (int i = 0; i < m_id.Length; i++)
            {
                Menu_ExaBattlia.MonsterDat md = new Menu_ExaBattlia.MonsterDat();
                md.id = int.Parse(m_id[i]);
                md.hp = int.Parse(m_now_hp[i]);
                md.hp_max = int.Parse(m_max_hp[i]);
                md.position = int.Parse(m_poss[i]);
                md.size = float.Parse(m_scale[i]);

                // ここで、monsterDats をループして、配下のステータス情報を拾ってくる==================================
                foreach (Dictionary<string, object> mon in monsterDats)
                {
                    // idが呼び出そうとしているモンスターと同じであればループを抜ける(パーティが２セットの場合があるのでこうしている)
                    if (int.Parse(mon["id"].ToString()) == md.id)
                    {
                        md.name = mon["name"].ToString();
                        md.gid = int.Parse(mon["gid"].ToString());
                        md.regist = int.Parse(mon["regist"].ToString());
                        md.week = int.Parse(mon["week"].ToString());
                        md.atk = int.Parse(mon["atk"].ToString());
                        md.def = int.Parse(mon["def"].ToString());
                        md.def_rate = int.Parse(mon["def_rate"].ToString());
                        md.mdef = int.Parse(mon["mdef"].ToString());
                        md.mdef_rate = int.Parse(mon["mdef_rate"].ToString());
                        md.disp_ofs_y = int.Parse(mon["disp_ofs_y"].ToString());
                        md.menu_size = float.Parse(mon["menu_size"].ToString());
                        md.week_data = mon.ContainsKey("weak_data") ? mon["weak_data"].ToString() : string.Empty;
                        md.add_param = mon.ContainsKey("add_param") ? mon["add_param"].ToString() : string.Empty;
                        md.reg_data = mon.ContainsKey("resist_data") ? mon["resist_data"].ToString() : string.Empty;
                        md.difficulty = int.Parse(mon["difficulty"].ToString());
                        // Stops at the first record with the same id, unlike the stage loop above.
                        break;
                    }

                }
                // ここまで==================================



                Menu_ExaBattlia.matMonster.monList.Add(md);

            }
        }


        // 残り時間
        MenuCommon.UserPoint.Gem = int.Parse(returnData["gem"].ToString());

        Menu_ExaBattlia.remTime = null;
        // Seconds left in the event; RemainingTime splits them for display.
        Menu_ExaBattlia.remTime = new Menu_ExaBattlia.RemainingTime(uint.Parse(returnData["remTime"].ToString()));

        

        // fever
        Menu_ExaBattlia.feverDat = null;
        Menu_ExaBattlia.feverDat = new Menu_ExaBattlia.Fever();
        // fever_col is the reel position setReel starts from, fever_time the seconds of fever
        // left, and rensen_fever, when above 0, keeps the fever display up even after the timer
        // reaches 0.
        Menu_ExaBattlia.feverDat.index = int.Parse(matchData["fever_col"].ToString());
        Menu_ExaBattlia.feverDat.remTime = int.Parse(matchData["fever_time"].ToString());
        Menu_ExaBattlia.feverDat.rensenFever = int.Parse(matchData["rensen_fever"].ToString());

        // Reel symbols in order; setReel builds each icon's sprite name from these values.
        object[] feverCol = (object[])returnData["fever"];
        foreach (object obj in feverCol)
        {
            int type = int.Parse(obj.ToString());
            Menu_ExaBattlia.feverDat.feverArray.Add(type);
        }

        Menu_ExaBattlia.buyEP = int.Parse(returnData["buy_ep"].ToString());

        Menu_ExaBattlia.feverMonster = null;
        // fever_monster is optional; without it feverMonster stays null.
        if (returnData.ContainsKey("fever_monster"))
        {
            Dictionary<string, object> fm = (Dictionary<string, object>)returnData["fever_monster"];
            Menu_ExaBattlia.feverMonster = new Menu_ExaBattlia.FeverMonster();
            Menu_ExaBattlia.feverMonster.hp = int.Parse(fm["hp"].ToString());
            Menu_ExaBattlia.feverMonster.hp_max = int.Parse(fm["hp_max"].ToString());
            Menu_ExaBattlia.feverMonster.size = int.Parse(fm["size"].ToString());
            Menu_ExaBattlia.feverMonster.name = fm["name"].ToString();
            Menu_ExaBattlia.feverMonster.gid = int.Parse(fm["gid"].ToString());
            Menu_ExaBattlia.feverMonster.regist = int.Parse(fm["regist"].ToString());
            Menu_ExaBattlia.feverMonster.week = int.Parse(fm["week"].ToString());
            Menu_ExaBattlia.feverMonster.atk = int.Parse(fm["atk"].ToString());
            Menu_ExaBattlia.feverMonster.def = int.Parse(fm["def"].ToString());
            Menu_ExaBattlia.feverMonster.position = int.Parse(fm["position"].ToString());
            Menu_ExaBattlia.feverMonster.disp_ofs_y = int.Parse(fm["disp_ofs_y"].ToString());
            Menu_ExaBattlia.feverMonster.week_data = fm.ContainsKey("week_data") ? fm["week_data"].ToString() : string.Empty;
            Menu_ExaBattlia.feverMonster.add_param = fm.ContainsKey("add_param") ? fm["add_param"].ToString() : string.Empty;
            Menu_ExaBattlia.feverMonster.reg_data = fm.ContainsKey("resist_data") ? fm["resist_data"].ToString() : string.Empty;
            Menu_ExaBattlia.feverMonster.difficulty = int.Parse(fm["difficulty"].ToString());
        }

        Menu_ExaBattlia.supportItem = null;
        Menu_ExaBattlia.supportItem = new Menu_ExaBattlia.SupportItem();
        
        // フィーバー中の場合には、エリクサーボタンを非表示にする為、その判定をここで行う
        Menu_ExaBattlia.supportItem.elixir = Menu_ExaBattlia.feverDat.remTime > 0 ? 1 : 0;
        Menu_ExaBattlia.supportItem.gravide = int.Parse(matchData["gravide"].ToString());
        Menu_ExaBattlia.supportItem.textbook = int.Parse(matchData["textbook"].ToString());
        Menu_ExaBattlia.supportItem.strong = int.Parse(matchData["strong"].ToString());
        Menu_ExaBattlia.supportItem.rensen = int.Parse(matchData["rensen"].ToString());
        Menu_ExaBattlia.supportItem.rensen_remain = int.Parse(matchData["rensen_remain"].ToString());
        // The local elixir selection comes from the match's elixir field, while the supportItem
        // flag above follows the fever, so the button lock and the toggle state can differ.
        elixir = int.Parse(matchData["elixir"].ToString());
        gravide = Menu_ExaBattlia.supportItem.gravide;
        textbook = Menu_ExaBattlia.supportItem.textbook;
        strong = Menu_ExaBattlia.supportItem.strong;
        rensen = Menu_ExaBattlia.supportItem.rensen;

        Menu_ExaBattlia.lisItemUseNum = null;
        Menu_ExaBattlia.lisItemUseNum = new List<int>();
        // Use counts per item, comma separated. Index 0 is read for the elixir: 0 means its next
        // use is free, so SupportItemObjSet shows the free text and EpUpdate adds no cost for it.
        string[] lisItemUse = matchData["item_use_num"].ToString().Split(',');
        foreach (var item in lisItemUse)
        {
            Menu_ExaBattlia.lisItemUseNum.Add(int.Parse(item));
        }

        if (returnData.ContainsKey("ep_def"))
        {
            Dictionary<string, object>[] ep_def = (Dictionary<string, object>[])returnData["ep_def"];
            // 使用するエリクサー、グラビデ、グラビガ、EXA指南書、強敵、再戦のエントリーポイント
            Menu_ExaBattlia.supportItem.useEp = new int[ep_def.Length];
            // useEp is indexed by each ep_def id, so ids must lie in 0 to length-1. From EpUpdate
            // and the price labels: 1 is the base entry, 3 elixir, 4 gravide, 5 textbook, 6
            // strong, 7 graviga, 8 the second strong level, 9 and 10 the two rensen levels. The
            // cost then starts at index 1.
            foreach (Dictionary<string, object> ep in ep_def)
            {
                Menu_ExaBattlia.supportItem.useEp[int.Parse(ep["id"].ToString())] = int.Parse(ep["ep_num"].ToString());
            }
            // エントリーポイント
            totalUseEp = Menu_ExaBattlia.supportItem.useEp[1];
        }

        // 日替わりで遭遇している場合は、アイテム無効
        if (matchingMonster.stat == 1 || Menu_ExaBattlia.supportItem.rensen > 0)
        {
            // Zero makes EpUpdate return early, so item toggles add nothing while items are
            // locked.
            totalUseEp = 0;
        }

        if (returnData.ContainsKey("plate") == true)
        {
            // PLATE枚数
            Dictionary<string, object>[] plate = (Dictionary<string, object>[])returnData["plate"];
            // plate_max sums capacities and plate_hit sums broken plates capped at each capacity.
            // Plates of max 10 with 4 broken and max 5 with 7 broken give 15 and 4 + 5 = 9, so
            // perfection is 0.6, while the second plate's prop is 1.4 because prop is not capped.
            // An empty array gives 0/0, which in float division is NaN.
            int plate_max = 0, plate_hit = 0;
            Menu_ExaBattlia.plateList.Clear();
            foreach (var p in plate)
            {
                Menu_ExaBattlia.Plate pTemp = new Menu_ExaBattlia.Plate();
                pTemp.x = int.Parse(p["x"].ToString());
                pTemp.y = int.Parse(p["y"].ToString());
                pTemp.max = int.Parse(p["max_num"].ToString());
                pTemp.brk = int.Parse(p["brk_num"].ToString());
                pTemp.prop = (float)pTemp.brk / (float)pTemp.max;
                plate_max += pTemp.max;

                // 破壊済みの枚数が最大枚数以上の場合は、最大枚数までを加算する
                if (pTemp.max > pTemp.brk)
                {
                    plate_hit += pTemp.brk;
                }
                else
                {
                    plate_hit += pTemp.max;
                }

                Menu_ExaBattlia.plateList.Add(pTemp);
            }

            // 算出した値をHugePlatePerfectionに格納する
            Menu_ExaBattlia.HugePlatePerfection = (float)plate_hit / (float)plate_max;
            Utility.Log("Huge Plate Perfection = " + Menu_ExaBattlia.HugePlatePerfection);
        }

        // Cleared before every refill; assistMonsterDic.Add throws on a duplicate id, so ids must
        // be unique across all groups.
        Menu_ExaBattlia.assistMonsterListDic.Clear();
        Menu_ExaBattlia.assistMonsterDic.Clear();
        Menu_ExaBattlia.selectAssistMonster = null;

        if (returnData.ContainsKey("AssistMonster"))
        {
            // The server's chosen assist is adopted only when uses remain and the id is positive;
            // otherwise the id from the monster record stays.
            int tmpRemain = int.Parse(matchData["assist_remain"].ToString());
            int tmpID = int.Parse(matchData["assist_monster"].ToString());
            if (tmpRemain > 0 && tmpID > 0)
            {
                matchingMonster.assist_monster = tmpID;
            }
            isAssistMonsterOn = true;
            Dictionary<string, object> tmp = (Dictionary<string, object>)returnData["AssistMonster"];
            // Keys are read as assist0, assist1 and so on up to the dictionary's count, so they
            // must be numbered from 0 without gaps.
            for (int i = 0; i < tmp.Count; i++)
            {
                Dictionary<string, object>[] am = (Dictionary<string, object>[])tmp["assist" + i];
                List<Menu_ExaBattlia.AssistMonster> amList = new List<Menu_ExaBattlia.AssistMonster>();
                foreach (var m in am)
                {
                    Menu_ExaBattlia.AssistMonster asiMon = new Menu_ExaBattlia.AssistMonster();
                    asiMon.id = int.Parse(m["id"].ToString());
                    asiMon.mid = int.Parse(m["mid"].ToString());
                    asiMon.gid = int.Parse(m["gid"].ToString());
                    asiMon.lv = int.Parse(m["lv"].ToString());
                    asiMon.eP = int.Parse(m["eP"].ToString());
                    asiMon.token = int.Parse(m["token"].ToString());
                    asiMon.stock_id = int.Parse(m["stock_id"].ToString());
                    asiMon.effect_type = int.Parse(m["effect_type"].ToString());
                    asiMon.effect_value = int.Parse(m["effect_value"].ToString());
                    asiMon.effect_num = int.Parse(m["effect_num"].ToString());
                    asiMon.effect_second = int.Parse(m["effect_second"].ToString());
                    asiMon.name = m["name"].ToString();
                    asiMon.effect_text = m["effect_text"].ToString();
                    asiMon.description = m["description"].ToString();
                    Utility.Log("mid = " + asiMon.mid + ": lv = " + asiMon.lv);
                    amList.Add(asiMon);
                    Menu_ExaBattlia.assistMonsterDic.Add(asiMon.id, asiMon);
                    // selectAssistMonster becomes the entry whose id matches; with no match it
                    // stays null and holdAssistMonsterSet below may restore a held one.
                    if (asiMon.id == matchingMonster.assist_monster)
                    {
                        Menu_ExaBattlia.selectAssistMonster = asiMon;
                    }
                }
                Menu_ExaBattlia.assistMonsterListDic.Add(i, amList);
            }
        }
        else
        {
            isAssistMonsterOn = false;
        }

        // Stores each token count under its item id through setStock.
        if (returnData.ContainsKey("token_stock") )
        {
            Dictionary<string, object>[] tksTemp = (Dictionary<string, object>[])returnData["token_stock"];
            foreach (Dictionary<string, object> tokenStock in tksTemp)
            {
                int inId = int.Parse(tokenStock["iid"].ToString());
                uint inNum = uint.Parse(tokenStock["num"].ToString());
                MenuCommon.UserItem.setStock(inId, inNum);
            }
        }

        // bonusCharaNum above 0 selects the high fever animation and frame, the high plate count
        // and the bonus strong names.
        Menu_ExaBattlia.bonusCharaNum = 0;
        if (returnData.ContainsKey("bonus_num"))
        {
            Menu_ExaBattlia.bonusCharaNum = int.Parse(returnData["bonus_num"].ToString());
        }

        isEnableSelectItem = false;
        if (returnData.ContainsKey("enable_item_select"))
        {
            isEnableSelectItem = true;
        }

        // Resetting these makes Update recompute the assist cost, refresh the assist widget and
        // call entryBtnUpDate on the next frame.
        assistUseEp = 0;
        bef_selectAssistID = -1;


        befFp = -1;
        menu_monster_index = 0;

        menuMon = null;
        // The new menuMon stays empty until CurrentMonster fills it from the chosen stage.
        menuMon = new Menu_Monster();

        befGid = -1;
        // -1 and 0 force a material load and a dot rebuild on the next CurrentMonster.
        befDotNum = 0;

        cntChangeMonster = 0;
        
        // モンスターウィンドウを作成した際に、アシストモンスター情報を保持する処理が入っていないので、ここから保持する関数を呼ぶ
        holdAssistMonsterSet();

        // Achievements and plate gains are cleared only when opened from the menu, not when
        // reopened from battle.
        if (isMenu == true)
        {
            Menu_ExaBattlia.achieveList.Clear();
            Menu_ExaBattlia.getPlateNum = 0;
        }

        // Init reads supportItem, feverDat and matchMonsterParty, so it has to run after all of
        // the parsing above.
        Init();
    }
    /// <summary>
    /// エクサモンスターウィンドウを作成した際に、アシストモンスター情報を保持する処理が入っていない
    /// </summary>
    void holdAssistMonsterSet()
    {
        // 戦闘終了後に再度、ウィンドウが作成されると、選択中アシストモンスターが消えるが
        // 保持中だったら、再度保持させておく
        if (Menu_ExaBattlia.selectAssistMonster == null && Menu_ExaAssistMonsterWindow.holdAssistMonster != null && Menu_ExaAssistMonsterWindow.isHold == true)
        {
            // Restores the assist monster kept by the assist window when the reply selected none,
            // so a kept choice survives each reload; the deselect path of ClickElixir calls this
            // too.
            Menu_ExaBattlia.selectAssistMonster = Menu_ExaAssistMonsterWindow.holdAssistMonster;
        }
    }

    /// <summary>
    /// API Failure Function
    /// </summary>
    /// <param name="retDat"></param>
    private void failureEntry(Dictionary<string, object> retDat)
    {
        // Logs and closes the busy indicator, then lets exaOpenError handle event-wide codes.
        // Otherwise a message is shown only for timeout or error replies, leading back in the menu
        // or to the top in battle; other failures show nothing.
        Utility.Log("Exabattlia API entry Failure");
        closeInvalid();

        if (exaOpenError(retDat) == false)
        {
            string message = "通信に失敗しました";
            string next_scene = "pushBackButton";

            if(retDat.ContainsKey("isTimeout") == true || retDat.ContainsKey("isError") == true)
            {
                message = "通信に失敗しました";

                // 戦闘モードでは、トップに戻る
                if(isMenu == false)
                {
                    next_scene = "returnTop";
                }

                // The scene string matches a handler in this class, pushBackButton or returnTop,
                // for the OK button.
                Utility.dispUtilityWindow(MenuCommon.WindowType.OK, message, Vector2.zero, gameObject, next_scene, "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する", true);
            }
        }
    }


    /// <summary>
    /// アシストモンスターのボタンに表示する情報をセットする
    /// </summary>
    void SetAsistMonsterWidget()
    {
        // 「アシストモンスターボタン」が非表示の場合は、以下のボタンセットは処理しない
        if (goAssistMonsterBtnSet.activeSelf == false)
        {
            return;
        }

        // Runs only while the set is visible. It locks the button for stat 1 or a running rensen
        // and fills icon and level from the selected assist; the sprite name pads gid to three
        // digits, so gid 7 gives Menu_Job_007_0.
        goAssistMonsterBtn.SetActive(true);

        // 日替わりで遭遇していたら、または強敵連戦中は、アシストボタンを無効化
        if (matchingMonster.stat == 1 || Menu_ExaBattlia.supportItem.rensen > 0)
        {
            // ボタンをタップできないようにする
            ButtonSetEnable(goAssistMonsterBtn, false);

            Utility.Log("ButtonSetEnable goAssistMonsterBtn false");
        }

        if (Menu_ExaBattlia.selectAssistMonster == null)
        {
            goAssistMonsterWidget.SetActive(false);
        }
        else
        {
            goAssistMonsterWidget.SetActive(true);
            usAssistMonster.atlas = AssetLoader.GetCharaAtlas();
            usAssistMonster.spriteName = string.Format("Menu_Job_{0:D3}_0", Menu_ExaBattlia.selectAssistMonster.gid);
            ulAssistMonsterLv.text = "Lv." + Menu_ExaBattlia.selectAssistMonster.lv;
        }
    }

    /// <summary>
    /// OK handler of the failure dialog in menu mode.
    /// </summary>
    void pushBackButton()
    {
        Utility.HideUtilityWindow();
        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
    }
    /// <summary>
    /// Builds the window from the parsed data. It sets the layout by isMenu, enables buttons by the
    /// item rules, starts the fever timer or the reel, draws the monster and item state and, in
    /// battle mode during a rensen, starts the next fight at once.
    /// </summary>
    void Init()
    {
        entryObj.SetActive(true);

        if (isMenu == true)
        {
            goBattleEnd.SetActive(false);
            goPartyEdit.SetActive(true);
            blackMask.SetActive(false);
            goBonusInfo.SetActive(true);
            // The menu layout is 196 high; the battle layout is 376 high with the entry panel
            // raised 80 and a black mask behind it.
            baseWindow.transform.localScale = new Vector3(640f, 196f, 1f);
        }
        else
        {
            goBattleEnd.SetActive(true);
            goPartyEdit.SetActive(false);
            entryObj.transform.localPosition = new Vector3(0f, 80f, 0f);
            baseWindow.transform.localScale = new Vector3(640f, 376f, 1f);
            blackMask.SetActive(true);
            goBonusInfo.SetActive(false);
        }

        // 初期表示は、挑戦ボタンが有効化させた状態（稀に無効化されることがある）
        goEntryBtn.isEnabled = true;
        
        // アシストモンスターボタンは初期表示で有効
        ButtonSetEnable(goAssistMonsterBtn, true);

        goItemDescription.SetActive(false);
        decShowTime = 0;

        dispDescriptionID = -1;

        // 投入可能なアイテム数 確認
        itemKindNum = Menu_ExaBattlia.exaItemNum;

        // アイテムボタン 表示状態クリア
        foreach (GameObject go in goItemBtn)
        {
            // All buttons are hidden first so only the first itemKindNum come back;
            // ButtonSetEnable skips hidden buttons, so they keep their previous state.
            go.SetActive(false);
        }

        // アイテム数が5の場合のボタン並び順
        int[] forRemovedID = new int[] { 4, 0, 1, 2, 3 };

        // アイテムボタン 表示状態設定
        for (int i = 0; i < itemKindNum; i++)
        {
            // With five buttons, slot i shows button forRemovedID[i], which puts rensen (button 4)
            // first; with any other count slot i shows button i.
            int itemBtnID = i;

            if (itemKindNum == forRemovedID.GetLength(0))
            {
                itemBtnID = forRemovedID[i];
            }

            goItemBtn[itemBtnID].SetActive(true);
            // Slots split 620 evenly with integer division and sit at their centers. With 5, x is
            // 124 and the slots land at -248, -124, 0, 124 and 248; with 4, x is 155, x/2 is 77
            // and they land at -233, -78, 77 and 232.
            int x = itemListWindowWith / itemKindNum;
            goItemBtn[itemBtnID].transform.localPosition = new Vector3(-(itemListWindowWith / 2) + (x * i) + (x / 2), -101f, -10f);

            // 購入表示
            ulItemPrice[itemBtnID].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[(int)eItem.last - (int)eItemBtn.last + itemBtnID].ToString() + "eP";


            // マッチング中は全てのアイテムを使用できない
            if (matchingMonster.stat == 1)
            {
                // ボタンを触ることが出来ないように
                ButtonSetEnable(goItemBtn[itemBtnID], false);
            }
            // それ以外はボタンを有効化
            else
            {
                // ボタンを触ることが出来るように
                ButtonSetEnable(goItemBtn[itemBtnID], true);
            }

            // A stat of 1 has already locked the button above; this switch then locks items the
            // server shows as already applied.
            switch ((eItemBtn)itemBtnID)
            {
                case eItemBtn.ELIXIR:
                    // エリクサーが使われている場合
                    if (Menu_ExaBattlia.supportItem.elixir == 1)
                    {
                        // この操作を行わない
                        ButtonSetEnable(goItemBtn[itemBtnID], false);
                    }
                    break;
                case eItemBtn.GRAVIDE:
                    // グラビデが使われている場合
                    if (Menu_ExaBattlia.supportItem.gravide >= 1)
                    {
                        // この操作を行わない
                        ButtonSetEnable(goItemBtn[itemBtnID], false);
                    }
                    break;
                case eItemBtn.TEXTBOOK:
                    // EXA指南書が使われている場合
                    if (Menu_ExaBattlia.supportItem.textbook == 1)
                    {
                        // この操作を行わない
                        ButtonSetEnable(goItemBtn[itemBtnID], false);
                    }
                    break;
                case eItemBtn.STRONG:
                    // 強敵チャレンジが使われている場合
                    if (Menu_ExaBattlia.supportItem.strong >= 1)
                    {
                        // この操作を行わない
                        ButtonSetEnable(goItemBtn[itemBtnID], false);
                    }
                    break;
                case eItemBtn.RENSEN:
                    // モンスター再戦が使われている場合
                    if (Menu_ExaBattlia.supportItem.rensen >= 1)
                    {
                        // この操作を行わない
                        ButtonSetEnable(goItemBtn[itemBtnID], false);
                    }
                    break;
                default:
                    break;
            }
        }

        // 強敵が使われている場合は、グラビデとEXA指南書は使用できない
        if (Menu_ExaBattlia.supportItem.strong >= 1)
        {
            // Buttons 1 and 2 are gravide and textbook.
            ButtonSetEnable(goItemBtn[1], false);
            ButtonSetEnable(goItemBtn[2], false);
        }

        // 強敵がLv上限の場合
        if (matchingMonster.matchMonsterParty[1].lv_max)
        {
            // Button 3 is strong; stage 1 at its level cap leaves nothing to raise.
            ButtonSetEnable(goItemBtn[3], false);
        }

        if (isEnableSelectItem == false)
        {
            // Button 4 is rensen and needs enable_item_select.
            ButtonSetEnable(goItemBtn[4], false);
        }

        // menuMon is still empty here, so these texts are placeholders until SupportItemObjSet
        // redraws them below.
        ul_hp.text = menuMon.rem_hp.ToString();
        ul_hp_max.text = "[ffffff]/[-]" + menuMon.max_hp.ToString();
        monster_name.text = menuMon.name + " Lv" + menuMon.lv;

        // 倍率
        rensen_rate = 1;

        // Clearing isClick here is what re-enables input after a start, end or party edit leads to
        // a reload.
        isClick = false;
        isSingleTap = false;

        ChangeMonsterStat = 0;

        remTime = Menu_ExaBattlia.feverDat.remTime;

        Utility.Log("remTime" + remTime);
        Utility.Log("nowTime" + Time.realtimeSinceStartup);
        Utility.Log("oldTime" + oldTime);
        // Restarting the clock drops the request time from the first fever delta.
        oldTime = Time.realtimeSinceStartup;

        // フィーバー中は、フィーバーの表示
        if (Menu_ExaBattlia.feverDat.remTime > 0 || Menu_ExaBattlia.feverDat.rensenFever > 0)
        {
            // The timer replaces the reel whenever fever time remains or rensen_fever is set, even
            // at 0 seconds.
            fReel.SetActive(false);
            fTimer.SetActive(true);

            Menu_ExaBattlia.RemainingTime rt = new Menu_ExaBattlia.RemainingTime((uint)Menu_ExaBattlia.feverDat.remTime);
            fRemTime.text = "残り時間 " + rt.minute.ToString("00") + "：" + rt.second.ToString("00");

            Script_SpriteStudio_Root feverAnim;
            // Bonus characters switch to the high fever animation; the chosen one is started and
            // the other hidden.
            if (Menu_ExaBattlia.bonusCharaNum <= 0)
            {
                fNowAnim.SetActive(true);
                goHiFeverAnim.SetActive(false);
                feverAnim = fNowAnim.GetComponentInChildren<Script_SpriteStudio_Root>();
            }
            else
            {
                fNowAnim.SetActive(false);
                goHiFeverAnim.SetActive(true);
                feverAnim = goHiFeverAnim.GetComponentInChildren<Script_SpriteStudio_Root>();
            }
            feverAnim.AnimationPlay();
            // mode 1 lets Update count the timer down and call setReel when it runs out.
            mode = 1;
        }
        else
        {
            setReel();
        }

        // モンスター情報-----------------------------------------------------------
        CurrentMonster();

        // 2014.10.17  アシストモンスター実装の為表示させないボタンは非表示
        goAssistMonsterBtnSet.SetActive(isAssistMonsterOn);
        SetAsistMonsterWidget();

        // SupportItemObjSet calls CurrentMonster again before redrawing the items.
        SupportItemObjSet();

        // 再戦モンスターはこのウィンドウを出さずに戦闘開始
        if (Menu_ExaBattlia.supportItem.rensen > 0 && isMenu != true)
        {
            // Hides the panel and disables Escape, then sends StartBattle with the selections from
            // the reply.
            entryObj.SetActive(false);
            MainMenuScript.EscapekeyEnabled = false;
            StartBattle();
        }
    }

    /// <summary>
    /// Starts the shrink-and-grow change unless one is running. The coroutine is started by name so
    /// the StopCoroutine("ChangeMonster") calls elsewhere can end it.
    /// </summary>
    void StartChangeMonster()
    {
        if (ChangeMonsterStat != 0)
        {
            return;
        }

        ChangeMonsterStat = 1;
        isSingleTap = true;
        cntChangeMonster = 0;

        StartCoroutine("ChangeMonster");
    }

    IEnumerator ChangeMonster()
    {
        // モンスター変更演出
        Vector3 orgScale = goMonster.transform.localScale;
        // Scale drops by 0.35 per frame, 1 to 0.65 to 0.3 to 0 after clamping, so the shrink takes
        // three frames.
        float scale = 1f;
        float speed = 0.35f;
        while (scale > 0f)
        {
            scale -= speed;
            if (scale <= 0f)
            {
                scale = 0f;
            }
            goMonster.transform.localScale = new Vector3(
                    orgScale.x * scale,
                    orgScale.y * scale,
                    1f);

            yield return scale;
        }

        scale = 0f;
        goMonster.transform.localScale = new Vector3(
                orgScale.x * scale,
                orgScale.y * scale,
                1f);
        
        // Redraws while the monster is invisible. SupportItemObjSet reaches MonsterGidSet, which
        // sets the new stage's menu_size as the scale, so orgScale is read again and the grow
        // phase targets the new size.
        SupportItemObjSet();
        orgScale = goMonster.transform.localScale;

        // The grow applies 0, 0.35 and 0.7 before each step, then the line after the loop sets the
        // exact size.
        while (scale < 1f)
        {
            goMonster.transform.localScale = new Vector3(
                    orgScale.x * scale,
                    orgScale.y * scale,
                    1f);
            scale += speed;
            if (scale >= 1f)
            {
                scale = 1f;
            }


            yield return scale;
        }
        goMonster.transform.localScale = new Vector3(
            orgScale.x,
            orgScale.y,
            1f);

        // Clearing this lets LateUpdate drop isSingleTap and Update restart the rotation counter.
        ChangeMonsterStat = 0;
        yield break;
    }

    /// <summary>
    /// Fills menuMon from one stage and one monster of it. A fight in progress follows the server's
    /// strong level so the party matches what was bought; otherwise the local strong toggle picks
    /// it. With strong 2, stage 2 and its mDat[menu_monster_index] are shown.
    /// </summary>
    void CurrentMonster()
    {
        // 強敵の段階に応じたパーティを参照する
        int sentou = 0;
        if (matchingMonster.stat != 0)
        {
            sentou = Menu_ExaBattlia.supportItem.strong;
        }
        else
        {
            sentou = strong;
        }

        menuMon.lv = matchingMonster.matchMonsterParty[sentou].lv;
        menuMon.isLvMax = matchingMonster.matchMonsterParty[sentou].lv_max;

        // Bonus characters swap in the stage's high plate count.
        if (Menu_ExaBattlia.bonusCharaNum <= 0)
        {
            menuMon.plate = matchingMonster.matchMonsterParty[sentou].plate;
        }
        else
        {
            menuMon.plate = matchingMonster.matchMonsterParty[sentou].plate_hi;
        }

        menuMon.rem_hp = matchingMonster.matchMonsterParty[sentou].mDat[menu_monster_index].hp;
        menuMon.max_hp = matchingMonster.matchMonsterParty[sentou].mDat[menu_monster_index].hp_max;
        menuMon.gid = matchingMonster.matchMonsterParty[sentou].mDat[menu_monster_index].gid;
        menuMon.name = matchingMonster.matchMonsterParty[sentou].mDat[menu_monster_index].name;
        menuMon.menu_size = matchingMonster.matchMonsterParty[sentou].mDat[menu_monster_index].menu_size;

        // 再戦モンスターの場合はリストに入っているのでそこから持ってくる
        if (Menu_ExaBattlia.matMonster.monList != null && Menu_ExaBattlia.matMonster.monList.Count > menu_monster_index)
        {
            // Only the remaining HP comes from monList; name, size and maximum stay from the
            // stage.
            menuMon.rem_hp = Menu_ExaBattlia.matMonster.monList[menu_monster_index].hp;
        }


        // More than one monster shows the arrows and the dots.
        monsterCount = matchingMonster.matchMonsterParty[sentou].mDat.Count;
        // 連戦級は矢印表示
        if (monsterCount > 1)
        {
            goMonsterBtnL.SetActive(true);
            goMonsterBtnR.SetActive(true);
            goMonsterDotParent.SetActive(true);
        }
        else
        {
            goMonsterBtnL.SetActive(false);
            goMonsterBtnR.SetActive(false);
            goMonsterDotParent.SetActive(false);
        }


        // 複数モンスターのドット表示
        if (goMonsterDotParent.activeSelf == true)
        {
            // モンスターが変わった時にドットの数を増減
            if (befDotNum != monsterCount)
            {
                // Children are destroyed and then detached; Destroy takes effect at frame end, so
                // DetachChildren removes them from the parent at once. The original is shown while
                // copying so the copies start active, then hidden again.
                befDotNum = monsterCount;

                if (goMonsterDotParent.transform.childCount > 0)
                {
                    for (int dCnt = goMonsterDotParent.transform.childCount - 1; dCnt >= 0; --dCnt)
                    {
                        Destroy(goMonsterDotParent.transform.GetChild(dCnt).gameObject);
                    }
                }
                goMonsterDotParent.transform.DetachChildren();
                goMonsterDotOriginal.SetActive(true);
                goMonsterDotList.Clear();

                // 新しいドットを生成
                for (int i = 0; i < monsterCount; i++)
                {
                    GameObject tmp = (GameObject)Instantiate(goMonsterDotOriginal);
                    tmp.transform.parent = goMonsterDotParent.transform;
                    tmp.transform.localPosition = new Vector3(0f, 0f, 0f);
                    tmp.transform.localScale = new Vector3(20f, 20f, 1f);
                    tmp.name = "Dot" + i;
                    goMonsterDotList.Add(tmp);
                }

                // オリジナルは非表示
                goMonsterDotOriginal.SetActive(false);

                // 左端の座標
                float dotX = -15 * (monsterCount - 1);
                // X軸移動
                float x = 30f;

                // 座標移動
                foreach (var go in goMonsterDotList)
                {
                    // Dots are 30 apart and centered from -15 times (count - 1), so three dots sit
                    // at -30, 0 and 30.
                    go.transform.localPosition = new Vector3(dotX, 0f, -10f);
                    dotX += x;
                }
            }
            // Every dot gets the off sprite, then the shown monster's dot gets the on sprite.
            if (goMonsterDotList.Count > 1)
            {
                foreach (var temp in goMonsterDotList)
                {
                    temp.GetComponent<UISprite>().spriteName = "Menu_Exa_MultiMonster_0";
                }
                goMonsterDotList[menu_monster_index].GetComponent<UISprite>().spriteName = "Menu_Exa_MultiMonster_1";
            }
        }

        MonsterGidSet();

        // タッチ有効化
        isSingleTap = true;

        return;
    }

    /// <summary>
    /// The scale is set on each call because ChangeMonster leaves it shrunk; the material is
    /// swapped only when the gid changes. The loaded material is copied with Instantiate so changes
    /// made through CharaMgr do not touch the shared asset, and the stand animation restarts with
    /// the new look.
    /// </summary>
    void MonsterGidSet()
    {
        goMonster.transform.localScale = new Vector3(menuMon.menu_size, menuMon.menu_size, 1f);

        if (befGid == menuMon.gid)
        {
            return;
        }

        befGid = menuMon.gid;

        Utility.Log("Monster Gid = " + menuMon.gid);
        Material mat = AssetLoader.GetMonsterMaterial(menuMon.gid);

        Material cloneMat = Instantiate(mat) as Material;

        CharaMgr charaMgr = goMonster.GetComponent<CharaMgr>();
        charaMgr.SetMaterial(cloneMat);

        charaMgr.ChangeSsAnim(CharaMgr.eCharaStat.Stand, true);

        mat = null;
        cloneMat = null;
    }

    /// <summary>
    /// Redraws everything that depends on the local selections: the monster, each button's frame,
    /// name, icon, price and toggle lamps, the HP colors, and the row of small icons for chosen
    /// items. frameCnt counts chosen items so their icons fill goItemIcon from slot 0.
    /// </summary>
    void SupportItemObjSet()
    {
        CurrentMonster();

        int frameCnt = 0;

        // エリクサー
        if (elixir == 1)
        {
            // fever100 is shown while the elixir is chosen.
            fever100.SetActive(true);
            usItemFrame[0].spriteName = "Menu_SlotButton_1";

            goItemIcon[frameCnt].SetActive(true);
            goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_0";
            frameCnt++;
        }
        else
        {
            fever100.SetActive(false);
            usItemFrame[0].spriteName = "Menu_SlotButton_0";
        }
        ulItemName[0].text = itemName[0][0];

        // 強敵がLv上限の場合は強敵ボタンを無効化
        if (matchingMonster.matchMonsterParty[1].lv_max == true)
        {
            ButtonSetEnable(goItemBtn[3], false);
        }
        usItemIcon[0].spriteName = "Exa_BattleItem_0";

        // A use count of 0 shows the free text instead of the elixir price.
        if (Menu_ExaBattlia.lisItemUseNum[0] == 0)
        {
            ulItemPrice[0].gameObject.SetActive(false);
            goItemPriceIcon.SetActive(false);
            goItemFreeText.SetActive(true);
        }
        else
        {
            ulItemPrice[0].gameObject.SetActive(true);
            goItemPriceIcon.SetActive(true);
            goItemFreeText.SetActive(false);
        }

        // グラビデ
        switch (gravide)
        {
            // Off: white full HP and the first-level gravide price times rensen_rate.
            case 0:
                usItemFrame[1].spriteName = "Menu_SlotButton_0";
                hpDown.SetActive(false);
                ul_hp.text = "[ffffff]" + menuMon.rem_hp.ToString();
                ulItemName[1].text = itemName[1][0];
                usItemIcon[1].spriteName = "Exa_BattleItem_1";
                ulItemPrice[1].text = "[ffc800]" + (Menu_ExaBattlia.supportItem.useEp[4] * rensen_rate) + "eP";

                SetToggleSignal(1, 0);

                break;
            case 1:
                usItemFrame[1].spriteName = "Menu_SlotButton_1";
                hpDown.SetActive(true);
                // With gravide already applied on the server, a full-HP monster is shown halved
                // and a damaged one as is. Otherwise the halved preview uses integer division:
                // 1000 shows 500 and 999 shows 499.
                if (Menu_ExaBattlia.supportItem.gravide >= 1)
                {
                    // 既にグラビデ使用済みの場合は、
                    // HPが最大値の場合のみ、HPを表示する際に数値を2分の1で表示する
                    if (menuMon.rem_hp == menuMon.max_hp)
                    {
                        ul_hp.text = "[00d2ff]" + (menuMon.rem_hp / 2).ToString();
                    }
                    // それ以外は現在のHPをそのまま表示する
                    else
                    {
                        ul_hp.text = "[00d2ff]" + menuMon.rem_hp.ToString();
                    }
                }
                else
                {
                    ul_hp.text = "[00d2ff]" + (menuMon.rem_hp / 2).ToString();
                }
                ulItemName[1].text = itemName[1][0];
                usItemIcon[1].spriteName = "Exa_BattleItem_1";
                goItemIcon[frameCnt].SetActive(true);
                goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_1";
                frameCnt++;

                ulItemPrice[1].text = "[ffc800]" + (Menu_ExaBattlia.supportItem.useEp[4] * rensen_rate) + "eP";

                SetToggleSignal(1, 1);

                break;
            case 2:
                usItemFrame[1].spriteName = "Menu_SlotButton_2";
                hpDown.SetActive(true);
                // Same rule for the second level with a quarter: 1000 shows 250.
                if (Menu_ExaBattlia.supportItem.gravide >= 1)
                {
                    // 既にグラビデ使用済みの場合は、
                    // HPが最大値の場合のみ、HPを表示する際に数値を4分の1で表示する
                    if (menuMon.rem_hp == menuMon.max_hp)
                    {
                        ul_hp.text = "[00d2ff]" + (menuMon.rem_hp / 4).ToString();
                    }
                    // それ以外は現在のHPをそのまま表示する
                    else
                    {
                        ul_hp.text = "[00d2ff]" + menuMon.rem_hp.ToString();
                    }
                }
                else
                {
                    ul_hp.text = "[00d2ff]" + (menuMon.rem_hp / 4).ToString();
                }
                usItemIcon[1].spriteName = "Exa_BattleItem_1_1";
                ulItemName[1].text = itemName[1][1];
                goItemIcon[frameCnt].SetActive(true);
                goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_1_1";
                frameCnt++;

                // The second level's price comes from useEp[7], also times rensen_rate.
                ulItemPrice[1].text = "[ffc800]" + (Menu_ExaBattlia.supportItem.useEp[7] * rensen_rate) + "eP";

                SetToggleSignal(1, 2);

                break;
            default:
                break;
        }

        // EXA指南書
        if (textbook == 1)
        {
            usItemFrame[2].spriteName = "Menu_SlotButton_1";

            goItemIcon[frameCnt].SetActive(true);
            goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_2";
            frameCnt++;
        }
        else
        {
            usItemFrame[2].spriteName = "Menu_SlotButton_0";
        }
        usItemIcon[2].spriteName = "Exa_BattleItem_2";
        ulItemName[2].text = itemName[2][0];
        ulItemPrice[2].text = "[ffc800]" + (Menu_ExaBattlia.supportItem.useEp[5] * rensen_rate) + "eP";

        // チャレンジ
        switch (strong)
        {
            // Off: the HP text is rewritten only when gravide is also off, so the reduced preview
            // above is kept, and the plate count is hidden.
            case 0:
                usItemFrame[3].spriteName = "Menu_SlotButton_0";
                ssMonsterWindow.spriteName = "Menu_SlotButton_0";
                ul_hp_max.text = "[ffffff]/" + menuMon.max_hp.ToString();
                if (gravide == 0)
                {
                    ul_hp.text = "[ffffff]" + menuMon.rem_hp.ToString();
                }
                usItemIcon[3].spriteName = "Exa_BattleItem_3";
                monster_name.text = menuMon.name + " Lv" + menuMon.lv;
                if (Menu_ExaBattlia.bonusCharaNum <= 0)
                {
                    ulItemName[3].text = itemName[3][0];
                }
                else
                {
                    ulItemName[3].text = itemName[3][2];
                }
                ulItemPrice[3].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[6] + "eP";

                SetToggleSignal(3, 0);

                goPlateNum.SetActive(false);
                break;
            // Strong levels color the HP orange, show the stage's plate count and take the bonus
            // names when bonusCharaNum is above 0; their prices are not multiplied by rensen_rate.
            case 1:
                usItemFrame[3].spriteName = "Menu_SlotButton_1";
                ssMonsterWindow.spriteName = "Menu_SlotButton_1";
                ul_hp.text = "[ff5a00]" + menuMon.rem_hp.ToString();
                ul_hp_max.text = "[ffffff]/[-][ff5a00]" + menuMon.max_hp.ToString();
                monster_name.text = menuMon.name + " Lv" + menuMon.lv;
                usItemIcon[3].spriteName = "Exa_BattleItem_3";

                goItemIcon[frameCnt].SetActive(true);
                goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_3";
                frameCnt++;
                if (Menu_ExaBattlia.bonusCharaNum <= 0)
                {
                    ulItemName[3].text = itemName[3][0];
                }
                else
                {
                    ulItemName[3].text = itemName[3][2];
                }
                ulItemPrice[3].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[6] + "eP";

                SetToggleSignal(3, 1);

                goPlateNum.SetActive(true);
                // ★PLATE
                ulPlateNum.text = menuMon.plate.ToString();

                break;
            case 2:
                usItemFrame[3].spriteName = "Menu_SlotButton_2";
                ssMonsterWindow.spriteName = "Menu_SlotButton_2";
                ul_hp.text = "[ff5a00]" + menuMon.rem_hp.ToString();
                ul_hp_max.text = "[ffffff]/[-][ff5a00]" + menuMon.max_hp.ToString();
                monster_name.text = menuMon.name + " Lv" + menuMon.lv;
                usItemIcon[3].spriteName = "Exa_BattleItem_3_1";

                goItemIcon[frameCnt].SetActive(true);
                goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_3_1";
                frameCnt++;
                if (Menu_ExaBattlia.bonusCharaNum <= 0)
                {
                    ulItemName[3].text = itemName[3][1];
                }
                else
                {
                    ulItemName[3].text = itemName[3][3];
                }
                ulItemPrice[3].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[8] + "eP";

                SetToggleSignal(3, 2);

                goPlateNum.SetActive(true);
                // ★PLATE
                ulPlateNum.text = menuMon.plate.ToString();
                break;
            default:
                break;
        }

        // 再戦
        switch (rensen)
        {
            // Rensen prices come from useEp[9] and useEp[10]. This switch has no default, so any
            // other value leaves the previous labels.
            case 0:
                usItemFrame[4].spriteName = "Menu_SlotButton_0";
                usItemIcon[4].spriteName = "Exa_BattleItem_4";
                ulItemName[4].text = itemName[4][0];
                ulItemPrice[4].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[9] + "eP";

                SetToggleSignal(4, 0);

                break;
            case 1:
                usItemFrame[4].spriteName = "Menu_SlotButton_1";
                usItemIcon[4].spriteName = "Exa_BattleItem_4";
                ulItemName[4].text = itemName[4][0];
                ulItemPrice[4].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[9] + "eP";

                goItemIcon[frameCnt].SetActive(true);
                goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_4";
                frameCnt++;

                SetToggleSignal(4, 1);

                break;
            case 2:
                usItemFrame[4].spriteName = "Menu_SlotButton_2";
                usItemIcon[4].spriteName = "Exa_BattleItem_4_1";
                ulItemName[4].text = itemName[4][1];
                ulItemPrice[4].text = "[ffc800]" + Menu_ExaBattlia.supportItem.useEp[10] + "eP";

                goItemIcon[frameCnt].SetActive(true);
                goItemIcon[frameCnt].GetComponent<UISprite>().spriteName = "Exa_BattleItem_4_1";
                frameCnt++;

                SetToggleSignal(4, 2);

                break;
        }

        // Icons past the chosen count are hidden.
        for (int i = frameCnt; i < goItemIcon.GetLength(0); i++)
        {
            goItemIcon[i].SetActive(false);
        }

        float withPosX;

        for (int i = 0; i < frameCnt; i++)
        {
            // Icons are 68 apart with the last at -24: for three icons the x values are -160, -92
            // and -24.
            withPosX = -(68 * frameCnt) + (68 * (i + 1)) - 24;
            goItemIcon[i].transform.localPosition = new Vector3(withPosX, goItemIcon[i].transform.localPosition.y, goItemIcon[i].transform.localPosition.z);
        }

        if (isEnableSelectItem == false)
        {
            ButtonSetEnable(goItemBtn[4], false);
        }

        // 再戦は被り確認
        if (Menu_ExaBattlia.supportItem.rensen > 0)
        {
            // During a rensen, buttons 0 to itemKindNum-1 are locked; the loop counts button ids,
            // not slots.
            for (int itemBtnID = 0; itemBtnID < itemKindNum; itemBtnID++)
            {
                ButtonSetEnable(goItemBtn[itemBtnID], false);
            }
        }
    }
    /// <summary>
    /// Shows the cost in red and disables entry when owned eP is short, and disables entry when the
    /// current party is empty. Update calls it only when cost plus owned eP changes.
    /// </summary>
    void entryBtnUpDate(int totalEp)
    {
        // The cost the party's start asks to confirm.
        Menu_ExaBattlia.useFriendPoint = totalEp;
        if (totalEp > MenuCommon.UserPoint.FriendPoint)
        {
            entryEp.text = "[ff0000]" + totalEp.ToString() + "eP";
            goEntryBtn.isEnabled = false;
        }
        else
        {
            entryEp.text = "[ffffff]" + totalEp.ToString() + "eP";
            goEntryBtn.isEnabled = true;
        }

        // パーティが空欄の可能性があるので一応確認
        if (MenuCommon.UserUnit.isCurrentPartyBlank())
        {
            goEntryBtn.isEnabled = false;
        }

        Utility.Log("entry ep = " + totalEp);
    }

    /// <summary>
    /// Shows the reel instead of the timer and sets mode 0. For a new monster five icons start one
    /// column before fever_col and slide in through ReelAnim; for the same monster four icons from
    /// fever_col are shown at rest. Unless stat is 1 it also unlocks the elixir.
    /// </summary>
    void setReel()
    {
        mode = 0;

        fReel.SetActive(true);
        fTimer.SetActive(false);

        // icons is kept for ReelAnim and reset to 0 each time.
        icons = fReel.transform.Find("Icon").gameObject;
        icons.transform.localPosition = Vector3.zero;

        for (int i = 0; i < 5; i++)
        {
            fIcon[i].gameObject.SetActive(true);
            fIcon[i].gameObject.transform.localScale = new Vector3(72f, 72f, 1f);
        }

        // モンスター違うものに変わった時はぐるぐる回す
        if (Menu_ExaBattlia.befMonID != matchingMonster.id)
        {
            int col;            // 0始まり
            col = Menu_ExaBattlia.feverDat.index - 1;
            // Columns wrap at the array end. With 6 symbols and fever_col 0, col starts at 5 and
            // the icons read 5, 0, 1, 2, 3; with fever_col 3 they read 2, 3, 4, 5, 0.
            if (col < 0)
            {
                col = Menu_ExaBattlia.feverDat.feverArray.Count - 1;
            }

            for (int i = 0; i < 5; i++)
            {
                if (col >= Menu_ExaBattlia.feverDat.feverArray.Count)
                {
                    col = 0;
                }
                int type = Menu_ExaBattlia.feverDat.feverArray[col];
                fIcon[i].spriteName = "Menu_FeverIcon_" + type.ToString("0");
                col++;
            }
            // The fifth icon starts with zero width so ReelAnim can widen it while the first
            // narrows.
            fIcon[4].gameObject.transform.localScale = new Vector3(0f, 72f, 1f);

            StartCoroutine("ReelAnim");
        }
        else
        {
            int col;            // 0始まり
            col = Menu_ExaBattlia.feverDat.index;
            for (int i = 0; i < 4; i++)
            {
                if (col >= Menu_ExaBattlia.feverDat.feverArray.Count)
                {
                    col = 0;
                }
                int type = Menu_ExaBattlia.feverDat.feverArray[col];
                fIcon[i].spriteName = "Menu_FeverIcon_" + type.ToString("0");
                col++;
            }
            // At rest only four icons show, starting at fever_col.
            fIcon[4].gameObject.SetActive(false);
        }

        //エリクサー
        // 日替わりで遭遇していない場合は、エリクサーを使用可能に
        if(matchingMonster.stat != 1)
        {
            // Clearing the server elixir flag lets ClickElixir accept taps again; the button
            // itself reopens only when no gravide, strong or textbook is chosen.
            Menu_ExaBattlia.supportItem.elixir = 0;
            if (gravide == 0 && strong == 0 && textbook == 0)
            {
                // エリクサーは、フィーバー後に再使用可能
                ButtonSetEnable(goItemBtn[0], true);
            }
        }

        if (Menu_ExaBattlia.bonusCharaNum <= 0)
        {
            usFeverFrame.spriteName = "Menu_FeverFrame";
        }
        else
        {
            usFeverFrame.spriteName = "Menu_HighFeverFrame";
        }
    }

    /// <summary>
    /// Per frame while the entry panel is shown: tracks the Escape delay, advances the fever timer,
    /// hides an expired description, rotates multi-monster stages, recomputes the assist cost and
    /// refreshes the entry button when the total changes.
    /// </summary>
    void Update()
    {
        if (entryObj.activeSelf == false)
        {
            return;
        }

        // バックキー押下直後は挑戦ボタンを受け付けない
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backKeyInterval = 10;
            Utility.Log("backKeyInterval : " + backKeyInterval);
        }

        if (backKeyInterval > 0)
        {
            backKeyInterval--;
        }

        // Real time is used so the countdown does not follow Time.timeScale.
        float delta_t = Time.realtimeSinceStartup - oldTime;
        oldTime = Time.realtimeSinceStartup;

        // フィーバー中----------------------------------------------------------------
        if (mode == 1)
        {
            // With rensen_fever the timer clamps at 0 and the reel does not return from here;
            // otherwise reaching 0 calls setReel, which sets mode 0 and ends this branch.
            if (Menu_ExaBattlia.feverDat.rensenFever > 0)
            {
                remTime -= delta_t;
                if (remTime < 0)
                {
                    remTime = 0;
                }
                // The float is truncated to whole seconds before display.
                Menu_ExaBattlia.RemainingTime rt = new Menu_ExaBattlia.RemainingTime((uint)remTime);
                fRemTime.text = "残り時間 " + rt.minute.ToString("00") + "：" + rt.second.ToString("00");

            }
            // 残り時間がある場合は、カウントダウン
            else if (remTime > 0)
            {
                remTime -= delta_t;
                Menu_ExaBattlia.RemainingTime rt = new Menu_ExaBattlia.RemainingTime((uint)remTime);
                fRemTime.text = "残り時間 " + rt.minute.ToString("00") + "：" + rt.second.ToString("00");
            }
            // 残り時間がない場合は、リールを表示
            else
            {
                setReel();
            }
        }
        // フィーバー終わり------------------------------------------------------------

        // カウントダウン表示（アイテムの説明）
        if (decShowTime > 0)
        {
            decShowTime--;
            if (decShowTime <= 0)
            {
                decShowTime = 0;
                goItemDescription.SetActive(false);
                dispDescriptionID = -1;
            }
        }
        //-------------------------------

        // モンスター切り替え
        if (ChangeMonsterStat == 0)
        {
            // Counts only while no change runs; past 180 frames SetChangeMonsterR advances and
            // StartChangeMonster resets the count. With one monster SetChangeMonsterR returns
            // early and the count keeps rising.
            cntChangeMonster++;
            if (cntChangeMonster > 180)
            {
                SetChangeMonsterR();
            }
        }

        // アシストモンスターが選択されている場合は必要なePを計算する
        if (Menu_ExaBattlia.selectAssistMonster != null)
        {
            // Free during stat 1. Otherwise the tokens needed are token times rensen_rate: owning
            // none costs eP times rensen_rate, owning enough costs 0, and a shortfall costs the
            // missing tokens at eP/lv each. Token 2, rate 5, eP 30, lv 3 and 4 owned give (10 - 4)
            // * 10 = 60; with none owned it is 150.
            if (matchingMonster.stat == 1)
            {
                assistUseEp = 0;
            }
            else
            {
                int token = Menu_ExaBattlia.selectAssistMonster.token * rensen_rate;
                int haveToken = (int)MenuCommon.UserItem.getStock(Menu_ExaBattlia.selectAssistMonster.stock_id);
                if (haveToken <= 0)
                {
                    assistUseEp = Menu_ExaBattlia.selectAssistMonster.eP * rensen_rate;
                }
                else if (haveToken >= token)
                {
                    assistUseEp = 0;
                }
                else
                {
                    // eP/lv is integer division, so eP 31 and lv 3 also give 10 per token.
                    assistUseEp = (token - haveToken) * (Menu_ExaBattlia.selectAssistMonster.eP / Menu_ExaBattlia.selectAssistMonster.lv);
                }
            }

            // アシストモンスターが変わったタイミングで表示を更新する
            if (bef_selectAssistID != Menu_ExaBattlia.selectAssistMonster.id)
            {
                bef_selectAssistID = Menu_ExaBattlia.selectAssistMonster.id;
                SetAsistMonsterWidget();
            }
        }
        else
        {
            // アシストモンスターを外したタイミングで各パラメータをクリアする
            if (bef_selectAssistID != -1)
            {
                // The widget is refreshed once when the assist is cleared.
                SetAsistMonsterWidget();
            }
            assistUseEp = 0;
            bef_selectAssistID = -1;
        }


        // 合計のエントリーポイントを決定
        if (totalUseEp + assistUseEp + MenuCommon.UserPoint.FriendPoint != befFp)
        {
            // Owned eP is part of the key, so buying eP refreshes the button even when the cost is
            // unchanged.
            befFp = totalUseEp + assistUseEp + MenuCommon.UserPoint.FriendPoint;
            entryBtnUpDate(totalUseEp + assistUseEp);
        }
    }

    /// <summary>
    /// Clearing isSingleTap here, once no change runs, limits the block set by a redraw to the rest
    /// of that frame; during a change it stays set.
    /// </summary>
    void LateUpdate()
    {
        if (entryObj.activeSelf == false)
        {
            return;
        }

        if (ChangeMonsterStat == 0)
        {
            isSingleTap = false;
        }
    }

    /// <summary>
    /// mode -1 leaves neither the fever countdown nor the reel switch active.
    /// </summary>
    void OnDestroy()
    {
        mode = -1;
    }

    void OnDisable()
    {
        mode = -1;
    }

    /// <summary>
    /// Rebuilds totalUseEp from the base price and the local selections; a value of 0 or less is
    /// kept as is, which keeps the lock set by successEntry. Base 10, gravide 1 at useEp[4] = 5 and
    /// rensen 1 at useEp[9] = 40 with rate 5 give 10 + 25 + 40 = 75. The elixir adds nothing when
    /// its use count is 0.
    /// </summary>
    void EpUpdate()
    {

        if (totalUseEp <= 0)
        {
            return;
        }
        totalUseEp = Menu_ExaBattlia.supportItem.useEp[1];

        if (elixir == 1 && Menu_ExaBattlia.lisItemUseNum[0] != 0)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[3];
        }

        if (gravide == 1)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[4] * rensen_rate;
        }
        if (gravide == 2)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[7] * rensen_rate;
        }
        if (textbook == 1)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[5] * rensen_rate;
        }
        if (strong == 1)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[6];
        }
        if (strong == 2)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[8];
        }
        if (rensen == 1)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[9];
        }
        if (rensen == 2)
        {
            totalUseEp += Menu_ExaBattlia.supportItem.useEp[10];
        }
    }


    /// <summary>
    /// Refuses during the Escape delay, when the cost exceeds owned eP, with an empty party, or
    /// after a first tap. isClick stays set until Init runs again after a reload.
    /// </summary>
    void ClickBattle()
    {
        if (backKeyInterval > 0)
        {
            Utility.Log("ClickBattle Cancel -> backKeyInterval : " + backKeyInterval);
            return;
        }

        if ((totalUseEp + assistUseEp) > MenuCommon.UserPoint.FriendPoint)
        {
            return;
        }

        if (MenuCommon.UserUnit.isCurrentPartyBlank())
        {
            return;
        }

        if (isClick == true)
        {
            return;
        }
        isClick = true;//2回押し防止
        // Escape stays off until successStart or failureStart turns it back on.
        MainMenuScript.EscapekeyEnabled = false;
        ExabUtility.PlaySE_OK();
        StartBattle();
    }

    /// <summary>
    /// Toggles the elixir. Taps are ignored after another action, during a redraw, or while the
    /// server shows elixir, gravide, textbook or strong applied. Choosing it clears all other
    /// selections and the assist monster and locks their buttons; clearing it reopens them and
    /// restores a held assist. EpUpdate then SupportItemObjSet follow each change.
    /// </summary>
    void ClickElixir()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        // 使用済みの場合は有無をいわさないように入力を無効化
        if (Menu_ExaBattlia.supportItem.elixir == 1)
        {
            return;
        }
        if (Menu_ExaBattlia.supportItem.gravide == 1)
        {
            return;
        }
        if (Menu_ExaBattlia.supportItem.textbook == 1)
        {
            return;
        }
        if (Menu_ExaBattlia.supportItem.strong == 1)
        {
            return;
        }

        ExabUtility.PlaySE_OK();

        if (elixir == 1)
        {
            elixir = 0;

            HideDescription(0);

            // eItem.ELIXIR and eItem.GRAVIDE equal button indexes 0 and 1, so mixing the two enums
            // here reaches the elixir and gravide buttons.
            ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], true);
            ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
            ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
            ButtonSetEnable(goItemBtn[3], true);
            ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
            ButtonSetEnable(goAssistMonsterBtn, true);
            holdAssistMonsterSet();
        }
        else
        {
            elixir = 1;

            textbook = 0;
            gravide = 0;
            strong = 0;
            rensen = 0;

            ShowDescription((int)eItem.ELIXIR);

            ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], true);
            ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], false);
            ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], false);
            ButtonSetEnable(goItemBtn[3], false);
            ButtonSetEnable(goItemBtn[4], false);

            Menu_ExaBattlia.selectAssistMonster = null;
            ButtonSetEnable(goAssistMonsterBtn, false);
        }

        EpUpdate();
        SupportItemObjSet();
    }
    /// <summary>
    /// Cycles gravide 0, 1, 2, 0. The first two steps clear elixir and strong and lock their
    /// buttons; the step back to 0 reopens strong only when textbook and rensen are off, and the
    /// elixir only then and only while the reel is shown (mode 0).
    /// </summary>
    void ClickGravide()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        // 使用済みの場合は有無をいわさないように入力を無効化
        if (Menu_ExaBattlia.supportItem.gravide >= 1)
        {
            return;
        }

        ExabUtility.PlaySE_OK();

        switch (gravide)
        {
            case 0:
                gravide = 1;
                elixir = 0;
                strong = 0;

                ShowDescription((int)eItem.GRAVIDE);

                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], false);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);

                break;
            case 1:
                gravide = 2;
                elixir = 0;
                strong = 0;

                ShowDescription((int)eItem.GRAVIDE + 1);

                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], false);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);

                break;
            case 2:
                gravide = 0;

                // Only the graviga text is hidden, and only if it is the one on screen.
                HideDescription((int)eItem.GRAVIDE + 1);

                if (textbook == 1 || rensen != 0)
                {
                    ButtonSetEnable(goItemBtn[0], false);
                    ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                    ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                    ButtonSetEnable(goItemBtn[3], false);
                    ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
                }
                else
                {
                    if (mode == 0)
                    {
                        ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], true);
                    }
                    else
                    {
                        ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                    }
                    ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                    ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                    ButtonSetEnable(goItemBtn[3], true);
                    ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
                }
                break;
        }

        EpUpdate();
        SupportItemObjSet();
    }
    /// <summary>
    /// Toggles textbook. Choosing it clears elixir and strong and locks their buttons; clearing it
    /// reopens them under the same conditions as the step back to 0 in ClickGravide, with gravide
    /// taking textbook's place.
    /// </summary>
    void ClickTextbook()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        // 使用済みの場合は有無をいわさないように入力を無効化
        if (Menu_ExaBattlia.supportItem.textbook == 1)
        {
            return;
        }

        ExabUtility.PlaySE_OK();

        if (textbook == 1)
        {
            textbook = 0;

            HideDescription((int)eItem.TEXTBOOK);

            if (gravide != 0 || rensen != 0)
            {
                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], false);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
            }
            else
            {
                if (mode == 0)
                {
                    ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], true);
                }
                else
                {
                    ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                }
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], true);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
            }
        }
        else
        {
            textbook = 1;

            elixir = 0;
            strong = 0;

            ShowDescription((int)eItem.TEXTBOOK);

            ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
            ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
            ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
            ButtonSetEnable(goItemBtn[3], false);
            ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
        }

        EpUpdate();
        SupportItemObjSet();
    }

    /// <summary>
    /// Cycles strong 0, 1, 2, 0, refused when the server shows it applied or stage 1 is capped.
    /// Choosing a level clears every other selection; the redraw runs through StartChangeMonster,
    /// which calls SupportItemObjSet mid-animation with monster 0 of the new stage.
    /// </summary>
    void ClickStrong()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        // 使用済みの場合は有無をいわさないように入力を無効化
        if (Menu_ExaBattlia.supportItem.strong >= 1)
        {
            return;
        }

        // 強敵がLv上限の場合は有無をいわさないように入力を無効化
        if (matchingMonster.matchMonsterParty[1].lv_max == true)
        {
            return;
        }

        // 強敵状態をスタートさせる
        ExabUtility.PlaySE_OK();

        // When stage 2 is capped, strong becomes 2 before the switch, so from 1 the next tap lands
        // in case 2 and returns to 0, skipping the second level.
        if (strong == 1)
        {
            // 超強敵がLv上限の場合は、超強敵を飛ばす
            if (matchingMonster.matchMonsterParty[2].lv_max == true)
            {
                strong = 2;
                Utility.Log("mLv Max at strong 2");
            }
        }

        switch (strong)
        {
            case 0:
                strong = 1;
                elixir = 0;
                textbook = 0;
                gravide = 0;
                rensen = 0;

                ShowDescription((int)eItem.STRONG);

                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], false);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], false);
                ButtonSetEnable(goItemBtn[3], true);
                ButtonSetEnable(goItemBtn[4], false);
                break;
            case 1:
                strong = 2;
                elixir = 0;
                textbook = 0;
                gravide = 0;
                rensen = 0;

                ShowDescription((int)eItem.STRONG + 1);

                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], false);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], false);
                ButtonSetEnable(goItemBtn[3], true);
                ButtonSetEnable(goItemBtn[4], false);
                break;
            case 2:
                strong = 0;

                HideDescription((int)eItem.STRONG + 1);

                if (mode == 0)
                {
                    ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], true);
                }
                else
                {
                    ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                }
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], true);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
                break;
        }

        EpUpdate();

        // The new stage may hold a different number of monsters, so the index restarts at 0.
        menu_monster_index = 0;
        StartChangeMonster();
    }
    /// <summary>
    /// Cycles rensen 0, 1, 2, 0 with rensen_rate 5, 10 and back to 1, clearing strong and elixir.
    /// The rate is set before EpUpdate so gravide and textbook costs are multiplied in the same
    /// call.
    /// </summary>
    void ClickRensen()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        ExabUtility.PlaySE_OK();
        switch (rensen)
        {
            case 0:
                strong = 0;
                elixir = 0;
                rensen = 1;
                rensen_rate = 5;

                ShowDescription((int)eItem.RENSEN);

                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], false);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);

                break;
            case 1:
                strong = 0;
                elixir = 0;
                rensen = 2;
                rensen_rate = 10;

                ShowDescription((int)eItem.RENSEN + 1);

                ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                ButtonSetEnable(goItemBtn[3], false);
                ButtonSetEnable(goItemBtn[4], isEnableSelectItem);

                break;
            case 2:
                HideDescription((int)eItem.RENSEN + 1);

                rensen = 0;
                rensen_rate = 1;
                if (gravide != 0 || textbook == 1)
                {
                    ButtonSetEnable(goItemBtn[0], false);
                    ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                    ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                    ButtonSetEnable(goItemBtn[3], false);
                    ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
                }
                else
                {
                    if (mode == 0)
                    {
                        ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], true);
                    }
                    else
                    {
                        ButtonSetEnable(goItemBtn[(int)eItem.ELIXIR], false);
                    }
                    ButtonSetEnable(goItemBtn[(int)eItem.GRAVIDE], true);
                    ButtonSetEnable(goItemBtn[(int)eItemBtn.TEXTBOOK], true);
                    ButtonSetEnable(goItemBtn[3], true);
                    ButtonSetEnable(goItemBtn[4], isEnableSelectItem);
                }
                break;
        }

        EpUpdate();
        SupportItemObjSet();
    }

    /// <summary>
    /// Shows the eItem text for decShowTimeMax frames and sizes the window to the label plus 52
    /// across and 18 down.
    /// </summary>
    void ShowDescription(int id)
    {
        decShowTime = decShowTimeMax;
        dispDescriptionID = id;
        goItemDescription.SetActive(true);
        itemDescription_0.text = itemDescription[id];
        goItemDescriptionWindow.transform.localScale = new Vector3(
                itemDescription_0.relativeSize.x * itemDescription_0.transform.localScale.x + (16 + 16 + 20),
                itemDescription_0.relativeSize.y * itemDescription_0.transform.localScale.y + (10 + 10 - 2),
                1f);
    }
    void HideDescription(int id)
    {
        if (dispDescriptionID != id)
        {
            return;
        }

        decShowTime = 0;
        goItemDescription.SetActive(false);
        dispDescriptionID = -1;
    }

    /// <summary>
    /// Lights the two lamps on a button: 0 none, 1 the second lamp, 2 both; any other value leaves
    /// them. The lamps are found by child name on every call.
    /// </summary>
    void SetToggleSignal(int btn_id , int num)
    {
        UISprite temp1 = goItemBtn[btn_id].transform.Find("ToggleButton_0").GetComponent<UISprite>();
        UISprite temp2 = goItemBtn[btn_id].transform.Find("ToggleButton_1").GetComponent<UISprite>();

        switch (num)
        {
            case 0:
                temp1.spriteName = "Menu_Exa_ToggleButton_0";
                temp2.spriteName = "Menu_Exa_ToggleButton_0";
                break;
            case 1:
                temp1.spriteName = "Menu_Exa_ToggleButton_0";
                temp2.spriteName = "Menu_Exa_ToggleButton_1";
                break;
            case 2:
                temp1.spriteName = "Menu_Exa_ToggleButton_1";
                temp2.spriteName = "Menu_Exa_ToggleButton_1";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Opens the eP purchase window unless it is already open; in menu mode the funds display is
    /// hidden first.
    /// </summary>
    void ClickBuyEp()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }
		
		if(MEnu_ExaEpWindow.IsOpen() == true){
			return;
		}

        ExabUtility.PlaySE_OK();

        if (isMenu == true)
        {
            Menu_Funds.HideMenuFunds();
        }

        MEnu_ExaEpWindow.InitEpWindow(1);
    }
    /// <summary>
    /// Opens the assist list; Update picks up any change to Menu_ExaBattlia.selectAssistMonster on
    /// later frames.
    /// </summary>
    void ClickAssistMonster()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        // ★モンスターリスト表示
        goAssistMonsterWindow.SetActive(true);
        assistMonsterWindow.OnStart();

        ExabUtility.PlaySE_OK();
    }

    void ClickMonsterL()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        if (monsterCount <= 1)
        {
            return;
        }

        ExabUtility.PlaySE_OK();

        // With three monsters, index 0 steps to 2.
        menu_monster_index--;
        if (menu_monster_index < 0)
        {
            menu_monster_index = monsterCount - 1;
        }

        StartChangeMonster();
    }

    void ClickMonsterR()
    {
        if (isClick == true)
        {
            return;
        }

        if (isSingleTap == true)
        {
            return;
        }

        if (monsterCount <= 1)
        {
            return;
        }

        ExabUtility.PlaySE_OK();

        SetChangeMonsterR();
    }

    /// <summary>
    /// Steps right with wrap and starts the change. Both the arrow and the auto-rotation use it, so
    /// it checks isClick but not isSingleTap.
    /// </summary>
    void SetChangeMonsterR()
    {
        if (isClick == true)
        {
            return;
        }

        if (monsterCount <= 1)
        {
            return;
        }

        menu_monster_index++;
        if (menu_monster_index >= monsterCount)
        {
            menu_monster_index = 0;
        }

        StartChangeMonster();
    }

    public class Option
    {
        public int eid;
        public int opt0;
        public int opt1;
    };

    /// <summary>
    /// Snapshot of the monster on screen, filled by CurrentMonster and read by SupportItemObjSet.
    /// </summary>
    class Menu_Monster
    {
        public int rem_hp;
        public int max_hp;
        public int gid;
        public float menu_size;
        public string name;
        public int lv;
        public int plate;
        public bool isLvMax;
    }

    /// <summary>
    /// Parsed enemy record; matchMonsterParty holds one entry per strength stage.
    /// </summary>
    class MatchingMonster
    {
        public int id;
        public int stat;
        public int times;
        public int assist_monster;
        public bool isFever;
        public List<Match_MonsterParty> matchMonsterParty;
    }

    /// <summary>
    /// One strength stage: level, cap flag, plate counts for normal and bonus, and its monsters.
    /// </summary>
    class Match_MonsterParty
    {
        public int lv;
        public bool lv_max;
        public int plate;
        public int plate_hi;
        public List<Menu_ExaBattlia.MonsterDat> mDat;
    }

    /// <summary>
    /// Waits 15 frames, then slides the reel one icon (80) to the left over 30 frames: per frame
    /// the position drops by 80/30 and the first icon's width by 72/30 = 2.4 while the fifth widens
    /// by the same. It ends at -80 with the first icon hidden and the fifth at full width.
    /// </summary>
    IEnumerator ReelAnim()
    {
        float speed = 30f;
        float scale = 72f;
        float pos_x = 80f;
        float frame_x = pos_x / speed;
        float frame_s = scale / pos_x * (pos_x / speed);

        int cnt = 0;
        while (cnt < 15)
        {
            cnt++;
            yield return cnt;
        }

        while (pos_x > 0f)
        {
            scale -= frame_s;
            pos_x -= frame_x;
            if (scale < 0)
            {
                scale = 0f;
            }
            icons.transform.localPosition = new Vector3(pos_x - 80f, 0f, 0f);
            fIcon[0].gameObject.transform.localScale = new Vector3(scale, 72f, 1f);
            fIcon[4].gameObject.transform.localScale = new Vector3(72f - scale, 72f, 1f);

            yield return pos_x;
        }

        // Sets exact end values, since the float steps can overshoot.
        scale = 0f;
        pos_x = 0f;
        icons.transform.localPosition = new Vector3(-80f, 0f, 0f);
        fIcon[0].gameObject.SetActive(false);
        fIcon[4].gameObject.transform.localScale = new Vector3(72f, 72f, 1f);
    }

    /// <summary>
    /// Sends the local selections and the assist id, -1 for none; the busy indicator stays until a
    /// callback.
    /// </summary>
    void StartBattle()
    {
        showInvalid();

        Dictionary<string, object> sendDat = new Dictionary<string, object>();
        sendDat.Clear();
        sendDat.Add("elixir", elixir);
        sendDat.Add("gravide", gravide);
        sendDat.Add("textbook", textbook);
        sendDat.Add("strong", strong);
        sendDat.Add("rensen", rensen);
        if (Menu_ExaBattlia.selectAssistMonster != null)
        {
            sendDat.Add("assist", Menu_ExaBattlia.selectAssistMonster.id);
        }
        else
        {
            sendDat.Add("assist", -1);
        }

        api.StartAccess(DefineURL.EXABATTLIA_BATTLE_START, sendDat, new DelegateSuccess(successStart), new DelegateFailure(failureStart), false, false);
    }

    /// <summary>
    /// API Success Function
    /// </summary>
    /// <param name="retDat"></param>
    private void successStart(Dictionary<string, object> retDat)
    {
        // Stores the start reply: owned eP, plates, fever time, the new server item state, the
        // next monster, assist and token data, then the five premium asset versions, and switches
        // screen by isMenu.
        MainMenuScript.EscapekeyEnabled = true;

        // プレミアムメモリアのバージョンを最初に取得する
        MenuCommon.PremiumAssetVer[] premiumAssetVer = new MenuCommon.PremiumAssetVer[5];
        // Empty directory and version 0 are used when psver is missing.
        for (int i = 0; i < 5; i++)
        {
            premiumAssetVer[i] = new MenuCommon.PremiumAssetVer()
            {
                Directory = string.Empty,
                Version = 0
            };
        }

        if (retDat.ContainsKey("returnData"))
        {
            Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];
            MenuCommon.UserPoint.FriendPoint = int.Parse(returnData["fp"].ToString());
            Menu_ExaBattlia.matMonster.plate = int.Parse(returnData["plate"].ToString());
            Menu_ExaBattlia.matMonster.plate_hi = int.Parse(returnData["plate_hi"].ToString());
            Menu_ExaBattlia.feverDat.remTime = int.Parse(returnData["feverRem"].ToString());
            // 強敵
            int sentou = 0;
            if (returnData.ContainsKey("match"))
            {
                Dictionary<string, object> matchData = (Dictionary<string, object>)returnData["match"];
                Menu_ExaBattlia.supportItem = null;
                Menu_ExaBattlia.supportItem = new Menu_ExaBattlia.SupportItem();
                Menu_ExaBattlia.supportItem.elixir = Menu_ExaBattlia.feverDat.remTime > 0 ? 1 : 0;
                Menu_ExaBattlia.supportItem.gravide = int.Parse(matchData["gravide"].ToString());
                Menu_ExaBattlia.supportItem.textbook = int.Parse(matchData["textbook"].ToString());
                // The server's strong level picks the stage whose master data fills monList below.
                sentou = Menu_ExaBattlia.supportItem.strong = int.Parse(matchData["strong"].ToString());
                Menu_ExaBattlia.supportItem.rensen = int.Parse(matchData["rensen"].ToString());
                Menu_ExaBattlia.feverDat.rensenFever = int.Parse(matchData["rensen_fever"].ToString());
                Menu_ExaBattlia.supportItem.rensen_remain = int.Parse(matchData["rensen_remain"].ToString());

            }

            if (returnData.ContainsKey("monster"))
            {
                Dictionary<string, object> monNext = (Dictionary<string, object>)returnData["monster"];
                Menu_ExaBattlia.matMonster.id = int.Parse(monNext["id"].ToString());
                Menu_ExaBattlia.matMonster.plate = int.Parse(monNext["plate"].ToString());
                Menu_ExaBattlia.matMonster.plate_hi = int.Parse(returnData["plate_hi"].ToString());
                Menu_ExaBattlia.matMonster.stat = int.Parse(monNext["stat"].ToString());
                Menu_ExaBattlia.matMonster.times = int.Parse(monNext["times"].ToString());
                Menu_ExaBattlia.matMonster.isFever = int.Parse(monNext["fever"].ToString()) == 1 ? true : false;
                Menu_ExaBattlia.matMonster.limitTime = new Menu_ExaBattlia.RemainingTime(uint.Parse(monNext["limit_times"].ToString()));
                Menu_ExaBattlia.matMonster.No = "No." + monNext["id"].ToString() + monNext["sid"].ToString();

                Menu_ExaBattlia.matMonster.lv = int.Parse(monNext["lv"].ToString());

                Menu_ExaBattlia.matMonster.assist_monster = int.Parse(monNext["assist_monster"].ToString());


                // カンマ区切りの手持ち情報
                string[] m_id = monNext["monster_id_list"].ToString().Split(',');
                string[] m_now_hp = monNext["hp_remain_list"].ToString().Split(',');
                string[] m_max_hp = monNext["hp_max_list"].ToString().Split(',');
                string[] m_poss = monNext["position_list"].ToString().Split(',');
                string[] m_scale = monNext["size_list"].ToString().Split(',');

                Menu_ExaBattlia.matMonster.monList = new List<Menu_ExaBattlia.MonsterDat>();

                // matMonster.monListに要素を格納
                for (int i = 0; i < m_id.Length; i++)
                {
                    Menu_ExaBattlia.MonsterDat md = new Menu_ExaBattlia.MonsterDat();
                    md.id = int.Parse(m_id[i]);
                    md.hp = int.Parse(m_now_hp[i]);
                    md.hp_max = int.Parse(m_max_hp[i]);
                    md.position = int.Parse(m_poss[i]);
                    md.size = float.Parse(m_scale[i]);

                    // ここで、マッチング情報をループして、配下のステータス情報を拾ってくる==================================
                    foreach (var mon in matchingMonster.matchMonsterParty[sentou].mDat)
                    {
                        // idが呼び出そうとしているモンスターと同じであればループを抜ける(パーティが２セットの場合があるのでこうしている)
                        if (mon.id == md.id)
                        {
                            md.name = mon.name;
                            md.gid = mon.gid;
                            md.regist = mon.regist;
                            md.week = mon.week;
                            md.atk = mon.atk;
                            md.def = mon.def;
                            md.def_rate = mon.def_rate;
                            md.mdef = mon.mdef;
                            md.mdef_rate = mon.mdef_rate;
                            md.disp_ofs_y = mon.disp_ofs_y;
                            md.menu_size = mon.menu_size;
                            md.week_data = mon.week_data;
                            md.add_param = mon.add_param;
                            md.reg_data = mon.reg_data;
                            md.difficulty = mon.difficulty;
                            break;
                        }

                    }
                    // ここまで==================================



                    Menu_ExaBattlia.matMonster.monList.Add(md);
                }

                // 公開アシストモンの種類を確認し、現在選択中のモンスターデータを取得する
                if (Menu_ExaBattlia.matMonster.assist_monster > 0)
                {
                    // The id must be a key of assistMonsterDic from the last entry reply, or the
                    // lookup throws.
                    Menu_ExaBattlia.selectAssistMonster = Menu_ExaBattlia.assistMonsterDic[Menu_ExaBattlia.matMonster.assist_monster];
                }
                else
                {
                    Menu_ExaBattlia.selectAssistMonster = null;
                    // ★この間にキャッシュ削除
                    // ランダム条件ハウスの遭遇中は、以前まで保持していたアシストがキャッシュされないように消しておく必要がある
                    if (Menu_ExaBattlia.matMonster.isFever == false)
                    {
                        // Outside fever the held assist is cleared through InitStatus.
                        Menu_ExaAssistMonsterWindow.InitStatus();
                    }

                }
                Utility.Log("Select Assist Monster ID = " + Menu_ExaBattlia.matMonster.assist_monster);
            }

            if (returnData.ContainsKey("fever_monster"))
            {
                Dictionary<string, object> feverMon = (Dictionary<string, object>)returnData["fever_monster"];
                Menu_ExaBattlia.feverMonster = null;
                Menu_ExaBattlia.feverMonster = new Menu_ExaBattlia.FeverMonster();
                Menu_ExaBattlia.feverMonster.hp = int.Parse(feverMon["hp"].ToString());
                Menu_ExaBattlia.feverMonster.hp_max = int.Parse(feverMon["hp_max"].ToString());
                Menu_ExaBattlia.feverMonster.size = int.Parse(feverMon["size"].ToString());
                Menu_ExaBattlia.feverMonster.name = feverMon["name"].ToString();
                Menu_ExaBattlia.feverMonster.gid = int.Parse(feverMon["gid"].ToString());
                Menu_ExaBattlia.feverMonster.regist = int.Parse(feverMon["regist"].ToString());
                Menu_ExaBattlia.feverMonster.week = int.Parse(feverMon["week"].ToString());
                Menu_ExaBattlia.feverMonster.atk = int.Parse(feverMon["atk"].ToString());
                Menu_ExaBattlia.feverMonster.def = int.Parse(feverMon["def"].ToString());
                Menu_ExaBattlia.feverMonster.position = int.Parse(feverMon["position"].ToString());
                Menu_ExaBattlia.feverMonster.disp_ofs_y = int.Parse(feverMon["disp_ofs_y"].ToString());
                Menu_ExaBattlia.feverMonster.week_data = feverMon.ContainsKey("week_data") ? feverMon["week_data"].ToString() : string.Empty;
                Menu_ExaBattlia.feverMonster.add_param = feverMon.ContainsKey("add_param") ? feverMon["add_param"].ToString() : string.Empty;
                Menu_ExaBattlia.feverMonster.reg_data = feverMon.ContainsKey("resist_data") ? feverMon["resist_data"].ToString() : string.Empty;
                Menu_ExaBattlia.feverMonster.difficulty = int.Parse(feverMon["difficulty"].ToString());

            }

            if (returnData.ContainsKey("u_stock"))
            {
                Dictionary<string, object> uStock = (Dictionary<string, object>)returnData["u_stock"];
                int inId = int.Parse(uStock["iid"].ToString());
                uint inNum = uint.Parse(uStock["num"].ToString());
                MenuCommon.UserItem.setStock(inId, inNum);
            }
        }

        // プレミアムメモリアのバージョンを取得
        if (retDat.ContainsKey("psver"))
        {
            Dictionary<string, object>[] psver = (Dictionary<string, object>[])retDat["psver"];

            for (int i = 0; i < 5; i++)
            {
                // psver needs at least five entries when present.
                premiumAssetVer[i] = new MenuCommon.PremiumAssetVer()
                {
                    Directory = Convert.ToString(psver[i]["dir"]),
                    Version = Convert.ToInt32(psver[i]["ver"])
                };
            }
        }


        // Stops a running change so it cannot redraw after the switch.
        StopCoroutine("ChangeMonster");

        if (Menu_ExaBattlia.feverDat.rensenFever > 0)
        {
            // Any positive remTime lets checks that read remTime alone treat fever as running
            // until the next reply replaces it.
            Menu_ExaBattlia.feverDat.remTime = 1;   // あえて1。
        }

        if (Menu_ExaBattlia.bonusCharaNum > 0)
        {
            // With bonus characters the high plate count is used.
            Menu_ExaBattlia.matMonster.plate = Menu_ExaBattlia.matMonster.plate_hi;
        }

        

        if (isMenu == true)
        {
            // ＥＸＡバトルリアからエントリーを開いた場合

            // パーティ画面へ移行(明示的に行わないとバグる)
            // 「MainMenuScript.changeBodyMenu」から「Menu_Party.OnStart」を呼んでいるが、IsExabattliaがくっつかない
            MenuCommon.isGotoExabattlia = true;
            Menu_PartyScript.IsExabattlia = true;
            MainMenuScript.QuestPartyUpdate(false);

            LeaderSkill.CheckSkillAwake(false);

            SeqList.Exa_OP.EntryLoading();
            ExabUtility.breakNum = 0;
        }
        else
        {
            // バトルから再度情報取得が行われた場合

            goMySelf.SetActive(false);
            ExabUtility.setResultStat(103);
        }


        // プレミアムメモリアのバージョンをセット
        for (int i = 0; i < 5; i++)
        {
            // Players missing from GameResData are skipped.
            if (GameResData.player[i] == null)
                continue;
            GameResData.player[i].premiumData.assetversion = premiumAssetVer[i];
        }

        // デバッグ用
        int[] rensenCnt = RensenBattleCount();
        Utility.Log("Rensen Cnt : " + rensenCnt[0] + "/" + rensenCnt[1]);

        // エクサモンスターの状態を更新
        MainMenuScript.SetExaMonster();

        Menu_DownloadingScript.endIndicator();
    }

    /// <summary>
    /// API Failure Function
    /// </summary>
    /// <param name="retDat"></param>
    private void failureStart(Dictionary<string, object> retDat)
    {
        // Closes the indicator and re-enables Escape. Shared codes go to exaOpenError, which shows
        // its own dialog. Then 109 opens the eP purchase window, 180, 181, 202 to 205 and 310 show
        // a message and reload the entry, and anything else, including a reply without a code,
        // shows the generic failure message.
        closeInvalid();
        MainMenuScript.EscapekeyEnabled = true;

        if (exaOpenError(retDat) == false)
        {
            bool isDisp = false;

            // エラーコードに応じたメッセージを表示する
            if (retDat.ContainsKey("returnData"))
            {
                Dictionary<string, object> retData = (Dictionary<string, object>)retDat["returnData"];

                if (retData.ContainsKey("errorCode"))
                {
                    int errorCode = int.Parse(retData["errorCode"].ToString());
                    string message = string.Empty;
                    string next_scene = string.Empty;

                    switch (errorCode)
                    {
                        case 109: // ePが足りない場合はeP購入ウィンドウを開く
                            MEnu_ExaEpWindow.InitEpWindow(0);
                            return;

                        case 180:
                            // repay holds three comma values: owned eP, item count and item id.
                            // "120,3,45" sets eP to 120 and passes 3 for item 45 to setStock; id
                            // -1 or count 0 passes no item.
                            string[] temp = retData["repay"].ToString().Split(',');

                            // 返却ポイントを追加
                            MenuCommon.UserPoint.FriendPoint = int.Parse(temp[0]);
                            uint itemNum = uint.Parse(temp[1].ToString());
                            int itemId = int.Parse(temp[2].ToString());

                            // 返却アイテムが存在する場合のみ、返却アイテムを追加する
                            if (itemId != -1 && itemNum > 0)
                            {
                                MenuCommon.UserItem.setStock(itemId, itemNum);
                            }

                            MainMenuScript.MenuUINumUpdate = true;

                            message = "このモンスターは逃走しました\n未使用のeP、トークンは\n返却されます";
                            next_scene = "returnEntry";
                            isDisp = true;
                            break;
                        case 181:
                            message = "このモンスターは逃走しました";
                            next_scene = "returnEntry";
                            isDisp = true;
                            break;
                        // サーバーから返された文言をそのまま表示する
                        case 202:
                        case 203:
                        case 204:
                        case 205:
                            message = "" + retData["errorMessage"].ToString();
                            next_scene = "returnEntry";
                            isDisp = true;
                            break;
                        case 310:
                            message = "リーダーメモリアが未設定のため\nエクサバトリアに出発できません";
                            next_scene = "returnEntry";
                            isDisp = true;
                            break;
                        default:
                            isDisp = false;
                            break;
                    }

                    if (isDisp == true)
                    {
                        Utility.dispUtilityWindow(MenuCommon.WindowType.OK, message, Vector2.zero, gameObject, next_scene, "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する", true);
                        return;
                    }
                }
            }
        }
        else{
            return;
        }

        Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "通信に失敗しました", Vector2.zero, gameObject, "returnEntry", "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する", true);
    }

    /// <summary>
    /// Handles codes shared by both requests and returns true when it showed a dialog. 200, 210 and
    /// 512 lead to the top screen in battle mode and to their own scene in the menu; 300 shows the
    /// server text at once and reloads the entry in both modes. Other codes return false.
    /// </summary>
    private bool exaOpenError(Dictionary<string, object> retDat)
    {
        bool result = false;


        // エラーコードに応じたメッセージを表示する
        if (retDat.ContainsKey("returnData"))
        {
            Dictionary<string, object> retData = (Dictionary<string, object>)retDat["returnData"];

            if (retData.ContainsKey("errorCode"))
            {
                int errorCode = int.Parse(retData["errorCode"].ToString());
                string message = string.Empty;
                string next_scene = string.Empty;

                switch (errorCode)
                {
                    case 200:
                        message = "祝祭になりました";
                        next_scene = "returnTop";
                        result = true;
                        break;
                    case 210:
                        message = "エクサバトリアは終了しました";
                        next_scene = "returnQuest";
                        result = true;
                        break;
                    case 300:
                        message = retData["errorMessage"].ToString();
                        next_scene = "returnEntry";
                        result = true;
                        Utility.dispUtilityWindow(MenuCommon.WindowType.OK, message, Vector2.zero, gameObject, next_scene, "はい", null, null, "いいえ", false,"プレミアムメモリアを返喚する", true);
                        return result;
                    case 512:
                        message = retData["errorMessage"].ToString();
                        next_scene = "returnEntry";
                        result = true;
                        break;
                    default:
                        result = false;
                        break;
                }

                if (result == true)
                {
                    if (isMenu != true)
                    {
                        next_scene = "returnTop";
                    }

                    Utility.dispUtilityWindow(MenuCommon.WindowType.OK, message, Vector2.zero, gameObject, next_scene, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                }
            }
        }

        return result;
    }



    /// <summary>
    /// Leaves hidden buttons untouched; otherwise toggles the collider that takes taps and sets
    /// every child sprite and label to full or half alpha.
    /// </summary>
    void ButtonSetEnable(GameObject go, bool enable)
    {
        if (go.activeSelf == false)
        {
            return;
        }

        go.GetComponent<Collider>().enabled = enable;

        float tr;

        if (enable)
        {
            tr = 1.0f;
        }
        else
        {
            tr = 0.5f;
        }

        foreach (UISprite temp in go.GetComponentsInChildren<UISprite>())
        {
            temp.alpha = tr;
        }
        foreach (UILabel temp in go.GetComponentsInChildren<UILabel>())
        {
            temp.alpha = tr;
        }
    }

    /// <summary>
    /// GetInstance with its default reopens in battle mode.
    /// </summary>
    void pushConfirmButton()
    {
        ExabUtility.PlaySE_OK();
        GetInstance();
    }

    /// <summary>
    /// Asks to end the battle; isClick blocks other input until the answer, and only No clears it.
    /// </summary>
    void ClickBattleEnd()
    {
        if (isClick == true)
        {
            return;
        }
        isClick = true;

        ExabUtility.PlaySE_OK();
        Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO, "バトルを終了しますか？", Vector2.zero,
            gameObject, "ClickBattleEndYes", "はい",
            gameObject, "ClickBattleEndNo", "いいえ",false,"プレミアムメモリアを返喚する", true);
    }
    void ClickBattleEndYes()
    {
        Utility.HideUtilityWindow();
        ExabUtility.PlaySE_OK();
        StopCoroutine("ChangeMonster");
        SeqList.Exa_Success.EntryLoading();
    }
    void ClickBattleEndNo()
    {
        isClick = false;

        ExabUtility.PlaySE_OK();
        Utility.HideUtilityWindow();
    }

    /// <summary>
    /// Opens party edit with the exabattlia flag set; isClick stays set until the window reloads.
    /// </summary>
    void ClickPartyEdhit()
    {
        if (isClick == true)
        {
            return;
        }
        isClick = true;

        ExabUtility.PlaySE_OK();

        StopCoroutine("ChangeMonster");

        Menu_PartyScript.IsExabattlia = true;
        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setStartingQuestMenu", null, false, true, false, false);
    }

    void ClickBonusInfo()
    {
        ExabUtility.PlaySE_OK();

        MainMenuScript.dispMenuInputMask();
        MainMenuScript.dispWebViewCloseButton();

        MainMenuScript.setActiveWebView(true, DefineURL.ExabattliaBonusInfo, false, false);
    }

    /// <summary>
    /// Reload after a dialog: in the menu OnStart requests again in place, from battle GetInstance
    /// does.
    /// </summary>
    void returnEntry()
    {
        ExabUtility.PlaySE_OK();
        Utility.HideUtilityWindow();
        if (isMenu == true)
        {
            OnStart();
        }
        else
        {
            GetInstance();
        }
    }

    /// <summary>
    /// In the menu it switches to the festival top; from battle it loads the main menu.
    /// </summary>
    void returnTop()
    {
        ExabUtility.PlaySE_OK();
        Utility.HideUtilityWindow();

        if (isMenu == true)
        {
            MainMenuScript.startExabattliaFestival();
            MainMenuScript.changeBodyMenu("Menu_ExaBattlia", Menu_ExaBattlia.GobjMyself, "TopPanelActive", null, false, true, false, false);
        }
        else
        {
            SeqList.MainMenu.EntryLoading();
        }
    }

    // クエスト画面へ戻る
    void returnQuest()
    {
        // In the menu it ends exabattlia, hides the footer cursor and opens the quest map; from
        // battle it loads the main menu.
        ExabUtility.PlaySE_OK();
        Utility.HideUtilityWindow();

        if (isMenu == true)
        {
            MainMenuScript.endExabattlia();

            MainMenuScript.FooterObject.transform.Find("FooterButton1/TutorialSelectCursor").gameObject.SetActive(false);

            Menu_QuestScript.IsQuestSelect = false;

            MenuCommon.staminaRatioCheckFlag = true;

            // クエストメニューへ変更
            MainMenuScript.changeBodyMenu(
                "Menu_Quest", Menu_QuestScript.MenuQuestScriptObject,
                "genMapItem", null,
                true, true, false, false
            );
        }
        else
        {
            SeqList.MainMenu.EntryLoading();
        }
    }

    /// <summary>
    /// showInvalid and closeInvalid frame each request and use the menu overlay or the download
    /// indicator by isMenu.
    /// </summary>
    void showInvalid()
    {
        if (isMenu == true)
        {
            Menu_ExaBattlia.showInvalid();
        }
        else
        {
            Menu_DownloadingScript.startIndicator();
        }
    }
    void closeInvalid()
    {
        if (isMenu == true)
        {
            Menu_ExaBattlia.closeInvalid();
        }
        else
        {
            Menu_DownloadingScript.endIndicator();
        }
    }

    // 動画など余計なものを見て戻ってきた時の対処(異常終了する場合がある)
    public void OnApplicationPause(bool pause)
    {
        // On resume the entry data is requested again, unless isClick is set or the eP window is
        // open; a running change is stopped first.
        if (pause == true)
        {
            Utility.Log("Pause");
        }
        else
        {
            if (isClick == true)
            {
                return;
            }
            if (MEnu_ExaEpWindow.IsOpen() == true)
            {
                return;
            }

            Utility.Log("ComeBack");
            StopCoroutine("ChangeMonster");

            apiAccess();
        }
    }

    /// <summary>
    /// フィーバー状態の判断
    /// </summary>
    /// <returns>0：フィーバー無し、1:フィーバー中、2:ハイフィーバー中</returns>
    public static int FeverStat()
    {
        // 0 without fever, 1 in fever, 2 in fever with bonus characters; rensenFever counts as
        // fever even when remTime is 0.
        int ret_fever = 0;
        if (Menu_ExaBattlia.feverDat.remTime > 0 || Menu_ExaBattlia.feverDat.rensenFever > 0)
        {
            if (Menu_ExaBattlia.bonusCharaNum <= 0)
            {
                ret_fever = 1;
            }
            else
            {
                ret_fever = 2;
            }
        }
        return ret_fever;
    }

    /// <summary>
    /// 強敵連戦チェック
    /// </summary>
    /// <returns>ture：強敵連戦あり、false：強敵連戦なし</returns>
    public static bool IsRensen()
    {
        return (Menu_ExaBattlia.supportItem.rensen > 0);
    }
    /// <summary>
    /// 残りの連戦数確認
    /// [0]：連戦数、[1]：消化済みの戦闘数
    /// </summary>
    /// <returns></returns>
    public static int[] RensenBattleCount()
    {
        // Returns {total, done} for a running rensen, else {-1, -1}. Each level is five fights:
        // rensen 2 with 3 remaining gives {10, 7}.
        int[] ret_rensenCnt = new int[]{
            -1,
            -1
        };

        if (IsRensen())
        {
            ret_rensenCnt[0] = Menu_ExaBattlia.supportItem.rensen * 5;
            ret_rensenCnt[1] = ret_rensenCnt[0] - Menu_ExaBattlia.supportItem.rensen_remain;
        }
        return ret_rensenCnt;
    }

}
