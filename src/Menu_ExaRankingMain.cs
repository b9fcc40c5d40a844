/*
 * Shows one ranking in two modes: a top view with party icons, and a paged view the user moves
 * through with a slider or by jumping to their own row. Each mode first clears its panel with
 * InitContents and then requests EXABATTLIA_GET_RANKING_DATA. The success callback refills the
 * shared Menu_ExaBattlia.rankingDataList, makeContents clones one row per entry, and the Reset
 * coroutine lays the rows out a frame later. isClick ignores further taps until Reset or the
 * failure dialog's button clears it. OnStart is expected before setData, because it copies
 * is_before, which every request reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class Menu_ExaRankingMain : MonoBehaviour{
	/// <summary>
	/// True while the top view is shown. It picks which row component makeContents fills and
	/// disables the forward button.
	/// </summary>
	private bool			is_top;
	private bool			is_self;
	private bool			is_before;
	/// <summary>
	/// 1-based page sent with paged requests; it is overwritten by the page the response returns.
	/// </summary>
	private int				page;
	private int				ranking_id;
	/// <summary>
	/// Highest order the slider covers; divided by row_max it gives the page count in
	/// OnSliderChange.
	/// </summary>
	private int				max_ranking_order;
	private int				row_max;
	/// <summary>
	/// Set by the tap handlers and cleared in Reset or pushBackButton, so taps are ignored until
	/// the loaded list is laid out or the failure dialog is closed.
	/// </summary>
	private bool			isClick;
	/// <summary>
	/// makeday text from the last response; Reset shows it once the rows are laid out.
	/// </summary>
	private string			upd_text;

	private API_Access		apiAcs;

	private GameObject		panelObj;
	private GameObject		originalObj;
	private GameObject		gridObj;
	public	GameObject		goNormal;
	public	GameObject		goTop;

	public	GameObject		buttonSet;
	public	UIButton		forward;
	public	UIButton		self_btn;
	public	UILabel			self_btn_label;
	public	GameObject		textBelt;
	public	UILabel			update_text;

	public	GameObject		goSlider;
	public	UISlider		slider;
	public	GameObject		goOderText;
	public	UILabel			oderText;

	/// <summary>
	/// Index of the user's own row in the last self page and that page's row count; Reset scrolls
	/// by their ratio.
	/// </summary>
	private int my_index;
	private int my_row_max;

	public	void	OnStart(){
		page			= 1;
		is_top			= true;
		is_self			= false;
		is_before		= Menu_ExaBattlia.isBefore;
		isClick			= false;
		goNormal.SetActive( true );
		goTop.SetActive( true );
		// GetComponentInChildren skips inactive objects by default, so both panels are switched on
		// just long enough to hook their draggable panels to the shared menu scroll bar.
		goNormal.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		goTop.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		goNormal.SetActive( false );
		goTop.SetActive( false );
		buttonSet.SetActive( true );
		textBelt.SetActive( true );
		update_text.text = string.Empty;


		// Moves the button set to MenuBodyBR's Y, taken as its local position plus its parent's;
		// the text belt gets the same from MenuBodyTL.
		Vector3 pos = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;
		buttonSet.transform.localPosition = new Vector3( buttonSet.transform.localPosition.x, pos.y, buttonSet.transform.localPosition.z );
		Vector3 pos2 = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
		textBelt.transform.localPosition = new Vector3( textBelt.transform.localPosition.x, pos2.y, textBelt.transform.localPosition.z );
		slider.sliderValue = 0;
		goOderText.SetActive( false );
	}

	/// <summary>
	/// Stores the API accessor and the index into Menu_ExaBattlia.rankingItemList. It sets defaults
	/// of 1000 orders and 50 rows, which the server response later replaces, and sends the first
	/// top-ranking request.
	/// </summary>
	public void	setData( API_Access api, int RankngID ){
		apiAcs				= api;
		ranking_id			= RankngID;
		max_ranking_order	= 1000;
		row_max				= 50;

		RankingTopPanelActive();
	}
	
	/// <summary>
	/// Shows only the given panel and caches its scroll panel, row template and grid. It empties
	/// the grid and hides the panel until makeContents shows it again.
	/// </summary>
	private void	InitContents( GameObject go ){
		goNormal.SetActive( false );
		goTop.SetActive( false );
		go.SetActive( true );
		panelObj		= go.transform.Find("ScrollPanel").gameObject;
		originalObj		= go.transform.Find("RankingDragContents").gameObject;
		gridObj			= panelObj.transform.Find("ScrollGrid").gameObject;
		
		// 子オブジェクトをすべて削除
		int children = gridObj.transform.childCount;
		if( children > 0 ){
			// Destroys from the last child down, so each index stays valid during the loop.
			for ( int i = children-1; i >= 0; --i ){
				GameObject.Destroy( gridObj.transform.GetChild(i).gameObject );
			}
		}
		
		go.SetActive( false );
		
		// Forward works only outside the top view; the self button works only when the user's own
		// page isn't already showing.
		forward.isEnabled	= !is_top;
		self_btn.isEnabled	= !is_self;
	}

	/// <summary>
	/// Clones the template once per entry of Menu_ExaBattlia.rankingDataList, so a success callback
	/// must have refilled that list first. Rows get a provisional x of 1000 and a y of 200 per
	/// index; the grid reposition in Reset sets their real layout.
	/// </summary>
	private void	makeContents( GameObject go ){
		go.SetActive(true);
		originalObj.SetActive( true );
		int i = 0;
		foreach( Menu_ExaBattlia.RankingData dat in Menu_ExaBattlia.rankingDataList ){
			GameObject obj = (GameObject)GameObject.Instantiate( originalObj );
			obj.transform.parent			= gridObj.transform;
			obj.transform.localPosition		= new Vector3( 1000, 200 * i, 0 );
			obj.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
			
			obj.name		= "Contents" + i;
			// Top rows carry Menu_ExaRankingTopData with party icons; normal rows carry
			// Menu_ExaRankingDragContents.
			if( is_top ){
				Menu_ExaRankingTopData class_data = obj.GetComponent<Menu_ExaRankingTopData>();
				class_data.setData( dat );
			} else {
				obj.GetComponent<Menu_ExaRankingDragContents>().setData( dat );
			}
			i++;
		}
		originalObj.SetActive( false );
		StartCoroutine("Reset");
	}
	/// <summary>
	/// Resets to page 1 of the top view, blocks the menu with showInvalid and requests the top
	/// list; successRankingTop or failureRanking lifts the block.
	/// </summary>
	private void RankingTopPanelActive(){
		page		= 1;
		is_self		= false;
		is_top		= true;
		InitContents( goTop );

		string str = "ランキング ： ";
		MainMenuScript.setUI( MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar,MenuCommon.UI2.None );
		MainMenuScript.setSubCategoryName( str + Menu_ExaBattlia.rankingItemList[ranking_id].name,false );
		
		Menu_ExaBattlia.showInvalid();

		Utility.Log( "Exabattlia Ranking Top Access Start" );
		Dictionary<string, object> send = new Dictionary<string, object>();
		send.Clear();
		send.Add( "ranking_id", Menu_ExaBattlia.rankingItemList[ranking_id].id );
		// top=1 asks for the top list; the paged request sends 0 and adds self and page. bef is
		// added only while is_before is set.
		send.Add( "top", 1 );
		send.Add( "part", 0 );
		send.Add( "turn", Menu_ExaBattlia.rankingItemList[ranking_id].turn );
		if( is_before ){
			send.Add( "bef", 1 );
		}
		apiAcs.StartAccess( DefineURL.EXABATTLIA_GET_RANKING_DATA, send, successRankingTop, failureRanking, false, false );
	}
	private void successRankingTop(Dictionary<string, object> table){
		Menu_ExaBattlia.closeInvalid();
		Utility.Log( "Exabattlia Exa_Ranking Start" );
		// returnData holds the rankDat rows, name and party arrays indexed like rankDat, and the
		// summary values makeday, slide_max and row_max.
		Dictionary<string, object> rLt			= (Dictionary<string, object>)table["returnData"];
		Dictionary<string, object>[] rankDat	= (Dictionary<string, object>[])rLt["rankDat"];
		Menu_ExaBattlia.rankingDataList.Clear();
		foreach( var rdat in rankDat ){
			Menu_ExaBattlia.RankingData list	= new Menu_ExaBattlia.RankingData();
			list.uid	= uint.Parse( rdat["uid"].ToString() );
			list.point	= uint.Parse( rdat["data"].ToString() );
			list.order	= uint.Parse( rdat["order_num"].ToString() );
			Menu_ExaBattlia.rankingDataList.Add( list );
		}
		object[] name			= (object[])rLt["name"];
		object[] party			= (object[])rLt["party"];
		for( int i = 0; i < Menu_ExaBattlia.rankingDataList.Count; i++ ){
			Menu_ExaBattlia.rankingDataList[i].name = name[i].ToString();
			Menu_ExaBattlia.rankingDataList[i].partyList.Clear();
			// A party entry equal to the string EMPTY means no members; otherwise it is an array
			// of character records, each turned into a u_character.
			if( party[i].ToString().CompareTo("EMPTY") != 0 ){
				Dictionary<string, object>[] partyDat		= (Dictionary<string, object>[])party[i];
				foreach( var partyData in partyDat ){
					u_character prm = new u_character(partyData);
					Menu_ExaBattlia.rankingDataList[i].partyList.Add( prm );
				}
			}
			Utility.Log( Menu_ExaBattlia.rankingDataList[i].partyList.Count );
		}
		upd_text			= rLt["makeday"].ToString();
		max_ranking_order	= int.Parse( rLt["slide_max"].ToString() );
		row_max				= int.Parse( rLt["row_max"].ToString() );
		// The slider label starts on the first page; for example, row_max 50 gives 1-50.
		oderText.text		= "1-" + row_max;
		makeContents( goTop );
	}
	
	/// <summary>
	/// Requests one page of the paged ranking using the current page and is_self. successRankingNor
	/// copies the response's page into page, so a self request lands on whichever page the response
	/// names.
	/// </summary>
	private void NormalRankingPanelActive(){
		is_top		= false;
		InitContents( goNormal );
		MainMenuScript.setUI( MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar,MenuCommon.UI2.None );
		string str = "ランキング ： ";
		MainMenuScript.setSubCategoryName( str + Menu_ExaBattlia.rankingItemList[ranking_id].name,false );		
		Menu_ExaBattlia.showInvalid();
		Dictionary<string, object> send = new Dictionary<string, object>();
		send.Clear();
		send.Add( "ranking_id", Menu_ExaBattlia.rankingItemList[ranking_id].id );
		send.Add( "top", 0 );
		send.Add( "part", 0 );
		send.Add( "self", (is_self ? 1 : 0) );
		send.Add( "page", page );
		send.Add( "turn", Menu_ExaBattlia.rankingItemList[ranking_id].turn );
		if( is_before ){
			send.Add( "bef", 1 );
		}
		apiAcs.StartAccess( DefineURL.EXABATTLIA_GET_RANKING_DATA, send, successRankingNor, failureRanking, false, false );
	}
	private void successRankingNor(Dictionary<string, object> table){
		Utility.Log( "Exabattlia Exa_Ranking Start" );
		Menu_ExaBattlia.closeInvalid();
		Dictionary<string, object> rLt			= (Dictionary<string, object>)table["returnData"];
		Dictionary<string, object>[] rankDat	= (Dictionary<string, object>[])rLt["rankDat"];
		Menu_ExaBattlia.rankingDataList.Clear();
		// my_index stays 0 unless is_self is set and a row's uid matches the native user ID.
		my_index = 0;
		int index = 0;
		foreach( var rdat in rankDat ){
			Menu_ExaBattlia.RankingData list	= new Menu_ExaBattlia.RankingData();
			list.uid	= uint.Parse( rdat["uid"].ToString() );
			list.point	= uint.Parse( rdat["data"].ToString() );
			list.order	= uint.Parse( rdat["order_num"].ToString() );
			Menu_ExaBattlia.rankingDataList.Add( list );
			if( is_self ){
				if( list.uid == MenuCommon.UserCore.NativeUserID ){
					my_index = index;
				}
			}
			index += 1;
		}
		my_row_max = index;
		object[] name			= (object[])rLt["name"];
		for( int i = 0; i < Menu_ExaBattlia.rankingDataList.Count; i++ ){
			Menu_ExaBattlia.rankingDataList[i].name = name[i].ToString();
			// Paged rows get names only. Their party lists are cleared, so no icons carry over
			// from an earlier top load.
			Menu_ExaBattlia.rankingDataList[i].partyList.Clear();
		}
		page				= int.Parse( rLt["page"].ToString() );
		upd_text			= rLt["makeday"].ToString();
		makeContents( goNormal );
	}
	
	/// <summary>
	/// A timeout or error flag in the table selects the first message; any other failure selects
	/// the second. The OK window calls pushBackButton on this object, which clears isClick so the
	/// user can try again.
	/// </summary>
	private void failureRanking(Dictionary<string, object> table){
		Utility.Log( "Exabattlia API TEST Failure" );
		Menu_ExaBattlia.closeInvalid();
		string str = string.Empty;
		if (table.ContainsKey("isTimeout") || table.ContainsKey("isError"))
		{
			str = "通信に失敗しました";
		}
		else
		{
			str = "集計中です\n今しばらくお待ちください";
		}
		
		MainMenuScript.dispMenuWindow(
			MenuCommon.WindowType.OK, 
			str, new Vector2(0,0), this.gameObject, "pushBackButton",
			"はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する" );
	}

	/// <summary>
	/// Each cnt&lt;1 loop yields exactly once, so each wait lasts one frame. After the first frame
	/// the new rows exist, so the grid can reposition and the clipping and scroll bar length can be
	/// reset. Clearing isClick here ends the lock set by the tap handlers.
	/// </summary>
	private IEnumerator Reset(){
		int cnt = 0;
		while(cnt < 1){
			cnt += 1;
			yield return cnt;
		}
		panelObj.transform.localPosition = Vector3.zero;
		gridObj.GetComponentInChildren<UIGrid>().Reposition();
		panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset( new Vector2(200, -80), new Vector2(0, 0) );
		MainMenuScript.setScrollBarLength( panelObj.GetComponentInChildren<BodyCommonDraggableSetting>() );
		isClick			= false;
		update_text.text	= upd_text;

		cnt = 0;
		while(cnt < 1){
			cnt += 1;
			yield return cnt;
		}
		// After a second frame, a self view scrolls to the user's row, but only if the panel can
		// scroll at all. For example, row 25 of 50 gives a scroll of 0.5.
		if( is_self ){
			if( panelObj.GetComponent<UIDraggablePanel>().shouldMoveVertically ){
				panelObj.GetComponent<BodyCommonDraggableSetting>().setScroll( 1.0f / my_row_max * my_index );
			}
		}
	}
		
	// 戻るボタンタップ
	private void pushBackButton(){
		ExabUtility.PlaySE_OK();
		MainMenuScript.closeMenuWindow();
		isClick = false;
	}
	/// <summary>
	/// Returns to the top view; RankingTopPanelActive then sets page back to 1.
	/// </summary>
	private void TopRanking(){
		if( isClick ){ return; }
		isClick = true;
		ExabUtility.PlaySE_OK();
		is_self	= false;
		page	= 0;
		RankingTopPanelActive();
	}
	private void SelfRanking(){
		if( isClick ){ return; }
		isClick = true;
		ExabUtility.PlaySE_OK();
		is_self	= true;
		NormalRankingPanelActive();
	}
	/// <summary>
	/// Maps the slider to a page and updates the range label. max is the integer page count: 1000
	/// orders over 50 rows gives 20. Slider 0.5 yields page 11 and label 501-550; slider 1.0 yields
	/// 21, which is clamped to 20. When max is 0 the label shows the first page and page ends up 0.
	/// </summary>
	private void OnSliderChange(){
		if( isClick ){ return; }
		int max = max_ranking_order / row_max;
		page	= (int)(slider.sliderValue * max) + 1;
		if( page > max ){
			page = max;
		}
		if( max == 0 ){
			oderText.text = "1-" + row_max;
		} else {
			oderText.text = "" + (page * row_max - row_max + 1) + "-" + (page * row_max);
		}
	}
	/// <summary>
	/// Shows the range label only while the slider knob is held.
	/// </summary>
	private void OnSliderBtnPress(){
		if( isClick ){ return; }
		goOderText.SetActive( true );
	}
	/// <summary>
	/// On release, the final slider value picks the page, input is locked, self mode is dropped and
	/// that page is requested.
	/// </summary>
	private void OnSliderBtnRelease(){
		if( isClick ){ return; }
		OnSliderChange();
		isClick				= true;
		is_self				= false;
		goOderText.SetActive( false );
		NormalRankingPanelActive();
	}
}
