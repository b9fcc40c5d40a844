/*
 * Shows a version-mismatch dialog as soon as the scene starts and stops the handheld activity
 * indicator. Its confirm path refers to VersionUp, which opens the app site URL.
 */
using System;
using UnityEngine;

public class VersionErr : MonoBehaviour {
	public GameObject window_root;

	void Start () {
		Utility.Log("Version Error");

		// This object and the name VersionUp are passed so the dialog can reach the private method
		// below, which is not called anywhere else here.
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, 
		                          "アプリが更新されています\nアプリをバージョンアップしてください" , 
		                          Vector2.zero, 
		                          this.gameObject, 
		                          "VersionUp", 
		                          "更新", 
		                          null, 
		                          null, 
		                          "いいえ",
		                          false,
		                          "プレミアムメモリアを返喚する",
		                          true);

		Handheld.StopActivityIndicator();
	}

	private void VersionUp()
	{
		Application.OpenURL(DefineURL.AppSiteURL);
	}
}
