using UnityEngine;

/// <summary>
/// Confirmation window of the rookie login bonus.
/// </summary>
public class RookieBonusConfirmWindow : MonoBehaviour
{
	public void pushNo()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
