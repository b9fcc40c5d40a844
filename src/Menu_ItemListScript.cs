/*
 * Runs the main menu's catalogue list, which shows either characters or items depending on a
 * category value and sets up the shared main-menu controls around it. Awake fills two label tables
 * indexed by category, binds the shared scroll bar and tab buttons to this object, and marks the
 * entry templates. setItemList is the entry point: it takes a category bundle, decides support
 * mode, builds two UI flag sets, wires the buttons those flags reveal, applies them with one setUI
 * call and then refreshes the list. Category and selected slot values are static, so other menus
 * can set them before the list opens and read them afterwards. Update saves the scroll position
 * under a separate key for each category.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class Menu_ItemListScript : BodyMenuBase {

	/// <summary>
	/// Awake sets this to the component's own GameObject and exposes it statically, so other
	/// scripts reach the list without a scene lookup. It holds whichever instance woke last.
	/// </summary>
	private static GameObject menuItemListScriptObject;
	public static GameObject MenuItemListScriptObject {
		get { return menuItemListScriptObject; }
	}
	
	/// <summary>
	/// The category currently shown. setItemList overwrites it from its argument, and Update uses
	/// its integer value to key the saved scroll position. Because it is static, it outlives this
	/// object.
	/// </summary>
	private static MenuCommon.ItemCatalogCategory catalogCategory;
	public static MenuCommon.ItemCatalogCategory CatalogCategory {
		get { return catalogCategory; }
		set { catalogCategory = value; }
	}
	
	public GameObject characterTemplate;
	public GameObject itemTemplate;
	public GameObject stockTemplate;
	public GameObject banpeiTemplate;
	public GameObject itemListParent;
	public GameObject itemListObject;
	/// <summary>
	/// Scroll helper for the list. Update checks its IsScrollLoadWaiting and saves the position
	/// through it, and setItemList turns its display filter on.
	/// </summary>
	public BodyCommonDraggableSetting dragSetting;
		
	public GameObject equipViewObject_Weapon;
	public GameObject equipViewObject_Ability;
	
	public Camera itemListCamera;
	
	private bool isDispWeaponFilter = false;
	private bool isDispJobSkillFilter = false;
	
	/// <summary>
	/// The character whose equipment is being chosen. setItemList fills it from the argument only
	/// for Weapon and NoOwnerItem; in other categories it keeps the earlier value, including one
	/// given through the public setter.
	/// </summary>
	private u_character listCharacterData;
	public u_character ListCharacterData {
		get { return listCharacterData; }
		set { listCharacterData = value; }
	}
	/// <summary>
	/// The item in the chosen slot. It is cleared to null at the start of every setItemList, and
	/// the equip view flag is added only when the lookup returns non-null.
	/// </summary>
	private u_item equipViewItem;
	
	private bool slotOverCheck = false;
	
	/// <summary>
	/// setItemList resets this to false, together with clearing SellIDList, each time a category
	/// opens. Outside code reads it through IsSellMode.
	/// </summary>
	private static bool isSellMode;
	public static bool IsSellMode {
		get { return isSellMode; }
	}
	/// <summary>
	/// setItemList sets this to null on every category entry, so any reader must handle a null list
	/// afterwards.
	/// </summary>
	private static List<string> sellIDList;
	public static List<string> SellIDList {
		get { return sellIDList; }
		set { sellIDList = value; }
	}
	/// <summary>
	/// setItemList reads this for SelectPartyCharacter: the remove button appears only when this
	/// slot is not the party leader and holds a character ID. Callers must set it before that
	/// category opens.
	/// </summary>
	private static int selectCharacterIndex;
	public static int SelectCharacterIndex {
		get { return selectCharacterIndex; }
		set { selectCharacterIndex = value; }
	}
	/// <summary>
	/// The slot number for Weapon and NoOwnerItem, copied from the argument's Index. NoOwnerItem
	/// compares it with each owned item's EquipSlot.
	/// </summary>
	private static int selectSlotIndex;
	public static int SelectSlotIndex {
		get { return selectSlotIndex; }
		set { selectSlotIndex = value; }
	}
	/// <summary>
	/// The support slot checked for SelectPartySupport. The remove button appears only when the
	/// current party has a support ID in this slot, so it must be set before the list opens.
	/// </summary>
	private static int selectSupportIndex;
	public static int SelectSupportIndex {
		get { return selectSupportIndex; }
		set { selectSupportIndex = value; }
	}
	private string searchText = null;
	/// <summary>
	/// Whether the list shows support memoria. setItemList recomputes it, except in one case where
	/// the previous value carries over (see the last branch there).
	/// </summary>
	private bool isSupportMode;
	
	private MainMenuScript mainMenuScript;
	
	private List<GameObject> itemData = new List<GameObject>();
	/// <summary>
	/// Both arrays are indexed by the integer value of ItemCatalogCategory, so every category used
	/// must be below 30 or Awake and setItemList throw IndexOutOfRangeException. Entries that Awake
	/// does not fill stay null.
	/// </summary>
	private string[] catalogActivity = new string[30];
	private string[] subCatalogName = new string[30];
	
	#region function
	
	/// <summary>
	/// Needs MainMenuScript.MainMenuScriptObject and the shared tab, scroll bar and button objects
	/// to exist when this object wakes. If a child path is missing, Transform.Find returns null and
	/// the GetComponent call after it throws.
	/// </summary>
	void Awake () {
		menuItemListScriptObject = this.gameObject;
		
		mainMenuScript = MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>();
		
		// Each category gets a text from MenuCommon.ActivityTextDataDict, which setItemList later
		// passes to updateMaterialWindow. Some categories share one entry; Weapon and NoOwnerItem,
		// for example, use the same text.
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SelectPartyCharacter] = MenuCommon.ActivityTextDataDict[16];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.Weapon] = MenuCommon.ActivityTextDataDict[18];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.NoOwnerItem] = MenuCommon.ActivityTextDataDict[18];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.CharacterList] = MenuCommon.ActivityTextDataDict[17];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.ItemList] = MenuCommon.ActivityTextDataDict[19];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.FusionCharacter] = MenuCommon.ActivityTextDataDict[20];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.ExFusionCharacter] = MenuCommon.ActivityTextDataDict[21];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.OverFusionCharacter] = MenuCommon.ActivityTextDataDict[37];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SkillFusionPremium] = MenuCommon.ActivityTextDataDict[32];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.ItemAlchemy] = MenuCommon.ActivityTextDataDict[26];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.ItemExAlchemy] = MenuCommon.ActivityTextDataDict[27];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy] = MenuCommon.ActivityTextDataDict[25];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SkillPrismMaterial] = MenuCommon.ActivityTextDataDict[31];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SkillFusionMaterial] = MenuCommon.ActivityTextDataDict[35];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.OverFusionMaterial] = MenuCommon.ActivityTextDataDict[38];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion] = MenuCommon.ActivityTextDataDict[36];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter] = MenuCommon.ActivityTextDataDict[39];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter] = MenuCommon.ActivityTextDataDict[41];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial] = MenuCommon.ActivityTextDataDict[42];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SelectLeader] = MenuCommon.ActivityTextDataDict[43];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon] = MenuCommon.ActivityTextDataDict[45];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.GilgameshPresent] = MenuCommon.ActivityTextDataDict[60];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SelectPartySupport] = MenuCommon.ActivityTextDataDict[47];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.RecycleWeapon] = MenuCommon.ActivityTextDataDict[49];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter] = MenuCommon.ActivityTextDataDict[50];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SelectGearAbility] = MenuCommon.ActivityTextDataDict[51];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter] = MenuCommon.ActivityTextDataDict[53];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.TransParamBaseCharacter] = MenuCommon.ActivityTextDataDict[55];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.TransParamMoveCharacter] = MenuCommon.ActivityTextDataDict[79];
		catalogActivity[(int)MenuCommon.ItemCatalogCategory.SelectSetGear] = MenuCommon.ActivityTextDataDict[81];
		
		// Sub-headings that setItemList shows through setSubCategoryName. An empty entry, as for
		// SelectPartyCharacter, makes setItemList skip the call, so the current sub-heading stays
		// as it is.
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SelectPartyCharacter] = string.Empty;
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.Weapon] = "メモリアステータス";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.NoOwnerItem] = "メモリアステータス";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.CharacterList] = "メモリアリスト";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.ItemList] = "アイテムリスト";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.FusionCharacter] = "レベルアップ";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.ExFusionCharacter] = "EXフュージョン";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.OverFusionCharacter] = "オーバーフュージョン";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SkillFusionPremium] = "スキルフュージョン";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.ItemAlchemy] = "レベルアップ";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.ItemExAlchemy] = "EX錬金";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SkillPrismMaterial] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SkillFusionMaterial] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.OverFusionMaterial] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter] = "スキルフュージョン";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter] = "プラスチョコボ";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SelectLeader] = "封印されし能力の解放";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon] = "リーダーメモリア";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.GilgameshPresent] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SelectPartySupport] = "解放されし能力の再封印";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.RecycleWeapon] = "メモリアリスト";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter] = "メモリアリスト";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SelectGearAbility] = "マスターチョコボ";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter] = "メモリア能力交換";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.TransParamBaseCharacter] = "素材選択";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.TransParamMoveCharacter] = "ギアセット";
		subCatalogName[(int)MenuCommon.ItemCatalogCategory.SelectSetGear] = "ギアセット";
		
		
		// Binds the one shared main-menu scroll bar to this list's draggable panel, so the bar
		// follows this list.
		itemListParent.GetComponent<UIDraggablePanel>().verticalScrollBar = MainMenuScript.ScrollBarObject.GetComponent<UIScrollBar>();
		
		// NGUI's UIButtonMessage sends functionName to target on click. Here all five tabs of the
		// first strip and its two filter buttons go to this object, with tab N calling pushTabN.
		UIButtonMessage listTab0Message = MainMenuScript.ListTabObject.transform.Find("ListTab_0/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab1Message = MainMenuScript.ListTabObject.transform.Find("ListTab_1/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab2Message = MainMenuScript.ListTabObject.transform.Find("ListTab_2/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab3Message = MainMenuScript.ListTabObject.transform.Find("ListTab_3/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab4Message = MainMenuScript.ListTabObject.transform.Find("ListTab_4/ON/ListTab").GetComponent<UIButtonMessage>();
		
		UIButtonMessage weaponFilterButtonMessage = MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").GetComponent<UIButtonMessage>();
		UIButtonMessage jobSkillFilterButtonMessage = MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").GetComponent<UIButtonMessage>();
		
		listTab0Message.target = listTab1Message.target = listTab2Message.target = listTab3Message.target = listTab4Message.target = weaponFilterButtonMessage.target = jobSkillFilterButtonMessage.target = this.gameObject;
		listTab0Message.functionName = "pushTab0";
		listTab1Message.functionName = "pushTab1";
		listTab2Message.functionName = "pushTab2";
		listTab3Message.functionName = "pushTab3";
		listTab4Message.functionName = "pushTab4";
		weaponFilterButtonMessage.functionName = "pushWeaponFilter";
		jobSkillFilterButtonMessage.functionName = "pushJobSkillFilter";
		
		
		// The second strip reuses the handler names pushTab0 to pushTab4, so both strips share
		// handlers. It has a weapon filter button but no job/skill filter button.
		UIButtonMessage listTab2_0Message = MainMenuScript.ListTab2Object.transform.Find("ListTab_0/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab2_1Message = MainMenuScript.ListTab2Object.transform.Find("ListTab_1/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab2_2Message = MainMenuScript.ListTab2Object.transform.Find("ListTab_2/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab2_3Message = MainMenuScript.ListTab2Object.transform.Find("ListTab_3/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab2_4Message = MainMenuScript.ListTab2Object.transform.Find("ListTab_4/ON/ListTab").GetComponent<UIButtonMessage>();
		
		UIButtonMessage weaponFilterButtonMessage2 = MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").GetComponent<UIButtonMessage>();
		
		listTab2_0Message.target = listTab2_1Message.target = listTab2_2Message.target = listTab2_3Message.target = listTab2_4Message.target = weaponFilterButtonMessage2.target = this.gameObject;
		listTab2_0Message.functionName = "pushTab0";
		listTab2_1Message.functionName = "pushTab1";
		listTab2_2Message.functionName = "pushTab2";
		listTab2_3Message.functionName = "pushTab3";
		listTab2_4Message.functionName = "pushTab4";
		weaponFilterButtonMessage2.functionName = "pushWeaponFilter";
		
		
		// The third strip is shown for support lists. Its three tabs continue the numbering as
		// pushTab5 to pushTab7, and it is reached through the instance field listTab3Object rather
		// than a static.
		UIButtonMessage listTab3_0Message = mainMenuScript.listTab3Object.transform.Find("ListTab_0/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab3_1Message = mainMenuScript.listTab3Object.transform.Find("ListTab_1/ON/ListTab").GetComponent<UIButtonMessage>();
		UIButtonMessage listTab3_2Message = mainMenuScript.listTab3Object.transform.Find("ListTab_2/ON/ListTab").GetComponent<UIButtonMessage>();
		
		listTab3_0Message.target = listTab3_1Message.target = listTab3_2Message.target = this.gameObject;
		
		listTab3_0Message.functionName = "pushTab5";
		listTab3_1Message.functionName = "pushTab6";
		listTab3_2Message.functionName = "pushTab7";
		
		
		// The normal/support switch button is wired only when support memoria is enabled.
		// setItemList shows that button only under the same condition.
		if(MenuCommon.isSupportMemoriaEnabled){
			UIButtonMessage changeNormalSupportButtonMessage =  mainMenuScript.changeNormalSupportButton.transform.Find("button").GetComponent<UIButtonMessage>();
			changeNormalSupportButtonMessage.target = this.gameObject;
			changeNormalSupportButtonMessage.functionName = "pushNormalSupportChangeButton";
		}
		
		
		// The entries' templates (set in the scene): catalogue items, clicked to selectMenuItem.
		foreach (GameObject template in new GameObject[] { characterTemplate, itemTemplate, stockTemplate }) {
			template.GetComponent<MenuItemUtility>().type = MenuCommon.MenuType.Catalog;
			template.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
		}
		
		MainMenuScript.setWeaponFilter();
		MainMenuScript.setJobSkillFilter();
	}

	/// <summary>
	/// Returns this GameObject, the same object that MenuItemListScriptObject exposes.
	/// </summary>
	public override GameObject Initialize() {
		return this.gameObject;
	}
	
	/// <summary>
	/// Saves the scroll position every frame under "catalog" plus the category's integer value; a
	/// category with value 3, for example, uses the key catalog3. Saving is skipped while a scroll
	/// load is pending, while the list parent is inactive and during a body scene change.
	/// </summary>
	private void Update(){
		if(!dragSetting.IsScrollLoadWaiting)
			if(itemListParent.activeSelf)
			if(false==MainMenuScript.BodySceneChangeFlag)
			dragSetting.saveScroll("catalog"+(int)catalogCategory);
	}
	
	/// <summary>
	/// Opens the list for one category. The argument must be an ItemListCategoryIndexSet carrying
	/// Category, Index and Character; null or another type makes the cast or the first member
	/// access throw. The steps run in a fixed order: decide support mode, record the category,
	/// reset sell state, build showUI and show2UI, wire the buttons those flags reveal, apply the
	/// flags with one setUI call, then fill the list.
	/// </summary>
	private void setItemList(object type) {
		
		ItemListCategoryIndexSet cat = (ItemListCategoryIndexSet)type;
		
		// The first matching branch decides support mode. It is off when support memoria is
		// disabled or the category is none of the four support-capable ones, and on for
		// SelectPartySupport. It is also on for LevelUpMaterial_fusion when the fusion target is a
		// support. For CharacterList and FusionCharacter it follows the saved filter.
		if (false == MenuCommon.isSupportMemoriaEnabled)
		{
			isSupportMode = false;
		}
		else if(
			cat.Category != MenuCommon.ItemCatalogCategory.CharacterList
			&& cat.Category != MenuCommon.ItemCatalogCategory.FusionCharacter
			&& cat.Category != MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion
			&& cat.Category != MenuCommon.ItemCatalogCategory.SelectPartySupport
		){
			isSupportMode = false;
		}
		else if(cat.Category == MenuCommon.ItemCatalogCategory.SelectPartySupport){
			isSupportMode = true;
		}
		else if(
			cat.Category == MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion
			&& Menu_PartyScript.FusionTarget.isSupport()
		){
			isSupportMode = true;
		}
		else if(
			cat.Category == MenuCommon.ItemCatalogCategory.CharacterList
			|| cat.Category == MenuCommon.ItemCatalogCategory.FusionCharacter
		){
			// The filter saved for this category decides the mode. Any FilterType from Memoria_Max
			// through Support_Other (inclusive, by enum order) turns support mode on; any other
			// filter turns it off.
			if(MenuCommon.Sort.FilterSortSetting[(int)cat.Category].filter >= FilterType.Memoria_Max
			 && MenuCommon.Sort.FilterSortSetting[(int)cat.Category].filter <= FilterType.Support_Other)
			{
				isSupportMode = true;
			}
			else
			{
				isSupportMode = false;
			}
		}
		else if(catalogCategory != cat.Category){
			isSupportMode = false;
		}
		
		// The category is stored only after the comparison above, which needs the previous value.
		catalogCategory = cat.Category;
		if (catalogCategory == MenuCommon.ItemCatalogCategory.ItemList){
			MainMenuScript.hideQuestBG();
		}
		
		
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		
		// Every entry leaves sell mode and drops the sell ID list, so a sell selection never
		// carries over from one category to another.
		isSellMode = false;
		sellIDList = null;
		
		// These base flags apply to every category. More flags are OR-ed in below and applied
		// together by setUI. DispNum is left out only for ChocoboDungeonCharacter.
		MenuCommon.UI showUI = MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity | MenuCommon.UI.ScrollBar;
		MenuCommon.UI2 show2UI = MenuCommon.UI2.SearchBox;
		
		if (catalogCategory != MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter){
			showUI = showUI | MenuCommon.UI.DispNum;
		}
		
		dragSetting.changeDispFilter(true);
		MainMenuScript.setScrollBarLength(itemListParent.GetComponent<BodyCommonDraggableSetting>());
		// Looks up the category's text by its integer value. A category that Awake did not fill
		// passes null here.
		MainMenuScript.updateMaterialWindow(catalogActivity[(int)catalogCategory]);
		
		// Support mode overrides the table heading. The second argument is true for the support
		// heading and false for names from the table.
		if(isSupportMode){
			MainMenuScript.setSubCategoryName("サポートメモリアリスト", true);
		}
		else if(!string.IsNullOrEmpty(subCatalogName[(int)catalogCategory])){
			MainMenuScript.setSubCategoryName(subCatalogName[(int)catalogCategory], false);
		}
		
		
		
		// The normal/support switch appears only for CharacterList and FusionCharacter, outside
		// the tutorial and with support memoria enabled. This matches the case in which Awake
		// wires that button.
		if(false == MainMenuScript.IsTutorial && MenuCommon.isSupportMemoriaEnabled)
		{
			switch (catalogCategory) {
				case MenuCommon.ItemCatalogCategory.CharacterList:
				case MenuCommon.ItemCatalogCategory.FusionCharacter:
					show2UI |= MenuCommon.UI2.NormalSupportChange;
					break;
			}
		}
		
		mainMenuScript.supportChangeSetting(isSupportMode);
		
		
		// Both filter flags and the equip view item are cleared on each entry before the
		// category-specific setup.
		isDispWeaponFilter = false;
		isDispJobSkillFilter = false;
		equipViewItem = null;
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.Weapon:
		case MenuCommon.ItemCatalogCategory.NoOwnerItem:
			// For equipment choices, the argument's Index is the slot and Character is the owner.
			// The character is also stored as the party screen's status detail. Character must be
			// non-null here, because its Id is read at once.
			selectSlotIndex = cat.Index;
			listCharacterData = cat.Character;
			Menu_PartyScript.SelectStatusDetail = listCharacterData;
			equipViewItem = MenuCommon.UserItem.getItemData( listCharacterData.Id,  selectSlotIndex);
			if(equipViewItem != null) 
			showUI |= MenuCommon.UI.EquipView;
			break;
		}
		
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
			showUI |= MenuCommon.UI.PremiumSkillInfo;
			break;
		}
		
		// These shared buttons are pointed at this object on every entry, tutorial included. The
		// FilterSort flag that shows them, however, is set only outside the tutorial.
		MainMenuScript.FilterSortButtonObject.GetComponent<UIButtonMessage>().target = this.gameObject;
		MainMenuScript.FilterSortButtonObject.GetComponent<UIButtonMessage>().functionName = "pushFilerSortButton";
		
		MainMenuScript.ListOrderButtonObject.GetComponent<UIButtonMessage>().target = this.gameObject;
		MainMenuScript.ListOrderButtonObject.GetComponent<UIButtonMessage>().functionName = "pushOrderButton";
		
		// This whole block is skipped in the tutorial, so the tutorial gets no filter/sort, sell,
		// extension or remove buttons.
		if (false == MainMenuScript.IsTutorial) {
			showUI |= MenuCommon.UI.FilterSort;
			
			// The sell button is offered only for ItemList and CharacterList, and its handler and
			// label text are set again on each entry.
			bool isSellModeDisp = false;
			switch (catalogCategory) {
			case MenuCommon.ItemCatalogCategory.ItemList:
			case MenuCommon.ItemCatalogCategory.CharacterList:
				isSellModeDisp = true;
				break;
			}
			if (isSellModeDisp) {
				showUI |= MenuCommon.UI.SellModeButton;
				MainMenuScript.SellModeButtonObject.GetComponent<UIButtonMessage>().target = this.gameObject;
				MainMenuScript.SellModeButtonObject.GetComponent<UIButtonMessage>().functionName = "pushSellModeButton";
				MainMenuScript.SellModeButtonObject.transform.Find("ButtonText").GetComponent<UILabel>().text = "返喚";
			}
			
			// The extension button shows while the inventory size is below the cap from
			// MasterData: the item cap for ItemList, the character cap for CharacterList. For
			// example, with InventoryNum 100 and a cap of 150 it shows; at 150 it does not.
			bool isVisibleExtensionButton = false;
			if(!isSellMode){
				switch (catalogCategory) {
				case MenuCommon.ItemCatalogCategory.ItemList:
					if (MenuCommon.UserItem.InventoryNum < MasterData.UserDefaultData.ItemInventoryCap) {
						isVisibleExtensionButton = true;
					}
					break;
				case MenuCommon.ItemCatalogCategory.CharacterList:
					if (MenuCommon.UserUnit.InventoryNum < MasterData.UserDefaultData.CharacterInventoryCap) {
						isVisibleExtensionButton = true;
					}
					break;
				}
			}
			if (isVisibleExtensionButton) {
				showUI |= MenuCommon.UI.ExtensionButton;
				MainMenuScript.ExtensionButtonObject.GetComponent<UIButtonMessage>().target = this.gameObject;
				MainMenuScript.ExtensionButtonObject.GetComponent<UIButtonMessage>().functionName = "pushExtensionButton";
			}
			
			// Remove button rules, by category: a party slot that is not the leader and holds a
			// character. Weapon: not in leader selection, the character is not in the party, and
			// it owns an item in slot 0. NoOwnerItem: the character owns an item in the selected
			// slot. A support slot that has an ID. A chocobo slot that is not the temporary leader
			// and is non-empty. Other categories never show it.
			bool isVisibleRemoveButton = false;
			switch (catalogCategory) {
			case MenuCommon.ItemCatalogCategory.SelectPartyCharacter:
			{
				if (selectCharacterIndex != MenuCommon.UserUnit.getCurrentParty().LeaderIndex &&
				    !string.IsNullOrEmpty(MenuCommon.UserUnit.getCurrentParty().getPartySlotCharacterID(selectCharacterIndex))) {
					isVisibleRemoveButton = true;
				}
				break;
			}
			case MenuCommon.ItemCatalogCategory.Weapon:
			{
				if (!Menu_PartyScript.IsLeaderSelect && !listCharacterData.isPartyMember()) {
					foreach (KeyValuePair<string, u_item> keyVal in MenuCommon.UserItem.PossData) {
						if (keyVal.Value.OwnerId == listCharacterData.Id && keyVal.Value.EquipSlot == 0) {
							isVisibleRemoveButton = true;
							break;
						}
					}
				}
				break;
			}
			case MenuCommon.ItemCatalogCategory.NoOwnerItem:
			{
				foreach (KeyValuePair<string, u_item> keyVal in MenuCommon.UserItem.PossData) {
					if (keyVal.Value.OwnerId == listCharacterData.Id && keyVal.Value.EquipSlot == selectSlotIndex) {
						isVisibleRemoveButton = true;
						break;
					}
				}
				break;
			}
			case MenuCommon.ItemCatalogCategory.SelectPartySupport:
			{
				if (!string.IsNullOrEmpty(MenuCommon.UserUnit.getCurrentParty().getPartySlotSupportID(selectSupportIndex))) {
					isVisibleRemoveButton = true;
				}
				break;
			}
			case MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter: {
					// Checks the chocobo editor's temporary party, not the current party.
					// TempPartySelectIndex must be a valid index into TempParty.
					if (Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex != Menu_ChocoboParty.ChocoboEdit.TempPartySelectIndex &&
					    !string.IsNullOrEmpty(Menu_ChocoboParty.ChocoboEdit.TempParty[Menu_ChocoboParty.ChocoboEdit.TempPartySelectIndex])) {
					    	isVisibleRemoveButton = true;
					}
					break;
				}
			}
			if (isVisibleRemoveButton) {
				showUI |= MenuCommon.UI.RemoveButton;
				MainMenuScript.RemoveButtonObject.GetComponent<UIButtonMessage>().target = this.gameObject;
				MainMenuScript.RemoveButtonObject.GetComponent<UIButtonMessage>().functionName = "pushRemoveButton";
				// The button is grayed, and the static flag set, when the category is Weapon and
				// the character is a party member. In every other case it is white and the flag is
				// cleared. Because the flag is static on Menu_PartyScript, other code reads this
				// choice.
				if(catalogCategory == MenuCommon.ItemCatalogCategory.Weapon){
					if(listCharacterData.isPartyMember()){
						Menu_PartyScript.IsSetRemoveButtonBlack = true;
					}else{
						Menu_PartyScript.IsSetRemoveButtonBlack = false;
					}
				}else{
					Menu_PartyScript.IsSetRemoveButtonBlack = false;
				}
				
				if(Menu_PartyScript.IsSetRemoveButtonBlack){
					MainMenuScript.RemoveButtonObject.transform.Find("Background").GetComponent<UISprite>().color = Color.gray;
				}else{
					MainMenuScript.RemoveButtonObject.transform.Find("Background").GetComponent<UISprite>().color = Color.white;
				}
			}
			
		}
		
		// Decides whether counts and tabs come from characters or items. A category in neither
		// list keeps the default, true, and counts as a character list.
		bool charaList = true;
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.SelectPartyCharacter:
		case MenuCommon.ItemCatalogCategory.CharacterList:
		case MenuCommon.ItemCatalogCategory.FusionCharacter:
		case MenuCommon.ItemCatalogCategory.ExFusionCharacter:
		case MenuCommon.ItemCatalogCategory.OverFusionCharacter:
		case MenuCommon.ItemCatalogCategory.SkillFusionPremium:
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion:
		case MenuCommon.ItemCatalogCategory.SkillFusionMaterial:
		case MenuCommon.ItemCatalogCategory.OverFusionMaterial:
		case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
		case MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter:
		case MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial:
		case MenuCommon.ItemCatalogCategory.SelectLeader:
		case MenuCommon.ItemCatalogCategory.SelectPartySupport:
		case MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter:
		case MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter:
		case MenuCommon.ItemCatalogCategory.TransParamBaseCharacter:
		case MenuCommon.ItemCatalogCategory.TransParamMoveCharacter:
			charaList = true;
			break;
		case MenuCommon.ItemCatalogCategory.Weapon:
		case MenuCommon.ItemCatalogCategory.NoOwnerItem:
		case MenuCommon.ItemCatalogCategory.ItemList:
		case MenuCommon.ItemCatalogCategory.ItemAlchemy:
		case MenuCommon.ItemCatalogCategory.ItemExAlchemy:
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
		case MenuCommon.ItemCatalogCategory.SkillPrismMaterial:
		case MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon:
		case MenuCommon.ItemCatalogCategory.GilgameshPresent:
		case MenuCommon.ItemCatalogCategory.RecycleWeapon:
		case MenuCommon.ItemCatalogCategory.SelectGearAbility:
		case MenuCommon.ItemCatalogCategory.SelectSetGear:
			charaList = false;
			break;	
		}
		
		// Passes the owned count and the total capacity, which is regular plus quest inventory.
		// For example, 80 owned units with InventoryNum 100 and InventoryNum_Quest 20 pass 80 and
		// 120.
		if(charaList){
			MainMenuScript.updateDispNum(MenuCommon.UserUnit.PossData.Count, MenuCommon.UserUnit.InventoryNum + MenuCommon.UserUnit.InventoryNum_Quest);
		}else{
			MainMenuScript.updateDispNum(MenuCommon.UserItem.PossData.Count, MenuCommon.UserItem.InventoryNum + MenuCommon.UserItem.InventoryNum_Quest);
		}
		
		// Picks one tab strip: the support strip (pushTab5 to pushTab7) for character lists in
		// support mode, the first strip with both filter buttons for other character lists, or the
		// second strip for items. ListTab3 is a UI2 flag; the other two are UI flags.
		if(charaList && isSupportMode){
			show2UI |= MenuCommon.UI2.ListTab3;
		}else if (charaList) {
			showUI |= MenuCommon.UI.ListTab;
		} else {
			showUI |= MenuCommon.UI.ListTab2;
		}
		
		// These material categories get the material window, with its Clear and OK buttons routed
		// here. PlusUpFusionMaterial uses its own window below, wired to the same two handlers.
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion:
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
		case MenuCommon.ItemCatalogCategory.GilgameshPresent:
			showUI |= MenuCommon.UI.MatSelectWindow;
			
			MainMenuScript.SelectMaterialObject.transform.Find("ClearButton").GetComponent<UIButtonMessage>().target = this.gameObject;
			MainMenuScript.SelectMaterialObject.transform.Find("ClearButton").GetComponent<UIButtonMessage>().functionName = "selectMaterialClearButton";
			
			MainMenuScript.SelectMaterialObject.transform.Find("OKButton").GetComponent<UIButtonMessage>().target = this.gameObject;
			MainMenuScript.SelectMaterialObject.transform.Find("OKButton").GetComponent<UIButtonMessage>().functionName = "selectMaterialOKButton";
			break;
		}
		
		// Menu help is added only for these fusion categories.
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.ExFusionCharacter:
		case MenuCommon.ItemCatalogCategory.OverFusionCharacter:
		case MenuCommon.ItemCatalogCategory.SkillFusionPremium:
		case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
		case MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter:
			showUI |= MenuCommon.UI.MenuHelp;
			break;
		}
		
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial:
			show2UI |= MenuCommon.UI2.PlusFusionMatWindow;
			
			PlusFusionMatWindow win = MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().plusFusionMatWindow;
			win.clearButton.target = this.gameObject;
			win.clearButton.functionName = "selectMaterialClearButton";
			win.okButton.target = this.gameObject;
			win.okButton.functionName = "selectMaterialOKButton";
			break;
		}
		
		// Applies both flag sets at once, so anything meant to be shown must be added before this
		// call.
		MainMenuScript.setUI(showUI, show2UI);
		
		// Material categories build a fresh TempMaterialBox from keys 0 to 9 of MaterialBox. They
		// then run clearItemCatalog and checkEnableItemInList before updateListData. All other
		// categories only run updateListData.
		switch (catalogCategory) {
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion:
		case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
		case MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial:
		case MenuCommon.ItemCatalogCategory.GilgameshPresent:
			Menu_PartyScript.TempMaterialBox = new Dictionary<int, RecipeMaterial>();
			for(int i=0;i<10;i++){
				Menu_PartyScript.TempMaterialBox[i] = Menu_PartyScript.MaterialBox[i];
			}
			
			clearItemCatalog();
			checkEnableItemInList();
			updateListData();
			break;
		default:
			// Opening the character list also creates a new GameObject with an Info_memoriaachieve
			// component and starts its check. A new one is created on every such entry.
			switch (catalogCategory) {
			case MenuCommon.ItemCatalogCategory.CharacterList:
				GameObject go = new GameObject("info_memoriaachieve_apiobj");
				Info_memoriaachieve comp = go.AddComponent<Info_memoriaachieve>();
				comp.startCheck();
				break;
			}
			updateListData();
			break;
		}
		
	}
	
	#endregion
	
}
