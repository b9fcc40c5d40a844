/*
 * Lists ranking reward groups from Menu_Endless.rrList, one cloned row per entry. OnStart clears
 * old rows, builds new ones, re-arms the click latch and starts Reset, which lays out the grid and
 * sizes the scroll bar a frame later. ClickListItem, called from a row, stores the tapped index in
 * Menu_Endless.rrListID and changes the body menu. Menu_EndlessMissionRankingRankList.OnStart then
 * reads that index to choose its group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class Menu_EndlessMissionRankingList : MonoBehaviour
{
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
    private bool isClick = false;
	
    private void makeContents(Menu_Endless.RankingReward rDat, int index)
    {
        var prefab = (GameObject)Instantiate(ScrollOriginalObj);
        prefab.transform.parent = ScrollGrid.transform;
        prefab.transform.localPosition = new Vector3(1000, 200 * index, 0);
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.name = "Contents" + index;
        prefab.GetComponent<Menu_EndlessMissionRankingListDragContents>().setData(rDat, index);
    }
	
	public void OnStart()
	{
		ScrollOriginalObj.SetActive(true);
        int i = ScrollGrid.transform.childCount;
        if (i > 0)
        {
            for(int j = i - 1; j >= 0; j--)
            {
                Destroy(ScrollGrid.transform.GetChild(j).gameObject);
            }
        }
        
        int cnt = 0;
        // cnt counts from 0 in list order, so each row's index is its position in rrList, which
        // later works as an rrList index.
        foreach(Menu_Endless.RankingReward rDat in Menu_Endless.rrList)
        {
            this.makeContents(rDat, cnt);
            cnt ++;
        }
        
        this.isClick = false;

        ScrollOriginalObj.SetActive(false);
		//スクロールバー追加
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		//リストの並び替え
		StartCoroutine ("Reset");
	}
	
	private IEnumerator Reset() {
        int cnt = 0;
        while (cnt < 1) {
            cnt++;
            yield return cnt;
        }
        ScrollRoot.transform.localPosition = Vector3.zero;
        ScrollGrid.GetComponent<UIGrid>().Reposition();
        ScrollRoot.GetComponent<BodyCommonDraggableSetting>().clippingReset();
        MainMenuScript.setScrollBarLength(ScrollRoot.GetComponent<BodyCommonDraggableSetting>());
    }
    
	public void ClickListItem(int ID)
	{
	    // Only the first tap after OnStart is handled; later taps are ignored until the list is
	    // rebuilt.
	    if (this.isClick == false) {
    		this.isClick = true;
    		JalvodexUtility.PlaySE_OK();
    		Menu_Endless.rrListID = ID;
    		MainMenuScript.changeBodyMenu("Menu_Endless",Menu_Endless.GoMyself,"startMissionRankingRankList");
		}
	}
}
