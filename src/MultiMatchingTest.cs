/*
 * Runs a step-by-step matching test screen. Each OnGUI pass draws the button for the current step,
 * and pressing it or a Photon callback moves step on: web login, master URL lookup,
 * custom-authenticated master connection, server matching, joining the matched room, then
 * disconnecting or loading the battle scene. While in a room, the master client gives each player
 * a slot number in PffmpDefine.PlayerIDs and sends the whole table by RPC to every client. Web
 * calls go through the WebApiTest component on the same object, whose static fields carry the
 * master server and room id from one step to the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using JsonFx.Json;
using UnityEngine.SceneManagement;
using System.IO;

using PffMultiPlay;

/// <summary>
/// マルチプレイテスト.
/// </summary>
public class MultiMatchingTest : Photon.MonoBehaviour
{
	static MultiMatchingTest()
	{
		// The battle test scene this one goes on to.
		SeqList.Entry("Seq_MultiBattleTest", "MultiBattleTest");
	}

	/// <summary> スキン.</summary>
	public GUISkin Skin;

	/// <summary> UserDataのロード出来たかどうか。</summary>
	private bool isInitOK = false;

	/// <summary> ステップ</summary>
	private int step = 0;

	/// <summary> 見出しスタイル.</summary>
	private GUIStyle m_Headline;

	/// <summary> スクロール位置.</summary>
	private Vector2 scrollPos = Vector2.zero;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Start()
	{
		// The scene's other parts (set in the editor): the web API test, the photon view and the skin.
		if(GetComponent<WebApiTest>() == null) gameObject.AddComponent<WebApiTest>();
		if(photonView == null) gameObject.AddComponent<PhotonView>();
		if(Skin == null) Skin = GUI.skin;

		// ユーザーデータロード
		if(File.Exists(UserData.SaveDataFileName))
		{
			// The save data supplies the Uuid sent at login. Without the file, isInitOK stays
			// false and OnGUI offers only a way back to the Launcher scene.
			MenuCommon.InitUserData(false);
			MenuCommon.UserSave = SaveLoadUtility.LoadBinary<UserData.Save>(UserData.SaveDataFileName, UserData.SaveDataCryptoKey);
			isInitOK = true;
		}

		if(PhotonNetwork.connected || PhotonNetwork.connecting)
		{
			PhotonNetwork.Disconnect();
		}

		// With automatic lobby joining off, PUN reports a finished master connection through
		// OnConnectedToMaster, which is what moves step from 2 to 3.
		PhotonNetwork.autoJoinLobby = false;

		// スタイルの設定
		m_Headline = new GUIStyle(this.Skin.label);
		m_Headline.padding = new RectOffset(3, 0, 0, 0);

		// プレイヤーデータ消去
		PffmpDefine.PlayerIDs = new Dictionary<string,int> ();
		PffmpDefine.PlayerIDs.Clear ();

	}

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{

	}

	/// <summary>
	/// ボタン表示と処理.
	/// </summary>
	void OnGUI()
	{
		// 初期化
		GUI.skin = Skin;
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		GUILayout.Space(10);

		// スクロール開始
		scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Width(Screen.width));

		// データなし
		if(!isInitOK)
		{
			GUILayout.Label("Not Find UserData", m_Headline);
			if (GUILayout.Button("Return to Launcher", GUILayout.Width(250)))
			{
				SceneManager.LoadScene("Launcher");
			}

			// スクロール終了
			GUILayout.EndScrollView();
			// The early return must still close the scroll view and horizontal group opened above,
			// or the GUILayout begin and end calls would not match.
			GUILayout.EndHorizontal();

			return;
		}

		GUILayout.Label("Multi Matching", m_Headline);

		// While a web request holds API_Access.AccessSemaphore, a button that does nothing
		// replaces the step button. Since step is raised as soon as a request is sent, this keeps
		// the next request from starting until the semaphore is clear.
		if (API_Access.AccessSemaphore)
		{
			GUILayout.Button("Accessing Please Wait", GUILayout.Width(250));
		}
		else
		{
			switch(step)
			{
			case 0:
				if (GUILayout.Button("LOGIN CREATE", GUILayout.Width(250)))
				{
					// ログイン、ユーザー作成
					GetComponent<WebApiTest>().startCreate();
					this.step ++;
				}
				break;

			case 1:
				if (GUILayout.Button("GET MASTER URL", GUILayout.Width(250)))
				{
					// マスター情報取得
					GetComponent<WebApiTest>().startGetUrl();
					this.step ++;
				}
				break;

			case 2:
				if (GUILayout.Button("CONNECT MASTER", GUILayout.Width(250)))
				{
					// マスター接続
					PhotonNetwork.AuthValues = new AuthenticationValues();
					PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
					// The uid comes from the login at step 0 and the master id from step 1, so
					// both requests must have succeeded before this button is pressed.
					PhotonNetwork.AuthValues.AddAuthParameter("uid", MenuCommon.UserCore.NativeUserID.ToString());
					PhotonNetwork.AuthValues.AddAuthParameter("pass", API_Access.PhotonPass);
					PhotonNetwork.AuthValues.AddAuthParameter("master", WebApiTest.photon_master_id.ToString());
					// step is not raised here. OnConnectedToMaster does that, so a connection that
					// never completes leaves this button in place.
					PhotonNetwork.ConnectToMaster(WebApiTest.photon_master_url, 5055, "YOUR_PHOTON_APP_ID", Define.APP_VERSION);
				}
				break;

			case 3:
				if (GUILayout.Button("MATCHING", GUILayout.Width(250)))
				{
					// マッチング
					GetComponent<WebApiTest>().startMatching();
					this.step ++;

				}

				break;

			case 4:
				// photon_room_id is set only by a successful matching request; until then step 4
				// draws nothing.
				if (!string.IsNullOrEmpty(WebApiTest.photon_room_id))
				{
					if (GUILayout.Button("JOIN OR CREATE ROOM", GUILayout.Width(250)))
					{
						// プレイヤー情報消去
						PffmpDefine.PlayerIDs.Clear ();

						// ルーム作成オプション.
						RoomOptions ro = new RoomOptions ();
						ro.MaxPlayers = (byte)2;
						ro.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable ();
						ro.CustomRoomProperties.Add ("qid", 123456);
						// 部屋情報作成/取得
						PhotonNetwork.JoinOrCreateRoom (WebApiTest.photon_room_id, ro, TypedLobby.Default);
					}
				}
				break;

			case 5:
				if (GUILayout.Button("DISCONNECT PHOTON", GUILayout.Width(250)))
				{
					// Disconnecting makes step 6 here. OnDisconnectedFromPhoton then adds 100 to
					// give 106, which no case draws, until closeSccess sets step back to 0.
					PhotonNetwork.Disconnect();
					this.step ++;
				}
				if (GUILayout.Button("SEQ CHANGE BATTLE", GUILayout.Width(300)))
				{
					// Pauses dispatch of incoming Photon messages while the battle scene loads. It
					// stays paused until something sets it back to true.
					PhotonNetwork.isMessageQueueRunning = false;
					SceneManager.LoadScene("Seq_MultiBattleTest");
					this.step ++;
				}

				break;
			}
		}

		GUILayout.Space(10);

		GUILayout.Label("RoomID : " + WebApiTest.photon_room_id);
		if (PhotonNetwork.inRoom)
		{
			GUILayout.Label("IsMaster : " + PffmpManager.IsMasterClient);
			GUILayout.Label("PlayerNum : " + PffmpManager.PlayerCount);
			GUILayout.Label("MyPlayerID : " + PffmpManager.MyPlayerID);
		}

		GUILayout.Space(10);

		// スクロール終了
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
	}


	/// <summary>
	/// マスターサーバーに接続した時のコールバック.
	/// </summary>
	public virtual void OnConnectedToMaster()
	{
		Debug.Log ("OnConnectedToMaster");
		this.step ++;
	}

	/// <summary>
	/// 部屋を生成した時のコールバック.
	/// </summary>
	public virtual void OnCreatedRoom()
	{
		Debug.Log ("OnCreatedRoom");
	}

	/// <summary>
	/// 部屋に入室した時.
	/// </summary>
	public virtual void OnJoinedRoom()
	{
		Debug.Log ("OnJoinedRoom");

		// PUN does not report the local player's own join through OnPhotonPlayerConnected, so the
		// master assigns its own slot here. With the table cleared just before joining, it gets
		// slot 0.
		if (PffmpManager.IsMasterClient) 
		{
			// 自分のプレイヤー情報を作成・マスターなのでサーバーで行う(マスターは1個目)
			OnPhotonPlayerConnected (PhotonNetwork.player);
		}

		this.step ++;
	}

	/// <summary>
	/// カスタム認証失敗時.
	/// </summary>
	/// <param name="debugMessage">Debug message.</param>
	public virtual void OnCustomAuthenticationFailed(string debugMessage)
	{
		Utility.Log("OnCustomAuthenticationFailed : " + debugMessage);
	}

	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Utility.Log("OnFailedToConnectToPhoton");
	}

	public virtual void OnConnectionFail(DisconnectCause cause)
	{
		Utility.Log("OnConnectionFail");
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		Debug.Log ("OnDisconnectedFromPhoton");

		// Reports the disconnect with scene 0, using the local closeSccess as the result handler.
		// Adding 100 pushes step past every case, hiding all step buttons until that handler
		// resets step to 0.
		GetComponent<WebApiTest>().startDidconnect(0, closeSccess);
		this.step += 100;
	}

	/// <summary>
	/// プレイヤーとの接続が切断した場合.
	/// </summary>
	/// <param name="otherPlayer">Other player.</param>
	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		Utility.Log("OnPhotonPlayerDisconnected");
		Utility.Log("Player ID = " + otherPlayer.ID);

		if (PffmpManager.IsMasterClient) 
		{
			// Only players that were given a slot are removed, and the removal goes through the
			// server to all clients, the master included.
			if (PffmpDefine.PlayerIDs.ContainsKey (otherPlayer.ID.ToString ())) 
			{
				// プレイヤー情報の消去
				object[] args = new object[1];
				args [0] = otherPlayer.ID;
				photonView.RPC ("RPC_Test_RemovePlayerIDs", PhotonTargets.AllViaServer, args);
			}
		}
	}

	private void closeSccess(Dictionary<string, object> ret_data)
	{
		Handheld.StopActivityIndicator();

		step = 0;
	}

	/// <summary>
	/// プレイヤーが入室してきた場合.
	/// </summary>
	/// <param name="newPlayer">New player.</param>
	public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		Utility.Log("OnPhotonPlayerConnected");
		Utility.Log("Player ID = " + newPlayer.ID);

		if (PffmpManager.IsMasterClient) 
		{
			// 空いているプレイヤーIDを取得
			for (int i = 0; i < 4; i++) 
			{
				// Takes the lowest slot from 0 to 3 not yet used as a value. For example, with
				// {"1":0} and new player ID 2, slot 0 is taken, so "2" gets slot 1. A key already
				// present is moved to the free slot; with all four slots in use the player gets
				// none, but the table is still sent.
				if (!PffmpDefine.PlayerIDs.ContainsValue (i)) 
				{
					if (PffmpDefine.PlayerIDs.ContainsKey (newPlayer.ID.ToString ()))
					{
						PffmpDefine.PlayerIDs [newPlayer.ID.ToString ()] = i;
					}
					else
					{
						PffmpDefine.PlayerIDs.Add (newPlayer.ID.ToString (), i);
					}
					break;
				}
			}

			// プレイヤー情報の送信
			if (PffmpDefine.PlayerIDs.Count > 0) 
			{
				// The whole table goes out as a JSON object keyed by player ID string.
				string testData = JsonWriter.Serialize (PffmpDefine.PlayerIDs);
				Utility.Log ("Serialize : " + testData);
				object[] args = new object[1];
				args [0] = testData;
				photonView.RPC ("RPC_Test_AddPlayerIDs", PhotonTargets.AllViaServer, args);
			}
		}
	}

	[PunRPC]
	private void RPC_Test_AddPlayerIDs(string IDs)
	{
		Utility.Log ("Deserialize : " + IDs);
		// Replaces the local table with the master's copy rather than merging, so every client
		// ends up with the same slots.
		PffmpDefine.PlayerIDs = JsonReader.Deserialize<Dictionary<string, int>> (IDs); 
		Utility.Log ("RPC_Test_AddPlayerIDs");
	}

	[PunRPC]
	private void RPC_Test_RemovePlayerIDs(int photonID)
	{
		// Removing an ID that is not in the table does nothing.
		PffmpDefine.PlayerIDs.Remove (photonID.ToString ());
	}

}
