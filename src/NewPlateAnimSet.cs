/*
 * Plays either an in clip or an out clip on one Animation component and reports whether it is
 * still running.
 */
using UnityEngine;

public class NewPlateAnimSet : MonoBehaviour
{
	public Animation animData;
	public AnimationClip inAnimation;
	public AnimationClip outAnimation;
	
	public NewPlateAnimSet()
	{
	
	}
	
	public void play( bool is_in_anim )
	{
		if ( animData != null )
		{
			animData.clip = is_in_anim ? inAnimation : outAnimation;
			if ( animData.clip != null )
			{
				animData.Play();
			}
		}
	}
	
	public bool isPlaying()
	{
		if ( animData != null && animData.clip != null )
		{
			return animData.isPlaying;
		}
		// Reports true when there is no Animation or no clip, so in that case this set never reads
		// as finished.
		return true;
	}

}
