using System;

/// <summary>
/// m_unit_ability_turn table row.
/// </summary>
public class m_unit_ability_turn
{
	public m_unit_ability_turn()
	{
	}

	public int Id { get; set; }
	public int AbiId { get; set; }
	public int Num { get; set; }
	public int Param { get; set; }
}
