/*
 * Builds a scrolling list of reward entries, one row per item in Menu_Endless.rewardList, each
 * cloned from a template object into a grid. OnStart clears the grid's earlier children, clones
 * the template for each entry and hands the entry to the clone's row component. It then hides the
 * template, attaches the shared scroll bar and starts Reset. Reset waits a frame, then resets the
 * panel position, lays out the grid and sizes the scroll bar.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class Menu_EndlessMissionData : MonoBehaviour
{
	public GameObject originalObj;
	public GameObject panelObj;
	public GameObject gridObj;
	
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
    private void makeContents(int index, Menu_Endless.RewardData rDat) 
    {
        // The clone starts at x 1000, y 200 * index (index 3 gives y 600); UIGrid.Reposition in
        // Reset sets the final layout.
        var prefab = (GameObject)Instantiate(originalObj);
        prefab.transform.parent = gridObj.transform;
        prefab.transform.localPosition = new Vector3(1000, 200 * index, 0);
        prefab.transform.localScale = new Vector3(1, 1, 1);
        prefab.name = "Contents" + index;
        prefab.GetComponent<Menu_EndlessMissionDataDragContents>().setData(index, rDat);
    }
    
	public void OnStart()
	{
    	// Instantiate copies the template's active state, so the template is switched on before
    	// cloning and off again once all rows exist.
    	originalObj.SetActive(true);
    	
        int i = gridObj.transform.childCount;
        if (i > 0)
        {
            // Destroy is deferred to the end of the frame, so the old rows still count as children
            // until then.
            for(int j = i - 1; j >= 0; j--)
            {
                Destroy(gridObj.transform.GetChild(j).gameObject);
            }
        }
        
        int cnt = 0;
        foreach(Menu_Endless.RewardData rDat in Menu_Endless.rewardList)
        {
            this.makeContents(cnt, rDat);
            cnt ++;
        }
        
    	originalObj.SetActive(false);
    	
    	//スクロールバー追加
    	panelObj.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
    	
        //リストの並び替え
    	StartCoroutine ("Reset");
	}
	
    /// <summary>
    /// The loop yields exactly once, so the layout below runs on the next frame, after the deferred
    /// Destroy calls and new rows have settled.
    /// </summary>
    private IEnumerator Reset() {
        int cnt = 0;
        while (cnt < 1) {
            cnt++;
            yield return cnt;
        }
        panelObj.transform.localPosition = Vector3.zero;
        gridObj.GetComponent<UIGrid>().Reposition();
        panelObj.GetComponent<BodyCommonDraggableSetting>().clippingReset();
        MainMenuScript.setScrollBarLength(panelObj.GetComponent<BodyCommonDraggableSetting>());
    }
}
