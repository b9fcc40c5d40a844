/*
 * Runs once per frame to drive the main menu, and does nothing until exaCheckFlag or initCheckSkip
 * is set. It finishes a pending quest background load, then restores an interrupted quest battle
 * or Pictlogica puzzle. While the Pictlogica top window is open, it refreshes the recovery
 * countdown. It also turns on the tutorial footer cursors and sends the Escape key to whichever
 * back action or open window applies. escapeSkip is cleared each frame, and when an earlier step
 * sets it, the general Escape handler is skipped for that frame.
 */
using System;
using UnityEngine;

public partial class MainMenuScript : MonoBehaviour {

	//== ユニティAPI ==
	void Update() {
		// Until one of these flags is set, nothing below runs, so Escape is also ignored.
		if( exaCheckFlag == false && initCheckSkip == false ) return;

		// This is polled every frame while the atlas is null. isBgLoading is cleared only once an
		// atlas arrives, so the result is applied once.
		if( isBgLoading ){
			UIAtlas atlas = QuestBgLoader.GetAtlas();
			if ( atlas != null ) {
				// The chocobo entrance background uses the dungeon size, and the filter is scaled
				// to match the background.
				if (bgLoadId == Define.BG_CHOCOBO_ENTRANCE) {
					menuQuestBG.transform.localScale		= DefineSize.MenuEffectBGSize_Dungeon;
					menuQuestBGFilter.transform.localScale	= DefineSize.MenuEffectBGSize_Dungeon;
				} else {
					menuQuestBG.transform.localScale		= DefineSize.MenuEffectBGSize_Normal;
					menuQuestBGFilter.transform.localScale	= DefineSize.MenuEffectBGSize_Normal;
				}
				menuQuestBG.atlas = atlas;
				// The sprite name pads bgLoadId to three digits, so bgLoadId 7 gives "Bat_Bg_007".
				menuQuestBG.spriteName = string.Format("Bat_Bg_{0:000}", bgLoadId);
				// If the atlas has no such sprite, both background objects are hidden instead of
				// shown.
				if( menuQuestBG.isValid ){
					// The fade runs only when the panel is not fully visible. It resets alpha to
					// 0, tweens it to 1 over 0.5 seconds, and then calls finishDispQuestBG on
					// mainMenuScriptObject. At alpha 1, the sprite is swapped with no fade.
					if( menuBGClipPanel.alpha < 1.0f ){
						menuQuestBG.gameObject.SetActive(true);
						menuQuestBGFilter.gameObject.SetActive(true);
						menuBGClipPanel.alpha = 0.0f;
						TweenAlpha ta = TweenAlpha.Begin(menuBGClipPanel.gameObject, 0.5f, 1.0f);
						ta.eventReceiver = mainMenuScriptObject;
						ta.callWhenFinished = "finishDispQuestBG";
					}
				} else {
					menuQuestBG.gameObject.SetActive(false);
					menuQuestBGFilter.gameObject.SetActive(false);
				}
				isBgLoading = false;
			}
		}
		// questResumeChecker is set here and is not cleared in this method, so the battle is
		// restored once. On later frames, control falls through to the Pictlogica check.
		if( questResumeChecker == false && QuestResData.resumeBattle.IsPlaying == true ){
			// isQuestBonus stays true only during the restore and is cleared on both exits below.
			isQuestBonus = true;
			questResumeChecker = true;
			QuestSave.LoadGuestData();

			// The stage is looked up by the selected map and quest IDs.
			m_quest QuestData = Utility.getQuestStageData( Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID );
			// If no stage matches, the save is reset, the fixed party is restored, and control
			// goes to title loading. The return also skips the Escape handling for this frame.
			if( QuestData == null ){
				QuestSave.Reset();
				// 仲間固定パーティを戻す。
				Menu_PartyScript.ReturnFixParty();
				SeqList.Title.EntryLoading();
				isQuestBonus = false;
				return;
			}
			Menu_QuestScript.updateQuestProgress();

			QuestStageInitialize();
			QuestPartyUpdate( false );

			//(仲間固定パーティ)強制で装備している武器を差し替える
			if( Menu_GuestSelectScript.GuestItem.Count > 0 ){
				// Only the first guest item with EquipSlot 0 is used. Its Iid is split into kind
				// (thousands) and id (remainder), so Iid 12034 gives kind 12 and id 34, written to
				// player slot 4.
				foreach( u_item tItem in Menu_GuestSelectScript.GuestItem ){
					if( tItem.EquipSlot == 0 ){
						int iid = tItem.Iid;
						GameResData.player[4].equipMainWeapon.id = iid % 1000;
						GameResData.player[4].equipMainWeapon.kind = iid / 1000 ;
						break;
					}
				}
			}

			// キャラクター情報のロード開始
			CharacterLoader.LoadRequestAll( 4 );

			// リーダースキルによる特別演出かどうかのチェック
			LeaderSkill.CheckSkillAwake( false );

			// The opening sequence is entered only after the character loads and the leader skill
			// check have been requested.
			SeqList.Opening.EntryLoading();

			isQuestBonus = false;
		} // 中断データ、クエストボーナスデータの再現処理
		else if( pictlogicaResumeChecker == false ){
			// The flag is set before IsPlaying is tested, so Pictlogica resume data is checked
			// exactly once, whether or not any exists.
			pictlogicaResumeChecker = true;
			if( PictResData.resumeData.IsPlaying == true ){
				menuStart();
				dispMenuInputMaskAlpha();
				// Setting exaCheckFlag keeps the gate at the top of Update open on later frames.
				exaCheckFlag = true;
				// The saved board loads as the board list starts one.
				PictResData.mondaiData.id = PictResData.resumeData.MondaiId;
				PictResData.prs = null;
				StartCoroutine( PictLoad.LoadAssets() );
				DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene( "Prs_PicrossMain" );
			}
		} // 中断データ、中断データの再現処理
	
		// This is reset every frame before the Pictlogica, WebView and illustration steps that can
		// set it.
		escapeSkip = false;

		// This runs only while the Pictlogica menu is current and its first detail window is
		// active.
		if( MenuCommon.nowMenuType == MenuCommon.MenuType.Pictlogica && menuWindowDetailList[0].activeSelf == true ){
			// Pictlogicaトップ画面で停止中。
			GameObject tObj = menuWindowDetailList[0];
			tObj.transform.localPosition = Vector3.zero;

			//　回復までの時間計算
			int	listId = PictResData.mondaiData.listId;
			// The next play time is LastPlay plus HarvestInterval seconds. The span is that time
			// minus the local current time.
			DateTime lastPlayTime = MenuCommon.PlateDataDict[listId].LastPlay;
			lastPlayTime = lastPlayTime.AddSeconds( MenuCommon.UserCore.HarvestInterval );
			TimeSpan span = lastPlayTime.Subtract( DateTime.Now );

			// These are the component fields, not totals, so a span of 1:30:15 gives 1, 30 and 15.
			int remainHours			= span.Hours;
			int remainMinutes		= span.Minutes;
			int remainSeconds		= span.Seconds;
			// A past or zero span has negative or zero components, so they are clamped to 0 and
			// the display reads 00:00:00.
			if (span.Ticks <= 0) {
				remainHours = 0;
				remainMinutes = 0;
				remainSeconds = 0;
			}
			// The countdown is stored in seconds, so 1:30:15 gives 3600 + 1800 + 15 = 5415.
			MenuCommon.PictRemainingTime = remainHours * 3600 + remainMinutes * 60 + remainSeconds;

			// Text template 24 receives hours, minutes and seconds as two-digit strings.
			string nextPlayTime	= string.Format( MenuCommon.WindowTextDataDict[24], remainHours.ToString("00"), remainMinutes.ToString("00"), remainSeconds.ToString("00") );
			GameObject textObj	= tObj.transform.Find( "TextTime" ).gameObject;
			UILabel tlabel		= textObj.GetComponent<UILabel>();
			tlabel.text			= nextPlayTime;

			// Escape closes the Pictlogica window here. Setting escapeSkip stops the general
			// handler below from acting on the same key press.
			if( Input.GetKeyDown(KeyCode.Escape) == true && Menu_PictScript.MenuPictScriptObject != null ){
				escapeSkip = true;
				Menu_PictScript.MenuPictScriptObject.GetComponent<Menu_PictScript>().closeWindow();
			}
		}

		//チュートリアル時のフッターのパーティアイコンガイドをオンにする
		if( isTutorialFooterPartyCheck == true && TutorialCommon.IsMsgEnd() == true ){
			// Clearing the flag means the cursor is enabled once, after the tutorial message ends.
			isTutorialFooterPartyCheck = false;
			footerObject.transform.Find("FooterButton2/TutorialSelectCursor").gameObject.SetActive(true);
		}
		//チュートリアル時のフッターのプレートアイコンガイドをオンにする
		if( isTutorialFooterPlateCheck == true && TutorialCommon.IsMsgEnd() == true ){
			isTutorialFooterPlateCheck = false;
			footerObject.transform.Find("FooterButton0/TutorialSelectCursor").gameObject.SetActive(true);
		}

		// Escape is handled only when not already consumed, when enabled, and when there is no
		// async change animation, API access, deploy loading or scene change.
		if( escapeSkip == false && EscapekeyEnabled == true && asyncChangeAnimationObject == null && API_Access.AccessSemaphore == false && !DeployMenuScript.DeployMenuLoading && !bodySceneChangeFlag && Input.GetKeyDown(KeyCode.Escape) == true ){ // Escapeキー入力が可能
			// The first three branches share the same list of windows that must all be closed.
			// With the back button shown and the sell window hidden, this branch presses back.
			if( menuBackButton.activeSelf == true && windowManager.isDisplayAnyWindow() == false && Utility.isDispErrorDialog() == false && isMenuWindowDisplay == false && isMailWindowDisplay == false && isMysticWindowDisplay == false && isLeaderSettingDisplay == false && Shop_AgeWindow.isOpenWindow() == false && TutorialCommon.IsActive() == false && TutorialCommon.IsMsgEnd() == true && ( MEnu_ExaEpWindow.IsMenuOpen() == false ) && sellWindowObject.activeSelf == false && IllustPreviewing == false && ItemUseWindowObject.isEnableWindow() == false && QuickMenuObject.gameObject.activeSelf == false && HelpView.gameObject.activeSelf == false && GilQuestBuyWindow.gameObject.activeSelf == false && GilQuestInfomationManager.gameObject.activeSelf == false && RookieBonusConfirmWindow.gameObject.activeSelf == false && simpleMemoriaDetailWindow.gameObject.activeSelf == false && itemGetWindow.gameObject.activeSelf == false && scripShopWindow.gameObject.activeSelf == false && collectWindow.gameObject.activeSelf == false && dailyNewsWindow.gameObject.activeSelf == false && chocoboMissionWindow.gameObject.activeSelf == false && jsOverlayWindow.gameObject.activeSelf == false && jsTransCheckWindow.gameObject.activeSelf == false ){ // Backボタンが表示&メニュー系ウィンドウが非表示中&download警告ダイアログが出てない
				// From here on, only one branch runs each frame, in this fixed order of priority.
				pushBackButton();
			} else if( menuBackButton.activeSelf == true && windowManager.isDisplayAnyWindow() == false && Utility.isDispErrorDialog() == false && isMenuWindowDisplay == false && isMailWindowDisplay == false && isMysticWindowDisplay == false && isLeaderSettingDisplay == false && Shop_AgeWindow.isOpenWindow() == false && TutorialCommon.IsActive() == false && TutorialCommon.IsMsgEnd() == true && ( MEnu_ExaEpWindow.IsMenuOpen() == false ) && sellWindowObject.activeSelf == true && IllustPreviewing == false && ItemUseWindowObject.isEnableWindow() == false && QuickMenuObject.gameObject.activeSelf == false && HelpView.gameObject.activeSelf == false && GilQuestBuyWindow.gameObject.activeSelf == false && GilQuestInfomationManager.gameObject.activeSelf == false && RookieBonusConfirmWindow.gameObject.activeSelf == false && simpleMemoriaDetailWindow.gameObject.activeSelf == false && itemGetWindow.gameObject.activeSelf == false && scripShopWindow.gameObject.activeSelf == false && collectWindow.gameObject.activeSelf == false && dailyNewsWindow.gameObject.activeSelf == false && chocoboMissionWindow.gameObject.activeSelf == false && jsOverlayWindow.gameObject.activeSelf == false && jsTransCheckWindow.gameObject.activeSelf == false ){ // Backボタンが表示&アイテム売却持&メニュー系ウィンドウが非表示中&download警告ダイアログが出てない
				// With the back button shown and the sell window open, Escape cancels selling
				// instead of going back.
				Menu_ItemListScript.MenuItemListScriptObject.GetComponent<Menu_ItemListScript>().selectSellCancelbutton();
			} else if( menuBackButton.activeSelf == false && backStateManager.Count <= 1 && windowManager.isDisplayAnyWindow() == false && Utility.isDispErrorDialog() == false && isMenuWindowDisplay == false && isMailWindowDisplay == false && isMysticWindowDisplay == false && isLeaderSettingDisplay == false && Shop_AgeWindow.isOpenWindow() == false && TutorialCommon.IsActive() == false && TutorialCommon.IsMsgEnd() == true && ( MEnu_ExaEpWindow.IsMenuOpen() == false ) && isFooterMaskDisplay == false && IllustPreviewing == false && ItemUseWindowObject.isEnableWindow() == false && QuickMenuObject.gameObject.activeSelf == false && HelpView.gameObject.activeSelf == false && GilQuestBuyWindow.gameObject.activeSelf == false && GilQuestInfomationManager.gameObject.activeSelf == false && RookieBonusConfirmWindow.gameObject.activeSelf == false && simpleMemoriaDetailWindow.gameObject.activeSelf == false && itemGetWindow.gameObject.activeSelf == false && scripShopWindow.gameObject.activeSelf == false && collectWindow.gameObject.activeSelf == false && dailyNewsWindow.gameObject.activeSelf == false && chocoboMissionWindow.gameObject.activeSelf == false && jsOverlayWindow.gameObject.activeSelf == false && jsTransCheckWindow.gameObject.activeSelf == false ){ // Backボタンが非表示&スタックが一つ以下(menu起動時)&メニュー系ウィンドウが非表示中&download警告ダイアログが出てない
				// タイトルステートへ戻るボタン押下ポップアップ表示
				SoundDrv.PlaySe("se1001");
				// With the back button hidden, at most one back state, and no footer mask, Escape
				// asks whether to return to the title. "はい" calls pushReturnToTitleButton on this
				// object.
				dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[61], Vector2.zero, this.gameObject, "pushReturnToTitleButton", "はい", null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			} else if( windowManager.closeWebView.activeSelf == true ){ // WebViewが表示中
				escapeSkip = true;
				pushWebViewCloseButton();
			} else if( IllustPreviewing == true ){ // イラストプレビュー中
				escapeSkip = true;
				closeIllustAnimation();
			} else if( ItemUseWindowObject.isEnableWindow() == true ){
				ItemUseWindowObject.selectNo();
			} else if( HelpView.gameObject.activeSelf == true ){
				HelpView.pushOk();
			} else if( GilQuestBuyWindow.gameObject.activeSelf == true ){
				GilQuestBuyWindow.pushClose();
			} else if( GilQuestInfomationManager.gameObject.activeSelf == true ){
				GilQuestInfomationManager.closeInfo();
			} else if( RookieBonusConfirmWindow.gameObject.activeSelf == true ){
				RookieBonusConfirmWindow.pushNo();
			} else if( simpleMemoriaDetailWindow.gameObject.activeSelf == true ){
				simpleMemoriaDetailWindow.close();
			} else if( itemGetWindow.gameObject.activeSelf == true ){
				SoundDrv.PlaySe("se1001");
				itemGetWindow.Close();
			} else if( scripShopWindow.gameObject.activeSelf == true ){
				scripShopWindow.selectNo();
			} else if( collectWindow.gameObject.activeSelf == true ){
				collectWindow.selectOk();
			} else if( dailyNewsWindow.gameObject.activeSelf == true ){
				dailyNewsWindow.selectOk();
			} else if( TutorialCommon.IsActive() == false && TutorialCommon.IsMsgEnd() == true ){ // チュートリアル非表示中
				if( windowManager.itemDetailOverlay.activeSelf == true ){ // アイテム詳細ウィンドウ（オーバーレイ）が表示
					defaultCloseItemDetailOverlayWindow();
				} else if( isMenuWindowDisplay == true ){
					if( windowManager.sortWindow.activeSelf == true ){ // ソートウィンドウが表示
						defaultCloseFilterSortWindow();
					} else if( windowManager.itemDetail.activeSelf == true ){ // アイテム詳細ウィンドウが表示中
						defaultCloseItemDetailWindow();
					} else {
						// A generic dialog is closed by sending its OK or No button's
						// UIButtonMessage function to the button's target, as a tap would. Other
						// window types ignore Escape.
						GameObject	cmnWin	= menuWindowList[(int)menuWindowType];
						switch( menuWindowType ){
						case MenuCommon.WindowType.OK :
							UIButtonMessage okButton = cmnWin.transform.Find("OKButton/Button1").GetComponent<UIButtonMessage>();
							okButton.target.SendMessage( okButton.functionName );
							break;
						case MenuCommon.WindowType.YES_NO :
							UIButtonMessage noButton = cmnWin.transform.Find("NoButton/Button2").GetComponent<UIButtonMessage>();
							noButton.target.SendMessage( noButton.functionName );
							break;
						default :
							break;
					}
					}
				} else if( isMysticWindowDisplay == true ){
					// Closing the mystic detail also hides tapDetailObject. While the mystic
					// window is open without its detail, Escape does nothing.
					if( windowManager.mysticDetail.active == true ){ // 【召喚石】詳細ウィンドウが表示中
						defaultCloseMysticDetailWindow();
						windowManager.tapDetailObject.SetActive( false );
					}
				} else if( isLeaderSettingDisplay == true ){
					if( windowManager.leaderSetting.active == true ){
						defaultCloseLeaderSettingWindow();
					}
				} else if( QuickMenuObject.gameObject.activeSelf == true ){
					// The rest of this chain is checked only when no menu, mystic or
					// leader-setting window is flagged as displayed.
					QuickMenuObject.cancelQuickMenu();
				} else if( chocoboMissionWindow.gameObject.activeSelf == true ){
					chocoboMissionWindow.selectOk();
				} else if( jsOverlayWindow.gameObject.activeSelf == true ){
					jsOverlayWindow.touchMask();
				} else if( jsTransCheckWindow.gameObject.activeSelf == true ){
					jsTransCheckWindow.touchMask();
				}
			}
		}
	}
}
