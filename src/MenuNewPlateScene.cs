using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the Menu_NewPlate scene (the plate draw screen): the scene's objects are the engine's blank
/// stand-in, named after the scene as the main menu looks it up, carrying Menu_NewPlate. The parts
/// that point back at the screen (its scroll, draw button and page dot templates) are made here, so
/// their blank stand-ins don't make a second screen; the fixed animations are none.
/// </summary>
public class MenuNewPlateScene : MonoBehaviour
{
	void Awake()
	{
		GameObject body = (GameObject)Instantiate(Resources.Load("Scene/Menu_NewPlate"));
		body.name = "Menu_NewPlate";
		body.SetActive(false);
		Menu_NewPlate menu = body.AddComponent<Menu_NewPlate>();
		menu.plateDrag = Part<NewPlateDraggableSetting>(body, "plateDrag");
		menu.plateDrag.plateMenu = menu;
		menu.buttonTemplate = Part<NewPlateButtonTemplate>(body, "buttonTemplate");
		menu.buttonTemplate.plateMenu = menu;
		menu.pointTemplate = Part<NewPlatePagePointTemplate>(body, "pointTemplate");
		menu.pointTemplate.plateMenu = menu;
		menu.fixAnimList = new List<NewPlateAnimSet>();
		body.SetActive(true);
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}

	static T Part<T>(GameObject body, string name) where T : Component
	{
		return body.transform.Find(name).gameObject.AddComponent<T>();
	}
}
