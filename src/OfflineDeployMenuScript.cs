using UnityEngine;

/// <summary>
/// Loads and clears the scenes laid over the offline main menu (board play). The load itself runs
/// in MainMenuScriptOffline.LateUpdate once the fade-out has ended. It lives on the menu's
/// onMenuDeployManager, the parent of the laid-over scene's root.
/// </summary>
public class OfflineDeployMenuScript : MonoBehaviour
{
	static OfflineDeployMenuScript mDeployMenuScriptObject;

	public static OfflineDeployMenuScript DeployMenuScriptObject
	{
		get
		{
			// Scene files are not written: the component is put on the menu's deploy parent on
			// first use.
			if (mDeployMenuScriptObject == null && MainMenuScriptOffline.mainMenuOffline != null)
			{
				mDeployMenuScriptObject = MainMenuScriptOffline.mainMenuOffline.onMenuDeployManager.AddComponent<OfflineDeployMenuScript>();
			}
			return mDeployMenuScriptObject;
		}
	}

	// True from the request until the overlay is attached (or cleared).
	public static bool DeployMenuLoading { get; private set; }

	GameObject mClearReceiver;
	string mClearMethod;

	void Awake()
	{
		mDeployMenuScriptObject = this;
		DeployMenuLoading = false;
	}

	/// <summary>
	/// Fades out, then MainMenuScriptOffline loads scene_name additively and attaches its root
	/// object.
	/// </summary>
	public void readOnMenuDeployScene(string scene_name)
	{
		DeployMenuLoading = true;
		MainMenuScriptOffline.mainMenuOffline.dispMenuInputMaskAlpha();
		MainMenuScriptOffline.mainMenuOffline.AsyncDeployMenuTempSceneName = scene_name;
		MainMenuScriptOffline.mainMenuOffline.DeployMenuLoadFlag = true;
		Fade.fadeObject.StartFadeOut();
	}

	/// <summary>
	/// Fades out, removes the overlay, shows the menu again and then sends method to receiver.
	/// </summary>
	public void clearAllDeployMenuObject(GameObject receiver, string method)
	{
		mClearReceiver = receiver;
		mClearMethod = method;
		MainMenuScriptOffline.mainMenuOffline.dispMenuInputMaskAlpha();
		Fade.fadeObject.StartFadeOut(gameObject, "finishClearFadeOut");
	}

	void finishClearFadeOut()
	{
		clearAllDeployMenuObjectNoFade();
		MainMenuScriptOffline.mainMenuOffline.setAllMenuActive(true);
		MainMenuScriptOffline.mainMenuOffline.closeMenuInputMaskAlpha();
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
		Transform root = transform;
		for (int i = root.childCount - 1; i >= 0; i--)
		{
			Destroy(root.GetChild(i).gameObject);
		}
		DeployMenuLoading = false;
	}
}
