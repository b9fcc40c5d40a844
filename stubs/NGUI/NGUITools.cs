// Part of the NGUI stand-in: helper functions on game objects.
using UnityEngine;

public static class NGUITools
{
	// Puts the object and all its children on this layer.
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] comps = t.gameObject.GetComponents<T>();
			if (comps.Length > 0) return comps[0];
		}
		return null;
	}
}
