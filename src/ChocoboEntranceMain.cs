/*
 * Shows the main entrance panel for a chosen difficulty. Initialize rebuilds one option button per
 * master option in a centred row, fills the max-floor, floor-count and time labels, and sets the
 * base eP cost. Option taps come back through selectOption, which recomputes the total cost and
 * refreshes the door's eP label. Update hides the option hint after a frame countdown and
 * refreshes the label whenever friend points change. startChocobo sends the chosen options, stored
 * party and difficulty to Dungeon_floorstart, and ChocoboEntrance then waits for the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChocoboEntranceMain : MonoBehaviour {
	public UILabel playerMaxFloorLabel;
	public UILabel dungeonFloorLabel;
	public UILabel timeLimitLabel;
	
	public GameObject missionObject;
	
	public Vector3 optionItemBasePosition = new Vector3( 0.0f, 10.0f, 0.0f );
	public float optionItemInterval = 140.0f;
	
	public ChocoboOptionTemplate optionTemplate;
	public GameObject optionListParent;
	public GameObject optionText;
	public UILabel optionTextLabel;
	/// <summary>
	/// Number of frames the hint stays visible after an option with info text is tapped. Update
	/// counts it down.
	/// </summary>
	public int optionTextDispCount = 180;
	private int optionTextCount = 0;
	
	public GameObject difficultObject;

	
	private List<ChocoboOptionTemplate> optionList = new List<ChocoboOptionTemplate>();
	private int useEpNum;
	
	/// <summary>
	/// Starts at 0, so the first Update refreshes the eP label unless the user has exactly 0
	/// points.
	/// </summary>
	private int beforeEpCheck = 0;

	private List<int> clearMissionID;
	public List<int> ClearMissionID{
		get{return clearMissionID;}
		set{ clearMissionID = value;}
	}
	
	private Dictionary<int, int> missionProgress;
	public Dictionary<int, int> MissionProgress{
		set{ missionProgress = value;}
	}

	private Dictionary<int, u_chocobo_option> userOption;
	public Dictionary<int, u_chocobo_option> UserOption{
		set{ userOption = value;}
	}

	public void Initialize( int difficult, string time_limit_text, Dictionary<int,int> maxFloor, int defaultFloorNum ) 
	{
		int childNum = optionListParent.transform.childCount;
		// Destroys every earlier option button and empties the list, so repeated Initialize calls
		// do not stack buttons.
		for( int i = childNum - 1; i >= 0; --i )
		{
			GameObject.Destroy( optionListParent.transform.GetChild(i).gameObject );
		}
		optionList.Clear();
		
		int optionCount = 0;
		foreach( KeyValuePair< int, m_chocobo_option > pair in MasterData.ChocoboOptionData )
		{
			GameObject obj = (GameObject)Instantiate( optionTemplate.gameObject );
			obj.transform.parent = optionListParent.transform;
			obj.transform.localScale = Vector3.one;
			// Centres the row on the base x. Example: with 3 options, an interval of 140 and base
			// x 0, the buttons sit at -140, 0 and 140.
			obj.transform.localPosition = new Vector3( optionItemBasePosition.x - optionItemInterval / 2.0f * ( MasterData.ChocoboOptionData.Count - 1 ) + optionItemInterval * optionCount, optionItemBasePosition.y, optionItemBasePosition.z );
			
			ChocoboOptionTemplate script = obj.GetComponent< ChocoboOptionTemplate >();
			u_chocobo_option option = null;
			// userOption must be assigned before Initialize runs. An option the user has no record
			// for gets null.
			if( userOption.ContainsKey( pair.Value.Id ) )
				option = userOption[ pair.Value.Id ];
			script.Initialize( pair.Value, option );
			
			obj.SetActive( true );
			
			optionList.Add( script );
			
			optionCount++;
		}
		optionText.SetActive( false );
		
		if( maxFloor.ContainsKey( difficult ) )
		{
			// For -1 the stored floor is shown as it is. Otherwise it becomes a floor within the
			// difficulty: max floor 25 with StartFloor 21 shows 5.
			if( difficult == -1 )
			{
				playerMaxFloorLabel.text = maxFloor[ difficult ].ToString();
			}
			else
			{
				m_chocobo_difficult targetDifficult = MasterData.ChocoboDifficultData[ difficult ];
				playerMaxFloorLabel.text = ( maxFloor[ difficult ] - targetDifficult.StartFloor + 1 ).ToString();
			}
		}
		else
		{
			playerMaxFloorLabel.text = "0";
		}
		
		if( difficult == -1 )
		{
			// The cost is reset to the base value, which matches the new buttons because each
			// starts with a selection of 0.
			useEpNum = MasterData.ChocoboEventData.use_ep;
			dungeonFloorLabel.text = defaultFloorNum.ToString();
		}
		else
		{
			m_chocobo_difficult targetDifficult = MasterData.ChocoboDifficultData[ difficult ];
			useEpNum = targetDifficult.useEp;
			dungeonFloorLabel.text = ( targetDifficult.EndFloor - targetDifficult.StartFloor + 1 ).ToString();
		}
		
		MainMenuScript script2 = MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >();
		updateEp();
		script2.chocoboDoor.setDoor( true );
		script2.chocoboDoor.dispOthers( true );
		
		Dictionary< int, m_chocobo_mission > missionData = m_chocobo_mission.getMissionList( difficult );
		// The mission button appears only when the chosen difficulty has at least one mission.
		if( missionData.Count == 0 )
		{
			missionObject.SetActive( false );
		}
		else
		{
			missionObject.SetActive( true );
		}
		// The difficulty button appears only when master data has at least one difficulty.
		difficultObject.SetActive( MasterData.ChocoboDifficultData.Count > 0 );
		
		timeLimitLabel.text = time_limit_text;
	}
	
	void Update()
	{
		if( optionText.activeSelf )
		{
			optionTextCount--;
			if( optionTextCount <= 0 )
			{
				optionText.SetActive( false );
			}
		}
		if( gameObject.activeSelf )
		{
			// Compares against a cached point total, so the label is rebuilt only when friend
			// points change.
			if( beforeEpCheck != MenuCommon.UserPoint.FriendPoint )
			{
				updateEp();
				beforeEpCheck = MenuCommon.UserPoint.FriendPoint;
			}
		}
	}
	
	private void updateEp()
	{
		MainMenuScript script = MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >();
		string epStr;
		if( MenuCommon.UserPoint.FriendPoint >= useEpNum )
		{
			epStr = string.Format( "{0}eP", useEpNum );
		}
		else
		{
			// Uses NGUI colour markup to show the cost in red when the user has fewer points than
			// it.
			epStr = string.Format( "[ff0000]{0}eP[-]", useEpNum );
		}
		script.chocoboDoor.setEp( epStr );
	}
	
	private int calcEp()
	{
		int ret = 0;
		// Total cost is the base cost for the difficulty plus each button's CalcEp.
		if( ChocoboEntrance.chocoboEntrance.SelectDifficult == -1 )
		{
			ret = MasterData.ChocoboEventData.use_ep;
		}
		else
		{
			m_chocobo_difficult targetDifficult = MasterData.ChocoboDifficultData[ ChocoboEntrance.chocoboEntrance.SelectDifficult ];
			ret = targetDifficult.useEp;
		}
		foreach( ChocoboOptionTemplate option in optionList )
		{
			ret += option.CalcEp;
		}
		return ret;
	}
	
	public void selectOption( m_chocobo_option select_option )
	{
		useEpNum = calcEp();
		updateEp();
		
		// Options with empty info text change the cost but show no hint.
		if( !string.IsNullOrEmpty( select_option.Info ) )
		{
			optionTextLabel.text = select_option.Info;
			optionTextCount = optionTextDispCount;
			optionText.SetActive( true );
		}
	}
	
	private void selectChocoboPartyEdit()
	{
		SoundDrv.PlaySe( "se1001" );
		
		MainMenuScript.changeBodyMenu(
			"Menu_ChocoboParty",
			Menu_ChocoboParty.ChocoboEditObj, "chocoboPartyEdit",
			true, false, true, false, false );
	}
	
	private void selectWhatsChocobo()
	{
		SoundDrv.PlaySe( "se1001" );
		
		dispChocoboInfo();
	}
	
	private void dispChocoboInfo()
	{
		MainMenuScript.dispMenuInputMask();
		MainMenuScript.dispWebViewCloseButton();
		MainMenuScript.setActiveWebView( true , DefineURL.ChocoboInfo, false, false );
	}
	
	private void selectChocoboMission()
	{
		SoundDrv.PlaySe( "se1001" );
		
		MainMenuScript.MainMenuScriptObject.GetComponent< MainMenuScript >().chocoboMissionWindow.setChocoboMission( clearMissionID, missionProgress, ChocoboEntrance.chocoboEntrance.SelectDifficult );
	}
	
	private void selectChargeEP()
	{
		SoundDrv.PlaySe( "se1001" );

		MainMenuScript.closeMenuWindow();
		MEnu_ExaEpWindow.InitEpWindow( 1 );
	}
	
	private void selectDifficult()
	{
		SoundDrv.PlaySe( "se1001" );
		// Re-enters ChocoboEntrance by method name so that its gotoSelectDifficult runs.
		MainMenuScript.changeBodyMenu( "ChocoboEntrance", ChocoboEntrance.chocoboEntranceObj, "gotoSelectDifficult", null, false, true, false, false );
	}
	
	private void selectChocoboDoor()
	{
		SoundDrv.PlaySe( "se1001" );
		string difficultID = "";
		if( ChocoboEntrance.chocoboEntrance.SelectDifficult != -1 )
		{
			m_chocobo_difficult targetDifficult = MasterData.ChocoboDifficultData[ ChocoboEntrance.chocoboEntrance.SelectDifficult ];
			if( !string.IsNullOrEmpty( targetDifficult.DifficultName ) ) {
				// This difficulty text becomes the second format argument of window text 124,
				// after the cost.
				difficultID = "遺されし大迷宮 \"" + targetDifficult.DifficultName + "\" の\n";
			}
		}
		
		MainMenuScript.dispMenuWindow(
			MenuCommon.WindowType.YES_NO,
			string.Format( MenuCommon.WindowTextDataDict[ 124 ], useEpNum, difficultID ),
			Vector2.zero,
			this.gameObject, "startChocobo", "はい",
			null, null, "いいえ",
			false, "プレミアムメモリアを返喚する" );
	}
	
	private void startChocobo()
	{
		SoundDrv.PlaySe( "se1001" );
		MainMenuScript.closeMenuWindow();
		// Checks the cost against current points again. When points are short, the confirm dialog
		// offers charging through selectChargeEP.
		if( useEpNum > MenuCommon.UserPoint.FriendPoint )
		{
			MainMenuScript.dispMenuWindow(
				MenuCommon.WindowType.YES_NO,
				MenuCommon.WindowTextDataDict[ 125 ],
				Vector2.zero,
				this.gameObject, "selectChargeEP", "はい",
				null, null, "いいえ",
				false, "プレミアムメモリアを返喚する" );
		}
		else
		{
			Dictionary< int, int > selectOption = new Dictionary< int, int >();
			foreach( ChocoboOptionTemplate option in optionList )
			{
				// Only options chosen at least once are sent, keyed by option id with their count.
				if( option.SelectNum > 0 )
				{
					selectOption.Add( option.OptionData.Id, option.SelectNum );
				}
			}
			
			ChocoboCommon.InitItemDisplayFlg = true;
			
			GameObject obj = new GameObject( "chocobo_dungeon_start" );
			Dungeon_floorstart script = obj.AddComponent< Dungeon_floorstart >();
			// Uses the stored edit party and leader index that finishTopAPI pruned.
			script.start( false, Menu_ChocoboParty.ChocoboEdit.TempParty, Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex, selectOption, ChocoboEntrance.chocoboEntrance.SelectDifficult );
			ChocoboEntrance.chocoboEntrance.setWaitFloorStart();
			
			MainMenuScript.dispMenuInputMask();
		}
	}
}
