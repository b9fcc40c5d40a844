/*
 * Runs the screen shown between endless-mode battles, in a normal variant and a bonus (UFO)
 * variant chosen by Menu_Endless.isBonusStage. startBattleEnd sends the battle result and stores
 * the reply in static state on Menu_Endless, QuestResData and UserPoint. The reply's status then
 * opens the next-battle panel or the retry prompt, or sets the outcome directly. On the panel,
 * each user choice becomes a startNextBattle request with stat 1 or 2; its reply runs an exit
 * transition that ends in NEXT_BATTLE, or sets RETRY, RETIRE or BLOCK_CLEAR, all read through
 * NextStatus. Each frame, Update refreshes the price label and the funds overlay, while isClick
 * and isNextUIMove block input during requests and transitions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MenuCommon;
using WindowType = MenuCommon.WindowType;
using JsonFx.Json;

public class Menu_EndlessNextBattle : MonoBehaviour
{
    /// <summary>
    /// Outcome read through NextStatus. It is NON after InitNextStatus and BATTLE_END_ACCESS while
    /// a battle-end request is pending; the server reply sets the rest.
    /// </summary>
    public enum eNextStatus
    {
        NON = 0,
        BATTLE_END_ACCESS,
        NEXT_BATTLE,
        BLOCK_CLEAR,
        RETIRE,
        RETRY,
    }

    /// <summary>
    /// Holds whichever cached instance GetInstance returned last. The two fields below each keep
    /// one prefab instance, so both variants can exist at the same time.
    /// </summary>
    private static GameObject goMySelf;
    private static GameObject goMySelfNormal;
    private static GameObject goMySelfUFO;


    public API_Access apiAcs;
    public GameObject goNextBattle;
    public UILabel epNum;
    public UIButton goEnterBtn;
    public GameObject goEntryUI;
    public BoxCollider bcolEpBtn;
    /// <summary>
    /// Kept so restartBattleEnd can resend the same battle log after a failed request.
    /// </summary>
    List<ExabUtility.BattleTurnData> bufbattleTurnDatList;
    /// <summary>
    /// Last stat value sent, which the retry handlers reuse.
    /// </summary>
    int api_status;
    /// <summary>
    /// eP cost shown on the panel. It is set to epDefList[0].eP on each battle-end reply, then
    /// replaced by entry_ep when the reply has that key.
    /// </summary>
    int allPrice;
    /// <summary>
    /// Set when a request or panel opening starts, so further taps are ignored. UI_In and UFO_UI_In
    /// clear it when the panel is ready.
    /// </summary>
    bool isClick = false;
    eNextStatus nextStatus = eNextStatus.NON;
    GameObject goItemWindow;
    GameObject goUtilWin;
    /// <summary>
    /// Screen offset for the yes/no dialogs, assigned in Start.
    /// </summary>
    Vector2 v2UtilWin;

    public Menu_EndlessScrollFloorMap scrollFloorMap;

    public GameObject[] goItem;
    public UILabel[] ulItemName;
    public UISprite[] usEffectNum;
    public GameObject goAchieveCamera;
    public Camera nbCam;
    public Camera ancCamera;
    public GameObject topAnc;
    public GameObject bottomAnc;
    public GameObject fundsAnc;

    public GameObject go_UFO_Window;
    public Animation anim_UFO_BG;
    public GameObject goFloorInfoBonus;
    public UILabel ulMaxFloorBonus;
    public GameObject goFloorNumBonus;
    public UILabel ulNowFloorBonus;

    /// <summary>
    /// Records which context the funds overlay was last drawn for, so setFunds redraws only when
    /// that context changes.
    /// </summary>
    enum eFundsLayer
    {
        non = 0,
        nextBattle,
        epWindow,
        utilityWinndow
    }
    eFundsLayer fundsLayer = eFundsLayer.non;

    /// <summary>
    /// Static and true while an in/out transition runs; every click handler refuses input while it
    /// is set.
    /// </summary>
    public static bool isNextUIMove = false;
    bool epWindowOpenFlg = false;
    /// <summary>
    /// Both start at -1, so the first setFunds call sees a change for any non-negative balance and
    /// draws the overlay.
    /// </summary>
    int bef_gem_num = -1;
    int bef_ep_num = -1;
    float movOfsX;
    Vector3 startVec_Map;
    Vector3 startVec_UI;
    const float moveSpeed = 30.0f;


    //以下SS対応----------------------

    public static GameObject GetInstance()
    {
        // The normal and UFO prefabs are each instantiated at most once and reused. Each call
        // hides the panel again, and only the normal variant also hides goAchieveCamera.
        if (!Menu_Endless.isBonusStage)
        {
            if (goMySelfNormal == null)
            {
                goMySelfNormal = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Endless_NextBattle"));
            }
            goMySelfNormal.GetComponent<Menu_EndlessNextBattle>().goNextBattle.SetActive(false);
            goMySelfNormal.GetComponent<Menu_EndlessNextBattle>().goAchieveCamera.SetActive(false);
            goMySelf = goMySelfNormal;
        }
        else
        {
            if (goMySelfUFO == null)
            {
                goMySelfUFO = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Endless_NextBattleUFO"));
            }
            goMySelfUFO.GetComponent<Menu_EndlessNextBattle>().goNextBattle.SetActive(false);
            goMySelf = goMySelfUFO;
        }

		return goMySelf;
    }
        //以上SS対応----------------------

    public eNextStatus NextStatus
    {
        // The result of the current round, read from outside; InitNextStatus resets it to NON.
        get { return nextStatus; }
    }

    void Start()
    {
        //以下SS対応----------------------
        fundsLayer = eFundsLayer.non;
        // The item window is created under this object first and stays hidden until a dialog
        // re-creates it under that dialog.
        InitNextStatus();
        goItemWindow = QuestItemWindow.GetInstance(this.gameObject, 14);
        v2UtilWin = new Vector2(0.0f, -220.0f);
        goItemWindow.SetActive(false);
        // Cleared on start; only battle-end status 5 sets it back to true.
        Menu_Endless.isOmoteClear = false;
        //以上SS対応----------------------
    }

    void Update()
    {
        // The price label is refreshed before the funds overlay each frame, so both use the same
        // UserPoint values.
        SetAllPrice();
        setFunds();
    }

    void OnDisable()
    {
    }

    public void InitNextStatus()
    {
        // Sets the outcome back to NON; Start calls it too.
        nextStatus = eNextStatus.NON;
    }

    /// <summary>
    /// Hides any open dialog, shows the indicator and sets BATTLE_END_ACCESS before sending. It
    /// keeps status and the turn list so restartBattleEnd can resend them unchanged. When the list
    /// is null, an empty battlelog is sent.
    /// </summary>
    public void startBattleEnd(int status, List<ExabUtility.BattleTurnData> battleTurnDatList = null,GameObject goTop = null, GameObject goBottom = null)
    {

        Utility.HideUtilityWindow();
        goItemWindow.SetActive(false);
        Utility.startIndicator();
        nextStatus = eNextStatus.BATTLE_END_ACCESS;

        api_status = status;
        bufbattleTurnDatList = battleTurnDatList;

        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Clear();
        sendData.Add("stat", status);
        sendData.Add("frog", QuestResData.frogTotal);
        sendData.Add("pictro_ep", QuestResData.resumeBattle.pictroGetEp);
        sendData.Add("pictro_chocobo", QuestResData.resumeBattle.pictroGetChocobo);
        string battlelog = string.Empty;
        if (battleTurnDatList != null)
        {
            battlelog = BattleLog.setEndlessBattleData(battleTurnDatList);
        }
        sendData.Add("battlelog", battlelog);
        apiAcs.StartAccess(DefineURL.ENDLESS_BATTLE_END, sendData, successBattleEnd, failureBattleEnd, false, false);
    }

    /// <summary>
    /// Reads the battle-end reply. The keys status, ep and quest are parsed without checks, so they
    /// must be present; the other sections are read only when their key exists, and lists they feed
    /// are cleared first so stale data does not remain.
    /// </summary>
    void successBattleEnd(Dictionary<string, object> retDat)
    {
        Utility.endIndicator();
        //以下SS対応----------------------

        Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];
        int ret = int.Parse(returnData["status"].ToString());
        UserPoint.FriendPoint = int.Parse(returnData["ep"].ToString());
        QuestResData.eP = UserPoint.FriendPoint;
        allPrice = Menu_Endless.epDefList[0].eP;

        Dictionary<string, object> quest = (Dictionary<string, object>)returnData["quest"];
        string item = quest["item"].ToString();
        // The quest item field is itself a JSON string, so it is deserialized a second time.
        // useitemList is rebuilt from each entry's id and opt.
        Dictionary<string, object>[] itemData = (Dictionary<string, object>[])JsonReader.Deserialize(item);
        Menu_Endless.useitemList.Clear();
        foreach (Dictionary<string, object> data in itemData)
        {
            Menu_Endless.UseItem useitem = new Menu_Endless.UseItem();
            useitem.id = int.Parse(data["id"].ToString());
            useitem.opt = int.Parse(data["opt"].ToString());
            Menu_Endless.useitemList.Add(useitem);
        }


        Menu_Endless.SetAchiveData(returnData);

        if (returnData.ContainsKey("entry_ep"))
        {
            allPrice = Menu_Endless.entryEp = int.Parse(returnData["entry_ep"].ToString());
        }

        // QuestResData.eP, set to the balance above, is overwritten here. Its final value is
        // get_ep, or 0 when the key is absent.
        QuestResData.eP = 0;
        if (returnData.ContainsKey("get_ep"))
        {
            QuestResData.eP = int.Parse(returnData["get_ep"].ToString());
        }

        // Cleared even when friend_floor is absent, so an old reply's friends never remain.
        Menu_Endless.floorMapFriendList.Clear();
        if (returnData.ContainsKey("friend_floor"))
        {
            Dictionary<string, object>[] friendFloorData = (Dictionary<string, object>[])returnData["friend_floor"];
            foreach (Dictionary<string, object> data in friendFloorData)
            {
                Menu_Endless.FloorMapFriend friendfloor = new Menu_Endless.FloorMapFriend();
                friendfloor.name = data["name"].ToString();
                friendfloor.floor = int.Parse(data["floor"].ToString());
                friendfloor.cid = int.Parse(data["cid"].ToString());
                Menu_Endless.floorMapFriendList.Add(friendfloor);
            }
        }

        Menu_Endless.notAchievedList.Clear();
        Menu_Endless.floorMapAchievedDic.Clear();
        // Each entry is added both to the flat notAchievedList and to the list for its floor; a
        // floor's list is created on its first entry and shared by later entries for the same
        // floor.
        if (returnData.ContainsKey("reward_not_achived"))
        {
            Dictionary<string, object>[] notachivedlist = (Dictionary<string, object>[])returnData["reward_not_achived"];
            foreach (Dictionary<string, object> data in notachivedlist)
            {
                System.Int32 floornum = int.Parse(data["floor"].ToString());
                if (!Menu_Endless.floorMapAchievedDic.ContainsKey(floornum))
                {
                    Menu_Endless.RewardDataList rewardlist = new Menu_Endless.RewardDataList();
                    Menu_Endless.floorMapAchievedDic.Add(floornum, rewardlist);
                }

                // The reward_script key must exist. When its value is null, the reward comes from
                // the flat reward_* fields; otherwise it is a JSON array whose items use the short
                // keys t, c, i and q, and each item becomes one reward.
                if (data["reward_script"] == null)
                {
                    Menu_Endless.RewardData rewardData = new Menu_Endless.RewardData();
                    rewardData.reward_text = data["reward_text"].ToString();
                    rewardData.category = int.Parse(data["reward_category"].ToString());
                    rewardData.item_id = int.Parse(data["reward_item_id"].ToString());
                    rewardData.quantity = int.Parse(data["reward_quantity"].ToString());
                    Menu_Endless.notAchievedList.Add(rewardData);
                    Utility.Log("notAchievedList Add " + Menu_Endless.notAchievedList.Count.ToString());
                    Menu_Endless.floorMapAchievedDic[floornum].rewardList.Add(rewardData);
                }
                else
                {
                    Dictionary<string, object>[] scriptData = JsonReader.Deserialize<Dictionary<string, object>[]>(data["reward_script"].ToString());
                    foreach (Dictionary<string, object> data2 in scriptData)
                    {
                        Menu_Endless.RewardData rewardData = new Menu_Endless.RewardData();
                        rewardData.reward_text = data2["t"].ToString();
                        rewardData.category = int.Parse(data2["c"].ToString());
                        rewardData.item_id = int.Parse(data2["i"].ToString());
                        rewardData.quantity = int.Parse(data2["q"].ToString());
                        Menu_Endless.notAchievedList.Add(rewardData);
                        Utility.Log("notAchievedList Add " + Menu_Endless.notAchievedList.Count.ToString());

                        Menu_Endless.floorMapAchievedDic[floornum].rewardList.Add(rewardData);
                    }
                }
            }
        }

        // A fresh object replaces the old one each time, so without last_floor its fields keep
        // their defaults and not the previous floor.
        Menu_Endless.lastFloor = new Menu_Endless.LastFloor();
        if (returnData.ContainsKey("last_floor"))
        {
            Dictionary<string, object> data = (Dictionary<string, object>)returnData["last_floor"];
            Menu_Endless.lastFloor.floorNum = data["n"].ToString();
            Menu_Endless.lastFloor.maxFloorNum = data["m"].ToString();
        }

        // Reset so that the next setFunds call redraws the overlay.
        fundsLayer = eFundsLayer.non;

        // Stays false unless the retire path below sets it.
        Menu_EndlessEnd.isReturn = false;
        if (returnData.ContainsKey("get_title_id"))
        {
            int id = System.Convert.ToInt32(returnData["get_title_id"]);
            MenuCommon.getTitleList.Add(id);
            MenuCommon.UserCore.PlayerTitle.Add(id);
        }
        // Characters, items and stock granted with a title are added to local data here, with no
        // extra request.
        if (returnData.ContainsKey("title_add_char"))
        {
            Dictionary<string, object>[] title_add_char = (Dictionary<string, object>[])returnData["title_add_char"];
            foreach (Dictionary<string, object> data in title_add_char)
            {
                MenuCommon.getCharacterForLocal(data);
            }
        }
        if (returnData.ContainsKey("title_add_item"))
        {
            Dictionary<string, object>[] title_add_item = (Dictionary<string, object>[])returnData["title_add_item"];
            foreach (Dictionary<string, object> data in title_add_item)
            {
                int iid = System.Convert.ToInt32(data["iid"]);
                int kind = (System.Convert.ToInt32(data["kind"]));
                Define.eItemType kindIT = Define.eItemType.none;
                // Maps the server's kind number to an item type. Kinds 0, 2 and 3 are mapped; any
                // other kind, for example 1, is passed on as eItemType.none.
                switch (kind)
                {
                    case 0:
                        kindIT = Define.eItemType.weapon;
                        break;
                    case 2:
                        kindIT = Define.eItemType.ability;
                        break;
                    case 3:
                        kindIT = Define.eItemType.material;
                        break;

                    default:
                        break;
                }
                ItemCommon.AddItemDefault(kindIT, iid, 1, System.Convert.ToString(data["id"]), string.Empty, 0);
            }
        }

        if (returnData.ContainsKey("title_add_stock"))
        {
            Dictionary<string, object>[] title_add_stock = (Dictionary<string, object>[])returnData["title_add_stock"];
            foreach (Dictionary<string, object> data in title_add_stock)
            {
                u_stock.setLocal(data);
            }
        }
        // Any value under to_bonus counts; only the key's presence decides 1 or 0.
        if (returnData.ContainsKey("to_bonus"))
        {
            Menu_Endless.toBonusStage = 1;
        }
        else
        {
            Menu_Endless.toBonusStage = 0;
        }

        // Kept from the previous reply when the key is missing. In bonus mode, successNextBattle
        // copies it into statusData.n_floor.
        if (returnData.ContainsKey("bonus_now_floor"))
        {
            Menu_Endless.bonus_now_floor = int.Parse(returnData["bonus_now_floor"].ToString());
        }

        // Status 1 opens the retry prompt and 4 opens the next-battle panel. Statuses 2, 3 and 5
        // set RETIRE or BLOCK_CLEAR, and 5 also marks isOmoteClear. Any other value changes
        // nothing, so nextStatus stays BATTLE_END_ACCESS.
        switch (ret)
        {
            case 1:
                openRetryWindow();
                break;

            case 2:
              // In the bonus stage, status 2 loads the drop items and counts as a block clear
              // instead of a retire.
              if (!Menu_Endless.isBonusStage)
                {
                    Menu_EndlessEnd.isReturn = true;
                    nextStatus = eNextStatus.RETIRE;
                }
                else
                {
                    QuestResData.dropData.dropItem.Clear();
                    Quest_clear.SetDropItem(returnData);
                    nextStatus = eNextStatus.BLOCK_CLEAR;
                }
                
                break;
            case 3:
                QuestResData.dropData.dropItem.Clear();
                Quest_clear.SetDropItem(returnData);
                nextStatus = eNextStatus.BLOCK_CLEAR;
                break;
			case 4:
                openNextWindow();  
                break;
            case 5:
                QuestResData.dropData.dropItem.Clear();
                Quest_clear.SetDropItem(returnData);
                nextStatus = eNextStatus.BLOCK_CLEAR;
                Menu_Endless.isOmoteClear = true;
                break;
		}
        //以上SS対応----------------------
    }

    /// <summary>
    /// Uses default message text and error code 0 unless the failure reply supplies them. Code 101
    /// offers only ReturnMenu; any other code lets the user resend through restartBattleEnd.
    /// </summary>
    void failureBattleEnd(Dictionary<string, object> retDat)
    {
        Utility.endIndicator();
        string message = "通信に失敗しました";
        int errorCode = 0;

        Dictionary<string, object> returnData = new Dictionary<string, object>();
        if (retDat.ContainsKey("returnData"))
        {
            returnData = (Dictionary<string, object>)retDat["returnData"];

            if (returnData.ContainsKey("errorMessage"))
            {
                message = returnData["errorMessage"].ToString();
            }
            if (returnData.ContainsKey("errorCode"))
            {
                errorCode = int.Parse(returnData["errorCode"].ToString());
            }
        }

        if (errorCode == 101)
        {
            Utility.dispUtilityWindow(WindowType.OK, message, Vector2.zero, this.gameObject, "ReturnMenu", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        }
        else
        {
            Utility.dispUtilityWindow(WindowType.OK, message, Vector2.zero, this.gameObject, "restartBattleEnd", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        }
    }

    /// <summary>
    /// Resends the stored status and turn list.
    /// </summary>
    void restartBattleEnd()
    {
		ExabUtility.PlaySE_OK ();
        startBattleEnd(api_status, bufbattleTurnDatList, null, null);
    }

    /// <summary>
    /// Has its own status mapping: 3 opens the panel and 4 is a block clear. It also takes the
    /// current floor from the reply's floor field.
    /// </summary>
    void successDebugBattleEnd(Dictionary<string, object> retDat)
    {
        Utility.endIndicator();

        Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];
        int ret = int.Parse(returnData["status"].ToString());
        Menu_Endless.statusData.n_floor = int.Parse(returnData["floor"].ToString());
        switch (ret)
        {
            case 1:
                openRetryWindow();
                break;

            case 2:
                nextStatus = eNextStatus.RETIRE;
                break;
            case 3:
                openNextWindow();
                break;
            case 4:
                QuestResData.dropData.dropItem.Clear();
                Quest_clear.SetDropItem(returnData);
                nextStatus = eNextStatus.BLOCK_CLEAR;
                break;
        }

    }

    /// <summary>
    /// isClick is set here and cleared only when the in-transition finishes, so taps during the
    /// opening have no effect.
    /// </summary>
    void openNextWindow()
    {
        Utility.HideUtilityWindow();
        goItemWindow.SetActive(false);
        
        isClick = true;
        if (!Menu_Endless.isBonusStage)
        {
            StartCoroutine("UI_In");
        }
        else
        {
            UFO_UI_In();
        }
    }

    /// <summary>
    /// Returns to the plain panel and checks eP again, which may reopen the eP shop.
    /// </summary>
    void ResetNextWindow()
    {
        Utility.HideUtilityWindow();
        goItemWindow.SetActive(false);    
        checkNextEp();
    }

    /// <summary>
    /// Polled every 0.1 s while the shop opened by checkNextEp is showing. On the first poll after
    /// it closes, it stops its own polling and re-enables the eP button.
    /// </summary>
    void check_epshop_end_nextwindow()
    {
        if (!MEnu_ExaEpWindow.IsOpen())
        {
            bcolEpBtn.enabled = true;
            CancelInvoke("check_epshop_end_nextwindow");

             MEnu_ExaEpWindow.eStatus epStatus = MEnu_ExaEpWindow.Status;
            // A startEp status leads to the return confirmation; any other status goes back
            // through ResetNextWindow, which reopens the shop while eP is still short.
            if (epStatus == MEnu_ExaEpWindow.eStatus.startEp)
            {

                if (!Menu_Endless.isBonusStage)
                {
                    goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "帰還しますか？", v2UtilWin, this.gameObject, "yesReturn", "はい", this.gameObject, "noReturn", "いいえ");
                }
                else
                {
                    goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "蜃気楼の塔に戻りますか？", v2UtilWin, this.gameObject, "yesReturn", "はい", this.gameObject, "noReturn", "いいえ");
                }
                // Each dialog gets its own item window, parented to it on its layer, and placed in
                // the same local position.
                goItemWindow = QuestItemWindow.GetInstance(goUtilWin, goUtilWin.layer);
                goItemWindow.transform.localPosition = new Vector3(0.0f, 130.0f, -505.0f);
            }
            else
            {
                ResetNextWindow();
            }
            
        }
    }

    /// <summary>
    /// A second confirmation. Yes leads to yesRetire and a stat 2 request; no leads back to the
    /// panel.
    /// </summary>
    void yesReturn()
    {
		ExabUtility.PlaySE_OK ();
        if (!Menu_Endless.isBonusStage)
        {
        goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "ドロップしたアイテムは入手出来ませんが\n帰還しますか？", v2UtilWin, this.gameObject, "yesRetire", "はい", this.gameObject, "noReturn", "いいえ");
        }
        else
        {
            goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "同じ巨大未確認飛行物体には\n戻ることができませんが\nよろしいですか？", v2UtilWin, this.gameObject, "yesRetire", "はい", this.gameObject, "noReturn", "いいえ");
        }
        goItemWindow = QuestItemWindow.GetInstance(goUtilWin, goUtilWin.layer);
        goItemWindow.transform.localPosition = new Vector3(0.0f, 130.0f, -505.0f);
    }

    void noReturn()
    {
		ExabUtility.PlaySE_OK ();
        ResetNextWindow();
    }

    /// <summary>
    /// Stat 1 is sent by ClickNextBattle and yesRetry, stat 2 by ClickReturn and yesRetire. The
    /// value is kept so restartNextBattle can resend it.
    /// </summary>
    void startNextBattle(int status)
    {
        Utility.HideUtilityWindow();
        goItemWindow.SetActive(false);
        Utility.startIndicator();

        api_status = status;

        Dictionary<string, object> sendData = new Dictionary<string, object>();
        sendData.Clear();
        sendData.Add("stat", status);
        apiAcs.StartAccess(DefineURL.ENDLESS_NEXT_BATTLE, sendData, successNextBattle, failureNextBattle, false, false);
    }

    /// <summary>
    /// The keys status, ep and e_stat are required. In the bonus stage the current floor comes from
    /// bonus_now_floor, stored by the last battle-end reply, and not from e_stat.
    /// </summary>
    void successNextBattle(Dictionary<string, object> retDat)
    {
        Utility.endIndicator();
        goItemWindow.SetActive(false);
        goEntryUI.SetActive(false);
        Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];
        int ret = int.Parse(returnData["status"].ToString());
        UserPoint.FriendPoint = int.Parse(returnData["ep"].ToString());

        Dictionary<string, object> estat = (Dictionary<string, object>)returnData["e_stat"];
        if (Menu_Endless.isBonusStage)
        {
            Menu_Endless.statusData.n_floor = Menu_Endless.bonus_now_floor;
        }
        else
        {
            Menu_Endless.statusData.n_floor = int.Parse(estat["n_floor"].ToString());
        }

        Menu_Endless.SetAchiveData(returnData);

        Menu_Endless.lastFloor = new Menu_Endless.LastFloor();
        if (returnData.ContainsKey("last_floor"))
        {
            Dictionary<string, object> data = (Dictionary<string, object>)returnData["last_floor"];
            Menu_Endless.lastFloor.floorNum = data["n"].ToString();
            Menu_Endless.lastFloor.maxFloorNum = data["m"].ToString();
        }

        Menu_EndlessEnd.isReturn = false;
        // Status 1 starts the exit transition. In normal mode the floor map scrolls and then calls
        // setUIOut by name; in bonus mode the UFO opening animation plays. Both paths end in
        // setNextStatus. Status 2 gives RETRY, and status 3 gives RETIRE or, in the bonus stage,
        // BLOCK_CLEAR with drops.
        switch (ret)
        {
            case 1:
                if (!Menu_Endless.isBonusStage)
                {
                    scrollFloorMap.startMoveFloorMap(this.gameObject, "setUIOut");
                }
                else
                {
                    UFO_UI_OutStart();
                }
                break;

            case 2:
                Utility.HideUtilityWindow();
                goNextBattle.SetActive(false);
                nextStatus = eNextStatus.RETRY;
                break;

            case 3:
                if (!Menu_Endless.isBonusStage)
                {
                    Menu_EndlessEnd.isReturn = true;
                    Utility.HideUtilityWindow();
                    goNextBattle.SetActive(false);
                    nextStatus = eNextStatus.RETIRE;
                }
                else
                {
                    QuestResData.dropData.dropItem.Clear();
                    Quest_clear.SetDropItem(returnData);
                    nextStatus = eNextStatus.BLOCK_CLEAR;
                }
                break;
        }
    }

    /// <summary>
    /// Callback that scrollFloorMap calls by method name once the floor map has finished moving.
    /// </summary>
    void setUIOut()
    {
        StartCoroutine("UI_Out");
    }

    /// <summary>
    /// Last step of both exit transitions: it hides the panel and reports NEXT_BATTLE.
    /// </summary>
    void setNextStatus()
    {
        Utility.Log("setNextStatus");
        Utility.HideUtilityWindow();
        goNextBattle.SetActive(false);
        
        
        nextStatus = eNextStatus.NEXT_BATTLE;
    }

    /// <summary>
    /// Code 101 offers only ReturnMenu. Code 111 (eP shortage) offers the shop through yesEp or
    /// declines through noEp. Any other code resends the last stat through restartNextBattle.
    /// </summary>
    void failureNextBattle(Dictionary<string, object> retDat)
    {
        Utility.endIndicator();
        goItemWindow.SetActive(false);
        
        Utility.HideUtilityWindow();
        string message = "通信に失敗しました";
        int errorCode = 0;

        if (retDat.ContainsKey("returnData"))
        {
            Dictionary<string, object> returnData = (Dictionary<string, object>)retDat["returnData"];

            if (returnData.ContainsKey("errorMessage"))
            {
                message = returnData["errorMessage"].ToString();
            }
            if (returnData.ContainsKey("errorCode"))
            {
                errorCode = int.Parse(returnData["errorCode"].ToString());
            }
        }

        switch (errorCode)
        {
            case 101:
                Utility.dispUtilityWindow(WindowType.OK, message, Vector2.zero, this.gameObject, "ReturnMenu", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                break;

            case 111:
                Utility.dispUtilityWindow(WindowType.YES_NO, "ePが足りません\nジェムを使って補填しますか？", Vector2.zero, this.gameObject, "yesEp", "はい", this.gameObject, "noEp", "いいえ");
                break;

            default:
                Utility.dispUtilityWindow(WindowType.OK, message, Vector2.zero, this.gameObject, "restartNextBattle", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                break;
        }
    }

    void restartNextBattle()
    {
		ExabUtility.PlaySE_OK ();
        startNextBattle(api_status);
    }

    /// <summary>
    /// Opens the shop in mode 1 and polls every 0.1 s until it closes; the retry prompt follows
    /// whether or not anything was bought.
    /// </summary>
    void yesEp()
    {
		ExabUtility.PlaySE_OK ();
        Utility.HideUtilityWindow();
        goItemWindow.SetActive(false);
        MEnu_ExaEpWindow.InitEpWindow(1);

        InvokeRepeating("check_epshop_end", 0.0f, 0.1f);
    }

    /// <summary>
    /// Stops its own repeating call once it has opened the retry prompt, so the prompt appears only
    /// once.
    /// </summary>
    void check_epshop_end()
    {
        if (!MEnu_ExaEpWindow.IsOpen())
        {
            openRetryWindow();
            CancelInvoke("check_epshop_end");
        }
    }

    void noEp()
    {
		ExabUtility.PlaySE_OK ();
        Utility.HideUtilityWindow();
        goItemWindow.SetActive(false);
        openRetryWindow();
    }

    /// <summary>
    /// The cost in the message comes from epDefList[1].eP; if that is 30, the text begins with
    /// "30eP". Yes sends stat 1, and no moves to the retire confirmation.
    /// </summary>
    void openRetryWindow()
    {
        goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, Menu_Endless.epDefList[1].eP + "ePでリトライしますか？", v2UtilWin, this.gameObject, "yesRetry", "はい", this.gameObject, "noRetry", "いいえ");
        goItemWindow = QuestItemWindow.GetInstance(goUtilWin, goUtilWin.layer);
        goItemWindow.transform.localPosition = new Vector3(0.0f, 130.0f, -505.0f);
    }

    void yesRetry()
    {
		ExabUtility.PlaySE_OK ();
        startNextBattle(1);
    }

    /// <summary>
    /// Yes retires with stat 2; no goes through noRetire back to the retry prompt, so the two
    /// dialogs alternate until one path is confirmed.
    /// </summary>
    void noRetry()
    {
		ExabUtility.PlaySE_OK ();
        if (!Menu_Endless.isBonusStage)
        {
        goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "ドロップしたアイテムは入手出来ませんが\n帰還しますか？", v2UtilWin, this.gameObject, "yesRetire", "はい", this.gameObject, "noRetire", "いいえ");
        }
        else
        {
            goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "同じ巨大未確認飛行物体には\n戻ることができませんが\n蜃気楼の塔に戻りますか？", v2UtilWin, this.gameObject, "yesRetire", "はい", this.gameObject, "noRetire", "いいえ");
        }
        goItemWindow = QuestItemWindow.GetInstance(goUtilWin, goUtilWin.layer);
        goItemWindow.transform.localPosition = new Vector3(0.0f, 130.0f, -505.0f);
    }

    void yesRetire()
    {
		ExabUtility.PlaySE_OK ();
        startNextBattle(2);
    }

    void noRetire()
    {
		ExabUtility.PlaySE_OK ();
        openRetryWindow();
    }    

    /// <summary>
    /// isClick is set before the request, so a second tap before the panel reopens sends nothing.
    /// The OK sound plays only in normal mode.
    /// </summary>
    void ClickNextBattle()
    {

        if (MEnu_ExaEpWindow.IsOpen())
        {
            return;
        }

        if (isClick)
        {
            return;
        }

        if (isNextUIMove)
        {
            return;
        }
        isClick = true;
        if (!Menu_Endless.isBonusStage)
        {
            ExabUtility.PlaySE_OK();
        }
        startNextBattle(1);
    }

    /// <summary>
    /// Does not set isClick and does not poll the shop. The red or white price label and the button
    /// state update through Update once the balance changes.
    /// </summary>
    void ClickBuyEp()
    {
        if (MEnu_ExaEpWindow.IsOpen())
        {
            return;
        }

        if (isClick)
        {
            return;
        }

        if (isNextUIMove)
        {
            return;
        }
        ExabUtility.PlaySE_OK();
        MEnu_ExaEpWindow.InitEpWindow(1);
    }

    /// <summary>
    /// Sends stat 2 at once, with no confirmation dialog.
    /// </summary>
    void ClickReturn()
    {
        if (MEnu_ExaEpWindow.IsOpen())
        {
            return;
        }

        if (isClick)
        {
            return;
        }

        if (isNextUIMove)
        {
            return;
        }
        isClick = true;
        ExabUtility.PlaySE_OK();

        startNextBattle(2);
    }

    //以下SS対応----------------------

    void setFunds()
    {
        if (MEnu_ExaEpWindow.IsOpen() != epWindowOpenFlg || UserPoint.Gem != bef_gem_num || UserPoint.FriendPoint != bef_ep_num)
        {
            epWindowOpenFlg = MEnu_ExaEpWindow.IsOpen();
            bef_gem_num = UserPoint.Gem;
            bef_ep_num = UserPoint.FriendPoint;
            fundsLayer = eFundsLayer.non;
        }
        //epWindow
        if (MEnu_ExaEpWindow.IsMenuOpen()){
            if (fundsLayer != eFundsLayer.epWindow){
                Menu_Funds.DispMenuFunds(fundsAnc, true, UserPoint.Gem, true, UserPoint.FriendPoint,LayerMask.NameToLayer("EventAnnounce"),new UnityEngine.Vector3(0.0f, -478.0f, 0.0f));
                fundsLayer = eFundsLayer.epWindow;
				Utility.Log("setFunds epWindow");
            }
        //utilWindow
		} else if (Utility.UtilWindow != null && Utility.UtilWindow.activeSelf) {

            if (fundsLayer != eFundsLayer.utilityWinndow){
			    Menu_Funds.DispMenuFunds(fundsAnc, MEnu_ExaEpWindow.IsOpen(), UserPoint.Gem, true, UserPoint.FriendPoint,LayerMask.NameToLayer("EventAnnounce"),new UnityEngine.Vector3(0.0f, -478.0f, 0.0f));
			    fundsLayer = eFundsLayer.utilityWinndow;
				Utility.Log("setFunds UtilWindow");
            }

        //nextBattle
        }else if(goNextBattle.activeSelf){
            if (fundsLayer != eFundsLayer.nextBattle && !Menu_Endless.isBonusStage){
                Menu_Funds.DispMenuFunds(fundsAnc, false, UserPoint.Gem, true, UserPoint.FriendPoint,LayerMask.NameToLayer("EventAnnounce"),new UnityEngine.Vector3(0.0f, -478.0f, 0.0f));
                fundsLayer = eFundsLayer.nextBattle;
				Utility.Log("setFunds nextBattle");
            }
            if (fundsLayer != eFundsLayer.nextBattle && Menu_Endless.isBonusStage)
            {
                Menu_Funds.DispMenuFunds(fundsAnc, false, UserPoint.Gem, true, UserPoint.FriendPoint,LayerMask.NameToLayer("EventAnnounce"),new UnityEngine.Vector3(0.0f, -478.0f, 0.0f));
                fundsLayer = eFundsLayer.nextBattle;
				Utility.Log("setFunds nextBattle");
            }

        }else{
            fundsLayer = eFundsLayer.non;
            Menu_Funds.HideMenuFunds();
        }
    }


    /// <summary>
    /// Opens the shop in mode 0 only when the cost exceeds the balance. For example, a cost of 50
    /// with 30 eP opens it, while 50 with 50 does not. The eP button stays disabled until
    /// check_epshop_end_nextwindow sees the shop close.
    /// </summary>
    void checkNextEp()
    {
        if (allPrice > UserPoint.FriendPoint)
        {
			Utility.Log("checkNextEp");
            MEnu_ExaEpWindow.InitEpWindow(0);
            bcolEpBtn.enabled = false;
            InvokeRepeating("check_epshop_end_nextwindow", 0.0f, 0.1f);
        }
    }

    /// <summary>
    /// Shows the panel, hides each goItem and starts the floor map, then waits one frame before
    /// placing the entry UI. It starts at x 400 and ends at 400 - 400 = 0.
    /// </summary>
    IEnumerator UI_In()
    {
        isNextUIMove = true;
        goNextBattle.SetActive(true);
        goEntryUI.SetActive(true);
        bcolEpBtn.enabled = true;

        foreach (GameObject obj in goItem)
        {
            obj.SetActive(false);
        }

        scrollFloorMap.gameObject.SetActive(true);
        scrollFloorMap.OnStart();

        yield return 0;

        Vector3 vec_Map = new Vector3 (400.0f,0.0f,-10.0f);
        goEntryUI.transform.localPosition = vec_Map;
        startVec_Map = vec_Map;

        Vector3 vec_UI = new Vector3(400.0f, 0.0f, -10.0f); ;
        goEntryUI.transform.localPosition = vec_UI;
        startVec_UI = vec_UI;
        movOfsX = 0.0f;

        movOfsX = 400.0f;

        Vector3 vec_Next_UI = new Vector3(startVec_UI.x - movOfsX, startVec_UI.y, startVec_UI.z);
        goEntryUI.transform.localPosition = vec_Next_UI;

        // The eP check runs before the flags clear, so a short balance opens the shop while the
        // panel is still appearing.
        checkNextEp();
        isNextUIMove = false;
        isClick = false;
    }

    /// <summary>
    /// Has no yield before its end, so StartCoroutine runs the whole body at once. The entry UI
    /// ends at x 0 + 400 = 400 and is hidden before NEXT_BATTLE is set.
    /// </summary>
    IEnumerator UI_Out()
    {
        isNextUIMove = true;

        Vector3 vec_Map = new Vector3(0.0f, 0.0f, -10.0f);
        goEntryUI.transform.localPosition = vec_Map;
        startVec_Map = vec_Map;

        Vector3 vec_UI = new Vector3(0.0f, 0.0f, -10.0f); ;
        goEntryUI.transform.localPosition = vec_UI;
        startVec_UI = vec_UI;
        movOfsX = 0.0f;

        movOfsX = 400.0f;

        Vector3 vec_Next_UI = new Vector3(startVec_UI.x + movOfsX, startVec_UI.y, startVec_UI.z);
        goEntryUI.transform.localPosition = vec_Next_UI;

        goEntryUI.SetActive(false);
        scrollFloorMap.gameObject.SetActive(false);

        isNextUIMove = false;
        setNextStatus();
        yield break;
    }

    /// <summary>
    /// The bonus panel opens with no coroutine. It loops the waiting animation and fills the floor
    /// labels from Menu_Endless, then checks eP and clears the input flags.
    /// </summary>
    void UFO_UI_In()
    {
        goNextBattle.SetActive(true);
        goEntryUI.SetActive(true);
        bcolEpBtn.enabled = true;

        go_UFO_Window.SetActive(true);
        anim_UFO_BG.wrapMode = WrapMode.Loop;
        anim_UFO_BG.Play("UFOCheck_Wait");
        goFloorInfoBonus.SetActive(true);
        goFloorNumBonus.SetActive(true);

        ulMaxFloorBonus.text = Menu_Endless.bonus_max_floor.ToString();
        ulNowFloorBonus.text = Menu_Endless.BonusNowFloor().ToString() + "フロア";

        checkNextEp();

        isNextUIMove = false;
        isClick = false;
    }
    /// <summary>
    /// isNextUIMove stays true until UFO_UI_Out sees the one-shot opening animation stop.
    /// </summary>
    void UFO_UI_OutStart()
    {
        goFloorInfoBonus.SetActive(false);
        goFloorNumBonus.SetActive(false);
        anim_UFO_BG.wrapMode = WrapMode.Once;
        anim_UFO_BG.Play("UFOCheck_Open");
        isNextUIMove = true;
        SoundDrv.PlaySe("se2675");
        StartCoroutine("UFO_UI_Out");
    }
    IEnumerator UFO_UI_Out()
    {
        // Checks once per frame, so setNextStatus runs on the first frame the animation is no
        // longer playing.
        while (anim_UFO_BG.isPlaying)
        {
            yield return 0;
        }
        isNextUIMove = false;
        setNextStatus();
    }

    /// <summary>
    /// Return button on the bonus panel. It asks first, with yesReturn and noReturn, and refreshes
    /// the dialog's drop list through DropItemWindow.DataUpdate.
    /// </summary>
    void ClickBonusReturn()
    {
        if (MEnu_ExaEpWindow.IsOpen())
        {
            return;
        }

        if (isClick)
        {
            return;
        }

        if (isNextUIMove)
        {
            return;
        }
        ExabUtility.PlaySE_OK();

        goUtilWin = Utility.dispUtilityWindow(WindowType.YES_NO, "蜃気楼の塔に戻りますか？", v2UtilWin, this.gameObject, "yesReturn", "はい", this.gameObject, "noReturn", "いいえ");
        goItemWindow = QuestItemWindow.GetInstance(goUtilWin, goUtilWin.layer);
        goItemWindow.GetComponent<DropItemWindow>().DataUpdate();
        goItemWindow.transform.localPosition = new Vector3(0.0f, 130.0f, -505.0f);
    }



    void SetAllPrice()
    {
        // Only runs while the panel is visible.
        if (!goNextBattle.activeSelf)
        {
            return;
        }

        // A short balance shows the cost in red and disables the button; otherwise it is white and
        // enabled. For example, a cost of 50 with 49 eP gives "[ff0000]50eP" and a disabled
        // button, while 50 eP gives white and enabled.
        if (allPrice > UserPoint.FriendPoint)
        {
            epNum.text = "[ff0000]" + allPrice.ToString() + "eP";
            goEnterBtn.isEnabled = false;
        }
        else
        {
            epNum.text = "[ffffff]" + allPrice.ToString() + "eP";
            goEnterBtn.isEnabled = true;
        }
    }

    /// <summary>
    /// Ends the saved quest, restores the party and loads the main menu before hiding the dialog.
    /// </summary>
    void ReturnMenu()
    {
		ExabUtility.PlaySE_OK ();
        QuestSave.EndSet();
        Menu_PartyScript.ReturnFixParty();
        SeqList.MainMenu.EntryLoading();
        Utility.HideUtilityWindow();
    }

    /// <summary>
    /// Fits nbCam's viewport to the band between top and bottom, measured against topAnc and
    /// bottomAnc. With anchors at 480 and -480 (height 960) and top/bottom at 400 and -200, rect_h
    /// is 600 and sub is 80. That gives ancY = (960 - 680) / 960 ≈ 0.292 and ancH = 0.625, so the
    /// size becomes 0.625 times ancCamera's. It does nothing if any reference is null or sub is
    /// under 5.
    /// </summary>
    void cameraRatioReset(GameObject top, GameObject bottom)
    {
        if (top == null || bottom == null || nbCam == null)
        {
            return;
        }
        float sub = topAnc.transform.localPosition.y - top.transform.localPosition.y;
        Utility.Log("Next sub = " + sub);
        if (sub < 5.0f)
        {
            return;
        }

        float height = topAnc.transform.localPosition.y - bottomAnc.transform.localPosition.y;
        Utility.Log("Next height = " + height);
        float rect_h = top.transform.localPosition.y - bottom.transform.localPosition.y;
        Utility.Log("Next rect_h = " + rect_h);

        float ancY = (height - (topAnc.transform.localPosition.y - top.transform.localPosition.y + rect_h)) / height;
        float ancH = rect_h / height;

        nbCam.rect = new Rect(0.0f, ancY, 1.0f, ancH);
        nbCam.orthographicSize = ancH * ancCamera.orthographicSize;
    }

    //以上SS対応----------------------
}
