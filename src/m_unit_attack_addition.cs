using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_attack_addition table row.
/// </summary>
public class m_unit_attack_addition
{
	public m_unit_attack_addition()
	{
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public m_unit_attack_addition(Dictionary<string, object> data) : this()
	{
		if (data.ContainsKey("id")) Id = Convert.ToInt32(data["id"]);
		if (data.ContainsKey("turn")) Turn = Convert.ToInt32(data["turn"]);
		if (data.ContainsKey("type")) Type = Convert.ToInt32(data["type"]);
		if (data.ContainsKey("param0")) Param0 = Convert.ToInt32(data["param0"]);
		if (data.ContainsKey("param1")) Param1 = Convert.ToInt32(data["param1"]);
	}

	public int Id { get; set; }
	public int Turn { get; set; }
	public int Type { get; set; }
	public int Param0 { get; set; }
	public int Param1 { get; set; }
}
