/*
 * Returns only the skill name (premium or job) of the given player entry, or an empty string when
 * that skill data is null.
 */
using UnityEngine;

/// <summary>
/// ジョブスキルの共通: 詠唱メッセージ
/// </summary>
public class JobSkillCommon : MonoBehaviour
{
	// 詠唱メッセージ: キャラ名 + スキル名
	public string GetSingMsg(int id, bool isPremium)
	{
		GameResData.CharaStatus st = GameResData.player[id];
		if (isPremium) return st.premiumData != null ? st.premiumData.name : string.Empty;
		return st.skillData != null ? st.skillData.name : string.Empty;
	}
}
