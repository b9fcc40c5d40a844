// Part of the NGUI stand-in: a sprite atlas; holds sprite entries by name and a material, no texture data.
// A blank atlas (a placeholder's: the art is not here) holds whatever sprite is asked of it by name,
// and its material, read while unset, is a blank one.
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
		get
		{
			if (mReplacement != null) return mReplacement.spriteMaterial;
			if (mMaterial == null && gameObject.isPlaceholder) mMaterial = new Material((Shader)null);
			return mMaterial;
		}
		set
		{
			if (mReplacement != null) mReplacement.spriteMaterial = value;
			else mMaterial = value;
		}
	}

	// Tells the widgets to redraw; nothing is drawn here.
	public void MarkAsDirty() { }

	// The entry with this name, or null; a blank atlas makes one.
	public Sprite GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in spriteList)
		{
			if (s != null && s.name == name) return s;
		}
		if (!gameObject.isPlaceholder) return null;
		Sprite blank = new Sprite { name = name };
		spriteList.Add(blank);
		return blank;
	}
}
