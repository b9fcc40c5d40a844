/*
 * Plays the UFO cut-in that uses the party leader's character texture. InitAnim sets sceneMode
 * before Start: 0 plays the entry animation set and 1 the return set. bgMode picks the noon, dusk
 * or night background, and any unknown value uses night. When the fade animation ends, the game
 * moves to the main menu. Sound parts in the UFO animation play sound effects.
 */
using UnityEngine;
using System.Collections;
using Library_SpriteStudio;
using Library_SpriteStudio.Utility;

public class Menu_EndlessUFO : MonoBehaviour {
	public static int bgMode;
	/// <summary>
	/// Static, so a value set by InitAnim stays in effect for every later instance until changed
	/// again.
	/// </summary>
	private static int sceneMode = 0;


	// Animation
	public GameObject goInAnim;
	public GameObject goInMemoria;
	public GameObject goInFade;
	public GameObject goInUFO;

	private Script_SpriteStudio_Root ssr_in_memoria_anim;
	private Script_SpriteStudio_Root ssr_in_fade_anim;
	private Script_SpriteStudio_Root ssr_in_ufo_anim;

	public GameObject goReturnAnim;
	public GameObject goRetMemoria;
	public GameObject goRetFade;
	public GameObject goRetUFO;

	private Script_SpriteStudio_Root ssr_return_memoria_anim;
	private Script_SpriteStudio_Root ssr_return_fade_anim;
	private Script_SpriteStudio_Root ssr_return_ufo_anim;
	
	// bg
	public UISprite us_bg;


	// 初期化
	//-----------------------------------------------------------------------
	public static void InitAnim( int mode = 0 ){
		sceneMode = mode;
	}
	
	// 開始処理
	//-----------------------------------------------------------------------
	void Start () {
		
		goInAnim.SetActive(false);
		goReturnAnim.SetActive(false);

		switch (bgMode)
		{
			case 0:
				us_bg.spriteName = "UfoEnsyutu_BG_Noon";
				break;
			case 1:
				us_bg.spriteName = "UfoEnsyutu_BG_Dusk";
				break;
			case 2:
				us_bg.spriteName = "UfoEnsyutu_BG_Night";
				break;
			default:
				us_bg.spriteName = "UfoEnsyutu_BG_Night";
				break;
		}

		// Started by name; the animation objects stay inactive until the texture is ready.
		StartCoroutine( "loadTexture" );

		// モーションによってはSEが鳴らないので停止させておく
		SoundDrv.StopBgm();

	}
	
	// 更新処理
	//-----------------------------------------------------------------------
	void Update () {
	}
	
	//-----------------------------------------------------------------------
	// アニメ設定
	private IEnumerator loadTexture() {

		// Stays 0 when there is no endless unit data, and the texture for GID 0 is then requested.
		int GID = 0;
		// Party情報を取得する
		if( MenuCommon.UserUnit_Endless != null && MenuCommon.UserUnit_Endless.PossData != null )
		{
			u_user_party party = MenuCommon.UserUnit_Endless.getCurrentParty();
			GID = MenuCommon.UserUnit_Endless.PossData[ party.chara[ party.LeaderIndex ] ].getGid();
		}

		while (!AssetLoader.IsLoadEnd())
		{
			yield return null;
		}

		Texture2D reading = null;

		// Polls once per frame until the texture is available; while it is null the animation
		// never starts.
		do {
			reading = AssetLoader.GetCharaTexture(GID);

			yield return reading;

		} while( reading == null );

		// A sceneMode other than 0 or 1 activates neither animation set.
		switch (sceneMode)
		{
			case 0:
				goInAnim.SetActive(true);
				ssr_in_memoria_anim = goInMemoria.GetComponentInChildren<Script_SpriteStudio_Root>();
				ssr_in_fade_anim = goInFade.GetComponentInChildren<Script_SpriteStudio_Root>();
				ssr_in_ufo_anim = goInUFO.GetComponentInChildren<Script_SpriteStudio_Root>();
			
				// The leader's texture replaces the first material of the memoria animation.
				ssr_in_memoria_anim.TableMaterial[0].mainTexture = reading;
				ssr_in_fade_anim.FunctionPlayEnd += FunctionCallBackPlayEnd;
				ssr_in_ufo_anim.FunctionUserData += UserDataFunc;
			break;
			case 1:
				goReturnAnim.SetActive(true);
				ssr_return_memoria_anim = goRetMemoria.GetComponentInChildren<Script_SpriteStudio_Root>();
				ssr_return_fade_anim = goRetFade.GetComponentInChildren<Script_SpriteStudio_Root>();
				ssr_return_ufo_anim = goRetUFO.GetComponentInChildren<Script_SpriteStudio_Root>();

				ssr_return_memoria_anim.TableMaterial[0].mainTexture = reading;
				ssr_return_fade_anim.FunctionPlayEnd += FunctionCallBackPlayEnd;
				ssr_return_ufo_anim.FunctionUserData += UserDataFunc;
			break;
		}

		Utility.Log("Menu_EndlessUFO Anim Start : mode = " + sceneMode + " : gid = " + GID);
	}

	// ユーザーデータからの呼び出し
	void UserDataFunc( Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo,
					   int FrameNoDecode, int FrameNoKeyData, Library_SpriteStudio.Data.AttributeUserData Data,
					   bool FlagWayBack )
	{
		Utility.Log("UFO UserDataFunc");

		// Only parts named "Sound" act, passing the user data's Text to SoundDrv.PlaySe as the
		// effect name.
		switch (PartsName) {
		case "UserData":
			Utility.Log("PartsName = UserData");
			break;
		case "Sound":
			Utility.Log("PartsName = Sound");
			SoundDataFunc(Data);
			break;
		}
	}
	
	void SoundDataFunc( Library_SpriteStudio.Data.AttributeUserData ssData ){
		SoundDrv.PlaySe(ssData.Text);
	}

	private bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl)
	{
		Utility.Log("Menu_EndlessUFO Anim End");

		// メインメニューに移行
		SeqList.MainMenu.EntryLoading();
		// Runs after EntryLoading for the main menu has been queued.
		Menu_PartyScript.ReturnFixParty();


		return true;
	}
}
