using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission list (scene "Menu_Yakata"): one button per mission of the server's reply, with its
/// state; a button opens the mission on Menu_YakataQuest.
/// </summary>
public class Menu_Yakata : BodyMenuBase
{
	static string YAKATA_STATUS { get { return DefineURL.ServerURL + "yakata/status"; } }

	public static GameObject MenuQuestScriptObject { get; private set; }
	public static bool IsQuestSelect = false;

	public GameObject itemTemplate;
	public GameObject itemParent;
	public static readonly float ItemInterval = -120f;

	void Awake()
	{
		MenuQuestScriptObject = gameObject;
		gameObject.name = "Menu_Yakata";
		itemTemplate.SetActive(false);
	}

	public override GameObject Initialize()
	{
		return gameObject;
	}

	void startCheck()
	{
		MainMenuScript.changeCategory(MenuCommon.MenuType.Quest);
		MainMenuScript.setSubCategoryName("ミッション");
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollBar, MenuCommon.UI2.None);
		MainMenuScript.dispMenuInputMask();
		(gameObject.GetComponent<API_Access>() ?? gameObject.AddComponent<API_Access>()).StartAccess(YAKATA_STATUS, null, statusSuccess, statusFailure, true);
	}

	void statusSuccess(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
		// {"yakata": [mission]}: the user's missions with their state, the table the mission
		// screen reads (MasterData.YakataData).
		MasterData.YakataData = new Dictionary<int, m_yakata>();
		if (ret_data.ContainsKey("yakata") && ret_data["yakata"] is Dictionary<string, object>[])
		{
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret_data["yakata"])
			{
				m_yakata m = new m_yakata();
				m.Id = Convert.ToInt32(d["id"]);
				m.SortId = toInt(d, "sort_id");
				m.Title = d.ContainsKey("title") ? Convert.ToString(d["title"]) : string.Empty;
				m.Info = d.ContainsKey("info") ? Convert.ToString(d["info"]) : string.Empty;
				m.MissionAchieveType = toInt(d, "achieve_type");
				m.RewardGil = toInt(d, "reward_gil");
				m.RewardGem = toInt(d, "reward_gem");
				// Six reward slots (type and id; an id of -1 or a slot left out is empty) and the
				// element amounts.
				for (int i = 0; i < m_yakata.RewardMax; i++)
				{
					m.RewardType[i] = toInt(d, "reward_type", i);
					m.RewardId[i] = toInt(d, "reward_id", i, -1);
					m.RewardElement[i] = toInt(d, "reward_element", i);
				}
				// The fixed party of a quest mission: five slots, each a memoria (u_character) with
				// its items ("items"); null or left out is empty.
				System.Collections.IList memoria = d.ContainsKey("memoria") ? d["memoria"] as System.Collections.IList : null;
				for (int i = 0; memoria != null && i < memoria.Count && i < m.Memoria.Count; i++)
				{
					Dictionary<string, object> c = memoria[i] as Dictionary<string, object>;
					if (c == null) continue;
					m.Memoria[i] = new m_yakata_memoria { MemoriaData = new Master.u_character(c) };
					if (c.ContainsKey("items")) foreach (Dictionary<string, object> item in (Dictionary<string, object>[])c["items"]) m.Memoria[i].Equip.Add(new Master.u_item(item));
				}
				m.Stat = (m_yakata.Status)toInt(d, "stat");
				m.IsNew = toInt(d, "new") == 1;
				MasterData.YakataData[m.Id] = m;
			}
		}
		makeList();
	}

	// A number of the mission, or the index-th of its list; empty when left out.
	static int toInt(Dictionary<string, object> d, string key, int index = -1, int empty = 0)
	{
		if (!d.ContainsKey(key)) return empty;
		if (index < 0) return Convert.ToInt32(d[key]);
		System.Collections.IList list = d[key] as System.Collections.IList;
		return list != null && index < list.Count ? Convert.ToInt32(list[index]) : empty;
	}

	void statusFailure(Dictionary<string, object> ret_data)
	{
		MainMenuScript.closeMenuInputMask();
		Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error], Vector2.zero, gameObject, "retry", "リトライ", null, null, "いいえ");
	}

	void retry()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		startCheck();
	}

	// Missions in SortId order.
	void makeList()
	{
		for (int i = itemParent.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(itemParent.transform.GetChild(i).gameObject);
		}
		List<m_yakata> list = new List<m_yakata>(MasterData.YakataData.Values);
		list.Sort((m_yakata a, m_yakata b) => a.SortId.CompareTo(b.SortId));
		for (int i = 0; i < list.Count; i++)
		{
			GameObject obj = Instantiate(itemTemplate);
			obj.transform.parent = itemParent.transform;
			obj.transform.localScale = itemTemplate.transform.localScale;
			obj.transform.localPosition = new Vector3(itemTemplate.transform.localPosition.x, itemTemplate.transform.localPosition.y + ItemInterval * i, itemTemplate.transform.localPosition.z);
			obj.name = "Yakata" + list[i].Id;
			MenuItemUtility item = obj.GetComponent<MenuItemUtility>();
			item.type = MenuCommon.MenuType.YakataTop;
			item.id = list[i].Id;
			obj.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
			obj.transform.Find("Title").GetComponent<UILabel>().text = list[i].Title;
			obj.transform.Find("Clear").gameObject.SetActive(list[i].Stat != m_yakata.Status.None);
			obj.transform.Find("New").gameObject.SetActive(list[i].IsNew);
			obj.SetActive(true);
		}
	}
}
