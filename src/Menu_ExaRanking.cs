/*
 * Shows one page of ranking rows from rankingDataList, with paging and part-switch controls.
 * OnStart may point the shared utility button at ClickPartChg, rebuilds the rows, disables the
 * back button on page 1 and starts Reset. Reset lays out the rows and aligns the button set and
 * the text belt with the menu body edges. Each click handler changes rankingPage, rankingPart or
 * rankingSelf on Menu_ExaBattlia and sets isClick, which blocks further clicks until OnStart runs
 * again. Only ClickTopRanking asks the parent to reload through TapRankingList.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaRanking : MonoBehaviour {

	public GameObject originalObj;
	public GameObject panelObj;
	public GameObject gridObj;
	public GameObject partChgBtn;
	public GameObject buttonSet;
	public GameObject textBelt;
	public UILabel update_text;
	public UIButton forward;
	
	private bool isClick = false;

	// コンテンツ生成
	private void makeContents(int index, Menu_ExaBattlia.RankingData rDat) {
		GameObject addObj;
		
		addObj = (GameObject)Instantiate(originalObj);
		
		// 親子関係を設定
		addObj.transform.parent = gridObj.transform;
		
		// 表示位置を決める
		addObj.transform.localPosition = new Vector3(1000f, 200*index, 0);
		
		// スケールを戻す
		addObj.transform.localScale = new Vector3(1f, 1f, 1f);
		
		addObj.name = "Contents"+index;

		addObj.GetComponent<Menu_ExaRankingDragContents>().setData( rDat );
	}
	
	public void OnStart() {
		// とりあえずまず隠しとく
		partChgBtn.SetActive(false);

		if(Menu_ExaBattlia.isRankingMiddleOpen) {
			// ボタンの設定をする
			UIButtonMessage rankingRegisterButton = MainMenuScript.UtilityButtonObject.transform.Find( "Button" ).GetComponent<UIButtonMessage>();
			// Redirects the shared utility button's message to this object, so pressing it calls
			// ClickPartChg.
			rankingRegisterButton.target = gameObject;
			rankingRegisterButton.functionName = "ClickPartChg";


			// ラベルを取得し、ボタンに書かれている文字を決める。
			UILabel label = MainMenuScript.UtilityButtonObject.transform.Find("Button/Label").GetComponent<UILabel>();
			// The label names the other part: part 0 offers the middle ranking, and any other
			// value offers the current one.
			if(Menu_ExaBattlia.rankingPart == 0) {
				label.text = "中間ランキングへ";
			} else {
				label.text = "現在のランキングへ";
			}
		}

		// コンポーネントがオンの状態挿入しないとインスペクターに挿入できなくなるので、コンテンツを入れる前にオンにして挿入した後にオフにしておく
		originalObj.SetActive(true);
		
		// 最初にあるコンテンツを削除
		int count = gridObj.transform.childCount;
		
		if(count > 0) {
			for(int i = count-1; i >= 0; --i) {
				// 全て削除
				GameObject.Destroy(gridObj.transform.GetChild(i).gameObject);
			}
		}
		
		int ii = 0;
		foreach(Menu_ExaBattlia.RankingData element in Menu_ExaBattlia.rankingDataList) {
			makeContents(ii, element);
			ii++;
		}

		originalObj.SetActive(false);

		// forward leads to ClickForwardRanking, which lowers the page, so it is disabled on page
		// 1.
		if(Menu_ExaBattlia.rankingPage == 1) {
			forward.isEnabled = false;
        } else {
			forward.isEnabled = true;
        }

		update_text.text = Menu_ExaBattlia.ranking_update_text;

		isClick = false;
		
		// ドラッグのスクロールバーを忘れずに設定
		panelObj.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		// c# なんでか知らんけど 同フレームに描画すると、うまく行かず、描画位置がずれたりするのでちょっと待ってから処理する。
		StartCoroutine("Reset");
	}
	
	// c# なんでか知らんけど 同フレームに描画すると、うまく行かず、描画位置がずれたりするのでちょっと待ってから処理する。
	IEnumerator Reset() {
		// １フレームでうまく行かない事もあったので、数フレーム待つように変更
		int cnt = 0;
		while(cnt < 1) {
			cnt++;
			yield return cnt;
		}

		// 位置を戻す
		panelObj.transform.localPosition = Vector3.zero;
		gridObj.GetComponent<UIGrid>().Reposition();
		
		// 再配置するとドラッグ範囲の設定が変わるので、ドラッグの範囲再設定をここで行っておく。
		panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset(new Vector2(0,-80), new Vector2(0,0));
		
		// ドラッグのスクロールバーのサイズを制御
		MainMenuScript.setScrollBarLength(panelObj.GetComponent<BodyCommonDraggableSetting>());




		// ↓の処理で使う変数を定義しておく
		Vector3 boundary;
		
		// ボタンの表示位置を調整
		boundary = MainMenuScript.MenuBodyBR.transform.parent.localPosition + MainMenuScript.MenuBodyBR.transform.localPosition;
		
		buttonSet.transform.localPosition = new Vector3(buttonSet.transform.localPosition.x, boundary.y, buttonSet.transform.localPosition.z);
		
		
		// 帯の表示位置を調整
		boundary = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
		
		textBelt.transform.localPosition = new Vector3(textBelt.transform.localPosition.x, boundary.y, textBelt.transform.localPosition.z);
	}
	
	private void ClickTopRanking() {
		if(isClick) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		// Each handler clears rankingSelf before changing the page.
		Menu_ExaBattlia.rankingSelf = 0;
		Menu_ExaBattlia.rankingPage = 1;

		Transform ex = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		ex.GetComponent<Menu_ExaBattlia>().TapRankingList();
	}
	
	private void ClickForwardRanking() {
		if(isClick) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rankingSelf = 0;
		// Lowered by one and held at a minimum of 1.
		Menu_ExaBattlia.rankingPage--;
		if(Menu_ExaBattlia.rankingPage < 1) {
			Menu_ExaBattlia.rankingPage = 1; // 表示無い可能性への対処
        }
	}

	private void ClickNextRanking() {
		if(isClick) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		Menu_ExaBattlia.rankingSelf = 0;
		// There is no upper limit here.
		Menu_ExaBattlia.rankingPage++;
	}

	private void ClickPartChg() {
		if(isClick) return;
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		// Toggles between 0 and 1; any value other than 0 becomes 0.
		if(Menu_ExaBattlia.rankingPart == 0) {
			Menu_ExaBattlia.rankingPart = 1;
		} else {
			Menu_ExaBattlia.rankingPart = 0;
		}
	}
}
