using UnityEngine;

/// <summary>
/// Why a list entry cannot be chosen: while isEnabled, reason is shown on the entry's label.
/// </summary>
public class DisableDisplayLabel : MonoBehaviour
{
	public bool isEnabled = false;
	public string reason = string.Empty;
	public UILabel label;

	void LateUpdate()
	{
		if (label != null)
		{
			label.gameObject.SetActive(isEnabled);
			label.text = reason;
		}
	}
}
