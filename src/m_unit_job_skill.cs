using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_job_skill table row.
/// </summary>
public class m_unit_job_skill
{
	public m_unit_job_skill()
	{
	}

	public int Id { get; set; }
	public int SkillKind { get; set; }
	public string Name { get; set; }
	public int SkillLv { get; set; }
	public int Param0 { get; set; }
	public int Param3 { get; set; }
	public int Param1 { get; set; }
	public int Param4 { get; set; }
	public int Param5 { get; set; }
	public int Param6 { get; set; }
	public int LimitBreak { get; set; }
	public int Param2 { get; set; }
	public string Info { get; set; }

	/// <summary>
	/// The row of the same skill kind at the level; null when there is none (e.g. above the max).
	/// </summary>
	public static m_unit_job_skill getJobSkillFromKind(int kind, int lv)
	{
		if (MasterData.UnitJobSkillData == null)
		{
			return null;
		}
		foreach (m_unit_job_skill skill in MasterData.UnitJobSkillData.Values)
		{
			if (skill.SkillKind == kind && skill.SkillLv == lv)
			{
				return skill;
			}
		}
		return null;
	}

	// 同じ種類のスキルか.
	public static bool isSameKind(int skill_id_a, int skill_id_b)
	{
		if (MasterData.UnitJobSkillData == null
			|| !MasterData.UnitJobSkillData.ContainsKey(skill_id_a)
			|| !MasterData.UnitJobSkillData.ContainsKey(skill_id_b))
		{
			return false;
		}
		return MasterData.UnitJobSkillData[skill_id_a].SkillKind == MasterData.UnitJobSkillData[skill_id_b].SkillKind;
	}

	/// <summary>
	/// Info of every level of this skill kind, lowest level first (one page each).
	/// </summary>
	public List<string> getAllSkillText()
	{
		List<m_unit_job_skill> skills = new List<m_unit_job_skill>();
		if (MasterData.UnitJobSkillData != null)
		{
			foreach (m_unit_job_skill skill in MasterData.UnitJobSkillData.Values)
			{
				if (skill.SkillKind == SkillKind)
				{
					skills.Add(skill);
				}
			}
		}
		if (skills.Count == 0)
		{
			skills.Add(this);
		}
		skills.Sort((a, b) => a.SkillLv.CompareTo(b.SkillLv));
		List<string> ret = new List<string>();
		foreach (m_unit_job_skill skill in skills)
		{
			ret.Add(skill.Info);
		}
		return ret;
	}

	// スキル名 + レベル.
	public string getSkillSetName()
	{
		return string.Format("{0} Lv{1}", Name, SkillLv);
	}

	/// <summary>
	/// Sprite name of the skill's icon; the skill kind picks it.
	/// </summary>
	public string getSkillIcon(int cid, int rare)
	{
		return string.Format("Menu_JobSkill_{0:D3}", SkillKind);
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_job_skill", "`id`,`skill_kind`,`name`,`skill_lv`,`param0`,`param3`,`param1`,`param4`,`param5`,`param6`,`limit_break`,`param2`,`info`",
			Id, SkillKind, Name, SkillLv, Param0, Param3, Param1, Param4, Param5, Param6, LimitBreak,
			Param2, Info);
	}
}
