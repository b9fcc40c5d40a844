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

	/// <summary>
	/// Runs when the element ring's snap tween ends: settles the ring on the target x, takes the
	/// centred element as the choice (a tap sets none before), and unlocks the ring.
	/// </summary>
	void finishMysticElementAnim()
	{
		if (mysticElementAnimationObject != null)
		{
			Destroy(mysticElementAnimationObject);
			mysticElementAnimationObject = null;
			mysticElementPressed = false;
			settleRing(AddElementDaisyChain.DraggablePanelObject, mysticElementAnimatonMagnitude);
			Menu_Mystic.MysticOption = AddElementDaisyChain.findNearCenterCategory().GetComponent<AddElementDaisyChain>().ElementType;
		}
	}
}
