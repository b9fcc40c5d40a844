using UnityEngine;

/// <summary>
/// Sends functionName to target (with this object) when the button is held for holdTime seconds.
/// Disabling the component turns the long tap off.
/// </summary>
public class LongtapButton : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public float holdTime = 0.5f;

	bool mPressed = false;
	float mPressTime;

	public void Initialize()
	{
		mPressed = false;
	}

	void OnPress(bool pressed)
	{
		if (!enabled)
		{
			return;
		}
		mPressed = pressed;
		mPressTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (mPressed && Time.realtimeSinceStartup - mPressTime >= holdTime)
		{
			// Once per press.
			mPressed = false;
			if (target != null && !string.IsNullOrEmpty(functionName))
			{
				target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
