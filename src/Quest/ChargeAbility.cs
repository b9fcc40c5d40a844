/*
 * Set stores a number, position and colour and moves the object to that position in local space;
 * GetNum reads the number back.
 */
using UnityEngine;

/// <summary>
/// アビリティのチャージ量の表示
/// </summary>
public class ChargeAbility : MonoBehaviour
{
	private int mNum;
	private Vector3 mPos;
	private Color mColor;

	public void Set(int num, Vector3 pos, Color color)
	{
		mNum = num;
		mPos = pos;
		mColor = color;
		transform.localPosition = pos;
	}

	public int GetNum(){ return mNum; }
}
