/*
 * Holds an id, SortieNum, Cid, Base, five numbered values Of1 to Of5 and LimitBreak, all integers
 * with no behaviour.
 */
using System;

/// <summary>
/// m_unit_leader_skill_sortie table row.
/// </summary>
public class m_unit_leader_skill_sortie
{
	public m_unit_leader_skill_sortie()
	{
	}

	public int Id { get; set; }
	public int SortieNum { get; set; }
	public int Cid { get; set; }
	public int Base { get; set; }
	public int Of1 { get; set; }
	public int Of2 { get; set; }
	public int Of3 { get; set; }
	public int Of4 { get; set; }
	public int Of5 { get; set; }
	public int LimitBreak { get; set; }
}
