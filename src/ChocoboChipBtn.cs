using UnityEngine;

/// <summary>
/// Touch target of one map chip: a press marks the chip as the map's next target (ChocoboMap.MovePress
/// then searches the route), dragging over chips moves the target, release ends the press.
/// </summary>
public class ChocoboChipBtn : MonoBehaviour
{
	private int chipX;
	private int chipY;

	public int ChipX
	{
		get { return chipX; }
	}

	public int ChipY
	{
		get { return chipY; }
	}

	public void SetChipID(int x, int y)
	{
		chipX = x;
		chipY = y;
	}

	void OnPress(bool isPressed)
	{
		ChocoboMap map = ChocoboMap.GetInstance();
		if (isPressed)
		{
			map.NextChipX = chipX;
			map.NextChipY = chipY;
			map.ChipPressCnt = 0;
			map.IsMapPress = true;
		}
		else
		{
			map.IsMapPress = false;
		}
	}

	void OnDragOver(GameObject dragged)
	{
		ChocoboMap map = ChocoboMap.GetInstance();
		if (map.IsMapPress)
		{
			map.NextChipX = chipX;
			map.NextChipY = chipY;
		}
	}
}
