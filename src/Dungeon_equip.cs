using System.Collections.Generic;

/// <summary>
/// Puts a bag item into a party member's slot (an empty id clears the slot), then refreshes the
/// party's battle status and the bag screen.
/// </summary>
public class Dungeon_equip : ChocoboApiBase
{
	private ChocoboUI chocoboUI;
	private string itemId;
	private int memberIndex;
	private int slotIndex;

	public void start(ChocoboUI ui, string item_id, int member_index, int slot_index)
	{
		chocoboUI = ui;
		itemId = item_id;
		memberIndex = member_index;
		slotIndex = slot_index;
		postData.Add("item_id", item_id);
		postData.Add("memoria_index", member_index);
		postData.Add("slot", slot_index);
		request("chocobo/equip");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		ChocoboCommon.chocoboStatusUpdate(ChocoboCommon.EChocoUpdateState.abilityUpdate);
		if (!string.IsNullOrEmpty(itemId))
		{
			ChocoboCommon.chocoboAbilityEquipBase(memberIndex, slotIndex, itemId);
		}
		refreshBag(chocoboUI);
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		chocoboUI.removeUI(ChocoboUI.UIType.AllUIMask);
	}
}
