/*
 * Builds the visual entries of a scrollable catalog and runs its sell mode. loadStock places stock
 * entries made by genStockObject on a grid under itemListObject, and genEquipViewObject builds a
 * standalone preview for a weapon or ability. pushSellModeButton enters sell mode by resetting the
 * static sell state (the mode flag, the id list and Menu_PartyScript's price and point). It also
 * points the sell window's buttons back at this script's object by method name and marks every
 * listed entry enabled or disabled with a reason. selectSellCancelbutton undoes that marking,
 * while selectSellButton opens a confirmation dialog whose yes-callback, named by string, ends in
 * execCharacterSell or execItemSell, which hand SellIDList to a newly spawned sell component.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public partial class Menu_ItemListScript : BodyMenuBase
{
	/// <summary>
	/// Adds one stock entry at slot count; nothing happens when genStockObject returns null. Slots
	/// fill row by row, CatalogItemEquipSetSideNum per row: if that constant were 3, count 7 gives
	/// column 7 % 3 = 1 and row 7 / 3 = 2.
	/// </summary>
	private void loadStock(u_stock stock_data, int count){
		GameObject itemObject = this.genStockObject (stock_data, count);

		if (itemObject != null) {
			itemObject.transform.parent = this.itemListObject.transform;
			itemObject.name = "CatalogItem" + count;
			Vector3 basepos = Menu_ItemListScript.CatalogItemBasePosition;
			int setSide1st = count % CatalogItemEquipSetSideNum;
			int setSide2nd = count / CatalogItemEquipSetSideNum;
			itemObject.transform.localPosition = new Vector3 (basepos.x + CatalogItemEquipSetOffsetWidth * setSide1st, basepos.y + CatalogItemEquipSetOffsetHeight * setSide2nd, basepos.z);
			// Scale comes from itemTemplate rather than stockTemplate, so stock entries match the
			// size of ordinary catalog items.
			itemObject.transform.localScale = this.itemTemplate.transform.localScale;

			// itemData keeps entries in slot order; pushSellModeButton later walks this list by
			// index, so every placed entry must be added here.
			this.itemData.Add (itemObject);

			itemObject.SetActive (true);

			if (count == 0) {
				//1個目を先頭データとする
				this.dragSetting.disableExceptObject.Add (itemObject);
			}

			// Runs once per added entry, so it sees the list growing one item at a time.
			this.checkEnableItemInList ();
		}
	}

	/// <summary>
	/// Instantiates stockTemplate and fills it from the stock's master record. utility.id stores
	/// the slot index and CatalogItemOption keeps the stock data, which lets sell mode recognise
	/// this entry later as stock rather than an item.
	/// </summary>
	public GameObject genStockObject(u_stock stock_data, int count){
		m_unit_stock baseData = MasterData.UnitStockData [stock_data.Iid];
		GameObject itemObject = (GameObject)(GameObject.Instantiate (this.stockTemplate));

		MenuItemUtility utility = itemObject.GetComponent<MenuItemUtility> ();
		utility.id = count;

		CatalogItemOption itemOption = itemObject.GetComponent<CatalogItemOption>();
		itemOption.StockData = stock_data;

		//リソース登録
		itemObject.transform.Find ("ItemIcon").GetComponent<UISprite> ().atlas = AssetLoader.GetItemAtlas ();
		// Icon, rarity frame and rarity icon names all come from MenuCommon helpers, each given
		// the same fixed first argument and the stock's Iid.
		itemObject.transform.Find ("ItemIcon").GetComponent<UISprite> ().spriteName = MenuCommon.GetIconSprName(21, stock_data.Iid);
		
		itemObject.transform.Find ("RareFrame").GetComponent<UISprite> ().spriteName = MenuCommon.GetRarityFrameSprName(21, stock_data.Iid);
		itemObject.transform.Find ("Rare").GetComponent<UISprite> ().spriteName = MenuCommon.GetItemRarityIconSprName(21, stock_data.Iid);
		
		//選択不可処理
		if (Menu_ItemListScript.catalogCategory == MenuCommon.ItemCatalogCategory.ItemList && Menu_ItemListScript.IsSellMode) {
			//キャラ売却時は選択不可
			DisableDisplayLabel disableLabel = itemObject.GetComponent<DisableDisplayLabel>();
			// In the item list during sell mode, a stock entry is shown disabled with a reason
			// label as soon as it is created, which matches how pushSellModeButton treats
			// StockData entries.
			disableLabel.isEnabled = true;
			disableLabel.reason = "選択不可";
			
			itemObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
		}

		//錬成適応有無判定
		if (Menu_ItemListScript.catalogCategory == MenuCommon.ItemCatalogCategory.ItemExAlchemy) {
			// The EX child is set explicitly in every case, shown only in the ItemExAlchemy
			// catalog when isPossibleAlchemyRecipe is true, so the template's own state never
			// shows through.
			if(!stock_data.isPossibleAlchemyRecipe()){
				itemObject.transform.Find ("EX").gameObject.SetActive(false);
			}else{
				itemObject.transform.Find ("EX").gameObject.SetActive(true);
			}
		} else {
			itemObject.transform.Find ("EX").gameObject.SetActive(false);
		}

		//錬成可不可
		if(Menu_ItemListScript.catalogCategory == MenuCommon.ItemCatalogCategory.ItemExAlchemy
		   && !stock_data.isTakeAlchemyRecipe()){
			// This check runs independently of the EX badge: an alchemy entry whose
			// isTakeAlchemyRecipe is false is disabled with the "MAX" reason even when its badge
			// is visible.
			DisableDisplayLabel disableLabel = itemObject.GetComponent<DisableDisplayLabel>();
			disableLabel.isEnabled = true;
			disableLabel.reason = "MAX";
			
			itemObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
		}

		//アイテム名
		itemObject.transform.Find ("ItemName").GetComponent<UILabel> ().text = baseData.Name;
		//アイテム数
		itemObject.transform.Find ("Num").GetComponent<UILabel> ().text = string.Format ("x {0}", stock_data.Num);

		return itemObject;
	}

	/// <summary>
	/// Builds a preview object for an owned weapon or ability. Any other kind returns null before
	/// anything is instantiated, so callers must handle null. Each call works on a fresh instance,
	/// so the position shifts further down are applied exactly once.
	/// </summary>
	public GameObject genEquipViewObject(u_item item_data){
		GameObject itemObject = null;
		m_unit_weapon weaponBaseData = null;
		m_unit_ability abilityBaseData = null;
		List<bool> attrData = new List<bool>();
		// Eight flags, index 0 to 7, mirror Attr1 to Attr8 of the master record; each stays false
		// unless that attribute value is positive.
		for (int n = 0; n < 8; n++) {
			attrData.Add (false);
		}
		bool flightAttr = false;
		int limits = 0;
		int rare = 0;

		switch ((MasterData.SlotItemKind)(item_data.Kind)) {
		case MasterData.SlotItemKind.Weapon:
			itemObject = (GameObject)(GameObject.Instantiate (this.equipViewObject_Weapon));
			// Both branches read the same fields (eight attributes, the flight attribute, Limits,
			// Rare) from the weapon or ability master table, keyed by the item's Iid.
			weaponBaseData = MasterData.UnitWeaponData[item_data.Iid];
			//各アトリビュートデータ処理
			attrData [0] = (weaponBaseData.Attr1 > 0);
			attrData [1] = (weaponBaseData.Attr2 > 0);
			attrData [2] = (weaponBaseData.Attr3 > 0);
			attrData [3] = (weaponBaseData.Attr4 > 0);
			attrData [4] = (weaponBaseData.Attr5 > 0);
			attrData [5] = (weaponBaseData.Attr6 > 0);
			attrData [6] = (weaponBaseData.Attr7 > 0);
			attrData [7] = (weaponBaseData.Attr8 > 0);
			//飛行処理
			flightAttr = (weaponBaseData.AttrFly > 0);
			//制約処理
			limits = weaponBaseData.Limits;
			//レア度
			rare = weaponBaseData.Rare;
			break;
			
		case MasterData.SlotItemKind.Ability:
			itemObject = (GameObject)(GameObject.Instantiate (this.equipViewObject_Ability));
			abilityBaseData = MasterData.UnitAbilityData[item_data.Iid];
			//各アトリビュートデータ処理
			attrData [0] = (abilityBaseData.Attr1 > 0);
			attrData [1] = (abilityBaseData.Attr2 > 0);
			attrData [2] = (abilityBaseData.Attr3 > 0);
			attrData [3] = (abilityBaseData.Attr4 > 0);
			attrData [4] = (abilityBaseData.Attr5 > 0);
			attrData [5] = (abilityBaseData.Attr6 > 0);
			attrData [6] = (abilityBaseData.Attr7 > 0);
			attrData [7] = (abilityBaseData.Attr8 > 0);
			//飛行処理
			flightAttr = (abilityBaseData.AttrFly > 0);
			//制約処理
			limits = abilityBaseData.Limits;
			//レア度
			rare = abilityBaseData.Rare;
			break;
			
		default:
			//武器、アビリティ以外はここにこない
			return null;
		}

		int attrCount = 0;
		
		//詠唱・付与紋様
		if (attrData.Contains (true)) {
			// The "Attr" child serves as a template: its local position is the anchor, and one
			// clone per set attribute is laid out leftward from it.
			GameObject attrIconTemplate = itemObject.transform.Find ("Attr").gameObject;
			Vector3 basepos = attrIconTemplate.transform.localPosition;
			float basePosY = basepos.y;
			bool magicBoost = false;
			bool magicEnchant = false;
			// Weapons take the boost flag from master data and always show the enchant mark.
			// Abilities with SorceryType 0 show only boost, and any other type shows only enchant.
			switch ((MasterData.SlotItemKind)(item_data.Kind)) {
			case MasterData.SlotItemKind.Weapon:
				magicBoost = weaponBaseData.MagicBoost;
				magicEnchant = true;
				break;
			case MasterData.SlotItemKind.Ability:
				//アビリティは種別で判定
				if(abilityBaseData.SorceryType == 0){
					//魔法以外は無条件で詠唱
					magicBoost = true;
				}else{
					magicEnchant = true;
				}
				break;
			case MasterData.SlotItemKind.MaterialObject:
				
				break;
			}

			// Walks from index 7 down, so the highest set attribute sits at the anchor and each
			// next one 32 units further left; with flags 1 and 4 set, attribute 4 lands at
			// basepos.x and attribute 1 at basepos.x - 32.
			for (int n = 7; n >= 0; n--) {
				if(!attrData[n])continue;

				GameObject attr = (GameObject)(GameObject.Instantiate (attrIconTemplate));
				attr.transform.parent = itemObject.transform;
				attr.transform.localPosition = new Vector3 (basepos.x + -32 * attrCount, basePosY, basepos.z);
				attr.transform.localScale = Vector3.one;
				// The sprite suffix is the zero-based index n, so Attr1 maps to "Attribute_0".
				attr.transform.Find ("Icon").GetComponent<UISprite> ().spriteName = "Attribute_" + n.ToString ();
				attr.transform.Find ("Boost").gameObject.SetActive (magicBoost);
				attr.transform.Find ("Enchant").gameObject.SetActive (magicEnchant);
				attr.SetActive (true);
				attrCount++;
			}
		}

		//制約キャラアイコン
		bool limitsFlag = false;
		// Limits 0 leaves the restriction icon as the template has it. -1 and -2 pick dedicated
		// frames, and any other value is looked up as a character; if no character is found, the
		// icon is hidden and limitsFlag cleared, so the flight icon keeps its place.
		if (limits != 0) {
			limitsFlag = true;
			GameObject limitsIcon = itemObject.transform.Find ("LimitsIcon").gameObject;
			limitsIcon.SetActive (true);

			if (limits == -1) {
				limitsIcon.transform.Find ("Frame").GetComponent<UISprite> ().spriteName = "Menu_Private_1";
			} else if (limits == -2) {
				limitsIcon.transform.Find ("Frame").GetComponent<UISprite> ().spriteName = "Menu_Private_2";
			} else {
				limitsIcon.transform.Find ("Frame").GetComponent<UISprite> ().spriteName = "Menu_Private_0";

				m_unit_character baseData = m_unit_character.getCharacterData (limits);
				if (baseData != null) {
					GameObject limitsChara = limitsIcon.transform.Find ("Chara").gameObject;
					limitsChara.SetActive (true);
					//リソース登録
					limitsChara.GetComponent<UISprite> ().atlas = AssetLoader.GetCharaAtlas ();
					// The character's Gid is padded to three digits: Gid 7 gives "Menu_Job_007_0".
					limitsChara.GetComponent<UISprite> ().spriteName = string.Format ("Menu_Job_{0:D3}_0", baseData.Gid);
				} else {
					limitsFlag = false;
					limitsIcon.SetActive (false);
				}
			}
		}

		//飛行アイコン
		if (flightAttr) {
			itemObject.transform.Find ("AttrIcon_Flight").gameObject.SetActive (true);
			//リソース登録
			itemObject.transform.Find ("AttrIcon_Flight").GetComponent<UISprite> ().spriteName = "Attribute_Flight";
			
			attrCount++;

			// The flight icon moves 50 units left only while the restriction icon is visible.
			if(limitsFlag){
				//制約ある場合は座標をずらす
				Vector3 tmpPos = itemObject.transform.Find ("AttrIcon_Flight").transform.localPosition;
				itemObject.transform.Find ("AttrIcon_Flight").transform.localPosition = new Vector3(tmpPos.x - 50, tmpPos.y, tmpPos.z);
			}
		}

		m_unit_specialy specialyData;
		// Special bonuses are looked up for the listed character's Cid, or for 0 when no character
		// is set; the result feeds the stat sums, the name highlight and the charge count.
		if (listCharacterData != null) {
			specialyData = MenuCommon.GetCharaSpecialyData (listCharacterData.getUnitData().Cid, (int)item_data.Kind, item_data.Iid);
		} else {
			specialyData = MenuCommon.GetCharaSpecialyData (0, (int)item_data.Kind, item_data.Iid);
		}

		//アイコン
		itemObject.transform.Find ("ItemIcon").GetComponent<UISprite> ().atlas = AssetLoader.GetItemAtlas ();
		itemObject.transform.Find ("ItemIcon").GetComponent<UISprite> ().spriteName = item_data.getIconName ();
		
		//レアフレーム
		itemObject.transform.Find ("RareFrame").GetComponent<UISprite> ().spriteName = MenuCommon.GetItemRarityFrameSprName(item_data);
		itemObject.transform.Find ("Rare").GetComponent<UISprite> ().spriteName = MenuCommon.GetItemRarityIconSprName(item_data);

		//レベル
		if (item_data.Lv >= item_data.getLimitLv ()) {
			itemObject.transform.Find ("Text_LvNum").gameObject.SetActive (false);
			itemObject.transform.Find ("Text_LvMax").gameObject.SetActive (true);
			itemObject.transform.Find ("Text_Max").gameObject.SetActive (false);
			itemObject.transform.Find ("Text_Lv_slash").gameObject.SetActive (false);
		} else {
			itemObject.transform.Find ("Text_LvNum").GetComponent<UILabel> ().text = item_data.Lv.ToString ();
			itemObject.transform.Find ("Text_LvMax").gameObject.SetActive (false);
			itemObject.transform.Find ("Text_Max").gameObject.SetActive (true);
			itemObject.transform.Find ("Text_Max").GetComponent<UILabel> ().text = item_data.getLimitLv ().ToString ();
			itemObject.transform.Find ("Text_Lv_slash").gameObject.SetActive (true);
		}

		// Equip markers are judged against the current party, or against Define.LEADER_PID while a
		// leader is being chosen.
		int targetParty;
		if (!Menu_PartyScript.IsLeaderSelect) {
			targetParty = MenuCommon.UserUnit.CurrentPartyNo;
		} else {
			targetParty = Define.LEADER_PID;
		}
		// Marker precedence: leader item first, then equipped in the target party's preset (icon
		// chosen by isPartyMember on the owner), then preset in any other party 0 to 4, then any
		// non-empty owner; an item with none of these has its marker hidden.
		if (item_data.isLeaderItem()) {
			itemObject.transform.Find ("EquipIcon").gameObject.SetActive (true);
			itemObject.transform.Find ("EquipIcon").GetComponent<UISprite> ().spriteName = string.Format ("Menu_GoldClear_0");
		} else {
			if (MenuCommon.isPresetEquip (targetParty, item_data.Id)) {
				int partyPage = MenuCommon.isPartyMember (item_data.OwnerId);
				itemObject.transform.Find ("EquipIcon").gameObject.SetActive (true);
				itemObject.transform.Find ("EquipIcon").GetComponent<UISprite> ().spriteName = string.Format ("Menu_EquipIcon_{0}", partyPage);
			} else {
				//リーダーで所持しているか判断
				bool isSubLeaderPossession = false;
				for (int n = 0; n < 5; n++) {
					if (n == targetParty)
						continue;
					
					if (MenuCommon.isPresetEquip (n, item_data.Id)) {
						isSubLeaderPossession = true;
						itemObject.transform.Find ("EquipIcon").gameObject.SetActive (true);
						itemObject.transform.Find ("EquipIcon").GetComponent<UISprite> ().spriteName = "Menu_EquipIcon_4";
						break;
					}
				}

				if(!isSubLeaderPossession){
					if (!string.IsNullOrEmpty (item_data.OwnerId)) {
						itemObject.transform.Find ("EquipIcon").gameObject.SetActive (true);
						itemObject.transform.Find ("EquipIcon").GetComponent<UISprite> ().spriteName = "Menu_EquipIcon";
					} else {
						itemObject.transform.Find ("EquipIcon").gameObject.SetActive (false);
					}
				}
			}
		}

		switch ((MasterData.SlotItemKind)(item_data.Kind)) {
		case MasterData.SlotItemKind.Weapon:
			itemObject.transform.Find ("ItemName").GetComponent<UILabel> ().text = weaponBaseData.Name;

			//武器種別
			itemObject.transform.Find ("ArmsIcon").GetComponent<UISprite> ().spriteName = string.Format ("Menu_ArmsIcon_{0:00}", weaponBaseData.Kind);

			//ステータスバー
			Color[] statusColors = new Color[6];
			for(int n=0; n < statusColors.Length;n++ ){
				statusColors[n] = new Color(1f,1f,1f,1f);
			}

			int statusCount = 0;
			// Each stat is the item value plus the special bonus; stats summing to zero are left
			// out, so their slots go to the next stats in the order hp, str, def, mdef, agi, int,
			// luk.
			Dictionary<string, int> statusList = new Dictionary<string, int>();

			//HP
			int targetNum = item_data.Hp + specialyData.HpNum;
			if(targetNum != 0){
				statusList.Add("hp", targetNum);
				statusCount += 1;
			}

			//攻撃力
			targetNum = item_data.Str + specialyData.StrNum;
			if(targetNum != 0){
				statusList.Add("str", targetNum);
				statusCount += 1;
			}

			//物理防御力
			targetNum = item_data.Def + specialyData.DefNum;
			if(targetNum != 0){
				statusList.Add("def", targetNum);
				statusCount += 1;
			}

			//魔法防御力
			targetNum = item_data.Mdef + specialyData.MdefNum;
			if(targetNum != 0){
				statusList.Add("mdef", targetNum);
				statusCount += 1;
			}

			//素早さ
			targetNum = item_data.Agi + specialyData.AgiNum;
			if(targetNum != 0){
				statusList.Add("agi", targetNum);
				statusCount += 1;
			}

			//力
			targetNum = item_data.Int + specialyData.IntNum;
			if(targetNum != 0){
				statusList.Add("int", targetNum);
				statusCount += 1;
			}

			//幸運
			targetNum = item_data.Luk + specialyData.LukNum;
			if(targetNum != 0){
				statusList.Add("luk", targetNum);
				statusCount += 1;
			}

			itemObject.transform.Find ("ItemName").GetComponent<UILabel> ().color = Color.white;

			if (specialyData.IsBonus) {
				itemObject.transform.Find ("ItemName").GetComponent<UILabel> ().color = MenuCommon.colorSpecialy;
			}

			//ステータス数値の文字色や表示非表示判定
			int statusIndex = 0;
			// Fills Status1 to Status4 from the collected stats and stops at four, so later stats
			// are dropped. With str 12 and def -3 as the only non-zero sums, Status1 shows str
			// "＋12" and Status2 shows def "ー3".
			foreach(KeyValuePair<string, int> kvp in statusList){
				itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Bar").gameObject.SetActive (true);
				itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Num").gameObject.SetActive (true);
				itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Title").gameObject.SetActive (true);
				
				itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Title").GetComponent<UILabel> ().text = MenuCommon.StatusTextDataDict[kvp.Key];
				if(kvp.Value > 0){
					// Positive values get a full-width plus sign; negative values get a long dash,
					// with Math.Abs removing the minus sign.
					itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Num").GetComponent<UILabel> ().text = "＋" + kvp.Value.ToString();
				}else{
					itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Num").GetComponent<UILabel> ().text = "ー" + Math.Abs(kvp.Value).ToString();
				}
				
				itemObject.transform.Find ("Status" + (statusIndex + 1) + "_Num").GetComponent<UILabel> ().color = statusColors[statusIndex];
				
				statusIndex += 1;
				
				if(statusIndex  >= 4){
					break;
				}
			}
			
			//残りの数値と項目非表示
			for(int n=statusIndex;n<4;n++){
				itemObject.transform.Find ("Status" + (n + 1) + "_Num").gameObject.SetActive (false);
				itemObject.transform.Find ("Status" + (n + 1) + "_Title").gameObject.SetActive (false);
			}
			break;
			
		case MasterData.SlotItemKind.Ability:
			//コメント
			itemObject.transform.Find ("Comment").GetComponent<UILabel> ().text = abilityBaseData.ShortInfo;

			bool longName = false;

			//種別
			if (abilityBaseData.SorceryType == 1) {
				//白魔のみ表示
				itemObject.transform.Find ("MagicIcon").gameObject.SetActive (true);
				itemObject.transform.Find ("MagicIcon").GetComponent<UISprite> ().spriteName = "Menu_MagicIcon_White";
			}else if(abilityBaseData.SorceryType == 2){
				//黒魔のみ表示
				itemObject.transform.Find ("MagicIcon").gameObject.SetActive (true);
				itemObject.transform.Find ("MagicIcon").GetComponent<UISprite> ().spriteName = "Menu_MagicIcon_Black";
			}else if(abilityBaseData.SorceryType == 3){
				//獣魔のみ表示
				itemObject.transform.Find ("MagicIcon").gameObject.SetActive (true);
				itemObject.transform.Find ("MagicIcon").GetComponent<UISprite> ().spriteName = "Menu_MagicIcon_Beast";
			}else{
				//それ以外は非表示
				itemObject.transform.Find ("MagicIcon").gameObject.SetActive (false);

				//アイコンないものは文字を長くする
				longName = true;
			}

			//名前
			UILabel itemNameLabel = itemObject.transform.Find ("ItemName").GetComponent<UILabel> ();
			itemNameLabel.text = abilityBaseData.Name;
			itemNameLabel.color = Color.white;

			if (specialyData.IsBonus) {
				itemNameLabel.color = MenuCommon.colorSpecialy;
			}
			
			if (longName) {
				//種別アイコンなし時の長さ調整
				//名前の位置調整(23px前に)
				itemNameLabel.transform.localPosition = new Vector3 (itemNameLabel.transform.localPosition.x - 23.0f, itemNameLabel.transform.localPosition.y, itemNameLabel.transform.localPosition.z);
			}

			//チャージ
			if (abilityBaseData.InvocCount > 0) {
				//補正値は+Lvなし(20170418)
				int chargeNum = MenuCommon.CalcInvocCount (abilityBaseData.Id, item_data.Lv) - specialyData.InvocCount;
				
				itemObject.transform.Find ("ChargeText").gameObject.SetActive (true);
				itemObject.transform.Find ("ChargeNum").gameObject.SetActive (true);
				
				UILabel itemChargeLabel = itemObject.transform.Find ("ChargeNum").GetComponent<UILabel> ();
				itemChargeLabel.text = chargeNum.ToString();
				itemChargeLabel.color = Color.white;

				if (specialyData.InvocCount > 0) {
					itemChargeLabel.color = MenuCommon.colorSpecialy;
				}
			}else{
				itemObject.transform.Find ("ChargeText").gameObject.SetActive (false);
				itemObject.transform.Find ("ChargeNum").gameObject.SetActive (false);
			}
			break;
		}
		return itemObject;
	}

	#region itemOption
	/// <summary>
	/// Destroys children back to front. Unity defers Destroy to the end of the frame, so the
	/// children still exist and are counted until then; itemData is emptied so slot indices restart
	/// from 0.
	/// </summary>
	private void clearItemCatalog(){
		int objSize = this.itemListObject.transform.childCount; 
		
		for (int n = objSize - 1; n >= 0; n--) {
			GameObject.Destroy (this.itemListObject.transform.GetChild(n).gameObject);
		}

		this.itemData.Clear ();
	}

	/// <summary>
	/// Moves the list parent back to the origin and resets clipping so the list shows from the top.
	/// </summary>
	private void scrollReset(){
		//スクロールバーリセット
		this.itemListParent.transform.localPosition = Vector3.zero;
		this.dragSetting.clippingReset ();
	}

	
	//*********** 売却 ***********
	
	private void pushSellModeButton(){
		// Entering sell mode starts a new empty id list and zero totals, then swaps the sell-mode
		// and extension buttons for the sell window.
		SoundDrv.PlaySe ("se1001");
		
		//売却処理状態へ
		Menu_ItemListScript.isSellMode = true;
		Menu_ItemListScript.sellIDList = new List<string> ();

		Menu_PartyScript.SellPrice = 0;
		Menu_PartyScript.SellPoint = 0;
		MainMenuScript.updateSellPrice (Menu_PartyScript.SellPrice, Menu_PartyScript.SellPoint, Menu_ItemListScript.SellIDList.Count);
		MainMenuScript.removeUI (MenuCommon.UI.SellModeButton, MenuCommon.UI2.None);
		MainMenuScript.removeUI (MenuCommon.UI.ExtensionButton, MenuCommon.UI2.None);
		MainMenuScript.addUI (MenuCommon.UI.SellWindow, MenuCommon.UI2.None);
		
		//ボタン処理に売却用の機能を入れ込む
		MainMenuScript.SellWindowObject.transform.Find ("CancelButton").GetComponent<UIButtonMessage> ().target = Menu_ItemListScript.menuItemListScriptObject;
		MainMenuScript.SellWindowObject.transform.Find ("CancelButton").GetComponent<UIButtonMessage> ().functionName = "selectSellCancelbutton";
		MainMenuScript.SellWindowObject.transform.Find ("SellButton").GetComponent<UIButtonMessage> ().target = Menu_ItemListScript.menuItemListScriptObject;
		MainMenuScript.SellWindowObject.transform.Find ("SellButton").GetComponent<UIButtonMessage> ().functionName = "selectSellButton";
		MainMenuScript.SellWindowObject.transform.Find ("SellButton/ButtonText").GetComponent<UILabel> ().text = "返喚";
		
		//リストの状態の初期化も行う
		int loop = this.itemData.Count;

		switch(Menu_ItemListScript.catalogCategory){
		case MenuCommon.ItemCatalogCategory.CharacterList:
			for(int n=0;n<loop;n++){
				Transform targetParent = this.itemData[n].transform;
				CatalogItemOption itemOption = targetParent.GetComponent<CatalogItemOption>();
				
				if (itemOption != null) {
					bool enableFlg;
					DisableDisplayLabel disableLabel = itemOption.GetComponent<DisableDisplayLabel>();
					// The label is cleared first so a sellable entry shows no leftover reason; the
					// checks then run in order and the first match sets the reason.
					disableLabel.isEnabled = false;
					if(itemOption.CharacterStatus.isLeader()){
						//リーダー
						enableFlg = false;
						disableLabel.isEnabled = true;
						disableLabel.reason = "リーダー";
					}else if(itemOption.CharacterStatus.isPartyMember()){
						//パーティー所属
						enableFlg = false;
						disableLabel.isEnabled = true;
						disableLabel.reason = "パーティー";
					}else if(itemOption.CharacterStatus.Favorite){
						//お気に入り
						enableFlg = false;
						disableLabel.isEnabled = true;
						disableLabel.reason = "お気に入り";
					}else if(itemOption.CharacterStatus.isGilgamesh()){
						//ギルガメッシュ除外
						enableFlg = false;
						disableLabel.isEnabled = true;
						disableLabel.reason = "選択不可";
					}else if(itemOption.CharacterStatus.getUnitData().Unsellable){
						//売却不可
						enableFlg = false;
						disableLabel.isEnabled = true;
						disableLabel.reason = "選択不可";
					}else{
						//売却可能
						enableFlg = true;
					}
					targetParent.GetComponent<ItemTemplateEnabledManager>().setEnabled(enableFlg);
				}
			}
			break;
		case MenuCommon.ItemCatalogCategory.ItemList:
			for(int n=0;n<loop;n++){
				Transform targetParent = this.itemData[n].transform;
				CatalogItemOption itemOption = targetParent.GetComponent<CatalogItemOption>();
				
				if (itemOption != null) {
					bool enableFlg = true;
					DisableDisplayLabel disableLabel = itemOption.GetComponent<DisableDisplayLabel>();
					disableLabel.isEnabled = false;
					// Items are blocked when favourite, a leader item, owned by a character or
					// held in a party preset. Stock entries are always blocked, and an entry with
					// neither kind of data stays enabled with no label.
					if (itemOption.ItemData != null) {
						//アイテム
						if(itemOption.ItemData.Favorite){
							enableFlg = false;
							disableLabel.isEnabled = true;
							disableLabel.reason = "お気に入り";
						}else if(itemOption.ItemData.isLeaderItem()){
							//装備中確認(レイドリーダー)
							enableFlg = false;
							disableLabel.isEnabled = true;
							disableLabel.reason = "装備中";
						}else if(!string.IsNullOrEmpty(itemOption.ItemData.OwnerId)){
							//装備中確認(パーティー)
							enableFlg = false;
							disableLabel.isEnabled = true;
							disableLabel.reason = "装備中";
						}else if(MenuCommon.isPartyEquipItem(itemOption.ItemData.Id)){
							//リーダー以外の荷物概念
							enableFlg = false;
							disableLabel.isEnabled = true;
							disableLabel.reason = "装備中";
						}else{
							enableFlg = true;
						}
					} else if (itemOption.StockData != null) {
						//アイテムストック
						enableFlg = false;
						disableLabel.isEnabled = true;
						disableLabel.reason = "選択不可";
					}
					targetParent.GetComponent<ItemTemplateEnabledManager>().setEnabled(enableFlg);
				}
			}
			break;
		}
	}
	
	public void selectSellCancelbutton(){

		// Leaving sell mode re-enables every child of itemListObject, whatever its earlier state,
		// and hides its SellMark. The id list and totals are left as they were.
		Menu_ItemListScript.isSellMode = false;

		SoundDrv.PlaySe ("se1001");
		
		MainMenuScript.removeUI (MenuCommon.UI.SellWindow, MenuCommon.UI2.None);
		MainMenuScript.addUI (MenuCommon.UI.SellModeButton, MenuCommon.UI2.None);
		
		//リストの状態の初期化も行う
		int loop = this.itemListObject.transform.childCount;

		switch(Menu_ItemListScript.catalogCategory){
		case MenuCommon.ItemCatalogCategory.CharacterList:
			for(int n=0;n<loop;n++){
				Transform targetParent = this.itemListObject.transform.GetChild(n);
				DisableDisplayLabel disableLabel = targetParent.GetComponent<DisableDisplayLabel>();
				ItemTemplateEnabledManager enableManager = targetParent.GetComponent<ItemTemplateEnabledManager>();
				
				// Entries without an enabled manager are skipped. In this branch SellMark is
				// looked up without a null check, while the item branch below allows it to be
				// missing.
				if (enableManager != null) {
					disableLabel.isEnabled = false;
					enableManager.setEnabled(true);
					targetParent.Find("SellMark").gameObject.SetActive(false);
				}
			}
			// The extension button comes back only while inventory is below its cap; for items the
			// current filter must also not be Memoria_Other.
			if (MenuCommon.UserUnit.InventoryNum < MasterData.UserDefaultData.CharacterInventoryCap) {
				MainMenuScript.addUI (MenuCommon.UI.ExtensionButton, MenuCommon.UI2.None);
			}
			break;
		case MenuCommon.ItemCatalogCategory.ItemList:
			for(int n=0;n<loop;n++){
				Transform targetParent = this.itemListObject.transform.GetChild(n);
				DisableDisplayLabel disableLabel = targetParent.GetComponent<DisableDisplayLabel>();
				ItemTemplateEnabledManager enableManager = targetParent.GetComponent<ItemTemplateEnabledManager>();
				
				if (enableManager != null) {
					disableLabel.isEnabled = false;
					enableManager.setEnabled(true);
					//売却マークがあれば非表示
					Transform sellMarkObj = targetParent.Find("SellMark");
					if (sellMarkObj != null){
						sellMarkObj.gameObject.SetActive(false);
					}
				}
			}
			if (MenuCommon.UserItem.InventoryNum < MasterData.UserDefaultData.ItemInventoryCap
			    && MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != FilterType.Memoria_Other) {
				MainMenuScript.addUI (MenuCommon.UI.ExtensionButton, MenuCommon.UI2.None);
			}
			break;
		}
	}

	private void selectSellButton()
	{
		// Builds the final confirmation dialog; its yes-callback is passed by method name and
		// invoked on menuItemListScriptObject.
		SoundDrv.PlaySe ("se1001");

		switch(Menu_ItemListScript.catalogCategory){
		case MenuCommon.ItemCatalogCategory.CharacterList:
			//本当にMRのキャラを売却しようとしているか
			bool premiumCheck = false;
			// Ids missing from PossData are skipped; finding one premium character is enough to
			// raise the flag passed to the dialog.
			foreach(string id in Menu_ItemListScript.SellIDList){
				if(MenuCommon.UserUnit.PossData.ContainsKey(id) && MenuCommon.UserUnit.PossData[id].getUnitData().IsPremium){
					premiumCheck = true;
					break;
				}
			}
			string targetText = string.Empty;
			// The message template depends on the totals: entry 46 takes count, price and point
			// when both are positive, 45 takes count and point when only point is positive, and 44
			// takes count and price otherwise, zero totals included.
			if(Menu_PartyScript.SellPrice > 0 && Menu_PartyScript.SellPoint > 0){
				targetText = string.Format(MenuCommon.WindowTextDataDict[46], Menu_ItemListScript.SellIDList.Count, Menu_PartyScript.SellPrice, Menu_PartyScript.SellPoint);
			}else if(Menu_PartyScript.SellPoint > 0){
				targetText = string.Format(MenuCommon.WindowTextDataDict[45], Menu_ItemListScript.SellIDList.Count, Menu_PartyScript.SellPoint);
			}else{
				targetText = string.Format(MenuCommon.WindowTextDataDict[44], Menu_ItemListScript.SellIDList.Count, Menu_PartyScript.SellPrice);
			}
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, 
			                              targetText, Vector2.zero, 
			                              Menu_ItemListScript.menuItemListScriptObject, "execCharacterSell", "はい", null, null, 
			                              "いいえ", premiumCheck, "プレミアムメモリアを返喚する");
			break;
		case MenuCommon.ItemCatalogCategory.ItemList:
			//レアアイテム存在判定
			bool raritycheck = false;
			//最終確認(装備)用フラグ
			bool gearcheck = false;
			// The scan stops early once both the treasure and gear flags are set.
			foreach(string id in Menu_ItemListScript.SellIDList){
				if(MenuCommon.UserItem.PossData.ContainsKey(id)){
					if(MenuCommon.UserItem.PossData[id].isTreasure()){
						raritycheck = true;
					}

					if(MenuCommon.UserItem.PossData[id].isGearEquip()){
						gearcheck = true;
					}

					if(raritycheck && gearcheck)
						break;
				}
			}
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, 
			                              string.Format(MenuCommon.WindowTextDataDict[50], Menu_ItemListScript.SellIDList.Count, Menu_PartyScript.SellPrice ),
			                              Vector2.zero, 
			                              Menu_ItemListScript.menuItemListScriptObject, 
			                              gearcheck ? "checkItemSellGear" : "execItemSell", 
			                              "はい", null, null, 
			                              "いいえ", raritycheck, "レアアイテムを返喚する");
			break;
		}
		
	}
	
	public void execCharacterSell(){
		SoundDrv.PlaySe ("se1001");
		
		// Closes the dialog and masks menu input, then hands the selected ids to a new
		// Character_sell component on its own GameObject; the mask stays up after this method
		// returns.
		MainMenuScript.closeMenuWindow ();
		
		MainMenuScript.dispMenuInputMask ();
		
		GameObject menuManagerObject = new GameObject ("character_sell_apiobj");
		Character_sell characterSell = menuManagerObject.AddComponent<Character_sell> ();
		characterSell.startSell (Menu_ItemListScript.SellIDList);
	}

	/// <summary>
	/// Second confirmation for gear sales; its yes-callback is execItemSell and its flag argument
	/// is always false.
	/// </summary>
	private void checkItemSellGear(){
		SoundDrv.PlaySe ("se1001");
		
		MainMenuScript.closeMenuWindow ();
		
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, 
		                              MenuCommon.WindowTextDataDict[52],
		                              Vector2.zero, 
		                              Menu_ItemListScript.menuItemListScriptObject, 
		                              "execItemSell", 
		                              "はい", null, null, 
		                              "いいえ", false, "プレミアムメモリアを返喚する");
	}

	/// <summary>
	/// Same hand-off as execCharacterSell but through an Item_sell component, passing the selected
	/// ids and 0 as its second argument.
	/// </summary>
	public void execItemSell(){
		SoundDrv.PlaySe ("se1001");
		
		MainMenuScript.closeMenuWindow ();
		
		MainMenuScript.dispMenuInputMask ();
		
		GameObject menuManagerObject = new GameObject ("item_sell_apiobj");
		Item_sell itemSell = menuManagerObject.AddComponent<Item_sell> ();
		itemSell.startSell (Menu_ItemListScript.SellIDList, 0);
	}
	#endregion
}
