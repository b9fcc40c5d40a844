using UnityEngine;

/// <summary>
/// The guide message under the picross board: the child object named after the message is shown.
/// </summary>
public class PrsHowToMessage : MonoBehaviour
{
	public enum E_HowToMsg
	{
		None,
		HintRoulette,
		Congratulations,
	}

	static E_HowToMsg sMessage = E_HowToMsg.None;
	static PrsHowToMessage sInstance;

	public static E_HowToMsg Message
	{
		get { return sMessage; }
	}

	void Awake()
	{
		sInstance = this;
		Show();
	}

	void OnDestroy()
	{
		if (sInstance == this) { sInstance = null; }
	}

	public static void SelectMessage(E_HowToMsg msg)
	{
		sMessage = msg;
		if (sInstance != null) { sInstance.Show(); }
	}

	void Show()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(child.name == sMessage.ToString());
		}
	}
}
