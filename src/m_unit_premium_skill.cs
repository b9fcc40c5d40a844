using System;
using System.Text;

/// <summary>
/// m_unit_premium_skill table row.
/// </summary>
public class m_unit_premium_skill
{
	public m_unit_premium_skill()
	{
	}

	public int Id { get; set; }
	public int[] Memento { get; set; }
	public string Name { get; set; }
	public int Rate { get; set; }
	public int SkillId { get; set; }
	public int Cid { get; set; }
	public int GaugeMax { get; set; }
	public int[] Param0 { get; set; }
	public int[] Param1 { get; set; }
	public int DamageArea { get; set; }
	public int[] Attr { get; set; }
	public float[] StrRate { get; set; }
	public float[] AgiRate { get; set; }
	public float[] LukRate { get; set; }
	public int AttrFly { get; set; }
	public string Text { get; set; }
	public int Param2 { get; set; }
	public int DamageLimit { get; set; }
	public int DamageType { get; set; }
	public float[] IntRate { get; set; }
	public int[] DamageNum { get; set; }

	// チャージ速度の表示 (the gauge count the skill needs).
	public string getChargeSpeedText()
	{
		return string.Format("チャージ {0}", GaugeMax);
	}

	// 付与効果 (4 flags).
	// The memento the skill is set to (the first one flagged in Memento), or -1.
	public int getMemento()
	{
		for (int i = 0; i < Memento.Length; i++)
		{
			if (Memento[i] == 1) return i;
		}
		return -1;
	}

	/// <summary>
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_premium_skill` ( ");
		query.Append("`id`,`memento`,`name`,`rate`,`skill_id`,`cid`,`gauge_max`,`param0`,`param1`,`damage_area`,`attr`,`str_rate`,`agi_rate`,`luk_rate`,`attr_fly`,`text`,`param2`,`damage_limit`,`damage_type`,`int_rate`,`damage_num`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}','{20}'",
			Id, string.Join(",", Memento), (Name ?? string.Empty).Replace("'", "''"), Rate, SkillId, Cid, GaugeMax, string.Join(",", Param0), string.Join(",", Param1), DamageArea, string.Join(",", Attr), string.Join(",", StrRate), string.Join(",", AgiRate), string.Join(",", LukRate), AttrFly, (Text ?? string.Empty).Replace("'", "''"), Param2, DamageLimit, DamageType, string.Join(",", IntRate), string.Join(",", DamageNum));
		query.Append(" )");
		return query.ToString();
	}
}
