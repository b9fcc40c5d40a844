/*
 * Builds and refreshes the offline menu's scrollable catalog of owned characters, owned items, or
 * item stock, chosen by a catalog category. setItemList records the category, sets up the main
 * menu's shared chrome, then calls updateListData. updateListData clears old entries, corrects the
 * saved filter and sort, filters and sorts a light copy of each owned entry, and starts one of
 * three coroutines that build entries a few per frame, starting near the saved scroll position.
 * Tab, order, panel and search handlers all edit the per-category settings in MenuCommon.Sort and
 * rebuild through updateListData, while Update keeps saving the scroll ratio those coroutines read
 * back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Linq;

/// <summary>
/// メニューのアイテムリスト「アイテムの装備」の画面用のスクリプト
/// </summary>
public class ItemListScriptOffline : BodyMenuBase
{
    /// <summary>
    /// インスタンス保持用
    /// </summary>
    public static ItemListScriptOffline itemListOffline;

    /// <summary>
    /// リストオブジェクト
    /// </summary>
    public static GameObject itemListOfflineObj;
    
    /// <summary>
    /// Prefab for one character entry. loadCharacter clones it for each unit, and catalogCharaLoad
    /// also copies its scale onto the end marker. Replacing it needs the child paths loadCharacter
    /// looks up (Character, Text_LvMax, Text_LvNum, OverFusion/Template, OverFusion/List,
    /// MemoriaGrade, Window, JobSkillIcon, PremiumSkillIcon) and the OfflineMemoriaListItem,
    /// CatalogItemOption and JobSkillAnimationManager components.
    /// </summary>
    public GameObject characterTemplate;
    /// <summary>
    /// Prefab cloned by genItemObject for weapons, abilities and materials. loadItem and loadStock
    /// both copy this prefab's scale onto the placed clone, so stock entries built from
    /// stockTemplate end up with this scale rather than their own.
    /// </summary>
    public GameObject itemTemplate;
    /// <summary>
    /// Prefab cloned by genStockObject for the stock tab. It needs ItemIcon, RareFrame, Rare,
    /// ItemName and Num children plus the OfflineItemListItem and CatalogItemOption components.
    /// </summary>
    public GameObject stockTemplate;
    /// <summary>
    /// Marker cloned once per build and placed on the first row past the last entry. Each build
    /// registers it in dragSetting.disableExceptObject together with entry 0.
    /// </summary>
    public GameObject banpeiTemplate;
    /// <summary>
    /// Overwritten in Awake with the drag setting's own object, so the value assigned in the
    /// inspector is not used after Awake. updateListData moves and activates this object, and
    /// Update saves the scroll only while it is active.
    /// </summary>
    public GameObject itemListParent;
    /// <summary>
    /// Parent of every built entry and of the end marker. clearItemCatalog destroys all of its
    /// children, so anything else placed under it is removed on each rebuild.
    /// </summary>
    public GameObject itemListObject;
    /// <summary>
    /// Scroll controller shared by all builds. It holds the saved scroll ratios keyed by "catalog"
    /// plus the category number, the load-waiting flag that Update checks, and the list of objects
    /// exempt from hiding.
    /// </summary>
    public BodyCommonDraggableSetting dragSetting;
    
    /// <summary>
    /// Current category, assigned only in setItemList. Its integer value indexes
    /// MenuCommon.Sort.FilterSortSetting and forms the scroll key, so every handler below works on
    /// the settings of the last category shown.
    /// </summary>
    private MenuCommon.ItemCatalogCategory catalogCategory;

    /// <summary>
    /// Whether the weapon category panel is open. setItemList and every tab switch reset it to
    /// false, and pushWeaponFilter toggles it. updateListData reads it to choose the button sprite
    /// on both tab sets.
    /// </summary>
    private bool isDispWeaponFilter;
    /// <summary>
    /// Whether the job skill panel is open. It follows the same rules as the weapon flag, but its
    /// button exists only on the first tab set, so only that set's sprite follows it.
    /// </summary>
    private bool isDispJobSkillFilter;
    /// <summary>
    /// Last text passed to setSearchText. Null or empty turns searching off; otherwise the text is
    /// split into words on every rebuild, so the search survives tab and sort changes until it is
    /// replaced.
    /// </summary>
    private string searchText;

    // インスタンスアクセス用
    MainMenuScriptOffline mainMenuOffline = null;

    /// <summary>
    /// リスト要素のオブジェクト
    /// </summary>
    private List<GameObject> itemData = new List<GameObject>();

    /// <summary>
    /// Read-only access to the category chosen by the last setItemList call; nothing outside
    /// setItemList changes it.
    /// </summary>
    public MenuCommon.ItemCatalogCategory CatalogCategory
    {
        get { return catalogCategory; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        // Publishes this instance and its object through the static fields.
        // MainMenuScriptOffline.mainMenuOffline must already be set when Awake runs, because
        // almost every step below dereferences it to reach tabs, buttons and the scroll bar.
        itemListOffline = this;
        itemListOfflineObj = gameObject;
        mainMenuOffline = MainMenuScriptOffline.mainMenuOffline;
        // Scene files are not written: the root takes its scene's name (the menu finds it so) and an
        // anchor, and the list's scroll setting (for the offline menu) sits on the list parent.
        gameObject.name = "Offline_ItemList";
        new GameObject("Anchor", typeof(UIAnchor)).transform.parent = transform;
        dragSetting.isOffline = true;
        // Rebinds the list parent to the drag setting's object, so scrollReset, Update's save and
        // updateListData's activation all act on the transform that actually scrolls.
        itemListParent = dragSetting.gameObject;

        // Connects the main menu's shared scroll bar to this list's draggable panel as its
        // vertical bar.
        itemListParent.GetComponent<UIDraggablePanel>().verticalScrollBar = mainMenuOffline.scrollBarObject.GetComponent<UIScrollBar>();
        
        // ボタンに関数登録
        UIButtonMessage ui0 = mainMenuOffline.listTabObject.transform.Find("ListTab_0/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui1 = mainMenuOffline.listTabObject.transform.Find("ListTab_1/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui2 = mainMenuOffline.listTabObject.transform.Find("ListTab_2/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui3 = mainMenuOffline.listTabObject.transform.Find("ListTab_3/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui4 = mainMenuOffline.listTabObject.transform.Find("ListTab_4/ON/ListTab").GetComponent<UIButtonMessage>();
        // ListTab_0 and ListTab_3 each also carry a Button child. These open the weapon or job
        // skill category panel instead of switching tabs.
        UIButtonMessage ui5 = mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").GetComponent<UIButtonMessage>();
        UIButtonMessage ui6 = mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").GetComponent<UIButtonMessage>();
        // Each UIButtonMessage sends a message named by functionName to its target object. That is
        // how the private handlers below are reached, so these strings must keep matching the
        // method names exactly, or the buttons stop responding without an error.
        ui0.target = ui1.target = ui2.target = ui3.target = ui4.target = ui5.target = ui6.target = gameObject;
        ui0.functionName = "pushTab0";
        ui1.functionName = "pushTab1";
        ui2.functionName = "pushTab2";
        ui3.functionName = "pushTab3";
        ui4.functionName = "pushTab4";
        ui5.functionName = "pushWeaponFilter";
        ui6.functionName = "pushJobSkillFilter";

        // パーティ用
        UIButtonMessage ui10 = mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui11 = mainMenuOffline.listTab2Object.transform.Find("ListTab_1/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui12 = mainMenuOffline.listTab2Object.transform.Find("ListTab_2/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui13 = mainMenuOffline.listTab2Object.transform.Find("ListTab_3/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui14 = mainMenuOffline.listTab2Object.transform.Find("ListTab_4/ON/ListTab").GetComponent<UIButtonMessage>();
        UIButtonMessage ui15 = mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").GetComponent<UIButtonMessage>();
        // The second tab set, which setItemList shows for item lists, gets the same routing except
        // that it has no job skill button. pushJobSkillFilter can therefore be reached only from
        // the first set.
        ui10.target = ui11.target = ui12.target = ui13.target = ui14.target = ui15.target = gameObject;
        ui10.functionName = "pushTab0";
        ui11.functionName = "pushTab1";
        ui12.functionName = "pushTab2";
        ui13.functionName = "pushTab3";
        ui14.functionName = "pushTab4";
        ui15.functionName = "pushWeaponFilter";

        // Asks the main menu to set up both category panels once, after every button is routed to
        // this object.
        mainMenuOffline.setWeaponFilter();
        mainMenuOffline.setJobSkillFilter();
    }

    /// <summary>
    /// シーン毎の初期化
    /// </summary>
    /// <returns>メニューのトップオブジェクト</returns>
    public override GameObject Initialize()
    {
        // Scene setup needs nothing beyond Awake; the root object is returned as the menu's top
        // object.
        return this.gameObject;
    }

    /// <summary>
    /// Saves the current scroll ratio every frame under this category's key. It skips frames while
    /// the drag setting is waiting on a delayed scroll load, while the list is hidden, and during a
    /// scene change. The saved ratio is what the build coroutines read to decide which entries to
    /// create first.
    /// </summary>
    void Update()
    {
        // スクロール量の保存
        if(!dragSetting.IsScrollLoadWaiting && itemListParent.activeSelf && !mainMenuOffline.BodySceneChangeFlag)
            dragSetting.saveScroll("catalog" + (int)catalogCategory);
    }

    /// <summary>
    /// アイテムのリスト表示
    /// </summary>
    void setItemList(object type)
    {
        // The argument is an object and is cast here; anything other than an
        // ItemListCategoryIndexSet fails at this cast. updateItemList is the caller in this class
        // and passes the current category back in.
        Menu_ItemListScript.ItemListCategoryIndexSet set = (Menu_ItemListScript.ItemListCategoryIndexSet)type;
        catalogCategory = set.Category;

        // Chrome common to every catalog: category, return button, count, scroll area and bar,
        // filter/sort and search box. One of the two tab sets is added further down, depending on
        // the list type.
        MenuCommon.UI_OFFLINE ui_info =
              MenuCommon.UI_OFFLINE.Categorie
            | MenuCommon.UI_OFFLINE.ReturnButton
            | MenuCommon.UI_OFFLINE.DispNum
            | MenuCommon.UI_OFFLINE.ScrollActivity
            | MenuCommon.UI_OFFLINE.ScrollBar
            | MenuCommon.UI_OFFLINE.FilterSort
            | MenuCommon.UI_OFFLINE.SearchBox;

        dragSetting.changeDispFilter(true);

        // Only CharacterList switches the menu to the OfflineMemoria type with activity text 82.
        // Every other category, including the other character categories, uses OfflineItem with
        // text 83.
        if(catalogCategory == MenuCommon.ItemCatalogCategory.CharacterList)
        {
            mainMenuOffline.changeCategory(MenuCommon.MenuType.OfflineMemoria);
            mainMenuOffline.updateMaterialWindow(MenuCommon.ActivityTextDataDict[82]);
            mainMenuOffline.setSubCategoryName(String.Empty);
        }
        else
        {
            mainMenuOffline.changeCategory(MenuCommon.MenuType.OfflineItem);
            mainMenuOffline.updateMaterialWindow(MenuCommon.ActivityTextDataDict[83]);
            mainMenuOffline.setSubCategoryName(String.Empty);
        }

        // Both category panels start closed whenever a category is shown. updateListData reads
        // these flags right after, to set the button sprites and the drag setting's all-filter
        // state.
        isDispWeaponFilter = false;
        isDispJobSkillFilter = false;

        // Points the main menu's shared filter/sort and order buttons at this list's handlers, so
        // they act on this list every time it is shown.
        mainMenuOffline.filterSortButton.target = this.gameObject;
        mainMenuOffline.filterSortButton.functionName = "pushFilerSortButton";

        mainMenuOffline.listOrderButton.target = this.gameObject;
        mainMenuOffline.listOrderButton.functionName = "pushOrderButton";

        // Decides whether the catalog lists units or items. The same switch appears in
        // updateListData, so a new category must be added to both; a category named in neither
        // list keeps the default assigned just above.
        bool isCharaList = true;
        switch(catalogCategory)
        {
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
            isCharaList = true;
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
            isCharaList = false;
            break;
        }

        // The count shows every owned unit or item, taken before any filter or search is applied.
        if(isCharaList)
        {
            mainMenuOffline.updateDispNum(MenuCommon.UserUnit.PossData.Count);
        }
        else
        {
            mainMenuOffline.updateDispNum(MenuCommon.UserItem.PossData.Count);
        }

        // タブの表示
        if(isCharaList)
        {
            // Character lists use the first tab set, which has the job skill button; item lists
            // use the second.
            ui_info = ui_info | MenuCommon.UI_OFFLINE.ListTab;
        }
        else
        {
            ui_info = ui_info | MenuCommon.UI_OFFLINE.ListTab2;
        }

        // UIを設定に合わせてアクティベート
        mainMenuOffline.setUI(ui_info);

        // リストの表示更新
        updateListData();
    }

    /// <summary>
    /// リストデータの作成
    /// </summary>
    public void updateListData()
    {
        // カタログリストテンプレートを可視化＆スクロール位置リセット
        itemListParent.transform.localPosition = Vector3.zero;

        itemListParent.SetActive(true);
        
        // Destroys the previous entries, then stops the build coroutines. Both happen inside this
        // synchronous call, so no stopped coroutine can run again and add entries to the cleared
        // list.
        clearItemCatalog();
        
        // 既に実行中のコルーチンをすべて止める
        StopCoroutine("catalogCharaLoad");
        // The build coroutines are started by name below. Unity's string StopCoroutine only stops
        // coroutines started with the string form, so the starts and these stops must keep using
        // the same names.
        StopCoroutine("catalogItemLoad");
        StopCoroutine("catalogStockLoad");

        // スクロール位置リセット
        scrollReset();
        
        // Same category split as in setItemList, but unnamed categories default to the item side
        // here. The result picks the sort corrections, label list, search source, filters and
        // build coroutine used below.
        bool isCharaList = false;
        switch(catalogCategory)
        {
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
            isCharaList = true;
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
            isCharaList = false;
            break;
        }

        // ソートの取得
        List<SortClass_Memoria> sorted_character = new List<SortClass_Memoria>();
        List<SortClass_Item> sorted_item = new List<SortClass_Item>();
        List<u_stock> sorted_stock = new List<u_stock>();

        // 検索
        List<u_character> exclude_chara = new List<u_character>();
        List<u_item> exclude_item = new List<u_item>();

        // Settings for the current category. The corrections below change its filter and sort
        // before they are used for the labels, the sort choice and the reverse flag in the rest of
        // this method.
        Menu_ItemListScript.FilterSortSet filter_sort_setting = MenuCommon.Sort.FilterSortSetting[(int)catalogCategory];

        // The drag setting's all-filter display is on while either category panel is open.
        dragSetting.changeDispAllFilter(isDispWeaponFilter || isDispJobSkillFilter);

        dragSetting.changeDispPremiumInfo(false);
        
        // Recomputes the scroll bar length from the list's drag setting before the new entries are
        // built.
        mainMenuOffline.setScrollBarLength(itemListParent.GetComponent<BodyCommonDraggableSetting>());

        // Character lists never keep the None or Party sorts; both become Memoria_Id. With the job
        // filter, OverFusion also becomes Memoria_Id. For example, a saved Party sort on
        // CharacterList is rewritten to Memoria_Id before the label and comparer are chosen.
        if(isCharaList)
        {
            // ソート補正
            if(filter_sort_setting.sort == Menu_ItemListScript.SortType.None
                || filter_sort_setting.sort == Menu_ItemListScript.SortType.Memoria_Party)
            {
                filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Id;
            }
            else
            {
                switch(filter_sort_setting.filter)
                {
                case Menu_ItemListScript.FilterType.Memoria_Job:
                    if(filter_sort_setting.sort == Menu_ItemListScript.SortType.Memoria_OverFusion)
                    {
                        filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Id;
                    }
                    break;
                // On the Other tab, which lists only units with MaterialInfo, level, stat, grade,
                // party and over-fusion sorts all fall back to Memoria_Id. Favorite, registration
                // and Id survive.
                case Menu_ItemListScript.FilterType.Memoria_Other:
                    switch(filter_sort_setting.sort)
                    {
                    case Menu_ItemListScript.SortType.Memoria_Lv:
                    case Menu_ItemListScript.SortType.Memoria_Hp:
                    case Menu_ItemListScript.SortType.Memoria_Str:
                    case Menu_ItemListScript.SortType.Memoria_Int:
                    case Menu_ItemListScript.SortType.Memoria_Agi:
                    case Menu_ItemListScript.SortType.Memoria_Luk:
                    case Menu_ItemListScript.SortType.Memoria_Grade:
                    case Menu_ItemListScript.SortType.Memoria_Party:
                    case Menu_ItemListScript.SortType.Memoria_OverFusion:
                        filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Id;
                        break;
                    }
                    break;
                }
            }
        }
        else
        {
            // ソート補正
            if(filter_sort_setting.sort == Menu_ItemListScript.SortType.None
                || filter_sort_setting.sort == Menu_ItemListScript.SortType.Memoria_Id
                || filter_sort_setting.sort == Menu_ItemListScript.SortType.Memoria_Int)
            {
                // For items, None, Memoria_Id and Memoria_Int are all replaced by
                // Memoria_Register, the registration date order. As a result, the item comparers
                // mapped to those two values further down are not reached from this path.
                filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Register;
            }
            else
            {
                // Per-filter item corrections. The weapon tab drops the charge, slot-plus and
                // special sorts. The job tab drops special. The premium tab drops level, charge
                // and limit break.
                switch(filter_sort_setting.filter)
                {
                case Menu_ItemListScript.FilterType.Memoria_Weapon:
                    switch(filter_sort_setting.sort)
                    {
                    case Menu_ItemListScript.SortType.Item_Charge:
                    case Menu_ItemListScript.SortType.Item_SlotPlus:
                    case Menu_ItemListScript.SortType.Item_Special:
                        filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Register;
                        break;
                    }
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Job:
                    if(filter_sort_setting.sort == Menu_ItemListScript.SortType.Item_Special)
                    {
                        filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Register;
                    }
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Premium:
                    switch(filter_sort_setting.sort)
                    {
                    case Menu_ItemListScript.SortType.Memoria_Lv:
                    case Menu_ItemListScript.SortType.Item_Charge:
                    case Menu_ItemListScript.SortType.Item_LimitBreak:
                        filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Register;
                        break;
                    }
                    break;
                // The JobSkill filter keeps material objects. Every sort listed here becomes
                // Memoria_Register, so only favorite, registration, Memoria_Hp (type) and
                // Memoria_Str (rarity) survive on that tab.
                case Menu_ItemListScript.FilterType.Memoria_JobSkill:
                    switch(filter_sort_setting.sort)
                    {
                    case Menu_ItemListScript.SortType.Memoria_Agi:
                    case Menu_ItemListScript.SortType.Memoria_Luk:
                    case Menu_ItemListScript.SortType.Memoria_Grade:
                    case Menu_ItemListScript.SortType.Memoria_Party:
                    case Menu_ItemListScript.SortType.Memoria_OverFusion:
                    case Menu_ItemListScript.SortType.Memoria_Blank3:   // 物防
                    case Menu_ItemListScript.SortType.Memoria_Blank4:   // 魔防
                    case Menu_ItemListScript.SortType.Memoria_Blank5:   // 回避
                    case Menu_ItemListScript.SortType.Item_Critical:
                    case Menu_ItemListScript.SortType.Item_Element:
                    case Menu_ItemListScript.SortType.Item_Charge:
                    case Menu_ItemListScript.SortType.Item_SlotPlus:
                    case Menu_ItemListScript.SortType.Item_LimitBreak:
                    case Menu_ItemListScript.SortType.Item_Special:
                    case Menu_ItemListScript.SortType.Memoria_Lv:
                    case Menu_ItemListScript.SortType.Memoria_Id:
                        filter_sort_setting.sort = Menu_ItemListScript.SortType.Memoria_Register;
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Register:
                        break;
                    }
                    break;
                }
            }
        }

        // ソートタイプ
        List<string> sort_word_list = new List<string>();
        // Labels are looked up by (int)sort for the sort button's text, so their order must follow
        // SortType's numbering. Both lists hold 21 labels, so any sort value from 0 to 20 has one;
        // the character list leaves its unused upper positions empty.
        if(isCharaList)
        {
            sort_word_list.Add("お気に入り"); // 0は使わない
            sort_word_list.Add("レベル");
            sort_word_list.Add("入手");
            sort_word_list.Add("No.");
            sort_word_list.Add("HP");
            sort_word_list.Add("力");
            sort_word_list.Add("知性");
            sort_word_list.Add("素早さ");
            sort_word_list.Add("幸運");
            sort_word_list.Add("グレード");
            sort_word_list.Add("パーティー");
            sort_word_list.Add("オーバーフュージョン");
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
            sort_word_list.Add(String.Empty);
        }
        else
        {
            // Item labels sit at the same positions but carry item meanings that match the item
            // comparers below. For example, the position holding the character list's HP label
            // holds the type label here, and Memoria_Hp sorts items by type.
            sort_word_list.Add("お気に入り"); // 0は使わない
            sort_word_list.Add("レベル");
            sort_word_list.Add("入手");
            sort_word_list.Add("装備中");
            sort_word_list.Add("種類");
            sort_word_list.Add("レア");
            sort_word_list.Add("錬金経験値");
            sort_word_list.Add("HP");
            sort_word_list.Add("力");
            sort_word_list.Add("知性");
            sort_word_list.Add("素早さ");
            sort_word_list.Add("幸運");
            sort_word_list.Add("物防");
            sort_word_list.Add("魔防");
            sort_word_list.Add("回避率");
            sort_word_list.Add("クリティカル率");
            sort_word_list.Add("属性");
            sort_word_list.Add("チャージ");
            sort_word_list.Add("スロット＋");
            sort_word_list.Add("限界突破");
            sort_word_list.Add("特殊");
        }

        // GUIへ反映
        setTab((int)filter_sort_setting.filter);

        // Shows the pressed or unpressed sprite on the weapon button of both tab sets to match the
        // panel flag, since setItemList or a tab switch may just have closed the panel.
        UISprite wf_setting = mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").GetComponent<UISprite>();
        UISprite wf_setting2 = mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").GetComponent<UISprite>();
        if(isDispWeaponFilter)
        {
            wf_setting2.spriteName = wf_setting.spriteName = "Menu_SortingBtn_1";
        }
        else
        {
            wf_setting2.spriteName = wf_setting.spriteName = "Menu_SortingBtn_0";
        }

        string weapon_sprite_name;
        // WeaponType.Invalid means all weapon types and shows icon 99. Any other type is
        // zero-padded to two digits, so weapon 3 gives "Menu_ArmsIcon_03".
        if (filter_sort_setting.weapon == (int)MasterData.WeaponType.Invalid)
        {
            weapon_sprite_name = "Menu_ArmsIcon_99";
        }
        else
        {
            weapon_sprite_name = string.Format("Menu_ArmsIcon_{0:00}", filter_sort_setting.weapon);
        }
        mainMenuOffline.listTabObject.transform.Find("ListTab_0/ArmsIcon").GetComponent<UISprite>().spriteName = weapon_sprite_name;
        mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ArmsIcon").GetComponent<UISprite>().spriteName = weapon_sprite_name;

        // メモ：scrollViewに対して相対的にdraggablePage(GameObject:parent)がどれくらいの位置にいるかを計算するロジック
        // scrollView オブジェクトの中に draggable page があって、scrollViewの中央にdraggable pageがある状態を作る。

        // ※childはscrollViewの制御が効かないので、親を動かしClippingで見えなく表示する。

        // まず、draggable Pageのオブジェクトを取得する。
        GameObject draggable_page_object = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;

        UIPanel clipping_panel     = draggable_page_object.GetComponent<UIPanel>();
        Vector3 draggable_position = draggable_page_object.transform.localPosition;
        Vector4 clipping_range     = clipping_panel.clipRange;

        // scroll viewの座標をdraggble Pageの内部に反映する。
        // Scroll View内の 撮影する子オブジェクトのlocalPositionに -1 をかけて(マイナスプラス転置！)追加するイメージやー
        GameObject target_object = FilterSortWeaponCategoryDaisyChain.findCategoryObject(filter_sort_setting.weapon);
        // Shifts the page left by the chosen category's x and centers the clip range on that same
        // x. For a target at x = 120, the page moves to x = -120 and the clip center to 120, so
        // the target lands at 0 in the parent's space with the clip window around it.
        draggable_page_object.transform.localPosition = new Vector3(-target_object.transform.localPosition.x, draggable_position.y, draggable_position.z);
        // 撮影されない領域が見えてしまってるので、clippingの中央にdraggable Pageを移して領域のくり抜きも依頼。
        clipping_panel.clipRange = new Vector4(target_object.transform.localPosition.x, clipping_range.y, clipping_range.z, clipping_range.w);

        UISprite sprite1 = mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").GetComponent<UISprite>();
        if(isDispJobSkillFilter)
        {
            sprite1.spriteName = "Menu_SortingBtn_1";
        }
        else
        {
            sprite1.spriteName = "Menu_SortingBtn_0";
        }

        string skill_base_name;
        // The job skill setting also uses WeaponType.Invalid as its "all" value. Any other value
        // is looked up in MasterData.UnitJobSkillData just below, so it must be present there.
        if (filter_sort_setting.jobskill == (int)MasterData.WeaponType.Invalid)
        {
            skill_base_name = "ALL";
        }
        else
        {
            // The chosen skill's name becomes the tab label; AutoScaleLabel sizes it to fit.
            skill_base_name = MasterData.UnitJobSkillData[filter_sort_setting.jobskill].Name;
        }
        mainMenuOffline.listTabObject.transform.Find("ListTab_3/JobSkillName").GetComponent<AutoScaleLabel>().setString(skill_base_name);

        // Same centering as the weapon panel, applied to the job skill panel so its chosen
        // category sits in the clip window's middle.
        GameObject draggable_page_object2 = JobSkillFilterDaisyChain.DraggablePanelObject;
        UIPanel clipping_panel2     = draggable_page_object2.GetComponent<UIPanel>();
        Vector3 draggable_position2 = draggable_page_object2.transform.localPosition;
        Vector4 clipping_range2     = clipping_panel2.clipRange;
        GameObject target_object2 = JobSkillFilterDaisyChain.findCategoryObject(filter_sort_setting.jobskill);
        draggable_page_object2.transform.localPosition = new Vector3(-target_object2.transform.localPosition.x, draggable_position2.y, draggable_position2.z);
        clipping_panel2.clipRange = new Vector4(target_object2.transform.localPosition.x, clipping_range2.y, clipping_range2.z, clipping_range2.w);

        // The sort button shows the corrected sort's label; with an empty-labelled value it shows
        // an empty string.
        mainMenuOffline.filterSortButtonObject.transform.Find("Label").GetComponent<AutoScaleLabel>().setString(sort_word_list[(int)filter_sort_setting.sort]);

        if(filter_sort_setting.is_reverse)
        {
            mainMenuOffline.listOrderButtonObject.transform.Find("Label").GetComponent<UILabel>().text = "逆順▲";
        }
        else
        {
            mainMenuOffline.listOrderButtonObject.transform.Find("Label").GetComponent<UILabel>().text = "正順▼";
        }

        // 検索
        if(!String.IsNullOrEmpty(searchText))
        {
            // Splits the search text into words without removing empty entries, so consecutive
            // delimiters produce empty words. Each unit or item decides through checkSearch
            // whether it matches; those that do not are collected and skipped by the build loop.
            // Only the source for the current list type is searched.
            List<string> search_words = new List<string>(searchText.Split(Menu_ItemListScript.DelimiterChars));
            if(isCharaList)
            {
                foreach(var item in MenuCommon.UserUnit.PossData)
                {
                    if(!item.Value.checkSearch(search_words))
                        exclude_chara.Add(item.Value);
                }
            }
            else
            {
                foreach(var item in MenuCommon.UserItem.PossData)
                {
                    if(!item.Value.checkSearch(search_words))
                        exclude_item.Add(item.Value);
                }
            }
        }

        // すべて表示対象を必要な情報だけ抽出して格納する
        if(isCharaList)
        {
            foreach (var itemCategory in MenuCommon.UserUnit.PossData)
            {
                m_unit_character unitData = itemCategory.Value.getUnitData();

                // Search exclusion is a linear Contains over the excluded list, so its cost grows
                // with the number of non-matching entries.
                if(exclude_chara.Contains(itemCategory.Value))
                    continue;

                // The job tab keeps non-premium units and the premium tab keeps premium units. The
                // weapon tab keeps units whose StrWeapon includes the chosen type, or all of them
                // when Invalid. The JobSkill tab keeps units passing checkJobSkillTarget, and the
                // Other tab keeps only units with MaterialInfo. Every named case drops support
                // units; a filter value not named lets every unit through.
                switch (filter_sort_setting.filter)
                {
                case Menu_ItemListScript.FilterType.Memoria_Job:
                    if(unitData.IsPremium)
                        continue;
                    if(!String.IsNullOrEmpty(unitData.MaterialInfo))
                        continue;
                    if(unitData.isSupport())
                        continue;
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Premium:
                    if(!unitData.IsPremium)
                        continue;
                    if(!String.IsNullOrEmpty(unitData.MaterialInfo))
                        continue;
                    if(unitData.isSupport())
                        continue;
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Weapon:
                    if(filter_sort_setting.weapon != (int)MasterData.WeaponType.Invalid && !unitData.StrWeapon.Contains(filter_sort_setting.weapon))
                        continue;
                    if(!String.IsNullOrEmpty(unitData.MaterialInfo))
                        continue;
                    if(unitData.isSupport())
                        continue;
                    break;
                case Menu_ItemListScript.FilterType.Memoria_JobSkill:
                    if(!String.IsNullOrEmpty(unitData.MaterialInfo))
                        continue;
                    if(filter_sort_setting.jobskill != (int)MasterData.WeaponType.Invalid && !itemCategory.Value.checkJobSkillTarget(filter_sort_setting.jobskill))
                        continue;
                    if(unitData.isSupport())
                        continue;
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Other:
                    if(String.IsNullOrEmpty(unitData.MaterialInfo))
                        continue;
                    if(unitData.isSupport())
                        continue;
                    break;
                }

                u_character char_data = itemCategory.Value;

                // Copies only the fields the comparers need. Id keeps the PossData key, because
                // catalogCharaLoad looks the unit up again by it when building the entry.
                sorted_character.Add(new SortClass_Memoria{
                    Id = itemCategory.Key
                    , Lv = char_data.Lv
                    , No = unitData.DispId
                    , Hp = char_data.Hp
                    , Str = char_data.Str
                    , Int = char_data.Int
                    , Agi = char_data.Agi
                    , Luk = char_data.Luk
                    , Grade = unitData.Grade
                    , Kind = (Enum.CharaKind)unitData.Kind
                    , RegDate = char_data.RegDate
                    , Favorite = char_data.Favorite
                    , OverFusion = char_data.OverFusionNum
                    , OverFusionMax = unitData.OverFusionLimit
                });
            }

            // ソートして管理しておく！
            if(sorted_character.Count > 0)
            {
                // 項目非表示リセット
                mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.NoItemText);

                // One comparer per sort value. Level, HP, stats, grade and over-fusion sort
                // descending by their names; favorite, registration and Id sort ascending. A value
                // not listed leaves the filtered list in enumeration order.
                switch(filter_sort_setting.sort)
                {
                case Menu_ItemListScript.SortType.Memoria_Favorite :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Favorite_Asc);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Lv :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Lv_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Register :
                    sorted_character.Sort(MenuSort.MenuCharaSort_RegDate_Asc);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Id :
                    sorted_character.Sort(MenuSort.MenuCharaSort_ID_Asc);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Hp :
                    sorted_character.Sort(MenuSort.MenuCharaSort_HP_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Str :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Str_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Int :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Int_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Agi :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Agi_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Luk :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Luk_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Grade :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Grade_Des);
                    break;
                case Menu_ItemListScript.SortType.Memoria_Party :
                    sorted_character.Sort(MenuSort.MenuCharaSort_Party);
                    break;
                case Menu_ItemListScript.SortType.Memoria_OverFusion :
                    sorted_character.Sort(MenuSort.MenuCharaSort_OverFusion_Des);
                    break;
                }
                // Reversal runs after the chosen comparer, so it flips whichever order that
                // comparer gave; a level sort that is descending becomes ascending.
                if(filter_sort_setting.is_reverse)
                {
                    sorted_character.Reverse();
                }
                // 生成処理開始
                StartCoroutine("catalogCharaLoad", sorted_character);
            }
            else
            {
                // キャラ０個！	
                mainMenuOffline.addUI(MenuCommon.UI_OFFLINE.NoItemText);	
            }
        }
        else
        {
            // On item lists, the Other tab shows stock instead of items. Every other filter value
            // lists owned items.
            if(filter_sort_setting.filter != Menu_ItemListScript.FilterType.Memoria_Other)
            {
                // Works on a copy of PossData, so merging the removed gears for SelectSetGear adds
                // them to the list without changing the owned-item dictionary.
                var dict = new Dictionary<string, u_item>(MenuCommon.UserItem.PossData);
                if(catalogCategory == MenuCommon.ItemCatalogCategory.SelectSetGear)
                {
                    dict.Merge(Menu_Gear.removeGears);
                }
                foreach (var itemCategory in dict)
                {
                    object equip_data = itemCategory.Value.getEquipData();

                    if(exclude_item.Contains(itemCategory.Value))
                        continue;

                    // The weapon tab keeps weapons of the chosen type, or all weapons when
                    // Invalid. The job tab keeps non-premium abilities, the premium tab keeps
                    // premium abilities, and the JobSkill tab keeps material objects. Other filter
                    // values keep every kind, including kinds genItemObject later refuses.
                    switch (filter_sort_setting.filter)
                    {
                    case Menu_ItemListScript.FilterType.Memoria_Weapon:
                        if (itemCategory.Value.Kind != (int)MasterData.SlotItemKind.Weapon)
                        {
                            continue;
                        }
                        if (filter_sort_setting.weapon != (int)MasterData.WeaponType.Invalid && ((m_unit_weapon)equip_data).Kind != filter_sort_setting.weapon)
                        {
                            continue;
                        }
                        break;
                    case Menu_ItemListScript.FilterType.Memoria_Job:
                        if (itemCategory.Value.Kind != (int)MasterData.SlotItemKind.Ability)
                        {
                            continue;
                        }
                        if (((m_unit_ability)equip_data).Kind == (int)MasterData.AbilityType.Premium)
                        {
                            continue;
                        }
                        break;
                    case Menu_ItemListScript.FilterType.Memoria_Premium:
                        if (itemCategory.Value.Kind != (int)MasterData.SlotItemKind.Ability)
                        {
                            continue;
                        }
                        if (((m_unit_ability)equip_data).Kind != (int)MasterData.AbilityType.Premium)
                        {
                            continue;
                        }
                        break;
                    case Menu_ItemListScript.FilterType.Memoria_JobSkill:
                        if (itemCategory.Value.Kind != (int)MasterData.SlotItemKind.MaterialObject)
                        {
                            continue;
                        }
                        break;
                    }

                    // Copies the sort keys. Id is the merged dictionary's key, which findListItem
                    // resolves again from PossData and then the removed gears, the same two
                    // sources merged above.
                    sorted_item.Add(new SortClass_Item { Id = itemCategory.Key
                        , DispId = itemCategory.Value.getDispID()
                        , Lv = itemCategory.Value.getSortLv()
                        , Kind = itemCategory.Value.Kind
                        , Iid = itemCategory.Value.Iid
                        , Rare = itemCategory.Value.getRare()
                        , ExRare = itemCategory.Value.getExRare() // 武器ではなく、アビリティーのレア度なアイテム
                        , AlcExp = itemCategory.Value.getAlchemyExp(false)
                        , Hp = itemCategory.Value.Hp
                        , HpDef = itemCategory.Value.getHpDefault()
                        , HpRate = itemCategory.Value.getHpRate()
                        , Str = itemCategory.Value.Str
                        , StrDef = itemCategory.Value.getStrDefault()
                        , StrRate = itemCategory.Value.getStrRate()
                        , Int = itemCategory.Value.Int
                        , IntDef = itemCategory.Value.getIntDefault()
                        , IntRate = itemCategory.Value.getIntRate()
                        , Agi = itemCategory.Value.Agi
                        , AgiDef = itemCategory.Value.getAgiDefault()
                        , AgiRate = itemCategory.Value.getAgiRate()
                        , Luk = itemCategory.Value.Luk
                        , LukDef = itemCategory.Value.getLukDefault()
                        , LukRate = itemCategory.Value.getLukRate()
                        , Def = itemCategory.Value.Def
                        , DefDef = itemCategory.Value.getDefDefault()
                        , DefRate = itemCategory.Value.getDefRate()
                        , Mdef = itemCategory.Value.Mdef
                        , MdefDef = itemCategory.Value.getMdefDefault()
                        , MdefRate = itemCategory.Value.getMdefRate()
                        , Avoid = itemCategory.Value.getAvoid()
                        , Cri = itemCategory.Value.getCritical()
                        , Ele = itemCategory.Value.getElement()
                        , Fly = itemCategory.Value.getElementFly()
                        , Special = itemCategory.Value.isSpecial()
                        , Charge = itemCategory.Value.getChargeCount()
                        , SlotPlus = itemCategory.Value.isSlotFree()
                        , OwnerId = itemCategory.Value.OwnerId
                        , RegDate = itemCategory.Value.RegDate
                        , Favorite = itemCategory.Value.Favorite
                        , LimitBreak = itemCategory.Value.getLimitBreakDamage()
                        , IsGearEquip = itemCategory.Value.isGearEquip()
                    });
                }

                if (sorted_item.Count > 0)
                {
                    // 項目非表示リセット
                    mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.NoItemText);

                    // Items reuse the Memoria_* values with item meanings: Id is owned order, Hp
                    // type, Str rarity, Int alchemy experience. Agi, Luk, Grade, Party and
                    // OverFusion sort by HP, strength, intelligence, agility and luck, and Blank3
                    // to Blank5 by defence, magic defence and avoid. genItemObject uses the same
                    // mapping to pick the number shown on each entry.
                    switch (filter_sort_setting.sort)
                    {
                    case Menu_ItemListScript.SortType.Memoria_Favorite:
                        sorted_item.Sort(MenuSort.MenuItemSort_Favorite_Asc);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Lv:
                        sorted_item.Sort(MenuSort.MenuItemSort_Lv_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Register:
                        sorted_item.Sort(MenuSort.MenuItemSort_RegDate_Asc);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Id:
                        sorted_item.Sort(MenuSort.MenuItemSort_Owned_Asc);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Hp:
                        sorted_item.Sort(MenuSort.MenuItemSort_Type_Asc);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Str:
                        sorted_item.Sort(MenuSort.MenuItemSort_Rare_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Int:
                        sorted_item.Sort(MenuSort.MenuItemSort_AlchemyExp_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Agi:
                        sorted_item.Sort(MenuSort.MenuItemSort_HP_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Luk:
                        sorted_item.Sort(MenuSort.MenuItemSort_Str_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Grade:
                        sorted_item.Sort(MenuSort.MenuItemSort_Int_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Party:
                        sorted_item.Sort(MenuSort.MenuItemSort_Agi_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_OverFusion:
                        sorted_item.Sort(MenuSort.MenuItemSort_Luk_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Blank3:
                        sorted_item.Sort(MenuSort.MenuItemSort_Def_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Blank4:
                        sorted_item.Sort(MenuSort.MenuItemSort_Mdef_Des);
                        break;
                    case Menu_ItemListScript.SortType.Memoria_Blank5:
                        sorted_item.Sort(MenuSort.MenuItemSort_Avoid_Des);
                        break;
                    case Menu_ItemListScript.SortType.Item_Critical:
                        sorted_item.Sort(MenuSort.MenuItemSort_Critical_Des);
                        break;
                    case Menu_ItemListScript.SortType.Item_Element:
                        sorted_item.Sort(MenuSort.MenuItemSort_Element);
                        break;
                    case Menu_ItemListScript.SortType.Item_Charge:
                        sorted_item.Sort(MenuSort.MenuItemSort_Charge_Asc);
                        break;
                    case Menu_ItemListScript.SortType.Item_SlotPlus:
                        sorted_item.Sort(MenuSort.MenuItemSort_SlotPlus);
                        break;
                    case Menu_ItemListScript.SortType.Item_LimitBreak:
                        sorted_item.Sort(MenuSort.MenuItemSort_LimitBreak_Des);
                        break;
                    case Menu_ItemListScript.SortType.Item_Special:
                        sorted_item.Sort(MenuSort.MenuItemSort_Special);
                        break;
                    }
                    // As with characters, the reverse flag flips the finished order after sorting.
                    if(filter_sort_setting.is_reverse)
                    {
                        sorted_item.Reverse();
                    }
                    // アイテム生成処理
                    StartCoroutine("catalogItemLoad", sorted_item);
                }
                else
                {
                    // アイテム０個！	
                    mainMenuOffline.addUI(MenuCommon.UI_OFFLINE.NoItemText);	
                }
            }
            else
            {
                // アイテム経験値表示
                foreach (var item_data in MenuCommon.UserItem.Stock)
                {
                    // Lists only stock with a positive count whose data reports a valid date. The
                    // sort setting, the reverse flag and the search text are not applied to stock.
                    if (item_data.Value.Num > 0 && item_data.Value.getStockData().checkValidDate())
                    {
                        sorted_stock.Add(item_data.Value);
                    }
                }
                // Stock is ordered by DispID; no stock at all shows the empty-list text instead of
                // starting a build.
                if (sorted_stock.Count > 0)
                {
                    // 項目非表示リセット
                    mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.NoItemText);
                    sorted_stock.Sort(MenuSort.MenuScripSort_DispID_Asc); // ID順

                    // 素材生成処理
                    StartCoroutine("catalogStockLoad", sorted_stock);
                }
                else
                {
                    // 素材０個！	
                    mainMenuOffline.addUI(MenuCommon.UI_OFFLINE.NoItemText);	
                }
            }
        }

        // フィルターボタン
        if(isCharaList || (filter_sort_setting.filter != Menu_ItemListScript.FilterType.Memoria_Other))
        {
            // Count, filter/sort and search are hidden on the stock tab of an item list, whose
            // build ignores the sort, order and search settings, and shown everywhere else.
            mainMenuOffline.addUI(MenuCommon.UI_OFFLINE.DispNum | MenuCommon.UI_OFFLINE.FilterSort | MenuCommon.UI_OFFLINE.SearchBox);
        }
        else
        {
            mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.DispNum | MenuCommon.UI_OFFLINE.FilterSort | MenuCommon.UI_OFFLINE.SearchBox);
        }
    }


    /// <summary>
    /// キャラ生成処理
    /// </summary>
    IEnumerator catalogCharaLoad(List<SortClass_Memoria> sorted)
    {
        // Starts from an empty exemption list; this build then adds entry 0 and the end marker.
        dragSetting.disableExceptObject.Clear();

        // どうせコルーチン入るから、念のための座標を記録しておく。
        dragSetting.loadScrollLater("catalog" + (int)catalogCategory, 2);
        // Resets the scroll right after asking for the saved position to be reloaded two frames
        // later, so entry 0 and the marker are placed against a zero offset.
        scrollReset();
        
        // Callers start this only with a non-empty list, which the direct access to sorted[0]
        // below relies on.
        int sorted_item_count = sorted.Count;   // アイテムの総数
        List<bool> is_loaded = new List<bool>();  // ロード計算済みか。i番目の格納アイテムが、ロードされているなら1、ロード対象なら0として動く。

        // ロード状態を全アイテム初期化
        for (var i = 0; i < sorted_item_count; i++)
        {
            is_loaded.Add(false);
        }

        // 0番（スクロールすると最初に表示位置となるアイテム）のロードを先に行う。
        // これをしないと、loadCharacterの呼び出し前に幅等の長さを取っていないのでプルダウンの中心点を誤って表示側が読み込んでしまう。
        loadCharacter(MenuCommon.UserUnit.PossData[sorted[0].Id], 0);
        // Entry 0 is built before the marker and flagged, so the loop never builds it twice.
        is_loaded[0] = true;
        
        // 一番最初に封筒を配置しなければロード状況がフリーズした場合にScrollのWaitingが戻せない。
        // DragScrollViewの可動領域として利用する部分の配置
        GameObject sentinel = Instantiate(banpeiTemplate) as GameObject; // 一応配置する位置を確定する前に表示させておく（生成で上書き座標する）
        // The marker goes under the same parent as the entries, so clearItemCatalog removes it
        // together with them.
        sentinel.transform.parent = itemListObject.transform;
        sentinel.name = "sentinel";
        
        Vector3 temp_pos = Menu_ItemListScript.CatalogItemBasePosition;
        int length_num;

        // DragScrollViewの制御は縦列２備を保障するために特別なリストのみ、to_listformで処理をする。
        if(Utility.isDecimal((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemSetSideNum))
        {
            // Number of rows: a fractional quotient rounds up. For example, 7 entries with a side
            // count of 2 gives 3.5, so 4 rows, while 6 gives exactly 3. The marker is then placed
            // at row length_num, the first row after the last entry.
            length_num = Mathf.CeilToInt((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemSetSideNum);
        }
        else
        {
            length_num = sorted_item_count / Menu_ItemListScript.CatalogItemSetSideNum;
        }

        // extend の分だけ下方に配置する。封筒は一枚１行で２列を制御していたから、一つ分の配置を増やして、遠くに離す。
        sentinel.transform.localPosition = new Vector3(
            temp_pos.x,
            temp_pos.y + Menu_ItemListScript.CatalogItemSetOffsetHeight * length_num,
            temp_pos.z);
        // The character build gives the marker the character template's scale; the item and stock
        // builds use the marker template's own scale.
        sentinel.transform.localScale = characterTemplate.transform.localScale;

        // 対象に記録して見えるリストから除外する。
        dragSetting.disableExceptObject.Add(sentinel);

        // 表示結果を確認してから、スクロール座標を再度リセットする。
        scrollReset();

        // Each corner's position is its parent's local position plus its own. The height between
        // the two corners divided by 30 and truncated gives a row margin; a 600-unit body gives
        // 20. The loop starts its search that many entries before the scroll-based index, so
        // entries just above the view are built too.
        Vector3 parent_position_br = mainMenuOffline.menuBodyBR.transform.parent.localPosition + mainMenuOffline.menuBodyBR.transform.localPosition;
        Vector3 parent_position_tl = mainMenuOffline.menuBodyTL.transform.parent.localPosition + mainMenuOffline.menuBodyTL.transform.localPosition;
        int prev_draw_index = (int)(Math.Abs(parent_position_tl.y - parent_position_br.y) / 30); // １行ごと表示枚数
        yield return 0;	// 2fのずれが存在するから、float ratioの算出開始時に、２フレーム分の余白おかないと loadScroll によって限界判定までスクロール座標が持ってかれる

        // 全部読み終わるまではこの中に留まり続けます
        while (is_loaded.Contains(false))
        {
            bool is_finished = false;
            // Re-read once per frame and clamped to 0..1. Scrolling while the list builds
            // redirects the next batch toward the new position.
            float ratio = Mathf.Clamp01(dragSetting.getSaveScroll("catalog" + (int)catalogCategory));

            // Builds at most CharaLoadNumPerFrame entries per frame, then yields. Each build in
            // the batch searches again from the same scroll-based start, so the batch fills the
            // gaps nearest the view first.
            for (int j = 0; j < Menu_ItemListScript.CharaLoadNumPerFrame; j++){
                bool is_loading = false;

                // 最初はスクロール後の表示ブロックに向けて検索する。
                int index = (int)(sorted_item_count * ratio);
                // Start index from the ratio. With 200 entries, ratio 0.5 and a margin of 20: 100
                // − 20 = 80. Ratio 0 gives −20, which the clamp raises to 0.
                index -= prev_draw_index;
                index = Mathf.Clamp(index, 0, sorted_item_count - 1);
                for (; index < sorted_item_count; index++)
                {
                    if(!is_loaded[index])
                    {
                        is_loading = true;
                        break;
                    }
                }
                // 表示位置以降に無ければ、先頭から検索する。
                if(!is_loading)
                {
                    // Wraps to the front when nothing after the start index is left, so entries
                    // above the view are built last.
                    for (index = 0; index < sorted_item_count; index++)
                    {
                        if(!is_loaded[index])
                        {
                            is_loading = true;
                            break;
                        }
                    }
                }
                // 全部１度ずつ読まれたら、終了。
                if(!is_loading)
                {
                    // Nothing left anywhere: the inner loop ends and the flag stops the outer one.
                    is_finished = true;
                    break;
                }

                loadCharacter(MenuCommon.UserUnit.PossData[sorted[index].Id], index);
                is_loaded[index] = true;
            }
            // The build ends through this flag or through the while condition once every index is
            // flagged. Each index is flagged right after its entry is built, so none is built
            // twice.
            if(is_finished)
            {
                break;
            }

            yield return 0;

        }

        yield break;
    }

    /// <summary>
    /// カタログアイテム生成処理
    /// </summary>
    IEnumerator catalogItemLoad(List<SortClass_Item> sorted)
    {
        // Same structure as the character build, but it uses the equip grid constants,
        // ItemLoadNumPerFrame, and a fixed margin of 10 entries before the scroll index.
        dragSetting.disableExceptObject.Clear();

        // どうせコルーチン入るから、念のための座標を記録しておく。
        dragSetting.loadScrollLater("catalog" + (int)catalogCategory, 2);
        scrollReset();
        
        int sorted_item_count = sorted.Count;   // アイテムの総数
        List<bool> is_loaded = new List<bool>();  // ロード計算済みか。i番目の格納アイテムが、ロードされているなら1、ロード対象なら0として動く。

        // ロード状態を全アイテム初期化
        for (var i = 0; i < sorted_item_count; i++)
        {
            is_loaded.Add(false);
        }

        // 0番（スクロールすると最初に表示位置となるアイテム）のロードを先に行う。
        loadItem(findListItem(sorted[0].Id), 0);
        // Entry 0 is flagged even if loadItem made no object for it, so the build cannot stall on
        // an unsupported kind.
        is_loaded[0] = true;
        
        // 一番最初に封筒を配置しなければロード状況がフリーズした場合にScrollのWaitingが戻せない。
        // DragScrollViewの可動領域として利用する部分の配置
        {
            // Marker setup is scoped in its own block and ends with one yielded frame before the
            // loading loop starts.
            GameObject sentinel = Instantiate(banpeiTemplate) as GameObject; // 一応配置する位置を確定する前に表示させておく（生成で上書き座標する）
            sentinel.transform.parent = itemListObject.transform;
            sentinel.name = "sentinel";
            
            Vector3 temp_pos = Menu_ItemListScript.CatalogItemBasePosition;
            int length_num;

            // DragScrollViewの制御は縦列２備を保障するために特別なリストのみ、to_listformで処理をする。
            if(Utility.isDecimal((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum))
            {
                // Rows by the equip side count, rounded up as in the character build; the marker
                // lands on the row after the last item.
                length_num = Mathf.CeilToInt((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum);
            }
            else
            {
                length_num = sorted_item_count / Menu_ItemListScript.CatalogItemEquipSetSideNum;
            }

            // extend の分だけ下方に配置する。封筒は一枚１行で２列を制御していたから、一つ分の配置を増やして、遠くに離す。
            sentinel.transform.localPosition = new Vector3(
                temp_pos.x,
                temp_pos.y + Menu_ItemListScript.CatalogItemEquipSetOffsetHeight * length_num,
                temp_pos.z);
            // Marker scale comes from its own template here, unlike in the character build.
            sentinel.transform.localScale = banpeiTemplate.transform.localScale;

            // 対象に記録して見えるリストから除外する。
            dragSetting.disableExceptObject.Add(sentinel);

            // 表示結果を確認してから、スクロール座標を再度リセットする。
            scrollReset();
            yield return 0; // 2fのずれが存在するから、float ratioの算出開始時に、２フレーム分の余白おかないと loadScroll によって限界判定までスクロール座標が持ってかれる
        }

        // 全部読み終わるまではこの中に留まり続けます
        while (is_loaded.Contains(false))
        {
            bool is_finished = false;
            // Clamped scroll ratio read fresh each frame, so the batch follows the user's current
            // position.
            float ratio = Mathf.Clamp01(dragSetting.getSaveScroll("catalog" + (int)catalogCategory));

            for (int j = 0; j < Menu_ItemListScript.ItemLoadNumPerFrame; j++){
                bool is_loading = false;

                // 最初はスクロール後の表示ブロックに向けて検索する。
                int index = (int)(sorted_item_count * ratio);
                // Fixed margin of 10 entries: 100 items at ratio 0.3 start the search at 30 − 10 =
                // 20.
                index -= 10;
                index = Mathf.Clamp(index, 0, sorted_item_count - 1);
                for (; index < sorted_item_count; index++)
                {
                    if(!is_loaded[index])
                    {
                        is_loading = true;
                        break;
                    }
                }
                // 表示位置以降に無ければ、先頭から検索する。
                if(!is_loading)
                {
                    for (index = 0; index < sorted_item_count; index++)
                    {
                        if(!is_loaded[index])
                        {
                            is_loading = true;
                            break;
                        }
                    }
                }
                // 全部１度ずつ読まれたら、終了。
                if(!is_loading)
                {
                    is_finished = true;
                    break;
                }

                // Items are looked up again by key when they are built, in PossData and then in
                // the removed gears.
                loadItem(findListItem(sorted[index].Id), index);
                // The index is flagged whether or not loadItem produced an object. An item of an
                // unsupported kind leaves an empty slot in the grid but does not block the build.
                is_loaded[index] = true;
            }
            if(is_finished)
            {
                break;
            }
            yield return 0;
        }

        yield break;
    }

    /// <summary>
    /// カタログ素材生成処理
    /// </summary>
    IEnumerator catalogStockLoad(List<u_stock> sorted)
    {
        // Same as the item build, but entries are the stock objects themselves, passed straight to
        // loadStock without a key lookup.
        dragSetting.disableExceptObject.Clear();

        // どうせコルーチン入るから、念のための座標を記録しておく。
        dragSetting.loadScrollLater("catalog" + (int)catalogCategory, 2);
        scrollReset();
        
        int sorted_item_count = sorted.Count;   // アイテムの総数
        List<bool> is_loaded = new List<bool>();  // ロード計算済みか。i番目の格納アイテムが、ロードされているなら1、ロード対象なら0として動く。

        // ロード状態を全アイテム初期化
        for (var i = 0; i < sorted_item_count; i++)
        {
            is_loaded.Add(false);
        }

        // 0番（スクロールすると最初に表示位置となるアイテム）のロードを先に行う。
        loadStock(sorted[0], 0);
        // Entry 0 is built and flagged first, matching the other builds.
        is_loaded[0] = true;
        
        // 一番最初に封筒を配置しなければロード状況がフリーズした場合にScrollのWaitingが戻せない。
        // DragScrollViewの可動領域として利用する部分の配置
        {
            GameObject sentinel = Instantiate(banpeiTemplate) as GameObject; // 一応配置する位置を確定する前に表示させておく（生成で上書き座標する）
            sentinel.transform.parent = itemListObject.transform;
            sentinel.name = "sentinel";
            
            Vector3 temp_pos = Menu_ItemListScript.CatalogItemBasePosition;
            int length_num;

            // DragScrollViewの制御は縦列２備を保障するために特別なリストのみ、to_listformで処理をする。
            if(Utility.isDecimal((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum))
            {
                // Rows by the equip side count, e.g. 5 stock entries with a side count of 2 give
                // 2.5, so 3 rows.
                length_num = Mathf.CeilToInt((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum);
            }
            else
            {
                length_num = sorted_item_count / Menu_ItemListScript.CatalogItemEquipSetSideNum;
            }

            // extend の分だけ下方に配置する。封筒は一枚１行で２列を制御していたから、一つ分の配置を増やして、遠くに離す。
            sentinel.transform.localPosition = new Vector3(
                temp_pos.x,
                temp_pos.y + Menu_ItemListScript.CatalogItemEquipSetOffsetHeight * length_num,
                temp_pos.z);
            // The marker keeps its own template's scale and joins the exemption list.
            sentinel.transform.localScale = banpeiTemplate.transform.localScale;

            // 対象に記録して見えるリストから除外する。
            dragSetting.disableExceptObject.Add(sentinel);

            // 表示結果を確認してから、スクロール座標を再度リセットする。
            scrollReset();
            yield return 0; // 2fのずれが存在するから、float ratioの算出開始時に、２フレーム分の余白おかないと loadScroll によって限界判定までスクロール座標が持ってかれる
        }

        // 全部読み終わるまではこの中に留まり続けます
        while (is_loaded.Contains(false))
        {
            bool is_finished = false;
            // Clamped scroll ratio for this frame's batch of stock entries.
            float ratio = Mathf.Clamp01(dragSetting.getSaveScroll("catalog" + (int)catalogCategory));

            for (int j = 0; j < Menu_ItemListScript.ItemLoadNumPerFrame; j++){
                bool is_loading = false;

                // 最初はスクロール後の表示ブロックに向けて検索する。
                int index = (int)(sorted_item_count * ratio);
                // Same 10-entry margin before the scroll position as the item build.
                index -= 10;
                index = Mathf.Clamp(index, 0, sorted_item_count - 1);
                for (; index < sorted_item_count; index++)
                {
                    if(!is_loaded[index])
                    {
                        is_loading = true;
                        break;
                    }
                }
                // 表示位置以降に無ければ、先頭から検索する。
                if(!is_loading)
                {
                    for (index = 0; index < sorted_item_count; index++)
                    {
                        if(!is_loaded[index])
                        {
                            is_loading = true;
                            break;
                        }
                    }
                }
                // 全部１度ずつ読まれたら、終了。
                if(!is_loading)
                {
                    is_finished = true;
                    break;
                }

                // loadStock skips placing anything if genStockObject returns null; the index is
                // still flagged.
                loadStock(sorted[index], index);
                is_loaded[index] = true;
            }
            if(is_finished)
            {
                break;
            }
            yield return 0;
        }

        yield break;
    }

    #region キャラ・アイテム表示

    /// <summary>
    /// Builds one character entry at grid slot count and fills its face, level, over-fusion pips,
    /// grade, frame, job skill and premium icons. It then stores the entry in itemData and
    /// activates it. count is the unit's index in the sorted list and serves as the name suffix,
    /// the grid slot and the entry's itemID.
    /// </summary>
    private void loadCharacter(u_character char_data, int count)
    {
        m_unit_character unit_data = char_data.getUnitData();
        // アイテム追加
        GameObject obj = Instantiate(characterTemplate) as GameObject;
        obj.transform.parent = itemListObject.transform;
        obj.name = "CatalogItem" + count;
        
        // アイテムの配置
        Vector3 temp_pos = Menu_ItemListScript.CatalogItemBasePosition;
        // DragScrollViewの制御は縦列２備を保障するために特別なリストのみ、to_listformで処理をする。
        int temp_horizon = count % Menu_ItemListScript.CatalogItemSetSideNum;
        // Column from the remainder, row from the quotient. With a side count of 2, count 5 is
        // column 1, row 2, offset from the base position by one width step and two height steps.
        int temp_vertical = count / Menu_ItemListScript.CatalogItemSetSideNum;

        obj.transform.localPosition = new Vector3(
            temp_pos.x + Menu_ItemListScript.CatalogItemSetOffsetWidth * temp_horizon,
            temp_pos.y + Menu_ItemListScript.CatalogItemSetOffsetHeight * temp_vertical,
            temp_pos.z);
        obj.transform.localScale = characterTemplate.transform.localScale;

        OfflineMemoriaListItem item = obj.GetComponent<OfflineMemoriaListItem>();
        // itemID holds the sorted-list index, not the PossData key.
        item.itemID = count;

        // JOB顔
        obj.transform.Find("Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
        // The face sprite name zero-pads the unit's gid to three digits, e.g. gid 7 gives
        // "Menu_Job_007_0".
        obj.transform.Find("Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", (char_data.getGid()));

        // LV
        UILabel _temp_lv_max = obj.transform.Find("Text_LvMax").GetComponent<UILabel>();
        UILabel _temp_lv_num = obj.transform.Find("Text_LvNum").GetComponent<UILabel>();
        // A unit at its level cap shows the max label; otherwise it shows the numeric level.
        if(char_data.isLimitLv())
        {
            _temp_lv_max.gameObject.SetActive(true);
            _temp_lv_num.gameObject.SetActive(false);
        }
        else
        {
            _temp_lv_num.text = char_data.Lv.ToString();
            _temp_lv_num.gameObject.SetActive(true);
            _temp_lv_max.gameObject.SetActive(false);
        }

        // オーバーフュージョン
        if(unit_data.OverFusionLimit > 0)
        {
            GameObject _temp_of_temp = obj.transform.Find("OverFusion/Template").gameObject;
            Transform _temp_of_obj = obj.transform.Find("OverFusion/List");
            // Clones one pip per over-fusion step and lights the first OverFusionNum of them. With
            // a limit of 5 and 2 fusions, two lit and three unlit pips step right by
            // OverFusionNumOffset. A limit of 0 or less skips this block and leaves the template
            // untouched.
            for(var i = 0; i < unit_data.OverFusionLimit; i++)
            {
                GameObject _item_of = Instantiate(_temp_of_temp) as GameObject;
                _item_of.transform.parent = _temp_of_obj;
                // Pips get a fixed 16×24 scale rather than the template's.
                _item_of.transform.localScale = new Vector3(16f, 24f, 0f);
                _item_of.transform.localPosition = new Vector3(Menu_ItemListScript.OverFusionNumBasePosition.x + Menu_ItemListScript.OverFusionNumOffset * i, Menu_ItemListScript.OverFusionNumBasePosition.y, Menu_ItemListScript.OverFusionNumBasePosition.z);
                if(i < char_data.OverFusionNum)
                {
                    _item_of.transform.GetComponent<UISprite>().spriteName = "Menu_OverFusionLv_1";
                }
                else
                {
                    _item_of.transform.GetComponent<UISprite>().spriteName = "Menu_OverFusionLv_0";
                }
                _item_of.SetActive(true);
            }
        }

        // メモリアのグレードを表示
        UISprite _memoria_grade = obj.transform.Find("MemoriaGrade").GetComponent<UISprite>();
        // An empty grade icon name hides the grade sprite.
        string _grade_sprite_name = MenuCommon.getGradeIconName(unit_data);
        if(!String.IsNullOrEmpty(_grade_sprite_name))
        {
            _memoria_grade.gameObject.SetActive(true);
            _memoria_grade.spriteName = _grade_sprite_name;
        }
        else
        {
            _memoria_grade.gameObject.SetActive(false);
        }

        // パラメータセットに情報を入れておく。
        CatalogItemOption itemoption = obj.GetComponent<CatalogItemOption>();
        // The entry's CatalogItemOption keeps a reference to the unit for use after the list is
        // built.
        itemoption.CharacterStatus = char_data;

        // 見た目の変化
        GameObject _window = obj.transform.Find("Window").gameObject;
        // Frame by unit kind. Gear and boost gear use frame 2 with MaterialInfo, 6 when favourite,
        // 5 otherwise. WeaponAbility uses 4 or 3, GilgameshWeapon16 9 or 8, and GilgameshWeapon20
        // 11 or 10, favourite first. Other units use 2 with MaterialInfo and 1 when favourite;
        // otherwise the template's frame stays.
        if(unit_data.Kind == (int)MasterData.AbilityType.Gear || unit_data.Kind == (int)MasterData.AbilityType.BoostGear)
        {
            if(!String.IsNullOrEmpty(unit_data.MaterialInfo))
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_2"; // つくろう！
            }
            else if(char_data.Favorite)
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_6"; // FAVうつくし系メモリア
            }
            else
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_5"; // よきメモリア
            }
        }
        else if(unit_data.Kind == (int)MasterData.AbilityType.WeaponAbility)
        {
            if(char_data.Favorite)
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_4"; // 武器素材FAV
            }
            else
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_3"; // 武器素材
            }
        }
        else if(unit_data.Kind == (int)MasterData.AbilityType.GilgameshWeapon16)
        {
            if(char_data.Favorite)
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_9";
            }
            else
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_8";
            }
        }
        else if(unit_data.Kind == (int)MasterData.AbilityType.GilgameshWeapon20)
        {
            if(char_data.Favorite)
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_11";
            }
            else
            {
                _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_10";
            }
        }
        else if(!String.IsNullOrEmpty(unit_data.MaterialInfo))
        {
            _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_2"; // つくろう！
        }
        else if(char_data.Favorite)
        {
            _window.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_1"; // FAVメモリア
        }

        // 重ね表示制御（ジョブスキル：オレンジ系）（記憶：赤系）
        GameObject _job_skill_icon = obj.transform.Find("JobSkillIcon").gameObject;
        // The job skill icon shows only when the unit's SkillID exists in the job skill data; its
        // sprite depends on the skill, the unit's Cid and its rarity.
        if(MasterData.UnitJobSkillData.ContainsKey(char_data.SkillID))
        {
            _job_skill_icon.SetActive(true);
            m_unit_job_skill jobskill_data = MasterData.UnitJobSkillData[char_data.SkillID];
            _job_skill_icon.GetComponent<UISprite>().spriteName = jobskill_data.getSkillIcon(char_data.Cid, char_data.Rare);
            // 光らせるかどうか
            Menu_ItemListScript.FilterSortSet filter_sort_setting = MenuCommon.Sort.FilterSortSetting[(int)catalogCategory];
            // The icon animates only on the JobSkill tab, and only when the unit's skill is the
            // same kind as the chosen one.
            if(filter_sort_setting.filter == Menu_ItemListScript.FilterType.Memoria_JobSkill &&
                m_unit_job_skill.isSameKind(filter_sort_setting.jobskill, char_data.SkillID))
            {
                obj.GetComponent<JobSkillAnimationManager>().isEnabled = true;
                obj.GetComponent<JobSkillAnimationManager>().anim.Play();
            }
        }
        else
        {
            _job_skill_icon.SetActive(false);
        }

        // 重ね表示制御（記憶／各キャラ）
        GameObject _premium_skill_icon = obj.transform.Find("PremiumSkillIcon").gameObject;
        m_unit_premium_skill premium_skill_data = char_data.getPremiumSkillData();
        // Units without premium skill data hide the premium icon.
        if(premium_skill_data != null)
        {
            int ret = premium_skill_data.getMemento();
            // A memento of −1 keeps the template's sprite while leaving the icon active.
            if(ret != -1) _premium_skill_icon.GetComponent<UISprite>().spriteName = "Menu_MeIcon_" + ret;
        }
        else
        {
            _premium_skill_icon.SetActive(false);
        }
        
        // 配列に格納する
        itemData.Add(obj);

        // リストのアクティベート
        obj.SetActive(true);

        // Entry 0 joins the exemption list next to the end marker.
        if(count == 0)
        {
             dragSetting.disableExceptObject.Add(obj);
        }
    }

    /// <summary>
    /// Resolves a list key from PossData first, then from the removed gears. The keys come from the
    /// merged dictionary built in updateListData, which drew on these same two sources.
    /// </summary>
    private u_item findListItem(string id)
    {
        u_item item;
        if(MenuCommon.UserItem.PossData.TryGetValue(id, out item))
            return item;
        return Menu_Gear.removeGears[id];
    }

    /// <summary>
    /// Places the object from genItemObject on the equip grid. When genItemObject returns null for
    /// an unsupported kind, nothing is placed or stored and that grid slot stays empty.
    /// </summary>
    private void loadItem(u_item item_data, int count)
    {
        // アイテム追加
        GameObject obj = genItemObject(item_data, count);
        if(obj != null)
        {
            // If the detail window is open on this same item, its favourite control is rebound to
            // the new entry, since the entry it used was destroyed by the rebuild.
            if(mainMenuOffline.itemDetail.activeSelf)
            {
                Transform detail = mainMenuOffline.transform.Find("Detail");
                if(detail != null)
                {
                    DetailItemData itemDetailScript = detail.GetComponent<DetailItemData>();
                    if(item_data.Id == itemDetailScript.ItemData.Id)
                    {
                        itemDetailScript.Favorite.Initialize(item_data, obj);
                    }
                }
            }

            obj.transform.parent = itemListObject.transform;
            obj.name = "CatalogItem" + count;
        
            // アイテムの配置
            Vector3 temp_pos = Menu_ItemListScript.CatalogItemBasePosition;
            // DragScrollViewの制御は縦列２備を保障するために特別なリストのみ、to_listformで処理をする。
            int temp_horizon = count % Menu_ItemListScript.CatalogItemEquipSetSideNum;
            // Grid slot from count with the equip side count, e.g. count 5 with a side count of 2
            // is column 1, row 2.
            int temp_vertical = count / Menu_ItemListScript.CatalogItemEquipSetSideNum;

            obj.transform.localPosition = new Vector3(
                temp_pos.x + Menu_ItemListScript.CatalogItemEquipSetOffsetWidth * temp_horizon,
                temp_pos.y + Menu_ItemListScript.CatalogItemEquipSetOffsetHeight * temp_vertical,
                temp_pos.z);
            obj.transform.localScale = itemTemplate.transform.localScale;

            // 配列に格納する
            itemData.Add(obj);

            // リストのアクティベート
            obj.SetActive(true);

            // Entry 0 joins the exemption list, as in the other builds.
            if(count == 0) dragSetting.disableExceptObject.Add(obj);
        }
    }

    /// <summary>
    /// Clones the item prefab and fills icons, rarity, equip limits, element icons, the stat chosen
    /// by the current sort, level and name. The result is neither parented, placed nor activated;
    /// the caller does that. Kinds other than weapon, ability and material object return null.
    /// </summary>
    public GameObject genItemObject(u_item item_data, int count)
    {
        // アイテム追加
        GameObject obj = Instantiate(itemTemplate) as GameObject;
        m_unit_weapon weapon_data = null;
        m_unit_ability ability_data = null;
        m_unit_material mat_data = null;
        List<bool> has_attrs = new List<bool>();
        // Eight element flags, indices 0 to 7, later map to sprites "Attribute_0" to
        // "Attribute_7"; the flight element is tracked separately.
        for(int i = 0; i < 8; ++i) has_attrs.Add(false);    // 属性数分格納
        bool has_fly_attr = false;
        int limits = 0;
        List<int> limits_weapon = new List<int>();
        int rare = 0;
        bool slot_free = false;
        bool limitbreak_damage = false;

        switch((MasterData.SlotItemKind)item_data.Kind)
        {
        case MasterData.SlotItemKind.Weapon:
            weapon_data = MasterData.UnitWeaponData[item_data.Iid];
            // A weapon has an element when the master value plus the item's own value is positive,
            // so an item's bonus can add an element its master data lacks.
            has_attrs[0] = (weapon_data.Attr1 + item_data.Attr1) > 0;
            has_attrs[1] = (weapon_data.Attr2 + item_data.Attr2) > 0;
            has_attrs[2] = (weapon_data.Attr3 + item_data.Attr3) > 0;
            has_attrs[3] = (weapon_data.Attr4 + item_data.Attr4) > 0;
            has_attrs[4] = (weapon_data.Attr5 + item_data.Attr5) > 0;
            has_attrs[5] = (weapon_data.Attr6 + item_data.Attr6) > 0;
            has_attrs[6] = (weapon_data.Attr7 + item_data.Attr7) > 0;
            has_attrs[7] = (weapon_data.Attr8 + item_data.Attr8) > 0;
            has_fly_attr = weapon_data.AttrFly > 0;
            limits = weapon_data.Limits;
            rare = weapon_data.Rare;
            limitbreak_damage = item_data.getLimitBreakDamage() > 0;
            break;
        case MasterData.SlotItemKind.Ability:
            ability_data = MasterData.UnitAbilityData[item_data.Iid];
            has_attrs[0] = (ability_data.Attr1 > 0);
            has_attrs[1] = (ability_data.Attr2 > 0);
            has_attrs[2] = (ability_data.Attr3 > 0);
            has_attrs[3] = (ability_data.Attr4 > 0);
            has_attrs[4] = (ability_data.Attr5 > 0);
            has_attrs[5] = (ability_data.Attr6 > 0);
            has_attrs[6] = (ability_data.Attr7 > 0);
            has_attrs[7] = (ability_data.Attr8 > 0);
            has_fly_attr = ability_data.AttrFly > 0;
            // Gear-equipped abilities also take elements from calcGearAttr. Its indices 0 to 7
            // match the flags, and index 8 is flight.
            if(item_data.isGearEquip())
            {
                float[] gear_elem = item_data.calcGearAttr();
                for(int i = 0; i < 8; ++i)
                {
                    has_attrs[i] = has_attrs[i] || (gear_elem[i] > 0f);
                }
                has_fly_attr = has_fly_attr || (gear_elem[8] > 0f);
            }
            limits = ability_data.Limits;
            // Only abilities carry a list of allowed weapon types; for other kinds it stays empty.
            limits_weapon = ability_data.LimitsWeapon;
            rare = ability_data.Rare;
            slot_free = ability_data.SlotFree;
            break;
        case MasterData.SlotItemKind.MaterialObject:
            mat_data = MasterData.UnitMaterialData[item_data.Iid];
            rare = mat_data.Rare;
            break;
        default:
            return null;
        }

        // パラメータセットに情報を入れておく。
        OfflineItemListItem item = obj.GetComponent<OfflineItemListItem>();
        item.itemID = count;

        CatalogItemOption itemoption = obj.GetComponent<CatalogItemOption>();
        itemoption.ItemData = item_data;

        // 装備条件を表示
        // attrs,
        {
            // Rows available for icons. Each limit or flight icon shown below uses one row and
            // lowers the count left for elements.
            int _attr_count = Menu_ItemListScript.AttributeLineNum;

            bool _has_limits = false;
            if(limits != 0)
            {
                _has_limits = true;
                GameObject _item_limits = obj.transform.Find("LimitsIcon").gameObject;
                _item_limits.transform.localPosition = Menu_ItemListScript.AttributeBasePosition;
                _item_limits.SetActive(true);
                _attr_count--;  // 一行使われたので１つ減らす

                // −1 and −2 pick special limit frames. A positive value is a character id whose
                // face is shown; an id with no character data hides the limit icon and frees its
                // row flag.
                if(limits == -1)
                {
                    // メインリュネ専用装備
                    _item_limits.transform.Find("Frame").GetComponent<UISprite>().spriteName = "Menu_Private_1";
                }
                else if(limits == -2)
                {
                    // リュネ専用装備
                    _item_limits.transform.Find("Frame").GetComponent<UISprite>().spriteName = "Menu_Private_2";
                }
                else
                {
                    // キャラ専用装備
                    _item_limits.transform.Find("Frame").GetComponent<UISprite>().spriteName = "Menu_Private_0";

                    m_unit_character char_data = m_unit_character.getCharacterData(limits);
                    if (char_data != null)
                    {
                        GameObject _item_chara = _item_limits.transform.Find("Chara").gameObject;
                        _item_chara.SetActive(true);
                        _item_chara.GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
                        _item_chara.GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", (char_data.Gid));
                    }
                    else
                    {
                        _has_limits = false;
                        _item_limits.SetActive(false);
                    }
                }

            }
            else if(limits_weapon.Count > 0)
            {
                _has_limits = true;
                GameObject _item_limits = obj.transform.Find("LimitsIcon").gameObject;
                _item_limits.transform.localPosition = Menu_ItemListScript.AttributeBasePosition;
                _item_limits.SetActive(true);
                _attr_count--;  // 一行使われたので１つ減らす

                GameObject _item_temp_weapon = _item_limits.transform.Find("Weapon").gameObject;
                GameObject item_weapon_root = _item_limits.transform.Find("WeaponRoot").gameObject;
                CrossFadeObjectManager fade_event = item_weapon_root.GetComponent<CrossFadeObjectManager>();

                // Clones one weapon icon per allowed type under the cross-fade root, which cycles
                // them with the timings set below.
                foreach(int weapon in limits_weapon)
                {
                    GameObject _item_weapon = Instantiate(_item_temp_weapon) as GameObject;
                    _item_weapon.transform.parent = item_weapon_root.transform;
                    _item_weapon.transform.localPosition = _item_temp_weapon.transform.localPosition;
                    _item_weapon.transform.localScale = _item_temp_weapon.transform.localScale;
                    _item_weapon.GetComponent<UISprite>().spriteName = string.Format("Menu_ArmsIcon_{0:D2}", weapon);
                    _item_weapon.SetActive(true);

                    fade_event.ItemList.Add(_item_weapon);
                }
                // Initialize runs before the fade timings are set and the animation starts.
                fade_event.Initialize();
                fade_event.dispTime = 60;
                fade_event.fadeTime = 20;
                fade_event.fadeMode = CrossFadeObjectManager.FadeMode.Fast;
                fade_event.startAnimation();
            }

            if(has_fly_attr)
            {
                GameObject icon_obj = obj.transform.Find("AttrIcon_Flight").gameObject;
                icon_obj.SetActive(true);

                _attr_count--;  // 一行使われたので１つ減らす

                // The flight icon moves one offset step down when a limit icon occupies the first
                // row; otherwise it keeps its template position.
                if(_has_limits) icon_obj.transform.localPosition = 
                    new Vector3(
                        Menu_ItemListScript.AttributeBasePosition.x + Menu_ItemListScript.AttributeOffset.x,
                        Menu_ItemListScript.AttributeBasePosition.y + Menu_ItemListScript.AttributeOffset.y,
                        Menu_ItemListScript.AttributeBasePosition.z + Menu_ItemListScript.AttributeOffset.z);

            }

            if(has_attrs.Contains(true))
            {
                int _item_elements = 0;
                foreach(var has_attr in has_attrs)
                {
                    if(has_attr)
                    {
                        _item_elements++;
                    }
                }

                GameObject _item_attrs = obj.transform.Find("AttrSet").gameObject;
                CrossFadeObjectManager fade_event = _item_attrs.transform.GetComponent<CrossFadeObjectManager>();
                fade_event.Initialize();
                List<GameObject> attr_sets = new List<GameObject>();
                // Number of element sets to cross-fade. With 4 rows and both limit and flight
                // shown, 2 rows remain; 5 elements give floor(4 / 2) + 1 = 3 sets of up to 2 icons
                // each.
                int _move_num = Mathf.FloorToInt((float)(_item_elements - 1) / (float)_attr_count) + 1;
                for(int i = 0; i < _move_num; ++i)
                {
                    GameObject _item_attr_set = new GameObject("Set"+i);
                    _item_attr_set.transform.parent = _item_attrs.transform;
                    _item_attr_set.transform.localPosition = Vector3.zero;
                    _item_attr_set.transform.localScale = Vector3.one;
                    attr_sets.Add(_item_attr_set);
                    fade_event.ItemList.Add(_item_attr_set);
                }

                GameObject _temp_attr = obj.transform.Find("Attr").gameObject;
                Vector3 local_attr = _temp_attr.transform.localPosition;
                bool enable_boost = false;
                bool enable_enchant = false;

                // Weapons show enchant on every element icon, and boost when MagicBoost is set.
                // Abilities with SorceryType 0 show boost, others enchant. Materials show neither.
                switch((MasterData.SlotItemKind)item_data.Kind)
                {
                case MasterData.SlotItemKind.Weapon:
                    enable_boost = weapon_data.MagicBoost;
                    enable_enchant = true;
                    break;
                case MasterData.SlotItemKind.Ability:
                    if(ability_data.SorceryType == 0)
                    {
                        enable_boost= true;
                    }
                    else
                    {
                        enable_enchant = true;
                    }
                    break;
                case MasterData.SlotItemKind.MaterialObject:
                    break;
                }

                int num = 0;
                for(int i = 0; i < has_attrs.Count; i++)
                {
                    if(has_attrs[i])
                    {
                        // Set and row for the num-th element. With 2 free rows, element 3 goes
                        // into set 1 at row 1.
                        int set_num = Mathf.FloorToInt((float)num / (float)_attr_count);
                        int post_num = num % _attr_count;
                        GameObject _item_attr = Instantiate(_temp_attr) as GameObject;
                        _item_attr.transform.parent = attr_sets[set_num].transform;
                        
                        // Rows already used above are skipped by adding (AttributeLineNum − rows
                        // left). In the example with 4 lines and 2 left, row 1 lands at offset
                        // step 3.
                        _item_attr.transform.localPosition =
                            Menu_ItemListScript.AttributeBasePosition + Menu_ItemListScript.AttributeOffset * (float)(post_num + (Menu_ItemListScript.AttributeLineNum - _attr_count));
                        
                        _item_attr.transform.localScale = Vector3.one;
                        _item_attr.transform.Find("Icon").GetComponent<UISprite>().spriteName =
                            "Attribute_" + i;

                        _item_attr.transform.Find("Boost").gameObject.SetActive(enable_boost);
                        _item_attr.transform.Find("Enchant").gameObject.SetActive(enable_enchant);
                        _item_attr.SetActive(true);
                        num++;
                    }
                }
                fade_event.startAnimation();
            }
        }

        // 表示窓
        obj.transform.Find("Window").GetComponent<UISprite>().spriteName
            = "Menu_MemoriaFrame_0";

        // アイテム画像
        obj.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
        obj.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = item_data.getIconName();
        obj.transform.Find("RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityFrameSprName(item_data);
        obj.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityIconSprName(item_data);

        // スロット可変フラグ
        obj.transform.Find("SlotPlus").gameObject.SetActive(slot_free);

        // アイテム限界突破拡張
        obj.transform.Find("LimitBreak").gameObject.SetActive(limitbreak_damage);

        // 詳細パラメータ
        bool is_status = false;
        bool else_flg = false;
        bool is_percent = false;
        string status_title = String.Empty;
        int status_num = 0;
        // The sort is read again from the shared settings to decide which stat the entry shows;
        // the mapping matches the item comparers in updateListData.
        Menu_ItemListScript.SortType _sort = MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].sort;
        switch((MasterData.SlotItemKind)item_data.Kind)
        {
        case MasterData.SlotItemKind.Weapon:
            // Weapons show their HP, strength, intelligence, agility, luck, defences, alchemy
            // experience, limit break, critical or avoid, the last two as percentages. Any other
            // sort shows the level instead.
            switch(_sort)
            {
            case Menu_ItemListScript.SortType.Memoria_Agi :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["hp"];
                status_num = item_data.Hp;
                break;
            case Menu_ItemListScript.SortType.Memoria_Luk :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["str"];
                status_num = item_data.Str;
                break;
            case Menu_ItemListScript.SortType.Memoria_Grade :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["int"];
                status_num = item_data.Int;
                break;
            case Menu_ItemListScript.SortType.Memoria_Party :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["agi"];
                status_num = item_data.Agi;
                break;
            case Menu_ItemListScript.SortType.Memoria_OverFusion :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["luk"];
                status_num = item_data.Luk;
                break;
            case Menu_ItemListScript.SortType.Memoria_Blank3: // 物防
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["def"];
                status_num = item_data.Def;
                break;
            case Menu_ItemListScript.SortType.Memoria_Blank4: // 魔防
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["mdef"];
                status_num = item_data.Mdef;
                break;
            case Menu_ItemListScript.SortType.Memoria_Int :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["alc_exp"];
                status_num = item_data.getAlchemyExp(false); // 限界突破額を含まないように指示を出しました。
                break;
            case Menu_ItemListScript.SortType.Item_LimitBreak:
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["limit_break"];
                status_num = item_data.getLimitBreakDamage();
                break;
            case Menu_ItemListScript.SortType.Item_Critical:
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["critical"];
                status_num = item_data.getCritical();
                is_percent = true;
                break;
            case Menu_ItemListScript.SortType.Memoria_Blank5: // 回避率
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["avoid"];
                status_num = item_data.getAvoid();
                is_percent = true;
                break;
            default:
                else_flg = true;
                break;
            }
            break;
        case MasterData.SlotItemKind.Ability:
            m_unit_ability equip_data = (m_unit_ability)item_data.getEquipData();
            switch(_sort)
            {
            case Menu_ItemListScript.SortType.Memoria_Agi :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["hp"];
                // Ability stats: leader-only abilities show 0, which hides the line. Gear-equipped
                // abilities show the item's own value. Others show the master flat value, or the
                // master rate as a percentage when the flat value is 0. When both are 0 the number
                // stays 0 and is hidden.
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Hp;
                }
                else if(equip_data.Hp != 0)
                {
                    status_num = equip_data.Hp;
                }
                else if(equip_data.HpRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.HpRate;
                }
                break;
            case Menu_ItemListScript.SortType.Memoria_Luk :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["str"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Str;
                }
                else if(equip_data.Str != 0)
                {
                    status_num = equip_data.Str;
                }
                else if(equip_data.StrRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.StrRate;
                }
                break;
            case Menu_ItemListScript.SortType.Memoria_Grade :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["int"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Int;
                }
                else if(equip_data.Int != 0)
                {
                    status_num = equip_data.Int;
                }
                else if(equip_data.IntRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.IntRate;
                }
                break;
            case Menu_ItemListScript.SortType.Memoria_Party :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["agi"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Agi;
                }
                else if(equip_data.Agi != 0)
                {
                    status_num = equip_data.Agi;
                }
                else if(equip_data.AgiRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.AgiRate;
                }
                break;
            case Menu_ItemListScript.SortType.Memoria_OverFusion :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["luk"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Luk;
                }
                else if(equip_data.Luk != 0)
                {
                    status_num = equip_data.Luk;
                }
                else if(equip_data.LukRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.LukRate;
                }
                break;
            case Menu_ItemListScript.SortType.Memoria_Blank3: // 物防
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["def"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Def;
                }
                else if(equip_data.Def != 0)
                {
                    status_num = equip_data.Def;
                }
                else if(equip_data.DefRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.DefRate;
                }
                break;
            case Menu_ItemListScript.SortType.Memoria_Blank4: // 魔防
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["mdef"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダー固有ステータスのものは表示データはない！
                }
                else if(item_data.isGearEquip())
                {
                    status_num = item_data.Mdef;
                }
                else if(equip_data.Mdef != 0)
                {
                    status_num = equip_data.Mdef;
                }
                else if(equip_data.MdefRate != 0)
                {
                    is_percent = true;
                    status_num = equip_data.MdefRate;
                }
                break;
            case Menu_ItemListScript.SortType.Item_Charge:
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["charge"];
                status_num = item_data.getChargeCount();
                break;
            case Menu_ItemListScript.SortType.Memoria_Int :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["alc_exp"];
                status_num = item_data.getAlchemyExp(false);
                break;
            case Menu_ItemListScript.SortType.Item_Critical:
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["critical"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダーはクリティカルを持たない
                }
                else
                {
                    // Gear-equipped abilities add their special status to critical, and below to
                    // avoid: index 0 for critical, index 1 for avoid.
                    status_num = item_data.getCritical();
                    if(item_data.isGearEquip())
                    {
                        int[] gear_status = item_data.calcGearSpStatus();
                        status_num += gear_status[0];
                    }
                }
                is_percent = true;
                break;
            case Menu_ItemListScript.SortType.Memoria_Blank5: // 回避率
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["avoid"];
                if(equip_data.LeaderStatus)
                {
                    status_num = 0; // リーダーは回避を持たない
                }
                else
                {
                    status_num = item_data.getAvoid();
                    if(item_data.isGearEquip())
                    {
                        int[] gear_status = item_data.calcGearSpStatus();
                        status_num += gear_status[1];
                    }
                }
                is_percent = true;
                break;
            case Menu_ItemListScript.SortType.Item_LimitBreak:
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["limit_break"];
                status_num = item_data.getLimitBreakDamage();
                break;
            default:
                else_flg = true;
                break;
            }
            break;
        case MasterData.SlotItemKind.MaterialObject:
            // Materials show only alchemy experience. Every other sort leaves their stat and level
            // lines hidden, since else_flg stays false.
            switch(_sort)
            {
            case Menu_ItemListScript.SortType.Memoria_Int :
                is_status = true;
                status_title = MenuCommon.StatusTextDataDict["alc_exp"];
                status_num = item_data.getAlchemyExp(false);
                break;
            default:
                break;
            }
            break;
        }

        // 詳細パラメータ 生成
        if(is_status)
        {
            // A value of 0 hides both the title and the number, even when a stat was chosen.
            if(status_num != 0)
            {
                obj.transform.Find("Status_Title").gameObject.SetActive(true);
                obj.transform.Find("Status_Num").gameObject.SetActive(true);
                obj.transform.Find("Status_Title").GetComponent<AutoScaleLabel>().setString(status_title);
                string item_status_text = String.Empty;
                // Positive values get a plus sign except charge and alchemy experience, and
                // negative values get a minus. For example, −5 shown as a percentage becomes
                // "-5%", and an HP bonus of 12 becomes "+12".
                if(status_num > 0)
                {
                    if((_sort == Menu_ItemListScript.SortType.Item_Charge)
                        || (_sort == Menu_ItemListScript.SortType.Memoria_Int))
                    {
                        item_status_text = String.Format("{0}", Math.Abs(status_num));
                    }
                    else
                    {
                        item_status_text = String.Format("+{0}", Math.Abs(status_num));
                    }
                }
                else
                {
                    item_status_text = String.Format("-{0}", Math.Abs(status_num));
                }
                // The percent sign is appended after the sign formatting.
                if(is_percent)
                {
                    item_status_text = String.Format("{0}%", item_status_text);
                }
                obj.transform.Find("Status_Num").GetComponent<AutoScaleLabel>().setString(item_status_text);
            }
            else
            {
                obj.transform.Find("Status_Title").gameObject.SetActive(false);
                obj.transform.Find("Status_Num").gameObject.SetActive(false);
            }
        }
        else
        {
            obj.transform.Find("Status_Title").gameObject.SetActive(false);
            obj.transform.Find("Status_Num").gameObject.SetActive(false);
        }

        // 素材のレベル表示変更があったため、特不項目に詳細を放り込む
        if(else_flg)
        {
            // Items at or above their level cap show the max label; below it they show "level /
            // cap".
            if(item_data.Lv >= item_data.getLimitLv())
            {
                obj.transform.Find("Text_LvNum").gameObject.SetActive(false);
                obj.transform.Find("Text_LvMax").gameObject.SetActive(true);
                obj.transform.Find("Text_Max").gameObject.SetActive(false);
            }
            else
            {
                obj.transform.Find("Text_LvNum").GetComponent<UILabel>().text = item_data.Lv.ToString();
                obj.transform.Find("Text_LvMax").gameObject.SetActive(false);
                obj.transform.Find("Text_Max").gameObject.SetActive(true);
                obj.transform.Find("Text_Max").GetComponent<UILabel>().text = string.Format("/ {0}",item_data.getLimitLv().ToString());
            }
        }
        else
        {
            // When a stat line is shown, or for materials, all four level labels are hidden.
            obj.transform.Find("Text_Lv").gameObject.SetActive(false);
            obj.transform.Find("Text_LvNum").gameObject.SetActive(false);
            obj.transform.Find("Text_LvMax").gameObject.SetActive(false);
            obj.transform.Find("Text_Max").gameObject.SetActive(false);
        }

        // Both kind icons start hidden; the switch below re-enables only the one the kind needs.
        obj.transform.Find("ArmsIcon").gameObject.SetActive(false);
        obj.transform.Find("MagicIcon").gameObject.SetActive(false);

        switch((MasterData.SlotItemKind)item_data.Kind)
        {
        case MasterData.SlotItemKind.Weapon:
            obj.transform.Find("ItemName").GetComponent<AutoScaleLabel>().setString(weapon_data.Name);
            obj.transform.Find("ArmsIcon").gameObject.SetActive(true);
            obj.transform.Find("ArmsIcon").GetComponent<UISprite>().spriteName = 
                string.Format("Menu_ArmsIcon_{0:00}", weapon_data.Kind);
            break;
        case MasterData.SlotItemKind.Ability:
            bool no_magic_icon = false;
            // White, black and beast sorcery types get a magic icon. Any other type gets none and
            // the name is moved 23 units left to fill the gap.
            if(ability_data.SorceryType == (int)MasterData.SorceryType.White)
            {
                obj.transform.Find("MagicIcon").gameObject.SetActive(true);
                obj.transform.Find("MagicIcon").GetComponent<UISprite>().spriteName =
                    "Menu_MagicIcon_White";
            }
            else if(ability_data.SorceryType == (int)MasterData.SorceryType.Black)
            {
                obj.transform.Find("MagicIcon").gameObject.SetActive(true);
                obj.transform.Find("MagicIcon").GetComponent<UISprite>().spriteName =
                    "Menu_MagicIcon_Black";
            }
            else if(ability_data.SorceryType == (int)MasterData.SorceryType.Beast)
            {
                obj.transform.Find("MagicIcon").gameObject.SetActive(true);
                obj.transform.Find("MagicIcon").GetComponent<UISprite>().spriteName =
                    "Menu_MagicIcon_Beast";
            }
            else
            {
                no_magic_icon = true;
            }

            UILabel temp_name_ability = obj.transform.Find("ItemName").GetComponent<UILabel>();
            AutoScaleLabel name_ability = obj.transform.Find("ItemName").GetComponent<AutoScaleLabel>();
            name_ability.setString(ability_data.Name);
            temp_name_ability.color = Color.white;
            // The shift is applied to the clone's label, so the template keeps its original
            // position.
            if(no_magic_icon)
            {
                // 場所を詰める
                temp_name_ability.transform.localPosition = new Vector3(temp_name_ability.transform.localPosition.x - 23f, temp_name_ability.transform.localPosition.y, temp_name_ability.transform.localPosition.z);
            }
            break;
        case MasterData.SlotItemKind.MaterialObject:
            AutoScaleLabel name_mat = obj.transform.Find("ItemName").GetComponent<AutoScaleLabel>();
            name_mat.setString(mat_data.Name);
            // Material names take the same 23-unit shift, since materials never show a weapon or
            // magic icon.
            name_mat.transform.localPosition = new Vector3(name_mat.transform.localPosition.x - 23f, name_mat.transform.localPosition.y, name_mat.transform.localPosition.z);
            break;
        }

        return obj;
    }

    /// <summary>
    /// Places a stock entry on the equip grid with the same arithmetic as loadItem, records it in
    /// itemData and activates it; entry 0 joins the exemption list.
    /// </summary>
    private void loadStock(u_stock stock_data, int count)
    {
        // アイテム追加
        GameObject obj = genStockObject(stock_data, count);
        if(obj != null)
        {
            obj.transform.parent = itemListObject.transform;
            obj.name = "CatalogItem" + count;
        
            // アイテムの配置
            Vector3 temp_pos = Menu_ItemListScript.CatalogItemBasePosition;
            // DragScrollViewの制御は縦列２備を保障するために特別なリストのみ、to_listformで処理をする。
            int temp_horizon = count % Menu_ItemListScript.CatalogItemEquipSetSideNum;
            int temp_vertical = count / Menu_ItemListScript.CatalogItemEquipSetSideNum;

            obj.transform.localPosition = new Vector3(
                temp_pos.x + Menu_ItemListScript.CatalogItemEquipSetOffsetWidth * temp_horizon,
                temp_pos.y + Menu_ItemListScript.CatalogItemEquipSetOffsetHeight * temp_vertical,
                temp_pos.z);
            obj.transform.localScale = itemTemplate.transform.localScale;

            // 配列に格納する
            itemData.Add(obj);

            // リストのアクティベート
            obj.SetActive(true);

            if(count == 0) dragSetting.disableExceptObject.Add(obj);
        }
    }

    public GameObject genStockObject(u_stock stock_data, int count)
    {
        // Master data for the stock is looked up by Iid before cloning; only its name is used
        // below.
        m_unit_stock data = MasterData.UnitStockData[stock_data.Iid];

        // アイテム追加
        GameObject obj = Instantiate(stockTemplate) as GameObject;

        // パラメータセットに情報を入れておく。
        OfflineItemListItem item = obj.GetComponent<OfflineItemListItem>();
        item.itemID = count;

        CatalogItemOption itemoption = obj.GetComponent<CatalogItemOption>();
        itemoption.StockData = stock_data;

        // アイテム画像
        obj.transform.Find("ItemIcon").GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
        // Icon, frame and rarity sprites come from MenuCommon helpers given the same kind code 21
        // and the stock's Iid.
        obj.transform.Find("ItemIcon").GetComponent<UISprite>().spriteName = MenuCommon.GetIconSprName(21, stock_data.Iid);
        obj.transform.Find("RareFrame").GetComponent<UISprite>().spriteName = MenuCommon.GetRarityFrameSprName(21, stock_data.Iid);
        obj.transform.Find("Rare").GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityIconSprName(21, stock_data.Iid);

        // アイテム名
        obj.transform.Find("ItemName").GetComponent<UILabel>().text = data.Name;

        // アイテム数
        obj.transform.Find("Num").GetComponent<UILabel>().text = string.Format("x {0}", stock_data.Num);

        return obj;
    }

    /// <summary>
    ///  アイテムカタログのクリア
    /// </summary>
    private void clearItemCatalog()
    {
        // Reads the child count first and walks backward, destroying every child under the list
        // object, including the end marker. itemData is emptied to match.
        int _item_num = itemListObject.transform.childCount;
        // コルーチン途中、☆スクロールとかした時に途中でやめちゃってるから、GameObject自体を削除。
        for(int i = _item_num - 1; i >= 0; i--)
        {
            Destroy(itemListObject.transform.GetChild(i).gameObject);
        }
        itemData.Clear();
    }

    #endregion

    /// <summary>
    /// スクロールの座標を初期化
    /// </summary>
    private void scrollReset()
    {
        // Zeroes the list's position and asks the drag setting to reset its clipping; called
        // before and during each build so entries are placed against an unscrolled view.
        itemListParent.transform.localPosition = Vector3.zero;
        dragSetting.clippingReset();
    }

    #region ソート系

    /// <summary>
    /// 表示内容更新
    /// </summary>
    public void updateItemList()
    {
        // Rebuilds the current category through setItemList. That also closes both panels and
        // re-routes the shared buttons, unlike calling updateListData directly.
        setItemList(new Menu_ItemListScript.ItemListCategoryIndexSet(catalogCategory));
    }

    /// <summary>
    /// フィルター、ソートウィンドウ開く
    /// </summary>
    private void pushFilerSortButton()
    {
        // Plays the button sound and asks the main menu to open its filter/sort window; this list
        // is rebuilt only when something calls updateItemList or updateListData.
        SoundDrv.PlaySe("se1001");
        mainMenuOffline.dispFilterSortWindow();
    }

    /// <summary>
    /// 正逆順変更
    /// </summary>
    private void pushOrderButton()
    {
        SoundDrv.PlaySe("se1001");
        // Flips the stored reverse flag for this category, saves the sort settings and rebuilds.
        // The scroll ratio is not reset, so the build resumes near the same position.
        MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].is_reverse = !MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].is_reverse;
        MenuCommon.SaveSort();
        updateListData();
    }

    /// <summary>
    /// フィルタータブ０：Ｗ数値の表示と武器選択フィルター開閉ボタン
    /// </summary>
    private void pushTab0()
    {
        // Tab 0 acts only when the current filter is not Memoria_None. It then selects tab 0,
        // closes any open panel, resets the saved scroll ratio to 0 and rebuilds. Otherwise it
        // toggles the weapon panel, except on the Weapon category.
        if(MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_None)
        {
            SoundDrv.PlaySe("se1001");
            setTab(0);
            if(isDispWeaponFilter || isDispJobSkillFilter)
            {
                mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.WeaponFilter | MenuCommon.UI_OFFLINE.JobSkillFilter);
                isDispWeaponFilter = false;
                isDispJobSkillFilter = false;
            }
            // Resetting the ratio before rebuilding makes the build start loading from the top
            // instead of the old tab's position.
            dragSetting.saveScroll("catalog" + (int)catalogCategory, 0f);
            updateListData();
        }
        else if(catalogCategory != MenuCommon.ItemCatalogCategory.Weapon)
        {
            SoundDrv.PlaySe("se1001");
            pushWeaponFilter();
        }
    }

    /// <summary>
    /// フィルタータブ１：アビリティー表示
    /// </summary>
    private void pushTab1()
    {
        // Tabs 1 to 4 act only when their filter (Memoria_Job, Memoria_Premium, Memoria_JobSkill,
        // Memoria_Other) is not already selected. They select the tab, close open panels, reset
        // the scroll ratio and rebuild; pressing the current tab does nothing.
        if(MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Job)
        {
            SoundDrv.PlaySe("se1001");
            setTab(1);
            if(isDispWeaponFilter || isDispJobSkillFilter)
            {
                mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.WeaponFilter | MenuCommon.UI_OFFLINE.JobSkillFilter);
                isDispWeaponFilter = false;
                isDispJobSkillFilter = false;
            }
            dragSetting.saveScroll("catalog" + (int)catalogCategory, 0f);
            updateListData();
        }
    }

    /// <summary>
    /// フィルタータブ２：プレミアムスキル
    /// </summary>
    private void pushTab2()
    {
        if(MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Premium)
        {
            SoundDrv.PlaySe("se1001");
            setTab(2);
            if(isDispWeaponFilter || isDispJobSkillFilter)
            {
                mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.WeaponFilter | MenuCommon.UI_OFFLINE.JobSkillFilter);
                isDispWeaponFilter = false;
                isDispJobSkillFilter = false;
            }
            dragSetting.saveScroll("catalog" + (int)catalogCategory, 0f);
            updateListData();
        }
    }

    /// <summary>
    /// フィルタータブ３：スキルの表示と種類選択フィルター開閉ボタン
    /// </summary>
    private void pushTab3()
    {
        if(MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_JobSkill)
        {
            SoundDrv.PlaySe("se1001");
            setTab(3);
            if(isDispWeaponFilter || isDispJobSkillFilter)
            {
                mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.WeaponFilter | MenuCommon.UI_OFFLINE.JobSkillFilter);
                isDispWeaponFilter = false;
                isDispJobSkillFilter = false;
            }
            dragSetting.saveScroll("catalog" + (int)catalogCategory, 0f);
            updateListData();
        }
    }

    /// <summary>
    /// フィルタータブ４：その他アイテムの表示
    /// </summary>
    private void pushTab4()
    {
        if(MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Other)
        {
            SoundDrv.PlaySe("se1001");
            setTab(4);
            if(isDispWeaponFilter || isDispJobSkillFilter)
            {
                mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.WeaponFilter | MenuCommon.UI_OFFLINE.JobSkillFilter);
                isDispWeaponFilter = false;
                isDispJobSkillFilter = false;
            }
            dragSetting.saveScroll("catalog" + (int)catalogCategory, 0f);
            updateListData();
        }
    }

    /// <summary>
    /// フィルターのタブ設定
    /// </summary>
    private void setTab(int index)
    {
        // Stores the tab index as the filter value for this category, so tab numbers must match
        // the FilterType numbering. updateListData calls this too, to redraw the tabs for the
        // stored filter.
        MenuCommon.Sort.FilterSortSetting[(int)catalogCategory].filter = (Menu_ItemListScript.FilterType)index;
        // In every case each ON child is shown and each OFF child hidden on both tab sets; only
        // LINE moves to the chosen tab. ListTab_0/Button shows only for tab 0 and
        // ListTab_3/Button, on the first set only, for tab 3.
        switch(index)
        {
        case 0:
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);

            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
            break;
        case 1:
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);

            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
            break;
        case 2:
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);

            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
            break;
        case 3:
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);

            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
            break;
        case 4:
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);

            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
            mainMenuOffline.listTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
            break;
        }
        // Saves the sort settings after every tab change, including the redraws made from
        // updateListData.
        MenuCommon.SaveSort();
    }

    /// <summary>
    /// 武器カテゴリーボタン押下
    /// </summary>
    private void pushWeaponFilter()
    {
        // Toggles the weapon panel and the button sprite on both tab sets, flips the flag, then
        // rebuilds; the panel state is also pushed to the drag setting during that rebuild.
        UISprite wf_setting = mainMenuOffline.listTabObject.transform.Find("ListTab_0/Button").GetComponent<UISprite>();
        UISprite wf_setting2 = mainMenuOffline.listTab2Object.transform.Find("ListTab_0/Button").GetComponent<UISprite>();

        if(isDispWeaponFilter)
        {
            wf_setting.spriteName = wf_setting2.spriteName = "Menu_SortingBtn_0";
            mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.WeaponFilter);
        }
        else
        {
            wf_setting.spriteName = wf_setting2.spriteName = "Menu_SortingBtn_1";
            mainMenuOffline.addUI(MenuCommon.UI_OFFLINE.WeaponFilter);
        }
        // The flag flips after the panel change and before the rebuild, which reads it for sprites
        // and the all-filter state.
        isDispWeaponFilter = !isDispWeaponFilter;
        updateListData();
    }

    /// <summary>
    /// ジョブスキルカテゴリーボタン押下
    /// </summary>
    private void pushJobSkillFilter()
    {
        // Toggles the job skill panel and its button sprite on the first tab set only, flips the
        // flag and rebuilds.
        UISprite sprite = mainMenuOffline.listTabObject.transform.Find("ListTab_3/Button").GetComponent<UISprite>();

        if(isDispJobSkillFilter)
        {
            sprite.spriteName = "Menu_SortingBtn_0";
            mainMenuOffline.removeUI(MenuCommon.UI_OFFLINE.JobSkillFilter);
        }
        else
        {
            sprite.spriteName = "Menu_SortingBtn_1";
            mainMenuOffline.addUI(MenuCommon.UI_OFFLINE.JobSkillFilter);
        }
        isDispJobSkillFilter = !isDispJobSkillFilter;
        updateListData();
    }

    /// <summary>
    /// 検索ボックスに文字列が渡された時の処理
    /// </summary>
    /// <param name='text'>
    /// 入力された文字列（配列）
    /// </param>
    public void setSearchText(string text)
    {
        // Stores the text, resets the saved scroll ratio to 0 and rebuilds; empty or null text
        // clears the search, and the text stays in effect across later rebuilds.
        searchText = text;
        dragSetting.saveScroll("catalog" + (int)catalogCategory, 0.0f);
        updateListData();
    }

    #endregion
}
