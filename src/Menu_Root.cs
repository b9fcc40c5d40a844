using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel holder of a body screen: loads the screen's panels by name from Resources/Prefab under
/// itself, keeps them, and shows one at a time.
/// </summary>
public class Menu_Root : MonoBehaviour
{
	Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Shows the panel name (loaded on first use) and hides the others.
	/// </summary>
	public void loadPrefab(string name)
	{
		setActive(null, false);
		GameObject go;
		if (!mPrefabs.TryGetValue(name, out go) || go == null)
		{
			go = Instantiate(Resources.Load("Prefab/" + name)) as GameObject;
			go.name = name;
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			// Prefabs are blank here: the panel gets its script by name ("Exa_Top" -> Menu_ExaTop).
			System.Type panel = System.Type.GetType(name == "Endless_Entrance" ? "Menu_EndlessTop" : "Menu_" + name.Replace("_", ""));
			if (panel != null && go.GetComponent(panel) == null) go.AddComponent(panel);
			mPrefabs[name] = go;
		}
		go.SetActive(true);
		go.SendMessage("OnStart", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The loaded panel name, or null.
	/// </summary>
	public GameObject getPrefab(string name)
	{
		GameObject go;
		return mPrefabs.TryGetValue(name, out go) ? go : null;
	}

	/// <summary>
	/// Shows or hides obj, or every loaded panel when obj is null.
	/// </summary>
	public void setActive(GameObject obj, bool active)
	{
		if (obj != null)
		{
			obj.SetActive(active);
			return;
		}
		foreach (GameObject go in mPrefabs.Values)
		{
			if (go != null)
			{
				go.SetActive(active);
			}
		}
	}
}
