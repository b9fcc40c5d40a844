// Part of the NGUI stand-in: the UI event camera; keeps its settings and the last touch position.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Screen position of the last touch or click.
	public static Vector2 lastTouchPosition = Vector2.zero;

	public bool stickyPress = true;
}
