using UnityEngine;

/// <summary>
/// Drop target of the bag screen that takes an ability off a party slot (ItemBoxTop hits its
/// collider while an equipped ability is dragged).
/// </summary>
public class RemoveEquipBox : MonoBehaviour
{
	public BoxCollider removeCollider;
}
