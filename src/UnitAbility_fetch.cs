/*
 * Downloads the ability master table and rebuilds MasterData.UnitAbilityData from it, with one
 * m_unit_ability per returned row, keyed by id. A timeout starts the request again at once. Any
 * other failure shows a dialog whose retry does the same. Success logs the row count and destroys
 * the host object. The dictionary is replaced before parsing starts, so a row that fails to
 * convert leaves it only partly filled.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UnitAbility_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UnitAbility_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UnitAbilityData = new Dictionary<int, m_unit_ability>();
		// Every row must carry all the keys read below except the alchemy ones; a missing key
		// makes the indexer throw.
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> data in resData) {
			m_unit_ability item = new m_unit_ability();
			item.Id = System.Convert.ToInt32(data ["id"]);
			item.DispId = System.Convert.ToInt32(data ["disp_id"]);
			item.Name = System.Convert.ToString(data ["name"]);
			item.ActName = System.Convert.ToString(data ["actName"]);
			item.Rare = System.Convert.ToInt32(data ["rare"]);
			item.AttackType = System.Convert.ToInt32(data ["attack_type"]);
			item.Kind = System.Convert.ToInt32(data ["kind"]);
			item.EffectKind = System.Convert.ToInt32(data ["effect_kind"]);
			item.EffectParam0 = System.Convert.ToSingle(data ["effect_param0"]);
			item.EffectParam1 = System.Convert.ToSingle(data ["effect_param1"]);
			item.EffectParam2 = System.Convert.ToSingle(data ["effect_param2"]);
			item.EffectParam3 = System.Convert.ToSingle(data ["effect_param3"]);
			item.EffectRate = System.Convert.ToInt32(data ["effect_rate"]);
			item.Attr1 = System.Convert.ToInt32(data ["attr1"]);
			item.Attr2 = System.Convert.ToInt32(data ["attr2"]);
			item.Attr3 = System.Convert.ToInt32(data ["attr3"]);
			item.Attr4 = System.Convert.ToInt32(data ["attr4"]);
			item.Attr5 = System.Convert.ToInt32(data ["attr5"]);
			item.Attr6 = System.Convert.ToInt32(data ["attr6"]);
			item.AttrFly = System.Convert.ToInt32(data ["attr_fly"]);
			item.EffectGrp = System.Convert.ToInt32(data ["effect_grp"]);
			item.InvocCount = System.Convert.ToInt32(data ["invoc_count"]);
			item.Info = System.Convert.ToString(data ["info"]);
			item.ShortInfo = System.Convert.ToString(data ["short_info"]);
			item.BaseExp = System.Convert.ToInt32(data ["base_exp"]);
			item.LimitLv = System.Convert.ToInt32(data ["limit_lv"]);
			item.ExpId = System.Convert.ToInt32(data ["exp_id"]);
			item.ShortPerLevel = System.Convert.ToInt32(data ["short_per_level"]);
			item.SellPrice = System.Convert.ToInt32(data ["sell_price"]);
			// EquipJob is filled by splitting equip_job on commas; "3" gives [3] and "1,2" gives
			// [1,2], and a non-numeric or empty piece throws.
			string[] attackTypes = System.Convert.ToString(data["equip_job"]).Split(',');
			foreach(string attackType in attackTypes)
			{
				item.EquipJob.Add(System.Convert.ToInt32(attackType));
			}
			// Alchemy entries are read for i = 0, 1, 2 and onward while all three keys for that
			// index exist. A row with keys for 0 and 1 but not 2 gives two entries, and a gap at 1
			// hides any later index.
			for(int i=0;(data.ContainsKey("alc_element_type" + i)
			              && data.ContainsKey("alc_element_lv" + i)
			              && data.ContainsKey("alc_element_coefficient" + i)
			              );i++){
				item.AlchemyElementType.Add(System.Convert.ToInt32(data["alc_element_type" + i]));
				item.AlchemyElementLv.Add(System.Convert.ToInt32(data["alc_element_lv" + i]));
				item.AlchemyElementCoefficient.Add(System.Convert.ToSingle(data["alc_element_coefficient" + i]));
			}
			item.Hp = System.Convert.ToInt32(data ["hp"]);
			item.HpRate = System.Convert.ToInt32(data ["hp_rate"]);
			item.Str = System.Convert.ToInt32(data ["str"]);
			item.StrRate = System.Convert.ToInt32(data ["str_rate"]);
			item.Agi = System.Convert.ToInt32(data ["agi"]);
			item.AgiRate = System.Convert.ToInt32(data ["agi_rate"]);
			// The server key "inte" fills Int.
			item.Int = System.Convert.ToInt32(data ["inte"]);
			item.IntRate = System.Convert.ToInt32(data ["inte_rate"]);
			item.Luk = System.Convert.ToInt32(data ["luk"]);
			item.LukRate = System.Convert.ToInt32(data ["luk_rate"]);
			item.Def = System.Convert.ToInt32(data ["def"]);
			// A repeated id makes Add throw, which stops the parse at that row.
			MasterData.UnitAbilityData.Add(item.Id, item);
		}
		Utility.Log("UnitAbilityData:" + MasterData.UnitAbilityData.Count);
		cleanup();
		
	}
	private void fetchFailure(Dictionary<string,object> ret_data){
		// A failure reply that carries an isTimeout key restarts without asking the user; only
		// other failures reach the dialog.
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
	
	
	
	/// <summary>
	/// The dialog is hidden first so that the fresh request starts without the old window on
	/// screen.
	/// </summary>
	private void retry(){
		Utility.HideUtilityWindow();
		this.startFetch();
	}
	
}
