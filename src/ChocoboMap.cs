/*
 * Runs a tile map on which a chocobo walks from chip to chip. Awake builds every lookup table and
 * resets the flags. Each frame, Update handles map presses, advances animation, moves the chocobo,
 * and then carries out any local save requested during the frame. routeSearch runs a breadth-first
 * search from the current chip to the selected chip and leaves the steps in movStack, which
 * isChocoboMove and ChocoboActionState read. Progress is written as JSON to a main or a sub file,
 * and it is restored only when the event id, try count, floor and registration date all match the
 * running quest.
 */
using UnityEngine;
using System.Collections;
using MapFormat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using JsonFx.Json;
public partial class ChocoboMap : ChocoboBase
{
    /// <summary>
    /// Both are filled lazily by GetInstance: the instantiated prefab root, and the ChocoboMap
    /// component on its MapRoot child.
    /// </summary>
    private static GameObject goMyself;
    private static ChocoboMap chocoboMapMyself;

	/// <summary>
	/// Shared by all instances; OnDestroy unloads them together with their loaded objects and sets
	/// them back to null.
	/// </summary>
	public static AssetBundle assetTheme;
	public static AssetBundle assetCommon;

	public UIRoot uiRoot;
	public GameObject goScroll;
	public GameObject goGrid;
    public GameObject goOrg;
	public GameObject goChocobo;
	public GameObject goChocoboBody;
	public GameObject goChocoboEffect;
	public GameObject goChocoboEffectBehind;

	public GameObject goAncBR;
	public GameObject goAncTL;
	public GameObject goAncBRMap;
	public GameObject goAncTLMap;

	public Camera mapCamera;
	public Camera uiCamera;

	public GameObject goMapObjParent;

	public GameObject goSelect;
	public GameObject goDNSelect;

    public API_Access apiAcs;

    public ChocoboFade choFade;

    public ChocoboMiniMap miniMap;

    public GameObject goMonPopUp;

    public GameObject goBlackMask;

    public ChocoboMapPad mapPad;
    public GameObject goDebugMenu;

    public GameObject goMapEffectFront;
    public GameObject mapShadowParent;
    public GameObject mapShadow;

    public GameObject goMapDark;
    public Animation animMapDark;

    private const int mapDarkMaxAlpha = 128;

    private const float ChocoboMovSpd = 8f;
    private const int chipsInBlock = 7;

    private bool isBattleIgnore;
    private Transform tfUpper;
    private Transform tfBottom;
    private Callback mCallback;
    private bool isLoaded;
    private Dictionary<string, ChipAnim> dicChipAnim;
    private Dictionary<string, ChipAnimControll> dicChipAnimCtrl;
    private string assetThemeFile;
    private int assetThemeVer;
    private string assetCommonFile;
    private int assetCommonVer;
    private ChipThemeData ctd;
    private UIAtlas chipAtlas;
    private Dictionary<string, Material> dicMapObjectMat;
    private Dictionary<string, GameObject> dicMapObjectAsset;
    private Dictionary<string, GameObject> dicEffectAsset;
    private List<string> lisDtryName;
    private Dictionary<string, GameObject> dicGoChip;
    private Dictionary<string, GameObject> dicGoMapObj;
    private Dictionary<string, ChoSsAnimMng> dicMapObjectSsMng;
    private Dictionary<string, ChoSsAnimMng> dicMapObjectEffectSsMng;
    private Dictionary<string, ChoSsAnimMng> dicMapObjectEffectBehindSsMng;
    private Dictionary<string, GameObject> dicMonPopUp;
    private Dictionary<string, MapEnemy> dicMapEnemy;
    private Dictionary<int, MapItem> dicMapItem;
    private Dictionary<int, m_chocobo_trap> dicTrapData;
    private Dictionary<string, MapTrap> dicMapTrap;
    private Dictionary<string, MapObjectCapture> dicMapCapture;
    private Dictionary<string, MapObjectCaptureUpload> dicMapCaptureUpload;
    private Dictionary<string, LocalSave.UseItem> dicUseItem;
    private Dictionary<string, LocalSave.UseItem> dicUseItemSub;
    /// <summary>
    /// Holds the floor, size and map objects; Awake creates it with an empty dicMapObj, so key
    /// lookups work before a map is loaded.
    /// </summary>
    protected MapData mapData;
    private ChoSsAnimMng chocoboSsAM;
    private ChoSsAnimMng chocoboEffectSsAM;
    private ChoSsAnimMng chocoboEffectBehindSsAM;
    private int chocoDir;
    private eChocoboAnim eChocoAnim;
    private ChoSsAnimMng mapFrontSsAM;
    /// <summary>
    /// Together with isReCrickOK, gates tap-driven route searches; a battle-check search bypasses
    /// both.
    /// </summary>
    private bool isTapOK;
    /// <summary>
    /// Cleared after each successful route search and set again by ReclickFlgSet a few frames
    /// later, which throttles repeated taps.
    /// </summary>
    private bool isReCrickOK;
    private int maxFloor;
    private int eventID;
    private int tryNum;
    private string quest_reg_date;
    private bool force_stop;
    private bool mapActionRecheck;
    private int actionChipX;
    private int actionChipY;
    private int ItemPickUpX;
    private int ItemPickUpY;
    private int TrapActiveX;
    private int TrapActiveY;
    /// <summary>
    /// Holds int[2] chip coordinates; after routeSearch the top is the chip next to the current one
    /// and the bottom is the selected chip.
    /// </summary>
    private Stack movStack;
    private int[] nextBlock;
    private Stack monMovStack;
    public Vector3 ScrollSpd;
    /// <summary>
    /// Visible chip counts; IsViewArea uses half of each as the view radius.
    /// </summary>
    private int w_num;
    private int h_num;
    private float draw_w;
    private float draw_h;
    private float chip_lim_x;
    private float chip_lim_y;
    private float spd;
    private float distance;
    private bool is_choco_move;
    private bool is_choco_stop;
    private long movframeNext;
    private float movtimeSinceLastFrameUpdate;
    private float movlastTimeCheck;
    private bool isMovFrame;
    private bool isDestroyChip;
    private bool isDebug;
    private bool isItemPickUp;
    private bool isItemGet;
    private bool isItemGetAnim;
    private bool isItemPut;
    private bool isUpload;
    /// <summary>
    /// A save request flag that the next Update consumes, so a save triggered mid-frame is written
    /// once, at the end of that Update.
    /// </summary>
    private bool isLocalSave;
    private LocalSave localSave;
    private LocalSave localSaveSub;
    /// <summary>
    /// When set, Update calls ItemUseSave with itemSaveKind and itemSaveIID instead of a plain
    /// save; -1 in both means no pending item.
    /// </summary>
    private bool isItemSave;
    private int itemSaveIID;
    private int itemSaveKind;
    private bool flgChocoboBattleStart;
    private bool flgEnemyBattleStart;
    private Queue queueBattle;
    private Dictionary<string, MapEnemy> dicBattleEnemy;
    private MapEnemy battleEnemy;
    private Vector4 battlePos;
    private GameObject goTreasureContents;
    private ChoSsAnimMng ssTreasureContents;
    private int getItemMode;
    private bool isItemAnim;
    private bool isBattle;
    private bool isNotMove;
    private bool isPadRelease;
    private bool itemInfoActive;
    private float mapDarkAlpha;
    private bool isTrapAnim;
    private bool isTrapEvent;
    private bool isLibraTarget;
    private bool isSearch;
    private bool isSearchAnim;
    private int c_next_pos_x;
    private int c_next_pos_y;
    private int route_search_count;
    private int route_search_roop_count;
    private List<MapEnemy> lisTargetEnemy;
    private int start_x;
    private int start_y;
    private int StartUseItemID;
    private int StartUseItemKind;
    private int last_trap_x;
    private int last_trap_y;
    private bool isOpenMonsterHouse;
    private string debugMessage;
    private Camera mainCamera;
    private bool isMapResize;
    private int activeTrapUploadStat;
    private int ChocoboMovSpdMag = 1;
    private bool isMonsterCheck = true;

	/// <summary>
	/// The target chip for routeSearch and for the tap markers.
	/// </summary>
	private int selectChipX;
	public int SelectChipX
	{
		get { return selectChipX; }
        set { selectChipX = value; }
	}
	private int selectChipY;
	public int SelectChipY
	{
		get { return selectChipY; }
        set { selectChipY = value; }
	}

    private int nextChipX;
    public int NextChipX
    {
        get { return nextChipX; }
        set { nextChipX = value; }
    }

    private int nextChipY;
    public int NextChipY
    {
        get { return nextChipY; }
        set { nextChipY = value; }
    }

    /// <summary>
    /// The chip the chocobo currently occupies; the route search starts here, and IsViewArea
    /// measures distance from it.
    /// </summary>
    private int nowChipX;
    public int NowChipX
    {
        get { return nowChipX; }
        set { nowChipX = value; }
    }

    private int nowChipY;
    public int NowChipY
    {
        get { return nowChipY; }
        set { nowChipY = value; }
    }

    /// <summary>
    /// Read-only from outside; while it is set, routeSearch does not show the destination marker.
    /// </summary>
    private bool gotoNextFloor;
    public bool GotoNextFloor
    {
        get { return gotoNextFloor; }
    }

    //マップ操作押下フラグ
    private bool isMapPress;
    public bool IsMapPress
    {
        get { return isMapPress; }
        set { isMapPress = value; }
    }

    //マップ操作押下後押下チップをカウントするフラグ
    private int chipPressCnt;
    public int ChipPressCnt
    {
        get { return chipPressCnt; }
        set { chipPressCnt = value; }
    }

    /// <summary>
    /// Creates every collection and resets the flags before any other method runs; goDebugMenu must
    /// be assigned, because it is hidden here.
    /// </summary>
    private void Awake()
    {
        Utility.Log("Awake");
        debugMessage = "Debug Message Init";
        dicGoChip = new Dictionary<string, GameObject>();
        lisDtryName = new List<string>();
        dicGoMapObj = new Dictionary<string, GameObject>();
        dicChipAnimCtrl = new Dictionary<string, MapFormat.ChipAnimControll>();

        mapData = new MapData();
        mapData.dicMapObj = new Dictionary<string, MapObject>();

        dicMapObjectMat = new Dictionary<string, Material>();
        dicMapObjectAsset = new Dictionary<string, GameObject>();
        dicMapObjectSsMng = new Dictionary<string, ChoSsAnimMng>();
        dicMapObjectEffectSsMng = new Dictionary<string, ChoSsAnimMng>();
        dicMapObjectEffectBehindSsMng = new Dictionary<string, ChoSsAnimMng>();
        dicEffectAsset = new Dictionary<string, GameObject>();
        dicMonPopUp = new Dictionary<string, GameObject>();
        dicMapItem = new Dictionary<int, MapFormat.MapItem>();
        dicMapCapture = new Dictionary<string, MapFormat.MapObjectCapture>();
        dicMapCaptureUpload = new Dictionary<string, MapFormat.MapObjectCaptureUpload>();
        dicMapEnemy = new Dictionary<string, MapFormat.MapEnemy>();
        dicTrapData = new Dictionary<int, m_chocobo_trap>();
        dicMapTrap = new Dictionary<string, MapTrap>();
        dicBattleEnemy = new Dictionary<string, MapFormat.MapEnemy>();
        dicUseItem = new Dictionary<string, LocalSave.UseItem>();
        dicUseItemSub = new Dictionary<string, LocalSave.UseItem>();
        lisTargetEnemy = new List<MapEnemy>();

        monMovStack = new Stack();

        is_choco_move = false;
        is_choco_stop = false;
        isDestroyChip = false;
        isLoaded = false;
        isItemGet = false;
        isItemPickUp = false;
        isLocalSave = false;
        isItemSave = false;
        itemSaveIID = -1;
        itemSaveKind = -1;
        gotoNextFloor = false;
        mapActionRecheck = true;

        movStack = new Stack();
        // -1, -1 marks that no next block is set.
        nextBlock = new int[] { -1, -1 };
        battlePos = Vector4.zero;
        isDebug = false;
        isBattleIgnore = false;
        isMapPress = false;
        isItemGetAnim = false;
        isUpload = false;
        isSearch = false;
        isSearchAnim = false;
        isItemPut = false;
        isMapResize = false;

        chipPressCnt = 0;

        flgChocoboBattleStart = false;
        flgEnemyBattleStart = false;
        queueBattle = new Queue();

        itemInfoActive = false;
        eChocoAnim = eChocoboAnim.StayF;
        goDebugMenu.SetActive(false);
    }

    /// <summary>
    /// The order matters: input is read before animation and movement, and saving comes last so it
    /// records the state after this frame's move.
    /// </summary>
    private void Update()
    {
        MovePress();
        AnimUpdate();
        ChocoboMove();

        if (isLocalSave)
        {
            isLocalSave = false;
            // An item save takes precedence; ItemUseSave itself decides whether to call
            // SaveLocalData, so no second save is made here.
            if (isItemSave)
            {
                isItemSave = false;
                ItemUseSave(itemSaveKind, itemSaveIID, false);
                itemSaveIID = -1;
                itemSaveKind = -1;
            }
            else
            {
                SaveLocalData();
            }
        }
    }

    /// <summary>
    /// Event handlers that only log, or that store the battle position received from ChocoboBase.
    /// </summary>
    void LogInteger(int integer) { Utility.Log("Event : arg = " + integer); }
    bool BooleanFalse() { return false; }
    bool BooleanTrue() { return true; }
    void BattlePosGet(Vector4 vec4) { battlePos = vec4; Utility.Log("Event : arg = " + vec4); }
    /// <summary>
    /// Subscribes to the static ChocoboBase events; OnDisable removes the same handlers, so the
    /// static events stop calling this object while it is disabled.
    /// </summary>
    void OnEnable() { ChocoboBase.evEnemyExclamationTap += LogInteger; ChocoboBase.evEnemyBattleTap += LogInteger; ChocoboBase.evBattlePosition += BattlePosGet; }
    void OnDisable() { ChocoboBase.evEnemyExclamationTap -= LogInteger; ChocoboBase.evEnemyBattleTap -= LogInteger; ChocoboBase.evBattlePosition -= BattlePosGet; }

    /// <summary>
    /// Unload(true) also destroys objects loaded from the bundles; the static fields are cleared so
    /// a later instance loads them again.
    /// </summary>
    void OnDestroy()
    {
        if (assetTheme != null)
        {
            assetTheme.Unload(true);
            assetTheme = null;
        }
        if (assetCommon != null)
        {
            assetCommon.Unload(true);
            assetCommon = null;
        }
    }

    /// <summary>
    /// The first call instantiates the ChocoboMap prefab from Resources. If the component is not
    /// cached yet, the root is activated first, and then the component is taken from the MapRoot
    /// child and kept for later calls.
    /// </summary>
    public static ChocoboMap GetInstance()
    {
        if (goMyself == null)
            goMyself = Instantiate(Resources.Load("Prefab/ChocoboMap")) as GameObject;
        if (chocoboMapMyself == null)
        {
            if (!goMyself.activeSelf)
                goMyself.SetActive(true);
            chocoboMapMyself = goMyself.transform.Find("MapRoot").gameObject.GetComponent<ChocoboMap>();
        }

        return chocoboMapMyself;
    }

    /// <summary>
    /// Relies on GetInstance having created goMyself first.
    /// </summary>
    public static void SetActive(bool active)
    {
        goMyself.SetActive(active);
    }

    /// <summary>
    /// Path of the main progress file; the sub file below sits beside it in the same user data
    /// folder.
    /// </summary>
    public static string ChocoboMapSaveFileName
    {
        get
        {
            return SaveLoadUtility.UserDataPath + "/chocobomap.dat";
        }
    }

    public static string ChocoboMapSaveSubFileName
    {
        get
        {
            return SaveLoadUtility.UserDataPath + "/chocobomap_sub.dat";
        }
    }

    /// <summary>
    /// Builds a LocalSave snapshot from the quest identity (date, event, try, floor), the minimap
    /// reveal data, enemy and object positions, used items and the last trap chip. It returns
    /// without writing when the minimap yields no reveal data. With isSub set, it writes the sub
    /// use-item table to the sub file.
    /// </summary>
    public void SaveLocalData(bool isSub = false)
    {
        LocalSave ls = new LocalSave();
        ls.reg_date = quest_reg_date;
        ls.eid = eventID;
        ls.try_num = tryNum;
        ls.floor = mapData.floor;
        ls.base64 = miniMap.GetPixOpen();
        if (string.IsNullOrEmpty(ls.base64))
            return;

        ls.setEnemyPos(dicMapEnemy);
        ls.setObjectPos(mapData.dicMapObj);

        string path = ChocoboMapSaveFileName;

        if (isSub)
        {
            ls.dicUseItem = dicUseItemSub;
            path = ChocoboMapSaveSubFileName;
        }
        else
        {
            ls.dicUseItem = dicUseItem;
            path = ChocoboMapSaveFileName;
        }
        ls.last_trap_x = last_trap_x;
        ls.last_trap_y = last_trap_y;

        // JsonFx serializes the whole snapshot; LoadLocalData and LoadLocalDataToBuff read it back
        // with the matching reader.
        string json = JsonWriter.Serialize(ls);
        SaveLoadUtility.SaveFile(path, json);

        if (isSub)
            Utility.Log("Save Sub Local Map Data!!");
        else
            Utility.Log("Save Local Map Data!!");
    }

    /// <summary>
    /// With no argument, reads the main file and returns false if the file is missing or
    /// unparsable, or if the event id, try number, floor or registration date differ from the
    /// running quest. A supplied snapshot skips all of these checks. On success it restores the
    /// minimap, positions and last trap chip, then returns true.
    /// </summary>
    private bool LoadLocalData(LocalSave saveDat = null)
    {
        LocalSave ls;

        if (saveDat == null)
        {
            string json;
            try
            {
                json = SaveLoadUtility.LoadFile<string>(ChocoboMapSaveFileName);
            }
            catch (Exception)
            {
                Utility.Log("LoadLocalData File Not Found!!");
                return false;
            }

            try
            {
                ls = JsonReader.Deserialize<LocalSave>(json);
                if (ls.eid != eventID || ls.try_num != tryNum || ls.floor != mapData.floor || string.Compare(ls.reg_date, quest_reg_date) != 0)
                    return false;
            }
            catch (Exception)
            {
                Utility.Log("LoadLocalData File Not Found!!");
                return false;
            }
        }
        else
        {
            ls = saveDat;
        }

        miniMap.SetPixOpen(ls.base64);

        foreach (LocalSave.EnemyPos o in ls.lisEnemyPos)
        {
            // Entries are matched by initial coordinates in "ix_iy" form, for example "4_7"; saved
            // enemies with no matching key are ignored.
            string key = o.ix + "_" + o.iy;
            if (dicMapEnemy.ContainsKey(key))
            {
                dicMapEnemy[key].px = o.px;
                dicMapEnemy[key].py = o.py;
                // A saved negative coordinate hands that enemy to EnemyPosChange with argument 1
                // after its position is set.
                if (o.px < 0 || o.py < 0)
                    EnemyPosChange(dicMapEnemy[key], 1);
            }
        }

        foreach (LocalSave.ObjPos o in ls.lisObjPos)
        {
            string key = o.ix + "_" + o.iy;
            if (mapData.dicMapObj.ContainsKey(key))
            {
                mapData.dicMapObj[key].px = o.px;
                mapData.dicMapObj[key].py = o.py;
            }
        }

        // Redrawn only after all positions have been applied.
        miniMap.RefreshMap();

        last_trap_x = ls.last_trap_x;
        last_trap_y = ls.last_trap_y;

        Utility.Log("Load Local Map Data!!");
        return true;
    }

    /// <summary>
    /// Performs the same file and identity checks as LoadLocalData but applies nothing; it returns
    /// the parsed snapshot, or null on any failure, and reads the sub file when isSub is set.
    /// </summary>
    private LocalSave LoadLocalDataToBuff(bool isSub)
    {
        string target_path = ChocoboMapSaveFileName;
        if (isSub)
        {
            target_path = ChocoboMapSaveSubFileName;
        }

        string tmp_json;
        try
        {
            tmp_json = SaveLoadUtility.LoadFile<string>(target_path);
        }
        catch (Exception)
        {
            Utility.Log("LoadLocalData File Not Found!!");
            return null;
        }

        LocalSave tmp_dat;
        try
        {
            tmp_dat = JsonReader.Deserialize<LocalSave>(tmp_json);
            if (tmp_dat.eid != eventID || tmp_dat.try_num != tryNum || tmp_dat.floor != mapData.floor || string.Compare(tmp_dat.reg_date, quest_reg_date) != 0)
                return null;
        }
        catch (Exception)
        {
            Utility.Log("LoadLocalData File Not Found!!");
            return null;
        }

        return tmp_dat;
    }

    /// <summary>
    /// Finds the first map item with the given kind and item_id. If the item's master data type is
    /// 8, it increments a use count keyed "kind_itemid" in the main or sub table and saves that
    /// file. Example: using kind 2, item 5 twice leaves "2_5" with num 2. Other types only trigger
    /// a main-file save, and only when isSub is false.
    /// </summary>
    public void ItemUseSave(int kind, int item_id, bool isSub)
    {
        MapItem mapItem = null;
        foreach (MapItem mi in dicMapItem.Values)
        {
            if (mi.kind == kind && mi.item_id == item_id)
            {
                mapItem = mi;
                break;
            }
        }
        if (mapItem == null)
        {
            Utility.Log("ItemUseSave : No Item Data");
            return;
        }
        int tag = MasterData.ChocoboItemData[mapItem.item_id].Type;
        Utility.Log("ItemUseSave : kind = " + kind + " : item_id = " + item_id + " : type = " + tag);
        if (tag == 8)
        {
            string key = kind + "_" + item_id;
            // A new entry is built on every call, but it is stored only when the key is absent;
            // otherwise the existing count is incremented.
            LocalSave.UseItem ui = new LocalSave.UseItem();
            ui.item_id = item_id;
            ui.kind = kind;

            if (isSub)
            {
                if (dicUseItemSub.ContainsKey(key))
                {
                    dicUseItemSub[key].num++;
                }
                else
                {
                    ui.num = 1;
                    dicUseItemSub.Add(key, ui);
                }
            }
            else
            {
                if (dicUseItem.ContainsKey(key))
                {
                    dicUseItem[key].num++;
                }
                else
                {
                    ui.num = 1;
                    dicUseItem.Add(key, ui);
                }
            }
            SaveLocalData(isSub);
        }
        else
        {
            if (!isSub)
                SaveLocalData();
        }
    }

    /// <summary>
    /// Returns 0 when no map data exists.
    /// </summary>
    public int NowFloor()
    {
        if (mapData != null)
        {
            return mapData.floor;
        }
        return 0;
    }

    public void SetActiveMask(bool active)
    {
        goBlackMask.SetActive(active);
    }

    public void SetMapCameraDepth(float depth)
    {
        mapCamera.depth = depth;
    }

    public void SetUICameraDepth(float depth)
    {
        uiCamera.depth = depth;
    }

    public void SetFadeCameraDepth(float depth)
    {
        choFade.SetFadeCameraDepth(depth);
    }

    /// <summary>
    /// The bottom edge falls back to the goAncBR anchor; the coroutine is started by name, so it
    /// can be stopped by that same name.
    /// </summary>
    public void SetMapUpperPos(Transform upper)
    {
        tfUpper = upper;
        tfBottom = goAncBR.transform;

        StartCoroutine("IE_MapResize");
    }

    public void SetMapRect(Transform upper, Transform bottom)
    {
        tfUpper = upper;
        tfBottom = bottom;

        StartCoroutine("IE_MapResize");
    }

    /// <summary>
    /// Converts a pixel position to chip indices. C# division truncates toward zero, so negative
    /// inputs subtract one to land in the chip to the left or above. Example: x = 100 gives 1,
    /// while x = -10 gives 0 - 1 = -1.
    /// </summary>
    private int[] PosToChip(int x, int y)
    {
        int _x;
        int _y;

        if (x >= 0)
        {
            _x = x / chipSize_X;
        }
        else
        {
            _x = x / chipSize_X - 1;
        }

        if (y >= 0)
        {
            _y = y / chipSize_Y;
        }
        else
        {
            _y = y / chipSize_Y - 1;
        }

        return new int[] { _x, _y };
    }

    /// <summary>
    /// True when the chip lies within half the visible count on both axes. Example: with w_num = 9
    /// the radius is 4, so a chip 4 columns away is visible and one 5 columns away is not.
    /// </summary>
    private bool IsViewArea(int x, int y)
    {
        int w = w_num / 2;
        int h = h_num / 2;

        int _x = Math.Abs(nowChipX - x);
        int _y = Math.Abs(nowChipY - y);

        if (_x > w || _y > h)
            return false;

        return true;
    }

    /// <summary>
    /// Chip pitch in map units; every chip-to-position helper below multiplies by these.
    /// </summary>
    private const int chipSize_X = 72;
    private const int chipSize_Y = 72;
    private const int chipScale_X = 78;
    private const int chipScale_Y = 78;

    /// <summary>
    /// Returns a chip's centre: the half-chip offset shifts from the grid corner, and y is negated
    /// because rows grow downward. Example: chip (2, 3) gives (108, -180).
    /// </summary>
    private Vector3 GetChipPos(int cx, int cy, float z = 100f)
    {
        return new Vector3(cx * chipSize_X - chipSize_X / 2, -cy * chipSize_Y + chipSize_Y / 2, z);
    }

    /// <summary>
    /// Places map objects on the grid corner, without the half-chip offset used for chip markers.
    /// </summary>
    private Vector3 GetObjPos(int cx, int cy, float z = 100f)
    {
        return new Vector3(cx * chipSize_X, -cy * chipSize_Y, z);
    }

    /// <summary>
    /// Like GetObjPos, but the depth falls by 2 per row, so enemies on different rows do not share
    /// a z value. Example: cy = 3 with the default z gives 94.
    /// </summary>
    private Vector3 GetEnemyPos(int cx, int cy, float z = 100f)
    {
        return new Vector3(cx * chipSize_X, -cy * chipSize_Y, - (cy * 2) + z);
    }

    /// <summary>
    /// Uses the object's current px, py rather than the key coordinates; the key "cx_cy" must exist
    /// in dicMapObj.
    /// </summary>
    private Vector3 GetDropItemPos(int cx, int cy, float z = 100f)
    {
        string key = cx + "_" + cy;
        return GetObjPos(mapData.dicMapObj[key].px, mapData.dicMapObj[key].py, z);
    }

    /// <summary>
    /// Finds a shortest four-way path from the current chip to the selected chip and fills movStack
    /// with it. Tap searches need both the tap and reclick gates open, while isBattleCheck searches
    /// skip them. On failure isNotMove is set, and a tap search shows the red marker.
    /// </summary>
    public void routeSearch(bool isTap = true, bool isBattleCheck = false)
    {
        isNotMove = false;
        if (!isBattleCheck)
        {
            if (!isTapOK)
                return;
            if (!isReCrickOK)
                return;
        }
        else
        {
            Utility.Log("routeSearch Strat Chip : X=" + nowChipX + " : Y=" + nowChipY);
            Utility.Log("routeSearch select Chip : X=" + selectChipX + " : Y=" + selectChipY);

        }

        // Cleared before the moving check, so a call made while the chocobo is walking also
        // discards its remaining queued steps.
        movStack.Clear();
        if (is_choco_move)
        {
            return;
        }
        //ポイント非表示
        goSelect.SetActive(false);
        goDNSelect.SetActive(false);

        //現在地と選択地が同じ場合探索を行わない
        if (nowChipX == selectChipX && nowChipY == selectChipY)
            return;

        int id = mapData.GetChipID(selectChipX, selectChipY);

        if (!ctd.dicMapChip[id.ToString()].attr.passable)
        {
            if (isTap)
                TapRedActive();
            isNotMove = true;
            return;
        }

        // Stores the breadth-first depth of each chip; 0 means not yet reached, and neighbours of
        // the start get depth 1.
        int[,] rote_map = new int[mapData.width, mapData.height];

        for (int i = 0; i < mapData.height; ++i)
        {
            for (int j = 0; j < mapData.width; ++j)
            {
                rote_map[j, i] = 0;
            }
        }



        // Left, right, up and down offsets, also reused by the backtracking loop.
        int[,] swap = new int[4, 2] { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };

        int[] cur_point = new int[2] { nowChipX, nowChipY };

        Queue q = new Queue();

        q.Clear();
        q.Enqueue(cur_point);

        bool complete = false;

        while (q.Count > 0)
        {
            int[] xy;
            xy = (int[])q.Dequeue();
            if (xy[0] == selectChipX && xy[1] == selectChipY)
            {
                complete = true;
                break;
            }

            for (int j = 0; j < 4; j++)
            {
                int px = xy[0] + swap[j, 0]; int py = xy[1] + swap[j, 1];
                // The start chip keeps depth 0, so it is skipped explicitly; otherwise it would
                // look unvisited and be enqueued again.
                if (px == nowChipX && py == nowChipY)
                    continue;
                int mapId = mapData.GetChipID(px, py);
                if (!ctd.dicMapChip[mapId.ToString()].attr.passable)
                    continue;
                // The destination is exempt from the object check, so a route may end on a chip
                // holding an object that blocks passing through.
                if (px == selectChipX && py == selectChipY) { }
                else
                {
                    if (!ObjPassable(px, py, true, false))
                        continue;
                }
                if (rote_map[px, py] == 0)
                {
                    q.Enqueue(new int[2] { px, py });
                    rote_map[px, py] = rote_map[xy[0], xy[1]] + 1;
                }
            }
        }

        if (!complete)
        {
            if (isTap)
                TapRedActive();
            isNotMove = true;
            return;
        }

        // Walks back from the target, each time stepping to a neighbour whose depth is one less,
        // until depth 1. Example: a target at depth 3 pushes the target, then a depth-2 chip, then
        // a depth-1 chip, leaving the first step on top and the start chip out of the stack.
        movStack.Push(new int[2] { selectChipX, selectChipY });
        int dep = rote_map[selectChipX, selectChipY];
        int dep_max = dep;
        int[] cp = new int[] { selectChipX, selectChipY };

        for (int i = 0; i < dep_max; i++)
        {
            if (dep == 1)
                break;
            for (int j = 0; j < 4; j++)
            {
                int px = cp[0] + swap[j, 0]; int py = cp[1] + swap[j, 1];
                if (rote_map[px, py] == dep - 1)
                {
                    movStack.Push(new int[2] { px, py });
                    cp[0] = px; cp[1] = py;
                    dep--;
                    break;
                }
            }
        }


        if (!gotoNextFloor && isTap)
            PlayPointAnim();

        // Blocks the next tap search until ReclickFlgSet reopens the gate.
        isReCrickOK = false;
        StartCoroutine("ReclickFlgSet");
    }

    /// <summary>
    /// Yields five times, about five frames, before allowing another tap search.
    /// </summary>
    private IEnumerator ReclickFlgSet()
    {
        int cnt = 0;
        while (cnt < 5)
        {
            cnt++;
            yield return cnt;
        }
        isReCrickOK = true;
        yield break;
    }

    /// <summary>
    /// Places the destination marker at the chip centre in front of the map and plays it once. The
    /// watcher coroutine replays it each time it ends, so it loops until EndPointAnim takes over;
    /// stopping first keeps only one watcher running.
    /// </summary>
    private void PlayPointAnim()
    {
        goSelect.SetActive(true);
        goSelect.transform.localPosition = GetChipPos(selectChipX, selectChipY, -250f);
        goSelect.GetComponent<Animation>().wrapMode = WrapMode.Once;
        goSelect.GetComponent<Animation>().Play();


        StopCoroutine("PlayPointAnimCtrl");
        StartCoroutine("PlayPointAnimCtrl");
    }

    private IEnumerator PlayPointAnimCtrl()
    {
        while (goSelect.GetComponent<Animation>().isPlaying)
            yield return 0;

        PlayPointAnim();

        yield break;
    }

    /// <summary>
    /// Stops the looping, lets the current play finish, then hides the marker.
    /// </summary>
    private void EndPointAnim()
    {
        StopCoroutine("PlayPointAnimCtrl");
        StartCoroutine("EndPointAnimCtrl");
    }

    private IEnumerator EndPointAnimCtrl()
    {
        while (goSelect.GetComponent<Animation>().isPlaying)
            yield return 0;

        goSelect.SetActive(false);

        yield break;
    }

    /// <summary>
    /// Clears the press flag and plays the red marker once on the rejected chip; TapRedEnd hides it
    /// when the animation stops.
    /// </summary>
    private void TapRedActive()
    {
        isMapPress = false;

        goDNSelect.SetActive(true);
        goDNSelect.transform.localPosition = GetChipPos(selectChipX, selectChipY, -250f);
        goDNSelect.GetComponent<Animation>().wrapMode = WrapMode.Once;
        goDNSelect.GetComponent<Animation>().Play();
        StartCoroutine("TapRedEnd");
    }
    private IEnumerator TapRedEnd()
    {
        // Nothing to wait for if the marker is already hidden.
        if (!goDNSelect.activeSelf)
            yield break;
        while (goDNSelect.GetComponent<Animation>().isPlaying)
            yield return 1;
        goDNSelect.SetActive(false);
        yield break;
    }

    /// <summary>
    /// True while a step is in progress or any steps remain queued.
    /// </summary>
    public bool isChocoboMove
    {
        get
        {
            if (!is_choco_move && movStack.Count <= 0) return false;
            return true;
        }
    }

    /// <summary>
    /// Search takes priority over movement; wait is reported only when there is no search, no step
    /// in progress and no queued step.
    /// </summary>
    public eChoActStat ChocoboActionState
    {
        get
        {
            if (!isSearch && !is_choco_move && movStack.Count <= 0)
            {
                return eChoActStat.wait;
            }
            else if (isSearch)
            {
                return eChoActStat.search;
            }
            else
            {
                return eChoActStat.move;
            }
        }
    }
}
