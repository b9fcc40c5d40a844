 /*
  * Downloads the character slot master table into MasterData.UnitCharacterSlotData, keyed by id.
  * startFetch attaches an API_Access component with an empty post body and passes fetchSccess and
  * fetchFailure as callbacks. On success, each row's default weapon and four type/id slot pairs
  * are converted to ints, and then this GameObject is destroyed. A timeout restarts the fetch
  * without asking the user; any other failure opens a window that is given this object and its
  * retry method name.
  */
 using UnityEngine;
using System.Collections.Generic;



public class UnitCharacterSlot_fetch : MasterFetchBase
{
	
	
	
	
	API_Access apiAccessor;
	Dictionary<string,object> postData;
	
	
	public override void startFetch()
	{
		//----//
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// API通信スタート
		apiAccessor.StartAccess(DefineURL.UnitCharacterSlot_fetch,postData,fetchSccess, fetchFailure);
	}
	
	private void fetchSccess(Dictionary<string, object> ret_data)
	{
		MasterData.UnitCharacterSlotData = new Dictionary<int, m_unit_character_slot> ();

		// returnData must be an array of row dictionaries, and every listed key must exist, or the
		// indexer throws.
		Dictionary<string, object>[] Response = (Dictionary<string, object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> json in Response)
		{
			m_unit_character_slot data = new m_unit_character_slot();
			
			// Convert.ToInt32 returns 0 for a null value, so empty columns become 0 rather than
			// failing.
			data.Id = System.Convert.ToInt32(json["id"]);
			data.DefWeapon = System.Convert.ToInt32(json["def_weapon"]);
			data.Slot1Type = System.Convert.ToInt32(json["slot1_type"]);
			data.Slot1Id = System.Convert.ToInt32(json["slot1_id"]);
			data.Slot2Type = System.Convert.ToInt32(json["slot2_type"]);
			data.Slot2Id = System.Convert.ToInt32(json["slot2_id"]);
			data.Slot3Type = System.Convert.ToInt32(json["slot3_type"]);
			data.Slot3Id = System.Convert.ToInt32(json["slot3_id"]);
			data.Slot4Type = System.Convert.ToInt32(json["slot4_type"]);
			data.Slot4Id = System.Convert.ToInt32(json["slot4_id"]);
			
			// The table is replaced as a whole; a duplicate id makes Add throw before cleanup
			// runs.
			MasterData.UnitCharacterSlotData.Add(data.Id,data);
			
			
		
		}
		Utility.Log("UnitCharacterSlotData:"+MasterData.UnitCharacterSlotData.Count);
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
