/*
 * Drives a test scene for a chip-based map. Start loads the saved user data when the save file
 * exists and, once the web setup calls CallBack1, binds the shared ChocoboMap to the two marker
 * transforms; Update then forwards the pad direction set by the MoveR, MoveL, MoveU and MoveD
 * handlers until BtnRelease. PosSet loads a theme asset bundle (atlas, chip table, animation
 * table), sizes the map camera and lays out an odd-sized grid of 72-unit chips around a centre
 * chip through InitMap. CreateChip and DestroyChip add an edge row or column and drop chips
 * outside a window around the chocobo, all tracked in lisGoChip, while animated chips sharing a
 * tag share one frame controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MapFormat;
using JsonFx.Json;
using System.IO;


public partial class ChocoboMapTest : MonoBehaviour
{
	public UIRoot uiRoot;
	public GameObject goScroll;
	public GameObject goGrid;
	public GameObject goOrg;
	public GameObject goChocobo;
	public GameObject goMarker;
	public GameObject goMarkerB;
	public GameObject goAncBR;
	public GameObject goAncTL;
	public GameObject goAncBRMap;
	public GameObject goAncTLMap;
	public GameObject goArrowBRMap;
	public GameObject goArrowTLMap;

	public Camera mapCamera;

	public Vector3 ScrollSpd = Vector3.zero;

	/// <summary>
	/// Chips are 72 units square and a block is 7 chips per side, so a block is 7 * 72 = 504 units;
	/// GetMCID_AtChip relies on blockSize being exactly chipInBlock times chipSize to agree with
	/// GetMCID_AtPos.
	/// </summary>
	private const int chipSize_X = 72;
	private const int chipSize_Y = 72;
	private const int chipInBlock_X = 7;
	private const int chipInBlock_Y = 7;
	private const int blockSize_X = 504;
	private const int blockSize_Y = 504;

	/// <summary>
	/// Animation definitions from the bundle, keyed by the chip name used in the chip table, since
	/// chipAnimInstance looks them up by ChipData.name.
	/// </summary>
	private Dictionary<string, ChipAnim> dicChipAnim;
	/// <summary>
	/// One frame controller per animation tag; every animated chip with that tag holds the same
	/// controller, so they change frame together.
	/// </summary>
	private Dictionary<string, ChipAnimControll> dicChipAnimCtrl = new Dictionary<string, ChipAnimControll>();

	/// <summary>
	/// Every chip GameObject currently placed under goGrid by InitMap or CreateChip; DestroyChip
	/// removes and destroys entries from it.
	/// </summary>
	private List<GameObject> lisGoChip = new List<GameObject>();

	private MapFormat.ChipThemeData ctd;
	private UIAtlas themeAtlas;

	private bool is_choco_move = false;

	/// <summary>
	/// Chip counts across and down the grid, made odd by InitMap so a centre chip exists;
	/// chip_lim_x and chip_lim_y are these counts times 72.
	/// </summary>
	private int w_num;
	private int h_num;

	private float draw_w;
	private float draw_h;

	private float chip_lim_x;
	private float chip_lim_y;

	private float spd = 0;
	private float distance = 0;

	AssetBundle ab;

	ChocoboMap choMap;
	/// <summary>
	/// Direction sent to ChocoboMap.MovePad every frame while is_choco_move is set; y is -1 for up
	/// and +1 for down.
	/// </summary>
	int movX;
	int movY;

	// Use this for initialization
	void Start ()
	{
		// データが無い時はスキップ
		if (File.Exists(UserData.SaveDataFileName))
		{
			// User data is reset and then replaced by the save loaded with the save crypto key
			// before the web setup starts; CallBack1 is handed to that setup, so choMap stays
			// null, and Move does nothing, until it is called back.
			MenuCommon.InitUserData (false);
			MenuCommon.UserSave = SaveLoadUtility.LoadBinary<UserData.Save>(UserData.SaveDataFileName, UserData.SaveDataCryptoKey);

			this.GetComponent<WebApiTest>().startCreate(null, null, CallBack1);
		}
		is_choco_move = false;
	}

	/// <summary>
	/// Passes the two marker transforms to SetMapRect before the debug map init; once choMap is
	/// set, Move can drive it.
	/// </summary>
	void CallBack1(){
		choMap = ChocoboMap.GetInstance ();
		choMap.SetMapRect (goMarker.transform, goMarkerB.transform);
		choMap.DebugMapInit (null);
	}
	
	/// <summary>
	/// Loads the theme bundle, builds the chip table and animation controllers, waits a frame
	/// before reading the anchor positions, sizes the camera from them, waits another frame and
	/// builds the first grid.
	/// </summary>
	IEnumerator PosSet()
	{
		uiRoot.manualHeight = 960; 
		
		//Read AssetBundle
		string url = DefineURL.AssetBundleURL + "chocobodungeon/CDThemePackTheme000.unity3d";
		
		Utility.Log("AssetBundleURL : " + url);
		// ファイルをダウンロード、キャッシュ済みならキャッシュを使う
		WWW www = WWW.LoadFromCacheOrDownload(url, 4);
		yield return www;
		
		// 失敗した時はリトライしない。
		if (www.error == null)
		{
			ab = www.assetBundle;
		}
		else
		{
			Utility.Log(www.error);
			Utility.Log("AssetBundle Load Error");
			// Ends the coroutine, so the atlas, chip data, controllers and grid are never built.
			yield break;
		}
		
		// Loadはキャッシュを使います
		GameObject atlas = ab.LoadAsset<GameObject>("ChoMC_Basic");
		themeAtlas = atlas.GetComponent<UIAtlas> ();
		
		TextAsset chipJson = ab.LoadAsset<TextAsset>("ChoMC_Data");
		ChipSaveData chipSave = JsonReader.Deserialize<ChipSaveData>(chipJson.text);
		// ctd holds the chip table, dicMapChip keyed by chip id as a string, which chipInstance
		// and AnimLoad read.
		ctd = chipSave.chip;

		TextAsset animJson = ab.LoadAsset<TextAsset>("ChoMC_Anim");
		dicChipAnim = JsonReader.Deserialize<Dictionary<string,ChipAnim>>(animJson.text);

		GameObject resObj = ab.LoadAsset<GameObject>("ChoObj_Basic_004_00");
		GameObject ssobj = (GameObject)Instantiate(resObj);
		ssobj.transform.parent = goGrid.transform;
		ssobj.transform.localPosition = new Vector3(0,0,0);
		ssobj.transform.localScale = new Vector3(1,1,1);

		// Must run after ctd and dicChipAnim are filled and before any animated chip is created,
		// because chipAnimInstance reads its controller from dicChipAnimCtrl.
		AnimLoad();

		// 1フレーム待つ
		int count = 0;
		while (count < 1)
		{
			count++;
			yield return count;
		}

		Utility.Log("BottomRight Pos:"+goAncBR.transform.localPosition);
		Utility.Log("Top Left Pos:"+goAncTL.transform.localPosition);

		float height = goAncTL.transform.localPosition.y - goAncBR.transform.localPosition.y;
		Utility.Log("Screen height:"+height);
		// Fraction of the screen height below the marker: with the top-left anchor at y 480, the
		// bottom-right at -480 and the marker at 0, height is 960 and markPer = (960 - 480) / 960
		// = 0.5, so the camera viewport covers the bottom half.
		float markPer = (height - (goAncTL.transform.localPosition.y - goMarker.transform.localPosition.y))/height;

		mapCamera.rect = new Rect (0f, 0f, 1f, markPer);
		mapCamera.orthographicSize = markPer;
		Utility.Log("markPer:"+markPer);

		count = 0;
		while (count < 1)
		{
			count++;
			yield return count;
		}
		// Builds the first grid centred on chip (0, 0); InitMap sets w_num, h_num and
		// chip_lim_x/y, which CreateChip and DestroyChip depend on.
		InitMap (0, 0);
		is_choco_move = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Move ();
	}

	/// <summary>
	/// Creates one controller per animation tag, but only when at least one chip in the table is
	/// marked animated; when several animations share a tag, the first one enumerated supplies
	/// tmpChipAnim.
	/// </summary>
	private void AnimLoad()
	{
		bool flag = false;
		foreach(ChipData data in ctd.dicMapChip.Values) {
			if (data.attr.is_anim) {
				flag = true;
				break;
			}
		}
		if (!flag) {
			return;
		}
		
		foreach(ChipAnim tmp in dicChipAnim.Values) {
			if(!dicChipAnimCtrl.ContainsKey(tmp.tag)) {
				ChipAnimControll ctrl = new ChipAnimControll();
				ctrl.tag = tmp.tag;
				ctrl.animIndex = 0;
				ctrl.frameNext = 0;
				ctrl.timeSinceLastFrameUpdate = 0;
				ctrl.lastTimeCheck = 0;
				ctrl.tmpChipAnim = tmp;
				dicChipAnimCtrl.Add (tmp.tag, ctrl);
			}
		}
	}
	
	/// <summary>
	/// Advances each controller once the time since its last frame change reaches frameNext
	/// milliseconds, wrapping animIndex to 0 after the last sprite. frameNext converts the sprite's
	/// frame count at 60 per second to ms: a frame value of 6 gives 6 * 1000 / 60 = 100 ms. Time
	/// comes from realtimeSinceStartup, so Time.timeScale does not affect it.
	/// </summary>
	private void AnimUpdate()
	{
		if (dicChipAnimCtrl == null) {
			return;
		}
		
		foreach(ChipAnimControll ctrl in dicChipAnimCtrl.Values) {
			ctrl.timeSinceLastFrameUpdate = Mathf.Max (0, ctrl.timeSinceLastFrameUpdate);
			
			long time = (long)(ctrl.timeSinceLastFrameUpdate * 1000f);
			
			if (time >= ctrl.frameNext) {
				ctrl.timeSinceLastFrameUpdate = 0;
				++(ctrl.animIndex);
				
				if (ctrl.animIndex >= ctrl.tmpChipAnim.sprList.Count) {
					ctrl.animIndex = 0;
				}
				
				ctrl.frameNext = (ctrl.tmpChipAnim.sprList[ctrl.animIndex].frame * 1000)/60;
			}
			
			// Elapsed time is added after the check, so a newly reached threshold is acted on at
			// the next call; the Max calls keep the accumulator from going negative.
			ctrl.timeSinceLastFrameUpdate += Mathf.Max(0, Time.realtimeSinceStartup - ctrl.lastTimeCheck);
			ctrl.lastTimeCheck = Time.realtimeSinceStartup;			
		}			
	}
	
	/// <summary>
	/// Turns a chip id into a new chip object: an id in the chip table gives an animated or static
	/// chip by the entry's name, and an id not in the table returns null.
	/// </summary>
	private GameObject chipInstance(int mcid)
	{
		if (ctd.dicMapChip.ContainsKey (mcid.ToString ())) {
			if (ctd.dicMapChip[mcid.ToString ()].attr.is_anim) {
				return chipAnimInstance(ctd.dicMapChip[mcid.ToString ()].name);
			}else{
				return chipNoAnimInstance(ctd.dicMapChip[mcid.ToString ()].name);
			}
		}else{
			return null;
		}
	}

	/// <summary>
	/// Clones the goOrg template under goGrid and shows the named sprite from the theme atlas; the
	/// caller sets position, scale and name.
	/// </summary>
	private GameObject chipNoAnimInstance(string name)
	{
		GameObject chipObj = (GameObject)Instantiate (goOrg);
		chipObj.transform.parent = goGrid.transform;
		
		UISprite chipSprite = chipObj.GetComponent<UISprite> ();
		chipSprite.atlas = themeAtlas;
		chipSprite.spriteName = name;

		return chipObj;
	}
	
	/// <summary>
	/// Same clone, but adds a ChocoboChipAnim holding the animation named after the chip and the
	/// shared controller for that animation's tag; a missing name or tag makes the dictionary
	/// lookup throw KeyNotFoundException.
	/// </summary>
	private GameObject chipAnimInstance(string name)
	{
		GameObject chipObj = (GameObject)Instantiate (goOrg);
		chipObj.transform.parent = goGrid.transform;
		
		ChocoboChipAnim chipSprite = chipObj.AddComponent<ChocoboChipAnim> ();
		chipSprite.chipAnim = dicChipAnim [name];
		chipSprite.chipAnimCtrl = dicChipAnimCtrl [dicChipAnim [name].tag];
		chipSprite.Set (themeAtlas);

		return chipObj;
	}

	/// <summary>
	/// Converts local units to chip indices, stepping negative values one further down: x = 100
	/// gives 1, x = -1 gives -1, and an exact negative multiple such as -72 gives -2.
	/// </summary>
	int[] PosToChip(int x, int y)
	{
		int cx;
		if(x >= 0){
			cx = x / chipSize_X;
		}else{
			cx = x / chipSize_X - 1;
		}
		
		int cy;
		if(y >= 0){
			cy = y / chipSize_Y;
		}else{
			cy = y / chipSize_Y - 1;
		}
		return new int[2]{cx,cy};
	}

	/// <summary>
	/// Sizes the grid from the map anchors and builds it centred on the chip under local position
	/// (x, y).
	/// </summary>
	void InitMap(int x, int y)
	{
		int cx, cy;
		int[] pos = PosToChip (x,y);
		cx = pos [0];
		cy = pos [1];

		// Drawable width is the anchor span plus one spare chip on each side. With a 640-unit
		// span, draw_w = 784 and 784 / 72 = 10, made odd to 11; since 11 * 72 - 784 = 8 is under
		// 144, two more are added, giving 13 and keeping the count odd.
		draw_w = goAncBRMap.transform.localPosition.x - goAncTLMap.transform.localPosition.x + chipSize_X*2;
		w_num = (int)draw_w/chipSize_X;
		if (w_num % 2 == 0) {
			++w_num;
		}
		if (w_num * chipSize_X - draw_w < chipSize_X*2) {
			w_num += 2;
		}

		draw_h = goAncTLMap.transform.localPosition.y - goAncBRMap.transform.localPosition.y + chipSize_Y*2;
		h_num = (int)draw_h/chipSize_Y;
		if (h_num % 2 == 0) {
			++h_num;
		}
		if (h_num * chipSize_Y - draw_h < chipSize_Y*2) {
			h_num += 2;
		}

		// The arrow markers sit at the corners of the drawable area, centred on the grid origin.
		goArrowTLMap.transform.localPosition = new Vector3 (-(draw_w/2), draw_h/2, 0);
		goArrowBRMap.transform.localPosition = new Vector3 (draw_w/2, -draw_h/2, 0);

		if (w_num % 2 == 0) {
			w_num += 1;
		}
		if (h_num % 2 == 0) {
			h_num += 1;
		}

		// Full grid extent in units, used as the window around the chocobo by CreateChip and
		// DestroyChip.
		chip_lim_x = w_num*chipSize_X;
		chip_lim_y = h_num*chipSize_Y;
		
		int half_w = w_num / 2;
		int half_h = h_num / 2;
		
		// With an odd count, half_w chips lie on each side of the centre chip: 13 wide centred on
		// chip 0 spans chips -6 to 6.
		int start_x = cx - half_w;
		int start_y = cy - half_h;
		
		for (int ch = 0; ch < h_num; ++ch) {
			int cnt_y = start_y + ch;
			for (int cw = 0; cw < w_num; ++cw) {
				int cnt_x = start_x + cw;
				GameObject chipObj = chipInstance(GetMCID_AtChip (cnt_x, cnt_y));
				// Chip (cx, cy) sits at x = cx * 72 - 36 and y = -cy * 72 + 36, so chip rows
				// increase downward on screen.
				chipObj.transform.localPosition = new Vector3 (
					cnt_x * chipSize_X - chipSize_X / 2,
					-cnt_y * chipSize_Y + chipSize_Y / 2,
					100
				);
				chipObj.transform.localScale = new Vector3 (chipSize_X, chipSize_Y, 1);
				chipObj.name = "Chip" + cnt_x + "_" + cnt_y;
				lisGoChip.Add (chipObj);
			}		
		}
	}

	/// <summary>
	/// While scrolling with ScrollSpd nonzero and spd zero, adds one column of h_num chips at the
	/// left or right edge, or one row of w_num chips at the top or bottom edge, of the chip_lim
	/// window around the chocobo. The y coordinate or the row index is negated because chip rows
	/// run opposite to local y.
	/// </summary>
	void CreateChip()
	{
		float cx;
		float cy;
		int ccx;
		int ccy;

		int[] pos;

		if (ScrollSpd.x > 0 && spd == 0) {
			cx = goChocobo.transform.localPosition.x + chip_lim_x/2;
			cy = -goChocobo.transform.localPosition.y - chip_lim_y/2 + 72;
			
			pos = PosToChip((int)cx, (int)cy);
			ccx = pos[0];
			ccy = pos[1];
			
			for (int ch = 0; ch < h_num; ++ch) {
				int cnt_y = ccy + ch;
				int cnt_x = ccx;

				GameObject chipObj = chipInstance(GetMCID_AtChip (cnt_x, cnt_y));
				chipObj.transform.localPosition = new Vector3 (
					cnt_x * chipSize_X - chipSize_X / 2,
					-cnt_y * chipSize_Y + chipSize_Y / 2,
					100
				);
				chipObj.transform.localScale = new Vector3 (chipSize_X, chipSize_Y, 1);
				chipObj.name = "Chip" + cnt_x + "_" + cnt_y;
				lisGoChip.Add (chipObj);
			}	
		}

		if (ScrollSpd.x < 0 && spd == 0) {
			cx = goChocobo.transform.localPosition.x - chip_lim_x/2 + 72;
			cy = -goChocobo.transform.localPosition.y - chip_lim_y/2 + 72;
			
			pos = PosToChip((int)cx, (int)cy);
			ccx = pos[0];
			ccy = pos[1];
			
			for (int ch = 0; ch < h_num; ++ch) {
				int cnt_y = ccy + ch;
				int cnt_x = ccx;

				GameObject chipObj = chipInstance(GetMCID_AtChip (cnt_x, cnt_y));
				chipObj.transform.localPosition = new Vector3 (
					cnt_x * chipSize_X - chipSize_X / 2,
					-cnt_y * chipSize_Y + chipSize_Y / 2,
					100
				);
				chipObj.transform.localScale = new Vector3 (chipSize_X, chipSize_Y, 1);
				chipObj.name = "Chip" + cnt_x + "_" + cnt_y;
				lisGoChip.Add (chipObj);
			}	
		}

		if (ScrollSpd.y > 0 && spd == 0) {
			cx = goChocobo.transform.localPosition.x - chip_lim_x/2 + 72;
			cy = goChocobo.transform.localPosition.y + chip_lim_y/2;
			
			pos = PosToChip((int)cx, (int)cy);
			ccx = pos[0];
			ccy = pos[1];
			
			for (int cw = 0; cw < w_num; ++cw) {
				int cnt_y = -ccy;
				int cnt_x = ccx + cw;

				GameObject chipObj = chipInstance(GetMCID_AtChip (cnt_x, cnt_y));
				chipObj.transform.localPosition = new Vector3 (
					cnt_x * chipSize_X - chipSize_X / 2,
					-cnt_y * chipSize_Y + chipSize_Y / 2,
					100
				);
				chipObj.transform.localScale = new Vector3 (chipSize_X, chipSize_Y, 1);
				chipObj.name = "Chip" + cnt_x + "_" + cnt_y;
				lisGoChip.Add (chipObj);	
			}
		}

		if (ScrollSpd.y < 0 && spd == 0) {
			cx = goChocobo.transform.localPosition.x - chip_lim_x/2 + 72;
			cy = goChocobo.transform.localPosition.y - chip_lim_y/2 + 72;
			
			pos = PosToChip((int)cx, (int)cy);
			ccx = pos[0];
			ccy = pos[1];
			
			for (int cw = 0; cw < w_num; ++cw) {
				int cnt_y = -ccy;
				int cnt_x = ccx + cw;

				GameObject chipObj = chipInstance(GetMCID_AtChip (cnt_x, cnt_y));
				chipObj.transform.localPosition = new Vector3 (
					cnt_x * chipSize_X - chipSize_X / 2,
					-cnt_y * chipSize_Y + chipSize_Y / 2,
					100
				);
				chipObj.transform.localScale = new Vector3 (chipSize_X, chipSize_Y, 1);
				chipObj.name = "Chip" + cnt_x + "_" + cnt_y;
				lisGoChip.Add (chipObj);	
			}
		}
	}

	/// <summary>
	/// Keeps chips whose box from pos.x to pos.x + 72 and pos.y - 72 to pos.y overlaps the chip_lim
	/// window around the chocobo shrunk by 72 on each side. The rest are collected first and
	/// removed afterwards, because removing from lisGoChip inside its foreach would throw
	/// InvalidOperationException.
	/// </summary>
	void DestroyChip()
	{
		float mini_x = goChocobo.transform.localPosition.x - chip_lim_x/2 + 72;
		float max_x = goChocobo.transform.localPosition.x + chip_lim_x/2 - 72;
		float max_y = goChocobo.transform.localPosition.y + chip_lim_y/2 - 72;
		float mini_y = goChocobo.transform.localPosition.y - chip_lim_y/2 + 72;
		
		List<GameObject> tmp = new List<GameObject>();
		tmp.Clear();

		foreach (GameObject obj in lisGoChip) {
			Vector3 pos = obj.transform.localPosition;
			
			float _mini_x = pos.x;
			float _max_x = pos.x + 72;
			
			float _max_y = pos.y;
			float _mini_y = pos.y - 72;
			
			if (mini_x <= _max_x && max_x >= _mini_x && max_y >= _mini_y && mini_y <= _max_y) {
				continue;
			} else {
				tmp.Add(obj);
			}
		}
		
		foreach( GameObject obj in tmp)
		{
			lisGoChip.Remove(obj);
			Destroy(obj);
		}
		tmp.Clear ();
	}

	// 16か1を返す
	int GetMCID_AtPos(int x, int y)
	{
		int num_x;
		int num_y;
		
		// Checkerboard by 504-unit block: indices summing to an even number give 16, odd give 1. A
		// negative coordinate is mirrored and shifted one block, so x = -1 gives (1 + 504) / 504 =
		// 1, and (-1, 0) returns 1 while (0, 0) returns 16.
		if(x >= 0){
			num_x = x / 504;
		}else{
			x = ((-1)*x)+blockSize_X;
			num_x = x / 504;
		}
		
		if(y >= 0){
			num_y = y / 504;
		}else{
			y = ((-1)*y)+blockSize_Y;
			num_y = y / 504;
		}
		
		int count = 1;
		if((num_x + num_y)%2 == 0)
		{
			count = 16;
		}
		return count;
	}

	// 16か1を返す
	int GetMCID_AtChip(int cx, int cy)
	{
		int num_x;
		int num_y;
		
		// Same checkerboard counted in chips, seven per block: chips 0 to 6 are block 0; chip -1
		// becomes 1 + 6 = 7 and 7 * 72 / 504 = 1, -7 is also block 1 and -8 is block 2, so no
		// block straddles zero. The result is the chip id that InitMap and CreateChip pass to
		// chipInstance.
		if(cx >= 0){
			num_x = (cx*chipSize_X) / blockSize_X;
		}else{
			cx = ((-1)*cx)+(chipInBlock_X-1);
			num_x = (cx*chipSize_X) / blockSize_X;
		}
		
		if(cy >= 0){
			num_y = (cy*chipSize_Y) / blockSize_Y;
		}else{
			cy = ((-1)*cy)+(chipInBlock_Y-1);
			num_y = (cy*chipSize_Y) / blockSize_Y;
		}
		
		int count = 1;
		if((num_x + num_y)%2 == 0)
		{
			count = 16;
		}
		return count;
	}

	void Move ()
	{
		// Nothing moves until CallBack1 has set choMap and a direction handler has set
		// is_choco_move; the pad call then repeats every frame until BtnRelease.
		if (!is_choco_move || choMap == null) {
			return;
		}

		choMap.MovePad (movX, movY);

	}

	/// <summary>
	/// Each direction handler sets a one-step direction and starts repeated moves; a new press
	/// replaces the previous direction.
	/// </summary>
	void MoveR() {
		is_choco_move = true;
		movX = 1;
		movY = 0;
	}

	void MoveL() {
		is_choco_move = true;
		movX = -1;
		movY = 0;
	}

	void MoveU() {
		is_choco_move = true;
		movX = 0;
		movY = -1;
	}

	void MoveD() {
		is_choco_move = true;
		movX = 0;
		movY = 1;
	}

	void BtnRelease() {
		is_choco_move = false;
	}
}
