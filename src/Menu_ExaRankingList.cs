/*
 * Lists the ranking categories from rankingItemList, labelling each row with its name and indexing
 * it by position. Tapping a row stores that index in rankingID, which ranking rows use to pick a
 * unit, and asks the Menu_ExaBattlia ancestor to open the list. The scroll bar is kept hidden.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaRankingList : MonoBehaviour {

	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	
	private bool isClick = false;
	
	private void makeContents(int index, string title) {
		GameObject addObj;
		
		addObj = (GameObject)Instantiate(ScrollOriginalObj);
		
		// 親子関係を設定
		addObj.transform.parent = ScrollGrid.transform;
		
		// 表示位置を決める
		addObj.transform.localPosition = new Vector3(1000f, 200*index, 0);
		
		// スケールを戻す
		addObj.transform.localScale = new Vector3(1f, 1f, 1f);
		
		addObj.name = "Contents"+index;

		addObj.GetComponent<Menu_ExaRankingListDragContents>().setData(title, index );
	}
	
	public void OnStart() {
		// コンポーネントがオンの状態挿入しないとインスペクターに挿入できなくなるので、コンテンツを入れる前にオンにして挿入した後にオフにしておく
		ScrollOriginalObj.SetActive(true);
		
		// 最初にあるコンテンツを削除
		int count = ScrollGrid.transform.childCount;
		
		if(count > 0) {
			// Destroy takes effect at the end of the frame; Reset lays out the new rows a frame
			// later.
			for(int i = count-1; i >= 0; --i) {
				// 全て削除
				GameObject.Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}

		int ii = 0;
		foreach(Menu_ExaBattlia.RankingItem element in Menu_ExaBattlia.rankingItemList) {
			// ii is the element's position, so the ID sent back on a tap indexes rankingItemList
			// directly.
			makeContents(ii, element.name);
			ii++;
		}

		isClick = false;
		
		ScrollOriginalObj.SetActive(false);
		
		// ドラッグのスクロールバーを忘れずに設定
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		// とりあえず今回のバーは使わない仕様にしておく
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;
		
		// c# なんでか知らんけど 同フレームに描画すると、うまく行かず、描画位置がずれたりするのでちょっと待ってから処理する。
		StartCoroutine("Reset");
	}
	
	// c# なんでか知らんけど 同フレームに描画すると、うまく行かず、描画位置がずれたりするのでちょっと待ってから処理する。
	IEnumerator Reset() {
		// １フレームでうまく行かない事もあったので、数フレーム待つように変更
		int cnt = 0;
		// Yields a single frame before layout.
		while(cnt < 1) {
			cnt++;
			yield return cnt;
		}
		
		// 位置を戻す
		ScrollRoot.transform.localPosition = Vector3.zero;
		ScrollGrid.GetComponent<UIGrid>().Reposition();
		
		// 再配置するとドラッグ範囲の設定が変わるので、ドラッグの範囲再設定をここで行っておく。
		ScrollRoot.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		
		// ドラッグのスクロールバーのサイズを制御
		MainMenuScript.setScrollBarLength(ScrollRoot.GetComponent<BodyCommonDraggableSetting>());
		// A barSize of at most 1 means no scrolling is needed, so the bar is hidden again after
		// its length is recalculated.
		if(ScrollRoot.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar.barSize <= 1) {
			ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;
		}
	}
	
	public void ClickListItem(int ID) {
		// Only the first tap counts until OnStart runs again.
		if(isClick) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rankingID = ID;

		Transform ex = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		ex.GetComponent<Menu_ExaBattlia>().TapRankingList();
	}
}
