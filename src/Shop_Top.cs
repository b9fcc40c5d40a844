/*
 * Builds the shop's top screen each time it opens. OnStart shows the gem banner and sale limit
 * from Shop_Main's static flags, rebuilds one category button per entry of
 * Shop_Main.scripCategoryData, sets the menu UI and scroll bar, and clears isDragSettingInit.
 * Update then waits until BodyCommonDraggableSetting reports it is initialised and resets the
 * scroll position once. ClickGemShop passes the first tap on to the Shop_Main found on the
 * Menu_Shop ancestor.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shop_Top : MonoBehaviour
{
	
	
	/// <summary>
	/// Blocks repeat gem-shop taps; ClickGemShop sets it and only OnStart clears it.
	/// </summary>
	bool isClick;
	
	/// <summary>
	/// Stays false until Update has done its one-time scroll reset after dragSetting finishes
	/// initialising.
	/// </summary>
	bool isDragSettingInit;	
	BodyCommonDraggableSetting dragSetting;
	
	// ========================================
	// gem関係
	public GameObject goGemBanner;				// ジェムバナーオブジェクト
	public GameObject goSale;					// セール期間
	public UILabel ulSaleLimit;					// セール期間MAX
	// ========================================
	
	public GameObject scripItemTemplate;
	public Transform scripShopParent;

			
	// 起動時処理（Initではなくこっちを使うこと）
	public void OnStart()
	{
		isClick = false;
		
		// gem関係
		this.goGemBanner.SetActive( Shop_Main.isGemOpen );
		if( goGemBanner.activeSelf == true )
		{
			// セール期間
			goSale.SetActive( Shop_Main.isSale );
			if( goSale.activeSelf == true )
			{
				ulSaleLimit.text = Shop_Main.salelimit;
			}
		}


		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().tabManager.SelectTab = 0;
	
	
	
		Transform scrollParent = scripShopParent;
		int childCount = scrollParent.childCount;
		// childCount is read before any new button is parented, so only the buttons from the
		// previous opening are destroyed.
		for( int i = childCount - 1; i >= 0; i-- )
		{
			GameObject.Destroy( scrollParent.GetChild( i ).gameObject );
		}
		
		// 通知カウント初期化
		ScripShop_Category.notifCount = 0;
		
		int buttonCnt = 0;
		foreach( KeyValuePair<int, m_scrip_category> pair in Shop_Main.scripCategoryData ) 
		{
			GameObject button = GameObject.Instantiate( scripItemTemplate ) as GameObject;
			Vector3 scale = button.transform.localPosition;
			button.transform.parent = scrollParent;
			button.transform.localScale = Vector3.one;
			// Stacks the buttons 120 units apart, going down from the instance's own position: the
			// third button (buttonCnt 2) sits 240 below the first.
			Vector3 pos = new Vector3( scale.x, scale.y - (120 * buttonCnt), scale.z );
			button.transform.localPosition = pos;
			
			button.GetComponent<ScripShop_Category>().Initialize(
				buttonCnt,
				pair.Value
				);
			
			buttonCnt++;
			
			// notifCount was zeroed above, so it ends as the number of categories flagged Notif in
			// this build.
			if( pair.Value.Notif == true )
			{
				ScripShop_Category.notifCount++;
			}
			
		}

		// Picks activity text entry 62 when at least one category exists and entry 61 when the
		// list is empty.
		if( Shop_Main.scripCategoryData.Count > 0 )
		{
			MainMenuScript.updateMaterialWindow( MenuCommon.ActivityTextDataDict[62] );
		}
		else
		{
			MainMenuScript.updateMaterialWindow( MenuCommon.ActivityTextDataDict[61] );
		}
		
		


		MainMenuScript.setUI( 
             (  MenuCommon.UI.Categorie | MenuCommon.UI.ScrollActivity | MenuCommon.UI.ScrollBar  )
			,MenuCommon.UI2.None);

		// スクロールバー設定
		this.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		// Cached for Update, so OnStart must run before Update reads IsAlreadyInit.
		dragSetting = GetComponent<BodyCommonDraggableSetting>();
		GetComponent<BodyCommonDraggableSetting>().changeDispDetail( false );

		// 戻るの前に戻る背景をゼロにしておく
		this.transform.localPosition = Vector3.zero;

		// セットが終わったか判断します
		isDragSettingInit = false;
		
		// メニューでチュートリアルの状態になっているか？
		if( MainMenuScript.IsTutorial == false )
		{
			MenuCommon.SetMenuTutorial( TutorialCommon.eMenuTuto.shop );
		}

		ShopSaleCheck.IconOff();
	}



		
		
	// Update is called once per frame
	void Update()
	{
		if( isDragSettingInit == false && dragSetting.IsAlreadyInit == true )
		{
			// 初期化を終了し始めにスクロールしてはじめに戻す
			isDragSettingInit = true;
			this.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
			// CLIPの分だけずれるので強制修正
			GetComponent<BodyCommonDraggableSetting>().clippingReset();
			GetComponent<BodyCommonDraggableSetting>().loadScrollLater(5);
		}
		
	}

	
		
	void ClickGemShop()
	{
		if( isClick == true )
		{
			return;
		}
		
		isClick = true;
		JalvodexUtility.PlaySE_OK();
		Transform parent = Find.FindParent( this.gameObject.transform, "Menu_Shop" );
		parent.GetComponent<Shop_Main>().TapGemShop();

	}
	
		
}
