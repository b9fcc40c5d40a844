/*
 * Controls the item box button's bag icon: it switches between normal and full bag art, and plays
 * a get animation with particles and sound. Initialize must run first, because it caches the bag's
 * local position and scale that the other methods restore. If a full/not-full change arrives while
 * the get animation is playing, a coroutine delays the art swap until the animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemBoxButton : MonoBehaviour
{
	public ItemTemplateEnabledManager enabledManager = null;
	public BoxCollider buttonCollider = null;

	public GameObject bagSet = null;
	public GameObject fullBagSet = null;
	public Animation bagGetAnim = null;
	public ParticleSystem getEffect = null;
	public Animation frameAnim = null;

	private bool bagFullCheck = false;
	private Vector3 bagInitPos;
	private Vector3 bagInitScale;

	public void Initialize()
	{
		bagInitPos = bagGetAnim.transform.localPosition;
		bagInitScale = bagGetAnim.transform.localScale;
	}

	/// <summary>
	/// Also re-shows the bag art that matches the last state given to updateBagIcon.
	/// </summary>
	public void setEnabled(bool enabled)
	{
		buttonCollider.enabled = enabled;
		bagGetAnim.transform.localPosition = bagInitPos;
		bagGetAnim.transform.localScale = bagInitScale;

		bagSet.SetActive(!bagFullCheck);
		fullBagSet.SetActive(bagFullCheck);
	}

	public void updateBagIcon(bool is_full)
	{
		bagFullCheck = is_full;

		if(bagGetAnim.isPlaying == false)
		{
			bagSet.SetActive(!bagFullCheck);
			fullBagSet.SetActive(bagFullCheck);

			bagGetAnim.transform.localPosition = bagInitPos;
			bagGetAnim.transform.localScale = bagInitScale;
		}
		else
		{
			// Started by name, so each call during playback starts its own waiting coroutine. Each
			// one applies the latest bagFullCheck when the animation stops.
			StartCoroutine("waitingGetAnimationEndUpdateBag");
		}
	}

	private IEnumerator waitingGetAnimationEndUpdateBag()
	{
		while(bagGetAnim.isPlaying == true)
		{
			yield return 0;
		}

		bagSet.SetActive(!bagFullCheck);
		fullBagSet.SetActive(bagFullCheck);

		yield break;
	}

	public void playGetAnimation()
	{
		bagGetAnim.Play();
		getEffect.Play();

		bagGetAnim.transform.localPosition = bagInitPos;
		bagGetAnim.transform.localScale = bagInitScale;

		SoundDrv.PlaySe("se2618");
	}
}
