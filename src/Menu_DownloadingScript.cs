using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The download scene: creates the user on the first start (Login_create, then the name input and
/// Info_setname), then downloads the master data (MasterVersion_fetch, then Master_fetch's phases
/// 0 to 4, each handed back here) and goes on to the main menu.
/// </summary>
public class Menu_DownloadingScript : MonoBehaviour
{
	public enum DLMenuPhase
	{
		CreateUser,
		NameInput,
		NameSend,
		MasterDownload,
		Finish,
	}

	public static DLMenuPhase FlowPhase;
	public static GameObject DownloadingScriptObject;

	public GameObject nameInputWindow;
	public UIInput nameInput;
	public UISlider loadingGauge;

	void Awake()
	{
		DownloadingScriptObject = gameObject;

		// Scene files are not written: the gauge and the name input window are made here.
		loadingGauge = new GameObject("LoadingGauge").AddComponent<UISlider>();
		loadingGauge.transform.parent = transform;

		nameInputWindow = new GameObject("NameInputWindow");
		nameInputWindow.transform.parent = transform;
		nameInput = new GameObject("NameInput").AddComponent<UIInput>();
		nameInput.transform.parent = nameInputWindow.transform;
		GameObject ok = new GameObject("NameOKButton");
		ok.transform.parent = nameInputWindow.transform;
		ok.AddComponent<BoxCollider>();
		UIButtonMessage message = ok.AddComponent<UIButtonMessage>();
		message.target = gameObject;
		message.functionName = "pushNameOK";
		nameInputWindow.SetActive(false);
	}

	void Start()
	{
		if (File.Exists(UserData.SaveDataFileName))
		{
			MenuCommon.UserSave = SaveLoadUtility.LoadBinary<UserData.Save>(UserData.SaveDataFileName, UserData.SaveDataCryptoKey);
			startMasterDownload();
			return;
		}

		// First start: the device's user id is made and kept before the account is created.
		MenuCommon.UserSave = new UserData.Save();
		MenuCommon.UserSave.Uuid = Guid.NewGuid().ToString();
		SaveLoadUtility.SaveBinary(UserData.SaveDataFileName, MenuCommon.UserSave, UserData.SaveDataCryptoKey);

		FlowPhase = DLMenuPhase.CreateUser;
		new GameObject("Login_create").AddComponent<Login_create>().startCreate();
	}

	void Update()
	{
		// Info_setname publishes its outcome through static flags.
		if (FlowPhase == DLMenuPhase.NameSend && Info_setname.IsFinish)
		{
			if (Info_setname.IsNG)
			{
				dispNameInput();
			}
			else
			{
				startMasterDownload();
			}
		}
	}

	public void dispNameInput()
	{
		FlowPhase = DLMenuPhase.NameInput;
		nameInputWindow.SetActive(true);
	}

	private void pushNameOK()
	{
		if (string.IsNullOrEmpty(nameInput.text)) return;

		nameInputWindow.SetActive(false);
		FlowPhase = DLMenuPhase.NameSend;
		Info_setname.Initialize();
		new GameObject("Info_setname").AddComponent<Info_setname>().startSet(nameInput.text);
	}

	private void startMasterDownload()
	{
		FlowPhase = DLMenuPhase.MasterDownload;
		LoadingGaugeUpdate(0f);
		new GameObject("MasterVersion_fetch").AddComponent<MasterVersion_fetch>().startFetch();
	}

	public void LoadingGaugeUpdate(float rate)
	{
		loadingGauge.sliderValue = rate;
	}

	/// <summary>
	/// Master_fetch hands each finished phase back here; the next phase carries the count on.
	/// </summary>
	public void DLMasterContinue(int phase, int count)
	{
		GameObject masterdl = new GameObject("masterdl");
		masterdl.tag = "MasterData";
		Master_fetch fetch = masterdl.AddComponent<Master_fetch>();
		fetch.downloadPhase = phase;
		fetch.downloadCount = count;
		fetch.startFetch();
	}

	public void finishDLMaster()
	{
		FlowPhase = DLMenuPhase.Finish;
		LoadingGaugeUpdate(1f);
		SeqList.MainMenu.EntryLoading();
	}

	public static void startIndicator()
	{
		Utility.startIndicator();
	}

	public static void endIndicator()
	{
		Utility.endIndicator();
	}
}
