/*
 * Scene driver for the ability viewer. Awake sets up globals and battle helpers for a one-member
 * party. A category button shows the loading object and queues a load, which Update performs two
 * Updates later by calling InitAbility and then refilling the ability list. An ability button
 * turns its on-page slot plus the list's page into an abilityData index and plays it.
 */
using UnityEngine;

public partial class DebugAC_Main : MonoBehaviour {
	public GameObject gobjCharacterController;
	public GameObject gobjEnemyController;

	public GameObject gobjBattleCommon;

	public GameObject gobjDamageController;

	public GameObject gobjRecoveryController;

	public GameObject gobjAbilityList;

	public GameObject gobjMsgWindow;

	public GameObject gobjLoadingObject;

	private int		mLoadingCnt;
	private int		mLoadReqestCnt	= 0;
	private Define.eAbilityType mLoadRequest;

	// Use this for initialization
	void Awake () {
		BuildScene();
		Application.targetFrameRate = 60;
		MenuCommon.Option = new UserData.Option();

		// Five empty enemy status slots are created before any controller initializes.
		GameResData.enemy		= new GameResData.CharaStatus[5];
		for(int i=0; i<5; ++i){
			GameResData.enemy[i]	= new GameResData.CharaStatus();
		}

		// The party size of 1 matches the single character placed by the controller.
		GameResData.partyNum		= 1;
		gobjCharacterController.GetComponent<DebugAC_CharaController>().Initialize();
		DamageController.SetDebugDamageFlag();

		gobjBattleCommon.GetComponent<BattleCommon>().Initialize();

		gobjDamageController.GetComponent<DamageController>().Initialize();

		gobjRecoveryController.GetComponent<RecoveryController>().Initialize();

		gobjMsgWindow.GetComponent<MsgWindow>().Initialize();

		// Empty turn data with empty magic and skill id lists.
		QuestResData.exaTurnList	= new System.Collections.Generic.List<ExabUtility.BattleTurnData>();
		QuestResData.exaTurnData	= new ExabUtility.BattleTurnData();
		QuestResData.exaTurnData.magic_id_list	= new System.Collections.Generic.List<int>();
		QuestResData.exaTurnData.skill_id_list	= new System.Collections.Generic.List<int>();

		// The loading object starts hidden.
		mLoadingCnt		= 0;
		SetLoading(false);
	}

	void Start () {
		SoundLoader.LoadStart(-1);

		gobjEnemyController.GetComponent<EnemyController>().InitCharacter(0);
	}
	
	// Update is called once per frame
	void Update () {
		FFPrsDebug.LauncherBack();
		gobjEnemyController.GetComponent<EnemyController>().SetScene(true);

		// After SetLoading(true) sets the count to 5, it counts down to 0, and the object is
		// hidden on the sixth Update.
		if(gobjLoadingObject.activeSelf){
			if(mLoadingCnt > 0){
				mLoadingCnt--;
			}
			else{
				SetLoading(false);
			}
		}
		// The count set by a button is 2, so the load runs on the second Update. The loading
		// object is therefore active for at least one Update before InitAbility's synchronous
		// Resources.Load loop runs.
		if(mLoadReqestCnt > 0){
			mLoadReqestCnt--;
			if(mLoadReqestCnt == 0){
				gobjCharacterController.GetComponent<DebugAC_CharaController>().InitAbility(mLoadRequest);
				gobjAbilityList.GetComponent<DebugAC_AbilityList>().PageInit();
				gobjAbilityList.GetComponent<DebugAC_AbilityList>().SetAbilityData();
			}
		}
	}

	void OnCommandBtn(){
		SetLoading(true);
		// The magic category loads the Ability_ prefabs.
		mLoadRequest	= Define.eAbilityType.magic;	// コマンドアビリティ (Ability_ の演出)
		// Pressing another category before the count runs out replaces mLoadRequest and restarts
		// the count, so only the last request is loaded.
		mLoadReqestCnt	= 2;
	}

	void OnSummonBtn(){
		SetLoading(true);
		mLoadRequest	= Define.eAbilityType.summon;
		mLoadReqestCnt	= 2;
	}

	void OnMonsterBtn(){
		SetLoading(true);
		mLoadRequest	= Define.eAbilityType.monster;
		mLoadReqestCnt	= 2;
	}

	void OnSuportBtn(){
		SetLoading(true);
		mLoadRequest	= Define.eAbilityType.suport;
		mLoadReqestCnt	= 2;
	}

	public void SetLoading(bool active){
		gobjLoadingObject.SetActive(active);
		if(active){
			mLoadingCnt	= 5;
		}
	}

	void OnAbilityBtn(int abilityId){
		// Pages hold 10 entries: slot 3 on page 2 gives index 23.
		abilityId += gobjAbilityList.GetComponent<DebugAC_AbilityList>().mPageNum * 10;
		gobjCharacterController.GetComponent<DebugAC_CharaController>().PlayAbility(abilityId);
		// Enemy HP is reset on every ability played.
		gobjEnemyController.GetComponent<EnemyController>().ResetHp();
	}

	void OnCharaPosLeft(){
		gobjCharacterController.GetComponent<DebugAC_CharaController>().SubPositionId();
	}
	void OnCharaPosRight(){
		gobjCharacterController.GetComponent<DebugAC_CharaController>().AddPositionId();
	}

	void OnLauncherBack(){
		Application.LoadLevel("Launcher");
	}
}
