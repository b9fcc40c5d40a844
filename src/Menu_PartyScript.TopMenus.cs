/*
 * Runs the party menu's top-level screens: it animates paged status panels every frame, reopens
 * the leader selection window when needed, and switches between the party, fusion, alchemy, skill
 * fusion, over fusion and mystic top menus. Every set*TopMenu method follows one order: it sets
 * the main menu header, category, UI flags and material window text, hides all party submenus
 * through allPartyMenuObjectDisable, moves its own root to the local origin and shows it, then
 * calls scrollReset. LateUpdate reads page flags that other code sets and keeps the slide offsets
 * statusPageMove and premiumPageMove across frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Menu_PartyScript : BodyMenuBase
{
    /// <summary>
    /// Runs after every Update in the frame. The page sliding only happens while the slot and
    /// equipment edit screen is active, so the offsets keep their last values while it is hidden.
    /// </summary>
    void LateUpdate()
    {
        if(slotEquipEditMenuObject.activeSelf)
        {
            if(statusTabMode == StatusTabType.AllParam)
            {
                // The offset moves by StatusPageMoveSpeed per frame, toward the maximum when page
                // one is shown and toward the minimum otherwise, and the clamp then stops it at
                // either end. For example, with a speed of 10, a maximum of 100 and a current
                // offset of 95, the next frame gives 105, which is clamped to 100.
                if (dispPageOne)
                    statusPageMove += StatusPageMoveSpeed;
                else
                    statusPageMove -= StatusPageMoveSpeed;
                statusPageMove = Mathf.Clamp(statusPageMove, StatusPageMoveMin, StatusPageMoveMax);
                // Both pages add the same offset to their own base position, so they slide
                // together and keep the same spacing between them.
                statusPage1Object.transform.localPosition = new Vector3(StatusPage1BasePosition.x + statusPageMove, StatusPage1BasePosition.y, StatusPage1BasePosition.z);
                statusPage2Object.transform.localPosition = new Vector3(StatusPage2BasePosition.x + statusPageMove, StatusPage2BasePosition.y, StatusPage2BasePosition.z);
            }
            if(statusTabMode == StatusTabType.PremiumSkill)
            {
                // For these two character ids the premium panel has more than two pages. The
                // target offset is StatusPageMoveMin times dispCosmosPage, and the offset steps
                // toward it, then snaps to it so it never passes the target. For example, with a
                // minimum of -100 and page 2 the target is -200; from -190 with a speed of 20 the
                // next value would be -210, so it is set to -200.
                if (selectStatusDetail.Cid == Define.CID_KINGLEO || selectStatusDetail.Cid == Define.CID_SEMIH)
                {
                    // コスモス
                    float limit = StatusPageMoveMin * dispCosmosPage;
                    if (premiumPageMove < limit)
                    {
                        premiumPageMove += StatusPageMoveSpeed;
                        if (premiumPageMove > limit) premiumPageMove = limit;
                    }
                    else if(premiumPageMove > limit)
                    {
                        premiumPageMove -= StatusPageMoveSpeed;
                        if (premiumPageMove < limit) premiumPageMove = limit;
                    }
                }
                else
                {
                    // Every other character uses the same two-page toggle and clamp as the status
                    // pages.
                    if (dispPremiumPageOne)
                        premiumPageMove += StatusPageMoveSpeed;
                    else
                        premiumPageMove -= StatusPageMoveSpeed;
                    premiumPageMove = Mathf.Clamp(premiumPageMove, StatusPageMoveMin, StatusPageMoveMax);
                }
                // All five premium pages share premiumPageMove, so the whole strip slides as one
                // block against the fixed base positions.
                premiumPage1Object.transform.localPosition = new Vector3(StatusPage1BasePosition.x + premiumPageMove, StatusPage1BasePosition.y, StatusPage1BasePosition.z);
                premiumPage2Object.transform.localPosition = new Vector3(StatusPage2BasePosition.x + premiumPageMove, StatusPage2BasePosition.y, StatusPage2BasePosition.z);
                premiumPage3Object.transform.localPosition = new Vector3(StatusPage3BasePosition.x + premiumPageMove, StatusPage3BasePosition.y, StatusPage3BasePosition.z);
                premiumPage4Object.transform.localPosition = new Vector3(StatusPage4BasePosition.x + premiumPageMove, StatusPage4BasePosition.y, StatusPage4BasePosition.z);
                premiumPage5Object.transform.localPosition = new Vector3(StatusPage5BasePosition.x + premiumPageMove, StatusPage5BasePosition.y, StatusPage5BasePosition.z);
            }
        }
        if(partyOrganizeRootObject.activeSelf || startingQuestObject.activeSelf)
        {
            // This check runs every frame while the organize or starting quest root is visible, so
            // it keeps calling dispLeaderSettingWindow on later frames for as long as the display
            // flag stays false and the other two flags still hold.
            if (MainMenuScript.IsLeaderSettingDisplay == false && SkipLeaderReopen == false && IsLeaderSelect == true && !MainMenuScript.IsLeaderSettingDisplay)
            {
                // 内部データはリーダー設定中みたいになっちゃってるけど実は始まってないので
                // リーダー選択ウィンドウを開く
                MainMenuScript.dispLeaderSettingWindow();
            }
        }
    }

	//==================================================
	// メニュー公開関数
	//==================================================
	public override GameObject Initialize()
    {
        // Starts with every party submenu hidden and returns this menu's own GameObject to the
        // caller.
        allPartyMenuObjectDisable();
        return this.gameObject;
    }

    //==================================================
    // メニュー内部関数
    //==================================================
	private void allPartyMenuObjectDisable()		// すべてのパーティメニューの表示をオフにする
	{
		// Every submenu root must be listed here, because each set*TopMenu relies on this method
		// to clear the previous screen before it shows its own root.
		partyTopMenuObject.SetActive(false);
        partyOrganizeRootObject.SetActive(false);
        slotEquipEditMenuObject.SetActive(false);
        recipeListObject.SetActive(false);
        exFusionMenuObject.SetActive(false);
		alchemyRecipeListObject.SetActive(false);
		alchemyMenuObject.SetActive(false);
		startingQuestObject.SetActive(false);
        execFusionObject.SetActive(false);
		execAlchemyObject.SetActive(false);
		skillFusionRecipeListObject.SetActive(false);
		skillFusionMenuObject.SetActive(false);
		overFusionMenuObject.SetActive(false);
		fusionTopMenuObject.SetActive(false);
		alchemyTopMenuObject.SetActive(false);
		skillFusionTopMenuObject.SetActive(false);
		premiumSkillFusionMenuObject.SetActive(false);
		overFusionTopMenuObject.SetActive(false);
		plusFusionMenuObject.SetActive(false);
		mysticTopMenuObject.SetActive(false);
        // These two are component references rather than GameObjects, so their gameObject is the
        // object that gets switched off.
        weaponMasteryTop.gameObject.SetActive(false);
        weaponMasteryMaterial.gameObject.SetActive(false);
		mysticRecycleMenuObject.SetActive(false);
        plusUpOverLimitObject.SetActive(false);
	}

	private void scrollReset()									// スクロールの座標とバックグラウンド領域を初期化する
	{
		// Each list goes back to its local origin and its BodyCommonDraggableSetting clipping is
		// reset, so a newly opened menu does not keep an earlier scroll position. If the component
		// is missing, GetComponent returns null and the call throws.
		alchemyRecipeListObject.transform.localPosition = Vector3.zero;
        alchemyRecipeListObject.GetComponent<BodyCommonDraggableSetting>().clippingReset();
        recipeListObject.transform.localPosition = Vector3.zero;
        recipeListObject.GetComponent<BodyCommonDraggableSetting>().clippingReset();
        skillFusionRecipeListObject.transform.localPosition = Vector3.zero;
        skillFusionRecipeListObject.GetComponent<BodyCommonDraggableSetting>().clippingReset();
        weaponMasteryTop.transform.localPosition = Vector3.zero;
        weaponMasteryTop.transform.GetComponent<BodyCommonDraggableSetting>().clippingReset();
    }

	// IDかぶり禁止のテスト用
	public static void InitFixParty()
    {
		// The static list is created only on first use. It is then cleared and filled with five
		// null entries, so every call leaves it with a count of exactly five.
		if(FixParty == null)
			FixParty = new List<m_yakata_memoria>();

		FixParty.Clear ();

		for(int i=0; i< 5; i++)
		{
			FixParty.Add(null);
		}
    }

	private void setPartyTopMenu()
	{
		// Unlike the other top menus, the party top gets an empty subheading and no ReturnButton
		// flag.
		MainMenuScript.setSubCategoryName(string.Empty, false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		// Each top menu reads its own key from ActivityTextDataDict: 8 here, and 9 to 13 in the
		// other menus. The indexer throws if the key is absent.
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[8]);
        MainMenuScript.hideQuestBG();

		allPartyMenuObjectDisable();

		partyTopMenuObject.transform.localPosition = Vector3.zero;
		partyTopMenuObject.SetActive(true);
        if (MainMenuScript.IsTutorial)
        {
            // 始めの方のチュートリアル中のみ使用できない
            if (MenuCommon.Tutorial2.Progress == 6 || MenuCommon.Tutorial2.Progress == 5)
            {
                // At tutorial progress 5 or 6, TopItem0, 2, 3 and 4 are disabled and only TopItem1
                // can be pressed. Transform.Find returns null if a child name does not match, and
                // the GetComponent call on it would then throw.
                partyTopMenuObject.transform.Find("TopItem0").GetComponent<UIButton>().isEnabled = false;
                partyTopMenuObject.transform.Find("TopItem2").GetComponent<UIButton>().isEnabled = false;
                partyTopMenuObject.transform.Find("TopItem3").GetComponent<UIButton>().isEnabled = false;
                partyTopMenuObject.transform.Find("TopItem4").GetComponent<UIButton>().isEnabled = false;

                if (MainMenuScript.TutorialUtilityFlag == false)		// ウィンドウが閉じた後はカーソルを戻さなくていい
                {
                    tutorialCommonCursorCheckFlag = true;

                    // カーソルをステータスボタンに移動させる
                    TutorialCommon.SetCursorActive(false);
                    // The cursor is placed 250 units to the left of TopItem1 and 10 units closer
                    // on z, so it points at that button.
                    TutorialCommon.SetCursorPos(partyTopMenuObject.transform.Find("TopItem1").localPosition + new Vector3(-250, 0, -10));
                    TutorialCommon.SetContinue(0);		// 00_01
                }
            }
        }

		// イベント
		if (MenuCommon.EventParameter.FusionExp != 1.0M || MenuCommon.EventParameter.FusionExcellent != 1.0M)
        {
			// When either fusion multiplier differs from 1.0, TopItem3 shows its event banner, and
			// its Place child moves up from y 5 to y 10 to make room.
			partyTopMenuObject.transform.Find("TopItem3/Place").localPosition = new Vector3(0, 10, -10);
			partyTopMenuObject.transform.Find("TopItem3/OptionWindow").gameObject.SetActive(true);
			partyTopMenuObject.transform.Find("TopItem3/OptionInfomation").gameObject.SetActive(true);
			partyTopMenuObject.transform.Find("TopItem3/OptionTime").gameObject.SetActive(true);

			EventNewsString eventNews = partyTopMenuObject.transform.Find("TopItem3/OptionInfomation").GetComponent<EventNewsString>();
			// The list is rebuilt on every visit. A multiplier keeps its decimal scale when
			// formatted, so 2.0M gives "獲得経験値2.0倍！".
			eventNews.StringList.Clear();
            if (MenuCommon.EventParameter.FusionExp != 1.0M)
            {
                eventNews.StringList.Add (string.Format ("獲得経験値{0}倍！", MenuCommon.EventParameter.FusionExp));
            }
            if (MenuCommon.EventParameter.FusionExcellent != 1.0M)
            {
                eventNews.StringList.Add (string.Format ("Excellent発生率 {0}倍！", MenuCommon.EventParameter.FusionExcellent));
            }
			// Any configured FusionText replaces the generated multiplier lines entirely rather
			// than being added after them.
			if (MenuCommon.EventParameter.FusionText.Count > 0)
			{
				eventNews.StringList.Clear();
				foreach (string msg in MenuCommon.EventParameter.FusionText)
				{
					eventNews.StringList.Add(msg);
				}
			}
			eventNews.startAnimation();
            if (MenuCommon.EventParameter.FusionLimitedEnd.HasValue)
            {
                // The remaining time is measured against local DateTime.Now, and only the largest
                // unit is shown. For example, 1 day 3 hours shows as "のこり1日" and 5 hours shows as
                // "のこり5時間". Spans over 50 days, and spans that have already passed (such as -30
                // minutes, where every part is zero or negative), leave the text empty, and the
                // label is then hidden.
                TimeSpan span = MenuCommon.EventParameter.FusionLimitedEnd.Value - DateTime.Now;
                string text = string.Empty;
                if (span.Days > 0)
                {
                    if (span.Days <= 50)
                        text = string.Format("のこり{0}日", span.Days);
                }
                else if (span.Hours > 0)
                {
                    text = string.Format("のこり{0}時間", span.Hours);
                }
                else if (span.Minutes >= 0)
                {
                    text = string.Format("のこり{0}分", span.Minutes);
                }
                if (!string.IsNullOrEmpty(text))
                {
                    partyTopMenuObject.transform.Find("TopItem3/OptionTime").GetComponent<UILabel>().text = text;
                }
                else
                {
                    partyTopMenuObject.transform.Find("TopItem3/OptionTime").gameObject.SetActive(false);
                }
            }
            else
            {
                partyTopMenuObject.transform.Find("TopItem3/OptionTime").gameObject.SetActive(false);
            }
        }
        else
        {
			partyTopMenuObject.transform.Find("TopItem3/Place").localPosition = new Vector3(0, 5, -10);
			partyTopMenuObject.transform.Find("TopItem3/OptionWindow").gameObject.SetActive(false);
			partyTopMenuObject.transform.Find("TopItem3/OptionInfomation").gameObject.SetActive(false);
			partyTopMenuObject.transform.Find("TopItem3/OptionTime").gameObject.SetActive(false);
        }
		// Same banner logic as TopItem3, but for TopItem4, driven by the alchemy multipliers,
		// AlchemyText and AlchemyLimitedEnd.
		if (MenuCommon.EventParameter.AlchemyExp != 1.0M || MenuCommon.EventParameter.AlchemyExcellent != 1.0M)
        {
			partyTopMenuObject.transform.Find("TopItem4/Place").localPosition = new Vector3(0, 10, -10);
			partyTopMenuObject.transform.Find("TopItem4/OptionWindow").gameObject.SetActive(true);
			partyTopMenuObject.transform.Find("TopItem4/OptionInfomation").gameObject.SetActive(true);
			partyTopMenuObject.transform.Find("TopItem4/OptionTime").gameObject.SetActive(true);
			EventNewsString eventNews = partyTopMenuObject.transform.Find("TopItem4/OptionInfomation").GetComponent<EventNewsString>();
			eventNews.StringList.Clear();
            if (MenuCommon.EventParameter.AlchemyExp != 1.0M)
            {
                eventNews.StringList.Add (string.Format ("獲得経験値{0}倍！", MenuCommon.EventParameter.AlchemyExp));
            }
            if (MenuCommon.EventParameter.AlchemyExcellent != 1.0M)
            {
                eventNews.StringList.Add (string.Format ("Excellent発生率 {0}倍！", MenuCommon.EventParameter.AlchemyExcellent));
            }
			if (MenuCommon.EventParameter.AlchemyText.Count > 0)
			{
				eventNews.StringList.Clear();
				foreach (string msg in MenuCommon.EventParameter.AlchemyText)
				{
					eventNews.StringList.Add(msg);
				}
			}
			eventNews.startAnimation();
			if (MenuCommon.EventParameter.AlchemyLimitedEnd.HasValue)
			{
				TimeSpan span = MenuCommon.EventParameter.AlchemyLimitedEnd.Value - DateTime.Now;
				string text = string.Empty;
				if (span.Days > 0)
				{
					if (span.Days <= 50)
						text = string.Format("のこり{0}日", span.Days);
				}
				else if (span.Hours > 0)
				{
					text = string.Format("のこり{0}時間", span.Hours);
				}
				else if (span.Minutes >= 0)
				{
					text = string.Format("のこり{0}分", span.Minutes);
				}
				if (!string.IsNullOrEmpty(text))
				{
					partyTopMenuObject.transform.Find("TopItem4/OptionTime").GetComponent<UILabel>().text = text;
				}
				else
				{
					partyTopMenuObject.transform.Find("TopItem4/OptionTime").gameObject.SetActive(false);
				}
			}
			else
			{
				partyTopMenuObject.transform.Find("TopItem4/OptionTime").gameObject.SetActive(false);
			}
		}
        else
        {
			partyTopMenuObject.transform.Find("TopItem4/Place").localPosition = new Vector3(0, 5, -10);
			partyTopMenuObject.transform.Find("TopItem4/OptionWindow").gameObject.SetActive(false);
			partyTopMenuObject.transform.Find("TopItem4/OptionInfomation").gameObject.SetActive(false);
			partyTopMenuObject.transform.Find("TopItem4/OptionTime").gameObject.SetActive(false);
        }

		// Called last, after the visible root has been chosen, so every list starts from its
		// origin no matter which menu was open before.
		scrollReset();
	}

	/// <summary>
	/// Same sequence as the party top, but with a subheading and a ReturnButton. The party top root
	/// is hidden by allPartyMenuObjectDisable like every other submenu.
	/// </summary>
	private void setFusionTopMenu()
	{
		// サブカテゴリの見出しを設定する処理
		MainMenuScript.setSubCategoryName("フュージョン", false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[9]);
		allPartyMenuObjectDisable();

		fusionTopMenuObject.transform.localPosition = Vector3.zero;
		fusionTopMenuObject.SetActive(true);

		scrollReset();
	}

	/// <summary>
	/// Like the party top, this menu also hides the quest background.
	/// </summary>
	private void setAlchemyTopMenu()
	{
		// サブカテゴリの見出しを設定する処理
		MainMenuScript.setSubCategoryName("錬金", false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[12]);
		allPartyMenuObjectDisable();

		alchemyTopMenuObject.transform.localPosition = Vector3.zero;
		alchemyTopMenuObject.SetActive(true);

        //クエスト画面を非表示
		MainMenuScript.hideQuestBG();

		scrollReset();
	}

	private void setSkillFusionTopMenu()
	{
		MainMenuScript.setSubCategoryName("スキルフュージョン", false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[10]);
		allPartyMenuObjectDisable();

		skillFusionTopMenuObject.transform.localPosition = Vector3.zero;
		skillFusionTopMenuObject.SetActive(true);

		scrollReset();

		// The skill fusion menu tutorial is only requested when the main tutorial is not running.
		if(MainMenuScript.IsTutorial == false)
			MenuCommon.SetMenuTutorial(TutorialCommon.eMenuTuto.skillFusion);
	}

//-------------------------------------------------
/// <summary>
/// オーバーフュージョントップメニュー
/// </summary>
    private void setOverFusionTopMenu()
    {
        MainMenuScript.setSubCategoryName("オーバーフュージョン", false);
        MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
        MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
        MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[11]);
        allPartyMenuObjectDisable();

        overFusionTopMenuObject.transform.localPosition = Vector3.zero;
        overFusionTopMenuObject.SetActive(true);

        scrollReset();
    }

	/// <summary>
	/// Unlike the other menus, this one shows the quest background, using the index
	/// Menu_Mystic.MysticMenuBGNo converted to int.
	/// </summary>
	private void setMysticTopMenu()
	{
		MainMenuScript.setSubCategoryName("ミスティックウェポン", false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[13]);
		allPartyMenuObjectDisable();

		mysticTopMenuObject.transform.localPosition = Vector3.zero;
		mysticTopMenuObject.SetActive(true);

		MainMenuScript.dispQuestBG((int)Menu_Mystic.MysticMenuBGNo);

		scrollReset();

		// Each call creates a new GameObject at the scene root, attaches Info_itemachieve to it
		// and calls startCheck on that instance.
		GameObject obj = new GameObject("info_itemachieve_apiobj");
		Info_itemachieve item = obj.AddComponent<Info_itemachieve>();
		item.startCheck();
	}
}
