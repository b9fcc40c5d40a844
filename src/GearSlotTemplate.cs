/*
 * Drives one cell of the GearMain grid. GearMain configures it through Initialize and refreshes it
 * through gearUpdate. A click forwards the slot index to gearMain.selectGearSlot. Each effect has
 * a flag that is set when it starts, and Update polls the flag to hide the effect once playback
 * ends. GearMain reads isPlayingSetEffect to pace its equip sequence.
 */
using UnityEngine;

/// <summary>
/// ギアスロットテンプレート
/// </summary>
public class GearSlotTemplate : MonoBehaviour {

	public GearMain gearMain;
	/// <summary>
	/// アイコン表示
	/// </summary>
	public ItemIcon itemIcon;
	/// <summary>
	/// ギアレア枠
	/// </summary>
	public UISprite gearRareFrame;
	/// <summary>
	/// ギアレアアイコン
	/// </summary>
	public UISprite gearRareIcon;
	public Animation upRatioAnim;
	public GameObject upRatioBase;
	/// <summary>
	/// 上昇率ラベル
	/// </summary>
	public UILabel upRatioLabel;

	public GameObject upEffect;
	public Script_SpriteStudio_Root upEffectRoot;
	public GameObject setEffect;
	public Script_SpriteStudio_Root setEffectRoot;

	/// <summary>
	/// スロットインデックス
	/// </summary>
	private int targetSlot;
	/// <summary>
	/// True while the up effect plays, and cleared by Update when it ends.
	/// </summary>
	private bool upEffectChecker;
	private bool setEffectChecker;

	/// <summary>
	/// False once Update has seen the set effect stop, which lets GearMain's WaitingEquip phase
	/// continue.
	/// </summary>
	public bool isPlayingSetEffect {
		get { return this.setEffectChecker; }
	}

	/// <summary>
	/// スロットの初期化．主に，スロットの番号と割り当ての初期化を行う
	/// </summary>
	public void Initialize(int slot_index, int slot_rare = -1, int ratio = 0, int gear_id =0) {
		this.targetSlot = slot_index;
		// A rarity of -1, the default, marks a slot that does not exist, so the cell is hidden.
		if (slot_rare != -1) {
			this.gameObject.SetActive(true);
			gearRareFrame.spriteName = getGearRareFrameName(slot_rare);
			gearRareIcon.spriteName = string.Format("ItemRare_R_{0}", slot_rare);
			gearUpdate(ratio, gear_id);
		}
		else {
			this.gameObject.SetActive(false);
		}

		this.upEffectChecker = false;
		this.setEffectChecker = false;
	}

	/// <summary>
	/// アイコンの上昇率を更新する
	/// </summary>
	public void gearUpdate(int ratio, int gear_id) {
		// ギアスロットアイコン更新
		if (MasterData.UnitMaterialData.ContainsKey(gear_id)) {
			itemIcon.gameObject.SetActive(true);
			itemIcon.setIcon(Define.eItemType.material, gear_id);
		}
		else {
			itemIcon.gameObject.SetActive(false);
		}

		// The percentage badge is shown only for a positive ratio.
		if (ratio > 0) {
			// 上昇値更新
			upRatioBase.SetActive(true);
			upRatioLabel.text = string.Format("{0}%", ratio);
		}
		else {
			upRatioBase.SetActive(false);
		}
	}

	void Update() {
		if (this.upEffectChecker && !this.upEffectRoot.StatusIsPlaying) {
			this.upEffect.SetActive(false);
			this.upEffectChecker = false;
		}
		if (this.setEffectChecker && !this.setEffectRoot.StatusIsPlaying) {
			this.setEffect.SetActive(false);
			this.setEffectChecker = false;
		}
	}

	/// <summary>
	/// レア枠取得
	/// </summary>
	/// <param name="rare">Rare.</param>
	private string getGearRareFrameName(int rare) {
		// Rarity 0 maps to frame 0, rarities 1 and 2 to frame 1, and rarities 3 and 4 to frame 2.
		// Any other value, negative ones included, maps to frame 3. For example, rarity 4 gives
		// frame 2.
		switch (rare) {
		case 0:
			return "Menu_GearFrame_0_a";
		case 1:
		case 2:
			return "Menu_GearFrame_1_a";
		case 3:
		case 4:
			return "Menu_GearFrame_2_a";
		default:
			return "Menu_GearFrame_3_a";
		}
	}

	private void selectSlot() {
		gearMain.selectGearSlot(this.targetSlot);
	}

	public void playEquipAnimation() {
		this.setEffect.SetActive(true);
		this.setEffectRoot.AnimationPlay(-1, -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		this.setEffectChecker = true;
	}
	public void playUpAnimation() {
		this.upRatioAnim.Play();
		this.upEffect.SetActive(true);
		this.upEffectRoot.AnimationPlay(-1, -1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		this.upEffectChecker = true;
	}
}
