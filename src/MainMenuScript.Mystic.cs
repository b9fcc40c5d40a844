using UnityEngine;

/// <summary>
/// The mystic element ring's tween state, as the ring's buttons (AddElementDaisyChain) reach it.
/// </summary>
public partial class MainMenuScript : MonoBehaviour
{
	public GameObject MysticElementAnimationObject
	{
		get { return mysticElementAnimationObject; }
		set { mysticElementAnimationObject = value; }
	}

	public float MysticElementAnimatonMagnitude
	{
		get { return mysticElementAnimatonMagnitude; }
		set { mysticElementAnimatonMagnitude = value; }
	}
}
