/*
 * Cycles through a list of NGUI sprites, fading each one in, holding it, then fading it out before
 * moving to the next. startAnimation starts a TweenAlpha fade-in, and its finish message calls
 * finishFadein. That lets Update count frames up to dispTime and then start the fade-out. The
 * fade-out's finish calls finishFadeout, which advances and wraps the index and restarts.
 */
using UnityEngine;
using System.Collections.Generic;

public class FavoriteFadeAnim : MonoBehaviour {
	private List<UISprite> spriteList = new List<UISprite>();
	
	/// <summary>
	/// Counted in Update calls (frames), while fadeTime is divided by 60 to give seconds, so 30
	/// means a 0.5 s tween.
	/// </summary>
	public int dispTime = 60;
	public int fadeTime = 30;
	
	private int dispIndex = 0;
	private int dispCount = 0;
	private bool isCountEnable;
	
	public List<UISprite> SpriteList
	{
		get { return spriteList; }
		set { spriteList = value; }
	}
	
	public void startAnimation()
	{
		if (spriteList.Count>1) {
			foreach (UISprite sprite in spriteList) {
				sprite.gameObject.SetActive(false);
			}
			
			spriteList[dispIndex].alpha = 0f;
			spriteList[dispIndex].gameObject.SetActive(true);
			TweenAlpha tweenAlpha = TweenAlpha.Begin (spriteList[dispIndex].gameObject, fadeTime / 60f, 1f);
			tweenAlpha.eventReceiver = gameObject;
			tweenAlpha.callWhenFinished="finishFadein";
			isCountEnable = false;
		}else if( spriteList.Count>0 ){
			// A single sprite is just shown at full alpha with no cycling, and an empty list does
			// nothing.
			spriteList[0].alpha = 1f;
		}
	}
	
	void finishFadein()
	{
		isCountEnable = true;
		dispCount = 0;
	}
	
	void finishFadeout()
	{
		dispIndex++;
		if (spriteList.Count<= dispIndex) {
			dispIndex = 0;
		}
		startAnimation();
	}
	
	void Update()
	{
		if (isCountEnable) {
			dispCount ++;
			if (dispCount >= dispTime) {
				isCountEnable = false;
				TweenAlpha tweenAlpha = TweenAlpha.Begin (spriteList[ dispIndex ].gameObject, 
				fadeTime / 60f, 
				0f);
				tweenAlpha.eventReceiver = gameObject;
				tweenAlpha.callWhenFinished="finishFadeout";
			}
		}
	}
}
