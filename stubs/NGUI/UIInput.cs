// Part of the NGUI stand-in: a text input; keeps its text and reports a submit.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public UILabel label;
	public int maxChars = 0;
	// Left unwired: null means the input's own object.
	[System.NonSerialized]
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			if (label != null) label.text = mText;
		}
	}

	public bool selected { get; set; }

	// Typed characters, as the input camera sends them.
	void OnInput(string input)
	{
		text = mText + input;
	}

	// Called when the player confirms the text.
	public void Submit()
	{
		if (onSubmit != null) onSubmit(mText);
		if (eventReceiver == null) eventReceiver = gameObject;
		if (!string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
	}
}
