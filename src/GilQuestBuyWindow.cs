/*
 * Shows the title of a map's first quest with menu input masked. The info button hides the window
 * and fetches quest info one quest at a time, each reply coming back into getNextInfo, then hands
 * the gathered info and clear bonuses to the gil-quest info manager. reopen shows the window and
 * masks input again; pushClose hides it and lifts the mask.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window shown for a gil-quest map that is not open yet; it comes back after the info panel
/// opened from it is closed.
/// </summary>
public class GilQuestBuyWindow : MonoBehaviour
{
	public UILabel questTitle;

	public int MapId { get; private set; }

	// 情報パネルに渡す、クエストごとのクリアボーナス
	List<List<Menu_QuestScript.QuestClearBonus>> mClearBonus = new List<List<Menu_QuestScript.QuestClearBonus>>();

	public void dispWindow(int map_id)
	{
		MapId = map_id;
		// Quest number 1 supplies the title; with no such quest the title is empty.
		m_quest quest = m_quest.findQuest(map_id, 1);
		questTitle.text = quest != null ? quest.GTitle : string.Empty;
		reopen();
	}

	public void reopen()
	{
		gameObject.SetActive(true);
		// pushInfo leaves this mask on; in this class only pushClose lifts it.
		MainMenuScript.dispMenuInputMask();
	}

	// 情報ボタン: マップのクエストを 1 から順に取得し (Quest_getinfomation)、揃ったらギルクエスト情報
	// パネルへ (Menu_QuestScript.InfoList に集める; パネルを閉じるとこの窓に戻る)
	public void pushInfo()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>().InfoList.Clear();
		mClearBonus.Clear();
		// The null info adds nothing, so this call only starts the fetch of quest 1.
		getNextInfo(null, null);
	}

	// 取得した情報を足し、次のクエストがあれば取得、なければ情報パネルを開く
	void getNextInfo(Menu_QuestScript.QuestInfomaton info, List<Menu_QuestScript.QuestClearBonus> bonus)
	{
		Menu_QuestScript menu = Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>();
		if (info != null)
		{
			menu.InfoList.Add(info);
			mClearBonus.Add(bonus);
		}
		// The next quest number is the count plus one: with quests 1 and 2 added it asks for 3. It
		// stops at the first number that has no quest.
		if (m_quest.findQuest(MapId, menu.InfoList.Count + 1) != null)
		{
			new GameObject("quest_getinfomation").AddComponent<Quest_getinfomation>().startGet(menu, true, MapId, menu.InfoList.Count + 1, false, getNextInfo);
		}
		else
		{
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().GilQuestInfomationManager.Initialize(MapId, menu.InfoList, mClearBonus);
		}
	}

	public void pushClose()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		MainMenuScript.closeMenuInputMask();
	}
}
