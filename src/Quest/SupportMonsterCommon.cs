using UnityEngine;

/// <summary>
/// エクストラバトルの助っ人モンスター (GameResData.exaData.assistMonster) の効果
/// </summary>
public class SupportMonsterCommon : MonoBehaviour
{
	// 効果の種類 (assistMonster.effectType)
	public enum EParam
	{
		none = 0,
		time,		// 制限時間の延長 (秒)
		attack,		// 攻撃力上昇 (%)
		hp,			// 体力上昇 (%)
	}

	/// <summary>
	/// 助っ人の効果が type ならその値、違えば 0
	/// </summary>
	public static float GetParam(EParam type)
	{
		GameResData.AssistMonsterData m = GameResData.exaData != null ? GameResData.exaData.assistMonster : null;
		if (m == null || m.id < 0) return 0f;
		return m.effectType == (int)type ? m.effectValue : 0f;
	}
}
