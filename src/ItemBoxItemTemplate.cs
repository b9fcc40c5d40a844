/*
 * One cell of the item bag, cloned by ItemBoxTop.Initialize. It shows an item's icon, count, equip
 * mark, rarity and take-out frame, or a blank frame when the cell is empty. A normal tap opens the
 * item's details. A completed long-tap starts an Item pickup in ItemBoxTop and disables this cell,
 * and hold progress drives the shared long-tap mark. During and after a drag, ItemBoxTop calls
 * setPickupFocus and removeFocus; removeFocus re-enables the cell's collider and manager.
 */
using UnityEngine;

public class ItemBoxItemTemplate : MonoBehaviour
{
	/// <summary>
	/// Frame sprites: blank for empty cells, and NG or OK as chosen by
	/// ChocoboCommon.isTakeOutEnable.
	/// </summary>
	public static readonly string WindowBlank = "ChocoDun_ItemFrame_0";
	public static readonly string WindowTakeOutNG = "ChocoDun_ItemFrame_1";
	public static readonly string WindowTakeOutOK = "ChocoDun_ItemFrame_2";

	public GameObject listParent = null;
	public GameObject listParentPickup = null;
	public UISprite itemIcon = null;
	public UILabel itemNum = null;
	public UISprite equipMark = null;
	public ItemBoxTop itemBox = null;
	public UISprite itemBG = null;
	public ChocoboItemLongtap longtap = null;
	public UISprite rarityIcon = null;
	public UISprite focusIcon = null;
	public GameObject focusArrow = null;
	public ItemTemplateEnabledManager manager = null;
	public BoxCollider itemCollider = null;

	private u_item_chocobo itemData = null;
	private int bagIndex = 0;

	public u_item_chocobo ItemData{get{return itemData;} set{itemData = value;}}
	public int BagIndex{get{return bagIndex;} set{bagIndex = value;}}

	private void Start()
	{
	}

	/// <summary>
	/// party_index is the index of the party member wearing the item, or -1 when no one does. It
	/// picks the equip mark sprite, e.g. 2 gives Menu_EquipIcon_2.
	/// </summary>
	public void Initialize(u_item_chocobo item, int party_index, int bag_index)
	{
		itemData = item;
		bagIndex = bag_index;

		if(item != null)
		{
			// setEvent replaces any handlers attached by an earlier call, so only one set stays attached.
			setEvent();

			itemIcon.atlas = AssetLoader.GetItemAtlas();
			itemIcon.gameObject.SetActive(true);

			itemIcon.spriteName = MenuCommon.GetIconSprName((int)item.Type, item.Iid);
			itemNum.text = item.Num.ToString();
			switch(item.Type)
			{
				case Define.eItemType.weapon:	itemNum.gameObject.SetActive(false);	break;
				case Define.eItemType.ability:	itemNum.gameObject.SetActive(false);	break;
				default:						itemNum.gameObject.SetActive(true);		break;
			}

			if(party_index != -1)
			{
				equipMark.gameObject.SetActive(true);
				equipMark.spriteName = string.Format("Menu_EquipIcon_{0}", party_index);
			}
			else
			{
				equipMark.gameObject.SetActive(false);
			}

			itemBG.spriteName = ChocoboCommon.isTakeOutEnable(item.Type, item.Iid) ? WindowTakeOutOK : WindowTakeOutNG;
			rarityIcon.gameObject.SetActive(true);
			rarityIcon.spriteName = MenuCommon.GetItemRarityIconSprName((int)item.Type, item.Iid);
			focusIcon.gameObject.SetActive(false);
			focusArrow.SetActive(false);
		}
		else
		{
			// Handlers attached for an earlier item stay attached here. selectItem, longtapItem
			// and longtapCount then do nothing, because itemData is null.
			itemIcon.gameObject.SetActive(false);
			itemNum.gameObject.SetActive(false);
			equipMark.gameObject.SetActive(false);
			itemBG.spriteName = WindowBlank;
			rarityIcon.gameObject.SetActive(false);
			focusIcon.gameObject.SetActive(false);
			focusArrow.SetActive(false);
		}
	}

	private void setEvent()
	{
		// Removing a delegate that is not attached has no effect, so this is safe on the first
		// call.
		longtap.NormalTapAction -= selectItem;
		longtap.LongTapAction -= longtapItem;
		longtap.LongTapCountAction -= longtapCount;
		longtap.LongTapCancelAction -= longtapCancel;
		longtap.NormalTapAction += selectItem;
		longtap.LongTapAction += longtapItem;
		longtap.LongTapCountAction += longtapCount;
		longtap.LongTapCancelAction += longtapCancel;
	}

	private void selectItem()
	{
		if(itemData != null && itemBox.isPickupping() == false)
		{
			Utility.Log(string.Format("IID: {0}, NUM: {1}", itemData.Iid, itemData.Num));
			SoundDrv.PlaySe("se1001");

			itemBox.selectItem(this);
		}
	}

	private void longtapItem()
	{
		if(itemData != null && itemBox.isPickupping() == false)
		{
			Utility.Log(string.Format("LONGTAP IID: {0}, NUM: {1}", itemData.Iid, itemData.Num));
			SoundDrv.PlaySe("se2618");

			itemBox.setPickup(gameObject, itemData, ItemBoxTop.PickupType.Item);
			// The cell stops acting as a target while its own item is being dragged; removeFocus
			// turns both back on.
			manager.setEnabled(false);

			itemCollider.enabled = false;
		}

		// Hides the progress mark even when the pickup was refused.
		itemBox.longtapMark.gameObject.SetActive(false);
	}

	private void longtapCount()
	{
		if(itemData != null && itemBox.isPickupping() == false)
		{
			Vector3 touch_pos = itemBox.transform.InverseTransformPoint(ChocoboUI.Instance.uiCamera.ScreenToWorldPoint(Input.mousePosition));
			itemBox.longtapMark.transform.localPosition = new Vector3(touch_pos.x, touch_pos.y, itemBox.longtapMark.transform.localPosition.z);
			itemBox.longtapMark.gameObject.SetActive(true);
			// Hold progress as a fraction, e.g. tapCounter 10 of longTapFrame 40 gives 0.25.
			itemBox.longtapMark.fillAmount = (float)longtap.tapCounter / (float)longtap.longTapFrame;
		}
	}

	private void longtapCancel()
	{
		itemBox.longtapMark.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing outside a drag, so stray calls leave the focus visuals unchanged.
	/// </summary>
	public void setPickupFocus(bool setting)
	{
		if(itemBox.isPickupping() == true)
		{
			focusIcon.gameObject.SetActive(setting);
			focusArrow.SetActive(setting);
		}
	}

	public void removeFocus()
	{
		focusIcon.gameObject.SetActive(false);
		focusArrow.SetActive(false);
		manager.setEnabled(true);

		itemCollider.enabled = true;
	}
}
