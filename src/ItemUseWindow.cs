using UnityEngine;

/// <summary>
/// Confirmation window for using an item from its detail window.
/// </summary>
public class ItemUseWindow : MonoBehaviour
{
	public UILabel itemName;
	u_item mItem;

	public void dispWindow(u_item item)
	{
		mItem = item;
		itemName.text = item.getItemName();
		gameObject.SetActive(true);
	}

	public bool isEnableWindow()
	{
		return gameObject.activeSelf;
	}

	public void selectNo()
	{
		SoundDrv.PlaySe("se1001");
		mItem = null;
		gameObject.SetActive(false);
	}
}
