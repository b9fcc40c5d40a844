using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_monster table row.
/// </summary>
public class m_unit_monster
{
	public m_unit_monster()
	{
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public m_unit_monster(Dictionary<string, object> data) : this()
	{
		if (data.ContainsKey("id")) Id = Convert.ToInt32(data["id"]);
		if (data.ContainsKey("atk")) Atk = Convert.ToInt32(data["atk"]);
		if (data.ContainsKey("hp")) HP = Convert.ToInt32(data["hp"]);
	}

	public int Id { get; set; }
	public int Atk { get; set; }
	public int HP { get; set; }
}
