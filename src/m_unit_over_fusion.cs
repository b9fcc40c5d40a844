using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// m_unit_over_fusion table row.
/// </summary>
public class m_unit_over_fusion
{
	public m_unit_over_fusion()
	{
		Mat = new List<int>();
	}

	public int Id { get; set; }
	public int UpHP { get; set; }
	public int UpStr { get; set; }
	public int UpAgi { get; set; }
	public int UpInt { get; set; }
	public int UpLuk { get; set; }
	public int Gil { get; set; }
	public List<int> Mat { get; set; }

	/// <summary>
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_over_fusion` ( ");
		query.Append("`id`,`up_hp`,`up_str`,`up_agi`,`up_int`,`up_luk`,`gil`,`mat`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}'",
			Id, UpHP, UpStr, UpAgi, UpInt, UpLuk, Gil, string.Join(",", Mat));
		query.Append(" )");
		return query.ToString();
	}
}
