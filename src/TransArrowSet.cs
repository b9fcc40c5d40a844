using UnityEngine;

/// <summary>
/// Arrow between the two memoria of the parameter transfer for one group of values; it moves
/// while the transfer is previewed and stands still while comparing.
/// </summary>
public class TransArrowSet : MonoBehaviour
{
	public Animation arrowAnimation;

	public void playAnimation()
	{
		arrowAnimation.Play();
	}

	public void stopAnimation()
	{
		arrowAnimation.Stop();
	}
}
