using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel holder of a body screen: loads the screen's panels by name from Resources/Prefab under
/// itself, keeps them, and shows one at a time.
/// </summary>
public class Menu_Root : MonoBehaviour
{
	Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();

	// The battles these screens start load their own panels.
	void Awake()
	{
		MenuBattlePrefabs.Prepare();
	}

	/// <summary>
	/// Shows the panel name (loaded on first use) and hides the others.
	/// </summary>
	public void loadPrefab(string name)
	{
		setActive(null, false);
		GameObject go;
		if (!mPrefabs.TryGetValue(name, out go) || go == null)
		{
			go = Instantiate(Resources.Load("Prefab/" + name)) as GameObject;
			go.name = name;
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			// Prefabs are blank here: the panel gets its script by name ("Exa_Top" -> Menu_ExaTop).
			System.Type panel = System.Type.GetType(name == "Endless_Entrance" ? "Menu_EndlessTop" : "Menu_" + name.Replace("_", ""));
			// The co-op panels ("Multi_Matching") live in their menu's namespace.
			if (panel == null) panel = System.Type.GetType("MultiPlayMenu.Menu_" + name.Replace("_", ""));
			if (panel != null && go.GetComponent(panel) == null) go.AddComponent(panel);
			if (panel != null) SetUpScroll(go.GetComponent(panel));
			if (name == "Exa_RankingMain")
			{
				Menu_ExaRankingMain main = go.GetComponent<Menu_ExaRankingMain>();
				SetUpRanking(main.goTop, main.goNormal);
				TopRow(main.goTop).GetComponent<Menu_ExaRankingTopData>().charaDat = PartySlots(TopRow(main.goTop));
			}
			else if (name == "Endless_RankingMain")
			{
				Menu_EndlessRankingMain main = go.GetComponent<Menu_EndlessRankingMain>();
				SetUpRanking(main.goTop, main.goNormal);
				TopRow(main.goTop).GetComponent<Menu_EndlessRankingTopData>().charaDat = PartySlots(TopRow(main.goTop));
			}
			else if (name == "Multi_Matching")
			{
				SetUpPartyRow(go.GetComponent<MultiPlayMenu.Menu_MultiMatching>().PTListOrgObj);
				// The main menu's party detail window shows a row's memoria in slots of its own.
				MultiPlayMenu.Menu_MultiPartyDetailWindow window = MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().multiplayPartyDetailWindow;
				window.goCharaDataArray = MemoriaSlots(window.gameObject);
				// Hidden until a row opens it (Initialize).
				window.gameObject.SetActive(false);
			}
			else if (name == "Endless_Entrance")
			{
				// The entry button: the party before the quest (the item that opens it with nothing else).
				GameObject entry = new GameObject("EntryButton", typeof(MenuItemUtility), typeof(UIButtonMessage));
				entry.transform.parent = go.transform;
				entry.GetComponent<MenuItemUtility>().type = MenuCommon.MenuType.YakataQuest;
				entry.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
			}
			else if (name == "Endless_EventInfo")
			{
				// The event info's lists: its reply's rankings and reward kinds, as their own screens show them.
				foreach (System.Type list in new[] { typeof(Menu_EndlessRankingList), typeof(Menu_EndlessMissionList) })
				{
					GameObject part = new GameObject(list.Name, list);
					part.transform.parent = go.transform;
					SetUpScroll(part.GetComponent(list));
				}
			}
			mPrefabs[name] = go;
		}
		go.SetActive(true);
		go.SendMessage("OnStart", SendMessageOptions.DontRequireReceiver);
		if (name == "Endless_EventInfo")
		{
			foreach (Transform part in go.transform)
			{
				part.SendMessage("OnStart", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// A list panel's scroll root carries its draggable setting from the start, so the setting is
	// ready when the first rows come.
	static void SetUpScroll(Component panel)
	{
		foreach (string field in new[] { "ScrollRoot", "panelObj" })
		{
			System.Reflection.FieldInfo f = panel.GetType().GetField(field);
			GameObject root = f != null ? f.GetValue(panel) as GameObject : null;
			if (root != null && root.GetComponent<BodyCommonDraggableSetting>() == null)
			{
				root.AddComponent<BodyCommonDraggableSetting>();
			}
		}
	}

	// The ranking lists' scroll panels are set up before their first rows come.
	static void SetUpRanking(GameObject top, GameObject normal)
	{
		foreach (GameObject list in new[] { top, normal })
		{
			list.transform.Find("ScrollPanel").gameObject.AddComponent<BodyCommonDraggableSetting>();
		}
	}

	static GameObject TopRow(GameObject top)
	{
		return top.transform.Find("RankingDragContents").gameObject;
	}

	// The top ranking rows show the party of each player, up to four memoria.
	static GameObject[] PartySlots(GameObject row)
	{
		GameObject[] slots = new GameObject[4];
		for (int i = 0; i < slots.Length; ++i)
		{
			slots[i] = row.transform.Find("Chara" + i).gameObject;
		}
		return slots;
	}

	// The co-op lobby's party row: four memoria slots, five support slots.
	static void SetUpPartyRow(GameObject row)
	{
		MultiPlayMenu.Menu_MultiPartyData data = row.GetComponent<MultiPlayMenu.Menu_MultiPartyData>();
		data.goCharaDataArray = MemoriaSlots(row);
		data.goSupportCharaDataArray = new GameObject[5];
		for (int i = 0; i < 5; ++i)
		{
			data.goSupportCharaDataArray[i] = row.transform.Find("Support" + i).gameObject;
		}
	}

	// A co-op party's four memoria slots (a lobby row's, the detail window's) of five over-fusion icons each.
	static GameObject[] MemoriaSlots(GameObject party)
	{
		GameObject[] slots = PartySlots(party);
		foreach (GameObject chara in slots)
		{
			MultiPlayMenu.Mrnu_MultiCharaData slot = chara.GetComponent<MultiPlayMenu.Mrnu_MultiCharaData>();
			slot.usOverFusionIconArray = new UISprite[5];
			for (int i = 0; i < 5; ++i)
			{
				slot.usOverFusionIconArray[i] = chara.transform.Find("OverFusion" + i).GetComponent<UISprite>();
			}
		}
		return slots;
	}

	/// <summary>
	/// The loaded panel name, or null.
	/// </summary>
	public GameObject getPrefab(string name)
	{
		GameObject go;
		return mPrefabs.TryGetValue(name, out go) ? go : null;
	}

	/// <summary>
	/// Shows or hides obj, or every loaded panel when obj is null.
	/// </summary>
	public void setActive(GameObject obj, bool active)
	{
		if (obj != null)
		{
			obj.SetActive(active);
			return;
		}
		foreach (GameObject go in mPrefabs.Values)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
