using UnityEngine;

/// <summary>
/// News window shown once a day in the main menu.
/// </summary>
public class DailyNewsWindow : MonoBehaviour
{
	public void selectOk()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
