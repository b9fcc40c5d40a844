using UnityEngine;

/// <summary>
/// Holder of the screen fade shared by every scene. fadeObject is made on first use from the
/// "FadeObject_Color" prefab when Resources has it, else built in code; either way it is named
/// "FadeObject_Color(Clone)" (scenes find it by that name) and kept across scenes.
/// </summary>
public static class Fade
{
	static FadeObject_Color mFadeObject;

	public static FadeObject_Color fadeObject
	{
		get
		{
			if (mFadeObject == null)
			{
				GameObject obj = null;
				GameObject prefab = Resources.Load("Prefab/FadeObject_Color") as GameObject;
				if (prefab != null)
				{
					obj = Object.Instantiate(prefab);
				}
				if (obj == null)
				{
					obj = new GameObject();
				}
				obj.name = "FadeObject_Color(Clone)";
				Object.DontDestroyOnLoad(obj);
				mFadeObject = obj.GetComponent<FadeObject_Color>();
				if (mFadeObject == null)
				{
					mFadeObject = obj.AddComponent<FadeObject_Color>();
				}
			}
			return mFadeObject;
		}
	}
}
