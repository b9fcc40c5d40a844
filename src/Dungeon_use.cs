using System;
using System.Collections.Generic;

/// <summary>
/// Uses a bag item. The reply's heal (hp), break gauge and remedy flag go to the battle through
/// evItemUse; a chocobo item with a field effect then acts on the map (ChocoboMap.ItemUse).
/// </summary>
public class Dungeon_use : ChocoboApiBase
{
	// hp, break gauge, remedy (1 clears the party's debuffs)
	public static event Action<int, float, int> evItemUse;

	private ChocoboUI chocoboUI;
	private int kind = -1;
	private int iid = -1;
	private bool isBattle;

	public void start(ChocoboUI ui, string item_id, int num, bool is_battle)
	{
		chocoboUI = ui;
		isBattle = is_battle;
		if (ChocoboCommon.ItemData.ContainsKey(item_id))
		{
			kind = (int)ChocoboCommon.ItemData[item_id].Type;
			iid = ChocoboCommon.ItemData[item_id].Iid;
		}
		postData.Add("item_id", item_id);
		postData.Add("num", num);
		if (!isBattle && kind == (int)Define.eItemType.ChocoboItem)
		{
			// Counted in the sub save first, so a use the server took is replayed on resume.
			ChocoboMap.GetInstance().ItemUseSave(kind, iid, true);
		}
		request("chocobo/use");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		if (evItemUse != null && (ret_data.ContainsKey("hp") || ret_data.ContainsKey("gauge") || ret_data.ContainsKey("remedy")))
		{
			float gauge = ret_data.ContainsKey("gauge") ? Convert.ToSingle(ret_data["gauge"]) : 0.0f;
			evItemUse(getInt(ret_data, "hp"), gauge, getInt(ret_data, "remedy"));
		}
		chocoboUI.closeItemDetail();
		refreshBag(chocoboUI);
		if (!chocoboUI.checkUI(ChocoboUI.UIType.ItemBox))
		{
			// Used from the shortcut bar: the map takes taps again.
			ChocoboMap.GetInstance().MapBtnEnable();
			chocoboUI.setStickyPress(false);
		}
		if (!isBattle && kind == (int)Define.eItemType.ChocoboItem)
		{
			ChocoboMap.GetInstance().ItemUse(kind, iid);
		}
	}

	protected override void onFailure(Dictionary<string, object> ret_data)
	{
		chocoboUI.removeUI(ChocoboUI.UIType.AllUIMask);
	}
}
