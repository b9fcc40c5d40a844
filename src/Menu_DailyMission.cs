using UnityEngine;

/// <summary>
/// The daily missions open on the daily quest screen (scene "Menu_DailyQuest"); this holds what a
/// mission banner hands to it.
/// </summary>
public static class Menu_DailyMission
{
	// Difficulty of the banner tapped last.
	public static int displayMissionDifficulty = 0;

	public static GameObject MenuDailyMissionScriptObject
	{
		get { return Menu_DailyQuest.MenuDailyQuestScriptObject; }
	}
}
