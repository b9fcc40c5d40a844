using UnityEngine;

/// <summary>
/// Root of the Menu_Pict_Check scene (the picross-board list screen): the scene's objects are the engine's blank
/// stand-in, named after the scene as the main menu looks it up, carrying Menu_PictScript.
/// </summary>
public class MenuPictCheckScene : MonoBehaviour
{
	void Awake()
	{
		GameObject body = (GameObject)Instantiate(Resources.Load("Scene/Menu_Pict_Check"));
		body.name = "Menu_Pict_Check";
		body.AddComponent<Menu_PictScript>();
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}
}
