/*
 * Shows a single mail gift item inside a QuestClearQuestItemWindow and closes itself through the
 * main menu's back navigation when confirmed.
 */
using UnityEngine;

public class Friend_ItemWindow : MonoBehaviour
{
	public QuestClearQuestItemWindow qcIw;
	public static bool isClick = false;

	// Use this for initialize

	void OnStart() {

		isClick = false;
	}

	public void setData(Friend_Main.Mail mail) {
		// Only the y and z offsets are kept; after Set the window is centered with x at 0.
		Vector3 ofsSave = qcIw.gameObject.transform.localPosition;
		qcIw.Initialize(gameObject ,null ,false);
		qcIw.Set (mail.item_category, mail.item_setNum, mail.item_quantity,false);
		qcIw.gameObject.transform.localPosition = new Vector3 (0f, ofsSave.y, ofsSave.z);

		isClick = false;

	}


	private void pushConfirmButton(){
		// A confirm that comes in the same frame as an Escape key press is ignored.
		if ( Input.GetKeyDown(KeyCode.Escape)) {
			return;
		}
		// isClick is static and is cleared again each time setData shows a new item.
		if (isClick) {
			return;
		}
		isClick = true;
		JalvodexUtility.PlaySE_OK();
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript> ().pushBackButton_Pop (2);
		Utility.Log ("pushConfirmButton");
	}
}
