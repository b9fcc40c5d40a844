// Part of the NGUI stand-in: the draw-call holder; only its clipping kinds are used.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		HardClip,
		AlphaClip,
		SoftClip,
	}
}
