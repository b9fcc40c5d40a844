// Part of the NGUI stand-in: the base of every drawn widget; keeps colour, pivot and depth, draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Size in local units before the transform's scale (NGUI 2 sizes widgets by localScale).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	// Offset of the pivot from the top-left corner, as a fraction of the size (y grows downward).
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, (p / 3) * 0.5f);
		}
	}

	public virtual void MarkAsChanged() { }

	public virtual void MakePixelPerfect() { }
}
