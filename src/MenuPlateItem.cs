/*
 * Controls one plate of the chain result. Start hides the plate and disables its collider, and it
 * treats a plate with no baseMoogleTex as the last panel, repositioning it and deciding whether
 * its moogle stays visible. The controller first calls LoadMaterial(charaId), which Update retries
 * until AssetLoader returns the texture. Then Initialize picks a plate animation from the color
 * and index, plays sounds and marks the plate active. While active, Update hides the moogle when
 * its animation stops, waits five frames, shows the plate set and clears the active flag when that
 * animation ends, which IsAnimEnd reports. SetIcon then shows the new badge and grade icon and
 * enables touch, after which a tap forwards the plate index to gobjMsgObject.
 */
using UnityEngine;

/// <summary>
/// プレートの連鎖リザルト
/// </summary>
public class MenuPlateItem : MonoBehaviour {
    public GameObject gobjNew;

    public GameObject gobjMoogle;
    public GameObject gobjPlateSet;
    public GameObject gobjRareNum;

    public Material chgMoogleMaterial;
    public Texture baseMoogleTex;
    public Texture chgMoogleTex;
    public Material chgMaterial;
    public GameObject gobjMsgObject;
    
    int mId;
    bool mIsNew;
    /// <summary>
    /// Counts frames before the plate set is shown. Nothing here resets it, so the five-frame delay
    /// applies only to the first activation.
    /// </summary>
    int mUpdateWait;
    int mLoadCharaId;
    /// <summary>
    /// True from Initialize until the plate set animation stops; IsAnimEnd returns its inverse.
    /// </summary>
    bool mIsActive;
    /// <summary>
    /// Set in Start when baseMoogleTex is unassigned, which marks this plate as the last panel.
    /// </summary>
    bool mIsLastPanel;
    /// <summary>
    /// Set by LoadMaterial(int) and cleared once the texture is applied; IsLoadEnd returns its
    /// inverse.
    /// </summary>
    bool mIsLoadMaterial;
    m_unit_character unit_data;

    /// <summary>
    /// Declaration order is the animation index passed to AnimationPlay, so reordering the members
    /// changes which animation plays. For example, cosmos_last is 4 and gold_last is 6.
    /// </summary>
    enum EPlate{
        blue = 0,
        chaos,          // カオス1200
        chaos_last,     // カオス最後
        cosmos,         // コスモス1400
        cosmos_last,    // コスモス最後
        gold,           // ゴールド1800
        gold_last,      // ゴールド最後
        silver,         // シルバー1000
        silver_last     // シルバー最後
    }
    
    // Use this for initialization
    void Start () {
        mIsLastPanel = false;
        gobjNew.SetActive( false );
        gobjPlateSet.SetActive( false );
        gobjRareNum.SetActive( false );
        mIsActive = false;
        // Touch stays disabled until SetIcon enables the collider.
        this.gameObject.GetComponent<BoxCollider>().enabled = false;

        if (baseMoogleTex == null)
        {
            mIsLastPanel = true;
            // The last panel keeps its moogle only when a gold-all flag is set.
            if (Plate_chain.mIsGoldAll == false && Plate_chain.mIsNewGoldAll == false)
            {
                gobjMoogle.SetActive(false);
            }
        }

        gobjMoogle.transform.localPosition = Vector3.zero;

        // 透過最後のプレート
        if ( mIsLastPanel == false )
        {
            if ( Plate_chain.mIsGilChain )
            {
                gobjMoogle.SetActive( false );
            }
        }
        else
        {
            Vector3 pos = this.gameObject.transform.localPosition;
            // Gil and gold-all chains place the last panel at (-185, -270). Other chains center it
            // at (0, 15) and move the collider center and new badge down to match.
            if (Plate_chain.mIsGilChain || Plate_chain.mIsGoldAll || Plate_chain.mIsNewGoldAll)
            {
                //ギルとイベントだけ左ねの
                pos.x = -185;
                pos.y = -270;
            }
            else
            {
                //それ以外は真ん中なの
                pos.x = 0;
                pos.y = 15;
                this.gameObject.GetComponent<BoxCollider>().center = new Vector3(0,  -320, 0);
                gobjNew.transform.localPosition = new Vector3(0, -365, -5);
            }
            this.gameObject.transform.localPosition = pos;
        }
        // Only non-last panels replace the texture of TableMaterial[4]. They use chgMoogleTex when
        // endless or reAdv is set without a gold-all flag, and baseMoogleTex otherwise.
        if( !mIsLastPanel ){
            // モグロード
            Script_SpriteStudio_Root onmogu = gobjMoogle.GetComponentInChildren<Script_SpriteStudio_Root>();
            onmogu.FlagHideForce = false;
            if ((Menu_NewPlate.NewPlate.DispEvent.isEndless && !Plate_chain.mIsGoldAll && !Plate_chain.mIsNewGoldAll) ||
                (Menu_NewPlate.NewPlate.DispEvent.reAdvMode && !Plate_chain.mIsGoldAll && !Plate_chain.mIsNewGoldAll))
            {
                onmogu.TableMaterial[4].mainTexture = chgMoogleTex;
            }
            else
            {
                onmogu.TableMaterial[4].mainTexture = baseMoogleTex;
            }
        }
    }
    public void SetHide(){
        gobjMoogle.GetComponentInChildren<Script_SpriteStudio_Root>().FlagHideForce = true;
    }
    // LoadMaterial()までの後処理
    public void LoadMaterial( int charaId ){
        mLoadCharaId = charaId;
        mIsLoadMaterial = true;
    }
    public bool IsLoadEnd(){
        return !mIsLoadMaterial;
    }
    // Update is called once per frame
    void Update () {
        // While a load is pending, Update does nothing else and retries the private LoadMaterial
        // each frame.
        if( mIsLoadMaterial == true ){
            LoadMaterial();
            return;
        }
        if( mIsActive == false ){
            return;
        }
        // モグバレなら処理終了
        if( gobjMoogle.activeSelf == true && gobjMoogle.GetComponentInChildren<Script_SpriteStudio_Root>().StatusIsPlaying == false ){
            gobjMoogle.SetActive( false );
        }
        // 待ち
        if( mUpdateWait < 5 ){
            // The delay counts frames, not time, so its length depends on frame rate.
            mUpdateWait++;
            return;
        }
        gobjPlateSet.SetActive( true );
        // The plate stays active until its plate set animation stops, and the controller waits on
        // IsAnimEnd for this.
        if( gobjPlateSet.GetComponentInChildren<Script_SpriteStudio_Root>().StatusIsPlaying == false ){
            mIsActive = false;
        }
    }
    void LoadMaterial(){
        Texture2D onmogu_Texture = AssetLoader.GetCharaTexture( mLoadCharaId );
        // A null texture means it is not available yet. The flag stays set and Update retries on
        // the next frame.
        if( onmogu_Texture != null ){
            var onmogu = gobjPlateSet.GetComponentInChildren<Script_SpriteStudio_Root>();
            // マテリアルを差し替え
            var orig_shader = onmogu.TableMaterial[0].shader;
            // A new Material built on slot 0's shader replaces that slot, so the material
            // previously in slot 0 is not modified.
            var mat = new Material( orig_shader );
            mat.mainTexture = onmogu_Texture;
            onmogu.TableMaterial[0] = mat;
            mIsLoadMaterial = false;
        }
    }

    public void Initialize( int id, int charaId, int color, bool isNew, m_unit_character char_data ){
        mId = id;
        mIsNew = isNew;
        unit_data = char_data;

        EPlate plate = EPlate.blue;
        // レアチェック
        if (id == 9 && Plate_chain.mIsGilChain == false && Plate_chain.mIsGoldAll == false && Plate_chain.mIsNewGoldAll == false)
        {
            if (color == 4)
            {
                plate = EPlate.cosmos_last;
            }
            else if (color == 3)
            {
                plate = EPlate.chaos_last;
            }
            else
            {
                plate = EPlate.gold_last;
            }
            // プレート落下音
            SoundDrv.PlaySe("se1044_4");
        }
        else
        {
            // Every other plate maps 4→cosmos, 3→chaos, 2→gold and 1→silver, and anything else
            // becomes blue.
            if (color == 4)
            {
                plate = EPlate.cosmos;
            }
            else if (color == 3)
            {
                plate = EPlate.chaos;
            }
            else if (color == 2)
            {
                plate = EPlate.gold;
            }
            else if (color == 1)
            {
                plate = EPlate.silver;
            }
            else
            {
                plate = EPlate.blue;
            }
        }
        // プレートの色設定
        gobjPlateSet.SetActive( true );
        // A second sound follows. With gobjMoogle assigned, the moogle is hidden and colors 0–1
        // and 2+ get different sounds; without it, the choice depends on the gil chain flag. A
        // rare last plate therefore plays this sound as well as the drop sound.
        gobjPlateSet.GetComponentInChildren<Script_SpriteStudio_Root>().AnimationPlay( ( int )plate, 1 );

        // プレート表示
        if( gobjMoogle != null ){
            // モグル非表示
            gobjMoogle.SetActive( false );
            // SE
            if (color <= 1)
            {
                // ブルーとシルバー
                SoundDrv.PlaySe("se1044_2");
            }
            else
            {
                // ゴールド以上
                SoundDrv.PlaySe("se1044_3");
            }
        }
        else if (Plate_chain.mIsGilChain)
        {
            // ギル
            SoundDrv.PlaySe("se1044_2");
        }
        else
        {
            // 最後のプレート
            SoundDrv.PlaySe("se1044_4");
        }

        // Setting mIsActive starts Update's moogle-hide, wait and animation checks.
        mIsActive = true;
        gobjPlateSet.transform.localPosition = Vector3.zero;
    }

    public void SetIcon(){
        if( mIsNew ){
            gobjNew.SetActive( true );
        }
        gobjRareNum.SetActive( true ); 
        // The sprite name comes from the unit data stored by Initialize, so SetIcon must follow
        // Initialize.
        gobjRareNum.GetComponent<UISprite>().spriteName = MenuCommon.getGradeIconName( unit_data );

        //最後のプレート、イベントモードの場合は位置が違うの
        if (mId == 9)
        {
            Vector3 pos = gobjRareNum.transform.localPosition;
            if (Plate_chain.mIsGilChain || Plate_chain.mIsGoldAll || Plate_chain.mIsNewGoldAll)
            {
                pos.y = 50;
            }
            else
            {
                pos.y = -250;
            }
            gobjRareNum.transform.localPosition = pos;
        }
        
        // Enabling the collider here makes the plate touchable only after its icons are shown.
        SetColliderEnable();
    }

    public bool IsAnimEnd(){
        return ( mIsActive == false );
    }
    public void SetColliderEnable(){
        this.gameObject.GetComponent<BoxCollider>().enabled = true;
    }
    /// <summary>
    /// パネルにタッチ
    /// </summary>
    void OnPanelTouch()
    {
        // SendMessage passes mId to each OnPanelTouch on the components of gobjMsgObject. The
        // controller's OnPanelTouch(int) opens that plate's result only in endWait.
        gobjMsgObject.SendMessage( "OnPanelTouch", mId );
    }

}
