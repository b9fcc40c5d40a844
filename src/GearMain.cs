/*
 * Edits the gear layout of one item, held in Menu_Gear.gearAbility, across a 3x3 grid of nine
 * slots. The edit is kept as pending per-slot operations (removeCheck, moveCheck, setCheck) plus
 * the resulting layout EditingGear, and the stone cost and the start button state are derived from
 * these. Menu_Gear calls Initialize for a fresh session or updateCheck after a gear was picked,
 * then makeGearMain rebuilds the slot templates. A pick raises Menu_Gear.isSelectGear, which
 * Update turns into the equip-then-raise animation sequence. execSetGear hands the three pending
 * arrays and this component to an Item_setgear object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギアセットメイン
/// </summary>
public class GearMain : MonoBehaviour {
	/// <summary>
	/// Update moves through these in order: Equip starts the chosen slot's effect, WaitingEquip
	/// waits for it and then starts the main and ratio-up effects, and Up waits for the main effect
	/// before returning to None.
	/// </summary>
	public enum GearAnimPhase {
		None,
		Equip,
		WaitingEquip,
		Up
	}
	/// <summary>
	/// ギアスロットアイキャッチ表示
	/// </summary>
	public ItemIcon gearPreview;
	/// <summary>
	/// ギアスロットの親
	/// </summary>
	public GameObject gearSlotParent;
	/// <summary>
	/// ギアスロットテンプレート
	/// </summary>
	public GearSlotTemplate gearSlotTemplate;
	/// <summary>
	/// 消費ラビリンスストーンlabel
	/// </summary>
	public UILabel costLabel;
	/// <summary>
	/// セットボタン
	/// </summary>
	public ItemTemplateEnabledManager setStartButton;
	/// <summary>
	/// ギアセット名ラベル
	/// </summary>
	public UILabel gearNameLabel;
	public GameObject setEffect;
	public Script_SpriteStudio_Root setEffectRoot;
	public GameObject removeEffect;
	public Script_SpriteStudio_Root removeEffectRoot;
	public UILabel noLabyrinthLabel;
	/// <summary>
	/// 各ギアのレアリティ
	/// </summary>
	private m_unit_ability targetAbilityData;
	/// <summary>
	/// 各ギアの装着ギア情報
	/// </summary>
	private int?[] EditingGear;
	/// <summary>
	/// 各ギアの外すかどうかチェック
	/// </summary>
	private bool[] removeCheck;
	/// <summary>
	/// 各ギアの移動情報チェック
	/// </summary>
	private int[] moveCheck;
	/// <summary>
	/// 各ギアの装着ギアチェック
	/// </summary>
	private string[] setCheck;
	/// <summary>
	/// Layout used for the ratios when makeGearMain builds the slots. updateCheck copies it from
	/// EditingGear before applying the new gear, so freshly built slots show the old ratios until
	/// the animation in Update refreshes them.
	/// </summary>
	private int?[] EffectGear;
	/// <summary>
	/// Set while the remove effect plays, so that Update can hide it once playback ends.
	/// </summary>
	private bool removeEffectChecker;

	private GearAnimPhase animPhase;
	/// <summary>
	/// アニメーションさせるスロットのインデックス
	/// </summary>
	private int gearAnimSlot;
	/// <summary>
	/// 装着時に上昇したスロットのインデックス一覧
	/// </summary>
	private List<int> setGearAnimList = new List<int>();
	/// <summary>
	/// 各ギアスロット
	/// </summary>
	private List<GearSlotTemplate> gearSlots = new List<GearSlotTemplate>();

	/// <summary>
	/// Local positions of the nine slots in row-major order from the top left, 104 units apart on
	/// both axes. Index 4 is the centre cell at (-104, -52).
	/// </summary>
	private static readonly Vector3[] GearSlotPos = new Vector3[] {
		new Vector3(-208,  52, -10),
		new Vector3(-104,  52, -10),
		new Vector3(   0,  52, -10),
		new Vector3(-208, -52, -10),
		new Vector3(-104, -52, -10),
		new Vector3(   0, -52, -10),
		new Vector3(-208, -156, -10),
		new Vector3(-104, -156, -10),
		new Vector3(   0, -156, -10),
	};

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize() {
		// A moveCheck of -1 means no move into that slot, and an empty setCheck means no gear set
		// from inventory. Every helper below tests for exactly these values.
		removeCheck = new bool[9];
		moveCheck = new int[9];
		setCheck = new string[9];
		for (int i = 0; i < 9; ++i) {
			removeCheck[i] = false;
			moveCheck[i] = -1;
			setCheck[i] = string.Empty;
		}
		EditingGear = new int?[9];
		EffectGear = new int?[9];
		for (int i = 0; i < 9; ++i) {
			// Both layouts start from the gear's saved layout, so before any edit the cost is zero
			// and the ratios match what is saved.
			EditingGear[i] = EffectGear[i] = Menu_Gear.gearAbility.Gear[i];
		}
		this.animPhase = GearAnimPhase.None;
	}

	void Update() {
		// Waits until the menu input mask is hidden, so the animation starts only after the
		// selection screen has gone. The flag is cleared so that the sequence runs once per pick.
		if (Menu_Gear.isSelectGear && !MainMenuScript.mainMenuScript.windowManager.menuInputMaskAlpha.activeSelf) {
			this.animPhase = GearAnimPhase.Equip;
			this.gearAnimSlot = Menu_Gear.gearEditSlot;
			Menu_Gear.isSelectGear = false;
		}

		// 装着エフェクト
		switch (this.animPhase) {
		case GearAnimPhase.Equip:
			// A slot whose set effect is still playing is not restarted. The phase advances either
			// way.
			if (!this.gearSlots[this.gearAnimSlot].isPlayingSetEffect) {
				this.gearSlots[this.gearAnimSlot].playEquipAnimation();
			}
			this.animPhase = GearAnimPhase.WaitingEquip;
			break;
			
		case GearAnimPhase.WaitingEquip:
			// isPlayingSetEffect is cleared by the slot's own Update when its effect ends. After
			// that, the main set effect and the up effects of the slots listed by updateCheck
			// play, and the ratios switch to the edited layout.
			if (!this.gearSlots[this.gearAnimSlot].isPlayingSetEffect) {
				this.playEquipAnimation();
				if (this.setGearAnimList.Count > 0) {
					foreach (int slot in setGearAnimList) {
						this.gearSlots[slot].playUpAnimation();
					}
				}
				this.updateEdittingGearSlot();
				this.animPhase = GearAnimPhase.Up;
			}
			break;

		case GearAnimPhase.Up:
			// Only the main set effect is awaited here. The up effects are hidden by each slot's
			// own Update.
			if (!this.setEffectRoot.StatusIsPlaying) {
				this.setEffect.SetActive(false);
				animPhase = GearAnimPhase.None;
			}
			break;
		}

		// 除去エフェクト
		if (this.removeEffectChecker && !this.removeEffectRoot.StatusIsPlaying) {
			this.removeEffect.SetActive(false);
			this.removeEffectChecker = false;
		}
	}

	/// <summary>
	/// 状態遷移．ギア装着時に状態を更新する
	/// </summary>
	public void updateCheck() {
		// Resets the phase and snapshots the current layout into EffectGear before the picked gear
		// is applied, so that makeGearMain draws the state from before the pick.
		this.animPhase = GearAnimPhase.None;

		for (int i = 0; i < 9; ++i) {
			this.EffectGear[i] = EditingGear[i];
		}

		if (Menu_Gear.gearEditSelectItem != null) {
			// An Id found among the user's possessed items means a new gear from inventory, which
			// costs its SetCost in calcCost.
			if (MenuCommon.UserItem.PossData.ContainsKey(Menu_Gear.gearEditSelectItem.Id)) {
				setCheck[Menu_Gear.gearEditSlot] = Menu_Gear.gearEditSelectItem.Id;
			}
			else {
				// Any other Id is read as a slot index, the form selectGearSlot and
				// removeSelectGear give gears already on this item. If it matches the edited slot,
				// the removal is undone. Otherwise the edit is recorded as a move from that slot,
				// and the source slot's removal flag is cleared.
				if (Menu_Gear.gearEditSlot == System.Convert.ToInt32(Menu_Gear.gearEditSelectItem.Id)) {
					removeCheck[Menu_Gear.gearEditSlot] = false;
				}
				else {
					moveCheck[Menu_Gear.gearEditSlot] = System.Convert.ToInt32(Menu_Gear.gearEditSelectItem.Id);
					for (int i = 0; i < 9; ++i) {
						if (i == System.Convert.ToInt32(Menu_Gear.gearEditSelectItem.Id)) {
							removeCheck[i] = false;
							break;
						}
					}
				}
				// The gear is equipped again, so its entry in the list of removed gears is
				// dropped.
				if (Menu_Gear.removeGears.ContainsKey(Menu_Gear.gearEditSelectItem.Id)) {
					Menu_Gear.removeGears.Remove(Menu_Gear.gearEditSelectItem.Id);
				}
			}
			this.EditingGear[Menu_Gear.gearEditSlot] = Menu_Gear.gearEditSelectItem.Iid;

			// ギア装着で発生する効果
			var data = MasterData.UnitMaterialData[Menu_Gear.gearEditSelectItem.Iid].GearData;
			// Collects, without duplicates, every slot reached by the picked gear's column, row
			// and diagonal boosts. For example, a gear with both ColUp and RowUp adds both target
			// lists, and a slot in both lists is added once. These slots play the up animation in
			// Update.
			this.setGearAnimList.Clear();
			if (data.ColUp > 0) {
				var dirty_slots = m_unit_material_gear.SupportTarget_Col[Menu_Gear.gearEditSlot];
				foreach (var slot in dirty_slots) {
					if (!this.setGearAnimList.Contains(slot)) {
						this.setGearAnimList.Add(slot);
					}
				}
			}
			if (data.RowUp > 0) {
				var dirty_slots = m_unit_material_gear.SupportTarget_Row[Menu_Gear.gearEditSlot];
				foreach (var slot in dirty_slots) {
					if (!this.setGearAnimList.Contains(slot)) {
						this.setGearAnimList.Add(slot);
					}
				}
			}
			if (data.AdUp > 0) {
				var dirty_slots = m_unit_material_gear.SupportTarget_Ad[Menu_Gear.gearEditSlot];
				foreach (var slot in dirty_slots) {
					if (!this.setGearAnimList.Contains(slot)) {
						this.setGearAnimList.Add(slot);
					}
				}
			}
		}
	}

	/// <summary>
	/// ギアセット編集メイン生成
	/// </summary>
	public void makeGearMain() {
		clearTemplate();

		// The slot rarities come from the item's master ability data, and a slot without a value
		// there has no slot at all.
		targetAbilityData = MasterData.UnitAbilityData[Menu_Gear.gearAbility.Iid];

		gearNameLabel.text = targetAbilityData.Name;

		// Ratios use EffectGear while the icons use EditingGear, so after a pick the new icon
		// appears at once and the new ratios appear later.
		int[] slot_ratio = calcSlotRatio(EffectGear);
		this.gearSlots.Clear();
		for (int i = 0; i < 9; i++) {
			GearSlotTemplate template = (GearSlotTemplate)UnityEngine.Object.Instantiate(gearSlotTemplate);
			template.transform.parent = gearSlotParent.transform;
			template.transform.localPosition = GearSlotPos[i];
			template.transform.localScale = Vector3.one;
			if (targetAbilityData.GearSlot[i].HasValue) {
				int slot_rare = targetAbilityData.GearSlot[i].Value;
				int ratio = slot_ratio[i];
				int gear_id = (EditingGear[i] != null ? EditingGear[i].Value : 0);
				template.Initialize(i, slot_rare, ratio, gear_id);
			}
			else {
				// A slot without a rarity gets the default arguments and hides itself.
				template.Initialize(i);
			}
			this.gearSlots.Add(template);
		}
		gearSlotTemplate.gameObject.SetActive(false);

		gearPreview.setIcon(Menu_Gear.gearAbility);

		updateCost();
		// Cost and button state are refreshed after each rebuild, because the pending arrays may
		// have changed since the last one.
		updateStartButtonSetting();

		this.setEffect.SetActive(false);
		this.removeEffect.SetActive(false);
		this.removeEffectChecker = false;
	}

	/// <summary>
	/// ギアスロットテンプレートのクリア
	/// </summary>
	public void clearTemplate() {
		int num = gearSlotParent.transform.childCount;
		for (int i = num - 1; 0 <= i; --i) {
			Destroy(gearSlotParent.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// 各ウォールの上昇値計算
	/// </summary>
	public static int[] calcSlotRatio(int?[] setting_gear) {
		// For each occupied slot i, adds the gear's RowUp, ColUp and AdUp to every slot listed in
		// the matching SupportTarget tables at index i. Boosts from different gears add up. For
		// example, with RowUp 10 at slot 0 and ColUp 5 at slot 4, a slot listed by both tables
		// ends at 15. An empty slot is looked up as id 0 and counts only if the master data holds
		// that key.
		int[] result = new int[9];
		for (int i = 0; i < 9; ++i) {
			result[i] = 0;
		}

		// 上昇値計算
		for (int i = 0; i < 9; ++i) {
			int gear_id = setting_gear[i] != null ? setting_gear[i].Value :0;
			if (MasterData.UnitMaterialData.ContainsKey(gear_id)) {
				m_unit_material_gear gear_data = MasterData.UnitMaterialData[gear_id].GearData;
				if (gear_data.RowUp > 0) {
					int rate = gear_data.RowUp;
					int[] slots = m_unit_material_gear.SupportTarget_Row[i];
					foreach (int slot in slots) {
						result[slot] += rate;
					}
				}
				if (gear_data.ColUp > 0) {
					int rate = gear_data.ColUp;
					int[] slots = m_unit_material_gear.SupportTarget_Col[i];
					foreach (int slot in slots) {
						result[slot] += rate;
					}
				}
				if (gear_data.AdUp > 0) {
					int rate = gear_data.AdUp;
					int[] slots = m_unit_material_gear.SupportTarget_Ad[i];
					foreach (int slot in slots) {
						result[slot] += rate;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// 消費ラビリンスストーン数分計算
	/// </summary>
	/// <returns></returns>
	public int calcCost() {
		// Sums the cost of the pending operations. A removal costs the original gear's RemoveCost.
		// A move costs the RemoveCost plus the SetCost of the gear originally in the source slot.
		// A set from inventory costs that item's SetCost. For example, a move of a gear with
		// RemoveCost 3 and SetCost 5 adds 8.
		int costNum = 0;
		for (int i = 0; i < 9; i++) {
			if (removeCheck[i]) {
				int iid = Menu_Gear.gearAbility.Gear[i].Value;
				m_unit_material_gear materialGear = MasterData.UnitMaterialData[iid].GearData;
				costNum += materialGear.RemoveCost;
			}
			if (moveCheck[i] != -1) {
				int iid = Menu_Gear.gearAbility.Gear[moveCheck[i]].Value;
				m_unit_material_gear materialGear = MasterData.UnitMaterialData[iid].GearData;
				costNum += materialGear.RemoveCost;
				costNum += materialGear.SetCost;
			}
			if (!string.IsNullOrEmpty(setCheck[i])) {
				int iid = MenuCommon.UserItem.PossData[setCheck[i]].Iid;
				m_unit_material_gear materialGear = MasterData.UnitMaterialData[iid].GearData;
				costNum += materialGear.SetCost;
			}
		}
		return costNum;
	}

	/// <summary>
	/// 消費ラビリンスストーン更新
	/// </summary>
	public void updateCost() {
		int costNum = calcCost();
		// When the stock is short, the number is wrapped in color markup and the shortage label is
		// shown.
		if (MenuCommon.UserItem.getStock(Define.IID_LABYRINTH_STONE) < costNum) {
			costLabel.text = "[ff0000]" + costNum + "[-]";
			noLabyrinthLabel.gameObject.SetActive(true);
		}
		else {
			costLabel.text = costNum.ToString();
			noLabyrinthLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// スタートボタンの活性状態と消費ラビリンスストーン更新
	/// </summary>
	public void updateStartButtonSetting() {
		// The button is enabled only when at least one operation is pending and the stone stock
		// covers calcCost. A pending change that costs zero still enables it.
		bool checker = false;
		for (int i = 0; i < 9; i++) {
			if (removeCheck[i]) {
				checker = true;
				break;
			}
		}
		if (!checker) {
			for (int i = 0; i < 9; i++) {
				if (moveCheck[i] != -1) {
					checker = true;
					break;
				}
			}
		}
		if (!checker) {
			for (int i = 0; i < 9; i++) {
				if (!string.IsNullOrEmpty(setCheck[i])) {
					checker = true;
					break;
				}
			}
		}
		int costNum = calcCost();
		if (MenuCommon.UserItem.getStock(Define.IID_LABYRINTH_STONE) < costNum) {
			checker = false;
		}
		setStartButton.setEnabled(checker);
		setStartButton.GetComponent<BoxCollider>().enabled = checker;
	}

	/// <summary>
	/// ギアスロット選択
	/// </summary>
	/// <param name="slot_index">Slot_index.</param>
	public void selectGearSlot(int slot_index) {
		SoundDrv.PlaySe("se1001");
		Menu_Gear.gearEditSlot = slot_index;
		// Clears any earlier pick, so that updateCheck only applies a gear chosen from the screen
		// opened here.
		Menu_Gear.gearEditSlotRare = targetAbilityData.GearSlot[Menu_Gear.gearEditSlot].Value;
		Menu_Gear.gearEditSelectItem = null;
		if (EditingGear[Menu_Gear.gearEditSlot] != null) {
			// An occupied slot opens the detail window for its gear, with the slot index as the
			// item Id. updateCheck later reads that Id back as a slot number.
			MainMenuScript.dispItemDetailWindow(new u_item(Define.eItemType.gear, EditingGear[Menu_Gear.gearEditSlot].Value, 1, Menu_Gear.gearEditSlot.ToString()), null, false, false, false, true);
		}
		else {
			// Gathers the inventory gears already placed in other slots, presumably so the item
			// list can account for them before the list of settable gear opens.
			Menu_Gear.gearEditTempEquips.Clear();
			for (int i = 0; i < 9; i++) {
				if (!string.IsNullOrEmpty(setCheck[i])) {
					Menu_Gear.gearEditTempEquips.Add(setCheck[i]);
				}
			}
			MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.SelectSetGear), false, true, false, false);
		}
	}

	/// <summary>
	/// ギアを外す
	/// </summary>
	public void removeSelectGear() {
		// Undoes the edited slot's state in one of three ways. A gear pending from inventory just
		// drops its setCheck entry. A moved-in gear cancels the move and instead marks its source
		// slot as removed. An original gear is marked as removed.
		if (!string.IsNullOrEmpty(setCheck[Menu_Gear.gearEditSlot])) {
			setCheck[Menu_Gear.gearEditSlot] = string.Empty;
		}
		else {
			int gear_id = 0;
			int target_slot = Menu_Gear.gearEditSlot;
			if (moveCheck[Menu_Gear.gearEditSlot] != -1) {
				gear_id = Menu_Gear.gearAbility.Gear[moveCheck[Menu_Gear.gearEditSlot]].Value;
				target_slot = moveCheck[Menu_Gear.gearEditSlot];
				removeCheck[moveCheck[Menu_Gear.gearEditSlot]] = true;
				moveCheck[Menu_Gear.gearEditSlot] = -1;
			}
			else {
				gear_id = Menu_Gear.gearAbility.Gear[Menu_Gear.gearEditSlot].Value;
				removeCheck[Menu_Gear.gearEditSlot] = true;
			}
			// Keyed by the slot the gear was originally in. Dictionary.Add throws if that key is
			// already there, and updateCheck deletes the key when the gear is equipped again.
			Menu_Gear.removeGears.Add(target_slot.ToString(), new u_item(Define.eItemType.gear, gear_id, 1, target_slot.ToString()));
		}
		EditingGear[Menu_Gear.gearEditSlot] = null;
		// Both layouts are cleared here, so the refreshed ratios drop this gear's boosts at once
		// and no equip animation runs.
		EffectGear[Menu_Gear.gearEditSlot] = null;
		this.updateEdittingGearSlot();
		updateCost();
		updateStartButtonSetting();
		this.playRemoveAnimation();
	}

	/// <summary>
	/// ギアリストの比率を，ギアスロットに反映する
	/// </summary>
	private void updateEdittingGearSlot() {
		// Rebuilds every slot's icon and ratio badge from the edited layout.
		int[] slot_ratio = calcSlotRatio(EditingGear);
		for (int i = 0; i < 9; ++i) {
			GearSlotTemplate template = this.gearSlots[i];
			int ratio = slot_ratio[i];
			int gear_id = (EditingGear[i] != null ? EditingGear[i].Value : 0);
			template.gearUpdate(ratio, gear_id);
		}
	}

	/// <summary>
	/// 執行予定のギアとして詳細表示する
	/// </summary>
	private void selectPreview() {
		SoundDrv.PlaySe("se1001");
		// Displays the item with the edited layout in place of its saved one, with its gear status
		// updated locally for display.
		var temp = new u_item(Menu_Gear.gearAbility);
		temp.Gear = EditingGear;
		temp.updateGearStatusForLocal();	// just for the details
		MainMenuScript.dispItemDetailWindow(temp, null, false, false, false, false);
	}

	/// <summary>
	/// ギアセットのアニメーションを再生する
	/// </summary>
	private void playEquipAnimation() {
		this.setEffect.SetActive(true);
		// The set and remove effects never play together. Starting one hides and stops the other.
		this.setEffectRoot.AnimationPlay(-1, -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		this.removeEffect.SetActive(false);
		this.removeEffectRoot.AnimationStop();
	}
	/// <summary>
	/// 除去のアニメーションを再生する
	/// </summary>
	private void playRemoveAnimation() {
		this.removeEffect.SetActive(true);
		this.removeEffectRoot.AnimationPlay(-1, -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		this.removeEffectChecker = true;
		this.setEffect.SetActive(false);
		this.setEffectRoot.AnimationStop();
	}

	/// <summary>
	/// スタートボタン選択．押したときの動作
	/// </summary>
	private void selectStart() {
		SoundDrv.PlaySe("se1001");
		// Whether the edit costs any stones is passed to the confirmation window together with its
		// stone message.
		var execOk = this.calcCost() > 0;
		MainMenuScript.dispMenuWindow(MenuCommon.WindowType.YES_NO, MenuCommon.WindowTextDataDict[105], Vector2.zero, this.gameObject, "execSetGear", "はい", null, null, "いいえ", execOk, "ラビリンスストーンを消費する");
	}

	/// <summary>
	/// ギアセット処理許可
	/// </summary>
	private void execSetGear() {
		SoundDrv.PlaySe("se1001");
		MainMenuScript.closeMenuWindow();
		GameObject scriptObject = new GameObject("set_gear_apiobj");
		Item_setgear scriptChanger = scriptObject.AddComponent<Item_setgear>();
		// Passes the item Id, the three pending arrays and this component, so that finishSetGear
		// can be called afterwards.
		scriptChanger.startSet(Menu_Gear.gearAbility.Id, removeCheck, moveCheck, setCheck, this);
	}

	/// <summary>
	/// ギアセット結果画面を呼び出す
	/// </summary>
	public void finishSetGear() {
		DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_GearResult");
	}

}
