/*
 * Lazily creates one ItemCheckWindow prefab kept in a static field. Each call reactivates it,
 * refreshes its DropItemWindow data and moves it under the given parent.
 */
using UnityEngine;

// ============
// Quest用ミニウィンドウ
// ============
public class QuestItemWindow : MonoBehaviour
{
	// QuestItemWindowのstaticインスタンス.
	private static GameObject thisObj = null;


	// ========
	// Static New - 生成
	public static GameObject GetInstance(
		GameObject parentObject,
		int layer = 14)
	{
		if (thisObj == null){
			thisObj = Instantiate(	
				Resources.Load("Prefab/ItemCheckWindow")) as GameObject;
		}	
		thisObj.SetActive(true);
		thisObj.GetComponent<DropItemWindow>().DataUpdate();
		
		thisObj.layer = layer;
		// Because the instance is shared, each call takes it away from any previous parent.
		thisObj.transform.parent = parentObject.transform;
		thisObj.transform.localPosition = new Vector3(0,130,-5);
		thisObj.transform.localScale = new Vector3(1,1,1);
		// Sets the layer on the object and its children, not just the root.
		NGUITools.SetLayer(thisObj,thisObj.layer);
		
		return thisObj;
	}
}
