 /*
  * Downloads the special-quest master table into MasterData.QuestSData, keyed by qid. startFetch
  * attaches an API_Access component with an empty post body and passes fetchSccess and
  * fetchFailure as callbacks. Each row becomes an m_quest. Start and end dates are parsed only for
  * time-limited quests, and the round count is derived from the script text. After all rows are
  * stored, this GameObject is destroyed. A timeout refetches at once, and any other failure opens
  * a window that is given this object and its retry method name.
  */
 using UnityEngine;
using System;
using System.Collections.Generic;



public class QuestS_fetch : MasterFetchBase
{
	
	
	
	
	API_Access apiAccessor;
	Dictionary<string,object> postData;
	
	
	public override void startFetch()
	{
		//----//
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// API通信スタート
		apiAccessor.StartAccess(DefineURL.QuestS_fetch,postData,fetchSccess, fetchFailure);
	}
	
	private void fetchSccess(Dictionary<string, object> ret_data)
	{
		MasterData.QuestSData = new Dictionary<int, m_quest> ();

		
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
			data.LimitedType = System.Convert.ToInt32(json["limited"]);
			
			//特殊クエストの場合、限定用の設定読み込み
			if( (MasterData.SpecialQuestLimitedType)data.LimitedType == MasterData.SpecialQuestLimitedType.TimeLimited)
			{
				DateTime dt;
				// データが存在しない、解析できない場合は、nullを返して常時開放扱い
				if(DateTime.TryParse(Convert.ToString(json["limited_start"]),out dt))
				{
					data.LimitedStart = dt;
				}else
				{
					data.LimitedStart = null;
				}
				
				if(DateTime.TryParse(Convert.ToString(json["limited_end"]),out dt))
				{
					data.LimitedEnd = dt;
				}else
				{
					data.LimitedEnd = null;
				}
			}else
			{
				data.LimitedStart = null;
				data.LimitedEnd = null;
			}
			
			data.FullOpen = System.Convert.ToInt32(json["full_open"]);
			data.Difficulty = System.Convert.ToInt32(json["difficulty"]);		
			// detail_text must still be present as a key, because indexing the row throws on a
			// missing key.
			data.DetailText = Convert.ToString(json["detail_text"]);// 高難易度系のみに存在

			// Round is the number of pieces minus one. "[1,2],[3],[4]" is split on "]," into three
			// pieces, giving 2; "5,6,7" is split on commas, giving 2. A lone "[9]" gives 0, and an
			// empty script gives 1.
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
			
			// A repeated qid makes Dictionary.Add throw, and cleanup is then not reached.
			MasterData.QuestSData.Add(data.Qid,data);
			
			
		
		}
		Utility.Log("QuestSMaster:"+MasterData.QuestSData.Count);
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
