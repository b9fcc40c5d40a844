/*
 * Runs the plate-get screen shown after a puzzle clear or a moogle, gil or nut reward. Awake fills
 * the plate window from Plate_get, shows the moogle only in the two moogle-slot modes, and picks a
 * plate surface by mode and PictResData.plateColor before resetting that color to 0. Update
 * retries the character texture from AssetLoader each frame until it arrives. Alongside that, it
 * waits for the white overlay to reach full alpha before showing the window and calling SetStart.
 * OnOk runs once and clears the deployed menu objects, passing clearWait by name; clearWait
 * restores the menu BGM and, at one tutorial step, opens the quest menu.
 */
using UnityEngine;
using System;

/// <summary>
/// パズルクリア時のメニュー制御クラス
/// </summary>
public class MenuPlateGetMain : MonoBehaviour {
	#region 定数・列挙体定義
	/// <summary>
	/// メインステート
	/// </summary>
	public enum ePlateStat {
		effect = 0,		// エフェクト
		windowSel,		// プレート選択
		max,
	};


    /// <summary>
    /// These values are compared against the int MenuCommon.PlateMode, so the stored ints must
    /// match these members. none is -1 and self is 0.
    /// </summary>
    public enum ePlateMode
    {
        none = -1,
        self = 0,     // パズルクリア
        moogle,       // モグルスロット
        mog_secret,   // モグルスロット(シークレット)
        gil,          // ギルチャンス
        mog_nut,      // モグのクルクル
        max
    }
	#endregion // 定数・列挙体定義

	#region　メソッド・プロパティ宣言
	void Awake(){
		mStat = ePlateStat.effect;
        // プレート情報表示
        gobjPlateWindow.GetComponent<MenuPlateWindow>().Initialize( Plate_get.weaponID, Plate_get.getCharData );
        gobjWindowRoot.SetActive( false );
        // Update polls AssetLoader each frame while this flag is set.
        mIsLoadTex = true;

        // Only moogle and mog_secret show the moogle; every other mode hides it.
        if( MenuCommon.PlateMode != (int)MenuPlateGetMain.ePlateMode.moogle &&  MenuCommon.PlateMode != (int)MenuPlateGetMain.ePlateMode.mog_secret ){
            // モグル非表示
            gobjMoogle.SetActive( false );
        }else{
            // モグル表示
            gobjMoogle.SetActive( true );
        }
        // Every moogle button gets the base material on this screen. Each entry must carry a
        // MeshRenderer.
        for( int i = 0; i < gobjChangeMoogle.Length; i++ ) {
            gobjChangeMoogle[i].GetComponent<MeshRenderer>().material = matBaseMoogle;
        }

        Utility.Log( "Color : " + PictResData.plateColor );
        // モグル回転
        if( MenuCommon.PlateMode == (int)MenuPlateGetMain.ePlateMode.mog_secret || MenuCommon.PlateMode == (int)MenuPlateGetMain.ePlateMode.mog_nut ){
            ChangeMaterial( 3 );
        }else if( PictResData.plateColor == 1 ){
            ChangeMaterial( 1 );
        }else if( PictResData.plateColor == 2 ){
            ChangeMaterial( 2 );
        }else if(PictResData.plateColor == 3 ){
            ChangeMaterial( 4 );
        }else if(PictResData.plateColor == 4 ){
            ChangeMaterial( 5 );
        }else{
            ChangeMaterial( 0 );
        }
        // The color is reset to 0 after use. The chain controller writes it again in
        // SetCharaResult before each result window.
        PictResData.plateColor = 0;

		SoundDrv.PlayBgm( "plusp_bgm028" );
        SoundDrv.PlaySe("se1027");
    }

	void Update() {
        // 画像をあとから反映
        if (mIsLoadTex == true)
        {
            // The character id is read on every attempt, so the texture loaded is the one for
            // whatever PictResData holds when the load finally succeeds.
            int charaId = PictResData.mondaiData.grpId;
            // キャラデータセット
            Texture2D loadTexture = AssetLoader.GetCharaTexture(charaId);
            if (loadTexture != null)
            {
                var ren = gobjChara.GetComponent<MeshRenderer>();
                // sharedMaterial changes the material shared by every renderer that uses it, not a
                // per-renderer instance.
                ren.sharedMaterial.mainTexture = loadTexture;
                mIsLoadTex = false;
            }
        }

        switch (mStat) {
		case ePlateStat.effect :
			float whiteAlpha = meshWhite.materials[0].color.a;
			// The window appears and SetStart runs only on the first frame where materials[0]
			// alpha reaches 1.
			if(whiteAlpha >=1)
            {
                mStat = ePlateStat.windowSel;
                gobjWindowRoot.SetActive(true);
                gobjPlateWindow.GetComponent<MenuPlateWindow>().SetStart();
            }
			break;
		case ePlateStat.windowSel :
			break;
		}
		
	}
  
    /// <summary>
    /// OK終了処理
    /// </summary>
    void OnOk()
    {
        //OK処理を1回のみに
        if( mOkFlag == false )
        {
            // The flag is set before anything else, so repeated OK presses clear the menu only
            // once.
            mOkFlag = true;
            if ( MainMenuScript.IsTutorial == false){
                // The plate list is flagged for reload only outside the tutorial.
                Menu_NewPlate.NewPlate.reloadPlate = true;
            }
            // clearWait is passed as a string, so it must keep matching the method name below. A
            // rename would not be caught at compile time.
            DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject( gameObject, "clearWait" );
        }
    }

    // シーン終了
    void clearWait()
    {
        MenuCommon.PlayMenuBgm();

        // Only when the tutorial is active and at the ETutorial2 コアラ召喚 step does closing this
        // screen load Menu_Quest as the body menu. It then restarts the tutorial at the current
        // progress.
        if(MainMenuScript.IsTutorial && MenuCommon.Tutorial2.Progress == (int)MenuCommon.ETutorial2.コアラ召喚){
            MainMenuScript.changeBodyMenu( "Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "genMapItem", null, true, true, false, false);
            //基底メニューとしてクエスト画面を読む
            //チュートリアルの進行を設定
            TutorialCommon.SetStart(MenuCommon.Tutorial2.Progress);
        }
    }

    // マテリアルを変更
    void ChangeMaterial( int color )
    {
        // プレート面用
        Texture planeTex = changeTex[ color ];
        // changeTex is indexed directly, so it needs at least six entries for Awake's indexes 0–5,
        // and an out-of-range color throws. Direct children without a MeshRenderer are skipped.
        foreach( GameObject obj in gobjChangeMaterialParent ){
            foreach( Transform childTran in obj.transform ) {
                MeshRenderer mesh = childTran.gameObject.GetComponent<MeshRenderer>();
                if( mesh == null ){
                    continue;
                }
                mesh.material.mainTexture = planeTex;
            }
        }
        // 波テクスチャ
        // レア色指定
        Texture texRareWave = changWaveTex00;
        // changWaveTex00 is only the starting value. Color 1 picks changWaveTex01, and every other
        // color, including 0, picks changWaveTex02.
        if ( color == 1 ){
            texRareWave = changWaveTex01;
        }else{
            texRareWave = changWaveTex02;
        }
        
        foreach (GameObject obj in gobjChangeMaterialWave){
            foreach (Transform childTran in obj.transform) {
                MeshRenderer mesh = childTran.gameObject.GetComponent<MeshRenderer>();
                if (mesh == null) {
                    continue;
                }
                mesh.material.mainTexture = texRareWave;
            }
        }
    }
	#endregion // メソッド・プロパティ宣言


	#region　フィールド・インスペクタ変数宣言
	// エフェクト格納用
    public GameObject gobjEffect;
    public GameObject gobjWindowRoot;
    public GameObject gobjPlateWindow;
    public GameObject gobjMoogle;
    public MeshRenderer	meshWhite;
    public GameObject gobjChara;

    // プレート
    public GameObject gobjPlate;

    // プレート表面
    public GameObject[] gobjChangeMaterialParent;
    /// <summary>
    /// Surface textures indexed by the value ChangeMaterial receives, which Awake keeps in the
    /// range 0–5.
    /// </summary>
    public Texture[] changeTex;

    // プレート波
    public GameObject[] gobjChangeMaterialWave;
    public Texture changWaveTex00;
    public Texture changWaveTex01;
    public Texture changWaveTex02;

    // モグボタン関連
    public GameObject[] gobjChangeMoogle;
    public Material matBaseMoogle;

    ePlateStat mStat;
    bool mOkFlag;
    /// <summary>
    /// Stays true until Update has applied a loaded character texture.
    /// </summary>
    bool mIsLoadTex;
	#endregion // フィールド・インスペクタ変数宣言
}
