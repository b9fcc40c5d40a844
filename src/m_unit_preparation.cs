using System;

/// <summary>
/// m_unit_preparation table row.
/// </summary>
public class m_unit_preparation
{
	public m_unit_preparation()
	{
	}

	public int Id { get; set; }
	public float Coefficient { get; set; }
	public int Param { get; set; }
}
