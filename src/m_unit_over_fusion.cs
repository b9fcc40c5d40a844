/*
 * Holds an id, five Up values, a gil amount and a material id list, and builds its insert query.
 */
using System;
using System.Collections.Generic;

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
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		// The whole Mat list is handed over as the value of the single mat column; a new row
		// passes an empty list, not null.
		return new InsertQuery("m_unit_over_fusion", "`id`,`up_hp`,`up_str`,`up_agi`,`up_int`,`up_luk`,`gil`,`mat`",
			Id, UpHP, UpStr, UpAgi, UpInt, UpLuk, Gil, Mat);
	}
}
