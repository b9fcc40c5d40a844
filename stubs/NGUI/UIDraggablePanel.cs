// Part of the NGUI stand-in: a scrollable clipped panel; moves its contents and clip range and keeps its scroll bars in step.
using UnityEngine;

/// <summary>
/// Nothing here runs each frame. NGUI's panel uses LateUpdate to coast on momentum, spring back
/// inside its bounds, apply the scroll wheel and hide its bars. Here currentMomentum, the wheel
/// total, dragEffect, momentumAmount, restrictWithinPanel and showScrollBars are kept but never
/// acted on.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}

	public enum ShowCondition
	{
		Always,
		OnlyIfNeeded,
		WhenDragging,
	}

	public delegate void OnDragFinished();

	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public Vector3 scale = Vector3.one;
	public float scrollWheelFactor = 0f;
	public float momentumAmount = 35f;
	public Vector2 relativePositionOnReset = Vector2.zero;
	public bool repositionClipping = false;
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public OnDragFinished onDragFinished;

	bool mPressed = false;
	bool mIgnoreCallbacks = false;
	float mScroll = 0f;
	Vector3 mMomentum = Vector3.zero;
	UIScrollBar mHookedH, mHookedV;

	UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p == null) p = gameObject.AddComponent<UIPanel>();
			return p;
		}
	}

	// True while a touch holds the panel.
	public bool Pressed { get { return mPressed; } }

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	public bool shouldMoveHorizontally
	{
		get
		{
			Vector2 min, max;
			GetBounds(out min, out max);
			float size = max.x - min.x;
			UIPanel p = panel;
			if (p.clipping == UIDrawCall.Clipping.SoftClip) size += p.clipSoftness.x * 2f;
			return size > p.clipRange.z;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			Vector2 min, max;
			GetBounds(out min, out max);
			float size = max.y - min.y;
			UIPanel p = panel;
			if (p.clipping == UIDrawCall.Clipping.SoftClip) size += p.clipSoftness.y * 2f;
			return size > p.clipRange.w;
		}
	}

	bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			return (scale.x != 0f && shouldMoveHorizontally) || (scale.y != 0f && shouldMoveVertically);
		}
	}

	// Bounds of the active widgets under this panel, in the panel's local space.
	void GetBounds(out Vector2 min, out Vector2 max)
	{
		min = Vector2.zero;
		max = Vector2.zero;
		bool any = false;
		Transform t = transform;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			Vector2 size = w.relativeSize;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * size.x, x1 = x0 + size.x;
			float y1 = po.y * size.y, y0 = y1 - size.y;
			Transform wt = w.transform;
			foreach (Vector3 c in new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x1, y1, 0f) })
			{
				Vector3 p = t.InverseTransformPoint(wt.TransformPoint(c));
				if (!any)
				{
					min = p;
					max = p;
					any = true;
				}
				else
				{
					min = Vector2.Min(min, p);
					max = Vector2.Max(max, p);
				}
			}
		}
	}

	void HookBars()
	{
		if (horizontalScrollBar != mHookedH)
		{
			if (mHookedH != null) mHookedH.onChange -= OnHorizontalBar;
			mHookedH = horizontalScrollBar;
			if (mHookedH != null) mHookedH.onChange += OnHorizontalBar;
		}
		if (verticalScrollBar != mHookedV)
		{
			if (mHookedV != null) mHookedV.onChange -= OnVerticalBar;
			mHookedV = verticalScrollBar;
			if (mHookedV != null) mHookedV.onChange += OnVerticalBar;
		}
	}

	void OnHorizontalBar(UIScrollBar sb)
	{
		if (mIgnoreCallbacks) return;
		float x = horizontalScrollBar != null ? horizontalScrollBar.scrollValue : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.scrollValue : 0f;
		SetDragAmount(x, y, false);
	}

	void OnVerticalBar(UIScrollBar sb)
	{
		OnHorizontalBar(sb);
	}

	void Start()
	{
		HookBars();
		UpdateScrollbars(true);
	}

	public void UpdateScrollbars(bool recalculateBounds)
	{
		HookBars();
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		UIPanel p = panel;
		Vector2 bmin, bmax;
		GetBounds(out bmin, out bmax);
		Vector2 smin = bmin, smax = bmax;
		if (p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			smin -= p.clipSoftness;
			smax += p.clipSoftness;
		}
		Vector4 clip = p.clipRange;
		if (horizontalScrollBar != null && smax.x > smin.x)
		{
			float extents = clip.z * 0.5f;
			float width = smax.x - smin.x;
			float min = Mathf.Clamp01((clip.x - extents - bmin.x) / width);
			float max = Mathf.Clamp01((bmax.x - extents - clip.x) / width);
			float sum = min + max;
			mIgnoreCallbacks = true;
			horizontalScrollBar.barSize = 1f - sum;
			horizontalScrollBar.scrollValue = sum > 0.001f ? min / sum : 0f;
			mIgnoreCallbacks = false;
		}
		if (verticalScrollBar != null && smax.y > smin.y)
		{
			float extents = clip.w * 0.5f;
			float height = smax.y - smin.y;
			float min = Mathf.Clamp01((clip.y - extents - smin.y) / height);
			float max = Mathf.Clamp01((smax.y - extents - clip.y) / height);
			float sum = min + max;
			mIgnoreCallbacks = true;
			verticalScrollBar.barSize = 1f - sum;
			verticalScrollBar.scrollValue = sum > 0.001f ? 1f - min / sum : 0f;
			mIgnoreCallbacks = false;
		}
	}

	// Scrolls to a relative position: 0 shows the left / top end of the contents, 1 the right / bottom end.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector2 bmin, bmax;
		GetBounds(out bmin, out bmax);
		if (bmin.x == bmax.x || bmin.y == bmax.y) return;
		UIPanel p = panel;
		Vector4 cr = p.clipRange;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		float left = bmin.x + hx;
		float right = bmax.x - hx;
		float bottom = bmin.y + hy;
		float top = bmax.y - hy;
		if (p.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= p.clipSoftness.x;
			right += p.clipSoftness.x;
			bottom -= p.clipSoftness.y;
			top += p.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (scale.x != 0f) pos.x += cr.x - ox;
			if (scale.y != 0f) pos.y += cr.y - oy;
			transform.localPosition = pos;
		}
		cr.x = ox;
		cr.y = oy;
		p.clipRange = cr;
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition()
	{
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
		SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
	}

	// Moves the contents by this much and the clip range the other way, so the view scrolls.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		Vector4 cr = p.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		p.clipRange = cr;
		UpdateScrollbars(false);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		MoveRelative(transform.InverseTransformPoint(absolute) - transform.InverseTransformPoint(Vector3.zero));
	}

	public void Press(bool pressed)
	{
		if (!enabled) return;
		if (pressed && !shouldMove) return;
		mPressed = pressed;
		mMomentum = Vector3.zero;
		if (!pressed && onDragFinished != null) onDragFinished();
	}

	public void Drag(Vector2 delta)
	{
		if (!enabled || !mPressed) return;
		// The touch delta, scaled by scale, is added straight to the local position. NGUI's panel
		// instead projects the touch through the camera onto a drag plane and builds momentum from
		// it.
		MoveRelative(Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale));
	}

	public void Scroll(float delta)
	{
		// The wheel amount only accumulates here and never moves the contents.
		if (enabled && scrollWheelFactor != 0f) mScroll += delta * scrollWheelFactor;
	}
}
