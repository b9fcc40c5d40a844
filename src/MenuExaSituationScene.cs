using UnityEngine;

/// <summary>
/// Root of the exa situation scene (the status page): its object carries the server access the
/// page asks for on its own object, then the page. No menu of the game opens this scene; the host
/// starts it by this class's name.
/// </summary>
public class MenuExaSituationScene : MonoBehaviour
{
	void Awake()
	{
		GameObject page = new GameObject("Menu_ExaSituation");
		page.AddComponent<API_Access>();
		page.AddComponent<Menu_ExaSituation>();
		DestroyImmediate(gameObject);
	}
}
