using UnityEngine;

/// <summary>
/// One equipment slot row of the memoria status window: item name and its free-slot and
/// limit-over marks.
/// </summary>
public class SlotSet : MonoBehaviour
{
	public UILabel nameLabel;
	public GameObject lockMark;
	public GameObject freeSlotMark;
	public GameObject limitOverMark;

	public void Initialize(string item_name, bool is_lock, bool free_slot, bool limit_over)
	{
		nameLabel.text = item_name;
		lockMark.SetActive(is_lock);
		freeSlotMark.SetActive(free_slot);
		limitOverMark.SetActive(limit_over);
	}
}
