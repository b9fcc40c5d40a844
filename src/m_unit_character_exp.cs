using System;

/// <summary>
/// m_unit_character_exp table row.
/// </summary>
public class m_unit_character_exp
{
	public m_unit_character_exp()
	{
	}

	public int Id { get; set; }
	public float TotalCoefficient { get; set; }
	public float CurveCoefficient { get; set; }

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_character_exp", "`id`,`total_coefficient`,`curve_coefficient`",
			Id, TotalCoefficient, CurveCoefficient);
	}
}
