 /*
  * Downloads the login-bonus master list into MasterData.LoginBonusData. startFetch attaches an
  * API_Access component and posts an empty body, passing fetchSccess and fetchFailure as
  * callbacks. On success, each returned row becomes one m_login_bonus, added in response order,
  * and then this GameObject is destroyed along with the component. A timeout restarts the fetch at
  * once, and any other failure opens a window that is given this object and the name of its retry
  * method.
  */
 using UnityEngine;
using System.Collections.Generic;



public class LoginBonus_fetch : MasterFetchBase
{
	
	
	
	
	API_Access apiAccessor;
	Dictionary<string,object> postData;
	
	
	public override void startFetch()
	{
		//----//
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// API通信スタート
		apiAccessor.StartAccess(DefineURL.LoginBonus_fetch,postData,fetchSccess, fetchFailure);
	}
	
	private void fetchSccess(Dictionary<string, object> ret_data)
	{
		// The list is rebuilt from scratch, so a repeated fetch replaces the earlier rows instead
		// of adding to them.
		MasterData.LoginBonusData = new List<m_login_bonus> (); 

		Dictionary<string, object>[] Response = (Dictionary<string, object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> json in Response)
		{
			m_login_bonus data = new m_login_bonus();
			data.Day = System.Convert.ToInt32(json["day"]);
			data.PrizeID = System.Convert.ToInt32(json["prize"]);
			MasterData.LoginBonusData.Add(data);
		}
		Utility.Log("LoginBonusData:"+MasterData.LoginBonusData.Count);
		cleanup();
	}
	
	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		if(ret_data.ContainsKey("isTimeout"))
		{
			// タイムアウト
			startFetch();
		}else
		{
			// それ以外は未対応エラー
			Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[44],Vector2.zero,gameObject,"retry","リトライ",null,null,"いいえ");
			
			
			
		}	
	}
	
	void cleanup()
	{
		GameObject.Destroy(this.gameObject);
	}
	
	void retry()
	{
		Utility.HideUtilityWindow();
		startFetch();
	}
	
}

public class m_login_bonus
{
	public int Day { get; set; }
	public int PrizeID {get; set;}
}
