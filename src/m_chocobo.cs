/*
 * Holds one event record in public fields: ids, title and opening text, floor and gauge numbers,
 * asset file names with versions, and string dates.
 */
using UnityEngine;


public class m_chocobo
{
	public int eid;
	public int group_id;
	public string title;
	public int floor_num;
	public int bg_id;
	public string op_text;
	public int stat;
	public int guest_memoria;
	public int floor_weight_ratio;
	public int gauge_down;
	public string asset_theme_file_name;
	public int theme_file_ver;
	public string asset_common_file_name;
	public int common_file_ver;
	public string start_date;
	public string end_date;
	public int use_ep;

}
