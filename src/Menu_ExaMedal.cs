/*
 * Rebuilds a scrolling reward list. OnStart clears the grid, clones originalObj once for each
 * entry in Menu_ExaBattlia.rewardList, and hooks up the shared scroll bar. Reset then waits one
 * frame before it lays out the grid and resizes the drag limits and the scroll bar.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaMedal : MonoBehaviour {

	public GameObject originalObj;
	public GameObject panelObj;
	public GameObject gridObj;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	// コンテンツ生成
	private void makeContents(int index, Menu_ExaBattlia.RewardData rDat) {
		GameObject addObj;
		
		// originalObj is switched on during OnStart, so each clone starts active even though the
		// template is then switched off.
		addObj = (GameObject)Instantiate(originalObj);
		
		// 親子関係を設定
		addObj.transform.parent = gridObj.transform;
		
		// 表示位置を決める
		addObj.transform.localPosition = new Vector3(1000f, 200*index, 0);
		
		// スケールを戻す
		addObj.transform.localScale = new Vector3(1f, 1f, 1f);
		
		addObj.name = "Contents"+index;

		addObj.GetComponent<Menu_ExaMedalDragContents>().setData(index, rDat );
	}
	
	public void OnStart() {
		// コンポーネントがオンの状態挿入しないとインスペクターに挿入できなくなるので、コンテンツを入れる前にオンにして挿入した後にオフにしておく
		originalObj.SetActive(true);
		
		// 最初にあるコンテンツを削除
		int count = gridObj.transform.childCount;
		
		if(count > 0) {
			// Destroy takes effect only at the end of the frame, so the old children are still
			// counted this frame; Reset's one-frame delay lets Reposition see only the new rows.
			for(int i = count-1; i >= 0; --i) {
				// 全て削除
				GameObject.Destroy(gridObj.transform.GetChild(i).gameObject);
			}
		}

		int ii = 0;
		foreach(Menu_ExaBattlia.RewardData element in Menu_ExaBattlia.rewardList) {
			makeContents(ii, element);
			ii++;
		}
		
		originalObj.SetActive(false);
		
		Utility.Log("ExaMedalDragContents Init");

		// ドラッグのスクロールバーを忘れずに設定
		panelObj.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		// c# なんでか知らんけど 同フレームに描画すると、うまく行かず、描画位置がずれたりするのでちょっと待ってから処理する。
		StartCoroutine("Reset");
	}
	
	// c# なんでか知らんけど 同フレームに描画すると、うまく行かず、描画位置がずれたりするのでちょっと待ってから処理する。
	IEnumerator Reset() {
		// １フレームでうまく行かない事もあったので、数フレーム待つように変更
		int cnt = 0;
		// The loop yields only once, so layout happens on the next frame.
		while(cnt < 1) {
			cnt++;
			yield return cnt;
		}
		
		// 位置を戻す
		panelObj.transform.localPosition = Vector3.zero;
		// The drag limits and the bar length depend on the new layout, so they are reset only
		// after Reposition.
		gridObj.GetComponent<UIGrid>().Reposition();
		
		// 再配置するとドラッグ範囲の設定が変わるので、ドラッグの範囲再設定をここで行っておく。
		panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		
		// ドラッグのスクロールバーのサイズを制御
		MainMenuScript.setScrollBarLength(panelObj.GetComponent<BodyCommonDraggableSetting>());
	}
}
