/*
 * Builds a large plate image from a mask whose grid blocks fade by progress, plus a plate texture
 * downloaded as an asset bundle. The static HugePlateLoad creates or reuses one shared root, parks
 * it off-screen and sets startPlateLoad to 2 for battle or 1 otherwise. Update then runs
 * setHugePlate, which picks the matching mask, fades each block by its plateList entry and sets
 * flgUpDate. On the following Update the download coroutine starts. It copies the downloaded image
 * into a 1024x512 texture, waits two frames, moves the root to rootLocalPos and sets isLoaded. All
 * state except the two textures is static and shared.
 */
using UnityEngine;
using System.Collections;

public class Menu_ExaHugePlate : MonoBehaviour {

	/// <summary>
	/// Set true when the download coroutine ends, and also when the download fails, so callers
	/// polling it are not left waiting.
	/// </summary>
	public static bool					isLoaded;
	private static GameObject			goHugePlateRoot		= null;
	private static string				FileName;
	private Texture2D					maskTexture			= null;
	private Texture2D					hugeTexture			= null;
	private static bool					flgUpDate			= false;
	/// <summary>
	/// Load request for Update: 0 means none, 2 selects the battle mask, 1 the other mask.
	/// </summary>
	private static int					startPlateLoad		= 0;
	/// <summary>
	/// Position the root takes once loading ends; SetLocalPos may change it before then.
	/// </summary>
	private static Vector3				rootLocalPos		= new Vector3(0.0f, 7.0f, -20.0f);


	// Use this for initialization
	public static GameObject HugePlateLoad( Transform parent, bool battle = true ) {
		// ロードが終わってるか判定するフラグを初期化する。
		isLoaded = false;
		// プレートデータのアップデートが必要なようがどうか判定するフラグを初期化する。
		flgUpDate = false;
		// hugeプレートにロードの指示を出すフラグを初期化する。
		startPlateLoad = 0;
		// プレート情報が取得できてない、もしくはエクサバトルの時のみロードするデータが取得できていないなら弾く
		if( Menu_ExaBattlia.plateList.Count == 0 || Menu_ExaBattlia.exDat == null) {
			Utility.Log("Plate Data Not Found");
			return null;
		}

		// AssetBundleの名前を生成
		FileName = Menu_ExaBattlia.exDat.plateFileName;

		// Hugeプレートのルートが入ているか確認し、入ってなかったらルートをロードする
		if(goHugePlateRoot == null) {
			goHugePlateRoot = Instantiate(Resources.Load("Prefab/Exa_HugePlate")) as GameObject;
			goHugePlateRoot.name = "Exa_HugePlate";
			Utility.Log("HugePlateLoad goHugePlateRoot Load");
		}

		// hugeプレートルートを有効にし、親を指定し、スケールを初期化して見えない位置に移動する
		goHugePlateRoot.SetActive(true);
		goHugePlateRoot.transform.parent = parent;
		// Kept far off-screen at x 10000 until the coroutine moves it to rootLocalPos.
		goHugePlateRoot.transform.localPosition = new Vector3(10000.0f, 0.0f, -20.0f);
		goHugePlateRoot.transform.localScale = Vector3.one;

		// Hugeプレートにロードの指示を出す
		if(battle) {
			startPlateLoad = 2;
		} else {
			startPlateLoad = 1;
		}

		return goHugePlateRoot;
	}

	// プレートの位置を変更しつつ変数にも位置情報を保存する
	public static void SetLocalPos(Vector3 localPos) {
		rootLocalPos = localPos;
		// Before loading ends, the position is only stored; the coroutine applies it when it
		// finishes.
		if(isLoaded) {
			goHugePlateRoot.transform.localPosition = localPos;
		}
	}

	public static void HugePalateDestroy() {
		Utility.Log("HugePalateDestroy");
		if(goHugePlateRoot != null) {
			Destroy(goHugePlateRoot);
			goHugePlateRoot = null;
			Utility.Log("goHugePlateRoot Destroy");
		}
		// Unused assets are unloaded even when there was no root to destroy.
		Resources.UnloadUnusedAssets();
	}

	// Use this for initialization
	void Awake() {
	}

	// 更新
	void Update() {
		// setHugePlate reads startPlateLoad to choose the mask, so it must run before the value is
		// cleared.
		if(startPlateLoad != 0) {
			setHugePlate();
			startPlateLoad = 0;
		}

		// AssetBundle用ロード
		if( flgUpDate ) {
			// Cleared first so the coroutine starts only once for each setHugePlate.
			flgUpDate = false;

			// HugePlateのロードコルーチンを開始
			StartCoroutine(HugePlateAssetBundleLoad(FileName));
		}
	}

	// プレートを合成する関数
	void setHugePlate() {

		// プレートのマスクデータの種別（バトル用かガチャ用か）を判定し、ファイルをロードする
		Texture2D maskRes ;
		if( startPlateLoad == 2 ) {
			maskRes = Resources.Load("Texture/Menu_HugePlate_Mask_Battle") as Texture2D;
		} else {
			maskRes = Resources.Load("Texture/Menu_HugePlate_Mask") as Texture2D;
		}

		// プレート画像が入ったマスクの画像描画コンポーネントを取得し、リサイズの為にスケール情報を取得する
		GameObject maskPlate = goHugePlateRoot.transform.Find("Menu_HugePlate_Mask").gameObject;
		UISprite maskPlateUis = maskPlate.GetComponent<UISprite>();
		
		int maskX = maskRes.width;
		int maskY = maskRes.height;
		
		// マスクの縮小表示が効かないための対処でここで縮小のメソッドを使ってフィルターの切り替えが起きないようにする
		maskTexture = new Texture2D(1024, 512, TextureFormat.ARGB32, false);
		maskTexture.SetPixels(0, 0, maskX, maskY, maskRes.GetPixels(0, 0, maskX, maskY));
		
		// アルファをリセット
		Color[] maskColor = maskTexture.GetPixels(0, 0, maskX, maskY);
		
		// 分割情報を取得
		int splitX = Menu_ExaBattlia.exDat.split_x;
		int splitY = Menu_ExaBattlia.exDat.split_y;
		
		// ブロックの大きさをマスクの大きさを分割情報で割る事で求める
		int blockX = maskX / splitX;
		int blockY = maskY / splitY;

		if(maskX % splitX > 0) {
			blockX++;
		}
		if(maskY % splitY > 0) {
			blockY++;
		}
		Utility.Log("block_w = "+blockX);
		Utility.Log("block_h = "+blockY);

		// ブロックの数だけループさせて、以下の処理を繰り返す
		for (int column = 0; column < splitY; column++) {
			for (int row = 0; row < splitX; row++) {
				// あいたブロックの数からアルファ値を取得する
				float alpha = 1 - Menu_ExaBattlia.plateList[splitX*(splitY - column - 1) + row].prop;

				// 横位置を求める
				int startX = row * blockX;
				int startY = column * blockY;
				
				// ブロックの大きさの分だけループさせて、
				for (int y = startY; y < startY + blockY; y++) {
					for (int x = startX; x < startX + blockX; x++) {
						// ブロック内の番地を計算し、
						int i = maskX * y + x;
						
						// Skips indices past the end of the pixel array, which the rounded-up
						// blocks on the top rows can reach.
						if (i < maskX * maskY) {
							maskColor[i].a   = alpha; 
							// ここでもGIFを使った時にバグるので、念の為に色も変更する。プレートの本数を増やす時はここもチェックする事。
							maskColor[i].r = maskColor[i].r * alpha;
							maskColor[i].g = maskColor[i].g * alpha;
							maskColor[i].b = maskColor[i].b * alpha;
						}
					}
				}
			}
		}
		
		// ピクセルを反映
		maskTexture.SetPixels(0, 0, maskX, maskY, maskColor);
		maskTexture.Apply();
		// The mask sprite's atlas material now draws the generated texture; MarkAsDirty makes the
		// atlas refresh.
		maskPlateUis.atlas.spriteMaterial.mainTexture = maskTexture;
		maskPlateUis.atlas.MarkAsDirty();

		// Picked up by the next Update, which starts the download.
		flgUpDate = true;
	}

	// hugeプレートのAssetBundle用ロードメソッド
	private IEnumerator HugePlateAssetBundleLoad( string fileName ) {
		
		// Number of frames to wait after the download before showing the plate.
		int cnt = 2;
		GameObject plate = null;
		
		// Load Wait
		while (!Caching.ready) {
			yield return null;
		}
		
		// process
		string url = DefineURL.AssetBundleURL + "hugeplate/" + fileName;
		Utility.Log("Start Load AssetBundle");
		Utility.Log( "URL = " + url );
		// Takes the bundle from the cache when one with this version number is present; otherwise
		// it downloads it.
		WWW www = WWW.LoadFromCacheOrDownload(url,DefineURL.IUnityVersion);
		yield return www;
		AssetBundle AB_HugePlate;
		// load success
		if(www.error == null)
		{
			AB_HugePlate = www.assetBundle;
			plate = setTexture( AB_HugePlate.mainAsset as Texture2D );
		}
		// error
		else
		{
			Utility.Log( www.error );
			Utility.Log( "Hugeplate AssetBundle Load Error" );
			// 失敗した時も終了した事にしてくれないとロードが始まらないので、失敗した時のフラグを立てておく。
			isLoaded = true;
			// エラーが起きたら抜ける
			yield break;
		}
		
		// 読み込みが終わった後も数フレーム待たないと、ロード後に表示されない現象が起きたのでしばらくは様子見
		do {
			// The do-while yields twice, as cnt goes to 1 and then to 0.
			cnt--;
			yield return cnt;
		} while(cnt>0);
		if( plate != null ) {
			plate.SetActive(true);
		}

		Utility.Log("End Load AssetBundle");

		// hugeプレートの位置を設定されている値に戻す。
		goHugePlateRoot.transform.localPosition = rootLocalPos;

		// AssetBundleアンロード
		AB_HugePlate.Unload(true);
		// 不要なアセットはアンロード
		Resources.UnloadUnusedAssets();
		// 読み込みが終わったのでフラグを立てる。
		isLoaded = true;
		yield break;
	}


	private GameObject setTexture(Texture2D src) {
		Utility.Log("HugePlate Texture Set Start");
		// プレート画像が入ったGIFの画像描画コンポーネントを取得
		GameObject plateObj = goHugePlateRoot.transform.Find("HugePlate").gameObject;
		UISprite plateUis = plateObj.GetComponent<UISprite>();
		
		// プレートの画像を縮小し、1024*512の画像で作成する。無劣化表示が出来ないための対処
		int width = src.width;
		int height = src.height;
		
		// Copies the source into a fixed 1024x512 texture at the bottom-left, so the source must
		// fit within that size.
		hugeTexture = new Texture2D(1024, 512, TextureFormat.ARGB32, false);
		hugeTexture.SetPixels(0, 0, width, height, src.GetPixels(0, 0, width, height));
		hugeTexture.Apply();
		
		// GIFの画像を置き換える
		plateUis.atlas.spriteMaterial.mainTexture = hugeTexture;
		plateUis.atlas.MarkAsDirty();

		// GIF画像の初期のスプライトをセットしないと範囲外エラーを吐くので、スプライトを先にセットしておく。
		plateUis.spriteName = "Menu_HugePlate_0000";
		plateObj.SetActive(false);
		return plateObj;
	}

	/// <summary>
	/// Frees both textures created at runtime, then destroys the shared root and clears its static
	/// reference.
	/// </summary>
	private void OnDestroy() {
		// マネージャー移動用対策
		if(hugeTexture != null) {
			Destroy(hugeTexture);
			hugeTexture = null;
		}
		if(maskTexture != null) {
			Destroy(maskTexture);
			maskTexture = null;
		}
		HugePalateDestroy();
		Utility.Log("Menu_ExaHugePlate OnDestroy");
	}
}
