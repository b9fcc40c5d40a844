/*
 * Holds two things for each character, ids 0 to 4: whether its panel is in, and which of its four
 * slots are turned to the back.
 */
using UnityEngine;

/// <summary>
/// アビリティのパネル (キャラ 5 人 × 4 枠): 表/裏と出入りの表示状態
/// </summary>
public class AbilityPanelController : MonoBehaviour
{
	public const int CHARA_MAX = 5;
	public const int SLOT_MAX = 4;

	private bool[] mIsIn = new bool[CHARA_MAX];
	/// <summary>
	/// Each character's slots are kept as a bit mask where bit n is slot n; slot 2 sets 1 &lt;&lt;
	/// 2 = 4, and ResetPanelOne clears every bit.
	/// </summary>
	private int[] mBackSlot = new int[CHARA_MAX];
	private bool mIsEnable = true;

	public void SetPanelIn(int id, bool isStart){ mIsIn[id] = true; }

	// id のキャラの slot を裏 (使用済み) にする
	public void SetPanelBack(int id, int slot, bool isStart){ mBackSlot[id] |= 1 << slot; }
	public bool IsBack(int id, int slot){ return (mBackSlot[id] & (1 << slot)) != 0; }

	public void ResetPanelOne(int id, bool isIn){ mBackSlot[id] = 0; mIsIn[id] = isIn; }
	public void SetPanelAll(bool isEnable){ mIsEnable = isEnable; }
	public void SetPanelOutAll(){ for (int i = 0; i < CHARA_MAX; i++) mIsIn[i] = false; }
	public void SetExaPanelOutAll(){ SetPanelOutAll(); }
	public bool IsIn(int id){ return mIsIn[id]; }
}
