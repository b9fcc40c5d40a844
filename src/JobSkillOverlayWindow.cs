using UnityEngine;

/// <summary>
/// Overlay window explaining a job skill; a tap on its mask closes it.
/// </summary>
public class JobSkillOverlayWindow : MonoBehaviour
{
	public void closeWindow()
	{
		gameObject.SetActive(false);
	}

	public void touchMask()
	{
		SoundDrv.PlaySe("se1001");
		closeWindow();
	}
}
