/*
 * Holds an id, two further integers and five numbered values Mon1 to Mon5, all defaulting to zero;
 * there is no logic.
 */
using System;

/// <summary>
/// m_unit_leader_skill_enemy table row.
/// </summary>
public class m_unit_leader_skill_enemy
{
	public m_unit_leader_skill_enemy()
	{
	}

	public int Id { get; set; }
	public int Lv { get; set; }
	public int Cid { get; set; }
	public int Mon1 { get; set; }
	public int Mon2 { get; set; }
	public int Mon3 { get; set; }
	public int Mon4 { get; set; }
	public int Mon5 { get; set; }
}
