using UnityEngine;

/// <summary>
/// The prefabs the exa and endless battles load by themselves, as their inspector wires them (their
/// blank stand-ins have no slots). The exa entry panel (Prefab/Exa_Entry) is given Menu_ExaEntry
/// with its per-slot parts (five fever reel icons, five item buttons with their names, prices,
/// frames and icons, five used-item icons, and the monster's animation), and the endless
/// next-battle windows their floor map, so each copy has them.
/// </summary>
public static class MenuBattlePrefabs
{
	// Reel icons and item slots (Menu_ExaEntry.eItemBtn).
	const int c_reelIconNum = 5;
	const int c_itemNum = (int)Menu_ExaEntry.eItemBtn.last;

	public static void Prepare()
	{
		PrepareExaEntry();
		// The next-battle windows' item slots are only ever hidden, so they have none.
		foreach (string name in new[] { "Prefab/Endless_NextBattle", "Prefab/Endless_NextBattleUFO" })
		{
			GameObject window = Resources.Load<GameObject>(name);
			Menu_EndlessNextBattle next = window.GetComponent<Menu_EndlessNextBattle>() ?? window.AddComponent<Menu_EndlessNextBattle>();
			if (next.goItem != null)
			{
				continue;
			}
			next.goItem = new GameObject[0];
			next.ulItemName = new UILabel[0];
			next.usEffectNum = new UISprite[0];
			// The floor map sits at the window's top, so its own parts are wired like it.
			next.scrollFloorMap = window.transform.Find("scrollFloorMap").gameObject.AddComponent<Menu_EndlessScrollFloorMap>();
		}
	}

	static void PrepareExaEntry()
	{
		GameObject prefab = Resources.Load<GameObject>("Prefab/Exa_Entry");
		if (prefab.GetComponent<Menu_ExaEntry>() != null && prefab.GetComponent<Menu_ExaEntry>().goItemBtn != null)
		{
			return;
		}
		Menu_ExaEntry entry = prefab.GetComponent<Menu_ExaEntry>() ?? prefab.AddComponent<Menu_ExaEntry>();
		entry.fIcon = Parts<UISprite>(prefab, "fIcon", c_reelIconNum);
		entry.goItemBtn = new GameObject[c_itemNum];
		entry.ulItemName = new UILabel[c_itemNum];
		entry.ulItemPrice = new UILabel[c_itemNum];
		entry.usItemFrame = new UISprite[c_itemNum];
		entry.usItemIcon = new UISprite[c_itemNum];
		for (int i = 0; i < c_itemNum; ++i)
		{
			Transform btn = prefab.transform.Find("ItemBtn" + i);
			entry.goItemBtn[i] = btn.gameObject;
			entry.ulItemName[i] = btn.Find("Name").GetComponent<UILabel>();
			entry.ulItemPrice[i] = btn.Find("Price").GetComponent<UILabel>();
			entry.usItemFrame[i] = btn.Find("Frame").GetComponent<UISprite>();
			entry.usItemIcon[i] = btn.Find("Icon").GetComponent<UISprite>();
		}
		UISprite[] icons = Parts<UISprite>(prefab, "ItemIcon", c_itemNum);
		entry.goItemIcon = System.Array.ConvertAll(icons, s => s.gameObject);
		// The monster shown: one standing animation.
		entry.goMonster = prefab.transform.Find("goMonster").gameObject;
		entry.goMonster.AddComponent<CharaMgr>().gobjAnimList = new GameObject[] { entry.goMonster.transform.Find("Anim").gameObject };
	}

	static T[] Parts<T>(GameObject prefab, string name, int num) where T : Component
	{
		T[] parts = new T[num];
		for (int i = 0; i < num; ++i)
		{
			parts[i] = prefab.transform.Find(name + i).GetComponent<T>();
		}
		return parts;
	}
}
