using UnityEngine;

/// <summary>
/// Exchange confirmation window of the scrip shop.
/// </summary>
public class ScripShopWindow : MonoBehaviour
{
	public void selectNo()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
