using System;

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
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_premium_skill", "`id`,`memento`,`name`,`rate`,`skill_id`,`cid`,`gauge_max`,`param0`,`param1`,`damage_area`,`attr`,`str_rate`,`agi_rate`,`luk_rate`,`attr_fly`,`text`,`param2`,`damage_limit`,`damage_type`,`int_rate`,`damage_num`",
			Id, Memento, Name, Rate, SkillId, Cid, GaugeMax, Param0, Param1, DamageArea, Attr, StrRate,
			AgiRate, LukRate, AttrFly, Text, Param2, DamageLimit, DamageType, IntRate, DamageNum);
	}
}
