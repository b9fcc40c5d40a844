using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Mission list of a difficulty: each mission with its reward and progress (entrance), or only the
/// missions just cleared (result). selectOk closes it.
/// </summary>
public class ChocoboMissionWindow : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel missionLabel;

	// Entrance: every mission of the difficulty, cleared ones marked.
	public void setChocoboMission(List<int> clear_mission, Dictionary<int, int> mission_progress, int difficult)
	{
		StringBuilder text = new StringBuilder();
		foreach (m_chocobo_mission mission in m_chocobo_mission.getMissionList(difficult).Values)
		{
			bool isClear = clear_mission != null && clear_mission.Contains(mission.Id);
			int progress = mission_progress != null && mission_progress.ContainsKey(mission.Id) ? mission_progress[mission.Id] : 0;
			if (isClear)
			{
				progress = mission.TargetClearNum;
			}
			text.AppendLine(string.Format("{0}{1} {2}/{3}", isClear ? "[FFB900]" : "", mission.Title, progress, mission.TargetClearNum) + (isClear ? "[-]" : ""));
			text.AppendLine("  " + rewardText(mission));
		}
		display("ミッション", text.ToString());
	}

	// Result: the missions cleared in this run.
	public void setClearChocoboMission(List<int> clear_mission, int difficult)
	{
		StringBuilder text = new StringBuilder();
		foreach (m_chocobo_mission mission in m_chocobo_mission.getMissionList(difficult).Values)
		{
			if (clear_mission.Contains(mission.Id))
			{
				text.AppendLine(mission.Title);
				text.AppendLine("  " + rewardText(mission));
			}
		}
		display("ミッションクリア", text.ToString());
	}

	public void selectOk()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}

	private static string rewardText(m_chocobo_mission mission)
	{
		if (mission.Reward == null)
		{
			return string.Empty;
		}
		return MenuCommon.GetItemName((int)mission.Reward.Type, mission.Reward.Id) + "x" + mission.Reward.Amount;
	}

	private void display(string title, string text)
	{
		titleLabel.text = title;
		missionLabel.text = text.TrimEnd();
		gameObject.SetActive(true);
	}
}
