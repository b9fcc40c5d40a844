/*
 * Drives the chocobo entrance flow. gotoEntrance resets menu flags, hides every panel and starts a
 * Chocobo_top request, which calls back finishTopAPI with server data. finishTopAPI stores that
 * data, builds the time-limit text and prunes the stored edit party. It then either asks whether
 * to continue a running run or shows the start panel. Menu callbacks switch between the start,
 * difficulty and main panels. A run start spawns Dungeon_floorstart, and waitingFloorstart polls
 * its static result before loading characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChocoboEntrance : BodyMenuBase {
	/// <summary>
	/// Set in Awake. The child panels reach the entrance through these static fields, so they point
	/// at the most recently awakened instance.
	/// </summary>
	public static ChocoboEntrance chocoboEntrance;
	public static GameObject chocoboEntranceObj;

	public ChocoboEntranceStart entranceStart;
	public ChocoboDifficult chocoboDifficult;
	public ChocoboEntranceMain entranceMain;
	
	
	/// <summary>
	/// Set once continue, cancel or back is chosen. playContinue checks it so that a repeated tap
	/// cannot spawn a second start request. It is cleared again by gotoEntrance and finishCancel.
	/// </summary>
	private bool finishEntranceProc = false;
	
	private List<ChocoboOptionTemplate> optionList = new List<ChocoboOptionTemplate>();
	private List<int> clearDifficult = new List<int>();
	private List<int> playedDifficult = new List<int>();

	private int useEpNum;
	private int defaultFloorNum;
	private int beforeEpCheck = 0;
	private Dictionary<int,int> maxFloor = new Dictionary<int,int>();
	
	private bool isFirstPlay;
	
	private int selectDifficult;
	public int SelectDifficult{
		get{return selectDifficult;}
		set{ selectDifficult = value;}
	}
	
	private string timeLimitText;

	private bool isEntryLoading = false;

	void Awake() {
		chocoboEntranceObj = this.gameObject;
		chocoboEntrance = this;

		entranceStart.gameObject.SetActive( false );
		chocoboDifficult.gameObject.SetActive( false );
		entranceMain.gameObject.SetActive( false );
	}
	
	public override GameObject Initialize(){
		return this.gameObject;
	}
	
	private void gotoEntrance()
	{
		ChocoboCommon.InitItemDisplayFlg = false;
		MenuCommon.isGotoExabattlia = false;
		MenuCommon.isGotoEndless = false;
		Quest_clear.isYakata = false;

		MainMenuScript.setSubCategoryName( "" );
		MainMenuScript.changeCategory( MenuCommon.MenuType.Chocobo );
		MainMenuScript.setUI( MenuCommon.UI.Categorie, MenuCommon.UI2.None );
		finishEntranceProc = false;

		entranceStart.gameObject.SetActive( false );
		chocoboDifficult.gameObject.SetActive( false );
		entranceMain.gameObject.SetActive( false );

		beforeEpCheck = MenuCommon.UserPoint.FriendPoint;

		MainMenuScript.dispQuestBG( Define.BG_CHOCOBO_ENTRANCE );

		GameObject obj = new GameObject( "chocobo_top" );
		Chocobo_top script = obj.AddComponent< Chocobo_top >();
		script.start( this ); 

		GameObject.Destroy( ShopScript.goMySelf );
	}
	
	public void finishTopAPI( bool is_first_play, Dictionary<int,int> player_max_floor, int default_dungeon_floor_num, int limit_day, int limit_hour, int limit_minute, bool is_playing, List<int> clear_mission, Dictionary<int, u_chocobo_option> user_option, Dictionary<int,int> mission_progress, List<int> clear_difficult, List<int> played_difficult )
	{
		// -1 means no difficulty has been chosen. gotoEntranceMain and the main panel treat -1 as
		// the default event setup.
		selectDifficult = -1;
		isFirstPlay = is_first_play;
		maxFloor = player_max_floor;
		defaultFloorNum = default_dungeon_floor_num;
		entranceMain.ClearMissionID = clear_mission;
		entranceMain.MissionProgress = mission_progress;
		entranceMain.UserOption = user_option;
		clearDifficult = clear_difficult;
		playedDifficult = played_difficult;

		MainMenuScript.changeCategory( MenuCommon.MenuType.Chocobo );
		MainMenuScript.setUI( MenuCommon.UI.Categorie, MenuCommon.UI2.ChocoboDoor );

		MainMenuScript script = MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >();
		script.chocoboDoor.setDoor( false );
		script.chocoboDoor.dispOthers( true );
		script.chocoboDoor.setDifficult( "" ) ;
		script.chocoboDoor.dispEp( false );

		timeLimitText = "";
		// Example: 0 days, 0 hours, 5 minutes gives "5分". 0 days and 3 hours gives "3時間5分". 2 days
		// and 0 hours gives "2日0時間5分", because hours are shown whenever days are.
		if( limit_day > 0 )
		{
			timeLimitText = timeLimitText + limit_day + "日";
		}
		if( limit_day > 0 || limit_hour > 0 )
		{
			timeLimitText = timeLimitText + limit_hour + "時間";
		}
		timeLimitText = timeLimitText + limit_minute + "分";

		entranceStart.Initialize( timeLimitText, isFirstPlay );

		// 編集用パーティを修正
		if( Menu_ChocoboParty.ChocoboEdit != null && Menu_ChocoboParty.ChocoboEdit.TempParty != null ) {
			// Reads four slots of TempParty. Any non-empty unit id that is not among the user's
			// owned units is blanked.
			for( int i = 0; i < 4; ++i ) {
				string unitID = Menu_ChocoboParty.ChocoboEdit.TempParty[i];
				if( !string.IsNullOrEmpty( unitID ) ) {
					if( !MenuCommon.UserUnit.PossData.ContainsKey( unitID ) )
						Menu_ChocoboParty.ChocoboEdit.TempParty[i] = "";
				}
			}
		}
		// If the leader slot is now empty, leadership moves to the first filled slot, or to slot 0
		// when all four are empty.
		if( Menu_ChocoboParty.ChocoboEdit != null && Menu_ChocoboParty.ChocoboEdit.TempParty != null && string.IsNullOrEmpty( Menu_ChocoboParty.ChocoboEdit.TempParty[ Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex ] ) ) {
			Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex = 0;
			for( int i = 0; i < 4; ++i ) {
				if( !string.IsNullOrEmpty( Menu_ChocoboParty.ChocoboEdit.TempParty[i] ) ) {
					Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex = i;
					break;
				}
			}
		}
		
		// The dialog buttons call methods on this object by name, so the strings "playContinue"
		// and "checkCancel" must match those method names.
		if( is_playing )
		{
			MainMenuScript.dispMenuWindow(
				MenuCommon.WindowType.YES_NO,
				MenuCommon.WindowTextDataDict[ 128 ],
				Vector2.zero,
				gameObject, "playContinue", "はい",
				gameObject, "checkCancel", "いいえ",
				false, "プレミアムメモリアを返喚する" );
		}
		else
		{
			entranceStart.gameObject.SetActive( true );
		}
	}
	
	private void playContinue()
	{
		if( !finishEntranceProc )
		{
			MainMenuScript.closeMenuWindow();
			finishEntranceProc = true;
			SoundDrv.PlaySe( "se1001" );
			
			GameObject obj = new GameObject( "chocobo_dungeon_start" );
			Dungeon_floorstart script = obj.AddComponent< Dungeon_floorstart >();
			// Unlike startChocobo in the main panel, this passes no party, no options and -1 for
			// both leader and difficulty.
			script.start( false, null, -1, null, -1 );
			setWaitFloorStart();
			
			MainMenuScript.dispMenuInputMask();
		}
	}
	
	public void setWaitFloorStart()
	{
		// The coroutine is started by its name string, which must stay in step with the method
		// waitingFloorstart.
		StartCoroutine( "waitingFloorstart" );
	}
	
	public void setWaitChocoboInfo()
	{
		StartCoroutine( "waitingChocoboInfo" );
	}
	
	private void checkCancel()
	{
		MainMenuScript.closeMenuWindow();
		SoundDrv.PlaySe( "se1001" );
		
		// Declining to continue asks a second question: yes cancels the run through
		// Chocobo_cancel, and no leaves for the quest menu.
		MainMenuScript.dispMenuWindow(
			MenuCommon.WindowType.YES_NO,
			MenuCommon.WindowTextDataDict[ 129 ],
			Vector2.zero,
			gameObject, "chocoboCancel", "はい",
			gameObject, "backToQuest", "いいえ",
			false, "プレミアムメモリアを返喚する" );
	}
	
	private void chocoboCancel()
	{
		finishEntranceProc = true;
		MainMenuScript.closeMenuWindow();
		SoundDrv.PlaySe( "se1001" );
		
		GameObject obj = new GameObject( "chocobo_dungeon_cancel" );
		Chocobo_cancel script = obj.AddComponent< Chocobo_cancel >();
		script.start( this ); 
	}
	
	public void finishCancel()
	{  
		// Clears the guard so the start panel can be used again once the cancel request has
		// finished.
		finishEntranceProc = false;
		entranceStart.gameObject.SetActive( true );
	}
	
	public void backToQuest()
	{
		MainMenuScript.closeMenuWindow();
		finishEntranceProc = true;
		SoundDrv.PlaySe( "se1001" );
		FooterMenuScript.footerFunc(MenuCommon.MenuType.Quest);
	}
	
	private IEnumerator waitingChocoboInfo() {
		// Delays the info web view by one frame after it is requested.
		yield return 0;
		
		dispChocoboInfo();

		yield break;
	}

	public void dispChocoboInfo()
	{
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.dispWebViewCloseButton();
		MainMenuScript.setActiveWebView( true , DefineURL.ChocoboInfo, false, false );
	}
	
	private void gotoSelectDifficult()
	{
		MainMenuScript.changeCategory( MenuCommon.MenuType.Chocobo );
		MainMenuScript.setUI( MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.ChocoboDoor );
		MainMenuScript.setSubCategoryName("");
		
		MainMenuScript script = MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >();
		script.chocoboDoor.setDoor(false);
		script.chocoboDoor.dispOthers(false);
		// The difficulty panel gets the clear and played lists from finishTopAPI, together with
		// the cleared missions stored on the main panel.
		chocoboDifficult.Initialize( clearDifficult, playedDifficult, entranceMain.ClearMissionID );

		entranceStart.gameObject.SetActive( false );
		chocoboDifficult.gameObject.SetActive( true );
		entranceMain.gameObject.SetActive( false );
	}

	private void gotoEntranceMain()
	{
		MainMenuScript.changeCategory( MenuCommon.MenuType.Chocobo );
		MainMenuScript.setUI( MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton, MenuCommon.UI2.ChocoboDoor );

		MainMenuScript script = MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >();
		script.chocoboDoor.setDoor(true);
		script.chocoboDoor.dispOthers(true);
		script.chocoboDoor.dispEp(true);

		// With no difficulty chosen, both the sub-category name and the difficulty label are
		// cleared. Otherwise both come from the master data for the chosen id.
		if( selectDifficult == -1 )
		{
			MainMenuScript.setSubCategoryName( "" );
			script.chocoboDoor.setDifficult( "" );
		}
		else
		{
			m_chocobo_difficult targetDifficult = MasterData.ChocoboDifficultData[ selectDifficult ];
			MainMenuScript.setSubCategoryName( targetDifficult.Name );
			script.chocoboDoor.setDifficult( targetDifficult.DifficultName );
		}
		entranceMain.Initialize( selectDifficult, timeLimitText, maxFloor, defaultFloorNum );

		entranceStart.gameObject.SetActive( false );
		chocoboDifficult.gameObject.SetActive( false );
		entranceMain.gameObject.SetActive( true );
	}


	private IEnumerator waitingFloorstart() {
		// Polls the static result each frame until it becomes 1. While it is -1, the input mask is
		// closed again each frame and waiting goes on.
		while( Dungeon_floorstart.result != 1 ) {
			if( Dungeon_floorstart.result == -1 ) {
				MainMenuScript.closeMenuInputMask();
			}
			yield return 0;
		}
		
		while (CharacterLoader.IsLoading2 ()) {
			yield return 0;
		}

		// The party is set up and the status updated before all characters are loaded and entry
		// loading starts.
		ChocoboCommon.chocoboPartyInit();
		ChocoboCommon.chocoboStatusUpdate( ChocoboCommon.EChocoUpdateState.entrance );

		CharacterLoader.AllLoad();
		LeaderSkill.CheckSkillAwake( false );
		SeqList.Opening.EntryLoading();
		isEntryLoading = true;
	}
}
