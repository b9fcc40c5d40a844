/*
 * Holds one ability row and turns it into insert queries: the dictionary constructor fills the
 * properties from a JSON object, genInsertQuery_Base writes the row to m_unit_ability, and
 * genInsertQuery_GearSlot writes one m_unit_ability_gear_slot row for each slot index the caller
 * passes. GearSlot is a fixed array of GearSlotMax nullable ints in which null means an empty
 * slot, and initGearSlot, isGearSlotExist, AllGearSlotNum and the slot query all rely on that.
 * AllGearSlotNum and isJobSkillAccessoryEnable read the loaded master tables through MasterData
 * and treat a missing table as having no rows.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_ability table row.
/// </summary>
public class m_unit_ability
{
	/// <summary>
	/// Creates every list empty and GearSlot as GearSlotMax nulls, so a new row, or one built from
	/// data with keys missing, starts with no null collections.
	/// </summary>
	public m_unit_ability()
	{
		AtkAddition = new List<int>();
		AlchemyElementCoefficient = new List<float>();
		AlchemyElementLv = new List<int>();
		AlchemyElementType = new List<int>();
		EquipJob = new List<int>();
		LimitsWeapon = new List<int>();
		GearSlot = new int?[GearSlotMax];
	}

	/// <summary>
	/// Reads a row sent as a JSON object; keys are the column names, a missing key keeps the default.
	/// </summary>
	public m_unit_ability(Dictionary<string, object> data) : this()
	{
		// Each key is read only when it is present. Convert.ToInt32 turns null into 0 but throws
		// on text that is not a number or on a value outside the int range, which aborts the whole
		// row. The keys are not always the insert column names: inte fills Int and actName fills
		// ActName.
		if (data.ContainsKey("id")) Id = Convert.ToInt32(data["id"]);
		if (data.ContainsKey("disp_id")) DispId = Convert.ToInt32(data["disp_id"]);
		if (data.ContainsKey("hp_rate")) HpRate = Convert.ToInt32(data["hp_rate"]);
		// Convert.ToString gives an empty string for a null value.
		if (data.ContainsKey("name")) Name = Convert.ToString(data["name"]);
		if (data.ContainsKey("actName")) ActName = Convert.ToString(data["actName"]);
		if (data.ContainsKey("attack_type")) AttackType = Convert.ToInt32(data["attack_type"]);
		if (data.ContainsKey("rare")) Rare = Convert.ToInt32(data["rare"]);
		if (data.ContainsKey("hp")) Hp = Convert.ToInt32(data["hp"]);
		if (data.ContainsKey("sorcery_type")) SorceryType = Convert.ToInt32(data["sorcery_type"]);
		if (data.ContainsKey("str")) Str = Convert.ToInt32(data["str"]);
		if (data.ContainsKey("agi")) Agi = Convert.ToInt32(data["agi"]);
		if (data.ContainsKey("effect_kind")) EffectKind = Convert.ToInt32(data["effect_kind"]);
		if (data.ContainsKey("inte")) Int = Convert.ToInt32(data["inte"]);
		if (data.ContainsKey("luk")) Luk = Convert.ToInt32(data["luk"]);
		if (data.ContainsKey("def")) Def = Convert.ToInt32(data["def"]);
		// Effect parameters are floats, so they go through Convert.ToSingle; an int value such as
		// 3 becomes 3.0f.
		if (data.ContainsKey("effect_param0")) EffectParam0 = Convert.ToSingle(data["effect_param0"]);
		if (data.ContainsKey("str_rate")) StrRate = Convert.ToInt32(data["str_rate"]);
		if (data.ContainsKey("attr1")) Attr1 = Convert.ToInt32(data["attr1"]);
		if (data.ContainsKey("effect_param1")) EffectParam1 = Convert.ToSingle(data["effect_param1"]);
		if (data.ContainsKey("agi_rate")) AgiRate = Convert.ToInt32(data["agi_rate"]);
		if (data.ContainsKey("attr2")) Attr2 = Convert.ToInt32(data["attr2"]);
		if (data.ContainsKey("effect_param2")) EffectParam2 = Convert.ToSingle(data["effect_param2"]);
		if (data.ContainsKey("effect_rate")) EffectRate = Convert.ToInt32(data["effect_rate"]);
		if (data.ContainsKey("attr3")) Attr3 = Convert.ToInt32(data["attr3"]);
		if (data.ContainsKey("effect_param3")) EffectParam3 = Convert.ToSingle(data["effect_param3"]);
		if (data.ContainsKey("luk_rate")) LukRate = Convert.ToInt32(data["luk_rate"]);
		if (data.ContainsKey("attr4")) Attr4 = Convert.ToInt32(data["attr4"]);
		if (data.ContainsKey("def_rate")) DefRate = Convert.ToInt32(data["def_rate"]);
		if (data.ContainsKey("invoc_count")) InvocCount = Convert.ToInt32(data["invoc_count"]);
		if (data.ContainsKey("attr5")) Attr5 = Convert.ToInt32(data["attr5"]);
		if (data.ContainsKey("mdef_rate")) MdefRate = Convert.ToInt32(data["mdef_rate"]);
		if (data.ContainsKey("attr6")) Attr6 = Convert.ToInt32(data["attr6"]);
		if (data.ContainsKey("limit_lv")) LimitLv = Convert.ToInt32(data["limit_lv"]);
		if (data.ContainsKey("attr_fly")) AttrFly = Convert.ToInt32(data["attr_fly"]);
		if (data.ContainsKey("exp_id")) ExpId = Convert.ToInt32(data["exp_id"]);
		if (data.ContainsKey("effect_grp")) EffectGrp = Convert.ToInt32(data["effect_grp"]);
		if (data.ContainsKey("base_exp")) BaseExp = Convert.ToInt32(data["base_exp"]);
		if (data.ContainsKey("short_info")) ShortInfo = Convert.ToString(data["short_info"]);
		if (data.ContainsKey("sell_price")) SellPrice = Convert.ToInt32(data["sell_price"]);
		if (data.ContainsKey("limits")) Limits = Convert.ToInt32(data["limits"]);
		if (data.ContainsKey("short_per_level")) ShortPerLevel = Convert.ToInt32(data["short_per_level"]);
		if (data.ContainsKey("damage_limit")) DamageLimit = Convert.ToInt32(data["damage_limit"]);
		if (data.ContainsKey("attr7")) Attr7 = Convert.ToInt32(data["attr7"]);
		if (data.ContainsKey("attr8")) Attr8 = Convert.ToInt32(data["attr8"]);
		// Reads atk_addition0, atk_addition1 and onward, and stops at the first missing index, so
		// the values must be numbered without gaps: with keys 0, 1 and 3, only two values are
		// read. The values are added to the list that the default constructor made empty.
		for (int i = 0; data.ContainsKey("atk_addition" + i); ++i)
		{
			string key = "atk_addition" + i;
			AtkAddition.Add(Convert.ToInt32(data[key]));
		}
		if (data.ContainsKey("damage_type")) DamageType = Convert.ToInt32(data["damage_type"]);
		if (data.ContainsKey("mdef")) Mdef = Convert.ToInt32(data["mdef"]);
		if (data.ContainsKey("ex_rare")) ExRare = Convert.ToInt32(data["ex_rare"]);
		if (data.ContainsKey("inte_rate")) IntRate = Convert.ToInt32(data["inte_rate"]);
		// Flag columns are true only for exactly 1: a value of 1 gives true, while 0 or 2 gives
		// false.
		if (data.ContainsKey("treasure")) Treasure = Convert.ToInt32(data["treasure"]) == 1;
		if (data.ContainsKey("info")) Info = Convert.ToString(data["info"]);
		if (data.ContainsKey("critical")) Critical = Convert.ToInt32(data["critical"]);
		if (data.ContainsKey("avoid")) Avoid = Convert.ToInt32(data["avoid"]);
		if (data.ContainsKey("kind")) Kind = Convert.ToInt32(data["kind"]);
		if (data.ContainsKey("is_slot")) IsSlot = Convert.ToInt32(data["is_slot"]);
		if (data.ContainsKey("icon_type")) IconType = Convert.ToInt32(data["icon_type"]);
		if (data.ContainsKey("counter")) Counter = Convert.ToInt32(data["counter"]);
		if (data.ContainsKey("protect")) Protect = Convert.ToString(data["protect"]);
		if (data.ContainsKey("slot_free")) SlotFree = Convert.ToInt32(data["slot_free"]) == 1;
		if (data.ContainsKey("magic_sword")) MagicSword = Convert.ToInt32(data["magic_sword"]);
		if (data.ContainsKey("special")) Special = Convert.ToInt32(data["special"]) == 1;
		if (data.ContainsKey("comet_num")) CometNum = Convert.ToInt32(data["comet_num"]);
		if (data.ContainsKey("talisman")) Talisman = Convert.ToInt32(data["talisman"]);
		if (data.ContainsKey("leader_status")) LeaderStatus = Convert.ToInt32(data["leader_status"]) == 1;
		if (data.ContainsKey("disp_name")) DispName = Convert.ToString(data["disp_name"]);
		if (data.ContainsKey("target_job_skill")) TargetJobSkill = Convert.ToInt32(data["target_job_skill"]);
		// The same gap-free numbering rule as atk_addition applies to this list and to the three
		// lists below.
		for (int i = 0; data.ContainsKey("alchemy_element_lv" + i); ++i)
		{
			string key = "alchemy_element_lv" + i;
			AlchemyElementLv.Add(Convert.ToInt32(data[key]));
		}
		for (int i = 0; data.ContainsKey("alchemy_element_type" + i); ++i)
		{
			string key = "alchemy_element_type" + i;
			AlchemyElementType.Add(Convert.ToInt32(data[key]));
		}
		for (int i = 0; data.ContainsKey("equip_job" + i); ++i)
		{
			string key = "equip_job" + i;
			EquipJob.Add(Convert.ToInt32(data[key]));
		}
		for (int i = 0; data.ContainsKey("limits_weapon" + i); ++i)
		{
			string key = "limits_weapon" + i;
			LimitsWeapon.Add(Convert.ToInt32(data[key]));
		}
	}

	public int Id { get; set; }
	public int DispId { get; set; }
	public int HpRate { get; set; }
	public string Name { get; set; }
	public string ActName { get; set; }
	public int AttackType { get; set; }
	public int Rare { get; set; }
	public int Hp { get; set; }
	public int SorceryType { get; set; }
	public int Str { get; set; }
	public int Agi { get; set; }
	public int EffectKind { get; set; }
	public int Int { get; set; }
	public int Luk { get; set; }
	public int Def { get; set; }
	public float EffectParam0 { get; set; }
	public int StrRate { get; set; }
	public int Attr1 { get; set; }
	public float EffectParam1 { get; set; }
	public int AgiRate { get; set; }
	public int Attr2 { get; set; }
	public float EffectParam2 { get; set; }
	public int EffectRate { get; set; }
	public int Attr3 { get; set; }
	public float EffectParam3 { get; set; }
	public int LukRate { get; set; }
	public int Attr4 { get; set; }
	public int DefRate { get; set; }
	public int InvocCount { get; set; }
	public int Attr5 { get; set; }
	public int MdefRate { get; set; }
	public int Attr6 { get; set; }
	public int LimitLv { get; set; }
	public int AttrFly { get; set; }
	public int ExpId { get; set; }
	public int EffectGrp { get; set; }
	public int BaseExp { get; set; }
	public string ShortInfo { get; set; }
	public int SellPrice { get; set; }
	public int Limits { get; set; }
	public int ShortPerLevel { get; set; }
	public int DamageLimit { get; set; }
	public int Attr7 { get; set; }
	public int Attr8 { get; set; }
	/// <summary>
	/// Filled in key order from atk_addition0 upward, so each value's list index is the number in
	/// its key.
	/// </summary>
	public List<int> AtkAddition { get; set; }
	public int DamageType { get; set; }
	public int Mdef { get; set; }
	public int ExRare { get; set; }
	public int IntRate { get; set; }
	public bool Treasure { get; set; }
	public string Info { get; set; }
	public int Critical { get; set; }
	public int Avoid { get; set; }
	public int Kind { get; set; }
	public int IsSlot { get; set; }
	public int IconType { get; set; }
	public int Counter { get; set; }
	public string Protect { get; set; }
	public bool SlotFree { get; set; }
	public int MagicSword { get; set; }
	public bool Special { get; set; }
	public int CometNum { get; set; }
	public int Talisman { get; set; }
	public bool LeaderStatus { get; set; }
	public string DispName { get; set; }
	public int TargetJobSkill { get; set; }
	public List<float> AlchemyElementCoefficient { get; set; }
	public List<int> AlchemyElementLv { get; set; }
	public List<int> AlchemyElementType { get; set; }
	public List<int> EquipJob { get; set; }
	/// <summary>
	/// Sized to GearSlotMax by the constructor and by initGearSlot. A null entry is an empty slot,
	/// and the array index is the slot number written to the gear slot table.
	/// </summary>
	public int?[] GearSlot { get; set; }
	public List<int> LimitsWeapon { get; set; }

	/// <summary>ギアスロット数 (GearSlot entries per ability)</summary>
	public const int GearSlotMax = 9;

	/// <summary>
	/// Number of gear slots that hold a value over every ability (rows of m_unit_ability_gear_slot).
	/// </summary>
	public static int AllGearSlotNum
	{
		// Counts the non-null entries across every loaded ability: with one ability holding slots
		// {5, null, ...} and another holding {1, 2, null, ...}, the result is 3. It walks the
		// whole table on each read and returns 0 when no table is loaded. Every ability's GearSlot
		// must be non-null, or the inner foreach throws.
		get
		{
			int num = 0;
			if (MasterData.UnitAbilityData != null)
			{
				foreach (m_unit_ability ability in MasterData.UnitAbilityData.Values)
				{
					foreach (int? slot in ability.GearSlot)
					{
						if (slot.HasValue)
						{
							num++;
						}
					}
				}
			}
			return num;
		}
	}

	// ギアスロットを空に.
	public void initGearSlot()
	{
		// Replaces the array rather than clearing it, so code that still holds the old array keeps
		// the old values; afterwards isGearSlotExist returns false.
		GearSlot = new int?[GearSlotMax];
	}

	/// <summary>
	/// Returns at the first filled slot, and returns false only when all GearSlotMax entries are
	/// null.
	/// </summary>
	public bool isGearSlotExist()
	{
		foreach (int? slot in GearSlot)
		{
			if (slot.HasValue)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when this accessory can be worn with the job skill: EquipJob lists the skill kinds
	/// allowed (by id or kind), and an empty list or 0 means any.
	/// </summary>
	public bool isJobSkillAccessoryEnable(int job_skill_id)
	{
		// An empty EquipJob, or one that contains 0, allows every job skill; this is checked first
		// so that no table lookup is needed.
		if (EquipJob.Count == 0 || EquipJob.Contains(0))
		{
			return true;
		}
		if (EquipJob.Contains(job_skill_id))
		{
			return true;
		}
		// The job skill is looked up for its kind only when the id itself is not listed; an id
		// missing from the loaded table, or no table at all, gives false. For example, with
		// EquipJob {12} and skill 305 whose SkillKind is 12, the check passes even though 305 is
		// not listed.
		if (MasterData.UnitJobSkillData == null || !MasterData.UnitJobSkillData.ContainsKey(job_skill_id))
		{
			return false;
		}
		return EquipJob.Contains(MasterData.UnitJobSkillData[job_skill_id].SkillKind);
	}

	public InsertQuery genInsertQuery_GearSlot(int slot)
	{
		// slot must be between 0 and GearSlotMax - 1 and must hold a value. An index outside that
		// range throws IndexOutOfRangeException and a null slot throws InvalidOperationException
		// from Value, so call this only for slots where HasValue is true.
		return new InsertQuery("m_unit_ability_gear_slot", "`id`,`slot`,`value`", Id, slot, GearSlot[slot].Value);
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery_Base()
	{
		// The column names and the arguments are matched by position, so adding or moving a column
		// means changing both lists at the same place. List and array properties, including
		// GearSlot with its null entries, are passed as whole objects.
		return new InsertQuery("m_unit_ability", "`id`,`disp_id`,`hp_rate`,`name`,`act_name`,`attack_type`,`rare`,`hp`,`sorcery_type`,`str`,`agi`,`effect_kind`,`int`,`luk`,`def`,`effect_param0`,`str_rate`,`attr1`,`effect_param1`,`agi_rate`,`attr2`,`effect_param2`,`effect_rate`,`attr3`,`effect_param3`,`luk_rate`,`attr4`,`def_rate`,`invoc_count`,`attr5`,`mdef_rate`,`attr6`,`limit_lv`,`attr_fly`,`exp_id`,`effect_grp`,`base_exp`,`short_info`,`sell_price`,`limits`,`short_per_level`,`damage_limit`,`attr7`,`attr8`,`atk_addition`,`damage_type`,`mdef`,`ex_rare`,`int_rate`,`treasure`,`info`,`critical`,`avoid`,`kind`,`is_slot`,`icon_type`,`counter`,`protect`,`slot_free`,`magic_sword`,`special`,`comet_num`,`talisman`,`leader_status`,`disp_name`,`target_job_skill`,`alchemy_element_coefficient`,`alchemy_element_lv`,`alchemy_element_type`,`equip_job`,`gear_slot`,`limits_weapon`",
			Id, DispId, HpRate, Name, ActName, AttackType, Rare, Hp, SorceryType, Str, Agi, EffectKind,
			Int, Luk, Def, EffectParam0, StrRate, Attr1, EffectParam1, AgiRate, Attr2, EffectParam2,
			EffectRate, Attr3, EffectParam3, LukRate, Attr4, DefRate, InvocCount, Attr5, MdefRate,
			Attr6, LimitLv, AttrFly, ExpId, EffectGrp, BaseExp, ShortInfo, SellPrice, Limits,
			ShortPerLevel, DamageLimit, Attr7, Attr8, AtkAddition, DamageType, Mdef, ExRare, IntRate,
			Treasure, Info, Critical, Avoid, Kind, IsSlot, IconType, Counter, Protect, SlotFree,
			MagicSword, Special, CometNum, Talisman, LeaderStatus, DispName, TargetJobSkill,
			AlchemyElementCoefficient, AlchemyElementLv, AlchemyElementType, EquipJob, GearSlot,
			LimitsWeapon);
	}
}
