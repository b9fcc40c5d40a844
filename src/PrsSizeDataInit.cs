using UnityEngine;

/// <summary>
/// Sits on each board-size object (5, 10, 15); sets the cell pitch and the top-left cell's place
/// for the board shown.
/// </summary>
public class PrsSizeDataInit : MonoBehaviour
{
	// Size 15 uses the smaller panels; the other sizes use the 10x10 layout.
	const float c_panelSize10 = 42.0f;
	const float c_panelSize15 = 28.0f;
	static readonly Vector3 c_baseTrans10 = new Vector3(-100.0f, 202.0f, 0.0f);
	static readonly Vector3 c_baseTrans15 = new Vector3(-107.0f, 210.0f, 0.0f);

	static float sPanelSize = c_panelSize10;
	static Vector3 sBaseTrans = c_baseTrans10;

	public void Initialize()
	{
		bool isSmall = PictResData.mondaiData.size == 15;
		sPanelSize = isSmall ? c_panelSize15 : c_panelSize10;
		sBaseTrans = isSmall ? c_baseTrans15 : c_baseTrans10;
	}

	/// <summary>
	/// Place of cell (x, y); rows go down the screen.
	/// </summary>
	public static Vector3 GetCellPosition(int x, int y)
	{
		return new Vector3(sBaseTrans.x + sPanelSize * x, sBaseTrans.y - sPanelSize * y, sBaseTrans.z);
	}
}
