/*
 * Sends the end of a run to the server, flagged with whether the teleport was used, and turns the
 * reply's rows into item, scrip, gysahl and party objects for ChocoboResult.finishClearProc. The
 * result screen's mask is set in start and lifted in onSuccess just before that hand-over.
 */
using System.Collections.Generic;

/// <summary>
/// Closes the run (cleared or teleported back) and hands the takings to ChocoboResult.
/// </summary>
public class Dungeon_clear : ChocoboApiBase
{
	private ChocoboResult resultScript;

	public void start(ChocoboResult result_script)
	{
		resultScript = result_script;
		resultScript.setMask(true);
		postData.Add("is_teleport", ChocoboCommon.IsUseTeleport ? 1 : 0);
		request("chocobo/clear");
	}

	protected override void onSuccess(Dictionary<string, object> ret_data)
	{
		List<u_item> get_item = new List<u_item>();
		foreach (Dictionary<string, object> row in getRows(ret_data, "get_item"))
		{
			get_item.Add(new u_item(row));
		}
		List<u_stock> get_scrip = new List<u_stock>();
		foreach (Dictionary<string, object> row in getRows(ret_data, "get_scrip"))
		{
			get_scrip.Add(new u_stock(row));
		}
		List<u_character> get_gysahl = new List<u_character>();
		foreach (Dictionary<string, object> row in getRows(ret_data, "get_gysahl"))
		{
			get_gysahl.Add(new u_character(row));
		}
		// The member page reads five slots; the reply's members fill them from the first.
		u_character[] party = new u_character[5];
		Dictionary<string, object>[] rows = getRows(ret_data, "party");
		for (int i = 0; i < rows.Length && i < party.Length; i++)
		{
			party[i] = new u_character(rows[i]);
		}
		// Six element counts are always passed; a shorter list leaves the rest at 0 and extra
		// entries are dropped, e.g. a reply of [3, 1] gives {3, 1, 0, 0, 0, 0}.
		int[] element = new int[6];
		List<int> ele = getIntList(ret_data, "get_element");
		for (int i = 0; i < element.Length && i < ele.Count; i++)
		{
			element[i] = ele[i];
		}
		string title = ret_data.ContainsKey("title") ? System.Convert.ToString(ret_data["title"]) : string.Empty;

		resultScript.setMask(false);
		// A reply without "difficult" passes -1.
		resultScript.finishClearProc(title, getInt(ret_data, "user_floor"), get_item, get_scrip, getInt(ret_data, "get_gil"), element, get_gysahl,
			party, getIntList(ret_data, "clear_mission"), getInt(ret_data, "difficult", -1));
	}
}
