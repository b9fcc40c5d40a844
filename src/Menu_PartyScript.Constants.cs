/*
 * Holds the party menu's layout constants, shared static state and sort and tab enums, plus a
 * coroutine that prepares and starts the plus-fusion over-limit effect. The coroutine waits for
 * the asset loader, then fills effectTextureList in a fixed order: the fusion target first, then
 * each entry of plusUpOverLimitMat. The slot loop later reads that list with a running index in
 * the same order, so both passes must stay in step. It then builds or reuses the effect object
 * under the window manager, swaps textures, sets isWaitingPlusFusionOverLimitEffect and only then
 * shows the effect.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public partial class Menu_PartyScript : BodyMenuBase
{
	// 定数
	public static readonly Vector3 RecipeItemBasePosition = new Vector3(0, 145, 0);
	public static readonly Vector3 LvUpItemBasePosition = new Vector3(221, 126, 0);
	public static readonly float   RecipeItemSetOffsetHeight = -100f;
	public static readonly Vector3 AlchemyRecipeItemBasePosition = new Vector3(0, 145, 0);
	public static readonly float   AlchemyRecipeItemSetOffsetHeight = -100f;
	public static readonly Vector3 FusionMaterialItemBasePosition = new Vector3(-210, -60, 0);
	/// <summary>
	/// Step between material slots: 105 across and 100 down per row from
	/// FusionMaterialItemBasePosition.
	/// </summary>
	public static readonly Vector3 FusionMaterialItemSetInterval = new Vector3(105, -100, 0);
	public static readonly Vector3 ExAlchemyMaterialItemBasePosition = new Vector3(-210, -150, 0);
	/// <summary>
	/// The five status pages sit 600 apart on x, so page n starts at 600 × (n − 1).
	/// </summary>
	public static readonly Vector3 StatusPage1BasePosition = new Vector3(0, 0, 0);
	public static readonly Vector3 StatusPage2BasePosition = new Vector3(600, 0, 0);
	public static readonly Vector3 StatusPage3BasePosition = new Vector3(1200, 0, 0);
	public static readonly Vector3 StatusPage4BasePosition = new Vector3(1800, 0, 0);
	public static readonly Vector3 StatusPage5BasePosition = new Vector3(2400, 0, 0);
	/// <summary>
	/// Max 0 and Min −600 give a scroll range equal to the 600 spacing between neighbouring status
	/// page positions.
	/// </summary>
	public static readonly float   StatusPageMoveMax = 0;
	public static readonly float   StatusPageMoveMin = -600;
	public static readonly float   StatusPageMoveSpeed = 60;
	public static readonly Vector3 AlchemyErrorTextPosition = new Vector3(-74, 6, -80);
	public static readonly Vector3 ExAlchemyErrorTextPosition = new Vector3(-55, -50, -80);

	// メンバ
	private static List<GameObject> alchemyElementCost = new List<GameObject>();
	
	private static string catalogSortType_TempChara = "";
	private static string catalogSortType_TempItem = "";

	public enum StatusTabType
    {
        /// <summary>
        /// None sits at −1, outside the 0-based run of real tabs, which ends at AllParam = 6.
        /// </summary>
        None = -1,      // 終了
        Status = 0,     // ステータス
        Skill,          // スキル
        Leader,         // リーダースキル
        PremiumSkill,   // プレミアムスキル
        Support,        // サポートスキル
		SupportBook,    // サポートブック
		AllParam,       // 全パラメータ(2ページ)
    }
	
	// カタログの各アイテムタイプのソートタイプ
	private enum CatalogSortType
	{
		Character_Party = 0,
		Character_HP,
		Character_Str,
		Character_Int,
		Character_Agi
		,Character_Luk,
		Character_Lv,

		/// <summary>
		/// Item_Owned restarts the numbering at 0, so the Item_* members share values with the
		/// Character_* ones, e.g. Item_Kind == Character_HP == 1.
		/// </summary>
		Item_Owned = 0,
		Item_Kind,
		Item_Rare,
		Item_RegDate,
		Item_Lv
	}
	
	// チュートリアル指示カーソル表示監視用フラグ
	private static bool tutorialCursorCheckFlag = false;

	// チュートリアル指示カーソル用のガジェット
	private static GameObject tutorialCursorObject = null;
	
	// プラスフュージョン上書き限界突破用エフェクトの上限突破テクスチャ列読み込み
	private IEnumerator loadTexture_PlusFusionOverLimit()
	{
		// アトラスロード終了まで待機
		while(!AssetLoader.IsLoadEnd())
		{
			// Yielding null waits one frame between polls of the loader.
			yield return null;
		}
		
		// Cleared so textures from an earlier run cannot shift the indexes read by the slot loop
		// below.
		effectTextureList.Clear();
		
		Texture2D loadTex;
		// 派生先キャラの読み込み待機
		while(true)
		{
			// Polls once per frame and repeats until a non-null texture comes back.
			loadTex = AssetLoader.GetCharaTexture(FusionTarget.getGid());
			yield return loadTex;
			if(loadTex != null)
				break;
		}
		effectTextureList.Add(loadTex);
		
		// 取り込み対象キャラ
		foreach(u_character cd in plusUpOverLimitMat)
		{
			while(true)
			{
				loadTex = AssetLoader.GetCharaTexture(cd.getGid());
				yield return loadTex;
				if(loadTex != null)
					break;
			}
			effectTextureList.Add(loadTex);
		}
		
		// Reset and hidden before reconfiguring, so the effect only appears at the SetActive(true)
		// further down.
		MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.transform.localPosition = Vector3.zero;
		MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.SetActive(false);

		// Effectの生成
		GameObject effect_root;
		// No child means the effect has not been built yet; later runs find it by the name set
		// here, so the Find and this name must match.
		if(MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.transform.childCount == 0)
		{
			effect_root = (GameObject)GameObject.Instantiate(MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().fusionEffectPrefab);

			effect_root.layer = MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.layer;

			effect_root.transform.parent = MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.transform;
			effect_root.transform.localPosition = new Vector3(0, 0, -1000);
			effect_root.transform.localScale = Vector3.one;
			effect_root.name = "enshutu_fusion";
		}
		else
		{
			effect_root = MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.transform.Find("enshutu_fusion").gameObject;
		}
		
		// エフェクトの再生
		Script_SpriteStudio_Root[] anims = effect_root.GetComponentsInChildren<Script_SpriteStudio_Root>();
		foreach(Script_SpriteStudio_Root anim in anims)
		{
			anim.AnimationPlay();
		}
		
		Script_SpriteStudio_Root mr;
		
		// 共通演出素材の使用テクスチャ差し替え
		mr = effect_root.transform.Find("fusion_BG_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
		if(mr != null)
		{
			// Both shared parts get plusfusionTex, at material index 8 here and 8 * 2 = 16 in the
			// effect part.
			mr.TableMaterial[8].mainTexture = plusfusionTex;
		}
		mr = effect_root.transform.Find("fusion_Effect_Control").GetComponentInChildren<Script_SpriteStudio_Root>();
		if(mr != null)
		{
			mr.TableMaterial[ 8 * 2 ].mainTexture = plusfusionTex;
		}
		
		// キャラ毎の差し替え
		int tex_count = 0;
		// tex_count advances once per texture used, matching the order the list was filled: index
		// 0 is the target, then one per non-null material.
		Texture2D base_tex = effectTextureList[tex_count++];
		
		GameObject base_mat_obj = (GameObject)effect_root.transform.Find("fusion_baseChara_Control").gameObject;
		Script_SpriteStudio_Root base_parts = base_mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
		base_parts.TableMaterial[(0 * 4) + 0].mainTexture = base_tex;
		
		GameObject mat_obj;
		
		// Ten fixed slots; D2 formatting gives names like fusion_sozai01_Control for i = 0 up to
		// fusion_sozai10_Control.
		for(int i = 0; i < 10; i++)
		{
			mat_obj = (GameObject)effect_root.transform.Find(string.Format("fusion_sozai{0:D2}_Control", i + 1)).gameObject;
			// まだ表示できていなければ先に表示させておく
			
			if(plusUpOverLimitMat.Count > i)
			{
				// A null entry or a missing entry hides the slot and does not advance tex_count.
				if(plusUpOverLimitMat[i] != null)
				{
					mat_obj.SetActive(true);
	
					// キャラごとのテクスチャ差し替え
					Texture2D mat_tex = effectTextureList[tex_count++];
					
					Script_SpriteStudio_Root mat_parts = mat_obj.GetComponentInChildren<Script_SpriteStudio_Root>();
					// Each slot has its own material index, e.g. i = 0 gives (0 + 6) × 4 = 24 and
					// i = 9 gives 60.
					mat_parts.TableMaterial[((i + 6) * 4) + 0].mainTexture = mat_tex;
				}
				else
				{
					mat_obj.SetActive(false);
				}
			}
			else
			{
				mat_obj.SetActive(false);
			}
			
			
		}
		
		// Set before the effect becomes active, so anything watching it sees the wait begin with
		// the effect.
		isWaitingPlusFusionOverLimitEffect = true;

		MainMenuScript.mainMenuScript.windowManager.PlusFusionOverLimitEffect.SetActive(true);
		
		SoundDrv.PlaySe("se1041");

		yield break;
	}
	
}
