/*
 * Shows the event's overall status screen. Start switches the BGM if needed, hides the content and
 * requests EXABATTLIA_GET_STATUS through the API_Access on the same object. successStatus fills
 * the labels, reveals the content and loads the huge plate. ClickOK leaves for the main menu
 * loading sequence, and isClick stops repeat taps.
 */
using System.Collections.Generic;
using UnityEngine;

public class Menu_ExaSituation : MonoBehaviour {
	public	GameObject	allObj;
	public	GameObject	hugePlateParent;
	
	public UILabel		all_damage;
	public	UILabel		avrg_damage;
	public	UILabel		plate_num;
	public	UILabel		plate_rem_num;
	public	UILabel		plate_rate;
	public	UILabel		pace;
	public	UILabel		remaining;

	bool isClick;
	
	API_Access	apiAcs;

	// Use this for initialization
	void Start () {
		if( SoundDrv.GetNowBgmId().CompareTo("plusp_bgm024") != 0 ){
		    SoundDrv.PlayBgm("plusp_bgm024");
		}

		apiAcs				= this.gameObject.GetComponent<API_Access>();
		allObj.SetActive( false );
		isClick				= false;
		getStatus();
	}
	
	// 戻るボタンタップ
	void ClickOK(){
		if( isClick ){ return; }
		isClick			= true;
		ExabUtility.PlaySE_OK();
		SeqList.MainMenu.EntryLoading();
	}
	
	private void getStatus(){
		Dictionary<string,object> table = new Dictionary<string,object>();
		table.Clear();
		
		apiAcs.StartAccess( DefineURL.EXABATTLIA_GET_STATUS, table, successStatus, failureStatus, false, false );
	}
	
	private void successStatus( Dictionary<string, object> retDat ){
		Dictionary<string,object> file	= (Dictionary<string,object>)retDat["retutnData"];
		Dictionary<string,object> status	= (Dictionary<string,object>)file["status"];
		Menu_ExaBattlia.RemainingTime rt	= new Menu_ExaBattlia.RemainingTime( uint.Parse(file["remTime"].ToString()) );
		
		allObj.SetActive( true );
		all_damage.text		= status["total_damage"].ToString();
		
		long toadam	= long.Parse( status["total_damage"].ToString() );
		long totnum	= long.Parse( status["total_battle_num"].ToString() );
		// Average damage per battle, or 0 when there were no battles; for example, 1000 damage
		// over 8 battles gives 125.
		float avrg	= (totnum == 0)? 0 : ( toadam * 1.0f / ( totnum * 1.0f ) );
		avrg_damage.text	= avrg.ToString();
		
		int recplate	= int.Parse( status["recovered_plate"].ToString() );
		int resplate	= int.Parse( status["remaining_plate"].ToString() );
		// Recovered plates as a percent of remaining plates, or 0 when none remain; for example,
		// 30 recovered and 120 remaining gives 25.
		float plarate	= (resplate == 0)? 0 : ( recplate * 1.0f / ( resplate * 1.0f ) ) * 100;
		plate_num.text		= recplate.ToString();
		plate_rem_num.text	= resplate.ToString();
		plate_rate.text		= plarate.ToString();
		
		string[] pace_name	= { "高", "中", "低" };
		// pace is an index from 0 to 2 into the three labels.
		pace.text			= pace_name[ int.Parse( status["pace"].ToString() ) ];
		
		// [ff0000] and [-] are NGUI color tags that render the day and the hour and minute parts
		// in red. Minutes are padded to two digits.
		remaining.text		= "モンスタ一達の勝利まで、あと[ff0000]" + rt.day + "日[-]と[ff0000]" + rt.hour + "時間" + rt.minute.ToString( "00" ) + "分[-]!";
		
		Menu_ExaHugePlate.HugePlateLoad( hugePlateParent.transform, true );
		Menu_ExaHugePlate.SetLocalPos( new Vector3(0, 7.0f, -200) );
	}
	
	private void failureStatus( Dictionary<string, object> retDat ){
	}
	
}
