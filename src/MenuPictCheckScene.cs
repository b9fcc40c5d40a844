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
		// The plate template's button (set in the scene): a tap opens that plate's window; the list sets the id.
		GameObject template = body.transform.Find("Anchor/PictItems/PictItemTemplate").gameObject;
		template.GetComponent<MenuItemUtility>().type = MenuCommon.MenuType.Pictlogica;
		template.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}
}
