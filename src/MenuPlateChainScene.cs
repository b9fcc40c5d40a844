using UnityEngine;

/// <summary>
/// Root of the Enshutu_PlateChain scene (the ten-draw result): the scene's objects are the
/// engine's blank stand-in, named after the scene as the main menu looks it up, carrying
/// MenuPlateChainMain. The parts it reads without a set-up of their own are made here: the ten
/// plates, the result controller with its plate items and character window, and the white fade
/// at its start (nothing animates it here).
/// </summary>
public class MenuPlateChainScene : MonoBehaviour
{
	// Plates a ten draw shows (see MenuPlateChainMain.Awake).
	const int c_plateNum = 10;

	void Awake()
	{
		GameObject body = (GameObject)Instantiate(Resources.Load("Scene/Enshutu_PlateChain"));
		body.name = "Enshutu_PlateChain";
		body.SetActive(false);
		MenuPlateChainMain main = body.AddComponent<MenuPlateChainMain>();

		GameObject controllerObj = new GameObject("MenuPlateController");
		controllerObj.transform.parent = body.transform;
		MenuPlateItemController controller = controllerObj.AddComponent<MenuPlateItemController>();
		main.gobjMenuPlateController = controllerObj;
		main.meshWhite = body.transform.Find("White").GetComponent<MeshRenderer>();
		main.meshWhite.sharedMaterial = new Material((Shader)null);
		main.gobjPlate = new GameObject[c_plateNum];
		controller.gobjPlateList = new GameObject[c_plateNum];
		for (int i = 0; i < c_plateNum; ++i)
		{
			main.gobjPlate[i] = new GameObject("Plate" + i, typeof(MeshRenderer));
			main.gobjPlate[i].transform.parent = body.transform;
			GameObject item = new GameObject("PlateItem" + i, typeof(BoxCollider));
			item.transform.parent = controllerObj.transform;
			MenuPlateItem plateItem = item.AddComponent<MenuPlateItem>();
			plateItem.gobjMsgObject = controllerObj;
			// The last plate has no moogle (see MenuPlateItem.Start).
			if (i < c_plateNum - 1)
			{
				plateItem.baseMoogleTex = new Texture2D(2, 2);
				plateItem.chgMoogleTex = new Texture2D(2, 2);
			}
			controller.gobjPlateList[i] = item;
		}
		controller.gobjCharaResult = new GameObject("CharaResult");
		controller.gobjCharaResult.transform.parent = controllerObj.transform;
		controller.gobjCharaResult.AddComponent<MenuPlateWindow>().gobjMessageObj = controllerObj;
		// The character card opens when a plate asks for it.
		controller.gobjCharaResult.SetActive(false);
		main.gobjChangeMaterialParent = new GameObject[0];
		main.gobjChangeMaterialWave = new GameObject[0];
		main.gobjChangeMoogle = new GameObject[0];

		body.SetActive(true);
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}
}
