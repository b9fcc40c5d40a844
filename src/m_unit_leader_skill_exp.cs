/*
 * Holds an id and ten numbered values Lv1 to Lv10, and turns them into an insert for its table.
 */
using System;

/// <summary>
/// m_unit_leader_skill_exp table row.
/// </summary>
public class m_unit_leader_skill_exp
{
	public m_unit_leader_skill_exp()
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

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		// The column names and the arguments must keep the same order and count: the eleven names
		// pair one-to-one with Id, then Lv1 through Lv10.
		return new InsertQuery("m_unit_leader_skill_exp", "`id`,`lv1`,`lv2`,`lv3`,`lv4`,`lv5`,`lv6`,`lv7`,`lv8`,`lv9`,`lv10`",
			Id, Lv1, Lv2, Lv3, Lv4, Lv5, Lv6, Lv7, Lv8, Lv9, Lv10);
	}
}
