using System;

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
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_stock", "`id`,`disp_id`,`name`,`rare`,`trade_category`,`limits`,`ex_rare`,`treasure`,`info`,`is_stamina_rec`,`valid_end`,`valid_start`",
			Id, DispId, Name, Rare, TradeCategory, Limits, ExRare, Treasure, Info, IsStaminaRec,
			ValidEnd, ValidStart);
	}
}
