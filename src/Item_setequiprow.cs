/*
 * Sends a batch of equipment assignments to the server and copies them into the local item table
 * when the reply comes back. Each assignment pairs an item id, an owner character id and a slot
 * number taken from the same index of three lists. When the server reports at least one changed
 * row, the first updated item that has an owner and slot 0 loads its weapon at that owner's place
 * in the first party. Either reply ends by stopping the indicator and destroying the host object.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;

public class Item_setequiprow : API_ActionBase
{
	private API_Access apiAccessor = null;
	private Dictionary<string,object> postData;
	private List<string> itemID;
	private List<string> charID;
	private List<int> slotNo;
	private bool calcFlag;
	
	public void startSet(List<string> item_id, List<string> char_id, List<int> slot_no, bool calc = true)
	{
		itemID = item_id;
		charID = char_id;
		slotNo = slot_no;
		calcFlag = calc;

		postData = new Dictionary<string,object>();
		
		// Each entry is a three-string list of item, character and slot. itemID.Count sets how
		// many entries there are, so charID and slotNo must be at least that long or the indexing
		// throws.
		List<string>[] data = new List<string>[itemID.Count];
		
		for (int i=0; i<itemID.Count; i++)
		{
			data[i] = new List<string>();
			data[i].Add(itemID[i].ToString());
			data[i].Add(charID[i].ToString());
			data[i].Add(slotNo[i].ToString());
		}
		
		postData.Add("dat", data);
		
		apiAccessor = this.gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(
			DefineURL.Item_setequiprow,
			postData,
			this.setSuccess,
			this.setFailure,
			false,
			false
		);
	}
	
	
	private void setSuccess(Dictionary<string,object> ret_data)
	{
		Utility.Log("unit character add success.");
		int rowCount = System.Convert.ToInt32(ret_data["returnData"]);
		if (rowCount > 0)
		{
			for (int i=0; i<itemID.Count; i++)
			{
				u_item data = MenuCommon.UserItem.PossData[ itemID[i] ];
				data.OwnerId = charID[i];
				data.EquipSlot = slotNo[i];
			}
			
			int pos = -1;
			
			for (int i=0; i<itemID.Count; i++)
			{
				u_item data = MenuCommon.UserItem.PossData[ itemID[i] ];
				// Only an item with a non-empty owner and slot 0 triggers a weapon load. The
				// search checks just the first four entries of party 0; for example, an owner
				// stored at chara[2] gives pos 2.
				if (data.OwnerId != string.Empty && data.EquipSlot == 0)
				{
					Utility.Log(MenuCommon.UserUnit.PartyData[0].chara.Count);
					for (int j=0; j<4; j++)
					{		
						string str = MenuCommon.UserUnit.PartyData[0].chara[j];
						Utility.Log(charID[i] + " : " + str);
						if (charID[i] == str)
						{
							pos = j;
							break;
						}
					}
					
					if (pos != -1){
						m_unit_weapon weapon = MasterData.UnitWeaponData[data.Iid];
						MenuCommon.LoadWeapon(pos, weapon);
						// Breaking here means at most one weapon is loaded per reply, even when
						// several items match.
						break;
					}
				}
			}
		}
		
		cleanup();
	}
	
	
	
	private void setFailure(Dictionary<string,object> ret_data)
	{
		Utility.Log("unit character add failure");
		cleanup();
	}
	
	
	private void cleanup()
	{
		endIndicator();
		Destroy(this.gameObject);
	}
}
