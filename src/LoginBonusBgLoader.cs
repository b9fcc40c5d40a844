/*
 * Loads a daily bonus background atlas from an asset bundle and exposes the result through static
 * fields. Callers poll IsLoadEnd, then read GetAtlas. BgLoad forwards to the registered instance.
 * If no instance is registered yet, it stores the id in mbgLoadReq, and Update starts that load
 * once no load is running. LoadAssets fetches the bundle, reading a cached copy where one is kept
 * under the master-data version, then loads the prefab for the requested id. It sets mIsLoadEnd on
 * both success and error.
 */
using UnityEngine;
using System.Collections;

public class LoginBonusBgLoader : MonoBehaviour {
#region 変数
	public static GameObject thisObj;
	public static string mUrl;
	public static UIAtlas sprBg;
	public static bool mIsLoading;
	public static bool mIsLoadEnd;
	private int mLoadId;
	private int mVersion;
#endregion
#region MonoBehaviourメソッド
	void Awake ()
	{
		Initialize();
	}
#endregion
#region 独自メソッド
	public void Initialize()
	{
		thisObj = gameObject;
		sprBg = null;
	}
	
	public void BgLoadSub(int bgId)
	{
		mLoadId = bgId;
		int masterId = AssetLoader.GetMasterId("Menu_DailyBonusBG");
		string folderName = MasterData.AssetData[masterId].AssetDay;
		mVersion = MasterData.AssetData[masterId].AssetVersion;
		string assetName = "menu/" + folderName + "/" + "Menu_DailyBonusBG";
		// Builds AssetBundleURL followed by "menu/", the AssetDay folder,
		// "/Menu_DailyBonusBG.unity3d".
		mUrl = DefineURL.AssetBundleURL + assetName + ".unity3d";
		StartCoroutine ("LoadAssets");
		
		// These resets still come before any completion, because the coroutine always yields on
		// the download before it sets mIsLoadEnd.
		sprBg = null;
		mIsLoadEnd = false;
	}
	
	static int mbgLoadReq = -1;
	public static void BgLoad(int bgId)
	{
		if(thisObj == null){
			// Only the latest pending id is kept, since a second call overwrites the first.
			mbgLoadReq = bgId;
			mIsLoadEnd = false;
			sprBg = null;
			return;
		}
		thisObj.GetComponent<LoginBonusBgLoader>().BgLoadSub(bgId);
	}
	
	public static bool IsLoadEnd()
	{
		return mIsLoadEnd;
	}
	
	public static UIAtlas GetAtlas()
	{
		return sprBg;
	}
	
	void Update ()
	{
		if(thisObj == null){
			Initialize();
		}
		if (mIsLoading)
		{
			return;
		}
		// A value of -1 means no request is waiting.
		if(mbgLoadReq >= 0){
			BgLoadSub(mbgLoadReq);
			mbgLoadReq = -1;
		}
	}
	
	public IEnumerator LoadAssets ()
	{
		mIsLoading = true;
		while (!Caching.ready)
		{
			yield return null;
		}
		
		// The cache version is mVersion plus DefineURL.IUnityVersion. A different sum makes
		// LoadFromCacheOrDownload fetch anew instead of using the cached copy.
		WWW www = WWW.LoadFromCacheOrDownload(mUrl, mVersion + DefineURL.IUnityVersion);
		yield return www;
		
		// On error, mIsLoadEnd becomes true while sprBg stays null, so callers must handle a null
		// atlas.
		if( www.error != null )
		{
			mIsLoading = false;
			mIsLoadEnd = true;
			Utility.Log("Download error:" + www.error + mUrl);
			yield break;
		}
		Utility.Log("Load Success");
		
		//AssetBundleからアトラスを取得
		AssetBundle bundle = www.assetBundle;
		// The D3 format zero-pads the id, so id 7 gives "DailyBonusBG_007.prefab".
		string atlasName = string.Format("DailyBonusBG_{0:D3}.prefab", mLoadId);
		AssetBundleRequest request = bundle.LoadAssetAsync(atlasName, typeof(GameObject));
		yield return request;
		sprBg = ((GameObject)request.asset).GetComponent<UIAtlas>();
		// Unload(false) releases the bundle but keeps the atlas that was already loaded from it.
		bundle.Unload(false);	//全然使用していないが、念の為アトラスのUnLoad実行
		
		bundle = null;
		www.Dispose();
		
		mIsLoadEnd = true;
		mIsLoading = false;
		
		yield break;
	}
	
#endregion
}
