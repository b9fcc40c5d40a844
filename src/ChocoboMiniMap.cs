/*
 * Draws a fog-of-war minimap into a runtime texture, one pixel per map cell, scaled up by
 * magnification. pixOpen records which cells are revealed; SetChocoboPix reveals a 7 by 7 square
 * around the chocobo, RefreshMap recolours every pixel from pixOpen through GetMapColor, and
 * MapPosSet scrolls the clipped partial view to follow. Load must run before Init, which uses the
 * atlas and builds the texture and reveal array that the other calls need. SavePix and LoadPix
 * keep the reveal array in a JSON file tagged with eid, try number and floor, and a load for a
 * different tag is ignored.
 */
using UnityEngine;
using System;
using MapFormat;
using JsonFx.Json;

public class ChocoboMiniMap : MonoBehaviour
{
	#region SaveDataClass
	/// <summary>
	/// Save file contents: the reveal array as Base64 plus the three identifiers LoadPix checks
	/// before applying it.
	/// </summary>
	class SaveData
	{
		public int eid;
		public int try_num;
		public int floor;
		public string base64;
	}
	#endregion

	#region Variables
	public static bool btnEnable;

	public Color colorBG;
	public Color colorFloor;
	public Color colorItem;
	public Color colorEnemy;
	public Color colorGoal;
	public Color colorChocobo;
	public Color colorBoss;
	public Color colorWall;
	public Color colorTrap;

	public GameObject goPart;
	public GameObject goAll;
	public GameObject goPartParent;
	public UIPanel upScroll;

	public GameObject goChangeBtn;
	public GameObject goChangeBtnBG;

	public UILabel ulFloorNum;

	/// <summary>
	/// Screen units per map cell; a 40-cell-wide map at 5 is 200 units wide.
	/// </summary>
	public int magnification = 5;

	Texture2D texMiniMap;
	public UISprite spriteMiniMap;
	public UISprite spriteMiniMapPart;
	UIAtlas mapAtlas;
	
	MapData mapData;
	
	private const int clipMaxW = 100;
	private const int clipMaxH = 100;

	float mapUpper;
	/// <summary>
	/// One byte per cell in row-major order, index = width * row + col, 1 when revealed and 0 when
	/// hidden; Init sizes it to the map.
	/// </summary>
	byte[] pixOpen;

	bool isAllMapView;

	public static string ChocoboMiniMapSaveFileName
	{
		get { return SaveLoadUtility.UserDataPath + "/chocobominimap.dat"; }
	}
	#endregion

	#region Event Function
	void Awake ()
	{

	}

	// Use this for initialization
	void Start ()
	{
		btnEnable = true;
		isAllMapView = true;

		spriteMiniMapPart.gameObject.SetActive (false);


	
		SetMapViewActive (true);
	}

	// Update is called once per frame
	void Update ()
	{
	}

	#endregion
	
	#region public

	/// <summary>
	/// Loads the minimap atlas prefab from Resources and gives it to both sprites, so they share
	/// one atlas and material; Init later points that material at its own texture.
	/// </summary>
	public void Load()
	{		
		GameObject mapPrefb = UnityEngine.Resources.Load ("Prefab/ChoMMap") as GameObject;
		mapAtlas = mapPrefb.GetComponent<UIAtlas> ();
		spriteMiniMap.atlas = mapAtlas;
		spriteMiniMapPart.atlas = mapAtlas;
	}

	public void Init(MapData map, float Upper = 0)
	{
		mapData = map;
	
		mapUpper = Upper;

		pixOpen = new byte[mapData.width*mapData.height];

		// The texture is width by height with no mipmaps; every pixel starts as background and
		// every cell as hidden.
		texMiniMap = new Texture2D (mapData.width, mapData.height, TextureFormat.ARGB32, false);
		Color[] c = texMiniMap.GetPixels (0, 0, mapData.width, mapData.height);
		for (int row = 0, rown = mapData.height; row < rown; ++row) {
			for (int col = 0, coln = mapData.width; col < coln; ++col) {
				int n = mapData.width * row + col;
				c[n] = colorBG;
				pixOpen[n] = 0;
			}
		}
		texMiniMap.SetPixels (0, 0, mapData.width, mapData.height, c);
		// Point filtering keeps each cell a sharp square when the sprite is scaled by
		// magnification.
		texMiniMap.filterMode = FilterMode.Point;
		texMiniMap.Apply ();

		SetMapViewActive (true);

		// The atlas sprite's rectangle is set to the whole texture and the shared material's
		// texture is replaced, so both sprites show texMiniMap.
		spriteMiniMap.atlas.GetSprite ("ChoMMap_00").outer = new Rect (0, 0, mapData.width, mapData.height);
		spriteMiniMap.atlas.spriteMaterial.mainTexture = texMiniMap;


		spriteMiniMap.atlas.MarkAsDirty ();
		spriteMiniMap.pivot = UIWidget.Pivot.TopLeft;
		spriteMiniMap.transform.localScale = new Vector3 (mapData.width*magnification, mapData.height*magnification, 0);
		spriteMiniMap.transform.localPosition = new Vector3 (0, 0, -10);

		spriteMiniMapPart.atlas.MarkAsDirty ();
		spriteMiniMapPart.pivot = UIWidget.Pivot.BottomLeft;
		spriteMiniMapPart.transform.localScale = new Vector3 (mapData.width*magnification, mapData.height*magnification, 0);
		spriteMiniMapPart.transform.localPosition = new Vector3 (0, 0, -10);
	
		float clip_w;
		float clip_h;
	
		clip_w = mapData.width*magnification;
		clip_h = mapData.height*magnification;

		// The clip size is the scaled map, but a width over 100 is replaced by the change button
		// background's x scale and a height over 100 by 100.
		if (clip_w > 100) {
			clip_w = goChangeBtnBG.transform.localScale.x;
		}
		if (clip_h > 100) {
			clip_h = 100;
		}

		upScroll.clipRange = new Vector4(0, 0, clip_w, clip_h);

		// When the two camera centres differ, the 50-unit offset is scaled by the ratio of the
		// main to UI camera origins before mapUpper is added.
		if (mapData.mainCamCenter != mapData.uiCamCenter) {
			float uiCamPos = 50f * (mapData.mainCamOrg/mapData.uiCamOrg);
			float Y = mapUpper + uiCamPos;
			goAll.transform.localPosition = new Vector3 (10, Y, 0);
		} else {
			float Y = mapUpper + 50f;
			goAll.transform.localPosition = new Vector3 (10, Y, 0);
		}

		goChangeBtn.SetActive (false);
	
		ulFloorNum.text = mapData.disp_floor.ToString ();
	}

	/// <summary>
	/// Scrolls the partial view so cell (cx, cy) is centred, clamped so the clip window stays on
	/// the map. With magnification 5, a 100-unit clip and a 40-cell width (200 units): cx = 0 gives
	/// 0, clamped to -50; cx = 40 gives -200, clamped to -150.
	/// </summary>
	void MapPosSet(int cx, int cy)
	{
		Vector4 clip = upScroll.clipRange;

		float mapW = mapData.width*magnification;
		float mapH = mapData.height*magnification;
	
		float posX = -cx*magnification;
		float posY = cy*magnification;

		if(posX > -clip.z/2){
			posX = -clip.z/2;
		}
		if(posX < -mapW+clip.z/2){
			posX = -mapW+clip.z/2;
		}
		if(posY < clip.w/2){
			posY = clip.w/2;
		}
		if(posY > mapH-clip.w/2){
			posY = mapH-clip.w/2;
		}

		goPart.transform.localPosition = new Vector3 (posX, posY, 0);
	}
	
	public void DestroyTex()
	{
		if( texMiniMap != null ) {
			Destroy(texMiniMap);
			texMiniMap = null;
			
		}
	}

	/// <summary>
	/// Reveals cells x-3 to x+3 and y-3 to y+3, skipping any off the map, then redraws; the chocobo
	/// pixel is painted after RefreshMap so it is not overwritten, and the partial view is
	/// recentred.
	/// </summary>
	public void SetChocoboPix(int x, int y)
	{
		int sX = x - 3;
		int sY = y - 3;

		for (int row = sY, rown = sY+7; row < rown; ++row) {
			for (int col = sX, coln = sX+7; col < coln; ++col) {
				
				if(col<0 || row<0 || col >= mapData.width || row >= mapData.height)
					continue;
				
				int n = mapData.width * row + col;
				pixOpen[n] = 1;
			}
		}
		RefreshMap ();
	
		texMiniMap.SetPixel (x, y, colorChocobo);
		texMiniMap.Apply ();
		MapPosSet (x, y);
	}

	public string GetPixOpen()
	{
		if (pixOpen == null) {
			return null;
		}
		return Convert.ToBase64String(pixOpen);
	}

	/// <summary>
	/// Replaces the reveal array without redrawing; RefreshMap or SetChocoboPix shows the change.
	/// </summary>
	public void SetPixOpen(string base64)
	{
		pixOpen = Convert.FromBase64String (base64);
	}

	/// <summary>
	/// Does nothing before Init or SetPixOpen has created the array; otherwise overwrites the
	/// single save file, so only the latest eid, try and floor are kept.
	/// </summary>
	public void SavePix(int eid, int try_num, int floor)
	{
		if (pixOpen == null) {
			return;
		}

		SaveData save = new SaveData ();
		save.eid = eid;
		save.try_num = try_num;
		save.floor = floor;
		save.base64 = Convert.ToBase64String (pixOpen);

		string barr = JsonWriter.Serialize (save);
		SaveLoadUtility.SaveFile<string> (ChocoboMiniMapSaveFileName, barr);
		Utility.Log ("Save Mini Map Data!!");
	}

	/// <summary>
	/// Any exception while reading is reported as a missing file and leaves the current reveal
	/// state; a save for another eid, try or floor is also ignored.
	/// </summary>
	public void LoadPix(int eid, int try_num, int floor)
	{
		string load;
		try {
			load = SaveLoadUtility.LoadFile<string> (ChocoboMiniMapSaveFileName);
		} catch (Exception) {
			Utility.Log ("File Not Found!!");
			return;
		}

		SaveData save = JsonReader.Deserialize<SaveData> (load);
		if (save.eid != eid || save.try_num != try_num || save.floor != floor) {
			return;
		}
		pixOpen = Convert.FromBase64String (save.base64);
		RefreshMap ();
		Utility.Log ("Load Mini Map Data!!");
	}

	/// <summary>
	/// Recolours every pixel from pixOpen; the chocobo's pixel is not drawn here.
	/// </summary>
	public void RefreshMap()
	{
		Color[] c = texMiniMap.GetPixels (0, 0, mapData.width, mapData.height);
		for (int row = 0, rown = mapData.height; row < rown; ++row) {
			for (int col = 0, coln = mapData.width; col < coln; ++col) {
				int n = mapData.width * row + col;

				if(pixOpen[n] == 1){
					c[n] = GetMapColor(col, row);
				}else{
					c[n] = colorBG;
				}
			}
		}


		texMiniMap.SetPixels (0, 0, mapData.width, mapData.height, c);
		texMiniMap.Apply ();
	}

	/// <summary>
	/// For a passable cell, an enemy reported by ChocoboMap makes the type lookup use that enemy's
	/// ix and iy with the enemy flag, so the colour follows the enemy's recorded position.
	/// </summary>
	Color GetMapColor(int x, int y)
	{
		Color ret = colorBG;
		
		if (mapData.IsPassageChip (x, y) == true) {
			MapEnemy me = ChocoboMap.GetInstance().GetMapEnemy(x, y);
			bool isMapEnemy = false;
			if (me != null)
			{
				x = me.ix;
				y = me.iy;
				isMapEnemy = true;
			}
			
			MapObjectType objType = mapData.GetObjType(x, y, isMapEnemy);
			
			switch (objType) {
				
			// Boss and enemy cells show as floor unless ChocoboMap reports an enemy at the cell.
			case MapObjectType.boss:
				if(me == null)
				{
					ret = colorFloor;
				}else{
					ret = colorBoss;
				}
				break;
				
			case MapObjectType.enemy:
				if(me == null)
				{
					ret = colorFloor;
				}else{
					ret = colorEnemy;
				}
				break;
				
			case MapObjectType.item:
				ret = colorItem;
				break;
				
			case MapObjectType.treasure:
				// A treasure that is no longer enabled is drawn in the wall colour.
				if(!mapData.GetMapObj(x, y, true).isEnabled)
				{
					ret = colorWall;
				}else{
					ret = colorItem;
				}
				break;
				
			case MapObjectType.trap:
				MapTrap mt = ChocoboMap.GetInstance().GetMapTrap(x, y);
				
				// A trap is shown only when ChocoboMap has one here marked isMiniView and the map
				// object is not invalid; otherwise it looks like floor.
				if (mt != null && mt.isMiniView && !mapData.GetMapObj(x, y, true).isInvalid)
				{
					ret = colorTrap;
				}else{
					ret = colorFloor;
				}
				break;
				
			case MapObjectType.transfer:
			case MapObjectType.stairway:
				ret = colorGoal;
				break;
				
			default:
				ret = colorFloor;
				break;
				
			}
		} else {
			// Impassable cells look up their chip id in the theme: blank chips and ids absent from
			// the table stay background, and any other form is wall.
			string ky = mapData.GetChipID (x, y).ToString ();

			if (mapData.chipTheme.dicMapChip.ContainsKey (ky)) {
				ChipData cd = mapData.chipTheme.dicMapChip [ky];
				if (cd.form == eChipForm.blank) {
					ret = colorBG;
				} else {
					ret = colorWall;
				}
			}else{
				ret = colorBG;
			}
		}
		return ret;
	}

	/// <summary>
	/// Reveals and draws the whole map at once, then marks the chocobo at (x, y); unlike
	/// SetChocoboPix it does not move the partial view.
	/// </summary>
	public void AllDraw(int x, int y)
	{
		Color[] c = texMiniMap.GetPixels (0, 0, mapData.width, mapData.height);
		for (int row = 0, rown = mapData.height; row < rown; ++row) {
			for (int col = 0, coln = mapData.width; col < coln; ++col) {
				int n = mapData.width * row + col;

				c[n] = GetMapColor(col, row);
				pixOpen[n] = 1;
			}
		}
		texMiniMap.SetPixels (0, 0, mapData.width, mapData.height, c);
		texMiniMap.SetPixel (x, y, colorChocobo);
		texMiniMap.Apply ();
	}

	public void SetMapViewActive(bool active)
	{
		spriteMiniMap.gameObject.SetActive(active);	
	}

	/// <summary>
	/// Textures created at runtime are not freed with the GameObject, so the minimap texture is
	/// destroyed here.
	/// </summary>
	void OnDestroy() {
		DestroyTex ();
	}
	#endregion
}
