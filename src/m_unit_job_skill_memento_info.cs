using System;
using System.Collections.Generic;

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
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_job_skill_memento_info", "`job_skill_id`,`memento`,`info`",
			JobSkillID, (int)Memento, Info);
	}
}
