using UnityEngine;

/// <summary>
/// Event announcement strip of the main menu, shown when the menu starts and an announcement is
/// waiting.
/// </summary>
public class EventAnnounce : MonoBehaviour
{
	public static bool haveAnnounce = false;

	public void StartEventAnnounce()
	{
		gameObject.SetActive(true);
		// Shown once.
		haveAnnounce = false;
	}
}
