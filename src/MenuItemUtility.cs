/*
 * Routes a press on a menu entry to its next step. That step may open another body screen, show a
 * confirm or detail window, open a web view or external URL, or start a request component on a new
 * GameObject. An entry carries a menu type and an integer id, and selectMenuItem forwards them to
 * the static itemPushFunc. itemPushFunc records both in MenuCommon, then switches on the type and,
 * inside it, on the id or on the current item-list category. Choices pass to later presses and to
 * the opened screens through static fields of the menu scripts, and many branches also rewrite
 * MenuCommon.nowMenuType so the next press on the opened screen reaches the matching case here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// A component on a pressable menu entry. Its type and id fields are the only per-instance state;
/// everything itemPushFunc reads or writes is static and shared across all entries.
/// </summary>
public class MenuItemUtility : MonoBehaviour
{
    /// <summary>
    /// Selects the outer case of itemPushFunc, so an entry whose type does not match its screen
    /// runs another screen's logic, or reaches the outer default and logs an error.
    /// </summary>
    public MenuCommon.MenuType type;
    /// <summary>
    /// Defaults to -1. Many menu types treat -1 as a sentinel (execute, start, remove or the first
    /// quest button), so an entry whose id is never set behaves as that button wherever such a
    /// sentinel exists.
    /// </summary>
    public int id = -1;

    /// <summary>
    /// Press handler for one entry. It ignores the press while a body scene change is running, logs
    /// the id and type, and hands off to itemPushFunc with push_return set to true.
    /// </summary>
    public void selectMenuItem()
    {
        // Presses during a body scene change are dropped here before any state is written. The
        // CharacterList and ItemList catalog cases check the same flag again for calls that bypass
        // this method.
        if (MainMenuScript.BodySceneChangeFlag)
        {
            return;
        }
       
        Utility.Log("push id:" + this.id + " type:" + this.type);
        // Callers other than this method can pass push_return as false. The branches below then
        // skip overwriting stored selections such as SelectQuestID or FusionTarget and reuse the
        // earlier ones, and false is passed on to changeBodyMenu where push_return is forwarded.
        itemPushFunc(this.type, this.id, this.gameObject, true);
    }

    //────────────────────────────────────
    /*! @brief		メニュー押した時の挙動
     *  @return		なし
     */
    //────────────────────────────────────
    public static void itemPushFunc(MenuCommon.MenuType menu_type, int item_id, GameObject item_object, bool push_return)
    {
        //最後に押されたメニューのタイプと、Idを格納
        MenuCommon.nowMenuType = menu_type;
        // Both values are stored before the switch runs, and the id is cast to MenuScreenList even
        // for menu types where it is a map id, slot or list key. Several cases overwrite
        // nowMenuType afterwards, so after return it can differ from menu_type.
        MenuCommon.nowItemId = (MenuCommon.MenuScreenList)item_id;

        // Most cases play the same se1001 sound before acting. YakataQuest, Shop, Friend,
        // MailList, Information and MysticRecycle play none, and some inner branches play it only
        // when the press is accepted.
        switch (menu_type)
        {
            //ここから上はプレートメニューから
            case MenuCommon.MenuType.Plate:
                SoundDrv.PlaySe("se1001");
                // The MenuScreenList values serve as button indexes in every menu that switches on
                // them. A value's name says nothing about its destination outside the plate menu;
                // for example, PlateDeposit opens party organizing under Party and other
                // information under Other.
                switch ((MenuCommon.MenuScreenList)item_id)
                {
                    case MenuCommon.MenuScreenList.PlateDeposit:
                        // The flag is raised before the new plate screen is requested, so it is
                        // already set whenever that screen starts up from this call.
                        MenuCommon.staminaRatioCheckFlag = true;
                        MainMenuScript.changeBodyMenu("Menu_NewPlate", Menu_NewPlate.NewPlateObj, "startInitNewPlate", true, false, push_return);                        
                        if (MainMenuScript.IsTutorial)
                        {
                            TutorialCommon.SetCursorActive(false);
                        }
                        break;
                    case MenuCommon.MenuScreenList.Pictologica:
                        // Passes false as the last argument whatever push_return is, unlike most
                        // other screen changes here.
                        MainMenuScript.changeBodyMenu("Menu_Pict_Check", Menu_PictScript.MenuPictScriptObject, "setPictlogicaItem", null, false, false);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        // PlateSearch is nullable. A missing value is replaced by
                        // DateTime.MinValue before the confirm message is sent, so the plate
                        // script can read it without a null check.
                        if (!MenuCommon.UserCore.PlateSearch.HasValue)
                        {
                            MenuCommon.UserCore.PlateSearch = DateTime.MinValue;
                        }

                        // GameObject.Find returns only an active object with this name, and the
                        // result is used directly. These SendMessage branches therefore require
                        // the Menu_Plate object to be active. Each confirm variant repeats the
                        // lookup and differs only in the method name sent.
                        GameObject menuPlate = GameObject.Find("Menu_Plate");
                        menuPlate.GetComponent<Menu_PlateScript>().SendMessage("confirmSerchOnSelf");
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogle:
                        GameObject menuPlate2 = GameObject.Find("Menu_Plate");
                        menuPlate2.GetComponent<Menu_PlateScript>().SendMessage("confirmCheckOnMoogle");
                        if (MainMenuScript.IsTutorial)
                        {
                            TutorialCommon.SetCursorActive(false);
                        }
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogleChain:
                        GameObject menuPlate3 = GameObject.Find("Menu_Plate");
                        menuPlate3.GetComponent<Menu_PlateScript>().SendMessage("confirmCheckOnMoogleChain");
                        break;
                    case MenuCommon.MenuScreenList.SearchSpecial:
                        break;
                    case MenuCommon.MenuScreenList.PlateLineup:
                        // All web view branches follow the same order: input mask, then close
                        // button, then setActiveWebView with a DefineURL entry. The extra braces
                        // only scope the call and change nothing.
                        MainMenuScript.dispMenuInputMask();
                        MainMenuScript.dispWebViewCloseButton();
                        {
                            MainMenuScript.setActiveWebView(true, DefineURL.PlateLineup);
                        }
                        break;
                    case MenuCommon.MenuScreenList.SearchMogSecret:
                        MainMenuScript.changeBodyMenu("Menu_Plate", Menu_PlateScript.MenuPlateScriptObject, "setMogSecretMenu", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchUseMogNut:
                        // Yes/no window whose text is a format string filled with the current
                        // MogNut count. A yes answer calls confirmSearchUseMogNut on the plate
                        // script object.
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO,
                                                      string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.SearchMogSecretWindowID.USE_MOG_POINT], MenuCommon.UserPoint.MogNut),
                                                      Vector2.zero,
                                                      Menu_PlateScript.MenuPlateScriptObject, "confirmSearchUseMogNut");
                        break;
                    case MenuCommon.MenuScreenList.SearchOnNormalChain:
                        GameObject menuPlate4 = GameObject.Find("Menu_Plate");
                        menuPlate4.GetComponent<Menu_PlateScript>().SendMessage("confirmSearchOnNormalChain");
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogleChainAll:
                        GameObject menuPlate5 = GameObject.Find("Menu_Plate");
                        menuPlate5.GetComponent<Menu_PlateScript>().SendMessage("confirmCheckOnMoogleChainAll");
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogleChainChaos:
                        GameObject menuPlate6 = GameObject.Find("Menu_Plate");
                        menuPlate6.GetComponent<Menu_PlateScript>().SendMessage("confirmCheckOnMoogleChainChaos");
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogleChainNewAll:
                        GameObject menuPlate7 = GameObject.Find("Menu_Plate");
                        menuPlate7.GetComponent<Menu_PlateScript>().SendMessage("confirmCheckOnMoogleChainNewAll");
                        break;


                    // An id with no case here logs an error tagged with the method name via
                    // reflection and returns without changing screens. MenuCommon still holds the
                    // type and id recorded above.
                    default:
                        Utility.LogError("ありえない..[" + System.Reflection.MethodBase.GetCurrentMethod().Name + "]");
                        return;
                }
                break;

            //ここから上はクエストメニューから
            case MenuCommon.MenuType.Quest:
                SoundDrv.PlaySe("se1001");
                // The negative ids are sentinel buttons checked before IsQuestSelect. A negative
                // id therefore never reaches the quest-id or map-id branches below, except -999,
                // which is handled only in the map branch.
                if (item_id == -1)
                {
                    // Only -1 resets ExaTopSkipFlag before opening the top panel; -2 opens the
                    // other panel with the flag left as it is.
                    MainMenuScript.ExaTopSkipFlag = false;
                    MainMenuScript.changeBodyMenu("Menu_ExaBattlia", Menu_ExaBattlia.GobjMyself, "TopPanelActive", null, true, true);
                }
                else if (item_id == -2)
                {
                    MainMenuScript.changeBodyMenu("Menu_ExaBattlia", Menu_ExaBattlia.GobjMyself, "TopPanelBefActive", null, true, true);
                }
                else if (item_id == -3)
                {
                    MainMenuScript.changeBodyMenu("Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "dispDailyMissionList", null, false, push_return);
                }
                else if (item_id == -4)
                {
                    Menu_Yakata.IsQuestSelect = false;
                    MainMenuScript.changeBodyMenu("Menu_Yakata", Menu_Yakata.MenuQuestScriptObject, "startCheck", null, false, push_return);
                }
                else if (item_id == -5)
                {
                    // -5 and -6 make the identical call to startEntrance.
                    MainMenuScript.changeBodyMenu("Menu_Endless", Menu_Endless.GoMyself, "startEntrance", null, true, true);
                }
                else if (item_id == -6)
                {
                    MainMenuScript.changeBodyMenu("Menu_Endless", Menu_Endless.GoMyself, "startEntrance", null, true, true);
                }
                else if (item_id == -7)
                {
                    Menu_QuestScript.IsMultiSelect = true;
                    // The map id comes from the MultiQuestInfo on the pressed object, not from
                    // item_id, so an entry with id -7 must carry that component. The new
                    // GameObject gets a Quest_getbgid that starts with the category check set to
                    // true.
                    Menu_QuestScript.SelectMapID = item_object.GetComponent<MultiQuestInfo>().multiQuestGroup;
                    GameObject questmapObj = new GameObject();
                    Quest_getbgid mapcomp = questmapObj.AddComponent<Quest_getbgid>();
                    mapcomp.startGet(Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>(), true, Menu_QuestScript.SelectMapID);
                }
                else if (item_id == -8)
                {
                    //ここにチョコボダンジョン画面
                    Menu_PartyScript.IsChocoboDungeon = true;
                    // SelectMapID is set to -1 before the chocobo entrance opens, so a stale map
                    // id from an earlier quest choice is not kept.
                    Menu_QuestScript.SelectMapID = -1;
                    MainMenuScript.changeBodyMenu("ChocoboEntrance", ChocoboEntrance.chocoboEntranceObj, "gotoEntrance", null, true, true);

                }
                else if (Menu_QuestScript.IsQuestSelect)
                {
                    // In quest-select mode item_id is a quest id, used together with the
                    // SelectMapID stored by an earlier map press. It is stored only on a real
                    // press; with push_return false the previous quest id is requested again.
                    if (push_return)
                    {
                        Menu_QuestScript.SelectQuestID = item_id;
                    }

                    // The category check flag is true for every quest category except Mist. The
                    // same rule is repeated in the map branch and in StartingQuest.
                    bool bCheckCategorie = (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Mist) ? false : true;

                    GameObject questmapObj = new GameObject();
                    Quest_getinfomation comp = questmapObj.AddComponent<Quest_getinfomation>();
                    comp.startGet(Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>(),
                                  bCheckCategorie,
                                  Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID);
                }
                else
                {

                    // -999 is translated to Define.NEW_TUTORIAL_GID; any other id is taken as the
                    // map id itself.
                    if (item_id == -999)
                    {
                        Menu_QuestScript.SelectMapID = Define.NEW_TUTORIAL_GID;
                    }
                    else 
                    {
                        Menu_QuestScript.SelectMapID = item_id;
                    }

                    bool bCheckCategorie = (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Mist) ? false : true;

                    // For the Gil category, a map id missing from UserCore.GilQuest opens the Gil
                    // quest buy window for that map instead of requesting map data. Other
                    // categories, and Gil maps already present, go straight to Quest_getbgid.
                    if (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Gil && !MenuCommon.UserCore.GilQuest.ContainsKey(Menu_QuestScript.SelectMapID))
                    {
                        // OPENが切られている
                        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().GilQuestBuyWindow.dispWindow(Menu_QuestScript.SelectMapID);
                    }
                    else
                    {
                        GameObject questmapObj = new GameObject();
                        Quest_getbgid mapcomp = questmapObj.AddComponent<Quest_getbgid>();
                        mapcomp.startGet(Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>(), bCheckCategorie, Menu_QuestScript.SelectMapID);
                    }

                    // The tutorial cursor is hidden after either branch, including when the buy
                    // window opened.
                    if (MainMenuScript.IsTutorial)
                    {
                        TutorialCommon.SetCursorActive(false);
                    }
                }
                break;


            //ここから上はやかたメニューから
            case MenuCommon.MenuType.YakataTop:
                SoundDrv.PlaySe("se1001");

                // The chosen id is kept in YakataSelectId, which StartingQuest later passes to
                // Yakata_start when the quest begins.
                Menu_YakataQuest.YakataSelectId = item_id;
                MainMenuScript.changeBodyMenu("Menu_YakataQuest", Menu_YakataQuest.MenuYakataQuestScriptObject, "startCheck", null, false, push_return);
                break;


            //ここから上はやかたメニューから
            case MenuCommon.MenuType.YakataQuest:
                // No sound here, and the final argument is fixed at true instead of push_return.
                MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setStartingQuestMenu", null, false, true);
                break;

            //ここから上はパーティメニューから
            case MenuCommon.MenuType.Party:
                SoundDrv.PlaySe("se1001");
                switch ((MenuCommon.MenuScreenList)item_id)
                {
                    case MenuCommon.MenuScreenList.PlateDeposit:
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPartyOrganizeRootMenu", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.Pictologica:
                        if (MainMenuScript.IsTutorial)
                        {
                            TutorialCommon.SetCursorActive(false);
                        }

                        Menu_PartyScript.IsSetRemoveButton = false;
                        Menu_PartyScript.IsPartyMemberFront = true;
                        Menu_PartyScript.IsInitializeFilter = true;
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.CharacterList), false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        Menu_PartyScript.IsSetRemoveButton = false;
                        Menu_PartyScript.IsPartyMemberFront = false;
                        Menu_PartyScript.IsInitializeFilter = true;
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.ItemList), false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogle:
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setFusionTopMenu", null, false ,push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchSpecial:
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyTopMenu", null, false, push_return);
                        break;
                    default:
                        Utility.LogError("ありえない..[" + System.Reflection.MethodBase.GetCurrentMethod().Name + "]");
                        return;
                }
                break;
            //ここから上はチョコボマム行き受付メニューから
            case MenuCommon.MenuType.Shop:
                // Shop shows a yes/no window with text entry 29 and null target and method, so a
                // yes answer triggers no callback from here; only the button label is set.
                MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[29], Vector2.zero, null, null, "購入する");
                break;
            //ここから上はフレンドのパーティチェックと借りる進むメニューから
            case MenuCommon.MenuType.Friend:
                // Only buttonType 0 on the pressed entry's FriendItemOption does anything (opens
                // the send-mail window). Any other button type falls through with no action.
                if (item_object.GetComponent<FriendItemOption>().buttonType == 0)
                {
                    //借りるが押された
                    MainMenuScript.dispSendMaillWindow();
                }
                else
                {
                    //進むが押された
                }
                break;

            //ここから上はオプションメニューから
            case MenuCommon.MenuType.Other:
                SoundDrv.PlaySe("se1001");
                // This switch has no default, so an unlisted id under Other plays the sound and
                // does nothing else.
                switch ((MenuCommon.MenuScreenList)item_id)
                {
                    case MenuCommon.MenuScreenList.PlateDeposit:
                        // Unlike the other screen changes here, this passes false as the fourth
                        // argument instead of null.
                        MainMenuScript.changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setOtherInformation", false, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.Pictologica:
                        MainMenuScript.dispMenuInputMask();
                        MainMenuScript.dispWebViewCloseButton();
                        {
                            MainMenuScript.setActiveWebView(true, DefineURL.OtherUpdate);
                        }
                        break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        MainMenuScript.dispMenuInputMask();
                        MainMenuScript.dispWebViewCloseButton();
                        {
                            MainMenuScript.setActiveWebView(true, DefineURL.OtherHelp);
                        }
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogle:
                        MainMenuScript.changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setOption", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchSpecial:
                        MainMenuScript.dispMenuInputMask();
                        MainMenuScript.dispWebViewCloseButton();
                        {
                            MainMenuScript.setActiveWebView(true, DefineURL.OtherCredit);
                        }
                        break;
                    case MenuCommon.MenuScreenList.PlateLineup:
                        MainMenuScript.changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setNameChange", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchMogSecret:
                        MainMenuScript.dispMenuInputMask();
                        MainMenuScript.dispWebViewCloseButton();
                        // The support page also gets its own button, and its URL is a format
                        // string filled with the user's SessionID.
                        MainMenuScript.dispSupportButton();
                        {
                            MainMenuScript.setActiveWebView(true, string.Format(DefineURL.OtherSupport, MenuCommon.UserCore.SessionID));
                        }
                        break;
                    case MenuCommon.MenuScreenList.UseMogPoint:
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[((int)MenuCommon.OtherWindowID.RETURN_TO_TITLE)], Vector2.zero, Menu_OthersScript.MenuOtherScriptObject, "pushReturnToTitleButton");
                        break;
                    case MenuCommon.MenuScreenList.UseMogGoldTicket:
                        // Nothing happens unless the save data file exists, because the URL below
                        // needs MenuCommon.UserSave.Uuid.
                        if (System.IO.File.Exists(UserData.SaveDataFileName))
                        {
                            int os = 0;
                            // The OS code is chosen by a substring test on
                            // SystemInfo.operatingSystem. For example, an OS string containing
                            // "Android" gives BridgeDevice.ANDROID; any string containing neither
                            // "iPhone" nor "Android" logs a warning and falls back to the IOS
                            // code.
                            if (SystemInfo.operatingSystem.Contains("iPhone"))
                            {
                                os = (int)DefineURL.BridgeDevice.IOS;
                            }
                            else if (SystemInfo.operatingSystem.Contains("Android"))
                            {
                                os = (int)DefineURL.BridgeDevice.ANDROID;
                            }
                            else
                            {
                                Utility.LogWarning("[people.create] os not support.");
                                os = (int)DefineURL.BridgeDevice.IOS;
                            }

                            // The format arguments are, in order, the game id, the saved user Uuid
                            // and the integer OS code.
                            string url = string.Format(DefineURL.BridgeRegistURL, BridgeDefine.BridgeGameID, MenuCommon.UserSave.Uuid, os);

                            Application.OpenURL(url);
                        }
                        break;
                    case MenuCommon.MenuScreenList.UseMogSilverTicket:
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogleChain:
                        MainMenuScript.changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "setInputSerialCode", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchUseMogNut:
                        MainMenuScript.changeBodyMenu("Menu_Others", Menu_OthersScript.MenuOtherScriptObject, "dispGemRemain", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnNormalChain:
                    //新・ブリッジログイン
                        Application.OpenURL("http://bridge.example/?utm_source=pictlogica-ff&utm_medium=app");
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogleChainAll:
                        // Calls selectPortal directly on the others script instead of going
                        // through changeBodyMenu.
                        Menu_OthersScript.MenuOtherScriptObject.GetComponent<Menu_OthersScript>().selectPortal();
                        break;
                }
                break;

            //ここから上はプレート一覧からのメニュー
            case MenuCommon.MenuType.Pictlogica:
                SoundDrv.PlaySe("se1001");
                //ピクトロジカのウィンドウを出す
                m_pictlogica pict = MasterData.PictlogicaData[MenuCommon.PlateDataDict[item_id].PictId];
                // The shared problem data is filled from the plate entry keyed by item_id before
                // the window opens, so the yes callback can read it. listId keeps the list key
                // itself, and grpId comes from the master data for the looked-up puzzle id.
                PictResData.mondaiData.id          = MenuCommon.PlateDataDict[item_id].PictId;
                PictResData.mondaiData.grpId       = MasterData.getCharacterGid(pict.Id);
                PictResData.mondaiData.dispId      = MenuCommon.PlateDataDict[item_id].DispId;
                PictResData.mondaiData.title       = MenuCommon.PlateDataDict[item_id].PlateName;
                PictResData.mondaiData.listId      = item_id;


                Utility.Log("MenuCommon.MenuType.Pictlogica" + MenuCommon.PlateDataDict[item_id].PictId + " : " + PictResData.mondaiData.id );
                // A yes answer calls playPictlogica and a no answer calls closeWindow, both on the
                // Menu_PictScript object.
                MainMenuScript.dispMenuWindowDetail(MenuCommon.WindowDetailType.YES_NO,
                                                    MenuCommon.WindowDetailCategory.Character,
                                                    MenuCommon.PlateDataDict[item_id].PictId,
                                                    MenuCommon.PlateDataDict[item_id].PlateName,
                                                    MenuCommon.WindowTextDataDict[(int)MenuCommon.PlateWindowID.PICTLOGICA_ATTACK],
                                                    Vector2.zero, Menu_PictScript.MenuPictScriptObject, "playPictlogica",
                                                    Menu_PictScript.MenuPictScriptObject, "closeWindow");

                break;

            //ここから上はキャラ一覧パーティ編成トップメニューから
            case MenuCommon.MenuType.PartyOrganizeRoot:
                SoundDrv.PlaySe("se1001");
                //選択ボタンの番号を記憶
                Menu_ItemListScript.SelectCharacterIndex = item_id;

                // Every setItemList opening in this method sets IsSetRemoveButton,
                // IsPartyMemberFront and IsInitializeFilter first. MysticMain is the only one that
                // sets IsInitializeFilter to false. The slot index saved just above is read back
                // by the SelectPartyCharacter catalog case.
                Menu_PartyScript.IsSetRemoveButton = false;
                Menu_PartyScript.IsPartyMemberFront = true;
                Menu_PartyScript.IsInitializeFilter = true;
                MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SelectPartyCharacter), false, push_return);
                break;

            //ここから上はこのキャラ一覧、所持アイテム一覧から
            case MenuCommon.MenuType.Catalog:
                // Catalog presses are routed by Menu_ItemListScript.CatalogCategory, the category
                // the list was opened with, not by the id. item_id here is the list key passed to
                // the mark and sell methods.
                Utility.Log("MenuCommon.MenuType.Catalog : " + Menu_ItemListScript.CatalogCategory);
                // A press is ignored while a menu window is open, so a list entry behind a dialog
                // cannot act.
                if (MainMenuScript.IsMenuWindowDisplay)
                {
                    return;
                }
                // An entry whose DisableDisplayLabel is enabled starts that label's display and
                // returns, so disabled entries never reach the category switch.
                DisableDisplayLabel dsLabel = item_object.GetComponent<DisableDisplayLabel>();
                if (dsLabel.isEnabled)
                {
                    dsLabel.startDisableDisplay();
                    return;
                }

                switch (Menu_ItemListScript.CatalogCategory)
                {
                    case MenuCommon.ItemCatalogCategory.SelectPartyCharacter://PartyChangeで使用するやつ
                        // Declared here but scoped to the whole switch block, so the
                        // ChocoboDungeonCharacter section below assigns this same variable. Moving
                        // or renaming it breaks that section.
                        u_character character = null;
                        //IDが-1じゃなければキャラクデータを取得、-1ならnullを設定
                        if (item_id != -1)
                        {
                            character = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                            Utility.Log(Menu_ItemListScript.SelectCharacterIndex);

                            // A character without an item in slot 0 cannot be placed in the party;
                            // the player gets the WEAPON_NO_EQUIP notice and no request is sent.
                            u_item hands = MenuCommon.UserItem.getItemData(character.Id, 0);
                            if (hands != null)
                            {
                                GameObject updateobj = new GameObject("party_setcharacter_apiobj");
                                Party_setcharacter comp = updateobj.AddComponent<Party_setcharacter>();
                                comp.startSet(character, MenuCommon.UserUnit.CurrentPartyNo, Menu_ItemListScript.SelectCharacterIndex);
                            }
                            else
                            {
                                MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.CommonWindowID.WEAPON_NO_EQUIP]);
                            }
                        }
                        else
                        {
                            // Id -1 is the remove entry. The player slot is disabled locally, and
                            // Party_setcharacter is started with a null character for the same
                            // slot index and current party number.
                            GameResData.player[Menu_ItemListScript.SelectCharacterIndex].enable = false;
                            GameObject updateobj = new GameObject("party_setcharacter_apiobj");
                            Party_setcharacter comp = updateobj.AddComponent<Party_setcharacter>();
                            comp.startSet(character, MenuCommon.UserUnit.CurrentPartyNo, Menu_ItemListScript.SelectCharacterIndex);
                        }
                        Utility.Log("Catalog Chara");
                        break;
                    case MenuCommon.ItemCatalogCategory.CharacterList:
                        //シーン移動中はメニュー操作効かないようにする
                        if (!MainMenuScript.BodySceneChangeFlag)
                        {
                            // The second argument of setSellMark and setSelectMaterialMark is true
                            // in every character category and false in every item category here.
                            if (Menu_ItemListScript.IsSellMode)
                            {
                                SoundDrv.PlaySe("se1001");
                                //お気に入り外すかどうかの判定はスクリプトの中で
                                Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSellMark(item_id, true);
                            }
                            else
                            {
                                SoundDrv.PlaySe("se1001");

                                if (MainMenuScript.IsTutorial)
                                {
                                    // During the tutorial, a character press goes straight to the
                                    // slot equip screen with that character. Outside it, the quick
                                    // menu opens for the character and its entry object.
                                    MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSlotEquipMenu", item_object.GetComponent<CatalogItemOption>().CharacterStatus, false, push_return);
                                }
                                else
                                {
                                    MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().QuickMenuObject.dispMenu(item_object.GetComponent<CatalogItemOption>().CharacterStatus, item_object);
                                }
                            }
                        }
                        break;

                    case MenuCommon.ItemCatalogCategory.Weapon:
                    case MenuCommon.ItemCatalogCategory.NoOwnerItem:
                        SoundDrv.PlaySe("se1001");
                        // Weapon and NoOwnerItem share one path: store the pressed item's id, then
                        // equip it through the party script.
                        Menu_PartyScript.SelectItemID = item_object.GetComponent<CatalogItemOption>().ItemData.Id;
                        Menu_PartyScript.pushSlotItemEquip();
                        break;
                    case MenuCommon.ItemCatalogCategory.ItemList:
                        //シーン移動中はメニュー操作効かないようにする
                        if (!MainMenuScript.BodySceneChangeFlag)
                        {
                            if (Menu_ItemListScript.IsSellMode)
                            {
                                // In sell mode, favorite items are skipped without sound, so they
                                // cannot be marked for sale from here.
                                if (!item_object.GetComponent<CatalogItemOption>().ItemData.Favorite)
                                {
                                    SoundDrv.PlaySe("se1001");
                                    Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSellMark(item_id, false);
                                }
                            }
                            else
                            {
                                SoundDrv.PlaySe("se1001");
                                // An entry holds either owned item data or stock data; ItemData is
                                // tried first. If both are null the press plays the sound and
                                // nothing more.
                                if (item_object.GetComponent<CatalogItemOption>().ItemData != null)
                                {
                                    MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().QuickMenuObject.dispMenu(item_object.GetComponent<CatalogItemOption>().ItemData, item_object);
                                }
                                else if (item_object.GetComponent<CatalogItemOption>().StockData != null)
                                {
                                    MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().QuickMenuObject.dispMenu(item_object.GetComponent<CatalogItemOption>().StockData, item_object);
                                }
                            }
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.FusionCharacter:
                        SoundDrv.PlaySe("se1001");
                        // Fusion target is replaced only on a real press; with push_return false
                        // the previously stored target is kept.
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        if( Menu_PartyScript.FusionRecipeList == null )
                        {
                            Menu_PartyScript.FusionRecipeList = new List<m_recipe_fusion>();
                        }
                        // The list is created on first use and cleared each time, so it ends with
                        // exactly one recipe, the synthetic one built below. Its selection index
                        // is reset to 0 to point at it.
                        Menu_PartyScript.FusionRecipeList.Clear();

                        // Id 9999999 is the value FusionDetail and AlchemyDetail test for to take
                        // the material-slot and premium or rare paths, so this Id must stay in
                        // step with those checks.
                        m_recipe_fusion levelUpRecipe = new m_recipe_fusion();
                        levelUpRecipe.Id = 9999999;
                        levelUpRecipe.Title = "レベルアップ";
                        Menu_PartyScript.FusionRecipeList.Add(levelUpRecipe);

                        Menu_PartyScript.SelectRecipeIndex = 0;		
                        Menu_PartyScript.MatInitFlag = false;
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setExFusionMenu", null, false, push_return);
                        // nowMenuType changes to FusionDetail only after changeBodyMenu has been
                        // called, so code run inside that call still sees Catalog. Later presses
                        // on the opened screen route to the FusionDetail case.
                        MenuCommon.nowMenuType = MenuCommon.MenuType.FusionDetail;
                        break;

                    case MenuCommon.ItemCatalogCategory.ExFusionCharacter:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        // This only opens the recipe list; the chosen recipe index is stored later
                        // by the FusionRecipe case.
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setFusionRecipeList", null, false, push_return);

                        break;
                    case MenuCommon.ItemCatalogCategory.OverFusionCharacter:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        Menu_PartyScript.MatInitFlag = false;
                        // Here nowMenuType is set before the screen change, unlike the
                        // FusionCharacter case.
                        MenuCommon.nowMenuType = MenuCommon.MenuType.OverFusionMain;
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setOverFusionMenu", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.ItemAlchemy:
                        SoundDrv.PlaySe("se1001");
                        bool nextChange = false;
                        // Alchemy targets and recipe lists are set only on a real press. With
                        // push_return false nothing is rebuilt and no screen changes, but
                        // nowMenuType is still set below.
                        if (push_return)
                        {
                            if (item_object.GetComponent<CatalogItemOption>().ItemData != null)
                            {
                                nextChange = true;
                                Menu_PartyScript.AlchemyTarget = item_object.GetComponent<CatalogItemOption>().ItemData;
                                if (Menu_PartyScript.AlchemyRecipeList == null)
                                {
                                    Menu_PartyScript.AlchemyRecipeList = new List<m_recipe_alchemy>();
                                }
                                Menu_PartyScript.AlchemyRecipeList.Clear();

                                m_recipe_alchemy levelUpRecipea = new m_recipe_alchemy ();
                                levelUpRecipea.Id = 9999999;
                                levelUpRecipea.Title = "レベルアップ";
                                Menu_PartyScript.AlchemyRecipeList.Add(levelUpRecipea);

                                Menu_PartyScript.SelectRecipeIndex = 0;		
                                Menu_PartyScript.MatInitFlag = false;
                                MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyMenu", null, false, push_return);
                            }
                            else if (item_object.GetComponent<CatalogItemOption>().StockData != null)
                            {
                                // The stock path clears the recipe list and adds no synthetic
                                // level-up recipe, so the list stays empty for
                                // setAlchemyMenu_Stock.
                                Menu_PartyScript.AlchemyTargetStock = item_object.GetComponent<CatalogItemOption>().StockData;
                                if (Menu_PartyScript.AlchemyRecipeList == null)
                                {
                                    Menu_PartyScript.AlchemyRecipeList = new List<m_recipe_alchemy>();
                                }
                                Menu_PartyScript.AlchemyRecipeList.Clear();

                                MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyMenu_Stock", null, false, push_return);
                            }
                        }
                        // Set whether or not a target was found, so the next press routes to
                        // AlchemyDetail.
                        MenuCommon.nowMenuType = MenuCommon.MenuType.AlchemyDetail;
                        break;

                    case MenuCommon.ItemCatalogCategory.ItemExAlchemy:
                        SoundDrv.PlaySe("se1001");
						// Setting one target clears the other. AlchemyRecipe and AlchemyDetail
						// test AlchemyTarget before AlchemyTargetStock, so a leftover
						// AlchemyTarget would otherwise win over a newly chosen stock entry.
						if(push_return)
						{
	                        if (item_object.GetComponent<CatalogItemOption>().ItemData != null)
	                        {
	                            Menu_PartyScript.AlchemyTargetStock = null;
	                            Menu_PartyScript.AlchemyTarget = item_object.GetComponent<CatalogItemOption>().ItemData;

	                            MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyRecipeMenu", null, false, push_return);
	                        }
	                        else if (item_object.GetComponent<CatalogItemOption>().StockData != null)
	                        {
	                            Menu_PartyScript.AlchemyTarget = null;
	                            Menu_PartyScript.AlchemyTargetStock = item_object.GetComponent<CatalogItemOption>().StockData;

	                            MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyRecipeMenu_Stock", null, false, push_return);
	                        }
						}
                        break;
                    case MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion:
                        //孵化中かお気に入りの場合追加しない
                        bool change = true;

                        // A material is accepted only if it is not a favorite and its unit data's
                        // FusionLimits is 0 or equals the fusion target's Cid. For example,
                        // FusionLimits 0 is accepted, FusionLimits equal to the target's Cid is
                        // accepted, and any other value is silently rejected.
                        if (item_object.GetComponent<CatalogItemOption>().CharacterStatus.Favorite)
                        {
                            change = false;
                        }
                        else if(item_object.GetComponent<CatalogItemOption>().CharacterStatus.getUnitData().FusionLimits != 0 &&
                                item_object.GetComponent<CatalogItemOption>().CharacterStatus.getUnitData().FusionLimits != Menu_PartyScript.FusionTarget.Cid)

                        {
                            change = false;
                        }

                        if (change)
                        {
                            SoundDrv.PlaySe("se1001");
                            Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSelectMaterialMark(item_id, true);
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy:
                        // Unlike the fusion material case, item materials are checked only for the
                        // favorite flag before being marked.
                        if (!item_object.GetComponent<CatalogItemOption>().ItemData.Favorite)
                        {
                            SoundDrv.PlaySe("se1001");
                            Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSelectMaterialMark(item_id, false);
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.SkillFusionPremium:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }

                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSkillFusionRecipeList", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.SkillFusionMaterial:
                        // Picking a skill fusion material stores it, returns with the back button
                        // and then sets nowMenuType to SkillFusionMain, so the restored screen's
                        // presses route there. The OverFusion and SkillPrism material cases follow
                        // the same order.
                        if (!item_object.GetComponent<CatalogItemOption>().CharacterStatus.Favorite)
                        {
                            Menu_PartyScript.SkillFusionMat = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                            MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
                            MenuCommon.nowMenuType = MenuCommon.MenuType.SkillFusionMain;
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.OverFusionMaterial:
                        if (!item_object.GetComponent<CatalogItemOption>().CharacterStatus.Favorite)
                        {
                            Menu_PartyScript.OverFusionMat = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                            MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
                            MenuCommon.nowMenuType = MenuCommon.MenuType.OverFusionMain;
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.SkillPrismMaterial:
                        if (!item_object.GetComponent<CatalogItemOption>().ItemData.Favorite)
                        {
                            Menu_PartyScript.SkillFusionMatMaterial = item_object.GetComponent<CatalogItemOption>().ItemData;
                            MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
                            MenuCommon.nowMenuType = MenuCommon.MenuType.SkillFusionMain;
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        MenuCommon.nowMenuType = MenuCommon.MenuType.PremiumSkillFusionMain;
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPremiumSkillFusionMenu", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        Menu_PartyScript.MatInitFlag = false;
                        MenuCommon.nowMenuType = MenuCommon.MenuType.PlusFusionMain;
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPlusFusionMenu", null, false, push_return);
                        break;

                    case MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial:
                        //孵化中かお気に入りの場合追加しない
                        change = true;

                        // Reuses the change variable declared in the LevelUpMaterial_fusion
                        // section. Plus-up materials are checked only for the favorite flag, with
                        // no FusionLimits test.
                        if (item_object.GetComponent<CatalogItemOption>().CharacterStatus.Favorite)
                        {
                            change = false;
                        }

                        if (change)
                        {
                            SoundDrv.PlaySe("se1001");
                            Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSelectMaterialMark(item_id, true);
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon:
                        SoundDrv.PlaySe("se1001");
                        // The chosen item becomes the mystic weapon for the additional tree, and
                        // nowMenuType moves to MysticMain before the screen opens.
                        Menu_Mystic.SelectMysticWeapon = item_object.GetComponent<CatalogItemOption>().ItemData;
                        MenuCommon.nowMenuType = MenuCommon.MenuType.MysticMain;
                        MainMenuScript.changeBodyMenu("Menu_Mystic", Menu_Mystic.MenuMysticScriptObject, "dispAdditionalTree", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.SelectLeader:
                        SoundDrv.PlaySe("se1001");
                        //選択キャラ、武器取得
                        u_character cc = (item_object.GetComponent<CatalogItemOption>().CharacterStatus);

                        // As with party placement, a leader needs an item in slot 0; without one
                        // the WEAPON_NO_EQUIP notice is shown and no request starts.
                        u_item hand = MenuCommon.UserItem.getItemData(cc.Id, 0);
                        if (hand != null)
                        {
                            //センタースロットの情報格納	
                            List<System.String> slots = new List<string>();
                            // Collects slots 1 to 4 into four entries, writing an empty string for
                            // an empty slot so positions stay aligned. For example, items only in
                            // slots 1 and 3 give [id1, "", id3, ""].
                            for (int ct = 1; ct < 5; ct++)
                            {
                                u_item sitem = MenuCommon.UserItem.getItemData(cc.Id, ct);
                                if (sitem != null)
                                {
                                    slots.Add(sitem.Id);
                                }
                                else
                                {
                                    slots.Add(string.Empty);
                                }
                            }

                            GameObject updateobj = new GameObject("party_setleader_apiobj");
                            Party_setleader comp = updateobj.AddComponent<Party_setleader>();
                            // The Party_setleader request receives the character id, the slot 0
                            // item id and the four slot ids in order.
                            comp.startSet(cc.Id, hand.Id, slots[0], slots[1], slots[2], slots[3]);
                        }
                        else
                        {
                            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.CommonWindowID.WEAPON_NO_EQUIP]);
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.GilgameshPresent:
                        if (!item_object.GetComponent<CatalogItemOption>().ItemData.Favorite)
                        {
                            SoundDrv.PlaySe("se1001");
                            Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().setSelectMaterialMark(item_id, false);
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.RecycleWeapon:
                        SoundDrv.PlaySe("se1001");
                        Menu_PartyScript.AlchemyTarget = item_object.GetComponent<CatalogItemOption>().ItemData;
                        MenuCommon.nowMenuType = MenuCommon.MenuType.MysticRecycle;
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setMysticRecycleTopMenu", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.SelectPartySupport:
                        // Id -1 disables the support slot locally and sends a null character.
                        // Either way Party_setsupport starts for the current party and
                        // SelectSupportIndex.
                        u_character cs = null;
                        if (item_id != -1)
                        {
                            cs = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        else
                        {
                            GameResData.support[Menu_ItemListScript.SelectSupportIndex].enable = false;
                        }
                        GameObject spupdateobj = new GameObject("party_setsupport_apiobj");
                        Party_setsupport spcomp = spupdateobj.AddComponent<Party_setsupport>();
                        spcomp.startSet(cs, MenuCommon.UserUnit.CurrentPartyNo, Menu_ItemListScript.SelectSupportIndex);
                        break;


                    case MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter:
                        // Edits only the temporary chocobo party; no request is sent here. Id -1
                        // empties the selected slot, and any other id places the pressed
                        // character.
                        if (item_id != -1)
                        {
                            character = item_object.GetComponent<CatalogItemOption>().CharacterStatus;

                            //選択したキャラが編成にいるかどうか取得
                            int lastIndex = -1;
                            // Looks for the character among the five temporary slots; lastIndex
                            // stays -1 if it is not yet in the party.
                            for (int i = 0; i < 5; i++)
                            {
                                if (character.Id == Menu_ChocoboParty.ChocoboEdit.TempParty[i])
                                {
                                    lastIndex = i;
                                    break;
                                }
                            }


                            // The old occupant of the selected slot moves to the slot the
                            // character came from, so the two swap. For example, [A, B, C, "", ""]
                            // with slot 3 selected and B pressed becomes [A, "", C, B, ""]. If
                            // lastIndex equals the selected slot, the write puts the same id back.
                            string tempId = Menu_ChocoboParty.ChocoboEdit.TempParty[Menu_ChocoboParty.ChocoboEdit.TempPartySelectIndex];
                            Menu_ChocoboParty.ChocoboEdit.TempParty[Menu_ChocoboParty.ChocoboEdit.TempPartySelectIndex] = character.Id;

                            //編成にいたらキャラ情報を入れ替える
                            if (lastIndex != -1)
                            {
                                Menu_ChocoboParty.ChocoboEdit.TempParty[lastIndex] = tempId;
                            }

                            //リーダーを変更
                            if (string.IsNullOrEmpty(Menu_ChocoboParty.ChocoboEdit.TempParty[Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex]))
                            {
                                // If the leader slot is now empty, the first non-empty slot among
                                // indexes 0 to 3 becomes leader. In the example above, a leader
                                // index of 1 moves to 0 (A). Index 4 is not scanned, and if slots
                                // 0 to 3 are all empty the leader index is unchanged.
                                for (int i = 0; i < 4; i++)
                                {
                                    if (!string.IsNullOrEmpty(Menu_ChocoboParty.ChocoboEdit.TempParty[i]))
                                    {
                                        Menu_ChocoboParty.ChocoboEdit.TempLeaderIndex = i;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Menu_ChocoboParty.ChocoboEdit.TempParty[Menu_ChocoboParty.ChocoboEdit.TempPartySelectIndex] = string.Empty;
                        }

                        // The back button runs after both the place and the empty paths, returning
                        // to the party screen.
                        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
                        break;
                    case MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_PartyScript.FusionTarget = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        Menu_PartyScript.MatInitFlag = false;
                        MenuCommon.nowMenuType = MenuCommon.MenuType.PlusFusionOverLimit;
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPlusFusionOverLimitMenu", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.TransParamBaseCharacter:
                        SoundDrv.PlaySe("se1001");
                        if (push_return)
                        {
                            Menu_TransParam.baseMemoria = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        }
                        // Choosing a new base clears any chosen material, so the pair starts over.
                        Menu_TransParam.matMemoria = null;
                        MenuCommon.nowMenuType = MenuCommon.MenuType.TransParamMain;

                        // When the base is being changed from the main screen, one back state is
                        // popped and the main screen opens with false as the final argument,
                        // instead of push_return.
                        if (Menu_TransParam.isBaseChange)
                        {
                            MainMenuScript.popBackState();
                            MainMenuScript.changeBodyMenu("Menu_TransParam", Menu_TransParam.TransParamObj, "initTransParamMain", null, false, false);
                        }
                        else
                        {
                            MainMenuScript.changeBodyMenu("Menu_TransParam", Menu_TransParam.TransParamObj, "initTransParamMain", null, false, push_return);
                        }
                        break;
                    case MenuCommon.ItemCatalogCategory.TransParamMoveCharacter:
                        SoundDrv.PlaySe("se1001");
                        Menu_TransParam.matMemoria = item_object.GetComponent<CatalogItemOption>().CharacterStatus;
                        MenuCommon.nowMenuType = MenuCommon.MenuType.TransParamMain;
                        // The material is picked from a list opened on top of the main screen, so
                        // one back state is popped before the main screen opens again with false.
                        MainMenuScript.popBackState();
                        MainMenuScript.changeBodyMenu("Menu_TransParam", Menu_TransParam.TransParamObj, "initTransParamMain", null, false, false);

                        break;
                    case MenuCommon.ItemCatalogCategory.SelectGearAbility:
                        SoundDrv.PlaySe("se1001");
                        Menu_Gear.isInitGear = true;
                        Menu_Gear.isSelectGear = false;
                        // New u_item objects are built from the pressed entry's data. isInitGear
                        // and isSelectGear tell the gear screen which path it was entered by: a
                        // fresh ability pick here, an edit selection below.
                        Menu_Gear.gearAbility = new u_item(item_object.GetComponent<CatalogItemOption>().ItemData);
                        MenuCommon.nowMenuType = MenuCommon.MenuType.GearMain;
                        MainMenuScript.changeBodyMenu("Menu_Gear", Menu_Gear.MenuGearObj, "initGearMain", null, false, push_return);
                        break;
                    case MenuCommon.ItemCatalogCategory.SelectSetGear:
                        SoundDrv.PlaySe("se1001");
                        Menu_Gear.gearEditSelectItem = new u_item(item_object.GetComponent<CatalogItemOption>().ItemData);
                        Menu_Gear.isSelectGear = true;
                        // The sound has already played, so the silent back button variant avoids a
                        // second one.
                        MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButtonNoSE();
                        break;


                }
                break;
            case MenuCommon.MenuType.SlotEquip:
				// Own characters (Uid equal to the user's native id) open an equip list. Anyone
				// else only gets a read-only item detail window, and only when the slot holds an
				// item.
				if(Menu_PartyScript.SelectStatusDetail.Uid == MenuCommon.UserCore.NativeUserID)
				{
	                SoundDrv.PlaySe("se1001");
	                //	対象武器スロットID
	                if( item_id == 0 )//武器スロット
	                {
	                    //スロットの武器	
	                    if (Menu_PartyScript.SelectStatusDetail.isPartyMember())
	                    {
	                        // For a party member's slot 0 the remove button is enabled without
	                        // checking the slot; in every other case it depends on whether
	                        // getItemData finds an item in that slot.
	                        Menu_PartyScript.IsSetRemoveButton = true;
	                    }
	                    else
	                    {
					        if(MenuCommon.UserItem.getItemData(Menu_PartyScript.SelectStatusDetail.Id, item_id) == null)
					        {
					            Menu_PartyScript.IsSetRemoveButton = false;
					        }
					        else
					        {
					            Menu_PartyScript.IsSetRemoveButton = true;
					        }
	                    }
	                    Menu_PartyScript.IsPartyMemberFront = false;
	                    Menu_PartyScript.IsInitializeFilter = true;
	                    // Slot 0 opens the Weapon list and other slots open NoOwnerItem. Both pass
	                    // the slot id and the character being edited, which the catalog
	                    // Weapon/NoOwnerItem case later equips into.
	                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.Weapon, item_id, Menu_PartyScript.SelectStatusDetail), false, push_return);
	                }
	                else
	                {
	                    if( MenuCommon.UserItem.getItemData(Menu_PartyScript.SelectStatusDetail.Id, item_id) == null)
	                    {
	                        Menu_PartyScript.IsSetRemoveButton = false;
	                    }
	                    else
	                    {
	                        Menu_PartyScript.IsSetRemoveButton = true;
	                    }
	                    Menu_PartyScript.IsPartyMemberFront = false;
	                    Menu_PartyScript.IsInitializeFilter = true;
	                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.NoOwnerItem, item_id, Menu_PartyScript.SelectStatusDetail), false, push_return);
	                }
				}
				else
				{
					u_item slotItem = null;
					bool  checkEmpty =true;
					// A character whose Id is "-999" has no guest items looked up, so its slots
					// show nothing when a fixed party is not in use.
					if(Menu_PartyScript.SelectStatusDetail.Id == "-999")
					{
						checkEmpty =false;
					}

					if(!Menu_PartyScript.UseFixParty)
					{
						if(checkEmpty)
						{
							// Without a fixed party, the guest display list is searched for the
							// first item whose EquipSlot equals the pressed slot id.
							foreach(u_item resItem in Menu_GuestSelectScript.GuestItemDisplay)
							{
								if(resItem.EquipSlot == item_id)
								{
									slotItem = resItem;
									break;
								}
							}
						}
					}
					else//助っ人
					{
						int index = Menu_PartyScript.LongtapIndex;

						// A long-tap index of 999 is mapped to index 4 of the fixed party; other
						// indexes are used as they are.
						if(Menu_PartyScript.LongtapIndex == 999)
						{
							index = 4;
						}

						if(Menu_PartyScript.FixParty[index] != null)
						{
							slotItem = Menu_PartyScript.FixParty[index].getSlotItem(item_id);
						}
					}


					// In this branch the sound plays only when an item is found, so presses on
					// empty slots are silent.
					if(slotItem != null)
					{
						SoundDrv.PlaySe("se1001");
						MainMenuScript.dispItemDetailWindow(slotItem, null);
					}
				}
                break;
            case MenuCommon.MenuType.FusionRecipe:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.SelectRecipeIndex = item_id;
                m_recipe_fusion checkTarget = Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex];
                // Any recipe except Id 8888888 opens the fusion detail and moves nowMenuType to
                // FusionDetail; that Id opens the weapon mastery top menu and leaves nowMenuType
                // unchanged.
                if (checkTarget.Id != 8888888)
                {
                    MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setExFusionMenu", null, false, push_return);
                    MenuCommon.nowMenuType = MenuCommon.MenuType.FusionDetail;
                }
                else
                {
                    MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setWeaponMasteryTopMenu", null, false, push_return);
                }
                break;				
            case MenuCommon.MenuType.FusionDetail:
                // Id -1 is the execute button; any other id is a material box slot, and slots are
                // acted on only for the synthetic level-up recipe.
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");

                    m_recipe_fusion currentRecipe = Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex];

                    // For the synthetic level-up recipe the materials are characters. The confirm
                    // flag becomes true if any chosen material is a premium unit in the owned
                    // data.
                    if (currentRecipe.Id == 9999999)
                    {		

                        List<System.String> ids = new List<string>();

                        foreach (KeyValuePair<int, RecipeMaterial> box in Menu_PartyScript.MaterialBox)
                        {
                            if (box.Value != null && box.Value.IsCharacter)
                            {
                                ids.Add(box.Value.CharacterData.Id);
                            }
                        }

                        bool isPremium = false;
                        foreach (string id in ids)
                        {
                            if (MenuCommon.UserUnit.PossData.ContainsKey(id) && MenuCommon.UserUnit.PossData[id].getUnitData().IsPremium)
                            {
                                isPremium = true;
                                break;
                            }
                        }

                        // Arguments after the callback are the yes label, two nulls, the no label,
                        // the warning flag and the warning text; the fusion flows below keep this
                        // order.
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.PartyWindowID.LIMIT_UP_YES_NO], Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].Title), Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execFusion", "はい", null, null, "いいえ", isPremium, "プレミアムメモリアを消費する");
                    }
                    else
                    {
                        List<System.String> ids = new List<string>();

                        foreach (KeyValuePair<int, RecipeMaterial> box in Menu_PartyScript.MaterialBox)
                        {
                            if (box.Value != null && box.Value.IsItem)
                            {
                                ids.Add(box.Value.ItemData.Id);
                            }
                        }

                        bool isRare = false;
                        foreach (string id in ids)
                        {
                            if (MenuCommon.UserItem.PossData.ContainsKey(id) && MenuCommon.UserItem.PossData[id].isTreasure())
                            {
                                isRare = true;
                                break;
                            }
                        }

                        // Other recipes collect item materials and flag treasures as rare.
                        // NonInitialize 0 picks text USE_ITEM_1 and any other value USE_ITEM_2;
                        // both confirm into execFusion.
                        if (currentRecipe.NonInitialize == 0)
                        {
                            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.MixMogWindowID.USE_ITEM_1], Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].Title), Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execFusion", "はい", null, null, "いいえ", isRare, "レアアイテムを消費する");

                        }
                        else
                        {
                            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.MixMogWindowID.USE_ITEM_2], Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].Title), Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execFusion", "はい", null, null, "いいえ", isRare, "レアアイテムを消費する");
                        }


                    }
                }
                else
                {
                    // For recipes other than the synthetic one, slot presses do nothing, not even
                    // the sound.
                    if (Menu_PartyScript.FusionRecipeList[Menu_PartyScript.SelectRecipeIndex].Id == 9999999)
                    {
                        SoundDrv.PlaySe("se1001");
                        Menu_PartyScript.SelectMaterialBoxIndex = item_id;

                        Menu_PartyScript.IsSetRemoveButton = false;
                        Menu_PartyScript.IsPartyMemberFront = false;
                        Menu_PartyScript.IsInitializeFilter = true;

                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion), false, push_return);
                    }

                }
                break;
            case MenuCommon.MenuType.AlchemyRecipe://レシピ
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.SelectRecipeIndex = item_id;
                // The recipe index is stored first. The owned-item target is preferred over the
                // stock target, and with neither set no screen opens although nowMenuType still
                // moves to AlchemyDetail.
                if (Menu_PartyScript.AlchemyTarget != null)
                {
                    MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyMenu", null, false, push_return);
                }
                else if (Menu_PartyScript.AlchemyTargetStock != null)
                {
                    MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setAlchemyMenu_Stock", null, false, push_return);
                }
                MenuCommon.nowMenuType = MenuCommon.MenuType.AlchemyDetail;
                break;
            case MenuCommon.MenuType.AlchemyDetail:
                // Execution gathers item materials and flags any owned treasure as rare. The yes
                // callback is execAlchemy or execAlchemy_Stock, depending on which target is set.
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");

                    List<System.String> ids = new List<string>();

                    foreach (KeyValuePair<int, RecipeMaterial> box in Menu_PartyScript.MaterialBox)
                    {
                        if (box.Value != null && box.Value.IsItem)
                        {
                            ids.Add(box.Value.ItemData.Id);
                        }
                    }

                    bool isRare = false;
                    foreach(string id in ids)
                    {
                        if( MenuCommon.UserItem.PossData.ContainsKey(id) && MenuCommon.UserItem.PossData[id].isTreasure() )
                        {
                            isRare = true;
                            break;
                        }
                    }
                    if (Menu_PartyScript.AlchemyTarget != null)
                    {
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.MixMogWindowID.USE_ITEM_3], Menu_PartyScript.AlchemyRecipeList[Menu_PartyScript.SelectRecipeIndex].Title), Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execAlchemy", "はい", null, null, "いいえ", isRare, "レアアイテムを消費する");
                    }
                    else if (Menu_PartyScript.AlchemyTargetStock != null)
                    {
                        //この時データが無い時がある＆Indexが-1になることがある
                        MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.MixMogWindowID.USE_ITEM_3], Menu_PartyScript.AlchemyRecipeList[Menu_PartyScript.SelectRecipeIndex].Title), Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execAlchemy_Stock", "はい", null, null, "いいえ", isRare, "レアアイテムを消費する");
                    }
                }
                else if (Menu_PartyScript.AlchemyRecipeList[Menu_PartyScript.SelectRecipeIndex].Id == 9999999)
                {
                    // Only the synthetic level-up recipe lets a slot press open the material list;
                    // the slot index is kept for the list to fill.
                    SoundDrv.PlaySe("se1001");
                    Menu_PartyScript.SelectMaterialBoxIndex = item_id;

                    Menu_PartyScript.IsSetRemoveButton = false;
                    Menu_PartyScript.IsPartyMemberFront = false;
                    Menu_PartyScript.IsInitializeFilter = true;
                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy), false, push_return);
                }

                break;
            case MenuCommon.MenuType.SkillFusionRecipe:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.SelectRecipeIndex = item_id;

                // Choosing a skill fusion recipe clears the previous character material, so a
                // material picked under another recipe does not carry over.
                Menu_PartyScript.SkillFusionMat = null;
                Menu_PartyScript.MatInitFlag = false;
                MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSkillFusionMenu", null, false, push_return);
                MenuCommon.nowMenuType = MenuCommon.MenuType.SkillFusionMain;
                break;

            case MenuCommon.MenuType.SkillFusionMain:
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");
                    // Reads the treasure flag straight from the stored prism material, so a prism
                    // material must have been selected through SkillPrismMaterial before execute
                    // is pressed.
                    bool isRare = Menu_PartyScript.SkillFusionMatMaterial.isTreasure();
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[(int)MenuCommon.SkillFusionWindowID.USE_STONE], Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execSkillFusion", "はい", null, null, "いいえ", isRare, "レアアイテムを消費する");
                }
                else if (item_id == -2)
                {
                    SoundDrv.PlaySe("se1001");
                    Menu_PartyScript.IsSetRemoveButton = false;
                    Menu_PartyScript.IsPartyMemberFront = false;
                    Menu_PartyScript.IsInitializeFilter = true;
                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SkillPrismMaterial), false, push_return);
                }
                else 
                {
                    // Every id other than -1 and -2 opens the character material list.
                    SoundDrv.PlaySe("se1001");
                    Menu_PartyScript.IsSetRemoveButton = false;
                    Menu_PartyScript.IsPartyMemberFront = false;
                    Menu_PartyScript.IsInitializeFilter = true;
                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SkillFusionMaterial), false, push_return);
                }
                break;
            case MenuCommon.MenuType.OverFusionMain:
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");
                    // The warning flag comes from whether the stored over-fusion material is a
                    // premium unit; the yes answer goes to checkJobSkill, not straight to
                    // execution.
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[(int)MenuCommon.OverFusionWindowID.CONFIRM_SKILL_LOST], Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "checkJobSkill", "はい", null, null, "いいえ", Menu_PartyScript.OverFusionMat.getUnitData().IsPremium, "プレミアムメモリアを消費する");
                }
                else if (item_id == -2)
                {
                    SoundDrv.PlaySe("se1001");
                    Menu_PartyScript.IsSetRemoveButton = false;
                    Menu_PartyScript.IsPartyMemberFront = false;
                    Menu_PartyScript.IsInitializeFilter = true;
                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.OverFusionMaterial), false, push_return);
                }
                break;
            case MenuCommon.MenuType.PlusFusionMain:
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");
                    // Plus fusion always sets the warning flag to true. Other ids are material
                    // slots whose index is kept for the material list.
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[(int)MenuCommon.PlusFusionWindowID.CONFIRM], Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execPlusFusion", "はい", null, null, "いいえ", true, "プラスチョコボを消費する");
                }
                else
                {
                    SoundDrv.PlaySe("se1001");
                    Menu_PartyScript.SelectMaterialBoxIndex = item_id;

                    Menu_PartyScript.IsSetRemoveButton = false;
                    Menu_PartyScript.IsPartyMemberFront = false;
                    Menu_PartyScript.IsInitializeFilter = true;
                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial), false, push_return);
                }
                break;
            case MenuCommon.MenuType.PlusFusionOverLimit:
                // Only execute is handled here; any other id does nothing.
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[(int)MenuCommon.PlusFusionOverLimitWindowID.CONFIRM], Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execPlusFusionOverLimit", "はい", null, null, "いいえ", true, "マスターチョコボを消費する");
                }
                break;
            case MenuCommon.MenuType.FusionTop:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.IsSetRemoveButton = false;
                Menu_PartyScript.IsPartyMemberFront = false;
                Menu_PartyScript.IsInitializeFilter = true;
                // Sets the three list flags once before switching. Each button opens either a
                // target list for a fusion kind or another top menu, and an unlisted id does
                // nothing.
                switch ((MenuCommon.MenuScreenList)item_id)
                {
				        case MenuCommon.MenuScreenList.PlateDeposit:
	                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.FusionCharacter), false, push_return);
	                        break;
				        case MenuCommon.MenuScreenList.Pictologica:
	                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.ExFusionCharacter), false, push_return);
						    break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setOverFusionTopMenu", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogle:
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setSkillFusionTopMenu", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchSpecial:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.TransParamBaseCharacter), false, push_return);
                        break;
                }
                break;
            case MenuCommon.MenuType.AlchemyTop:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.IsSetRemoveButton = false;
                Menu_PartyScript.IsPartyMemberFront = false;
                Menu_PartyScript.IsInitializeFilter = true;
                // Same pattern as FusionTop: two alchemy target lists, the mystic top menu, and
                // the gear ability list.
                switch ((MenuCommon.MenuScreenList)item_id)
                {
				        case MenuCommon.MenuScreenList.PlateDeposit:
	                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.ItemAlchemy), false, push_return);
						    break;
				        case MenuCommon.MenuScreenList.Pictologica:
	                        //ここにアイテムリストで配合を
	                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.ItemExAlchemy), false, push_return);
						    break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setMysticTopMenu", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnMoogle:
                        //ここで装備アビリティ一覧に
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SelectGearAbility), false, push_return);
                        break;
                }
                break;
            case MenuCommon.MenuType.SkillFusionTop:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.IsSetRemoveButton = false;
                Menu_PartyScript.IsPartyMemberFront = false;
                Menu_PartyScript.IsInitializeFilter = true;
                switch ((MenuCommon.MenuScreenList)item_id)
                {
                    case MenuCommon.MenuScreenList.PlateDeposit:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SkillFusionPremium), false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.Pictologica:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter), false, push_return);
                        break;
                }
                break;
            case MenuCommon.MenuType.OverFusionTop:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.IsSetRemoveButton = false;
                Menu_PartyScript.IsPartyMemberFront = false;
                Menu_PartyScript.IsInitializeFilter = true;
                switch ((MenuCommon.MenuScreenList)item_id)
                {
                    case MenuCommon.MenuScreenList.PlateDeposit:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.OverFusionCharacter), false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.Pictologica:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter), false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter), false, push_return);
                        break;
                }
                break;

            case MenuCommon.MenuType.PremiumSkillFusionMain:
                if (item_id == -1)
                {
                    SoundDrv.PlaySe("se1001");
                    bool isRare = false;
                    // Any treasure among the chosen premium materials raises the rare warning on
                    // the confirm window.
                    foreach (u_item item in Menu_PartyScript.PremiumSkillFusionMaterial)
                    {
                        if (item.isTreasure())
                        {
                            isRare = true;
                            break;
                        }
                    }
                    MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[(int)MenuCommon.PremiumSkillFusionWindowID.USE_ITEM], Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "execPremiumSkillFusion", "はい", null, null, "いいえ", isRare, "レアアイテムを消費する");
                }
                break;


            case MenuCommon.MenuType.MysticMain:
                SoundDrv.PlaySe("se1001");
                Menu_PartyScript.IsSetRemoveButton = false;
                Menu_PartyScript.IsPartyMemberFront = false;
                // The only list opening here that leaves IsInitializeFilter false.
                Menu_PartyScript.IsInitializeFilter = false;
                switch ((MenuCommon.MenuScreenList)item_id)
                {
                    case MenuCommon.MenuScreenList.Pictologica:
                        MainMenuScript.changeBodyMenu("Menu_Mystic", Menu_Mystic.MenuMysticScriptObject, "dispCreateMenu", null, false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.PlateDeposit:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.AdditionalMysticWeapon), false, push_return);
                        break;
                    case MenuCommon.MenuScreenList.SearchOnOwn:
                        MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.RecycleWeapon), false, push_return);
                        break;
                }
                break;

            case MenuCommon.MenuType.MailList:
                // Every mail entry press opens the read window; the id is not used here.
                MainMenuScript.dispReadMaillWindow();
                break;

            case MenuCommon.MenuType.Information:
                // On the first information showing, a press leaves quest select mode and opens the
                // map list. Otherwise it acts as the back button.
                if (Menu_OthersScript.IsFirstInformation)
                {
                    SoundDrv.PlaySe("se1001");
                    Menu_QuestScript.IsQuestSelect = false;
                    MainMenuScript.changeBodyMenu("Menu_Quest", Menu_QuestScript.MenuQuestScriptObject, "genMapItem", null, true, true);
                }
                else
                {
                    MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
                }
                break;
            case MenuCommon.MenuType.StartingQuest:

                Utility.Log("StartingQuest " + item_id);
                SoundDrv.PlaySe("se1001");
                // Id -1 starts the quest, 999 opens guest selection, and any other id is a party
                // slot to edit.
                if (item_id == -1)//開始する
                {
                    //クエスト開始処理
                    if (!Menu_PartyScript.IsYakata)
                    {
                        u_user_party tempUserParty = MenuCommon.UserUnit.getCurrentParty();

                        bool checkLeader = true;
                        // A current party whose leader slot is empty cannot start; the
                        // NO_SET_LEADER notice is shown instead.
                        if (string.IsNullOrEmpty(tempUserParty.chara[tempUserParty.LeaderIndex]))
                        {
                            checkLeader = false;
                        }

                        if(checkLeader)
                        {
                            // Exabattlia confirms first, showing the friend point cost and calling
                            // gotoExabattlia on yes. Endless goes straight to its entry screen.
                            // Only the plain quest path sends the start request from here.
                            if( Menu_PartyScript.IsExabattlia )
                            {
                                MainMenuScript.QuestStageInitialize();
                                MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[(int)MenuCommon.ExabattliaWindowID.EXABATTLIA_START], Menu_ExaBattlia.useFriendPoint), Vector2.zero, Menu_PartyScript.MenuPartyScriptObject, "gotoExabattlia", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
                            }
                            else if(Menu_PartyScript.IsEndless)
                            {
                                MainMenuScript.changeBodyMenu("Menu_Endless", Menu_Endless.GoMyself, "startEntry", null, true, true);
                            }
                            else
                            {
                                MainMenuScript.QuestStageInitialize();

                                // The guest character id stays empty when no guest character is
                                // chosen.
                                string guestcid = string.Empty;
                                if (Menu_GuestSelectScript.GuestCharacterData != null)
                                {
                                    guestcid = Menu_GuestSelectScript.GuestCharacterData.Id;
                                }
                                List<string> guestIDs = new List<string>();
								List<int> guestSlot = new List<int>();
								// Guest item ids and their equip slots are built in the same loop,
								// so entry i of one list pairs with entry i of the other.
								if(Menu_GuestSelectScript.GuestItem != null)
								{
	                                foreach (u_item euip in Menu_GuestSelectScript.GuestItem)
	                                {
	                                    guestIDs.Add(euip.Id);
										guestSlot.Add(euip.EquipSlot);
	                                }
								}

                                //クエスト開始通信
                                bool bCheckCategorie = (MenuCommon.nowQuestCategorie == MenuCommon.QuestType.Mist) ? false : true;

                                GameObject startquestObj = new GameObject("quest_start_apiobj");
                                Quest_start comp = startquestObj.AddComponent<Quest_start>();
                                // Arguments are the category check flag, the quest group and level
                                // from GameResData, the guest user id, the guest character id and
                                // the two guest item lists; the input mask follows at once.
                                comp.startSet(bCheckCategorie,
                                              GameResData.questData.groupId,
                                              GameResData.questData.lv,
                                              false,
                                              Menu_GuestSelectScript.GuestUserID,
                                              false,
                                              guestcid,
                                              guestIDs ,
											  guestSlot );
                                MainMenuScript.dispMenuInputMask();

                                if (MainMenuScript.IsTutorial)
                                {
                                    // Moves tutorial progress up to the first of the three
                                    // milestones it does not exceed, tested in order. For example,
                                    // a value at or below QUEST_SELECT_END becomes
                                    // QUEST_SELECT_END. A value above all three is left unchanged,
                                    // and progress is saved in every case.
                                    if (MenuCommon.Tutorial2.Progress <= (int)TutorialCommon.TutoralProgressType.QUEST_SELECT_END)
                                    {
                                        MenuCommon.Tutorial2.Progress = (int)TutorialCommon.TutoralProgressType.QUEST_SELECT_END;
                                    }
                                    else if (MenuCommon.Tutorial2.Progress <= (int)TutorialCommon.TutoralProgressType.QUEST_BATTLE_END)
                                    {
                                        MenuCommon.Tutorial2.Progress = (int)TutorialCommon.TutoralProgressType.QUEST_BATTLE_END;
                                    }
                                    else if (MenuCommon.Tutorial2.Progress <= (int)TutorialCommon.TutoralProgressType.QUEST_BATTLE_RESULT_END)
                                    {
                                        MenuCommon.Tutorial2.Progress = (int)TutorialCommon.TutoralProgressType.QUEST_BATTLE_RESULT_END;
                                    }
                                    MenuCommon.SaveTutorial();
                                }
                            }
                        }
                        else
                        {
                            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.PartyWindowID.NO_SET_LEADER]);
                        }
                    }
                    else
                    {
						bool checklead = true;
						// With a fixed party, the start is refused if the list is empty or its
						// first entry is null; otherwise the current party's leader slot is
						// checked as in the quest path.
						if(Menu_PartyScript.UseFixParty)//助っ人がいない
						{
							if(Menu_PartyScript.FixParty.Count == 0)
							{
								checklead = false;
							}
							else if(Menu_PartyScript.FixParty[0] == null)
							{
								checklead = false;
							}
						}
						else
						{
	                        u_user_party checkParty = MenuCommon.UserUnit.getCurrentParty();
	                        if (string.IsNullOrEmpty(checkParty.chara[checkParty.LeaderIndex]))
	                        {
	                            checklead = false;
	                        }
						}

                        if (checklead)
                        {
                            GameObject updateobj = new GameObject("yakata_start_apiobj");
                            Yakata_start comp = updateobj.AddComponent<Yakata_start>();
                            // Starts the mansion quest with the id stored by the YakataTop case.
                            comp.startSet(Menu_YakataQuest.YakataSelectId);
                            MainMenuScript.dispMenuInputMask();
                        }
                        else
                        {
                            MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[(int)MenuCommon.PartyWindowID.NO_SET_LEADER]);
                        }
                    }
                }
                else if (item_id == 999)
                {
                    // Guest selection hides the tutorial cursor before opening, whether or not a
                    // tutorial is running.
                    TutorialCommon.SetCursorActive(false);
                    //ゲストを編成する
                    MainMenuScript.changeBodyMenu("Menu_GuestSelect", Menu_GuestSelectScript.MenuGuestSelectScriptObject, "dispGuestSelect", null, false, push_return);
                }
                else
                {
                    //選択ボタンの番号を記憶
                    Menu_ItemListScript.SelectCharacterIndex = item_id;
                    // The slot index is kept for the SelectPartyCharacter catalog case. Slot 0
                    // never offers the remove button; other slots offer it only when the current
                    // party has a character in them.
                    if (item_id == 0)
                    {
                        Menu_PartyScript.IsSetRemoveButton = false;
                    }
                    else
                    {
                        u_user_party party = MenuCommon.UserUnit.getCurrentParty();
                        if (string.IsNullOrEmpty(party.getPartySlotCharacterID( item_id )))
                        {
                            Menu_PartyScript.IsSetRemoveButton = false;
                        }
                        else
                        {
                            Menu_PartyScript.IsSetRemoveButton = true;
                        }
                    }
                    Menu_PartyScript.IsPartyMemberFront = true;
                    Menu_PartyScript.IsInitializeFilter = true;
                    MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SelectPartyCharacter), false, push_return);
                }
                break;

            case MenuCommon.MenuType.MysticRecycle:
                break;
            default:
                // Any menu type without a case logs an error with the method name and returns.
                Utility.LogError("ありえない..[" + System.Reflection.MethodBase.GetCurrentMethod().Name + "]");
                return;
        }
    }
}
