using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapon mastery top: one row per weapon kind with the memoria's learning or proficiency; a row
/// opens the material screen of that weapon.
/// </summary>
public class WeaponMasteryTop : MonoBehaviour
{
	/// <summary>The mastery whose material screen is open.</summary>
	public static u_gilgamesh SelectMastery;

	public GameObject rowTemplate;
	public Transform rowParent;
	public float rowOffsetHeight = -110f;

	private List<u_gilgamesh> masteries = new List<u_gilgamesh>();

	/// <summary>The mastery of target for weapon kind weapon: the owned one, else a new one at zero.</summary>
	public static u_gilgamesh getMastery(u_character target, int weapon)
	{
		Dictionary<int, u_gilgamesh> owned;
		if (MenuCommon.UserUnit.Mastery.TryGetValue(target.Id, out owned) && owned.ContainsKey(weapon))
		{
			return owned[weapon];
		}
		u_gilgamesh mastery = new u_gilgamesh();
		mastery.Id = target.Id;
		mastery.Weapon = weapon;
		return mastery;
	}

	public void Initialize(u_character target)
	{
		for (int i = rowParent.childCount - 1; i >= 0; i--)
		{
			if (rowParent.GetChild(i).gameObject != rowTemplate)
			{
				Destroy(rowParent.GetChild(i).gameObject);
			}
		}
		rowTemplate.SetActive(false);
		masteries.Clear();

		for (int weapon = 0; weapon < Define.WeaponTypeStr.Length; weapon++)
		{
			if (string.IsNullOrEmpty(Define.WeaponTypeStr[weapon]))
			{
				continue;
			}
			u_gilgamesh mastery = getMastery(target, weapon);
			GameObject row = Instantiate(rowTemplate);
			row.transform.parent = rowParent;
			row.name = "Mastery" + masteries.Count;
			row.transform.localPosition = rowTemplate.transform.localPosition + new Vector3(0f, rowOffsetHeight * masteries.Count, 0f);
			row.transform.localScale = rowTemplate.transform.localScale;
			row.transform.Find("WeaponIcon").GetComponent<UISprite>().spriteName = string.Format("Menu_ArmsIcon_{0:D2}", weapon);
			row.transform.Find("Name").GetComponent<UILabel>().text = Define.WeaponTypeStr[weapon];
			row.transform.Find("Point").GetComponent<UILabel>().text = getPointText(mastery);
			UIButtonMessage button = row.GetComponent<UIButtonMessage>();
			button.target = gameObject;
			button.functionName = "pushMastery";
			row.SetActive(true);
			masteries.Add(mastery);
		}
	}

	/// <summary>"learning / max" while learning, then the proficiency.</summary>
	public static string getPointText(u_gilgamesh mastery)
	{
		if (mastery.Lerning < MasterData.GilgameshDefineData.LerningMax)
		{
			return string.Format("{0}/{1}", mastery.Lerning, MasterData.GilgameshDefineData.LerningMax);
		}
		return string.Format("{0}/{1}", mastery.Skill, MasterData.GilgameshDefineData.SkillMax);
	}

	private void pushMastery(GameObject row)
	{
		SoundDrv.PlaySe("se1001");
		int index = int.Parse(row.name.Substring("Mastery".Length));
		SelectMastery = masteries[index];
		Menu_PartyScript.MatInitFlag = false;
		MainMenuScript.changeBodyMenu("Menu_Party", Menu_PartyScript.MenuPartyScriptObject, "setWeaponMasteryMaterialMenu", SelectMastery, false, true, false, false);
	}
}
