/*
 * Builds the top-level endless-mission menu list from Menu_Endless.rewardItem and sends a tap to
 * the matching screen. OnStart clears the grid, clones the template once per entry and uses the
 * entry's id as both its position index and its row ID. It then re-arms the click latch, attaches
 * the shared scroll bar with alpha 0 and starts Reset. A frame later Reset lays out the grid,
 * sizes the bar and keeps it hidden when barSize is 1 or less. OnClick accepts one tap per
 * OnStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class Menu_EndlessMissionList : MonoBehaviour
{
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
    private bool isClick = false;
	
    private void makeContents(int index,string title)
    {
        var prefab = (GameObject)Instantiate(ScrollOriginalObj);
        prefab.transform.parent = ScrollGrid.transform;
        // The start y comes from the entry id, so id 1 gives y 200; Reposition later sets the
        // final layout.
        prefab.transform.localPosition = new Vector3(1000, 200 * index, 0);
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.name = "Contents" + index;
        prefab.GetComponent<Menu_EndlessMissionListDragContents>().setData(title,index);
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
        
        foreach(Menu_Endless.RewardItem rDat in Menu_Endless.rewardItem)           
        {
            this.makeContents(rDat.id, rDat.title);
        }
        
        // Re-arms OnClick so a rebuilt list accepts a tap again.
        this.isClick = false;
        
		ScrollOriginalObj.SetActive(false);
		//スクロールバー追加
		ScrollRoot.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		// 上限値非表示
        ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;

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

		// 更新
		if (ScrollRoot.GetComponentInChildren<UIDraggablePanel>().verticalScrollBar.barSize <= 1)
		{
			ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar.alpha = 0;
		}
    }
    
	public void OnClick(int ID)
	{
	    // The latch blocks repeated taps until OnStart runs again.
	    if (this.isClick == false) {
    		this.isClick = true;
    		JalvodexUtility.PlaySE_OK();
    		Menu_Endless.missionListID = ID;
    		// ID 0 opens the personal data screen and ID 1 the ranking list; any other ID still
    		// sets missionListID and the latch but changes no screen.
    		switch( ID )
    		{
    			case 0: MainMenuScript.changeBodyMenu("Menu_Endless",Menu_Endless.GoMyself,"startMissionPersonalData");break;
    			case 1: MainMenuScript.changeBodyMenu("Menu_Endless",Menu_Endless.GoMyself,"startMissionRankingList");break;
    		}
		}
		
	}
}
