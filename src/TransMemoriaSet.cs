/*
 * Fills one memoria panel of the parameter transfer from a u_character and its master row.
 * setMemoria is the only entry point. A null memoria hides dataRoot and returns early, so the
 * labels keep their last text.
 */
using UnityEngine;

/// <summary>
/// One memoria of the parameter transfer: icon, name, grade, level, exp, over fusion, plus values,
/// job skill and premium skill. A null memoria empties the panel.
/// </summary>
public class TransMemoriaSet : MonoBehaviour
{
	public GameObject dataRoot;
	public UISprite icon;
	public UISprite grade;
	public UILabel nameLabel;
	public UILabel lv;
	public UILabel exp;
	public UILabel overFusion;
	public UILabel plusLimit;
	public UILabel plusHP;
	public UILabel plusStr;
	public UILabel plusInt;
	public UILabel plusAgi;
	public UILabel plusLuk;
	public UILabel jobSkill;
	public UILabel premiumSkill;

	public void setMemoria(u_character memoria)
	{
		dataRoot.SetActive(memoria != null);
		if (memoria == null)
		{
			return;
		}
		m_unit_character unit = memoria.getUnitData();
		icon.atlas = AssetLoader.GetCharaAtlas();
		// The icon is looked up by the master unit id, not the owned memoria's id.
		icon.spriteName = MenuCommon.GetIconSprName(1, unit.Id);
		string grade_name = MenuCommon.getGradeIconName(memoria);
		// A memoria with no grade icon name hides the grade sprite, though its sprite name is
		// still set.
		grade.gameObject.SetActive(!string.IsNullOrEmpty(grade_name));
		grade.spriteName = grade_name;
		nameLabel.text = memoria.getName();
		lv.text = memoria.Lv.ToString();
		exp.text = memoria.Exp.ToString();
		// Current count over the master limit, e.g. 2 of 5 gives "2/5".
		overFusion.text = string.Format("{0}/{1}", memoria.OverFusionNum, unit.OverFusionLimit);
		plusLimit.text = memoria.PlusOverLimit.ToString();
		plusHP.text = "+" + memoria.PlusHp;
		plusStr.text = "+" + memoria.PlusStr;
		plusInt.text = "+" + memoria.PlusInt;
		plusAgi.text = "+" + memoria.PlusAgi;
		plusLuk.text = "+" + memoria.PlusLuk;
		// The ContainsKey check means a skill id missing from the job skill table shows an empty
		// label rather than failing the lookup.
		jobSkill.text = MasterData.UnitJobSkillData.ContainsKey(memoria.SkillID) ? MasterData.UnitJobSkillData[memoria.SkillID].Name : string.Empty;
		m_unit_premium_skill premium = memoria.getPremiumSkillData();
		// With no premium skill data, the label is left empty.
		premiumSkill.text = premium != null ? premium.Name : string.Empty;
	}
}
