/*
 * Holds an id, Turn, Cid, Param and five numbered values Of1 to Of5, all integers with no logic.
 */
using System;

/// <summary>
/// m_unit_leader_skill_turn table row.
/// </summary>
public class m_unit_leader_skill_turn
{
	public m_unit_leader_skill_turn()
	{
	}

	public int Id { get; set; }
	public int Turn { get; set; }
	public int Cid { get; set; }
	public int Param { get; set; }
	public int Of1 { get; set; }
	public int Of2 { get; set; }
	public int Of3 { get; set; }
	public int Of4 { get; set; }
	public int Of5 { get; set; }
}
