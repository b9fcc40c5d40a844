/*
 * Holds a rarity with Low and High bounds, built from a string array in the order rare, low, high
 * or from a DataRow by column name, and writes it back as an SQL INSERT statement.
 */
using System;
using System.Text;
using System.Data;

/// <summary>
/// m_mystic_rareテーブルプロパティクラス
/// </summary>
public class m_mystic_rare {
	public m_mystic_rare() {
	}
	public m_mystic_rare(string[] record) {
		// Non-numeric text makes Convert.ToInt32 throw FormatException, and fewer than three
		// entries throw IndexOutOfRangeException.
		Rare = Convert.ToInt32(record[0]);
		Low = Convert.ToInt32(record[1]);
		High = Convert.ToInt32(record[2]);
	}
	public m_mystic_rare(DataRow record) {
		Rare = Convert.ToInt32(record["rare"]);
		Low = Convert.ToInt32(record["low"]);
		High= Convert.ToInt32(record["high"]);
	}
	/// <summary>
	/// レア度
	/// </summary>
	public int Rare {get; set;}
	/// <summary>
	/// 真理の下限
	/// </summary>
	public int Low {get; set;}
	/// <summary>
	/// 真理の上限
	/// </summary>
	public int High {get; set;}
	/// <summary>
	/// レコードからInsert文を生成する
	/// </summary>
	public string genInsertQuery() {
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_mystic_rare` ( ");
		query.Append("`rare`,`low`,`high`");
		query.Append(" ) VALUES ( ");
		// Each value is quoted as a string literal; e.g. Rare 3, Low 10, High 20 yields VALUES (
		// '3','10','20' ).
		query.AppendFormat("'{0}','{1}','{2}'",
			Rare, Low, High);
		query.Append(" )");

		return query.ToString();
	}
}
