/*
 * Downloads the character master table and rebuilds MasterData.UnitCharacterData, with one
 * m_unit_character per row keyed by id, logging each name and id as it goes. Base stats are read
 * as ints, and growth and multiplier values as floats. A timeout restarts the request at once, and
 * any other failure shows a retry dialog. Success destroys the host object.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class UnitCharacter_fetch : MasterFetchBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	public override void startFetch()
	{
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		postData = new Dictionary<string,object>();
		apiAccessor.StartAccess(
			DefineURL.UnitCharacter_fetch,
			postData,
			this.fetchSccess,
			this.fetchFailure,
			isStartIndicator : false,
			isEnableAlwaysPush : false
		);
	}
	
	private void fetchSccess(Dictionary<string,object> ret_data){
		MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
		Dictionary<string, object>[] resData = (Dictionary<string,object>[])ret_data["returnData"];
		foreach (Dictionary<string, object> data in resData) {
			m_unit_character item = new m_unit_character();
			item.Id = System.Convert.ToInt32(data ["id"]);
			item.DispId = System.Convert.ToInt32(data ["disp_id"]);
			item.Name = System.Convert.ToString(data ["name"]);
			item.Cid = System.Convert.ToInt32(data ["cid"]);
			item.Gid = System.Convert.ToInt32(data ["gid"]);
			item.Rare = System.Convert.ToInt32(data ["rare"]);
			item.Hp = System.Convert.ToInt32(data ["hp"]);
			item.Str = System.Convert.ToInt32(data ["str"]);
			item.Agi = System.Convert.ToInt32(data ["agi"]);
			// "inte" feeds Int here, while "up_int" feeds UpInt.
			item.Int = System.Convert.ToInt32(data ["inte"]);
			item.Luk = System.Convert.ToInt32(data ["luk"]);
			item.UpHp = System.Convert.ToSingle(data ["up_hp"]);
			item.UpStr = System.Convert.ToSingle(data ["up_str"]);
			item.UpAgi = System.Convert.ToSingle(data ["up_agi"]);
			item.UpInt = System.Convert.ToSingle(data ["up_int"]);
			item.UpLuk = System.Convert.ToSingle(data ["up_luk"]);
			item.MergeLv = System.Convert.ToInt32(data ["merge_lv"]);
			item.LimitLv = System.Convert.ToInt32(data ["limit_lv"]);
			item.ExpId = System.Convert.ToInt32(data ["exp_id"]);
			item.StrMul = System.Convert.ToSingle(data ["str_mul"]);
			item.IntMul = System.Convert.ToSingle(data ["int_mul"]);
			item.BaseExp = System.Convert.ToInt32(data ["base_exp"]);
			item.IntAttackMul = System.Convert.ToSingle(data ["int_attack_mul"]);
			item.IntRecoveryMul = System.Convert.ToSingle(data ["int_recovery_mul"]);
			item.IntSummonMul = System.Convert.ToSingle(data ["int_summon_mul"]);
			item.SellPrice = System.Convert.ToInt32(data ["sell_price"]);
			item.StrWeapon.Clear();
			// Convert.ToString gives an empty string for a null field, and the IsNullOrEmpty check
			// turns that into an empty list. "4,7" gives [4,7], while "4,,7" throws on its empty
			// middle piece.
			string str_weapon = System.Convert.ToString(data ["str_weapon"]);
			if(!string.IsNullOrEmpty(str_weapon))
			{
				string[] weapons = str_weapon.Split(',');
				foreach(string weapon in weapons)
				{
					item.StrWeapon.Add(System.Convert.ToInt32(weapon));
				}
			}
			item.StrEquip.Clear();
			// The same parsing applies to the equipment list: empty gives no entries, and each
			// comma-separated piece must be an integer.
			string str_equip = System.Convert.ToString(data ["str_equip"]);
			if(!string.IsNullOrEmpty(str_equip))
			{
				string[] equips = str_equip.Split(',');
				foreach(string equip in equips)
				{
					item.StrEquip.Add(System.Convert.ToInt32(equip));
				}
			}
			
			// A repeated id makes Add throw, leaving earlier rows in the table.
			MasterData.UnitCharacterData.Add(item.Id, item);
			Utility.Log("character : " + item.Name + " : " + item.Id);
		}
		Utility.Log("UnitCharacterData:" + MasterData.UnitCharacterData.Count);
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
