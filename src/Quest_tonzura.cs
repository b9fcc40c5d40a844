/*
 * Sends the flee request with an empty body and records the result in the static errorCode. On
 * success the reply's stamina, when present, updates the user's stamina. On failure a dialog
 * offers retry, which calls startSet again on this object. cleanup only ends the indicator and
 * leaves the GameObject in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static UserData;

/// <summary>
/// とんずら
/// </summary>
public class Quest_tonzura:API_ActionBase {
	//=========== local val.==========//
	private API_Access apiAccessor;
	Dictionary<string,object> postData;
	/// <summary>
	/// Set to -1 by startSet and to 1 by fetchSccess; a failure leaves it at -1.
	/// </summary>
	public static int errorCode;
	
	/// <summary>
	/// とんずらを行う.
	/// </summary>
	public void startSet()
	{
		startIndicator();

		// Each call, including every retry, adds another API_Access component.
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string, object>();
		errorCode = -1;
		apiAccessor.StartAccess(DefineURL.Quest_tonzura, postData, new DelegateSuccess(this.fetchSccess), new DelegateFailure(this.fetchFailure),false,false);
	}

	private void fetchSccess(Dictionary<string,object> ret_data){
		errorCode = 1;

		Utility.HideUtilityWindow();
		if(ret_data.ContainsKey("stamina")){
			MenuCommon.UserCore.Stamina = Convert.ToInt32(ret_data["stamina"]);
		}

		cleanup();
	}
	
	private void fetchFailure(Dictionary<string,object> ret_data){
		Utility.Log("fetch failure");

		Utility.dispUtilityWindow(MenuCommon.WindowType.OK,MenuCommon.WindowTextDataDict[67],Vector2.zero,gameObject,"retry","リトライ",null,null,"いいえ",false,"プレミアムメモリアを返喚する",true);
		cleanup();
	}
	
	/// <summary>
	/// リトライ
	/// </summary>
	private void retry(){
		Utility.HideUtilityWindow();
		startSet();
	}
	
	/// <summary>
	/// シーン終了時に呼び出す関数
	/// </summary>
	private void cleanup()
	{
		endIndicator();
	}
}
