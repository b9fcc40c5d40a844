/*
 * Downloads the material master table and rebuilds MasterData.UnitMaterialData, keyed by id,
 * reading each row's display id, name, rarity, base experience, sell price and info text. A
 * timeout restarts the request at once. Other failures show a dialog whose "retry" name matches
 * the retry method, which hides the dialog and fetches again. Success logs the count and destroys
 * the host object.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UnitMaterial_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UnitMaterial_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UnitMaterialData = new Dictionary<int, m_unit_material>();
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> data in resData) {
			m_unit_material item = new m_unit_material();
			item.Id = System.Convert.ToInt32(data ["id"]);
			item.DispId = System.Convert.ToInt32(data ["disp_id"]);
			item.Name = System.Convert.ToString(data ["name"]);
			item.Rare = System.Convert.ToInt32(data ["rare"]);
			item.BaseExp = System.Convert.ToInt32(data ["base_exp"]);
			item.SellPrice = System.Convert.ToInt32(data ["sell_price"]);
			item.Info = System.Convert.ToString(data ["info"]);
			// A repeated id makes Add throw, stopping the parse with only the earlier rows stored.
			MasterData.UnitMaterialData.Add(item.Id, item);
		}
		Utility.Log("UnitMaterialData:" + MasterData.UnitMaterialData.Count);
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
