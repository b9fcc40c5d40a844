using System;

/// <summary>
/// m_unit_leader_skill_replace_text table row.
/// </summary>
public class m_unit_leader_skill_replace_text
{
	public m_unit_leader_skill_replace_text()
	{
	}

	public int Min { get; set; }
	public int Max { get; set; }
	public string Text { get; set; }

	public InsertQuery genInsertQuery_Leader(int no)
	{
		return genInsertQuery("m_unit_leader_skill_replace_text", no);
	}

	public InsertQuery genInsertQuery_Premium(int no)
	{
		return genInsertQuery("m_unit_premium_skill_replace_text", no);
	}

	// インサートクエリを作る (no: row number, the list has no id of its own)
	InsertQuery genInsertQuery(string table, int no)
	{
		return new InsertQuery(table, "`no`,`min`,`max`,`text`", no, Min, Max, Text);
	}
}
