using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// m_unit_job_skill_memento_info table row.
/// </summary>
public class m_unit_job_skill_memento_info
{
	public m_unit_job_skill_memento_info()
	{
	}

	public int JobSkillID { get; set; }
	public Define.eMemento Memento { get; set; }
	public string Info { get; set; }

	/// <summary>
	/// Number of rows over every job skill's list.
	/// </summary>
	public static int allInfoDataCount()
	{
		int num = 0;
		if (MasterData.JobSkillMementoInfoData != null)
		{
			foreach (List<m_unit_job_skill_memento_info> list in MasterData.JobSkillMementoInfoData.Values)
			{
				num += list.Count;
			}
		}
		return num;
	}

	/// <summary>
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_job_skill_memento_info` ( ");
		query.Append("`job_skill_id`,`memento`,`info`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}'",
			JobSkillID, (int)Memento, (Info ?? string.Empty).Replace("'", "''"));
		query.Append(" )");
		return query.ToString();
	}
}
