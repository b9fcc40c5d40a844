/*
 * Sets up a quest scene and sequences its start-up. Awake resets per-quest counters, creates the
 * picross UI root and camera, and prepares party bonuses. Start clears drop data, restores resumed
 * drops, builds empty exa turn records and, in multiplayer, reports this player's phase end.
 * Update then steps a state machine: multiplayer peers wait in steps 50 (master only) and 51 until
 * the shared phase is Init; BattleMain and then QuestMain are initialized, each awaited before the
 * next; and the opening sequence, if found, idles the machine at 100 until GameStart moves it to
 * 6, which finishes and deactivates this object. SetQuestResult, SetGiveup and SetExaResult route
 * the end of the quest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuestInitialize : MonoBehaviour {
	/// <summary>
	/// クエストのイベントデータ読み込みクラスへの参照.
	/// </summary>
	public GameObject gobjBattleMain;

	/// <summary>
	/// クエストのイベントデータ読み込みクラスへの参照.
	/// </summary>
	public GameObject gobjQuestMain;

	/// <summary>
	/// クエストオープニングシーケンスへの参照.
	/// </summary>
	GameObject gobjQuestStart;

	/// <summary>
	/// PhotonNetworkで通信を行うクラスへの参照.
	/// </summary>
	GameObject gobjPffmpManager;

	/// <summary>
	/// EventTutorial遷移時にPlayWhiteとSceneBlackを受け持っているクラスへの参照.
	/// </summary>
	GameObject gobjSceneMgr;

	/// <summary>
	/// 各アイテム、その他のクエスト必要情報の読み込みが完了しているかどうか.
	/// </summary>
	bool mIsInitialize;

	/// <summary>
	/// 初期化状態.
	/// </summary>
	int mInitializeStep;

	/// <summary>
	/// マルチでいなかったときに、存在確認を定期的に要求する人.
	/// </summary>
	float mMultiStartCnt = 0;
	void Awake()
	{
		// The scene's object, as the exa opening finds it.
		gameObject.name = "Initialize";
		// Update does nothing until this is true; it is only assigned here.
		mIsInitialize = true;

		Application.targetFrameRate = 60;

		// The cast keeps the low 32 bits of the tick count, so the seed differs between runs.
		UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

		// iPhone5用 iPhone6用に画像を変更する.
		if((float)Screen.width / (float)Screen.height < 0.6f)
		{
			// Narrow screens set the flag; e.g. 640 × 1136 gives about 0.56, which is under 0.6.
			GameResData.isIphone5 = true;
		}

		// 変数初期化.
		QuestResData.paintNum = 0;
		QuestResData.retryNum = 0;
		QuestResData.attackNum = 0;
		QuestResData.arithmeticNum = 0;
		QuestResData.continueNum = 0;
		GameResData.skipOpType = 0;
		QuestResData.isResetHp = false;

		// Steal, frog and pictroPs totals carry over only when a chocobo dungeon is resumed; every
		// other case starts them at 0.
		if(!GameResData.questData.isChocoboDungeon || !GameResData.questData.isResume )
		{
			QuestResData.gilStealTotal = 0;
			QuestResData.frogTotal = 0;
			QuestResData.pictroPsTotal = 0;
		}

		if (QuestResData.partyBonus == null)
			QuestResData.partyBonus = new QuestResData.PartyBonusData();

		// The scene's picross UI root and its camera (ChocoboMap.MapResize finds it by name).
		GameObject picrossCamera = new GameObject("Camera", typeof(Camera));
		// The camera is parented under a new root named UI Root (Picross).
		picrossCamera.transform.parent = new GameObject("UI Root (Picross)").transform;

		QuestResData.partyBonus.Initialize (GameResData.questData.isChocoboDungeon);

		// 貼り付けのラインリセット.
		for(int i = 0; i < QuestDefine.prsSize; i++){
			// Clears the first prsSize (5) entries of maskLine.
			QuestResData.maskLine[i] = false;
		}
		// メッセージ設定.
		string[] questMsg = new string[] {
			"ぜんめつした",
			"ギルてにいれた",
			"ギルを手に入れた",
			"を手に入れた",
		};
		GameResData.questMsg = new string[questMsg.Length];
		for(int i = 0; i < questMsg.Length; i ++) {
			GameResData.questMsg[i] = questMsg[i];
		}

	}

	// Use this for initialization
	void Start () {
		if(QuestResData.dropData != null)
		{
			QuestResData.dropData.Reset();
		}

		// クエストワークの初期化.
		QuestResData.InitializeWork();
	
		// 続きからだった場合（Chocobo DungeonはSummary()に移動）
		if(GameResData.questData.isResume && !GameResData.questData.isChocoboDungeon)
		{
			// ドロップアイテム復元
			QuestResData.dropData.gil = QuestResData.resumeBattle.gil;
			// Six element entries are copied and cast to Define.eElement.
			for(int i = 0; i < 6; i ++)
				QuestResData.dropData.element[i] = (Define.eElement)QuestResData.resumeBattle.element[i];
			// After the drops load, a resume State of 0 clears isResume, so the end of Start
			// treats the quest as new and calls QuestSave.StartSet.
			QuestSave.LoadDropData();
			
			// 次、クリア済み場合前のダンジョンに戻る
			if(QuestResData.resumeBattle.State == 0)
				GameResData.questData.isResume = false;
		}
		
		// Quest Mgrが持っているWhiteとBlackの暗転用クラスの参照を失わせ、EventTutorialの解放時に全く同じ暗転用クラスのインスタンスをEventTutorialで作らないようにする.
		if(GameObject.Equals(gobjSceneMgr, null) != true)
		{
			gobjSceneMgr.GetComponent<FadeObject_Color>().Hide();
			gobjSceneMgr.SetActive(false);
		}
		
		// マルチのマスターがあれば.
		if( GameResData.questData.isMulti )
		{
			// The battle's sync manager belongs to this scene; entering the battle runs the message queue
			// again, and this player's Awake ends (the master's step 50 waits for every player's end).
			gobjPffmpManager = PffMultiPlay.PffmpManager.GetInstance();
			// This player marks its own phase end straight away; the master client then broadcasts
			// the exec flag to all clients.
			gobjPffmpManager.GetComponent<PffMultiPlay.PffmpManager>().InitBattleStart();
			gobjPffmpManager.GetComponent<PffMultiPlay.PffmpManager>().SetPhaseEnd( PffMultiPlay.PffmpManager.MyPlayerID );
			if( PhotonNetwork.isMasterClient )
			{
				// 自身がマスターClientだったら、実行のフラグを全クライアントに向けて出す.
				PffMultiPlay.PffmpManager.GetPffmpManager().SetExecAll( PhotonTargets.All );
			}
		}
		
		// Exa turn records start empty for each quest, and each list inside the current turn is
		// allocated so later code can add to it directly.
		QuestResData.exaTurnList = new List<ExabUtility.BattleTurnData>();
		QuestResData.exaTurnData = new ExabUtility.BattleTurnData();
		QuestResData.exaTurnData.magic_id_list = new List<int>();
		
		QuestResData.exaTurnData.skill_id_list = new List<int>();
		
		QuestResData.exaTurnData.debuff_id_list = new List<int>();
		
		QuestResData.exaTurnData.monster_hp_list = new List<int>();
		
		QuestResData.exaTurnData.debuff_id_list = new List<int>();
		
		QuestResData.exaTurnData.characteristic_skill_id_list = new List<int>();
		
		QuestResData.exaTurnData.characteristic_skill_gauge = new List<int>();

		// A fresh quest starts its resume data (the modes QuestSave.StartSet skips return there).
		if(!GameResData.questData.isResume) QuestSave.StartSet();
	}

	// Update is called once per frame
	void Update () {
		
		if( !mIsInitialize ) {
			return;
		}

		switch( mInitializeStep )
		{
		case 0:
			if (GameResData.questData.isExa) 
			{
				// QuestStart取得.
				gobjQuestStart = GameObject.Find("ExOpeningMain");
				Menu_ExaEntry.GetRootInstance();
			}
			else
			{
				// QuestStart取得.
				gobjQuestStart = GameObject.Find("Quest Start Script");
			}
			// Non-multiplayer quests go to step 1 next; multiplayer overrides this with 50 for the
			// master client and 51 for the others.
			mInitializeStep++;
			if( GameResData.questData.isMulti )
			{
				// マルチの場合.
				// マスタークライアントかどうか.
				if( PhotonNetwork.isMasterClient )
				{
					mInitializeStep = 50;
				}
				else
				{
					mInitializeStep = 51;
				}
			}
			break;
			
		case 50:
			// *** マルチマスタークライアントのみ.
			PffMultiPlay.PffmpManager mpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
			// 通信内容チェック用ループ.
			mMultiStartCnt -= Time.deltaTime*60.0f;
			// The counter drops by 60 per second at any frame rate and starts at 0, so
			// ExistenceCall goes out on the first frame and then about once a second.
			if ( mMultiStartCnt < 0.0f ) 
			{
				mpManager.ExistenceCall();
				mMultiStartCnt = 60.0f;
			}
			// いるかチェック.
			if( mpManager.ExistenceCheck() )
			{
				// 全員終了状態になったら.
				if( mpManager.IsPhaseEndAll() )
				{
					// 全員実行してない状態に.
					mpManager.ClearExecAll( PhotonTargets.All );
					
					// 次段へ.
					mpManager.SetPhaseNextAll( PhotonTargets.All );
					
					// 全体に実行のフラグを出す.
					mpManager.SetExecAll( PhotonTargets.All );
					
					// After broadcasting, the master joins the other clients in waiting for the
					// Init phase.
					mInitializeStep = 51;
				}
			}
			break;

		case 51:
			// *** マルチ共通.
			PffMultiPlay.ePffmpPhase pPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;
			if( pPhase == PffMultiPlay.ePffmpPhase.Init )
			{
				// 初期化フェーズであることを確認したら進み、実行開始する.
				mInitializeStep = 1;
			}
			break;
			
		case 1:
			// バトルメイン.
			gobjBattleMain.GetComponent<BattleMain>().Initialize();
			mInitializeStep++;
			break;
			
		case 2:
			// Each initializer gets one frame to start and is then polled until it reports
			// completion, so BattleMain is done before QuestMain begins.
			if(gobjBattleMain.GetComponent<BattleMain>().IsInitializeEnd() == true) {
				mInitializeStep++;
			}
			break;
			
		case 3:
			// クエスト運営.
			gobjQuestMain.GetComponent<QuestMain>().Initialize();
			mInitializeStep++;
			break;

		case 4:
			if(gobjQuestMain.GetComponent<QuestMain>().IsInitializeEnd() == true)
			{
				// Chocobo movement is set only after QuestMain reports completion.
				gobjQuestMain.GetComponent<QuestMain>().ChocoboInit();	// Chocoboの動きを設定する.
				mInitializeStep ++;
			}
			break;
		case 5:
			// Without an opening object, GameStart runs at once and step 6 follows next frame;
			// otherwise the opening gets OnLoadFinish and the machine idles at 100 until GameStart
			// is called.
			if(GameObject.Equals(gobjQuestStart, null))
			{
				GameStart();
			}
			else
			{
				gobjQuestStart.SendMessage( "OnLoadFinish" );
				mInitializeStep = 100;
			}
			break;
		case 6:
			// 主役２設定.
			gobjQuestMain.GetComponent<QuestMain>().InitializeEnd();
			// Step 100 is terminal, and deactivating the object also stops Update.
			mInitializeStep = 100;

			// 描画を無効化.
			this.gameObject.SetActive(false);

			break;

		case 100:
			break;
			
		// Any step without its own case advances by one per frame.
		default:
			++mInitializeStep;
			break;
		}
	}

	/// <summary>
	/// ゲームスタートさせるメソッド.
	/// </summary>
	public void GameStart()
	{
		// 初期化完了の合図.
		mInitializeStep = 6;
		// Raised before QuestMain.SceneStart so the started flag is already set when the scene
		// begins.
		QuestResData.isQuestStart = true;
		gobjQuestMain.GetComponent<QuestMain>().SceneStart();
	}

	/// <summary>
	/// クエストクリア時に処理を行うメソッド.
	/// </summary>
	public void SetQuestResult()
	{
		// マルチだったら回線を切る.
		if( GameResData.questData.isMulti )
		{
			// 回線を切る.
			PhotonNetwork.Disconnect();
		}

		// Exa quests leave for the exa success sequence here, skipping item results and the scene
		// manager.
		if (GameResData.questData.isExa)
		{
			SeqList.Exa_Success.EntryLoading();
			return;
		}

		// アイテム結果の設定.
		QuestResData.SetItemResult();

		// クエストフロア結果データの初期化.
		QuestResData.QuestClearDataInit(false);
		
		SetActiveSceneMgr();

		// クエストクリアのシーンに遷移.
		SeqList.QuestClear.EntryLoading();
	}

	/// <summary>
	/// クエストでゲームオーバーになった時の処理を行うメソッド.
	/// </summary>
	public void SetGiveup()
	{
		// エンドレスダンジョンの場合.
		if( Menu_PartyScript.IsEndless )
		{
			// エンドレス終了画面に遷移.
			SeqList.Endless_End.EntryLoading();
		}
		else
		{
			SetActiveSceneMgr();
			// メインメニュー画面に遷移.
			SeqList.MainMenu.EntryLoading();

			// Because && binds tighter than ||, the fixed party is restored when IsEndless is
			// true, or when both IsYakata and UseFixParty are true.
			if( Menu_PartyScript.IsEndless || Menu_PartyScript.IsYakata && Menu_PartyScript.UseFixParty )
			{
				Menu_PartyScript.ReturnFixParty();
			}

			if( GameResData.questData.isMulti )
			{
				// 回線を切る.
				PhotonNetwork.Disconnect();
			}
		}
	}

	/// <summary>
	/// SceneBlackをActiveにするメソッド.
	/// </summary>
	public void SetActiveSceneMgr()
	{
		if( GameObject.Equals(gobjSceneMgr, null) != true) {
			gobjSceneMgr.SetActive(true);
		}
	}
	
	/// <summary>
	/// Holds the retry flag from the last SetExaResult call so that an error retry can resend the
	/// same value.
	/// </summary>
	private static bool retryTmp = false;
	public static void SetExaResult(bool retry, bool isErrorRetry = false)
	{
		GameObject ExAAPI = GameObject.Find("exa_apiobj");
		if (ExAAPI == null)
			ExAAPI = new GameObject("exa_apiobj");

		// A new API_Access component is added on each call, on the existing exa_apiobj when one is
		// found.
		API_Access exa = ExAAPI.AddComponent<API_Access>();
		if(isErrorRetry == true) retry = retryTmp;

		List<int> monsterHp = new List<int> ();
		int monCount = Menu_ExaBattlia.matMonster.monList.Count;
		// In fever only one entry is sent: the fever monster's hp minus enemy 0's current hp.
		// Otherwise each monster gives its starting hp minus its current hp, e.g. 5000 and 1200
		// give 3800, and a monster whose starting hp is 0 gives 0.
		if (Menu_ExaBattlia.matMonster.isFever) 
		{
			monsterHp.Add( (int)(Menu_ExaBattlia.feverMonster.hp - GameResData.enemy[0].hp) );
		}
		else
		{
			for (int i = 0; i < monCount; i ++) 
			{
				if (Menu_ExaBattlia.matMonster.monList[i].hp == 0) 
				{
					monsterHp.Add (0);
				} else {
					monsterHp.Add ((int)(Menu_ExaBattlia.matMonster.monList[i].hp - GameResData.enemy [i].hp));
				}
			}
		}

		ExabUtility.setBattleResult (exa, monsterHp, retry, QuestResData.exaTurnList);

		retryTmp = retry;
	}
}
