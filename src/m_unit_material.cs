using System;
using System.Text;

/// <summary>
/// m_unit_material table row.
/// </summary>
public class m_unit_material
{
	public m_unit_material()
	{
	}

	public int Id { get; set; }
	public int DispId { get; set; }
	public string Name { get; set; }
	public int Rare { get; set; }
	public string DropPlace { get; set; }
	public decimal SkillFusionRatio { get; set; }
	public int JobSkillLvUpMaterial { get; set; }
	public int BaseExp { get; set; }
	public int SellPrice { get; set; }
	public int ExRare { get; set; }
	public bool Treasure { get; set; }
	public string Info { get; set; }
	public m_unit_material_gear GearData { get; set; }

	// Row counts of the gear tables (materials with gear data, and those with each part).
	public static int AllGearBaseNum { get { return countGear(g => true); } }
	public static int AllGearElementNum { get { return countGear(g => g.hasElement()); } }
	public static int AllGearStatusNum { get { return countGear(g => g.hasStatus()); } }
	public static int AllGearSupportNum { get { return countGear(g => g.hasSupport()); } }

	static int countGear(Func<m_unit_material_gear, bool> test)
	{
		int num = 0;
		if (MasterData.UnitMaterialData != null)
		{
			foreach (m_unit_material material in MasterData.UnitMaterialData.Values)
			{
				if (material.GearData != null && test(material.GearData))
				{
					num++;
				}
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
		query.Append("INSERT INTO `m_unit_material` ( ");
		query.Append("`id`,`disp_id`,`name`,`rare`,`drop_place`,`skill_fusion_ratio`,`job_skill_lv_up_material`,`base_exp`,`sell_price`,`ex_rare`,`treasure`,`info`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}'",
			Id, DispId, (Name ?? string.Empty).Replace("'", "''"), Rare, (DropPlace ?? string.Empty).Replace("'", "''"), SkillFusionRatio, JobSkillLvUpMaterial, BaseExp, SellPrice, ExRare, (Treasure ? 1 : 0), (Info ?? string.Empty).Replace("'", "''"));
		query.Append(" )");
		return query.ToString();
	}
}
