using System;
using System.Collections.Generic;

/// <summary>
/// u_item_chocobo table row.
/// </summary>
public class u_item_chocobo
{
	public u_item_chocobo()
	{
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public u_item_chocobo(Dictionary<string, object> data) : this()
	{
		if (data.ContainsKey("id")) Id = Convert.ToString(data["id"]);
		if (data.ContainsKey("iid")) Iid = Convert.ToInt32(data["iid"]);
		if (data.ContainsKey("num")) Num = Convert.ToInt32(data["num"]);
		if (data.ContainsKey("type")) Type = (Define.eItemType)Convert.ToInt32(data["type"]);
		if (data.ContainsKey("bag_index")) BagIndex = Convert.ToInt32(data["bag_index"]);
	}

	public string Id { get; set; }
	public int Iid { get; set; }
	public int Num { get; set; }
	public Define.eItemType Type { get; set; }
	public int BagIndex { get; set; }

	// メモリア以外は枠を使わない.
	public bool isSlotFree()
	{
		return Type != Define.eItemType.plate;
	}

	// 捨てられるか (memoria cannot be thrown away).
	public bool isDumpEnable()
	{
		return Type != Define.eItemType.plate;
	}
}
