using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches the helper guests offered for a quest and hands them to the guest select screen. Each
/// reply row of "guests" holds the user (uid, name, rank, date, title_id), flags (is_friend,
/// is_enable, is_official, the first-use bonuses, the endless fields), the leader memoria
/// ("memoria"), its five slot items ("items", null for empty) and gilgamesh_skill; "enable_day"
/// is how many days a guest stays offered.
/// </summary>
public class Guest_getGuestUser : API_ActionBase
{
	private API_Access apiAccessor;
	private Menu_GuestSelectScript guestMenu;
	private int mapId;
	private int questId;
	private bool isTutorial;

	public void startGetGuest(Menu_GuestSelectScript guest_menu, int map_id, int quest_id, bool is_tutorial)
	{
		guestMenu = guest_menu;
		mapId = map_id;
		questId = quest_id;
		isTutorial = is_tutorial;

		Dictionary<string, object> post = new Dictionary<string, object>();
		post.Add("map_id", mapId);
		post.Add("quest_id", questId);
		post.Add("tutorial", isTutorial ? 1 : 0);
		apiAccessor = gameObject.AddComponent<API_Access>();
		apiAccessor.StartAccess(DefineURL.ServerURL + "guest/get_guest_user", post, new DelegateSuccess(getSuccess), new DelegateFailure(getFailure), false, false);
	}

	private void getSuccess(Dictionary<string, object> ret_data)
	{
		List<GuestInfo> list = new List<GuestInfo>();
		if (ret_data.ContainsKey("guests") && ret_data["guests"] is IEnumerable)
		{
			foreach (object row in (IEnumerable)ret_data["guests"])
			{
				list.Add(readGuest((Dictionary<string, object>)row));
			}
		}
		// Days a guest stays offered, shown in the expired-guest dialog.
		Menu_GuestSelectScript.GuestEnableDay = readInt(ret_data, "enable_day", Menu_GuestSelectScript.GuestEnableDay);
		Menu_GuestSelectScript.IsAlreadyLoadedGuest = true;
		guestMenu.SetGuestList(list);
		cleanup();
	}

	/// <summary>One guest row of the reply (see the class summary).</summary>
	public static GuestInfo readGuest(Dictionary<string, object> row)
	{
		GuestInfo info = new GuestInfo();
		info.uid = Convert.ToUInt32(row["uid"]);
		info.name = row.ContainsKey("name") ? Convert.ToString(row["name"]) : string.Empty;
		info.rank = readInt(row, "rank", 0);
		info.date = row.ContainsKey("date") && row["date"] != null ? Convert.ToDateTime(row["date"]) : DateTime.Now;
		info.is_friend = readInt(row, "is_friend", 0) != 0;
		info.is_enable = readInt(row, "is_enable", 1) != 0;
		info.is_first_bonus = readInt(row, "is_first_bonus", 0) != 0;
		info.is_first_bonus_endless = readInt(row, "is_first_bonus_endless", 0) != 0;
		info.is_enable_endless = readInt(row, "is_enable_endless", 0) != 0;
		info.is_endless_ura = readInt(row, "is_endless_ura", 0) != 0;
		info.endless_floor = readInt(row, "endless_floor", 0);
		info.reader = new u_character((Dictionary<string, object>)row["memoria"]);
		info.items = new List<u_item>();
		if (row.ContainsKey("items") && row["items"] is IEnumerable)
		{
			foreach (object item in (IEnumerable)row["items"])
			{
				info.items.Add(item == null ? null : new u_item((Dictionary<string, object>)item));
			}
		}
		info.gilgamesh_skill = readInt(row, "gilgamesh_skill", -1);
		info.is_official = readInt(row, "is_official", 0) != 0;
		info.title_id = readInt(row, "title_id", 0);
		return info;
	}

	static int readInt(Dictionary<string, object> row, string key, int fallback)
	{
		return row.ContainsKey(key) && row[key] != null ? Convert.ToInt32(row[key]) : fallback;
	}

	private void getFailure(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
		Menu_DownloadingScript.endIndicator();
		// リトライ
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[67], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ", false, "プレミアムメモリアを返喚する", true);
	}

	private void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		MainMenuScript.dispMenuInputMask();
		Menu_DownloadingScript.startIndicator();
		startGetGuest(guestMenu, mapId, questId, isTutorial);
	}

	// The screen started the mask and the indicator before the request.
	private void cleanup()
	{
		MainMenuScript.closeMenuInputMask();
		Menu_DownloadingScript.endIndicator();
		Destroy(gameObject);
	}
}
