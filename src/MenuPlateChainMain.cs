/*
 * Drives the chain-list plate screen. Awake picks plate surface and wave textures by whether the
 * chain is a gil chain, and it swaps the moogle button material for endless or reAdv modes unless
 * a gold-all flag is set. It also textures the first ten plates from the colors in
 * Plate_chain.chainData. Update waits in the effect state until the white overlay's first material
 * is fully opaque, then shows the window root and calls MenuPlateItemController.BgInitialize. OnOk
 * forwards a single OK to gobjMsgObject and flags the plate list for reload.
 */
using UnityEngine;


/// <summary>
/// 連鎖一覧に飛んだ時のメニュー制御クラス
/// </summary>
public class MenuPlateChainMain : MonoBehaviour {
	#region 定数・列挙体定義
	/// <summary>
	/// メインステート
	/// </summary>
	public enum ePlateStat {
		effect = 0,		// エフェクト
        windowSel,      // プレート選択
		max,
	};
	#endregion // 定数・列挙体定義

	#region　メソッド・プロパティ宣言
	void Awake(){
        mStat = ePlateStat.effect;
        // A gil chain hides the moogle set and uses surface color 0. Any other chain shows it and
        // uses color 3, which ChangeMaterial maps to changeTex03 and changWaveTex02.
        if ( Plate_chain.mIsGilChain )
        {
            gobjMoogleSet.SetActive(false);
            ChangeMaterial(0);
        }
        else
        {
            gobjMoogleSet.SetActive(true);
            ChangeMaterial(3);
        }


        // 表示テストで変更
        PictResData.plateColor = 0;

        // The endless-only moogle material is used when isEndless or reAdvMode is set and neither
        // gold-all flag is. Every other case gets matBaseMoogle. Each gobjChangeMoogle entry must
        // carry a MeshRenderer, since the result is used without a null check.
        if ((  Menu_NewPlate.NewPlate.DispEvent.isEndless && !Plate_chain.mIsGoldAll && !Plate_chain.mIsNewGoldAll  ) ||
            (Menu_NewPlate.NewPlate.DispEvent.reAdvMode && !Plate_chain.mIsGoldAll && !Plate_chain.mIsNewGoldAll))
        {
            // エンドレス専用モグルに変更
            for (int i = 0; i < gobjChangeMoogle.Length; i++)
            {
                gobjChangeMoogle[i].GetComponent<MeshRenderer>().material = matChangeMoogle;
            }
        }
        else
        { 
            // Baseモグル
            for (int i = 0; i < gobjChangeMoogle.Length; i++)
            {
                gobjChangeMoogle[i].GetComponent<MeshRenderer>().material = matBaseMoogle;
            }
        }

        // Exactly ten plates are textured, so gobjPlate and Plate_chain.chainData each need at
        // least ten entries. Plates without a MeshRenderer are skipped.
        for (int i = 0; i < 10; i++)
        {
            MeshRenderer mesh = gobjPlate[i].GetComponent<MeshRenderer>();
            if (mesh == null)
            {
                continue;
            }

            // Chain colors map as 0→changeTex00, 1→changeTex01, 2→changeTex02, 3→changeTex04 and
            // 4→changeTex05. Any other value leaves the plate's texture as it was, and
            // mesh.material gives each renderer its own material instance.
            if (Plate_chain.chainData[i].color == 0)
            {
                mesh.material.mainTexture = changeTex00;
            }
            if (Plate_chain.chainData[i].color == 1)
            {
                mesh.material.mainTexture = changeTex01;
            }
            if (Plate_chain.chainData[i].color == 2)
            {
                mesh.material.mainTexture = changeTex02;
            }
            if (Plate_chain.chainData[i].color == 3)
            {
                mesh.material.mainTexture = changeTex04;
            }
            if (Plate_chain.chainData[i].color == 4)
            {
                mesh.material.mainTexture = changeTex05;
            }
        }

		// Sound starts only after all textures are set. The window root stays hidden until Update
		// sees the overlay fully opaque.
		SoundDrv.PlayBgm( "plusp_bgm028" );
        SoundDrv.PlaySe("se1044_1");
        gobjWindowRoot.SetActive( false );
    }

	void Update() {
		switch( mStat ) {
		case ePlateStat.effect :
			// Only materials[0] of meshWhite is read, and any alpha below 1 keeps the screen in
			// effect. If the overlay never reaches 1, the window never opens.
			float whiteAlpha = meshWhite.materials[0].color.a;
			if(whiteAlpha >=1)
            {
                mStat = ePlateStat.windowSel;
                gobjWindowRoot.SetActive(true);
                // BgInitialize is called once, on the same frame the window root is activated.
                gobjMenuPlateController.GetComponent<MenuPlateItemController>().BgInitialize();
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
        // 1回のみ
        if (mOkFlag == false)
        {
            // The flag is set first, so later OnOk calls do nothing and the message and reload
            // flag go out once per component.
            mOkFlag = true;
            // SendMessage calls an OnResultOk method on the components of gobjMsgObject. By
            // default Unity logs an error when no receiver exists.
            gobjMsgObject.SendMessage("OnResultOk");
            Menu_NewPlate.NewPlate.reloadPlate = true;
        }
    }

    // シーン終了
    void clearWait()
    {
       // Switches the music back to the menu BGM through MenuCommon.
       MenuCommon.PlayMenuBgm();
    }

    // マテリアルを変更
    void ChangeMaterial(int color)
    {
        // レア色指定
        Texture texRare = changeTex01;
        // Surface choice is 0→changeTex00, 2→changeTex02 and 3→changeTex03, and every other value,
        // 1 included, keeps changeTex01. For example, ChangeMaterial(3) gives changeTex03.
        if (color == 0)
        {
            texRare = changeTex00;
        }
        else if (color == 2)
        {
            texRare = changeTex02;
        }
        else if (color == 3)
        {
            texRare = changeTex03;
        }
        
        // Only direct children of each parent are visited, not deeper descendants. Children
        // without a MeshRenderer are skipped.
        foreach (GameObject obj in gobjChangeMaterialParent)
        {
            foreach (Transform childTran in obj.transform)
            {
                MeshRenderer mesh = childTran.gameObject.GetComponent<MeshRenderer>();
                if (mesh == null)
                {
                    continue;
                }
                mesh.material.mainTexture = texRare;
            }
        }
        // 波テクスチャ
        // レア色指定
        Texture texRareWave = changWaveTex01;
        // Wave choice is 0→changWaveTex00, 2 and 3→changWaveTex02, and anything
        // else→changWaveTex01. So Awake's color 3 pairs changeTex03 with changWaveTex02.
        if (color == 0)
        {
            texRareWave = changWaveTex00;
        }
        else if (color == 2)
        {
            texRareWave = changWaveTex02;
        }
        else if (color == 3)
        {
            texRareWave = changWaveTex02;
        }

        foreach (GameObject obj in gobjChangeMaterialWave)
        {
            foreach (Transform childTran in obj.transform)
            {
                MeshRenderer mesh = childTran.gameObject.GetComponent<MeshRenderer>();
                if (mesh == null)
                {
                    continue;
                }
                mesh.material.mainTexture = texRareWave;
            }
        }
    }
	#endregion // メソッド・プロパティ宣言


	#region　フィールド・インスペクタ変数宣言
	// エフェクト格納用
    public GameObject gobjMsgObject;
    public GameObject gobjEffect;
    public GameObject gobjWindowRoot;
    public GameObject gobjPlateWindow;
    public GameObject gobjMoogleSet;
    public GameObject gobjMenuPlateController;
    public MeshRenderer	meshWhite;

    // プレート
    public GameObject[] gobjPlate;

    // プレート表面
    public GameObject[] gobjChangeMaterialParent;
    public Texture changeTex00;
    public Texture changeTex01;
    public Texture changeTex02;
    public Texture changeTex03;
    public Texture changeTex04;
    public Texture changeTex05;

    // プレート波
    public GameObject[] gobjChangeMaterialWave;
    public Texture changWaveTex00;
    public Texture changWaveTex01;
    public Texture changWaveTex02;

    // モグボタン関連
    public GameObject[] gobjChangeMoogle;
    public Material matBaseMoogle;
    public Material matChangeMoogle;

    /// <summary>
    /// Step of the effect-then-window sequence. Awake sets it to effect and Update moves it to
    /// windowSel once.
    /// </summary>
    ePlateStat mStat;
    /// <summary>
    /// Guards OnOk so its effects happen only on the first call.
    /// </summary>
    bool mOkFlag;
	#endregion // フィールド・インスペクタ変数宣言
}
