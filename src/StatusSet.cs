using UnityEngine;

/// <summary>
/// One status row of the memoria status window: the value, and the over fusion and plus fusion
/// parts added to it (shown only when above 0); percent rows get a "%".
/// </summary>
public class StatusSet : MonoBehaviour
{
	public UILabel valueLabel;
	public UILabel overFusionLabel;
	public UILabel plusFusionLabel;
	public UILabel addLabel;

	public void Initialize(int value, int over_fusion, int plus_fusion, int add_value, bool is_percent)
	{
		string unit = is_percent ? "%" : "";
		valueLabel.text = value + unit;
		setPart(overFusionLabel, over_fusion);
		setPart(plusFusionLabel, plus_fusion);
		setPart(addLabel, add_value);
	}

	private static void setPart(UILabel label, int value)
	{
		label.gameObject.SetActive(value > 0);
		label.text = "+" + value;
	}
}
