using System;

/// <summary>
/// m_unit_leader_skill table row.
/// </summary>
public class m_unit_leader_skill
{
	public m_unit_leader_skill()
	{
	}

	public int Id { get; set; }
	public int InParam { get; set; }
	public string Name { get; set; }
	public int SkillLv { get; set; }
	public int InNum { get; set; }
	public int OutParam { get; set; }
	public int Weapon { get; set; }
	public int OutType { get; set; }
	public int OutExpId { get; set; }
	public int UpLimit { get; set; }
	public string Info { get; set; }

	/// <summary>
	/// Info with "{0}" filled by the replace text whose Min..Max range holds the effect value
	/// (OutParam). The chocobo's own leader skill is shown without the replacement.
	/// </summary>
	public string getInfoText(bool is_chocobo)
	{
		string info = Info ?? string.Empty;
		if (is_chocobo || info.IndexOf("{0}") < 0 || MasterData.UnitLeaderSkillReplaceTextData == null)
		{
			return info;
		}
		foreach (m_unit_leader_skill_replace_text text in MasterData.UnitLeaderSkillReplaceTextData)
		{
			if (text.Min <= OutParam && OutParam <= text.Max)
			{
				return info.Replace("{0}", text.Text);
			}
		}
		return info;
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_leader_skill", "`id`,`in_param`,`name`,`skill_lv`,`in_num`,`out_param`,`weapon`,`out_type`,`out_exp_id`,`up_limit`,`info`",
			Id, InParam, Name, SkillLv, InNum, OutParam, Weapon, OutType, OutExpId, UpLimit, Info);
	}
}
