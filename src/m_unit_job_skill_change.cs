using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// m_unit_job_skill_change table row.
/// </summary>
public class m_unit_job_skill_change
{
	public m_unit_job_skill_change()
	{
	}

	public int Id { get; set; }
	public int BaseSkillId { get; set; }
	public int ChangeAbiId { get; set; }
	public int ChangeSkillId { get; set; }

	/// <summary>
	/// Every change row of the base skill, in table order.
	/// </summary>
	public static List<m_unit_job_skill_change> getJobSkillChange(int base_skill_id)
	{
		List<m_unit_job_skill_change> ret = new List<m_unit_job_skill_change>();
		if (MasterData.UnitJobSkillChangeData != null)
		{
			foreach (m_unit_job_skill_change change in MasterData.UnitJobSkillChangeData.Values)
			{
				if (change.BaseSkillId == base_skill_id)
				{
					ret.Add(change);
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_job_skill_change` ( ");
		query.Append("`id`,`base_skill_id`,`change_abi_id`,`change_skill_id`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}'",
			Id, BaseSkillId, ChangeAbiId, ChangeSkillId);
		query.Append(" )");
		return query.ToString();
	}
}
