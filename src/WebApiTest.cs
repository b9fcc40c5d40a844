/*
 * Sends the multiplayer web requests (login and create, master URL, matching, close and
 * disconnect) through one API_Access component, added the first time one is needed. Each start
 * method shows the indicator, builds a fresh postData, fills in the default success and failure
 * handlers when none are given, and starts the access; each default handler ends the indicator.
 * Success handlers store the server results in the static fields for master id, master URL and
 * room id, which later requests and the test scenes read, so the requests are meant to run in that
 * order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// using PfiService; (an outside library none of this file's code reads)

/// <summary>
/// Web通信のテスト.
/// </summary>
public class WebApiTest : API_ActionBase
{
	/// <summary>
	/// データ通信用クラス.
	/// </summary>
	private API_Access apiAccessor;

	/// <summary>
	/// Postデータ.
	/// </summary>
	private Dictionary<string, object> postData;

	/** コールバック */
	private Callback mCallback;
	public delegate void Callback();

	/** サーバーのID */
	public static int photon_master_id = 0;
	/** サーバーのURL */
	public static string photon_master_url = string.Empty;
	/** ルームID */
	public static string photon_room_id = string.Empty;
	// ルーム作成フラグ
	public static bool photon_create_room = false;

	////////////////////////////////////////////////////////
	/// テスト用
	////////////////////////////////////////////////////////
	/// <summary>
	/// ログイン + ユーザー作成.
	/// localDataリフレッシュの時も使用する.
	/// </summary>
	public void startCreate(DelegateSuccess success = null, DelegateFailure failure = null, Callback callback = null)
	{
		this.startIndicator();

		if (this.apiAccessor == null)  
		{
			// Added once and reused by every later request on this object.
			this.apiAccessor = gameObject.AddComponent<API_Access>();
		}


		this.postData = new Dictionary<string, object>();
		// Uuid comes from the loaded save data, so MenuCommon.UserSave must be set first.
		this.postData.Add("UUID", MenuCommon.UserSave.Uuid);

		// deviceType is 1 when the OS string contains iPhone and 2 when it contains Android.
		if( SystemInfo.operatingSystem.Contains("iPhone") ) this.postData.Add("deviceType", "1");
		else
		if( SystemInfo.operatingSystem.Contains("Android") ) this.postData.Add("deviceType", "2");
		else
		{
			Utility.Log("[people.create] os not support.");
			this.postData.Add("deviceType", "1");		// 未定義環境はとりあえずiOS
		}

		if(success == null)
		{
			success = this.loginSccess;
		}

		if(failure == null)	// 未指定ならデフォルトを使う
		{
			failure = this.Failure;
		}

		// Stored even when null, replacing any earlier callback. Only loginSccess calls it.
		this.mCallback = callback;
		this.apiAccessor.StartAccess(  DefineURL.Bridge_people_login_create, this.postData, success, failure, true, false );
	}

	/// <summary>
	/// ログインの成功.
	/// </summary>
	/// <param name="ret_data">Ret_data.</param>
	private void loginSccess(Dictionary<string, object> ret_data)
	{
		// OK, Created and Accepted store the user ID, session and name, while the listed error
		// codes only log returnData. Any other code does neither, but the indicator and callback
		// still run.
		switch( (BridgeDefine.ResponseCode)Convert.ToInt32(ret_data["bridgeCode"]) )
		{
		case BridgeDefine.ResponseCode.OK:
		case BridgeDefine.ResponseCode.Created:
		case BridgeDefine.ResponseCode.Accepted:
			// NativeUserID is later sent as the uid in the Photon custom authentication.
			MenuCommon.UserCore.NativeUserID = Convert.ToUInt32( ret_data["nativeUserId"] );
			MenuCommon.UserCore.SessionID    = ret_data["session_id"].ToString();
			MenuCommon.UserCore.UserName = ret_data["user_name"].ToString();
			break;
		case BridgeDefine.ResponseCode.BadRequest:
		case BridgeDefine.ResponseCode.Unauthrized:
		case BridgeDefine.ResponseCode.NotFound:
		case BridgeDefine.ResponseCode.MethodNotAllowed:
		case BridgeDefine.ResponseCode.InternalServerError:
		case BridgeDefine.ResponseCode.ServiceUnavailable:
			//表示
			Utility.Log( Convert.ToString( ret_data["returnData"] ) );
			break;
		}

		this.endIndicator();

		if (this.mCallback != null)
		{
			mCallback();
		}
	}

	/// <summary>
	/// サーバー情報の取得.
	/// </summary>
	public void startGetUrl(DelegateSuccess success = null, DelegateFailure failure = null)
	{
		this.startIndicator();

		if (this.apiAccessor == null)  
		{
			this.apiAccessor = gameObject.AddComponent<API_Access>();
		}


		this.postData = new Dictionary<string, object>();

		if(success == null)
		{
			success = this.getUrlSccess;
		}

		if(failure == null)	// 未指定ならデフォルトを使う
		{
			failure = this.Failure;
		}

		this.apiAccessor.StartAccess(  DefineURL.MULTIPLAY_GET_MASTER_URL, this.postData, success, failure, false, false );
	}

	/// <summary>
	/// マスター情報の取得成功.
	/// </summary>
	/// <param name="ret_data">Ret_data.</param>
	private void getUrlSccess(Dictionary<string, object> ret_data)
	{
		// A missing url or no key throws KeyNotFoundException, and a non-numeric no throws
		// FormatException, before endIndicator runs.
		photon_master_url = ret_data["url"].ToString();
		photon_master_id = Int32.Parse (ret_data ["no"].ToString ());

		this.endIndicator();
	}

	/// <summary>
	/// マッチング.
	/// </summary>
	public void startMatching(DelegateSuccess success = null, DelegateFailure failure = null)
	{
		this.startIndicator();

		if (this.apiAccessor == null)  
		{
			this.apiAccessor = gameObject.AddComponent<API_Access>();
		}

		this.postData = new Dictionary<string, object>();
		this.postData.Add("qid", 123456);
		// photon_master_id comes from startGetUrl and stays 0 if that has not succeeded.
		this.postData.Add("master", photon_master_id);

		if(success == null)
		{
			success = this.matchingSccess;
		}

		if(failure == null)	// 未指定ならデフォルトを使う
		{
			// The default failure handler also disconnects from Photon.
			failure = this.matchingFailure;
		}

		this.apiAccessor.StartAccess(  DefineURL.MULTIPLAY_MATCHING, this.postData, success, failure, false, false );
	}

	/// <summary>
	/// マッチングの成功.
	/// </summary>
	/// <param name="ret_data">Ret_data.</param>
	private void matchingSccess(Dictionary<string, object> ret_data)
	{
		this.endIndicator();

		photon_room_id = ret_data["room_id"].ToString();
		// A create value of 1 sets photon_create_room to true; any other number sets it to false.
		photon_create_room = (Int32.Parse (ret_data ["create"].ToString ()) == 1);
	}

	/// <summary>
	/// マッチングの失敗.
	/// </summary>
	/// <param name="ret_data">Ret_data.</param>
	private void matchingFailure(Dictionary<string, object> ret_data)
	{
		this.endIndicator();

		// When connected, this leads to the scene's OnDisconnectedFromPhoton, which starts its own
		// web request.
		PhotonNetwork.Disconnect ();
	}

	/// <summary>
	/// クローズ.
	/// </summary>
	public void startClose(DelegateSuccess success = null, DelegateFailure failure = null)
	{
		this.startIndicator();

		if (this.apiAccessor == null)  
		{
			this.apiAccessor = gameObject.AddComponent<API_Access>();
		}


		this.postData = new Dictionary<string, object>();

		this.postData.Add("master_id", photon_master_id);
		this.postData.Add("room_id", photon_room_id);
		// isMaster is sent as 1 or 0 rather than as a bool.
		this.postData.Add("isMaster", PffMultiPlay.PffmpManager.IsMasterClient ? 1 : 0);

		if(success == null)
		{
			success = this.closeSccess;
		}

		if(failure == null)	// 未指定ならデフォルトを使う
		{
			failure = this.Failure;
		}

		this.apiAccessor.StartAccess(  DefineURL.MULTIPLAY_CLOSE, this.postData, success, failure, false, false );
	}

	/// <summary>
	/// クローズの成功.
	/// </summary>
	/// <param name="ret_data">Ret_data.</param>
	private void closeSccess(Dictionary<string, object> ret_data)
	{
		this.endIndicator();
	}

	/// <summary>
	/// 切断.
	/// </summary>
	public void startDidconnect(int scene, DelegateSuccess success = null, DelegateFailure failure = null)
	{
		this.startIndicator();

		if (this.apiAccessor == null)  
		{
			this.apiAccessor = gameObject.AddComponent<API_Access>();
		}


		this.postData = new Dictionary<string, object>();

		this.postData.Add("master_id", photon_master_id);
		this.postData.Add("room_id", photon_room_id);
		// scene is sent as given; MultiMatchingTest passes 0.
		this.postData.Add("scene", scene);
		// player_id is the native user ID from login, not a Photon player ID.
		this.postData.Add("player_id", MenuCommon.UserCore.NativeUserID);

		if(success == null)
		{
			success = this.closeSccess;
		}

		if(failure == null)	// 未指定ならデフォルトを使う
		{
			failure = this.Failure;
		}

		this.apiAccessor.StartAccess(  DefineURL.MULTIPLAY_DISCONNECT, this.postData, success, failure, false, false );
	}

	/// <summary>
	/// 失敗.
	/// </summary>
	/// <param name="ret_data">Ret_data.</param>
	private void Failure(Dictionary<string, object> ret_data)
	{
		// The default failure handler shared by the login, URL, close and disconnect requests.
		this.endIndicator();
	}
}
