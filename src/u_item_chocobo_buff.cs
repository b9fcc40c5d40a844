using System;
using System.Collections.Generic;

/// <summary>
/// u_item_chocobo_buff table row.
/// </summary>
public class u_item_chocobo_buff
{
	public u_item_chocobo_buff()
	{
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public u_item_chocobo_buff(Dictionary<string, object> data) : this()
	{
		if (data.ContainsKey("iid")) Iid = Convert.ToInt32(data["iid"]);
		if (data.ContainsKey("num")) Num = Convert.ToInt32(data["num"]);
		if (data.ContainsKey("param")) Param = Convert.ToInt32(data["param"]);
	}

	public int Iid { get; set; }
	public int Num { get; set; }
	public int Param { get; set; }


	public int getParam()
	{
		return Param;
	}
}
