using System.Collections.Generic;

/// <summary>
/// Sells the chosen items. The reply may carry the new gil and point totals; the items leave the
/// possession list and the catalogue shows what was gained.
/// </summary>
public class Item_sell : MenuApiAction
{
	private List<string> sellIds;

	/// <summary>type is sent as is (0 = items of the catalogue).</summary>
	public void startSell(List<string> ids, int type)
	{
		sellIds = new List<string>(ids);
		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("ids", sellIds);
		post.Add("type", type);
		send(DefineURL.ServerURL + "item/sell", post);
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		removeItems(sellIds);
		List<MenuCommon.ItemData> got = applySellPoints(ret_data);
		cleanup();
		Menu_ItemListScript.finishSell(got);
	}

	/// <summary>
	/// Gil and points of a sale: the totals of the reply ("gil", "mog_point") when present, else
	/// the prices the catalogue added up. Returns what was gained, gil first.
	/// </summary>
	public static List<MenuCommon.ItemData> applySellPoints(Dictionary<string, object> ret_data)
	{
		int gil = readInt(ret_data, "gil", MenuCommon.UserPoint.Gil + Menu_PartyScript.SellPrice);
		int point = readInt(ret_data, "mog_point", MenuCommon.UserPoint.MogPoint + Menu_PartyScript.SellPoint);
		List<MenuCommon.ItemData> got = new List<MenuCommon.ItemData>();
		if (gil > MenuCommon.UserPoint.Gil)
		{
			got.Add(new MenuCommon.ItemData(Define.eItemType.gil, 0, gil - MenuCommon.UserPoint.Gil));
		}
		if (point > MenuCommon.UserPoint.MogPoint)
		{
			got.Add(new MenuCommon.ItemData(Define.eItemType.mogPoint, 0, point - MenuCommon.UserPoint.MogPoint));
		}
		MenuCommon.UserPoint.Gil = gil;
		MenuCommon.UserPoint.MogPoint = point;
		return got;
	}
}
