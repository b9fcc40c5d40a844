/*
 * Downloads, or loads from cache, the asset bundle named fileName under the endlesstitle path. Its
 * main texture is copied into a new 1024×512 texture that becomes the TitlePict sprite's atlas
 * texture, and the sprite is shown two frames later. The static isLoaded is false while loading
 * and true once loading ends or the download fails, so callers can poll it.
 */
using UnityEngine;
using System.Collections;

public class Menu_EndlessTitlePict : MonoBehaviour {

	public static bool isLoaded;
	
	private Texture2D tex2d;
	
	public void Load(string fileName)
	{
		isLoaded = false;
		StartCoroutine(HugePlateAssetBundleLoad(fileName));
	}
	
	// AssetLoad
	private IEnumerator HugePlateAssetBundleLoad(string fileName)
	{
		int cnt = 2;
		while (!Caching.ready)
		{
			yield return null;
		}
		GameObject goPic = null;

		string URL = DefineURL.AssetBundleURL + "endlesstitle/" +  fileName;
		Utility.Log("Start Load AssetBundle");
		Utility.Log("URL = "+URL);
		
		// Cached bundles are looked up by URL and DefineURL.IUnityVersion.
		WWW www = WWW.LoadFromCacheOrDownload(URL, DefineURL.IUnityVersion);
		yield return www;
		
		AssetBundle asset;
		if (www.error == null)
		{
			asset = www.assetBundle;
			goPic = setTexture( asset.mainAsset as Texture2D);
		}
		else
		{
			Utility.Log(www.error);
			Utility.Log("endlesstitle AssetBundle Load Error");
			isLoaded = true;
			yield break;
		}
		// Waits two frames after setting the texture before showing the sprite.
		do
		{
			--cnt;
			yield return cnt;
		} while (cnt>0);
		
		// 表示する
		if( goPic != null )
		{
			goPic.SetActive(true);
		}

		Utility.Log("End Load AssetBundle");

		// Unloading the bundle's assets leaves tex2d intact, because tex2d is a separate texture
		// built from copied pixels.
		asset.Unload(true);
		Resources.UnloadUnusedAssets();
		isLoaded = true;
	}

	// Textureを破棄する
	private void DestroyTexture()
	{
		Utility.Log("DestroyTexture");
		if (tex2d != null)
		{
			Destroy(tex2d);
			tex2d = null;
			Utility.Log("Destroy tex2d");
		}
		
	}
	
	private GameObject setTexture(Texture2D src)
	{
		Utility.Log("HugePlate Texture Set Start");
		DestroyTexture();
		
		GameObject goPanel = gameObject.transform.Find("TitlePict").gameObject;
		UISprite uiSprite = goPanel.GetComponent<UISprite>();
		
		Utility.Log("size x=" + src.width + " : size y=" + src.height);

		int nPlateW = src.width;
		int nPlateH = src.height;

		// The source is copied into the lower-left corner, so its width and height must fit within
		// 1024 and 512.
		tex2d = new Texture2D(1024, 512, TextureFormat.ARGB32, false);

		tex2d.SetPixels(0, 0, nPlateW, nPlateH, src.GetPixels(0, 0, nPlateW, nPlateH));

		tex2d.Apply();

		uiSprite.atlas.spriteMaterial.mainTexture = tex2d;
		uiSprite.atlas.MarkAsDirty();
		uiSprite.spriteName = "Menu_Endless_TitlePict_0000";
		// Scaling by the pixel size draws the picture at its native size.
		goPanel.transform.localScale = new Vector3(nPlateW,nPlateH,1);
		goPanel.SetActive(false);

		return goPanel;
	}
	
	private void OnDestroy()
	{
		DestroyTexture();
		Resources.UnloadUnusedAssets();
		
	}
}
