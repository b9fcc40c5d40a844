using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 詠唱スキル(楽器)による能力上昇の管理
/// </summary>
public class PlayerJobSkillBonus : MonoBehaviour
{
	public enum eBonus { str = 0, inte, agi, luk, rec, summon, }
	// 詠唱で付く能力上昇
	public class SkillBonusData
	{
		public int id = -1;
		public float singStrRate;
		public float singIntRate;
		public float singAgiRate;
		public float singLukRate;
		public float singRecRate;
		public int singDefNum;
		public int singMdefNum;
		public float singSummon;
		/// <summary>
		/// One rate per element, 8 in all.
		/// </summary>
		public float[] singElement = new float[8];
	}

	// 詠唱中の効果 (詠唱ごとに id を振る)
	private static Dictionary<int, SkillBonusData> s_bonus = new Dictionary<int, SkillBonusData>();
	private static int s_nextId;

	/// <summary>
	/// 詠唱中の全効果を掛け合わせた倍率 (効果なしは 1)
	/// </summary>
	public static float GetSkillRate(eBonus type)
	{
		// Rates multiply: sings of 1.2 and 1.5 give 1.8. An entry whose rate was left at its
		// default 0 makes the product 0.
		float rate = 1f;
		foreach (SkillBonusData d in s_bonus.Values)
		{
			switch (type)
			{
			case eBonus.str:	rate *= d.singStrRate; break;
			case eBonus.inte:	rate *= d.singIntRate; break;
			case eBonus.agi:	rate *= d.singAgiRate; break;
			case eBonus.luk:	rate *= d.singLukRate; break;
			case eBonus.rec:	rate *= d.singRecRate; break;
			case eBonus.summon:	rate *= d.singSummon; break;
			}
		}
		return rate;
	}

	// 防御の加算値
	public static int GetSkillNum(bool isMdef)
	{
		int num = 0;
		foreach (SkillBonusData d in s_bonus.Values) num += isMdef ? d.singMdefNum : d.singDefNum;
		return num;
	}

	/// <summary>
	/// 詠唱効果を登録し、その id を返す。同じ id があれば差し替える
	/// </summary>
	public int SetSkillState(SkillBonusData data)
	{
		// A negative or unknown id gets a new one. Ids are never reused, even after removal.
		if (data.id < 0 || !s_bonus.ContainsKey(data.id)) data.id = s_nextId++;
		s_bonus[data.id] = data;
		return data.id;
	}

	public void ResetSkillState(int id)
	{
		s_bonus.Remove(id);
	}

	// 戦闘の終わりに全部消す
	public static void ResetAll()
	{
		s_bonus.Clear();
	}
}
