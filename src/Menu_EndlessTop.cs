/*
 * Shows the two tower-side buttons for the endless mode. OnStart hides the debug button and
 * enables or dims goUra according to side_open. Click_Omote and Click_Ura set
 * Menu_Endless.stage_side to 0 or 1 and switch the body menu to Menu_Endless with "startEntrance".
 * isClick lets only the first click act until OnStart runs again.
 */
using UnityEngine;

public class Menu_EndlessTop : MonoBehaviour {

	// 裏ボタンGameObject
	public GameObject goUra;

	// デバッグボタン
	public GameObject goDebug;

	// クリックされたか？
	bool isClick;
	
	//------------------------------------------------------------------
	private void OnStart() {
		goDebug.SetActive(false);
		isClick = false;
		ButtonSetEnable(goUra, Menu_Endless.statusData.side_open);
	}
	
	//------------------------------------------------------------------
	private void ButtonSetEnable(GameObject go, bool enable){
		// Turning colliders off makes the button unclickable, and half alpha shows it as disabled.
		BoxCollider[] bcs = go.GetComponentsInChildren<BoxCollider>();
		foreach(BoxCollider bc in bcs){
			bc.enabled = enable;
		}
		float alpha;
		if(enable){
			alpha = 1;
		}else{
			alpha = 0.5f;
		}
		UISprite[] uss = go.GetComponentsInChildren<UISprite>();
		UILabel[] uls = go.GetComponentsInChildren<UILabel>();
		foreach(UISprite us in uss){
			us.alpha = alpha;
		}
		foreach(UILabel ul in uls){
			ul.alpha = alpha;
		}
		
		
	}
	
	// おもてボタン
	//------------------------------------------------------------------
	private void Click_Omote() {
		
		// この関数に入ったときに連打などで以降の処理を行ってしまわないようにする
		if(isClick)
			return;
		isClick = true;
		
		Menu_Endless.stage_side = 0;
		
		MainMenuScript.changeBodyMenu(
			"Menu_Endless",
			Menu_Endless.GoMyself,
			"startEntrance",
			null, false,
			true,false,false);
	}
	
	// 裏ボタン
	//------------------------------------------------------------------
	private void Click_Ura() {
		// この関数に入ったときに連打などで以降の処理を行ってしまわないようにする
		if(isClick)
			return;
		isClick = true;
		
		Menu_Endless.stage_side = 1;
		
		MainMenuScript.changeBodyMenu(
			"Menu_Endless",
			Menu_Endless.GoMyself,
			"startEntrance",
			null, false,
			true,false,false);
	}

	//------------------------------------------------------------------
	private void Click_Debug() {
	}


}
