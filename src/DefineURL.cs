/*
 * Builds game-server addresses by joining one base address with a fixed relative path, so pointing
 * the client at another server needs only the GAME_SERVER_URL environment variable. The base is
 * recomputed inside ServerURL on every read and nothing is cached, so each endpoint property reads
 * the environment again whenever it is accessed. Web API paths take the form group/name. The web
 * page entries are either used as they stand or carry composite-format placeholders that callers
 * fill with string.Format before use. OfflineAssetURL is the exception: it points at the local
 * streaming assets folder through a file scheme and ignores the server base.
 */
using System;
using UnityEngine;

/// <summary>
/// Addresses of the game server. Every address is the base ServerURL (env GAME_SERVER_URL, default
/// http://127.0.0.1:8080/) plus a path; the API paths are "group/name", e.g. master/player_lv.
/// </summary>
public static class DefineURL
{
	/// <summary>
	/// Used only when the environment variable is missing or empty. It already ends with a slash,
	/// so the trailing-slash step in ServerURL leaves it unchanged.
	/// </summary>
	const string DefaultServerURL = "http://127.0.0.1:8080/";

	/// <summary>Base address read from the GAME_SERVER_URL setting; always ends with "/".</summary>
	public static string ServerURL
	{
		// There is no backing field, so the value is rebuilt on every access. A change to the
		// process environment made before a property is read shows up in the next address built
		// from it.
		get
		{
			// Environment.GetEnvironmentVariable returns null when the variable is not defined for
			// the process. That null and an empty string both fall through to the default below.
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			// IsNullOrEmpty is needed rather than a null check alone, because an empty value would
			// otherwise become a base of just "/" and every endpoint would turn into a bare
			// relative path.
			if (string.IsNullOrEmpty(url))
			{
				url = DefaultServerURL;
			}
			// Every endpoint path below is written without a leading slash, so the base must end
			// with one for concatenation to give a valid address. Example: a value ending in
			// "/game" becomes ".../game/", and the player level table is then fetched from
			// ".../game/master/player_lv". A value already ending in "/" is returned as is. At
			// most one slash is added and none is removed.
			return url.EndsWith("/") ? url : url + "/";
		}
	}

	// 端末種別 (BridgeRegistURL の os)
	public enum BridgeDevice
	{
		/// <summary>
		/// If a caller formats this enum straight into BridgeRegistURL's {2} placeholder,
		/// string.Format writes the member name (IOS). Casting to int first writes the number 1 or
		/// 2.
		/// </summary>
		IOS = 1,
		ANDROID = 2,
	}

	/// <summary>Added to every asset version given to the download cache.</summary>
	public const int IUnityVersion = 0;

	// アセットバンドル
	public static string AssetBundleURL { get { return ServerURL + "assetbundle/"; } }
	// オフライン時のアセット (端末内)
	public static string OfflineAssetURL { get { return "file://" + Application.streamingAssetsPath + "/"; } }

	// Web API
	public static string Bridge_people_login_create { get { return ServerURL + "bridge/people_login_create"; } }
	public static string CHOCOBO_ACTIVE_TRAP { get { return ServerURL + "chocobo/active_trap"; } }
	public static string CHOCOBO_GET_ITEM { get { return ServerURL + "chocobo/get_item"; } }
	public static string CHOCOBO_MAP_TEST { get { return ServerURL + "chocobo/map_test"; } }
	public static string CHOCOBO_TRAP_TEST { get { return ServerURL + "chocobo/trap_test"; } }
	public static string COLLABORATION_ACCEPT_REWARD { get { return ServerURL + "collaboration/accept_reward"; } }
	public static string DAILYQUEST_ACCEPT { get { return ServerURL + "daily_quest/accept"; } }
	public static string DAILYQUEST_CHECK { get { return ServerURL + "daily_quest/check"; } }
	public static string DAILYQUEST_REWARD { get { return ServerURL + "daily_quest/reward"; } }
	/// <summary>
	/// Endless mode entries share the endless/ prefix, and the property name follows the path: for
	/// example, ENDLESS_NEXT_BATTLE maps to endless/next_battle. Following the same pattern keeps
	/// new entries easy to match to server routes.
	/// </summary>
	public static string ENDLESS_BATTLE_END { get { return ServerURL + "endless/battle_end"; } }
	public static string ENDLESS_BLOCK_START { get { return ServerURL + "endless/block_start"; } }
	public static string ENDLESS_ENTRANCE { get { return ServerURL + "endless/entrance"; } }
	public static string ENDLESS_ENTRY { get { return ServerURL + "endless/entry"; } }
	public static string ENDLESS_GET_DEBUG_BATTLE_DATA { get { return ServerURL + "endless/get_debug_battle_data"; } }
	public static string ENDLESS_GET_EVENTINFO { get { return ServerURL + "endless/get_eventinfo"; } }
	public static string ENDLESS_GET_MISSION_LIST { get { return ServerURL + "endless/get_mission_list"; } }
	public static string ENDLESS_GET_MISSION_PERSONAL_DATA { get { return ServerURL + "endless/get_mission_personal_data"; } }
	public static string ENDLESS_GET_MISSION_RANKING_DATA { get { return ServerURL + "endless/get_mission_ranking_data"; } }
	public static string ENDLESS_GET_MISSION_RANKING_LIST { get { return ServerURL + "endless/get_mission_ranking_list"; } }
	public static string ENDLESS_GET_MISSION_RANKING_RANK_LIST { get { return ServerURL + "endless/get_mission_ranking_rank_list"; } }
	public static string ENDLESS_GET_RANKING_DATA { get { return ServerURL + "endless/get_ranking_data"; } }
	public static string ENDLESS_GET_RANKING_LIST { get { return ServerURL + "endless/get_ranking_list"; } }
	public static string ENDLESS_NEXT_BATTLE { get { return ServerURL + "endless/next_battle"; } }
	public static string ENDLESS_RETURN { get { return ServerURL + "endless/return"; } }
	public static string EXABATTLIA_BATTLE_START { get { return ServerURL + "exabattlia/battle_start"; } }
	public static string EXABATTLIA_BATTLE_END { get { return ServerURL + "exabattlia/battle_end"; } }
	public static string EXABATTLIA_BUY_EP { get { return ServerURL + "exabattlia/buy_ep"; } }
	public static string EXABATTLIA_CHECK_OPEN { get { return ServerURL + "exabattlia/check_open"; } }
	public static string EXABATTLIA_ENTRY { get { return ServerURL + "exabattlia/entry"; } }
	public static string EXABATTLIA_GET_RANKING_DATA { get { return ServerURL + "exabattlia/get_ranking_data"; } }
	public static string EXABATTLIA_GET_STATUS { get { return ServerURL + "exabattlia/get_status"; } }
	/// <summary>
	/// From here, several entries use a mixed-case Group_name style whose name does not always
	/// match the path word for word. Item_setequiprow maps to item/set_equip_row, so match server
	/// routes by path, not by property name.
	/// </summary>
	public static string Info_setname { get { return ServerURL + "info/set_name"; } }
	public static string Item_setequiprow { get { return ServerURL + "item/set_equip_row"; } }
	public static string Login_create { get { return ServerURL + "login/create"; } }
	public static string Login_login { get { return ServerURL + "login/login"; } }
	public static string Login_updatecheck { get { return ServerURL + "login/update_check"; } }
	public static string LOGINBONUS_GET { get { return ServerURL + "login_bonus/get"; } }
	public static string MAIL_CHECK { get { return ServerURL + "mail/check"; } }
	/// <summary>
	/// Master table fetches all live under master/ and are named after the table, e.g.
	/// BattleBreakGauge_fetch reads master/battle_break_gauge. Master_fetch points at master/data,
	/// not at a table-named path.
	/// </summary>
	public static string BattleBreakGauge_fetch { get { return ServerURL + "master/battle_break_gauge"; } }
	public static string BattleMemento_fetch { get { return ServerURL + "master/battle_memento"; } }
	public static string BattleMonsterPosition_fetch { get { return ServerURL + "master/battle_monster_position"; } }
	public static string BattlePictlogica_fetch { get { return ServerURL + "master/battle_pictlogica"; } }
	public static string Master_fetch { get { return ServerURL + "master/data"; } }
	public static string FusionDefine_fetch { get { return ServerURL + "master/fusion_define"; } }
	public static string LoginBonus_fetch { get { return ServerURL + "master/login_bonus"; } }
	public static string PictNgQuestion_feath { get { return ServerURL + "master/pict_ng_question"; } }
	public static string Pictlogica_fetch { get { return ServerURL + "master/pictlogica"; } }
	public static string PlayerLv_fetch { get { return ServerURL + "master/player_lv"; } }
	public static string Prize_fetch { get { return ServerURL + "master/prize"; } }
	public static string QuestR_fetch { get { return ServerURL + "master/quest_r"; } }
	public static string QuestS_fetch { get { return ServerURL + "master/quest_s"; } }
	public static string RecipeAlchemy_fetch { get { return ServerURL + "master/recipe_alchemy"; } }
	public static string RecipeFusion_fetch { get { return ServerURL + "master/recipe_fusion"; } }
	public static string UnitAbility_fetch { get { return ServerURL + "master/unit_ability"; } }
	public static string UnitAbilityExp_fetch { get { return ServerURL + "master/unit_ability_exp"; } }
	public static string UnitCharacter_fetch { get { return ServerURL + "master/unit_character"; } }
	public static string UnitCharacterExp_fetch { get { return ServerURL + "master/unit_character_exp"; } }
	public static string UnitCharacterRecipe_fetch { get { return ServerURL + "master/unit_character_recipe"; } }
	public static string UnitCharacterSlot_fetch { get { return ServerURL + "master/unit_character_slot"; } }
	public static string UnitMaterial_fetch { get { return ServerURL + "master/unit_material"; } }
	public static string UnitWeapon_fetch { get { return ServerURL + "master/unit_weapon"; } }
	public static string UnitWeaponExp_fetch { get { return ServerURL + "master/unit_weapon_exp"; } }
	public static string UnitWeaponRecipe_fetch { get { return ServerURL + "master/unit_weapon_recipe"; } }
	public static string UserDefault_fetch { get { return ServerURL + "master/user_default"; } }
	public static string MasterVersion_fetch { get { return ServerURL + "master/version"; } }
	public static string MULTIPLAY_CHECK { get { return ServerURL + "multiplay/check"; } }
	public static string MULTIPLAY_CLOSE { get { return ServerURL + "multiplay/close"; } }
	public static string MULTIPLAY_CORRECT { get { return ServerURL + "multiplay/correct"; } }
	public static string MULTIPLAY_DISCONNECT { get { return ServerURL + "multiplay/disconnect"; } }
	public static string MULTIPLAY_GET_MASTER_URL { get { return ServerURL + "multiplay/get_master_url"; } }
	public static string MULTIPLAY_MATCHING { get { return ServerURL + "multiplay/matching"; } }
	public static string Param_staminarecovery { get { return ServerURL + "param/stamina_recovery"; } }
	public static string Party_getleader { get { return ServerURL + "party/get_leader"; } }
	public static string Party_setcharacter { get { return ServerURL + "party/set_character"; } }
	public static string Party_setleader { get { return ServerURL + "party/set_leader"; } }
	public static string Party_setleaderindex { get { return ServerURL + "party/set_leader_index"; } }
	public static string Party_setsupport { get { return ServerURL + "party/set_support"; } }
	/// <summary>
	/// Plate calls use the lower-case Plate_ style. Underscores between words appear only in the
	/// path (check_mog_bonus), not in the property name.
	/// </summary>
	public static string Plate_chain { get { return ServerURL + "plate/chain"; } }
	public static string Plate_checkmogbonus { get { return ServerURL + "plate/check_mog_bonus"; } }
	public static string Plate_get { get { return ServerURL + "plate/get"; } }
	public static string Plate_newinformation { get { return ServerURL + "plate/new_information"; } }
	public static string Quest_clear { get { return ServerURL + "quest/clear"; } }
	public static string Quest_start { get { return ServerURL + "quest/start"; } }
	public static string Quest_tonzura { get { return ServerURL + "quest/tonzura"; } }

	// Web pages (web view / browser)
	public static string AppSiteURL { get { return ServerURL + "web/app"; } }
	/// <summary>{0}: game id, {1}: device uuid, {2}: BridgeDevice</summary>
	public static string BridgeRegistURL { get { return ServerURL + "bridge/regist?game={0}&uuid={1}&os={2}"; } }
	/// <summary>
	/// Web pages without placeholders can be opened as returned. The ones with {n} markers nearby
	/// need string.Format first, or the braces end up in the address.
	/// </summary>
	public static string ChocoboInfo { get { return ServerURL + "web/chocobo"; } }
	public static string ExabattliaBonusInfo { get { return ServerURL + "web/exabattlia/bonus"; } }
	public static string ExabattliaInfo { get { return ServerURL + "web/exabattlia"; } }
	public static string InviteInfo { get { return ServerURL + "web/invite"; } }
	public static string OtherCredit { get { return ServerURL + "web/credit"; } }
	public static string OtherHelp { get { return ServerURL + "web/help"; } }
	/// <summary>{0}: session id</summary>
	public static string OtherSupport { get { return ServerURL + "web/support?sid={0}"; } }
	public static string OtherUpdate { get { return ServerURL + "web/update"; } }
	public static string PlateLineup { get { return ServerURL + "web/plate/lineup"; } }
	public static string PlateLineup_AllGold { get { return ServerURL + "web/plate/lineup_all_gold"; } }
	public static string PlateLineup_Chaos { get { return ServerURL + "web/plate/lineup_chaos"; } }
	/// <summary>the event's lineup parameter is appended</summary>
	public static string PlateLineup_Gem { get { return ServerURL + "web/plate/lineup_gem?param="; } }
	/// <summary>
	/// Unlike PlateLineup_Gem above, which ends in "?param=" and expects its value appended by
	/// plain concatenation, this lineup page takes no argument.
	/// </summary>
	public static string PlateLineup_Gil { get { return ServerURL + "web/plate/lineup_gil"; } }
	public static string PlateLineup_MogNut { get { return ServerURL + "web/plate/lineup_mog_nut"; } }
	/// <summary>{0}: session id, {1}: the event's news page</summary>
	public static string PlateNews { get { return ServerURL + "web/plate/news?sid={0}&page={1}"; } }
	public static string PremiumSkillInformation { get { return ServerURL + "web/premium_skill"; } }
	public static string ShopLaw1 { get { return ServerURL + "web/shop/law1"; } }
	public static string ShopLaw2 { get { return ServerURL + "web/shop/law2"; } }
	/// <summary>
	/// SupportURL and OtherSupport share the web/support path. OtherSupport adds the sid query
	/// through its {0} placeholder, while this one has no query at all.
	/// </summary>
	public static string SupportURL { get { return ServerURL + "web/support"; } }
}
