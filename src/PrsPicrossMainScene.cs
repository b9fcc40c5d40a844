using UnityEngine;

/// <summary>
/// Root of the Prs_PicrossMain scene (the picross-board screen): builds the scene's main object,
/// PicrossMain with its debug controller, the "PicrossData" board object and the moogle of the
/// hint roulette.
/// </summary>
public class PrsPicrossMainScene : MonoBehaviour
{
	void Awake()
	{
		// The main menu attaches the overlay by the scene's name.
		gameObject.name = "Prs_PicrossMain";
		GameObject main = new GameObject("PicrossMain");
		main.transform.parent = transform;
		main.SetActive(false);

		GameObject data = new GameObject("PicrossData");
		data.transform.parent = main.transform;
		data.AddComponent<PrsQuestionController>();
		data.AddComponent<PrsPaintController>();

		GameObject hint = new GameObject("MoogleHint");
		hint.transform.parent = main.transform;
		PictMoogleHint moogle = hint.AddComponent<PictMoogleHint>();
		moogle.gobjMoogle = MakeChild(hint, "Moogle");
		moogle.gobjTouchToStart = MakeChild(hint, "TouchToStart");

		main.AddComponent<PrsDebugController>().gobjPaintController = data;
		PicrossMain picross = main.AddComponent<PicrossMain>();
		picross.gobjQuestionController = data;
		picross.gobjMoogleHint = hint;
		main.SetActive(true);
	}

	static GameObject MakeChild(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
