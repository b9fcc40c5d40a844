/*
 * Four integer auto-properties with no logic; a new row starts with every value at zero.
 */
using System;

/// <summary>
/// m_unit_leader_skill_ability table row.
/// </summary>
public class m_unit_leader_skill_ability
{
	public m_unit_leader_skill_ability()
	{
	}

	public int Id { get; set; }
	public int BattleNum { get; set; }
	public int Cid { get; set; }
	public int Param { get; set; }
}
