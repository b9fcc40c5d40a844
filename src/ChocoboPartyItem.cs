/*
 * Touch entry for one party member that passes its itemIndex to ChocoboUI and holds its five slot
 * touch areas.
 */
using UnityEngine;

public class ChocoboPartyItem : MonoBehaviour
{
	public int itemIndex = 0;
	public ChocoboUI target = null;
	public ChocoboSlotTouch[] slotTouch = new ChocoboSlotTouch[5];

	private void selectItem()
	{
		target.selectPartyItem(itemIndex);
	}
}
