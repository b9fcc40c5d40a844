/*
 * Plain data holder with five auto-properties and an empty constructor, so every value starts at
 * its type's default.
 */
using System;

/// <summary>
/// m_unit_job_skill_bluemagic table row.
/// </summary>
public class m_unit_job_skill_bluemagic
{
	public m_unit_job_skill_bluemagic()
	{
	}

	public int Id { get; set; }
	public string Name { get; set; }
	public int Turn { get; set; }
	public int Param { get; set; }
	public bool Fly { get; set; }
}
