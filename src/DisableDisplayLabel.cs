using UnityEngine;

/// <summary>
/// Why a list entry cannot be chosen: while isEnabled a tap on the entry shows reason on its label
/// for a moment instead of choosing it.
/// </summary>
public class DisableDisplayLabel : MonoBehaviour
{
	public const float DisplaySeconds = 1.5f;

	public bool isEnabled = false;
	public string reason = string.Empty;
	public UILabel label;

	private float displayTime = 0f;

	public void startDisableDisplay()
	{
		label.text = reason;
		label.gameObject.SetActive(true);
		displayTime = DisplaySeconds;
	}

	void Update()
	{
		if (displayTime > 0f)
		{
			displayTime -= Time.deltaTime;
			if (displayTime <= 0f)
			{
				label.gameObject.SetActive(false);
			}
		}
	}
}
