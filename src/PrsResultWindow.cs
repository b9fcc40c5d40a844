using UnityEngine;

/// <summary>
/// The picross result: clear time and the perfect, first-clear and new-record marks; its buttons
/// go on through PicrossMain.
/// </summary>
public class PrsResultWindow : MonoBehaviour
{
	string mText = string.Empty;

	public string Text
	{
		get { return mText; }
	}

	public void Initialize()
	{
		int time = PictResData.clearTime;
		mText = "TIME " + (time / 60).ToString() + ":" + (time % 60).ToString("00");
		if (PictResData.isPerfect) { mText += "\nPERFECT"; }
		if (PictResData.isFirstPlay) { mText += "\nFIRST CLEAR"; }
		if (PictResData.isNewRecord) { mText += "\nNEW RECORD"; }

		UILabel label = GetComponent<UILabel>();
		if (label == null) { label = gameObject.AddComponent<UILabel>(); }
		label.text = mText;
	}

	public void pushConfirmButton()
	{
		SendToMain("OnClearNextBtn");
	}

	public void pushConfirmItemGetBtn()
	{
		SendToMain("OnItemGetNext");
	}

	void SendToMain(string method)
	{
		SoundDrv.PlaySe("se1001");
		// The scene root names PicrossMain's object after it.
		GameObject main = GameObject.Find("PicrossMain");
		if (main != null) { main.SendMessage(method); }
	}
}
