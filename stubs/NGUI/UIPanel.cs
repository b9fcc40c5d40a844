// Part of the NGUI stand-in: a widget panel; keeps its clipping and alpha, draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	Vector4 mClipRange = Vector4.zero;
	Vector2 mClipSoftness = new Vector2(40f, 40f);
	float mAlpha = 1f;

	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }

	// Centre x, y and size z (width), w (height) of the clip area in the panel's local space.
	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public void Refresh() { }
}
