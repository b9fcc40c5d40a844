/*
 * Lists the rank bands of the ranking group chosen by Menu_Endless.rrListID and marks the band
 * that holds the player's own rank. OnStart reads that group's column and turn and finds the
 * matching entry in myRankingDataList to get my_order. It then clones one row per rrRankList entry
 * and passes my_order to each row. Reset lays out the grid a frame later. ClickListItem stores the
 * tapped index in rrRankListID and changes screen once per OnStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class Menu_EndlessMissionRankingRankList : MonoBehaviour
{
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	private bool isClick = false;
    
    private void makeContents(Menu_Endless.RankingRewardRank rDat, int index, int my_order)
    {
        var prefab = (GameObject)Instantiate(ScrollOriginalObj);
        prefab.transform.parent = ScrollGrid.transform;
        prefab.transform.localPosition = new Vector3(1000, 200 * index, 0);
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.name = "Contents" + index;
        prefab.GetComponent<Menu_EndlessMissionRankingRankListDragContents>().setData(rDat, index, my_order);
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
        
        // rrListID must be a valid index into rrList; it is set by
        // Menu_EndlessMissionRankingList.ClickListItem, and an index out of range throws here.
        string column_name = Menu_Endless.rrList[Menu_Endless.rrListID].column;
        int turn = Menu_Endless.rrList[Menu_Endless.rrListID].turn;
        // -1 stays when no entry matches, so no row is marked unless a band's range takes in -1.
        int my_order = -1;
        
        foreach(Menu_Endless.MyRankingData data in Menu_Endless.myRankingDataList)
        {
            // The column name must compare equal and the turn must match; the first match wins.
            if (string.Compare(data.column_name, column_name) == 0 && data.turn == turn) {
                my_order = data.my_order;
                break;
            }
        }
        
        int cnt = 0;
        foreach(Menu_Endless.RankingRewardRank rDat in Menu_Endless.rrRankList)
        {
            this.makeContents(rDat, cnt, my_order);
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
	    // The latch blocks repeated taps until OnStart runs again.
	    if (this.isClick == false) {
    		this.isClick = true;
    		JalvodexUtility.PlaySE_OK();
    		Menu_Endless.rrRankListID = ID;
    		MainMenuScript.changeBodyMenu("Menu_Endless",Menu_Endless.GoMyself,"startMissionRankingData");
		}
	}
}
