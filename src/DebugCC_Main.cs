/*
 * Scene driver for the character viewer. Awake sets up globals and battle helpers for a one-member
 * party, builds the weapon table and shows the first weapon type and weapon. Picking the same
 * character id twice in a row starts that character and locks the character list until Back is
 * pressed. Weapon and weapon-type buttons wrap their counters, update the labels and
 * GameResData.player[0], and pass the change to the character controller.
 */
using UnityEngine;

public partial class DebugCC_Main : MonoBehaviour {
	public GameObject gobjCharacterController;
	public GameObject gobjEnemyController;

	public GameObject gobjBattleCommon;

	public GameObject gobjDamageController;

	public GameObject gobjCharaList;

	public UILabel	labelWeapon;
	public UILabel	labelWeaponNum;
	public UILabel	labelWeaponType;
	public UILabel	labelWeaponTypeNum;
	private IdxResCS.File<IdxResCS.IdxRes_Pripro_WeaponData> mIdxResWeapon;

	private int		mWeaponId	= 0;
	private int		mWeaponType	= 0;
	public int		mNowSelectId	= -1;

	// Use this for initialization
	void Awake () {
		BuildScene();
		GameResData.isBasicAttack = false;

		Application.targetFrameRate = 60;

		// The value left in place for the scene is true.
		GameResData.isBasicAttack = true;

		SoundLoader.LoadStart(100);

		MenuCommon.Option = new UserData.Option();
		if (MenuCommon.Tutorial == null){
			MenuCommon.Tutorial = new UserData.Tutorial();
		}
		if (QuestResData.partyBonus == null){
			QuestResData.partyBonus	= new QuestResData.PartyBonusData();
		}

		GameResData.enemy		= new GameResData.CharaStatus[5];
		for(int i=0; i<5; ++i){
			GameResData.enemy[i]	= new GameResData.CharaStatus();
		}

		GameResData.partyNum		= 1;
		// The controller is initialized before CreateWeapon and the label updates, because those
		// updates reach it through ChangeWeapon.
		gobjCharacterController.GetComponent<DebugCC_CharaController>().Initialize();
		DamageController.SetDebugDamageFlag();

		gobjBattleCommon.GetComponent<BattleCommon>().Initialize();

		gobjDamageController.GetComponent<DamageController>().Initialize();

		// 設定
		mNowSelectId	= 0;

		CreateWeapon();
		UpdateWeaponName();
		UpdateWeaponTypeName();
	}

	// 武器テーブル生成
	private void CreateWeapon(){
		IdxResCS.File<IdxResCS.IdxRes_Pripro_WeaponData> weapon2	= new IdxResCS.File<IdxResCS.IdxRes_Pripro_WeaponData>("IdxRes/Pripro_WeaponData") ;

		// 26 weapon types, 0..25, the same range UpdateWeaponTypeName wraps over.
		DebugResData.weaponData	= new DebugResData.WeaponData[26]; 
		for(int i=0; i<26; ++i){
			DebugResData.weaponData[i]			= new DebugResData.WeaponData();
			// The type name comes from the first row of group i.
			DebugResData.weaponData[i].typeName	= weapon2[i][0].type;
			
			// Counts consecutive materials from _000 and stops at the first gap or at 100.
			// Example: _000 to _011 present gives num 12. A name is copied only where the data
			// group has a row for that j.
			for(int j=0; j<100; ++j){
				Material m	= Resources.Load("Character/WeaponMaterial/job_Weapon_"+i.ToString("00")+"_"+j.ToString("000")) as Material;
				if(m == null){
					break;
				}

				DebugResData.weaponData[i].num++;

				if(j < weapon2[i].Count){
					DebugResData.weaponData[i].name[j]	= weapon2[i][j].name;
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		gobjEnemyController.GetComponent<EnemyController>().InitCharacter(0);
	}
	
	// Update is called once per frame
	void Update () {
		FFPrsDebug.LauncherBack();
		gobjEnemyController.GetComponent<EnemyController>().SetScene(true);
	}

	// 生成開始ボタン
	void OnStartBtn(){
		// キャラ生成
		gobjCharacterController.GetComponent<DebugCC_CharaController>().StartBtn();
	}

	// 戻るボタン
	void OnBackBtn(){
		gobjCharaList.GetComponent<DebugCC_CharaList>().SetInpputEnable(true);
	}

	// キャラクター指定
	void SelectCharacter(int id){
		// Because mNowSelectId starts at 0, touching character id 0 first starts it at once.
		if(mNowSelectId == id){
			FFPrsDebug.InitAnimCheck(id);

			// まったく同じキャラが選択された場合、始める
			// 決定処理(OnStartBtn)を呼ぶ
			gameObject.SendMessage("OnStartBtn");
			// List input stays off until OnBackBtn turns it on again.
			gobjCharaList.GetComponent<DebugCC_CharaList>().SetInpputEnable(false);
			return;
		}

		// A different id is only recorded; the next touch on it starts that character.
		gobjCharacterController.GetComponent<DebugCC_CharaController>().SetSelectId(id);
		mNowSelectId	= id;
	}

	// アニメーション切り替え
	void ChangeAnim(int id){
		gobjCharacterController.GetComponent<DebugCC_CharaController>().ChangeAnim(id);
	}
	/// <summary>
	/// These handlers map to ChangeAnim ids 0 through 8.
	/// </summary>
	void OnChara00Stay(){
		ChangeAnim(0);
	}
	void OnChara01Stand(){
		ChangeAnim(1);
	}
	void OnChara02Joy(){
		ChangeAnim(2);
	}
	void OnChara03Down(){
		ChangeAnim(3);
	}
	void OnChara04Damage(){
		ChangeAnim(4);
	}
	void OnChara05CAMotion(){
		ChangeAnim(5);
	}
	void OnChara06In(){
		ChangeAnim(6);
	}
	void OnChara07Summon(){
		ChangeAnim(7);
	}
	void OnChara08SummonEnd(){
		ChangeAnim(8);
	}

	// 攻撃
	void OnCharaAttack(){
		gobjCharacterController.GetComponent<DebugCC_CharaController>().SetAttack();
		// Enemy HP is reset on every attack.
		gobjEnemyController.GetComponent<EnemyController>().ResetHp();
	}

	// 攻撃
	void OnCharaSpecial(){
	}

	// キャラ移動
	void OnCharaPosLeft(){
		gobjCharacterController.GetComponent<DebugCC_CharaController>().SubPositionId();
	}
	void OnCharaPosRight(){
		gobjCharacterController.GetComponent<DebugCC_CharaController>().AddPositionId();
	}

	// 武器変更
	void OnWeaponLeft(){
		mWeaponId--;
		UpdateWeaponName();
	}
	void OnWeaponRight(){
		mWeaponId++;
		UpdateWeaponName();
	}
	private void UpdateWeaponName(){
		// The weapon type is read from player[0], which UpdateWeaponTypeName sets.
		int type	= GameResData.player[0].weaponType;
		int max		= DebugResData.weaponData[type].num;

		// Wraps within the type's count: with max 12, -1 becomes 11 and 12 becomes 0.
		if(mWeaponId < 0){
			mWeaponId	= max - 1;
		}
		if(mWeaponId >= max){
			mWeaponId	= 0;
		}

		labelWeapon.text		= DebugResData.weaponData[type].name[mWeaponId];
		int num					= mWeaponId + 1;
		// The label is 1-based, for example "3/12".
		labelWeaponNum.text		= num + "/" + max;

		// The weapon id is stored before ChangeWeapon so the character reads the same value.
		GameResData.player[0].weaponId	= mWeaponId;
		gobjCharacterController.GetComponent<DebugCC_CharaController>().ChangeWeapon(type, mWeaponId);
	}

	// 武器カテゴリ変更
	void OnWeaponTypeLeft(){
		mWeaponType--;
		UpdateWeaponTypeName();
	}
	void OnWeaponTypeRight(){
		mWeaponType++;
		UpdateWeaponTypeName();
	}
	private void UpdateWeaponTypeName(){
		// Wraps over 0..25: -1 becomes 25 and 26 becomes 0.
		if(mWeaponType < 0){
			mWeaponType	= 25;
		}
		if(mWeaponType >= 26){
			mWeaponType	= 0;
		}
		// Every type change starts again at weapon 0.
		mWeaponId	= 0;

		labelWeaponType.text		= DebugResData.weaponData[mWeaponType].typeName;
		int num						= mWeaponType + 1;
		labelWeaponTypeNum.text		= num + "/26";

		GameResData.player[0].weaponType	= mWeaponType;
		GameResData.player[0].weaponId		= mWeaponId;
		gobjCharacterController.GetComponent<DebugCC_CharaController>().ChangeWeaponType(mWeaponType);

		// Runs after the effect reset, so weapon 0 of the new type is applied to the model and the
		// labels.
		UpdateWeaponName();
	}

	void OnLauncherBack(){
		// Loads the scene named Launcher.
		Application.LoadLevel("Launcher");
	}
}
