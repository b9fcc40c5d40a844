using System;
using System.Text;
using System.Data;

/// <summary>
/// m_mystic_additionalテーブルプロパティクラス
/// </summary>
public class m_mystic_additional {
	/// <summary>
	/// Values run from 1 in declaration order (StatusUp 1, ElementAttach 2 and so on); inserting a
	/// member shifts every later value in the type column.
	/// </summary>
	public enum AdditionalType {
		StatusUp = 1,
		ElementAttach,
		BlackOut,
		LimitBreak,
		BlessingOfGoddess,
		AstralFlow,
		MagicCombo,
		HighVoltage,
		Manafont,
		VenomBite,
		Destroyer,
		RapidFire,
		DeathSickle,
		AbilitySlot,
		Matador,
		PictlogicaOfLight,
	}
	/// <summary>
	/// Max follows the last category, so its value of 4 equals the number of categories.
	/// </summary>
	public enum AdditionalCategory {
		Physical = 0,
		Magical,
		Support,
		Status,
		Max,
	}

	public m_mystic_additional() {
	}
	/// <summary>
	/// The array form expects id, name, type, lv, category and param at indexes 0 to 5; every other
	/// property keeps its default.
	/// </summary>
	public m_mystic_additional(string[] record) {
		Id = Convert.ToInt32(record[0]);
		Name = Convert.ToString(record[1]);
		Type = (AdditionalType)Convert.ToInt32(record[2]);
		Lv = Convert.ToInt32(record[3]);
		Category = Convert.ToInt32(record[4]);
		Param = Convert.ToSingle(record[5]);
	}
	public m_mystic_additional(DataRow record) {
		Id = Convert.ToInt32(record["id"]);
		Name = Convert.ToString(record["name"]);
		Type = (AdditionalType)Convert.ToInt32(record["type"]);
		Lv = Convert.ToInt32(record["lv"]);
		Category = Convert.ToInt32(record["category"]);
		Param = Convert.ToSingle(record["param"]);
	}
	/// <summary>
	/// ID
	/// </summary>
	public int Id {get; set;}
	/// <summary>
	/// 名称
	/// </summary>
	public string Name {get; set;}
	/// <summary>
	/// 追加効果タイプ
	/// </summary>
	public AdditionalType Type {get; set;}
	/// <summary>
	/// Lv
	/// </summary>
	public int Lv {get; set;}
	/// <summary>
	/// カテゴリID
	/// </summary>
	public int Category {get; set;}
	/// <summary>
	/// 説明文
	/// </summary>
	public string Info {get; set;}
	/// <summary>
	/// 必要ロゼッタ数
	/// </summary>
	public int RosettaNum {get; set;}
	/// <summary>
	/// 必要高真理ロゼッタ数
	/// </summary>
	public int HighRosettaNum {get; set;}
	/// <summary>
	/// 前提の追加効果
	/// </summary>
	public int PreAdditional {get; set;}
	/// <summary>
	/// 追加効果を有効にできるフラグ
	/// </summary>
	public bool Enable {get; set;}
	/// <summary>
	/// 有効になる確率
	/// </summary>
	public int Rate {get; set;}
	/// <summary>
	/// 追加効果の威力
	/// </summary>
	public float Param {get; set;}
	/// <summary>
	/// 上限追加ターン
	/// </summary>
	public int Turn {get; set;}
	/// <summary>
	/// 限界解放までのルーレット回数上限
	/// </summary>
	public int Limit {get; set;}
	/// <summary>
	/// 解放に必要とする神秘武器の真理
	/// </summary>
	public int OpenMR {get; set;}

	/// <summary>
	/// レコードからInsert文を生成する
	/// </summary>
	public string genInsertQuery() {
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_mystic_additional` ( ");
		query.Append("`id`,`name`,`type`,`lv`,`category`,`param`");
		query.Append(" ) VALUES ( ");
		// Single quotes in Name are doubled for SQL; only the six columns that the constructors
		// read are written.
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}'",
			Id , Name.Replace("'" , "''") , (int)Type , Lv , Category , Param);
		query.Append(" )");

		return query.ToString();
	}
}
