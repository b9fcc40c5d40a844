/*
 * Drives an in-quest debug panel: each button handler flips or cycles a static FFPrsDebug setting,
 * shows or hides the matching widget, repaints its button sprite through SetBtnSpriteOnOff, and
 * for game actions forwards a SendMessage to the Picross main object found in Start. Start applies
 * the current FFPrsDebug state to every widget once. Update then refreshes the multiplayer phase
 * labels and the per-enemy HP and ID labels, and, only in debug mode, the paint, gauge, timer and
 * party-bonus readouts. The static thisObj set in Start lets the static operation-log wrappers
 * reach this instance.
 */
using UnityEngine;

public partial class QuestDebugWindow : MonoBehaviour
{
	// Picrossメインオブジェクト.
	GameObject gobjPicrossMain = null;

	// 自身の参照.
	static public GameObject thisObj = null;

	// デバッグウィンドウ.
	public GameObject	gobjWindow;				// ウィンドウ.
	public GameObject	gobjInvincibleText;		// 無敵モードボタン用テキスト.
	public GameObject	gobjInvincibleBtnText;	// 無敵モードボタンのテキスト.
	public GameObject	gobjBonusText;			// ボーナスクエスチョン用テキスト.
	public GameObject	gobjButtonSet;			// デバッグボタン設定.
	public GameObject	gobjRateNum;			// 進行度表記.
	public GameObject	gobjPaintTime;			// 時間表記.

	public GameObject	gobjPlayerStatus;		// プレイヤーステータス表示オブジェクト.

	public GameObject	gobjGaugeRateNum;		// ゲージ進行度数値表示オブジェクト.
	public GameObject	gobjPaintNum;			// 塗り表示オブジェクト.

	// ボタン状態.
	public UISprite	sprDebugMode;				// デバッグモードボタン画像.
	public UISprite	sprPremiumMode;				// プレミアムデバッグモードボタン画像.
	public UISprite	sprInvincible;				// 無敵ボタン画像.
	public UISprite	sprBonusQuestion;			// ボーナスクエストボタン画像.
	public UISprite	sprMonster;					// モンスターボタン画像.
	public UISprite	sprPlayerStatus;			// プレイヤーステータスボタン画像.
	public UISprite	sprOperation;				// 操作履歴ボタン画像.
	public UISprite	sprDebuff;					// デバフ確認ボタン.

	public UILabel	textMaskNum;				// マスク表示用テキスト.
	public UILabel	textMirror;					// ミラー表示用テキスト.
	public UILabel	textPenalty;				// ペナルティ表示用テキスト.
	public UILabel	textStoneskinNum;			// プレイヤーへのバフ数表示用テキスト.
	public UILabel	textMasterSummonNum;		// プレイヤーへのバフ数表示用テキスト.
	public UILabel	textEncouraged;				// プレイヤーへのバフ数表示用テキスト.
	public UILabel	textAerialPulse;			// プレイヤーへのバフ数表示用テキスト.

	public UILabel	textGaugeRate;				// ゲージ進行度表示用テキスト.
	public UILabel	textPaintNum;				// SP消耗ペイント数表示用テキスト.

	public GameObject	gobjMainBtn;		// メインボタンオブジェクト参照.
	public GameObject	gobjFps;				// FPS表示オブジェクト参照.
	public GameObject	gobjMultiPhase;			// マルチ: 現在のフェーズ表示オブジェクト参照.
	public GameObject	gobjMultiActive;		// マルチ: 本来動作するフェーズで動いているかの表示オブジェクト参照.
	/// <summary>
	/// Sprite names swapped in by SetBtnSpriteOnOff: the first for a setting that is on, the second
	/// for off.
	/// </summary>
	private const string c_strBtnOn  = "Com_OnOffButton_0";
	private const string c_strBtnOff = "Com_OnOffButton_1";

	/// <summary>
	/// Filled from the enemy controller by UpdateEnemyObject and indexed in step with
	/// gobjEnemyHpList, gobjEnemyIDList and GameResData.enemy.
	/// </summary>
	private GameObject[] gobjEnemys = null;
	private GameObject gobjEnemyController = null;
	public GameObject[] gobjEnemyHpList;		// 敵のHPリスト.
	public GameObject[] gobjEnemyIDList;		// 敵のIDリスト.
	public UILabel		textBreakNum;			// 撃破数.
	public GameObject 	gobjSkipBtn;
	public GameObject 	gobjNextBtn;

	public GameObject	gobjOperation;			// 操作履歴.
	public GameObject	gobjDebuff;				// デバフ状態.

	public void SetEnemyObject( GameObject enemyController )
	{
		// 敵コントローラオブジェクトを登録.
		if( gobjEnemyController == null )
		{
			// Only the first controller passed in is kept; later calls with another controller
			// just refresh the labels from the stored one.
			gobjEnemyController = enemyController;
		}
		// 敵オブジェクト情報更新.
		UpdateEnemyObject();
	}

	public void UpdateEnemyObject()
	{
		if( gobjEnemyController == null )
		{
			return;
		}
		// The controller's array must have at least as many entries as gobjEnemyHpList, because
		// each HP/ID label slot reads the enemy at the same index.
		gobjEnemys = gobjEnemyController.GetComponent<EnemyController>().GetEnemyObject();
		for( int i = 0; i < gobjEnemyHpList.Length; ++i )
		{
			if( gobjEnemys[i] == null || !gobjEnemys[i].GetComponent<Enemy>().mIsLive )
			{
				gobjEnemyHpList[i].SetActive(false);
				gobjEnemyIDList[i].SetActive(false);
				continue;
			}
			Vector3 vPos = gobjEnemys[i].GetComponent<Enemy>().GetHpGaugeTrans();
			gobjEnemyIDList[i].SetActive(true);
			gobjEnemyIDList[i].transform.localPosition = vPos;
			// The HP label sits 22 units below the ID label; e.g. a gauge at y = 100 puts the ID
			// at 100 and the HP at 78.
			vPos.y -= 22.0f;
			gobjEnemyHpList[i].SetActive(true);
			gobjEnemyHpList[i].transform.localPosition = vPos;


			// With monster debug off, the labels are hidden again after positioning, so Update,
			// which skips inactive HP labels, shows nothing for them.
			if(!FFPrsDebug.isMonsterDebug)
			{
				gobjEnemyHpList[i].SetActive(false);
				gobjEnemyIDList[i].SetActive(false);
			}
		}
	}

	//塗り削減数の表示.
	void PaintNumActive(bool isActive)
	{
		if(isActive)
		{
			int paintMinusNum = 0;
			// 被膜の覚醒能力が有効化されているかどうか.
			if (AbilityStateController.IsActiveState(true, Define.eAbilityEffectType.endOfHeart))
			{
				for (int i = 0;i < 5;++i)
				{
					// A disabled leader slot leaves paintMinusNum at 0, which hides the readout
					// below.
					if (GameResData.player[QuestResData.leaderId].enable == false)
						continue;
					// リーダーが被膜か.
					if (GameResData.player[QuestResData.leaderId].jobId == 350)
					{
						m_unit_premium_skill skillData = this.GetCosmosParam(QuestResData.leaderId);

						// Only the first parameter of the chosen premium skill is used, as a
						// multiplier on the paint count.
						paintMinusNum = skillData.Param1[0];
						break;
					}
				}
			}
			// A multiplier of 0 or less hides the object; e.g. paintNum 4 and a multiplier of 3
			// show CLT+12.
			gobjPaintNum.SetActive((paintMinusNum > 0));
			if (paintMinusNum > 0)
				textPaintNum.text = "CLT+" + (QuestResData.paintNum * paintMinusNum);
		}
		else
		{
			gobjPaintNum.SetActive(false);
		}
	}


	/// <summary>
	/// Resolves the player's master character, then scans every premium skill with the same Cid and
	/// keeps the one with the highest SkillId; e.g. matches with SkillId 10, 30 and 20 return the
	/// 30 entry. When nothing matches, the freshly constructed m_unit_premium_skill is returned, so
	/// the caller reads its default fields rather than null.
	/// </summary>
	m_unit_premium_skill GetCosmosParam( int id )
	{
		// リーダーのIDからキャラクターIDを逆引き.
		int character_id = GameResData.player[id].masterId;
		m_unit_character character_data = MasterData.UnitCharacterData[ character_id ];

		//===================================
		//	プレミアムスキルの有無を配列より総当たり検索.
		//===================================
		m_unit_premium_skill premiumSkill = new m_unit_premium_skill();
		foreach (m_unit_premium_skill skill in MasterData.UnitPremiumSkill.Values)
		{
			// データ判定.
			if (character_data.Cid == skill.Cid)
			{
				// While premiumSkill is still the empty placeholder, the first match is adopted;
				// the SkillId test below then only replaces it with higher ones.
				if (premiumSkill.Id == 0)
				{
					premiumSkill = skill;
				}
				// スキルIDが大きいか.
				if (skill.SkillId > premiumSkill.SkillId)
				{
					premiumSkill = skill;
				}
			}
		}

		return premiumSkill;
	}


	// Use this for initialization
	void Start ()
	{
		// The static SetEntryOperation, SetRunOperation and ResetOperationList resolve the
		// instance through this field, so they depend on Start having run.
		thisObj = this.gameObject;
		this.gameObject.transform.localPosition = Vector3.zero;
		gobjInvincibleText.SetActive( (FFPrsDebug.invincibleMode > 0) );
		gobjButtonSet.SetActive( FFPrsDebug.isDebugMode );
		gobjBonusText.SetActive( FFPrsDebug.isBonusQuestion );
		gobjPaintTime.SetActive( FFPrsDebug.isDebugMode );
		gobjOperation.SetActive( FFPrsDebug.isOperationList );
		gobjDebuff.SetActive( FFPrsDebug.isDebuffState );
		gobjRateNum.SetActive( FFPrsDebug.isDebugMode );
		gobjGaugeRateNum.SetActive( FFPrsDebug.isDebugMode );
		PaintNumActive( FFPrsDebug.isDebugMode );
		
		SetBtnSpriteOnOff( sprDebugMode, FFPrsDebug.isDebugMode );
		SetBtnSpriteOnOff( sprPremiumMode, FFPrsDebug.isPremiumDebug );
		SetBtnSpriteOnOff( sprBonusQuestion, FFPrsDebug.isBonusQuestion );
		SetBtnSpriteOnOff( sprMonster, FFPrsDebug.isMonsterDebug );
		SetBtnSpriteOnOff( sprOperation, FFPrsDebug.isOperationList );
		SetBtnSpriteOnOff( sprDebuff, FFPrsDebug.isDebuffState );
		SetInvincibleModeBtn();
		textPenalty.text = FFPrsDebug.isPenalty ? "ON" : "OFF";

		string[] strMirrorMode = new string[] {
			"なし", "よこ", "たて", "たてよこ"
		};
		// mirrorMode indexes the four labels, so it must stay within 0 to 3, the range OnMirrorBtn
		// cycles through.
		textMirror.text = strMirrorMode[ FFPrsDebug.mirrorMode ];
		
		// Looked up once by path; every SendMessage handler below and the debuff panel's
		// Initialize use this reference.
		if( gobjPicrossMain == null ) gobjPicrossMain = GameObject.Find("Anchor/Picross");
		gobjWindow.SetActive(false);

		// HPゲージ、Enemyの名称の非表示を行う.
		for( int i = 0; i < gobjEnemyHpList.Length; ++i )
		{
			gobjEnemyHpList[i].SetActive(false);
			gobjEnemyIDList[i].SetActive(false);
		}

		// プレイヤーステータス表示のアクティブ化.
		gobjPlayerStatus.SetActive( FFPrsDebug.isPlayerStatus );

		// マルチ: フェーズ表示の初期化.
		gobjMultiPhase.SetActive( false );
		gobjMultiActive.SetActive( false );

		// マルチである場合はフェーズ表示を有効化.
		if( GameResData.questData.isMulti )
		{
			gobjMultiPhase.SetActive( true );
			gobjMultiActive.SetActive( true );
		}
		// Skip and Next are shown by default, both hidden in multiplayer, and Skip alone is hidden
		// for exa or endless quests.
		gobjSkipBtn.SetActive(true);
		gobjNextBtn.SetActive(true);
		if(GameResData.questData.isMulti)
		{
			gobjSkipBtn.SetActive(false);
			gobjNextBtn.SetActive(false);
		}
		if(GameResData.questData.isExa || Menu_PartyScript.IsEndless )
		{
			gobjSkipBtn.SetActive(false);
		}

		// Runs last so that the Picross main object has already been looked up above.
		gobjDebuff.GetComponent<QuestDebugDebuff>().Initialize( gobjPicrossMain );
	}

	// Update is called once per frame
	void Update ()
	{
		// マルチなのでフェーズを表示する.
		if( gobjMultiPhase.activeSelf )
		{
			// 表示開始.
			PffMultiPlay.PffmpManager mpManager = PffMultiPlay.PffmpManager.GetPffmpManager();
			PffMultiPlay.ePffmpPhase mapPhase = PffMultiPlay.PffmpManager.GetPffmpManager().MyPhase;
			UILabel targetLabel = gobjMultiPhase.GetComponent<UILabel>();
			// The label shows the enum member name of the current phase, e.g. Phase : Init.
			targetLabel.text = "Phase : " + System.Enum.GetName( typeof(PffMultiPlay.ePffmpPhase), mapPhase ).ToString ();

			// 本来動作するフェーズで動いているかの表示.
			UILabel isActiveLabel = gobjMultiActive.GetComponent<UILabel>();
			isActiveLabel.text = "Active : " + mpManager.IsActive + " Memoria : " + FFPrsDebug.multiMemoria;
		}

		// モンスターデバッグ情報の表示.
		if( FFPrsDebug.isMonsterDebug )
		{
			// 有効化され得るオブジェクト分繰り返し.
			for( int i = 0; i < gobjEnemyHpList.Length; ++i )
			{
				// HPゲージが無効だったら進まない.
				if( !gobjEnemyHpList[i].activeSelf )
					continue;
				// Current HP comes from GameResData.enemy, while the maximum comes from the Enemy
				// component; e.g. 250 of 1000 shows 250/1000 25%, with the percentage truncated
				// toward zero.
				int hp = (int)GameResData.enemy[i].hp;
				int hpMax = gobjEnemys[i].GetComponent<Enemy>().GetHpMax ();
				string hpLabel = hp.ToString () + "/" + hpMax.ToString () + " " + (int)( ( (float)hp / (float)hpMax ) * 100.0f ) + "%";

				gobjEnemyHpList[i].GetComponentInChildren<UILabel>().text = hpLabel;
				gobjEnemyIDList[i].GetComponentInChildren<UILabel>().text = "ID:" + GameResData.enemy[i].masterId;
			}
		}

		// Everything below runs only in debug mode.
		if( !FFPrsDebug.isDebugMode ) {
			return;
		}
		// Re-evaluated every frame so the CLT readout follows changes to paintNum and to the
		// leader's ability state.
		PaintNumActive( FFPrsDebug.isDebugMode );

		// ゲージ仮.
		float rate = BreakGauge.GetBreakRate() * 100.0f;
		// The break rate is scaled to a percentage with two decimals, e.g. 0.4567 shows 45.67%.
		textGaugeRate.text = rate.ToString("F2") + "%";
		
		// 時間表記.
		float nTime = FFPrsDebug.paintTime;
		// Seconds take the remainder under 60, scale it by 1.69 and keep the remainder under 100;
		// e.g. 90 gives 30 × 1.69 = 50.7, shown as 50. Minutes and hours are whole totals from
		// truncating division, so 90 shows 01 and 00.
		int tSec = (int)((nTime % 60.0f) * 1.69f % 100.0f);
		int tMin = (int)(nTime / 60.0f);
		int tHour = (int)((nTime / 60.0f) / 60.0f);
		gobjPaintTime.GetComponentInChildren<UILabel>().text = tHour.ToString("00") + ":" + tMin.ToString("00") + ":" + tSec.ToString("00");

		(textBreakNum.transform).gameObject.SetActive(false);

		// The bonus counts are skipped while no PartyBonusData exists; QuestInitialize.Awake
		// creates one when it is missing.
		if (QuestResData.partyBonus == null)
			return;

		textStoneskinNum.text = QuestResData.partyBonus.stoneskin.ToString();
		textMasterSummonNum.text = QuestResData.partyBonus.masterSummon.ToString();
		textEncouraged.text = QuestResData.partyBonus.encouraged.ToString();
		textAerialPulse.text = QuestResData.partyBonus.aerialPulse.ToString();
	}

	/// <summary>
	/// デバッグmode.
	/// </summary>
	void OnModeChange() {
		bool flag = true;
		// XOR with true flips the flag; every on/off button below uses the same pattern and then
		// re-applies the new value to its widgets.
		FFPrsDebug.isDebugMode ^= flag;
		gobjButtonSet.SetActive( FFPrsDebug.isDebugMode );
		gobjRateNum.SetActive( FFPrsDebug.isDebugMode );
		gobjGaugeRateNum.SetActive( FFPrsDebug.isDebugMode );
		PaintNumActive( FFPrsDebug.isDebugMode );
		gobjPaintTime.SetActive( FFPrsDebug.isDebugMode );
		SetBtnSpriteOnOff( sprDebugMode, FFPrsDebug.isDebugMode );
	}

	/// <summary>
	/// 無敵(フラグ).
	/// </summary>
	void OnInvincibleBtn() {
		// Cycles 0, 1, 2 and back to 0, matching the three labels in SetInvincibleModeBtn.
		FFPrsDebug.invincibleMode++;
		if( FFPrsDebug.invincibleMode > 2 ) {
			FFPrsDebug.invincibleMode = 0;
		}
		SetInvincibleModeBtn();
	}

	/// <summary>
	/// 5x5.
	/// </summary>
	void On5x5ModeBtn() {
		bool flag = true;
		FFPrsDebug.isBonusQuestion ^= flag;
		gobjBonusText.SetActive( FFPrsDebug.isBonusQuestion );
		SetBtnSpriteOnOff( sprBonusQuestion, FFPrsDebug.isBonusQuestion );
		// The Picross main object is told after the flag flips, so its handler sees the new value.
		gobjPicrossMain.SendMessage("OnDebug5x5ModeChange");
	}

	/// <summary>
	/// モンスターデバッグモードのオン.
	/// </summary>
	void OnMonsterBtn()
	{
		bool flag = true;
		FFPrsDebug.isMonsterDebug ^= flag;
		SetBtnSpriteOnOff(sprMonster, FFPrsDebug.isMonsterDebug);
		// Re-runs the layout so the HP and ID labels appear or vanish at once.
		UpdateEnemyObject();
	}

	/// <summary>
	/// プレイヤーステータスデバッグモードのオン.
	/// </summary>
	void OnPlayerStatusBtn()
	{
		bool flag = true;
		FFPrsDebug.isPlayerStatus ^= flag;
		SetBtnSpriteOnOff(sprPlayerStatus, FFPrsDebug.isPlayerStatus);

		gobjPlayerStatus.SetActive( FFPrsDebug.isPlayerStatus );
	}

	/// <summary>
	/// 操作ログデバッグモードのオン.
	/// </summary>
	void OnOperationBtn()
	{
		bool flag = true;
		FFPrsDebug.isOperationList ^= flag;
		SetBtnSpriteOnOff(sprOperation, FFPrsDebug.isOperationList);

		gobjOperation.SetActive(FFPrsDebug.isOperationList);
	}

	/// <summary>
	/// デバフ状態デバッグモードのオン.
	/// </summary>
	void OnDebuffBtn()
	{
		bool flag = true;
		FFPrsDebug.isDebuffState ^= flag;
		SetBtnSpriteOnOff(sprDebuff, FFPrsDebug.isDebuffState);
		
		gobjDebuff.SetActive( FFPrsDebug.isDebuffState );
	}

	/// <summary>
	/// ミラー.
	/// </summary>
	void OnMirrorBtn() {
		// Cycles 0 to 3 and back to 0, staying inside the four-entry label array.
		FFPrsDebug.mirrorMode++;
		if( FFPrsDebug.mirrorMode > 3 ) {
			FFPrsDebug.mirrorMode = 0;
		}
		string[] strMirrorMode = new string[] {
			"なし", "よこ", "たて", "たてよこ"
		};
		textMirror.text = strMirrorMode[ FFPrsDebug.mirrorMode ];
	}

	/// <summary>
	/// ペナルティ.
	/// </summary>
	void OnPenaltyBtn() {
		bool flag = true;
		FFPrsDebug.isPenalty ^= flag;
		textPenalty.text = FFPrsDebug.isPenalty ? "ON" : "OFF";
	}
	
	/// <summary>
	/// 埋め.
	/// </summary>
	void OnDebugAbility() {
		gobjPicrossMain.SendMessage("OnDebugAbility");
	}

	/// <summary>
	/// 削る.
	/// </summary>
	void OnDebugBreak() {
		gobjPicrossMain.SendMessage("OnDebugBreak");
	}

	/// <summary>
	/// 加減値MAX.
	/// </summary>
	void OnDebugRementOverUp() {
		gobjPicrossMain.SendMessage("OnDebugRementOverUp");
	}

	/// <summary>
	/// 被ダメージ.
	/// </summary>
	void OnDebugDamage() {
		gobjPicrossMain.SendMessage("OnDebugDamage");
	}

	/// <summary>
	/// 被ダメージ10%.
	/// </summary>
	void OnDebugDamage10per() {
		gobjPicrossMain.SendMessage("OnDebugDamage10per");
	}

	/// <summary>
	/// 与ダメージ.
	/// </summary>
	void OnDebugHP1() {
		gobjPicrossMain.SendMessage("OnDebugHP1");
	}

	/// <summary>
	/// 完成.
	/// </summary>
	void OnDebugPict() {
		gobjPicrossMain.SendMessage("OnDebugPict");
	}

	/// <summary>
	/// SKIP (Demoを飛ばす).
	/// </summary>
	void OnDebugSkip() {
		gobjPicrossMain.SendMessage("OnDebugSkip");
	}

	/// <summary>
	/// NEXT (次インスタンスへ).
	/// </summary>
	void OnDebugNext() {
		gobjPicrossMain.SendMessage("OnDebugNext");
	}

	/// <summary>
	/// OKボタン.
	/// </summary>
	void OnDebugWindowOk() {
		gobjPicrossMain.SendMessage("OnDebugWindowOk");
		gobjWindow.SetActive(false);
	}

	/// <summary>
	/// デバッグ設定ボタン.
	/// </summary>
	void OnDebugWindowBtn() {
		gobjPicrossMain.SendMessage("OnDebugWindowBtn");
	}

	/// <summary>
	/// PS設定.
	/// </summary>
	void OnPremium() {
		gobjPicrossMain.SendMessage("OnDebugPremiumBtn");
	}
	
	/// <summary>
	/// ゲージ所定位置へのスライド.
	/// </summary>
	void OnDebugGaugeBtn() {
		float rate = -1.0f;
		// The rate is picked from the current gaugeofs before it advances, so successive presses
		// send 0.66, 0.77, 0.88, 0.0 and then repeat; a gaugeofs outside 0 to 3 leaves the rate at
		// -1.
		switch( FFPrsDebug.gaugeofs ) {
		case 0:		rate = 0.66f;	break;	// 66%.
		case 1:		rate = 0.77f;	break;	// 77%.
		case 2:		rate = 0.88f;	break;	// 88%.
		case 3:		rate = 0.0f;	break;	// 用意されたデフォをフリック.
		}
		FFPrsDebug.gaugeofs++;
		if( FFPrsDebug.gaugeofs > 3 ) {
			FFPrsDebug.gaugeofs = 0;
		}

		gobjPicrossMain.SendMessage("OnDebugGauge", rate );
	}

	/// <summary>
	/// マスク（マイナス）.
	/// </summary>
	void OnMaskMinus() {
		// Wraps from below 0 to 5, while OnMaskPlus wraps from above 5 to 0, so the mask count
		// stays within 0 to 5.
		FFPrsDebug.maskNum--;
		if( FFPrsDebug.maskNum < 0 ) {
			FFPrsDebug.maskNum = 5;
		}
		textMaskNum.GetComponent<UILabel>().text = FFPrsDebug.maskNum.ToString();
		gobjPicrossMain.SendMessage("OnMaskBtn");
	}
	
	/// <summary>
	/// マスク（プラス）.
	/// </summary>
	void OnMaskPlus() {
		FFPrsDebug.maskNum++;
		if( FFPrsDebug.maskNum > 5 ) {
			FFPrsDebug.maskNum = 0;
		}
		textMaskNum.GetComponent<UILabel>().text = FFPrsDebug.maskNum.ToString();
		gobjPicrossMain.SendMessage("OnMaskBtn");
	}

	/// <summary>
	/// プレミアムモードのオン.
	/// </summary>
	void OnPremiumDebugBtn() {
		bool flag = true;
		FFPrsDebug.isPremiumDebug ^= flag;
		SetBtnSpriteOnOff( sprPremiumMode, FFPrsDebug.isPremiumDebug );
		
		// After the flag flips, the same premium message as the PS settings button is sent.
		OnPremium();
	}


	/// <summary>
	/// 状態の切り替え.
	/// </summary>
	/// <param name="spr">状態値を反映させたいUISprite.</param>
	/// <param name="mode">状態値.true,false.</param>
	void SetBtnSpriteOnOff( UISprite spr, bool mode ) {
		spr.spriteName = mode ? c_strBtnOn : c_strBtnOff;
	}

	/// <summary>
	/// 状態の切り替え.
	/// </summary>
	void SetInvincibleModeBtn() {
		string[] strInvincibleModeBtn = new string[] {
			"なし", "ダメージ無効", "無敵"
		};
		UILabel target = gobjInvincibleBtnText.GetComponent<UILabel>();
		// invincibleMode indexes the three labels, so it must be 0 to 2.
		target.text = strInvincibleModeBtn[ FFPrsDebug.invincibleMode ];
		
		// The on-screen notice is shown only for modes 1 and 2, with the same text as the button.
		gobjInvincibleText.SetActive( (FFPrsDebug.invincibleMode > 0) );
		if( FFPrsDebug.invincibleMode > 0 ) {
			gobjInvincibleText.GetComponentInChildren<UILabel>().text = strInvincibleModeBtn[ FFPrsDebug.invincibleMode ];
		}
	}
	
	/// <summary>
	/// メインボタン移動.
	/// </summary>
	void OnMoveBtn() {
		// XOR with 1 toggles between 0 and 1; 0 shows the main buttons and FPS, and 1 hides them
		// along with the multiplayer phase label.
		FFPrsDebug.mainBtnPos ^= 1;
		if( FFPrsDebug.mainBtnPos == 0 ) {
			gobjMainBtn.SetActive(true);
			gobjFps.SetActive(true);

			// マルチ. フェーズ表示位置をリセット.
			if( GameResData.questData.isMulti ) gobjMultiPhase.SetActive( true );
		
		} else {
			gobjMainBtn.SetActive(false);
			gobjFps.SetActive(false);

			// マルチ. フェーズ表示位置を固定.
			gobjMultiPhase.SetActive( false );
		}
	}

	/// <summary>
	/// メインボタンの表示位置を制御.
	/// </summary>
	public void SetMenuActive( bool active )
	{
		// 無効だったら処理終了.
		if( FFPrsDebug.mainBtnPos == 0 ) return;

		// Only acts while mainBtnPos is nonzero; in the default layout the main buttons stay as
		// OnMoveBtn left them.
		gobjMainBtn.SetActive( active );
	}

	/// <summary>
	/// 鍵がかかっているピースをミス扱いで強制的に開ける.
	/// </summary>
	public void OnDebugMissPuzzle() {
		gobjPicrossMain.SendMessage( "OnDebugMissPuzzle" );
	}

	/// <summary>
	/// 履歴ウィンドウの設定（Entry時）.
	/// </summary>
	/// <param name="op">操作情報文字列.</param>
	public void SetEntryOperationSub( string op )
	{
		// Forwards the string to the QuestDebugOperation component on gobjOperation; the static
		// wrapper below reaches this through thisObj.
		gobjOperation.GetComponent<QuestDebugOperation>().SetEntryList( op );
	}
	public static void SetEntryOperation( string op )
	{
		thisObj.GetComponent<QuestDebugWindow>().SetEntryOperationSub( op );
	}
	
	/// <summary>
	/// 履歴ウィンドウの設定（Run時）.
	/// </summary>
	/// <param name="op">操作情報文字列.</param>
	public void SetRunOperationSub( string op )
	{
		// Same routing as the entry log, but the string goes to the run list.
		gobjOperation.GetComponent<QuestDebugOperation>().SetRunList( op );
	}
	public static void SetRunOperation( string op )
	{
		thisObj.GetComponent<QuestDebugWindow>().SetRunOperationSub( op );
	}

	/// <summary>
	/// 操作ログ情報のリロード.
	/// </summary>
	/// <param name="isDispUpdate">表示を更新するか.</param>
	public void ResetOperationListSub( bool isDispUpdate )
	{
		// Forwarded unchanged; whether the display refreshes is left to QuestDebugOperation.
		gobjOperation.GetComponent<QuestDebugOperation>().ResetOperationList( isDispUpdate );
	}
	public static void ResetOperationList( bool isDispUpdate )
	{
		thisObj.GetComponent<QuestDebugWindow>().ResetOperationListSub( isDispUpdate );
	}
}
