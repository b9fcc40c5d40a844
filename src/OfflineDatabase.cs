/*
 * Turns the offline tables into the in-memory master and user data, and builds the INSERT
 * statements that write those tables. Rows come either from one SQLite file per table (loadAll,
 * then readTable for each name) or from a downloaded reply (storeReply, which turns each row
 * object into a table through toDataTable). Both paths end in storeTable, which chooses what to
 * build by table name. Most tables replace a whole dictionary, but several only patch entries that
 * an earlier table built, so the order of MasterTables and UserTables matters. The column readers
 * turn a missing or null value into 0, false, empty text or an empty list. InsertQuery writes
 * bools, dates and lists in the formats those readers parse back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Data;

/// <summary>
/// The offline version's local database (one "&lt;table&gt;.db" file per table in
/// UserData.OfflineDBDirectory, written by OfflineConvert) and the reading of its rows into
/// MasterData and MenuCommon. The same reading stores the rows that Offline_getmaster and
/// Offline_getuser download, which come as the local tables' rows (objects keyed by column name).
/// </summary>
public class OfflineDatabase
{
	/// <summary>
	/// The master tables, in reading order (a table that adds to another comes after it).
	/// </summary>
	public static readonly string[] MasterTables = {
		"m_unit_character", "m_unit_weapon", "m_unit_weapon_kill_count", "m_unit_weapon_limitbreak",
		"m_unit_ability", "m_unit_ability_gear_slot",
		"m_unit_material", "m_unit_material_gear", "m_unit_material_gear_element", "m_unit_material_gear_status", "m_unit_material_gear_support",
		"m_unit_stock", "m_unit_job_skill", "m_unit_job_skill_change", "m_unit_job_skill_memento_info",
		"m_unit_premium_skill", "m_unit_premium_skill_replace_text", "m_unit_leader_skill", "m_unit_leader_skill_replace_text", "m_unit_leader_skill_exp",
		"m_mystic_additional", "m_mystic_rare", "m_pictlogica", "m_fusion_define", "m_unit_character_exp", "m_unit_plus_fusion",
		"m_premium_inheritance", "m_premium_inheritance_legend", "m_unit_over_fusion",
		"m_unit_weapon_recipe", "m_recipe_alchemy", "m_recipe_alchemy_kill_count",
	};

	/// <summary>
	/// The user tables, in reading order (after the master tables).
	/// </summary>
	public static readonly string[] UserTables = {
		"u_character", "u_item", "u_weapon_kill_count", "u_stock", "u_gilgamesh", "u_character_js", "u_pictlogica", "u_user",
	};

	/// <summary>
	/// Whether a finished conversion is there (OfflineConvert writes the marker file last).
	/// </summary>
	public static bool isConverted()
	{
		// Both the marker file and the directory must exist; a directory without the marker counts
		// as not converted.
		return File.Exists(UserData.OfflineConvertedFileName) && Directory.Exists(UserData.OfflineDBDirectory);
	}

	/// <summary>
	/// Reads every table of the local database, replacing the master and user data in memory.
	/// </summary>
	public static void loadAll()
	{
		// The user containers are replaced and the plate table is cleared first, so the user
		// tables read below always fill fresh containers and keep nothing from an earlier load.
		MenuCommon.UserUnit = new UserData.Unit();
		MenuCommon.UserItem = new UserData.Item();
		MenuCommon.PlateDataDict.Clear();
		// The master tables are stored before the user tables. Within each array, order matters
		// because update and updateGear can only patch entries that an earlier table created.
		foreach (string table in MasterTables)
		{
			storeTable(table, readTable(table));
		}
		foreach (string table in UserTables)
		{
			storeTable(table, readTable(table));
		}
	}

	/// <summary>
	/// All rows of one local table; a table whose file is missing has none.
	/// </summary>
	public static DataTable readTable(string table)
	{
		// A missing file gives an empty table with no columns and no rows. storeTable then gives
		// an empty dictionary for a loaded table, changes nothing for a patching table, and sets
		// null for the single-row tables.
		if (!File.Exists(Path.Combine(UserData.OfflineDBDirectory, table + ".db")))
		{
			return new DataTable(table);
		}
		SqliteDatabase db = new SqliteDatabase(table + ".db", UserData.OfflineDBDirectory);
		// All columns are read, and the values come back as the text the INSERT stored. The column
		// readers further down parse that text.
		return db.ExecuteQuery("SELECT * FROM `" + table + "`");
	}

	/// <summary>
	/// Stores the downloaded tables of a reply (table name -> array of rows); a table the reply
	/// leaves out is stored empty.
	/// </summary>
	public static void storeReply(Dictionary<string, object> reply, string[] tables)
	{
		// Only the names in tables are stored, so a reply entry whose name is not in the list is
		// ignored.
		foreach (string table in tables)
		{
			object rows = reply.ContainsKey(table) ? reply[table] : null;
			// A missing entry, or one that is not a sequence, becomes null and then an empty
			// table. A string entry enumerates as characters, none of which is a row dictionary,
			// so it also gives no rows.
			storeTable(table, toDataTable(table, rows as IEnumerable));
		}
	}

	/// <summary>
	/// Rows given as objects keyed by column name, as a table (a column missing from a row is null).
	/// </summary>
	public static DataTable toDataTable(string table, IEnumerable rows)
	{
		// The table's name is taken from the table argument, but storeTable dispatches on the name
		// passed to it, not on this one.
		DataTable ret = new DataTable(table);
		if (rows == null)
		{
			return ret;
		}
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
		// First pass: every column used by any row is added, typed as object, so each row fits the
		// table. Rows {id:1,name:"a"} and {id:2} give the columns id and name.
		foreach (object row in rows)
		{
			Dictionary<string, object> dict = row as Dictionary<string, object>;
			if (dict == null)
			{
				continue;
			}
			list.Add(dict);
			foreach (string key in dict.Keys)
			{
				if (!ret.Columns.Contains(key))
				{
					ret.Columns.Add(key, typeof(object));
				}
			}
		}
		// Second pass: the rows are added in their input order. A column that a row lacks keeps
		// the new row's DBNull, so in the example above the second row's name reads as "" through
		// toStr.
		foreach (Dictionary<string, object> dict in list)
		{
			DataRow record = ret.NewRow();
			foreach (KeyValuePair<string, object> kv in dict)
			{
				// A null value is stored as DBNull, so value() and the readers treat it like a
				// missing column.
				record[kv.Key] = kv.Value ?? DBNull.Value;
			}
			ret.Rows.Add(record);
		}
		return ret;
	}

	/// <summary>
	/// Stores the rows of one table in MasterData or MenuCommon.
	/// </summary>
	public static void storeTable(string table, DataTable rows)
	{
		// A table name with no case here is ignored, so its rows are dropped without any error.
		switch (table)
		{
		case "m_unit_character":
			// load builds a new dictionary keyed by each row's id. If two rows share an id, the
			// later row replaces the earlier one.
			MasterData.UnitCharacterData = load(rows, readCharacter, m => m.Id);
			break;
		case "m_unit_weapon":
			MasterData.UnitWeaponData = load(rows, r => new m_unit_weapon(r), m => m.Id);
			break;
		case "m_unit_weapon_kill_count":
			// Only weapons already loaded from m_unit_weapon are marked. A row whose weapon_id is
			// not among them is skipped.
			update(MasterData.UnitWeaponData, rows, r => toInt(r, "weapon_id"), (r, m) => m.isKillCountTarget = true);
			break;
		case "m_unit_weapon_limitbreak":
			// Each matching row sets a new limit-break object, so when a weapon appears in several
			// rows, the last row's values are the ones kept.
			update(MasterData.UnitWeaponData, rows, r => toInt(r, "weapon_id"), (r, m) => m.LimitBreak = new m_unit_weapon_limitbreak
			{
				Physic = toInt(r, "physic"),
				Magic = toInt(r, "magic"),
				Mystic = toInt(r, "mystic"),
			});
			break;
		case "m_unit_ability":
			MasterData.UnitAbilityData = load(rows, readAbility, m => m.Id);
			break;
		case "m_unit_ability_gear_slot":
			// The id column is the ability's id. A slot outside the GearSlot array, such as a
			// negative one, is ignored and does not throw.
			update(MasterData.UnitAbilityData, rows, r => toInt(r, "id"), (r, m) =>
			{
				int slot = toInt(r, "slot");
				if (slot >= 0 && slot < m.GearSlot.Length)
				{
					m.GearSlot[slot] = toInt(r, "value");
				}
			});
			break;
		case "m_unit_material":
			MasterData.UnitMaterialData = load(rows, r => new m_unit_material
			{
				Id = toInt(r, "id"),
				DispId = toInt(r, "disp_id"),
				Name = toStr(r, "name"),
				Rare = toInt(r, "rare"),
				DropPlace = toStr(r, "drop_place"),
				SkillFusionRatio = toDecimal(r, "skill_fusion_ratio"),
				JobSkillLvUpMaterial = toInt(r, "job_skill_lv_up_material"),
				BaseExp = toInt(r, "base_exp"),
				SellPrice = toInt(r, "sell_price"),
				ExRare = toInt(r, "ex_rare"),
				Treasure = toBool(r, "treasure"),
				Info = toStr(r, "info"),
			}, m => m.Id);
			break;
		case "m_unit_material_gear":
			// This only attaches gear data to materials that are already loaded. The three gear
			// tables that follow can fill in only the materials that get gear here.
			update(MasterData.UnitMaterialData, rows, r => toInt(r, "id"), (r, m) => m.GearData = new m_unit_material_gear
			{
				MaterialId = toInt(r, "id"),
				SetCost = toInt(r, "set_cost"),
				RemoveCost = toInt(r, "remove_cost"),
			});
			break;
		case "m_unit_material_gear_element":
			// Element[0] is read from attr1, Element[1] from attr2, and so on up to the array's
			// length. Columns beyond that length are not read.
			updateGear(rows, (r, gear) =>
			{
				for (int i = 0; i < gear.Element.Length; ++i)
				{
					gear.Element[i] = toInt(r, "attr" + (i + 1));
				}
				gear.Fly = toInt(r, "attr_fly");
			});
			break;
		case "m_unit_material_gear_status":
			updateGear(rows, (r, gear) =>
			{
				gear.Hp = toInt(r, "hp");
				gear.Str = toInt(r, "str");
				gear.Int = toInt(r, "inte");
				gear.Agi = toInt(r, "agi");
				gear.Luk = toInt(r, "luk");
				gear.Def = toInt(r, "def");
				gear.Mdef = toInt(r, "mdef");
				gear.Cri = toInt(r, "critical");
				gear.Avoid = toInt(r, "avoid");
			});
			break;
		case "m_unit_material_gear_support":
			updateGear(rows, (r, gear) =>
			{
				gear.RowUp = toInt(r, "row_up");
				gear.ColUp = toInt(r, "col_up");
				gear.AdUp = toInt(r, "ad_up");
			});
			break;
		case "m_unit_stock":
			// ValidStart and ValidEnd come from toDate, so empty or unparsable text leaves them
			// null.
			MasterData.UnitStockData = load(rows, r => new m_unit_stock
			{
				Id = toInt(r, "id"),
				DispId = toInt(r, "disp_id"),
				Name = toStr(r, "name"),
				Rare = toInt(r, "rare"),
				TradeCategory = toInt(r, "trade_category"),
				Limits = (uint)toInt(r, "limits"),
				ExRare = toInt(r, "ex_rare"),
				Treasure = toBool(r, "treasure"),
				Info = toStr(r, "info"),
				IsStaminaRec = toBool(r, "is_stamina_rec"),
				ValidEnd = toDate(r, "valid_end"),
				ValidStart = toDate(r, "valid_start"),
			}, m => m.Id);
			break;
		case "m_unit_job_skill":
			MasterData.UnitJobSkillData = load(rows, r => new m_unit_job_skill
			{
				Id = toInt(r, "id"),
				SkillKind = toInt(r, "skill_kind"),
				Name = toStr(r, "name"),
				SkillLv = toInt(r, "skill_lv"),
				Param0 = toInt(r, "param0"),
				Param1 = toInt(r, "param1"),
				Param2 = toInt(r, "param2"),
				Param3 = toInt(r, "param3"),
				Param4 = toInt(r, "param4"),
				Param5 = toInt(r, "param5"),
				Param6 = toInt(r, "param6"),
				LimitBreak = toInt(r, "limit_break"),
				Info = toStr(r, "info"),
			}, m => m.Id);
			break;
		case "m_unit_job_skill_change":
			MasterData.UnitJobSkillChangeData = load(rows, r => new m_unit_job_skill_change
			{
				Id = toInt(r, "id"),
				BaseSkillId = toInt(r, "base_skill_id"),
				ChangeAbiId = toInt(r, "change_abi_id"),
				ChangeSkillId = toInt(r, "change_skill_id"),
			}, m => m.Id);
			break;
		case "m_unit_job_skill_memento_info":
			// One list per job skill, in row order.
			MasterData.JobSkillMementoInfoData = new Dictionary<int, List<m_unit_job_skill_memento_info>>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_job_skill_memento_info m = new m_unit_job_skill_memento_info();
				m.JobSkillID = toInt(r, "job_skill_id");
				m.Memento = (Define.eMemento)toInt(r, "memento");
				m.Info = toStr(r, "info");
				entry(MasterData.JobSkillMementoInfoData, m.JobSkillID).Add(m);
			}
			break;
		case "m_unit_premium_skill":
			// Each list column is cut or padded with zeros to a fixed length. A "memento" of "3,5"
			// becomes [3, 5, 0, 0].
			MasterData.UnitPremiumSkill = load(rows, r => new m_unit_premium_skill
			{
				Id = toInt(r, "id"),
				Memento = toIntArray(r, "memento", 4),
				Name = toStr(r, "name"),
				Rate = toInt(r, "rate"),
				SkillId = toInt(r, "skill_id"),
				Cid = toInt(r, "cid"),
				GaugeMax = toInt(r, "gauge_max"),
				Param0 = toIntArray(r, "param0", 5),
				Param1 = toIntArray(r, "param1", 5),
				DamageArea = toInt(r, "damage_area"),
				Attr = toIntArray(r, "attr", GameResData.ATTR_MAX),
				StrRate = toFloatArray(r, "str_rate", 5),
				AgiRate = toFloatArray(r, "agi_rate", 5),
				LukRate = toFloatArray(r, "luk_rate", 5),
				AttrFly = toInt(r, "attr_fly"),
				Text = toStr(r, "text"),
				Param2 = toInt(r, "param2"),
				DamageLimit = toInt(r, "damage_limit"),
				DamageType = toInt(r, "damage_type"),
				IntRate = toFloatArray(r, "int_rate", 5),
				DamageNum = toIntArray(r, "damage_num", 5),
			}, m => m.Id);
			break;
		case "m_unit_premium_skill_replace_text":
			// The premium-skill replace texts use the same reader and element type as the
			// leader-skill ones, sorted by their no column.
			MasterData.UnitPremiumSkillReplaceTextData = readReplaceText(rows);
			break;
		case "m_unit_leader_skill":
			MasterData.UnitLeaderSkillData = load(rows, r => new m_unit_leader_skill
			{
				Id = toInt(r, "id"),
				InParam = toInt(r, "in_param"),
				Name = toStr(r, "name"),
				SkillLv = toInt(r, "skill_lv"),
				InNum = toInt(r, "in_num"),
				OutParam = toInt(r, "out_param"),
				Weapon = toInt(r, "weapon"),
				OutType = toInt(r, "out_type"),
				OutExpId = toInt(r, "out_exp_id"),
				UpLimit = toInt(r, "up_limit"),
				Info = toStr(r, "info"),
			}, m => m.Id);
			break;
		case "m_unit_leader_skill_replace_text":
			MasterData.UnitLeaderSkillReplaceTextData = readReplaceText(rows);
			break;
		case "m_unit_leader_skill_exp":
			MasterData.UnitLeaderSkillExpData = load(rows, r => new m_unit_leader_skill_exp
			{
				Id = toInt(r, "id"),
				Lv1 = toInt(r, "lv1"),
				Lv2 = toInt(r, "lv2"),
				Lv3 = toInt(r, "lv3"),
				Lv4 = toInt(r, "lv4"),
				Lv5 = toInt(r, "lv5"),
				Lv6 = toInt(r, "lv6"),
				Lv7 = toInt(r, "lv7"),
				Lv8 = toInt(r, "lv8"),
				Lv9 = toInt(r, "lv9"),
				Lv10 = toInt(r, "lv10"),
			}, m => m.Id);
			break;
		case "m_mystic_additional":
			MasterData.MysticAdditionalData = load(rows, r => new m_mystic_additional(r), m => m.Id);
			break;
		case "m_mystic_rare":
			// This one table is keyed by rare, not by id, so each rare value keeps one entry.
			MasterData.MysticRareData = load(rows, r => new m_mystic_rare(r), m => m.Rare);
			break;
		case "m_pictlogica":
			MasterData.PictlogicaData = load(rows, r => new m_pictlogica(r), m => m.Id);
			break;
		case "m_fusion_define":
			// A single row; the table may be empty.
			MasterData.FusionDefineData = null;
			// Each row overwrites the previous one, so the last row wins and a table with no rows
			// leaves the value null.
			foreach (DataRow r in rows.Rows)
			{
				m_fusion_define m = new m_fusion_define();
				m.DivAccumExp = toDecimal(r, "dev_accum_exp");
				m.MulSameCharacter = toDecimal(r, "mul_same_character");
				m.MulGilLevel = toDecimal(r, "mul_gil_level");
				MasterData.FusionDefineData = m;
			}
			break;
		case "m_unit_character_exp":
			MasterData.UnitCharacterExpData = load(rows, r => new m_unit_character_exp
			{
				Id = toInt(r, "id"),
				TotalCoefficient = toFloat(r, "total_coefficient"),
				CurveCoefficient = toFloat(r, "curve_coefficient"),
			}, m => m.Id);
			break;
		case "m_unit_plus_fusion":
			// A single row; the table may be empty.
			MasterData.PlusFusionData = null;
			// Like m_fusion_define: the last row wins, and with no rows the value stays null.
			foreach (DataRow r in rows.Rows)
			{
				m_unit_plus_fusion m = new m_unit_plus_fusion();
				m.LimitHp = toInt(r, "limit_hp");
				m.LimitStr = toInt(r, "limit_str");
				m.LimitInt = toInt(r, "limit_int");
				m.LimitAgi = toInt(r, "limit_agi");
				m.LimitLuk = toInt(r, "limit_luk");
				m.UpHp = toInt(r, "up_hp");
				m.UpStr = toInt(r, "up_str");
				m.UpAgi = toInt(r, "up_agi");
				m.UpInt = toInt(r, "up_int");
				m.UpLuk = toInt(r, "up_luk");
				m.Gil = toInt(r, "gil");
				MasterData.PlusFusionData = m;
			}
			break;
		case "m_premium_inheritance":
			MasterData.PremiumInheritanceData = load(rows, r => new m_premium_inheritance(r), m => m.Id);
			break;
		case "m_premium_inheritance_legend":
			// Keyed by ability id, then by the row's rare.
			MasterData.PremiumInheritanceLegendData = new Dictionary<int, Dictionary<int, m_premium_inheritance>>();
			foreach (DataRow r in rows.Rows)
			{
				m_premium_inheritance m = new m_premium_inheritance(r);
				// entry creates the inner dictionary for the first row of an id. A repeated id and
				// rare pair keeps the later row.
				entry(MasterData.PremiumInheritanceLegendData, m.Id)[toInt(r, "rare")] = m;
			}
			break;
		case "m_unit_over_fusion":
			MasterData.UnitOverFusionData = load(rows, r => new m_unit_over_fusion
			{
				Id = toInt(r, "id"),
				UpHP = toInt(r, "up_hp"),
				UpStr = toInt(r, "up_str"),
				UpAgi = toInt(r, "up_agi"),
				UpInt = toInt(r, "up_int"),
				UpLuk = toInt(r, "up_luk"),
				Gil = toInt(r, "gil"),
				Mat = toIntList(r, "mat"),
			}, m => m.Id);
			break;
		case "m_unit_weapon_recipe":
			// recipe_id is a comma list, for example "10,20" gives [10, 20].
			MasterData.UnitWeaponRecipeData = load(rows, r => new m_unit_recipe { Id = toInt(r, "id"), RecipeID = toIntList(r, "recipe_id") }, m => m.Id);
			break;
		case "m_recipe_alchemy":
			MasterData.RecipeAlchemyData = load(rows, r => new m_recipe_alchemy
			{
				Id = toInt(r, "id"),
				Title = toStr(r, "title"),
				ResKind = toInt(r, "res_kind"),
				ResID = toInt(r, "res_id"),
				ResParam = toInt(r, "res_param"),
				BaseParam = toInt(r, "base_param"),
				ElementCost = toIntList(r, "element_cost"),
				EnableCount = toInt(r, "enable_count"),
				MatID = toIntList(r, "mat_id"),
				MatKind = toIntList(r, "mat_kind"),
				MatParam = toIntList(r, "mat_param"),
			}, m => m.Id);
			break;
		case "m_recipe_alchemy_kill_count":
			// This runs after m_recipe_alchemy and replaces EnableCount for the recipes it names.
			// Other recipes keep their own value.
			update(MasterData.RecipeAlchemyData, rows, r => toInt(r, "recipe_id"), (r, m) => m.EnableCount = toInt(r, "enable_count"));
			break;
		case "u_character":
			// fill clears PossData in place and adds a character for each row. Each row is handed
			// over as a dictionary with its empty values left out.
			fill(MenuCommon.UserUnit.PossData, rows, r => new u_character(toDictionary(r)), m => m.Id);
			break;
		case "u_item":
			fill(MenuCommon.UserItem.PossData, rows, r =>
			{
				u_item item = new u_item(toDictionary(r));
				// The gears and the learnt additions are kept as comma lists ("5,,7" for slots 0 and 2).
				string[] gears = toStr(r, "gear").Split(',');
				// The split keeps empty entries, so each position stays its slot. Empty text
				// splits into one empty entry, so Gear[0] becomes null. Slots beyond the list keep
				// what the constructor set, and extra entries are ignored.
				for (int i = 0; i < gears.Length && i < item.Gear.Length; ++i)
				{
					item.Gear[i] = gears[i].Length == 0 ? null : Convert.ToInt32(gears[i], CultureInfo.InvariantCulture);
				}
				item.LearningAdditional = toIntList(r, "additional");
				return item;
			}, m => m.Id);
			break;
		case "u_weapon_kill_count":
			// The key is weapon_id read as text, matching the key type of PossData. Rows naming an
			// item that is not held are skipped.
			update(MenuCommon.UserItem.PossData, rows, r => toStr(r, "weapon_id"), (r, m) => m.KillCount = toInt(r, "count"));
			break;
		case "u_stock":
			fill(MenuCommon.UserItem.Stock, rows, r => new u_stock(toDictionary(r)), m => m.Id);
			break;
		case "u_gilgamesh":
			// Keyed by the item id, then by the weapon kind, as online.
			MenuCommon.UserUnit.Mastery.Clear();
			// The counter is reset with the dictionary and then rises once for every row read,
			// including a row that overwrites an earlier id and weapon pair.
			u_gilgamesh.AllMasteryNum = 0;
			foreach (DataRow r in rows.Rows)
			{
				u_gilgamesh gil = new u_gilgamesh(r);
				entry(MenuCommon.UserUnit.Mastery, gil.Id)[gil.Weapon] = gil;
				u_gilgamesh.AllMasteryNum++;
			}
			break;
		case "u_character_js":
			MenuCommon.UserUnit.JobSkillLv.Clear();
			MenuCommon.UserUnit.JobSkillLvDataCount = 0;
			foreach (DataRow r in rows.Rows)
			{
				string memoria_id = toStr(r, "memoria_id");
				// The outer key is the memoria id as text, the inner key is the skill id, and the
				// value is the level. A repeated pair keeps the last level, but the count still
				// rises once per row.
				entry(MenuCommon.UserUnit.JobSkillLv, memoria_id)[toInt(r, "skill_id")] = toInt(r, "lv");
				MenuCommon.UserUnit.JobSkillLvDataCount++;
			}
			break;
		case "u_pictlogica":
			// Every board of the offline version has its row (record -1 when never cleared), and
			// PicrossMain.SaveOfflineData updates the entry of the board played.
			fill(MenuCommon.PlateDataDict, rows, r => new PlateData(toDictionary(r)), m => m.DispId);
			break;
		case "u_user":
			// With several rows, the last row's values are kept. An empty table leaves the name,
			// rank and frog unchanged.
			foreach (DataRow r in rows.Rows)
			{
				MenuCommon.UserCore.UserName = toStr(r, "name");
				MenuCommon.UserCore.Rank = toInt(r, "rank");
				MenuCommon.UserPoint.Frog = toInt(r, "frog");
			}
			break;
		}
	}

	/// <summary>
	/// Each field is read by the column reader that matches its type. The list columns
	/// (rem_skill_id, str_equip, str_weapon) are comma lists that toIntList splits.
	/// </summary>
	static m_unit_character readCharacter(DataRow r)
	{
		m_unit_character m = new m_unit_character();
		m.Id = toInt(r, "id");
		m.DispId = toInt(r, "disp_id");
		m.Gid = toInt(r, "gid");
		m.Name = toStr(r, "name");
		m.Cid = toInt(r, "cid");
		m.Rare = toInt(r, "rare");
		m.Hp = toInt(r, "hp");
		m.Str = toInt(r, "str");
		m.Agi = toInt(r, "agi");
		m.Int = toInt(r, "int");
		m.Luk = toInt(r, "luk");
		m.UpHp = toFloat(r, "up_hp");
		m.UpStr = toFloat(r, "up_str");
		m.UpAgi = toFloat(r, "up_agi");
		m.UpInt = toFloat(r, "up_int");
		m.UpLuk = toFloat(r, "up_luk");
		m.MergeLv = toInt(r, "merge_lv");
		m.LimitLv = toInt(r, "limit_lv");
		m.ExpId = toInt(r, "exp_id");
		m.StrMul = toFloat(r, "str_mul");
		m.IntMul = toFloat(r, "int_mul");
		m.DefWeapon = toInt(r, "def_weapon");
		m.BaseExp = toInt(r, "base_exp");
		m.IntAttackMul = toFloat(r, "int_attack_mul");
		m.IntRecoveryMul = toFloat(r, "int_recovery_mul");
		m.IntSummonMul = toFloat(r, "int_summon_mul");
		m.SellPrice = toInt(r, "sell_price");
		m.SkillID = toInt(r, "skill_id");
		m.PlanSkillID = toInt(r, "plan_skill_id");
		m.GradeAttack = toFloat(r, "grade_attack");
		m.GradeRecovery = toFloat(r, "grade_recovery");
		m.GradeSummon = toFloat(r, "grade_summon");
		m.Female = toBool(r, "female");
		m.Selease = toInt(r, "selease");
		m.LeaderSkillID = toInt(r, "leader_skill_id");
		m.OverFusionLimit = toInt(r, "over_fusion_limit");
		m.MaterialInfo = toStr(r, "material_info");
		m.IsOverFusionWildcard = toBool(r, "is_over_fusion_wildcard");
		m.StateType = toInt(r, "state_type");
		m.Male = toBool(r, "male");
		m.PlusHp = toInt(r, "plus_hp");
		m.PlusStr = toInt(r, "plus_str");
		m.PlusInt = toInt(r, "plus_int");
		m.PlusAgi = toInt(r, "plus_agi");
		m.PlusLuk = toInt(r, "plus_luk");
		m.Grade = toInt(r, "grade");
		m.FusionLimits = toInt(r, "fusion_limits");
		m.LvUpNoFusion = toBool(r, "lv_up_no_fusion");
		m.Kind = toInt(r, "kind");
		m.PlusOverFusion = toInt(r, "plus_over_fusion");
		m.Unsellable = toBool(r, "unsellable");
		m.IsPlusOverLimitMaterial = toBool(r, "is_plus_over_limit_material");
		m.IsPremium = toBool(r, "is_premium");
		m.MogPoint = toInt(r, "mog_point");
		m.RemSkillID = toIntList(r, "rem_skill_id");
		m.StrEquip = toIntList(r, "str_equip");
		m.StrWeapon = toIntList(r, "str_weapon");
		return m;
	}

	/// <summary>
	/// The stats and rates are read as ints and the effect parameters as floats. The alchemy
	/// coefficients are a float comma list.
	/// </summary>
	static m_unit_ability readAbility(DataRow r)
	{
		m_unit_ability m = new m_unit_ability();
		m.Id = toInt(r, "id");
		m.DispId = toInt(r, "disp_id");
		m.Name = toStr(r, "name");
		m.ActName = toStr(r, "act_name");
		m.AttackType = toInt(r, "attack_type");
		m.Rare = toInt(r, "rare");
		m.SorceryType = toInt(r, "sorcery_type");
		m.Kind = toInt(r, "kind");
		m.EffectKind = toInt(r, "effect_kind");
		m.EffectParam0 = toFloat(r, "effect_param0");
		m.EffectParam1 = toFloat(r, "effect_param1");
		m.EffectParam2 = toFloat(r, "effect_param2");
		m.EffectParam3 = toFloat(r, "effect_param3");
		m.EffectRate = toInt(r, "effect_rate");
		m.Hp = toInt(r, "hp");
		m.HpRate = toInt(r, "hp_rate");
		m.Str = toInt(r, "str");
		m.StrRate = toInt(r, "str_rate");
		m.Agi = toInt(r, "agi");
		m.AgiRate = toInt(r, "agi_rate");
		m.Int = toInt(r, "int");
		m.IntRate = toInt(r, "int_rate");
		m.Luk = toInt(r, "luk");
		m.LukRate = toInt(r, "luk_rate");
		m.Def = toInt(r, "def");
		m.DefRate = toInt(r, "def_rate");
		m.Mdef = toInt(r, "mdef");
		m.MdefRate = toInt(r, "mdef_rate");
		m.Attr1 = toInt(r, "attr1");
		m.Attr2 = toInt(r, "attr2");
		m.Attr3 = toInt(r, "attr3");
		m.Attr4 = toInt(r, "attr4");
		m.Attr5 = toInt(r, "attr5");
		m.Attr6 = toInt(r, "attr6");
		m.Attr7 = toInt(r, "attr7");
		m.Attr8 = toInt(r, "attr8");
		m.AttrFly = toInt(r, "attr_fly");
		m.EffectGrp = toInt(r, "effect_grp");
		m.InvocCount = toInt(r, "invoc_count");
		m.Info = toStr(r, "info");
		m.ShortInfo = toStr(r, "short_info");
		m.BaseExp = toInt(r, "base_exp");
		m.LimitLv = toInt(r, "limit_lv");
		m.ExpId = toInt(r, "exp_id");
		m.ShortPerLevel = toInt(r, "short_per_level");
		m.SellPrice = toInt(r, "sell_price");
		m.Limits = toInt(r, "limits");
		m.DamageType = toInt(r, "damage_type");
		m.DamageLimit = toInt(r, "damage_limit");
		m.ExRare = toInt(r, "ex_rare");
		m.Treasure = toBool(r, "treasure");
		m.IsSlot = toInt(r, "is_slot");
		m.IconType = toInt(r, "icon_type");
		m.Counter = toInt(r, "counter");
		m.Critical = toInt(r, "critical");
		m.Avoid = toInt(r, "avoid");
		m.Protect = toStr(r, "protect");
		m.SlotFree = toBool(r, "slot_free");
		m.MagicSword = toInt(r, "magic_sword");
		m.Special = toBool(r, "special");
		m.CometNum = toInt(r, "comet_num");
		m.Talisman = toInt(r, "talisman");
		m.LeaderStatus = toBool(r, "leader_status");
		m.DispName = toStr(r, "disp_name");
		m.TargetJobSkill = toInt(r, "target_job_skill");
		m.AtkAddition = toIntList(r, "atk_addition");
		m.AlchemyElementCoefficient = toFloatList(r, "alchemy_element_coefficient");
		m.AlchemyElementLv = toIntList(r, "alchemy_element_lv");
		m.AlchemyElementType = toIntList(r, "alchemy_element_type");
		m.EquipJob = toIntList(r, "equip_job");
		m.LimitsWeapon = toIntList(r, "limits_weapon");
		// The gear slots come from m_unit_ability_gear_slot, read after this table.
		m.initGearSlot();
		return m;
	}

	// 置換テキスト: the rows in the order of their number.
	static List<m_unit_leader_skill_replace_text> readReplaceText(DataTable rows)
	{
		// A SortedList keyed by "no" returns the texts in ascending order, whatever the row order.
		// Rows numbered 3, 1, 2 come out as 1, 2, 3, and a repeated number keeps the later row.
		SortedList<int, m_unit_leader_skill_replace_text> sorted = new SortedList<int, m_unit_leader_skill_replace_text>();
		foreach (DataRow r in rows.Rows)
		{
			m_unit_leader_skill_replace_text m = new m_unit_leader_skill_replace_text();
			m.Min = toInt(r, "min");
			m.Max = toInt(r, "max");
			m.Text = toStr(r, "text");
			sorted[toInt(r, "no")] = m;
		}
		return new List<m_unit_leader_skill_replace_text>(sorted.Values);
	}

	// The rows of a table as a dictionary, each keyed by its own id.
	static Dictionary<int, T> load<T>(DataTable rows, Func<DataRow, T> make, Func<T, int> key)
	{
		// A new dictionary is built each call, so the earlier master dictionary is replaced rather
		// than changed.
		Dictionary<int, T> ret = new Dictionary<int, T>();
		fill(ret, rows, make, key);
		return ret;
	}

	// Refills a dictionary kept in place with the rows of a table.
	static void fill<K, T>(IDictionary<K, T> data, DataTable rows, Func<DataRow, T> make, Func<T, K> key)
	{
		// The same dictionary object is kept and emptied, unlike load. If two rows share a key,
		// the later row wins.
		data.Clear();
		foreach (DataRow r in rows.Rows)
		{
			T m = make(r);
			data[key(m)] = m;
		}
	}

	// Hands each row to the entry its key column names; a row of no entry is passed over.
	static void update<K, T>(IDictionary<K, T> data, DataTable rows, Func<DataRow, K> key, Action<DataRow, T> set)
	{
		foreach (DataRow r in rows.Rows)
		{
			T m;
			// The key is read from the row, not from the entry. Rows whose key has no entry do
			// nothing, which is why the table that builds the entries must be stored first.
			if (data.TryGetValue(key(r), out m))
			{
				set(r, m);
			}
		}
	}

	// The entry of a key, added empty when missing.
	static V entry<K, V>(IDictionary<K, V> data, K key) where V : new()
	{
		V ret;
		// A missing key gets a new V, such as an empty list or dictionary, which is added before
		// it is returned so the caller can fill it in place.
		if (!data.TryGetValue(key, out ret))
		{
			ret = new V();
			data.Add(key, ret);
		}
		return ret;
	}

	// Hands each row to the gear of the material its id names, when the material has one.
	static void updateGear(DataTable rows, Action<DataRow, m_unit_material_gear> set)
	{
		// Materials without GearData are passed over, so these tables must come after
		// m_unit_material_gear.
		update(MasterData.UnitMaterialData, rows, r => toInt(r, "id"), (r, m) =>
		{
			if (m.GearData != null)
			{
				set(r, m.GearData);
			}
		});
	}

	//== 列の読み取り ==
	// The local tables keep every value as the text the INSERT wrote; a missing column or an
	// empty value reads as 0, false, an empty text or an empty list.

	static object value(DataRow r, string column)
	{
		// A missing column and a DBNull value both read as null. The readers below then turn null
		// into empty text.
		if (!r.Table.Columns.Contains(column) || r.IsNull(column))
		{
			return null;
		}
		return r[column];
	}

	static string toStr(DataRow r, string column)
	{
		object v = value(r, column);
		// A value of any type becomes text in the invariant culture, so the number 5 from a
		// download reads the same as the stored text "5".
		return v == null ? string.Empty : Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	static int toInt(DataRow r, string column)
	{
		string s = toStr(r, column);
		// Parsing through decimal accepts "3.0" as 3. Convert.ToInt32 rounds half to even, so
		// "2.5" gives 2 and "3.5" gives 4. Text that is not a number throws, and so does a value
		// outside the int range.
		return s.Length == 0 ? 0 : Convert.ToInt32(Convert.ToDecimal(s, CultureInfo.InvariantCulture));
	}

	static float toFloat(DataRow r, string column)
	{
		string s = toStr(r, column);
		// Empty text gives 0. The invariant culture means "1.5" is always read with a dot as the
		// decimal point.
		return s.Length == 0 ? 0f : Convert.ToSingle(s, CultureInfo.InvariantCulture);
	}

	static decimal toDecimal(DataRow r, string column)
	{
		string s = toStr(r, column);
		return s.Length == 0 ? 0m : Convert.ToDecimal(s, CultureInfo.InvariantCulture);
	}

	// 1 or True (a bool written by string.Format) is true.
	static bool toBool(DataRow r, string column)
	{
		string s = toStr(r, column);
		bool b;
		// "True" and "false" parse as bools in any letter case. Otherwise "1" is true, and "0",
		// "2" or empty are false. Other text throws inside toInt.
		if (bool.TryParse(s, out b))
		{
			return b;
		}
		return s.Length != 0 && toInt(r, column) == 1;
	}

	static DateTime? toDate(DataRow r, string column)
	{
		DateTime date;
		// The "yyyy-MM-dd HH:mm:ss" text that InsertQuery writes parses back here. Empty or
		// unparsable text gives null.
		if (DateTime.TryParse(toStr(r, column), CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
		{
			return date;
		}
		return null;
	}

	// "1,2,3" -> [1, 2, 3]; empty entries are skipped.
	static List<int> toIntList(DataRow r, string column)
	{
		List<int> ret = new List<int>();
		// Each entry is trimmed and empty entries are dropped, so " 1, 2,,3" gives [1, 2, 3]. An
		// entry that is not an integer throws.
		foreach (string s in toStr(r, column).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			ret.Add(Convert.ToInt32(s.Trim(), CultureInfo.InvariantCulture));
		}
		return ret;
	}

	static List<float> toFloatList(DataRow r, string column)
	{
		List<float> ret = new List<float>();
		foreach (string s in toStr(r, column).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
		{
			ret.Add(Convert.ToSingle(s.Trim(), CultureInfo.InvariantCulture));
		}
		return ret;
	}

	// A fixed-size array from a comma list (as the master download sizes it); missing entries are 0.
	static int[] toIntArray(DataRow r, string column, int size)
	{
		// With size 5 and "4,8", the result is [4, 8, 0, 0, 0]. Entries past size are dropped.
		int[] ret = new int[size];
		List<int> list = toIntList(r, column);
		for (int i = 0; i < size && i < list.Count; ++i)
		{
			ret[i] = list[i];
		}
		return ret;
	}

	static float[] toFloatArray(DataRow r, string column, int size)
	{
		float[] ret = new float[size];
		List<float> list = toFloatList(r, column);
		for (int i = 0; i < size && i < list.Count; ++i)
		{
			ret[i] = list[i];
		}
		return ret;
	}

	// The row as the objects the user rows read (column name -> value; an empty value is left out).
	static Dictionary<string, object> toDictionary(DataRow r)
	{
		Dictionary<string, object> ret = new Dictionary<string, object>();
		// Each value keeps the object that was stored, which is text for local files and the
		// downloaded object for replies. Only null and empty strings are left out, so a 0 is kept.
		foreach (System.Data.DataColumn column in r.Table.Columns)
		{
			object v = value(r, column.ColumnName);
			if (v != null && !(v is string && ((string)v).Length == 0))
			{
				ret[column.ColumnName] = v;
			}
		}
		return ret;
	}
}

/// <summary>
/// One row's INSERT into a local table, its values as parameters (@p0, @p1 ...): a bool is 1 or 0,
/// a date "yyyy-MM-dd HH:mm:ss", a list its items comma-joined, all in the invariant culture.
/// </summary>
public class InsertQuery
{
	public readonly string Text;
	/// <summary>
	/// Maps each placeholder name to its converted value. The values must be given in the column
	/// list's order, one for each column.
	/// </summary>
	public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

	// columns: the column list as written in the SQL ("`id`,`name`"), values in its order.
	public InsertQuery(string table, string columns, params object[] values)
	{
		string[] names = new string[values.Length];
		for (int i = 0; i < values.Length; ++i)
		{
			names[i] = "@p" + i;
			Parameters[names[i]] = value(values[i]);
		}
		// For table u_user, columns "`name`,`rank`" and values ("a", 3), the text is: INSERT INTO
		// `u_user` ( `name`,`rank` ) VALUES ( @p0,@p1 ).
		Text = "INSERT INTO `" + table + "` ( " + columns + " ) VALUES ( " + string.Join(",", names) + " )";
	}

	static object value(object v)
	{
		// A bool is stored as 1 or 0, which toBool reads back as true or false through toInt.
		if (v is bool)
		{
			return (bool)v ? 1 : 0;
		}
		if (v is DateTime)
		{
			return ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
		// Strings are excluded because a string is itself a sequence of characters. A List<int>
		// {1, 2, 3} becomes "1,2,3", which toIntList splits back.
		if (v is IEnumerable && !(v is string))
		{
			List<string> items = new List<string>();
			foreach (object item in (IEnumerable)v)
			{
				items.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
			}
			return string.Join(",", items);
		}
		// Other values, numbers and strings among them, go to the database unchanged.
		return v;
	}
}

public static class InsertQueryExtension
{
	/// <summary>Runs the INSERT through the database's parameter path.</summary>
	public static void ExecuteNonQuery(this SqliteDatabase db, InsertQuery query)
	{
		// The text and its parameter dictionary are passed as a pair, so the placeholders are
		// bound to the values rather than pasted into the SQL.
		db.ExecuteNonQuery(query.Text, query.Parameters);
	}
}
