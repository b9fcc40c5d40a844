/*
 * Builds and runs the mystic recycle screen of the party menu, where the special effects learned
 * by the current alchemy target are removed in exchange for a recycle material item.
 * setMysticRecycleTopMenu picks the material from the user's possessions and totals the rosetta
 * counts that the target's learned effects grant. It then fills the before and after panels, and
 * enables the execute button only when a material was found. pushMysticRecycle asks for
 * confirmation, and its yes button reaches execMysticRecycle, which starts the removal request
 * with the target and the chosen material. finishMysticRecycle returns to the party top menu.
 * Screen setup stores the material that the execute step reads, so setup must run first.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Menu_PartyScript : BodyMenuBase
{
	#region Mystic Recycle Functions
	private void setMysticRecycleTopMenu()
	{
		MainMenuScript.setSubCategoryName(AlchemyTarget.getItemName(), false);
		MainMenuScript.changeCategory(MenuCommon.MenuType.Party);
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.None);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[48]);
		allPartyMenuObjectDisable();

		mysticRecycleMenuObject.transform.localPosition = Vector3.zero;
		mysticRecycleMenuObject.SetActive(true);

		// 素材アイテム
		this.recycleMatItem = null;
		// Takes the first non-favorite possession of kind 3 whose Iid is the recycle item, so
		// favorites are never consumed. If none matches, the field stays null and the execute
		// button is disabled further down.
		foreach (KeyValuePair<string, u_item> tItem in MenuCommon.UserItem.PossData)
		{
			if (tItem.Value.Favorite) continue;
			if (tItem.Value.Kind == 3 && tItem.Value.Iid == Define.IID_RECYCLE)
			{
				this.recycleMatItem = tItem.Value;
				break;
			}
		}

		// 特殊効果：ロゼッタ
		int rosettaNum = 0;
		int highRosettaNum = 0;
		// Sums the rosetta rewards of each learned effect found in master data, and ids missing
		// from the table add nothing. For example, two effects giving 1 and 2 rosettas and 0 and 1
		// high rosettas yield totals of 3 and 1.
		foreach (int additionalIid in AlchemyTarget.LearningAdditional)
		{
			if (MasterData.MysticAdditionalData.ContainsKey(additionalIid))
			{
				rosettaNum += MasterData.MysticAdditionalData[additionalIid].RosettaNum;
				highRosettaNum += MasterData.MysticAdditionalData[additionalIid].HighRosettaNum;
			}
		}

		GameObject slotPlus2Object = mysticRecycleMenuObject.transform.Find("SlotPlusInfo2").gameObject;
		GameObject slotPlus3Object = mysticRecycleMenuObject.transform.Find("SlotPlusInfo3").gameObject;
		GameObject slotPlusObject;
		// Any high rosetta reward selects the SlotPlusInfo3 layout, and otherwise SlotPlusInfo2 is
		// used. Only one of the two is active, and the item fields below are written into the
		// chosen one.
		if (highRosettaNum > 0)
		{
			slotPlusObject = slotPlus3Object;
			slotPlus2Object.SetActive(false);
			slotPlus3Object.SetActive(true);
		}
		else
		{
			slotPlusObject = slotPlus2Object;
			slotPlus2Object.SetActive(true);
			slotPlus3Object.SetActive(false);
		}

		// アイテム情報
		UISprite beforeIconSprite = slotPlusObject.transform.Find("AlchemyBase/BeforeIcon").GetComponent<UISprite>();
		beforeIconSprite.atlas = AssetLoader.GetItemAtlas();
		beforeIconSprite.spriteName = AlchemyTarget.getIconName();
		UISprite beforeRareSprite = slotPlusObject.transform.Find("AlchemyBase/Slot_RareFrame").GetComponent<UISprite>();
		beforeRareSprite.spriteName = MenuCommon.GetItemRarityFrameSprName(AlchemyTarget);

		// 特殊効果解除後
		UISprite afterIconSprite = slotPlusObject.transform.Find("AlchemyAfter/AfterIcon").GetComponent<UISprite>();
		afterIconSprite.atlas = AssetLoader.GetItemAtlas();
		// The after icon and frame are looked up as kind 2 from the target's Iid alone, not from
		// the target instance as the before icon is.
		afterIconSprite.spriteName = MenuCommon.GetIconSprName(2, AlchemyTarget.Iid);
		UISprite afterRareSprite = slotPlusObject.transform.Find("AlchemyAfter/Slot_RareFrame").GetComponent<UISprite>();
		afterRareSprite.spriteName = MenuCommon.GetRarityFrameSprName(2, AlchemyTarget.Iid);
		UISprite rosettaIconSprite = slotPlusObject.transform.Find("AlchemyAfter/Rosetta/ItemIcon").GetComponent<UISprite>();
		rosettaIconSprite.atlas = AssetLoader.GetItemAtlas();
		rosettaIconSprite.spriteName = MenuCommon.GetIconSprName(9, Define.IID_ROSETTA);
		UISprite rosettaRareSprite = slotPlusObject.transform.Find("AlchemyAfter/Rosetta/Rare").GetComponent<UISprite>();
		rosettaRareSprite.spriteName = MenuCommon.GetRarityFrameSprName(9, Define.IID_ROSETTA);
		UILabel rosettaNumLabel = slotPlusObject.transform.Find("AlchemyAfter/Rosetta/Num").GetComponent<UILabel>();
		rosettaNumLabel.text = string.Format("x{0}", rosettaNum);
		// The high rosetta slot is filled only when that reward exists, and in the example above
		// its label reads x1.
		if (highRosettaNum > 0)
		{
			GameObject slotHighRosetta = slotPlusObject.transform.Find("AlchemyAfter/HighRosetta").gameObject;
			slotHighRosetta.SetActive(true);
			UISprite highRosettaIconSprite = slotPlusObject.transform.Find("AlchemyAfter/HighRosetta/ItemIcon").GetComponent<UISprite>();
			highRosettaIconSprite.atlas = AssetLoader.GetItemAtlas();
			highRosettaIconSprite.spriteName = MenuCommon.GetIconSprName(9, Define.IID_ROSETTA_HIGH);
			UISprite highRosettaRareSprite = slotPlusObject.transform.Find("AlchemyAfter/HighRosetta/Rare").GetComponent<UISprite>();
			highRosettaRareSprite.spriteName = MenuCommon.GetRarityFrameSprName(9, Define.IID_ROSETTA_HIGH);
			UILabel highRosettaNumLabel = slotPlusObject.transform.Find("AlchemyAfter/HighRosetta/Num").GetComponent<UILabel>();
			highRosettaNumLabel.text = string.Format("x{0}", highRosettaNum);
		}

		// 素材アイコン
		UISprite materialIconSprite = mysticRecycleMenuObject.transform.Find("MaterialTemplate/ItemIcon").GetComponent<UISprite>();
		materialIconSprite.atlas = AssetLoader.GetItemAtlas();
		materialIconSprite.spriteName = MenuCommon.GetIconSprName(9, Define.IID_RECYCLE);
		UISprite materialRareSprite = mysticRecycleMenuObject.transform.Find("MaterialTemplate/Slot_RareFrame_0").GetComponent<UISprite>();
		materialRareSprite.spriteName = MenuCommon.GetRarityFrameSprName(9, Define.IID_RECYCLE);

		// 実行ボタン
		GameObject execButtonObject = mysticRecycleMenuObject.transform.Find("FusionButton").gameObject;
		GameObject shortageWindowObject = mysticRecycleMenuObject.transform.Find("FusionMaterialWindow/ErrorText").gameObject;
		// Without a material, the icon is grayed, the button's collider is turned off so it cannot
		// be tapped, and the shortage text is shown. This keeps execMysticRecycle from running
		// with a null material.
		if (this.recycleMatItem == null)
		{
			materialIconSprite.color = Color.gray;
			execButtonObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(false);
			execButtonObject.GetComponent<BoxCollider>().enabled = false;
			shortageWindowObject.SetActive(true);
		}
		else
		{
			materialIconSprite.color = Color.white;
			execButtonObject.GetComponent<ItemTemplateEnabledManager>().setEnabled(true);
			execButtonObject.GetComponent<BoxCollider>().enabled = true;
			shortageWindowObject.SetActive(false);
		}

		scrollReset();
	}

	private void pushMysticRecycle()
	{
		SoundDrv.PlaySe("se1001");

		// The target name and the recycle item name fill the two placeholders of the confirmation
		// text. "execMysticRecycle" is the method on this gameObject that the yes choice reaches.
		MainMenuScript.dispMenuWindow(
			MenuCommon.WindowType.YES_NO,
			string.Format(MenuCommon.WindowTextDataDict[121], AlchemyTarget.getItemName(), MenuCommon.GetItemName(9, Define.IID_RECYCLE)),
			Vector2.zero,
			this.gameObject,
			"execMysticRecycle",
			"はい",
			null,
			null,
			"いいえ",
			true,
			"レアアイテムを消費する"
		);
	}

	private void execMysticRecycle()
	{
		MainMenuScript.closeMenuWindow();
		SoundDrv.PlaySe("se1001");

		// Each request gets a new GameObject to host the removal API component, which receives the
		// target's id, the material's id and this script.
		GameObject apiObject = new GameObject("remove_additional_apiobj");
		Item_removeadditional removeAPI = apiObject.AddComponent<Item_removeadditional>();
		removeAPI.startAdditional(AlchemyTarget.Id, this.recycleMatItem.Id, this);
	}

	/// <summary>
	/// Hides the quest background and switches the body menu back to Menu_Party, which then runs
	/// setPartyTopMenu. This is the only public step of the recycle flow.
	/// </summary>
	public void finishMysticRecycle()
	{
		MainMenuScript.hideQuestBG();
		MainMenuScript.changeBodyMenu(
			"Menu_Party",
			Menu_PartyScript.MenuPartyScriptObject,
			"setPartyTopMenu",
			null,
			true,
			true,
			false,
			false
		);
	}
    #endregion
}
