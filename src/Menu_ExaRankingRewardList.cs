/*
 * Builds a scroll list with one row per Menu_ExaBattlia.rrList entry and passes the tapped row's
 * index back to the parent menu. OnStart empties the grid, clones the template for each entry and
 * starts Reset, which lays out the rows a frame later. ClickListItem stores the index in
 * Menu_ExaBattlia.rrListID before calling TapRankingRewardList on the ancestor named
 * Menu_ExaBattlia.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu_ExaRankingRewardList : MonoBehaviour {
	public GameObject		ScrollRoot;
	public GameObject		ScrollGrid;
	public GameObject		ScrollOriginalObj;
	
	bool isClick;
	
	/// <summary>
	/// Row positions are provisional until UIGrid.Reposition runs in Reset. The index becomes the
	/// row's ID.
	/// </summary>
	void makeContents( Menu_ExaBattlia.RankingReward rDat, int index ){
		GameObject obj = (GameObject)Instantiate( ScrollOriginalObj );
		obj.transform.parent			= ScrollGrid.transform;
		obj.transform.localPosition		= new Vector3( 1000, 200 * index, 0 );
		obj.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
		
		obj.name		= "Contents" + index;
		obj.GetComponent<Menu_ExaRankingRewardListDragContents>().setData( rDat, index );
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
		int c = 0;
		foreach( var rDat in Menu_ExaBattlia.rrList ){
			makeContents( rDat, c );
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
	/// Only OnStart clears isClick, so after one tap later taps are ignored until the list is
	/// rebuilt.
	/// </summary>
	public void ClickListItem( int ID ){
		if( isClick ){ return; }
		isClick				= true;
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rrListID	= ID;

		Transform obj = Find.FindParent( this.gameObject.transform, "Menu_ExaBattlia" );
		obj.GetComponent<Menu_ExaBattlia>().TapRankingRewardList();
	}
}
