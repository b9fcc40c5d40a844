using UnityEngine;

/// <summary>
/// Result window of collecting every board reward at once.
/// </summary>
public class CollectWindow : MonoBehaviour
{
	public void selectOk()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
