/*
 * Central controller for the chocobo map screen UI, reached through the static Instance set in
 * Awake. Visibility of every panel, button and mask is one UIType bit set: setUI shows exactly the
 * parts whose bits are set, and addUI and removeUI change bits and reapply them. Opening the bag
 * or options disables map buttons and turns on sticky press; closing reverses both. Escape closes
 * the topmost open layer, item use and discard pass through confirmation windows to API
 * components, and floor item events from ChocoboBase drive the pick-up check panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChocoboUI : MonoBehaviour
{
	#region public instance
	/// <summary>
	/// Each value is a single bit, so parts combine with | and are tested with &amp;.
	/// </summary>
	[Flags]
	public enum UIType
	{
		None = 0x0,        // (0 << 0)
		BaseMask      = 0x1, // (1 << 0)
		Shortcut      = 0x2, // (1 << 1)
		BoxButton     = 0x4, // (1 << 2)
		ItemBox       = 0x8, // (1 << 3)
		Party         = 0x10, // (1 << 4)
		Status        = 0x20, // (1 << 5)
		OverlayMask   = 0x40, // (1 << 6)
		BackButton    = 0x80, // (1 << 7)
		CloseButton   = 0x100, // (1 << 8)
		CancelButton  = 0x200, // (1 << 9)
		RemoveButton  = 0x400, // (1 << 10)
		PickupMask    = 0x800, // (1 << 11)
		AllUIMask     = 0x1000, // (1 << 12)
		OptionButton  = 0x2000,  // (1 << 13)
		Option        = 0x4000,  // (1 << 14)
		DefaultItem   = 0x8000, // (1 << 15)
		FloorNum      = 0x10000, // (1 << 16)
		CheckItem     = 0x20000, // (1 << 17)
	}
	#endregion

	/// <summary>
	/// Assigned in Awake, so the instance that awakes last is the one Instance returns.
	/// </summary>
	private static ChocoboUI self;
	public static ChocoboUI Instance { get { return self; } }
	
	public Camera uiCamera;
	public GameObject uiMask;
	public ChocoboItemShortcut itemShortcut;
	public ItemBoxButton itemBoxButton;
	public ChocoboParty party;
	public ItemBoxTop itemBox;
	public ChocoboMemoriaStatus memoriaStatus;
	public GameObject overlayBackMask;
	public DetailItemData itemDetail;
	public GameObject backButton;
	public GameObject closeButton;
	public GameObject removeButton;
	public GameObject cancelButton;
	public GameObject pickupMask;
	public GameObject allUIMask;
	public GameObject optionButton;
	public ChocoboOption option;
	public ChocoboDefaultItem defaultItemWindow;
	public ChocoboFloorNum floor;
	public ChocoboItemCheck itemCheck;
	public UICamera overlayUICamera;
	
	/// <summary>
	/// Guards dispItemDetail against opening a second detail while one is shown.
	/// </summary>
	private bool  isDispItemDetail;
	/// <summary>
	/// The one record of which parts are visible; setUI overwrites it and addUI, removeUI and
	/// checkUI derive from it.
	/// </summary>
	private UIType uiType;
	private int selectPartyIndex;
	private u_item_chocobo dispDetailData;
	
	/// <summary>
	/// Item currently offered on the floor, stored so updateCheckItem can recheck bag space later.
	/// </summary>
	private bool isMountingItem;
	private int  mountingType;
	private int  mountingIid;
	private int  mountingNum;
	/// <summary>
	/// Set through setEnabled; when false, Escape is ignored unless the reward popup is open.
	/// </summary>
	private bool isEnabled;
	
	public int SelectPartyIndex { get { return selectPartyIndex; } }
	
	private void Awake()
	{
		self = this;
		// Starts with nothing shown, so every part is deactivated whatever its state in the scene.
		setUI(UIType.None);
		itemDetail.gameObject.SetActive(false);
		itemBoxButton.Initialize();
		updateBagIcon();
		
		// When the first-display flag is set, every ChocoboItem in the inventory is queued for the
		// reward popup; if there is none the flag is cleared, so startDispDefaultItem skips the
		// popup.
		if (ChocoboCommon.InitItemDisplayFlg)
		{
			var hasItem = false;
			foreach (var item in ChocoboCommon.ItemData)
			{
				if (item.Value.Type == Define.eItemType.ChocoboItem)
				{
					hasItem = true;
					defaultItemWindow.addDispItem(item.Value.Type, item.Value.Iid);
				}
			}
			if (!hasItem)
			{
				ChocoboCommon.InitItemDisplayFlg = false;
			}
		}
	}

	private void Update()
	{
		// While an API call holds the semaphore, all key input is ignored.
		if (API_Access.AccessSemaphore)
		{
			return;
		}
		
		// The reward popup takes priority: Escape acts as its OK button even when the UI is
		// disabled.
		if (defaultItemWindow.gameObject.activeSelf)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				defaultItemWindow.selectOK();
			}
		}
		else if (isEnabled)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape is handled only if no utility window exists or the existing one is
				// hidden.
				var utilWindowFree = false;
				
				if (Utility.UtilWindow == null)
				{
					utilWindowFree = true;
				}
				else if (!Utility.UtilWindow.activeSelf)
				{
					utilWindowFree = true;
				}
				
				if (utilWindowFree)
				{
					// Only the first open layer in this order closes per press: detail, status,
					// options, bag, then shortcut focus.
					if (itemDetail.gameObject.activeSelf)
					{
						SoundDrv.PlaySe("se1001");
						closeItemDetail();
					}
					else if (memoriaStatus.gameObject.activeSelf)
					{
						selectOverlayBackMask();
					}
					else if (option.gameObject.activeSelf)
					{
						SoundDrv.PlaySe("se1001");
						closeOption();
					}
					else if (itemBox.gameObject.activeSelf)
					{
						SoundDrv.PlaySe("se2617");
						closeBag();
					}
					else if (itemShortcut.SelectedItem != null)
					{
						SoundDrv.PlaySe("se1001");
						itemShortcut.removeFocus();
					}
				}
			}
		}
	}
	
	public void setUI(UIType ui)
	{
		uiType = ui;
		
		// Each part's active state equals whether its bit is set, so a call with None hides them
		// all.
		uiMask.gameObject.SetActive((uiType & UIType.BaseMask) == UIType.BaseMask);
		itemShortcut.gameObject.SetActive((uiType & UIType.Shortcut) == UIType.Shortcut);
		itemBoxButton.gameObject.SetActive((uiType & UIType.BoxButton) == UIType.BoxButton);
		party.gameObject.SetActive((uiType & UIType.Party) == UIType.Party);
		itemBox.gameObject.SetActive((uiType & UIType.ItemBox) == UIType.ItemBox);
		memoriaStatus.gameObject.SetActive((uiType & UIType.Status) == UIType.Status);
		overlayBackMask.gameObject.SetActive((uiType & UIType.OverlayMask) == UIType.OverlayMask);
		backButton.gameObject.SetActive((uiType & UIType.BackButton) == UIType.BackButton);
		closeButton.gameObject.SetActive((uiType & UIType.CloseButton) == UIType.CloseButton);
		removeButton.gameObject.SetActive((uiType & UIType.RemoveButton) == UIType.RemoveButton);
		cancelButton.gameObject.SetActive((uiType & UIType.CancelButton) == UIType.CancelButton);
		pickupMask.gameObject.SetActive((uiType & UIType.PickupMask) == UIType.PickupMask);
		allUIMask.gameObject.SetActive((uiType & UIType.AllUIMask) == UIType.AllUIMask);
		optionButton.SetActive((uiType & UIType.OptionButton) == UIType.OptionButton);
		option.gameObject.SetActive((uiType & UIType.Option) == UIType.Option);
		defaultItemWindow.gameObject.SetActive((uiType & UIType.DefaultItem) == UIType.DefaultItem);
		floor.gameObject.SetActive((uiType & UIType.FloorNum) == UIType.FloorNum);
		itemCheck.gameObject.SetActive((uiType & UIType.CheckItem) == UIType.CheckItem);
	}
	
	public void addUI(UIType ui)
	{
		// For example, with BaseMask|Option (0x4001) set, adding BackButton gives 0x4081 and only
		// the back button changes state.
		uiType |= ui;
		setUI(uiType);
	}
	
	public void removeUI(UIType ui)
	{
		// Bits that are not set stay unchanged, so removing an absent bit leaves the set as it
		// was.
		uiType &= ~ui;
		setUI(uiType);
	}
	
	public bool checkUI(UIType ui)
	{
		// True only if every requested bit is set; checkUI(None) is always true.
		return (uiType & ui) == ui;
	}
	
	public void setEnabled(bool enabled)
	{
		isEnabled = enabled;
		itemBoxButton.setEnabled(isEnabled);
		optionButton.GetComponent<BoxCollider>().enabled = isEnabled;
		
		itemShortcut.setEnabled(isEnabled);
	}
	
	public void setStickyPress(bool setting)
	{
		overlayUICamera.stickyPress = setting;
		overlayUICamera.enabled = false;
		overlayUICamera.enabled = true;
	}
	
	public void closeBag()
	{
		// Removes all bag panels and buttons together, so the bag is fully hidden even if Status
		// or a button was added after it opened.
		removeUI(
			UIType.BaseMask
			| UIType.ItemBox | UIType.Party | UIType.Status
			| UIType.BackButton | UIType.CloseButton | UIType.CancelButton | UIType.RemoveButton);
		closeItemDetail();
		itemBox.resetPickup();
		ChocoboMap.GetInstance().MapBtnEnable();
		setStickyPress(false);
	}
	
	public void closeOption()
	{
		removeUI(
			UIType.BaseMask
			| UIType.BackButton
			| UIType.Option);
		ChocoboMap.GetInstance().MapBtnEnable();
		setStickyPress(false);
	}
	
	public void updateBagIcon()
	{
		// The bag counts as full at 24 or more entries, whatever their stack sizes.
		var isFullBag = !checkBagSpace();
		itemBoxButton.updateBagIcon(isFullBag);
	}
	
	private List<u_item_chocobo> getUseItems()
	{
		var shortcuts = new List<u_item_chocobo>();
		// Shortcuts list ChocoboItems with a positive count whose master data reports them usable.
		foreach (var item in ChocoboCommon.ItemData)
		{
			if (item.Value.Type == Define.eItemType.ChocoboItem
			    && item.Value.Num > 0
			    && MasterData.ChocoboItemData[item.Value.Iid].checkUse())
			{
				shortcuts.Add(item.Value);
			}
		}
		return shortcuts;
	}
	
	public void updateParty()
	{
		// Slots 0 to 4 are drawn; slot 4 is always drawn as a leader with the last flag true, and
		// only slots 0 to 3 get item touch slots.
		for (var i = 0; i < 5; i++)
		{
			var partyMember = ChocoboCommon.PartyData[i];
			
			MenuCommon.MemoriaSet memoriaInfo = null;
			if (partyMember != null)
			{
				memoriaInfo = partyMember.convertToMemoriaSet();
			}
			// For example, with LeaderIndex 2, slots 2 and 4 are shown as leaders.
			var isLeader = ChocoboCommon.LeaderIndex == i || i == 4;
			party.memberItem[i].Initialize(memoriaInfo, isLeader, isLeader, i == 4);
			
			if (i != 4)
			{
				// Each member has five item slots; an empty key or a missing member clears the
				// slot, and every slot is reset to enabled and unfocused.
				for (var j = 0; j < 5; j++)
				{
					if (partyMember != null)
					{
						if (!string.IsNullOrEmpty(partyMember.Item[j]))
						{
							// Item keys stored on the member index ChocoboCommon.ItemData
							// directly.
							party.memberItemTouch[i].slotTouch[j].setItemData(ChocoboCommon.ItemData[partyMember.Item[j]], i, j);
						}
						else
						{
							party.memberItemTouch[i].slotTouch[j].setItemData(null, i, j);
						}
					}
					else
					{
						party.memberItemTouch[i].slotTouch[j].setItemData(null, i, j);
					}
					
					party.memberItemTouch[i].slotTouch[j].enabled = true;
					party.memberItemTouch[i].slotTouch[j].setFocus(false);
					party.memberItemTouch[i].slotTouch[j].manager.setEnabled(true);
				}
			}
		}
	}
	
	public void updateItemBox()
	{
		var itemList = new List<u_item_chocobo>(ChocoboCommon.ItemData.Values);
		itemBox.Initialize(itemList);
		itemBox.gameObject.SetActive(true);
	}

	public void dispItemDetail(u_item_chocobo data)
	{
		// A second call while a detail is open is ignored.
		if (!isDispItemDetail)
		{
			dispDetailData = data;
			addUI(UIType.OverlayMask);
			isDispItemDetail = true;

			int limitLv = 0;
			bool useAble = false;
			bool isAccessoris = false;

			// ChocoboItems are always usable and count as accessories when master data reports
			// them usable; weapons and abilities take their level limit from master data and are
			// usable only if no party member lists this item's Id among its items; anything else
			// is usable.
			if (data.Type == Define.eItemType.ChocoboItem)
			{
				useAble = true;
				isAccessoris = MasterData.ChocoboItemData[data.Iid].checkUse();
			}
			else if (data.Type == Define.eItemType.weapon) 
			{
				limitLv = MasterData.UnitWeaponData[data.Iid].LimitLv;
				
				var equipFlg = false;
				for (int i = 0; i < 5; i++)
				{
					var character = ChocoboCommon.PartyData[i];
					if (character != null)
					{
						foreach (var weapon in character.Item)
						{
							if (weapon == data.Id)
							{
								equipFlg = true;
								break;
							}
						}
					}
					if (equipFlg)
					{
						break;
					}
				}
				
				useAble = !equipFlg;
			} 
			else if (data.Type == Define.eItemType.ability) 
			{
				limitLv = MasterData.UnitAbilityData[data.Iid].LimitLv;
				
				var equipFlg = false;
				for (int i = 0; i < 5; i++)
				{
					var character = ChocoboCommon.PartyData[i];
					if (character != null)
					{
						foreach (var memoriaId in character.Item)
						{
							if (memoriaId == data.Id)
							{
								equipFlg = true;
								break;
							}
						}
					}
					if (equipFlg)
					{
						break;
					}
				}
				
				useAble = !equipFlg;
		    }
			else
			{
				useAble = true;
			}

			// Shows discard and use buttons; useAble controls whether the use button is enabled.
			itemDetail.dispDetailData(
				data.Type, data.Iid, limitLv,
				DetailItemData.ButtonType.DumpUse, "捨てる", "使う",
				useAble, isAccessoris);
		}
	}
	
	private void selectOverlayBackMask()
	{
		// Tapping the overlay closes whichever of detail or status is open, checking detail first.
		if (itemDetail.gameObject.activeSelf)
		{
			SoundDrv.PlaySe("se1001");
			closeItemDetail();
		}
		else if (memoriaStatus.gameObject.activeSelf)
		{
			SoundDrv.PlaySe("se1001");
			removeUI(UIType.Status | UIType.OverlayMask);
		}
	}
	
	public void closeItemDetail()
	{
		// AllUIMask is cleared here too, so closing a detail also lifts the full-screen mask.
		removeUI(UIType.OverlayMask | UIType.AllUIMask);
		isDispItemDetail = false;
		itemDetail.gameObject.SetActive(false);
	}
	
	public void updateShortcut()
	{
		var shortcuts = getUseItems();
		itemShortcut.genShortcut(shortcuts);
	}
	
	private void pushBoxButton()
	{
		SoundDrv.PlaySe("se2616");
		// Opening the bag refreshes party slots and inventory, drops shortcut focus and locks map
		// buttons until closeBag.
		addUI(UIType.BaseMask| UIType.ItemBox | UIType.Party | UIType.BackButton);
		isDispItemDetail = false;
		updateParty();
		updateItemBox();
		itemShortcut.removeFocus();
		ChocoboMap.GetInstance().MapBtnDisable();
		setStickyPress(true);
	}
	
	private void pushOptionButton()
	{
		SoundDrv.PlaySe("se1001");
		addUI(UIType.BaseMask | UIType.BackButton | UIType.Option);
		isDispItemDetail = false;
		option.Initialize();
		itemShortcut.removeFocus();
		ChocoboMap.GetInstance().MapBtnDisable();
		setStickyPress(true);
	}
	
	public void selectPartyItem(int index)
	{
		Utility.Log("Party Item " + index);
		selectPartyIndex = index;
		
		var partyMember = ChocoboCommon.PartyData[index];
		if (partyMember != null)
		{
			SoundDrv.PlaySe("se1001");
			var memoriaInfo = partyMember.convertToMemoriaSet();
			memoriaStatus.Initialize(memoriaInfo, partyMember.Skill);
			addUI(UIType.Status | UIType.OverlayMask);
		}
	}
	
	private void pushBackButton()
	{
		// The bag-close sound plays only when the bag is open; both close paths then run, so
		// whichever panel is open gets hidden.
		if (itemBox.gameObject.activeSelf)
		{
			SoundDrv.PlaySe("se2617");
		}
		else
		{
			SoundDrv.PlaySe("se1001");
		}
		closeBag();
		closeOption();
	}
	
	private void pushCancelButton()
	{
		leaveEquip();
	}
	
	public void leaveEquip()
	{
		removeUI(UIType.AllUIMask);
	}
	
	private void itemDetailYes()
	{
		SoundDrv.PlaySe("se1001");
		checkDumpItem(dispDetailData);
	}
	
	public void checkDumpItem(u_item_chocobo item)
	{
		dispDetailData = item;
		var name = MenuCommon.GetItemName((int)dispDetailData.Type, dispDetailData.Iid);
		// Weapons and abilities show only their name; other items append their count, so a stack
		// of 3 reads as name x3, wrapped in color markup inside the message.
		if (dispDetailData.Type != Define.eItemType.weapon
		    && dispDetailData.Type != Define.eItemType.ability)
		{
			name += string.Format("x{0}", dispDetailData.Num);
		}
		Utility.dispUtilityWindow(
			MenuCommon.WindowType.YES_NO,
			string.Format(MenuCommon.WindowTextDataDict[130], string.Format("[FFB900]{0}[-]", name)),
			Vector2.zero,
			this.gameObject, "dumpProc", "はい",
			this.gameObject, "closeUtilWindow", "いいえ",
			false, "プレミアムメモリアを返喚する", true);
	}
	
	private void dumpProc()
	{
		SoundDrv.PlaySe("se1001");
		// The full-screen mask blocks input while the discard request runs; the new object carries
		// the API component, which receives this controller and the item's Id.
		addUI(UIType.AllUIMask);
		Utility.HideUtilityWindow();
		var ApiObj = new GameObject("dungeon_dump_apiobj");
		var DungeonDump = ApiObj.AddComponent<Dungeon_dump>();
		DungeonDump.start(this, dispDetailData.Id);
	}
	
	private void itemDetailNo()
	{
		itemDetailNo(dispDetailData);
	}
	
	public void itemDetailNo(u_item_chocobo use_item)
	{
		SoundDrv.PlaySe("se1001");
		dispDetailData = use_item;
		var useCheck = false;
		// Only ChocoboItems whose master type is 1 ask for confirmation; everything else goes
		// straight to useProc.
		if (dispDetailData.Type == Define.eItemType.ChocoboItem)
		{
			var chocoboItemData = MasterData.ChocoboItemData[dispDetailData.Iid];
			if (chocoboItemData.Type == 1)
			{
				useCheck = true;
			}
		}
		
		var name = MenuCommon.GetItemName((int)dispDetailData.Type, dispDetailData.Iid);
		if (useCheck)
		{
			Utility.dispUtilityWindow(
				MenuCommon.WindowType.YES_NO,
				string.Format(MenuCommon.WindowTextDataDict[132], string.Format("[FFB900]{0}[-]", name)),
				Vector2.zero,
				this.gameObject, "useProc", "はい",
				this.gameObject, "closeUtilWindow", "いいえ",
				false, "プレミアムメモリアを返喚する", true);
		}
		else
		{
			useProc();
		}
	}
	
	private void useProc()
	{
		addUI(UIType.AllUIMask);
		Utility.HideUtilityWindow();
		var ApiObj = new GameObject("dungeon_use_apiobj");
		var DungeonUse = ApiObj.AddComponent<Dungeon_use>();
		// The whole stack count is passed along with the item's Id.
		DungeonUse.start(this, dispDetailData.Id, dispDetailData.Num, false);
	}
	
	private void closeUtilWindow()
	{
		SoundDrv.PlaySe("se1001");
		Utility.HideUtilityWindow();
		// Cancelling any confirmation also re-enables map buttons and clears sticky press.
		ChocoboMap.GetInstance().MapBtnEnable();
		setStickyPress(false);
	}
	

	public void startDispDefaultItem()
	{
		// The popup runs at most once per set flag: the flag is cleared before showing, and the
		// map stays locked until finishDispDefaultItem. Without the flag the map is simply
		// unlocked.
		if (ChocoboCommon.InitItemDisplayFlg)
		{
			ChocoboCommon.InitItemDisplayFlg = false;
			addUI(UIType.OverlayMask | UIType.DefaultItem);
			defaultItemWindow.display();
			ChocoboMap.GetInstance().MapBtnDisable();
			ChocoboMap.GetInstance().MapOperationDisable();
			setStickyPress(true);
		}
		else
		{
			ChocoboMap.GetInstance().MapBtnEnable();
			ChocoboMap.GetInstance().MapOperationEnable();
			setStickyPress(false);
		}
	}
	
	public void finishDispDefaultItem()
	{
		removeUI(UIType.OverlayMask | UIType.DefaultItem);
		ChocoboMap.GetInstance().MapBtnEnable();
		ChocoboMap.GetInstance().MapOperationEnable();
		setStickyPress(false);
	}
	
	public void setFloorNum(int floor_num)
	{
		floor.setFloorNum(floor_num);
	}
	
	private bool checkBagSpace()
	{
		// 24 entries is the bag capacity.
		return ChocoboCommon.ItemData.Count < 24;
	}
	
	private bool checkBagSpace(int type, int iid, int num)
	{
		var result = checkBagSpace();
		// A full bag still allows material, stock or ChocoboItem when an entry of the same type
		// and id holds fewer than ItemStackSize; for example, 24 entries with such a partial stack
		// return true. The num argument is not checked.
		if (!result)
		{
			switch(type)
			{
				case (int)Define.eItemType.material:
				case (int)Define.eItemType.stock:
				case (int)Define.eItemType.ChocoboItem:
					foreach(var item in ChocoboCommon.ItemData)
					{
						if (item.Value.Type == (Define.eItemType)type
						    && item.Value.Iid == iid
						    && item.Value.Num < ChocoboCommon.ItemStackSize)
						{
							result = true;
							break;
						}
					}
					break;
			}
		}
		return result;
	}
	
	private void floorCheckItem(int type, int iid, int num)
	{
		// Kept so updateCheckItem can recheck bag space after the inventory changes.
		isMountingItem = true;
		mountingType = type;
		mountingIid = iid;
		mountingNum = num;
		itemCheck.setItem((Define.eItemType)type, iid, num);
		itemCheck.setButton(checkBagSpace(type, iid, num));
		itemCheck.setDispAnimation();
	}

	
	private void removeCheckItem()
	{
		isMountingItem = false;
		itemCheck.setHideAnimation();
		// The pick-up button is disabled while the panel hides.
		itemCheck.setButton(false);
	}

	public void updateCheckItem()
	{
		if (isMountingItem)
		{
			itemCheck.setButton(checkBagSpace(mountingType, mountingIid, mountingNum));
		}
	}
	

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable ties the handlers to the active state,
		// so a disabled UI gets no floor item events.
		ChocoboBase.evItemInfoOpen += floorCheckItem;
		ChocoboBase.evItemInfoClose += removeCheckItem;
	}

	
	void OnDisable()
	{
		ChocoboBase.evItemInfoOpen -= floorCheckItem;
		ChocoboBase.evItemInfoClose -= removeCheckItem;
	}

}
