// Part of the NGUI stand-in: a button; isEnabled switches the collider that takes its touches.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public Color disabledColor = Color.grey;

	public bool isEnabled
	{
		get
		{
			Collider col = GetComponent<Collider>();
			return col != null && col.enabled;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
		}
	}
}
