// Part of the NGUI stand-in: anchors an object to a screen side; keeps its side and offset.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera = null;
	public Side side = Side.Center;
	public bool halfPixelOffset = true;

	// Offset as a fraction of the screen size.
	public Vector2 relativeOffset = Vector2.zero;
}
