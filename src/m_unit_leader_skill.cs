using System;
using System.Text;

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
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_leader_skill` ( ");
		query.Append("`id`,`in_param`,`name`,`skill_lv`,`in_num`,`out_param`,`weapon`,`out_type`,`out_exp_id`,`up_limit`,`info`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}'",
			Id, InParam, (Name ?? string.Empty).Replace("'", "''"), SkillLv, InNum, OutParam, Weapon, OutType, OutExpId, UpLimit, (Info ?? string.Empty).Replace("'", "''"));
		query.Append(" )");
		return query.ToString();
	}
}
