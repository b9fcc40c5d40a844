/*
 * Lists the rank bands of the reward chosen by rrListID, one row per Menu_ExaBattlia.rrRankList
 * entry, and marks the band containing the user's own order. The order comes from the first
 * myRankingDataList entry whose column name and turn match the chosen reward. Reset lays the rows
 * out a frame later. A tap stores the row index in rrRankListID before calling
 * TapRankingRewardRank on the Menu_ExaBattlia ancestor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_ExaRankingRewardRankList : MonoBehaviour {
	public GameObject		ScrollRoot;
	public GameObject		ScrollGrid;
	public GameObject		ScrollOriginalObj;
	
	bool isClick;
	
	void makeContents( Menu_ExaBattlia.RankingRewardRank rDat, int index, int my_order ){
		GameObject obj = (GameObject)Instantiate( ScrollOriginalObj );
		obj.transform.parent			= ScrollGrid.transform;
		obj.transform.localPosition		= new Vector3( 1000, 200 * index, 0 );
		obj.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
		
		obj.name		= "Contents" + index;
		obj.GetComponent<Menu_ExaRankingRewardRankListDragContents>().setData( rDat, index, my_order );
	}

	// Use this for initialization
	public void OnStart () {
		ScrollOriginalObj.SetActive( true );
		// 子オブジェクトをすべて削除
		int children = ScrollGrid.transform.childCount;
		if(children > 0) {
			for (int i = children-1; i >= 0; --i) {
				GameObject.Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		string column_name	= Menu_ExaBattlia.rrList[Menu_ExaBattlia.rrListID].column;
		int turn			= Menu_ExaBattlia.rrList[Menu_ExaBattlia.rrListID].turn;
		// -1 stands for no matching entry. Every row receives the same value to test against its
		// band.
		int my_order		= -1;
		foreach( var my in Menu_ExaBattlia.myRankingDataList ){
			if( string.Compare( my.column_name, column_name ) == 0 && my.turn == turn ){
				my_order = my.my_order;
				break;
			}
		}
		
		int c = 0;
		foreach( var rDat in Menu_ExaBattlia.rrRankList ){
			makeContents( rDat, c, my_order );
			c++;
		}
		isClick = false;
		
		ScrollOriginalObj.SetActive( false );
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar			= MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		StartCoroutine( "Reset" );
	}
	IEnumerator Reset(){
		// UITable が 起動時Start, OnEnable 関数で初期設定を行うため、
		int cnt = 0;
		while(cnt < 1){
			cnt += 1;
			yield return cnt;
		}
		ScrollRoot.transform.localPosition = Vector3.zero;
		ScrollGrid.GetComponent<UIGrid>().Reposition();
		ScrollRoot.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		MainMenuScript.setScrollBarLength( ScrollRoot.GetComponent<BodyCommonDraggableSetting>() );
	}
	/// <summary>
	/// Only OnStart clears isClick, so after one tap later taps are ignored until it runs again.
	/// </summary>
	public void ClickListItem( int ID ){
		if( isClick ){ return; }
		isClick	= true;
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rrRankListID	= ID;
		Transform obj = Find.FindParent( this.gameObject.transform, "Menu_ExaBattlia" );
		obj.GetComponent<Menu_ExaBattlia>().TapRankingRewardRank();
	}
}
