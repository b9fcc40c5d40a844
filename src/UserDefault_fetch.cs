/*
 * Downloads the default user values into MasterData.UserDefaultData, a single m_user_default
 * rather than a keyed table, covering starting rank, currencies, stamina and inventory caps. A
 * timeout restarts the request at once, and other failures show a dialog whose retry fetches
 * again. Success destroys the host object without logging a count.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UserDefault_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UserDefault_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UserDefaultData = new m_user_default();
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		// Each row replaces the whole object, so the last row wins. An empty array leaves the
		// default-constructed instance created just above.
		foreach (Dictionary<string, object> data in resData) {
			// The server keys "fp" and "max_lv" fill FriendPoint and RankMax.
			MasterData.UserDefaultData = new m_user_default(){
				Exp				= System.Convert.ToInt32(data["exp"]),
				Rank			= System.Convert.ToInt32(data["rank"]),
				Gem				= System.Convert.ToInt32(data["gem"]),
				FriendPoint		= System.Convert.ToInt32(data["fp"]),
				Gil				= System.Convert.ToInt32(data["gil"]),
				Stamina			= System.Convert.ToInt32(data["stamina"]),
				RankMax			= System.Convert.ToInt32(data["max_lv"]),
				SearchInterval	= System.Convert.ToInt32(data["search_interval"]),
				StaminaInterval	= System.Convert.ToInt32(data["stamina_interval"]),
				CharacterInventoryCap = System.Convert.ToInt32(data["character_inventory_cap"]),
				ItemInventoryCap = System.Convert.ToInt32(data["item_inventory_cap"]),
			};
		}
		cleanup();
		
	}
	private void fetchFailure(Dictionary<string,object> ret_data){
		if(ret_data.ContainsKey("isTimeout")){
			this.startFetch();
		}else{
			Utility.dispUtilityWindow(
				MenuCommon.WindowType.OK,
				MenuCommon.WindowTextDataDict[48],
				Vector2.zero,
				this.gameObject,
				"retry",
				"リトライ",
				null,
				null,
				"いいえ"
				);
		}
	}
	private void cleanup()
	{
		Destroy(this.gameObject);
	}
	
	
	
	private void retry(){
		Utility.HideUtilityWindow();
		this.startFetch();
	}
	
}
