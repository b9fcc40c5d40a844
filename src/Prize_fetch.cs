 /*
  * Downloads the prize master table into MasterData.PrizeData, keyed by prize id. startFetch
  * attaches an API_Access component and posts an empty body, passing fetchSccess and fetchFailure
  * as callbacks. On success, each row's object kind, id, amount and two parameters are converted
  * to ints, and then this GameObject is destroyed. A timeout restarts the fetch without asking the
  * user; any other failure opens a window that is given this object and its retry method name.
  */
 using UnityEngine;
using System.Collections.Generic;



public class Prize_fetch : MasterFetchBase
{
	
	
	
	
	API_Access apiAccessor;
	Dictionary<string,object> postData;
	
	
	public override void startFetch()
	{
		//----//
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// API通信スタート
		apiAccessor.StartAccess(DefineURL.Prize_fetch,postData,fetchSccess, fetchFailure);
	}
	
	private void fetchSccess(Dictionary<string, object> ret_data)
	{
		MasterData.PrizeData = new Dictionary<int, m_prize> ();
		
		// returnData must hold an array of row dictionaries; any other type makes this cast throw.
		Dictionary<string, object>[] Response = (Dictionary<string, object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> json in Response)
		{
			m_prize data = new m_prize();
			int id = System.Convert.ToInt32(json["id"]);
			data.ObjKind = System.Convert.ToInt32(json["obj_kind"]);
			data.ObjId = System.Convert.ToInt32(json["obj_id"]);
			data.ObjAmount = System.Convert.ToInt32(json["obj_amount"]);
			data.ObjParam0 = System.Convert.ToInt32(json["obj_param0"]);
			data.ObjParam1 = System.Convert.ToInt32(json["obj_param1"]);
			// The id is used only as the key and is not stored in m_prize. Dictionary.Add throws
			// if two rows share an id, and cleanup is then not reached.
			MasterData.PrizeData.Add(id,data);
		}
		Utility.Log("PrizeData:"+MasterData.PrizeData.Count);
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

public class m_prize
{
	public int ObjKind { get; set; }
	public int ObjId { get; set; }
	public int ObjAmount { get; set; }
	public int ObjParam0 { get; set; }
	public int ObjParam1 { get; set; }
}
