/*
 * Shows the result of a weapon mastery update, comparing the previous values in
 * WeaponMasteryTop.SelectMastery with the new ones in WeaponMasteryMaterial.UpdatedMastery. A
 * learning update is shown as a percentage of LerningMax, and a skill update as raw points.
 * Reaching the maximum shows a banner, and when OK is pressed it returns to the party top instead
 * of the material menu. Before returning to that menu, the updated values are copied into
 * SelectMastery so that the next comparison starts from them.
 */
using UnityEngine;

public class Gilgamesh : BodyMenuBase {
	public int initWaitCount;
	private static GameObject gilgameshScriptObject;

	public UISprite weaponIcon;
	public UISprite memoriaIcon;

	public UILabel Title;
	public UILabel NowPoint;
	public UILabel NowUnit;

	public UILabel NextPoint;
	public UILabel NextUnit;

	public GameObject okButton;
	public UILabel LittleText;

	/// <summary>
	/// Its parent object is what Start shows or hides.
	/// </summary>
	public UISprite MaximumAnim;

	private bool isMaximum;
	/// <summary>
	/// Guards pushOKButton so that leaving runs only once.
	/// </summary>
	private bool isOKPushed;

	public static GameObject GilgameshScriptObject {
		get { return gilgameshScriptObject; }
	}

	public override GameObject Initialize() {
		gilgameshScriptObject = this.gameObject;
		return this.gameObject;
	}

	void Awake() {
		gilgameshScriptObject = this.gameObject;
		// The maximum banner sits in its own frame of the scene, which Start shows or hides.
		if (MaximumAnim.transform.parent == transform) {
			GameObject frame = new GameObject("Maximum");
			frame.transform.parent = transform;
			MaximumAnim.transform.parent = frame.transform;
		}
		isMaximum = false;
		isOKPushed = false;
	}

	void Start() {
		SoundDrv.PlaySe("se1032");

		m_unit_character charData = Menu_PartyScript.FusionTarget.getUnitData();
		weaponIcon.spriteName = string.Format("Menu_ArmsIcon_{0:D2}", WeaponMasteryMaterial.UpdatedMastery.Weapon);
		memoriaIcon.atlas = AssetLoader.GetCharaAtlas();
		memoriaIcon.spriteName = string.Format("Menu_Job_{0:D3}_0", charData.Gid);

		string title = string.Empty;
		string nowPoint = string.Empty;
		string nowUnit = string.Empty;
		string nextPoint = string.Empty;
		string nextUnit = string.Empty;
		float nowPointFloat = 0.0f;
		float nowNum = 0.0f;
		float nextPointFloat = 0.0f;
		float nextNum = 0.0f;
		string littleText = string.Empty;
		string maximumText = string.Empty;
		switch (WeaponMasteryMaterial.UpdatedMasteryType) {
		case WeaponMasteryMaterial.MasteryType.Lerning:
			title = string.Format("【{0}】の習得", Define.WeaponTypeStr[WeaponMasteryMaterial.UpdatedMastery.Weapon]);
			// For example, Lerning 37 with LerningMax 120 gives 30.833, which the format prints as
			// 30.8. A whole value such as 50.0 prints as 50.
			nowPointFloat = (float)WeaponMasteryTop.SelectMastery.Lerning / (float)MasterData.GilgameshDefineData.LerningMax;
			nowNum = nowPointFloat * 100.0f;
			nowPoint = string.Format("{0:0.#}", nowNum);
			nowUnit = "％";
			nextPointFloat = (float)WeaponMasteryMaterial.UpdatedMastery.Lerning / (float)MasterData.GilgameshDefineData.LerningMax;
			nextNum = nextPointFloat * 100.0f;
			nextPoint = string.Format("{0:0.#}", nextNum);
			nextUnit = "％";
			littleText = "習得率";
			maximumText = "Menu_GillGameEX_0";
			// The maximum is judged on the new value only.
			if (WeaponMasteryMaterial.UpdatedMastery.Lerning >= MasterData.GilgameshDefineData.LerningMax)
			{
				this.isMaximum = true;
			}
			break;
		case WeaponMasteryMaterial.MasteryType.Skill:
			title = string.Format("【{0}】の熟練度アップ", Define.WeaponTypeStr[WeaponMasteryMaterial.UpdatedMastery.Weapon]);
			nowPoint = WeaponMasteryTop.SelectMastery.Skill.ToString();
			nowUnit = "pt.";
			nextPoint = WeaponMasteryMaterial.UpdatedMastery.Skill.ToString();
			nextUnit = "pt.";
			littleText = "熟練度";
			maximumText = "Menu_GillGameEX_1";
			if (WeaponMasteryMaterial.UpdatedMastery.Skill >= MasterData.GilgameshDefineData.SkillMax) {
				this.isMaximum = true;
			}
			break;
		}

		Title.text = title;
		NowPoint.text = nowPoint;
		NowUnit.text = nowUnit;
		NextPoint.text = nextPoint;
		NextUnit.text = nextUnit;
		LittleText.text = littleText;

		MaximumAnim.spriteName = maximumText;
		// This targets the parent frame made in Awake, not the sprite itself.
		MaximumAnim.transform.parent.gameObject.SetActive(isMaximum);
	}
	
	void Update() {
		// Counts frames before Escape is accepted. The frame on which the count reaches zero still
		// skips the key check, so a count of 3 first checks Escape on the fourth frame.
		if (this.initWaitCount > 0) {
			this.initWaitCount--;
			if (this.initWaitCount > 0) {
				return;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Escape) && okButton.activeSelf) {
			this.pushOKButton();
		}
	}
	private void pushOKButton() {
		if (!this.isOKPushed) {
			this.isOKPushed = true;
			SoundDrv.PlaySe("se1001");
			// waitOKFade is referred to only by this string, so its name must stay in step with
			// it.
			DeployMenuScript.DeployMenuScriptObject.clearAllDeployMenuObject(this.gameObject, "waitOKFade");
		}
	}

	private void waitOKFade() {
		Menu_PartyScript.MatInitFlag = false;
		MainMenuScript.mainMenuScript.windowManager.closeAllEffect();
		if (this.isMaximum) {
			MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setPartyTopMenu", null, true, true, false, false);
		}
		else {
			// A new u_gilgamesh object takes the updated values, so the material menu opens on the
			// values after the update.
			WeaponMasteryTop.SelectMastery = new u_gilgamesh();
			WeaponMasteryTop.SelectMastery.Id = WeaponMasteryMaterial.UpdatedMastery.Id;
			WeaponMasteryTop.SelectMastery.Weapon = WeaponMasteryMaterial.UpdatedMastery.Weapon;
			WeaponMasteryTop.SelectMastery.Lerning = WeaponMasteryMaterial.UpdatedMastery.Lerning;
			WeaponMasteryTop.SelectMastery.Skill = WeaponMasteryMaterial.UpdatedMastery.Skill;
			WeaponMasteryTop.SelectMastery.Exp = WeaponMasteryMaterial.UpdatedMastery.Exp;
			MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setWeaponMasteryMaterialMenu", WeaponMasteryTop.SelectMastery, false, false, false, false);
		}
	}
}
