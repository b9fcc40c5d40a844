/*
 * Polls the server for new mail and shows Icon to match. Start waits until ExaCheckFlag is set,
 * checks once and only then sets exaWait, so Update never uses apiAcs before it is assigned. After
 * that, Update checks again every 300 real seconds while checkMail is on and no API access is
 * running, and copies the static haveMail onto the icon whenever it changes. success sets
 * haveMail; failure clears it only on returnCode 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Friend_MailCheck : MonoBehaviour {

	/// <summary>
	/// This is static, so any instance's result reaches the icons of all instances through their
	/// own check comparison in Update.
	/// </summary>
	public static bool haveMail = false;
	private bool check;

	public GameObject Icon;

	public bool checkMail = true;

	private API_Access apiAcs;
	private float oldTime;
	/// <summary>
	/// The interval is measured with realtimeSinceStartup, so time scale does not affect it.
	/// </summary>
	private const float INTERVAL = 300f;

	private bool exaWait;

	IEnumerator Start() {
		while (MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().ExaCheckFlag == false) {
			yield return 0;
		}

		apiAcs = gameObject.GetComponent<API_Access>();
		Icon.SetActive( haveMail );
		check = haveMail;

		mailCheck();
		oldTime = Time.realtimeSinceStartup;

		exaWait = true;
	}

	void Update () {

		if (MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().ExaCheckFlag == false) {
			return;
		}

		if (exaWait == false) {
			return;
		}

		//更新処理
		float nowTime = Time.realtimeSinceStartup - oldTime;

		//秒経過かつセマフォOFFならチェック
		if (checkMail == true && nowTime >= INTERVAL && API_Access.AccessSemaphore == false) {
			Utility.Log (Time.realtimeSinceStartup);
			mailCheck();
			oldTime = Time.realtimeSinceStartup;
		}

		//データが更新されていたら変更
		if (check != haveMail) {
			Icon.SetActive( haveMail );
			check = haveMail;
		}
	}

	private void mailCheck() {
		Utility.Log ("check mail");
		Dictionary<string, object> postData_Mail = new Dictionary<string, object>();
		postData_Mail.Clear();
		apiAcs.StartAccess ( DefineURL.MAIL_CHECK, postData_Mail, success, failure, false, false);
	}

	private void success(Dictionary<string, object> retDat) {
		haveMail = true;
		// Both callbacks restart the interval, so it counts from the response and not from the
		// request.
		oldTime = Time.realtimeSinceStartup;
		Utility.Log ("mail come");
	}

	private void failure(Dictionary<string, object> retDat) {
		oldTime = Time.realtimeSinceStartup;
		Utility.Log ("Non mail");

		// returncodeが0は失敗を意味するのでこのタイミングで切って表示を無効にする
		if (retDat.ContainsKey("returnCode") && int.Parse(retDat["returnCode"].ToString()) == 0) {
			haveMail = false;
		}
	}

	void OnDisable(){
	}
}
