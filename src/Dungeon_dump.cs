using System.Collections.Generic;

/// <summary>
/// Throws a bag item away (an equipped one leaves its slot), then refreshes the bag screen.
/// </summary>
public class Dungeon_dump : ChocoboApiBase
{
	private ChocoboUI chocoboUI;

	public void start(ChocoboUI ui, string item_id)
	{
		chocoboUI = ui;
		postData.Add("item_id", item_id);
		request("chocobo/dump");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		ChocoboCommon.chocoboStatusUpdate(ChocoboCommon.EChocoUpdateState.abilityUpdate);
		chocoboUI.closeItemDetail();
		refreshBag(chocoboUI);
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		chocoboUI.removeUI(ChocoboUI.UIType.AllUIMask);
	}
}
