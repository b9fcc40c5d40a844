using UnityEngine;

/// <summary>
/// プレミアムスキルのサイコロの出目表示
/// </summary>
public class PremDiceController : MonoBehaviour
{
	/// <summary>
	/// Empty until PlayTwo or PlayThree runs, so GetDice never returns null.
	/// </summary>
	private int[] mDice = new int[0];

	public void PlayTwo(int dice1, int dice2){ mDice = new int[] { dice1, dice2 }; }
	public void PlayThree(int dice1, int dice2, int dice3){ mDice = new int[] { dice1, dice2, dice3 }; }
	public int[] GetDice(){ return mDice; }
}
