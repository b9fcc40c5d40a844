
public partial class Menu_ItemListScript : BodyMenuBase
{
    /// <summary>
    /// Records the chosen filter tab for the current catalog category and redraws the tab strips to
    /// match. Indices 0 through 4 redraw the two five-tab strips held in ListTabObject and
    /// ListTab2Object. Indices 5 through 7 redraw the three-tab strip listTab3Object. Any other
    /// index is still stored and saved but changes nothing on screen. The method never calls
    /// updateListData. Every path passed to Find must exist under its strip: Transform.Find returns
    /// null for a missing child, and the .gameObject access after it would then throw before
    /// SaveSort runs.
    /// </summary>
    private void setTab(int index)
    {
        // The tab index is cast straight to FilterType, so tab position n must line up with
        // FilterType value n. The slot is chosen by catalogCategory cast to int, so each category
        // keeps its own filter. Writing it before the switch stores the setting even when no case
        // matches. Example: a catalogCategory of value 2 with index 3 sets
        // FilterSortSetting[2].filter to (FilterType)3.
        MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter = (FilterType)index;
        // Every case follows one pattern within the strip it touches. ON is always shown and OFF
        // always hidden for every tab, and only LINE differs, being active solely on the selected
        // tab, so LINE is the selection marker. Cases for one group of strips never touch the
        // other group, so that group's LINE markers stay as they last were.
        switch (index)
        {
            // Index 0 is the only index that shows the ListTab_0 Button, which is the weapon
            // filter toggle whose sprite pushWeaponFilter changes.
            case 0:
                // For index 0 the LINE marker goes under ListTab_0. The matching statements below
                // repeat this for ListTab2Object so both strips show the same selection.
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                // The ListTab_0 Button is visible only while tab 0 is selected, so the weapon
                // filter toggle can be pressed from that tab alone.
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                // ListTab_3 also carries a Button, hidden here because tab 3 is not selected; only
                // case 3 shows it.
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                // The second strip mirrors the first with the same child paths and states,
                // including the ListTab_0 Button. No case here sets ListTab_3/Button in this
                // strip, so setTab never changes that button's visibility in the second strip.
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                // Tab 4 has no Button child referenced in either strip, so only its LINE, ON and
                // OFF children are set in every case.
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                break;
            // Case 1 moves LINE to ListTab_1 and hides the ListTab_0 Button in both strips. No
            // Button under ListTab_1 is referenced.
            case 1:
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                // Hiding this Button on leaving tab 0 does not close a weapon filter panel that is
                // already open. Only pushWeaponFilter adds or removes that panel.
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                break;
            // Case 2 traced: LINE becomes true only under ListTab_2 in each strip, ON stays true
            // and OFF false for all five tabs, and both the ListTab_0 and ListTab_3 Buttons are
            // hidden.
            case 2:
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                break;
            // Case 3 puts LINE on ListTab_3. In the first strip only, it shows ListTab_3/Button,
            // the job skill toggle that pushJobSkillFilter relabels. The ListTab_0 Button is
            // hidden in both strips.
            case 3:
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                break;
            // Case 4 is the last tab of the five-tab strips. It shows no Button in either strip,
            // so neither filter toggle is reachable from it.
            case 4:
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").gameObject.SetActive(false);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTabObject.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/LINE").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_3/OFF").gameObject.SetActive(false);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/LINE").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/ON").gameObject.SetActive(true);
                MainMenuScript.ListTab2Object.transform.Find("ListTab_4/OFF").gameObject.SetActive(false);
                break;
            // Indices 5 to 7 address the third strip, whose three tabs are named ListTab_0 to
            // ListTab_2, so child ListTab_n here stands for index n+5. Example: index 6 lights
            // LINE on ListTab_1. These cases leave ListTabObject and ListTab2Object untouched, and
            // no Button child of the third strip is referenced.
            case 5:
                // Unlike the two strips above, listTab3Object is reached as an instance field
                // through GetComponent<MainMenuScript>() on MainMenuScriptObject. That object must
                // carry a MainMenuScript component, or GetComponent yields null and the field
                // access throws.
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                break;
            // Index 6 moves LINE to the third strip's ListTab_1 and clears it from ListTab_0 and
            // ListTab_2.
            case 6:
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                break;
            // Index 7 moves LINE to ListTab_2, the last tab of the third strip.
            case 7:
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/LINE").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_0/OFF").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/LINE").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_1/OFF").gameObject.SetActive(false);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/LINE").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/ON").gameObject.SetActive(true);
                MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().listTab3Object.transform.Find("ListTab_2/OFF").gameObject.SetActive(false);
                break;
        }
        // Saving after the switch persists the filter written at the top, including for indices
        // with no case. If a Find in the chosen case threw, this save would be skipped although
        // the in-memory setting had already changed.
        MenuCommon.SaveSort();
    }

    /// <summary>
    /// Toggles the weapon filter panel. isDispWeaponFilter holds whether the panel is shown before
    /// the press. The branch reads that old value, sets the Button sprite in both strips, and adds
    /// or removes the panel. It then flips the flag and refreshes the list. Two presses in a row
    /// bring the sprites, panel and flag back to where they began.
    /// </summary>
    private void pushWeaponFilter()
    {
        // Both strips' ListTab_0/Button sprites are fetched so the two copies of the toggle stay
        // in step. Each of these objects must have a UISprite component, or the sprite assignments
        // below throw.
        UISprite uiSprite = MainMenuScript.ListTabObject.transform.Find("ListTab_0/Button").GetComponent<UISprite>();
        UISprite uiSprite2 = MainMenuScript.ListTab2Object.transform.Find("ListTab_0/Button").GetComponent<UISprite>();
        if (this.isDispWeaponFilter)
        {
            string spriteName;
            // The chained assignment gives both sprites the same name. "Menu_SortingBtn_0" is used
            // when the panel is being closed and "Menu_SortingBtn_1" when it is being opened, the
            // same pair that pushJobSkillFilter uses.
            uiSprite2.spriteName = (spriteName = "Menu_SortingBtn_0");
            uiSprite.spriteName = spriteName;
            // The panel is named in the first argument as MenuCommon.UI.WeaponFilter, with
            // UI2.None in the second. The job skill calls use the reverse arrangement.
            MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.None);
        }
        else
        {
            string spriteName2;
            uiSprite2.spriteName = (spriteName2 = "Menu_SortingBtn_1");
            uiSprite.spriteName = spriteName2;
            MainMenuScript.addUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.None);
        }
        // The flag flips only after addUI or removeUI, so the branch above acted on the state
        // before the press. Example: a false flag opens the panel, sets sprite _1, and leaves the
        // flag true.
        this.isDispWeaponFilter = !this.isDispWeaponFilter;
        // updateListData runs after the flip, so the flag already holds the new panel state when
        // the list is rebuilt.
        this.updateListData();
    }

    /// <summary>
    /// Toggles the job skill filter panel in the same way as pushWeaponFilter, but only on the
    /// first strip. It sets ListTab_3/Button in ListTabObject and leaves ListTab2Object alone,
    /// which matches setTab showing that Button only in the first strip and only for index 3.
    /// </summary>
    private void pushJobSkillFilter()
    {
        // ListTabObject's ListTab_3/Button must have a UISprite. Transform.Find also finds
        // inactive children, so the sprite can change while setTab has the button hidden.
        UISprite uiSprite = MainMenuScript.ListTabObject.transform.Find("ListTab_3/Button").GetComponent<UISprite>();

        // isDispJobSkillFilter holds whether the job skill panel is shown before this press. A
        // true flag closes it with sprite _0, and a false flag opens it with sprite _1.
        if (this.isDispJobSkillFilter)
        {
            uiSprite.spriteName = "Menu_SortingBtn_0";
            // Here the panel goes in the second, UI2 slot as JobSkillFilter, with UI.None in the
            // first, the opposite of the weapon filter calls.
            MainMenuScript.removeUI(MenuCommon.UI.None, MenuCommon.UI2.JobSkillFilter);
        }
        else
        {
            uiSprite.spriteName = "Menu_SortingBtn_1";
            MainMenuScript.addUI(MenuCommon.UI.None, MenuCommon.UI2.JobSkillFilter);
        }
        // As in pushWeaponFilter, the flag flips after the panel change and before the list
        // refresh, so the branch above used the old state.
        this.isDispJobSkillFilter = !this.isDispJobSkillFilter;
        // updateListData runs last, with isDispJobSkillFilter already holding the state that was
        // just applied.
        this.updateListData();
    }
}
