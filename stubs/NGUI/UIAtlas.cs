// Part of the NGUI stand-in: a sprite atlas; holds sprite entries by name and a material, no texture data.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
		public Rect inner = new Rect(0f, 0f, 1f, 1f);
		public bool rotated = false;
	}

	Material mMaterial;
	UIAtlas mReplacement;

	public List<Sprite> spriteList = new List<Sprite>();

	// When set, this atlas stands for the replacement.
	public UIAtlas replacement
	{
		get { return mReplacement; }
		set { mReplacement = (value == this) ? null : value; }
	}

	// The atlas texture: its material's main texture.
	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Material spriteMaterial
	{
		get { return mReplacement != null ? mReplacement.spriteMaterial : mMaterial; }
		set
		{
			if (mReplacement != null) mReplacement.spriteMaterial = value;
			else mMaterial = value;
		}
	}

	// Tells the widgets to redraw; nothing is drawn here.
	public void MarkAsDirty() { }

	// The entry with this name, or null (a placeholder atlas has no entries).
	public Sprite GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList)
		{
			if (s != null && s.name == name) return s;
		}
		return null;
	}
}
