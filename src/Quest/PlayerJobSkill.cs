using UnityEngine;

/// <summary>
/// キャラのジョブスキル名の表示
/// </summary>
public class PlayerJobSkill : MonoBehaviour
{
	private int mSkillId;
	private string mSkillName = string.Empty;

	public void Initialize(int skillId, string skillName)
	{
		mSkillId = skillId;
		mSkillName = skillName;
		// Starts hidden. Set later shows it and replaces this name.
		gameObject.SetActive(false);
	}

	// 発動時に名前を出す
	public void Set(string skillName)
	{
		mSkillName = skillName;
		gameObject.SetActive(true);
	}

	public string GetName(){ return mSkillName; }
}
