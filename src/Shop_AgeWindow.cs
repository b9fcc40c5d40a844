using UnityEngine;

/// <summary>
/// Window explaining the monthly purchase limit by age; one shared instance from
/// Resources/Prefab/Shop_AgeWindow.
/// </summary>
public class Shop_AgeWindow : MonoBehaviour
{
	static GameObject mInstance = null;

	// The limit explanation and its close button.
	public GameObject detailWindow;

	public static GameObject GetInstance()
	{
		if (mInstance == null)
		{
			mInstance = Instantiate(Resources.Load("Prefab/Shop_AgeWindow")) as GameObject;
			mInstance.name = "Shop_AgeWindow";
			mInstance.SetActive(false);
		}
		return mInstance;
	}

	public static bool isOpenWindow()
	{
		return mInstance != null && mInstance.activeSelf;
	}

	/// <summary>
	/// Shows (true) or hides the explanation; hiding closes the window.
	/// </summary>
	public void CheckWidowActive(bool active)
	{
		detailWindow.SetActive(active);
		if (active)
		{
			MainMenuScript.dispMenuInputMask();
		}
		else
		{
			MainMenuScript.closeMenuInputMask();
			gameObject.SetActive(false);
		}
	}

	void pushClose()
	{
		SoundDrv.PlaySe("se1001");
		CheckWidowActive(false);
	}
}
