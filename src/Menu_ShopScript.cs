/*
 * Drives the shop menu body. Awake finds the item list, item template and two link-button
 * templates and caches them, most of them in static fields. OnStart switches the main menu to the
 * shop category, clears the old rows and hands over to ShopScript. ShopScript can then add rows
 * through setShopItem and the two link buttons through setLink. Rows are clones of a hidden
 * template, stacked at fixed vertical steps, and setLink places the links below whichever row was
 * created last. The scroll position is reset when the list is shown and again one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------

public class Menu_ShopScript : BodyMenuBase
{
	
	

	//---------------------------
	// パブリック変数
	//---------------------------
	private static GameObject menuShopScriptObject;

	/// <summary>
	/// These references are static, so they are shared by every instance and hold whatever the most
	/// recent Awake found.
	/// </summary>
	private static GameObject shopItemListObject;
	private static GameObject shopItemParent;
	private static GameObject shopItemTemplate;
	private static GameObject shopDraggablePanel;
	private ShopScript shopScript;
	public static readonly Vector3 ShopItemBasePosition = new Vector3(0.0f,140.0f,0.0f);
	public static readonly float ShopItemSetOffsetHeight = -70.0f;
	private GameObject limk1;
	private GameObject limk2;
	public static readonly float LinkHeight = -35.0f;		// リンクボタンの間隔
	private Vector3 lastItemPos;
	
	/// <summary>
	/// Gives other scripts the shop object that was stored in Awake; it is null until Awake has
	/// run.
	/// </summary>
	public static GameObject MenuShopScriptObject
	{
		get{return menuShopScriptObject;}
	}
	
	void Awake()
	{
		menuShopScriptObject = this.gameObject;
		shopItemListObject = this.gameObject.transform.Find("Anchor/GemShop").gameObject;
		shopItemParent = shopItemListObject.transform.Find("ShopItems").gameObject;
		shopItemTemplate = shopItemListObject.transform.Find("ShopItemTemplate").gameObject;
		limk1 = this.gameObject.transform.Find("Anchor/PowerButton_1").gameObject;
		limk2 = this.gameObject.transform.Find("Anchor/PowerButton_2").gameObject;
	
Utility.Log("TL:"+MainMenuScript.MenuBodyTL.transform.localPosition.y
			+"  BR:"+MainMenuScript.MenuBodyBR.transform.localPosition.y);
	
		shopScript = this.gameObject.GetComponent<ShopScript>();
	}
	
	public override GameObject Initialize()
	{
		// The templates stay hidden; they are only cloned and are never shown as rows themselves.
		shopItemTemplate.SetActive(false);				//テンプレートを隠す
		limk1.SetActive (false);
		limk2.SetActive (false);
		return this.gameObject;
	}

	/// <summary>
	/// Yields once, so the position and clipping reset happens one frame after the list was
	/// activated.
	/// </summary>
	IEnumerator scrollReset()
	{

		int cnt = 0;
		while(cnt < 1)
		{
			cnt++;
			yield return cnt;
		}
		shopItemListObject.transform.localPosition = Vector3.zero;
		shopItemListObject.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		
	}

	//呼出し元はmainmenuscript.ChangeCategoryにアサインしてある。
	public void OnStart()
	{
		MainMenuScript.setSubCategoryName(string.Empty);						//サブ
		MainMenuScript.changeCategory(MenuCommon.MenuType.Shop);				//カテゴリ名
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ScrollActivity);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[25]);
		setActiveShopItem(true);
		// Old rows and links are destroyed before ShopScript builds the list again, so reopening
		// the shop does not stack duplicate rows.
		clearShopItem();		
		shopScript.OnStartScript();
		
		//初回用説明
		if(!MainMenuScript.IsTutorial)
		{
			MenuCommon.SetMenuTutorial(TutorialCommon.eMenuTuto.shop);
		}
		
	}

	//-------------------------
	// ショップ情報セット
	//-------------------------
	public void setShopItem(int index,string title,string price)
	{
		shopItemTemplate.SetActive(true);					//テンプレートを表示
		GameObject obj = (GameObject)Instantiate(shopItemTemplate);
		obj.transform.parent = shopItemParent.transform;
		obj.name = "ShopItem" + index;
		// Each row sits 70 units below the one before it: index 0 is at y 140, index 2 is at y 0,
		// and index 5 is at y -210.
		obj.transform.localPosition = new Vector3 (ShopItemBasePosition.x,ShopItemBasePosition.y+ShopItemSetOffsetHeight*index, ShopItemBasePosition.z);
		obj.transform.localScale = shopItemTemplate.transform.localScale;
		
		// Only the position of the row created last is kept, so setLink must be called after every
		// row is in place; with no rows it stays at zero.
		lastItemPos = obj.transform.localPosition;		// リンクボタン配置用
		
		ShopItem item = obj.GetComponent<ShopItem>();
		item.ID = index;
		item.setLabel(title,price);
		obj.SetActive(true);
		
		shopItemTemplate.SetActive(false);
		
	}
	/// <summary>
	/// Clones both link templates below the last row. If the last row is at y 0, Link1 goes to y
	/// -70 and Link2 to y -105. Each template is shown only while it is cloned and is hidden again
	/// afterwards.
	/// </summary>
	public void setLink()
	{
		limk1.SetActive (true);
		GameObject obj = (GameObject)Instantiate(limk1);
		obj.transform.parent = shopItemParent.transform;
		obj.name = "Link1";
		obj.transform.localPosition = new Vector3 (lastItemPos.x,lastItemPos.y+ShopItemSetOffsetHeight, lastItemPos.z);
		obj.transform.localScale = limk1.transform.localScale;		
		limk1.SetActive (false);
		limk2.SetActive (true);
		obj = (GameObject)Instantiate(limk2);
		obj.transform.parent = shopItemParent.transform;
		obj.name = "Link2";
		obj.transform.localPosition = new Vector3 (lastItemPos.x,lastItemPos.y+(ShopItemSetOffsetHeight+LinkHeight), lastItemPos.z);
		obj.transform.localScale = limk2.transform.localScale;
		limk2.SetActive (false);
		
		
	}
	public void setActiveShopItem(bool active)
	{
		// The position is reset here at once and again by scrollReset one frame later, when the
		// clipping is also reset.
		shopItemListObject.SetActive(active);
		if(active)
		{
			shopItemListObject.transform.localPosition = Vector3.zero;
			StartCoroutine(scrollReset());
		}
		
	}
	//-------------------------
	// 購入ボタン用(仮処理)
	//-------------------------
	private void ClickLink1()
	{
		//ダッシュボード前処理　入力禁止及びWebViewを閉じるボタンを有効に
		MainMenuScript.dispMenuInputMask();	//表示メニューのみ有効にする
		// Input is masked and the close button is shown before the web view opens, so the user has
		// a way back from it.
		MainMenuScript.dispWebViewCloseButton();

		//WebView立ち上げ
		MainMenuScript.setActiveWebView(true, DefineURL.ShopLaw1);
	}
	private void ClickLink2()
	{
		//ダッシュボード前処理　入力禁止及びWebViewを閉じるボタンを有効に
		MainMenuScript.dispMenuInputMask();	//表示メニューのみ有効にする
		MainMenuScript.dispWebViewCloseButton();
		
		//WebView立ち上げ
		MainMenuScript.setActiveWebView(true, DefineURL.ShopLaw2);
	}
	
	private void clearShopItem()
	{
		int cnt = shopItemParent.transform.childCount;
		// Removes every child of the item parent, both shop rows and cloned link buttons.
		for(int i = cnt-1 ; i >= 0; i--)
		{
			Destroy(shopItemParent.transform.GetChild(i).gameObject);
		}
	}
}
