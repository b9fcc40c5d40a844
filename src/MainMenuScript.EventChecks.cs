/*
 * Runs the main menu's start-up chain of server checks and applies the results to shared static
 * state and to the menu's look. The event-open reply sets the event statuses and picks the
 * background music and sprites. In the tutorial it then starts the menu at once; otherwise it
 * fetches the login bonus. That reply fills the daily-bonus, currency, character, item and stock
 * data, then a URL check is started. Connection errors and timeouts show a retry window that calls
 * back by method name and reuses the same API component, and other failures fall back to defaults
 * and move on. The remaining static helpers switch the category label, quest tabs, sub-category
 * frame and selection thumbnail.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class MainMenuScript : MonoBehaviour
{
	// エクスパトリアオープンフラグチェック
	private void checkExabattlia_Success( Dictionary<string, object> ret_data )
	{
		// Handles the event-open check reply. The sections are read in the order exa, endless,
		// chocobo. When both exa and endless report Festival, the endless music and sprites are
		// written later and replace the exa ones. An endless status that is not Festival leaves
		// whatever look the exa section chose.
		if( ret_data.ContainsKey( "retutnData" ) )
		{
			Dictionary<string, object> retutnData = (Dictionary<string, object>)ret_data["retutnData"];

			if( retutnData.ContainsKey( "exa" ) )
			{
				// 開催時
				Dictionary<string, object> exaData = (Dictionary<string, object>)retutnData["exa"];

				// 前回開催フラグ
				if( exaData.ContainsKey( "bef" ) )
				{
					// "bef" is read before open_flg, so the previous-session flag is kept even
					// when open_flg is missing and the status falls back to Unknown.
					BeforeExabattliaEnable = Convert.ToBoolean( exaData["bef"] );
				}
				else
				{
					BeforeExabattliaEnable = false;
				}

				// 開催フラグ
				if( exaData.ContainsKey( "open_flg" ) )
				{
					ExabattliaStatus = Convert.ToInt32( exaData["open_flg"] );

					// Only the Festival value switches to the event music and sprites; every other
					// open_flg value gets the default look. These sprite names and colours match
					// startExabattliaFestival and endExabattlia, so a change to either look must
					// be made everywhere it is written.
					if( ExabattliaStatus == (int)MenuCommon.ExabattliaStatus.Festival )
					{
						SoundDrv.PlayBgm( "plusp_bgm026" );
						generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_Exa";
						generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.47058824f, 0.47058824f, 0.3529412f, 0.11764706f );
						menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_1";
						subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame_Exa";
						scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0f, 0.03137255f, 0.06666667f, 0.6901961f );
					}
					else
					{
						SoundDrv.PlayBgm( "plusp_bgm002" );
						generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_0";
						generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.76862746f, 0.76862746f, 0.88235295f, 0.11764706f );
						menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_0";
						subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame";
						scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0.4509804f, 0.54509807f, 0.654902f, 0.6901961f );
					}
				}
				else
				{
					SoundDrv.PlayBgm( "plusp_bgm002" );
					// Without open_flg only the status is reset here; BeforeExabattliaEnable keeps
					// the value just read from "bef".
					ExabattliaStatus = (int)MenuCommon.ExabattliaStatus.Unknown;
					generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_0";
					generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.76862746f, 0.76862746f, 0.88235295f, 0.11764706f );
					menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_0";
					subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame";
					scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0.4509804f, 0.54509807f, 0.654902f, 0.6901961f );
				}
			}
			else
			{
				// With no "exa" section both the status and the previous-session flag are reset,
				// together with the default look.
				SoundDrv.PlayBgm( "plusp_bgm002" );
				ExabattliaStatus = (int)MenuCommon.ExabattliaStatus.Unknown;
				BeforeExabattliaEnable = false;
				generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_0";
				generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.76862746f, 0.76862746f, 0.88235295f, 0.11764706f );
				menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_0";
				subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame";
				scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0.4509804f, 0.54509807f, 0.654902f, 0.6901961f );
			}

			if( retutnData.ContainsKey( "endless" ) )
			{
				Dictionary<string, object> endlessData = (Dictionary<string, object>)retutnData["endless"];

				// 開催フラグ
				if( endlessData.ContainsKey( "open_flg" ) )
				{
					// If the endless section has no open_flg, EndlessStatus and
					// BeforeEndlessEnable keep their earlier values. They are reset only when the
					// whole "endless" section is absent.
					EndlessStatus = Convert.ToInt32( endlessData["open_flg"] );

					// 前回開催フラグ
					if( endlessData.ContainsKey( "bef" ) )
					{
						BeforeEndlessEnable = Convert.ToBoolean( endlessData["bef"] );
					}
					else
					{
						BeforeEndlessEnable = false;
					}

					if( EndlessStatus == (int)MenuCommon.EndlessStatus.Festival )
					{
						SoundDrv.PlayBgm( "plusp_bgm028" );
						generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_Endless";
						generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.47058824f, 0.47058824f, 0.3529412f, 0.11764706f );
						menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_2";
						subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame_Endless";
						scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0f, 0.03137255f, 0.06666667f, 0.6901961f );
					}
				}
			}
			else
			{
				// Only the endless fields are reset here; the music and sprites chosen by the exa
				// section stay as they are.
				EndlessStatus = (int)MenuCommon.EndlessStatus.Unknown;
				BeforeEndlessEnable = false;
			}

			// チョコボレースオープンフラグ
			if( retutnData.ContainsKey( "chocobo" ) )
			{
				// The chocobo status is stored as the raw open_flg integer and is set to Unknown
				// only when the section is missing.
				Dictionary<string, object> chocoboData = (Dictionary<string, object>)retutnData["chocobo"];
				ChocoboStatus = Convert.ToInt32( chocoboData["open_flg"] );
			}
			else
			{
				ChocoboStatus = (int)MenuCommon.ChocoboStatus.Unknown;
			}
		}
		else
		{
			// Without "retutnData" only the exa state and the look are reset; EndlessStatus and
			// ChocoboStatus keep the values they had.
			SoundDrv.PlayBgm( "plusp_bgm002" );
			ExabattliaStatus = (int)MenuCommon.ExabattliaStatus.Unknown;
			BeforeExabattliaEnable = false;
			generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_0";
			generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.76862746f, 0.76862746f, 0.88235295f, 0.11764706f );
			menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_0";
			subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame";
			scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0.4509804f, 0.54509807f, 0.654902f, 0.6901961f );
		}

		// The checker component is destroyed on this success path and on the non-retry failure
		// path. A retry in startExaOpenCheckAgain calls StartAccess on this same component.
		Destroy( exabattliaOpenChecker );

		// チュートリアルから開始
		if( IsTutorial == true )
		{
			// In the tutorial the login bonus and URL check are not run. exaCheckFlag is set
			// before menuStart, the same two steps finishUrlCheck makes at the end of the longer
			// path.
			exaCheckFlag = true;
			menuStart();
		}
		else
		{
			// Otherwise the chain continues with the login bonus request, whose handlers lead on
			// to checkUrlScheme.
			checkLoginBonus();
		}
	}

	/// <summary>
	/// Handles a failed event-open request. An "isError" or "isTimeout" key is treated as a
	/// connection problem and shows a retry window; any other failure is handled as if no event
	/// were running.
	/// </summary>
	private void checkExabattlia_Failure( Dictionary<string, object> ret_data )
	{
		if( ret_data.ContainsKey( "isError" ) || ret_data.ContainsKey( "isTimeout" ) )
		{
			// "startExaOpenCheckAgain" is passed by name as the button callback, with this object
			// as receiver, so renaming that method means changing this string too.
			Utility.dispUtilityWindow( MenuCommon.WindowType.OK,
								MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error],
								Vector2.zero,
								this.gameObject,
								"startExaOpenCheckAgain",
								"リトライ",
								null,
								null,
								"いいえ",
								false,
								isTriggerWatcher:true
							);
		}
		else
		{
			// Only the exa state and the look are reset here; EndlessStatus and ChocoboStatus are
			// left as they were before the chain moves on to the login bonus.
			SoundDrv.PlayBgm( "plusp_bgm002" );
			ExabattliaStatus = (int)MenuCommon.ExabattliaStatus.Unknown;
			BeforeExabattliaEnable = false;
			Destroy( exabattliaOpenChecker );
			checkLoginBonus();
			generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_0";
			generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.76862746f, 0.76862746f, 0.88235295f, 0.11764706f );
			menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_0";
			subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame";
			scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0.4509804f, 0.54509807f, 0.654902f, 0.6901961f );
		}
	}

	/// <summary>
	/// Retry button callback: hides the window, plays the confirm sound and reissues the same
	/// request with the same handlers on the existing checker component.
	/// </summary>
	private void startExaOpenCheckAgain()
	{
		Utility.HideUtilityWindow();
		SoundDrv.PlaySe( "se1001" );

		exabattliaOpenChecker.StartAccess( DefineURL.EXABATTLIA_CHECK_OPEN, null, checkExabattlia_Success, checkExabattlia_Failure );
	}

	/// <summary>
	/// Static switch to the exa festival look and music, matching the Festival branch of
	/// checkExabattlia_Success; BeforeExabattliaEnable is left unchanged.
	/// </summary>
	public static void startExabattliaFestival()
	{
		ExabattliaStatus = (int)MenuCommon.ExabattliaStatus.Festival;
		SoundDrv.PlayBgm( "plusp_bgm026" );
		generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_Exa";
		generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.47058824f, 0.47058824f, 0.3529412f, 0.11764706f );
		menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_1";
		subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame_Exa";
		scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0f, 0.03137255f, 0.06666667f, 0.6901961f );
	}

	/// <summary>
	/// Static reversal of startExabattliaFestival: the status goes to Unknown, with the default
	/// music, sprites and colours.
	/// </summary>
	public static void endExabattlia()
	{
		ExabattliaStatus = (int)MenuCommon.ExabattliaStatus.Unknown;
		SoundDrv.PlayBgm( "plusp_bgm002" );
		generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/Menu_BG" ).GetComponent<UISprite>().spriteName = "Menu_BG_0";
		generalofMenu.transform.Find( "Menu BG/BG Camera/Anchor/BG/CrystalPlate" ).GetComponent<UISprite>().color = new Color( 0.76862746f, 0.76862746f, 0.88235295f, 0.11764706f );
		menuHeaderObject.transform.Find( "Menu_Header_0" ).GetComponent<UISprite>().spriteName = "Menu_Header_0";
		subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = "Menu_CategoryFrame";
		scrollActivityObject.transform.Find( "Menu_ScrollActivity" ).GetComponent<UISprite>().color = new Color( 0.4509804f, 0.54509807f, 0.654902f, 0.6901961f );
	}

	/// <summary>
	/// Clears the four menu display flags before showing the version error. The window's "はい"
	/// button then calls returnToTitle on mainMenuScriptObject, since this static method has no
	/// instance of its own.
	/// </summary>
	public static void gotoFestaError()
	{
		isMenuWindowDisplay = false;
		bodySceneChangeFlag = false;
		isMysticWindowDisplay = false;
		isLeaderSettingDisplay = false;
		dispMenuWindow( MenuCommon.WindowType.OK,
						MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Festa_Version_Error],
						Vector2.zero,
						mainMenuScriptObject,
						"returnToTitle",
						"はい",
						null,
						null,
						"いいえ",
						false
		);
	}

	/// <summary>
	/// Same steps as gotoFestaError; only the window text key differs.
	/// </summary>
	public static void gotoFestaEndError()
	{
		isMenuWindowDisplay = false;
		bodySceneChangeFlag = false;
		isMysticWindowDisplay = false;
		isLeaderSettingDisplay = false;
		dispMenuWindow( MenuCommon.WindowType.OK,
						MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Festa_Version_End_Error],
						Vector2.zero,
						mainMenuScriptObject,
						"returnToTitle",
						"はい",
						null,
						null,
						"いいえ",
						false
		);
	}

	/// <summary>
	/// Calls Menu_PartyScript.ReturnFixParty first, then closes the window and calls
	/// dispMenuInputMask before the title sequence starts loading.
	/// </summary>
	private void returnToTitle()
	{
		SoundDrv.PlaySe( "se1001" );
		Menu_PartyScript.ReturnFixParty();
		closeMenuWindow();
		dispMenuInputMask();
		SeqList.Title.EntryLoading();
	}
	
	/// <summary>
	/// Same steps as returnToTitle without the party step, loading the maker logo sequence instead.
	/// </summary>
	private void returnToLogo()
	{
		SoundDrv.PlaySe( "se1001" );
		closeMenuWindow();
		dispMenuInputMask();
		SeqList.Menu_MakerLogo.EntryLoading();
	}
	
	// ログインボーナスチェックAPI発行
	private void checkLoginBonus()
	{
		// A new API_Access component is added on each call and kept in loginBonusChecker, so the
		// retry path can reuse it and the handlers can destroy it.
		loginBonusChecker = gameObject.AddComponent<API_Access>();
		loginBonusChecker.StartAccess( DefineURL.LOGINBONUS_GET, null, checkLoginBonus_Success, checkLoginBonus_Failure );
	}
	
	/// <summary>
	/// Reads the login bonus reply into static fields of Menu_DailyBonusScript and MenuCommon. When
	/// "errorCode" is present all parsing is skipped, but the URL check still starts and the
	/// checker is still destroyed.
	/// </summary>
	private void checkLoginBonus_Success( Dictionary<string, object> ret_data )
	{
		if( !ret_data.ContainsKey( "errorCode" ) )
		{
			// The main bonus is read from "returnDat", which must hold "prize", "login_num" and
			// "all_prize"; the special bonuses come from "returnDat2" further down.
			Dictionary<string, object> dict				= (Dictionary<string, object>)ret_data["returnDat"];	// ログインボーナス情報
			Dictionary<string, object> prize_dict		= (Dictionary<string, object>)dict["prize"];			// プレゼント情報
			Menu_DailyBonusScript.BonusType				= (Define.eItemType)Convert.ToInt32( prize_dict["obj_kind"] );	// プレゼント種類
			Menu_DailyBonusScript.BonusID				= Convert.ToInt32( prize_dict["obj_id"] );							// プレゼントID
			Menu_DailyBonusScript.BonusAmount			= Convert.ToInt32( prize_dict["obj_amount"] );						// プレゼント数
			Menu_DailyBonusScript.LoginCount			= Convert.ToInt32( dict["login_num"] );								// ログイン回数

			// 報酬リスト登録
			Menu_DailyBonusScript.PrizeDataSet = new List<Menu_DailyBonusScript.PrizeData>();
			// PrizeDataSet was just replaced with a new list, so the entries of a second reply do
			// not mix with those of the first.
			Dictionary<string, object>[] prize_dict_array = (Dictionary<string, object>[])dict["all_prize"];	// 全プレゼント情報
			foreach( Dictionary<string, object> get_data in prize_dict_array )
			{
				Menu_DailyBonusScript.PrizeData set_data = new Menu_DailyBonusScript.PrizeData();
				set_data.type = (Define.eItemType)Convert.ToInt32( get_data["kind"] );
				set_data.id = Convert.ToInt32( get_data["id"] );
				set_data.amount = Convert.ToInt32( get_data["num"] );
				Menu_DailyBonusScript.PrizeDataSet.Add( set_data );
			}

			// スペシャルボーナス領域初期化
			Menu_DailyBonusScript.BonusType_Special			= new List<Define.eItemType>();
			// The nine special lists are recreated on each reply and filled in step, one entry per
			// element of "returnDat2", so index i of every list describes the same special bonus.
			// A new list must also be filled in the loop below to keep the indexes aligned.
			Menu_DailyBonusScript.BonusID_Special			= new List<int>();
			Menu_DailyBonusScript.BonusAmount_Special		= new List<int>();
			Menu_DailyBonusScript.LoginCount_Special		= new List<int>();
			Menu_DailyBonusScript.PrizeDataSet_Special		= new List<List<Menu_DailyBonusScript.PrizeData>>();
			Menu_DailyBonusScript.CardID_Special			= new List<int>();
			Menu_DailyBonusScript.IsRookie_Special			= new List<bool>();
			Menu_DailyBonusScript.RookieDay_Special			= new List<int>();
			Menu_DailyBonusScript.IsNewRookie_Special		= new List<bool>();

			if( ret_data.ContainsKey( "returnDat2" ) )
			{
				Dictionary<string, object>[] dict_array = (Dictionary<string, object>[])ret_data["returnDat2"];
				foreach( Dictionary<string, object> get in dict_array )
				{
					Dictionary<string, object> prize_dict2		= (Dictionary<string, object>)get["prize"];									// プレゼント情報
					Define.eItemType			type			= (Define.eItemType)Convert.ToInt32( prize_dict2["obj_kind"] );	// プレゼント種類
					int							id				= Convert.ToInt32( prize_dict2["obj_id"] );						// プレゼントID
					int							amount			= Convert.ToInt32( prize_dict2["obj_amount"] );					// プレゼント数
					int							card_id			= Convert.ToInt32( get["card_id"] );
					// "rookie" is true only for the value 1, so 0 or 2 give false. A missing
					// "rookie_day" gives 0 and a missing "new_rookie" gives false.
					bool						isRookie		= Convert.ToInt32( get["rookie"] ) == 1;
					int							rookieDay		= get.ContainsKey( "rookie_day" ) ? Convert.ToInt32( get["rookie_day"] ) : 0;
					bool						isNewRookie		= get.ContainsKey( "new_rookie" ) ? Convert.ToInt32( get["new_rookie"] ) == 1 : false;

					Menu_DailyBonusScript.BonusType_Special.Add( type );
					Menu_DailyBonusScript.BonusID_Special.Add( id );
					Menu_DailyBonusScript.BonusAmount_Special.Add( amount );
					Menu_DailyBonusScript.LoginCount_Special.Add( Convert.ToInt32( get["login_num"] ) );
					Menu_DailyBonusScript.CardID_Special.Add( card_id );
					Menu_DailyBonusScript.IsRookie_Special.Add( isRookie );
					Menu_DailyBonusScript.RookieDay_Special.Add( rookieDay );
					Menu_DailyBonusScript.IsNewRookie_Special.Add( isNewRookie );

					// 報酬リスト登録
					List<Menu_DailyBonusScript.PrizeData> list = new List<Menu_DailyBonusScript.PrizeData>();
					Dictionary<string, object>[] prize_dict_array2 = (Dictionary<string, object>[])get["all_prize"];	// 全プレゼント情報
					foreach( Dictionary<string, object> prize_data in prize_dict_array2 )
					{
						Menu_DailyBonusScript.PrizeData set_data = new Menu_DailyBonusScript.PrizeData();
						set_data.type = (Define.eItemType)Convert.ToInt32( prize_data["kind"] );
						set_data.id = Convert.ToInt32( prize_data["id"] );
						set_data.amount = Convert.ToInt32( prize_data["num"] );
						list.Add( set_data );
					}
					// Each special bonus's full prize list is added at the same index as its other
					// fields.
					Menu_DailyBonusScript.PrizeDataSet_Special.Add( list );
				}
			}

			// "login_num" at the top level is the running total, separate from the per-bonus login
			// counts read above.
			Menu_DailyBonusScript.LoginNum				= Convert.ToInt32( ret_data["login_num"] );							// 累計ログイン回数
			
			// UserPoint
			MenuCommon.UserPoint.Gil					= Convert.ToInt32( ret_data["gil"] );								// ギル
			string[] ary								= (string[])ret_data["element"];						// エレメント
			// Exactly six element values are copied from the string array, indexes 0 to 5, into
			// UserPoint.Element.
			for( int i = 0; i < 6; i++ )
			{
				MenuCommon.UserPoint.Element[i]			= Convert.ToInt32( ary[i] );
			}
			MenuCommon.UserPoint.Gem					= Convert.ToInt32( ret_data["gem"] );								// ジェム
			// Set once gil, elements and gem are written, so the menu can refresh its displayed
			// numbers.
			MenuUINumUpdate = true;

			MenuCommon.UserPoint.FriendPoint			= Convert.ToInt32( ret_data["ep"] );								// フレンドポイント
			MenuCommon.UserPoint.MogNut					= Convert.ToInt32( ret_data["mog_nut"] );							// モグヌット


			// キャラクタセットアップ処理
			if( ret_data.ContainsKey( "char_data" ) )
			{

				Utility.Log( ret_data["char_data"].GetType() );
				Dictionary<string, object>[] dict_array2	= (Dictionary<string, object>[])ret_data["char_data"];				// キャラクタ
				foreach( Dictionary<string, object> get in dict_array2 )
				{
					// Each character entry is passed whole to MenuCommon.getCharacterForLocal.
					MenuCommon.getCharacterForLocal( get );
				}
			}

			// アイテムセットアップ処理
			if( ret_data.ContainsKey( "item_data" ) )
			{
				
				Utility.Log( ret_data["item_data"].GetType() );
				Dictionary<string, object>[] dict_array3	= (Dictionary<string, object>[])ret_data["item_data"];	// アイテム
				foreach( Dictionary<string, object> get in dict_array3 )
				{
					int									get_iid		= Convert.ToInt32( get["iid"] );					// iid
					int									kind		= Convert.ToInt32( get["kind"] );					// kind

					// Kind 0 maps to weapon, 2 to ability and 3 to material. Any other kind, such
					// as 1, stays none and is still passed on. Each item is added with count 1,
					// its "id" converted to a string, an empty string and 0.
					Define.eItemType					item_type	= Define.eItemType.none;
					// kindから、武器・アビリティ・素材の何れかを選択
					switch( kind )
					{
						case 0:
						item_type = Define.eItemType.weapon;
						break;
						
						case 2:
						item_type = Define.eItemType.ability;
						break;
						
						case 3:
						item_type = Define.eItemType.material;
						break;
					}
					// u_itemに設定データを書き込み格納
					ItemCommon.AddItemDefault( item_type, get_iid, 1, Convert.ToString( get["id"] ), string.Empty, 0 );
				}
			}

			// ストックアイテムセットアップ処理
			if( ret_data.ContainsKey( "stock_data" ) )
			{
				Dictionary<string, object>[] dict_array4	= (Dictionary<string, object>[])ret_data["stock_data"];
				foreach( Dictionary<string, object> get in dict_array4 )
				{
					// Each stock entry is passed whole to u_stock.setLocal.
					u_stock.setLocal( get );
				}
			}

			// フレンド受け取りボーナス
			Menu_DailyBonusScript.FriendNum				= Convert.ToInt32( ret_data["friend_count"] );						// フレンド申請済数
			Menu_DailyBonusScript.TakeNum				= Convert.ToInt32( ret_data["friend_all_count"] );					// 受け取り数
			Menu_DailyBonusScript.GetEpNum				= Convert.ToInt32( ret_data["friend_take_ep"] );					// 受け取れるフレポイ
			Menu_DailyBonusScript.BaseTakeEp			= Convert.ToInt32( ret_data["base_take_ep"] );						// 受け取りフレポイ
			// IsNoFriend depends only on GetEpNum: 0 gives true, and any other value, such as 5,
			// gives false. The endless flag below follows the same rule from GetEpNumEndless.
			if( Menu_DailyBonusScript.GetEpNum == 0 )
			{
				Menu_DailyBonusScript.IsNoFriend		= true;
			}
			else
			{
				Menu_DailyBonusScript.IsNoFriend		= false;
			}

			Menu_DailyBonusScript.FriendNumEndless		= Convert.ToInt32( ret_data["friend_count_endless"] );				// フレンド申請済数
			Menu_DailyBonusScript.TakeNumEndless		= Convert.ToInt32( ret_data["friend_all_count_endless"] );			// 受け取り数
			Menu_DailyBonusScript.GetEpNumEndless		= Convert.ToInt32( ret_data["friend_take_ep_endless"] );			// 受け取れるフレポイ
			Menu_DailyBonusScript.BaseTakeEpEndless		= Convert.ToInt32( ret_data["base_take_ep_endless"] );				// 受け取りフレポイ
			if( Menu_DailyBonusScript.GetEpNumEndless == 0 )
			{
				Menu_DailyBonusScript.IsNoFriendEndless	= true;
			}
			else
			{
				Menu_DailyBonusScript.IsNoFriendEndless	= false;
			}

			if( ret_data.ContainsKey( "character_inventory_quest" ) )
			{
				// The two inventory sizes are updated only when their keys are present; otherwise
				// the earlier values stay.
				MenuCommon.UserUnit.InventoryNum_Quest = Convert.ToInt32( ret_data["character_inventory_quest"] );
			}

			if( ret_data.ContainsKey( "item_inventory_quest" ) )
			{
				MenuCommon.UserItem.InventoryNum_Quest = Convert.ToInt32( ret_data["item_inventory_quest"] );
			}

			// Set only after a reply without an error code, so a failed or errored request leaves
			// this flag as it was.
			MenuCommon.DispDailyBonus						= true;
		}

		// Runs for both the parsed reply and the error-code reply; checkUrlScheme is started
		// before the checker is destroyed.
		checkUrlScheme();

		Destroy( loginBonusChecker );
	}
	
	/// <summary>
	/// Handles a failed login bonus request. Connection errors and timeouts offer a retry; anything
	/// else skips the bonus and continues the chain.
	/// </summary>
	private void checkLoginBonus_Failure( Dictionary<string, object> ret_data )
	{
		// 通信エラー:リトライ
		if( ret_data.ContainsKey( "isError" ) || ret_data.ContainsKey( "isTimeout" ) )
		{
			// The retry names "startLoginBonusCheckAgain" as a string callback, so that method and
			// this string must be renamed together.
			Utility.dispUtilityWindow( MenuCommon.WindowType.OK,
								MenuCommon.WindowTextDataDict[(int)MenuCommon.WindowTextKey.Connection_Error],
								Vector2.zero,
								this.gameObject,
								"startLoginBonusCheckAgain",
								"リトライ",
								null,
								null,
								"いいえ",
								false,
								isTriggerWatcher:true
							);
		}
		// 異常エラー or エラーコードの取得:無視
		else
		{
			// No daily bonus data is set on this path, and the chain continues with the URL check.
			Destroy( loginBonusChecker );
			checkUrlScheme();
		}
	}
	
	/// <summary>
	/// Reuses the loginBonusChecker that the failure handler left in place when it offered the
	/// retry.
	/// </summary>
	private void startLoginBonusCheckAgain()
	{
		Utility.HideUtilityWindow();
		SoundDrv.PlaySe( "se1001" );
		
		loginBonusChecker.StartAccess( DefineURL.LOGINBONUS_GET, null, checkLoginBonus_Success, checkLoginBonus_Failure );
	}
	
	private void checkUrlScheme()
	{
		// Creates a separate GameObject named "checkurl_apiobj" carrying EventParam_checkurl and
		// hands this script to startGet, giving the check a reference back to this instance.
		GameObject apiObj = new GameObject( "checkurl_apiobj" );
		EventParam_checkurl checkParamscrp = apiObj.AddComponent<EventParam_checkurl>();
		checkParamscrp.startGet( this );
	}
	
	/// <summary>
	/// Public end point of the non-tutorial chain; it makes the same two steps as the tutorial
	/// branch of checkExabattlia_Success.
	/// </summary>
	public void finishUrlCheck()
	{
		exaCheckFlag = true;
		menuStart();
	}
	
	public void setMenuAnnounce()
	{
		// The announcement starts only when EventAnnounce.haveAnnounce is set; otherwise nothing
		// happens.
		if( EventAnnounce.haveAnnounce )
		{
			announceObject.StartEventAnnounce();
		}
	}
	
	public static void setAllMenuActive( bool active )
	{
		// Shows or hides the whole menu through its root object generalofMenu.
		generalofMenu.SetActive( active );
	}
	
	public static void changeCategory( MenuCommon.MenuType type )
	{
		// The category is stored before the label is set. The label text comes from
		// CategoryNameDict, indexed by the enum's integer value.
		MenuCommon.nowCategory = type;
		
		Utility.Log( "ChangeCategory : " + MenuCommon.nowCategory );
		
		UILabel categoryLab = categoryObject.transform.Find( "CategoryTextFont" ).GetComponent<UILabel>();
		categoryLab.text = MenuCommon.CategoryNameDict[(int)type];
	}
	
	public static void changeQuestCategory( MenuCommon.QuestType type )
	{
		// The Gil tab needs rank 30: at rank 29 a Gil request becomes Normal, and at rank 30 or
		// more it stays Gil.
		if( type == MenuCommon.QuestType.Gil &&
			MenuCommon.UserCore.Rank < 30 )
		{
			// レベルが足りない場合は、回数付きクエストに戻す
			type = MenuCommon.QuestType.Normal;
		}
		
		MenuCommon.nowQuestCategorie = type;
		
		GameObject normal_on = questTabObject.transform.Find( "Normal/On" ).gameObject;
		GameObject normal_off = questTabObject.transform.Find( "Normal/Off" ).gameObject;
		GameObject special_on = questTabObject.transform.Find( "Special/On" ).gameObject;
		GameObject special_off = questTabObject.transform.Find( "Special/Off" ).gameObject;
		GameObject gil_on = questTabObject.transform.Find( "Gil/On" ).gameObject;
		GameObject gil_off = questTabObject.transform.Find( "Gil/Off" ).gameObject;
		GameObject gil_rank = questTabObject.transform.Find( "Gil/Rank" ).gameObject;
		GameObject gil_lock = questTabObject.transform.Find( "Gil/Lock" ).gameObject;
		
		// The lock widgets follow the same rank-30 threshold, disabling the Gil Off tab and
		// showing the rank and lock marks below that rank.
		if( MenuCommon.UserCore.Rank < 30 )
		{
			gil_off.GetComponent<ItemTemplateEnabledManager>().setEnabled( false );
			gil_rank.SetActive( true );
			gil_lock.SetActive( true );
		}
		else
		{
			gil_off.GetComponent<ItemTemplateEnabledManager>().setEnabled( true );
			gil_rank.SetActive( false );
			gil_lock.SetActive( false );
		}
		
		// Each case shows the On object of exactly one tab and the Off objects of the other two. A
		// type not listed leaves the tabs as they were.
		switch( type )
		{
			case MenuCommon.QuestType.Normal:
			{
				normal_on.SetActive( true );
				normal_off.SetActive( false );
				special_on.SetActive( false );
				special_off.SetActive( true );
				gil_on.SetActive( false );
				gil_off.SetActive( true );
			}
			break;
			
			case MenuCommon.QuestType.Special:
			{
				normal_on.SetActive( false );
				normal_off.SetActive( true );
				special_on.SetActive( true );
				special_off.SetActive( false );
				gil_on.SetActive( false );
				gil_off.SetActive( true );
			}
			break;
			
			case MenuCommon.QuestType.Gil:
			{
				normal_on.SetActive( false );
				normal_off.SetActive( true );
				special_on.SetActive( false );
				special_off.SetActive( true );
				gil_on.SetActive( true );
				gil_off.SetActive( false );
			}
			break;
		}
	}
	
	public static void setSubCategoryName( string name, bool is_support = false )
	{
		UILabel label = subCategoryObject.transform.Find( "SubCategoryLabel" ).GetComponent<UILabel>();
		label.text = name;

		// The frame sprite is reset on every call. This replaces an event frame such as
		// Menu_CategoryFrame_Exa, set by the event check, with either the support frame or the
		// default frame.
		subCategoryObject.transform.Find( "Menu_SubcategoryFrame" ).GetComponent<UISprite>().spriteName = is_support == true ? "Menu_CategoryFrame_Support" : "Menu_CategoryFrame";
	}
	
	/// <summary>
	/// Shows one thumbnail chosen by priority: character first, then item, then stock, hiding the
	/// other view. With all three null, both views are hidden.
	/// </summary>
	public static void setSelectThumbnail( u_character char_data, u_item item_data, u_stock stock_data )
	{
		if( char_data != null )
		{
			GameObject character = selectThumbnailObject.transform.Find( "Character" ).gameObject;
			character.SetActive( true );
			selectThumbnailObject.transform.Find( "ItemThumbnail" ).gameObject.SetActive( false );
			character.GetComponent<UISprite>().atlas = AssetLoader.GetCharaAtlas();
			// The sprite name pads the gid to three digits, so gid 7 gives "Menu_Job_007_0".
			character.GetComponent<UISprite>().spriteName = string.Format( "Menu_Job_{0:D3}_0", char_data.getGid() );
		}
		else if( item_data != null )
		{
			GameObject thumbnail = selectThumbnailObject.transform.Find( "ItemThumbnail" ).gameObject;
			thumbnail.SetActive( true );
			selectThumbnailObject.transform.Find( "Character" ).gameObject.SetActive( false );
			selectThumbnailObject.transform.Find( "ItemThumbnail" ).GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
			selectThumbnailObject.transform.Find( "ItemThumbnail" ).gameObject.GetComponent<UISlicedSprite>().spriteName = item_data.getIconName();
		}
		else if( stock_data != null )
		{
			GameObject thumbnail = selectThumbnailObject.transform.Find( "ItemThumbnail" ).gameObject;
			thumbnail.SetActive( true );
			selectThumbnailObject.transform.Find( "Character" ).gameObject.SetActive( false );
			selectThumbnailObject.transform.Find( "ItemThumbnail" ).GetComponent<UISprite>().atlas = AssetLoader.GetItemAtlas();
			// Stock icons come from MenuCommon.GetIconSprName with the Stock item type and the
			// stock's Iid, while items use their own getIconName.
			selectThumbnailObject.transform.Find( "ItemThumbnail" ).gameObject.GetComponent<UISlicedSprite>().spriteName = MenuCommon.GetIconSprName( (int)MenuCommon.ItemType.Stock, stock_data.Iid );
		}
		else
		{
			selectThumbnailObject.transform.Find( "ItemThumbnail" ).gameObject.SetActive( false );
			selectThumbnailObject.transform.Find( "Character" ).gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Plays the confirm sound, then pops one level through pushBackButton_Pop(1);
	/// pushBackButtonNoSE makes the same pop without the sound.
	/// </summary>
	public void pushBackButton()
	{
		SoundDrv.PlaySe( "se1001" );

		pushBackButton_Pop( 1 );
	}
	
	public void pushBackButtonNoSE()
	{
		pushBackButton_Pop( 1 );
	}
}
