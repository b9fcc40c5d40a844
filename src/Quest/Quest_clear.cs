using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエストクリアの返事のうち、ドロップの読み取り (エンドレスも使う)
/// </summary>
public class Quest_clear : API_ActionBase
{
	// 館のクエストのクリアか
	public static bool isYakata;

	/// <summary>
	/// 返事の drop_item (drop_item_type / drop_item_id / drop_item_num) を QuestResData.dropData.dropItem に足す
	/// </summary>
	public static void SetDropItem(Dictionary<string, object> returnData)
	{
		if (returnData == null || !returnData.ContainsKey("drop_item")) return;
		if (QuestResData.dropData == null) QuestResData.InitializeWork();
		Dictionary<string, object>[] items = returnData["drop_item"] as Dictionary<string, object>[];
		if (items == null) return;
		foreach (Dictionary<string, object> d in items)
		{
			QuestResData.DropItem item = new QuestResData.DropItem();
			item.type = Convert.ToInt32(d["drop_item_type"]);
			item.id = Convert.ToInt32(d["drop_item_id"]);
			item.num = d.ContainsKey("drop_item_num") ? Convert.ToInt32(d["drop_item_num"]) : 1;
			item.name = d.ContainsKey("name") ? d["name"].ToString() : string.Empty;
			item.uniqueId = d.ContainsKey("unique_id") ? d["unique_id"].ToString() : string.Empty;
			QuestResData.dropData.dropItem.Add(item);
		}
	}
}
