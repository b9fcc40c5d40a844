/*
 * Holds the cursor's cell coordinates, which only Initialize sets, and moves the cursor onto that
 * cell, showing it.
 */
using UnityEngine;

/// <summary>
/// The cursor on the picross board.
/// </summary>
public class PrsCursorController : MonoBehaviour
{
	int mX;
	int mY;

	public int X
	{
		get { return mX; }
	}

	public int Y
	{
		get { return mY; }
	}

	public void Initialize(int x, int y)
	{
		mX = x;
		mY = y;
		// X and Y are stored unchecked; the cell's position comes from PrsSizeDataInit.
		transform.localPosition = PrsSizeDataInit.GetCellPosition(x, y);
		SetVisible(true);
	}

	public void SetVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}
}
