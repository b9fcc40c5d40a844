using System.Collections.Generic;

/// <summary>
/// Sells (returns) the chosen memoria. The reply may carry the new gil and point totals; the
/// memoria leave the possession list, their items are unequipped and the catalogue shows what was
/// gained.
/// </summary>
public class Character_sell : MenuApiAction
{
	private List<string> sellIds;

	public void startSell(List<string> ids)
	{
		sellIds = new List<string>(ids);
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("ids", sellIds);
		send(DefineURL.ServerURL + "character/sell", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeCharacters(sellIds);
		List<MenuCommon.ItemData> got = Item_sell.applySellPoints(ret_data);
		cleanup();
		Menu_ItemListScript.finishSell(got);
	}
}
