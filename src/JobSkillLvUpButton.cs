using UnityEngine;

/// <summary>
/// Level-up button beside a job skill in the skill fusion recipe list: the skill's level, MAX
/// when there is no next level, greyed while gil or a material is missing.
/// </summary>
public class JobSkillLvUpButton : MonoBehaviour
{
	public UILabel lvLabel;
	public GameObject maxMark;

	public m_unit_job_skill JobSkill { get; private set; }
	public m_unit_job_skill NextJobSkill { get; private set; }

	/// <summary>lv_up_enable: gil and a material are there; not_max: a next level exists.</summary>
	public void Initialize(m_unit_job_skill job_skill, m_unit_job_skill next_skill, bool lv_up_enable, bool not_max)
	{
		JobSkill = job_skill;
		NextJobSkill = next_skill;
		lvUpLabel(job_skill, not_max);
		bool enabled = lv_up_enable && not_max;
		GetComponent<ItemTemplateEnabledManager>().setEnabled(enabled);
		GetComponent<Collider>().enabled = enabled;
	}

	private void lvUpLabel(m_unit_job_skill job_skill, bool not_max)
	{
		lvLabel.text = "Lv" + job_skill.SkillLv;
		maxMark.SetActive(!not_max);
	}
}
