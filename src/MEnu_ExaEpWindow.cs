/*
 * Runs a shared popup that offers to top up eP with gems when the player does not have enough.
 * InitEpWindow builds the prefab once and keeps it in static fields along with this component and
 * a ShopScript. It then opens either a yes/no prompt or the list of eP packs. Picking a pack
 * waits, asks for confirmation, then sends the pack id to the server. Success refreshes the user's
 * point totals; failure shows a message chosen by error code and can hand off to the gem shop.
 * Status records each step, and buyEpNo is the common exit that hides the window and clears
 * isOpen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MEnu_ExaEpWindow : MonoBehaviour {
	private static MEnu_ExaEpWindow epWindow = null;
	private static ShopScript ss;

	private static GameObject goEpWindow;
	public GameObject windowParent;
	public GameObject item_tmp;
	public GameObject grid;

	public GameObject goEpWindowChild;

public enum eStatus {
	Init,
	startEp,
	startBuyEp,
	success,
	failure,
	startShop,
}
    private static eStatus status = eStatus.Init;
	public static eStatus Status { get { return status; } }	//UTでの判定用

    private static bool isOpen = false;
	/// <summary>
	/// While the gem shop opened from buyGEMOK is showing, the window still counts as open until
	/// ShopScript reports the purchase has ended, so callers keep waiting through the handoff.
	/// </summary>
	public static bool IsOpen()
	{
		if(shopOpen){	//課金画面を表示中
			return !ss.IsPurchaseEnd || isOpen;
		}else{
			return isOpen;
		}
	}

	//UT用
	public static bool IsMenuOpen()
	{
		// Both cached references are checked before use because the prefab may not exist yet or
		// may have been destroyed by DestroyMySelf. The result is true only when the root and the
		// list panel are both active.
		if(goEpWindow == null){ return false; }
		if(epWindow == null){ return false; }
		if(!goEpWindow.activeSelf){ return false; }
		if(!epWindow.windowParent.activeSelf){ return false; }
		return true;
	}

	private static bool shopOpen = false;

    public static void DestroyMySelf()
    {
		GameObject.Destroy(goEpWindow);
	}

	/// <summary>
	/// A stat of 1 opens the pack list directly; 0 and any other value start with the yes/no
	/// prompt. Each call resets status, isOpen and shopOpen, so an earlier shop handoff cannot keep
	/// IsOpen true.
	/// </summary>
	public static MEnu_ExaEpWindow InitEpWindow(int stat=(int)0){
        status = eStatus.Init;
		isOpen = true;
		shopOpen = false;

		// The prefab is created once and reused. After DestroyMySelf, Unity's overloaded null
		// check makes goEpWindow compare equal to null, so the next call rebuilds it.
		if(goEpWindow == null){
			goEpWindow = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Exa_EpWindow"));
			goEpWindow.name = "MEnu_ExaEpWindow";
			epWindow = goEpWindow.GetComponent<MEnu_ExaEpWindow>();
			ss = goEpWindow.GetComponent<ShopScript>();
		}
		goEpWindow.SetActive(true);
		ss.isShopMenu = false;

		switch(stat){
		case (int)0:
			epWindow.startEpWindow();
			break;
		case (int)1:
			epWindow.startBuyEpWindow();
			break;
		default:
			epWindow.startEpWindow();
			break;
		}
		return epWindow;
	}

	public static GameObject GetInstance(){
       
		return goEpWindow;
	}

	void Update(){
		//戻るキーを無効化
		if(IsMenuOpen()){
			// Escape is handled like pressing No, which closes the whole window.
			if(Input.GetKeyDown(KeyCode.Escape)){
				Utility.Log("Ep Window Press Baack Key");
				buyEpNo();
			}
		}
	}

	public void startEpWindow(){
        status = eStatus.startEp;
		windowParent.SetActive(false);
		// The dialog calls its buttons back by method name on this gameObject, so renaming buyEpOK
		// or buyEpNo silently breaks the buttons; the same applies to every dispUtilityWindow call
		// below.
		Utility.dispUtilityWindow (MenuCommon.WindowType.YES_NO, "ePが足りません\nジェムでePをチャージしますか？", new Vector2(0, 0), gameObject, "buyEpOK", "はい", gameObject, "buyEpNo", "いいえ", false, "プレミアムメモリアを返喚する", true);
	}

    private void buyEpNo(){
        SoundDrv.PlaySe("se1001");
		goEpWindow.SetActive(false);
		Utility.HideUtilityWindow();
		Utility.hideInvalid();
		// Only the list step is reset to Init, so success, failure and startShop stay readable
		// through Status after the window closes.
		if(status == eStatus.startBuyEp){
			status = eStatus.Init;
		}
		isOpen = false;
	}

	private void buyEpOK(){
		Utility.HideUtilityWindow();
		SoundDrv.PlaySe("se1001");
		startBuyEpWindow();
	}

	public void startBuyEpWindow(){
        status = eStatus.startBuyEp;
		windowParent.SetActive(true);
		item_tmp.SetActive(true);
		// Destroy takes effect at the end of the frame, so the old entries still exist during this
		// call; the Reset coroutine waits one frame before Reposition so only the new entries are
		// laid out.
		int childs = grid.transform.childCount;
		//既に設置済のオブジェクトが残っていれば破棄
		if(childs > 0){
			for(int i=childs-1; i>=0; i--){
				GameObject.Destroy(grid.transform.GetChild(i).gameObject);
			}
		}
		foreach(Menu_ExaBattlia.ePShop sitem in Menu_ExaBattlia.ePShopList){
			makeContents(sitem);
		}
		// item_tmp is active only while it is being cloned, so the clones start active and the
		// template itself stays hidden.
		item_tmp.SetActive(false);
		StartCoroutine("Reset");
	}

	private IEnumerator Reset () {
		int cnt = 0;
		while(cnt < 1){
			cnt ++;
			yield return cnt;
		}
		// This runs after one yielded frame, by which time the destroyed entries are gone from the
		// grid.
		grid.GetComponent<UIGrid>().Reposition();
	}

	private void makeContents(Menu_ExaBattlia.ePShop shop){
		GameObject tmp0 = (GameObject) Object.Instantiate(item_tmp);
		tmp0.transform.parent = grid.transform;
		// This position is provisional; UIGrid.Reposition in Reset replaces it.
		tmp0.transform.localPosition = new Vector3(1000, 200*shop.id, 0);
		tmp0.transform.localScale = new Vector3(1, 1, 1);
		tmp0.name = "Contents"+shop.id;
		tmp0.GetComponent<Menu_ExaEpShopDragContents>().setData(shop);
	}

private Menu_ExaBattlia.ePShop ep_shop;

/// <summary>
/// The chosen pack is stored for the confirmation text and the purchase request. goEpWindowChild is
/// hidden until IE_SelectItem finishes waiting.
/// </summary>
public void selectItem(Menu_ExaBattlia.ePShop e_shop){
	ep_shop = e_shop;
	ExabUtility.PlaySE_OK();
	status = eStatus.startShop;
	goEpWindowChild.SetActive(false);
	StartCoroutine("IE_SelectItem");
}

private IEnumerator IE_SelectItem () {
	// The wait is counted in frames, so 30 frames is about half a second at 60 fps and longer at
	// lower frame rates.
	int cnt = 30;
	while(cnt > 0){
		cnt--;
		yield return 0;
	}
	goEpWindowChild.SetActive(true);
	windowParent.SetActive(false);
	Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO, ""+ep_shop.price+"ジェムで"+ep_shop.ep+"ePを\nチャージしますがよろしいですか？", new Vector2(0, 0), this.gameObject, "buyEpOKOK", "はい", this.gameObject, "selectItemNo", "いいえ", false, "プレミアムメモリアを返喚する", true);
}


	private void selectItemNo(){
        SoundDrv.PlaySe("se1001");
        // Choosing No here goes back to the pack list rather than closing the window.
        status = eStatus.startBuyEp;
		windowParent.SetActive(true);
		Utility.HideUtilityWindow();
		Utility.hideInvalid();
	}

	private void buyEpOKOK(){
        SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		// The input block set here is lifted by hideInvalid in both successByEp and failureByEp.
		Utility.dispInvalid();
		Menu_DownloadingScript.startIndicator();
		// An existing API_Access component is reused, so repeated purchases do not stack new
		// components.
		API_Access a =	gameObject.GetComponent<API_Access>();
		if(a == null){
			a = gameObject.AddComponent<API_Access>();
		}
		Dictionary<string, object> send = new Dictionary<string, object>();
		send.Clear();
		// Only the pack id is sent; the price and eP amount shown to the player are not part of
		// the request.
		send.Add("id",ep_shop.id);
		a.StartAccess(DefineURL.EXABATTLIA_BUY_EP,
			send,
			successByEp ,
			failureByEp);

	}

	/// <summary>
	/// fp and gem are read from returnData with int.Parse, which throws if either value is missing
	/// or not numeric. The OK button routes to buyEpNo to close the window.
	/// </summary>
	private void successByEp(Dictionary<string, object> retDat){
        status = eStatus.success;
        Utility.HideUtilityWindow();
        Utility.hideInvalid();
        Menu_DownloadingScript.endIndicator();
        if (retDat.ContainsKey("returnData"))
        {
            Dictionary<string, object> data = (Dictionary<string, object>)retDat["returnData"];
            MenuCommon.UserPoint.FriendPoint = int.Parse(data["fp"].ToString());
            MenuCommon.UserPoint.Gem = int.Parse(data["gem"].ToString());
            MainMenuScript.MenuUINumUpdate = true;
        }
        Utility.dispUtilityWindow(MenuCommon.WindowType.OK, "ePをチャージしました", new Vector2(0, 0), gameObject, "buyEpNo", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
    }

	private void failureByEp(Dictionary<string, object> retDat){
        status = eStatus.failure;
        Utility.HideUtilityWindow();
        Utility.hideInvalid();
        Menu_DownloadingScript.endIndicator();
        string errMsg = "通信に失敗しました";
        // Without an errorCode the generic communication-failure message shown in the else branch
        // is used.
        if (retDat.ContainsKey("errorCode"))
        {
            switch (int.Parse(retDat["errorCode"].ToString()))
            {
                case 0://購入上限に達した
                    errMsg = "この商品は購入出来ません";
                    Utility.dispUtilityWindow(MenuCommon.WindowType.OK, errMsg, new Vector2(0, 0), gameObject, "buyEpNo", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                    break;
                case 1://eP所持上限超え
                    errMsg = "ePが所持限界を超えています";
                    Utility.dispUtilityWindow(MenuCommon.WindowType.OK, errMsg, new Vector2(0, 0), gameObject, "buyEpNo", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                    break;
                case 2://gem不足
                    errMsg = "ジェムが足りません\nジェムを購入しますか？";
                    // Only a gem shortage with code 2 offers to buy gems, through buyGEMOK.
                    Utility.dispUtilityWindow(MenuCommon.WindowType.YES_NO, errMsg, new Vector2(0, 0), gameObject, "buyGEMOK", "はい", this.gameObject, "buyEpNo", "いいえ", false, "プレミアムメモリアを返喚する", true);
                    break;
                case 3:
                    errMsg = "ジェムが足りません";
                    Utility.dispUtilityWindow(MenuCommon.WindowType.OK, errMsg, new Vector2(0, 0), gameObject, "buyEpNo", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
                    break;
            }

        }
        else
        {
            Utility.dispUtilityWindow(MenuCommon.WindowType.OK, errMsg, new Vector2(0, 0), gameObject, "buyEpNo", "OK", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
        }
    }

	/// <summary>
	/// The pack price is passed to the shop as the gem amount, and shopOpen makes IsOpen follow the
	/// shop's purchase state instead of isOpen.
	/// </summary>
	private void buyGEMOK(){
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		ShopScript.useGemNum = ep_shop.price;
		ss.OnStartScript();
		shopOpen = true;
		isOpen = false;
		windowParent.SetActive(false);
	}

	/// <summary>
	/// ShopScript.goMySelf is hidden while this window is enabled and shown again by OnDisable.
	/// </summary>
	private void OnEnable(){
		if(ShopScript.goMySelf != null){
			ShopScript.goMySelf.SetActive(false);
			Utility.LogWarning("ShopScript.goMySelf FALSE");
		}
	}
	private void OnDisable(){
		if(ShopScript.goMySelf != null){
       		ShopScript.goMySelf.SetActive(true);
			Utility.LogWarning("ShopScript.goMySelf TRUE");
		}
		Utility.LogWarning("MEnu_ExaEpWindow OnDisable");
    }
}
