using UnityEngine;

/// <summary>
/// The title scene's root. Its main panel appears a few frames after start (TitleDebug000); a tap
/// on the start button goes on to the download scene, which creates the user if needed and loads
/// the master data before the main menu.
/// </summary>
public class TitleScript : MonoBehaviour
{
	public GameObject titleMain;

	void Awake()
	{
		// The user's state starts afresh at the title; the settings kept on the device are read back.
		MenuCommon.InitUserData(true);

		// Scene files are not written: the panel and its button are made here.
		titleMain = new GameObject("TitleMain");
		titleMain.transform.parent = transform;
		titleMain.SetActive(false);

		GameObject button = new GameObject("StartButton");
		button.transform.parent = titleMain.transform;
		button.AddComponent<BoxCollider>();
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = "pushStart";

		TitleDebug000 debug = gameObject.AddComponent<TitleDebug000>();
		debug.gobjMain = titleMain;
		gameObject.AddComponent<NCMBInit>();
		gameObject.AddComponent<TitleOffline>();
	}

	private void pushStart()
	{
		SeqList.Menu_DownLoading.EntryLoading();
	}
}
