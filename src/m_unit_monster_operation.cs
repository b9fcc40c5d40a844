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
		if (data.ContainsKey("monster_id")) MonsterId = Convert.ToInt32(data["monster_id"]);
		if (data.ContainsKey("in_id")) InId = Convert.ToInt32(data["in_id"]);
		if (data.ContainsKey("in_script")) InScript = Convert.ToString(data["in_script"]);
		if (data.ContainsKey("out_id")) OutId = Convert.ToInt32(data["out_id"]);
		if (data.ContainsKey("out_script")) OutScript = Convert.ToString(data["out_script"]);
		if (data.ContainsKey("lock_script")) LockScript = Convert.ToString(data["lock_script"]);
		if (data.ContainsKey("unlock_script")) UnlockScript = Convert.ToString(data["unlock_script"]);
		if (data.ContainsKey("override_script")) OverrideScript = Convert.ToString(data["override_script"]);
		if (data.ContainsKey("valid_num")) ValidNum = Convert.ToInt32(data["valid_num"]);
		if (data.ContainsKey("continue_lock")) ContinueLock = Convert.ToInt32(data["continue_lock"]);
		if (data.ContainsKey("mission_flag")) MissionFlag = Convert.ToInt32(data["mission_flag"]);
	}

	public int Id { get; set; }
	// The monster whose operation (trigger and action) this row is.
	public int MonsterId { get; set; }
	public int InId { get; set; }
	public string InScript { get; set; }
	public int OutId { get; set; }
	public string OutScript { get; set; }
	public string LockScript { get; set; }
	public string UnlockScript { get; set; }
	public string OverrideScript { get; set; }
	public int ValidNum { get; set; }
	public int ContinueLock { get; set; }
	public int MissionFlag { get; set; }
}
