/*
 * Runs the Pictlogica menu: it lays out the plates in MenuCommon.PlateDataDict as a grid in a
 * draggable panel and starts a puzzle after a server check. Awake caches the panel, templates and
 * list parents in static fields. setPictlogicaItem sets up the UI, clears old items and starts
 * loadPictItem, which builds the first and last plates at once and then one plate per frame,
 * favouring those near the scroll position. playPictlogica starts a Pictlogica_check fetch and
 * sets mIsApiActive. Update then polls the static errorCode and plays the puzzle, shows a yes/no
 * window or resets on cancel, while mIsBtnInput blocks repeat taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Menu_PictScript : BodyMenuBase {

    // 定数.
    public static readonly Vector3 PictItemBasePosition     = new Vector3(-230f, 50f, 0f);
    public static readonly float PictItemSetOffsetWidth     = 147f;
    public static readonly float PictItemSetOffsetHeight    = -144f;
    public static readonly int PictItemSetSideNum           = 4;

    // メンバ.
    private static GameObject menuPictScriptObject;
    private static GameObject pictDraggablePanel;
    private static GameObject pictItemTemplate;
    private static GameObject itemListObject;
    private static GameObject effectItemTemplate;
    private static GameObject effectListObject;
    /// <summary>
    /// Holds the check component created by the most recent playPictlogica.
    /// </summary>
    private Pictlogica_check pictCheck;
    /// <summary>
    /// Update does nothing unless this is set; playPictlogica sets it and each result path clears
    /// it.
    /// </summary>
    private bool mIsApiActive = false;
    /// <summary>
    /// False while a check is pending; playPictlogica and closeWindow ignore taps until a result
    /// handler sets it again.
    /// </summary>
    private bool mIsBtnInput = true;
    private BodyCommonDraggableSetting dragSetting;

    // プロパティ.
    public static GameObject MenuPictScriptObject {
        get { return menuPictScriptObject; }
    }
    public static GameObject ItemListObject {
        get { return itemListObject; }
    }
    public BodyCommonDraggableSetting DragSetting {
        get { return dragSetting; }
    }

    //-----------------------------------------------------------
    // 初期化.
    void Awake() {
        // Stored statically so other scripts can reach this menu; a second instance would
        // overwrite it.
        menuPictScriptObject = this.gameObject;

        // These paths must match the prefab hierarchy; Find returns null on a miss, and
        // .gameObject then throws.
        pictDraggablePanel = this.gameObject.transform.Find("Anchor/PictItems").gameObject;
        pictItemTemplate = pictDraggablePanel.transform.Find("PictItemTemplate").gameObject;
        itemListObject = pictDraggablePanel.transform.Find("ItemList").gameObject;

        effectItemTemplate = this.gameObject.transform.Find("Anchor/PictItemsEffect/EffectTemplate").gameObject;
        effectListObject = this.gameObject.transform.Find("Anchor/PictItemsEffect/EffectList").gameObject;

        dragSetting = pictDraggablePanel.GetComponent<BodyCommonDraggableSetting>();
        // Hooks the panel to the shared menu scroll bar.
        pictDraggablePanel.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();

        // Templates stay hidden; loadPlate switches them on only while cloning.
        pictItemTemplate.SetActive(false);
        effectItemTemplate.SetActive(false);

        //パズルクイックスタート用.
        if (PictResData.mondaiData == null) {   
            PictResData.mondaiData = new PictResData.MondaiData();
        } 
        
        MainMenuScript.setSubCategoryName(string.Empty, false);
        mIsApiActive = false;
        mIsBtnInput = true;
    }

    //-----------------------------------------------------------
    public override GameObject Initialize() {
        // No setup here; everything happens in Awake.
        return this.gameObject;
    }

    // スクロールのリセットを行う
    private void scrollReset()
    {
        // Moving the panel back to the origin and resetting its clipping returns the list to the
        // top.
        pictDraggablePanel.transform.localPosition = Vector3.zero;
        pictDraggablePanel.GetComponent<BodyCommonDraggableSetting>().clippingReset();
    }

    //---------------------------------------------------------------.
    // errorCode:0 エネルギーが足りない 1:不正チェックOK 2:不正チェックNG.
    private void Update() {
        if (!mIsApiActive) return;
        // −1 means the check has not answered yet, so polling waits.
        if (Pictlogica_check.errorCode == -1) return;

        // Cancel wins over any error code: taps come back and the static flag is cleared so the
        // next check starts fresh.
        if (Pictlogica_check.isErrorCancel) {
			mIsApiActive = false;
            mIsBtnInput = true;
            Pictlogica_check.isErrorCancel = false;
            return;
        }

        switch (Pictlogica_check.errorCode) {
            //エネルギー0.
            case 0:
                break;
            // 通信OK.
            case 1:
                PlayPictlogica();
                break;
			// 不正チェックNG
			case 2:
                // The yes and no buttons name timerErrorYes and timerErrorNo on this object as
                // their handlers.
                Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO,
                                          MenuCommon.WindowTextDataDict[15], Vector2.zero,
                                          gameObject, "timerErrorYes", "はい",
                                          base.gameObject, "timerErrorNo", "いいえ", false, "プレミアムメモリアを返喚する", true);
                MainMenuScript.closeMenuInputMask();
				// Polling stops here, but mIsBtnInput stays false until one of the two button
				// handlers runs.
				mIsApiActive = false;
				break;
        }

        //未プレイタイルの判断.
        foreach (KeyValuePair<int, PlateData> item in MenuCommon.PlateDataDict) {
            DateTime lastplayed = item.Value.LastPlay;
            lastplayed = lastplayed.AddSeconds(MenuCommon.UserCore.HarvestInterval);
            if (lastplayed < System.DateTime.Now) {
                Menu_PlateScript.PictEventExist = true;
                break;
            }
        }
    }

    //エネルギー上限表示でYESを押した場合.
    private void timerErrorYes() {
        // The yes path starts the puzzle anyway, after closing the window.
        mIsBtnInput = true;
        SoundDrv.PlaySe("se1001");
        Utility.HideUtilityWindow();
        PlayPictlogica();
    }

    //エネルギー上限表示でNOを押した場合.
    private void timerErrorNo() {
        // The no path only lifts the input mask and closes the window; no puzzle starts.
        mIsBtnInput = true;
        SoundDrv.PlaySe("se1002");
        MainMenuScript.closeMenuInputMask();
        Utility.HideUtilityWindow();
    }

    //ピクトロジカの再生.
    private void PlayPictlogica() {
        // Clears prs before the asset load starts, then switches to the puzzle scene.
        PictResData.prs = null;
        StartCoroutine(PictLoad.LoadAssets());

        Utility.Log(PictResData.mondaiData.id);

        PictResData.mondaiData.isFirst = false;
        DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Prs_PicrossMain");
		
        // Stops Update's polling once the puzzle has been launched.
        mIsApiActive = false;
    }

    //----------------------------------------------------------.
    // ピクトロジカを初期化.
    private void setPictlogicaItem() {
        // Stopping by name only affects coroutines started by name, which is why loadPictItem is
        // started with a string below.
        StopCoroutine("loadPictItem");

        MainMenuScript.changeCategory(MenuCommon.MenuType.Pictlogica);

        // On a resume the return button is left out; the flag is cleared so only this one setup is
        // affected.
        if (PictResData.resumeBack) {
            MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ScrollActivity | MenuCommon.UI.ScrollBar | MenuCommon.UI.PictDispNum | MenuCommon.UI.PictlogicaCollectAll, MenuCommon.UI2.None);
            PictResData.resumeBack = false;
        }
        else {
            MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity | MenuCommon.UI.ScrollBar | MenuCommon.UI.PictDispNum | MenuCommon.UI.PictlogicaCollectAll, MenuCommon.UI2.None);
        }

        //一括受取を無効化.
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[2]);
        // Starts disabled; loadPlate turns it on again when it builds a cleared plate whose reward
        // can be collected.
        MainMenuScript.setCollectAllButtonEnable(false);
        dragSetting.changeDispDetail(false);
        MainMenuScript.setScrollBarLength(dragSetting);
        // Emptied here and refilled by loadPictItem with the first and last plates.
        dragSetting.disableExceptObject.Clear();

        //クリア枚数をセット.
        int clearCnt = 0;
        // Counts cleared plates for the header, e.g. 3 cleared of 10 shows as updatePictDispNum(3,
        // 10).
        foreach (PlateData plate in MenuCommon.PlateDataDict.Values) {
            if (plate.IsClear) { clearCnt++; }
        }
        MainMenuScript.updatePictDispNum(clearCnt, MenuCommon.PlateDataDict.Count);

        //ピースをリセットして、リストの数だけ生成.
        clearItemList();
        // Started by name so the StopCoroutine call at the top of this method can stop it.
        StartCoroutine("loadPictItem");
        mIsBtnInput = true;

        //チュートリアル:PictologicaTransitionAfterBackTitle 受け取りをおしえて
        if (!MainMenuScript.IsTutorial) {
            MenuCommon.SetMenuTutorial(TutorialCommon.eMenuTuto.pictologica);
        }
        // Each call creates a new object carrying the achievement check and starts it.
        GameObject apiObj = new GameObject("info_pictlogicaachieve_apiobj");
        Info_pictlogicaachieve pictlogicaAchieve = apiObj.AddComponent<Info_pictlogicaachieve>();
        pictlogicaAchieve.startCheck();
    }

	//リスト消去.
    private void clearItemList() {
        // Removes every child of both lists, going from last to first, so the new items can reuse
        // the names and grid positions from 0.
        int itemCnt = itemListObject.transform.childCount;
        for (int i = itemCnt - 1; i >= 0; i--) {
            DestroyObject(itemListObject.transform.GetChild(i).gameObject);
        }
        itemCnt = effectListObject.transform.childCount;
        for (int i = itemCnt - 1; i >= 0; i--) {
            DestroyObject(effectListObject.transform.GetChild(i).gameObject);
        }
    }

    IEnumerator loadPictItem() {

        // Reset before building; each cleared plate built in loadPlate overwrites it, so the last
        // cleared plate built decides its value.
        Menu_PlateScript.PictEventExist = false;
        dragSetting.loadScrollLater("PictItem", 2);
        scrollReset();

        int itemCount =  MenuCommon.PlateDataDict.Count;
        // One flag per grid position; position i shows the plate for keys[i].
        List<bool> is_loaded = new List<bool>();
        for(int i = 0; i < itemCount; ++i)
        {
            is_loaded.Add(false);
        }

        IList<int> keys = MenuCommon.PlateDataDict.Keys;
        // Requires at least one plate, since keys[0] fails on an empty list. The first and last
        // grid positions are built at once; a single plate is both, and is built once.
        dragSetting.disableExceptObject.Add( loadPlate( MenuCommon.PlateDataDict[keys[ 0 ]], 0 ) );
        if( itemCount > 1 ) {
            dragSetting.disableExceptObject.Add( loadPlate( MenuCommon.PlateDataDict[keys[ itemCount - 1 ]], itemCount - 1 ) );
        }
        is_loaded[ 0 ] = true;
        is_loaded[ itemCount - 1 ] = true;
        scrollReset();

        // Waits a frame after the first and last plates so the panel can settle before the rest
        // are built.
        yield return 0;

        while(is_loaded.Contains(false))
        {
            bool is_finished = false;
            // The saved scroll position, clamped to 0–1, steers which plates load next.
            float scroll_ratio = Mathf.Clamp01( dragSetting.getSaveScroll() );

            //1:1フレームごとのタイルの生成処理数.
            for(int cnt = 0; cnt < 1;cnt++)
            {
                bool is_remindering = false;
                int i;
                //第1巡、スクロール優先ロード
                {
                    // First pass starts 20 plates before the spot matching the scroll position,
                    // e.g. 100 plates at ratio 0.5 start at 30, and takes the first unbuilt plate
                    // from there on.
                    i = (int)( itemCount * scroll_ratio );
                    i -= 20;
                    i = Mathf.Clamp( i, 0, itemCount - 1 );
                    for( ; i < itemCount; ++i )
                    {
                        if(!is_loaded[i])
                        {
                            is_remindering = true;
                            break;
                        }
                    }
                }
                //第2巡、1からゆっくり ついでにすべてのロードが終わってるかの判定も兼ねる
                if(!is_remindering)
                {
                    for( i = 0; i < itemCount; ++i )
                    {
                        if(!is_loaded[i])
                        {
                            is_remindering = true;
                            break;
                        }
                    }
                }

                if( !is_remindering )
                {
                    is_finished = true;
                    break;
                }
                // i is the unbuilt position found by whichever pass succeeded.
                int id = keys[ i ];
                loadPlate( MenuCommon.PlateDataDict[ id ], i );
                is_loaded[i] = true;
            }

            if( is_finished )
            {
                break;
            }

            yield return 0;
        }

        yield break;
    }

    // プレートの作成.
    private GameObject loadPlate(PlateData plate, int count) {

        // Templates are switched on while cloning and switched off again at the end.
        pictItemTemplate.SetActive(true);
        effectItemTemplate.SetActive(true);
        GameObject item = (GameObject)UnityEngine.Object.Instantiate(pictItemTemplate);
        item.transform.parent = itemListObject.transform;
        // Item and effect share the name PictItem plus the grid index.
        item.name = "PictItem" + count;

        GameObject effect_item = (GameObject)UnityEngine.Object.Instantiate(effectItemTemplate);
        effect_item.transform.parent = effectListObject.transform;
        effect_item.name = "PictItem" + count;

        Vector3 tempBasePosition = PictItemBasePosition;
        // Grid slot from the index: column = count % 4, row = count / 4, e.g. count 9 is column 1,
        // row 2.
        int sideCount = count % PictItemSetSideNum;
        int heightCount = count / PictItemSetSideNum;
        item.transform.localPosition = new Vector3(tempBasePosition.x + PictItemSetOffsetWidth * sideCount,
                                                   tempBasePosition.y + PictItemSetOffsetHeight * heightCount,
                                                   tempBasePosition.z);
        item.transform.localScale = pictItemTemplate.transform.localScale;

        effect_item.transform.localPosition = new Vector3(tempBasePosition.x + PictItemSetOffsetWidth * sideCount,
                                                   tempBasePosition.y + PictItemSetOffsetHeight * heightCount,
                                                   tempBasePosition.z - 1.0f);
        effect_item.transform.localScale = effectItemTemplate.transform.localScale;

        MenuItemUtility tempMenuItemUtility = item.GetComponent<MenuItemUtility>();
        tempMenuItemUtility.id = plate.DispId;

        //キャラ設置.
        int charaGid = MasterData.getCharacterGid(plate.PictId);
        m_pictlogica tempMaster = MasterData.PictlogicaData[plate.PictId];
        GameObject tempObjCharacter = item.transform.Find("PictItemCharacter").gameObject;
        UISprite tempSpriteCharacter = tempObjCharacter.GetComponent<UISprite>();
        tempSpriteCharacter.atlas = AssetLoader.GetCharaAtlas();
        tempSpriteCharacter.spriteName = string.Format("Menu_Job_{0:D3}_0", charaGid);

        //数字をセット.
        GameObject tempObjNumber = item.transform.Find("Number").gameObject;
        UILabel tempLabelNumber = tempObjNumber.GetComponent<UILabel>();
        // The label pads the display id to three digits, e.g. 7 shows as No.007.
        tempLabelNumber.text = "No." + plate.DispId.ToString("000");

        //クリアボタンを設置.
        bool isTradeAble = plate.isHervest();   //報酬受取が可能か？.
        GameObject tempOpenItem1 = item.transform.Find("OpenItem").gameObject;
        GameObject tempOpenItem2 = item.transform.Find("OpenItem2").gameObject;
        GameObject tempItemOpenIcon1 = item.transform.Find("OpenItem/ItemOpenIcon").gameObject;
        GameObject tempItemOpenIcon2 = item.transform.Find("OpenItem2/ItemOpenIcon").gameObject;
        tempOpenItem1.SetActive(isTradeAble);
        tempOpenItem2.SetActive(isTradeAble);
        // Clear state is read from PlateDataDict by the plate's DispId. Uncleared plates get their
        // icon Animators disabled before Play(0).
        if (!MenuCommon.PlateDataDict[plate.DispId].IsClear) { //未クリアの場合アニメーションさせない.
            tempItemOpenIcon1.GetComponent<Animator>().enabled = false;
            tempItemOpenIcon2.GetComponent<Animator>().enabled = false;
        }
        tempItemOpenIcon1.GetComponent<Animator>().Play(0);
        tempItemOpenIcon2.GetComponent<Animator>().Play(0);

        GameObject tempItemOpenEffect = item.transform.Find("ItemOpenEffect").gameObject;
        // The open effect only shows for cleared plates whose reward can be taken.
        if (MenuCommon.PlateDataDict[plate.DispId].IsClear) {
            tempItemOpenEffect.SetActive(isTradeAble);
            Menu_PlateScript.PictEventExist = isTradeAble;
        }
        else {
            tempItemOpenEffect.SetActive(false);
        }

        // 受取アニメ用オブジェクトの設定
        UISprite tempClearElementAnime1 = effect_item.transform.Find("OpenItem_Anime/ItemGet_Anime").GetComponent<UISprite>();
        UISprite tempClearElementAnime2 = effect_item.transform.Find("OpenItem_Anime2/ItemGet_Anime").GetComponent<UISprite>();
        GameObject tempNumber = effect_item.transform.Find("OpenGetNum/GetNumber").gameObject;
        GameObject tempNumber2 = effect_item.transform.Find("OpenGetNum2/GetNumber").gameObject;
        UILabel tempNumberLabel = tempNumber.GetComponent<UILabel>();
        UILabel tempNumberLabel2 = tempNumber2.GetComponent<UILabel>();
        
        int tempElementNum = 0;
        int tempGilNum = 0;
        
        // Three reward layouts: neither element nor gil (an item reward, with ItemType 7 using the
        // Gil sprite); both above zero (two icons); otherwise a single icon.
        if(MasterData.PictlogicaData[plate.PictId].ElementNum==0 && MasterData.PictlogicaData[plate.PictId].GilNum==0 ){
            int itemType = MasterData.PictlogicaData[plate.PictId].ItemType;
            int itemId = MasterData.PictlogicaData[plate.PictId].ItemId;
            tempItemOpenIcon2.SetActive(false);
            string eleName =(itemType == 7 ) ? "Gil" : string.Format("Element_{0}", itemId);
            tempItemOpenIcon1.GetComponent<UISprite>().spriteName = eleName;
            // Perfect clears show the Perfect amount; other plates show the normal one.
            tempElementNum = MenuCommon.PlateDataDict[plate.DispId].IsPerfect ? tempMaster.PerfectItemNum : tempMaster.ItemNum;
            tempClearElementAnime1.spriteName = eleName;
            tempClearElementAnime2.gameObject.SetActive(false);
            tempNumberLabel.text = "+" + tempElementNum.ToString();
            tempNumberLabel2.gameObject.SetActive(false);
        }
        else{
            // Both rewards: icon 1 and label 1 show the element, icon 2 and label 2 show gil.
            if(MasterData.PictlogicaData[plate.PictId].ElementNum>0 && MasterData.PictlogicaData[plate.PictId].GilNum>0){
                string eleName1 =string.Format("Element_{0}", MasterData.PictlogicaData[plate.PictId].ElementId);
                string eleName2 ="Gil";
                tempItemOpenIcon1.GetComponent<UISprite>().spriteName = eleName1;
                tempItemOpenIcon2.GetComponent<UISprite>().spriteName = eleName2;
                tempElementNum = MenuCommon.PlateDataDict[plate.DispId].IsPerfect ? tempMaster.PerfectElementNum : tempMaster.ElementNum;
                tempGilNum = MenuCommon.PlateDataDict[plate.DispId].IsPerfect ? tempMaster.PerfectGilNum : tempMaster.GilNum;
                tempClearElementAnime1.spriteName = eleName1;
                tempClearElementAnime2.spriteName = eleName2;
                tempNumberLabel.text = "+" + tempElementNum.ToString();
                tempNumberLabel2.text = "+" + tempGilNum.ToString();
            }
            else{
                tempItemOpenIcon2.SetActive(false);
                // Single reward: gil when GilNum is above zero, otherwise the element, and the
                // second icon and label are hidden.
                string eleName =(MasterData.PictlogicaData[plate.PictId].GilNum > 0) ? "Gil" : string.Format("Element_{0}", MasterData.PictlogicaData[plate.PictId].ElementId);
                tempItemOpenIcon1.GetComponent<UISprite>().spriteName = eleName;
                if(MasterData.PictlogicaData[plate.PictId].GilNum > 0){
                    tempElementNum = MenuCommon.PlateDataDict[plate.DispId].IsPerfect ? tempMaster.PerfectGilNum : tempMaster.GilNum;
                }
                else{
                    tempElementNum = MenuCommon.PlateDataDict[plate.DispId].IsPerfect ? tempMaster.PerfectElementNum : tempMaster.ElementNum;
                }
                tempClearElementAnime1.spriteName = eleName;
                tempClearElementAnime2.gameObject.SetActive(false);
                tempNumberLabel.text = "+" + tempElementNum.ToString();
                tempNumberLabel2.gameObject.SetActive(false);
            }
        }

        // プレートスクリプト
        item.GetComponent<PictItemTap>().Plate = MenuCommon.PlateDataDict[plate.DispId];
        if (MenuCommon.PlateDataDict[plate.DispId].IsClear) {
            // Cleared plates with a reward to take stop dragging and button messages and are
            // marked IsManagedTarget; all others are not marked.
            if (isTradeAble) {
                item.GetComponent<UIDragPanelContents>().enabled = false;
                item.GetComponent<PictItemTap>().IsManagedTarget = true;
                item.GetComponent<UIButtonMessage>().enabled = false;
            }
            else {
                item.GetComponent<PictItemTap>().IsManagedTarget = false;
            }
        }
        else {
            item.GetComponent<PictItemTap>().IsManagedTarget = false;
        }

        // 背景の色を変更(クリア後)
        if (MenuCommon.PlateDataDict[plate.DispId].IsClear) {
            item.transform.Find("PictClearIcon").gameObject.SetActive(true);
            if (MenuCommon.PlateDataDict[plate.DispId].IsPerfect) {
                item.transform.Find("PictClearIcon").GetComponent<UISprite>().spriteName = "Menu_GoldClear_0";
            }
            else {
                item.transform.Find("PictClearIcon").GetComponent<UISprite>().spriteName = "Menu_SilverClear_0";
            }
            item.transform.Find("New").gameObject.SetActive(false);
            tempSpriteCharacter.color = new Color(1f, 1f, 1f, 0.78431374f);
            item.transform.Find("Pictlogica_Close").gameObject.SetActive(false);
            item.transform.Find("Plate_Window").gameObject.SetActive(true);
        }
        else {
            item.transform.Find("PictClearIcon").gameObject.SetActive(false);
            item.transform.Find("New").gameObject.SetActive(true);
            tempSpriteCharacter.color = new Color(0.36862746f,0.7137255f,1,1.0f);
            item.transform.Find("Pictlogica_Close").gameObject.SetActive(true);
            item.transform.Find("Plate_Window").gameObject.SetActive(false);
        }

        //最後にactiveをtrueしないといじれないので最後まで待つ.
        item.SetActive(true);
        // The effect clone stays inactive.
        effect_item.SetActive(false);
        pictItemTemplate.SetActive(false);
        effectItemTemplate.SetActive(false);

        // Turns collect-all back on as soon as one plate has a reward to take.
        if (MenuCommon.PlateDataDict[plate.DispId].IsClear && isTradeAble) {
            MainMenuScript.setCollectAllButtonEnable(isTradeAble);
        }
        // Returned so loadPictItem can register the first and last plates in disableExceptObject.
        return item;
    }

    //プレイ処理、まずは通信.
    private void playPictlogica() {
        // Ignores taps while a check is already pending.
        if (!mIsBtnInput) return;
        SoundDrv.PlaySe("se1001");

        mIsApiActive = true;
        mIsBtnInput = false;
        // 不正チェック通信中はメニュー押下を出来ないように.
        GameObject apiObj = new GameObject("pict_apiobj");
        // Each tap creates a new object carrying the check; its result comes back through the
        // static errorCode that Update polls.
        pictCheck = apiObj.AddComponent<Pictlogica_check>();
        pictCheck.startFetch();

        // Masks menu input until the result is handled.
        MainMenuScript.dispMenuInputMask();
    }

    //詳細モードを閉じる.
    public void closeWindow() {
        // Closing is also blocked while a check is pending.
        if (!mIsBtnInput) return;
        SoundDrv.PlaySe("se1002");
        MainMenuScript.closeMenuWindowDetail();
    }
}
