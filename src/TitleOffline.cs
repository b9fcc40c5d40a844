using System.IO;
using UnityEngine;

/// <summary>
/// The title's offline menu: the guide to the offline version with its convert button, the
/// conversion (OfflineConvert, which reports back through finishOfflineConvert, or
/// dispOfflineGuide when cancelled) and, once converted data is there, the button that starts the
/// offline version: the local database is read back and the offline main menu opens.
/// </summary>
public class TitleOffline : MonoBehaviour
{
	/// <summary>The offline main menu's scene (root MainMenuScriptOffline).</summary>
	public const string MainMenuOfflineScene = "MainMenuOffline";

	// Made in Awake, not wired in a scene.
	// オフライン版の案内
	private GameObject offlineGuide;
	// オフライン版の開始ボタン (変換済みのときだけ)
	private GameObject offlineStartButton;
	// オフライン版への変換
	private OfflineConvert offlineConvert;

	static TitleOffline()
	{
		// The offline main menu and the body scenes it loads by name.
		SeqList.Entry(MainMenuOfflineScene, "MainMenuScriptOffline");
		SeqList.Entry("Offline_Home", "HomeOffline");
		SeqList.Entry("Offline_ItemList", "ItemListScriptOffline");
		SeqList.Entry("Offline_Pict_Check", "PictScriptOffline");
	}

	void Awake()
	{
		// Scene files are not written: the guide and its buttons are made here, under the title's
		// main panel when there is one, so they show with it.
		TitleScript title = GetComponent<TitleScript>();
		Transform parent = (title != null && title.titleMain != null) ? title.titleMain.transform : transform;

		offlineGuide = new GameObject("OfflineGuide");
		offlineGuide.transform.parent = parent;
		addButton("OfflineConvertButton", offlineGuide, gameObject, "pushOfflineConvert");
		offlineStartButton = addButton("OfflineStartButton", offlineGuide, gameObject, "pushOfflineStart");

		// The converter is woken only once its menu is set, so the menu is this one.
		GameObject convert = new GameObject("OfflineConvert");
		convert.SetActive(false);
		convert.transform.parent = transform;
		offlineConvert = convert.AddComponent<OfflineConvert>();
		offlineConvert.offlineMenu = this;
		convert.SetActive(true);
		UIButtonMessage cancel = offlineConvert.cancelButton.AddComponent<UIButtonMessage>();
		offlineConvert.cancelButton.AddComponent<BoxCollider>();
		cancel.target = convert;
		cancel.functionName = "selectCancelButton";

		dispOfflineGuide();
	}

	// A button under parent whose click sends function_name to target (HomeOffline makes its own so too).
	public static GameObject addButton(string name, GameObject parent, GameObject target, string function_name)
	{
		GameObject button = new GameObject(name);
		button.transform.parent = parent.transform;
		button.AddComponent<BoxCollider>();
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function_name;
		return button;
	}

	/// <summary>
	/// Shows the guide; the start button only when converted data is there.
	/// </summary>
	public void dispOfflineGuide()
	{
		// A cancelled conversion leaves its progress and cancel button up: the guide replaces them.
		offlineConvert.insertProgress.SetActive(false);
		offlineConvert.cancelButton.SetActive(false);
		offlineGuide.SetActive(true);
		offlineStartButton.SetActive(OfflineDatabase.isConverted());
	}

	/// <summary>
	/// The conversion is done: back to the guide, now with the start button.
	/// </summary>
	public void finishOfflineConvert()
	{
		dispOfflineGuide();
	}

	private void pushOfflineConvert()
	{
		SoundDrv.PlaySe("se1001");
		offlineGuide.SetActive(false);
		// The conversion rebuilds the database folder, so earlier converted data counts as gone
		// until this one finishes (a cancel leaves no start button over half-written tables).
		if (File.Exists(UserData.OfflineConvertedFileName))
		{
			File.Delete(UserData.OfflineConvertedFileName);
		}
		offlineConvert.startFetchMaster();
	}

	private void pushOfflineStart()
	{
		if (!OfflineDatabase.isConverted())
		{
			return;
		}
		SoundDrv.PlaySe("se1001");
		OfflineDatabase.loadAll();
		Application.LoadLevel(MainMenuOfflineScene);
	}
}
