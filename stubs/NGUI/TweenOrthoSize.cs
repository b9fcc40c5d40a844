// Part of the NGUI stand-in: tweens a camera's orthographic size.
using UnityEngine;

public class TweenOrthoSize : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float orthoSize
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			return cam != null ? cam.orthographicSize : 1f;
		}
		set
		{
			Camera cam = GetComponent<Camera>();
			if (cam != null) cam.orthographicSize = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		orthoSize = from * (1f - factor) + to * factor;
	}

	public static TweenOrthoSize Begin(GameObject go, float duration, float to)
	{
		TweenOrthoSize comp = UITweener.Begin<TweenOrthoSize>(go, duration);
		comp.from = comp.orthoSize;
		comp.to = to;
		if (duration <= 0f)
		{
			// At its end at once; left on, its next Update ends it and calls the finish handlers.
			comp.Sample(1f, true);
			comp.tweenFactor = 1f;
		}
		return comp;
	}
}
