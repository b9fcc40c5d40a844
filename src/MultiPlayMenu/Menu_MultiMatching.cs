/*
 * Drives the multiplayer matching screen as a state machine: Update calls SeqController every
 * frame, which starts web API requests or Photon connections according to seqStat, and the API and
 * Photon callbacks move seqStat on. The flow fetches the master server list, connects to the first
 * untried alive master with custom authentication, asks the API for a room ID, hate values and the
 * expected member list, then joins or creates that Photon room. Inside the room the master client
 * assigns party slots 0–3 in the shared PffmpDefine.PlayerIDs map and broadcasts it, each client
 * then broadcasts its own party, and every client rebuilds the party list from dicPartyData. When
 * every one of player_max parties has pressed OK, each client starts the quest on its own. Any
 * failure ends in the Failure state, whose dialog leads to BackMenu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static MenuCommon;
using PffMultiPlay;
using JsonFx.Json;

namespace MultiPlayMenu
{
	/// <summary>
	/// Deriving from Photon.MonoBehaviour supplies photonView for the RPCs below, and Photon
	/// delivers callbacks such as OnJoinedRoom to the public methods of the same name.
	/// </summary>
	public class Menu_MultiMatching : Photon.MonoBehaviour // MonoBehaviour
	{
		// =========== 定義(ネストされたクラスなど) =========== //
		private enum MMSeqStat
		{
			/// <summary>
			/// Idle state; SeqController leaves it only once both api and mDatSet have been
			/// assigned.
			/// </summary>
			Non,
			StartGetMasterUrl,
			GettingMasterUrl,
			StartConnectMaster,
			ConnectingMaster,
			StartMatchRoom,
			MatchingRoom,
			StartJoinRoom,
			ConnectingRoom,
			/// <summary>
			/// Set by RPC_AddPlayerIDs; the next Update sends this client's party and moves on to
			/// WaitingForStart.
			/// </summary>
			SendParty,
			WaitingForStart,
			/// <summary>
			/// SeqController shows the error dialog once and then switches to End, a state it does
			/// nothing in.
			/// </summary>
			Failure,
			Disconnected,
			End,
		}



		// =========== プロパティ =========== //
		public API_Access apiAccess { get{return api;} set{api = value;} }



		// =========== メンバ変数 =========== //
		// シーケンス状態
		private MMSeqStat seqStat;

		// API通信管理
		private API_Access api;

		// 接続管理サーバ情報
		private string masterUrl;
		/// <summary>
		/// The chosen master's no, sent as the "master" auth parameter and as master_id in every
		/// later API request.
		/// </summary>
		private int masterID;

		// ルームID
		private string roomID;

		// 共通表示管理
		public MatchingDataSet mDatSet;
		/// <summary>
		/// PTListOrgObj is an inactive template row that is cloned into PTListGridObj, once per
		/// list entry.
		/// </summary>
		public GameObject PTListScrollObj;
		public GameObject PTListGridObj;
		public GameObject PTListOrgObj;

		// パーティ情報
		private Dictionary<int, PartyData> dicPartyData;

		// ルームメンバー情報
		private List<RoomMember> lisMember;

		// マスターサーバ情報
		private List<PhotonMasterData> lisMasterData;
		/// <summary>
		/// The master entry now being tried; OnConnectedToMaster reads its playerLimit.
		/// </summary>
		private PhotonMasterData connectMaster;

		// メッセージ一時保存
		private string erroMessage;

		// 状態取得
		private bool inRoom;
		/// <summary>
		/// Set before a deliberate disconnect so that OnDisconnectedFromPhoton goes back to the
		/// previous menu instead of retrying a master or removing the room.
		/// </summary>
		private bool isBackForced;

		private int frameCnt;



		// =========== 関数(Unityイベント) =========== //
		// ========================================== //
		// Use this for initialization
		void Start()
		{

		}

		// ========================================== //
		private void OnStart()
		{
			// A fixed view ID gives this component the same view on every client, so RPCs sent by
			// one client reach this script on the others.
			photonView.viewID = 1;

			inRoom = false;
			isBackForced = false;
			erroMessage = string.Empty;

			// If a connection is still open, it is closed with isBackForced set, so the disconnect
			// callback leaves the screen and the rest of setup is skipped.
			if(PhotonNetwork.connected || PhotonNetwork.connecting)
			{
				isBackForced = true;
				PhotonNetwork.Disconnect();
				return;
			}

			// With lobby auto-join off, OnConnectedToMaster fires straight after connecting, which
			// is where matching starts.
			PhotonNetwork.autoJoinLobby = false;

			// マルチプレイシーケンス状態初期化
			this.seqStat = MMSeqStat.Non;

			// 各Photon共通定義初期化
			if(PffmpDefine.PlayerIDs == null)
			{
				// PlayerIDs maps a Photon player ID, as a string, to a party slot number; it is
				// static and shared with other multiplayer code, so it is emptied here.
				PffmpDefine.PlayerIDs = new Dictionary<string,int>();
			}
			PffmpDefine.PlayerIDs.Clear();

			// パーティ情報初期化
			dicPartyData = new Dictionary<int, PartyData>();

			// ルーム情報初期化
			lisMember = new List<RoomMember>();

			// マスター情報初期化
			lisMasterData = new List<PhotonMasterData>();

			// プレイヤー情報初期化
			PTListOrgObj.SetActive(false);
			// Children are destroyed from the last index down; Destroy takes effect at frame end,
			// so childCount and the indices stay valid for the whole loop.
			int childCnt = PTListGridObj.transform.childCount;
			frameCnt = 0;
			if(childCnt > 0)
			{
				for(int i = (childCnt - 1);i>=0;--i)
				{
					GameObject.Destroy(PTListGridObj.transform.GetChild(i).gameObject);
				}
			}
		}

		// ========================================== //
		// Update is called once per frame
		void Update()
		{
			SeqController();
		}

		// ========================================== //
		private void SeqController()
		{
			switch(this.seqStat)
			{
			// 非同期処理前状態
			case MMSeqStat.Non:
				// api and mDatSet are set from outside; nothing starts until both exist.
				if(api != null && mDatSet != null)
					seqStat = MMSeqStat.StartGetMasterUrl;
				break;

			// マルチ通信用マスターサーバ情報取得
			case MMSeqStat.StartGetMasterUrl:
				// GetMasterStart changes seqStat itself, so this case runs only once.
				GetMasterStart();
				break;

			// マルチ通信用マスターサーバ情報取得
			case MMSeqStat.ConnectingMaster:
				// Waiting state; successGetMaster, the Photon callbacks or a failure callback move
				// it on.
				break;

			// マルチ通信用ルーム情報取得要求
			case MMSeqStat.StartMatchRoom:
				// MatchingStart sets ConnectingRoom at once, so the request is sent only once.
				MatchingStart();
				break;

			// マルチ通信用ルーム情報取得要求
			case MMSeqStat.ConnectingRoom:
				// Waiting state; OnJoinedRoom or failureMatching moves it on.
				break;

			// パーティデータ送信
			case MMSeqStat.SendParty:
				// SendPartyData switches to WaitingForStart first, so each SendParty state sends
				// exactly one party.
				SendPartyData();
				break;

			// マルチ通信スタート
			case MMSeqStat.WaitingForStart:
				// Waiting state; players joining re-enter SendParty through RPC_AddPlayerIDs, and
				// all players ready leads to GoToQuest.
				break;

			// 失敗
			case MMSeqStat.Failure:
				// erroMessage is empty unless a step set it, in which case FailureMessage uses its
				// default text.
				FailureMessage(erroMessage);
				this.seqStat = MMSeqStat.End;
				break;

			// ルームから退出
			case MMSeqStat.Disconnected:
				// Set after an in-room disconnect while RemoveRoom's request runs; its callbacks
				// leave the screen or report failure.
				break;
			}
		}

		// ========================================== //
		// マスター情報を取得
		private void GetMasterStart()
		{
			// The indicator and input mask stay up on success until OnJoinedRoom closes them; only
			// the failure callback closes them here.
			Menu_DownloadingScript.startIndicator();
			MainMenuScript.dispMenuInputMask();

			// 送信データ準備
			Dictionary<string, object> post_datas = new Dictionary<string,object>();
			post_datas.Clear();

			// マスター情報取得開始
			api.StartAccess( DefineURL.MULTIPLAY_GET_MASTER_URL, post_datas, successGetMaster, failureGetMaster, false);

			// ステータスをポスト処理開始に変更
			this.seqStat = MMSeqStat.ConnectingMaster;
		}

		// ========================================== //
		// マスター情報取得が成功したときに呼ばれる
		private void successGetMaster(Dictionary<string,object> retDat)
		{
			// マスター情報リストを初期化
			lisMasterData.Clear();

			// 取得データの展開
			Dictionary<string, object>[] retMDat = (Dictionary<string, object>[])retDat["master"];
			// Each entry of retDat["master"] becomes one PhotonMasterData; int.Parse throws if a
			// numeric field is not a number, and isAlive is true only when "alive" is exactly 1.
			foreach( var ret in retMDat)
			{
				// マスター情報取得
				PhotonMasterData pmDat = new PhotonMasterData();
				pmDat.no			= int.Parse(ret["no"].ToString());
				pmDat.url			= ret["url"].ToString();
				pmDat.roomLimit		= int.Parse(ret["roomLimit"].ToString());	
				pmDat.playerLimit	= int.Parse(ret["playerLimit"].ToString());	
				pmDat.isAlive		= int.Parse(ret["alive"].ToString()) == 1 ? true : false;

				// check marks whether ConnectToMaster has already tried this master.
				pmDat.check = false;
				lisMasterData.Add(pmDat);
			}

			// マスターに接続
			ConnectToMaster();
		}

		// ========================================== //
		
		// マスターサーバに接続を試みる
		private void ConnectToMaster()
		{
			// Takes the first entry in list order that is alive and not yet tried, and marks it
			// tried. For example, with masters [A alive, B dead, C alive], the first call picks A,
			// a retry picks C, and a third call finds none and fails.
			connectMaster = null;

			// 接続先選定
			foreach(var mDat in lisMasterData)
			{
				if(!mDat.check && mDat.isAlive)
				{
					mDat.check = true;
					connectMaster = mDat;
					break;
				}
			}

			if(connectMaster != null)
			{
				// マスター情報を取得
				this.masterUrl = connectMaster.url;
				this.masterID = connectMaster.no;

				// 認証情報を作成
				PhotonNetwork.AuthValues = new AuthenticationValues();
				PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
				// Custom authentication sends the user ID, the shared Photon password and the
				// chosen master number to the auth service.
				PhotonNetwork.AuthValues.AddAuthParameter("uid", MenuCommon.UserCore.NativeUserID.ToString());
				PhotonNetwork.AuthValues.AddAuthParameter("pass", API_Access.PhotonPass);
				PhotonNetwork.AuthValues.AddAuthParameter("master", masterID.ToString());

				// マスターサーバに接続
				PhotonNetwork.ConnectToMaster(masterUrl, 5055, "YOUR_PHOTON_APP_ID",  Define.APP_VERSION);
			}
			else
			{
				// 全マスターが過負荷状態だった場合、失敗扱い
				this.seqStat = MMSeqStat.Failure;
				// Reached when no alive, untried master is left; this message replaces the default
				// one in FailureMessage.
				erroMessage = "現在アクセスが集中しているため\n接続制限を行っています\nしばらくお待ちください";
			}
		}

		// ========================================== //
		// マスター情報取得が失敗したときに呼ばれる
		private void failureGetMaster(Dictionary<string,object> retDat)
		{
			// Closes the indicator and mask that GetMasterStart opened.
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			// ステータスを通信エラーに変更
			this.seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// Photonサーバ接続成功
		public virtual void OnConnectedToMaster()
		{
			Utility.Log("OnConnectedToMaster");
			Utility.Log("countOfRooms = " + PhotonNetwork.countOfRooms);
			Utility.Log("countOfPlayers = " + PhotonNetwork.countOfPlayers);
			Utility.Log("countOfPlayersInRooms = " + PhotonNetwork.countOfPlayersInRooms);
			Utility.Log("countOfPlayersOnMaster = " + PhotonNetwork.countOfPlayersOnMaster);

			// A full master is rejected by disconnecting; inRoom is still false, so
			// OnDisconnectedFromPhoton calls ConnectToMaster to try the next one. For example,
			// with playerLimit 100 and 100 players in rooms, the next master is tried.
			if(PhotonNetwork.countOfPlayersInRooms >= connectMaster.playerLimit)
			{
				PhotonNetwork.Disconnect();
				return;
			}

			// マッチング処理開始
			this.seqStat = MMSeqStat.StartMatchRoom;
		}

		// ========================================== //
		// Photonサーバ接続失敗
		public virtual void OnCustomAuthenticationFailed(string debugMessage)
		{
			Utility.Log("OnCustomAuthenticationFailed : " + debugMessage);

			// Authentication rejection goes straight to the error dialog without trying another
			// master.
			this.seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// マルチプレイマッチング情報取得
		private void MatchingStart()
		{
			// Cleared so RemoveRoom skips its API call if a disconnect comes before a room ID is
			// received.
			roomID = string.Empty;

			Menu_DownloadingScript.startIndicator();
			MainMenuScript.dispMenuInputMask();

			// 送信データ準備
			Dictionary<string, object> post_datas = new Dictionary<string,object>();
			post_datas.Clear();
			post_datas.Add("qid"	, mDatSet.quest_id);
			post_datas.Add("master"	, masterID);

			// マルチプレイマッチング情報取得開始
			api.StartAccess( DefineURL.MULTIPLAY_MATCHING, post_datas, successMatching, failureMatching, false);

			// ステータスをポスト処理開始に変更
			this.seqStat = MMSeqStat.ConnectingRoom;
		}

		// ========================================== //
		// マルチプレイマッチング情報取得成功したときに呼ばれる
		private void successMatching(Dictionary<string,object> retDat)
		{
			// ルームIDを保存
			roomID = retDat["room_id"].ToString();

			// ヘイト値を取得
			Menu_Multi.dicHate = new Dictionary<string, int>();
			// dicHate is rebuilt on each match; Add throws if two entries share an action_name.
			Dictionary<string, object>[] retHat = (Dictionary<string, object>[])retDat["hate"];
			foreach( var ret in retHat)
			{
				Menu_Multi.dicHate.Add(ret["action_name"].ToString(), int.Parse(ret["value"].ToString()));

				Utility.Log("Hate Rate : " +  ret["action_name"] + " = " + ret["value"]);
			}

			// ルームメンバーを取得
			lisMember.Clear();
			// The member list is optional; each expected user starts as not present until
			// CheckMember finds their party.
			if(retDat.ContainsKey("member"))
			{
				Dictionary<string, object>[] retMem = (Dictionary<string, object>[])retDat["member"];
				foreach( var ret in retMem)
				{
					RoomMember member = new RoomMember();
					member.userID = ret["uid"].ToString();
					member.isExistence = false;

					lisMember.Add(member);
				}
			}

			// The slot map is emptied before joining; the room's master client fills it again and
			// broadcasts it.
			PffmpDefine.PlayerIDs.Clear();
			// 指定ルームに参加（無ければ作成）
			RoomOptions mRoomOptions = new RoomOptions() {MaxPlayers = (byte)mDatSet.player_max};
			// MaxPlayers is player_max cast to byte, and the quest ID is stored as the custom room
			// property "qid"; JoinOrCreateRoom joins the room with the server-given ID or creates
			// it.
			mRoomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
			mRoomOptions.CustomRoomProperties.Add("qid", mDatSet.quest_id);
			PhotonNetwork.JoinOrCreateRoom(roomID , mRoomOptions, TypedLobby.Default);
		}

		// ========================================== //
		// マルチプレイマッチング情報取得失敗したときに呼ばれる
		private void failureMatching(Dictionary<string,object> retDat)
		{
			// Closes the indicator and mask that MatchingStart opened.
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			// ステータスを通信エラーに変更
			this.seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// ルーム作成
		public virtual void OnCreatedRoom()
		{
			Utility.Log("OnCreatedRoom");
		}

		// ========================================== //
		// 既存ルームへ参加
		public virtual void OnJoinedRoom()
		{
			// From here on, a disconnect is treated as leaving the room (RemoveRoom) rather than
			// as a master rejection.
			inRoom = true;

			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			Utility.Log("OnJoinedRoom");
			Utility.Log("countOfRooms = " + PhotonNetwork.countOfRooms);
			Utility.Log("countOfPlayers = " + PhotonNetwork.countOfPlayers);
			Utility.Log("countOfPlayersInRooms = " + PhotonNetwork.countOfPlayersInRooms);
			Utility.Log("countOfPlayersOnMaster = " + PhotonNetwork.countOfPlayersOnMaster);

			this.seqStat = MMSeqStat.WaitingForStart;

			// After 5 seconds CheckMember compares the server's member list with the parties
			// received so far.
			Invoke("CheckMember", 5.0f);

			// Photon does not call OnPhotonPlayerConnected for the local player, so the master
			// client assigns its own slot here.
			if(PffmpManager.IsMasterClient)
			{
				OnPhotonPlayerConnected(PhotonNetwork.player);
			}
		}

		// ========================================== //
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
		{
			Utility.Log("OnFailedToConnectToPhoton");

			// Connection errors go straight to the error dialog.
			seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		public virtual void OnConnectionFail(DisconnectCause cause)
		{
			Utility.Log("OnConnectionFail");

			seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// ルームから退出
		public virtual void OnDisconnectedFromPhoton()
		{
			// There are three outcomes: a requested back goes to the previous menu, a disconnect
			// outside a room retries the next master, and leaving a room asks the server to remove
			// this user.
			if(isBackForced)
			{
				MainMenuScript.closeFooterInputMask();
				MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
				return;
			}
			else if(!inRoom)
			{
				ConnectToMaster();
				return;
			}

			Utility.Log("OnDisconnectedFromPhoton");

			seqStat = MMSeqStat.Disconnected;

			// ルームからのリムーブ処理
			RemoveRoom(MenuCommon.UserCore.NativeUserID.ToString());
		}

		// ========================================== //
		// ルームリムーブ
		private void RemoveRoom(string userID)
		{
			if(string.IsNullOrEmpty(roomID))
			{
				return;
			}

			Menu_DownloadingScript.startIndicator();
			MainMenuScript.dispMenuInputMask();

			// 送信データ準備
			Dictionary<string, object> post_datas = new Dictionary<string,object>();
			post_datas.Clear();
			post_datas.Add("player_id", userID);
			post_datas.Add("master_id", masterID);
			post_datas.Add("room_id"	, roomID);
			post_datas.Add("scene"	, 0);

			// ルームリムーブ開始
			api.StartAccess( DefineURL.MULTIPLAY_DISCONNECT, post_datas, successRemoveRoom, failureRemoveRoom, false);
		}

		// ========================================== //
		// ルームリムーブ成功したときに呼ばれる
		private void successRemoveRoom(Dictionary<string,object> retDat)
		{
			// Once removal succeeds, the input masks close and the menu goes back.
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			MainMenuScript.closeFooterInputMask();

			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
		}

		// ========================================== //
		// ルームリムーブ失敗したときに呼ばれる
		private void failureRemoveRoom(Dictionary<string,object> retDat)
		{
			// Closes the indicator and mask that RemoveRoom opened, then shows the error dialog.
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			// ステータスを通信エラーに変更
			this.seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// 他ユーザーの退出時に呼ばれます（このクライアントは入室済みです）
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
		{
			Utility.Log("OnPhotonPlayerDisconnected");
			Utility.Log("Player ID = " + otherPlayer.ID);

			// マスタークライアント時のみ
			if(PffmpManager.IsMasterClient)
			{
				// 退出ユーザーの情報を除去する
				if(PffmpDefine.PlayerIDs.ContainsKey(otherPlayer.ID.ToString()))
				{
					// Only the master client broadcasts the removal, and it goes to everyone,
					// itself included, so every client drops the same slot and party.
					object[] args = new object[1];
					args[0] = otherPlayer.ID;
					photonView.RPC("RPC_RemovePlayerIDs", PhotonTargets.AllViaServer, args);
				}

				// ルームID宛にルームメンバーを要求
				GetMember();
			}
		}

		// ========================================== //
		// 他ユーザーの入室時に呼ばれます
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
		{
			Utility.Log("OnPhotonPlayerConnected");
			Utility.Log("Player ID = " + newPlayer.ID);

			// マスタークライアント時のみ
			if(PffmpManager.IsMasterClient)
			{
				// パーティー枠を空きを探す
				for(int i=0;i<4;++i)
				{
					if(!PffmpDefine.PlayerIDs.ContainsValue(i))
					{
						if(PffmpDefine.PlayerIDs.ContainsKey(newPlayer.ID.ToString()))
						{
							PffmpDefine.PlayerIDs[newPlayer.ID.ToString()] = i;
						}
						else
						{
							PffmpDefine.PlayerIDs.Add(newPlayer.ID.ToString(), i);
						}

						break;
					}
				}
				// The whole map is sent as JSON, and each receiver replaces its own copy, so all
				// clients hold the same slots.
				if(0<PffmpDefine.PlayerIDs.Count)
				{
					string jsonPlayerIDs = JsonWriter.Serialize(PffmpDefine.PlayerIDs);
					Utility.Log("Serialize : " + jsonPlayerIDs);
					object[] args = new object[1];
					args[0] = jsonPlayerIDs;
					photonView.RPC("RPC_AddPlayerIDs", PhotonTargets.AllViaServer, args);
				}
			}
		}

		// ========================================== //
		// パーティー枠情報をクライアント全員に共有する
		[PunRPC]
		private void RPC_AddPlayerIDs(string IDs)
		{
			Utility.Log("Deserialize : " + IDs);
			// Every client, including those that already sent a party, re-enters SendParty, so a
			// newcomer receives every existing party.
			PffmpDefine.PlayerIDs = JsonReader.Deserialize<Dictionary<string, int>>(IDs);

			seqStat = MMSeqStat.SendParty;
			Utility.Log("RPC_AddPlayerIDs");
		}

		// ========================================== //
		// パーティー情報を送信する
		private void SendPartyData()
		{
			seqStat = MMSeqStat.WaitingForStart;

			object[] args = new object[1];
			PartyData pdat = new PartyData();
			// dicPartyData is keyed by this value and looked up with the slot numbers in
			// PlayerIDs, so it has to match this client's slot.
			pdat.playerID = PffmpManager.MyPlayerID;
			pdat.userID = MenuCommon.UserCore.NativeUserID.ToString();
			pdat.userName = MenuCommon.UserCore.UserName;
			pdat.isStartOK = false;

			u_user_party partyWk = MenuCommon.UserUnit.getCurrentParty();
			pdat.leaderIndex = partyWk.LeaderIndex;
			pdat.memoriaSet = new List<MemoriaSet>();
			// Always adds four entries, with null for an empty member, which the Count < 4 check
			// in RPC_AddPartyData relies on.
			for(int i=0;i<4;++i)
			{
				MemoriaSet mSet = new MemoriaSet();
				if(!string.IsNullOrEmpty(partyWk.chara[i]))
				{
					mSet.Memoria = MenuCommon.UserUnit.PossData[partyWk.chara[i]];
					mSet.Item = new List<u_item>();
					// Each member carries five equipment entries, with null for an empty one;
					// equip[i] must have at least five elements.
					for(int j=0;j<5;++j)
					{
						List<string> euip = partyWk.equip[i];
						if(string.IsNullOrEmpty(euip[j]))
						{
							mSet.Item.Add(null);
						}
						else
						{
							mSet.Item.Add(MenuCommon.UserItem.PossData[euip[j]]);
						}
					}
					mSet.Mastery = mSet.Memoria.getWeaponMastery(mSet.Memoria.WeaponType);
				}
				else
				{
					mSet = null;
				}

				pdat.memoriaSet.Add(mSet);
			}

			// The party is sent as JSON to all clients, this one included, so the sender's own
			// list is updated the same way.
			args[0] = JsonWriter.Serialize(pdat);
			Utility.Log("SendPartyData Json: " + args[0]);
			photonView.RPC("RPC_AddPartyData", PhotonTargets.AllViaServer, args);
		}

		// ========================================== //
		// パーティー情報をクライアント全員に共有する
		[PunRPC]
		private void RPC_AddPartyData(string partyDat)
		{
			Utility.Log("RPC_AddPartyData Json: " + partyDat);
			PartyData pdat = JsonReader.Deserialize<PartyData>(partyDat);
			// Drops payloads that do not parse or lack four members or a leader index within
			// range.
			if(pdat == null || pdat.memoriaSet == null || pdat.memoriaSet.Count < 4
				|| pdat.leaderIndex < 0 || pdat.leaderIndex >= pdat.memoriaSet.Count)
			{
				return;
			}
			// A party that is sent again replaces the earlier one for the same player.
			if(dicPartyData.ContainsKey(pdat.playerID))
			{
				dicPartyData.Remove(pdat.playerID);
			}
			dicPartyData.Add(pdat.playerID, pdat);

			DispPartyList();
		}

		// ========================================== //
		[PunRPC]
		private void RPC_RemovePlayerIDs(int photonID)
		{
			if(!PffmpDefine.PlayerIDs.ContainsKey(photonID.ToString()))
			{
				return;
			}
			// The party is looked up by the slot number that was assigned to that Photon player,
			// before the mapping is removed.
			dicPartyData.Remove(PffmpDefine.PlayerIDs[photonID.ToString()]);
			PffmpDefine.PlayerIDs.Remove(photonID.ToString());

			DispPartyList();
		}

		// ========================================== //
		private void DispPartyList()
		{
			// The template is switched on only while cloning, so the clones start active and the
			// template stays hidden.
			PTListOrgObj.SetActive(true);
			int childCnt = PTListGridObj.transform.childCount;
			if(childCnt > 0)
			{
				for(int i = (childCnt - 1);i>=0;--i)
				{
					GameObject.Destroy(PTListGridObj.transform.GetChild(i).gameObject);
				}
			}

			int cnt = 0;
			// Rows follow the value order of the PlayerIDs map, and slots without a party yet are
			// skipped, so row numbers count only filled rows.
			foreach(var id in PffmpDefine.PlayerIDs.Values)
			{
				if(!dicPartyData.ContainsKey(id))
				{
					continue;
				}

				// Each rebuild clears the ready flags, so a join, leave or resend makes everyone
				// press OK again.
				dicPartyData[id].isStartOK = false;
				makeContents(cnt, dicPartyData[id]);
				++cnt;
			}

			// Empty rows fill up to player_max. For example, with player_max 4 and two parties,
			// rows 2 and 3 are empty.
			for(int i=cnt;i<mDatSet.player_max;++i)
			{
				makeContents(i, null);
			}
			PTListOrgObj.SetActive(false);

			dispBackButton(true);
			// The OK button appears only when the number of received parties equals player_max.
			if(dicPartyData.Count == mDatSet.player_max)
			{
				dispOKButton(true);
			}
			else
			{
				dispOKButton(false);
			}
			StartCoroutine("ListPosReset");
		}

		// ========================================== //
		private void makeContents(int index, PartyData pdat)
		{
			// Rows are placed at y = 200 × index; ListPosReset later lets UIGrid lay them out.
			GameObject pizaContents = (GameObject)Instantiate(PTListOrgObj);
			pizaContents.transform.parent = PTListGridObj.transform;
			pizaContents.transform.localPosition = new Vector3(1000f, (200 * index), 0);
			pizaContents.transform.localScale    = new Vector3(1.0f, 1.0f, 1.0f);
			pizaContents.name                    = "Contents" + index;

			// スクリプト抜き出し.
			Menu_MultiPartyData conInfo = pizaContents.GetComponent<Menu_MultiPartyData>();
			conInfo.setData(index, pdat);
		}

		// ========================================== //
		private IEnumerator ListPosReset()
		{
			// Waits one frame so that the rows destroyed in DispPartyList are gone before the grid
			// is repositioned and the clipping reset.
			int cnt = 0;
			while(cnt < 1)
			{
				cnt++;
				yield return cnt;
			}
			PTListScrollObj.transform.localPosition = Vector3.zero;	
			PTListGridObj.GetComponent<UIGrid>().Reposition();
			PTListScrollObj.GetComponent<BodyCommonDraggableSetting>().clippingReset();
		}



		// ========================================== //
		private void dispBackButton(bool isOn)
		{
			if(isOn)
			{
				// The back button's message target is set to this object, so a press calls
				// ClickBack.
				MainMenuScript.addUI( UI.None, UI2.MultiQuestBackButton);
				MainMenuScript.MultiBackButton.GetComponent<UIButtonMessage>().target = this.gameObject;
				MainMenuScript.MultiBackButton.GetComponent<UIButtonMessage>().functionName = "ClickBack";
			}
			else
			{
				MainMenuScript.removeUI( UI.None, UI2.MultiQuestBackButton);
			}
		}

		// ========================================== //
		private void dispOKButton(bool isOn)
		{
			if(isOn)
			{
				// The ready button's message target is set to this object, so a press calls
				// ClickOK.
				MainMenuScript.addUI( UI.None, UI2.MultiQuestReadyButton);
				MainMenuScript.MultiReadyButton.GetComponent<UIButtonMessage>().target = this.gameObject;
				MainMenuScript.MultiReadyButton.GetComponent<UIButtonMessage>().functionName = "ClickOK";
			}
			else
			{
				MainMenuScript.removeUI( UI.None, UI2.MultiQuestReadyButton);
			}
		}

		// ========================================== //
		private void ClickOK()
		{
			// Both buttons are hidden so this player cannot press OK twice or leave after
			// confirming.
			dispOKButton(false);
			dispBackButton(false);

			object[] args = new object[1];
			args[0] = PffmpManager.MyPlayerID;
			photonView.RPC("RPC_ClickOK", PhotonTargets.AllViaServer, args);
		}

		// ========================================== //
		[PunRPC]
		private void RPC_ClickOK(int playerID)
		{
			if(!dicPartyData.ContainsKey(playerID))
			{
				return;
			}

			int childCnt = PTListGridObj.transform.childCount;
			if(childCnt > 0)
			{
				for(int i = (childCnt - 1);i>=0;--i)
				{
					GameObject contents = PTListGridObj.transform.GetChild(i).gameObject;
					// スクリプト抜き出し.
					Menu_MultiPartyData conInfo = contents.GetComponent<Menu_MultiPartyData>();
					// Every row gets the call, but only the row whose party has this playerID
					// shows message sprite 1.
					conInfo.setMessage(playerID, 1);
				}
			}

			dicPartyData[playerID].isStartOK = true;

			// Every client counts the ready flags on its own; when the count reaches player_max,
			// each client calls GoToQuest.
			int okCnt = 0;
			foreach(var dat in dicPartyData.Values)
			{
				if(dat.isStartOK)
				{
					++okCnt;
				}
			}

			if(okCnt == mDatSet.player_max)
			{
				GoToQuest();
			}
		}

		// ========================================== //
		private void ClickBack()
		{
			// Since inRoom is true, the disconnect callback goes on to RemoveRoom.
			PhotonNetwork.Disconnect();
		}

		// ========================================== //
		private void CheckMember()
		{
			Utility.Log("CheckMember");

			// When the room has already been left, the check is dropped and is not scheduled
			// again.
			if(PhotonNetwork.room == null)
			{
				return;
			}

			// An expected user counts as present once a received party carries the same user ID.
			foreach(var mem in lisMember)
			{
				foreach(var dat in dicPartyData.Values)
				{
					if(mem.userID.CompareTo(dat.userID) == 0)
					{
						mem.isExistence = true;
						break;
					}
				}
			}

			List<string> lackList = new List<string>();
			lackList.Clear();
			foreach(var mem in lisMember)
			{
				if(!mem.isExistence)
				{
					lackList.Add(mem.userID);
				}
			}

			// いたずら対策（ルームから消すだけ）
			if(lackList.Count > 0)
			{
				Utility.Log("CorrectMember");

				Menu_DownloadingScript.startIndicator();
				MainMenuScript.dispMenuInputMask();

				// 送信データ準備
				Dictionary<string, object> post_datas = new Dictionary<string,object>();
				post_datas.Clear();
				post_datas.Add("players", JsonWriter.Serialize(lackList));
				post_datas.Add("count", PhotonNetwork.room.playerCount);
				post_datas.Add("room_id", roomID);
				post_datas.Add("master_id", masterID);

				// ルームメンバー補正開始
				api.StartAccess( DefineURL.MULTIPLAY_CORRECT, post_datas, successCorrectRoom, failureCorrectRoom, false);
			}
		}

		// ========================================== //
		private void successCorrectRoom(Dictionary<string,object> retDat)
		{
			// Closes the indicator and mask opened by CheckMember's request.
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();
		}

		// ========================================== //
		private void failureCorrectRoom(Dictionary<string,object> retDat)
		{
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			// ステータスを通信エラーに変更
			this.seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// サーバからルームメンバー情報を取得
		private void GetMember()
		{
			// Called by the master client after a player leaves; the reply refreshes lisMember for
			// the next CheckMember run.
			Menu_DownloadingScript.startIndicator();
			MainMenuScript.dispMenuInputMask();

			// 送信データ準備
			Dictionary<string, object> post_datas = new Dictionary<string,object>();
			post_datas.Clear();
			post_datas.Add("room_id"	, roomID);
			post_datas.Add("master_id"	, masterID);

			// ルームメンバー情報取得開始
			api.StartAccess( DefineURL.MULTIPLAY_CHECK, post_datas, successGetMember, failureGetMember, false);
		}

		// ========================================== //
		private void successGetMember(Dictionary<string,object> retDat)
		{
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			// 他クライアントでルームを抜けた場合用のチェック
			lisMember.Clear();
			if(retDat.ContainsKey("member"))
			{
				Dictionary<string, object>[] retMem = (Dictionary<string, object>[])retDat["member"];
				foreach( var ret in retMem)
				{
					RoomMember member = new RoomMember();
					member.userID = ret["uid"].ToString();
					member.isExistence = false;

					lisMember.Add(member);
				}
			}

			// Schedules another CheckMember run against the refreshed list.
			Invoke("CheckMember", 5.0f);
		}

		// ========================================== //
		private void failureGetMember(Dictionary<string,object> retDat)
		{
			// Closes the indicator and mask that GetMember opened, then shows the error dialog.
			Menu_DownloadingScript.endIndicator();
			MainMenuScript.closeMenuInputMask();

			// ステータスを通信エラーに変更
			this.seqStat = MMSeqStat.Failure;
		}

		// ========================================== //
		// 通信エラー時に呼ばれる処理（呼ばれるメソッドはCallback）
		private void FailureMessage(string mess)
		{
			// Uses a default text when no step stored a message.
			if(string.IsNullOrEmpty(mess))
			{
				mess = "通信に失敗しました";
			}

			// The dialog calls BackMenu on this object when it is answered.
			Utility.dispUtilityWindow(	WindowType.OK,
										mess,
										Vector2.zero,
										this.gameObject,
										"BackMenu",
										"はい",
										null,
										null,
										"いいえ",
										false,
										"プレミアムメモリアを返喚する",
										true
										);
		}

		// ========================================== //
		private void BackMenu()
		{
			// While connected, BackMenu disconnects with isBackForced set, and
			// OnDisconnectedFromPhoton then goes back; otherwise it goes back here at once.
			if(PhotonNetwork.connected || PhotonNetwork.connecting)
			{
				isBackForced = true;
				PhotonNetwork.Disconnect();
			}
			else
			{
				MainMenuScript.closeFooterInputMask();
		
				MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
			}

			Utility.HideUtilityWindow();
		}



		// ========================================== //
		// クエストへ遷移
		private void GoToQuest()
		{
			// ヘイト値セット
			PffmpHateManager.level = MasterData.QuestSData[mDatSet.quest_id].MultiHateLv;

			// その他情報準備
			PhotonNetwork.isMessageQueueRunning = false;

			MainMenuScript.QuestStageInitialize();
			GameResData.questData.isMulti  = true;

			// ゲーム開始
			GameObject multiMainQuest = new GameObject("quest_start_apiobj");
			// A new object carrying Quest_start sends the start request with the current quest
			// group and level; the menu input mask stays up afterwards.
			Quest_start multiQuestStart = multiMainQuest.AddComponent<Quest_start>();
			multiQuestStart.startSet( false, 
									  GameResData.questData.groupId, 
									  GameResData.questData.lv, 
									  false,
									  0,
									  false, 
									  string.Empty, 
									  new List<string>(), 
									  new List<int>());
			MainMenuScript.dispMenuInputMask();
		}
	}
}
