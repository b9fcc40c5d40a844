// Part of the NGUI stand-in: a slider / progress bar; keeps its value and reports changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	// Left unwired: null means no receiver.
	[System.NonSerialized]
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	public int numberOfSteps = 0;

	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (mValue == val) return;
			mValue = val;
			if (onValueChange != null) onValueChange(val);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
