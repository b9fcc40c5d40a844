/*
 * Builds the mission list from Menu_ExaBattlia.personalAchiveCmpList. Each day gets a row keyed by
 * its turn, and the overall mission row comes last with an ID one past the highest turn. OnClick
 * maps that extra ID back to turn -1 before asking the Menu_ExaBattlia ancestor to open that
 * turn's rewards.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaTurnList : MonoBehaviour {
	
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	
	bool isClick = false;
	
	int max_index = 0;
	
	void makeContents(int index, string title, bool is_cmp)
	{
		GameObject currentThing;
		
		currentThing = (GameObject)Instantiate (ScrollOriginalObj);
		
		currentThing.transform.parent = ScrollGrid.transform;//親を設定
		currentThing.transform.localPosition = new Vector3 (1000, 200*index, 0);//位置
		currentThing.transform.localScale = new Vector3 (1, 1, 1);//サイズ
		currentThing.name = "Contents" + index;
		
		currentThing.GetComponent<Menu_ExaTurnDragContents>().setData(title, index, is_cmp);
	}
	
	public void OnStart()
	{
		ScrollOriginalObj.SetActive(true);
		
		
		int objCount = ScrollGrid.transform.childCount;
		if (objCount > 0) {
			for (int i = objCount - 1; i >= 0; i--) {
				Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		max_index = 0;
		// First pass: every entry except turn -1 becomes a day row labelled turn+1, complete when
		// r_num is at most a_num; max_index tracks the highest turn and never drops below 0.
		foreach (Menu_ExaBattlia.PersonalAchieveComp achieveCmp in Menu_ExaBattlia.personalAchiveCmpList ) 
		{
			
			int turn = achieveCmp.turn +1 ;
			if (turn == 0) {
				
			} else {
				makeContents( achieveCmp.turn , turn+"日目ミッション",(achieveCmp.r_num <= achieveCmp.a_num));
			}
			if (max_index<achieveCmp.turn) {
				max_index = achieveCmp.turn;
			}
		}
		
		isClick = false;
		// Second pass adds the turn -1 entry after the days: with turns 0, 1, 2 and -1, the day
		// rows get IDs 0 to 2 and the overall row gets ID 3.
		foreach (Menu_ExaBattlia.PersonalAchieveComp achieveCmp in Menu_ExaBattlia.personalAchiveCmpList ) 
		{
			
			int turn = achieveCmp.turn +1 ;
			if (turn == 0) {
				makeContents( max_index+1 , "通算ミッション",(achieveCmp.r_num <= achieveCmp.a_num));
			}
		}
		
		ScrollOriginalObj.SetActive(false);
		
		ScrollRoot.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		StartCoroutine("Reset");
	}
	
	/// <summary>
	/// Waits one frame for the deferred Destroy calls, then lays out the grid, resets clipping and
	/// resizes the shared scroll bar.
	/// </summary>
	IEnumerator Reset()
    {
        int cnt = 0;
        while (cnt < 1)
        {
            cnt++;
            yield return cnt;
        }
		ScrollRoot.transform.localPosition = Vector3.zero;
		ScrollGrid.GetComponent<UIGrid>().Reposition();
		
		ScrollRoot.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		
		MainMenuScript.setScrollBarLength(ScrollRoot.GetComponent<BodyCommonDraggableSetting>());		

    }
	
	public void OnClick(int ID)
	{
		if (isClick) {
			return;
		}
		// Stays set until OnStart rebuilds the list, so only the first tap after a build is
		// handled.
		isClick = true;
		
		ExabUtility.PlaySE_OK();
		
		Menu_ExaBattlia.turnNum = ID;
		
		if( max_index < ID )
		{ Menu_ExaBattlia.turnNum = -1; }
		
		Transform trExaBattlia = Find.FindParent(gameObject.transform, "Menu_ExaBattlia");
		trExaBattlia.GetComponent<Menu_ExaBattlia>().TapParsonalRewardTurn();
	}
}
