using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_monster_operation table row.
/// </summary>
public class m_unit_monster_operation
{
	public m_unit_monster_operation()
	{
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public m_unit_monster_operation(Dictionary<string, object> data) : this()
	{
		if (data.ContainsKey("id")) Id = Convert.ToInt32(data["id"]);
	}

	public int Id { get; set; }
}
