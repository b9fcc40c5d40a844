public partial class MainMenuScript : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Forwards the text to the ScrollActivity component on the shared scrollActivityObject, so
    /// that object must exist before this is called.
    /// </summary>
    public static void updateMaterialWindow(string text) {
        scrollActivityObject.GetComponent<ScrollActivity>().updateActivityText(text);
    }
    private static readonly UnityEngine.Vector3 CharacterBasePosition = new UnityEngine.Vector3(-11f, 370f, -50f);
    private static readonly UnityEngine.Vector3 CharacterSetInterval = new UnityEngine.Vector3(90f, 0f, 0f);
    public static readonly float BodyMenuTransAnimDuration = 0.15f;
    public static readonly float FilterSortWeaponInterval = 64f;
    public static readonly float FilterSortWeaponRightBorder = 400f;
    public static readonly float FilterSortWeaponLeftBorder = -400f;
    public static readonly int SortTypeNum = 21;
    public static readonly float FilterSortJobSkillInterval = 96f;
    private static readonly UnityEngine.Vector3 UserNameBasePosition = new UnityEngine.Vector3(-35f, 460f, -23f);
    /// <summary>
    /// The scene object for the body menu that is currently shown.
    /// </summary>
    private static UnityEngine.GameObject activeBodySceneObject = null;
    private static bool bodySceneChangeFlag = false;
    private static UnityEngine.AsyncOperation bodyMenuAsyncOperation = null;
    private static bool asyncChangeAnimationFinishChecker = true;
    private static UnityEngine.AsyncOperation onMenuDeployAsyncOperation = null;
    private static bool isMenuWindowDisplay = false;
    private static bool isMysticWindowDisplay = false;
    private static bool isLeaderSettingDisplay = false;
    private static bool isMailWindowDisplay = false;
    private static bool isFooterMaskDisplay = false;
    /// <summary>
    /// Each entry is a ReturnData value, held last-in first-out.
    /// </summary>
    private static System.Collections.Generic.Stack<ReturnData> backStateManager = new System.Collections.Generic.Stack<ReturnData>();
    public static bool isQuestBonus = false;
    private static bool frameReading = false;
    private static bool isBgLoading = false;
    /// <summary>
    /// Id of the quest background last requested by dispQuestBG; -1 means none, so the next
    /// dispQuestBG call always loads.
    /// </summary>
    private static int bgLoadId = -1;

    /// <summary>
    /// Destroys the web view component, then acts on the one-shot flags that setActiveWebView
    /// stored. Each flag is cleared before its action runs, so a later close does not repeat the
    /// registration check or the news popup wait.
    /// </summary>
    public static void closeWebView() {
        if (webViewObject != null) {
            UnityEngine.Object.Destroy(webViewObject);
            webViewObject = null;
        }
        MainMenuScript script = mainMenuScriptObject.GetComponent<MainMenuScript>();
        if (script.CheckDeer) {
            script.CheckDeer = false;
            // The check runs on its own new GameObject, separate from the menu.
            UnityEngine.GameObject apiObject = new UnityEngine.GameObject("info_checkregbridge_apiobj");
            Info_checkregbridge checker = apiObject.AddComponent<Info_checkregbridge>();
            checker.startCheck();
        }
        if (script.CheckNewsPopup) {
            script.CheckNewsPopup = false;
            Menu_OthersScript.isWaitingNewsPopup = true;
        }
    }

    /// <summary>
    /// Masks menu input and shows a close button before opening the page, so the menu behind cannot
    /// be tapped while the web view is up; neither close flag is set.
    /// </summary>
    private void dispPremiumSkillInfo() {
        SoundDrv.PlaySe("se1001");
        dispMenuInputMask();
        dispWebViewCloseButton();
        setActiveWebView(true, DefineURL.PremiumSkillInformation, false, false);
    }

    private void pushCollectAll() {
        SoundDrv.PlaySe("se1001");
        UnityEngine.GameObject apiObject = new UnityEngine.GameObject("pictlogica_collectall_apiobj");
        Pictlogica_collectall collectAll = apiObject.AddComponent<Pictlogica_collectall>();
        collectAll.startGet();
    }

    private void pushGuestReloadButton() {
        // guestReloadCount works as a cooldown: the button does nothing until it is zero or below,
        // and setting it to 300 starts the wait again.
        if (guestReloadCount <= 0) {
            guestReloadCount = 300;
            SoundDrv.PlaySe("se1001");
            Menu_GuestSelectScript guestSelect = Menu_GuestSelectScript.MenuGuestSelectScriptObject.GetComponent<Menu_GuestSelectScript>();
            guestSelect.ReloadInit();
            // After ReloadInit the guest list is redrawn with the first-time layout or the normal
            // one, depending on IsFirst.
            if (guestSelect.IsFirst) {
                guestSelect.dispGuestSelectFirst();
            } else {
                guestSelect.dispGuestSelect();
            }
        }
    }

    private void initSearchText() {
        // Clears the field and then runs the normal validation path, so the item list also gets an
        // empty search filter.
        searchTextObject.transform.Find("Window").GetComponent<UIInput>().text = string.Empty;
        updateSearchText();
    }

    private void updateSearchText() {
        UIInput input = searchTextObject.transform.Find("Window").GetComponent<UIInput>();
        bool valid = true;
        // Text is rejected if it holds surrogate or combining characters, or characters the
        // input's font cannot draw. Rejected text is cleared and a dialog is shown.
        if (Utility.CheckSurrogateOrCombiningCharacter(input.text)) {
            valid = false;
        } else if (!Utility.isIncludeFont(input)) {
            valid = false;
        }
        if (!valid) {
            input.text = string.Empty;
            dispMenuWindow(MenuCommon.WindowType.OK, "使用できない文字列が\n含まれています", UnityEngine.Vector2.zero, null, null, "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
        }
        // The item list always receives input.text, so after a rejection its filter is the empty
        // string.
        Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSearchText(input.text);
    }

    public void supportChangeSetting(bool support_mode) {
        changeNormalSupportButton.transform.Find("button").GetComponent<UISprite>().spriteName = support_mode ? "Menu_SupportChangeBtn_1" : "Menu_SupportChangeBtn_0";
    }

    /// <summary>
    /// The CheckDeer and CheckNewsPopup flags are overwritten on every call, even when hiding, and
    /// only closeWebView reads them. The first activation creates the WebViewObject on the window
    /// manager's webView. Later calls reuse it and only load the URL and set visibility. Hiding
    /// while no web view exists does nothing. Hiding with the default URL loads about:blank, which
    /// blanks the page before it is hidden.
    /// </summary>
    public static void setActiveWebView(bool active, string url = "about:blank", bool check_deer = false, bool check_news_popup = false) {
        MainMenuScript script = mainMenuScriptObject.GetComponent<MainMenuScript>();
        script.CheckDeer = check_deer;
        script.CheckNewsPopup = check_news_popup;
        if (active) {
            if (webViewObject == null) {
                webViewObject = mainMenuScript.windowManager.webView.AddComponent<WebViewObject>();
                // Messages from the page are treated as links. Any link that lacks the fixed host
                // substring is opened in the system browser, and links that contain it are ignored
                // here.
                webViewObject.Init(new System.Action<string>((string msg) => {
                    string link = msg.ToString();
                    if (link.IndexOf("portal.example") < 0) {
                        UnityEngine.Application.OpenURL(link);
                    }
                }), false);
                webViewObject.LoadURL(url);
                webViewObject.SetVisibility(true);
                switch (UnityEngine.Application.platform) {
                case UnityEngine.RuntimePlatform.OSXEditor:
                case UnityEngine.RuntimePlatform.OSXPlayer:
                case UnityEngine.RuntimePlatform.IPhonePlayer:
                case UnityEngine.RuntimePlatform.Android:
                    // After each page load this script defines window.Unity.call, which sends a
                    // message by briefly adding an iframe whose src uses the unity: scheme. It is
                    // injected only on the platforms listed.
                    webViewObject.EvaluateJS("window.addEventListener('load', function() {\twindow.Unity = {\t\tcall:function(msg) {\t\t\tvar iframe = document.createElement('IFRAME');\t\t\tiframe.setAttribute('src', 'unity:' + msg);\t\t\tdocument.documentElement.appendChild(iframe);\t\t\tiframe.parentNode.removeChild(iframe);\t\t\tiframe = null;\t\t}\t}}, false);");
                    break;
                }
                // The bottom margin keeps the page from covering the footer area.
                webViewObject.SetMargins(0, 0, 0, MenuCommon.webViewMargin_Bottom);
                return;
            }
            webViewObject.LoadURL(url);
            webViewObject.SetVisibility(active);
        } else if (webViewObject != null) {
            webViewObject.LoadURL(url);
            webViewObject.SetVisibility(active);
        }
    }

    private void changeNameTitleShortcut() {
        SoundDrv.PlaySe("se1001");
        changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setNameChange", null, false, true, false, false);
    }

    /// <summary>
    /// Every footer tap first clears the party mode flags, the quest bonus and the tutorial cursor,
    /// and starts fading out the quest background. The body menu for the tapped type is then opened
    /// with that menu's init method name. Only Plate, Quest and Party hide a per-button tutorial
    /// cursor and set a ratio check flag. Any other type logs an error and leaves the menu
    /// unchanged, although the reset has already happened.
    /// </summary>
    public static void footerProc(MenuCommon.MenuType type) {
        Menu_PartyScript.IsExabattlia = false;
        Menu_PartyScript.IsEndless = false;
        Menu_PartyScript.IsChocoboDungeon = false;
        Menu_PartyScript.UseFixParty = false;
        Menu_PartyScript.IsYakata = false;
        Quest_clear.isYakata = false;
        SoundDrv.PlaySe("se1001");
        TutorialCommon.SetCursorActive(false);
        isQuestBonus = false;
        hideQuestBG();
        switch (type) {
        case MenuCommon.MenuType.Plate:
            FooterObject.transform.Find("FooterButton0/TutorialSelectCursor").gameObject.SetActive(false);
            MenuCommon.staminaRatioCheckFlag = true;
            changeBodyMenu("Menu_Plate", Menu_PlateScript.MenuPlateScriptObject, "setPlateMenu", null, true, true, false, false);
            break;
        case MenuCommon.MenuType.Quest:
            FooterObject.transform.Find("FooterButton1/TutorialSelectCursor").gameObject.SetActive(false);
            Menu_QuestScript.IsQuestSelect = false;
            MenuCommon.staminaRatioCheckFlag = true;
            changeBodyMenu("Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "genMapItem", null, true, true, false, false);
            break;
        case MenuCommon.MenuType.Party:
            FooterObject.transform.Find("FooterButton2/TutorialSelectCursor").gameObject.SetActive(false);
            MenuCommon.expRatioCheckFlag = true;
            changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPartyTopMenu", null, true, true, false, false);
            break;
        case MenuCommon.MenuType.Shop:
            changeBodyMenu("Menu_Shop", Shop_Main.GobjMyself, "ShopTopActive", null, true, true, false, false);
            break;
        case MenuCommon.MenuType.Friend:
            changeBodyMenu("Menu_Friend", Friend_Main.GobjMyself, "setTopList", null, true, true, false, false);
            break;
        case MenuCommon.MenuType.Other:
            changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setOtherTopMenu", null, true, true, false, false);
            break;
        default:
            Utility.LogError("ありえない..[" + System.Reflection.MethodBase.GetCurrentMethod().Name + "]");
            return;
        }
    }

    private System.Collections.IEnumerator waitCharacterLoad() {
        // Polls once per frame; any non-null yield value, here 1, waits one frame.
        while (CharacterLoader.IsLoading()) {
            yield return 1;
        }
        closeMenuInputMask();
        // Reads the type from TempMenuType because a coroutine started by name receives no
        // argument.
        footerProc(TempMenuType);
    }

    /// <summary>
    /// Only one pending type is held. A second call before loading ends overwrites TempMenuType,
    /// and each running coroutine then opens the newer type.
    /// </summary>
    public static void startWaitCharacterLoad(MenuCommon.MenuType type) {
        TempMenuType = type;
        mainMenuScriptObject.GetComponent<MainMenuScript>().StartCoroutine("waitCharacterLoad");
    }

    public static void setCollectAllButtonEnable(bool enable) {
        // Both the look and the collider are switched, so a disabled button also ignores taps.
        pictCollectAllButtonObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(enable);
        pictCollectAllButtonObject.GetComponent<UnityEngine.Collider>().enabled = enable;
    }

    public static void dispQuestBG(int bg_no) {
        // Repeated requests for the same background are skipped. For example, dispQuestBG(3) twice
        // loads only once, but after hideQuestBG resets the id to -1, a later dispQuestBG(3) loads
        // again.
        if (bgLoadId == bg_no) {
            return;
        }
        mainMenuScript.menuBGClip.gameObject.SetActive(true);
        mainMenuScript.menuBGClip.Setting();
        bgLoadId = bg_no;
        QuestBgLoader.BgLoad(bgLoadId);
        isBgLoading = true;
    }

    /// <summary>
    /// Fade-in end handler: pins the panel fully opaque and clears the fade-in flag.
    /// </summary>
    private void finishDispQuestBG() {
        menuBGClipPanel.alpha = 1f;
        IsQuestBGFadeIn = false;
    }

    public static void hideQuestBG() {
        bgLoadId = -1;
        // Fades only when the panel is visible above 0.002 and no fade-out is running. It snaps to
        // 1 and tweens to 0.002 over 0.5 s, then calls finishHideQuestBG by name on
        // mainMenuScriptObject. Ending at the threshold value means a second hide does not start
        // another fade.
        if (mainMenuScript.menuBGClipPanel.alpha > 0.002f && !IsQuestBGFadeOut) {
            IsQuestBGFadeOut = true;
            mainMenuScript.menuBGClipPanel.alpha = 1f;
            TweenAlpha tween = TweenAlpha.Begin(mainMenuScript.menuBGClipPanel.gameObject, 0.5f, 0.002f);
            tween.eventReceiver = mainMenuScriptObject;
            tween.callWhenFinished = "finishHideQuestBG";
        }
    }

    private void finishHideQuestBG() {
        IsQuestBGFadeOut = false;
    }

    public static void setQuestText(string text) {
        questTextObject.transform.Find("QuestText").GetComponent<UILabel>().text = text;
    }

    public static void updateEquipView(UnityEngine.GameObject obj) {
        UnityEngine.Transform equipParent = equipViewObject.transform.Find("EquipParent");
        int childCount = equipParent.childCount;
        // Children are removed from the last index down. Destroy takes effect only at the end of
        // the frame, so the list of children does not change during the loop.
        for (int i = childCount - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy(equipParent.GetChild(i).gameObject);
        }
        if (obj != null) {
            obj.SetActive(true);
            obj.layer = equipParent.gameObject.layer;
            obj.transform.parent = equipParent;
            obj.transform.localPosition = UnityEngine.Vector3.zero;
            obj.transform.localScale = UnityEngine.Vector3.one;
            // A long tap is disabled, and a plain tap is sent to selectEquipViewItem on the main
            // menu object instead.
            obj.transform.GetComponent<LongtapButton>().enabled = false;
            UIButtonMessage buttonMessage = obj.transform.GetComponent<UIButtonMessage>();
            buttonMessage.target = mainMenuScriptObject;
            buttonMessage.functionName = "selectEquipViewItem";
            UILabel textLabel = equipViewObject.transform.Find("Text").GetComponent<UILabel>();
            textLabel.gameObject.SetActive(true);
            UISprite characterSprite = equipViewObject.transform.Find("Character").GetComponent<UISprite>();
            characterSprite.atlas = AssetLoader.GetCharaAtlas();
            // Builds the sprite name from the selected character's gid as three digits, for
            // example gid 7 gives Menu_Job_007_0.
            characterSprite.spriteName = string.Format("Menu_Job_{0:D3}_0", Menu_PartyScript.SelectStatusDetail.getGid());
            characterSprite.gameObject.SetActive(true);
        } else {
            // With no object, the equip area is left empty and its label and character are hidden.
            equipViewObject.transform.Find("Text").gameObject.SetActive(false);
            equipViewObject.transform.Find("Character").gameObject.SetActive(false);
        }
    }

    private void selectEquipViewItem() {
        // Looks up the item by the listed character's Id and the selected slot, then shows its
        // detail window.
        u_item item = MenuCommon.UserItem.getItemData(Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().ListCharacterData.Id, Menu_ItemListScript.SelectSlotIndex);
        dispItemDetailWindow(item, null, false, false, false, false);
    }
}
