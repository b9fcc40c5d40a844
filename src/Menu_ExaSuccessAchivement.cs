/*
 * Builds the achievement reward list from Menu_ExaBattlia.achieveList when OnStart is called. It
 * clears the grid, clones the template row once per reward, and lets the Reset coroutine lay the
 * rows out.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaSuccessAchivement : MonoBehaviour {
	
	public GameObject ScrollRoot;
	public GameObject ScrollGrid;
	public GameObject ScrollOriginalObj;
	
	void makeContents(int index, Menu_ExaBattlia.RewardData reward)
	{
		GameObject currentThing;
		
		currentThing = (GameObject)Instantiate (ScrollOriginalObj);
		
		currentThing.transform.parent = ScrollGrid.transform;//親を設定
		currentThing.transform.localPosition = new Vector3 (1000, 200*index, 0);//位置
		currentThing.transform.localScale = new Vector3 (1, 1, 1);//サイズ
		currentThing.name = "Contents" + index;
		currentThing.GetComponent<Menu_ExaSuccessAchiveDragContents>().setData(reward);
	}
	
	public void OnStart()
	{
		gameObject.transform.localPosition = new Vector3(0f, 0f, -100);
		
		// The template is enabled while cloning so the copies start active, then disabled again
		// after the loop.
		ScrollOriginalObj.SetActive(true);
		
		
		int objCount = ScrollGrid.transform.childCount;
		if (objCount > 0) {
			for (int i = objCount - 1; i >= 0; i--) {
				Destroy(ScrollGrid.transform.GetChild(i).gameObject);
			}
		}
		
		int index = 0;
		foreach (Menu_ExaBattlia.RewardData reward in Menu_ExaBattlia.achieveList ) 
		{
			makeContents( index, reward );
			index++;
		}
		
		
		ScrollOriginalObj.SetActive(false);
		StartCoroutine("Reset");
	}
	
	/// <summary>
	/// Waits one frame so the Destroy calls, which Unity defers to the end of the frame, have
	/// removed the old rows before the grid repositions.
	/// </summary>
	IEnumerator Reset()
    {
        int cnt = 0;
        while (cnt < 1)
        {
            cnt++;
            yield return cnt;
        }
		ScrollGrid.GetComponent<UIGrid>().Reposition();
		ScrollRoot.GetComponent<UIDraggablePanel>().ResetPosition();
    }
}
