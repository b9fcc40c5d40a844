/*
 * Adds an exchange animation to an item icon. setAnimation stores the item. Unless DispType is 0,
 * it shows an overlay sprite, plays the animation and starts a coroutine. The coroutine waits for
 * the animation to end, writes the final icon, hides the overlay and plays an effect and a sound.
 */
using UnityEngine;
using System.Collections;

public class GysahlExchangeIcon : ItemIcon {
	public UISprite animationIcon;
	public Animation animationData;				//!< combine the effect elements and animate.
	public ParticleSystem exchangeEffect;

	Define.eItemType animType;
	int animId;
	int iconIndex;
	
	public void setAnimation(Define.eItemType type, int id, int index) {
		animType = type;
		animId = id;
		iconIndex = index;
		
		if (DispType == 0) {
			animationIcon.gameObject.SetActive(false);
		} else {
			animationIcon.gameObject.SetActive(true);
			animationIcon.atlas = getIconAtlas(animType);
			animationIcon.spriteName = MenuCommon.GetIconSprName((int) animType, animId);
			animationData.Play();
	
			 // Started by string name, so the coroutine method must keep the name
			 // waitingAnimationEnd.
			 StartCoroutine("waitingAnimationEnd");
		}
	}

	IEnumerator waitingAnimationEnd() {
		// Checks once per frame until the animation stops playing.
		while (animationData.isPlaying) {
		  yield return 0;
		}
		setIcon(animType, animId, 0);
		animationIcon.gameObject.SetActive(false);
		
		// The particle effect plays only for indexes below 24. The sound plays for every index.
		if (iconIndex < 24) {
			exchangeEffect.gameObject.SetActive(true);
			exchangeEffect.Play();
		}
		
		SoundDrv.PlaySe("se2575");
		
		yield break;
	}
}
