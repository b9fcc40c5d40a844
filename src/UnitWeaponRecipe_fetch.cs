/*
 * Downloads the weapon recipe table into MasterData.UnitWeaponRecipeData, keyed by id, with each
 * entry's recipe ids read from numbered keys. A timeout restarts the request at once, and other
 * failures show a retry dialog. Success logs the count and destroys the host object.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UnitWeaponRecipe_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UnitWeaponRecipe_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UnitWeaponRecipeData = new Dictionary<int, m_unit_recipe>();
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> data in resData) {
			m_unit_recipe item = new m_unit_recipe();
			item.Id = System.Convert.ToInt32(data ["id"]);
			// Reading stops at the first missing rid key, so rid0 and rid1 give two ids, and a
			// missing rid0 gives none.
			for(int i=0;data.ContainsKey("rid" + i);i++){
				item.RecipeID.Add(System.Convert.ToInt32(data["rid" + i]));
			}
			MasterData.UnitWeaponRecipeData.Add(item.Id, item);
		}
		Utility.Log("UnitWeaponRecipeData:" + MasterData.UnitWeaponRecipeData.Count);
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
