 /*
  * Downloads the weapon master table into MasterData.UnitWeaponData, keyed by id. startFetch
  * attaches an API_Access component with an empty post body and passes fetchSccess and
  * fetchFailure as callbacks. On success, each row's stats, attributes, growth values and a
  * variable-length run of alchemy elements go into an m_unit_weapon, and then this GameObject is
  * destroyed. A timeout refetches at once, and any other failure opens a window that is given this
  * object and its retry method name.
  */
 using UnityEngine;
using System;
using System.Collections.Generic;



public class UnitWeapon_fetch : MasterFetchBase
{
	
	
	
	
	API_Access apiAccessor;
	Dictionary<string,object> postData;
	
	
	public override void startFetch()
	{
		//----//
		apiAccessor = gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		// API通信スタート
		apiAccessor.StartAccess(DefineURL.UnitWeapon_fetch,postData,fetchSccess, fetchFailure);
	}
	
	private void fetchSccess(Dictionary<string, object> ret_data)
	{
		MasterData.UnitWeaponData = new Dictionary<int, m_unit_weapon> ();

		Dictionary<string, object>[] Response = (Dictionary<string, object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> json in Response)
		{
			m_unit_weapon data = new m_unit_weapon();
			
			data.Id = System.Convert.ToInt32(json["id"]);
			data.DispId = System.Convert.ToInt32(json["disp_id"]);
			data.Name = Convert.ToString(json["name"]);
			data.Gid = System.Convert.ToInt32(json["gid"]);
			data.Rare = System.Convert.ToInt32(json["rare"]);
			data.Kind = System.Convert.ToInt32(json["kind"]);
			data.Hp = System.Convert.ToInt32(json["hp"]);
			data.Str = System.Convert.ToInt32(json["str"]);
			data.Agi = System.Convert.ToInt32(json["agi"]);
			// The response key for this stat is "inte", not "int"; the same holds for up_inte
			// below.
			data.Int = System.Convert.ToInt32(json["inte"]);
			data.Luk = System.Convert.ToInt32(json["luk"]);
			data.Def = System.Convert.ToInt32(json["def"]);
			data.Attr1 = System.Convert.ToInt32(json["attr1"]);
			// Writes the weapon's name to the log whenever attr1 is positive; the stored value is
			// not changed.
			if(data.Attr1 > 0)
			{
				Utility.Log(data.Name);
			}
			data.Attr2 = System.Convert.ToInt32(json["attr2"]);
			data.Attr3 = System.Convert.ToInt32(json["attr3"]);
			data.Attr4 = System.Convert.ToInt32(json["attr4"]);
			data.Attr5 = System.Convert.ToInt32(json["attr5"]);
			data.Attr6 = System.Convert.ToInt32(json["attr6"]);
			data.AttrFly = System.Convert.ToInt32(json["attr_fly"]);
			// The growth values are read as floats, while the base stats above are ints.
			data.UpHp = System.Convert.ToSingle(json["up_hp"]);
			data.UpStr = System.Convert.ToSingle(json["up_str"]);
			data.UpAgi = System.Convert.ToSingle(json["up_agi"]);
			data.UpInt = System.Convert.ToSingle(json["up_inte"]);
			data.UpLuk = System.Convert.ToSingle(json["up_luk"]);
			data.UpDef = System.Convert.ToSingle(json["up_def"]);
			data.LimitLv = System.Convert.ToInt32(json["limit_lv"]);
			data.ExpId = System.Convert.ToInt32(json["exp_id"]);
			data.BaseExp = System.Convert.ToInt32(json["base_exp"]);
			data.Limits = System.Convert.ToInt32(json["limits"]);
			data.ActGrp = System.Convert.ToInt32(json["act_grp"]);
			data.SellPrice = System.Convert.ToInt32(json["sell_price"]);
			// Reads alchemy elements 0, 1, 2 and so on, and stops at the first index where any of
			// the three keys is missing. If index 0 and index 1 are complete but alc_element_lv2
			// is absent, two elements are added and index 3 is never checked. The three lists
			// therefore always grow together.
			for(int i=0;json.ContainsKey ("alc_element_type"+i) && json.ContainsKey ("alc_element_lv"+i) && json.ContainsKey ("alc_element_coefficient"+i) ;i++)
			{
				data.AlchemyElementType.Add (System.Convert.ToInt32(json["alc_element_type"+i]));
				data.AlchemyElementLv.Add (System.Convert.ToInt32(json["alc_element_lv"+i]));
				data.AlchemyElementCoefficient.Add (System.Convert.ToSingle(json["alc_element_coefficient"+i]));
			}
			
			// Dictionary.Add throws on a repeated id, which stops the loop before cleanup.
			MasterData.UnitWeaponData.Add(data.Id,data);
			
			
		
		}
		Utility.Log("UnitWeaponData:"+MasterData.UnitWeaponData.Count);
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
