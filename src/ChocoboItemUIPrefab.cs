using UnityEngine;

/// <summary>
/// The bag's parts of the dungeon's UI prefab (Prefab/ChocoboItemUI) as its inspector wires them,
/// deeper than its blank stand-in holds: a bag cell and a party slot take their long tap and
/// collider on their own object (their press and the drop's ray), the dust box its colour switch,
/// and each member's five slots sit in a row beside the bag.
/// </summary>
public static class ChocoboItemUIPrefab
{
	// Frames before a press counts, and counted frames to the long tap.
	const int c_longTapDelay = 10;
	const int c_longTapFrame = 30;

	public static void Wire(ChocoboUI ui)
	{
		ItemBoxItemTemplate cell = ui.itemBox.itemTemplate;
		cell.longtap = LongTap(cell.gameObject);
		cell.itemCollider = cell.GetComponent<BoxCollider>() ?? cell.gameObject.AddComponent<BoxCollider>();
		cell.manager = cell.gameObject.AddComponent<ItemTemplateEnabledManager>();
		ui.itemBox.dustBox.colManager = ui.itemBox.dustBox.gameObject.AddComponent<ItemTemplateEnabledManager>();
		ui.itemBox.dustBox.transform.localPosition = new Vector3(315f, -140f, 0f);
		ui.itemBox.removeBox.transform.localPosition = new Vector3(315f, 140f, 0f);
		for (int i = 0; i < ui.party.memberItemTouch.Length; i++)
		{
			ChocoboPartyItem member = ui.party.memberItemTouch[i];
			member.itemIndex = i;
			member.transform.localPosition = new Vector3(-245f + 140f * i, 250f, 0f);
			for (int j = 0; j < member.slotTouch.Length; j++)
			{
				GameObject slot = new GameObject("slotTouch" + j);
				slot.SetActive(false);
				slot.transform.parent = member.transform;
				slot.transform.localPosition = new Vector3(0f, -25f * j, 0f);
				member.slotTouch[j] = slot.AddComponent<ChocoboSlotTouch>();
				member.slotTouch[j].longtap = LongTap(slot);
				member.slotTouch[j].slotCollider = slot.AddComponent<BoxCollider>();
				slot.SetActive(true);
			}
		}
	}

	static ChocoboItemLongtap LongTap(GameObject go)
	{
		ChocoboItemLongtap longtap = go.AddComponent<ChocoboItemLongtap>();
		longtap.longTapDelay = c_longTapDelay;
		longtap.longTapFrame = c_longTapFrame;
		return longtap;
	}
}
