/*
 * Drives the quest-success screen: Start makes sure the success BGM is playing, and ClickView in
 * state 2 hides the effects and windows and fills the quest item window for the current plate.
 * AchiveGetStat is a small state value: 2 is setup, 10 means the achievement window is open and
 * Escape is handled, and -3 is set once the scene has ended. The confirm button either opens the
 * achievement list after 30 frames or ends the scene. endScean runs only once because of isEnd; it
 * calls party.SetOut, cancels pending Invokes and starts main-menu loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Menu_ExaSuccess : MonoBehaviour {
	
	public GameObject effectSlash;
	public GameObject effectSuccess;
	public GameObject effectGet;
	
	public GameObject monsterWindow;
	public GameObject achieveWindow;
	
	public MenuQuestPartyCharacterController party = null;
	
	GameObject primAnim = null;
	GameObject nextAnim = null;
	public QuestClearQuestItemWindow qcIw = null;
	
	int click_num = 0;
	public GameObject sss_monster;
	
	int AchiveGetStat;
	bool isEnd;
	private void Start()
	{
		if( SoundDrv.GetNowBgmId().CompareTo( "plusp_bgm024" ) != 0 )
		{
			SoundDrv.PlayBgm("plusp_bgm024");
		}
		
		isEnd = false;
		click_num = 0;
		AchiveGetStat = 2;
		ClickView();
	}
	
	private void Update()
	{
		// Each frame the party controller is re-applied with SetAll whenever it reports it is not
		// waiting.
		if( party.IsWait() == false )
		{ party.SetAll(); }
		
		BackKey();
	}
	
	void slashFinish(GameObject ssPrite)
	{
		effectSuccess.SetActive(true);
		Script_SpriteStudio_Root root = ssPrite.GetComponentInChildren<Script_SpriteStudio_Root>();
		if( root==null ){ return; }
		
		root.AnimationPlay();
		root.FunctionPlayEnd = this.successFinish;
		primAnim = ssPrite;
		click_num ++;
	}
	
	/// <summary>
	/// Schedules waite_achiee every 0.1 s and endScean after 60 s; the first waite_achiee call
	/// resets the state to 2 and cancels both.
	/// </summary>
	bool successFinish(Script_SpriteStudio_Root root, GameObject objectColtrol){
		InvokeRepeating ("waite_achiee", 0.0f, 0.1f);
		Invoke ("endScean", 60.0f);
		click_num ++;
		
		return true;
	}
	
	void waite_achiee(){
		AchiveGetStat = 2;
		
		CancelInvoke ("waite_achiee");
		CancelInvoke ("endScean");
	}
	
	void endScean(){
		endScean (primAnim);
	}
	
	void endScean(GameObject ssPrite)
	{
		// Several buttons and the Escape key lead here, and the flag makes the transition happen
		// only once.
		if (isEnd) {
			return;
		}
		
		isEnd = true;

		party.SetOut();
		CancelInvoke();
		
		SeqList.MainMenu.EntryLoading();
	}
	
	void func_empty(GameObject ssPrite){
	}
	
	void ClickView()
	{
		if (isEnd) {
			return;
		}
		
		Utility.Log (click_num);
		
		// States not listed here, such as 3, 10 or -3, fall through the switch and do nothing.
		switch (AchiveGetStat) {
		case 0:
			return;
		case 1:
			return;
		case 2:
			effectSlash.SetActive(false);
			effectSuccess.SetActive(false);
			monsterWindow.SetActive(false);
			
			achieveWindow.SetActive(false);
			qcIw.Initialize(this.gameObject, null, false);
			qcIw.Set( QuestItemListWindow.ListType.QuestEpisode, Menu_ExaBattlia.getPlateNum, 0, false);
			
			AchiveGetStat++;
			break;
		case -2:
			endScean();
			AchiveGetStat = -3;
			break;
		}
	}
	
	void ClickAchive()
	{
		if (isEnd) {
			return;
		}
		
		ExabUtility.PlaySE_OK();
		
		endScean();
		AchiveGetStat = -3;
	}
	
	private void pushConfirmButton()
	{
		ExabUtility.PlaySE_OK();
		
		if (Menu_ExaBattlia.achieveList.Count > 0) {
			qcIw.gameObject.SetActive( false );
			StartCoroutine(setAchive());
		}
		else{
			endScean();
			AchiveGetStat = -3;
		}
		
	}
	
	IEnumerator setAchive()
	{
		int cnt = 0;
		while(cnt<30){
			cnt ++;
			yield return cnt;
		}
		
		AchiveGetStat = 10;
		
		achieveWindow.SetActive(true);

		achieveWindow.GetComponent<Menu_ExaSuccessAchivement>().OnStart();
	}
	
	private void BackKey()
	{
		if (AchiveGetStat != 10) {
			return;
		}
		
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			ClickAchiveNext();
		}
	}
	
	void ClickAchiveNext()
	{
		if (isEnd) {
			return;
		}
		
		ExabUtility.PlaySE_OK();
		
		endScean();
		AchiveGetStat = -3;
	}
}
