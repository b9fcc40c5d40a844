using UnityEngine;

/// <summary>
/// On a plate of the picross-board list. A managed target (a cleared plate whose reward can be
/// taken) takes the tap itself and collects that plate's reward; other taps go to the item's
/// button message.
/// </summary>
public class PictItemTap : MonoBehaviour
{
	public PlateData Plate;
	public bool IsManagedTarget;

	void OnClick()
	{
		if (!IsManagedTarget || Plate == null) { return; }
		SoundDrv.PlaySe("se1001");
		GameObject apiObject = new GameObject("pictlogica_collectall_apiobj");
		apiObject.AddComponent<Pictlogica_collectall>().startGet(Plate);
	}
}
