/*
 * Builds and runs the sort window for item and character catalogs, builds the scrolling
 * weapon-kind and job-skill filter strips, and opens item detail windows. dispFilterSortWindow
 * sorts the current Menu_ItemListScript.CatalogCategory into a character layout or an item layout.
 * It points each "NewSortingWindow/ButtonN" at a pushSortToggleN handler, and each handler passes
 * N-1 to sortChangeFunc, which writes MenuCommon.Sort.FilterSortSetting for that category. The
 * static flag isMenuWindowDisplay is shared state: the display methods return early while it is
 * set and set it when they open a window, and closeFilterSortWindow clears it. Each filter strip
 * clones a template per entry and links the clones into a circular chain whose start and drag
 * panel are held in static fields.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class MainMenuScript : MonoBehaviour
{

    #region フィルタ/ソートウィンドウ表示系
    /// <summary>
    /// Opens the sort window laid out for the current catalog. It does nothing while another menu
    /// window is open or a scene change is in progress, so repeated taps cannot stack windows.
    /// </summary>
    public static void dispFilterSortWindow()
    {

        // メニュー画面遷移中の場合、無反応
        if (isMenuWindowDisplay || bodySceneChangeFlag)
        {
            return;
        }

        // 現在のカタログが、キャラクター確認カタログか否か
        bool isCharacterCatalog = false;
        // Any category not listed in either group falls through with isCharacterCatalog still
        // false, so it gets the item layout. isMemoriaCheck repeats this same list, so both lists
        // must be kept in sync.
        switch (Menu_ItemListScript.CatalogCategory)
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
                isCharacterCatalog = true;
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
                isCharacterCatalog = false;
                break;
        }

        string on_format  = "Menu_QuestInfoWindow_3";
        string off_format = "Menu_QuestInfoWindow_0";
        // All buttons are re-enabled first because the filter switches below can only disable
        // buttons. Without this reset, a button disabled for an earlier filter would stay disabled
        // after the filter changed.
        mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleEnable();
        // ソート設定
        Menu_ItemListScript.FilterSortSet s = MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.CatalogCategory];

        // The stored setting s drives both layouts: s.sort chooses which button is highlighted and
        // s.filter chooses which buttons are disabled.
        if( isCharacterCatalog )
        {
            // Index i here is Button(i+1), and pushSortToggle(i+1) calls sortChangeFunc(i), so a
            // button's index equals the SortType value it stores. An empty method name hides that
            // button. Both arrays hold 21 entries, and the loop reads them up to SortTypeNum, so
            // SortTypeNum must not exceed 21.
            string[] methods = {
                "pushSortToggle1",	//お気に入り
                "pushSortToggle2",	//レベル
                "pushSortToggle3",	//入手
                "pushSortToggle4",	//No.
                "pushSortToggle5",	//HP
                "pushSortToggle6",	//力
                "pushSortToggle7",	//知性
                "pushSortToggle8",	//素早さ
                "pushSortToggle9",	//幸運
                "pushSortToggle10",	//グレード
                "pushSortToggle11",	//パーティー
                "pushSortToggle12",	//オーバーフュージョン
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
            };
            // ソートウインドウの文字作る
            string[] texts = {
                "お気に入り",		//お気に入り
                "レベル",			//レベル
                "入手",				//入手
                "No.",				//No.
                "HP",				//HP
                "力",				//力
                "知性",				//知性
                "素早さ",			//素早さ
                "幸運",				//幸運
                "グレード",			//グレード
                "パーティー",		//パーティー
                "オーバーフュージョン",	//オーバーフュージョン
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
                string.Empty,		//空き
            };

            // The character layout shows only 12 buttons, so its frame is 295 high instead of the
            // 500 used for the 21-button item layout.
            mainMenuScript.windowManager.sortWindow.transform.Find("NewSortingWindow/Frame").transform.localScale = new Vector3(760f, 295f, 1f);

            // The button objects are shared by both layouts and are rewired on every open: target,
            // handler name, label, highlight and visibility are all reset for each index.
            for (int i = 0; i < SortTypeNum; ++i)
            {
                GameObject go = mainMenuScript.windowManager.sortWindow.transform.Find( "NewSortingWindow/Button" + ( i + 1 ) ).gameObject;
                UIButtonMessage button = go.GetComponent<UIButtonMessage>();
                // UIButtonMessage calls the handler on the target by its string name, so renaming
                // a pushSortToggleN method breaks its button without any compile error.
                button.target       = mainMenuScriptObject;
                button.functionName = methods[i];
                go.transform.Find("ButtonText").GetComponent<AutoScaleLabel>().setString( texts[i] );

                // 選択中のソートはon、それ以外はoffを表示
                UISprite back = go.transform.Find("Background").GetComponent<UISprite>();
                // The stored sort value is compared directly to the button index. For example, a
                // stored sort of 3 highlights Button4, which is "No." in this layout.
                if( (int)s.sort == i )
                {
                    back.spriteName = on_format;
                }
                else
                {
                    back.spriteName = off_format;
                }

                //テキストがないのはボタン表示しない
                if (string.IsNullOrEmpty(methods[i]))
                {
                    // These are the trailing empty slots, indices 12 to 20 in the character
                    // layout.
                    go.SetActive(false);
                }
                else
                {
                    go.SetActive(true);
                }
            }

            // The numbers passed are zero-based indices into the arrays above, so 11 disables
            // Button12 (オーバーフュージョン). Memoria_Other disables indices 1 and 4 to 11, which leaves
            // only お気に入り, 入手 and No. usable. Any other filter value leaves every visible button
            // enabled.
            switch (s.filter)
            {
                case Menu_ItemListScript.FilterType.Memoria_Job:
                    // For Memoria_Job, only the オーバーフュージョン sort is turned off.
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(11);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Other:
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(9);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(1);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(10);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(4);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(5);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(6);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(7);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(8);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(11);
                    break;
            }
        }
        else
        {
            // The item layout fills all 21 slots, so no button is hidden. Its index order differs
            // from the character layout: the same index means a different sort key in each, for
            // example index 4 is 種類 here but HP there.
            string[] methods = {
                "pushSortToggle1",	//お気に入り
                "pushSortToggle2",	//レベル
                "pushSortToggle3",	//入手
                "pushSortToggle4",	//装備中
                "pushSortToggle5",	//種類
                "pushSortToggle6",	//レア
                "pushSortToggle7",	//錬金経験値
                "pushSortToggle8",	//HP
                "pushSortToggle9",	//力
                "pushSortToggle10",	//知性
                "pushSortToggle11",	//素早さ
                "pushSortToggle12",	//幸運
                "pushSortToggle13",	//物防
                "pushSortToggle14",	//魔防
                "pushSortToggle15",	//回避率
                "pushSortToggle16",	//クリティカル率
                "pushSortToggle17",	//属性
                "pushSortToggle18",	//チャージ
                "pushSortToggle19",	//スロット＋
                "pushSortToggle20",	//限界突破
                "pushSortToggle21",	//特殊
            };
            // ソートウインドウの文字作る
            string[] texts = {
                "お気に入り",		//お気に入り
                "レベル",			//レベル
                "入手",				//入手
                "装備中",			//装備中
                "種類",				//種類
                "レア",				//レア
                "錬金経験値",		//錬金経験値
                "HP",				//HP
                "力",				//力
                "知性",				//知性
                "素早さ",			//素早さ
                "幸運",				//幸運
                "物防",				//物防
                "魔防",				//魔防
                "回避率",			//回避率
                "クリティカル率",	//クリティカル率
                "属性",				//属性
                "チャージ",			//チャージ
                "スロット＋",		//スロット＋
                "限界突破",			//限界突破
                "特殊",			//特殊
            };

			// This is the taller frame that fits the full 21-button grid.
			mainMenuScript.windowManager.sortWindow.transform.Find("NewSortingWindow/Frame").transform.localScale = new Vector3(760f, 500f, 1f);

            for (int i = 0; i < SortTypeNum; ++i)
            {
                GameObject go = mainMenuScript.windowManager.sortWindow.transform.Find("NewSortingWindow/Button" + (i + 1)).gameObject;
                UIButtonMessage button = go.GetComponent<UIButtonMessage>();
                button.target = mainMenuScriptObject;
                button.functionName = methods[i];
                go.transform.Find("ButtonText").GetComponent<AutoScaleLabel>().setString(texts[i]);

                // 選択中のソートはon、それ以外はoffを表示
                UISprite back = go.transform.Find("Background").GetComponent<UISprite>();
                // Disabled buttons are still highlighted when they match the stored sort.
                // Disabling only affects input and the enabled look.
                if ((int)s.sort == i)
                {
                    back.spriteName = on_format;
                }
                else
                {
                    back.spriteName = off_format;
                }

                //テキストがないのはボタン表示しない
                if (string.IsNullOrEmpty(methods[i]))
                {
                    go.SetActive(false);
                }
                else
                {
                    go.SetActive(true);
                }
            }

            // Item-layout disables by index: Memoria_Weapon turns off チャージ, スロット＋ and 特殊;
            // Memoria_Job turns off 特殊; Memoria_Premium turns off レベル, チャージ and 限界突破.
            // Memoria_JobSkill turns off everything except お気に入り, 入手, 種類, レア and 錬金経験値 (indices 0,
            // 2, 4, 5 and 6).
            switch (s.filter)
            {
                case Menu_ItemListScript.FilterType.Memoria_Weapon:
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(17);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(18);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(20);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Job:
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(20);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_Premium:
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(1);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(17);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(19);
                    break;
                case Menu_ItemListScript.FilterType.Memoria_JobSkill:
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(1);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(3);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(7);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(8);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(9);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(10);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(11);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(17);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(12);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(13);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(14);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(15);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(16);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(18);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(19);
                    mainMenuScriptObject.GetComponent<MainMenuScript>().initSortToggleDisable(20);
                    break;
            }
        }

        // The window is moved to the origin before it is shown. Setting the flag makes later
        // display calls return early until closeFilterSortWindow clears it.
        mainMenuScript.windowManager.sortWindow.transform.localPosition = Vector3.zero;
        mainMenuScript.windowManager.sortWindow.SetActive(true);
		isMenuWindowDisplay = true;
    }

    /// <summary>
    /// Closes the window with the same confirm sound used by the sort buttons and leaves the sort
    /// setting unchanged.
    /// </summary>
    private void defaultCloseFilterSortWindow()
    {
        SoundDrv.PlaySe( "se1001" );
        closeFilterSortWindow();
    }

    /// <summary>
    /// This is the counterpart that lets dispFilterSortWindow and the detail windows open again,
    /// because it clears the shared display flag.
    /// </summary>
    public static void closeFilterSortWindow()
    {
        mainMenuScript.windowManager.sortWindow.SetActive(false);
		isMenuWindowDisplay = false;
    }

    /// <summary>
    /// Each handler passes its button number minus one, so pushSortToggle1 selects SortType 0.
    /// These names are referenced only as strings in dispFilterSortWindow.
    /// </summary>
    private void pushSortToggle1() { sortChangeFunc(0); }
    private void pushSortToggle2() { sortChangeFunc(1); }
    private void pushSortToggle3() { sortChangeFunc(2); }
    private void pushSortToggle4() { sortChangeFunc(3); }
    private void pushSortToggle5() { sortChangeFunc(4); }
    private void pushSortToggle6() { sortChangeFunc(5); }
    private void pushSortToggle7() { sortChangeFunc(6); }
    private void pushSortToggle8() { sortChangeFunc(7); }
    private void pushSortToggle9() { sortChangeFunc(8); }
    private void pushSortToggle10() { sortChangeFunc(9); }
    private void pushSortToggle11() { sortChangeFunc(10); }
    private void pushSortToggle12() { sortChangeFunc(11); }
    private void pushSortToggle13() { sortChangeFunc(12); }
    private void pushSortToggle14() { sortChangeFunc(13); }
    private void pushSortToggle15() { sortChangeFunc(14); }
    private void pushSortToggle16() { sortChangeFunc(15); }
    private void pushSortToggle17() { sortChangeFunc(16); }
    private void pushSortToggle18() { sortChangeFunc(17); }
    private void pushSortToggle19() { sortChangeFunc(18); }
    private void pushSortToggle20() { sortChangeFunc(19); }
    private void pushSortToggle21() { sortChangeFunc(20); }

    /// <summary>
    /// Applies the sort picked in the window to the current catalog's entry in FilterSortSetting.
    /// Picking a new sort stores it, resets is_reverse to false, persists the setting through
    /// MenuCommon.SaveSort, closes the window, and saves the scroll position as 0 under "catalog"
    /// plus the category number. For example, category value 5 uses the key "catalog5". The list is
    /// then rebuilt. Picking the sort that is already active only plays the sound and closes, so
    /// the reverse flag and the scroll position are kept.
    /// </summary>
    private void sortChangeFunc(int index)
    {
        if (MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.CatalogCategory].sort != (Menu_ItemListScript.SortType)index)
        {
            SoundDrv.PlaySe("se1001");
            MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.CatalogCategory].sort = (Menu_ItemListScript.SortType)index;
            MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.CatalogCategory].is_reverse = false;
            MenuCommon.SaveSort();
            closeFilterSortWindow();
            // The scroll position is saved as 0 before updateListData so that the re-sorted list
            // opens at its top rather than at the old offset.
            Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().dragSetting.saveScroll("catalog" +(int)Menu_ItemListScript.CatalogCategory,0f);
            Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().updateListData();
        }
        else
        {
            SoundDrv.PlaySe("se1001");
            closeFilterSortWindow();
        }
    }

    /// <summary>
    /// Returns true for the same character-catalog categories that dispFilterSortWindow treats as
    /// character layouts, and false for item categories and for any category not listed.
    /// </summary>
    private bool isMemoriaCheck()
    {
        // 現在のカタログが、キャラクター確認カタログか否か
        bool isCharacterCatalog = false;
        switch (Menu_ItemListScript.CatalogCategory)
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
                isCharacterCatalog = true;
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
                isCharacterCatalog = false;
                break;
        }

        return isCharacterCatalog;
    }

    /// <summary>
    /// Turns input back on for every sort button. It changes neither visibility nor highlight;
    /// those are set by the layout loop.
    /// </summary>
    private void initSortToggleEnable() {
        for (int i = 0; i < SortTypeNum; ++i) {
            GameObject go = mainMenuScript.windowManager.sortWindow.transform.Find( "NewSortingWindow/Button" + ( i + 1 ) ).gameObject;
            go.GetComponent<UIButtonMessage>().enabled = true;
            go.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
        }
    }

    /// <summary>
    /// Index is zero-based, matching the sort arrays, and values outside 0 to SortTypeNum-1 are
    /// ignored. The button stays visible, but with its UIButtonMessage disabled a tap no longer
    /// reaches the pushSortToggle handler.
    /// </summary>
    private void initSortToggleDisable(int index) {
        if (index < 0 || MainMenuScript.SortTypeNum <= index) {
            return;
        }
        GameObject go = mainMenuScript.windowManager.sortWindow.transform.Find( "NewSortingWindow/Button" + ( index + 1 ) ).gameObject;
        go.GetComponent<UIButtonMessage>().enabled = false;
        go.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
    }
    #endregion

    #region カテゴリ選択系
    /// <summary>
    /// Builds the weapon-kind filter strip. The kind list starts with -1, which stands for ALL,
    /// followed by each kind from 0 to 98 in ascending order that at least one UnitWeaponData entry
    /// uses. For example, master kinds {2, 5} give [-1, 2, 5]. Each kind scans the whole weapon
    /// table until its first match.
    /// </summary>
    public static void setWeaponFilter()
    {
        List<int> kindList = new List<int>();
        kindList.Add(-1);
        int weaponKindMin = 0;
        bool filterOn = true;
        for (int i = weaponKindMin; i <= 99; ++i)
        {
            // -1 is already the first entry, so the Contains check keeps ALL from appearing twice.
            if (i == 99)
            {
                if (!kindList.Contains(-1))
                {
                    kindList.Add(-1);
                }
            }
            else
            {
                bool haveWeapon = false;
                foreach (KeyValuePair<int, m_unit_weapon> data in MasterData.UnitWeaponData)
                {
                    if (data.Value.Kind == i)
                    {
                        haveWeapon = true;
                        break;
                    }
                }
                if (haveWeapon)
                {
                    kindList.Add(i);
                }
            }
        }
        if (!filterOn)
        {
            for (int i = 0; i < weaponKindMin; ++i)
            {
                bool haveWeapon = false;
                foreach (KeyValuePair<int, m_unit_weapon> data in MasterData.UnitWeaponData)
                {
                    if (data.Value.Kind == i)
                    {
                        haveWeapon = true;
                        break;
                    }
                }
                if (haveWeapon)
                {
                    kindList.Add(i);
                }
            }
        }

        // The template is cloned once per kind, and each clone is parented under ArmsIconList. The
        // template itself is left in place.
        GameObject template = weaponFilterObject.transform.Find("ArmSelect/ArmsIconTemplate").gameObject;
        GameObject iconList = weaponFilterObject.transform.Find("ArmSelect/ArmsIconList").gameObject;
        GameObject beforeWeaponFilter = null;
        GameObject firstWeaponFilter = null;

        int listCount = kindList.Count;
        for (int i = 0; i < listCount; ++i)
        {
            int category = kindList[i];
            int spri = category;
            string sprite;
            Color color = Color.white;

            // ALL uses the Menu_ArmsIcon_99 sprite with an orange tint. Other kinds are formatted
            // to two digits, so kind 5 becomes "Menu_ArmsIcon_05".
            if (spri == -1)
            {
                sprite = "Menu_ArmsIcon_99";
                color = new Color(1f, 0.35f, 0f);
            }
            else
            {
                sprite = "Menu_ArmsIcon_" + spri.ToString("00");
            }

            #region template生成
            GameObject templateNew = (GameObject)GameObject.Instantiate(template);
            templateNew.transform.parent = iconList.transform;
            templateNew.name = "CategoryIcon" + i;
            // Icons are spaced evenly left to right by FilterSortWeaponInterval, so ALL at index 0
            // sits at x = 0.
            templateNew.transform.localPosition = new Vector3(FilterSortWeaponInterval * i, 0, 0);
            templateNew.transform.localScale = template.transform.localScale;
            templateNew.GetComponent<UISprite>().spriteName = sprite;
            templateNew.GetComponent<UISprite>().color = color;
            templateNew.SetActive(true);

            // Each new icon links back to the previous one and the previous one links forward to
            // it, building a doubly linked chain in list order.
            if (beforeWeaponFilter != null)
            {
                templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>().BeforeChain = beforeWeaponFilter.GetComponent<FilterSortWeaponCategoryDaisyChain>();
                beforeWeaponFilter.GetComponent<FilterSortWeaponCategoryDaisyChain>().NextChain = templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>();
            }
            // The first icon becomes the static StartChain, and the ArmSelect panel is recorded as
            // the static drag panel. Both are overwritten every time this method runs.
            if (firstWeaponFilter == null) //最初はfirst
            {
                firstWeaponFilter = templateNew;
                FilterSortWeaponCategoryDaisyChain.StartChain = templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>();
                FilterSortWeaponCategoryDaisyChain.DraggablePanelObject = weaponFilterObject.transform.Find("ArmSelect").gameObject;
            }
            // The last icon is joined to the first in both directions, so the chain is a ring.
            // With only ALL in the list, that single icon links to itself.
            if (i == listCount - 1)
            {
                firstWeaponFilter.GetComponent<FilterSortWeaponCategoryDaisyChain>().BeforeChain = templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>();
                templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>().NextChain = firstWeaponFilter.GetComponent<FilterSortWeaponCategoryDaisyChain>();
            }

            beforeWeaponFilter = templateNew;
            templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>().WeaponCategory = category;
            templateNew.GetComponent<FilterSortWeaponCategoryDaisyChain>().FilterCategory = FilterSortWeaponCategoryDaisyChain.Category.Weapon;

            // Scrolls the drag panel so the ALL icon is at the panel's origin. The panel x is set
            // to minus the icon's x and the clip centre x to the icon's x, while y and the clip
            // size are kept. Since ALL is at x = 0, both end up at 0.
            if (category == -1)
            {
                GameObject dragObj = FilterSortWeaponCategoryDaisyChain.DraggablePanelObject;
                UIPanel dragpanel = dragObj.GetComponent<UIPanel>();
                Vector3 originPosition = dragObj.transform.localPosition;
                Vector4 originClipRange = dragpanel.clipRange;
                dragObj.transform.localPosition = new Vector3(-templateNew.transform.localPosition.x, originPosition.y, originPosition.z);
                dragpanel.clipRange = new Vector4(templateNew.transform.localPosition.x, originClipRange.y, originClipRange.z, originClipRange.w);
            }
            else
            {
                templateNew.GetComponent<UISprite>().color = Color.white;
            }
            #endregion
        }
    }

    /// <summary>
    /// Builds the job-skill filter strip the same way as the weapon strip. The list starts with -1
    /// (ALL), then takes ids 0 to 198 that have a SkillLv 1 entry in UnitJobSkillData and are not
    /// the ChangeSkillId of any UnitJobSkillChangeData entry. For example, change target 7 and
    /// level-1 skills 3, 7 and 12 give [-1, 3, 12].
    /// </summary>
    public static void setJobSkillFilter()
    {
        List<int> jobSkillIdList = new List<int>();
        jobSkillIdList.Add(-1);
        int jobSkillIdMin = 0;
        bool filterOn = true;
        #region 変容スキルを使用するバディは表示させないように
        // The change targets are collected once, without duplicates, so the id loop below can skip
        // them with a simple lookup.
        List<int> changeSkillIdList = new List<int>();
        foreach (KeyValuePair<int, m_unit_job_skill_change> data in MasterData.UnitJobSkillChangeData)
        {
            if (!changeSkillIdList.Contains(data.Value.ChangeSkillId))
            {
                changeSkillIdList.Add(data.Value.ChangeSkillId);
            }
        }
        #endregion
        for (int i = jobSkillIdMin; i <= 199; ++i)
        {
            if (i == 199)
            {
                if (!jobSkillIdList.Contains(-1))
                {
                    jobSkillIdList.Add(-1);
                }
            }
            else
            {
                // Skipped ids are left out entirely, even when a level-1 skill exists for them.
                if (changeSkillIdList.Contains(i))
                {
                    continue;
                }
                bool haveJobSkill = false;
                foreach (KeyValuePair<int, m_unit_job_skill> data in MasterData.UnitJobSkillData)
                {
                    if (data.Value.Id == i && data.Value.SkillLv == 1)
                    {
                        haveJobSkill = true;
                        break;
                    }
                }
                if (haveJobSkill)
                {
                    jobSkillIdList.Add(i);
                }
            }
        }
        if (!filterOn)
        {
            for (int i = 0; i <jobSkillIdMin; ++i)
            {
                bool haveJobSkill = false;
                foreach (KeyValuePair<int, m_unit_job_skill> data in MasterData.UnitJobSkillData)
                {
                    if (data.Value.Id == i && data.Value.SkillLv == 1)
                    {
                        haveJobSkill = true;
                        break;
                    }
                }
                if (haveJobSkill)
                {
                    jobSkillIdList.Add(i);
                }
            }
        }

        GameObject template = jobSkillFilterObject.transform.Find("JobSkillSelect/JobSkillTemplate").gameObject;
        GameObject iconList = jobSkillFilterObject.transform.Find("JobSkillSelect/JobSkillList").gameObject;
        GameObject beforeJobFilter = null;
        GameObject firstJobFilter = null;

        int listCount = jobSkillIdList.Count;
        for (int i = 0; i < listCount; ++i)
        {
            int jobSkillId = jobSkillIdList[i];
            string jobSkillName;
            Color color = Color.white;

            if (jobSkillId == -1)
            {
                jobSkillName = "ALL";
                color = new Color(1f, 0.35f, 0f);
            }
            else
            {
                // Inclusion above matched the entries' Id and SkillLv fields, but the name is read
                // here by the key jobSkillId. So the entry stored under that key supplies the
                // label.
                jobSkillName = MasterData.UnitJobSkillData[jobSkillId].Name;
            }

            #region template生成
            GameObject templateNew = (GameObject)GameObject.Instantiate(template);
            templateNew.transform.parent = iconList.transform;
            templateNew.name = "CategoryIcon" + i;
            // Labels are spaced by FilterSortJobSkillInterval, with ALL at x = 0.
            templateNew.transform.localPosition = new Vector3(FilterSortJobSkillInterval * i, 0, 0);
            templateNew.transform.localScale = template.transform.localScale;
            // These icons are text labels rather than sprites: ALL shows "ALL" in orange, and the
            // others show the skill name in white.
            templateNew.GetComponent<AutoScaleLabel>().setString( jobSkillName );
            templateNew.GetComponent<UILabel>().color = color;
            templateNew.SetActive(true);

            if (beforeJobFilter != null)
            {
                templateNew.GetComponent<JobSkillFilterDaisyChain>().BeforeChain = beforeJobFilter.GetComponent<JobSkillFilterDaisyChain>();
                beforeJobFilter.GetComponent<JobSkillFilterDaisyChain>().NextChain = templateNew.GetComponent<JobSkillFilterDaisyChain>();
            }
            // The first label becomes the static StartChain for JobSkillFilterDaisyChain, and
            // JobSkillSelect is recorded as its drag panel.
            if (firstJobFilter == null) //最初はfirst
            {
                firstJobFilter = templateNew;
                JobSkillFilterDaisyChain.StartChain = templateNew.GetComponent<JobSkillFilterDaisyChain>();
                JobSkillFilterDaisyChain.DraggablePanelObject = jobSkillFilterObject.transform.Find("JobSkillSelect").gameObject;
            }
            // Closing the ring links the last label back to the first, exactly as in the weapon
            // strip.
            if (i == listCount - 1)
            {
                firstJobFilter.GetComponent<JobSkillFilterDaisyChain>().BeforeChain = templateNew.GetComponent<JobSkillFilterDaisyChain>();
                templateNew.GetComponent<JobSkillFilterDaisyChain>().NextChain = firstJobFilter.GetComponent<JobSkillFilterDaisyChain>();
            }

            beforeJobFilter = templateNew;
            templateNew.GetComponent<JobSkillFilterDaisyChain>().JobSkillId = jobSkillId;

            // The panel is centred on the ALL label in the same way as the weapon strip, using its
            // x = 0.
            if (jobSkillId == -1)
            {
                GameObject dragObj = JobSkillFilterDaisyChain.DraggablePanelObject;
                UIPanel dragpanel = dragObj.GetComponent<UIPanel>();
                Vector3 originPosition = dragObj.transform.localPosition;
                Vector4 originClipRange = dragpanel.clipRange;
                dragObj.transform.localPosition = new Vector3(-templateNew.transform.localPosition.x, originPosition.y, originPosition.z);
                dragpanel.clipRange = new Vector4(templateNew.transform.localPosition.x, originClipRange.y, originClipRange.z, originClipRange.w);
            }
            // The collider width is divided by the label's x scale so that its scaled width stays
            // at 96 units. For example, a scale.x of 24 gives size.x 4, which scales back to 96.
            // The 1.3 height is in local units.
            BoxCollider col = templateNew.GetComponent<BoxCollider>();
            float w = 96.0f / templateNew.transform.localScale.x;
            col.size = new Vector3(w, 1.3f, 1);
            #endregion
        }

    }
    #endregion

    #region アイテム詳細
    /// <summary>
    /// Shows the detail window for a user item, rebuilding its content from ItemDetailPrefab on
    /// every call. Like the sort window, it does nothing while another menu window is open or a
    /// scene change is in progress.
    /// </summary>
    public static void dispItemDetailWindow(u_item target_item, GameObject target_obj = null, bool disp_favorite = true, bool check_owner = true, bool disp_use = true, bool disp_remove = false)
    {
        if (isMenuWindowDisplay || bodySceneChangeFlag)
        {
            return;
        }
        //古いデータは削除
        Transform oldData = mainMenuScript.windowManager.itemDetail.transform.Find("Detail");
        if (oldData != null)
        {
            // Destroy only takes effect at the end of the frame. Renaming the old object first
            // means the next Find("Detail"), for example in selectItemUse, returns the new
            // instance instead of the one about to be destroyed.
            oldData.name = "del";
            Destroy(oldData.gameObject);
        }

        //インスタンス
        GameObject detail = (GameObject)Instantiate(mainMenuScriptObject.GetComponent<MainMenuScript>().ItemDetailPrefab);
        detail.transform.parent = mainMenuScript.windowManager.itemDetail.transform;
        detail.name = "Detail";
        detail.transform.localPosition = new Vector3(0.0f, 0.0f, -1550.0f);
        // The new instance is parented under the detail window and reset to unit scale there.
        detail.transform.localScale = Vector3.one;

        // ActionButtonを表示するかどうか
        bool isDispActionButton = false;
        // The "use" button needs all four conditions: the item can be used, disp_use is true, the
        // catalog is ItemList, and the item's Uid equals the user's own id. For any other catalog
        // it stays hidden even when the item is usable.
        bool isOwnerItem = (target_item.Uid == MenuCommon.UserCore.NativeUserID);
        if( (target_item.canUse()) && (disp_use) )
        {
            switch(Menu_ItemListScript.CatalogCategory)
            {
                case MenuCommon.ItemCatalogCategory.ItemList:
                    isDispActionButton = isOwnerItem;
                    break;
            }
        }

        DetailItemData did = detail.GetComponent<DetailItemData>();
        // The use button takes priority over the remove button. When neither applies, the window
        // is shown with ButtonType.None and no handler is wired.
        if (isDispActionButton) //使うボタン
        {
            did.dispDetailData(target_item, disp_favorite, target_obj, DetailItemData.ButtonType.OK, "使う", string.Empty, !target_item.Favorite, true, false);
            // The OK button sends its message by name to the main menu object, so the handler
            // names selectItemUse and selectGearRemove must match methods on MainMenuScript.
            did.Button_OK.target = mainMenuScriptObject;
            did.Button_OK.functionName = "selectItemUse";
        }
        else if(disp_remove)
        {
            did.dispDetailData( target_item, disp_favorite, target_obj, DetailItemData.ButtonType.OK, "外す", string.Empty, true, true, false );
            did.Button_OK.target = mainMenuScriptObject;
            did.Button_OK.functionName = "selectGearRemove";
        }
        else
        {
            did.dispDetailData(target_item, disp_favorite, target_obj, DetailItemData.ButtonType.None, string.Empty, string.Empty, false, false, true);
        }

        //episodeMemoria由来の場合は所有者表示しない
        if (check_owner)
        {
            //所有者
            checkEquip(target_item);
        }
        else
        {
            // Without owner checking, the equip panel is filled with no memoria, so no owner is
            // shown.
            EquipWindow equipWindow = mainMenuScript.windowManager.itemDetail.transform.Find("Equip").GetComponent<EquipWindow>();
            equipWindow.dispEquipMemoria(null, false, false);
        }
        // The window is shown at the origin, and the shared flag blocks other windows until it is
        // cleared.
        mainMenuScript.windowManager.itemDetail.transform.localPosition = Vector3.zero;
        mainMenuScript.windowManager.itemDetail.SetActive(true);
		isMenuWindowDisplay = true;
    }

    /// <summary>
    /// Opens a preview from a master-data id rather than an owned item. plate shows the simple
    /// memoria window. weapon, ability and material build a placeholder u_item with Uid 0, and
    /// stock builds a placeholder u_stock with Num 1. Types not listed do nothing.
    /// </summary>
    public static void dispDetailWindow(Define.eItemType type, int id)
    {
        switch (type)
        {
            case Define.eItemType.plate:
                {
                    // The plate preview does not check or set isMenuWindowDisplay.
                    SoundDrv.PlaySe("se1001");
                    MainMenuScriptObject.GetComponent<MainMenuScript>().simpleMemoriaDetailWindow.dispDetailData(MasterData.UnitCharacterData[id]);
                }
                break;
            case Define.eItemType.weapon:
            case Define.eItemType.ability:
            case Define.eItemType.material:
                {
                    // The sound plays before dispItemDetailWindow runs, so it is heard even when
                    // that call returns early because another window is open.
                    SoundDrv.PlaySe("se1001");
                    u_item dummy = new u_item();
                    dummy.Id = "-999";
                    dummy.Uid = 0;
                    dummy.Iid = id;
                    dummy.Exp = 0;
                    dummy.Lv = 1;
                    // Only the weapon placeholder copies stats from UnitWeaponData. Ability and
                    // material placeholders get only their Kind value, with their stats left at
                    // defaults.
                    if (type == Define.eItemType.weapon)
                    {
                        dummy.Kind = 0;
                        m_unit_weapon weapon = MasterData.UnitWeaponData[id];
                        dummy.Kind = 0;
                        dummy.Hp = weapon.Hp;
                        dummy.Str = weapon.Str;
                        dummy.Int = weapon.Int;
                        dummy.Agi = weapon.Agi;
                        dummy.Luk = weapon.Luk;
                        dummy.Def = weapon.Def;
                        dummy.Mdef = weapon.Mdef;
                    }
                    else if (type == Define.eItemType.ability)
                    {
                        dummy.Kind = 2;
                    }
                    else if (type == Define.eItemType.material)
                    {
                        dummy.Kind = 3;
                    }
                    // This passes no favourite display, no owner check, no use button and no
                    // remove button, so the window opens with ButtonType.None and an empty equip
                    // panel.
                    dispItemDetailWindow(dummy, null, false, false, false, false);
                }
                break;
            case Define.eItemType.stock:
                {
                    SoundDrv.PlaySe("se1001");
                    u_stock dummy = new u_stock();
                    dummy.Id = "-999";
					dummy.Iid = id;
                    dummy.Num = 1;
                    // The stock placeholder goes to the u_stock overload, which has no action
                    // buttons.
                    dispItemDetailWindow(dummy);
                    break;
                }
        }
    }

    /// <summary>
    /// Stock-item version of the detail window. It uses the same guard, the same replace-old-Detail
    /// steps and the same show steps, but has no action buttons and always shows an empty equip
    /// panel.
    /// </summary>
    public static void dispItemDetailWindow(u_stock target_item)
    {
		if (isMenuWindowDisplay || bodySceneChangeFlag)
        {
            return;
        }
        //古いデータは削除
        Transform oldData = mainMenuScript.windowManager.itemDetail.transform.Find("Detail");
        if (oldData != null)
        {
            oldData.name = "del";
            Destroy(oldData.gameObject);
        }

        //インスタンス
        GameObject detail = (GameObject)Instantiate(mainMenuScriptObject.GetComponent<MainMenuScript>().ItemDetailPrefab);
        detail.transform.parent = mainMenuScript.windowManager.itemDetail.transform;
        detail.name = "Detail";
        detail.transform.localPosition = new Vector3(0.0f, 0.0f, -1550.0f);
        detail.transform.localScale = Vector3.one;
        detail.GetComponent<DetailItemData>().dispDetailData(target_item);

        //所有者
        EquipWindow equipWindow = mainMenuScript.windowManager.itemDetail.transform.Find("Equip").GetComponent<EquipWindow>();
        equipWindow.dispEquipMemoria(null, false, false);

        mainMenuScript.windowManager.itemDetail.transform.localPosition = Vector3.zero;
        mainMenuScript.windowManager.itemDetail.SetActive(true);
		isMenuWindowDisplay = true;
    }

    /// <summary>
    /// Runs from the detail window's use button. It reads the item from the current "Detail"
    /// instance and hands it to the item-use window before the detail window is closed, so the item
    /// is read while that instance still exists.
    /// </summary>
    private void selectItemUse()
    {
		SoundDrv.PlaySe("se1001");
        DetailItemData did = mainMenuScript.windowManager.itemDetail.transform.Find("Detail").GetComponent<DetailItemData>();
        ItemUseWindowObject.dispWindow(did.ItemData);
        closeItemDetailWindow();
    }
    #endregion

}
