/*
 * An equipment slot of one party member. A long-tap on it lifts its item into an Equip-type drag,
 * and it shows focus while a drag hovers over it. setItemData records which item, member and slot
 * it stands for, and attaches the long-tap handlers only while an item is present. ItemBoxTop
 * reads MemberIndex and SlotIndex to address equip and unequip requests. It also toggles
 * slotCollider and manager to mark valid drop targets during a drag.
 */
using UnityEngine;

public class ChocoboSlotTouch : MonoBehaviour
{
	public BoxCollider slotCollider = null;
	public UISprite focusIcon = null;
	public ItemTemplateEnabledManager manager = null;
	public ChocoboItemLongtap longtap = null;
	public ChocoboUI chocoboUI = null;
	public GameObject arrowIcon = null;

	private u_item_chocobo slotItemData = null;
	/// <summary>
	/// Tracks whether the three handlers are attached. Repeated calls with items never attach them
	/// twice, and a null item detaches them once.
	/// </summary>
	private bool regEvent = false;

	private int memberIndex = 0;
	private int slotIndex = 0;

	public int MemberIndex{get{return memberIndex;}}
	public int SlotIndex{get{return slotIndex;}}

	public void setItemData(u_item_chocobo item, int member_index = 0, int slot_index = 0)
	{
		slotItemData = item;

		memberIndex = member_index;
		slotIndex = slot_index;

		if(slotItemData != null)
		{
			if(regEvent == false)
			{
				regEvent = true;

				longtap.LongTapAction += longtapItem;
				longtap.LongTapCountAction += longtapCount;
				longtap.LongTapCancelAction += longtapCancel;
			}
		}
		else
		{
			if(regEvent == true)
			{
				regEvent = false;

				longtap.LongTapAction -= longtapItem;
				longtap.LongTapCountAction -= longtapCount;
				longtap.LongTapCancelAction -= longtapCancel;
			}
		}
	}

	public void setFocus(bool setting)
	{
		focusIcon.gameObject.SetActive(setting);
		arrowIcon.SetActive(setting);
	}

	private void longtapItem()
	{
		// A pickup is refused while another drag is active. The progress mark below is hidden in
		// either case.
		if(slotItemData != null && chocoboUI.itemBox.isPickupping() == false)
		{
			Utility.Log(string.Format("LONGTAP IID: {0}, NUM: {1}", slotItemData.Iid, slotItemData.Num));
			SoundDrv.PlaySe("se2618");
			chocoboUI.itemBox.setPickup(gameObject, slotItemData, ItemBoxTop.PickupType.Equip);
		}
		chocoboUI.itemBox.longtapMark.gameObject.SetActive(false);
	}

	private void longtapCount()
	{
		if(chocoboUI.itemBox.isPickupping() == false)
		{
			// Converts the screen touch into the item box's local space, so the mark sits under
			// the finger.
			Vector3 touch_pos = chocoboUI.itemBox.transform.InverseTransformPoint(ChocoboUI.Instance.uiCamera.ScreenToWorldPoint(Input.mousePosition));
			chocoboUI.itemBox.longtapMark.transform.localPosition = new Vector3(touch_pos.x, touch_pos.y, chocoboUI.itemBox.longtapMark.transform.localPosition.z);
			chocoboUI.itemBox.longtapMark.gameObject.SetActive(true);
			// Hold progress as a fraction, e.g. tapCounter 15 of longTapFrame 30 gives 0.5.
			chocoboUI.itemBox.longtapMark.fillAmount = (float)longtap.tapCounter / (float)longtap.longTapFrame;
		}
	}

	private void longtapCancel()
	{
		chocoboUI.itemBox.longtapMark.gameObject.SetActive(false);
	}
}
