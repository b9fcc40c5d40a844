/*
 * Writes the given floor number into the label, prefixed with Floor.
 */
using UnityEngine;

public class ChocoboFloorNum : MonoBehaviour
{
	public UILabel floorLabel;
	
	public void setFloorNum(int floor_num)
	{
		floorLabel.text = string.Format("Floor {0}", floor_num);
	}
}
