/*
 * Holds three integer values with no behaviour; a new instance has all of them at zero.
 */
using System;

/// <summary>
/// m_unit_job_skill_lightningstorm table row.
/// </summary>
public class m_unit_job_skill_lightningstorm
{
	public m_unit_job_skill_lightningstorm()
	{
	}

	public int Id { get; set; }
	public int Param { get; set; }
	public int LimitBreak { get; set; }
}
