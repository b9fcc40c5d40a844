/*
 * Shows the plate-get effect and then the result window. Awake hides the window and fills it from
 * PictResData.mondaiData. Update polls the alpha of the white overlay's material, and once it
 * reaches 1 it switches state and shows the window a single time. OnSelf and OnMoogle both
 * re-enable the menus and reload the same scene; they differ only in the isMoogle flag they leave
 * set.
 */
using UnityEngine;

//-------------------------------------
public class PlateGetMain : MonoBehaviour
{
//---------------------------
// パブリック変数
//---------------------------
	
	public GameObject gobjEffect;				//エフェクト
	public GameObject gobjWindowRoot;			//結果表示ウインドウ
	public MeshRenderer meshWhite;				//エフェクト用板ポリ

	//結果ウインドウ内
	public UISprite plateWindowCharacter;		//プレートモンスイメージ
	public UILabel plateWindowRarityType;		//第◯弾
	public UILabel plateWindowRarity;			//レアリティ

//---------------------------
// 列挙型
//---------------------------
//状態
	public enum ePlateStat
	{
		effect,				//エフェクト中
		windowSel,			//結果ウインドウ
		
		max
	};

//---------------------------
//プライベート変数
//---------------------------
	private ePlateStat mStat;
	
//-------------------------------------
// Use this for initialization
	void Awake ()
	{
		gobjWindowRoot.SetActive(false);

		mStat = ePlateStat.effect;
		
		//ウインドウ内容設定
		int charaId = PictResData.mondaiData.grpId;

		// A grpId of 7 gives the sprite name "Menu_Job_007_0"; the id is zero-padded to three
		// digits.
		string imgName = "Menu_Job_" + charaId.ToString("000") + "_0";
		plateWindowCharacter.spriteName = imgName;

		int rarity = PictResData.mondaiData.rarity;
		// The rarity is used directly as an index into both tables, so it must be within their
		// range.
		plateWindowRarityType.text = Define.RarityStrName[rarity];
		plateWindowRarity.text = "( " + Define.RarityStr[rarity] +" )";
		
	}
	
//-------------------------------------
// Update is called once per frame
	void Update ()
	{
		switch(mStat)
		{
		case ePlateStat.effect:		//エフェクトの間
			
			// The alpha is expected to be driven by something outside this script; this code only
			// reads it.
			float alpha = meshWhite.materials[0].color.a;
			if (alpha >= 1.0f) {
								

				//白背景の表示終了=ウインドウ選択へ
				mStat = ePlateStat.windowSel;
				gobjWindowRoot.SetActive(true);
			}
			
			break;
			
		// Nothing more happens in this state; the window's buttons lead to OnSelf or OnMoogle.
		case ePlateStat.windowSel:	//結果ウインドウ
			
			break;
		}
	}
	
	
	//下の階へ進む(ステータス戻る)
	private void OnSelf ()
	{
Utility.Log("OnSelf");						
		MainMenuScript.setAllMenuActive(true);
		DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Prs_PicrossMain");
		// This is the only difference from OnMoogle: the flag is cleared here and set there.
		PictResData.mondaiData.isMoogle = false;
		
	}
	
	//同階段でモーグリショップへ進む
	private void OnMoogle ()
	{
Utility.Log ("OnMoogle");
		//下に戻って、次の対象シーンへ進む
		
		MainMenuScript.setAllMenuActive(true);
		DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Prs_PicrossMain");
		PictResData.mondaiData.isMoogle = true;
		
	}
	
	

}
