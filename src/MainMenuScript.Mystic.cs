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

			GameObject panelObject = AddElementDaisyChain.DraggablePanelObject;
			UIPanel panel = panelObject.GetComponent<UIPanel>();
			Vector3 localPos = panelObject.transform.localPosition;
			Vector4 clipPos = panel.clipRange;
			panelObject.transform.localPosition = new Vector3(-mysticElementAnimatonMagnitude, localPos.y, localPos.z);
			panel.clipRange = new Vector4(mysticElementAnimatonMagnitude, clipPos.y, clipPos.z, clipPos.w);

			Menu_Mystic.MysticOption = AddElementDaisyChain.findNearCenterCategory().GetComponent<AddElementDaisyChain>().ElementType;
		}
	}
}
