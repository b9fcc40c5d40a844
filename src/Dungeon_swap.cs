/*
 * Asks the server to move a bag item to another cell; on success the item box finishes its swap,
 * and on failure the UI's full mask is removed instead.
 */
using System.Collections.Generic;

/// <summary>
/// Moves a bag item to another bag cell.
/// </summary>
public class Dungeon_swap : ChocoboApiBase
{
	private ChocoboUI chocoboUI;

	public void start(ChocoboUI ui, string item_id, int bag_index)
	{
		chocoboUI = ui;
		postData.Add("item_id", item_id);
		postData.Add("bag_index", bag_index);
		request("chocobo/swap");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		chocoboUI.itemBox.finishSwap();
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		chocoboUI.removeUI(ChocoboUI.UIType.AllUIMask);
	}
}
