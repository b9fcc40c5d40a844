using System.Collections.Generic;

/// <summary>
/// Equips one item to slot slot_no of memoria owner_id, or unequips it when owner_id is empty.
/// close_detail closes the item detail window afterwards and update_list rebuilds the catalogue.
/// </summary>
public class Item_setequip : MenuApiAction
{
	private string itemId;
	private string ownerId;
	private int slotNo;
	private bool closeDetail;
	private bool updateList;

	public void startSet(string item_id, string owner_id, int slot_no, bool close_detail, bool update_list)
	{
		itemId = item_id;
		ownerId = owner_id ?? string.Empty;
		slotNo = slot_no;
		closeDetail = close_detail;
		updateList = update_list;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("id", itemId);
		post.Add("chara_id", ownerId);
		post.Add("slot", slotNo);
		send(DefineURL.ServerURL + "item/set_equip", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		if (MenuCommon.UserItem.PossData.ContainsKey(itemId))
		{
			u_item item = MenuCommon.UserItem.PossData[itemId];
			item.OwnerId = ownerId;
			item.EquipSlot = string.IsNullOrEmpty(ownerId) ? 0 : slotNo;
		}
		// Each party keeps its members' slot items: the item leaves the slot it held and, when
		// equipped, takes its owner's slot in every party the owner is in.
		foreach (u_user_party party in MenuCommon.UserUnit.PartyData.Values)
		{
			for (int i = 0; i < party.chara.Count && i < party.equip.Count; i++)
			{
				List<string> slots = party.equip[i];
				for (int j = 0; j < slots.Count; j++)
				{
					if (slots[j] == itemId)
					{
						slots[j] = string.Empty;
					}
				}
				if (!string.IsNullOrEmpty(ownerId) && party.chara[i] == ownerId && slotNo < slots.Count)
				{
					slots[slotNo] = itemId;
				}
			}
		}
		cleanup();
		if (closeDetail)
		{
			MainMenuScript.closeItemDetailWindow();
		}
		if (updateList && Menu_ItemListScript.MenuItemListScriptObject != null)
		{
			Menu_ItemListScript.updateItemList();
		}
	}
}
