using UnityEngine;
using Analize;

/// <summary>
/// The painted marks of the picross board on screen, one per cell.
/// </summary>
public class PrsPaintController : MonoBehaviour
{
	const string c_paintSe = "se1010";

	eAnalizeState[][] mShown;

	public void Initialize(int width, int height)
	{
		mShown = new eAnalizeState[height][];
		for (int y = 0; y < height; ++y)
		{
			mShown[y] = new eAnalizeState[width];
		}
	}

	/// <summary>
	/// The mark shown at a cell.
	/// </summary>
	public eAnalizeState GetShown(int x, int y)
	{
		return mShown[y][x];
	}

	public void AllHide()
	{
		if (mShown == null) { return; }
		foreach (eAnalizeState[] row in mShown)
		{
			for (int x = 0; x < row.Length; ++x) { row[x] = eAnalizeState.Non; }
		}
	}

	public void OnPaintUpdate(int x, int y, eAnalizeState oldState, eAnalizeState newState)
	{
		if (mShown == null)
		{
			Initialize(PictResData.mondaiData.size, PictResData.mondaiData.size);
		}
		mShown[y][x] = newState;
		if (PictResData.isPlayPaintSe && newState != oldState)
		{
			SoundDrv.PlaySe(c_paintSe);
		}
	}
}
