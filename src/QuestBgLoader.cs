/*
 * Loads one battle background atlas from a cached asset bundle through static calls. BgLoad either
 * starts the load on the live instance or, before one exists, parks the id in mbgLoadReq for
 * Update to start once no load is running. The LoadAssets coroutine fetches the bundle, takes the
 * UIAtlas from prefab BattleBG_NNN, unloads the bundle and raises mIsLoadEnd. Callers poll
 * IsLoadEnd and then read GetAtlas, which stays null after a download error or a missing prefab.
 */
using UnityEngine;
using System.Collections;

public class QuestBgLoader : MonoBehaviour
{
	public		static	GameObject	thisObj;
	public		static	string		mUrl;
	public		static	UIAtlas		sprBg;
	public		static	bool		mIsLoading;
	public		static	bool		mIsLoadEnd;
	private		int					mLoadId;
	private		int					mVersion;


	void Awake()
	{
		Initialize();
	}

  	public void Initialize()
	{
		thisObj		= gameObject;
		sprBg		= null;
	}

  	public void BgLoadSub(int bgId)
	{
		mLoadId		= bgId;

		int			masterId		= AssetLoader.GetMasterId("Quest_BattleBG");
		string		assetDay		= MasterData.AssetData[masterId].AssetDay;
		mVersion					= MasterData.AssetData[masterId].AssetVersion;
		string		assetUrl		= "quest/" + assetDay + "/Quest_BattleBG";
		mUrl						= DefineURL.AssetBundleURL + assetUrl + ".unity3d";

		// Resetting sprBg and mIsLoadEnd after starting the coroutine holds because LoadAssets
		// always yields on the download before it sets them.
		StartCoroutine("LoadAssets");
		sprBg		= null;
		mIsLoadEnd	= false;
	}

  	public static void BgLoad(int bgId)
	{
		if (thisObj == null) {
			mbgLoadReq	= bgId;
			mIsLoadEnd	= false;
			sprBg		= null;
			return;
		}

		thisObj.GetComponent<QuestBgLoader>().BgLoadSub(bgId);
	}

  	public static bool IsLoadEnd()
	{
		return mIsLoadEnd;
	}

	public static UIAtlas GetAtlas()
	{
		return sprBg;
	}

	void Update()
	{
		if (thisObj == null) {
			Initialize();
		}
		if (mIsLoading == true) {
			return;
		}

		if (mbgLoadReq >= 0) {
			BgLoadSub(mbgLoadReq);
			mbgLoadReq	= -1;
		}
	}

	static private	int		mbgLoadReq	= -1;



	public IEnumerator LoadAssets()
	{
		mIsLoading	= true;

		while (Caching.ready == false) {
			yield return null;
		}
		// The cache version is the asset version plus DefineURL.IUnityVersion, so raising either
		// forces a new download.
		WWW				www		= WWW.LoadFromCacheOrDownload(mUrl, mVersion + DefineURL.IUnityVersion);
		yield return www;

		// エラーが発生しているか、確認します。
		if (www.error != null) {
			mIsLoading		= false;
			mIsLoadEnd		= true;
			Utility.Log("Download error:" + www.error + mUrl);
			yield break;
		}

		Utility.Log("Load Success");
		AssetBundle		bundle	= www.assetBundle;
		// The id is zero-padded to three digits, e.g. 7 gives BattleBG_007.prefab.
		string			atlasName	= "BattleBG_" + mLoadId.ToString("000") + ".prefab";
		AssetBundleRequest	request		= bundle.LoadAssetAsync<GameObject>(atlasName);
		yield return request;
		GameObject	bgObj					= request.asset as GameObject;
		if (bgObj != null) {
			sprBg			= bgObj.GetComponent<UIAtlas>();
		}
		// バンドルは解凍しておく
		bundle.Unload(false);
		bundle			= null;

		www.Dispose();

		mIsLoading		= false;
		mIsLoadEnd		= true;
		yield break;
	}
}
