using UnityEngine;
using MapFormat;

/// <summary>
/// Animated map chip: shows the sprite of its animation at the frame its shared controller
/// (one per tag, advanced by ChocoboMap.AnimUpdate) points to.
/// </summary>
public class ChocoboChipAnim : MonoBehaviour
{
	public ChipAnim chipAnim;
	public ChipAnimControll chipAnimCtrl;

	private UISprite sprite;
	private int dispIndex = -1;

	public void Set(UIAtlas atlas)
	{
		sprite = GetComponent<UISprite>();
		if (sprite == null)
		{
			sprite = gameObject.AddComponent<UISprite>();
		}
		sprite.atlas = atlas;
		dispIndex = -1;
		UpdateSprite();
	}

	void Update()
	{
		UpdateSprite();
	}

	private void UpdateSprite()
	{
		if (sprite == null || chipAnim == null || chipAnim.sprList == null || chipAnim.sprList.Count == 0)
		{
			return;
		}
		int index = chipAnimCtrl != null ? chipAnimCtrl.animIndex : 0;
		if (index < 0 || index >= chipAnim.sprList.Count)
		{
			index = 0;
		}
		if (index != dispIndex)
		{
			dispIndex = index;
			sprite.spriteName = chipAnim.sprList[index].name;
		}
	}
}
