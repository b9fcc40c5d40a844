/*
 * Downloads the character recipe table and rebuilds MasterData.UnitCharacterRecipeData as
 * m_unit_recipe entries keyed by id. A timeout restarts the request at once, and other failures
 * wait behind a retry dialog. Success logs the count and destroys the host object.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UnitCharacterRecipe_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UnitCharacterRecipe_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UnitCharacterRecipeData = new Dictionary<int, m_unit_recipe>();
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> data in resData) {
			m_unit_recipe item = new m_unit_recipe();
			item.Id = System.Convert.ToInt32(data ["id"]);
			// Recipe ids come from rid0, rid1 and onward, stopping at the first missing key. A row
			// with rid0 and rid2 but no rid1 yields only one id, and a row without rid0 yields
			// none.
			for(int i=0;data.ContainsKey("rid" + i);i++){
				item.RecipeID.Add(System.Convert.ToInt32(data["rid" + i]));
			}
			MasterData.UnitCharacterRecipeData.Add(item.Id, item);
		}
		Utility.Log("UnitCharacterRecipeData:" + MasterData.UnitCharacterRecipeData.Count);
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
