using System;
using System.Text;

/// <summary>
/// m_unit_stock table row.
/// </summary>
public class m_unit_stock
{
	public m_unit_stock()
	{
	}

	public int Id { get; set; }
	public int DispId { get; set; }
	public string Name { get; set; }
	public int Rare { get; set; }
	public int TradeCategory { get; set; }
	public uint Limits { get; set; }
	public int ExRare { get; set; }
	public bool Treasure { get; set; }
	public string Info { get; set; }
	public bool IsStaminaRec { get; set; }
	public Nullable<DateTime> ValidEnd { get; set; }
	public Nullable<DateTime> ValidStart { get; set; }

	/// <summary>
	/// True while now is inside the valid period; a missing bound is open.
	/// </summary>
	public bool checkValidDate()
	{
		DateTime now = DateTime.Now;
		if (ValidStart.HasValue && now < ValidStart.Value)
		{
			return false;
		}
		if (ValidEnd.HasValue && now > ValidEnd.Value)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// "yyyy/MM/dd HH:mm まで" for a stock with an end date, empty without one.
	/// </summary>
	public string getValidDateString()
	{
		if (!ValidEnd.HasValue)
		{
			return string.Empty;
		}
		return ValidEnd.Value.ToString("yyyy/MM/dd HH:mm") + " まで";
	}

	/// <summary>
	/// インサートクエリを作る (every value a quoted literal, quotes doubled; lists comma-joined)
	/// </summary>
	public string genInsertQuery()
	{
		StringBuilder query = new StringBuilder();
		query.Append("INSERT INTO `m_unit_stock` ( ");
		query.Append("`id`,`disp_id`,`name`,`rare`,`trade_category`,`limits`,`ex_rare`,`treasure`,`info`,`is_stamina_rec`,`valid_end`,`valid_start`");
		query.Append(" ) VALUES ( ");
		query.AppendFormat("'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}'",
			Id, DispId, (Name ?? string.Empty).Replace("'", "''"), Rare, TradeCategory, Limits, ExRare, (Treasure ? 1 : 0), (Info ?? string.Empty).Replace("'", "''"), (IsStaminaRec ? 1 : 0), (ValidEnd.HasValue ? ValidEnd.Value.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty), (ValidStart.HasValue ? ValidStart.Value.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty));
		query.Append(" )");
		return query.ToString();
	}
}
