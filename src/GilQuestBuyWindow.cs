using UnityEngine;

/// <summary>
/// Window shown for a gil-quest map that is not open yet; it comes back after the info panel
/// opened from it is closed.
/// </summary>
public class GilQuestBuyWindow : MonoBehaviour
{
	public UILabel questTitle;

	public int MapId { get; private set; }

	public void dispWindow(int map_id)
	{
		MapId = map_id;
		m_quest quest = m_quest.findQuest(map_id, 1);
		questTitle.text = quest != null ? quest.GTitle : string.Empty;
		reopen();
	}

	public void reopen()
	{
		gameObject.SetActive(true);
		MainMenuScript.dispMenuInputMask();
	}

	public void pushClose()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
		MainMenuScript.closeMenuInputMask();
	}
}
