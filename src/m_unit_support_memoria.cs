/*
 * Holds Num, SkillKind, Cid, two parameter ids and a text string; no behaviour.
 */
using System;

/// <summary>
/// m_unit_support_memoria table row.
/// </summary>
public class m_unit_support_memoria
{
	public m_unit_support_memoria()
	{
	}

	public int Num { get; set; }
	public int SkillKind { get; set; }
	public int Param0_Id { get; set; }
	public int Cid { get; set; }
	public int Param1_Id { get; set; }
	public string Text { get; set; }
}
