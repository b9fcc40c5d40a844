/*
 * Holds one material row with an optional gear record and counts gear records over the loaded
 * material table. Each static count property passes countGear a different test, so every read
 * walks MasterData.UnitMaterialData afresh. The insert leaves GearData out.
 */
using System;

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
		// With no material table loaded, every count is 0.
		if (MasterData.UnitMaterialData != null)
		{
			foreach (m_unit_material material in MasterData.UnitMaterialData.Values)
			{
				// Gear is null-checked before the test runs, so tests never get null; three
				// materials with gear, one of them with element data, give AllGearBaseNum 3 and
				// AllGearElementNum 1.
				if (material.GearData != null && test(material.GearData))
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_material", "`id`,`disp_id`,`name`,`rare`,`drop_place`,`skill_fusion_ratio`,`job_skill_lv_up_material`,`base_exp`,`sell_price`,`ex_rare`,`treasure`,`info`",
			Id, DispId, Name, Rare, DropPlace, SkillFusionRatio, JobSkillLvUpMaterial, BaseExp,
			SellPrice, ExRare, Treasure, Info);
	}
}
