/*
 * Runs the main menu's overlay layer: item and memoria detail windows, the equip-removal check,
 * the leader setting plate, input masks, the illustration preview, the footer and header lock,
 * header characters, the quest start buttons, the help button and scroll bar layout. Each window
 * is a child object of windowManager that is shown by resetting its localPosition and calling
 * SetActive(true), and hidden by SetActive(false). Static flags such as isMenuWindowDisplay,
 * isMysticWindowDisplay, isLeaderSettingDisplay, IllustPreviewing and isFooterMaskDisplay record
 * what is open. checkEquip stores the target item in quickRemoveTargetItem, and pushQuickRemoveOK
 * reads it later when the player confirms. The illustration preview opens and closes through
 * tweens that call back into this component by method name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MultiPlayMenu;

public partial class MainMenuScript : MonoBehaviour {
	// ギア装備解除ボタンを押下したとき
	void selectGearRemove() {
		// 決定SE
		SoundDrv.PlaySe("se1001");

		// アイテム詳細を閉じる
		closeItemDetailWindow();

		// ギア編集画面に戻る
		Menu_Gear.MenuGear.gearMain.removeSelectGear();
	}

	// 装備解除ボタンを押下したときの処理
	public static void checkEquip(u_item item_data) {

		// 上書き装備者
		u_character overwrite_equip_own = null;
		// 装備解除可能か
		bool is_allow_remove = false;
		// この編成中の装備か
		bool is_edit_party = false;

		// A null item leaves the owner null and both flags false, but the item is still stored and
		// the equip window is still filled with those defaults.
		if (item_data != null) {

			// 現在の編成番号
			int current_party_no;
			// In leader selection mode the preset checks below run against Define.LEADER_PID
			// instead of the current party number.
			if (Menu_PartyScript.IsLeaderSelect) {
				current_party_no = Define.LEADER_PID;
			} else {
				current_party_no = MenuCommon.UserUnit.CurrentPartyNo;
			}

			//装備解除できなくなる原因が、上書き装備に起因する場合は【装備確認用】フォーマット(既存部分に【●●●●上書き装備者】を含めたもの)で表示
			//装備解除できなくなる原因が、編成解除以外に起因する場合は通常の警告メッセージを表示

			// リーダー装備だったら
			if(MenuCommon.UserItem.LeaderItemID.Contains(item_data.Id)) {
				// リーダー助っ太郎
				overwrite_equip_own = MenuCommon.UserUnit.PossData[MenuCommon.UserUnit.LeaderID];
				// Leader gear can't be removed here. The owner shown is the leader character
				// looked up through LeaderID, not the item's OwnerId.
				is_allow_remove = false;
				is_edit_party = false;
			}
			// プリセット上書き装備だったら装備者を表示
			else if (MenuCommon.isPresetEquip(current_party_no, item_data.Id)) {
				// The item is a preset override in the party being edited, so the owner comes from
				// the item's own OwnerId and removal stays blocked.
				overwrite_equip_own = MenuCommon.UserUnit.PossData[item_data.OwnerId];
				is_allow_remove = false;
				is_edit_party = false;
			}
			// 他のプリセットに編成されているかを調べる
			else {
				// Scans preset numbers 0 to 4, skips the current one and stops at the first preset
				// that holds the item. For example, with current party 2 it checks 0, 1, 3 and 4
				// in that order.
				bool is_find = false;
				u_character find_char = null;
				for(int i = 0; i < 5; ++i) {
					if (i == current_party_no) {
						continue;
					}
					find_char = MenuCommon.findPresetEquip(i, item_data.Id);
					if (find_char != null) {
						is_find = true;
						break;
					}
				}
				// A hit in another preset blocks removal, and is_edit_party marks that the block
				// comes from a different party's formation.
				if (is_find) {
					overwrite_equip_own = find_char;
					is_allow_remove = false;
					is_edit_party = true;
				}
				// 上書き装備しているかを判定
				else if (!string.IsNullOrEmpty(item_data.OwnerId)) {
					overwrite_equip_own = MenuCommon.UserUnit.PossData[item_data.OwnerId];
					is_allow_remove = true;
					is_edit_party = false;
				}
			}
		}

		// The method is static, so the item is kept on the scene's MainMenuScript component, where
		// pushQuickRemoveOK will pick it up.
		mainMenuScriptObject.GetComponent<MainMenuScript>().quickRemoveTargetItem = item_data;

		// The "Equip" child of the item detail window receives the owner and the two flags that
		// decide its message format.
		EquipWindow script_equip = mainMenuScript.windowManager.itemDetail.transform.Find("Equip").GetComponent<EquipWindow>();
		script_equip.dispEquipMemoria(overwrite_equip_own, is_allow_remove, is_edit_party);
	}

	public static void dispItemDetailOverlayWindow(Define.eItemType type, int id) {
		
		// Nothing is shown while the body scene is changing.
		if(!bodySceneChangeFlag) {
			Transform detailWindow = mainMenuScript.windowManager.itemDetailOverlay.transform.Find("Detail");
			if(detailWindow != null) {
				// Destroy only takes effect at the end of the frame. Renaming the old window first
				// keeps the new "Detail" from being confused with it by any Find in the same
				// frame.
				detailWindow.name = "del";
				UnityEngine.Object.Destroy(detailWindow.gameObject);
			}
			
			GameObject obj = UnityEngine.Object.Instantiate(mainMenuScriptObject.GetComponent<MainMenuScript>().ItemDetailPrefab) as GameObject;
			// Assigning transform.parent keeps the world transform, so the local position and
			// scale are set explicitly right after.
			obj.transform.parent = mainMenuScript.windowManager.itemDetailOverlay.transform;
			obj.name = "Detail";

			obj.transform.localPosition = new Vector3(0, 0, -1850);
			obj.transform.localScale = Vector3.one;

			DetailItemData detailData = obj.GetComponent<DetailItemData>();
			detailData.dispDetailData(type, id, 0, DetailItemData.ButtonType.None, string.Empty, string.Empty, true, true);

			// The overlay root is moved back to the origin before activation, the same pattern
			// used by every other window here.
			mainMenuScript.windowManager.itemDetailOverlay.transform.localPosition = Vector3.zero;
			mainMenuScript.windowManager.itemDetailOverlay.SetActive(true);
		}
	}
	
	void defaultCloseItemDetailWindow() {
		// キャンセルSE
		SoundDrv.PlaySe("se1001");

		// Plays the same SE id as the decide buttons, then closes the window through the static
		// path.
		closeItemDetailWindow();
	}
	
	/// <summary>
	/// Unlike the overlay variant, closing this window also clears isMenuWindowDisplay.
	/// </summary>
	public static void closeItemDetailWindow() {
		mainMenuScript.windowManager.itemDetail.SetActive(false);
		
		isMenuWindowDisplay = false;
	}

	// 装備解除におけるOK
	void pushQuickRemoveOK(){
		// Reads the item stored by the last checkEquip. If it is null the button does nothing, not
		// even the SE.
		u_item item_data = mainMenuScriptObject.GetComponent<MainMenuScript>().quickRemoveTargetItem;

		if(item_data!=null){
			// 決定SE
			SoundDrv.PlaySe("se1001");

			// A new GameObject hosts the Item_setequip component, which carries out the equip
			// change for this item id.
			GameObject itemSetCtrlObj = new GameObject("item_setequip_apiobj");
			Item_setequip script = itemSetCtrlObj.AddComponent<Item_setequip>();
			script.startSet(item_data.Id, string.Empty, 0, true, true);
		}
	}
	
	// アイテム詳細を閉じるボタン(Overlay用)
	void defaultCloseItemDetailOverlayWindow() {
		// キャンセルSE
		SoundDrv.PlaySe("se1001");
		
		closeItemDetailOverlayWindow();
	}
	
	public static void closeItemDetailOverlayWindow() {
		// Only hides the overlay. No display flag is tied to it.
		mainMenuScript.windowManager.itemDetailOverlay.SetActive(false);
	}
	
	

	// --------------------------------
	// メモリア装備詳細ウィンドウ
	// --------------------------------
	public static void dispMysticDetailWindow(m_mystic_additional additional_data) {
		// The flag is raised before the window is filled and shown.
		isMysticWindowDisplay = true;
		mainMenuScript.windowManager.mysticDetail.GetComponent<MysticDetail>().setWindow(additional_data);
		mainMenuScript.windowManager.mysticDetail.transform.localPosition = Vector3.zero;
		mainMenuScript.windowManager.mysticDetail.SetActive(true);
	}
	
	void defaultCloseMysticDetailWindow() {
		// キャンセルSE
		SoundDrv.PlaySe("se1001");
		
		closeMysticDetailWindow();
	}
	
	public static void closeMysticDetailWindow() {
		// Clears the flag together with hiding the window, mirroring dispMysticDetailWindow.
		mainMenuScript.windowManager.mysticDetail.SetActive(false);
		isMysticWindowDisplay = false;
	}

	// --------------------------------
	// リーダーガイドキャラクター詳細ウィンドウ
	// --------------------------------
	public static void dispLeaderSettingWindow(u_character char_data, List<u_item> item_data_list) {
		// Shows the leader plate and fills it from char_data and item_data_list. Displayed HP is
		// the character's HP plus fusion bonuses plus gear HP, floored and never below 1.
		isLeaderSettingDisplay = true;
		mainMenuScript.windowManager.leaderSetting.transform.localPosition = Vector3.zero;
		mainMenuScript.windowManager.leaderSetting.SetActive(true);

		GameObject plateObj = mainMenuScript.windowManager.leaderSetting.transform.Find("Set/Plate").gameObject;
		plateObj.GetComponent<LongtapButton>().Initialize();
		m_unit_character charData = char_data.getUnitData();
		int unitJobSkillId = char_data.getUnitBaseJobSkillID();

		// Hands the character to the plate's CatalogItemOption before the slots and labels are
		// filled.
		plateObj.GetComponent<CatalogItemOption>().CharacterStatus = char_data;		

		//初期ステータスにギア分のステータスを透過させる必要がある…
		int calcHp = char_data.Hp;
		// Gear HP is summed as a float and only floored once, in the HP label, except that each
		// weapon's part is floored on its own.
		float gearHp = 0f;
		// item_data_list must hold at least five entries. Entry i drives the UI slot "Slot_{i+1}",
		// and a null entry shows the empty frame.
		for(int i = 0; i < 5; i++){
			u_item temp_gear = item_data_list[i];
			
			if(temp_gear != null){
				// EquipSlot 0 is treated as a weapon: its HP is scaled by the character's ratio
				// for that weapon kind and floored. For example, Hp 105 with ratio 0.8 adds 84.
				if (temp_gear.EquipSlot == 0) {
					m_unit_weapon weapon_data = (m_unit_weapon)(temp_gear.getEquipData());
					float weapon_hp_rate = char_data.getWeaponStatusRatio(weapon_data.Kind);
					gearHp += Mathf.FloorToInt(temp_gear.Hp * weapon_hp_rate);
				}
				else {
					// Accessories count only when they are enabled for the character's job skill.
					// The flat HP comes from the item when isGearEquip is true, and from the
					// master data otherwise. The percentage uses calcHp, which here is still the
					// bare char_data.Hp because the fusion bonus is added after the loop. For
					// example, Hp 2000 with HpRate 10 adds 200.
					m_unit_ability accessory_data = (m_unit_ability)temp_gear.getEquipData();
					if (accessory_data.isJobSkillAccessoryEnable(unitJobSkillId)) {
						//固定ステータス + 個体値ステータス合成
						if (temp_gear.isGearEquip()) {
							gearHp += (float)temp_gear.Hp;
						} else {
							gearHp += (float)accessory_data.Hp;
						}
						//アビ％計算
						gearHp += (float)calcHp * ((float)accessory_data.HpRate / 100f);
					}
				}
				
				// Filled slot: shows the item icon and its rarity frame and hides the empty-slot
				// frame.
				GameObject involIconObj = plateObj.transform.Find( "Slot_"+(i+1)+"/SlotIcon" ).gameObject;
				involIconObj.SetActive( true );
				involIconObj.GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
				involIconObj.GetComponent<UISprite>().spriteName = temp_gear.getIconName();

				// アイテムレアリティ枠
				GameObject itemLareObj = plateObj.transform.Find("Slot_" + (i + 1) + "/SlotRareFrame").gameObject;
				itemLareObj.SetActive(true);
				itemLareObj.GetComponent<UISprite>().spriteName = MenuCommon.GetItemRarityFrameSprName(temp_gear);

				// 空スロット
				plateObj.transform.Find("Slot_" + (i + 1) + "/Empty_SlotRareFrame").gameObject.SetActive(false);
			}else{
				// Empty slot: the reverse, so no icon from an earlier display is left visible.
				plateObj.transform.Find( "Slot_"+(i+1)+"/SlotIcon" ).gameObject.SetActive( false );
				plateObj.transform.Find("Slot_" + (i + 1) + "/SlotRareFrame").gameObject.SetActive(false);
				plateObj.transform.Find("Slot_" + (i + 1) + "/Empty_SlotRareFrame").gameObject.SetActive(true);
			}
		}

		//HPにスロット補正を入れる
		calcHp += char_data.getStatus(u_character.Status.HP, u_character.GetArea.OVERFUSION |  u_character.GetArea.PLUSFUSION);

		GameObject iconObj = plateObj.transform.Find("Character").gameObject;
		iconObj.SetActive( true);
		iconObj.GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
		// The gid is padded to three digits, so gid 7 gives "Menu_Job_007_0".
		iconObj.GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", char_data.getGid());
		
		GameObject labelCharaNameObj = plateObj.transform.Find("Text_CharaName").gameObject;
		labelCharaNameObj.GetComponent<UILabel>().text = string.Format("{0}",char_data.getName());
		GameObject labelLv = plateObj.transform.Find("HP/Text_LvNum").gameObject;
		// A character at the level cap shows MenuCommon.LvMaxString instead of the number.
		if(char_data.isLimitLv()) {
			labelLv.GetComponent<UILabel>().text = MenuCommon.LvMaxString;
		}
		else {
			labelLv.GetComponent<UILabel>().text = char_data.Lv.ToString();
		}

		//メモリアグレード表示
		UISprite memoriaGrade = plateObj.transform.Find("MemoriaGrade").GetComponent<UISprite>();
		string setMeIconName = MenuCommon.getGradeIconName( char_data );
		// An empty grade icon name hides the grade sprite instead of showing a blank one.
		if (!string.IsNullOrEmpty( setMeIconName )) {
			memoriaGrade.spriteName = setMeIconName;
			memoriaGrade.gameObject.SetActive( true );
		}else {
			memoriaGrade.gameObject.SetActive( false );
		}
		GameObject labelHP = plateObj.transform.Find("HP/Text_HPNum").gameObject;
		// Example: calcHp 2300 and gearHp 284.5 display 2584. Math.Max keeps the label at 1 or
		// more even if the sum is zero or negative.
		labelHP.GetComponent<UILabel>().text = string.Format("{0}",Math.Max(Mathf.FloorToInt(calcHp+gearHp), 1));

		
		bool isSetSkillEquip = false;
		m_unit_job_skill unitJobSkillData = char_data.getUnitJobSkill( out isSetSkillEquip, false, false, false, false);
		GameObject iconUnitJobSkillObj = plateObj.transform.Find("SkillIcon").gameObject;
		GameObject labelUnitJobSkill = plateObj.transform.Find("Text_skill").gameObject;
		// Without job skill data, both the skill icon and its label are hidden.
		if (unitJobSkillData != null) {
			iconUnitJobSkillObj.SetActive(true);
			labelUnitJobSkill.SetActive(true);
			labelUnitJobSkill.GetComponent<AutoScaleLabel>().setString(string.Format("{0} Lv.{1}", unitJobSkillData.Name, unitJobSkillData.SkillLv));
		}
		else {
			iconUnitJobSkillObj.SetActive(false);
			labelUnitJobSkill.SetActive(false);
		}

		// There are five pips. Pips above OverFusionLimit are hidden, and the rest show sprite 1
		// when OverFusionNum has reached them and sprite 0 otherwise. For example, limit 3 and
		// count 2 show two filled, one empty and two hidden. A limit of 0 hides all five.
		if (charData.OverFusionLimit > 0) {
			for (int i = 1; i <= 5; i++) {
				if (i > charData.OverFusionLimit) {
					plateObj.transform.Find("OverFusion/OverFusionLv_" + (i)).gameObject.SetActive(false);
				} else {
					plateObj.transform.Find("OverFusion/OverFusionLv_" + (i)).gameObject.SetActive(true);
					UISprite OverFusionImage = plateObj.transform.Find("OverFusion/OverFusionLv_" + (i)).GetComponent<UISprite>();
					if (char_data.OverFusionNum >= i) {
						OverFusionImage.spriteName = "Menu_OverFusionLv_" + 1;
					} else {
						OverFusionImage.spriteName = "Menu_OverFusionLv_" + 0;
					}
				}
			}
		} else {
			plateObj.transform.Find("OverFusion/OverFusionLv_" + (1)).gameObject.SetActive(false);
			plateObj.transform.Find("OverFusion/OverFusionLv_" + (2)).gameObject.SetActive(false);
			plateObj.transform.Find("OverFusion/OverFusionLv_" + (3)).gameObject.SetActive(false);
			plateObj.transform.Find("OverFusion/OverFusionLv_" + (4)).gameObject.SetActive(false);
			plateObj.transform.Find("OverFusion/OverFusionLv_" + (5)).gameObject.SetActive(false);
		}

		m_unit_premium_skill premiumSkillData = char_data.getPremiumSkillData();
		if (premiumSkillData != null) {
			plateObj.transform.Find("PremiumSkillIcon").gameObject.SetActive(true);
			int memento_id = premiumSkillData.getMemento();
			// A memento id of -1 leaves the icon visible with whatever sprite it already had.
			if (memento_id != -1) {
				plateObj.transform.Find("PremiumSkillIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_MeIcon_{0}", memento_id);
			}
		}
		else {
			plateObj.transform.Find("PremiumSkillIcon").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This overload doesn't show the plate. It enters leader selection mode, locks the footer and
	/// starts a party switch to Define.LEADER_PID.
	/// </summary>
	public static void dispLeaderSettingWindow() {
		isLeaderSettingDisplay = true;

		Menu_PartyScript.IsLeaderSelect = true;

		dispFooterInputMask();

		GameObject switchObj = new GameObject("party_switchparty_apiobj");
		Party_switchparty swichScript = switchObj.AddComponent<Party_switchparty>();
		swichScript.startSwitch(Define.LEADER_PID, Menu_PartyScript.MenuPartyScriptObject.GetComponent<Menu_PartyScript>(), true, null, false);
	}

	public static void switchLeaderPid() {
		//取得後リーダースロットの入れ替えを行う
		GameObject changeObj = new GameObject("party_getleader_apiobj");
		// Party_getleader runs on its own GameObject, and startGet begins the leader fetch.
		Party_getleader script_getlead = changeObj.AddComponent<Party_getleader>();
		script_getlead.startGet();
	}
	
	void defaultCloseLeaderSettingWindow() {
		// キャンセルSE
		SoundDrv.PlaySe("se1001");
		
		// Cancelling passes true, so leader selection mode and the footer lock are undone as well.
		closeLeaderSettingWindow(true);
	}
	
	/// <summary>
	/// With ret false only the plate is hidden and its flag cleared. With ret true, leader
	/// selection mode ends, the footer is unlocked and the party switches back to CurrentPartyNo,
	/// undoing the no-argument dispLeaderSettingWindow.
	/// </summary>
	public static void closeLeaderSettingWindow(bool ret = false) {
		mainMenuScript.windowManager.leaderSetting.SetActive(false);
		
		isLeaderSettingDisplay = false;

		if (ret == true) {
			Menu_PartyScript.IsLeaderSelect = false;

			closeFooterInputMask();

			GameObject switchObj = new GameObject("party_switchparty_apiobj");
			Party_switchparty swichScript = switchObj.AddComponent<Party_switchparty>();
			swichScript.startSwitch(MenuCommon.UserUnit.CurrentPartyNo, Menu_PartyScript.MenuPartyScriptObject.GetComponent<Menu_PartyScript>(), true, null, true);
		}
	}

	void selectLeaderSetting() {
		// 決定SE
		SoundDrv.PlaySe("se1001");

		//リーダー設定
		closeLeaderSettingWindow();
		// closeLeaderSettingWindow is called without ret, so IsLeaderSelect stays true while the
		// item list opens in SelectLeader category. These party flags are set before
		// changeBodyMenu so the party screen sees them.
		Menu_PartyScript.SkipLeaderReopen = true;

		Menu_PartyScript.IsSetRemoveButton = false;
		Menu_PartyScript.IsPartyMemberFront = false;
		Menu_PartyScript.IsInitializeFilter = false;
		changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", 
		               new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SelectLeader), false, true, false, false);
	}
	
	// --------------------------------
	// 入力マスク(メニュー)
	// --------------------------------
	public static void dispMenuInputMask() {
		// There are three separate mask objects, each with its own show and close pair. Closing
		// one leaves the others as they are.
		mainMenuScript.windowManager.menuInputMask.transform.localPosition = Vector3.zero;
		mainMenuScript.windowManager.menuInputMask.SetActive(true);
	}
	
	void defaultCloseMenuInputMask() {
		closeMenuInputMask();
	}
	
	public static void closeMenuInputMask() {
		mainMenuScript.windowManager.menuInputMask.SetActive(false);
	}
	


	// --------------------------------
	// 入力マスク(メニュー) アルファのみ
	// --------------------------------
	public static void dispMenuInputMaskAlpha() {
		// Same show pattern, applied to the alpha-only mask.
		mainMenuScript.windowManager.menuInputMaskAlpha.transform.localPosition = Vector3.zero;
		mainMenuScript.windowManager.menuInputMaskAlpha.SetActive(true);
	}

	void defaultCloseMenuInputMaskAlpha() {
		closeMenuInputMaskAlpha();
	}

	public static void closeMenuInputMaskAlpha() {
		mainMenuScript.windowManager.menuInputMaskAlpha.SetActive(false);
	}


	// --------------------------------
	// 入力マスク(メニュー) アルファのみ OverlayMask用
	// --------------------------------
	public static void dispMenuInputMaskAlphaOriginal() {
		// Same again for the mask object used with overlays.
		mainMenuScript.windowManager.menuInputMaskAlphaOriginal.transform.localPosition = Vector3.zero;
		mainMenuScript.windowManager.menuInputMaskAlphaOriginal.SetActive(true);
	}

	void defaultCloseMenuInputMaskAlphaOriginal() {
		closeMenuInputMaskAlphaOriginal();
	}

	public static void closeMenuInputMaskAlphaOriginal() {
		mainMenuScript.windowManager.menuInputMaskAlphaOriginal.SetActive(false);
	}

	// --------------------------------
	// イラストプレビュー
	// --------------------------------
	public static void dispIllustPreview(UISprite base_illust) {
		// IllustPreviewing stops a second call from restarting the tweens while the preview is
		// open or opening.
		if (!IllustPreviewing) {
			IllustPreviewing = true;
			mainMenuScript.windowManager.illustPreviewMask.transform.localPosition = Vector3.zero;
			GameObject BlackMask = mainMenuScript.windowManager.illustPreviewMask.transform.Find("BlackMask").gameObject;
			// Starts from a transparent black mask at scale 470 and tweens to alpha 1 and scale
			// 600 over 0.1 seconds.
			BlackMask.transform.GetComponent<UISprite>().alpha = 0f;
			GameObject PremiumIllust = mainMenuScript.windowManager.illustPreviewMask.transform.Find("PremiumIllust").gameObject;
			PremiumIllust.transform.localScale = new Vector3(470,470,1);
			PremiumIllust.transform.GetComponent<UISprite>().atlas = base_illust.atlas;
			PremiumIllust.transform.GetComponent<UISprite>().spriteName = base_illust.spriteName;
			TweenAlpha alphaAnim = TweenAlpha.Begin(BlackMask, 0.1f, 1f);
			alphaAnim.eventReceiver = mainMenuScriptObject;
			// The tweens call back by method name on mainMenuScriptObject, so renaming the finish
			// methods breaks these callbacks silently.
			alphaAnim.callWhenFinished = "finishIllustPreviewAnimAlpha";
			TweenScale scaleAnim = TweenScale.Begin(PremiumIllust, 0.1f, new Vector3(600,600,1));
			scaleAnim.eventReceiver = mainMenuScriptObject;
			scaleAnim.callWhenFinished = "finishIllustPreviewAnimScale";
			mainMenuScript.windowManager.illustPreviewMask.SetActive(true);
		}
	}

	/// <summary>
	/// Snaps the mask to full alpha once the fade-in ends.
	/// </summary>
	void finishIllustPreviewAnimAlpha() {
		GameObject BlackMask = mainMenuScript.windowManager.illustPreviewMask.transform.Find ("BlackMask").gameObject;
		BlackMask.transform.GetComponent<UISprite> ().alpha = 1f;
	}

	void finishIllustPreviewAnimScale() {
		GameObject PremiumIllust = mainMenuScript.windowManager.illustPreviewMask.transform.Find ("PremiumIllust").gameObject;
		// Snaps the illustration to its full 600 scale once the zoom ends.
		PremiumIllust.transform.localScale = new Vector3 (600, 600, 1);
	}


	void closeIllustAnimation() {
		// The flag is cleared as the close starts, so dispIllustPreview can run again before the
		// fade-out has finished.
		if (IllustPreviewing) {
			IllustPreviewing = false;
			GameObject BlackMask = mainMenuScript.windowManager.illustPreviewMask.transform.Find("BlackMask").gameObject;
			GameObject PremiumIllust = mainMenuScript.windowManager.illustPreviewMask.transform.Find("PremiumIllust").gameObject;
			TweenAlpha alphaAnim = TweenAlpha.Begin(BlackMask, 0.1f, 0f);
			alphaAnim.eventReceiver = mainMenuScriptObject;
			// Only the fade-out has a callback. closeIllustPreview deactivates the mask when alpha
			// reaches 0, and the scale tween back to 470 runs without one.
			alphaAnim.callWhenFinished = "closeIllustPreview";
			TweenScale scaleAnim = TweenScale.Begin(PremiumIllust, 0.1f, new Vector3(470,470,1));
		}
	}

	void closeIllustPreview() {
		// Final step of the close chain: the preview object is hidden.
		mainMenuScript.windowManager.illustPreviewMask.SetActive(false);
	}

	// --------------------------------
	// 入力マスク(フッター)
	// --------------------------------
	public static void dispFooterInputMask() {
		// Locks navigation by disabling all six footer buttons, the long-tap on every header
		// character and the header's collider. closeFooterInputMask reverses exactly these.
		isFooterMaskDisplay = true;

		// 全てOFFにする
		footerItemSetEnable(MenuCommon.MenuType.Plate, false);
		footerItemSetEnable(MenuCommon.MenuType.Quest, false);
		footerItemSetEnable(MenuCommon.MenuType.Party, false);
		footerItemSetEnable(MenuCommon.MenuType.Shop, false);
		footerItemSetEnable(MenuCommon.MenuType.Friend, false);
		footerItemSetEnable(MenuCommon.MenuType.Other, false);

		foreach( KeyValuePair<int, GameObject> pair in headerCharacters ){
			pair.Value.GetComponent<LongtapHeaderChara>().enabled = false;
		}
		menuHeaderObject.transform.Find("Menu_Header_0").GetComponent<BoxCollider>().enabled = false;
	}
	
	void defaultCloseFooterInputMask() {
		closeFooterInputMask();
	}
	
	public static void closeFooterInputMask() {
		// Re-enables the same six footer buttons, the header long-taps and the header collider,
		// and clears the flag.
		isFooterMaskDisplay = false;

		// 全てONにする
		footerItemSetEnable(MenuCommon.MenuType.Plate, true);
		footerItemSetEnable(MenuCommon.MenuType.Quest, true);
		footerItemSetEnable(MenuCommon.MenuType.Party, true);
		footerItemSetEnable(MenuCommon.MenuType.Shop, true);
		footerItemSetEnable(MenuCommon.MenuType.Friend, true);
		footerItemSetEnable(MenuCommon.MenuType.Other, true);

		foreach( KeyValuePair<int, GameObject> pair in headerCharacters ){
			pair.Value.GetComponent<LongtapHeaderChara>().enabled = true;
		}
		menuHeaderObject.transform.Find("Menu_Header_0").GetComponent<BoxCollider>().enabled = true;
	}
	
	public static void footerItemSetEnable(MenuCommon.MenuType type, bool enable) {
		// Types beyond Other have no footer button and are ignored. The button is found by its
		// numeric enum value in "FooterButton{n}/FooterIcon".
		if(type > MenuCommon.MenuType.Other) {
			return;
		}
		footerObject.transform.Find("FooterButton" + (int)type + "/FooterIcon").GetComponent<UIButton>().isEnabled = enable;
	}

	public static void genMenuTapEffect(Vector2 disp_pos){
		GameObject tapAnimObject = UnityEngine.Object.Instantiate(mainMenuScript.windowManager.plateTapAnimationTemplate) as GameObject;
		tapAnimObject.name = "MenuTapEffect";
		tapAnimObject.transform.parent = mainMenuScript.windowManager.plateTapAnimationTemplate.transform.parent;
		// Converts screen coordinates, with origin at the bottom left, to local coordinates
		// centred on the screen, keeping the template's z. For example, on a 1080×1920 screen a
		// tap at (540, 960) lands at (0, 0). Screen.width / 2 is integer division.
		tapAnimObject.transform.localPosition = new Vector3(disp_pos.x - Screen.width / 2, disp_pos.y - Screen.height / 2, mainMenuScript.windowManager.plateTapAnimationTemplate.transform.localPosition.z);
		tapAnimObject.transform.localScale = Vector3.one;

		Utility.Log("TapEffect x:" + tapAnimObject.transform.localPosition.x + " y:" + tapAnimObject.transform.localPosition.y);

		tapAnimObject.SetActive(true);
	}
	
	public static void changeCharacterAnimation( int index, CharaMgr.eCharaStat stat ){
		// An index with no header character is ignored.
		if( headerCharacters.ContainsKey( index ) ){
			GameObject charaObject = headerCharacters[index];
			charaObject.GetComponent<CharaMgr>().ChangeSsAnim(stat, true);
		}
	}
	
	public static void updateCharacterStatus( int index, u_character new_status ){
		if( headerCharacters.ContainsKey( index ) ){
			// With a status, the character is activated, reinitialised, set to Stand and given the
			// cosmos aura only when its master data exists and Kind is 3 or 6. With null, the aura
			// is hidden and the character deactivated.
			if(new_status != null){
				headerCharacters[index].SetActive(true);
				MainMenuCharacterScript script = headerCharacters[index].GetComponent<MainMenuCharacterScript>();
				script.CharacterStatus = new_status;
				headerCharacters[index].GetComponent<CharaMgr>().InitCharacterBasicPre( index );
				headerCharacters[index].GetComponent<CharaMgr>().ChangeSsAnim( CharaMgr.eCharaStat.Stand, true );
				if ( !MasterData.UnitCharacterData.ContainsKey(script.CharacterStatus.getMasterID()) ) {
					headerCharacters[index].GetComponent<MenuQuestPartyCharacter>().HideCosmosAura();
				} else if ( MasterData.UnitCharacterData[script.CharacterStatus.getMasterID()].Kind == 3 || MasterData.UnitCharacterData[script.CharacterStatus.getMasterID()].Kind == 6 ) {
					headerCharacters[index].GetComponent<MenuQuestPartyCharacter>().LoadCosmosAura( index, script.CharacterStatus.getMasterID(), true );
				} else {
					headerCharacters[index].GetComponent<MenuQuestPartyCharacter>().HideCosmosAura();
				}
			}else{
				headerCharacters[index].SetActive(true);
				MainMenuCharacterScript script = headerCharacters[index].GetComponent<MainMenuCharacterScript>();
				script.CharacterStatus = new_status;
				headerCharacters[index].GetComponent<MenuQuestPartyCharacter>().HideCosmosAura();
				headerCharacters[index].SetActive(false);
			}
		}
	}

	void pushQuestNextButton() {
		// 決定SE
		SoundDrv.PlaySe("se1001");

		m_quest questData = Utility.getQuestStageData(Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID);
		bool rankBool = false;
		// A rank limit of 0 means that side is unbounded. For example, limits 10 to 50 block rank
		// 60, and a lower limit of 10 alone blocks rank 5.
		if (questData.LowerLimitRank != 0 || questData.UpperLimitRank != 0) {
			if (questData.LowerLimitRank != 0 && questData.UpperLimitRank != 0) {
				if (MenuCommon.UserCore.Rank < questData.LowerLimitRank || questData.UpperLimitRank < MenuCommon.UserCore.Rank) {
					rankBool = true;
				}
			} else if (questData.LowerLimitRank != 0) {
				if (MenuCommon.UserCore.Rank < questData.LowerLimitRank) {
					rankBool = true;
				}
			} else if (questData.UpperLimitRank != 0) {
				if (questData.UpperLimitRank < MenuCommon.UserCore.Rank) {
					rankBool = true;
				}
			}
		} 
		if (rankBool == true) {
			dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[78], Vector2.zero, null, null,"はい",null,null,"いいえ",false, "プレミアムメモリアを返喚する");
		} else {

			// A stock id of -1 means no recovery stock is available, so the gem prompt is used
			// instead.
			int useStockId = MenuCommon.UserItem.getStaminaRecStockID();

			// The checks run in order, and the first match wins: a cost above max stamina blocks
			// outright, a cost above current stamina offers recovery, and only then does the
			// tutorial, multi or guest-select path run.
			if (MenuCommon.UserCore.StaminaMax < Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>().InfoData.Stamina) {
				// クエスト挑戦にて、最大回復不足の際、メッセージを表示して挑戦できないようにする
				//[iOS向け機能] 許認可
				dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[40], Vector2.zero, null, null,"はい",null,null,"いいえ",false, "プレミアムメモリアを返喚する");
			} else if (MenuCommon.UserCore.Stamina < Menu_QuestScript.MenuQuestScriptObject.GetComponent<Menu_QuestScript>().InfoData.Stamina) {
				// Both recovery prompts call runStaminaRecovery on MainMenuScriptObject when the
				// player picks yes.
				if (( useStockId != -1 )) { // ストック使用の場合
					m_unit_stock stockItem = MasterData.UnitStockData[useStockId];
					dispMenuWindow(MenuCommon.WindowType.YES_NO
					               , string.Format(MenuCommon.WindowTextDataDict[39], stockItem.Name, MenuCommon.UserItem.getStock(useStockId))
					               , Vector2.zero
					               , MainMenuScriptObject
							, "runStaminaRecovery"
							,"はい",null,null,"いいえ",false
						, "プレミアムメモリアを返喚する");
				} else { // ジェム使用の場合
					//[iOS向け機能] 許認可
					dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[38], Define.getUseGemNum(Define.eUseGemDefine.STAMINA_RECOVERY), MenuCommon.UserPoint.Gem), Vector2.zero, MainMenuScriptObject, "runStaminaRecovery","はい",null,null,"いいえ",false,"プレミアムメモリアを返喚する");
				}
			} else if (IsTutorial && MenuCommon.Tutorial2.Progress <= 4) {
				// While tutorial progress is at 4 or below, the flow skips guest selection, goes
				// straight to the party screen and hides the tutorial cursor.
				changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setStartingQuestMenu", null, false, true, false, false);
				changeCategory(MenuCommon.MenuType.Party);
				TutorialCommon.SetCursorActive(false);
			} else if (Menu_QuestScript.IsMultiSelect) {
				// Multi selection also skips guest selection and opens the party screen.
				changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setStartingQuestMenu", null, false, true, false, false);
				changeCategory(MenuCommon.MenuType.Party);
			} else {
				changeBodyMenu("Menu_GuestSelect", Menu_GuestSelectScript.MenuGuestSelectScriptObject, "dispGuestSelectFirst", null, false, true, false, false);
			}
		}
	}

	void pushMultiQuestNextButton() {
		// 決定SE
		SoundDrv.PlaySe("se1001");

		m_quest questData = m_quest.findQuest(Menu_QuestScript.SelectMapID, Menu_QuestScript.SelectQuestID);
		// The quest's Qid and MultiPlayerNum are passed into matching as the quest id and the
		// player limit.
		int selectQuestId = questData.Qid;

		MultiPlayMenu.MatchingDataSet matchingData = new MultiPlayMenu.MatchingDataSet();
		matchingData.quest_id = selectQuestId;
		matchingData.player_max = questData.MultiPlayerNum;
		changeBodyMenu("Menu_Multi", Menu_Multi.GobjMyself, "MatchingStart", matchingData, false, true, false, false);
	}
	
	public static void setQuestNextButtonTutorial(bool flag) {
		// Shows or hides the tutorial cursor on the quest next button.
		questNextButtonObject.transform.Find("TutorialSelectCursor").gameObject.SetActive(flag);
	}
	
	void pushMenuHelpButton() {
		// Only these five catalog categories have help pages. Any other category does nothing,
		// with no SE.
		switch (Menu_ItemListScript.CatalogCategory) {
		case MenuCommon.ItemCatalogCategory.ExFusionCharacter:
			SoundDrv.PlaySe("se1001");
			HelpView.dispHelp(MenuHelpView.HelpType.ExFusion);
			break;
		case MenuCommon.ItemCatalogCategory.SkillFusionPremium:
			SoundDrv.PlaySe("se1001");
			HelpView.dispHelp(MenuHelpView.HelpType.SkillFusion);
			break;
		case MenuCommon.ItemCatalogCategory.OverFusionCharacter:
			SoundDrv.PlaySe("se1001");
			HelpView.dispHelp(MenuHelpView.HelpType.OverFusion);
			break;
		case MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter:
			SoundDrv.PlaySe("se1001");
			HelpView.dispHelp(MenuHelpView.HelpType.PlusUp);
			break;
		case MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter:
			SoundDrv.PlaySe("se1001");
			HelpView.dispHelp(MenuHelpView.HelpType.PremiumSkill);
			break;
		default:
			break;
		}
	}
	
	//スクロールバーの長さ調整
	public static void setScrollBarLength( BodyCommonDraggableSetting setting ) {
		//サイズの調整
		Vector3 local = scrollBarObject.transform.Find( "Background" ).localScale;
		// The scroll bar background's y scale is set to the clipping height minus 63.
		scrollBarObject.transform.Find( "Background" ).localScale = new Vector3( local.x, setting.ClippingSize.y - 63f, local.z );

		//乗せるUIによってスクロールバーのポジションを調整
		if ( setting.IsDetailDispFlag ) {
			// Only y changes, and the flags are checked in priority order: detail, filter (full or
			// partial), equip, tab, then none, which gives 0.
			scrollBarObject.transform.localPosition = new Vector3( scrollBarObject.transform.localPosition.x, -130, scrollBarObject.transform.localPosition.z );
		} else if ( setting.IsFilterlDispFlag ) {
			if ( setting.IsFilterlAllDispFlag ) {
				scrollBarObject.transform.localPosition = new Vector3( scrollBarObject.transform.localPosition.x, -190, scrollBarObject.transform.localPosition.z );
			} else {
				scrollBarObject.transform.localPosition = new Vector3( scrollBarObject.transform.localPosition.x, -115, scrollBarObject.transform.localPosition.z );
			}
		} else if ( setting.IsEquipDispFlag ) {
			scrollBarObject.transform.localPosition = new Vector3( scrollBarObject.transform.localPosition.x, -205, scrollBarObject.transform.localPosition.z );
		} else if ( setting.IsTabDispFlag ) {
			scrollBarObject.transform.localPosition = new Vector3( scrollBarObject.transform.localPosition.x, -60, scrollBarObject.transform.localPosition.z );
		} else {
			scrollBarObject.transform.localPosition = new Vector3( scrollBarObject.transform.localPosition.x, 0, scrollBarObject.transform.localPosition.z );
		}
	}
}
