using System;
using System.Text;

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
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_character_exp` ( ");
		query.Append("`id`,`total_coefficient`,`curve_coefficient`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}'",
			Id, TotalCoefficient, CurveCoefficient);
		query.Append(" )");
		return query.ToString();
	}
}
