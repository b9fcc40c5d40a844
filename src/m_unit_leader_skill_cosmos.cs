/*
 * Holds an id and ten numbered integers, Lv1 through Lv10, as separate properties; nothing here
 * indexes them, so a lookup by number must pick the property by name.
 */
using System;

/// <summary>
/// m_unit_leader_skill_cosmos table row.
/// </summary>
public class m_unit_leader_skill_cosmos
{
	public m_unit_leader_skill_cosmos()
	{
	}

	public int Id { get; set; }
	public int Lv1 { get; set; }
	public int Lv2 { get; set; }
	public int Lv3 { get; set; }
	public int Lv4 { get; set; }
	public int Lv5 { get; set; }
	public int Lv6 { get; set; }
	public int Lv7 { get; set; }
	public int Lv8 { get; set; }
	public int Lv9 { get; set; }
	public int Lv10 { get; set; }
}
