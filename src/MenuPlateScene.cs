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
		// The entries' buttons (wired in the scene): the draws and the board list.
		wireEntry(body, "Plate Deposit", MenuCommon.MenuScreenList.PlateDeposit);
		wireEntry(body, "Plate Pictlogica", MenuCommon.MenuScreenList.Pictologica);
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}

	static void wireEntry(GameObject body, string name, MenuCommon.MenuScreenList id)
	{
		GameObject entry = body.transform.Find("Anchor/Plate Menu/" + name).gameObject;
		MenuItemUtility item = entry.GetComponent<MenuItemUtility>();
		item.type = MenuCommon.MenuType.Plate;
		item.id = (int)id;
		entry.GetComponent<UIButtonMessage>().functionName = "selectMenuItem";
	}
}
