/*
 * Keeps every client's copy of a multiplayer battle in step over Photon: five action lists (three
 * staging lists, an exec list and an enemy list), per-slot phase and finish flags, the active
 * client, exec and error flags, timeout, hate and alliance HP. Most public methods only call
 * photonView.RPC, and the matching [PunRPC] handler changes the lazily built sub-managers on each
 * receiving client, then appends a line to a 30-entry debug log. Photon callbacks log, record
 * errors and re-raise plain C# events; on a player leaving, the master client also broadcasts
 * error, Disconnect phase, queue purge and active-client reset. Slots are game player IDs mapped
 * from Photon actor numbers through PffmpDefine.PlayerIDs, so most calls need that mapping first.
 * InitBattleStart (or DebugConnectRoom) must fill the hate table before any hate RPC runs, because
 * those handlers look up its keys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PffMultiPlay
{
    /// <summary>
    /// PFF用管理クラス
    /// </summary>
    public class PffmpManager : Photon.MonoBehaviour
    {
        /// <summary>
        /// キャッシュ
        /// </summary>
        private static GameObject goPffmpManager;

        /// <summary>
        /// キャッシュ
        /// </summary>
        private PffmpQueueManager qmCache;
        /// <summary>
        /// Backing fields for the lazily built sub-managers; each stays null until its property is
        /// first read. The hate and alliance managers are built around this same phase manager
        /// instance.
        /// </summary>
        private PffmpPhaseManager pmCache;
        private PffmpTimeoutManager tmCache;
        private PffmpHateManager hmCache;
        private PffmpAllianceManager amCache;
        private PffmpLog logCache;
        /// <summary>
        /// Per-client sequence counters for building action IDs in the Add methods. Each increments
        /// on every add and is never reset here, not even by ClearQueueAll, so IDs from one client
        /// keep rising for the object's lifetime.
        /// </summary>
        private int seqQueuePlayerA;
        private int seqQueuePlayerB;
        private int seqQueuePlayerC;
        private int seqQueueEnemy;

        /// <summary>
        /// Rolling debug history filled by EnqueueDebugLog; created on first use and trimmed to 30
        /// entries, oldest dropped first. It is public, so debug menus can read it or replace it.
        /// </summary>
        public Queue queueDebugLog;


        /// <summary>
        /// Instance取得
        /// </summary>
        /// <returns></returns>
        public static GameObject GetInstance()
        {
            // The first call loads the prefab from Resources and instantiates it; later calls
            // return the cached object. If Unity has destroyed the object, its overloaded null
            // comparison makes this true again and a fresh copy is made.
            if( goPffmpManager == null )
            {
                // For an active prefab, Awake runs during Instantiate, so the PhotonView and its
                // view ID are already in place when GetInstance returns.
                goPffmpManager = UnityEngine.Object.Instantiate( Resources.Load( "Prefab/PffmpManager" ) ) as GameObject;

                // Overwrites the "(Clone)" suffix that Instantiate adds to the object's name.
                goPffmpManager.name = "PffmpManager";
            }

            return goPffmpManager;
        }


        /// <summary>
        /// PffmpManager取得
        /// </summary>
        /// <returns></returns>
        public static PffmpManager GetPffmpManager()
        {            
            // Unlike GetInstance this never creates the object; it returns null until GetInstance
            // has run, so callers that may run first must check the result.
            if( goPffmpManager != null  )
            {
                return goPffmpManager.GetComponent<PffmpManager>();
            }
            return null;
        }


        /// <summary> masterclientか </summary>
        public static bool IsMasterClient
        {
            get
            {
                // Outside a room the Photon master flag is not consulted and false is returned,
                // which also makes every master-only sender in this class do nothing.
                if( PhotonNetwork.inRoom )
                {
                    return PhotonNetwork.isMasterClient;
                }
                return false;
            }
        }
        /// <summary>
        /// Instance mirror of the static property, for callers that hold a component reference
        /// instead of using the type.
        /// </summary>
        public bool isMasterClient
        {
            get { return IsMasterClient; }
        }


        /// <summary> ルーム内のプレイヤー数 </summary>
        public static int PlayerCount
        {
            get
            {
                if( PhotonNetwork.inRoom )
                {
                    // Counts every member of the Photon room, whether or not it has a slot in
                    // PffmpDefine.PlayerIDs; IsPhaseEndAll, CheckPhaseEndAll, CheckPlayerPhaseAll
                    // and ExistenceCheck compare their counts with this number.
                    return PhotonNetwork.room.playerCount;
                }
                return 0;
            }
        }
        /// <summary>
        /// Instance mirror of PlayerCount; it returns 0 outside a room.
        /// </summary>
        public int playerCount
        {
            get { return PlayerCount; }
        }


        /// <summary> プレイヤー列挙 </summary>
        public static PhotonPlayer[] PlayerList
        {
            get
            {
                if( PhotonNetwork.inRoom )
                {
                    // Outside a room this gives null rather than an empty array, so callers must
                    // check before iterating.
                    return PhotonNetwork.playerList;
                }
                return null;
            }
        }
        public PhotonPlayer[] playerList
        {
            get { return PlayerList; }
        }


        /// <summary> 自分のPlayerID </summary>
        public static int MyPlayerID
        {
            get
            {
                if( PhotonNetwork.inRoom )
                {
                    // Maps this client's Photon actor number to its game slot. The result is -1
                    // outside a room or when the mapping has no entry for this actor yet.
                    return CnvtPlayerID( PhotonNetwork.player.ID );
                }
                return -1;
            }
        }
        public int myPlayerID
        {
            get { return MyPlayerID; }
        }


        /// <summary> 自分のPhotonPlayerID </summary>
        public static int MyPhotonPlayerID
        {
            get
            {
                if( PhotonNetwork.inRoom )
                {
                    // Raw Photon actor number, not a game slot; use MyPlayerID for anything keyed
                    // by slot, such as phase records or queue owners.
                    return PhotonNetwork.player.ID;
                }
                return -1;
            }
        }


        /// <summary>
        /// PhotonPlayerIDからPlayerIDへ変換する
        /// </summary>
        /// <param name="photonPlayerID"></param>
        /// <returns></returns>
        public static int CnvtPlayerID( int photonPlayerID )
        {
            // PffmpDefine.PlayerIDs is keyed by the actor number as a decimal string, so the int
            // goes through ToString before lookup. Checking ContainsKey first keeps an unmapped
            // actor from throwing. Example: with the mapping {"3": 1}, actor 3 gives slot 1, and
            // actor 5 or a null or empty table gives -1.
            if( PffmpDefine.PlayerIDs == null || PffmpDefine.PlayerIDs.Count <= 0 || !PffmpDefine.PlayerIDs.ContainsKey(photonPlayerID.ToString()) )
            {
                return -1;
            }
            return PffmpDefine.PlayerIDs[photonPlayerID.ToString()];
        }


        /// <summary>
        /// QueueManager
        /// </summary>
        public PffmpQueueManager queueManager
        {
            get
            {
                // Created on first access. Every queue RPC handler goes through this property, so
                // the lists exist on a client once any queue call or query touches them.
                if( this.qmCache == null )
                {
                    this.qmCache = new PffmpQueueManager();
                }
                return this.qmCache;
            }
        }


        /// <summary>
        /// PhaseManager
        /// </summary>
        public PffmpPhaseManager phaseManager
        {
            get
            {
                // Phase records, active client and the exec and error flags all live in this one
                // instance; the hate and alliance properties hand it to their managers, creating
                // it first if needed.
                if( this.pmCache == null )
                {
                    this.pmCache = new PffmpPhaseManager();
                }
                return this.pmCache;
            }
        }


        /// <summary>
        /// TimeoutManager
        /// </summary>
        public PffmpTimeoutManager timeoutManager
        {
            get
            {
                if( this.tmCache == null )
                {
                    // Read only by the timeout handlers, which pass it the seconds a player has.
                    this.tmCache = new PffmpTimeoutManager();
                }
                return this.tmCache;
            }
        }


        /// <summary>
        /// HateManager
        /// </summary>
        public PffmpHateManager hateManager
        {
            get
            {
                if( this.hmCache == null )
                {
                    // Receives the shared phaseManager instance, so both refer to the same
                    // per-player records that the phase RPC handlers update.
                    this.hmCache = new PffmpHateManager( this.phaseManager );
                }
                return this.hmCache;
            }
        }


        /// <summary>
        /// AllianceManager
        /// </summary>
        public PffmpAllianceManager allianceManager
        {
            get
            {
                if( this.amCache == null )
                {
                    // Also receives the shared phaseManager; RPC_SetAllianceHp writes its hp
                    // field.
                    this.amCache = new PffmpAllianceManager( this.phaseManager );
                }
                return this.amCache;
            }
        }


        /// <summary>
        /// logManager
        /// </summary>
        public PffmpLog logManager
        {
            get
            {
                if( logCache == null )
                {
                    // Reuses a PffmpLog already on this GameObject, for example one placed on the
                    // prefab, and adds a component only when none is found, so repeated reads do
                    // not stack extra log components.
                    logCache = base.gameObject.GetComponent<PffmpLog>();
                    if( logCache == null )
                    {
                        logCache = base.gameObject.AddComponent<PffmpLog>();
                    }
                }
                return logCache;
            }
        }


        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            // Every photonView.RPC call below needs a PhotonView on this object; one is added if
            // the prefab lacks it.
            if( base.photonView == null )
            {
                base.gameObject.AddComponent<PhotonView>();
            }
            // PUN delivers an RPC to the object with the same view ID on the other clients, so
            // each client must create this manager and assign the same fixed ID for the calls to
            // reach it.
            base.photonView.viewID = 1;


            Utility.Log( "PffmpManager Awake"  );
		}

        /// <summary> 実行中か </summary>
        public bool IsExec
        {
            get { return this.phaseManager.isExec; }
        }


        /// <summary> 計算主体か </summary>
        public bool IsActive
        {
            // ActiveClient holds a slot number set through SetActiveClient, or -1 after
            // ClearActiveClient; this compares it with this client's own slot.
            get { return this.phaseManager.activeClient == MyPlayerID; }
        }


        /// <summary> エラー中か </summary>
        public bool IsError
        {
            get { return this.phaseManager.isError; }
        }


        /// <summary> 自分のフェーズ </summary>
        public ePffmpPhase MyPhase
        {
            // Reads this client's record through MyPlayerID, so the result is meaningful only once
            // the actor-to-slot mapping holds an entry for this client.
            get { return this.phaseManager.GetPlayer( MyPlayerID ).phase; }
        }


        /// <summary>
        /// フェーズ取得
        /// </summary>
        /// <param name="player"></param>
        /// <returns></returns>
        public ePffmpPhase GetPhase( int player )
        {
            // Reads any slot's phase from the local copy; it reflects only the RPCs this client
            // has received so far.
            return this.phaseManager.GetPlayer( player ).phase;
        }


        /// <summary>
        /// PlayerA仮登録Queueデータを１件強引に取得
        /// </summary>
        /// <returns></returns>
        public PffmpPlayerAction FetchQueuePlayerA()
        {
            // Peeks at the oldest entry without removing it; index 0 is the oldest because the add
            // handlers append. It gives null when the list is empty.
            if( CountLocalQueuePlayerA > 0 )
            {
                return this.queueManager.queuePlayerA[0];
            }
            return null;
        }


        /// <summary>
        /// PlayerB仮登録Queueデータを１件強引に取得
        /// </summary>
        /// <returns></returns>
        public PffmpPlayerAction FetchQueuePlayerB()
        {
            // Same non-removing peek at the oldest entry, on the B staging list.
            if( CountLocalQueuePlayerB > 0 )
            {
                return this.queueManager.queuePlayerB[0];
            }
            return null;
        }


        /// <summary>
        /// PlayerC仮登録Queueデータを１件強引に取得
        /// </summary>
        /// <returns></returns>
        public PffmpPlayerAction FetchQueuePlayerC()
        {
            // Same non-removing peek at the oldest entry, on the C staging list.
            if( CountLocalQueuePlayerC > 0 )
            {
                return this.queueManager.queuePlayerC[0];
            }
            return null;
        }


        /// <summary>
        /// Queue実行登録Queueデータを１件強引に取得
        /// </summary>
        /// <returns></returns>
        public PffmpPlayerAction FetchQueueExec()
        {
            // Same non-removing peek at the oldest entry, on the exec list.
            if( CountLocalQueueExec > 0 )
            {
                return this.queueManager.queueExec[0];
            }
            return null;
        }


        /// <summary>
        /// Queue敵行動登録Queueデータを１件強引に取得
        /// </summary>
        /// <returns></returns>
        public PffmpEnemyAction FetchQueueEnemy()
        {
            // Same non-removing peek at the oldest entry, on the enemy list; its type is
            // PffmpEnemyAction rather than a player action.
            if( CountLocalQueueEnemy > 0 )
            {
                return this.queueManager.queueEnemy[0];
            }
            return null;
        }


        /// <summary>
        /// PlayerA仮登録Queueデータをplayeridから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueuePlayerA( int playerID )
        {
            // Linear scan in insertion order that returns the ID of the first action owned by
            // playerID, or -1 when there is none. That ID is what DeleteQueuePlayerA and
            // DeleteQueuePlayerAExec expect.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerA )
            {
                if( playerID == a.Owner )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// PlayerA仮登録Queueデータをplayeridとmemoriaから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueuePlayerA( int playerID, int memoria )
        {
            // Same scan, but both the owner slot and memoria must match; a player with several
            // staged entries gets back the first one for that memoria.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerA )
            {
                if( playerID == a.Owner && memoria == a.Memoria )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// PlayerB仮登録Queueデータをplayeridから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueuePlayerB( int playerID )
        {
            // Owner-only scan of the B list, first match or -1.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerB )
            {
                if( playerID == a.Owner )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// PlayerB仮登録Queueデータをplayeridとmemoriaから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueuePlayerB( int playerID, int memoria )
        {
            // Owner and memoria scan of the B list, first match or -1.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerB )
            {
                if( playerID == a.Owner && memoria == a.Memoria )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// PlayerC仮登録Queueデータをplayeridから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueuePlayerC( int playerID )
        {
            // Owner-only scan of the C list, first match or -1.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerC )
            {
                if( playerID == a.Owner )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// PlayerC仮登録Queueデータをplayeridとmemoriaから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueuePlayerC( int playerID, int memoria )
        {
            // Owner and memoria scan of the C list, first match or -1.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerC )
            {
                if( playerID == a.Owner && memoria == a.Memoria )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// 実行Queueデータをplayeridから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueueExec( int playerID )
        {
            // Owner-only scan of the exec list. Exec entries keep the IDs given to AddQueueExec,
            // so the result may be an ID that also exists in a staging list.
            foreach( PffmpPlayerAction a in this.queueManager.queueExec )
            {
                if( playerID == a.Owner )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary>
        /// 実行Queueデータをplayeridとmemoriaから検索
        /// </summary>
        /// <param name="playerID"></param>
        /// <returns></returns>
        public int SearchQueueExec( int playerID, int memoria )
        {
            // Owner and memoria scan of the exec list, first match or -1.
            foreach( PffmpPlayerAction a in this.queueManager.queueExec )
            {
                if( playerID == a.Owner && memoria == a.Memoria )
                {
                    return a.Id;
                }
            }

            return -1;
        }


        /// <summary> フェイズ終了時取得 </summary>
        public bool IsPhaseEnd
        {
            // This client's own finish flag, set by SetPhaseEnd, SetPuzzleEnd and SetPuzzleEndAll
            // and cleared by any phase change.
            get { return this.phaseManager.GetPlayer( MyPlayerID ).isPhaseEnd; }
        }


        /// <summary> 自分のメメント取得 </summary>
        public Define.eMemento MyMement
        {
            // This client's memento as last set through ChangeMemento.
            get { return this.phaseManager.GetPlayer( MyPlayerID ).memento; }
        }


        /// <summary> PlayerA仮登録Queue件数 </summary>
        public int CountLocalQueuePlayerA
        {
            // Used as the empty check by FetchQueuePlayerA.
            get { return this.queueManager.queuePlayerA.Count; }
        }


        /// <summary> PlayerB仮登録Queue件数 </summary>
        public int CountLocalQueuePlayerB
        {
            get { return this.queueManager.queuePlayerB.Count; }
        }


        /// <summary> PlayerC仮登録Queue件数 </summary>
        public int CountLocalQueuePlayerC
        {
            get { return this.queueManager.queuePlayerC.Count; }
        }


        /// <summary> 実行Queue件数 </summary>
        public int CountLocalQueueExec
        {
            get { return this.queueManager.queueExec.Count; }
        }


        /// <summary> 敵行動Queue件数 </summary>
        public int CountLocalQueueEnemy
        {
            get { return this.queueManager.queueEnemy.Count; }
        }


        /// <summary> 計算主体取得 </summary>
        public int ActiveClient
        {
            // Slot number of the client set by SetActiveClient, or -1 after ClearActiveClient.
            get { return this.phaseManager.activeClient; }
        }
        /// <summary>
        /// 切断時PhotonPlayerが引数なしの泣死亡するので自前のイベントに変更
        /// </summary>
        public event System.Action disconnectedFromPhotonEvent;
        /// <summary>
        /// ルーム退出したクライアント用イベント
        /// disconnectedFromPhotonEventはクライアントから切断した場合が引数なしになっているので別途用意
        /// </summary>
        public event System.Action<PhotonPlayer> photonPlayerDisconnectedEvent;
        /// <summary>
        /// MPスキル発動（演出用）
        /// </summary>
        public event Action<int, int, int, int> SetActionStartEvent;
        /// <summary>
        /// MPスキル結果（演出用）
        /// </summary>
        public event Action<int, int, int[]> SetActionResultEvent;
        /// <summary>
        /// メメント決定
        /// </summary>
        public event Action SetMementoDecideEvent;
        /// <summary>
        /// 全員のパズル終了
        /// </summary>
        public event Action SetPuzzleEndEvent;
        /// <summary>
        /// フェーズネクストイベント
        /// </summary>
        public event Action ClearPhaseStatAllEvent;
        /// <summary>
        /// Raised by RPC_SetPuzzleEndAll after all occupied, connected slots are marked finished.
        /// </summary>
        public event Action SetPuzzleEndAllEvent;
        /// <summary>
        /// Raised by RPC_SetPhaseNextAll after every occupied, connected slot's phase has moved up
        /// one step.
        /// </summary>
        public event Action SetPhaseNextAllEvent;
        /// <summary>
        /// マルチ続行
        /// </summary>
        public event Action<bool> SetContinueEvent;
        /// <summary>
        /// 全端末に登録データ適用完了
        /// </summary>
        public event Action SetExecAllEvent;

        /// <summary>
        /// ピアー接続イベント
        /// </summary>
        public event Action<PhotonPlayer> OnPhotonPlayerConnectedEvent;

        /// <summary>
        /// マスター接続イベント
        /// </summary>
        public event Action OnConnectedToMasterEvent;

        /// <summary>
        /// ルーム作成イベント
        /// </summary>
        public event Action OnCreatedRoomEvent;

        /// <summary>
        /// ルーム接続イベント
        /// </summary>
        public event Action OnJoinedRoomEvent;

        /// <summary>
        /// 認証エラー発生
        /// </summary>
        /// <param name="debugMessage"></param>
        public virtual void OnCustomAuthenticationFailed( string debugMessage )
        {
            // PUN calls these callback methods by name on MonoBehaviours. This one only logs, so
            // an authentication failure raises no event from this class.
            Utility.Log( "OnCustomAuthenticationFailed : " + debugMessage );
        }
        
        /// <summary>
        /// 接続失敗
        /// </summary>
        public virtual void OnFailedToConnectToPhoton( DisconnectCause cause )
        {
            // Only logged: unlike OnConnectionFail, a failed first connect writes nothing to the
            // error record and raises no event.
            Utility.Log( "OnFailedToConnectToPhoton" );
        }
        
        /// <summary>
        /// 接続失敗
        /// </summary>
        public virtual void OnConnectionFail( DisconnectCause cause )
        {
            // PUN raises this when an established connection drops, as opposed to a failed first
            // connect.
            Utility.Log( "OnConnectionFail" );
            // The lost connection goes into the error record.
            logManager.SaveErrorLog( ePffmpError.Disconnect, cause.ToString() );
        }

        /// <summary>
        /// PHOTON切断
        /// </summary>
        public virtual void OnDisconnectedFromPhoton()
        {
            // Also runs after a disconnect this client asked for, such as the one in
            // DebugConnectRoom, and the event carries no player.
            Utility.Log( "OnDisconnectedFromPhoton" );


            //disconnectedFromPhotonEventがnullじゃない場合だけ呼ぶ
            if (disconnectedFromPhotonEvent != null)
            {
                disconnectedFromPhotonEvent();
            }
        }

        /// <summary>
        /// ピアー切断
        /// </summary>
        public virtual void OnPhotonPlayerDisconnected( PhotonPlayer otherPlayer )
        {
            Utility.Log( "OnPhotonPlayerDisconnected" );
            // otherPlayer.ID is the Photon actor number, not the game slot; the block below
            // converts it.
            Utility.Log( "Player ID = " + otherPlayer.ID );


            //ルームから退出した時自分のデータを編成するのではなくサーバーに任せるようにした
            if( IsMasterClient )
            {
                // Only the master sends these broadcasts, so each change is sent once. Their
                // targets default to PhotonTargets.All, so the master applies each one locally at
                // once and the other clients apply it on receipt, in this order: error flag,
                // Disconnect phase, queue purge, active-client reset.
                SetErrorAll();
                // Queues and phase records are keyed by game slot, so the leaver's actor number is
                // converted before any of them are touched.
                var playerID = CnvtPlayerID( otherPlayer.ID );
                // The Disconnect phase takes this slot out of the phase-wide counts and out of the
                // updates in ClearPhaseStatAll, SetPhaseNextAll and SetPuzzleEndAll.
                SetPhase( playerID, ePffmpPhase.Disconnect );
                // Removes every staged and exec entry owned by the leaver; the enemy list is not
                // touched.
                DeleteQueueDisconnected( playerID );
                // If the leaver held the active role, it is cleared to -1 so the departed slot
                // does not stay active.
                if( ActiveClient == playerID )
                {
                    ClearActiveClient();
                }
            }


            //photonPlayerDisconnectedEventがnullじゃない場合だけ呼ぶ
            if( photonPlayerDisconnectedEvent != null )
            {
                // Raised on every client, master or not; on the master it runs after the
                // broadcasts above have been sent.
                photonPlayerDisconnectedEvent( otherPlayer );
            }
        }

        /// <summary>
        /// マスタークライアント切替
        /// </summary>
        public virtual void OnMasterClientSwitched( PhotonPlayer newMasterClient )
        {
            // Only logged: no role moves to the new master here, so later master-only calls start
            // working on that client only because IsMasterClient reads Photon's current flag.
            Utility.Log( "OnMasterClientSwitched" );
        }


        /// <summary>
        /// ピアー接続
        /// </summary>
        /// <param name="newPlayer"></param>
        public virtual void OnPhotonPlayerConnected( PhotonPlayer newPlayer )
        {
            Utility.Log( "OnPhotonPlayerConnected" );


            //OnPhotonPlayerConnectedEventがnullじゃない場合だけ呼ぶ
            if (OnPhotonPlayerConnectedEvent != null)
            {
                // DebugConnectRoom subscribes DebugPhotonPlayerConnected here, so in the debug
                // flow this is where the master gives newcomers a slot.
                OnPhotonPlayerConnectedEvent(newPlayer);
            }
        }
        
        /// <summary>
        /// マスター接続
        /// </summary>
        public virtual void OnConnectedToMaster()
        {
            Utility.Log( "OnConnectedToMaster" );


            //OnConnectedToMasterEventがnullじゃない場合だけ呼ぶ
            if (OnConnectedToMasterEvent != null)
            {
                // In the debug flow this leads to DebugConnectedMaster, which joins or creates the
                // test room.
                OnConnectedToMasterEvent();
            }
        }

        /// <summary>
        /// ルーム作成
        /// </summary>
        public virtual void OnCreatedRoom()
        {
            Utility.Log( "OnCreatedRoom" );


            //OnCreatedRoomEventがnullじゃない場合だけ呼ぶ
            if (OnCreatedRoomEvent != null)
            {
                // Raised only on the client that created the room; it gets OnJoinedRoom as well.
                OnCreatedRoomEvent();
            }
        }

        /// <summary>
        /// ルーム接続完了
        /// </summary>
        public virtual void OnJoinedRoom()
        {
            Utility.Log( "OnJoinedRoom" );


            //OnJoinedRoomEventがnullじゃない場合だけ呼ぶ
            if (OnJoinedRoomEvent != null)
            {
                // In the debug flow DebugJoinedRoom runs here and lets the master give itself a
                // slot.
                OnJoinedRoomEvent();
            }
        }



        #region キュー管理

        /// <summary>
        /// queue全消去
        /// </summary>
        public void ClearQueueAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Only the master sends; on other clients the call does nothing. PT can narrow the
            // targets, for example to Others.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_ClearQueueAll", PT );
            }
        }


        /// <summary>
        /// queue全消去
        /// </summary>
        [PunRPC]
        void
        RPC_ClearQueueAll()
        {
            // Empties all five lists on this client. The ID counters are not reset, so IDs made
            // after a clear keep climbing.
            this.queueManager.queuePlayerA.Clear();
            this.queueManager.queuePlayerB.Clear();
            this.queueManager.queuePlayerC.Clear();
            this.queueManager.queueExec.Clear();
            this.queueManager.queueEnemy.Clear();
            EnqueueDebugLog( "ClearQueueAll" );
        }


        /// <summary>
        /// PlayerA仮登録Queue全消去
        /// </summary>
        public void ClearQueuePlayerAAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only, like ClearQueueAll, but clears only the A staging list.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_ClearQueuePlayerAAll", PT );
            }
        }


        /// <summary>
        /// PlayerA仮登録Queue全消去
        /// </summary>
        [PunRPC]
        void
        RPC_ClearQueuePlayerAAll()
        {
            // Leaves the exec list alone, so entries already copied or paired there survive.
            this.queueManager.queuePlayerA.Clear();
            EnqueueDebugLog( "ClearQueuePlayerAAll" );
        }


        /// <summary>
        /// PlayerB仮登録Queue全消去
        /// </summary>
        public void ClearQueuePlayerBAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only clear of the B staging list.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_ClearQueuePlayerBAll", PT );
            }
        }


        /// <summary>
        /// PlayerB仮登録Queue全消去
        /// </summary>
        [PunRPC]
        void
        RPC_ClearQueuePlayerBAll()
        {
            this.queueManager.queuePlayerB.Clear();
            EnqueueDebugLog( "ClearQueuePlayerBAll" );
        }


        /// <summary>
        /// PlayerC仮登録Queue全消去
        /// </summary>
        public void ClearQueuePlayerCAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only clear of the C staging list.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_ClearQueuePlayerCAll", PT );
            }
        }


        /// <summary>
        /// PlayerC仮登録Queue全消去
        /// </summary>
        [PunRPC]
        void
        RPC_ClearQueuePlayerCAll()
        {
            this.queueManager.queuePlayerC.Clear();
            EnqueueDebugLog( "ClearQueuePlayerCAll" );
        }


        /// <summary>
        /// Exec登録Queue全消去
        /// </summary>
        public void ClearQueueExecAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only clear of the exec list; the staging lists are untouched.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_ClearQueueExecAll", PT );
            }
        }


        /// <summary>
        /// Exec登録Queue全消去
        /// </summary>
        [PunRPC]
        void
        RPC_ClearQueueExecAll()
        {
            this.queueManager.queueExec.Clear();
            EnqueueDebugLog( "ClearQueueExecAll" );
        }

        /// <summary>
        /// 敵登録Queue全消去
        /// </summary>
        public void ClearQueueEnemyAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only clear of the enemy list.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_ClearQueueEnemyAll", PT );
            }
        }


        /// <summary>
        /// 敵登録Queue全消去
        /// </summary>
        [PunRPC]
        void
        RPC_ClearQueueEnemyAll()
        {
            this.queueManager.queueEnemy.Clear();
            EnqueueDebugLog( "ClearQueueEnemyAll" );
        }


        /// <summary>
        /// PlayerBをExecにコピー
        /// </summary>
        public void CopyQueuePlayerB2Exec( PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only, so copying happens once per broadcast no matter which client asks.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_CopyQueuePlayerB2Exec", PT );
            }
        }


        /// <summary>
        /// PlayerBをExecにコピー
        /// </summary>
        [PunRPC]
        void
        RPC_CopyQueuePlayerB2Exec()
        {
            // Appends B's entries to the end of the exec list in their current order, and B keeps
            // them. The cast does nothing and references are added, not copies, so each action
            // object now sits in both lists; a later clear of B still leaves the exec list intact.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerB )
            {
                this.queueManager.queueExec.Add( (PffmpPlayerAction)a );
            }
            EnqueueDebugLog( "CopyQueuePlayerB2Exec" );
        }


        /// <summary>
        /// queueに追加
        /// </summary>
        /// <param name="memoria">メメント種別</param>
        /// <param name="actionType">行動種別</param>
        /// <returns></returns>
        public int
        AddQueuePlayerA( int memoria, ePffmpAction actionType, PhotonTargets PT = PhotonTargets.AllViaServer )
        {
            // The ID packs the per-client sequence, the sender's slot and queue digit 1 as seq*100
            // + slot*10 + 1. The post-increment means the first add uses seq 0. Example: the third
            // add (seq 2) from slot 1 gives 2*100 + 1*10 + 1 = 211; the first add from slot 1
            // gives 11.
            int id = this.seqQueuePlayerA++ * 100 + MyPlayerID * 10 + 1;
            // AllViaServer sends even the sender's own copy through the server, so every client,
            // the sender included, appends adds in the same server order.
            photonView.RPC( "RPC_AddQueuePlayerA",
                            PT,
                            id,
                            MyPlayerID,
                            memoria,
                            (int)actionType );
            // The ID comes back before the sender's copy has arrived from the server, so an
            // immediate Search or Fetch on this client may not find the entry yet.
            return id;
        }


        /// <summary>
        /// queueに追加
        /// </summary>
        [PunRPC]
        void
        RPC_AddQueuePlayerA( int id, int owner, int memoria, int actionType )
        {
            // Each client builds its own action from the sent ints; actionType travels as an int
            // and is cast back to the enum here.
            PffmpPlayerAction a = new PffmpPlayerAction();
            a.SetAll( id, owner, memoria, (ePffmpAction)actionType );
            this.queueManager.queuePlayerA.Add( a );
            EnqueueDebugLog( "AddQueuePlayerA : ID=" + id +
                             " : Owner=" + owner +
                             " : Memoria=" + memoria +
                             " : actionType=" + actionType );
        }


        /// <summary>
        /// PlayerA仮登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueuePlayerA( int id, PhotonTargets PT = PhotonTargets.All )
        {
            // Any client may send deletes, with no master check. PT defaults to All rather than
            // AllViaServer, so the sender removes its copy at once and the others remove theirs on
            // receipt.
            photonView.RPC( "RPC_DeleteQueuePlayerA",
                            PT,
                            id );
        }


        /// <summary>
        /// PlayerA仮登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueuePlayerA( int id )
        {
            // Removes only the first entry with this ID. If none matches, nothing is removed and
            // nothing is logged.
            for( int n = 0; n < this.queueManager.queuePlayerA.Count; n++ )
            {
                PffmpPlayerAction a = (PffmpPlayerAction)this.queueManager.queuePlayerA[n];

                if( a.Id == id )
                {
                    this.queueManager.queuePlayerA.Remove( a );
    
                    EnqueueDebugLog( "DeleteQueuePlayerA : ID=" + id );
                    // Stopping right after Remove keeps the index loop from going on over the
                    // shortened list.
                    break;
                }
            }
        }


        /// <summary>
        /// PlayerA仮登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        public void DeleteOwnerQueuePlayerA( int owner, PhotonTargets PT = PhotonTargets.All )
        {
            // Drops every A entry owned by one slot on every targeted client.
            photonView.RPC( "RPC_DeleteOwnerQueuePlayerA",
                            PT,
                            owner );
        }


        /// <summary>
        /// PlayerA仮登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        [PunRPC]
        void
        RPC_DeleteOwnerQueuePlayerA( int owner )
        {
            // Rebuilds the list with the other owners' entries in their first order and then swaps
            // it in; filtering into a new list avoids removing items while enumerating.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();
            
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerA )
            {
                if( a.Owner != owner )
                {
                    newList.Add(a);
                }
            }
            // Clearing the old list before the swap also empties it for anyone still holding a
            // reference taken earlier from queueManager.
            this.queueManager.queuePlayerA.Clear();
            this.queueManager.queuePlayerA = newList;
            EnqueueDebugLog( "DeleteOwnerQueuePlayerA : Owner=" + owner );
        }


        /// <summary>
        /// queueに追加
        /// </summary>
        /// <param name="memoria">メメント種別</param>
        /// <param name="actionType">行動種別</param>
        /// <returns></returns>
        public int
        AddQueuePlayerB( int memoria, ePffmpAction actionType, PhotonTargets PT = PhotonTargets.AllViaServer )
        {
            // Same layout as the A IDs, with queue digit 2. Example: the first add (seq 0) from
            // slot 3 gives 0 + 30 + 2 = 32.
            int id = this.seqQueuePlayerB++ * 100 + MyPlayerID * 10 + 2;
            photonView.RPC( "RPC_AddQueuePlayerB",
                            PT,
                            id,
                            MyPlayerID,
                            memoria,
                            (int)actionType );
            return id;
        }


        /// <summary>
        /// queueに追加
        /// </summary>
        [PunRPC]
        void
        RPC_AddQueuePlayerB( int id, int owner, int memoria, int actionType )
        {
            PffmpPlayerAction a = new PffmpPlayerAction();
            a.SetAll( id, owner, memoria, (ePffmpAction)actionType );
            this.queueManager.queuePlayerB.Add( a );
            EnqueueDebugLog( "AddQueuePlayerB : ID=" + id +
                             " : Owner=" + owner +
                             " : Memoria=" + memoria +
                             " : actionType=" + actionType );
        }


        /// <summary>
        /// PlayerB仮登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueuePlayerB( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueuePlayerB",
                            PT,
                            id );
        }


        /// <summary>
        /// PlayerB仮登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueuePlayerB( int id )
        {
            // The break right after Remove ends the foreach before the enumerator's next step,
            // which would throw on a changed list.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerB )
            {
                if( a.Id == id )
                {
                    this.queueManager.queuePlayerB.Remove( a );

                    EnqueueDebugLog( "DeleteQueuePlayerB : ID=" + id );
                    break;
                }
            }
        }


        /// <summary>
        /// PlayerB仮登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        public void DeleteOwnerQueuePlayerB( int owner, PhotonTargets PT = PhotonTargets.All )
        {
            // Drops every B entry owned by one slot.
            photonView.RPC( "RPC_DeleteOwnerQueuePlayerB",
                            PT,
                            owner );
        }


        /// <summary>
        /// PlayerB仮登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        [PunRPC]
        void
        RPC_DeleteOwnerQueuePlayerB( int owner )
        {
            // Same filter-and-swap as the A owner delete; the B list object is replaced.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();

            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerB )
            {
                if( a.Owner != owner )
                {
                    newList.Add( a );
                }
            }
            this.queueManager.queuePlayerB.Clear();
            this.queueManager.queuePlayerB = newList;
            EnqueueDebugLog( "DeleteOwnerQueuePlayerB : Owner=" + owner );
        }


        /// <summary>
        /// queueに追加
        /// </summary>
        /// <param name="memoria">メメント種別</param>
        /// <param name="actionType">行動種別</param>
        /// <returns></returns>
        public int
        AddQueuePlayerC( int memoria, ePffmpAction actionType, PhotonTargets PT = PhotonTargets.AllViaServer )
        {
            // Same layout as the A IDs, with queue digit 3. Example: the second add (seq 1) from
            // slot 2 gives 100 + 20 + 3 = 123.
            int id = this.seqQueuePlayerC++ * 100 + MyPlayerID * 10 + 3;
            photonView.RPC( "RPC_AddQueuePlayerC",
                            PT,
                            id,
                            MyPlayerID,
                            memoria,
                            (int)actionType );
            return id;
        }


        /// <summary>
        /// queueに追加
        /// </summary>
        [PunRPC]
        void
        RPC_AddQueuePlayerC( int id, int owner, int memoria, int actionType )
        {
            PffmpPlayerAction a = new PffmpPlayerAction();
            a.SetAll( id, owner, memoria, (ePffmpAction)actionType );
            this.queueManager.queuePlayerC.Add( a );
            EnqueueDebugLog( "AddQueuePlayerC : ID=" + id +
                             " : Owner=" + owner +
                             " : Memoria=" + memoria +
                             " : actionType=" + actionType );
        }


        /// <summary>
        /// PlayerC仮登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueuePlayerC( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueuePlayerC",
                            PT,
                            id );
        }


        /// <summary>
        /// PlayerC仮登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueuePlayerC( int id )
        {
            // As with B, Remove is followed at once by break, which ends the enumeration before it
            // would continue over the changed list.
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerC )
            {
                if( a.Id == id )
                {
                    this.queueManager.queuePlayerC.Remove( a );

                    EnqueueDebugLog( "DeleteQueuePlayerC : ID=" + id );
                    break;
                }
            }
        }


        /// <summary>
        /// PlayerC仮登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        public void DeleteOwnerQueuePlayerC( int owner, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteOwnerQueuePlayerC",
                            PT,
                            owner );
        }


        /// <summary>
        /// PlayerC仮登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        [PunRPC]
        void
        RPC_DeleteOwnerQueuePlayerC( int owner )
        {
            // Same filter-and-swap as the A owner delete, on the C list.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();

            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerC )
            {
                if( a.Owner != owner )
                {
                    newList.Add( a );
                }
            }
            this.queueManager.queuePlayerC.Clear();
            this.queueManager.queuePlayerC = newList;
            EnqueueDebugLog( "DeleteOwnerQueuePlayerC : Owner=" + owner );
        }


        /// <summary>
        /// 行動queueに追加
        /// </summary>
        /// <returns></returns>
        public int
        AddQueueExec( int id, int player, int memoria, ePffmpAction actionType, PhotonTargets PT = PhotonTargets.All )
        {
            // Unlike the staged adds, the caller supplies the ID, so an exec entry can carry the
            // same ID as a staging entry; DeleteQueuePlayerAExec, DeleteQueuePlayerBExec and
            // DeleteQueuePlayerCExec rely on that pairing. PT defaults to All, so the sender
            // appends at once while others append on receipt.
            photonView.RPC( "RPC_AddQueueExec",
                            PT,
                            id,
                            player,
                            memoria,
                            (int)actionType );
            return id;
        }


        /// <summary>
        /// 行動queueに追加
        /// </summary>
        /// <param name="playerAction">行動行動</param>
        /// <returns></returns>
        public int
        AddQueueExec( PffmpPlayerAction playerAction, PhotonTargets PT = PhotonTargets.All )
        {
            // Forwards an existing action's four fields, so the exec entry has the same ID, owner,
            // memoria and action as the one passed in.
            photonView.RPC( "RPC_AddQueueExec",
                            PT,
                            playerAction.Id,
                            playerAction.Owner,
                            playerAction.Memoria,
                            (int)playerAction.Action );
            return playerAction.Id;
        }


        /// <summary>
        /// 行動queueに追加
        /// </summary>
        [PunRPC]
        void
        RPC_AddQueueExec( int id, int owner, int memoria, int actionType )
        {
            // A fresh object is built from the sent values, so the exec entry on each client is
            // separate from any staging entry with the same ID.
            PffmpPlayerAction a = new PffmpPlayerAction();
            a.SetAll( id, owner, memoria, (ePffmpAction)actionType );
            this.queueManager.queueExec.Add( a );
            EnqueueDebugLog( "AddQueueExec : ID=" + id +
                             " : Owner=" + owner +
                             " : Memoria=" + memoria +
                             " : actionType=" + actionType );
        }


        /// <summary>
        /// 登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueueExec( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueueExec",
                            PT,
                            id );
        }


        /// <summary>
        /// 登録Queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueueExec( int id )
        {
            // Removes only the first exec entry with this ID and stops, so a duplicate ID added
            // twice needs two deletes.
            foreach( PffmpPlayerAction a in this.queueManager.queueExec )
            {
                if( a.Id == id )
                {
                    this.queueManager.queueExec.Remove( a );

                    EnqueueDebugLog( "DeleteQueueExec : ID=" + id );
                    break;
                }
            }
        }


        /// <summary>
        /// 登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        public void DeleteOwnerQueueExec( int owner, PhotonTargets PT = PhotonTargets.All )
        {
            // Drops every exec entry owned by one slot.
            photonView.RPC( "RPC_DeleteOwnerQueueExec",
                            PT,
                            owner );
        }


        /// <summary>
        /// 登録Queueデータをプレイヤーから削除
        /// </summary>
        /// <param name="owner"></param>
        [PunRPC]
        void
        RPC_DeleteOwnerQueueExec( int owner )
        {
            // Same filter-and-swap as the staging owner deletes, on the exec list.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();

            foreach( PffmpPlayerAction a in this.queueManager.queueExec )
            {
                if( a.Owner != owner )
                {
                    newList.Add( a );
                }
            }
            this.queueManager.queueExec.Clear();
            this.queueManager.queueExec = newList;
            EnqueueDebugLog( "DeleteOwnerQueueExec : Owner=" + owner );
        }


        /// <summary>
        /// 敵行動queueに追加
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="enemyID">EnemyID</param>
        /// <returns></returns>
        public int
        AddQueueEnemy( int target, int enemyID, PhotonTargets PT = PhotonTargets.All )
        {
            // Enemy IDs put enemyID where the player adds put the slot and end in 4, apart from
            // the 1–3 of the player lists. Example: the first enemy add (seq 0) for enemy 2 gives
            // 0 + 20 + 4 = 24. PT defaults to All, unlike the AllViaServer player adds.
            int id = this.seqQueueEnemy++ * 100 + enemyID * 10 + 4;
            photonView.RPC( "RPC_AddQueueEnemy",
                            PT,
                            id,
                            target,
                            enemyID );
            return id;
        }


        /// <summary>
        /// 敵行動queueに追加
        /// </summary>
        [PunRPC]
        void
        RPC_AddQueueEnemy( int id, int target, int enemyID )
        {
            // target and enemyID are stored as sent; the action type here has no memoria or action
            // kind.
            PffmpEnemyAction a = new PffmpEnemyAction();
            a.SetAll( id, target, enemyID );
            this.queueManager.queueEnemy.Add( a );
            EnqueueDebugLog( "AddQueueEnemy : ID=" + id +
                             " : Target=" + target +
                             " : EnemyID=" + enemyID );
        }


        /// <summary>
        /// 敵queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueueEnemy( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueueEnemy",
                            PT,
                            id );
        }


        /// <summary>
        /// 敵queueデータ削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueueEnemy( int id )
        {
            // Same remove-then-break pattern as the other ID deletes, on the enemy list.
            foreach( PffmpEnemyAction a in this.queueManager.queueEnemy )
            {
                if( a.Id == id )
                {
                    this.queueManager.queueEnemy.Remove( a );
                    break;
                }
            }
            // Logged whether or not a matching entry was found.
            EnqueueDebugLog( "DeleteQueueEnemy : ID=" + id );
        }


        /// <summary>
        /// PlayerA、Execに仮登録されたqueueデータを削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueuePlayerAExec( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueuePlayerAExec",
                            PT,
                            id );
        }


        /// <summary>
        /// PlayerA、Execに仮登録されたqueueデータを削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueuePlayerAExec( int id )
        {
            // Runs both handlers locally within one RPC, so the staging entry and its exec twin go
            // in a single network message and cannot be removed apart. Each inner handler logs
            // too, so a full match gives three log lines.
            RPC_DeleteQueuePlayerA(id);
            RPC_DeleteQueueExec(id);
            EnqueueDebugLog( "DeleteQueuePlayerAExec : ID=" + id );
        }


        /// <summary>
        /// PlayerB、Execに仮登録されたqueueデータを削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueuePlayerBExec( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueuePlayerBExec",
                            PT,
                            id );
        }


        /// <summary>
        /// PlayerB、Execに仮登録されたqueueデータを削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueuePlayerBExec( int id )
        {
            // Same paired removal for the B list and the exec list.
            RPC_DeleteQueuePlayerB( id );
            RPC_DeleteQueueExec( id );
            EnqueueDebugLog( "DeleteQueuePlayerBExec : ID=" + id );
        }


        /// <summary>
        /// PlayerC、Execに仮登録されたqueueデータを削除
        /// </summary>
        /// <param name="id"></param>
        public void DeleteQueuePlayerCExec( int id, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteQueuePlayerCExec",
                            PT,
                            id );
        }


        /// <summary>
        /// PlayerC、Execに仮登録されたqueueデータを削除
        /// </summary>
        /// <param name="id"></param>
        [PunRPC]
        void
        RPC_DeleteQueuePlayerCExec( int id )
        {
            // Same paired removal for the C list and the exec list.
            RPC_DeleteQueuePlayerC( id );
            RPC_DeleteQueueExec( id );
            EnqueueDebugLog( "DeleteQueuePlayerCExec : ID=" + id );
        }


        /// <summary>
        /// PlayerA登録Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        public void DeleteMemoriaQueuePlayerA( int memoria, PhotonTargets PT = PhotonTargets.All )
        {
            // Removes by memoria across all owners, not just the caller's entries.
            photonView.RPC( "RPC_DeleteMemoriaQueuePlayerA",
                            PT,
                            memoria );
        }


        /// <summary>
        /// PlayerA登録Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        [PunRPC]
        void
        RPC_DeleteMemoriaQueuePlayerA( int memoria )
        {
            // Keeps every entry whose memoria differs, in order; all owners' entries with this
            // memoria go.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();
            
            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerA )
            {
                if( a.Memoria != memoria )
                {
                    newList.Add(a);
                }
            }
            this.queueManager.queuePlayerA.Clear();
            this.queueManager.queuePlayerA = newList;
            EnqueueDebugLog( "DeleteMemoriaQueuePlayerA : Memoria=" + memoria );
        }


        /// <summary>
        /// PlayerB登録Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        public void DeleteMemoriaQueuePlayerB( int memoria, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteMemoriaQueuePlayerB",
                            PT,
                            memoria );
        }


        /// <summary>
        /// PlayerB登録Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        [PunRPC]
        void
        RPC_DeleteMemoriaQueuePlayerB( int memoria )
        {
            // Same memoria filter-and-swap on the B list.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();

            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerB )
            {
                if( a.Memoria != memoria )
                {
                    newList.Add( a );
                }
            }
            this.queueManager.queuePlayerB.Clear();
            this.queueManager.queuePlayerB = newList;
            EnqueueDebugLog( "DeleteMemoriaQueuePlayerB : Memoria=" + memoria );
        }


        /// <summary>
        /// PlayerC登録Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        public void DeleteMemoriaQueuePlayerC( int memoria, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteMemoriaQueuePlayerC",
                            PT,
                            memoria );
        }


        /// <summary>
        /// PlayerC登録Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        [PunRPC]
        void
        RPC_DeleteMemoriaQueuePlayerC( int memoria )
        {
            // Same memoria filter-and-swap on the C list.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();

            foreach( PffmpPlayerAction a in this.queueManager.queuePlayerC )
            {
                if( a.Memoria != memoria )
                {
                    newList.Add( a );
                }
            }
            this.queueManager.queuePlayerC.Clear();
            this.queueManager.queuePlayerC = newList;
            EnqueueDebugLog( "DeleteMemoriaQueuePlayerC : Memoria=" + memoria );
        }


        /// <summary>
        /// Exec実行Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        public void DeleteMemoriaQueueExec( int memoria, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_DeleteMemoriaQueueExec",
                            PT,
                            memoria );
        }


        /// <summary>
        /// Exec実行Queueデータのメメント引数に一致する物を削除
        /// </summary>
        /// <param name="memoria"></param>
        [PunRPC]
        void
        RPC_DeleteMemoriaQueueExec( int memoria )
        {
            // Same memoria filter-and-swap on the exec list.
            var newList = new List<PffmpPlayerAction>();
            newList.Clear();

            foreach( PffmpPlayerAction a in this.queueManager.queueExec )
            {
                if( a.Memoria != memoria )
                {
                    newList.Add( a );
                }
            }
            this.queueManager.queueExec.Clear();
            this.queueManager.queueExec = newList;
            EnqueueDebugLog( "DeleteMemoriaQueueExec : Memoria=" + memoria );
        }


        /// <summary>
        /// 切断したPlayerのデータを削除
        /// </summary>
        /// <param name="owner"></param>
        public void DeleteQueueDisconnected( int owner, PhotonTargets PT = PhotonTargets.All )
        {
            // Called by OnPhotonPlayerDisconnected on the master with the leaver's slot, so one
            // message purges that slot from all four player-action lists.
            photonView.RPC( "RPC_DeleteQueueDisconnected",
                            PT,
                            owner );
        }


        /// <summary>
        /// 切断したPlayerのデータを削除
        /// </summary>
        /// <param name="owner"></param>
        [PunRPC]
        void
        RPC_DeleteQueueDisconnected( int owner )
        {
            // Runs the four owner-filter handlers locally in one RPC; each logs, then the combined
            // line follows.
            RPC_DeleteOwnerQueuePlayerA(owner);
            RPC_DeleteOwnerQueuePlayerB(owner);
            RPC_DeleteOwnerQueuePlayerC(owner);
            RPC_DeleteOwnerQueueExec(owner);
            EnqueueDebugLog( "DeleteQueueDisconnected : ID=" + owner );
        }
        #endregion



        #region フェーズ管理

        /// <summary>
        /// 計算主体クリア
        /// </summary>
        public void ClearActiveClient( PhotonTargets PT = PhotonTargets.All )
        {
            // No master check here, unlike the clear-queue senders; any client can reset the
            // active role for everyone.
            photonView.RPC( "RPC_ClearActiveClient", PT );
        }


        /// <summary>
        /// 計算主体クリア
        /// </summary>
        [PunRPC]
        void
        RPC_ClearActiveClient()
        {
            // -1 is the "no active client" value that IsActive compares with MyPlayerID.
            this.phaseManager.activeClient = -1;
            EnqueueDebugLog( "ClearActiveClient" );
        }


        /// <summary>
        /// 計算主体登録
        /// </summary>
        public void SetActiveClient( int playerID, PhotonTargets PT = PhotonTargets.All )
        {
            // Any client can assign the role; with the default All the sender sees the new value
            // at once.
            photonView.RPC( "RPC_SetActiveClient",
                            PT,
                            playerID );
        }


        /// <summary>
        /// 計算主体登録
        /// </summary>
        [PunRPC]
        void
        RPC_SetActiveClient( int playerID )
        {
            this.phaseManager.activeClient = playerID;
            EnqueueDebugLog( "SetActiveClient : playerID=" + playerID );
        }


        /// <summary>
        /// phaseステータス一括登録
        /// </summary>
        /// <param name="phase"></param>
        public void ClearPhaseStatAll( ePffmpPhase phase, PhotonTargets PT = PhotonTargets.All )
        {
            // Sends the phase as an int; the handler casts it back.
            photonView.RPC( "RPC_ClearPhaseStatAll",
                            PT,
                            (int)phase );
        }


        /// <summary>
        /// phaseステータス一括登録
        /// </summary>
        /// <param name="phase"></param>
        [PunRPC]
        void
        RPC_ClearPhaseStatAll( int phase )
        {
            // Resets every slot's finish flag, but overwrites the phase only for occupied,
            // connected slots; None and Disconnect slots keep theirs, so they stay out of the
            // phase-wide counts below.
            foreach( PffmpPhaseManager.PffmpPlayer a in this.phaseManager.player )
            {
                a.isPhaseEnd = false;
                if( a.phase != ePffmpPhase.None && a.phase != ePffmpPhase.Disconnect )
                {
                    a.phase = (ePffmpPhase)phase;
                }
            }
            // Raised after the records change, so listeners read the new phases.
            if (ClearPhaseStatAllEvent != null)
            {
                ClearPhaseStatAllEvent();
            }
            
            EnqueueDebugLog( "ClearPhaseStatAll : phase=" + phase );
        }


        /// <summary>
        /// フェイズ終了
        /// </summary>
        /// <param name="playerID"></param>
        public void SetPhaseEnd( int playerID, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetPhaseEnd",
                            PT,
                            playerID );
        }


        /// <summary>
        /// フェイズ終了
        /// </summary>
        /// <param name="playerID"></param>
        [PunRPC]
        void
        RPC_SetPhaseEnd( int playerID )
        {
            // Only this slot is marked; IsPhaseEndAll becomes true once every live slot has been
            // marked this way.
            this.phaseManager.GetPlayer( playerID ).isPhaseEnd = true;
            EnqueueDebugLog( "SetPhaseEnd : playerID=" + playerID );
        }


        /// <summary>
        /// フェイズ次へ進む
        /// </summary>
        /// <param name="playerID"></param>
        public void SetPhaseNext( int playerID, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetPhaseNext",
                            PT,
                            playerID );
        }


        /// <summary>
        /// フェイズ次へ進む
        /// </summary>
        /// <param name="playerID"></param>
        [PunRPC]
        void
        RPC_SetPhaseNext( int playerID )
        {
            // The finish flag is cleared and the phase moves up one enum step whatever its current
            // value, so the result follows ePffmpPhase's declaration order. Unlike SetPhaseNextAll
            // it does not skip None or Disconnect slots.
            this.phaseManager.GetPlayer( playerID ).isPhaseEnd = false;
            PffmpPhaseManager.PffmpPlayer a = this.phaseManager.GetPlayer( playerID );
            a.phase = (ePffmpPhase)( (int)a.phase + 1 );

            EnqueueDebugLog( "SetPhaseNext : playerID=" + playerID + " : phase=" + this.phaseManager.GetPlayer( playerID ).phase );
        }


        /// <summary>
        /// フェイズ全員次へ
        /// </summary>
        public void SetPhaseNextAll( PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetPhaseNextAll",
                            PT );
        }


        /// <summary>
        /// フェイズ全員次へ
        /// </summary>
        [PunRPC]
        void
        RPC_SetPhaseNextAll()
        {
            // Every slot's finish flag is cleared, but only live slots move up one step; None and
            // Disconnect stay put so they never drift into an active phase.
            foreach( PffmpPhaseManager.PffmpPlayer a in this.phaseManager.player )
            {
                a.isPhaseEnd = false;
                if( a.phase != ePffmpPhase.None && a.phase != ePffmpPhase.Disconnect )
                {
                    a.phase = (ePffmpPhase)((int)a.phase + 1);
                }
            }
            if( SetPhaseNextAllEvent != null )
            {
                SetPhaseNextAllEvent();
            }
            EnqueueDebugLog( "SetPhaseNextAll" );
        }


        /// <summary>
        /// フェイズ変更
        /// </summary>
        /// <param name="playerID"></param>
        public void SetPhase( int playerID, ePffmpPhase phase, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetPhase",
                            PT,
                            playerID,
                            (int)phase );
        }


        /// <summary>
        /// フェイズ変更
        /// </summary>
        /// <param name="playerID"></param>
        [PunRPC]
        void
        RPC_SetPhase( int playerID, int phase )
        {
            // Setting the phase also clears the finish flag, so a slot moved here counts as
            // unfinished until marked again.
            this.phaseManager.GetPlayer( playerID ).isPhaseEnd = false;
            this.phaseManager.GetPlayer( playerID ).phase = (ePffmpPhase)phase;
            EnqueueDebugLog( "SetPhase : playerID=" + playerID + " : phase=" + phase );
        }
        
        
        /// <summary>
        /// isExec設定
        /// </summary>
        public void SetExecAll( PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetExecAll", PT );
        }

        /// <summary>
        /// isExec設定
        /// </summary>
        [PunRPC]
        void
        RPC_SetExecAll()
        {
            // The flag is set before SetExecAllEvent fires, so listeners already see IsExec as
            // true.
            this.phaseManager.isExec = true;

            if( SetExecAllEvent != null )
            {
                SetExecAllEvent();
            }
            
            EnqueueDebugLog( "SetExecAll" );
        }
        
        
        /// <summary>
        /// isExec解除
        /// </summary>
        public void ClearExecAll( PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_ClearExecAll", PT );
        }

        /// <summary>
        /// isExec解除
        /// </summary>
        [PunRPC]
        void
        RPC_ClearExecAll()
        {
            // Clears the flag without raising any event.
            this.phaseManager.isExec = false;
            EnqueueDebugLog( "ClearExecAll" );
        }


        /// <summary>
        /// isError設定
        /// </summary>
        public void SetErrorAll( PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetErrorAll", PT );
        }


        /// <summary>
        /// isError設定
        /// </summary>
        [PunRPC]
        void
        RPC_SetErrorAll()
        {
            // Set on every client by the master when a player leaves; it stays until
            // ClearErrorAll.
            this.phaseManager.isError = true;
            EnqueueDebugLog( "SetErrorAll" );
        }

        
        /// <summary>
        /// isError解除
        /// </summary>
        public void ClearErrorAll( PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_ClearErrorAll", PT );
        }


        /// <summary>
        /// isError解除
        /// </summary>
        [PunRPC]
        void
        RPC_ClearErrorAll()
        {
            // Clears the error flag without raising any event.
            this.phaseManager.isError = false;
            EnqueueDebugLog( "ClearErrorAll" );
        }

        #endregion



        #region MPスキル

        
        /// <summary>
        /// MPスキル発動（演出用）
        /// </summary>
        public void SetActionStart( int player, int memoria, ePffmpAction actionType, int actionID, PhotonTargets PT = PhotonTargets.All )
        {
            // For presentation only: the handler raises SetActionStartEvent and logs, without
            // changing any list or record.
            photonView.RPC( "RPC_SetActionStart",
                            PT,
                            player,
                            memoria,
                            (int)actionType,
                            actionID );
        }


        /// <summary>
        /// MPスキル発動（演出用）
        /// </summary>
        public void SetActionStart( int memoria, ePffmpAction actionType, int actionID = 0, PhotonTargets PT = PhotonTargets.All )
        {
            // Fills in this client's own slot, with actionID defaulting to 0.
            this.SetActionStart( MyPlayerID,
                                 memoria,
                                 actionType,
                                 actionID,
                                 PT );
        }


        /// <summary>
        /// MPスキル発動（演出用）
        /// </summary>
        [PunRPC]
        void
        RPC_SetActionStart( int player, int memoria, int actionType, int actionID )
        {
            // Every targeted client, the sender included with the default All, raises the event
            // with the same four values.
            Utility.Log( "RPC_SetActionStart" );

            if( this.SetActionStartEvent != null )
            {
                SetActionStartEvent( player,
                                     memoria,
                                     actionType,
                                     actionID );
            }
            EnqueueDebugLog( "SetActionStart : player=" + player +
                             " : memoria=" + memoria +
                             " : actionType=" + actionType +
                             " : actionID=" + actionID );
        }


        /// <summary>
        /// MPスキル結果（演出用）
        /// </summary>
        public void SetActionResult( int playerHp, int[] enemyHp, PhotonTargets PT = PhotonTargets.All )
        {
            // The enemy HP array travels as a JsonFx string and is decoded in the handler. The
            // sender's own slot is always sent, so a result is tied to the caller.
            photonView.RPC( "RPC_SetActionResult",
                            PT,
                            MyPlayerID,
                            playerHp,
                            JsonFx.Json.JsonWriter.Serialize( enemyHp ) );
        }


        /// <summary>
        /// MPスキル結果（演出用）
        /// </summary>
        [PunRPC]
        void
        RPC_SetActionResult( int player,
                             int playerHp,
                             string enemyHp )
        {
            Utility.Log( "RPC_SetActionResult" );

            // Decoded before the event check, so each receiving client parses the string even with
            // no listener attached.
            int[] enemyValues = JsonFx.Json.JsonReader.Deserialize<int[]>( enemyHp );
            
            if (SetActionResultEvent != null)
            {
                SetActionResultEvent( player,
                                      playerHp,
                                      enemyValues );
            }
            EnqueueDebugLog( "SetActionResult : player=" + player +
                             " : playerHp=" + playerHp +
                             " : enemyHp=" + enemyHp );
        }

        #endregion



        #region Timeout
        
        /// <summary>
        /// Timeout制限時間登録
        /// </summary>
        public void SetTimeoutCountAll( int sec, PhotonTargets PT = PhotonTargets.All )
        {
            // Every targeted client applies the same limit to its own timeout manager.
            photonView.RPC( "RPC_SetTimeoutCountAll",
                            PT,
                            sec );
        }


        /// <summary>
        /// Timeout制限時間登録
        /// </summary>
        [PunRPC]
        void
        RPC_SetTimeoutCountAll( int sec )
        {
            // The timeout manager is made on first use, so this works even if nothing has touched
            // it yet.
            this.timeoutManager.SetLimit( sec );
            EnqueueDebugLog( "SetTimeoutCountAll : sec=" + sec );
        }


        /// <summary>
        /// Timeout制限時間登録
        /// </summary>
        public void SetTimeoutCount( int player, int sec, PhotonTargets PT = PhotonTargets.All )
        {
            // Broadcast to all targets, but only the named slot acts on it.
            photonView.RPC( "RPC_SetTimeoutCount",
                            PT,
                            player,
                            sec );
        }


        /// <summary>
        /// Timeout制限時間登録
        /// </summary>
        [PunRPC]
        void
        RPC_SetTimeoutCount( int player, int sec )
        {
            // Every client receives it, but only the one whose slot matches applies the limit; the
            // others just log.
            if( player == this.myPlayerID )
            {
                this.timeoutManager.SetLimit( sec );
            }
            EnqueueDebugLog( "SetTimeoutCount : player=" + player + " : sec=" + sec );
        }

        #endregion


        /// <summary>
        /// パズル終了全員通知
        /// </summary>
        public void SetPuzzleEndAll( PhotonTargets PT = PhotonTargets.All )
        {
            // Marks all live slots finished in one message rather than one SetPuzzleEnd per
            // player.
            photonView.RPC( "RPC_SetPuzzleEndAll",
                            PT );
        }


        /// <summary>
        /// パズル終了全員通知
        /// </summary>
        [PunRPC]
        void
        RPC_SetPuzzleEndAll()
        {
            // Walks slots 0 through 3 by index and marks only occupied, connected slots finished,
            // so IsPhaseEndAll can be true right after this.
            for( int n = 0; n < 4; n++ )
            {
                PffmpPhaseManager.PffmpPlayer a = this.phaseManager.GetPlayer( n );

                if( a.phase != ePffmpPhase.None && a.phase != ePffmpPhase.Disconnect )
                {
                    this.phaseManager.GetPlayer( n ).isPhaseEnd = true;
                }
            }
            if (SetPuzzleEndAllEvent != null)
            {
                SetPuzzleEndAllEvent();
            }
            EnqueueDebugLog( "SetPuzzleEndAll" );
        }
		
		/// <summary>
        /// パズル終了通知
        /// </summary>
        public void SetPuzzleEnd( int player, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_SetPuzzleEnd",
                            PT,
                            player );
        }


        /// <summary>
        /// パズル終了通知
        /// </summary>
        [PunRPC]
        void
        RPC_SetPuzzleEnd( int player )
        {
            // Marks one slot and raises SetPuzzleEndEvent on every client for each player that
            // finishes; listeners can check IsPhaseEndAll to see whether all have.
            this.phaseManager.GetPlayer( player ).isPhaseEnd = true;
			if (SetPuzzleEndEvent != null)
			{
				SetPuzzleEndEvent();
			}
            EnqueueDebugLog( "SetPuzzleEnd : player=" + player );
        }


        /// <summary>
        /// PS連打ヘイト加算
        /// </summary>
        public void AddHatePS( int player, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_AddHatePS",
                            PT,
                            player );
        }


        /// <summary>
        /// PS連打ヘイト加算
        /// </summary>
        [PunRPC]
        void
        RPC_AddHatePS( int player )
        {
            // The "ps", "ab", "js", "dm", "dmc" and "rc" keys are filled by InitBattleStart or
            // DebugConnectRoom; before that the dictionary lookup throws KeyNotFoundException.
            this.hateManager.AddHate( player, this.hateManager.hateAtPlayerAction["ps"] );
            EnqueueDebugLog( "AddHatePS : player=" + player + " : hate=" + this.hateManager.hateAtPlayerAction["ps"] );
        }


        /// <summary>
        /// ヒーロースキル連打ヘイト加算
        /// </summary>
        public void AddHateAbility( int player, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_AddHateAbility",
                            PT,
                            player );
        }


        /// <summary>
        /// ヒーロースキル連打ヘイト加算
        /// </summary>
        [PunRPC]
        void
        RPC_AddHateAbility( int player )
        {
            // Adds the "ab" weight from the hate table to the given player.
            this.hateManager.AddHate( player, this.hateManager.hateAtPlayerAction["ab"] );
            EnqueueDebugLog( "AddHateAbility : player=" + player + " : hate=" + this.hateManager.hateAtPlayerAction["ab"] );
        }


        /// <summary>
        /// ジョブスキル連打ヘイト加算
        /// </summary>
        public void AddHateJS( int player, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_AddHateJS",
                            PT,
                            player );
        }


        /// <summary>
        /// ジョブスキル連打ヘイト加算
        /// </summary>
        [PunRPC]
        void
        RPC_AddHateJS( int player )
        {
            // Adds the "js" weight from the hate table to the given player.
            this.hateManager.AddHate( player, this.hateManager.hateAtPlayerAction["js"] );
            EnqueueDebugLog( "AddHateJS : player=" + player + " : hate=" + this.hateManager.hateAtPlayerAction["js"] );
        }


        /// <summary>
        /// ダメージヘイト
        /// </summary>
        /// <param name="damage"></param>
        /// <param name="player"></param>
        public void AddHateDamage( int player, int[] damage, PhotonTargets PT = PhotonTargets.All )
        {
            // The total is computed on the sender before broadcasting, so every client adds the
            // same number. Each hit adds the "dm" base plus "dmc" for every full 2000 damage.
            // Example with the fallback weights dm 30 and dmc 2 and hits {1500, 4500}: 30 + (30 +
            // 2*2) = 64.
            int hateValue = 0;
            int baseValue = this.hateManager.hateAtPlayerAction["dm"];
            int alfaValue = this.hateManager.hateAtPlayerAction["dmc"];

            foreach( int a in damage )
            {
                hateValue += baseValue;

                // Integer division drops the remainder: 3999 gives one step, and 1999 gives only
                // the base.
                if( a >= 2000 )
                {
                    hateValue += (a / 2000) * alfaValue;
                }
            }
            // An empty damage array, or weights that sum below 1, sends nothing at all.
            if( hateValue < 1 )
            {
                return;
            }

            photonView.RPC( "RPC_AddHateDamage",
                            PT,
                            player,
                            hateValue );
        }


        /// <summary>
        /// ダメージヘイト
        /// </summary>
        /// <param name="player"></param>
        /// <param name="hate"></param>
        [PunRPC]
        void
        RPC_AddHateDamage( int player, int hate )
        {
            this.hateManager.AddHate( player, hate );
            EnqueueDebugLog( "AddHateDamage : player=" + player + " : hate=" + hate );
        }


        /// <summary>
        /// 回復スキルヘイト
        /// </summary>
        /// <param name="player"></param>
        public void AddHateRecover( int player, PhotonTargets PT = PhotonTargets.All )
        {
            photonView.RPC( "RPC_AddHateRecover",
                            PT,
                            player );
        }


        /// <summary>
        /// 回復スキルヘイト
        /// </summary>
        /// <param name="player"></param>
        [PunRPC]
        void
        RPC_AddHateRecover( int player )
        {
            // Adds the "rc" weight; InitBattleStart fills it from the server's "pray" entry.
            this.hateManager.AddHate( player, this.hateManager.hateAtPlayerAction["rc"] );
            EnqueueDebugLog( "AddHateRecover : player=" + player + " : hate=" + this.hateManager.hateAtPlayerAction["rc"] );
        }


        /// <summary>
        /// メメント変更
        /// </summary>
        /// <param name="player"></param>
        public void ChangeMemento( int player, Define.eMemento memento, PhotonTargets PT = PhotonTargets.All )
        {
            // The enum travels as an int and is cast back in the handler.
            photonView.RPC( "RPC_ChangeMemento",
                            PT,
                            player,
                            (int)memento );
        }


        /// <summary>
        /// メメント変更
        /// </summary>
        /// <param name="player"></param>
        [PunRPC]
        void
        RPC_ChangeMemento( int player, int memento )
        {
            // Stored per slot; MyMement reads this client's own entry.
            this.phaseManager.GetPlayer( player ).memento = (Define.eMemento)memento;
            EnqueueDebugLog( "ChangeMemento : player=" + player + " : memento=" + memento );
        }


        /// <summary>
        /// メメント選択決定
        /// </summary>
        /// <param name="player"></param>
        public void SetMementoDecide( int player, PhotonTargets PT = PhotonTargets.All )
        {
            // Carries the deciding player's slot, but the raised event has no arguments; only the
            // log shows who decided.
            photonView.RPC( "RPC_SetMementoDecide",
                            PT,
                            player );
        }


        /// <summary>
        /// メメント選択決定
        /// </summary>
        /// <param name="player"></param>
        [PunRPC]
        void
        RPC_SetMementoDecide( int player )
        {
            // Every targeted client raises the event once per call, so with several players
            // deciding it fires several times.
            if (SetMementoDecideEvent != null)
            {
                SetMementoDecideEvent();
            }
            EnqueueDebugLog( "SetMementoDecide : player=" + player );
        }


        /// <summary>
        /// バトル開始フラグ用の初期化処理
        /// </summary>
        /// <param name="PT"></param>
        public void InitBattleStart( PhotonTargets PT = PhotonTargets.AllBuffered )
        {
            //バトルに入ったらメッセージキューを実行
            PhotonNetwork.isMessageQueueRunning = true;
            
            //自分で伝えるのではなく自身のフェーズを初期化
            phaseManager.GetPlayer( MyPlayerID ).phase = ePffmpPhase.Awake;

            // The error record starts with this battle's user, room and quest.
            if( PhotonNetwork.inRoom )
            {
                // InitLog receives the native user ID, the room name and the room's "qid" custom
                // property. Convert.ToUInt32 turns a missing (null) property into 0 and throws on
                // a value it cannot convert.
                logManager.InitLog( MenuCommon.UserCore.NativeUserID, PhotonNetwork.room.name, Convert.ToUInt32( PhotonNetwork.room.customProperties["qid"] ) );
            }

            //ヘイト確認
            hateManager.hateAtPlayerAction.Clear();

            // The table is cleared first so re-entry does not hit duplicate-key Add errors. Fixed
            // weights are used when no server table was loaded; a loaded table must hold all six
            // long-form keys or its lookup throws.
            if( MultiPlayMenu.Menu_Multi.dicHate == null )
            {
                // Fallback weights, the same values that DebugConnectRoom uses.
                hateManager.hateAtPlayerAction.Add( "ps", 50 );
                hateManager.hateAtPlayerAction.Add( "ab", 30 );
                hateManager.hateAtPlayerAction.Add( "js", 10 );
                hateManager.hateAtPlayerAction.Add( "dm", 30 );
                hateManager.hateAtPlayerAction.Add( "dmc", 2 );
                hateManager.hateAtPlayerAction.Add( "rc", 50 );
            }
            else
            {
                // Server names map to the short keys read by the hate handlers: premium_skill to
                // ps, ability to ab, job_skill to js, damage to dm, damage_c to dmc and pray to
                // rc.
                hateManager.hateAtPlayerAction.Add( "ps", MultiPlayMenu.Menu_Multi.dicHate["premium_skill"] );
                hateManager.hateAtPlayerAction.Add( "ab", MultiPlayMenu.Menu_Multi.dicHate["ability"] );
                hateManager.hateAtPlayerAction.Add( "js", MultiPlayMenu.Menu_Multi.dicHate["job_skill"] );
                hateManager.hateAtPlayerAction.Add( "dm", MultiPlayMenu.Menu_Multi.dicHate["damage"] );
                hateManager.hateAtPlayerAction.Add( "dmc", MultiPlayMenu.Menu_Multi.dicHate["damage_c"] );
                hateManager.hateAtPlayerAction.Add( "rc", MultiPlayMenu.Menu_Multi.dicHate["pray"] );
            }
        }

        
        /// <summary>
        /// Marks the given slot as in the Init phase and already finished, unlike InitBattleStart,
        /// which sets this client's own phase to Awake locally without any broadcast.
        /// </summary>
        [PunRPC]
        void
        RPC_InitBattleStart( int playerID )
        {
            phaseManager.GetPlayer( playerID ).phase = ePffmpPhase.Init;
            phaseManager.GetPlayer( playerID ).isPhaseEnd = true;
            EnqueueDebugLog( "InitBattleStart : player=" + playerID );
        }


        /// <summary>
        /// フェイズ終了状態か
        /// </summary>
        /// <returns></returns>
        public bool IsPhaseEndAll()
        {
            // Counts occupied, connected slots that are finished and compares the count with the
            // Photon room size, so it is true only when both are exactly equal. Example: three
            // players in the room with live slots 0–2 all finished gives 3 == 3, true; with one
            // unfinished it is 2 == 3, false.
            int count = 0;

            foreach( PffmpPhaseManager.PffmpPlayer a in this.phaseManager.player )
            {
                if( a.phase!=ePffmpPhase.None && a.phase!=ePffmpPhase.Disconnect )
                {
                    if( a.isPhaseEnd == true )
                    {
                        count++;
                    }
                }
            }
            return (count == PffmpManager.PlayerCount);
        }


        /// <summary>
        /// フェイズ終了状態チェック
        /// </summary>
        /// <returns></returns>
        public bool CheckPhaseEndAll( bool check = true )
        {
            // Generalises IsPhaseEndAll: with check false it asks whether every live slot is still
            // unfinished, for example right after a phase reset.
            int count = 0;

            foreach( PffmpPhaseManager.PffmpPlayer a in this.phaseManager.player )
            {
                if( a.phase!=ePffmpPhase.None && a.phase!=ePffmpPhase.Disconnect )
                {
                    if( a.isPhaseEnd == check )
                    {
                        count++;
                    }
                }
            }
            return (count == PffmpManager.PlayerCount);
        }


        /// <summary>
        /// フェイズ状態チェック
        /// </summary>
        /// <returns></returns>
        public bool CheckPlayerPhaseAll( ePffmpPhase phase )
        {
            // True when the number of live slots in exactly this phase equals the room size.
            // Passing None or Disconnect never matches, because those slots are skipped first.
            int count = 0;

            foreach( PffmpPhaseManager.PffmpPlayer a in this.phaseManager.player )
            {
                if( a.phase!=ePffmpPhase.None && a.phase!=ePffmpPhase.Disconnect )
                {
                    if( a.phase == phase )
                    {
                        count++;
                    }
                }
            }
            return (count == PffmpManager.PlayerCount);
        }


        /// <summary>
        /// マルチ続行登録
        /// </summary>
        /// <param name="isContinue"></param>
        public void SetContinue( bool isContinue, PhotonTargets PT = PhotonTargets.All )
        {
            // Master-only, so one decision goes out per battle step whoever calls it.
            if( IsMasterClient == true )
            {
                photonView.RPC( "RPC_SetContinue",
                                PT,
                                isContinue );
            }
        }


        /// <summary>
        /// マルチ続行登録
        /// </summary>
        /// <param name="isContinue"></param>
        [PunRPC]
        void
        RPC_SetContinue( bool isContinue )
        {
            // Every targeted client gets the master's choice through SetContinueEvent.
            if (SetContinueEvent != null)
            {
                SetContinueEvent( isContinue );
            }
            EnqueueDebugLog( "SetContinue : isContinue=" + isContinue );
        }


        /// <summary>
        /// 連合HP登録
        /// </summary>
        public void SetAllianceHp( PhotonTargets PT = PhotonTargets.All )
        {
            // Sums the hp of occupied, connected slots 0–3 on the calling client and broadcasts
            // the total, so all clients take on the caller's view. Example: live slots with hp
            // 1200, 900 and 0 plus a Disconnect slot with 800 give 2100.
            int hp = 0;
            for (int n=0; n<4; n++)
            {
                PffmpPhaseManager.PffmpPlayer pp = phaseManager.GetPlayer( n );
                if (pp.phase == ePffmpPhase.None || pp.phase == ePffmpPhase.Disconnect) continue;

                hp += pp.hp;
            }
            photonView.RPC( "RPC_SetAllianceHp",
                            PT,
                            hp );
        }


        /// <summary>
        /// 連合HP登録
        /// </summary>
        [PunRPC]
        void
        RPC_SetAllianceHp( int hp )
        {
            // Stored on the alliance manager, which is made on first use around the shared phase
            // manager.
            allianceManager.hp = hp;
            EnqueueDebugLog( "SetAllianceHp : hp=" + hp );
        }


        /// <summary>
        /// パーティー登録
        /// </summary>
        public void SetParty( int player, int hp, string userName, int[] cids, PhotonTargets PT = PhotonTargets.All )
        {
            // The card ID array goes as a JsonFx string, like the enemy HP array in
            // SetActionResult.
            photonView.RPC( "RPC_SetParty",
                            PT,
                            player,
                            hp,
                            userName,
                            JsonFx.Json.JsonWriter.Serialize(cids) );
        }


        /// <summary>
        /// パーティー登録
        /// </summary>
        [PunRPC]
        void
        RPC_SetParty( int player, int hp, string userName, string cids )
        {
            // Overwrites hp, name and card IDs for that slot; RPC_SetAllianceHp later sums these
            // hp values.
            this.phaseManager.GetPlayer( player ).hp = hp;
            this.phaseManager.GetPlayer( player ).userName = userName;
            this.phaseManager.GetPlayer( player ).cids = JsonFx.Json.JsonReader.Deserialize<int[]>( cids );

            EnqueueDebugLog( "SetParty : player=" + player +
                             " : hp=" + hp +
                             " : userName=" + userName +
                             " : cids=" + cids );
        }


        #region ロード同期
        /// <summary>
        /// 存在確認呼びだし
        /// </summary>
        public void ExistenceCall()
        {
            // Master-only. It resets the presence flags of slots 0–3, marks its own slot present,
            // then asks the others to answer.
            if( isMasterClient == true )
            {
                for( int n=0 ;n<4; n++ )
                {
                    this.phaseManager.GetPlayer( n ).isExistence = false;
                }
                this.phaseManager.GetPlayer( myPlayerID ).isExistence = true;
                
                // Others leaves out the master, which has already marked itself.
                photonView.RPC( "RPC_ExistenceCheck",
                                PhotonTargets.Others );
            }
        }


        /// <summary>
        /// 存在確認
        /// </summary>
        [PunRPC]
        void
        RPC_ExistenceCheck()
        {
        	var values = new object[1];
        	// The reply carries the answering client's own slot as the single argument of
        	// RPC_ExistenceCheckReturn.
        	values[0] = myPlayerID;
            EnqueueDebugLog( "RPC_ExistenceCheck" );
            // Sent to All, but only the master records it, so the other clients just receive and
            // ignore one another's replies.
            photonView.RPC( "RPC_ExistenceCheckReturn",
                            PhotonTargets.All,
                            values );
        }


        /// <summary>
        /// 存在確認応答
        /// </summary>
        [PunRPC]
        void
        RPC_ExistenceCheckReturn( int playerID )
        {
            // Only the master's flags matter; that is where ExistenceCheck is meant to be read.
            if( isMasterClient == true )
            {
                this.phaseManager.GetPlayer( playerID ).isExistence = true;
                EnqueueDebugLog( "RPC_ExistenceCheckReturn : playerID=" + playerID );
            }
        }


        /// <summary>
        /// 存在確認チェック
        /// </summary>
        /// <returns></returns>
        public bool ExistenceCheck()
        {
            // Counts present flags across all slots, with no phase filter, and compares the count
            // with the room size. It is meaningful on the master only after the replies to
            // ExistenceCall have arrived.
            int count = 0;

            foreach( PffmpPhaseManager.PffmpPlayer a in this.phaseManager.player )
            {
                if( a.isExistence )
                {
                    count++;
                }
            }
            return (count == PffmpManager.PlayerCount);
        }
        #endregion



        #region デバックメニュー系
        /// <summary>
        /// デバック用ログ登録
        /// </summary>
        /// <param name="log"></param>
        private void EnqueueDebugLog( string log )
        {
            // Every handler routes through here, so each RPC applied on this client yields both a
            // Utility.Log line and a debug log entry.
            Utility.Log( log );

            // 上書き注意
            // ClearQueueAllでデータクリアしてるので明示的にクリアしないとログ未生成であればNullになる
            if( null == queueDebugLog )
            {
                queueDebugLog = new Queue();
                queueDebugLog.Clear();
            }
            
            queueDebugLog.Enqueue( log );

            // Trims after each add: the 31st entry pushes out the oldest, so at most the last 30
            // lines are kept, oldest first.
            if( queueDebugLog.Count > 30 )
            {
                queueDebugLog.Dequeue();                
            }
        }


        /// <summary>
        /// デバック用ログ取得
        /// </summary>
        public object[] CopyDebugLog()
        {
            // Returns null rather than an empty array when nothing has been logged, so callers
            // must check.
            if( queueDebugLog != null && queueDebugLog.Count > 0 )
            {
                return queueDebugLog.ToArray();
            }
            return null;
        }

        public string getLastDebugLog()
        {
            // Gives the newest entry, the last element in ToArray's oldest-first order.
            return queueDebugLog.ToArray()[queueDebugLog.Count-1].ToString();
        }


        /// <summary>
        /// デバック用の接続処理
        /// </summary>
        public void DebugConnectRoom()
        {
            // Debug-only path that drives the whole connect, room, slot-assignment flow through
            // the events above without the normal lobby.
            UnityEngine.Debug.Log( "DebugConnectRoom" );

            //インゲーム外から直接呼ばれてる場合もあるので
            //先に切断してから行う
            if( PhotonNetwork.connected || PhotonNetwork.connecting )
            {
                // Calling this from outside a battle may find a live connection, so it is dropped
                // before reconnecting.
                PhotonNetwork.Disconnect();
            }


            PhotonNetwork.autoJoinLobby = false;

            // Starts an empty actor-to-slot mapping; the master refills it as players connect and
            // broadcasts it.
            PffmpDefine.PlayerIDs = new Dictionary<string, int>();
            PffmpDefine.PlayerIDs.Clear();
            
            // Hooks the debug handlers onto the events raised by the Photon callbacks, which
            // chains the flow: master connected, then join room, then slot assignment.
            OnConnectedToMasterEvent += DebugConnectedMaster;
            OnJoinedRoomEvent += DebugJoinedRoom;
            OnPhotonPlayerConnectedEvent += DebugPhotonPlayerConnected;

            // Fills the hate table with the same fallback weights InitBattleStart uses, so hate
            // RPCs work without calling InitBattleStart.
            hateManager.hateAtPlayerAction.Clear();

            hateManager.hateAtPlayerAction.Add( "ps", 50 );
            hateManager.hateAtPlayerAction.Add( "ab", 30 );
            hateManager.hateAtPlayerAction.Add( "js", 10 );
            hateManager.hateAtPlayerAction.Add( "dm", 30 );
            hateManager.hateAtPlayerAction.Add( "dmc", 2 );
            hateManager.hateAtPlayerAction.Add( "rc", 50 );

            // Custom authentication sends the native user ID as uid together with the pass and
            // master parameters.
            PhotonNetwork.AuthValues = new AuthenticationValues();
            PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
            // PhotonUserIDからUserIDに変更
            PhotonNetwork.AuthValues.AddAuthParameter( "uid", MenuCommon.UserCore.NativeUserID.ToString() );
            PhotonNetwork.AuthValues.AddAuthParameter( "pass", API_Access.PhotonPass ); // デバッグ
            PhotonNetwork.AuthValues.AddAuthParameter( "master", "1" ); // デバッグ

            // Connects straight to a given master server with the address, port, app ID and game
            // version, skipping name-server region choice.
            PhotonNetwork.ConnectToMaster( "dev-lobby.example",
                                           5055,
                                           "YOUR_PHOTON_APP_ID",
                                           Define.APP_VERSION );
        }


        /// <summary>
        /// デバック用のマスター接続処理
        /// </summary>
        private void DebugConnectedMaster()
        {
            UnityEngine.Debug.Log( "OnConnectedToMaster" );
            
            // Clears the mapping again, so a reconnect starts with no stale actor entries.
            PffmpDefine.PlayerIDs.Clear();

            // A two-player room with a fixed "qid" custom property, which InitBattleStart later
            // reads for the error log.
            RoomOptions options = new RoomOptions() { MaxPlayers = 2 };
            options.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            options.CustomRoomProperties.Add( "qid", 123456 );
            PhotonNetwork.JoinOrCreateRoom( "TestRoom001", options, TypedLobby.Default );
        }


        /// <summary>
        /// デバック用のルーム接続処理
        /// </summary>
        private void DebugJoinedRoom()
        {
            UnityEngine.Debug.Log( "DebugJoinedRoom" );
            
            // The client that created or first joined the room is master and gives itself a slot
            // here, since OnPhotonPlayerConnected fires only for other players.
            if( IsMasterClient == true )
            {
                DebugPhotonPlayerConnected( PhotonNetwork.player );
            }
        }


        /// <summary>
        /// デバック用のルーム接続処理
        /// </summary>
        private void DebugPhotonPlayerConnected( PhotonPlayer newPlayer )
        {
            UnityEngine.Debug.Log( "DebugPhotonPlayerConnected" );

            if( IsMasterClient == true )
            {
                // Gives the new player the lowest slot 0–3 not yet used as a value, overwriting
                // the key if present and adding it otherwise. Example: mapping {"1":0} and actor 2
                // joins; slot 0 is taken, so {"1":0,"2":1}. With all four slots taken, nothing is
                // assigned.
                for( int id = 0; id < 4; id++ )
                {
                    if( !PffmpDefine.PlayerIDs.ContainsValue( id ) )
                    {
                        if( PffmpDefine.PlayerIDs.ContainsKey(newPlayer.ID.ToString()) )
                        {
                            PffmpDefine.PlayerIDs[newPlayer.ID.ToString()] = id;
                        }
                        else
                        {
                            PffmpDefine.PlayerIDs.Add(newPlayer.ID.ToString(), id);
                        }
                        break;
                    }
                }
                if( PffmpDefine.PlayerIDs.Count > 0 )
                {
                    // The whole mapping is sent as JSON, AllViaServer, so the master also receives
                    // it and every client ends up holding the same table.
                    string b = JsonFx.Json.JsonWriter.Serialize(PffmpDefine.PlayerIDs);
                    Utility.Log("Serialize : " + b);
                    photonView.RPC("RPC_Debug_AddPlayerIDs", PhotonTargets.AllViaServer, b);
                }
            }
        }


        /// <summary>
        /// PlayerID情報を追加
        /// </summary>
        [PunRPC]
        void RPC_Debug_AddPlayerIDs( string IDs )
        {
            Utility.Log( "Deserialize : " + IDs );
            // Replaces the entire dictionary on each client rather than merging, so the newest
            // broadcast always wins.
            PffmpDefine.PlayerIDs = JsonFx.Json.JsonReader.Deserialize<Dictionary<string,int>>(IDs);
            Utility.Log( "RPC_Debug_AddPlayerIDs" );
        }


        /// <summary>
        /// PlayerID情報を削除
        /// </summary>
        [PunRPC]
        void RPC_Debug_RemovePlayerIDs( int photonID )
        {
            // Removes by the actor number's string key; a missing key makes Dictionary.Remove
            // return false without throwing.
            PffmpDefine.PlayerIDs.Remove( photonID.ToString() );
        }
        #endregion
    }
}
