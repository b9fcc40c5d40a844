using System;
using System.Globalization;

/// <summary>
/// A date sent by the server as text ("yyyy-MM-dd HH:mm:ss"), kept with its parsed time.
/// </summary>
public class timeStamp
{
	public string text;
	public DateTime time;

	public timeStamp(string date)
	{
		text = date;
		DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
	}

	/// <summary>
	/// The time in one of the forms the screens show: 2 "M月d日 H:mm" (event end),
	/// 7 "M/d H:mm" (totals taken at); any other the text as sent.
	/// </summary>
	public string ToString(int format)
	{
		switch (format)
		{
			case 2:
				return time.ToString("M月d日 H:mm", CultureInfo.InvariantCulture);
			case 7:
				return time.ToString("M/d H:mm", CultureInfo.InvariantCulture);
			default:
				return text;
		}
	}
}
