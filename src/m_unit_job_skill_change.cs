using System;
using System.Collections.Generic;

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
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_job_skill_change", "`id`,`base_skill_id`,`change_abi_id`,`change_skill_id`",
			Id, BaseSkillId, ChangeAbiId, ChangeSkillId);
	}
}
