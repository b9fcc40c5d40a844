using UnityEngine;

/// <summary>
/// Root of the Enshutu_Plate scene (the single plate draw result): the scene's objects are the
/// engine's blank stand-in, named after the scene as the main menu looks it up, carrying
/// MenuPlateGetMain. The parts it reads without a set-up of their own are made here: the result
/// window (with its own inspector parts), the materials and textures, and the white fade at its
/// end (nothing animates it here).
/// </summary>
public class MenuPlateGetScene : MonoBehaviour
{
	// Plate colours the draw can give (see MenuPlateGetMain.ChangeMaterial).
	const int c_colorNum = 6;

	void Awake()
	{
		GameObject body = (GameObject)Instantiate(Resources.Load("Scene/Enshutu_Plate"));
		body.name = "Enshutu_Plate";
		body.SetActive(false);
		MenuPlateGetMain main = body.AddComponent<MenuPlateGetMain>();

		main.gobjPlateWindow = body.transform.Find("PlateWindow").gameObject;
		// The window's OK goes on to the scene's end (MenuPlateGetMain.OnOk).
		main.gobjPlateWindow.GetComponent<MenuPlateWindow>().gobjMessageObj = body;
		main.meshWhite = MakeRenderer(body, "White");
		main.gobjChara = MakeRenderer(body, "Chara").gameObject;
		main.gobjChangeMaterialParent = new GameObject[0];
		main.gobjChangeMaterialWave = new GameObject[0];
		main.gobjChangeMoogle = new GameObject[0];
		main.changeTex = new Texture[c_colorNum];
		for (int i = 0; i < c_colorNum; ++i)
		{
			main.changeTex[i] = new Texture2D(2, 2);
		}
		main.changWaveTex00 = new Texture2D(2, 2);
		main.changWaveTex01 = new Texture2D(2, 2);
		main.changWaveTex02 = new Texture2D(2, 2);
		main.matBaseMoogle = new Material((Shader)null);

		body.SetActive(true);
		// At once: the main menu finds the body by the scene name in this same frame.
		DestroyImmediate(gameObject);
	}

	static MeshRenderer MakeRenderer(GameObject body, string name)
	{
		MeshRenderer mesh = body.transform.Find(name).GetComponent<MeshRenderer>();
		mesh.sharedMaterial = new Material((Shader)null);
		return mesh;
	}
}
