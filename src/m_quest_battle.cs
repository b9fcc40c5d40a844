/*
 * Holds one quest battle master row and can fill it from a decoded JSON object, reading each
 * column only when its key is present.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_quest_battle table row.
/// </summary>
public class m_quest_battle
{
	/// <summary>
	/// Six slots each for element, monster and position; the JSON constructor uses these sizes to
	/// bound its key loops.
	/// </summary>
	public m_quest_battle()
	{
		Element = new int[6];
		Monster = new int[6];
		Position = new int[6];
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public m_quest_battle(Dictionary<string, object> data) : this()
	{
		// Chaining to this() allocates the arrays before the loops below read their lengths;
		// Convert.ToInt32 takes numbers or numeric strings.
		if (data.ContainsKey("bgm")) Bgm = Convert.ToInt32(data["bgm"]);
		if (data.ContainsKey("gil")) Gil = Convert.ToInt32(data["gil"]);
		if (data.ContainsKey("kind")) Kind = Convert.ToInt32(data["kind"]);
		if (data.ContainsKey("bg")) Bg = Convert.ToInt32(data["bg"]);
		if (data.ContainsKey("bid")) Bid = Convert.ToInt32(data["bid"]);
		for (int i = 0; i < Element.Length; ++i)
		{
			string key = "element" + i;
			if (data.ContainsKey(key)) Element[i] = Convert.ToInt32(data[key]);
		}
		for (int i = 0; i < Monster.Length; ++i)
		{
			// Keys run from monster0 to monster5. For example, monster2 with value 15 sets
			// Monster[2] to 15, and a monster6 key is never read.
			string key = "monster" + i;
			if (data.ContainsKey(key)) Monster[i] = Convert.ToInt32(data[key]);
		}
		for (int i = 0; i < Position.Length; ++i)
		{
			string key = "position" + i;
			if (data.ContainsKey(key)) Position[i] = Convert.ToInt32(data[key]);
		}
		if (data.ContainsKey("prize")) Prize = Convert.ToInt32(data["prize"]);
		// The dsort_type column fills SortType.
		if (data.ContainsKey("dsort_type")) SortType = Convert.ToInt32(data["dsort_type"]);
		if (data.ContainsKey("map_action")) mapAction = Convert.ToInt32(data["map_action"]);
		if (data.ContainsKey("range_action")) rangeAction = Convert.ToInt32(data["range_action"]);
		if (data.ContainsKey("search_range")) searchRange = Convert.ToInt32(data["search_range"]);
		// Any key not named in this constructor is ignored.
		if (data.ContainsKey("vs_level")) vsLevel = Convert.ToInt32(data["vs_level"]);
	}

	public int Bgm { get; set; }
	public int Gil { get; set; }
	public int Kind { get; set; }
	public int Bg { get; set; }
	public int Bid { get; set; }
	public int[] Element { get; set; }
	public int[] Monster { get; set; }
	public int[] Position { get; set; }
	public int Prize { get; set; }
	public int SortType { get; set; }
	public int mapAction { get; set; }
	public int rangeAction { get; set; }
	public int searchRange { get; set; }
	public int vsLevel { get; set; }
}
