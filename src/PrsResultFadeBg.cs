using UnityEngine;

/// <summary>
/// The back of the picross result: brings up the result window.
/// </summary>
public class PrsResultFadeBg : MonoBehaviour
{
	public GameObject gobjResultWindow;

	void Awake()
	{
		if (gobjResultWindow == null)
		{
			gobjResultWindow = new GameObject("ResultWindow");
			gobjResultWindow.transform.parent = transform;
			gobjResultWindow.SetActive(false);
		}
	}

	public void Set()
	{
		gameObject.SetActive(true);
		gobjResultWindow.SetActive(true);
		PrsResultWindow window = gobjResultWindow.GetComponent<PrsResultWindow>();
		if (window == null) { window = gobjResultWindow.AddComponent<PrsResultWindow>(); }
		window.Initialize();
	}
}
