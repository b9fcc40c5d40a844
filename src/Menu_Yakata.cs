using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission list (scene "Menu_Yakata"): one button per mission of the master, with its state from
/// the server; a button opens the mission on Menu_YakataQuest.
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
		// {"yakata": [{"id", "stat", "new"}]}; a mission the reply leaves out keeps its state.
		if (ret_data.ContainsKey("yakata") && ret_data["yakata"] is Dictionary<string, object>[])
		{
			foreach (Dictionary<string, object> d in (Dictionary<string, object>[])ret_data["yakata"])
			{
				int id = Convert.ToInt32(d["id"]);
				if (MasterData.YakataData.ContainsKey(id))
				{
					MasterData.YakataData[id].Stat = (m_yakata.Status)Convert.ToInt32(d["stat"]);
					MasterData.YakataData[id].IsNew = d.ContainsKey("new") && Convert.ToInt32(d["new"]) == 1;
				}
			}
		}
		makeList();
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
			GameObject obj = Instantiate(itemTemplate) as GameObject;
			obj.transform.parent = itemParent.transform;
			obj.transform.localScale = itemTemplate.transform.localScale;
			obj.transform.localPosition = new Vector3(itemTemplate.transform.localPosition.x, itemTemplate.transform.localPosition.y + ItemInterval * i, itemTemplate.transform.localPosition.z);
			obj.name = "Yakata" + list[i].Id;
			MenuItemUtility item = obj.GetComponent<MenuItemUtility>();
			item.type = MenuCommon.MenuType.YakataTop;
			item.id = list[i].Id;
			obj.transform.Find("Title").GetComponent<UILabel>().text = list[i].Title;
			obj.transform.Find("Clear").gameObject.SetActive(list[i].Stat != m_yakata.Status.None);
			obj.transform.Find("New").gameObject.SetActive(list[i].IsNew);
			obj.SetActive(true);
		}
	}
}
