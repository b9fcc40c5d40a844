/*
 * Handles the buttons of the catalog list menu. It clears and commits material selections,
 * re-rating every row as selectable or not. It removes equipped items or party slots, asks for
 * inventory expansion and reacts to the callbacks that follow, and switches filter tabs and sort
 * order before rebuilding the list. The handlers share the static catalogCategory, the static
 * material boxes on Menu_PartyScript and MenuCommon.Sort.FilterSortSetting, which is indexed by
 * that category. Expansion runs in order: a confirm window names a method of this class as its
 * callback, that method starts the request, and finishCheckExpand and finishExpand close the input
 * mask and update the display.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class Menu_ItemListScript : BodyMenuBase
{
	/// <summary>
	/// Rebuilds the temporary material selection as empty and then re-evaluates each list row. Each
	/// row gets its mark and reason label cleared and is then enabled, or disabled with a reason,
	/// by the rules of the current category. The material window for that category is refreshed
	/// last.
	/// </summary>
	private void selectMaterialClearButton()
	{
		SoundDrv.PlaySe("se1001");
		
		// A new dictionary is built on each call, so Add never meets an existing key; keys 0 to 9
		// match the ten slots that selectMaterialOKButton copies by index.
		Menu_PartyScript.TempMaterialBox = new Dictionary<int, RecipeMaterial>();
		for(int i = 0; i < 10; i++)
		{
			Menu_PartyScript.TempMaterialBox.Add(i, null);
		}
		
		int[] plusupLimits = new int[5];
		if(Menu_ItemListScript.catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial)
		{
			plusupLimits[0] = Menu_PartyScript.FusionTarget.PlusHp;
			plusupLimits[1] = Menu_PartyScript.FusionTarget.PlusStr;
			plusupLimits[2] = Menu_PartyScript.FusionTarget.PlusInt;
			plusupLimits[3] = Menu_PartyScript.FusionTarget.PlusAgi;
			plusupLimits[4] = Menu_PartyScript.FusionTarget.PlusLuk;
		}
		
		int count = itemData.Count;
		for(int i = 0; i < count; i++)
		{
			Transform t = itemData[i].transform;
			CatalogItemOption cio = t.GetComponent<CatalogItemOption>();
			GameObject selectGrayMark = t.Find("SelectMatMark").gameObject;
			DisableDisplayLabel disableLabel = t.GetComponent<DisableDisplayLabel>();
			
			// Rows lacking the SelectMatMark child's object or a CatalogItemOption are skipped and
			// keep their previous state.
			if(selectGrayMark != null && cio != null)
			{
				// Clearing the mark and label first means a row shows a reason only if a branch
				// below sets one again.
				selectGrayMark.SetActive(false);
				disableLabel.isEnabled = false;
				if(cio.CharacterStatus != null)
				{
					m_unit_character selectChara = cio.CharacterStatus.getUnitData();
					// Level-up material checks run in a fixed order and the first match wins. A
					// favorite character that is also a party member therefore shows the favorite
					// reason, not the party one.
					if(catalogCategory != MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial)
					{
						//レベルアップ素材
						if(cio.CharacterStatus.Favorite == true)
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "お気に入り";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else if(selectChara.LvUpNoFusion == true) //ベアスカル等除外
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "選択不可";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else if(selectChara.FusionLimits != 0)//他キャラからのフュージョン素材限定キャラ
						{
							// A nonzero FusionLimits restricts the material to one target Cid. If
							// FusionLimits is 5 and the target's Cid is 5, no branch runs and
							// setEnabled is not called, so the row keeps whatever enabled state it
							// already had. The later leader and party checks are also skipped for
							// such a character.
							if(selectChara.FusionLimits != Menu_PartyScript.FusionTarget.Cid)
							{
								disableLabel.isEnabled = true;
								disableLabel.reason = "選択不可";
								t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
							}
						}
						else if(cio.CharacterStatus.isGilgamesh() == true)
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "選択不可";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else if(cio.CharacterStatus.isLeader() == true)
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "リーダー";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else if(cio.CharacterStatus.isPartyMember() == true)
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "パーティー";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else
						{
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
						}
					}
					else
					{
						//プラスアップ素材
						if(cio.CharacterStatus.Favorite == true)
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "お気に入り";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else if((selectChara.PlusHp > 0 && Menu_PartyScript.FusionTarget.PlusHp >= Menu_PartyScript.FusionTarget.getPlusupLimit(u_character.Status.HP))
						     || (selectChara.PlusStr > 0 && Menu_PartyScript.FusionTarget.PlusStr >= Menu_PartyScript.FusionTarget.getPlusupLimit(u_character.Status.STR))
						     || (selectChara.PlusInt > 0 && Menu_PartyScript.FusionTarget.PlusInt >= Menu_PartyScript.FusionTarget.getPlusupLimit(u_character.Status.INT))
						     || (selectChara.PlusAgi > 0 && Menu_PartyScript.FusionTarget.PlusAgi >= Menu_PartyScript.FusionTarget.getPlusupLimit(u_character.Status.AGI))
						     || (selectChara.PlusLuk > 0 && Menu_PartyScript.FusionTarget.PlusLuk >= Menu_PartyScript.FusionTarget.getPlusupLimit(u_character.Status.LUK))
						     )
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "MAX";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else if(MenuCommon.UserPoint.Gil < MasterData.PlusFusionData.Gil)
						{
							disableLabel.isEnabled = true;
							disableLabel.reason = "ギル不足";
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
						}
						else
						{
							t.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
						}
					}
				}
				else if(cio.ItemData != null)
				{
					// Item rows are blocked, in this order, when favorite, when a leader item,
					// when they have a non-empty OwnerId, or when equipped in a party; the last
					// three share the same reason text.
					if(cio.ItemData.Favorite == true)
					{
						disableLabel.isEnabled = true;
						disableLabel.reason = "お気に入り";
						t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
					}
					else if(cio.ItemData.isLeaderItem() == true)
					{
						disableLabel.isEnabled = true;
						disableLabel.reason = "装備中";
						t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
					}
					else if(string.IsNullOrEmpty(cio.ItemData.OwnerId) == false)
					{
						disableLabel.isEnabled = true;
						disableLabel.reason = "装備中";
						t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
					}
					else if(MenuCommon.isPartyEquipItem(cio.ItemData.Id) == true)
					{
						disableLabel.isEnabled = true;
						disableLabel.reason = "装備中";
						t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
					}
					else
					{
						t.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
					}
				}
				else if(cio.StockData != null)
				{
					// Stock rows can never be chosen as material.
					disableLabel.isEnabled = true;
					disableLabel.reason = "選択不可";
					t.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
				}
				else
				{
					// Rows with no character, item or stock data stay selectable.
					t.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
				}
			}
		}
		
		// Once all rows are updated, the material window matching the category is redrawn so its
		// totals reflect the now empty selection.
		if(catalogCategory == MenuCommon.ItemCatalogCategory.LevelUpMaterial_fusion)
		{
			MainMenuScript.updateLvupMaterialWindow(MenuCommon.LvupMatType.Fusion);
		}
		else if(catalogCategory == MenuCommon.ItemCatalogCategory.LevelUpMaterial_alchemy)
		{
			Define.eElement[] element = new Define.eElement[3] {Define.eElement.none, Define.eElement.none, Define.eElement.none};
			int[] cost = new int[3];
			
			int summonCount = 0;
			for(int i = 0; i < 6; i++)
			{
				if(Menu_PartyScript.AlchemyCost[i] > 0)
				{
					element[summonCount] = (Define.eElement)i;
					cost[summonCount] = (int)Menu_PartyScript.AlchemyCost[i];
					summonCount++;
					if(summonCount > 2)
					{
						break;
					}
				}
			}
			MainMenuScript.updateLvupMaterialWindow(MenuCommon.LvupMatType.Alchemy);
		}
		else if(catalogCategory == MenuCommon.ItemCatalogCategory.GilgameshPresent)
		{
			// The Lerning window is shown while Lerning is below LerningMax; at or above it the
			// Skill window is shown instead.
			if(WeaponMasteryTop.SelectMastery.Lerning < MasterData.GilgameshDefineData.LerningMax)
			{
				MainMenuScript.updateLvupMaterialWindow(MenuCommon.LvupMatType.Lerning);
			}
			else
			{
				MainMenuScript.updateLvupMaterialWindow(MenuCommon.LvupMatType.Skill);
			}
		}
		else if(Menu_ItemListScript.catalogCategory == MenuCommon.ItemCatalogCategory.PlusUpFusionMaterial)
		{
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().plusFusionMatWindow.statusUpdate();
		}
	}
	
	/// <summary>
	/// Copies the ten temporary slots into MaterialBox by index and leaves the list. The dictionary
	/// indexer needs keys 0 to 9 to be present, as selectMaterialClearButton builds them.
	/// </summary>
	private void selectMaterialOKButton()
	{
		for(int i = 0; i < 10; i++)
		{
			Menu_PartyScript.MaterialBox[i] = Menu_PartyScript.TempMaterialBox[i];
		}
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
	}

	//カタログからアイテム削除
	private void pushRemoveButton()
	{
		// Removal depends on the category; categories without a case do nothing.
		switch(Menu_ItemListScript.catalogCategory)
		{
		case MenuCommon.ItemCatalogCategory.Weapon:
			// For a party member's weapon, only an OK window with text 84 is shown and nothing is
			// unequipped.
			if(listCharacterData.isPartyMember() == true)
			{
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK ,MenuCommon.WindowTextDataDict[84]
				                                  ,Vector2.zero ,null, null, "はい" ,null, null, "いいえ",false, "プレミアムメモリアを返喚する");
			}
			else
			{
				pushSlotItemRemove();
				MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
			}
			break;
			
		case MenuCommon.ItemCatalogCategory.NoOwnerItem:
			pushSlotItemRemove();
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
			break;
			
		case MenuCommon.ItemCatalogCategory.SelectPartyCharacter:
			// The leader selection uses the fixed LEADER_PID party number, otherwise the current
			// party, together with the selected slot index.
			int partyNo;
			if(Menu_PartyScript.IsLeaderSelect == true)
			{
				partyNo = Define.LEADER_PID;
			}
			else
			{
				partyNo = MenuCommon.UserUnit.CurrentPartyNo;
			}
			// The server request is carried by a component on a new GameObject, and startSet
			// begins it; the same pattern is used for every request in this file.
			GameObject confObj = new GameObject("party_setcharacter_apiobj");
			Party_setcharacter confDrv = confObj.AddComponent<Party_setcharacter>();
			confDrv.startSet(null, partyNo, Menu_ItemListScript.selectCharacterIndex);
			break;
			
		case MenuCommon.ItemCatalogCategory.SelectPartySupport:
			GameObject confSupObj = new GameObject("party_setsupport_apiobj");
			Party_setsupport confSupDrv = confSupObj.AddComponent<Party_setsupport>();
			confSupDrv.startSet(null, MenuCommon.UserUnit.CurrentPartyNo, Menu_ItemListScript.selectSupportIndex);
			break;
			
		case MenuCommon.ItemCatalogCategory.ChocoboDungeonCharacter:
			// Writing an empty string clears the chosen slot of the temporary chocobo party.
			Menu_ChocoboParty.ChocoboEdit.TempParty[Menu_ChocoboParty.ChocoboEdit.TempPartySelectIndex] = string.Empty;
			MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().pushBackButton();
			break;
		}
	}
	
	/// <summary>
	/// Finds the item in selectSlotIndex of the listed character and, if there is one, sends
	/// setequip with an empty owner string to unequip it; an empty slot sends nothing. Being
	/// static, it reaches the instance's listCharacterData through menuItemListScriptObject.
	/// </summary>
	public static void pushSlotItemRemove()
	{
		u_item selectItem = MenuCommon.UserItem.getItemData(Menu_ItemListScript.menuItemListScriptObject.GetComponent<Menu_ItemListScript>().listCharacterData.Id, Menu_ItemListScript.selectSlotIndex);
		if(selectItem != null)
		{
			//装備解除
			GameObject confObj = new GameObject("item_setequip_apiobj");
			Item_setequip confDrv = confObj.AddComponent<Item_setequip>();
			confDrv.startSet(selectItem.Id, string.Empty, 0 , false, false);
		}
	}
	
	//拡張
	private void pushExtensionButton()
	{
		// SE : 共通
		SoundDrv.PlaySe("se1001");
		// Picks the confirm text and callback by category. The text is formatted with the gem
		// cost, and the callback is the method name passed as a string, so it must match
		// execExpandCharacterInventory or execExpandItemInventory exactly. Other categories only
		// play the sound.
		switch(catalogCategory)
		{
		case MenuCommon.ItemCatalogCategory.CharacterList:
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[53], Define.getUseGemNum(Define.eUseGemDefine.MEMORIA_EXTEND)),
			                              					Vector2.zero, this.gameObject ,"execExpandCharacterInventory","はい" ,null, null, "いいえ",false, "プレミアムメモリアを返喚する");
			break;
		case MenuCommon.ItemCatalogCategory.ItemList:
			MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, string.Format(MenuCommon.WindowTextDataDict[54], Define.getUseGemNum(Define.eUseGemDefine.ITEM_EXTEND)),
			                                    Vector2.zero, this.gameObject,"execExpandItemInventory","はい" ,null, null, "いいえ",false, "プレミアムメモリアを返喚する");
			break;
		}
	}
	
	private void execExpandCharacterInventory()
	{
		//決定音
		SoundDrv.PlaySe("se1001");

		// The confirm window is closed and the input mask raised before the request;
		// finishCheckExpand or finishExpand closes the mask again.
		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		
		GameObject confObj = new GameObject("character_expandinventory_apiobj");
		Character_expandinventory confDrv = confObj.AddComponent<Character_expandinventory>();
		confDrv.startSet(MenuCommon.UserUnit.InventoryNum, true, true);
	}
	
	private void execExpandItemInventory()
	{
		//決定音
		SoundDrv.PlaySe("se1001");

		MainMenuScript.closeMenuWindow();
		MainMenuScript.dispMenuInputMask();
		
		GameObject confObj = new GameObject("item_expandinventory_apiobj");
		Item_expandinventory confDrv = confObj.AddComponent<Item_expandinventory>();
		confDrv.startSet(MenuCommon.UserItem.InventoryNum, true, true);
	}
	
	private void gotoShop()
	{
		//決定音
		SoundDrv.PlaySe("se1001");
		
		MainMenuScript.closeMenuWindow();
		MainMenuScript.changeBodyMenu("Menu_Shop", Shop_Main.GobjMyself, "ShopTopActive", null, true, true, false, false);
	}
	
	private void closeWindow()
	{
		//決定音
		SoundDrv.PlaySe("se1001");
		
		MainMenuScript.closeMenuWindow();
	}
	
	/// <summary>
	/// Receives the result of the first expansion request. On gem_error it shows text 14, offering
	/// the shop when gem_open is true and only a close button otherwise. Without an error it
	/// repeats the request for the category, now passing false as the last argument where
	/// execExpand passed true.
	/// </summary>
	public static void finishCheckExpand(bool gem_error, bool gem_open)
	{
		MainMenuScript.closeMenuInputMask();
		
		if(gem_error == true)
		{
			if(gem_open == true)
			{
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[14],
				                              	Vector2.zero, Menu_ItemListScript.menuItemListScriptObject, "gotoShop","ショップへ" ,Menu_ItemListScript.menuItemListScriptObject, "closeWindow","とじる",false, "プレミアムメモリアを返喚する");
			}
			else
			{
				MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[14],
				                              	Vector2.zero, Menu_ItemListScript.menuItemListScriptObject, "closeWindow","とじる" ,null, null, "いいえ", false, "プレミアムメモリアを返喚する");
			}
		}
		else
		{
			switch(Menu_ItemListScript.catalogCategory)
			{
			case MenuCommon.ItemCatalogCategory.CharacterList:
				MainMenuScript.dispMenuInputMask();

				GameObject confObj = new GameObject("character_expandinventory_apiobj");
				Character_expandinventory confDrv = confObj.AddComponent<Character_expandinventory>();
				confDrv.startSet(MenuCommon.UserUnit.InventoryNum, true, false);
				break;
			case MenuCommon.ItemCatalogCategory.ItemList:
				MainMenuScript.dispMenuInputMask();

				GameObject itemConfObj = new GameObject("item_expandinventory_apiobj");
				Item_expandinventory itemConfDrv = itemConfObj.AddComponent<Item_expandinventory>();
				itemConfDrv.startSet(MenuCommon.UserItem.InventoryNum, true, false);
				break;
			}
		}
	}

	/// <summary>
	/// Shows the completion window, then refreshes the count as owned versus InventoryNum plus
	/// InventoryNum_Quest. For example, 120 owned with 150 plus 20 shows 120 of 170. The extension
	/// button is removed once InventoryNum reaches the cap from master data.
	/// </summary>
	public static void finishExpand()
	{
		MainMenuScript.closeMenuInputMask();
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.OK , MenuCommon.WindowTextDataDict[55],
		                              	Vector2.zero ,null, null, "はい" ,null, null, "いいえ",false, "プレミアムメモリアを返喚する");
		switch(Menu_ItemListScript.catalogCategory)
		{
		case MenuCommon.ItemCatalogCategory.CharacterList:
			MainMenuScript.updateDispNum(MenuCommon.UserUnit.PossData.Count, MenuCommon.UserUnit.InventoryNum + MenuCommon.UserUnit.InventoryNum_Quest);
			if(MenuCommon.UserUnit.InventoryNum >= MasterData.UserDefaultData.CharacterInventoryCap)
			{
				MainMenuScript.removeUI(MenuCommon.UI.ExtensionButton, MenuCommon.UI2.None);
			}
			break;
		case MenuCommon.ItemCatalogCategory.ItemList:
			MainMenuScript.updateDispNum(MenuCommon.UserItem.PossData.Count, MenuCommon.UserItem.InventoryNum + MenuCommon.UserItem.InventoryNum_Quest);
			if(MenuCommon.UserItem.InventoryNum >= MasterData.UserDefaultData.ItemInventoryCap)
			{
				MainMenuScript.removeUI(MenuCommon.UI.ExtensionButton, MenuCommon.UI2.None);
			}
			break;
		}
	}

	//売却
	public static void finishSell(List<MenuCommon.ItemData> data)
	{
		// The mask raised for the request is closed before the obtained items are shown with sound
		// se1033.
		MainMenuScript.closeMenuInputMask();
		
		MainMenuScript.MainMenuScriptObject.GetComponent<MainMenuScript>().itemGetWindow.Initialize(data, "se1033");
		
		// The list is rebuilt so sold entries disappear.
		updateItemList();
	}

	//画面更新
	public static void updateItemList()
	{
		// Rebuilds the whole list from the current category, unlike updateListData used by the tab
		// and order buttons.
		menuItemListScriptObject.GetComponent<Menu_ItemListScript>().setItemList(new ItemListCategoryIndexSet(catalogCategory));
	}

	private void pushFilerSortButton()
	{
		SoundDrv.PlaySe("se1001");
		MainMenuScript.dispFilterSortWindow();
	}
	
	private void pushOrderButton()
	{
		SoundDrv.PlaySe("se1001");
		// Toggles reverse order only for the current category's setting and saves it before
		// refreshing, so the order persists.
		MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].is_reverse = !MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].is_reverse;
		MenuCommon.SaveSort();
		
		updateListData();
	}

	/// <summary>
	/// A tab press does work only when the category's filter differs from the tab's filter. It then
	/// switches the tab, hides any open weapon or job skill filter UI and clears both flags, resets
	/// the saved scroll for this category's key to 0, and refreshes. Pressing tab 0 again while
	/// Job_Weapon is active opens the weapon filter instead, except in the Weapon category.
	/// </summary>
	private void pushTab0()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Job_Weapon)
		{
			SoundDrv.PlaySe("se1001");
			setTab(0);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
		else if(Menu_ItemListScript.catalogCategory != MenuCommon.ItemCatalogCategory.Weapon)
		{
			SoundDrv.PlaySe("se1001");
			pushWeaponFilter();
		}
	}
	
	/// <summary>
	/// Same as pushTab0 for tab 1 and Memoria_Job, except that a repeated press does nothing.
	/// </summary>
	private void pushTab1()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Job)
		{
			SoundDrv.PlaySe("se1001");
			setTab(1);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}
	
	/// <summary>
	/// Same pattern for tab 2 and Memoria_Premium.
	/// </summary>
	private void pushTab2()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Premium)
		{
			SoundDrv.PlaySe("se1001");
			setTab(2);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}
	
	/// <summary>
	/// Same pattern for tab 3 and Memoria_JobSkill.
	/// </summary>
	private void pushTab3()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_JobSkill)
		{
			SoundDrv.PlaySe("se1001");
			setTab(3);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}
	
	/// <summary>
	/// Same pattern for tab 4 and Memoria_Other.
	/// </summary>
	private void pushTab4()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Other)
		{
			SoundDrv.PlaySe("se1001");
			setTab(4);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}
	
	/// <summary>
	/// Same pattern for tab 5 and Memoria_Max.
	/// </summary>
	private void pushTab5()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Memoria_Max)
		{
			SoundDrv.PlaySe("se1001");
			setTab(5);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}

	/// <summary>
	/// Same pattern for tab 6 and Support_Premium.
	/// </summary>
	private void pushTab6()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Support_Premium)
		{
			SoundDrv.PlaySe("se1001");
			setTab(6);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}
	
	/// <summary>
	/// Same pattern for tab 7 and Support_Other.
	/// </summary>
	private void pushTab7()
	{
		if(MenuCommon.Sort.FilterSortSetting[(int)Menu_ItemListScript.catalogCategory].filter != Menu_ItemListScript.FilterType.Support_Other)
		{
			SoundDrv.PlaySe("se1001");
			setTab(7);
			
			if(isDispWeaponFilter || isDispJobSkillFilter)
			{
				MainMenuScript.removeUI(MenuCommon.UI.WeaponFilter, MenuCommon.UI2.JobSkillFilter);
				isDispWeaponFilter = false;
				isDispJobSkillFilter = false;
			}
			
			dragSetting.saveScroll("catalog"+(int)Menu_ItemListScript.catalogCategory, 0);
			updateListData();
		}
	}

	// The normal/support switch: the other mode's first tab; setItemList takes the mode from the filter.
	private void pushNormalSupportChangeButton()
	{
		SoundDrv.PlaySe("se1001");
		// The FilterType value cast to int is used as the tab index, so this relies on those enum
		// values matching setTab's numbering. Unlike the tab buttons, it does not hide the filter
		// UI or reset the scroll.
		setTab(isSupportMode ? (int)FilterType.Memoria_Weapon : (int)FilterType.Memoria_Max);
		updateItemList();
	}
}
