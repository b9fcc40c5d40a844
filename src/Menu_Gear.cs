/*
 * Holds the static state of one gear editing session, which GearMain, GearSlotTemplate and
 * Menu_GearResult read and write. initGearMain sets up the menu UI and then either starts a fresh
 * session or applies the gear just picked, before GearMain rebuilds the grid. isInitGear chooses
 * between the two and is cleared after each build, so only the first entry after it is set resets
 * the edit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu_Gear : BodyMenuBase {
	public static Menu_Gear MenuGear;
	public static GameObject MenuGearObj;

	/// <summary>
	/// When true, the next initGearMain discards all pending edits.
	/// </summary>
	public static bool isInitGear;

	/// <summary>
	/// ギアセットを今呼び出したのかの判定
	/// </summary>
	public static bool isSelectGear;
	/// <summary>
	/// 現在ギアを編集しているウォール情報
	/// </summary>
	public static u_item gearAbility;
	/// <summary>
	/// 現在のインデックス
	/// </summary>
	public static int gearEditSlot;
	/// <summary>
	/// 現在のレアリティ
	/// </summary>
	public static int gearEditSlotRare;
	/// <summary>
	/// 選択したギアのデータ
	/// </summary>
	public static u_item gearEditSelectItem;

	public GearMain gearMain;

	void Awake() {
		MenuGearObj = this.gameObject;
		MenuGear = this;
		// The gear slot template's item icon (a part of its prefab).
		GearSlotTemplate slot = gearMain.gearSlotTemplate;
		// Gives the slot template an item icon if it lacks one, so that the slots cloned from it
		// have one too.
		if (slot.itemIcon == null) {
			GameObject icon = new GameObject("itemIcon");
			icon.transform.parent = slot.transform;
			slot.itemIcon = icon.AddComponent<ItemIcon>();
		}
	}

	public override GameObject Initialize() {
		return this.gameObject;
	}

	private void initGearMain() {
		setGearMainMenu();

		if (isInitGear) {
			// A fresh session also empties the temporary equip list and the removed-gear list that
			// the previous edit filled.
			gearEditTempEquips.Clear();
			removeGears.Clear();
			gearMain.Initialize();
		}
		else {
			gearMain.updateCheck();
		}
		gearMain.makeGearMain();

		isInitGear = false;
	}

	/// <summary>
	/// Ids of inventory gears already placed in the edit, filled by GearMain.selectGearSlot.
	/// </summary>
	public static List<string> gearEditTempEquips = new List<string>();
	/// <summary>
	/// Gears marked for removal, keyed by their original slot index as a string.
	/// </summary>
	public static Dictionary<string, u_item> removeGears = new Dictionary<string, u_item>();

	private void setGearMainMenu() {
		MainMenuScript.setUI(MenuCommon.UI.Categorie | MenuCommon.UI.ReturnButton | MenuCommon.UI.ScrollActivity, MenuCommon.UI2.LabyrinthStone);
		MainMenuScript.updateMaterialWindow(MenuCommon.ActivityTextDataDict[80]);
		MainMenuScript.setSubCategoryName("ギアセット", false);
		MenuCommon.nowMenuType = MenuCommon.MenuType.GearMain;
		MainMenuScript.updateLabyrinthStoneNum((int)MenuCommon.UserItem.getStock(Define.IID_LABYRINTH_STONE));
	}
}
