/*
 * Sets UIRoot.manualHeight from the screen's height-to-width ratio at 640 wide, but never below
 * 960. The value is computed once and shared through a static field.
 */
using UnityEngine;

//メニューのUI描画領域を設定する。主にiPhoneXへの対応
public class BodyMenuUIRoot : MonoBehaviour {

	private static int menuBodyHeight = 0;
	public static int MenuBodyHeight{
		get{ return menuBodyHeight; }
	}
	
	void Start()
	{
		if(menuBodyHeight == 0)
		{
			//描画領域を拡張 //※旧メインメニュー縦サイクル　1080 × 1920
			menuBodyHeight = Mathf.Max((int)((float)Screen.height / Screen.width * 640), 960);
		}
		gameObject.GetComponent<UIRoot>().manualHeight = menuBodyHeight;
	}
}
