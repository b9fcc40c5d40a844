using System;
using System.Text;

/// <summary>
/// m_unit_plus_fusion table row.
/// </summary>
public class m_unit_plus_fusion
{
	public m_unit_plus_fusion()
	{
	}

	public int LimitHp { get; set; }
	public int LimitStr { get; set; }
	public int LimitInt { get; set; }
	public int LimitAgi { get; set; }
	public int LimitLuk { get; set; }
	public int UpHp { get; set; }
	public int UpStr { get; set; }
	public int UpAgi { get; set; }
	public int UpInt { get; set; }
	public int UpLuk { get; set; }
	public int Gil { get; set; }

	/// <summary>
	/// インサートクエリを作る: its caller hands it on through string.Format, which takes text, so the
	/// values (whole numbers only) are written in it, in the invariant culture.
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_plus_fusion` ( ");
		query.Append("`limit_hp`,`limit_str`,`limit_int`,`limit_agi`,`limit_luk`,`up_hp`,`up_str`,`up_agi`,`up_int`,`up_luk`,`gil`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}'",
			LimitHp, LimitStr, LimitInt, LimitAgi, LimitLuk, UpHp, UpStr, UpAgi, UpInt, UpLuk, Gil);
		query.Append(" )");
		return query.ToString();
	}
}
