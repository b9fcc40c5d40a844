/*
 * Lists the reward categories from Menu_ExaBattlia.rewardItem, labelling each row with its title
 * and giving it the item's id. Tapping a row stores the id in medalListID and opens the matching
 * screen on the Menu_ExaBattlia ancestor. isClick blocks further taps until OnStart runs again.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaMedalList : MonoBehaviour {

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

		addObj.GetComponent<Menu_ExaMedalListDragContents>().setData(title, index );
	}
	
	public void OnStart() {
		// コンポーネントがオンの状態挿入しないとインスペクターに挿入できなくなるので、コンテンツを入れる前にオンにして挿入した後にオフにしておく
		ScrollOriginalObj.SetActive(true);
		
		// 最初にあるコンテンツを削除
		int count = ScrollGrid.transform.childCount;
		
		if(count > 0) {
			// Destroy takes effect at the end of the frame; the delayed Reset then lays out only
			// the new rows.
			for(int i = count-1; i >= 0; --i) {
				// 全て削除
				GameObject.Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}

		foreach(Menu_ExaBattlia.RewardItem element in Menu_ExaBattlia.rewardItem) {
			// The element's id is also passed to the row's setData and is sent back to OnClick as
			// the ID.
			makeContents(element.id, element.title);
		}

		isClick = false;
		
		ScrollOriginalObj.SetActive(false);
		
		// ドラッグのスクロールバーを忘れずに設定
		ScrollRoot.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		// The bar is hidden straight away; Reset hides it again if the content fits.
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
		// A barSize of at most 1 means the list needs no scrolling, so the bar is hidden again
		// after setScrollBarLength.
		if(ScrollRoot.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar.barSize <= 1) {
			ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;
		}
	}
	
	public void OnClick(int ID) {
		// Only the first tap counts; OnStart resets the flag.
		if(isClick) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.medalListID = ID;

		Transform ex = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		
		// Only ids 0, 1 and 3 open a screen; any other id still stores medalListID and sets
		// isClick.
		switch(ID) {
		case 0:
			ex.GetComponent<Menu_ExaBattlia>().TapParsonalReward();
			break;
		case 1:
			ex.GetComponent<Menu_ExaBattlia>().TapQuestMedalList();
			break;
		case 3:
			ex.GetComponent<Menu_ExaBattlia>().TapRankingReward();
			break;
		}
	}
}
