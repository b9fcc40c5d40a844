// Part of the NGUI stand-in: a sprite widget; keeps its atlas, sprite name and fill, draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	protected UIAtlas mAtlas;
	protected string mSpriteName = "";
	protected Type mType = Type.Simple;
	protected FillDirection mFillDirection = FillDirection.Radial360;
	protected float mFillAmount = 1.0f;
	protected bool mInvert = false;

	// A placeholder's atlas, read while unset, is a blank one (as its other editor-wired parts).
	public UIAtlas atlas
	{
		get
		{
			if (mAtlas == null && gameObject.isPlaceholder)
			{
				GameObject blank = new GameObject(name + "Atlas", true);
				blank.isPlaceholder = true;
				mAtlas = blank.AddComponent<UIAtlas>();
			}
			return mAtlas;
		}
		set { mAtlas = value; }
	}

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }

	// True when the atlas holds the named sprite.
	public bool isValid { get { return GetAtlasSprite() != null; } }

	public virtual Type type { get { return mType; } set { mType = value; } }

	public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	public bool invert { get { return mInvert; } set { mInvert = value; } }

	// The atlas entry of the current sprite name, or null when the atlas has none by that name.
	public UIAtlas.Sprite GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(mSpriteName) : null;
	}
}
