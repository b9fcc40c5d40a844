using UnityEngine;

/// <summary>
/// Loads and clears the scenes laid over the main menu (board play, fusion and plate effects,
/// gear result). The load itself runs in MainMenuScript.LateUpdate once the fade-out has ended.
/// </summary>
public class DeployMenuScript : MonoBehaviour
{
	public static DeployMenuScript DeployMenuScriptObject { get; private set; }
	// True from the request until the overlay is attached (or cleared).
	public static bool DeployMenuLoading { get; private set; }

	GameObject mClearReceiver;
	string mClearMethod;

	void Awake()
	{
		DeployMenuScriptObject = this;
		DeployMenuLoading = false;
	}

	/// <summary>
	/// Fades out, then MainMenuScript loads scene_name additively and attaches its root object.
	/// </summary>
	public void readOnMenuDeployScene(string scene_name)
	{
		DeployMenuLoading = true;
		MainMenuScript.dispMenuInputMaskAlpha();
		MainMenuScript.asyncDeployMenuTempSceneName = scene_name;
		MainMenuScript.DeployMenuLoadFlag = true;
		Fade.fadeObject.StartFadeOut();
	}

	/// <summary>
	/// Fades out, removes the overlay, shows the menu again and then sends method to receiver.
	/// </summary>
	public void clearAllDeployMenuObject(GameObject receiver, string method)
	{
		mClearReceiver = receiver;
		mClearMethod = method;
		MainMenuScript.dispMenuInputMaskAlpha();
		Fade.fadeObject.StartFadeOut(gameObject, "finishClearFadeOut");
	}

	void finishClearFadeOut()
	{
		clearAllDeployMenuObjectNoFade();
		MainMenuScript.setAllMenuActive(true);
		MainMenuScript.closeMenuInputMaskAlpha();
		if (mClearReceiver != null && !string.IsNullOrEmpty(mClearMethod))
		{
			mClearReceiver.SendMessage(mClearMethod, SendMessageOptions.DontRequireReceiver);
		}
		mClearReceiver = null;
		mClearMethod = null;
		Fade.fadeObject.StartFadeIn();
	}

	/// <summary>
	/// Removes every overlay object at once.
	/// </summary>
	public void clearAllDeployMenuObjectNoFade()
	{
		Transform root = MainMenuScript.mainMenuScript.onMenuDeployManager.transform;
		for (int i = root.childCount - 1; i >= 0; i--)
		{
			Destroy(root.GetChild(i).gameObject);
		}
		DeployMenuLoading = false;
	}
}
