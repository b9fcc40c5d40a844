/*
 * Runs the item bag screen. It builds 24 cells from the bag data and drives drag-and-drop between
 * bag cells, the dust box, party equipment slots and the remove box. A long-tap on a cell or slot
 * calls setPickup, which records the held object and pickup type and enables only the drop targets
 * valid for that item. LateUpdate then moves the preview and refocuses whatever lies under the
 * touch. On release it starts a swap, dump, equip or unequip, then resetPickup restores the idle
 * state. Equip and swap requests go to new API components while the whole UI is masked, and
 * finishSwap removes the mask and refreshes the box.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemBoxTop : MonoBehaviour
{
	public GameObject listParent = null;
	/// <summary>
	/// Prototype that Initialize clones once for each of the 24 cells.
	/// </summary>
	public ItemBoxItemTemplate itemTemplate = null;
	/// <summary>
	/// Grid layout: cell i sits in column i % LineItemNum and row i / LineItemNum. E.g. i = 10 with
	/// 8 per line gives column 2, row 1, at (-245 + 140, 70 - 70) = (-105, 0).
	/// </summary>
	public Vector3 ItemInitPosition = new Vector3(-245f, 70f, 0f);
	public Vector2 ItemPositionInterval = new Vector2(70f, -70f);
	public int LineItemNum = 8;
	public ChocoboUI chocoboUI = null;

	/// <summary>
	/// Shared progress mark that cells and slots position and fill during a long-tap hold.
	/// </summary>
	public UISprite longtapMark = null;

	public ChocoboPickupItem pickup = null;
	public DustBox dustBox = null;

	public UILabel[] elementLabel = new UILabel[6];

	/// <summary>
	/// Cells in bag-index order 0 to 23, as built by Initialize.
	/// </summary>
	private List<ItemBoxItemTemplate> boxData = new List<ItemBoxItemTemplate>();
	public List<ItemBoxItemTemplate> BoxData{get{return boxData;}}

	/// <summary>
	/// The lifted cell or slot. isPickupping treats any non-null value as an active drag.
	/// </summary>
	private GameObject pickupItem = null;
	private u_item_chocobo pickupItemData = null;
	/// <summary>
	/// Drop target currently under the touch, or null; setPickup clears it whenever a drag starts
	/// or ends.
	/// </summary>
	private FocusTarget focusObject;
	private PickupType pickupType = PickupType.None;

	public RemoveEquipBox removeBox = null;
	public UILabel gilLabel = null;

	private void Start()
	{
		longtapMark.gameObject.SetActive(false);

		pickupItem = null;
		pickupItemData = null;
		focusObject = null;
		dustBox.removeFocus();
		dustBox.setEnabled(false);
		removeBox.gameObject.SetActive(false);
	}

	private void LateUpdate()
	{
		if(isPickupping() == true)
		{
			// Moves the preview to the touch point in this object's local space. The cast drops z,
			// and updatePosition keeps the preview's own z.
			pickup.updatePosition((Vector2)transform.InverseTransformPoint(ChocoboUI.Instance.uiCamera.ScreenToWorldPoint(Utility.getTouchPosition())));

			// Began, Moved and Stationary refresh focus; Ended performs the drop and resets; None
			// and Canceled only reset.
			switch(Utility.getTouchInfo())
			{
				case Utility.TouchInfo.Began:
				case Utility.TouchInfo.Moved:
				case Utility.TouchInfo.Stationary:
				{
					FocusTarget search_target = searchFocusTarget();
					// FocusTarget has no equality override, and each hit returns a new instance.
					// The comparison is therefore true on every frame over a target, and false
					// only while both are null.
					if(search_target != focusObject)
					{
						focusObject = search_target;

						// Lights only the element that matches the target and clears focus on all
						// others: bag cells, dust box and every equip slot.
						if(focusObject != null)
						{
							foreach(ItemBoxItemTemplate item in boxData)
							{
								item.setPickupFocus(item.gameObject == focusObject.target);
							}
							dustBox.setPickupFocus(dustBox.gameObject == focusObject.target);
							// The 4 members by 5 slots here must match the sizes of
							// ChocoboParty.memberItemTouch and ChocoboPartyItem.slotTouch.
							for(int member_index = 0; member_index < 4; ++member_index)
							{
								for(int slot_index = 0; slot_index < 5; ++slot_index)
								{
									ChocoboSlotTouch slot = chocoboUI.party.memberItemTouch[member_index].slotTouch[slot_index];
									slot.setFocus(slot.gameObject == focusObject.target);
								}
							}
						}
						else
						{
							foreach(ItemBoxItemTemplate item in boxData)
							{
								item.setPickupFocus(false);
							}
							dustBox.setPickupFocus(false);
							for(int member_index = 0; member_index < 4; ++member_index)
							{
								for(int slot_index = 0; slot_index < 5; ++slot_index)
								{
									ChocoboSlotTouch slot = chocoboUI.party.memberItemTouch[member_index].slotTouch[slot_index];
									slot.setFocus(false);
								}
							}
						}
					}
					break;
				}
				case Utility.TouchInfo.Ended:
				{
					// Releasing over the lifted object itself, or over nothing, only resets.
					if(focusObject != null && focusObject.target != pickupItem)
					{
						SoundDrv.PlaySe("se2619");
						// Item pickups can swap into a bag cell, go to the dust box, or equip to a
						// slot. Equip pickups can move to another slot, or be unequipped through
						// the remove box. Any other pairing only resets.
						switch(pickupType)
						{
							case PickupType.Item:
							{
								switch(focusObject.type)
								{
									case FocusTarget.TargetType.Item:
									{
										ItemBoxItemTemplate drop_item = focusObject.target.GetComponent<ItemBoxItemTemplate>();
										// Starts a swap of the held item to the target cell's bag
										// index.
										setSwap(pickupItemData, drop_item.BagIndex);
										break;
									}
									case FocusTarget.TargetType.DustBox:
									{
										chocoboUI.checkDumpItem(pickupItemData);
										break;
									}
									case FocusTarget.TargetType.Equip:
									{
										ChocoboSlotTouch drop_item = focusObject.target.GetComponent<ChocoboSlotTouch>();
										setEquip(pickupItemData, drop_item.MemberIndex, drop_item.SlotIndex);
										break;
									}
								}
								break;
							}
							case PickupType.Equip:
							{
								switch(focusObject.type)
								{
									case FocusTarget.TargetType.Equip:
									{
										ChocoboSlotTouch drop_item = focusObject.target.GetComponent<ChocoboSlotTouch>();
										setEquip(pickupItemData, drop_item.MemberIndex, drop_item.SlotIndex);
										break;
									}
									case FocusTarget.TargetType.Remove:
									{
										// Unequips by sending an empty id for the slot the item
										// was lifted from.
										ChocoboSlotTouch remove_slot = pickupItem.GetComponent<ChocoboSlotTouch>();
										setEquip(null, remove_slot.MemberIndex, remove_slot.SlotIndex);
										break;
									}
								}
								break;
							}
						}
					}

					// Runs after every release, whether or not a drop happened.
					resetPickup();
					break;
				}
				case Utility.TouchInfo.None:
				case Utility.TouchInfo.Canceled:
				{
					resetPickup();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds all 24 cells from scratch: existing children are destroyed, then cell i shows the
	/// item whose BagIndex is i, or an empty frame. If several items share a BagIndex, the first in
	/// the list wins. Items with a BagIndex outside 0 to 23 are not shown.
	/// </summary>
	public void Initialize(List<u_item_chocobo> data)
	{
		longtapMark.gameObject.SetActive(false);

		int childs = listParent.transform.childCount;
		for (int i = childs - 1; i >= 0; i--)
		{
			Destroy(listParent.transform.GetChild(i).gameObject);
		}
		boxData.Clear();

		for(int i = 0; i < 24; ++i)
		{
			u_item_chocobo item = null;
			foreach(u_item_chocobo box_item in data)
			{
				if(box_item.BagIndex == i)
				{
					item = box_item;
					break;
				}
			}

			GameObject item_obj = Instantiate(itemTemplate.gameObject) as GameObject;
			item_obj.transform.parent = listParent.transform;
			item_obj.transform.localScale = Vector3.one;
			item_obj.transform.localPosition = new Vector3(ItemInitPosition.x + ItemPositionInterval.x * (i % LineItemNum), ItemInitPosition.y + ItemPositionInterval.y * (i / LineItemNum), ItemInitPosition.z);
			ItemBoxItemTemplate template = item_obj.GetComponent<ItemBoxItemTemplate>();

			// Becomes the first of the five party members whose Item list contains this item's Id,
			// or stays -1. The cell turns it into its equip mark.
			int equip_index = -1;
			if(item != null)
			{
				for(int member_index = 0; member_index < 5; ++member_index)
				{
					// PartyData entries can be null for empty members, and those are skipped.
					u_chocobo_party_member ref_member = ChocoboCommon.PartyData[member_index];
					if(ref_member != null)
					{
						foreach(string item_key in ref_member.Item)
						{
							if(item_key == item.Id)
							{
								equip_index = member_index;
								break;
							}
						}
					}

					if(equip_index != -1)
					{
						break;
					}
				}
			}
			template.Initialize(item, equip_index, i);

			item_obj.SetActive(true);

			boxData.Add(template);
		}

		// Also refreshes the gil label and the six element labels from QuestData.
		gilLabel.text = ChocoboCommon.QuestData.Gil.ToString();
		for(int i = 0; i < 6; ++i)
		{
			elementLabel[i].text = ChocoboCommon.QuestData.Element[i].ToString();
		}
	}

	/// <summary>
	/// Re-lays out cells by their current BagIndex with the same grid formula as Initialize, so
	/// changing a cell's BagIndex moves it.
	/// </summary>
	public void rePositioning()
	{
		foreach(ItemBoxItemTemplate item in boxData)
		{
			item.transform.localPosition = new Vector3(ItemInitPosition.x + ItemPositionInterval.x * (item.BagIndex % LineItemNum), ItemInitPosition.y + ItemPositionInterval.y * (item.BagIndex / LineItemNum), ItemInitPosition.z);
		}
	}

	public void selectItem(ItemBoxItemTemplate item)
	{
		chocoboUI.dispItemDetail(item.ItemData);
	}

	/// <summary>
	/// Starts or ends a drag. With both an object and data, it shows the preview, enables the dust
	/// box if the item can be dumped, and sets each slot's collider and manager by item type.
	/// Otherwise it hides the preview, the dust box and the remove box, and re-enables every slot.
	/// </summary>
	public void setPickup(GameObject item, u_item_chocobo item_data, PickupType pickup_type = PickupType.None)
	{
		pickupItem = item;
		pickupItemData = item_data;
		pickupType = pickup_type;

		focusObject = null;

		if(pickupItem != null && pickupItemData != null)
		{
			pickup.Initialize(pickupItemData);
			pickup.gameObject.SetActive(true);

			dustBox.setEnabled(pickupItemData.isDumpEnable());

			switch(pickupItemData.Type)
			{
				// Weapons can go only to slot 0 of a present member whose Memoria accepts the item
				// and who does not already hold this Id there.
				case Define.eItemType.weapon:
				{
					for(int member_index = 0; member_index < 4; ++member_index)
					{
						ChocoboPartyItem party_item = chocoboUI.party.memberItemTouch[member_index];
						u_chocobo_party_member member_data = ChocoboCommon.PartyData[member_index];
						for(int slot_index = 0; slot_index < 5; ++slot_index)
						{
							ChocoboSlotTouch slot = party_item.slotTouch[slot_index];
							bool enable_equip = false;
							if(member_data != null && slot_index == 0)
							{
								if(member_data.Memoria.isPossibleItem(new u_item(pickupItemData)) == true && member_data.Item[slot_index] != pickupItemData.Id)
								{
									enable_equip = true;
								}
							}
							slot.slotCollider.enabled = enable_equip;
							slot.manager.setEnabled(enable_equip);
						}
					}
					break;
				}
				// Abilities can go only to slots 1 to 4 of present members. ref_member_index is
				// the member already wearing the dragged item.
				case Define.eItemType.ability:
				{
					int ref_member_index = ChocoboCommon.getItemEquipMemberIndex(pickupItemData.Id);

					for(int member_index = 0; member_index < 4; ++member_index)
					{
						ChocoboPartyItem party_item = chocoboUI.party.memberItemTouch[member_index];
						u_chocobo_party_member member_data = ChocoboCommon.PartyData[member_index];

						int rest_memoria = 0;
						if(member_data != null)
						{
							// Free memoria slots for this member; it stays 0 for an empty member,
							// and empty members are skipped anyway.
							rest_memoria = member_data.convertToMemoriaSet().getRestSlotNum();
						}

						for(int slot_index = 0; slot_index < 5; ++slot_index)
						{
							ChocoboSlotTouch slot = party_item.slotTouch[slot_index];
							bool enable_equip = false;
							if(member_data != null && slot_index > 0)
							{
								u_item_chocobo equip_item = null;
								bool is_slot_occupied = false;
								if(string.IsNullOrEmpty(member_data.Item[slot_index]) == false)
								{
									equip_item = ChocoboCommon.ItemData[member_data.Item[slot_index]];
									is_slot_occupied = !equip_item.isSlotFree();
								}
								// 장착할 아이템과 장착 하려고 하는 아이템이 다르지만...

								if(member_data.Item[slot_index] != pickupItemData.Id)
								{
									// 드래그 중인 아이템이 장착된 애들에게는 바로 장착이 가능하다.
									if(ref_member_index == member_index)
									{
										enable_equip = true;
									}
									else
									{
										// 공간이 남아있거나, 메모리아를 장착한 아이템이 장착되어 있다면 장착이 가능
										if(rest_memoria > 0 || is_slot_occupied == true || pickupItemData.isSlotFree())
										{
											// 장착할 수 있는 종류의 아이템이면 장착이 가능하다.
											if(member_data.Memoria.isPossibleItem(new u_item(pickupItemData)) == true)
											{
												enable_equip = true;
											}
										}
									}
								}
							}
							slot.slotCollider.enabled = enable_equip;
							slot.manager.setEnabled(enable_equip);
						}
					}
					break;
				}
				// Other item types cannot be equipped, so every slot is disabled as a target.
				default:
				{
					for(int member_index = 0; member_index < 4; ++member_index)
					{
						ChocoboPartyItem party_item = chocoboUI.party.memberItemTouch[member_index];
						for(int slot_index = 0; slot_index < 5; ++slot_index)
						{
							ChocoboSlotTouch slot = party_item.slotTouch[slot_index];
							slot.slotCollider.enabled = false;
							slot.manager.setEnabled(false);
						}
					}
					break;
				}
			}

			// Shown only when an ability lifted from a slot is being dragged; a weapon lifted from
			// a slot cannot be unequipped this way.
			removeBox.gameObject.SetActive(pickupType == PickupType.Equip && pickupItemData.Type == Define.eItemType.ability);
		}
		else
		{
			pickup.gameObject.SetActive(false);

			dustBox.setEnabled(false);

			removeBox.gameObject.SetActive(false);
			// Ending a drag re-enables the colliders and managers of all 20 slots.
			for(int member_index = 0; member_index < 4; ++member_index)
			{
				ChocoboPartyItem party_item = chocoboUI.party.memberItemTouch[member_index];
				for(int slot_index = 0; slot_index < 5; ++slot_index)
				{
					ChocoboSlotTouch slot = party_item.slotTouch[slot_index];
					slot.slotCollider.enabled = true;
					slot.manager.setEnabled(true);
				}
			}
		}
	}

	/// <summary>
	/// Ends the drag through setPickup(null, ...), then clears every focus mark. removeFocus also
	/// restores each bag cell's collider and manager.
	/// </summary>
	public void resetPickup()
	{
		setPickup(null, null, PickupType.None);

		foreach(ItemBoxItemTemplate item in boxData)
		{
			item.removeFocus();
		}
		dustBox.removeFocus();
		dustBox.setEnabled(false);
		for(int member_index = 0; member_index < 4; ++member_index)
		{
			for(int slot_index = 0; slot_index < 5; ++slot_index)
			{
				ChocoboSlotTouch slot = chocoboUI.party.memberItemTouch[member_index].slotTouch[slot_index];
				slot.setFocus(false);
			}
		}
	}

	public bool isPickupping()
	{
		return pickupItem != null;
	}

	/// <summary>
	/// Checks enabled candidates in a fixed priority, and the first hit wins, else null. The order
	/// is bag cells, then the dust box (Item pickups only), then the equip slots, then the remove
	/// box (Equip pickups only).
	/// </summary>
	private FocusTarget searchFocusTarget()
	{
		Ray touch_ray = chocoboUI.uiCamera.ScreenPointToRay(Utility.getTouchPosition());
		RaycastHit check_hit;

		// 아이템일때만 드랍이 가능하다.
		if(pickupType == PickupType.Item)
		{
			foreach(ItemBoxItemTemplate item in boxData)
			{
				BoxCollider item_collider = item.GetComponent<BoxCollider>();
				if(item_collider.enabled == true)
				{
					// Collider.Raycast tests only this collider, so other scene objects cannot
					// block it. On a miss, check_hit keeps a null collider and the comparison
					// below fails.
					item_collider.Raycast(touch_ray, out check_hit, float.PositiveInfinity);

					if(check_hit.collider == item_collider)
					{
						return new FocusTarget(){type = FocusTarget.TargetType.Item, target = item.gameObject};
					}
				}
			}

			if(dustBox.dustCollider.enabled == true)
			{
				dustBox.dustCollider.Raycast(touch_ray, out check_hit, float.PositiveInfinity);

				if(check_hit.collider == dustBox.dustCollider)
				{
					return new FocusTarget(){type = FocusTarget.TargetType.DustBox, target = dustBox.gameObject};
				}
			}
		}

		// setPickup enabled slot colliders only for valid targets, so this finds only legal equip
		// drops.
		for(int member_index = 0; member_index < 4; ++member_index)
		{
			ChocoboPartyItem party_item = chocoboUI.party.memberItemTouch[member_index];
			for(int slot_index = 0; slot_index < 5; ++slot_index)
			{
				ChocoboSlotTouch slot = party_item.slotTouch[slot_index];
				if(slot.slotCollider.enabled == true)
				{
					slot.slotCollider.Raycast(touch_ray, out check_hit, float.PositiveInfinity);

					if(check_hit.collider == slot.slotCollider)
					{
						return new FocusTarget(){type = FocusTarget.TargetType.Equip, target = slot.gameObject};
					}
				}
			}
		}

		// 장비해제박스
		if(pickupType == PickupType.Equip && removeBox.removeCollider.enabled == true)
		{
			removeBox.removeCollider.Raycast(touch_ray, out check_hit, float.PositiveInfinity);

			if(check_hit.collider == removeBox.removeCollider)
			{
				return new FocusTarget(){type = FocusTarget.TargetType.Remove, target = removeBox.gameObject};
			}
		}

		return null;
	}

	/// <summary>
	/// A null item sends an empty id, which the remove-box drop uses to unequip. The whole UI is
	/// masked before a new Dungeon_equip component takes the request.
	/// </summary>
	public void setEquip(u_item_chocobo item, int member_index, int slot_index)
	{
		string item_id = item != null ? item.Id : string.Empty;
		chocoboUI.addUI(ChocoboUI.UIType.AllUIMask);
		GameObject api_obj = new GameObject("dungeon_equip_apiobj");
		Dungeon_equip api = api_obj.AddComponent<Dungeon_equip>();
		api.start(chocoboUI, item_id, member_index, slot_index);
	}

	/// <summary>
	/// Masks the whole UI and hands the item's id and target bag index to a new Dungeon_swap
	/// component.
	/// </summary>
	public void setSwap(u_item_chocobo item, int index)
	{
		chocoboUI.addUI(ChocoboUI.UIType.AllUIMask);
		GameObject api_obj = new GameObject("dungeon_swap_apiobj");
		Dungeon_swap api = api_obj.AddComponent<Dungeon_swap>();
		api.start(chocoboUI, item.Id, index);
	}

	/// <summary>
	/// Removes the mask added by setSwap or setEquip, then rebuilds the item box through ChocoboUI.
	/// </summary>
	public void finishSwap()
	{
		chocoboUI.removeUI(ChocoboUI.UIType.AllUIMask);
		chocoboUI.updateItemBox();
	}

	/// <summary>
	/// None while idle, Item for a bag cell lifted by long-tap, Equip for an equipment slot lifted
	/// by long-tap.
	/// </summary>
	public enum PickupType
	{
		None,
		Item,
		Equip
	}

	/// <summary>
	/// Pairs the hovered GameObject with its kind; searchFocusTarget creates a new one for each
	/// hit.
	/// </summary>
	public class FocusTarget
	{
		public enum TargetType
		{
			Item,
			Equip,
			DustBox,
			Remove
		}
		public TargetType type;
		public GameObject target;
	}
}
