using UnityEngine;

/// <summary>
/// Window showing an item just received in the main menu.
/// </summary>
public class ItemGetWindow : MonoBehaviour
{
	public void Close()
	{
		gameObject.SetActive(false);
	}
}
