/*
 * Shows queued item reward popups one at a time. Items are pushed with addDispItem, and display
 * pops the newest one, fills in its icon, name and rarity frame, then scales the window up from
 * zero. selectOK scales it back down; when that finishes, the window is hidden and the next item
 * is shown, or the owning ChocoboUI is told that the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChocoboDefaultItem : MonoBehaviour
{
	public float scaleAnimationTime;
	public UIAtlas defaultIconAtlas;
	public GameObject window;
	public UISprite icon;
	public UILabel itemName;
	public UISprite rare;
	public ChocoboUI chocoboUI;
	/// <summary>
	/// Last in, first out: the most recently added item is shown first.
	/// </summary>
	private Stack<MenuCommon.ItemData> dispStack = new Stack<MenuCommon.ItemData>(); 
	
	/// <summary>
	/// Every entry is recorded with an amount of one.
	/// </summary>
	public void addDispItem(Define.eItemType type, int id)
	{
		dispStack.Push(new MenuCommon.ItemData()
		{
			Type = type,
			Id = id,
			Amount = 1,
		});
	}

	public void display()
	{
		// With nothing queued, nothing happens and no finish callback reaches chocoboUI.
		if (dispStack.Count > 0)
		{
			SoundDrv.PlaySe("se1004");
			Initialize();
			window.SetActive(true);
			// Scale starts at zero so the tween grows the window in; finishInAnimation then sets
			// it to exactly one.
			transform.localScale = Vector3.zero;
			TweenScale tw = TweenScale.Begin(gameObject, scaleAnimationTime, Vector2.one);
			tw.eventReceiver = gameObject;
			tw.callWhenFinished = "finishInAnimation";
		}
	}
	
	private void Initialize()
	{
		MenuCommon.ItemData data = dispStack.Pop();
		icon.atlas = getIconAtlas(data.Type);
		icon.spriteName = MenuCommon.GetIconSprName((int)data.Type, data.Id);
		itemName.text = MenuCommon.GetItemName((int)data.Type, data.Id);
		rare.spriteName = MenuCommon.GetRarityFrameSprName((int)data.Type, data.Id);
	}
	
	private void finishInAnimation()
	{
		transform.localScale = Vector2.one;
	}
	
	public void selectOK()
	{
		SoundDrv.PlaySe("se1001");
		TweenScale tw = TweenScale.Begin(gameObject, scaleAnimationTime, Vector2.zero);
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "finishOutAnimation";
	}
	
	private void finishOutAnimation()
	{
		window.SetActive(false);
		if (dispStack.Count > 0)
		{
			display();
		}
		else
		{
			chocoboUI.finishDispDefaultItem();
		}
	}
	
	private UIAtlas getIconAtlas(Define.eItemType type)
	{
		// Plates use the character atlas, the listed item kinds use the item atlas, and any other
		// type keeps the default atlas.
		UIAtlas atlas = defaultIconAtlas;
		switch (type)
		{
			case Define.eItemType.plate:
		        atlas = AssetLoader.GetCharaAtlas();
		        break;
        
			case Define.eItemType.weapon:
			case Define.eItemType.ability:
			case Define.eItemType.element:
			case Define.eItemType.gil:
			case Define.eItemType.gem:
			case Define.eItemType.material:
			case Define.eItemType.unitExtension:
			case Define.eItemType.itemExtension:
			case Define.eItemType.eP:
			case Define.eItemType.mogNut:
			case Define.eItemType.stock:
			case Define.eItemType.ChocoboItem:
			case Define.eItemType.ChocoboBuff:
		        atlas = AssetLoader.GetItemAtlas();
		        break;
		}
		return atlas;
	}
}
