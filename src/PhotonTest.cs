/*
 * Runs the same stepped login, master URL, connect, matching and room-join flow as a plain button
 * list, without slot handling. It joins a lobby named test_lobby and connects with version "1.0".
 * OnConnectedToMaster and OnJoinedRoom advance step, while a disconnect calls startClose and
 * pushes step past every case. The RPC handlers log the values they receive, and PlayerEnQueue and
 * PlayerDeQueue add and take PlayerQueue entries on q_typeA, which Start creates.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.IO;

/// <summary>
/// フォトンテスト.
/// </summary>
public class PhotonTest : Photon.MonoBehaviour
{
	/// <summary> UserDataのロード出来たかどうか。</summary>
	private bool isInitOK = false;

	/// <summary> ステップ</summary>
	private int step = 0;

	/// <summary>
	/// TestQueueRPC casts its argument to this type.
	/// </summary>
	public class RPCObjTest
	{
		public int id;
		public bool flag;
		public string mess;
	}

	/// <summary>
	/// The entry type held in q_typeA.
	/// </summary>
	public class PlayerQueue
	{
		public int playerID;
		public int actionID;
		public int characterID;
		public int actionKind;
	}

	public class RunQueue
	{
		public int playerID;
		public int actionID;
		public int characterID;
		public int actionKind;
	}

	/** private : プレイヤーデータキュー */
	private Queue q_typeA;

	/** private : ランデータキュー */
	private Queue q_typeB;

	/** private : バフ配列 */
	private Queue q_buff;

	/// <summary>
	/// 初期化・起動時一度のみ実行.
	/// </summary>
	void Start()
	{
		// The scene's other parts (set in the editor): the web API test and the photon view.
		if(GetComponent<WebApiTest>() == null) gameObject.AddComponent<WebApiTest>();
		// The RPC handlers below are called through a PhotonView, so the object needs one.
		if(photonView == null) gameObject.AddComponent<PhotonView>();

		// ユーザーデータロード
		if(File.Exists(UserData.SaveDataFileName))
		{
			MenuCommon.InitUserData(false);
			MenuCommon.UserSave = SaveLoadUtility.LoadBinary<UserData.Save>(UserData.SaveDataFileName, UserData.SaveDataCryptoKey);
			isInitOK = true;
		}
		// Lets PUN report the master connection through OnConnectedToMaster, which moves step from
		// 2 to 3.
		PhotonNetwork.autoJoinLobby = false;

		// The queues exist only after Start, so PlayerEnQueue or PlayerDeQueue must not run before
		// it.
		q_typeA = new Queue ();
		q_typeB = new Queue ();
		q_buff = new Queue ();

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
		// Without save data, nothing is drawn at all.
		if(!isInitOK)
		{
			return;
		}

		if (API_Access.AccessSemaphore)
		{
			GUILayout.Button("Accessing Please Wait", GUILayout.Width(300));
		}
		else
		{
			switch(step)
			{
			case 0:
				if (GUILayout.Button("LOGIN CREATE", GUILayout.Width(300)))
				{
					// ログイン、ユーザー作成
					GetComponent<WebApiTest>().startCreate();
					this.step ++;
				}
				break;

			case 1:
				if (GUILayout.Button("GET MASTER URL", GUILayout.Width(300)))
				{
					// マスター情報取得
					GetComponent<WebApiTest>().startGetUrl();
					this.step ++;
				}
				break;

			case 2:
				if (GUILayout.Button("CONNECT MASTER", GUILayout.Width(300)))
				{
					// マスター接続
					PhotonNetwork.AuthValues = new AuthenticationValues();
					PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
					PhotonNetwork.AuthValues.AddAuthParameter("uid", MenuCommon.UserCore.NativeUserID.ToString());
					PhotonNetwork.AuthValues.AddAuthParameter("pass", API_Access.PhotonPass);
					PhotonNetwork.AuthValues.AddAuthParameter("master", WebApiTest.photon_master_id.ToString());
					// step stays at 2 until OnConnectedToMaster raises it.
					PhotonNetwork.ConnectToMaster(WebApiTest.photon_master_url, 5055, "YOUR_PHOTON_APP_ID", "1.0");
				}
				break;

			case 3:
				if (GUILayout.Button("MATCHING", GUILayout.Width(300)))
				{
					// マッチング
					GetComponent<WebApiTest>().startMatching();
					this.step ++;

				}

				break;

			case 4:
				if (!string.IsNullOrEmpty(WebApiTest.photon_room_id))
				{
					if (GUILayout.Button("JOIN OR CREATE ROOM", GUILayout.Width(300)))
					{
						// ルーム作成オプション.
						RoomOptions ro = new RoomOptions ();
						ro.MaxPlayers = (byte)2;
						// The room is joined or created in the lobby named test_lobby rather than
						// the default lobby.
						TypedLobby lobby = new TypedLobby ("test_lobby", LobbyType.Default);
						// 部屋情報作成/取得
						PhotonNetwork.JoinOrCreateRoom (WebApiTest.photon_room_id, ro, lobby);
					}
				}
				break;

			case 5:
				if (GUILayout.Button("DISCONNECT PHOTON", GUILayout.Width(300)))
				{
					// step is not raised here. OnDisconnectedFromPhoton adds 100 to make 105,
					// which draws no button, and nothing in this class sets it back.
					PhotonNetwork.Disconnect();
				}
				break;
			}
		}
	}


	/// <summary>
	/// テストコード.
	/// </summary>
	[PunRPC]
	private void TestRPC(string message, int num, bool flag, PhotonMessageInfo info)
	{
		// info.photonView is the view the RPC arrived through.
		Debug.Log ("TestRPC : ownerId" + info.photonView.ownerId);
		Debug.Log ("TestRPC : viewID" + info.photonView.viewID);

		Debug.Log ("TestRPC : Message = " + message);
		Debug.Log ("TestRPC : Num = " + num);
		Debug.Log ("TestRPC : Flag = " + flag);
	}

	/// <summary>
	/// テストコード(Queue送信)
	/// </summary>
	/// <param name="queue">Queue.</param>
	/// <param name="info">Info.</param>
	[PunRPC]
	private void TestQueueRPC(object queue, PhotonMessageInfo info)
	{
		Debug.Log ("TestRPC : ownerId" + info.photonView.ownerId);
		Debug.Log ("TestRPC : viewID" + info.photonView.viewID);

		RPCObjTest obj = new RPCObjTest ();
		// The cast throws InvalidCastException if the argument is not an RPCObjTest.
		obj = (RPCObjTest)queue;

		Debug.Log ("TestRPC : Message = " + obj.mess);
		Debug.Log ("TestRPC : ID = " + obj.id);
		Debug.Log ("TestRPC : Flag = " + obj.flag);
	}

	/// <summary>
	/// キューにプレイヤーデータを入力する (RPC)
	/// </summary>
	[PunRPC]
	public void PlayerEnQueue(int player, int action, int chara, int kind)
	{
		PlayerQueue pq = new PlayerQueue ();
		pq.playerID = player;
		pq.actionID = action;
		pq.characterID = chara;
		pq.actionKind = kind;

		// Entries come back out in arrival order through PlayerDeQueue.
		this.q_typeA.Enqueue (pq);

		Debug.Log ("PlayerEnQueue");
	}

	[PunRPC]
	public void PlayerDeQueue()
	{
		PlayerQueue pq = new PlayerQueue ();

		// On an empty queue, nothing is taken or logged.
		if (this.q_typeA.Count > 0) 
		{
			pq = (PlayerQueue)this.q_typeA.Dequeue ();

			Debug.Log ("PlayerDeQueue : playerID = " + pq.playerID);
			Debug.Log ("PlayerDeQueue : actionID = " + pq.actionID);
			Debug.Log ("PlayerDeQueue : characterID = " + pq.characterID);
			Debug.Log ("PlayerDeQueue : characterID = " + pq.actionKind);
		}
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
		this.step ++;
	}

	public virtual void OnDisconnectedFromPhoton()
	{
		Debug.Log ("OnDisconnectedFromPhoton");

		GetComponent<WebApiTest>().startClose();
		// startClose sends the master and room ids with this client's master status. The added 100
		// leaves step beyond every case.
		this.step += 100;
	}
}
