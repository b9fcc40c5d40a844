/*
 * An id plus five integer values, three of them named Nice, Great and Excellent; no logic.
 */
using System;

/// <summary>
/// m_unit_leader_skill_speed table row.
/// </summary>
public class m_unit_leader_skill_speed
{
	public m_unit_leader_skill_speed()
	{
	}

	public int Id { get; set; }
	public int Lv { get; set; }
	public int Cid { get; set; }
	public int Nice { get; set; }
	public int Great { get; set; }
	public int Excellent { get; set; }
}
