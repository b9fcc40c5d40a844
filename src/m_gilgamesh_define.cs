/// <summary>
/// Holds integer limits, float RookieManage and ExpertManage values and NormalizeSkill; no logic.
/// </summary>
public class m_gilgamesh_define {

	public m_gilgamesh_define(){
	}

	public int LerningMax { get; set; }
	public int SkillMax { get; set; }
	public float RookieManage { get; set; }
	public float ExpertManage { get; set; }
	public int NormalizeSkill { get; set; }
}
