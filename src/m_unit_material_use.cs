/*
 * Holds a material id, an integer reward and two reward lists; the constructor creates both lists
 * so a new row starts with empty, not null, lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_material_use table row.
/// </summary>
public class m_unit_material_use
{
	public m_unit_material_use()
	{
		Reward_Element = new List<int>();
		Reward_Item = new List<Menu_DailyBonusScript.PrizeData>();
	}

	public int MatId { get; set; }
	public int Reward_eP { get; set; }
	public List<int> Reward_Element { get; set; }
	public List<Menu_DailyBonusScript.PrizeData> Reward_Item { get; set; }
}
