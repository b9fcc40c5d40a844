using UnityEngine;

/// <summary>
/// サポートメモリア (GameResData.support): 付いているジョブスキルの値と、発動の演出
/// </summary>
public class SupportCharaController : MonoBehaviour
{
	private int mPlayCount;

	public void Initialize(){ mPlayCount = 0; }

	private static GameResData.SupportData Find(Define.eSkill sId)
	{
		if (GameResData.support == null) return null;
		foreach (GameResData.SupportData s in GameResData.support)
		{
			// The first enabled entry with the skill wins. Null and disabled entries are skipped.
			if (s != null && s.enable && s.skillId == (int)sId) return s;
		}
		return null;
	}

	// スキルの値 (paramId 0: param0, 1: param1, それ以外: num)。無ければ 0
	public int GetJobSkillParam(Define.eSkill sId, int paramId)
	{
		GameResData.SupportData s = Find(sId);
		if (s == null) return 0;
		switch (paramId)
		{
		case 0: return s.param0;
		case 1: return s.param1;
		// Any paramId other than 0 or 1 returns num.
		default: return s.num;
		}
	}

	// 発動の演出 (trans の位置)
	public void SetJobSkill(Define.eSkill sId, Vector3 trans)
	{
		// Counted only when an enabled support memoria has the skill.
		if (Find(sId) == null) return;
		mPlayCount++;
		transform.localPosition = trans;
	}

	public int GetPlayCount(){ return mPlayCount; }
}
