/*
 * Builds the endless-mode ranking screens on NGUI: a list of ranking categories, a ranking view
 * with a top panel and a paged normal panel filled from the server, and a window of rewards not
 * yet achieved. Picking a category row stores its index in Menu_Endless.rankingID and switches the
 * body menu. Menu_EndlessRankingMain then requests ranking data through API_Access, parses the
 * reply into the shared Menu_Endless.rankingDataList, and clones one template row per entry,
 * filled by Menu_EndlessRankingTopData or Menu_EndlessRankingDragContents. Each list clears its
 * grid, turns its hidden template on while cloning and off again afterwards. isClick flags ignore
 * repeated input until a rebuild or dialog finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Fills one reward cell with its icon, rarity frame, optional grade badge and item name.
/// </summary>
public class Menu_EndlessNextRewardItem : MonoBehaviour {
	public UISprite sprIcon;
	public UISprite sprFrame;
	public UISprite sprGrade;
	public UILabel textItemName;

	private const int c_defaultFontSize=8;
	private const int c_defaultFontLen=7;
	/// <summary>
	/// Width limit passed to the label scaler for the item name.
	/// </summary>
	private const int itemNameLengthMaxX=58;
	
	/// <summary>
	/// Set runs first so the name label already holds its text when its width is scaled; the frame
	/// atlas is assigned after Set has chosen the frame sprite name.
	/// </summary>
	public void setData(Menu_Endless.RewardData reward){
		
		Set(reward.category,reward.item_id,reward.quantity);
		Utility.LabelSetWidthScaleFormat(textItemName.gameObject,textItemName.text,itemNameLengthMaxX);
		sprFrame.atlas = AssetLoader.GetItemAtlas();
	}
	private void Set(int itemType, int itemId,int itemQuantity){
		
		Utility.Log(itemType+ " : " +itemId);
		// A category or id of -1 means no item, so icon, name and grade keep their previous
		// values; the frame sprite is still looked up with those -1 values.
		if(itemType != -1 && itemId != -1){
			
			sprIcon.spriteName = MenuCommon.GetIconSprName(itemType,itemId);
			sprIcon.atlas = Utility.GetItemAtlas(itemType);

			textItemName.text = Utility.GetItemNameTypeA(itemType,itemId,itemQuantity);

			string gradeIcon = Utility.GetGradeIconName(itemType,itemId);

			// With no grade icon name the badge object is hidden rather than left showing an old
			// sprite.
			if(string.IsNullOrEmpty(gradeIcon)){
				sprGrade.gameObject.SetActive(false);
			}else{
				sprGrade.gameObject.SetActive(true);
				sprGrade.spriteName = gradeIcon;
			}
		}
		//レアリティに応じた枠画像を設定
		sprFrame.spriteName = MenuCommon.GetRarityFrameSprName(itemType,itemId);
	}
}

/// <summary>
/// Popup that lists every reward in Menu_Endless.notAchievedList as a four-column grid of cloned
/// cells.
/// </summary>
public class Menu_EndlessNextRewardItemWindow : MonoBehaviour {
	/// <summary>
	/// Grid layout: four columns 130 apart, rows 110 downward, starting from (-196, 50).
	/// </summary>
	const int iconStartX = -196;
	const int iconStartY = 50;
	const int iconOfsX = 130;
	const int iconOfsY = -110;
	const int iconMaxNumX = 4;

	private bool isClick = false; //連打防止
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	public UILabel ulNextRewardConditions;

	public void OnStart(){
	}
	
	private void makeListObj(int index, Menu_Endless.RewardData reward){

		GameObject temp = Instantiate(ScrollOriginalObj) as GameObject; 
		
		temp.transform.parent = ScrollGrid.transform; //Scrollの設定
		// Column is index % 4 and row is index / 4; for index 5 that is column 1, row 1, giving x
		// = -196 + 130 = -66 and y = 50 - 110 = -60.
		temp.transform.localPosition = new Vector3(iconStartX + ( iconOfsX * (index % iconMaxNumX) ),
												 iconStartY + ( iconOfsY * (index / iconMaxNumX) ),
			                                     0);
		temp.transform.localScale = new Vector3(2f, 2f, 1f);
		temp.name = "Contents"+index;
		temp.GetComponent<Menu_EndlessNextRewardItem>().setData(reward);
	}
	
	public void setData(){
		ulNextRewardConditions.text = Menu_Endless.NextRewardConditionsText;

		// The template is activated so that clones start active, and hidden again once cloning
		// ends.
		ScrollOriginalObj.SetActive(true);
		
		//今のコンテンツ Num
		int nMaxObject=ScrollGrid.transform.childCount;
		//一度全てをClearしてから作る
		if(nMaxObject > 0){
			// Destroy only takes effect after the current frame, so childCount does not shrink
			// during this loop; new cells are positioned from j, not from the child count.
			for(int i=nMaxObject-1; i>=0; --i){
				Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		int j=0;
		// Positions come from the order of notAchievedList; an empty list leaves the grid empty.
		foreach(Menu_Endless.RewardData r in Menu_Endless.notAchievedList){
			makeListObj(j,r);
			j++;
		}

		//make終わったらまた隠しとく
		ScrollOriginalObj.SetActive(false);

		//復帰
		isClick = false;
	}
	
	void Update () {
	}
	
	void LateUpdate () {
		// Escape closes the window itself; the shared escape flag stays off while the window is
		// active.
		if(Input.GetKeyDown(KeyCode.Escape)){
			gameObject.SetActive(false);
			ExabUtility.PlaySE_OK();
		}
	}
	/// <summary>
	/// isClick stays true after closing and is only cleared by the next setData.
	/// </summary>
	void ClickOK(){
		//連打防止
		if(isClick == true) return;
		isClick = true;
		ExabUtility.PlaySE_OK();

		gameObject.SetActive(false);
	}

	void OnEnable () {
		// Turned off while this window is shown and turned back on in both OnDisable and
		// OnDestroy.
		MainMenuScript.EscapekeyEnabled = false;

		Utility.Log("OnEnable Menu_EndlessNextRewardItemWindow");
	}
	void OnDisable () {
		MainMenuScript.EscapekeyEnabled = true;

		Utility.Log("OnDisable Menu_EndlessNextRewardItemWindow");
	}
	void OnDestroy(){
		MainMenuScript.EscapekeyEnabled = true;

		Utility.Log("OnDestroy Menu_EndlessNextRewardItemWindow");
	}
}

/// <summary>
/// One row of the normal ranking panel.
/// </summary>
public class Menu_EndlessRankingDragContents : MonoBehaviour {

	public UILabel order;
	public UILabel ul_name;
	public UILabel point;
	public UISprite medal;
	public UISprite frame;
	public UISprite frame_self;
	
	public void setData(Menu_Endless.RankingData rDat){
		
		order.text = rDat.order+ "位";
		ul_name.text = rDat.name;
		// The unit suffix comes from the category at Menu_Endless.rankingID, so that index must
		// point at the category being shown.
		point.text = rDat.point + Menu_Endless.rankingItemList[Menu_Endless.rankingID].unit;
		
		Utility.LabelSetWidthScaleFormat(order.gameObject,order.text,90);
		Utility.LabelSetWidthScaleFormat(ul_name.gameObject,ul_name.text,200);
		Utility.LabelSetWidthScaleFormat(point.gameObject,point.text,120);
		
		
		// Only ranks 1 to 3 show a medal; rank 2 gives index 1 and the sprite "Menu_RankObj_1".
		if(rDat.order< 4){
			medal.enabled = true;
			int index = (int)rDat.order -1;
			medal.spriteName = "Menu_RankObj_" + index;
		}else{
			medal.enabled = false;
		}
		
		// The player's own row uses the highlighted frame and the plain frame is turned off, and
		// the reverse for other rows.
		if(MenuCommon.UserCore.NativeUserID == rDat.uid){
			frame_self.enabled = true;
			frame.enabled = false;
		}else{
			frame_self.enabled = false;
			frame.enabled = true;
		}
		
	}
}

/// <summary>
/// Scroll list of ranking categories built from Menu_Endless.rankingItemList.
/// </summary>
public class Menu_EndlessRankingList : MonoBehaviour {

	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	
	private bool isClick = false; //連打防止

	private void makeContents(int index, string title){

		GameObject temp = Instantiate(ScrollOriginalObj) as GameObject; 
		
		temp.transform.parent = ScrollGrid.transform; //Scrollの設定
		// Clones are parked off to the side until Reset calls UIGrid.Reposition, which lays them
		// out.
		temp.transform.localPosition = new Vector3(1000,200*index,0); //最初はいらないので離れさせておく
		temp.transform.localScale = new Vector3(1f,1f,1f);
		temp.name = "Contents"+index;
		// The row index becomes the row's ID, which is handed back to ClickListItem when the row
		// is pressed.
		temp.GetComponent<Menu_EndlessRankingListDragContents>().setData(title, index);
	}
	
	public void OnStart(){
		ScrollOriginalObj.SetActive(true);
		
		//今のコンテンツ Num
		int nMaxObject=ScrollGrid.transform.childCount;
		//一度全てをClearしてから作る
		if(nMaxObject >0){
			for(int i=nMaxObject-1; i>=0; --i){
				Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		int j=0;
		foreach(Menu_Endless.RankingItem i in Menu_Endless.rankingItemList ){
			makeContents(j,i.name);
			j++;
		}
		
		//復帰
		isClick = false;
		
		//make終わったらまた隠しとく
		ScrollOriginalObj.SetActive(false);
		
		// The shared main-menu scroll bar is attached and kept transparent until Reset knows
		// whether scrolling is needed.
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0f;
		
		StartCoroutine("Reset");
	}
	/// <summary>
	/// Waits one frame so the destroyed old rows are really gone before the grid is repositioned
	/// and the clipping and scroll bar length are recomputed.
	/// </summary>
	private IEnumerator Reset(){
		int wait = 0;
		while( wait < 1){
			wait ++;
			yield return wait;
		}
		ScrollRoot.transform.localPosition = Vector3.zero;
		ScrollGrid.GetComponent<UIGrid>().Reposition();
		ScrollRoot.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		MainMenuScript.setScrollBarLength(ScrollRoot.GetComponent<BodyCommonDraggableSetting>());
		//スクロール不要ならスクロールバーを見えなくする対策
		//中で再度代入しているのは、タイミング的にMainMenuScriptの変更前に參照してしまうため
		if(ScrollRoot.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar.barSize <= 1f){
			ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0f;
		}
	}
	/// <summary>
	/// isClick is not cleared here, because the body menu is replaced; OnStart clears it when the
	/// list is built again.
	/// </summary>
	public void ClickListItem(int ID){
		//連打防止
		if(isClick == true) return;
		isClick = true;
		ExabUtility.PlaySE_OK();
		
		// The chosen index is stored globally; the ranking screen and the row classes read it back
		// to find the category's id, name and unit.
		Menu_Endless.rankingID = ID ;
		
		MainMenuScript.changeBodyMenu("Menu_Endless",Menu_Endless.GoMyself,"startRanking",null,false,true,false,false);
	}
}

/// <summary>
/// Category row that remembers its index and forwards presses to the owning list, which must be
/// assigned in the scene.
/// </summary>
public class Menu_EndlessRankingListDragContents : MonoBehaviour {
	
	private int ID;
	public UILabel listName;
	public Menu_EndlessRankingList endlessRankingList;
	
	
	public void setData(string name,int index){
		
		listName.text = name;
		ID = index;
	}
	void ClickListItem(){
		
		endlessRankingList.ClickListItem(ID);
	}
}

/// <summary>
/// Ranking view that switches between the top panel and the paged normal panel, requesting each
/// page from the server.
/// </summary>
public class Menu_EndlessRankingMain : MonoBehaviour {

	API_Access apiAcs;

	GameObject panelObj;
	GameObject originalObj;
	GameObject gridObj;

	//CommonObject
	public GameObject goNormal;
	public GameObject goTop;

	public GameObject buttonSet;
	public UIButton forward;
	public UIButton self_btn;
	public UILabel  self_btn_label;

	public GameObject textBelt;
	public UILabel  update_text;
	
	public GameObject goSlider;
	public UISlider slider;

	public GameObject goOderText;
	public UILabel  oderText;

	//Commonな変數
	bool is_top;
	/// <summary>
	/// When set, the normal request asks for the page holding the player's own rank, and Reset
	/// scrolls to that row.
	/// </summary>
	bool is_self;
	bool is_before;
	/// <summary>
	/// Row of the player within the received page and the number of rows in that page; together
	/// they give the scroll fraction.
	/// </summary>
	int my_index;
	int my_row_max;
	
	/// <summary>
	/// One-based page number sent in normal requests and replaced by the page the server returns.
	/// </summary>
	int page;
	int ranking_id;
	/// <summary>
	/// Both values start at defaults in setData and are replaced by slide_max and row_max from the
	/// top response; OnSliderChange divides by row_max.
	/// </summary>
	int max_ranking_order;
	int row_max;

	//連打防止
	private bool isClick = false; 
	private string upd_text;

	
	/// <summary>
	/// Both panels are briefly activated because GetComponentInChildren skips inactive objects by
	/// default, so the scroll bar could not be attached while they were hidden.
	/// </summary>
	public void OnStart(){

		page = 1;
		is_top = true;
		is_self = false;
		is_before = false;
		
		isClick = false; //連打防止

		goNormal.SetActive(true);
		goTop.SetActive(true);

		goNormal.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		goTop.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();

		goNormal.SetActive(false);
		goTop.SetActive(false);

		buttonSet.SetActive(true);
		textBelt.SetActive(true);
		update_text.text = string.Empty;
		// Adds the parent and local offsets of the menu body corners to get their positions, then
		// moves the button set to the bottom corner's height and the text belt to the top corner's
		// height.
		Vector3 vec = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;
		buttonSet.transform.localPosition = new Vector3(buttonSet.transform.localPosition.x,vec.y,buttonSet.transform.localPosition.z);
		vec = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
		textBelt.transform.localPosition = new Vector3(textBelt.transform.localPosition.x,vec.y,textBelt.transform.localPosition.z);
		slider.sliderValue= 0;
		goOderText.SetActive(false);
	}

	/// <summary>
	/// Entry point: stores the API object and category index, sets the defaults, then loads the top
	/// ranking at once.
	/// </summary>
	public void setData(
		API_Access
		api,int RankngID)
	{
		apiAcs = api;

		ranking_id = RankngID;

		max_ranking_order = 1000;
		row_max		 = 50;

		RankingTopPanelActive();
	}

	//一度すべてのcontentを非表示にする
	void InitContents(GameObject go){
		//画面切り替え
		goNormal.SetActive(false);
		goTop.SetActive(false);
		go.SetActive(true);

		
		//new
		panelObj = go.transform.Find("ScrollPanel").gameObject;
		// Caches the panel, template and grid of the chosen panel; makeContents and Reset use
		// these, so InitContents must run before each rebuild.
		originalObj = go.transform.Find("RankingDragContents").gameObject;
		gridObj = panelObj.transform.Find("ScrollGrid").gameObject;
		
		//一度全て消して行く
		int childCount = gridObj.transform.childCount;
		if(childCount >0){
			for(int i=childCount-1; i>=0; --i){
				Destroy(gridObj.transform.GetChild(i).gameObject);
			}
		}

		// The panel stays hidden until makeContents shows it after the reply arrives.
		go.SetActive(false);

		//前へ回数判定
		forward.isEnabled = !is_top;
		//自分へ回数判定
		self_btn.isEnabled = (!is_self);
	}
	

	//トップランキング表示
	void RankingTopPanelActive(){
		page = 1;
		is_self = false;
		is_top = true;
		InitContents(goTop);
		
		string subCategory = "ランキング ： ";
		MainMenuScript.setUI (MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar,MenuCommon.UI2.None);
		MainMenuScript.setSubCategoryName (subCategory +Menu_Endless.rankingItemList[ranking_id].name ,false);

		Menu_Endless.showInvalid();


		Utility.Log("Exabattlia Ranking Top Access Start");
		Dictionary<string,object> CheckData = new Dictionary<string, object>();
		CheckData.Clear();
		// The request carries the category's server id (not the list index), top=1, and bef=1 only
		// when is_before is set.
		CheckData.Add("ranking_id",Menu_Endless.rankingItemList[ranking_id].id);
		CheckData.Add("top",1);

		if(is_before == true){
			CheckData.Add("bef",1);
		}
		
		
		// The reply goes to successRankingTop and a failure to failureRanking; both clear the
		// invalid overlay shown above.
		apiAcs.StartAccess(DefineURL.ENDLESS_GET_RANKING_DATA,CheckData, successRankingTop, failureRanking, false, false);
	}
	
	//トップランキング取得成功
	void successRankingTop(Dictionary<string,object> table){

		Menu_Endless.closeInvalid();

		Utility.Log("Endless Ranking Start");
		// The reply holds rankDat plus name and party arrays that line up with it by index, the
		// update text, and the slider limits.
		Dictionary<string, object> returnData = (Dictionary<string, object>)table["returnData"];
		
		//rankDatはListなので、Addしなおす
		Dictionary<string, object>[] _rankDat = (Dictionary<string, object>[])returnData["rankDat"];

		Menu_Endless.rankingDataList.Clear();
		
		foreach(Dictionary<string, object> resData in _rankDat){
			Menu_Endless.RankingData tData = new Menu_Endless.RankingData();
			
			// uint.Parse throws on a missing, negative or non-numeric value, which ends the
			// callback before any rows are built.
			tData.uid = uint.Parse(resData["uid"].ToString());
			tData.point = uint.Parse(resData["data"].ToString());
			tData.order = uint.Parse(resData["order_num"].ToString());
			
			Menu_Endless.rankingDataList.Add(tData);
			
		}

		object[] name_tmp = (object[])returnData["name"];
		object[] party_tmp = (object[])returnData["party"];

		// name_tmp[i] and party_tmp[i] are read for each ranking row, so shorter arrays throw an
		// IndexOutOfRangeException.
		for(int i=0; i < Menu_Endless.rankingDataList.Count; ++i){

			Menu_Endless.rankingDataList[i].name = name_tmp[i].ToString();
			Menu_Endless.rankingDataList[i].partyList.Clear();
			// The string "EMPTY" marks a player with no party; any other value is cast to an array
			// of character dictionaries.
			if( party_tmp[i].ToString().CompareTo("EMPTY" ) != 0){
				Dictionary<string, object>[] _charaDat = (Dictionary<string, object>[])party_tmp[i];
				
				foreach(Dictionary<string, object> resData in _charaDat){
					u_character	tChara = new u_character(resData);
					Menu_Endless.rankingDataList[i].partyList.Add(tChara);
				}
			}
			Utility.Log(Menu_Endless.rankingDataList[i].partyList.Count);
		}

		//更新日時
		upd_text = returnData["makeday"].ToString();
		max_ranking_order = int.Parse(returnData["slide_max"].ToString());
		row_max		 = int.Parse(returnData["row_max"].ToString());
		// Shows the range of the first page; with row_max 50 the label reads "1-50".
		oderText.text = 1+"-"+row_max;

		makeContents (goTop);
	}
	

	//通常ランキング表示
	void NormalRankingPanelActive(){
		// Loads one page of the normal ranking, either the slider's page or the page holding the
		// player.
		is_top = false;
		InitContents(goNormal);

		MainMenuScript.setUI (MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar,MenuCommon.UI2.None);

		string subCategory = "ランキング ： ";
		MainMenuScript.setSubCategoryName (subCategory+Menu_Endless.rankingItemList[ranking_id].name ,false);

		Menu_Endless.showInvalid();

		Dictionary<string,object> CheckData = new Dictionary<string, object>();
		CheckData.Clear();
		CheckData.Add("ranking_id",Menu_Endless.rankingItemList[ranking_id].id);
		CheckData.Add("top",0);
		// With self=1 the server picks the page; its page number is read back in
		// successRankingNor.
		CheckData.Add("self",is_self==true?1:0);
		CheckData.Add("page",page);
		
		if(is_before == true){
			CheckData.Add("bef",1);
		}
		
		apiAcs.StartAccess(DefineURL.ENDLESS_GET_RANKING_DATA,CheckData, successRankingNor, failureRanking, false, false);
	}
	
	//通常ランキング取得成功
	void successRankingNor(Dictionary<string,object> table){
		Utility.Log("Exabattlia Exa_Ranking Start");
		Menu_Endless.closeInvalid();
		Dictionary<string, object> returnData = (Dictionary<string, object>)table["returnData"];

		//rankDatはListなので、Addしなおす
		Dictionary<string, object>[] _rankDat = (Dictionary<string, object>[])returnData["rankDat"];
		
		
		Menu_Endless.rankingDataList.Clear();
		// If the player is not found in the page, my_index stays 0 and the view is not scrolled
		// away from the top.
		my_index = 0;
				
		int cnt = 0;
		foreach(Dictionary<string, object> resData in _rankDat){
			Menu_Endless.RankingData tData = new Menu_Endless.RankingData();

			tData.uid = uint.Parse(resData["uid"].ToString());
			tData.point= uint.Parse(resData["data"].ToString());
			tData.order= uint.Parse(resData["order_num"].ToString());
			
			Menu_Endless.rankingDataList.Add(tData);

			//自分の位置を確認しておく
			if(is_self == true && tData.uid == MenuCommon.UserCore.NativeUserID )
				my_index = cnt;

			cnt++;
		}
		my_row_max = cnt;
		
		
		object[] name_tmp = (object[])returnData["name"];

		
		for(int i=0; i < Menu_Endless.rankingDataList.Count; ++i){

			Menu_Endless.rankingDataList[i].name = name_tmp[i].ToString();

			// Normal rows carry no party, so lists left from an earlier top reply are emptied.
			Menu_Endless.rankingDataList[i].partyList.Clear();
		}
		
		page = int.Parse(returnData["page"].ToString());
		
		upd_text = returnData["makeday"].ToString();
		makeContents (goNormal);
	}
	
	
	/// <summary>
	/// Shows the server's errorMessage when the reply has one, otherwise a default message, in an
	/// OK dialog whose button calls pushBackButton on this object.
	/// </summary>
	void failureRanking(Dictionary<string,object> table){
		
		Utility.Log("Exabattlia API TEST Failure");
		Menu_Endless.closeInvalid();
		
		string str = "通信に失敗しました";
		if( table.ContainsKey("returnData")){
			Dictionary<string, object> returnData = (Dictionary<string, object>)table["returnData"];
			if( returnData.ContainsKey("errorMessage")){
				str = returnData["errorMessage"].ToString();
			}
		}

		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK,str, Vector2.zero, gameObject,"pushBackButton","はい",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
	}
	
	
	//contentの生成
	void makeContents(GameObject go){
		
		// Shows the panel and its template so that clones start active; one clone is made per
		// entry in rankingDataList.
		go.SetActive(true);
		originalObj.SetActive(true);
		
		GameObject temp;
		//まずは一覧表作成
		int cnt = 0;
		foreach(Menu_Endless.RankingData t in Menu_Endless.rankingDataList){
			
			temp = Instantiate(originalObj) as GameObject; 
			
			temp.transform.parent = gridObj.transform; //Scrollの設定
			temp.transform.localPosition = new Vector3(1000,200*cnt,0); //最初はいらないので離れさせておく
			temp.transform.localScale = new Vector3(1f,1f,1f);
			temp.name = "Contents"+cnt;
			// The template must carry the component matching the panel: top rows show medals and
			// parties, normal rows show frames.
			if(is_top){ //data更新 
				Menu_EndlessRankingTopData i = temp.GetComponent<Menu_EndlessRankingTopData>();
				i.setData(t);
			}else{
				temp.GetComponent<Menu_EndlessRankingDragContents>().setData(t);
			}
			cnt++;
		}
		//make終わったらまた隠しとく
		originalObj.SetActive(false);
		
		
		StartCoroutine("Reset");		
	}

	
	/// <summary>
	/// Waits one frame so the destroyed rows are gone before repositioning, then waits another so
	/// the panel's shouldMoveVertically reflects the new layout.
	/// </summary>
	private IEnumerator Reset(){
		int wait = 0;
		while( wait < 1){
			wait ++;
			yield return wait;
		}
		panelObj.transform.localPosition = Vector3.zero;
		gridObj.GetComponentInChildren<UIGrid>().Reposition();
		panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset(new Vector2(200,-80),new Vector2(0,0));
		MainMenuScript.setScrollBarLength(panelObj.GetComponentInChildren<BodyCommonDraggableSetting>());
		
		
		// Input is only accepted again here, after the new rows are in place.
		isClick = false;
		update_text.text = upd_text;

		//位置の確認
		wait = 0;
		while( wait < 1){
			wait ++;
			yield return wait;
		}
		if(is_self && panelObj.GetComponent<UIDraggablePanel>().shouldMoveVertically == true ){
			// Scrolls in proportion to the player's row; row 25 of 50 gives 0.02 × 25 = 0.5,
			// halfway down.
			panelObj.GetComponent<BodyCommonDraggableSetting>().setScroll( (1f/my_row_max)*my_index );
		}
	}

	/// <summary>
	/// Closes the error dialog and lets input through again.
	/// </summary>
	void pushBackButton(){
		ExabUtility.PlaySE_OK();
		MainMenuScript.closeMenuWindow();
		isClick = false;
	}

	//トップ
	void TopRanking(){
		if(isClick == true) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		is_self = false;
		// RankingTopPanelActive sets page back to 1 straight away.
		page = 0;
		RankingTopPanelActive();		
	}

	//自分のランキング
	void SelfRanking(){
		if(isClick == true) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		is_self = true;
		NormalRankingPanelActive();		
	}
	
	/// <summary>
	/// Maps the slider to a page; with 1000 orders and 50 rows, max is 20, a value of 0.5 gives
	/// page 11 ("501-550") and 1.0 gives 21, clamped to 20 ("951-1000").
	/// </summary>
	void OnSliderChange(){
		if(isClick == true) return;
		int max=((int)max_ranking_order / (int)row_max);
		page = (int)(slider.sliderValue * max) +1;
		if( page  >max) page= max;
		// When slide_max is below row_max, max is 0 and page is clamped to 0, but the label still
		// shows the first range.
		if(max == 0 ){
			oderText.text = 1+"-"+row_max;
		}else{
			oderText.text  = page*row_max-row_max+1 +"-"+ page*row_max;
		}
	}

	/// <summary>
	/// The range label is shown only while the slider is held.
	/// </summary>
	void OnSliderBtnPress(){
		if(isClick == true) return;
		goOderText.SetActive(true);
	}

	/// <summary>
	/// Releasing commits the slider: it recomputes the page, locks input, leaves self mode and
	/// requests that page.
	/// </summary>
	void OnSliderBtnRelease(){
		if(isClick == true) return;
		OnSliderChange();

		isClick = true;
		is_self = false;
		goOderText.SetActive(false);

		NormalRankingPanelActive();
	}
}

/// <summary>
/// One row of the top panel: name, score, rank, medal and up to charaDat.Length party icons.
/// </summary>
public class Menu_EndlessRankingTopData : MonoBehaviour {

	public GameObject[] charaDat;
	public UILabel userName;
	public UILabel point;
	public UILabel order;
	public UISprite medal;


	public void setData(Menu_Endless.RankingData rTopData){

		userName.text= rTopData.name;
		point.text	 = rTopData.point +
					   Menu_Endless.rankingItemList[Menu_Endless.rankingID].unit;
		order.text	 = rTopData.order+"位";
				
		// The medal is always set here; rank 1 gives index 0 and the sprite "Menu_RankObj_0".
		int index = (int)rTopData.order-1;
		medal.spriteName = "Menu_RankObj_" +  index;

		// All slots are hidden first so a shorter party does not leave icons from an earlier row;
		// a party longer than charaDat throws an IndexOutOfRangeException.
		foreach(GameObject t in charaDat)
			t.SetActive(false);
		
		int cnt = 0;
		foreach(u_character t in rTopData.partyList){
			
			GameObject outGO = charaDat[cnt];
			outGO.SetActive(true);
			
			UISprite OutSprite = outGO.GetComponentInChildren<UISprite>();
			OutSprite.atlas = AssetLoader.GetCharaAtlas();
			// The sprite name uses the character's gid padded to three digits, so gid 7 gives
			// "Menu_Job_007_0".
			string outline = string.Format("Menu_Job_{0:D3}_0",t.getGid());
			OutSprite.spriteName = outline;

			cnt ++;
		}
	}

}
