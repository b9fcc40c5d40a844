using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapon mastery material screen: the weapon's current points, the gifts chosen from the item
/// list (GilgameshPresent) and the start button. The updated mastery is shown by the Gilgamesh
/// result screen.
/// </summary>
public class WeaponMasteryMaterial : MonoBehaviour
{
	public enum MasteryType
	{
		Lerning,
		Skill,
	}

	/// <summary>The mastery after the last request, and whether it was learning or proficiency.</summary>
	public static u_gilgamesh UpdatedMastery;
	public static MasteryType UpdatedMasteryType;

	public UISprite weaponIcon;
	public UILabel pointLabel;
	public UISprite[] materialIcons;
	public GameObject startButton;

	private u_character target;

	public void Initialize(int weapon, u_character target_memoria)
	{
		target = target_memoria;
		// The screen's ten material icons (rows the editor filled).
		if (materialIcons == null)
		{
			materialIcons = new UISprite[10];
			for (int i = 0; i < materialIcons.Length; i++)
			{
				materialIcons[i] = transform.Find("Material" + i).GetComponent<UISprite>();
			}
		}
		if (WeaponMasteryTop.SelectMastery == null || WeaponMasteryTop.SelectMastery.Weapon != weapon)
		{
			WeaponMasteryTop.SelectMastery = WeaponMasteryTop.getMastery(target, weapon);
		}
		if (!Menu_PartyScript.MatInitFlag)
		{
			Menu_PartyScript.MatInitFlag = true;
			Menu_PartyScript.MaterialBox = new Dictionary<int, RecipeMaterial>();
			for (int i = 0; i < 10; i++)
			{
				Menu_PartyScript.MaterialBox.Add(i, null);
			}
		}
		weaponIcon.spriteName = string.Format("Menu_ArmsIcon_{0:D2}", weapon);
		pointLabel.text = WeaponMasteryTop.getPointText(WeaponMasteryTop.SelectMastery);

		for (int i = 0; i < materialIcons.Length; i++)
		{
			RecipeMaterial material = i < 10 ? Menu_PartyScript.MaterialBox[i] : null;
			materialIcons[i].gameObject.SetActive(material != null);
			if (material != null)
			{
				materialIcons[i].atlas = AssetLoader.GetItemAtlas();
				materialIcons[i].spriteName = material.ItemData.getIconName();
			}
		}
		bool can_start = !Menu_PartyScript.isMaterialBoxBlank();
		startButton.GetComponent<ItemTemplateEnabledManager>().setEnabled(can_start);
		startButton.GetComponent<Collider>().enabled = can_start;
	}

	/// <summary>Opens the item list to choose the gifts.</summary>
	private void pushSelectMaterial()
	{
		SoundDrv.PlaySe("se1001");
		Menu_PartyScript.TempMaterialBox = new Dictionary<int, RecipeMaterial>(Menu_PartyScript.MaterialBox);
		MainMenuScript.changeBodyMenu("Menu_ItemList", Menu_ItemListScript.MenuItemListScriptObject, "setItemList", new Menu_ItemListScript.ItemListCategoryIndexSet(MenuCommon.ItemCatalogCategory.GilgameshPresent), false, true, false, false);
	}

	private void pushStart()
	{
		SoundDrv.PlaySe("se1001");
		List<string> items = new List<string>();
		foreach (KeyValuePair<int, RecipeMaterial> box in Menu_PartyScript.MaterialBox)
		{
			if (box.Value != null && box.Value.IsItem)
			{
				items.Add(box.Value.ItemData.Id);
			}
		}
		GameObject obj = new GameObject("character_weaponmastery_apiobj");
		obj.AddComponent<Character_weaponmastery>().startMastery(target.Id, WeaponMasteryTop.SelectMastery, items);
	}

	/// <summary>Keeps the updated mastery and shows the result screen.</summary>
	public static void finishMastery(u_gilgamesh updated)
	{
		UpdatedMasteryType = WeaponMasteryTop.SelectMastery.Lerning < MasterData.GilgameshDefineData.LerningMax ? MasteryType.Lerning : MasteryType.Skill;
		UpdatedMastery = updated;
		Dictionary<int, u_gilgamesh> owned;
		if (!MenuCommon.UserUnit.Mastery.TryGetValue(updated.Id, out owned))
		{
			owned = new Dictionary<int, u_gilgamesh>();
			MenuCommon.UserUnit.Mastery[updated.Id] = owned;
		}
		owned[updated.Weapon] = updated;
		DeployMenuScript.DeployMenuScriptObject.readOnMenuDeployScene("Menu_Gilgamesh");
	}
}
