using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Master_fetch's request side: startFetch asks the server for the tables of downloadPhase,
/// the reply's returnData (table name to rows) becomes retData, and resLoadUpdate (the other
/// piece) parses it and hands the next phase back to the download script.
/// </summary>
public partial class Master_fetch : API_ActionBase
{
	/// <summary>Last phase of resLoadUpdate; its run ends the download.</summary>
	public const int LastPhase = 4;

	/// <summary>
	/// Every table the download saves (one gauge step each).
	/// </summary>
	static readonly string[] SaveTargets = {
		"m_asset", "m_quest_r", "m_quest_s", "m_unit_character", "m_series", "m_unit_weapon",
		"m_unit_instrument", "m_unit_aura", "m_unit_aura_curtain", "m_unit_throw", "m_unit_slot",
		"m_unit_preparation", "m_unit_ability_memento_bonus", "m_unit_weapon_memento_bonus",
		"m_battle_monster_position", "m_battle_break_gauge", "m_premium_gauge", "m_unit_premium_skill",
		"m_unit_premium_proc", "m_unit_premium_adversity", "m_unit_premium_cosmos", "m_unit_premium_break",
		"m_unit_premium_num", "m_unit_premium_status", "m_unit_premium_debuff", "m_unit_premium_option",
		"m_unit_premium_slot", "m_battle_memento", "m_battle_pictlogica", "m_recipe_fusion", "m_battle_msg",
		"m_fusion_define", "m_unit_character_recipe", "m_unit_character_exp", "m_user_default",
		"m_player_lv", "m_unit_chocobo_lv", "m_pictlogica", "m_unit_weapon_recipe", "m_recipe_alchemy", "m_unit_material",
		"m_unit_weapon_exp", "m_unit_ability_exp", "m_use_gem_define", "m_pict_ng_question",
		"m_unit_quest_bonus", "m_unit_specialy", "m_unit_job_skill", "m_unit_job_skill_change",
		"m_unit_job_skill_bluemagic", "m_unit_job_skill_full_power", "m_unit_job_skill_lightningstorm",
		"m_unit_leader_skill", "m_unit_leader_skill_exp", "m_unit_leader_skill_cosmos",
		"m_unit_leader_skill_ability", "m_unit_leader_skill_enemy", "m_unit_leader_skill_speed",
		"m_unit_leader_skill_turn", "m_unit_leader_skill_sortie", "m_unit_leader_skill_replace_text",
		"m_unit_material_recipe", "m_unit_ability_recipe", "m_premium_inheritance",
		"m_premium_inheritance_legend", "m_unit_over_fusion", "m_unit_premium_skill_replace_text",
		"m_recipe_premium_skill", "m_quest_mission", "m_unit_plus_fusion", "m_mystic_additional",
		"m_mystic_status_up", "m_unit_stock", "m_unit_stock_recipe", "m_unit_material_use",
		"m_gilgamesh_define", "m_gilgamesh_exp", "m_gilgamesh_mastery", "m_unit_character_slot",
		"m_mystic_rare", "m_unit_character_sell_of_bonus", "m_unit_tag", "m_unit_weapon_limitbreak",
		"m_unit_weapon_destroyer", "m_unit_weapon_bonus", "m_unit_support_memoria",
		"m_unit_support_memoria_exp", "m_unit_ability_turn", "m_unit_ability_offset",
		"m_unit_ability_option", "m_unit_ability", "m_unit_support_book", "m_player_title",
		"m_player_title_reward", "m_unit_chocobo_default_weapon", "m_unit_plus_fusion_overlimit",
		"m_unit_stock_stamina_rec", "m_unit_weapon_kill_count", "m_recipe_alchemy_kill_count",
		"m_unit_ability_gear_slot", "m_unit_material_gear", "m_unit_material_gear_element",
		"m_unit_material_gear_status", "m_unit_material_gear_support", "m_unit_weapon_js",
		"m_unit_job_skill_memento_info"
	};

	/// <summary>Phase (0 to LastPhase) this object loads.</summary>
	public int downloadPhase = 0;
	/// <summary>Table slots done so far over every phase (gauge value).</summary>
	public int downloadCount = 0;

	// 受信したテーブル (table name -> rows)
	Dictionary<string, object> retData = new Dictionary<string, object>();
	Menu_DownloadingScript downloadScript;
	bool isFinish = false;
	API_Access apiAccessor;

	/// <summary>
	/// Requests the tables of downloadPhase (path DefineURL.Master_fetch + "/" + phase; the phase
	/// and the master version are posted too).
	/// </summary>
	public void startFetch()
	{
		if (MasterData.SaveTargetList == null)
		{
			MasterData.SaveTargetList = new List<string>(SaveTargets);
		}
		downloadScript = Menu_DownloadingScript.DownloadingScriptObject.GetComponent<Menu_DownloadingScript>();
		if (apiAccessor == null)
		{
			apiAccessor = gameObject.AddComponent<API_Access>();
		}

		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("phase", downloadPhase);
		postData.Add("version", MenuCommon.UserCore.MasterDataVersion);

		apiAccessor.StartAccess(
			DefineURL.Master_fetch + "/" + downloadPhase,
			postData,
			new DelegateSuccess(fetchSccess),
			new DelegateFailure(fetchFailure),
			false,
			false);
	}

	private void fetchSccess(Dictionary<string, object> ret_data)
	{
		retData = new Dictionary<string, object>();
		if (ret_data.ContainsKey("returnData") && ret_data["returnData"] is Dictionary<string, object>)
		{
			retData = (Dictionary<string, object>)ret_data["returnData"];
		}
		isFinish = (downloadPhase >= LastPhase);
		Utility.Log("Master_fetch phase " + downloadPhase + ": " + retData.Count + " tables");

		StartCoroutine(resLoadUpdate());
	}

	/// <summary>
	/// Timeouts ask again at once; other failures show the retry dialog.
	/// </summary>
	private void fetchFailure(Dictionary<string, object> ret_data)
	{
		if (ret_data.ContainsKey("isTimeout"))
		{
			startFetch();
		}
		else
		{
			Utility.dispUtilityWindow(MenuCommon.WindowType.OK, MenuCommon.WindowTextDataDict[48], new Vector2(0f, 0f), gameObject,
			                          "retry", "リトライ",
			                          null, null, "いいえ");
		}
	}

	private void retry()
	{
		Utility.HideUtilityWindow();

		startFetch();
	}

	private void cleanup()
	{
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Rows of a table in retData, each row its column values as text (a null value stays
	/// null). Null when the table is absent or has no rows. A table is a JSON array of rows,
	/// a row a JSON array of values.
	/// </summary>
	private string[][] analyzeReturnData(string key)
	{
		if (!retData.ContainsKey(key) || !(retData[key] is Array))
		{
			return null;
		}
		List<string[]> rows = new List<string[]>();
		foreach (object row in (Array)retData[key])
		{
			if (!(row is Array))
			{
				continue;
			}
			Array columns = (Array)row;
			string[] data = new string[columns.Length];
			for (int i = 0; i < columns.Length; ++i)
			{
				object value = columns.GetValue(i);
				data[i] = (value == null) ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			rows.Add(data);
		}
		return (rows.Count > 0) ? rows.ToArray() : null;
	}
}
