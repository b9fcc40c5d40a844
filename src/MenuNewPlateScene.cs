using UnityEngine;

/// <summary>
/// Root of the Menu_NewPlate scene (the plate draw screen): the scene's objects are the engine's blank
/// stand-in, named after the scene as the main menu looks it up, carrying Menu_NewPlate.
/// </summary>
public class MenuNewPlateScene : MonoBehaviour
{
	void Awake()
	{
		GameObject body = (GameObject)Instantiate(Resources.Load("Scene/Menu_NewPlate"));
		body.name = "Menu_NewPlate";
		body.AddComponent<Menu_NewPlate>();
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}
}
