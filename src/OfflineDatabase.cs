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
		return File.Exists(UserData.OfflineConvertedFileName) && Directory.Exists(UserData.OfflineDBDirectory);
	}

	/// <summary>
	/// Reads every table of the local database, replacing the master and user data in memory.
	/// </summary>
	public static void loadAll()
	{
		MenuCommon.UserUnit = new UserData.Unit();
		MenuCommon.UserItem = new UserData.Item();
		MenuCommon.PlateDataDict.Clear();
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
		if (!File.Exists(Path.Combine(UserData.OfflineDBDirectory, table + ".db")))
		{
			return new DataTable(table);
		}
		SqliteDatabase db = new SqliteDatabase(table + ".db", UserData.OfflineDBDirectory);
		return db.ExecuteQuery("SELECT * FROM `" + table + "`");
	}

	/// <summary>
	/// Stores the downloaded tables of a reply (table name -> array of rows); a table the reply
	/// leaves out is stored empty.
	/// </summary>
	public static void storeReply(Dictionary<string, object> reply, string[] tables)
	{
		foreach (string table in tables)
		{
			object rows = reply.ContainsKey(table) ? reply[table] : null;
			storeTable(table, toDataTable(table, rows as IEnumerable));
		}
	}

	/// <summary>
	/// Rows given as objects keyed by column name, as a table (a column missing from a row is null).
	/// </summary>
	public static DataTable toDataTable(string table, IEnumerable rows)
	{
		DataTable ret = new DataTable(table);
		if (rows == null)
		{
			return ret;
		}
		List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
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
		foreach (Dictionary<string, object> dict in list)
		{
			DataRow record = ret.NewRow();
			foreach (KeyValuePair<string, object> kv in dict)
			{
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
		switch (table)
		{
		case "m_unit_character":
			MasterData.UnitCharacterData = new Dictionary<int, m_unit_character>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_character m = readCharacter(r);
				MasterData.UnitCharacterData[m.Id] = m;
			}
			break;
		case "m_unit_weapon":
			MasterData.UnitWeaponData = new Dictionary<int, m_unit_weapon>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_weapon m = new m_unit_weapon(r);
				MasterData.UnitWeaponData[m.Id] = m;
			}
			break;
		case "m_unit_weapon_kill_count":
			foreach (DataRow r in rows.Rows)
			{
				int id = toInt(r, "weapon_id");
				if (MasterData.UnitWeaponData.ContainsKey(id))
				{
					MasterData.UnitWeaponData[id].isKillCountTarget = true;
				}
			}
			break;
		case "m_unit_weapon_limitbreak":
			foreach (DataRow r in rows.Rows)
			{
				int id = toInt(r, "weapon_id");
				if (MasterData.UnitWeaponData.ContainsKey(id))
				{
					m_unit_weapon_limitbreak lim = new m_unit_weapon_limitbreak();
					lim.Physic = toInt(r, "physic");
					lim.Magic = toInt(r, "magic");
					lim.Mystic = toInt(r, "mystic");
					MasterData.UnitWeaponData[id].LimitBreak = lim;
				}
			}
			break;
		case "m_unit_ability":
			MasterData.UnitAbilityData = new Dictionary<int, m_unit_ability>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_ability m = readAbility(r);
				MasterData.UnitAbilityData[m.Id] = m;
			}
			break;
		case "m_unit_ability_gear_slot":
			foreach (DataRow r in rows.Rows)
			{
				int id = toInt(r, "id");
				int slot = toInt(r, "slot");
				if (MasterData.UnitAbilityData.ContainsKey(id) && slot >= 0 && slot < MasterData.UnitAbilityData[id].GearSlot.Length)
				{
					MasterData.UnitAbilityData[id].GearSlot[slot] = toInt(r, "value");
				}
			}
			break;
		case "m_unit_material":
			MasterData.UnitMaterialData = new Dictionary<int, m_unit_material>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_material m = new m_unit_material();
				m.Id = toInt(r, "id");
				m.DispId = toInt(r, "disp_id");
				m.Name = toStr(r, "name");
				m.Rare = toInt(r, "rare");
				m.DropPlace = toStr(r, "drop_place");
				m.SkillFusionRatio = toDecimal(r, "skill_fusion_ratio");
				m.JobSkillLvUpMaterial = toInt(r, "job_skill_lv_up_material");
				m.BaseExp = toInt(r, "base_exp");
				m.SellPrice = toInt(r, "sell_price");
				m.ExRare = toInt(r, "ex_rare");
				m.Treasure = toBool(r, "treasure");
				m.Info = toStr(r, "info");
				MasterData.UnitMaterialData[m.Id] = m;
			}
			break;
		case "m_unit_material_gear":
			foreach (DataRow r in rows.Rows)
			{
				int id = toInt(r, "id");
				if (MasterData.UnitMaterialData.ContainsKey(id))
				{
					m_unit_material_gear gear = new m_unit_material_gear();
					gear.MaterialId = id;
					gear.SetCost = toInt(r, "set_cost");
					gear.RemoveCost = toInt(r, "remove_cost");
					MasterData.UnitMaterialData[id].GearData = gear;
				}
			}
			break;
		case "m_unit_material_gear_element":
			foreach (DataRow r in rows.Rows)
			{
				m_unit_material_gear gear = findGear(toInt(r, "id"));
				if (gear != null)
				{
					for (int i = 0; i < gear.Element.Length; ++i)
					{
						gear.Element[i] = toInt(r, "attr" + (i + 1));
					}
					gear.Fly = toInt(r, "attr_fly");
				}
			}
			break;
		case "m_unit_material_gear_status":
			foreach (DataRow r in rows.Rows)
			{
				m_unit_material_gear gear = findGear(toInt(r, "id"));
				if (gear != null)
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
				}
			}
			break;
		case "m_unit_material_gear_support":
			foreach (DataRow r in rows.Rows)
			{
				m_unit_material_gear gear = findGear(toInt(r, "id"));
				if (gear != null)
				{
					gear.RowUp = toInt(r, "row_up");
					gear.ColUp = toInt(r, "col_up");
					gear.AdUp = toInt(r, "ad_up");
				}
			}
			break;
		case "m_unit_stock":
			MasterData.UnitStockData = new Dictionary<int, m_unit_stock>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_stock m = new m_unit_stock();
				m.Id = toInt(r, "id");
				m.DispId = toInt(r, "disp_id");
				m.Name = toStr(r, "name");
				m.Rare = toInt(r, "rare");
				m.TradeCategory = toInt(r, "trade_category");
				m.Limits = (uint)toInt(r, "limits");
				m.ExRare = toInt(r, "ex_rare");
				m.Treasure = toBool(r, "treasure");
				m.Info = toStr(r, "info");
				m.IsStaminaRec = toBool(r, "is_stamina_rec");
				m.ValidEnd = toDate(r, "valid_end");
				m.ValidStart = toDate(r, "valid_start");
				MasterData.UnitStockData[m.Id] = m;
			}
			break;
		case "m_unit_job_skill":
			MasterData.UnitJobSkillData = new Dictionary<int, m_unit_job_skill>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_job_skill m = new m_unit_job_skill();
				m.Id = toInt(r, "id");
				m.SkillKind = toInt(r, "skill_kind");
				m.Name = toStr(r, "name");
				m.SkillLv = toInt(r, "skill_lv");
				m.Param0 = toInt(r, "param0");
				m.Param1 = toInt(r, "param1");
				m.Param2 = toInt(r, "param2");
				m.Param3 = toInt(r, "param3");
				m.Param4 = toInt(r, "param4");
				m.Param5 = toInt(r, "param5");
				m.Param6 = toInt(r, "param6");
				m.LimitBreak = toInt(r, "limit_break");
				m.Info = toStr(r, "info");
				MasterData.UnitJobSkillData[m.Id] = m;
			}
			break;
		case "m_unit_job_skill_change":
			MasterData.UnitJobSkillChangeData = new Dictionary<int, m_unit_job_skill_change>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_job_skill_change m = new m_unit_job_skill_change();
				m.Id = toInt(r, "id");
				m.BaseSkillId = toInt(r, "base_skill_id");
				m.ChangeAbiId = toInt(r, "change_abi_id");
				m.ChangeSkillId = toInt(r, "change_skill_id");
				MasterData.UnitJobSkillChangeData[m.Id] = m;
			}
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
				if (!MasterData.JobSkillMementoInfoData.ContainsKey(m.JobSkillID))
				{
					MasterData.JobSkillMementoInfoData.Add(m.JobSkillID, new List<m_unit_job_skill_memento_info>());
				}
				MasterData.JobSkillMementoInfoData[m.JobSkillID].Add(m);
			}
			break;
		case "m_unit_premium_skill":
			MasterData.UnitPremiumSkill = new Dictionary<int, m_unit_premium_skill>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_premium_skill m = new m_unit_premium_skill();
				m.Id = toInt(r, "id");
				m.Memento = toIntArray(r, "memento", 4);
				m.Name = toStr(r, "name");
				m.Rate = toInt(r, "rate");
				m.SkillId = toInt(r, "skill_id");
				m.Cid = toInt(r, "cid");
				m.GaugeMax = toInt(r, "gauge_max");
				m.Param0 = toIntArray(r, "param0", 5);
				m.Param1 = toIntArray(r, "param1", 5);
				m.DamageArea = toInt(r, "damage_area");
				m.Attr = toIntArray(r, "attr", 8);
				m.StrRate = toFloatArray(r, "str_rate", 5);
				m.AgiRate = toFloatArray(r, "agi_rate", 5);
				m.LukRate = toFloatArray(r, "luk_rate", 5);
				m.AttrFly = toInt(r, "attr_fly");
				m.Text = toStr(r, "text");
				m.Param2 = toInt(r, "param2");
				m.DamageLimit = toInt(r, "damage_limit");
				m.DamageType = toInt(r, "damage_type");
				m.IntRate = toFloatArray(r, "int_rate", 5);
				m.DamageNum = toIntArray(r, "damage_num", 5);
				MasterData.UnitPremiumSkill[m.Id] = m;
			}
			break;
		case "m_unit_premium_skill_replace_text":
			MasterData.UnitPremiumSkillReplaceTextData = readReplaceText(rows);
			break;
		case "m_unit_leader_skill":
			MasterData.UnitLeaderSkillData = new Dictionary<int, m_unit_leader_skill>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_leader_skill m = new m_unit_leader_skill();
				m.Id = toInt(r, "id");
				m.InParam = toInt(r, "in_param");
				m.Name = toStr(r, "name");
				m.SkillLv = toInt(r, "skill_lv");
				m.InNum = toInt(r, "in_num");
				m.OutParam = toInt(r, "out_param");
				m.Weapon = toInt(r, "weapon");
				m.OutType = toInt(r, "out_type");
				m.OutExpId = toInt(r, "out_exp_id");
				m.UpLimit = toInt(r, "up_limit");
				m.Info = toStr(r, "info");
				MasterData.UnitLeaderSkillData[m.Id] = m;
			}
			break;
		case "m_unit_leader_skill_replace_text":
			MasterData.UnitLeaderSkillReplaceTextData = readReplaceText(rows);
			break;
		case "m_unit_leader_skill_exp":
			MasterData.UnitLeaderSkillExpData = new Dictionary<int, m_unit_leader_skill_exp>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_leader_skill_exp m = new m_unit_leader_skill_exp();
				m.Id = toInt(r, "id");
				m.Lv1 = toInt(r, "lv1");
				m.Lv2 = toInt(r, "lv2");
				m.Lv3 = toInt(r, "lv3");
				m.Lv4 = toInt(r, "lv4");
				m.Lv5 = toInt(r, "lv5");
				m.Lv6 = toInt(r, "lv6");
				m.Lv7 = toInt(r, "lv7");
				m.Lv8 = toInt(r, "lv8");
				m.Lv9 = toInt(r, "lv9");
				m.Lv10 = toInt(r, "lv10");
				MasterData.UnitLeaderSkillExpData[m.Id] = m;
			}
			break;
		case "m_mystic_additional":
			MasterData.MysticAdditionalData = new Dictionary<int, m_mystic_additional>();
			foreach (DataRow r in rows.Rows)
			{
				m_mystic_additional m = new m_mystic_additional(r);
				MasterData.MysticAdditionalData[m.Id] = m;
			}
			break;
		case "m_mystic_rare":
			MasterData.MysticRareData = new Dictionary<int, m_mystic_rare>();
			foreach (DataRow r in rows.Rows)
			{
				m_mystic_rare m = new m_mystic_rare(r);
				MasterData.MysticRareData[m.Rare] = m;
			}
			break;
		case "m_pictlogica":
			MasterData.PictlogicaData = new Dictionary<int, m_pictlogica>();
			foreach (DataRow r in rows.Rows)
			{
				m_pictlogica m = new m_pictlogica(r);
				MasterData.PictlogicaData[m.Id] = m;
			}
			break;
		case "m_fusion_define":
			// A single row; the table may be empty.
			MasterData.FusionDefineData = null;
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
			MasterData.UnitCharacterExpData = new Dictionary<int, m_unit_character_exp>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_character_exp m = new m_unit_character_exp();
				m.Id = toInt(r, "id");
				m.TotalCoefficient = toFloat(r, "total_coefficient");
				m.CurveCoefficient = toFloat(r, "curve_coefficient");
				MasterData.UnitCharacterExpData[m.Id] = m;
			}
			break;
		case "m_unit_plus_fusion":
			// A single row; the table may be empty.
			MasterData.PlusFusionData = null;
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
			MasterData.PremiumInheritanceData = new Dictionary<int, m_premium_inheritance>();
			foreach (DataRow r in rows.Rows)
			{
				m_premium_inheritance m = new m_premium_inheritance(r);
				MasterData.PremiumInheritanceData[m.Id] = m;
			}
			break;
		case "m_premium_inheritance_legend":
			// Keyed by ability id, then by the row's rare.
			MasterData.PremiumInheritanceLegendData = new Dictionary<int, Dictionary<int, m_premium_inheritance>>();
			foreach (DataRow r in rows.Rows)
			{
				m_premium_inheritance m = new m_premium_inheritance(r);
				if (!MasterData.PremiumInheritanceLegendData.ContainsKey(m.Id))
				{
					MasterData.PremiumInheritanceLegendData.Add(m.Id, new Dictionary<int, m_premium_inheritance>());
				}
				MasterData.PremiumInheritanceLegendData[m.Id][toInt(r, "rare")] = m;
			}
			break;
		case "m_unit_over_fusion":
			MasterData.UnitOverFusionData = new Dictionary<int, m_unit_over_fusion>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_over_fusion m = new m_unit_over_fusion();
				m.Id = toInt(r, "id");
				m.UpHP = toInt(r, "up_hp");
				m.UpStr = toInt(r, "up_str");
				m.UpAgi = toInt(r, "up_agi");
				m.UpInt = toInt(r, "up_int");
				m.UpLuk = toInt(r, "up_luk");
				m.Gil = toInt(r, "gil");
				m.Mat = toIntList(r, "mat");
				MasterData.UnitOverFusionData[m.Id] = m;
			}
			break;
		case "m_unit_weapon_recipe":
			MasterData.UnitWeaponRecipeData = new Dictionary<int, m_unit_recipe>();
			foreach (DataRow r in rows.Rows)
			{
				m_unit_recipe m = new m_unit_recipe();
				m.Id = toInt(r, "id");
				m.RecipeID = toIntList(r, "recipe_id");
				MasterData.UnitWeaponRecipeData[m.Id] = m;
			}
			break;
		case "m_recipe_alchemy":
			MasterData.RecipeAlchemyData = new Dictionary<int, m_recipe_alchemy>();
			foreach (DataRow r in rows.Rows)
			{
				m_recipe_alchemy m = new m_recipe_alchemy();
				m.Id = toInt(r, "id");
				m.Title = toStr(r, "title");
				m.ResKind = toInt(r, "res_kind");
				m.ResID = toInt(r, "res_id");
				m.ResParam = toInt(r, "res_param");
				m.BaseParam = toInt(r, "base_param");
				m.ElementCost = toIntList(r, "element_cost");
				m.EnableCount = toInt(r, "enable_count");
				m.MatID = toIntList(r, "mat_id");
				m.MatKind = toIntList(r, "mat_kind");
				m.MatParam = toIntList(r, "mat_param");
				MasterData.RecipeAlchemyData[m.Id] = m;
			}
			break;
		case "m_recipe_alchemy_kill_count":
			foreach (DataRow r in rows.Rows)
			{
				int id = toInt(r, "recipe_id");
				if (MasterData.RecipeAlchemyData.ContainsKey(id))
				{
					MasterData.RecipeAlchemyData[id].EnableCount = toInt(r, "enable_count");
				}
			}
			break;
		case "u_character":
			MenuCommon.UserUnit.PossData.Clear();
			foreach (DataRow r in rows.Rows)
			{
				u_character chara = new u_character(toDictionary(r));
				MenuCommon.UserUnit.PossData[chara.Id] = chara;
			}
			break;
		case "u_item":
			MenuCommon.UserItem.PossData.Clear();
			foreach (DataRow r in rows.Rows)
			{
				u_item item = new u_item(toDictionary(r));
				// The gears and the learnt additions are kept as comma lists ("5,,7" for slots 0 and 2).
				string[] gears = toStr(r, "gear").Split(',');
				for (int i = 0; i < gears.Length && i < item.Gear.Length; ++i)
				{
					item.Gear[i] = gears[i].Length == 0 ? (int?)null : Convert.ToInt32(gears[i], CultureInfo.InvariantCulture);
				}
				item.LearningAdditional = toIntList(r, "additional");
				MenuCommon.UserItem.PossData[item.Id] = item;
			}
			break;
		case "u_weapon_kill_count":
			foreach (DataRow r in rows.Rows)
			{
				string id = toStr(r, "weapon_id");
				if (MenuCommon.UserItem.PossData.ContainsKey(id))
				{
					MenuCommon.UserItem.PossData[id].KillCount = toInt(r, "count");
				}
			}
			break;
		case "u_stock":
			MenuCommon.UserItem.Stock.Clear();
			foreach (DataRow r in rows.Rows)
			{
				u_stock stock = new u_stock(toDictionary(r));
				MenuCommon.UserItem.Stock[stock.Id] = stock;
			}
			break;
		case "u_gilgamesh":
			// Keyed by the item id, then by the weapon kind, as online.
			MenuCommon.UserUnit.Mastery.Clear();
			u_gilgamesh.AllMasteryNum = 0;
			foreach (DataRow r in rows.Rows)
			{
				u_gilgamesh gil = new u_gilgamesh(r);
				if (!MenuCommon.UserUnit.Mastery.ContainsKey(gil.Id))
				{
					MenuCommon.UserUnit.Mastery[gil.Id] = new Dictionary<int, u_gilgamesh>();
				}
				MenuCommon.UserUnit.Mastery[gil.Id][gil.Weapon] = gil;
				u_gilgamesh.AllMasteryNum++;
			}
			break;
		case "u_character_js":
			MenuCommon.UserUnit.JobSkillLv.Clear();
			MenuCommon.UserUnit.JobSkillLvDataCount = 0;
			foreach (DataRow r in rows.Rows)
			{
				string memoria_id = toStr(r, "memoria_id");
				if (!MenuCommon.UserUnit.JobSkillLv.ContainsKey(memoria_id))
				{
					MenuCommon.UserUnit.JobSkillLv.Add(memoria_id, new Dictionary<int, int>());
				}
				MenuCommon.UserUnit.JobSkillLv[memoria_id][toInt(r, "skill_id")] = toInt(r, "lv");
				MenuCommon.UserUnit.JobSkillLvDataCount++;
			}
			break;
		case "u_pictlogica":
			// Every board of the offline version has its row (record -1 when never cleared), and
			// PicrossMain.SaveOfflineData updates the entry of the board played.
			MenuCommon.PlateDataDict.Clear();
			foreach (DataRow r in rows.Rows)
			{
				PlateData plate = new PlateData(toDictionary(r));
				MenuCommon.PlateDataDict[plate.DispId] = plate;
			}
			break;
		case "u_user":
			foreach (DataRow r in rows.Rows)
			{
				MenuCommon.UserCore.UserName = toStr(r, "name");
				MenuCommon.UserCore.Rank = toInt(r, "rank");
				MenuCommon.UserPoint.Frog = toInt(r, "frog");
			}
			break;
		}
	}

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

	static m_unit_material_gear findGear(int material_id)
	{
		if (MasterData.UnitMaterialData.ContainsKey(material_id))
		{
			return MasterData.UnitMaterialData[material_id].GearData;
		}
		return null;
	}

	//== 列の読み取り ==
	// The local tables keep every value as the text the INSERT wrote; a missing column or an
	// empty value reads as 0, false, an empty text or an empty list.

	static object value(DataRow r, string column)
	{
		if (!r.Table.Columns.Contains(column) || r.IsNull(column))
		{
			return null;
		}
		return r[column];
	}

	static string toStr(DataRow r, string column)
	{
		object v = value(r, column);
		return v == null ? string.Empty : Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	static int toInt(DataRow r, string column)
	{
		string s = toStr(r, column);
		return s.Length == 0 ? 0 : Convert.ToInt32(Convert.ToDecimal(s, CultureInfo.InvariantCulture));
	}

	static float toFloat(DataRow r, string column)
	{
		string s = toStr(r, column);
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
		if (bool.TryParse(s, out b))
		{
			return b;
		}
		return s.Length != 0 && toInt(r, column) == 1;
	}

	static DateTime? toDate(DataRow r, string column)
	{
		DateTime date;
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
