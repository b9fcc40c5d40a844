using System;

/// <summary>
/// m_unit_job_skill_full_power table row.
/// </summary>
public class m_unit_job_skill_full_power
{
	public m_unit_job_skill_full_power()
	{
	}

	public int Id { get; set; }
	public int Param { get; set; }
	public int LimitBreak { get; set; }
}
