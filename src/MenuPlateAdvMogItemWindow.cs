using UnityEngine;

/// <summary>
/// Window of the plate-draw result for a bonus meant for the adventure moogle: shows the item and,
/// on OK, hands back to MenuPlateItemController for the next bonus.
/// </summary>
public class MenuPlateAdvMogItemWindow : MonoBehaviour
{
	int mType = -1;
	int mId = -1;

	public int Type
	{
		get { return mType; }
	}

	public int Id
	{
		get { return mId; }
	}

	public void Initialize()
	{
		mType = -1;
		mId = -1;
	}

	public void Set(int type, int id)
	{
		mType = type;
		mId = id;
		gameObject.SetActive(true);
		UISprite icon = GetComponentInChildren<UISprite>();
		if (icon != null)
		{
			icon.spriteName = "Item_" + id.ToString();
		}
	}

	void OnOk()
	{
		gameObject.SetActive(false);
		MenuPlateItemController controller = FindObjectOfType<MenuPlateItemController>();
		if (controller != null)
		{
			controller.gameObject.SendMessage("pushConfirmButton");
		}
	}
}
