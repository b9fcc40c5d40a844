/*
 * Holds a stage number, five limit values, a gil amount and a material list;
 * u_character.getPlusupLimit uses the row whose Num equals its PlusOverLimit.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_plus_fusion_overlimit table row.
/// </summary>
public class m_unit_plus_fusion_overlimit
{
	public m_unit_plus_fusion_overlimit()
	{
		Material = new List<int>();
	}

	public int Num { get; set; }
	public int LimitHp { get; set; }
	public int LimitStr { get; set; }
	public int LimitInt { get; set; }
	public int LimitAgi { get; set; }
	public int LimitLuk { get; set; }
	public int Gil { get; set; }
	public List<int> Material { get; set; }
}
