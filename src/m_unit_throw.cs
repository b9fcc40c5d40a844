/*
 * Holds an id, a name and three integer rates, InvocRate, DamageRate and StatusRate; no logic.
 */
using System;

/// <summary>
/// m_unit_throw table row.
/// </summary>
public class m_unit_throw
{
	public m_unit_throw()
	{
	}

	public int Id { get; set; }
	public int InvocRate { get; set; }
	public string Name { get; set; }
	public int DamageRate { get; set; }
	public int StatusRate { get; set; }
}
