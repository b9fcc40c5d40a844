/*
 * Shows the gear item after a gear set completes, built from the user's possessed data for
 * Menu_Gear.gearAbility. After initWaitCount frames, 40 by default, it plays the result animation
 * once. OK or Escape then fades the screen out once and returns to the party top.
 */
using UnityEngine;

public class Menu_GearResult : BodyMenuBase {
	public static Menu_GearResult GearResult;
	public static GameObject GearResultObj;

	public GameObject okButtonObject;
	public UILabel nameLabel;
	public UISprite itemIcon;
	public GameObject detailParent;
	public DetailItemData detailPrefab;
	public Animation resultAnimation;

	private bool isOKSelected;
	public int initWaitCount = 40;

	void Awake() {
		GearResultObj = this.gameObject;
		GearResult = this;

		isOKSelected = false;
		itemIcon.atlas = AssetLoader.GetItemAtlas();
		// The icon comes from the gear-list sprites for the item's master id.
		itemIcon.spriteName = MenuCommon.GetIconSprName(Define.eItemType.gear_list, Menu_Gear.gearAbility.Iid);

		int num = detailParent.transform.childCount;
		// Removes whatever detailParent holds before adding the single detail view, so only one
		// view is built.
		for (int i = num - 1; 0 <= i; --i) {
			Destroy(detailParent.transform.GetChild(i).gameObject);
		}
		DetailItemData detail = (DetailItemData)Instantiate(this.detailPrefab);
		detail.transform.parent = detailParent.transform;
		detail.transform.localPosition = Vector3.zero;
		detail.transform.localScale = Vector3.one;
		// Uses the user's stored copy of the item, not gearAbility itself, so the detail shows the
		// data as held after the set.
		detail.dispDetailData(MenuCommon.UserItem.PossData[Menu_Gear.gearAbility.Id], false, null, DetailItemData.ButtonType.None, string.Empty, string.Empty, true, true);
		resultAnimation.gameObject.SetActive(false);
	}

	public override GameObject Initialize() {
		return this.gameObject;
	}

	void Start() {
		okButtonObject.SetActive(true);
		nameLabel.text = Menu_Gear.gearAbility.getItemName();
		SoundDrv.PlaySe("se1032");
	}

	void Update() {
		// The count stops at zero. Together with the activeSelf check, this makes the animation
		// start only once.
		if (0 < this.initWaitCount) this.initWaitCount--;
		if (this.initWaitCount == 0 && !this.resultAnimation.gameObject.activeSelf) {
			this.resultAnimation.gameObject.SetActive(true);
			this.resultAnimation.Play();
		}
		// [ESC]キーでOK画面に移る
		if (Input.GetKeyDown(KeyCode.Escape)) {
			this.selectOK();
		}
	}

	private void selectOK() {
		// The guard keeps repeated presses from starting the fade more than once.
		if (!isOKSelected) {
			isOKSelected = true;
			SoundDrv.PlaySe("se1001");
			DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(this.gameObject, "waitOKFade");
		}
	}

	private void waitOKFade() {
		MenuCommon.expRatioCheckFlag = true;
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPartyTopMenu", null, true, true, false, false);
	}
}
