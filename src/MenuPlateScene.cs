using UnityEngine;

/// <summary>
/// Root of the Menu_Plate scene (the plate top screen): the scene's objects are the engine's blank
/// stand-in, named after the scene as the main menu looks it up, carrying Menu_PlateScript.
/// </summary>
public class MenuPlateScene : MonoBehaviour
{
	void Awake()
	{
		GameObject body = (GameObject)Instantiate(Resources.Load("Scene/Menu_Plate"));
		body.name = "Menu_Plate";
		body.AddComponent<Menu_PlateScript>();
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}
}
