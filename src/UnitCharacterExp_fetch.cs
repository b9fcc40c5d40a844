/*
 * Downloads the character experience table and rebuilds MasterData.UnitCharacterExpData, keyed by
 * id, reading each row's total and curve coefficients as floats. A timeout restarts the request at
 * once. Other failures show a dialog whose "retry" name matches the retry method, which hides the
 * dialog and fetches again. Success logs the count and destroys the host object.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UnitCharacterExp_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UnitCharacterExp_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UnitCharacterExpData = new Dictionary<int, m_unit_character_exp>();
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> data in resData) {
			m_unit_character_exp item = new m_unit_character_exp();
			item.Id = System.Convert.ToInt32(data ["id"]);
			item.TotalCoefficient = System.Convert.ToSingle(data ["total_coefficient"]);
			item.CurveCoefficient = System.Convert.ToSingle(data ["curve_coefficient"]);
			// A repeated id makes Add throw, leaving the table with only the rows read before it.
			MasterData.UnitCharacterExpData.Add(item.Id, item);
		}
		Utility.Log("UnitCharacterExpData:" + MasterData.UnitCharacterExpData.Count);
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
