using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Window listing, per job skill kind, the base memoria's level and the level the transfer
/// moves; a tap on its mask closes it.
/// </summary>
public class JobSkillTransCheckWindow : MonoBehaviour
{
	/// <summary>Levels of one kind; skipColor shows a base level that does not rise.</summary>
	public class JsLvTransSet
	{
		public int baseLv;
		public int moveLv;
		public bool skipColor;
	}

	public static readonly Color RaiseColor = new Color(1f, 0.85f, 0.2f);

	public GameObject rowTemplate;
	public Transform rowParent;
	public UILabel title;
	public float rowOffsetHeight = -48f;

	/// <summary>
	/// is_preview titles the levels after the transfer and marks the rising ones; is_special
	/// (the two memoria Define names) leaves the moved level out.
	/// </summary>
	public void Initialize(Dictionary<int, JsLvTransSet> trans_sets, bool is_preview, bool is_special)
	{
		for (int i = rowParent.childCount - 1; i >= 0; i--)
		{
			if (rowParent.GetChild(i).gameObject != rowTemplate)
			{
				Destroy(rowParent.GetChild(i).gameObject);
			}
		}
		rowTemplate.SetActive(false);
		title.text = is_preview ? "交換後のジョブスキルレベル" : "ジョブスキルレベル";

		int index = 0;
		foreach (KeyValuePair<int, JsLvTransSet> pair in trans_sets)
		{
			GameObject row = Instantiate(rowTemplate);
			row.transform.parent = rowParent;
			row.transform.localPosition = rowTemplate.transform.localPosition + new Vector3(0f, rowOffsetHeight * index, 0f);
			row.transform.localScale = rowTemplate.transform.localScale;
			m_unit_job_skill skill = m_unit_job_skill.getJobSkillFromKind(pair.Key, pair.Value.baseLv);
			row.transform.Find("Name").GetComponent<UILabel>().text = skill != null ? skill.Name : string.Empty;
			UILabel base_lv = row.transform.Find("BaseLv").GetComponent<UILabel>();
			base_lv.text = "Lv" + pair.Value.baseLv;
			base_lv.color = (is_preview && !pair.Value.skipColor) ? RaiseColor : Color.white;
			row.transform.Find("MoveLv").GetComponent<UILabel>().text = is_special ? string.Empty : "Lv" + pair.Value.moveLv;
			row.SetActive(true);
			index++;
		}
		gameObject.SetActive(true);
	}

	public void touchMask()
	{
		SoundDrv.PlaySe("se1001");
		gameObject.SetActive(false);
	}
}
