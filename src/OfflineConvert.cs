/*
 * Migrates downloaded game data into a set of local SQLite files for offline play, showing
 * progress and allowing cancellation. startFetchMaster starts a master-data fetch component,
 * finishFetchMaster starts the user-data fetch, and finishFetchUser starts the writeDatabase
 * coroutine, so the three steps run in that order. writeDatabase rebuilds the offline directory
 * and writes one .db file per table from the MasterData and MenuCommon collections. It yields to
 * the next frame whenever its time slice runs out, and at the end writes a completion file and
 * reports back to offlineMenu. The isConverting flag, shared with selectCancelButton, limits
 * cancellation to the write phase.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class OfflineConvert : MonoBehaviour
{
	// オフライン移行のメインメニュー
	public TitleOffline offlineMenu;

	// DBへの登録進捗バー
	public UISlider insertProgressBar;

	// DBへの登録進捗テキスト
	public UILabel insertProgressText;

	// DBへの登録進捗オブジェクト
	public GameObject insertProgress;

	// DBへの登録現在数
	public UILabel insertNowText;

	// DBへの登録最大数
	public UILabel insertMaxText;

	// キャンセルボタン
	public GameObject cancelButton;

	// DBへの登録・最大数
	private int allInsertNum;

	// DBの構築が行われているか
	private bool isConverting;

	// DBの書き込みを一回で行う最大の処理時間/ループ
	static readonly float writeProcTimeMs = 0.015f;

	/// <summary>
	/// Hides the progress panel and the cancel button until writeDatabase shows them.
	/// insertProgress and cancelButton are used here without checks, so both must be assigned
	/// before the object wakes.
	/// </summary>
	void Awake()
	{
		this.insertProgress.SetActive(false);
		this.cancelButton.SetActive(false);
	}

	/// <summary>
	/// マスターデータの取得を開始します。
	/// </summary>
	public void startFetchMaster()
	{
		// The screen stays awake through both fetches and the write. The normal end of
		// writeDatabase and selectCancelButton both restore SystemSetting, so any new exit path
		// needs the same reset.
		Screen.sleepTimeout = SleepTimeout.NeverSleep; // スリープしないように設定
		// writeDatabase replaces this text with the conversion message when writing starts.
		this.insertProgressText.text = "移行データダウンロード中";

		// Each fetch runs on its own newly created GameObject, and this component is handed to it.
		var apiObj = new GameObject ("offline_master_apiobj");
		var getMasterApiObj = apiObj.AddComponent<Offline_getmaster> ();
		getMasterApiObj.startFetch (this);
	}

	/// <summary>
	/// マスターデータの取得が終わりました。
	/// </summary>
	public void finishFetchMaster() 
	{
		// startFetchUser is private and is called only from here, so the user fetch cannot begin
		// until this public method is called. No state is checked, so a second call starts another
		// user fetch.
		this.startFetchUser();
	}

	/// <summary>
	/// ユーザーデータの取得を開始します。
	/// </summary>
	private void startFetchUser()
	{
		this.insertProgressText.text = "移行データダウンロード中";

		// Same pattern as the master fetch. finishFetchUser is the public point where the chain
		// continues.
		var apiObj = new GameObject ("offline_user_apiobj");
		var getUserApiObj = apiObj.AddComponent<Offline_getuser> ();
		getUserApiObj.startFetch (this);
	}

	/// <summary>
	/// ユーザーデータの取得が終わりました。
	/// </summary>
	public void finishFetchUser() 
	{
		// Starts the coroutine by its string name. selectCancelButton stops it with StopCoroutine
		// and the same string, which in Unity matches only coroutines started by name, so both
		// calls must keep this form and name.
		this.StartCoroutine("writeDatabase");
	}

	// DB登録数を算出
	private int calcAllInsertNum()
	{
		// The total must equal the number of ExecuteNonQuery calls writeDatabase makes, table by
		// table in the same order, so the bar ends full. A new table block there needs a matching
		// term here.
		int num = 0;

		// マスターデータ
		num += MasterData.UnitCharacterData.Count;
		num += MasterData.UnitWeaponData.Count;
		num += MasterData.UnitAbilityData.Count;
		num += MasterData.UnitMaterialData.Count;
		num += MasterData.UnitStockData.Count;
		num += MasterData.UnitJobSkillData.Count;
		num += MasterData.UnitPremiumSkill.Count;
		num += MasterData.UnitPremiumSkillReplaceTextData.Count;
		num += MasterData.UnitLeaderSkillData.Count;
		num += MasterData.UnitLeaderSkillReplaceTextData.Count;
		num += MasterData.MysticAdditionalData.Count;
		num += MasterData.MysticRareData.Count;
		// Filtered tables are counted with helper totals instead of collection sizes. These match
		// the gear slot, material gear, kill-count and limit-break blocks, which insert only for
		// qualifying entries.
		num += m_unit_ability.AllGearSlotNum;
		num += m_unit_material.AllGearBaseNum;
		num += m_unit_material.AllGearElementNum;
		num += m_unit_material.AllGearStatusNum;
		num += m_unit_material.AllGearSupportNum;
		num += MasterData.PictlogicaData.Count;
		num += MasterData.UnitJobSkillChangeData.Count;
		num += 1; // m_fusion_define テーブル
		num += MasterData.UnitCharacterExpData.Count;
		num += 1; // m_unit_plus_fusion テーブル
		num += m_unit_job_skill_memento_info.allInfoDataCount();
		num += MasterData.PremiumInheritanceData.Count;
		num += m_premium_inheritance.allLegendDataCount();
		num += MasterData.UnitOverFusionData.Count;
		num += MasterData.UnitLeaderSkillExpData.Count;
		num += m_unit_weapon.getKillCountWeaponNum();
		num += MasterData.UnitWeaponRecipeData.Count;
		num += MasterData.RecipeAlchemyData.Count;
		num += m_recipe_alchemy.getKillCountRecipeNum();
		num += m_unit_weapon.getLimitBreakWeaponNum();

		// ユーザーデータ
		num += MenuCommon.UserUnit.PossData.Count;
		// The user section mirrors the u_ blocks of writeDatabase.
		num += MenuCommon.UserItem.PossData.Count;
		num += MenuCommon.UserItem.Stock.Count;
		num += u_gilgamesh.AllMasteryNum;
		num += MenuCommon.UserUnit.JobSkillLvDataCount;
		// u_pictlogica is written by walking the master pictlogica collection, so the master size
		// is counted a second time here.
		num += MasterData.PictlogicaData.Count;
		num += 1; // u_user テーブル
		num += u_item.AllKillCountWeaponNum; // u_weapon_kill_count テーブル

		return num;
	}

	// 進捗表示を更新
	private void updateProgress(int now) {
		// Called only at yield points, so the shown count trails the real one by up to a slice. No
		// call follows the last table, so the final total is not shown through this method.
		this.insertNowText.text = now.ToString ();
		// Guards a zero total and clamps to 0..1. For example, now 500 of 2000 gives 0.25, and a
		// count above the total still shows a full bar.
		this.insertProgressBar.sliderValue = (this.allInsertNum == 0) ? 0.0f : Mathf.Clamp01 ((float)now / (float)this.allInsertNum);
	}

	// SQL文字列リテラル用にエスケープ
	private static string escapeSqlText(string value) {
		// Null becomes an empty string, and each single quote is doubled, which is how SQL embeds
		// a quote inside a quoted literal. For example, it's becomes it''s, written as 'it''s'.
		return (value ?? string.Empty).Replace("'", "''");
	}

	/// <summary>
	/// ローカルにオフライン安価編のDBを構築します。
	/// </summary>
	private IEnumerator writeDatabase()
	{
		// Running total of executed inserts, shown against allInsertNum.
		int now_insert_num = 0;
		// 全体の処理時間を鑑み、処理間にyield returnを挟むるようにして描画をブロックしないようにする
		this.allInsertNum = this.calcAllInsertNum();
		// The maximum is computed once from the same collections the loops read, so changing those
		// collections while the coroutine runs would put the total out of step.
		this.insertMaxText.text = this.allInsertNum.ToString();
		this.insertProgressText.text = "オフライン版データコンバート中";
		this.insertProgress.SetActive (true);

		// オフライン用DBフォルダ作成 or 再作成
		if (!System.IO.Directory.Exists(UserData.OfflineDBDirectory)) {
			// An existing directory is deleted recursively and then recreated, so every run starts
			// with no old .db files and a cancelled run's partial files are discarded. One frame
			// passes between the delete and the create.
			System.IO.Directory.CreateDirectory(UserData.OfflineDBDirectory);
		} else {
			System.IO.Directory.Delete(UserData.OfflineDBDirectory, true);
			yield return null;
			System.IO.Directory.CreateDirectory(UserData.OfflineDBDirectory);
		}
		// Gives the freshly activated progress panel a frame before writing begins.
		yield return null;

		// DBの構築を開始
		this.isConverting = true;
		// Cancel becomes available only from here, after the directory exists. Before this point
		// isConverting is false, so selectCancelButton does nothing.
		this.cancelButton.SetActive (true);

		// ストップウォッチ開始・・・
		Stopwatch sw = new Stopwatch();
		// Times only the table writes and frame waits, not the downloads or the directory setup.
		sw.Start();

		// Deadline for the current slice. Time.realtimeSinceStartup is in seconds, so 0.015 allows
		// about 15 ms of inserts per frame. For example, a slice starting at 10.000 s yields at
		// the first check at or after 10.015 s.
		float proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;

		// m_unit_characterテーブル
		SqliteDatabase put_db = new SqliteDatabase("m_unit_character.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitCharacterData) {
			// Every loop uses this pattern: check the deadline before an insert, and if it has
			// passed, show progress, wait one frame and open a new slice. This means at least one
			// insert runs in each frame.
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			// Each table goes into its own .db file named after it, and put_db is replaced for
			// each block. The row SQL comes from the entry's own generator.
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_weaponテーブル
		put_db = new SqliteDatabase("m_unit_weapon.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitWeaponData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_abilityテーブル
		put_db = new SqliteDatabase("m_unit_ability.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitAbilityData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			// Abilities use the base variant of the generator. Their gear slot rows are written
			// later into a separate file.
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery_Base());
			now_insert_num++;
		}

		// m_unit_materialテーブル
		put_db = new SqliteDatabase("m_unit_material.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitMaterialData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_stockテーブル
		put_db = new SqliteDatabase("m_unit_stock.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitStockData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_job_skillテーブル
		put_db = new SqliteDatabase("m_unit_job_skill.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitJobSkillData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_premium_skillテーブル
		put_db = new SqliteDatabase("m_unit_premium_skill.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitPremiumSkill) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_premium_skill_replace_textテーブル
		int list_count = 0;
		put_db = new SqliteDatabase("m_unit_premium_skill_replace_text.db", UserData.OfflineDBDirectory);
		// These collections are walked as plain sequences. list_count starts at 0 and rises by one
		// per row, giving each generated row its position within the list.
		foreach(var textData in MasterData.UnitPremiumSkillReplaceTextData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(textData.genInsertQuery_Premium(list_count));
			now_insert_num++;
			list_count++;
		}

		// m_unit_leader_skillテーブル
		put_db = new SqliteDatabase("m_unit_leader_skill.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitLeaderSkillData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_leader_skill_replace_textテーブル
		list_count = 0;
		// list_count was reset just above, so leader text rows are numbered from 0, independently
		// of the premium text rows.
		put_db = new SqliteDatabase("m_unit_leader_skill_replace_text.db", UserData.OfflineDBDirectory);
		foreach(var textData in MasterData.UnitLeaderSkillReplaceTextData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(textData.genInsertQuery_Leader(list_count));
			now_insert_num++;
			list_count++;
		}

		// m_mystic_additionalテーブル
		put_db = new SqliteDatabase("m_mystic_additional.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.MysticAdditionalData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_mystic_rareテーブル
		put_db = new SqliteDatabase("m_mystic_rare.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.MysticRareData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_ability_gear_slotテーブル
		put_db = new SqliteDatabase("m_unit_ability_gear_slot.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitAbilityData) {
			// Only abilities whose isGearSlotExist is true are scanned. Each of the nine slot
			// indexes 0..8 adds a row only when that slot has a value; for example, slots 0 and 4
			// set give two rows with indexes 0 and 4.
			if(kv.Value.isGearSlotExist()) {
				for(int i = 0; i < 9; ++i) {
					if(kv.Value.GearSlot[i].HasValue) {
						// The deadline check sits inside the slot test, so empty slots cost no
						// check.
						if (Time.realtimeSinceStartup >= proc_time_limit) {
							this.updateProgress(now_insert_num);
							yield return null;
							proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
						}
						put_db.ExecuteNonQuery(kv.Value.genInsertQuery_GearSlot(i));
						now_insert_num++;
					}
				}
			}
		}

		// m_unit_material_gearテーブル
		put_db = new SqliteDatabase("m_unit_material_gear.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitMaterialData) {
			// Gear rows exist only for materials with GearData. The element, status and support
			// blocks below walk the same collection with an extra has-check, so one material can
			// add up to four rows across four files.
			if (kv.Value.GearData != null) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(kv.Value.GearData.genInsertQuery_Base());
				now_insert_num++;
			}
		}

		// m_unit_material_gear_elementテーブル
		put_db = new SqliteDatabase("m_unit_material_gear_element.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitMaterialData) {
			if (kv.Value.GearData != null && kv.Value.GearData.hasElement()) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(kv.Value.GearData.genInsertQuery_Element());
				now_insert_num++;
			}
		}

		// m_unit_material_gear_statusテーブル
		put_db = new SqliteDatabase("m_unit_material_gear_status.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitMaterialData) {
			if (kv.Value.GearData != null && kv.Value.GearData.hasStatus()) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(kv.Value.GearData.genInsertQuery_Status());
				now_insert_num++;
			}
		}

		// m_unit_material_gear_supportテーブル
		put_db = new SqliteDatabase("m_unit_material_gear_support.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitMaterialData) {
			if (kv.Value.GearData != null && kv.Value.GearData.hasSupport()) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(kv.Value.GearData.genInsertQuery_Support());
				now_insert_num++;
			}
		}

		// m_pictlogicaテーブル
		put_db = new SqliteDatabase("m_pictlogica.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.PictlogicaData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_job_skill_changeテーブル
		put_db = new SqliteDatabase("m_unit_job_skill_change.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitJobSkillChangeData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_fusion_defineテーブル
		put_db = new SqliteDatabase("m_fusion_define.db", UserData.OfflineDBDirectory);
		// Single-row table, written only when the define data is set. Its values are concatenated
		// directly into quoted literals.
		if (MasterData.FusionDefineData != null) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			// The columns are listed in the same order as the three values: DivAccumExp,
			// MulSameCharacter, MulGilLevel.
			put_db.ExecuteNonQuery("INSERT INTO `m_fusion_define` ( `dev_accum_exp`,`mul_same_character`,`mul_gil_level` ) VALUES ( '" + MasterData.FusionDefineData.DivAccumExp + "', '" + MasterData.FusionDefineData.MulSameCharacter + "', '" + MasterData.FusionDefineData.MulGilLevel + "' )");
			now_insert_num++;
		}

		// m_unit_character_expテーブル
		put_db = new SqliteDatabase("m_unit_character_exp.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitCharacterExpData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_plus_fusionテーブル
		put_db = new SqliteDatabase("m_unit_plus_fusion.db", UserData.OfflineDBDirectory);
		// Also a single row, skipped when PlusFusionData is null.
		if (MasterData.PlusFusionData != null) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(string.Format(MasterData.PlusFusionData.genInsertQuery()));
			now_insert_num++;
		}

		// m_unit_job_skill_memento_infoテーブル
		put_db = new SqliteDatabase("m_unit_job_skill_memento_info.db", UserData.OfflineDBDirectory);
		// Nested collection: every inner item becomes one row, so this table's row count is the
		// sum of the inner sizes.
		foreach(var kv in MasterData.JobSkillMementoInfoData) {
			foreach(var it in kv.Value) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(it.genInsertQuery());
				now_insert_num++;
			}
		}

		// m_premium_inheritanceテーブル
		put_db = new SqliteDatabase("m_premium_inheritance.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.PremiumInheritanceData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery_Normal());
			now_insert_num++;
		}

		// m_premium_inheritance_legendテーブル
		put_db = new SqliteDatabase("m_premium_inheritance_legend.db", UserData.OfflineDBDirectory);
		// Two-level map: the value of each inner entry writes one legend row.
		foreach(var kv in MasterData.PremiumInheritanceLegendData) {
			foreach(var it in kv.Value) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(it.Value.genInsertQuery_Legend());
				now_insert_num++;
			}
		}

		// m_unit_over_fusionテーブル
		put_db = new SqliteDatabase("m_unit_over_fusion.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitOverFusionData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_leader_skill_expテーブル
		put_db = new SqliteDatabase("m_unit_leader_skill_exp.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitLeaderSkillExpData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_unit_weapon_kill_countテーブル
		put_db = new SqliteDatabase("m_unit_weapon_kill_count.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitWeaponData) {
			// Walks the weapon master again and inserts only weapons flagged isKillCountTarget,
			// one id per row.
			if(kv.Value.isKillCountTarget)
			{
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery("INSERT INTO `m_unit_weapon_kill_count` ( `weapon_id` ) VALUES ( '" + kv.Value.Id + "' )");
				now_insert_num++;
			}
		}

		// m_unit_weapon_recipeテーブル
		put_db = new SqliteDatabase("m_unit_weapon_recipe.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitWeaponRecipeData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery_Weapon());
			now_insert_num++;
		}

		// m_recipe_alchemyテーブル
		put_db = new SqliteDatabase("m_recipe_alchemy.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.RecipeAlchemyData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// m_recipe_alchemy_kill_countテーブル
		put_db = new SqliteDatabase("m_recipe_alchemy_kill_count.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.RecipeAlchemyData) {
			// Only recipes with EnableCount above zero get a row. For example, a recipe with
			// EnableCount 3 is stored with 3 beside its id.
			if(kv.Value.EnableCount > 0)
			{
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(string.Format("INSERT INTO `m_recipe_alchemy_kill_count` ( `recipe_id`,`enable_count` ) VALUES ( '{0}', '{1}' )", kv.Value.Id, kv.Value.EnableCount));
				now_insert_num++;
			}
		}

		// m_unit_weapon_limitbreakテーブル
		put_db = new SqliteDatabase("m_unit_weapon_limitbreak.db", UserData.OfflineDBDirectory);
		foreach(var kv in MasterData.UnitWeaponData) {
			// Only weapons with LimitBreak data get a row. Its three values go in physic, magic,
			// mystic order.
			if(kv.Value.LimitBreak != null)
			{
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(string.Format("INSERT INTO `m_unit_weapon_limitbreak` ( `weapon_id`,`physic`,`magic`,`mystic` ) VALUES ( '{0}', '{1}', '{2}', '{3}' )", kv.Value.Id, kv.Value.LimitBreak.Physic, kv.Value.LimitBreak.Magic, kv.Value.LimitBreak.Mystic));
				now_insert_num++;
			}
		}

		// u_characterテーブル
		put_db = new SqliteDatabase("u_character.db", UserData.OfflineDBDirectory);
		// From here the tables come from MenuCommon user state rather than master data. The one
		// exception is u_pictlogica, which walks master data and looks up the user's results.
		foreach(var kv in MenuCommon.UserUnit.PossData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// u_itemテーブル
		put_db = new SqliteDatabase("u_item.db", UserData.OfflineDBDirectory);
		foreach(var kv in MenuCommon.UserItem.PossData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// u_stockテーブル
		put_db = new SqliteDatabase("u_stock.db", UserData.OfflineDBDirectory);
		foreach(var kv in MenuCommon.UserItem.Stock) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}
			put_db.ExecuteNonQuery(kv.Value.genInsertQuery());
			now_insert_num++;
		}

		// u_gilgameshテーブル
		put_db = new SqliteDatabase("u_gilgamesh.db", UserData.OfflineDBDirectory);
		// Mastery is nested, and every inner value produces one row.
		foreach(var kv in MenuCommon.UserUnit.Mastery) {
			foreach(var it in kv.Value) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(it.Value.genInsertQuery());
				now_insert_num++;
			}
		}

		// u_character_jsテーブル
		put_db = new SqliteDatabase("u_character_js.db", UserData.OfflineDBDirectory);
		foreach(var kv in MenuCommon.UserUnit.JobSkillLv) {
			foreach(var it in kv.Value) {
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				// The memoria id key is escaped because it is text, while skill id and level are
				// written as given. For example, key abc, skill 12 and level 3 give VALUES (
				// 'abc', '12', '3' ).
				put_db.ExecuteNonQuery("INSERT INTO `u_character_js` ( `memoria_id`,`skill_id`,`lv` ) VALUES ( '" + escapeSqlText(kv.Key) + "', '" + it.Key + "', '" + it.Value + "' )");
				now_insert_num++;
			}
		}

		// u_pictlogicaテーブル
		put_db = new SqliteDatabase("u_pictlogica.db", UserData.OfflineDBDirectory);
		// Walks every master pictlogica entry and writes one user row per entry that passes the id
		// lookup below.
		foreach(var kv in MasterData.PictlogicaData) {
			if (Time.realtimeSinceStartup >= proc_time_limit) {
				this.updateProgress(now_insert_num);
				yield return null;
				proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
			}

			// ユーザーデータ
			int pid = kv.Value.Id;
			// Defaults for an entry with no plate data: record -1, not cleared, not perfect.
			int record = -1;
			int status = 0;
			int perfect = 0;
			// The lookup uses the entry's Id as the key. If that key is absent, continue skips the
			// entry before the count is incremented.
			if (MasterData.PictlogicaData.ContainsKey(pid)) {
				m_pictlogica pm = MasterData.PictlogicaData[pid];
				// Plate results are keyed by DispId, not Id. For example, ClearRecord 120, cleared
				// and not perfect gives record 120, status 1, perfect 0.
				if (MenuCommon.PlateDataDict.ContainsKey(pm.DispId)) {
					record = MenuCommon.PlateDataDict[pm.DispId].ClearRecord;
					status = (MenuCommon.PlateDataDict[pm.DispId].IsClear) ? 1 : 0;
					perfect = (MenuCommon.PlateDataDict[pm.DispId].IsPerfect) ? 1 : 0;
				}
			} else {
				continue;
			}

			put_db.ExecuteNonQuery("INSERT INTO `u_pictlogica` ( `pid`,`record`,`status`,`perfect` ) VALUES ( '" + pid + "', '" + record + "', '" + status + "', '" + perfect + "' )");
			now_insert_num++;
		}

		// u_weapon_kill_countテーブル
		put_db = new SqliteDatabase("u_weapon_kill_count.db", UserData.OfflineDBDirectory);
		foreach(var kv in MenuCommon.UserItem.PossData) {
			// Only owned items with a positive KillCount get a row, and the item key is escaped as
			// text.
			if(kv.Value.KillCount > 0)
			{
				if (Time.realtimeSinceStartup >= proc_time_limit) {
					this.updateProgress(now_insert_num);
					yield return null;
					proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
				}
				put_db.ExecuteNonQuery(string.Format("INSERT INTO `u_weapon_kill_count` ( `weapon_id`,`count` ) VALUES ( '{0}', '{1}' )", escapeSqlText(kv.Key), kv.Value.KillCount));
				now_insert_num++;
			}
		}

		// u_userテーブル
		put_db = new SqliteDatabase("u_user.db", UserData.OfflineDBDirectory);
		// One deadline check guards this single row. The name is escaped; rank and frog are
		// written as given.
		if (Time.realtimeSinceStartup >= proc_time_limit) {
			this.updateProgress(now_insert_num);
			yield return null;
			proc_time_limit = Time.realtimeSinceStartup + writeProcTimeMs;
		}
		put_db.ExecuteNonQuery(string.Format("INSERT INTO `u_user` ( `name`,`rank`,`frog` ) VALUES ( '{0}', '{1}', '{2}' )", escapeSqlText(MenuCommon.UserCore.UserName), MenuCommon.UserCore.Rank, MenuCommon.UserPoint.Frog));
		now_insert_num++;

		// 変換完了を示すファイルの作成
		SaveLoadUtility.SaveFile(UserData.OfflineConvertedFileName, "みんなとめぐり逢えて、とてもうれしかった(FF9)");

		// DBの構築が終了
		this.isConverting = false;
		// The completion file above is written only once every table is done. The cancel button is
		// hidden because isConverting is already false here.
		this.cancelButton.SetActive(false);

		// ストップウォッチ終了
		sw.Stop();
		Utility.Log ("処理時間: " + sw.ElapsedMilliseconds + "ms");

		this.insertProgressText.text = string.Format ("完了しました\n処理時間: {0} ms", sw.ElapsedMilliseconds);

		this.insertProgress.SetActive(false);

		Screen.sleepTimeout = SleepTimeout.SystemSetting; // スリープ設定を元に戻す

		// Hands control back to the offline menu, the normal end of the whole chain.
		this.offlineMenu.finishOfflineConvert();
	}

	/// <summary>
	/// ローカルにオフライン安価編のDBを構築
	/// を、キャンセルしました。。
	/// </summary>
	public void selectCancelButton()
	{
		// Acts only during the write phase. Clearing the flag first turns repeated presses into
		// no-ops.
		if (this.isConverting) {
			this.isConverting = false;
			SoundDrv.PlaySe ("se1001");
			// Stops the write mid-table. Finished .db files stay in place until the next run
			// deletes the directory, and the completion file is not written.
			this.StopCoroutine ("writeDatabase");
			Screen.sleepTimeout = SleepTimeout.SystemSetting; // スリープ設定を元に戻す
			// Sends the menu to its guide view rather than to the completion callback that
			// writeDatabase calls.
			this.offlineMenu.dispOfflineGuide ();
		}
	}
}
