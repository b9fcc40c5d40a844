 /*
  * Downloads the regular-quest master table into MasterData.QuestRData, keyed by qid. startFetch
  * attaches an API_Access component with an empty post body and passes fetchSccess and
  * fetchFailure as callbacks. Each row is copied into an m_quest. The limited-time fields are
  * given fixed values, and the round count is derived from the script text. After all rows are
  * stored, this GameObject is destroyed. A timeout refetches at once, and any other failure opens
  * a window that is given this object and its retry method name.
  */
 using UnityEngine;
using System;
using System.Collections.Generic;



public class QuestR_fetch : MasterFetchBase
{
	
	
	
	
	API_Access apiAccessor;
	Dictionary<string,object> postData;
	
	
	public override void startFetch()
	{
		//----//
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// API通信スタート
		apiAccessor.StartAccess(DefineURL.QuestR_fetch,postData,fetchSccess, fetchFailure);
	}
	
	private void fetchSccess(Dictionary<string, object> ret_data)
	{
Utility.Log("fetch success");
		MasterData.QuestRData = new Dictionary<int, m_quest> ();
		
		Dictionary<string, object>[] Response = (Dictionary<string, object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> json in Response)
		{
			m_quest data = new m_quest();
			
			data.Qid = System.Convert.ToInt32(json["qid"]);
			data.Gid = System.Convert.ToInt32(json["gid"]);
			data.Lv = System.Convert.ToInt32(json["lv"]);
			data.GTitle = Convert.ToString(json["g_title"]);
			data.QTitle = Convert.ToString(json["q_title"]);
			data.QText = Convert.ToString(json["q_text"]);
			data.QTextEd = Convert.ToString(json["q_text2"]);
			data.Script = Convert.ToString(json["script"]);
			data.Stamina = System.Convert.ToInt32(json["stamina"]);
			data.UserExp = System.Convert.ToInt32(json["u_exp"]);
			data.PicDifficulty = System.Convert.ToInt32(json["pic_diff"]);
			data.Bgm = System.Convert.ToInt32(json["bgm"]);
			
			// 特殊系以外はダミー値を
			data.LimitedType = 0;
			data.LimitedStart = null;
			data.LimitedEnd = null;
			data.FullOpen = 0;
			
			data.Difficulty = System.Convert.ToInt32(json["difficulty"]);		
			data.DetailText = null;	// 通常クエストには存在しない
			
			// Round is the number of pieces minus one. With brackets the script is split on "],",
			// so "[1,2],[3],[4]" gives three pieces and Round 2. Without brackets it is split on
			// commas, so "5,6,7" also gives 2. A lone "[9]" gives 0. An empty or missing script
			// gives 1, since Convert.ToString of null returns an empty string.
			if(!string.IsNullOrEmpty(data.Script))
			{
				int round = 1;
				if(data.Script.IndexOf("[") != -1)
				{
					round = data.Script.Split(new string[]{"],"},StringSplitOptions.RemoveEmptyEntries).Length -1;
				}else
				{
					round = data.Script.Split(new string[]{","},StringSplitOptions.RemoveEmptyEntries).Length -1;
				}
				data.Round = round;
			}else
			{
				data.Round = 1;
			}
			
			// Dictionary.Add throws on a repeated qid, which stops the loop before cleanup.
			MasterData.QuestRData.Add(data.Qid,data);
			
			
		
		}
		Utility.Log("QuestRMaster:"+MasterData.QuestRData.Count);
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
