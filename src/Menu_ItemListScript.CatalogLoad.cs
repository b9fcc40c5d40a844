/*
 * Builds the catalog grid of a menu list over several frames, for characters, items or stock
 * entries. Each of the three coroutines clears the drag exclusion list, loads cell 0, and places a
 * sentinel one row past the last row. It then loads a batch of cells per frame, starting near the
 * index derived from the saved scroll ratio and wrapping to the start, until every cell is loaded.
 * loadCharacter and loadItem each create one cell at a grid slot computed from its index. They add
 * it to itemData, register cell 0 beside the sentinel in dragSetting.disableExceptObject, and end
 * with checkEnableItemInList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> 汎用アイテムリストスクリプト </summary>
public partial class Menu_ItemListScript : BodyMenuBase
{
	// とりあえず、ロード方法を分ける。
	// いいものが思い浮かばんのでこのやり方で。

	/// <summary> カタログ表示(キャラ) </summary>
	/// <param name="sorted">ソートされたデータ</param>
	private IEnumerator catalogCharaLoad(List<SortClass_Memoria> sorted)
	{
		// Clearing first drops the exclusion entries of any earlier list; this method later adds
		// only cell 0 and the sentinel. The key is "catalog" plus the category number, the same
		// key getSaveScroll reads in the loop below.
		dragSetting.disableExceptObject.Clear();
		dragSetting.loadScrollLater("catalog" + (int)catalogCategory, 2);
		scrollReset();

		// sorted must hold at least one entry, since sorted[0] is loaded unconditionally below.
		// is_loaded has one flag per entry and decides both which cell loads next and when the
		// coroutine ends.
		var sorted_item_count = sorted.Count;
		var is_loaded = new List<bool>();
		for (var a = 0; a < sorted_item_count; a++) is_loaded.Add(false);

		// 番兵作成
		if(catalogCategory != MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter){
			// Cell 0 is built before the sentinel because loadCharacter adds the cell with count 0
			// to disableExceptObject. The chocobo dungeon category looks entries up in the Chocobo
			// table; every other category uses PossData.
			loadCharacter(MenuCommon.UserUnit.PossData[sorted[0].Id], 0);
		}else{
			loadCharacter(MenuCommon.UserUnit.Chocobo[sorted[0].Id], 0);
		}

		is_loaded[0] = true;

		var sentinel = Instantiate(banpeiTemplate) as GameObject;
		sentinel.transform.parent = itemListObject.transform;
		sentinel.name = "sentinel";
		var temp_pos = CatalogItemBasePosition;
		// length_num is the row count, a ceiling division. With 10 entries and 4 per row, 2.5 is
		// fractional, so it is 3. With 8 entries it is 2.
		int length_num;
		if (Utility.isDecimal((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemSetSideNum))
			length_num = Mathf.CeilToInt((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemSetSideNum);
		else length_num = sorted_item_count / Menu_ItemListScript.CatalogItemSetSideNum;
		// Rows run from index 0 to length_num - 1, so the sentinel's y offset sits exactly one row
		// past the last cell. This lets the list extent cover the whole grid before most cells
		// exist.
		sentinel.transform.localPosition = new Vector3(temp_pos.x, temp_pos.y + Menu_ItemListScript.CatalogItemSetOffsetHeight * length_num, temp_pos.z);
		sentinel.transform.localScale = characterTemplate.transform.localScale;
		dragSetting.disableExceptObject.Add(sentinel);
		// scrollReset runs again now that cell 0 and the sentinel are in the list.
		scrollReset();

		var br = MainMenuScript.MenuBodyBR_Activity.transform.parent.localPosition + MainMenuScript.MenuBodyBR_Activity.transform.localPosition;
		var tl = MainMenuScript.MenuBodyTL.transform.parent.localPosition + MainMenuScript.MenuBodyTL.transform.localPosition;
		// Vertical distance between the top-left and bottom-right body anchors, divided by 30 and
		// truncated. For example, a distance of 600 gives 20. The loading start point is pulled
		// back by this amount.
		var prev_draw_index = (int)(Math.Abs((tl.y - br.y))/30.0f);
		// Yields one frame before the batch loading starts.
		yield return 0;

		while (is_loaded.Contains(false))
		{
			var is_finished = false;
			// The ratio is read once per frame and clamped to 0..1, so each batch starts from the
			// current saved scroll position.
			var scroll_ratio = Mathf.Clamp01(dragSetting.getSaveScroll("catalog" + (int)catalogCategory));

			for (var a = 0; a < CharaLoadNumPerFrame; a++)
			{
				var is_temp = false;

				// With 100 entries, a ratio of 0.5 and prev_draw_index 20, this gives 50 - 20 =
				// 30. The clamp keeps it in 0..99, and the scan below moves forward to the first
				// unloaded entry.
				var draw_index = (int)((sorted_item_count)  * scroll_ratio);
				draw_index -= prev_draw_index;
				draw_index = Mathf.Clamp(draw_index, 0, sorted_item_count - 1);
				for (; draw_index < sorted_item_count; draw_index++)
				{
					if (!is_loaded[draw_index])
					{
						is_temp = true;
						break;
					}
				}

				// Nothing is unloaded at or after the start point, so the scan restarts from entry
				// 0 to reach cells above it.
				if (!is_temp)
				{
					draw_index = 0;
					for (; draw_index < sorted_item_count; draw_index++)
					{
						if (!is_loaded[draw_index])
						{
							is_temp = true;
							break;
						}
					}
				}

				// Both scans found every flag set. This ends the batch, and is_finished ends the
				// coroutine without another yield.
				if (!is_temp)
				{
					is_finished = true;
					break;
				}

				if (catalogCategory != MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter){
					loadCharacter(MenuCommon.UserUnit.PossData[sorted[draw_index].Id], draw_index);
				}else{
					loadCharacter(MenuCommon.UserUnit.Chocobo[sorted[draw_index].Id], draw_index);
				}
				// Marks the entry loaded so the next iteration of this batch moves on to the
				// following unloaded index.
				is_loaded[draw_index] = true;
			}

			if (is_finished) break;
			// Up to CharaLoadNumPerFrame cells are built per frame before yielding.
			yield return 0;
		}
	}

	/// <summary> カタログ表示(アイテム) </summary>
	/// <param name="sorted">ソートされたデータ</param>
	private IEnumerator catalogItemLoad(List<SortClass_Item> sorted)
	{
		dragSetting.disableExceptObject.Clear();
		dragSetting.loadScrollLater("catalog" + (int)catalogCategory, 2);
		scrollReset();

		var sorted_item_count = sorted.Count;
		var is_loaded = new List<bool>();
		for (var a = 0; a < sorted_item_count; a++) is_loaded.Add(false);

		// 番兵作成
		if (catalogCategory == MenuCommon.ItemCatalogCategory.SelectSetGear)
		{
			// In SelectSetGear an Id missing from the user's PossData is taken from
			// Menu_Gear.removeGears instead.
			if (MenuCommon.UserItem.PossData.ContainsKey(sorted[0].Id))
				loadItem(MenuCommon.UserItem.PossData[sorted[0].Id], 0);
			else loadItem(Menu_Gear.removeGears[sorted[0].Id], 0);
		}
		else loadItem(MenuCommon.UserItem.PossData[sorted[0].Id], 0);

		is_loaded[0] = true;

		var sentinel = Instantiate(banpeiTemplate) as GameObject;
		sentinel.transform.parent = itemListObject.transform;
		sentinel.name = "sentinel";
		var temp_pos = CatalogItemBasePosition;
		int length_num;
		// Items and stock use the equip grid constants (CatalogItemEquipSetSideNum and
		// CatalogItemEquipSetOffsetHeight) for the sentinel row, matching the slots loadItem uses.
		if (Utility.isDecimal((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum))
			length_num = Mathf.CeilToInt((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum);
		else length_num = sorted_item_count / Menu_ItemListScript.CatalogItemEquipSetSideNum;
		sentinel.transform.localPosition = new Vector3(temp_pos.x, temp_pos.y + Menu_ItemListScript.CatalogItemEquipSetOffsetHeight * length_num, temp_pos.z);
		sentinel.transform.localScale = banpeiTemplate.transform.localScale;
		dragSetting.disableExceptObject.Add(sentinel);
		scrollReset();
		// Unlike the character loader, there is no anchor-based pull-back here; the start index is
		// pulled back by a fixed 10 below.
		yield return 0;

		while (is_loaded.Contains(false))
		{
			var is_finished = false;
			var scroll_ratio = Mathf.Clamp01(dragSetting.getSaveScroll("catalog" + (int)catalogCategory));

			for (var a = 0; a < ItemLoadNumPerFrame; a++)
			{
				var is_temp = false;

				var draw_index = (int)((sorted_item_count)  * scroll_ratio);
				// With 100 entries and a ratio of 0.5, loading starts at 40 and moves forward from
				// there.
				draw_index -= 10;
				draw_index = Mathf.Clamp(draw_index, 0, sorted_item_count - 1);
				for (; draw_index < sorted_item_count; draw_index++)
				{
					if (!is_loaded[draw_index])
					{
						is_temp = true;
						break;
					}
				}

				if (!is_temp)
				{
					draw_index = 0;
					for (; draw_index < sorted_item_count; draw_index++)
					{
						if (!is_loaded[draw_index])
						{
							is_temp = true;
							break;
						}
					}
				}

				if (!is_temp)
				{
					is_finished = true;
					break;
				}

				// Uses the same PossData-then-removeGears lookup as cell 0 above.
				if (catalogCategory == MenuCommon.ItemCatalogCategory.SelectSetGear)
				{
					if (MenuCommon.UserItem.PossData.ContainsKey(sorted[draw_index].Id))
						loadItem(MenuCommon.UserItem.PossData[sorted[draw_index].Id], draw_index);
					else loadItem(Menu_Gear.removeGears[sorted[draw_index].Id], draw_index);
				}
				else loadItem(MenuCommon.UserItem.PossData[sorted[draw_index].Id], draw_index);
				// The flag is set even when loadItem creates nothing (genItemObject returned
				// null), so such an entry is never retried.
				is_loaded[draw_index] = true;
			}

			if (is_finished) break;
			yield return 0;
		}
	}

	/// <summary> カタログ表示(ストック) </summary>
	/// <param name="sorted">ソートされたデータ</param>
	private IEnumerator catalogStockLoad(List<u_stock> sorted)
	{
		dragSetting.disableExceptObject.Clear();
		dragSetting.loadScrollLater("catalog" + (int)catalogCategory, 2);
		scrollReset();

		var sorted_item_count = sorted.Count;
		var is_loaded = new List<bool>();
		for (var a = 0; a < sorted_item_count; a++) is_loaded.Add(false);

		// 番兵作成
		loadStock(sorted[0], 0);

		// Stock entries are passed straight to loadStock, with no lookup table.
		is_loaded[0] = true;

		var sentinel = Instantiate(banpeiTemplate) as GameObject;
		sentinel.transform.parent = itemListObject.transform;
		sentinel.name = "sentinel";
		var temp_pos = CatalogItemBasePosition;
		int length_num;
		if (Utility.isDecimal((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum))
			length_num = Mathf.CeilToInt((float)sorted_item_count / (float)Menu_ItemListScript.CatalogItemEquipSetSideNum);
		else length_num = sorted_item_count / Menu_ItemListScript.CatalogItemEquipSetSideNum;
		sentinel.transform.localPosition = new Vector3(temp_pos.x, temp_pos.y + Menu_ItemListScript.CatalogItemEquipSetOffsetHeight * length_num, temp_pos.z);
		sentinel.transform.localScale = banpeiTemplate.transform.localScale;
		dragSetting.disableExceptObject.Add(sentinel);
		scrollReset();
		yield return 0;

		while (is_loaded.Contains(false))
		{
			var is_finished = false;
			var scroll_ratio = Mathf.Clamp01(dragSetting.getSaveScroll("catalog" + (int)catalogCategory));

			for (var a = 0; a < ItemLoadNumPerFrame; a++)
			{
				var is_temp = false;

				var draw_index = (int)((sorted_item_count)  * scroll_ratio);
				// Same fixed pull-back of 10 as the item loader. With 50 entries and a ratio of
				// 1.0, the start index is 50 - 10 = 40.
				draw_index -= 10;
				draw_index = Mathf.Clamp(draw_index, 0, sorted_item_count - 1);
				for (; draw_index < sorted_item_count; draw_index++)
				{
					if (!is_loaded[draw_index])
					{
						is_temp = true;
						break;
					}
				}

				if (!is_temp)
				{
					draw_index = 0;
					for (; draw_index < sorted_item_count; draw_index++)
					{
						if (!is_loaded[draw_index])
						{
							is_temp = true;
							break;
						}
					}
				}

				if (!is_temp)
				{
					is_finished = true;
					break;
				}

				loadStock(sorted[draw_index], draw_index);
				is_loaded[draw_index] = true;
			}

			if (is_finished) break;
			yield return 0;
		}
	}

	/// <summary> キャラクターボタン生成 </summary>
	/// <param name="char_data">対象のキャラクター</param>
	/// <param name="count">位置補正用カウンタ</param>
	void loadCharacter(u_character char_data, int count)
	{
		// Grid slot comes from count: column = count % CatalogItemSetSideNum and row = count /
		// CatalogItemSetSideNum. With 4 per row, count 6 lands in column 2, row 1.
		var unit_data = char_data.getUnitData();
		var obj = Instantiate(characterTemplate) as GameObject;
		obj.transform.parent = itemListObject.transform;
		obj.name = "CatalogItem" + count;

		var temp_pos = CatalogItemBasePosition;
		var width_num = count % CatalogItemSetSideNum;
		var length_num = count / CatalogItemSetSideNum;
		obj.transform.localPosition = new Vector3(temp_pos.x + CatalogItemSetOffsetWidth * width_num, temp_pos.y + CatalogItemSetOffsetHeight * length_num, temp_pos.z);
		obj.transform.localScale = characterTemplate.transform.localScale;

		MenuItemUtility util = obj.GetComponent<MenuItemUtility>();
		// The cell's MenuItemUtility id is set to the list index, the same index passed as count.
		util.id = count;

		ItemTemplateEnabledManager m = obj.GetComponent<ItemTemplateEnabledManager>();

		// キャラ画像
		obj.transform.Find("Character").GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
		obj.transform.Find("Character").GetComponent<UISprite>().spriteName = string.Format("Menu_Job_{0:D3}_0", char_data.getGid());

		// アイテム画像
		obj.transform.Find("ItemIcon").gameObject.SetActive(false);
		// 売却マーク
		obj.transform.Find("SellMark").gameObject.SetActive(false);
		// 素材マーク
		obj.transform.Find("SelectMatMark").gameObject.SetActive(false);

		// レベル数表示
		UILabel l_lvMax = obj.transform.Find("Text_LvMax").GetComponent<UILabel>();
		// At the level limit, Text_LvMax is shown instead of the numeric level.
		UILabel l_lvNum = obj.transform.Find("Text_LvNum").GetComponent<UILabel>();
		if (char_data.isLimitLv())
		{
			l_lvMax.gameObject.SetActive(true);
			l_lvNum.gameObject.SetActive(false);
		}
		else
		{
			l_lvNum.text = char_data.Lv.ToString();
			l_lvNum.gameObject.SetActive(true);
			l_lvMax.gameObject.SetActive(false);
		}

		// フュージョン限界突破数表示
		if (unit_data.OverFusionLimit > 0)
		{
			// Clones OverFusionLimit markers from the template. The first OverFusionNum clones get
			// the _1 sprite and the rest _0; a limit of 3 with a count of 1 gives one _1 and two
			// _0. Each clone is added to m.objectList.
			var t = obj.transform.Find("OverFusion/Template").gameObject;
			var p = obj.transform.Find("OverFusion/List");
			for(var i = 0; i < unit_data.OverFusionLimit; i++)
			{
				var x = Instantiate(t) as GameObject;
				x.transform.parent = p;
				x.transform.localScale = new Vector3(16f, 24f, 0f);
				x.transform.localPosition = new Vector3(OverFusionNumBasePosition.x + OverFusionNumOffset * i, OverFusionNumBasePosition.y, OverFusionNumBasePosition.z);
				if (i < char_data.OverFusionNum) x.transform.GetComponent<UISprite>().spriteName = "Menu_OverFusionLv_1";
				else x.transform.GetComponent<UISprite>().spriteName = "Menu_OverFusionLv_0";
				x.SetActive(true);
				m.objectList.Add(x.GetComponent<UISprite>());
			}
		}

		// メモリアグレード表示
		UISprite g = obj.transform.Find("MemoriaGrade").GetComponent<UISprite>();
		// The grade sprite is hidden when getGradeIconName returns null or empty.
		var grade_name = MenuCommon.getGradeIconName(unit_data);
		if (!String.IsNullOrEmpty(grade_name))
		{
			g.gameObject.SetActive(true);
			g.spriteName = grade_name;
		}
		else g.gameObject.SetActive(false);

		// curr_no is the party index skipped in the preset scan below. It is Define.LEADER_PID
		// during leader selection, otherwise the current party number.
		int curr_no;
		if (Menu_PartyScript.IsLeaderSelect) curr_no = Define.LEADER_PID;
		else curr_no = MenuCommon.UserUnit.CurrentPartyNo;

		// パーティー編成番号表示
		if (char_data.isLeader() && catalogCategory != MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter)
		{
			obj.transform.Find("PartyIcon").gameObject.SetActive(true);
			obj.transform.Find("PartyIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_GoldClear_0");
		}
		else if(catalogCategory != MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter)
		{
			// The icon checks run in order: leader gets the gold sprite, then the current party
			// slot, then the first of the 5 presets other than curr_no. A match in preset 2 shows
			// Menu_PartyIcon_6 (4 + i).
			var pno = MenuCommon.isPartyMember(char_data.Id);
			if (pno != -1)
			{
				obj.transform.Find("PartyIcon").gameObject.SetActive(true);
				obj.transform.Find("PartyIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_PartyIcon_{0}", pno);
			}
			else
			{
				var pno_temp = false;
				for (var i = 0; i < 5; i++)
				{
					if (i == curr_no) continue;

					pno = MenuCommon.isPresetPartyMember(i, char_data.Id);
					if (pno != -1)
					{
						pno_temp = true;
						obj.transform.Find("PartyIcon").gameObject.SetActive(true);
						obj.transform.Find("PartyIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_PartyIcon_{0}", 4+i);
						break;
					}
				}
				if (!pno_temp) obj.transform.Find("PartyIcon").gameObject.SetActive(false);
			}
		}else{
			// For the chocobo dungeon, the icon index is the slot of this Id in the 5-slot
			// TempParty, or hidden when absent.
			var pno = -1;
			for(var i = 0; i < 5; i++){
				if(char_data.Id == Menu_ChocoboParty.ChocoboEdit.TempParty[i]){
					pno = i;
					break;
				}
			}
			if(pno != -1){
				obj.transform.Find("PartyIcon").gameObject.SetActive(true);
				obj.transform.Find("PartyIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_PartyIcon_{0}", pno);
			}else{
				obj.transform.Find("PartyIcon").gameObject.SetActive(false);
			}
		}

		// フレーム表示
		var op = obj.GetComponent<CatalogItemOption>();
		op.CharacterStatus = char_data;
		// isChocoboData is written on the char_data object itself, which op.CharacterStatus now
		// refers to.
		op.CharacterStatus.isChocoboData = MenuCommon.UserUnit.Chocobo.ContainsKey(char_data.Id);

		int greater_no;
		if (catalogCategory != MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter)
		{
			// 装備中のメモリア補正を算出
			var qb = MenuCommon.GetUnitQuestBonus(char_data.Cid, -1, -1, char_data.WeaponType);
			// greater_no starts from the unit's own bonus direction. Each of the 5 equipment slots
			// with a nonzero item bonus either sets it (when it is still 0) or turns it into 3
			// when the directions differ. For example, unit 1 with an item 2 gives 3.
			greater_no = qb.updown;
			for (var i = 0; i < 5; i++)
			{
				var item_data = MenuCommon.UserItem.getItemData(char_data.Id, i);
				if (item_data != null)
				{
					int kind = item_data.Kind;
					// Any item with a nonzero EquipSlot is looked up with kind 2 instead of its
					// own Kind.
					if (item_data.EquipSlot != 0) kind = 2;
					var qb_item = MenuCommon.GetUnitQuestBonus(-1, kind, item_data.Iid);
					if (qb_item.updown != 0)
					{
						if (greater_no == 0) greater_no = qb_item.updown;
						else if (greater_no != qb_item.updown) greater_no = 3;
					}
				}
			}
		}else{
			greater_no = 0;
		}

		var win = obj.transform.Find("Window").gameObject;
		// The EX mark appears in ExFusionCharacter only at the level limit with a possible fusion
		// recipe. In PremiumSkillFusionCharacter it appears only with no premium skill yet and a
		// possible fusion. Every other category hides it.
		if (catalogCategory == MenuCommon.ItemCatalogCategory.ExFusionCharacter)
		{
			if (!char_data.isLimitLv()) obj.transform.Find("EX").gameObject.SetActive(false);
			else
			{
				if (!char_data.isPossibleFusionRecipe()) obj.transform.Find("EX").gameObject.SetActive(false);
				else obj.transform.Find("EX").gameObject.SetActive(true);
			}
		}
		else if (catalogCategory == MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter)
		{
			var premium_data = char_data.getPremiumSkillData();
			if (premium_data != null) obj.transform.Find("EX").gameObject.SetActive(false);
			else
			{
				if (!char_data.isPossiblePremiumSkillFusion()) obj.transform.Find("EX").gameObject.SetActive(false);
				else obj.transform.Find("EX").gameObject.SetActive(true);
			}
		}
		else obj.transform.Find("EX").gameObject.SetActive(false);

		// The chocobo dungeon frame overrides every Kind and Favorite rule. When no branch matches
		// (for example a non-favorite of another Kind without MaterialInfo), the template's frame
		// sprite stays.
		if (Menu_PartyScript.IsChocoboDungeon)
		{
			win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_7";
		}
		else if (unit_data.Kind == 4 || unit_data.Kind == 5)
		{
			if (!String.IsNullOrEmpty(unit_data.MaterialInfo))
				win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_2";
			else
			{
				if (char_data.Favorite) win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_6";
				else win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_5";
			}
		}
		else if (unit_data.Kind == 3)
		{
			if (char_data.Favorite) win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_4";
			else win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_3";
		}
		else if (unit_data.Kind == 6)
		{
			if (char_data.Favorite) win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_9";
			else win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_8";
		}
		else if (unit_data.Kind == 7)
		{
			if (char_data.Favorite) win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_11";
			else win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_10";
		}
		else if (!String.IsNullOrEmpty(unit_data.MaterialInfo))
		{
			win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_2";
		}
		else if (char_data.Favorite)
		{
			win.GetComponent<UISprite>().spriteName = "Menu_MemoriaFrame_1";
		}
		
		// お気に入りマーク
		obj.transform.Find("FavoriteMark").gameObject.SetActive(char_data.Favorite);

		// 装備中能力補正計算対応
		GameObject calc_state = obj.transform.Find("StateIcon_0").gameObject;
		calc_state.SetActive(true);
		// The state icon is hidden when no bonus direction was found; otherwise its sprite comes
		// from GetBonusUpDown(greater_no).
		if (greater_no == 0) calc_state.SetActive(false);
		else calc_state.GetComponent<UISprite>().spriteName = MenuCommon.GetBonusUpDown(greater_no);

		// UFOボーナスアイコン
		var ufo = obj.transform.Find("UFOBonusIcon").gameObject;
		// The bonus icon shows only in endless mode, and only for units whose Cid is in
		// EndlessSeriesBonusData.
		if (Menu_PartyScript.IsEndless)
			ufo.SetActive(MasterData.EndlessSeriesBonusData.ContainsKey(char_data.Cid));
		else ufo.SetActive(false);

		// 使用不可ラベル表示
		DisableDisplayLabel d = obj.GetComponent<DisableDisplayLabel>();
		d.isEnabled = false;

		ItemTemplateEnabledManager e = obj.GetComponent<ItemTemplateEnabledManager>();

		// is_enabled carries from the sell-mode checks into the category checks below and reaches
		// e.setEnabled only outside the tutorial.
		bool is_enabled = true;
		// リストによる判定
		if (catalogCategory == MenuCommon.ItemCatalogCategory.CharacterList && IsSellMode)
		{
			// 売却処理対応
			if (char_data.isLeader())
			{
				// The first matching rule sets the label reason. The order is leader, party
				// member, favorite, Gilgamesh check, then Unsellable. Only entries passing all
				// five can show the SellMark for ids in SellIDList.
				d.isEnabled = true;
				d.reason = "リーダー";
				is_enabled = false;
			}
			else if (char_data.isPartyMember())
			{
				d.isEnabled = true;
				d.reason = "パーティー";
				is_enabled = false;
			}
			else if (char_data.Favorite)
			{
				d.isEnabled = true;
				d.reason = "お気に入り";
				is_enabled = false;
			}
			else if (char_data.isGilgamesh())
			{
				d.isEnabled = true;
				d.reason = "選択不可";
				is_enabled = false;
			}
			else if (unit_data.Unsellable)
			{
				d.isEnabled = true;
				d.reason = "選択不可";
				is_enabled = false;
			}
			else if (SellIDList.Contains(char_data.Id))
			{
				obj.transform.Find("SellMark").gameObject.SetActive(true);
			}
		}

		if (unit_data.MogPoint > 0)
		{
			// Only the SellMark sprite changes here; its visibility is whatever the branches above
			// set.
			obj.transform.Find("SellMark").GetComponent<UISprite>().spriteName = "Menu_SaleMark_2";
		}

		// ジョブスキル設定
		GameObject skill_icon = obj.transform.Find("JobSkillIcon").gameObject;
		if (MasterData.UnitJobSkillData.ContainsKey(char_data.SkillID))
		{
			skill_icon.SetActive(true);
			var js_data = MasterData.UnitJobSkillData[char_data.SkillID];
			skill_icon.GetComponent<UISprite>().spriteName = js_data.getSkillIcon(char_data.Cid, char_data.Rare);

			// ジョブスキルで絞り込まれている場合はアニメーションを再生する
			var filter = MenuCommon.Sort.FilterSortSetting[(int)catalogCategory];
			// The job-skill animation plays only when this category's filter is the job-skill
			// filter and the skill matches it by isSameKind.
			if (filter.filter == FilterType.Memoria_JobSkill && m_unit_job_skill.isSameKind(filter.jobskill, char_data.SkillID)) {
				obj.GetComponent<JobSkillAnimationManager>().isEnabled = true;
				obj.GetComponent<JobSkillAnimationManager>().anim.Play();
			}
		}
		else skill_icon.SetActive(false);

		// プレミアムスキルアイコン
		GameObject ps_icon = obj.transform.Find("PremiumSkillIcon").gameObject;
		m_unit_premium_skill ps_data = char_data.getPremiumSkillData();
		if (ps_data != null)
		{
			var meno = ps_data.getMemento();
			// When premium data exists but getMemento returns -1, the icon keeps its template
			// sprite and state.
			if (meno != -1) ps_icon.GetComponent<UISprite>().spriteName = string.Format("Menu_MeIcon_{0}", meno);
		}else{
			ps_icon.SetActive(false);
		}

		// チュートリアル処理
		if (MainMenuScript.IsTutorial)
		{
			// During tutorial progress 3 to 7, with TutorialUtilityFlag unset, only the unit whose
			// master ID is 36 stays enabled and shows the tutorial cursor. Long taps and the
			// window collider are turned off on every cell. Outside that range no enable state is
			// set at all.
			if (MenuCommon.Tutorial2.Progress >= 3 && MenuCommon.Tutorial2.Progress <= 7)
			{
				if (!MainMenuScript.TutorialUtilityFlag)
				{
					if (char_data.getMasterID() == 36)
					{
						obj.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
						obj.transform.Find("TutorialSelectCursor").gameObject.SetActive(true);
						TutorialCommon.SetCursorActive(false);
						obj.GetComponent<LongtapButton>().enabled = false;
						win.GetComponent<BoxCollider>().enabled = false;
						win.GetComponent<LongtapButton>().enabled = false;
					}
					else
					{
						obj.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						obj.GetComponent<LongtapButton>().enabled = false;
						win.GetComponent<BoxCollider>().enabled = false;
						win.GetComponent<LongtapButton>().enabled = false;
						obj.GetComponent<BoxCollider>().enabled = false;
					}
				}
				else
				{
					obj.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
					obj.GetComponent<LongtapButton>().enabled = false;
					win.GetComponent<BoxCollider>().enabled = false;
					win.GetComponent<LongtapButton>().enabled = false;
					obj.GetComponent<BoxCollider>().enabled = false;
				}
			}
		}
		else
		{
			// 装備リストによる判定
			if (catalogCategory == MenuCommon.ItemCatalogCategory.EquipWeapon
				|| catalogCategory == MenuCommon.ItemCatalogCategory.SelectLeader)
			{
				// Slot 0 of the unit's equipment is checked; with nothing there the unit is
				// disabled with the no-weapon label.
				var item_data = MenuCommon.UserItem.getItemData(char_data.Id, 0);
				if (item_data == null)
				{
					d.isEnabled = true;
					d.reason = "武器無し";
					is_enabled = false;
				}
			}
			// フュージョントスキルリストによる判定
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.FusionCharacter)
			{
				if (char_data.isLimitLv())
				{
					d.isEnabled = true;
					d.reason = "MAX";
					is_enabled = false;						
				}
			}
			// ex
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.ExFusionCharacter)
			{
				if (!unit_data.isTakeEXFusionRecipe())
				{
					d.isEnabled = true;
					d.reason = "MAX";
					is_enabled = false;
				}
			}
			// スキルリストによる判定
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.SkillFusionPremium)
			{
				if (!unit_data.isTakeSkillFusionRecipe())
				{
					d.isEnabled = true;
					d.reason = "選択不可";
					is_enabled = false;
				}
			}
			// フュージョン限界突破リストによる判定
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.OverFusionCharacter)
			{
				if (char_data.isOverFusionLimit())
				{
					d.isEnabled = true;
					d.reason = "MAX";
					is_enabled = false;
				}
			}
			// 重ね合わせ可リストによる判定
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion)
			{
				// A favorite is disabled here without the label.
				if (char_data.Favorite) is_enabled = false;
				else
				{
					if (unit_data.LvUpNoFusion)
					{
						d.isEnabled = true;
						d.reason = "選択不可";
						is_enabled = false;
					}
					else if (unit_data.FusionLimits != (int)0 && unit_data.FusionLimits != Menu_PartyScript.FusionTarget.Cid)
					{
						d.isEnabled = true;
						d.reason = "選択不可";
						is_enabled = false;
					}
				}
				
			}
			// スキルフュージョン
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.SkillFusionMaterial)
			{
				if (char_data.isLeader())
				{
					d.isEnabled = true;
					d.reason = "リーダー";
					is_enabled = false;
				}
				else if (char_data.isPartyMember())
				{
					d.isEnabled = true;
					d.reason = "パーティー";
					is_enabled = false;
				}
				else if (char_data.Favorite)
				{
					d.isEnabled = true;
					d.reason = "お気に入り";
					is_enabled = false;
				}
				else if (!m_unit_job_skill.isSameKind(unit_data.SkillID, Menu_PartyScript.FusionSkillID))
				{
					d.isEnabled = true;
					d.reason = "スキル無し";
					is_enabled = false;
				}
			}
			// オバーフュージョン
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.OverFusionMaterial)
			{
				if (char_data.isLeader())
				{
					d.isEnabled = true;
					d.reason = "リーダー";
					is_enabled = false;
				}
				else if (char_data.isPartyMember())
				{
					d.isEnabled = true;
					d.reason = "パーティー";
					is_enabled = false;
				}
				else if (char_data.Favorite)
				{
					d.isEnabled = true;
					d.reason = "お気に入り";
					is_enabled = false;
				}
			}
			// プレミアムスキルフュージョン
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.PremiumSkillFusionCharacter)
			{
				// Units that fail isPremiumSkillLearnSet are disabled. Those that pass are
				// disabled only when a premium skill is already learned.
				if (char_data.isPremiumSkillLearnSet())
				{
					if (ps_data != null)
					{
						d.isEnabled = true;
						d.reason = "習得済み";
						is_enabled = false;
					}
				}
				else
				{
					d.isEnabled = true;
					d.reason = "選択不可";
					is_enabled = false;
				}
			}
			// プラスアップフュージョン
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpFusionCharacter)
			{
				if (!char_data.isPossiblePlusUp())
				{
					d.isEnabled = true;
					d.reason = "MAX";
					is_enabled = false;
				}
			}
			// プラスアップフュージョン素材
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial)
			{
				if (char_data.Favorite)
				{
					d.isEnabled = true;
					d.reason = "お気に入り";
					is_enabled = false;
				}
			}
			// オーバーリミットプラスアップ
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpOverLimitCharacter)
			{
				// A unit is at MAX once PlusOverLimit reaches the number of entries in
				// PlusFusionOverLimitData.
				if (char_data.PlusOverLimit >= MasterData.PlusFusionOverLimitData.Count)
				{
					d.isEnabled = true;
					d.reason = "MAX";
					is_enabled = false;
				}
			}
			// 交換移動
			else if (catalogCategory == MenuCommon.ItemCatalogCategory.TransParamMoveCharacter)
			{
				if (char_data.Favorite)
				{
					d.isEnabled = true;
					d.reason = "お気に入り";
					is_enabled = false;
				}
				else if (!char_data.checkTransParam(Menu_TransParam.baseMemoria))
				{
					d.isEnabled = true;
					d.reason = "交換能力\n無し";
					is_enabled = false;
				}
			}
			// Applies the combined result of the sell-mode and category checks.
			e.setEnabled(is_enabled);
		}

		itemData.Add(obj);
		obj.SetActive(true);
		// Only cell 0 joins the sentinel in the drag exclusion list; later cells are never added.
		if (count == 0) dragSetting.disableExceptObject.Add(obj);

		// Runs after every single cell, so it sees the list as it grows frame by frame.
		checkEnableItemInList();
	}

	/// <summary> アイテムボタン生成 </summary>
	/// <param name="item_data">対象のアイテム</param>
	/// <param name="count">位置補正用カウンタ</param>
	void loadItem(u_item item_data, int count)
	{
		// genItemObject builds the cell; a null result adds nothing, though the caller still marks
		// the index loaded.
		var obj = genItemObject(item_data, count);
		if (obj != null)
		{
			// アイテム詳細が開いていたらアニメーションを適用する。
			if (MainMenuScript.mainMenuScript.windowManager.itemDetail.activeSelf) {
				// When the open item detail shows this same item Id, its Favorite part is
				// re-initialized with the new cell object.
				var dd = MainMenuScript.mainMenuScript.windowManager.itemDetail.transform.Find("Detail").GetComponent<DetailItemData>();
				if (item_data.Id == dd.ItemData.Id) {
					dd.Favorite.Initialize(item_data, obj);
				}
			}

			obj.transform.parent = itemListObject.transform;
			obj.name = "CatalogItem" + count;
			var temp_pos = CatalogItemBasePosition;
			// Slot follows the equip grid. With 5 per row, count 7 lands in column 2, row 1.
			var width_num = count % CatalogItemEquipSetSideNum;
			var length_num = count / CatalogItemEquipSetSideNum;
			obj.transform.localPosition = new Vector3(temp_pos.x + CatalogItemEquipSetOffsetWidth * width_num, temp_pos.y + CatalogItemEquipSetOffsetHeight * length_num, temp_pos.z);
			obj.transform.localScale = itemTemplate.transform.localScale;

			itemData.Add(obj);
			obj.SetActive(true);
			if (count == 0) dragSetting.disableExceptObject.Add(obj);

			checkEnableItemInList();
		}
	}

}
