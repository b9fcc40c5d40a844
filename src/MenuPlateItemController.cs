/*
 * Sequences the chain result screen as a per-frame state machine. After a one-second wait it asks
 * every plate to load its character texture, waits until all report done, and then reveals plates
 * one at a time through SetPanel. A new character, or the last plate of a normal chain, pauses the
 * reveal to open the character result window, and OnOk resumes it. Once every plate is placed, the
 * button, text and plate icons appear. In endWait, a plate tap reopens its result, and OnMemoriaOk
 * either shows pending plate bonuses through pushConfirmButton or clears the menu, passing
 * clearWait by name.
 */
using UnityEngine;
using System;

/// <summary>
/// 連鎖リザルトのコントローラー
/// </summary>
public class MenuPlateItemController : MonoBehaviour {
    public enum eMainStat{
        startWait = 0,
        loadMaterial,
        panelSet,
        nextResult,
        newResult,
        endWait,
        getBonus,
        sceneEnd,
        btnWait,

        
        max
    }
    public GameObject[] gobjPlateList;
    public GameObject gobjCharaResult;
    public GameObject gobjText;
    public GameObject gobjBtn;
    public GameObject gobjBgColor;
    public GameObject gobjItemGetWindow;
    public GameObject gobjAdvMogItemWindow;

    /// <summary>
    /// Shared timer in 60ths of a second (Time.deltaTime * 60). It counts up in startWait and
    /// nextResult and counts down in panelSet.
    /// </summary>
    float mTimeCnt;
    /// <summary>
    /// Index of the next plate to reveal. It equals gobjPlateList.Length once all plates are
    /// placed.
    /// </summary>
    int mPanelSetNum;
    /// <summary>
    /// Wait lengths in 60ths of a second: 25 between plates, 150 after the second-to-last plate of
    /// a normal chain, and 35 before a result window opens.
    /// </summary>
    const int c_NormalWait = 25;
    const int c_LastWait = 150;
    const int c_PanelSetWait = 35;
    /// <summary>
    /// Frames, decremented once per Update, during which Escape is ignored in endWait.
    /// </summary>
    float mBackKeyWait;
    bool mIsEnd;
    /// <summary>
    /// Index of the next entry of MenuCommon.addPlateBonus to show.
    /// </summary>
    int mBonusCnt;
    eMainStat mMainStat;

    // Use this for initialization
    void Start () {
        mPanelSetNum = 0;
        mTimeCnt = 0;
        mMainStat = eMainStat.startWait;
        gobjText.SetActive( false );
        gobjBtn.SetActive( false );
        mIsEnd = false;

        // Both bonus windows are optional. When assigned, they are initialized empty and hidden
        // until pushConfirmButton fills one.
        if (gobjItemGetWindow != null)
        {
            gobjItemGetWindow.GetComponent<QuestClearQuestItemWindow>().Initialize(null, null, false);
            gobjItemGetWindow.SetActive(false);
        }

        if (gobjAdvMogItemWindow != null)
        {
            gobjAdvMogItemWindow.GetComponent<MenuPlateAdvMogItemWindow>().Initialize();
            gobjAdvMogItemWindow.SetActive(false);
        }
    }
    public void BgInitialize(){
        // 背景設定
        gobjBgColor.SetActive( true );
        gobjBgColor.GetComponentInChildren<Script_SpriteStudio_Root>().FlagHideForce = false;
        // Gil chains play background animation 0, and all other chains play 1.
        if( Plate_chain.mIsGilChain == true ){
            gobjBgColor.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay( 0, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE );
        }else{
            gobjBgColor.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay( 1, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE );
        }
    }
    
    // Update is called once per frame
    void Update () {
        switch( mMainStat ){
            case eMainStat.startWait: // 待ち時間
                mTimeCnt += Time.deltaTime * 60;
                // For example, at 60 fps each frame adds 1, so the wait ends after 61 frames, just
                // over one second.
                if( mTimeCnt > 1.0f * 60){
                    mTimeCnt = 0;
                    // chainData needs at least as many entries as gobjPlateList, and each listId
                    // indexes MasterData.UnitCharacterData.
                    for( int i = 0; i < gobjPlateList.Length; i++ ){
                        var char_data =  MasterData.UnitCharacterData[ Plate_chain.chainData[i].listId ];
                        // テクスチャマテリアルのロード
                        gobjPlateList[i].GetComponent<MenuPlateItem>().LoadMaterial( char_data.Gid );
                    }
                    // mTimeCnt was just reset to 0, so panelSet reveals the first plate
                    // immediately.
                    mMainStat = eMainStat.loadMaterial;
                }
                break;
            case eMainStat.loadMaterial:
                // テクスチャマテリアルと待ち
                for( int i = 0; i < gobjPlateList.Length; i++ ){
                    // return leaves Update for this frame, so the state stays loadMaterial until
                    // every plate has its texture.
                    if( gobjPlateList[i].GetComponent<MenuPlateItem>().IsLoadEnd() == false ){
                        return;
                    }
                }
                // テクスチャマテリアル
                mMainStat = eMainStat.panelSet;
                break;
            case eMainStat.panelSet: // プレート登場
                if( mTimeCnt <= 0 ){
                    SetPanel();
                }else{
                    mTimeCnt -= Time.deltaTime * 60;
                }
                break;
            case eMainStat.nextResult:
                // アニメ中の場合は次チェック
                if( gobjPlateList[ mPanelSetNum ].GetComponent<MenuPlateItem>().IsAnimEnd() == true ){
                    mTimeCnt += Time.deltaTime * 60;
                    if( mTimeCnt > c_PanelSetWait ){
                        mTimeCnt = 0;
                        SetCharaResult( mPanelSetNum, true );
                        mPanelSetNum++;
                        mMainStat = eMainStat.newResult;
                    }
                }
                break;
            // Stays idle until OnOk from the result window sends the flow back to panelSet.
            case eMainStat.newResult: // モグル枠へ
                break;
            case eMainStat.btnWait:
                // ボタン待ち
                if( gobjPlateList[ mPanelSetNum - 1 ].GetComponent<MenuPlateItem>().IsAnimEnd() == true ){
                    gobjBtn.SetActive( true );
                    for( int i = 0; i < gobjPlateList.Length; i++ ){
                        gobjPlateList[i].GetComponent<MenuPlateItem>().SetIcon();
                    }
                    gobjText.SetActive( true );
                    mMainStat = eMainStat.endWait;
                }
                break;
            case eMainStat.endWait: // 選択
                // Escape is accepted only after mBackKeyWait frames have passed.
                if( mBackKeyWait > 0 ){
                    mBackKeyWait--;
                }else if( Input.GetKeyDown( KeyCode.Escape ) ) { OnMemoriaOk(); } // back With 3dsRemote
                break;
            case eMainStat.getBonus:
                break;
            case eMainStat.sceneEnd:
                break;
        }
    }

    // キャラリザルトのスタート
    void SetCharaResult( int id, bool isAnim ){
        // grpId first takes the chain entry id and is overwritten with the unit's Gid a few lines
        // below.
        PictResData.mondaiData.grpId = Plate_chain.chainData[ id ].id;
        // プレートの色
        PictResData.plateColor = Plate_chain.chainData[ id ].color;
        PictResData.mondaiData.listId = Plate_chain.chainData[ id ].listId;
        var char_data =  MasterData.UnitCharacterData[ PictResData.mondaiData.listId ];
        PictResData.mondaiData.grpId = char_data.Gid;
        PictResData.isNew = Plate_chain.chainData[ id ].isNew;
        gobjCharaResult.SetActive( true );
        // isAnim is true during the reveal and false for replays from OnPanelTouch.
        gobjCharaResult.GetComponent<MenuPlateWindow>().Initialize( Plate_chain.chainData[id].weaponId, Plate_chain.chainData[id].getChatData );
        gobjCharaResult.GetComponent<MenuPlateWindow>().InitializeTest( isAnim, PictResData.isNew );
        // 次のパネルチェック
        mMainStat = eMainStat.newResult;
    }
    // プレートの登場
    void SetPanel(){
        var char_data = MasterData.UnitCharacterData[ Plate_chain.chainData[mPanelSetNum].listId ];
        // 敵のid
        int charaId = char_data.Gid;
        // プレートの色
        int color   = Plate_chain.chainData[ mPanelSetNum ].color;
        // プレートのレア数
        int rare    = Plate_chain.chainData[ mPanelSetNum ].rare;        
        bool isNew  = Plate_chain.chainData[ mPanelSetNum ].isNew;
        // 表示
        gobjPlateList[ mPanelSetNum ].GetComponent<MenuPlateItem>().Initialize( mPanelSetNum, charaId, color, isNew, char_data );

        // Normal gap before the next plate. The second-to-last plate of a normal chain gets 150
        // instead; with 10 plates, index 8 waits 150 before index 9 appears.
        mTimeCnt = c_NormalWait;
        //最後
        if ( mPanelSetNum == gobjPlateList.Length - 2 && Plate_chain.mIsGilChain == false && Plate_chain.mIsGoldAll == false && Plate_chain.mIsNewGoldAll == false)
        {
            mTimeCnt = c_LastWait;
        }
        // A new character, or the final plate of a normal chain, pauses the reveal, and nextResult
        // then shows its result and advances the index. Other plates advance at once, and passing
        // the end moves to btnWait.
        if ( isNew == true || (mPanelSetNum == gobjPlateList.Length - 1  &&   // 最後のパネル
                Plate_chain.mIsGilChain == false && Plate_chain.mIsGoldAll == false && Plate_chain.mIsNewGoldAll == false))
        {
            // 新規キャラの場合は即表示
            mTimeCnt = 0;
            mMainStat = eMainStat.nextResult;
        }
        else
        {
            mPanelSetNum++;
            if ( mPanelSetNum >= gobjPlateList.Length )
            {
                mMainStat = eMainStat.btnWait;
            }
        }
    }
    // キャラリザルト終了
    void OnOk(){
        // Closing a result resumes revealing after a 25-count gap. When every plate is already
        // placed, it instead goes to endWait with a 60-frame Escape delay and shows the icons.
        gobjCharaResult.SetActive( false );
        mMainStat = eMainStat.panelSet;
        // 最後のキャラ
        if( mPanelSetNum >= gobjPlateList.Length ){
            // 自動戻り時間
            mBackKeyWait = 60;
            gobjText.SetActive( true );
            gobjBtn.SetActive( true );
            mMainStat = eMainStat.endWait;
            for( int i = 0; i < gobjPlateList.Length; i++ ){
                gobjPlateList[i].GetComponent<MenuPlateItem>().SetIcon();
            }
        }
        mTimeCnt = c_NormalWait;
    }
    // メモリア画面に戻る
    void OnMemoriaOk(){
        // mIsEnd, together with the disabled button, makes this body run once.
        if( mIsEnd == true )
        {
            return;
        }

        mIsEnd = true;
        gobjBtn.GetComponentInChildren<UIButton>().isEnabled = false;

        // If either bonus window is assigned, the flow goes through pushConfirmButton, which ends
        // the scene itself when no bonus remains.
        if (gobjItemGetWindow != null)
        {
            pushConfirmButton();
        }
        else if(gobjAdvMogItemWindow != null)
        {
            pushConfirmButton();
        }
        else
        {
            // 終了
            mMainStat = eMainStat.sceneEnd;
            SoundDrv.PlaySe("se1001");
            //次回リロードフラグ
            Menu_NewPlate.NewPlate.reloadPlate = true;
            // clearWait is passed as a string and must keep matching the method name.
            DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(gameObject, "clearWait");
        }
    }
    // シーン終了
    void clearWait()
    {
        MenuCommon.PlayMenuBgm();
    }
    /// <summary>
    /// パネルにタッチ
    /// </summary>
    void OnPanelTouch( int id )
    {
        if( mMainStat == eMainStat.endWait ){
            // Replays open without animation. mPanelSetNum is already past the end, so the
            // window's OnOk returns the flow to endWait.
            SetCharaResult( id, false );
        }
    }
    void pushConfirmButton()
    {
        // Each call shows the bonus at mBonusCnt and advances the index. Once all are shown, the
        // next call ends the scene, and with an empty list the first call ends it.
        if (MenuCommon.addPlateBonus.Count > mBonusCnt)
        {
            // questData is created with QuestData(1) if it is absent before a bonus window is
            // filled.
            if (GameResData.questData == null)
            {
                GameResData.questData = new GameResData.QuestData(1);
            }
            // Non-Adv bonuses go to the item window with type, id and amount. Adv bonuses go to
            // the adv moogle window with type and id only, and the matching window must be
            // assigned.
            if (MenuCommon.addPlateBonus[mBonusCnt].IsAdv == false)
            {
                gobjItemGetWindow.GetComponent<QuestClearQuestItemWindow>().Set(
                    (int)MenuCommon.addPlateBonus[mBonusCnt].Type, MenuCommon.addPlateBonus[mBonusCnt].Id, MenuCommon.addPlateBonus[mBonusCnt].Amount, false
                    );
                mMainStat = eMainStat.getBonus;
                SoundDrv.PlaySe("se1001");
            }
            else
            {
                gobjAdvMogItemWindow.GetComponent<MenuPlateAdvMogItemWindow>().Set(
                    (int)MenuCommon.addPlateBonus[mBonusCnt].Type, MenuCommon.addPlateBonus[mBonusCnt].Id
                    );
                mMainStat = eMainStat.getBonus;
                SoundDrv.PlaySe("se1001");
            }
            mBonusCnt++;
        }
        else
        {
            //その他報酬がなくてここに来た場合
            mMainStat = eMainStat.sceneEnd;
            SoundDrv.PlaySe("se1001");
            //次回リロードフラグ
            Menu_NewPlate.NewPlate.reloadPlate = true;
            DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(gameObject, "clearWait");
        }
    }
}
