/*
 * Displays the top entries already held in Menu_ExaBattlia.rankingDataList and makes no request
 * itself. When the middle ranking is open, OnStart rewires the shared utility button to
 * ClickPartChg. It then rebuilds the rows with Menu_ExaRankingTopData and starts Reset, which
 * after one frame lays out the grid and aligns the button set and text belt with the menu body
 * corners. The click handlers only change shared Menu_ExaBattlia state under the isClick lock;
 * ClickPartChg then asks the parent menu to reload through TapRankingList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_ExaRankingTop : MonoBehaviour {
	public	GameObject	originalObj;
	public	GameObject	panelObj;
	public	GameObject	gridObj;
	
	public	UIButton	forward;

	bool				isClick;

	public	GameObject	partChgBtn;

	public	GameObject	buttonSet;
	public	GameObject	textBelt;
	public	UILabel		update_text;
	
	void makeContents( Menu_ExaBattlia.RankingData rDa, int index ){
		GameObject obj = (GameObject)Instantiate( originalObj );
		obj.transform.parent			= gridObj.transform;
		obj.transform.localPosition		= new Vector3( 1000, 200 * index, 0 );
		obj.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
		
		obj.name		= "Contents" + index;
		Menu_ExaRankingTopData class_data = obj.GetComponent<Menu_ExaRankingTopData>();
		class_data.setData( rDa );
	}

	public void OnStart(){
		partChgBtn.SetActive( false );
		// The shared utility button now sends its message to this object. Its label depends on
		// whether rankingPart is 0, naming the part the tap switches to.
		if( Menu_ExaBattlia.isRankingMiddleOpen ){
			UIButtonMessage button			= MainMenuScript.UtilityButtonObject.transform.Find("Button").GetComponent<UIButtonMessage>();
			button.target			= this.gameObject;
			button.functionName		= "ClickPartChg";
			UILabel button_label			= MainMenuScript.UtilityButtonObject.transform.Find("Button/Label").GetComponent<UILabel>();
			if( Menu_ExaBattlia.rankingPart == 0 ){
				button_label.text		= "中間ランキングへ";
			} else {
				button_label.text		= "現在のランキングへ";
			}
		} else {
		}
		originalObj.SetActive( true );
		// 子オブジェクトをすべて削除
		int children = gridObj.transform.childCount;
		if(children > 0) {
			for (int i = children-1; i >= 0; --i) {
				GameObject.Destroy(gridObj.transform.GetChild(i).gameObject);
			}
		}
		
		int c = 0;
		foreach( var rDat in Menu_ExaBattlia.rankingDataList ){
			makeContents( rDat, c );
			c++;
		}
		originalObj.SetActive( false );
		
		update_text.text = Menu_ExaBattlia.ranking_update_text;
		
		forward.isEnabled		= false;
		isClick					= false;
		
		panelObj.GetComponent<UIDraggablePanel>().verticalScrollBar			= MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		StartCoroutine("Reset");
	}

	IEnumerator Reset(){
		// UITable が 起動時Start, OnEnable 関数で初期設定を行うため、
		int cnt = 0;
		while(cnt < 1){
			cnt += 1;
			yield return cnt;
		}
		panelObj.transform.localPosition = Vector3.zero;
		gridObj.GetComponent<UIGrid>().Reposition();
		panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset( new Vector2(0, -80), new Vector2(0, 0) );
		MainMenuScript.setScrollBarLength( panelObj.GetComponent<BodyCommonDraggableSetting>() );

		// Aligns the button set with MenuBodyBR's Y and the text belt with MenuBodyTL's Y, each
		// summed with its parent's local position.
		Vector3 thPos = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;
		buttonSet.transform.localPosition = new Vector3( buttonSet.transform.localPosition.x, thPos.y, buttonSet.transform.localPosition.z );
		Vector3 thPos2 = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
		textBelt.transform.localPosition = new Vector3( textBelt.transform.localPosition.x, thPos2.y, textBelt.transform.localPosition.z );
	}
	/// <summary>
	/// ClickSelfRanking and NextRanking only set rankingSelf and rankingPage and lock isClick. No
	/// reload starts here, and the lock holds until OnStart runs again.
	/// </summary>
	void ClickSelfRanking(){
		if( isClick ){ return; }
		isClick				= true;
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rankingSelf		= 1;
	}
	void NextRanking(){
		if( isClick ){ return; }
		isClick				= true;
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rankingSelf		= 0;
		Menu_ExaBattlia.rankingPage		= 1;
	}
	void ClickPartChg(){
		if( isClick ){ return; }
		isClick				= true;
		ExabUtility.PlaySE_OK();
		// Toggles rankingPart between 0 and 1; any nonzero value goes back to 0.
		if( Menu_ExaBattlia.rankingPart == 0 ){
			Menu_ExaBattlia.rankingPart	= 1;
		} else {
			Menu_ExaBattlia.rankingPart	= 0;
		}
		Transform obj = Find.FindParent( this.gameObject.transform, "Menu_ExaBattlia" );
		obj.GetComponent<Menu_ExaBattlia>().TapRankingList();
	}
}
