/*
 * Rebuilds the scrolling friend list from Friend_Main.friendList. OnStart destroys the old rows,
 * clones the template once per friend, hides the template and clears the shared row click flag. It
 * then starts Reset, which waits a frame before laying out the grid and restoring the saved scroll
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Friend_FriendList : MonoBehaviour
{
	public GameObject originalObj;
	public GameObject panelObj;
	public GameObject gridObj;

	public void OnStart() {
		Utility.Log ("Friend List Init");
		// The template is activated during cloning so the clones start active, and it is hidden
		// again afterwards.
		originalObj.SetActive(true);
		//すでにあるコンテンツ削除
		int cou = gridObj.transform.childCount;
		if (cou > 0) {
			// Destroy takes effect at the end of the frame, and Reset waits one frame before
			// Reposition, so the grid lays out only the new rows.
			for (int i=cou-1; i>=0; i--) {
				Destroy (gridObj.transform.GetChild (i).gameObject);
			}
		}

		//コンテンツの作成
		for (int i=0; i<Friend_Main.friendList.Count; i++) {
			makeContents(i, Friend_Main.friendList[i]);
		}
		originalObj.SetActive (false);

		Friend_FriendDragContents.isClick = false;

		//リセット処理
		panelObj.GetComponent<UIDraggablePanel> ().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		StartCoroutine("Reset");
	}

	IEnumerator Reset() {
		int cnt = 0;
		// This loop yields exactly once, delaying the layout by a single frame.
		while (cnt < 1) {
			cnt++;
			yield return cnt;
		}

		panelObj.transform.localPosition = Vector3.zero;
		gridObj.GetComponent<UIGrid>().Reposition();
		panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		panelObj.GetComponent<BodyCommonDraggableSetting>().scrollSaveKeyword = "Friend_FriendList";
		panelObj.GetComponent<BodyCommonDraggableSetting>().autoScrollSaveEnable = true;
		panelObj.GetComponent<BodyCommonDraggableSetting>().loadScrollLater("Friend_FriendList" , 2);
		MainMenuScript.setScrollBarLength(panelObj.GetComponent<BodyCommonDraggableSetting>());
	}

	private void makeContents(int index,Friend_Main.Friend fDat) {
		GameObject ins = Instantiate(originalObj) as GameObject;
		ins.transform.parent = gridObj.transform;
		// This is a temporary position, e.g. index 2 gives (1000, 400, 0); the grid's Reposition
		// places the rows afterwards.
		ins.transform.localPosition = new Vector3(1000, 200*index ,0);
		ins.transform.localScale = new Vector3( 1, 1, 1 );
		ins.name = "FriendItem"+index;
		ins.GetComponent<Friend_FriendDragContents>().setData(fDat);
	}
}
