/*
 * Lets the player choose at most one of up to three assist monsters and a level for it, and works
 * out whether that costs stocked tokens, eP or both. Static fields hold the committed choice and
 * HOLD state across openings. Instance fields hold a working copy that only becomes global when
 * ClickAssistOK runs, so cancelling discards it. OnStart must run before any button is used,
 * because it allocates selectLv and stockToken and restores the previous selection. Each press on
 * a monster button cycles that slot's level and calls setMonsterBtnData, which redraws the
 * toggles, prices, icons and description and recomputes the cost.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_ExaAssistMonsterWindow : MonoBehaviour {
	public static bool isHold;	//HOLD設定
	public static Menu_ExaBattlia.AssistMonster holdAssistMonster;	//HOLD時のアシスト情報
	public static bool isViewHoldDescription;	//HOLD説明ウィンドウの閲覧許可
	public static eHOLD_MODE holdMode;

	public enum eHOLD_MODE{
		non,
		token,
		eP
	}

	/// <summary>
	/// This runs once, when the type is first used; InitStatus can also be called later to reset.
	/// isViewHoldDescription is not reset, so once the HOLD explanation has been accepted it stays
	/// hidden while the static stays true.
	/// </summary>
	static Menu_ExaAssistMonsterWindow(){
		InitStatus();
	}

	public static void InitStatus(){
		isHold = false;
		holdAssistMonster = null;
		holdMode = eHOLD_MODE.non;
	}

	public GameObject[] goMonster;
	public GameObject[] goCursor;
	public UISprite[] usMonster;
	public UISprite[] usMonsterBg;
	public UILabel[] ulLevel;
	public UILabel[] ulPriceAtBtn;
	public UISprite[] usPriceIconAtBtn;
	public UISprite[] usItemIcon;
//アシストモンスター選択状態表示アイコン
public List<UISprite> toggleSignalList;
public GameObject goPriceAtOK;
	public UILabel ulPriceAtOK;
	public UISprite usPriceIconAtOK;
	public GameObject goTokenAtOK;
	public UILabel ulTokenAtOK;
	public UISprite usTokenIconAtOK;
	public UILabel ulDescription;
	public UISprite uaEpIconA;
	public UISprite uaEpIconB;

	/// <summary>
	/// Holds the level chosen for each slot: 0 means none, and n selects list[n-1]. selectIndex is
	/// -1 until a slot is chosen.
	/// </summary>
	private int[] selectLv;
	private int selectIndex;

	private int assistUseEp = 0;
	private int assistUseToken = 0;

//HOLDボタン
public GameObject goHoldBtn;
	public UISprite usHoldBtn;

	private const string token_UnitName = "個";
	private const string eP_UnitName = "eP";
	private	const int token_max = 999;

	/// <summary>
	/// Token stock for each slot, read once in OnStart and not refreshed while the window is open.
	/// </summary>
	private uint[] stockToken;

	/// <summary>
	/// These are working copies of the static HOLD settings; only ClickAssistOK writes them back.
	/// </summary>
	private bool isMenuHold = false;//ウィンドウ表示中のみ使用
	private eHOLD_MODE menuHoldMode = eHOLD_MODE.non;//ウィンドウ表示中のみ使用
	private eHOLD_MODE bef_menuHoldMode = eHOLD_MODE.non;//ウィンドウ表示中のみ使用

	public void OnStart(){
		isMenuHold = isHold;
		setHoldBtnSprite();
		ButtonSetEnable(goHoldBtn, isMenuHold);

		selectIndex = -1;
		selectLv = new int[3];
		stockToken = new uint[3];
		gameObject.transform.localPosition = new Vector3(0, 0, -200);
		assistUseEp = 0;
		assistUseToken = 0;
		ulDescription.text = string.Empty;
		// Slots 0 to 2 correspond to keys in assistMonsterListDic, and a missing key hides that
		// slot. The first list entry supplies the sprite, stock id and base price.
		for(int i=0; i<3; i++){
			if(Menu_ExaBattlia.assistMonsterListDic.ContainsKey(i)){
				goMonster[i].SetActive(true);
				goCursor[i].SetActive(false);
				List<Menu_ExaBattlia.AssistMonster> list = Menu_ExaBattlia.assistMonsterListDic[i];
				usMonster[i].atlas = AssetLoader.GetCharaAtlas();
				// The gid is zero-padded to three digits, so gid 7 gives "Menu_Job_007_0".
				usMonster[i].spriteName = string.Format("Menu_Job_{0:D3}_0",list[0].gid);
				//ストックに持っているトークン
				stockToken[i] = MenuCommon.UserItem.getStock(list[0].stock_id);
				//トークン表示
				if(stockToken[i] > 0){
					usItemIcon[i].atlas = AssetLoader.GetItemAtlas();
					usItemIcon[i].spriteName = MenuCommon.GetIconSprName( 21, list[0].stock_id );
				}else{
					usItemIcon[i].atlas = uaEpIconB.atlas;
					usItemIcon[i].spriteName = uaEpIconB.spriteName;
				}

				setMonsterBtnData(i, 0);
			}else{
				goMonster[i].SetActive(false);
			}
		}
		// The previously committed monster is found by id across the slot lists. The search stops
		// at the first match, and that slot's level is set to the matched entry's lv.
		if(Menu_ExaBattlia.selectAssistMonster != null){
			for(int i=0; i<3; i++){
				if(Menu_ExaBattlia.assistMonsterListDic.ContainsKey(i)){
					List<Menu_ExaBattlia.AssistMonster> list = Menu_ExaBattlia.assistMonsterListDic[i];
					bool isFind = false;
					foreach(Menu_ExaBattlia.AssistMonster m in list){
						if(Menu_ExaBattlia.selectAssistMonster.id == m.id){
							selectIndex = i;
							selectLv[selectIndex] = m.lv;
							setMonsterBtnData(i, m.lv);
							isFind = true;
							break;
						}
					}
					if(isFind){
						break;
					}
				}
			}
		}
		//HOLDボタンをEnable
		if(selectIndex > -1 && selectLv[selectIndex] > 0){
			// This overrides the earlier enable based on isMenuHold; HOLD is usable only when a
			// slot has a level above 0.
			ButtonSetEnable(goHoldBtn, true);
		}else{
			ButtonSetEnable(goHoldBtn, false);
		}
		bef_menuHoldMode = eHOLD_MODE.non;
	}

	private void setMonsterBtnData(int index, int select_lv){
		// toggleSignalList holds three toggles per slot, at index*3 through index*3+2. Levels
		// light them from the right, so level 1 lights only the third toggle and level 3 lights
		// all three. Level 0 clears the slot's label, description and cursor.
		List<Menu_ExaBattlia.AssistMonster> m_list = Menu_ExaBattlia.assistMonsterListDic[index];
		//トグル状態を反映
		switch(select_lv){
		case 0:
			toggleSignalList[index*3].spriteName = "Menu_Exa_ToggleButton_0";
			toggleSignalList[index*3+1].spriteName = "Menu_Exa_ToggleButton_0";
			toggleSignalList[index*3+2].spriteName = "Menu_Exa_ToggleButton_0";
			ulLevel[index].text = string.Empty;
			ulPriceAtBtn[index].text = (m_list[0].eP*Menu_ExaEntry.rensenRate)+eP_UnitName;
			assistUseEp = 0;
			assistUseToken = 0;
			ulDescription.text = string.Empty;
			goCursor[index].SetActive(false);
			usMonsterBg[index].color = new Color(0, 0, 0, 0.61960784f);
			break;
		case 1:
			toggleSignalList[index*3].spriteName = "Menu_Exa_ToggleButton_0";
			toggleSignalList[index*3+1].spriteName = "Menu_Exa_ToggleButton_0";
			toggleSignalList[index*3+2].spriteName = "Menu_Exa_ToggleButton_1";
			break;
		case 2:
			toggleSignalList[index*3].spriteName = "Menu_Exa_ToggleButton_0";
			toggleSignalList[index*3+1].spriteName = "Menu_Exa_ToggleButton_1";
			toggleSignalList[index*3+2].spriteName = "Menu_Exa_ToggleButton_1";
			break;
		case 3:
			toggleSignalList[index*3].spriteName = "Menu_Exa_ToggleButton_1";
			toggleSignalList[index*3+1].spriteName = "Menu_Exa_ToggleButton_1";
			toggleSignalList[index*3+2].spriteName = "Menu_Exa_ToggleButton_1";
			break;
		}

		menuHoldMode = eHOLD_MODE.non;
		//使用するePまたはトークンを表示
		int need_token = m_list[0].token * select_lv * Menu_ExaEntry.rensenRate;
		assistUseEp = 0;
		assistUseToken = 0;
		//ストックトークンが無ければ、eP使用
		if(stockToken[index] <= 0){
			assistUseEp = m_list[0].eP * select_lv * Menu_ExaEntry.rensenRate;
		}else if((long)stockToken[index] >= need_token){
			assistUseToken = need_token;
		}else{
			assistUseToken = (int)stockToken[index];
			assistUseEp = (need_token - (int)stockToken[index])*m_list[0].eP;
		}

		uint token_remainder = 0;
		if(assistUseEp > 0){
			goPriceAtOK.SetActive(true);
			ulPriceAtOK.text = assistUseEp.ToString()+eP_UnitName;
			usPriceIconAtOK.atlas = uaEpIconA.atlas;
			usPriceIconAtOK.spriteName = uaEpIconA.spriteName;
			usPriceIconAtBtn[index].gameObject.SetActive(true);
		}else{
			usPriceIconAtBtn[index].gameObject.SetActive(false);
			goPriceAtOK.SetActive(false);
			if(stockToken[index] > 0){
				// The remaining count is shown capped at 999 and coloured with an NGUI colour tag.
				// For example, a stock of 1200 using 4 leaves 1196, which is displayed as a yellow
				// 999.
				token_remainder = stockToken[index]-(uint)assistUseToken;
				if(token_remainder >= token_max){
					token_remainder = token_max;
					ulPriceAtBtn[index].text = "[ffff00]残り"+token_remainder+token_UnitName;
				}else{
					ulPriceAtBtn[index].text = "残り"+token_remainder+token_UnitName;
				}
			}
		}
		if(assistUseToken > 0){
			goTokenAtOK.SetActive(true);
			// The token cost shifts left when an eP price is also shown, so both fit; otherwise it
			// sits at the right.
			if(goPriceAtOK.activeSelf){
				goTokenAtOK.transform.localPosition = new Vector3(-59, goTokenAtOK.transform.localPosition.y, goTokenAtOK.transform.localPosition.z);
			}else{
				goTokenAtOK.transform.localPosition = new Vector3(56, goTokenAtOK.transform.localPosition.y, goTokenAtOK.transform.localPosition.z);
			}
			ulTokenAtOK.text = assistUseToken.ToString()+token_UnitName;
			usTokenIconAtOK.atlas = AssetLoader.GetItemAtlas();
			usTokenIconAtOK.spriteName = MenuCommon.GetIconSprName( 21, m_list[0].stock_id );
		}else{
			goTokenAtOK.SetActive(false);
		}

		//frame設定
		if(assistUseEp > 0){
			//eP
			ulLevel[index].text = "Lv."+m_list[select_lv-1].lv;
			ulPriceAtBtn[index].text = assistUseEp+eP_UnitName;
			// Reaching this branch implies a level of at least 1, because level 0 makes both costs
			// zero, so the select_lv-1 index is never negative here.
			ulDescription.text = m_list[select_lv-1].description;
			goCursor[index].SetActive(true);
			usMonsterBg[index].color = new Color(1, 1, 1, 1f);
			usItemIcon[index].atlas = uaEpIconB.atlas;
			usItemIcon[index].spriteName = uaEpIconB.spriteName;
		}else if(assistUseToken > 0){
			//token
			ulLevel[index].text = "Lv."+m_list[select_lv-1].lv;
			ulDescription.text = m_list[select_lv-1].description;
			goCursor[index].SetActive(true);
			usMonsterBg[index].color = new Color(1, 1, 1, 1f);
			// When the stock is used up exactly, the slot switches back to the eP icon and shows
			// the base eP price.
			if(token_remainder > 0){
				usItemIcon[index].atlas = AssetLoader.GetItemAtlas();
				usItemIcon[index].spriteName = MenuCommon.GetIconSprName( 21, m_list[0].stock_id );
			}else{
				usItemIcon[index].atlas = uaEpIconB.atlas;
				usItemIcon[index].spriteName = uaEpIconB.spriteName;
				ulPriceAtBtn[index].text = m_list[0].eP+eP_UnitName;
			}
		}else if(stockToken[index] > 0){
			//eP/token無し
			usItemIcon[index].atlas = AssetLoader.GetItemAtlas();
			usItemIcon[index].spriteName = MenuCommon.GetIconSprName( 21, m_list[0].stock_id );
		}else{
			//eP/token無し
			usItemIcon[index].atlas = uaEpIconB.atlas;
			usItemIcon[index].spriteName = uaEpIconB.spriteName;
		}

		// Every call ends with token, so ClickAssistOK saves token as holdMode whenever a monster
		// is selected.
		menuHoldMode = eHOLD_MODE.token;
	}
	
	// Update is called once per frame
	//PauseMenuで戻るキー設定のためにUpdate→LateUpdateに変更
	void Update () {
	}
	void LateUpdate () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			// Escape behaves like Cancel and closes the window without committing.
			ClickAssistCancel();
		}
		if(bef_menuHoldMode != menuHoldMode){
			bef_menuHoldMode = menuHoldMode;
		}
	}

	void OnEnable(){
		// The main menu's escape handling is off while this window is active; it is turned back on
		// in both OnDisable and OnDestroy, so destroying the window while it is open cannot leave
		// it off.
		MainMenuScript.EscapekeyEnabled = false;
		Utility.Log("OnEnable Menu_ExaAssistMonsterWindow");
	}

	void OnDisable(){
		MainMenuScript.EscapekeyEnabled = true;
		Utility.Log("OnDisable Menu_ExaAssistMonsterWindow");
	}

	void OnDestroy(){
		MainMenuScript.EscapekeyEnabled = true;
		Utility.Log("OnDestroy Menu_ExaAssistMonsterWindow");
	}

	/// <summary>
	/// Commits the working selection: the chosen slot's list[level-1] becomes selectAssistMonster.
	/// With no slot or level 0, the selection and all HOLD state are cleared.
	/// </summary>
	private void ClickAssistOK(){
		gameObject.SetActive(false);
		ExabUtility.PlaySE_OK();	//「決定/確認」SE
		if(selectIndex > -1 && selectLv[selectIndex] > 0){
			List<Menu_ExaBattlia.AssistMonster> m_list = Menu_ExaBattlia.assistMonsterListDic[selectIndex];
			Menu_ExaBattlia.selectAssistMonster = m_list[selectLv[selectIndex]-1];
			if(isMenuHold){
				holdAssistMonster = Menu_ExaBattlia.selectAssistMonster;
			}else{
				holdAssistMonster = null;
			}
			isHold = isMenuHold;
			holdMode = menuHoldMode;	//HOLD設定でトークン優先orePを保持
		}else{
			Menu_ExaBattlia.selectAssistMonster = null;
			holdAssistMonster = null;
			isHold = false;
			holdMode = eHOLD_MODE.non;	//HOLD設定でトークン優先orePを保持
		}
	}
	private void ClickAssistCancel(){
		// Only hides the window; the working copies are rebuilt from the statics by the next
		// OnStart.
		gameObject.SetActive(false);
		ExabUtility.PlaySE_OK();	//「決定/確認」SE
	}
	
	/// <summary>
	/// The first time HOLD is turned on, an explanation dialog appears, and its button calls HoldOn
	/// by name. Once the explanation has been viewed, HOLD toggles directly.
	/// </summary>
	private void ClickAssistHold(){
		ExabUtility.PlaySE_OK();	//「決定/確認」SE
		if(!isMenuHold){
			//未設定でONにする場合（token優先/ePは自動使用する）
			if(!isViewHoldDescription){
				Utility.dispUtilityWindow (MenuCommon.WindowType.OK, "HOLD使用中は\nトークンが優先的に使用されます\n\nトークンが不足している場合は\n自動的にePを使用する設定に切り替わります\n[ff0000]※ePはエントリー時に消費されます", new Vector2(0, 0), gameObject, "HoldOn", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
			}else{
				isMenuHold = true;
				setHoldBtnSprite();
			}
		}else{
			//ONからOFFにする
			isMenuHold = false;
			setHoldBtnSprite();
		}
	}

	private void HoldOn(){
		ExabUtility.PlaySE_OK();	//「決定/確認」SE
		Utility.HideUtilityWindow();
		isMenuHold = true;
		setHoldBtnSprite();
		isViewHoldDescription = true;
	}

	private void ClickBtn0(){
		SelectMonster(0);
	}
	private void ClickBtn1(){
		SelectMonster(1);
	}
	private void ClickBtn2(){
		SelectMonster(2);
	}
	/// <summary>
	/// Pressing a different slot resets every slot to level 0 first. Repeated presses on one slot
	/// with three entries then cycle its level through 1, 2, 3 and back to 0.
	/// </summary>
	private void SelectMonster(int index){
		ExabUtility.PlaySE_OK();	//「決定/確認」SE
		if(selectIndex != index){
			//別のボタンを押したらリセット
			for(int i=0; i<3; i++){
				if(Menu_ExaBattlia.assistMonsterListDic.ContainsKey(i)) setMonsterBtnData(i, 0);
				selectLv[i] = 0;
			}
		}
		selectIndex = index;
		selectLv[index]++;
		List<Menu_ExaBattlia.AssistMonster> m_list = Menu_ExaBattlia.assistMonsterListDic[index];
		int mCount = m_list.Count;
		if(selectLv[index] > mCount){
			selectLv[index] = 0;
		}
		setMonsterBtnData(index, selectLv[index]);
		//HOLDボタンをEnable
		if(selectLv[index] > 0){
			ButtonSetEnable(goHoldBtn, true);
		}else{
			//未選択（Lv0）ならHOLDオフ
			isMenuHold = false;
			setHoldBtnSprite();
			ButtonSetEnable(goHoldBtn, false);
		}
	}

	private void setHoldBtnSprite(){
		if(!isMenuHold){
			usHoldBtn.spriteName = "Com_MenuButtonIcon_0";
		}else{
			usHoldBtn.spriteName = "Com_MenuButtonIcon_2";
		}
	}

	/// <summary>
	/// Disabling the collider makes the button ignore taps, and every sprite and label under it
	/// drops to half alpha. The GameObject passed in must have a Collider.
	/// </summary>
	private void ButtonSetEnable(GameObject go, bool enable){
		//Defaultは有効
		go.GetComponent<Collider>().enabled = enable;
		//enable==falseならalpha値を半分に
		float alpha = 1f;
		if(enable){
			alpha = 1f;
		}else{
			alpha = .5f;
		}
		foreach(UISprite us in go.GetComponentsInChildren<UISprite>()){
			us.alpha = alpha;
		}
		foreach(UILabel ul in go.GetComponentsInChildren<UILabel>()){
			ul.alpha = alpha;
		}
	}
}
