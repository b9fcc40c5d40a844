/*
 * Holds one owned weapon, ability or material, built from a server dictionary, from a master id at
 * level 1, from a chocobo-dungeon item, or as a deep copy. Most getters look up the master row
 * through getEquipData by Kind (0 weapon, 2 ability, 3 material) and Iid on every call, and fall
 * back to a default when the master table or row is absent. The gear code reads the nine Gear
 * slots: calcGearBoost turns each set gear's row, column and adjacent support into per-slot
 * percents, and calcGearAttr, calcGearSpStatus and updateGearStatusForLocal apply them.
 * updateGearStatusForLocal remembers what it last added in mGearStatus, so repeated calls replace
 * the gear share rather than stack it. genInsertQuery writes every field back in table column
 * order.
 */
using System;
using System.Collections.Generic;

namespace Master
{
	/// <summary>
	/// An owned item (u_item table row): a weapon (Kind 0), ability (Kind 2) or material (Kind 3),
	/// its grown status, owner and slot, gear and learned mystic additionals.
	/// </summary>
	public class u_item
	{
		/// <summary>ギアスロット数</summary>
		public const int GearSlotMax = 9;

		public u_item()
		{
			Id = string.Empty;
			OwnerId = string.Empty;
			// Each of the nine slots starts null, meaning empty; isGearEquip and gearData both
			// treat null as no gear.
			Gear = new int?[GearSlotMax];
			LearningAdditional = new List<int>();
		}

		/// <summary>
		/// Reads an item sent by the server; a missing key keeps the default.
		/// </summary>
		public u_item(Dictionary<string, object> data) : this()
		{
			if (data.ContainsKey("id")) Id = Convert.ToString(data["id"]);
			// uid is read as unsigned, so the value must be zero or above for Convert.ToUInt32 to
			// accept it.
			if (data.ContainsKey("uid")) Uid = Convert.ToUInt32(data["uid"]);
			if (data.ContainsKey("iid")) Iid = Convert.ToInt32(data["iid"]);
			if (data.ContainsKey("kind")) Kind = Convert.ToInt32(data["kind"]);
			if (data.ContainsKey("exp")) Exp = Convert.ToInt32(data["exp"]);
			if (data.ContainsKey("lv")) Lv = Convert.ToInt32(data["lv"]);
			if (data.ContainsKey("hp")) Hp = Convert.ToInt32(data["hp"]);
			if (data.ContainsKey("str")) Str = Convert.ToInt32(data["str"]);
			// The server key is inte, the same column name genInsertQuery writes, while the
			// property is Int.
			if (data.ContainsKey("inte")) Int = Convert.ToInt32(data["inte"]);
			if (data.ContainsKey("agi")) Agi = Convert.ToInt32(data["agi"]);
			if (data.ContainsKey("luk")) Luk = Convert.ToInt32(data["luk"]);
			if (data.ContainsKey("def")) Def = Convert.ToInt32(data["def"]);
			if (data.ContainsKey("mdef")) Mdef = Convert.ToInt32(data["mdef"]);
			// Keys attr1 to attr8 map to indexes 0 to 7 through setAttr, so attr3 lands in Attr3.
			for (int i = 0; i < 8; ++i)
			{
				string key = "attr" + (i + 1);
				if (data.ContainsKey(key)) setAttr(i, Convert.ToInt32(data[key]));
			}
			if (data.ContainsKey("attr_fly")) AttrFly = Convert.ToInt32(data["attr_fly"]);
			if (data.ContainsKey("owner_id")) OwnerId = Convert.ToString(data["owner_id"]) ?? string.Empty;
			if (data.ContainsKey("equip_slot")) EquipSlot = Convert.ToInt32(data["equip_slot"]);
			// Favorite is true only for the value 1; 0, 2 or any other number gives false.
			if (data.ContainsKey("favorite")) Favorite = Convert.ToInt32(data["favorite"]) == 1;
			if (data.ContainsKey("kill_count")) KillCount = Convert.ToInt32(data["kill_count"]);
			if (data.ContainsKey("element_attach_lv1")) ElementAttachLv1 = Convert.ToInt32(data["element_attach_lv1"]);
			if (data.ContainsKey("element_attach_lv2")) ElementAttachLv2 = Convert.ToInt32(data["element_attach_lv2"]);
			if (data.ContainsKey("element_attach_lv3")) ElementAttachLv3 = Convert.ToInt32(data["element_attach_lv3"]);
			if (data.ContainsKey("reg_date"))
			{
				DateTime date;
				// A reg_date that does not parse leaves RegDate null instead of throwing.
				if (DateTime.TryParse(Convert.ToString(data["reg_date"]), out date)) RegDate = date;
			}
			for (int i = 0; i < GearSlotMax; ++i)
			{
				string key = "gear" + i;
				// Keys gear0 to gear8 fill slots 0 to 8; a null, zero or negative value leaves the
				// slot empty, so only positive material ids count as set gear.
				if (data.ContainsKey(key) && data[key] != null && Convert.ToInt32(data[key]) > 0) Gear[i] = Convert.ToInt32(data[key]);
			}
			// Only a value that is an Array is read; a value of any other type leaves
			// LearningAdditional empty.
			if (data.ContainsKey("additional") && data["additional"] is Array)
			{
				foreach (object id in (Array)data["additional"])
				{
					LearningAdditional.Add(Convert.ToInt32(id));
				}
			}
		}

		/// <summary>
		/// A weapon, ability or material of the master at level 1 with the master's status.
		/// type: 2 weapon, 4 ability, 9 material (Define.eItemType values).
		/// </summary>
		public u_item(int type, int iid, int num, string id) : this((Define.eItemType)type, iid, num, id)
		{
		}

		public u_item(Define.eItemType type, int iid, int num, string id) : this()
		{
			// A null id becomes empty, matching the parameterless constructor.
			Id = id ?? string.Empty;
			Iid = iid;
			Lv = 1;
			// Any type other than weapon or ability becomes Kind 3, not just material.
			switch (type)
			{
			case Define.eItemType.weapon:	Kind = 0; break;
			case Define.eItemType.ability:	Kind = 2; break;
			default:						Kind = 3; break;
			}
			// Kind must be set first because getEquipData chooses its table by Kind; when the
			// master row is missing, the status stays zero.
			m_unit_weapon weapon = getEquipData() as m_unit_weapon;
			if (weapon != null)
			{
				Hp = weapon.Hp;
				Str = weapon.Str;
				Int = weapon.Int;
				Agi = weapon.Agi;
				Luk = weapon.Luk;
				Def = weapon.Def;
				Mdef = weapon.Mdef;
			}
			// At most one of the two casts succeeds, since getEquipData returns the row of a
			// single table chosen by Kind.
			m_unit_ability ability = getEquipData() as m_unit_ability;
			if (ability != null)
			{
				Hp = ability.Hp;
				Str = ability.Str;
				Int = ability.Int;
				Agi = ability.Agi;
				Luk = ability.Luk;
				Def = ability.Def;
				Mdef = ability.Mdef;
			}
		}

		/// <summary>Copy (lists and gear are copied too).</summary>
		public u_item(u_item src) : this()
		{
			Id = src.Id;
			Uid = src.Uid;
			Iid = src.Iid;
			Kind = src.Kind;
			Exp = src.Exp;
			Lv = src.Lv;
			Hp = src.Hp;
			Str = src.Str;
			Int = src.Int;
			Agi = src.Agi;
			Luk = src.Luk;
			Def = src.Def;
			Mdef = src.Mdef;
			Attr1 = src.Attr1; Attr2 = src.Attr2; Attr3 = src.Attr3; Attr4 = src.Attr4;
			Attr5 = src.Attr5; Attr6 = src.Attr6; Attr7 = src.Attr7; Attr8 = src.Attr8;
			AttrFly = src.AttrFly;
			OwnerId = src.OwnerId;
			EquipSlot = src.EquipSlot;
			RegDate = src.RegDate;
			Favorite = src.Favorite;
			KillCount = src.KillCount;
			ElementAttachLv1 = src.ElementAttachLv1;
			ElementAttachLv2 = src.ElementAttachLv2;
			ElementAttachLv3 = src.ElementAttachLv3;
			// Gear, the additional list and mGearStatus are cloned, so gear edits on the copy and
			// its updateGearStatusForLocal calls leave the source untouched. Carrying mGearStatus
			// over lets the copy take back exactly what was added to the copied status.
			Gear = (int?[])src.Gear.Clone();
			LearningAdditional = new List<int>(src.LearningAdditional);
			mGearStatus = (int[])src.mGearStatus.Clone();
		}

		/// <summary>A chocobo-dungeon item as an item of the user's kind (weapon/ability/material).</summary>
		public u_item(u_item_chocobo src) : this(src.Type, src.Iid, src.Num, src.Id)
		{
		}

		public string Id { get; set; }
		public uint Uid { get; set; }
		public int Iid { get; set; }
		public int Kind { get; set; }
		public int Exp { get; set; }
		public int Lv { get; set; }
		public int Hp { get; set; }
		public int Str { get; set; }
		public int Int { get; set; }
		public int Agi { get; set; }
		public int Luk { get; set; }
		public int Def { get; set; }
		public int Mdef { get; set; }
		// 付与属性
		public int Attr1 { get; set; }
		public int Attr2 { get; set; }
		public int Attr3 { get; set; }
		public int Attr4 { get; set; }
		public int Attr5 { get; set; }
		public int Attr6 { get; set; }
		public int Attr7 { get; set; }
		public int Attr8 { get; set; }
		public int AttrFly { get; set; }
		/// <summary>Id of the character wearing it, empty when nobody.</summary>
		public string OwnerId { get; set; }
		public int EquipSlot { get; set; }
		public DateTime? RegDate { get; set; }
		public bool Favorite { get; set; }
		/// <summary>Kills made with the weapon.</summary>
		public int KillCount { get; set; }
		// 属性付与のレベル
		public int ElementAttachLv1 { get; set; }
		public int ElementAttachLv2 { get; set; }
		public int ElementAttachLv3 { get; set; }
		/// <summary>Gear material ids set in the nine slots (abilities only).</summary>
		public int?[] Gear { get; set; }
		/// <summary>Mystic additional ids learned.</summary>
		public List<int> LearningAdditional { get; set; }

		// ギアで足したステータス (hp, str, int, agi, luk, def, mdef)
		int[] mGearStatus = new int[7];

		/// <summary>Owned weapons with kills (rows of u_weapon_kill_count).</summary>
		public static int AllKillCountWeaponNum
		{
			get
			{
				// Counts every possessed item with kills above zero, whatever its Kind; returns 0
				// when the user item data or its possession map is not loaded.
				int num = 0;
				if (MenuCommon.UserItem != null && MenuCommon.UserItem.PossData != null)
				{
					foreach (u_item item in MenuCommon.UserItem.PossData.Values)
					{
						if (item.KillCount > 0)
						{
							num++;
						}
					}
				}
				return num;
			}
		}

		/// <summary>
		/// Indexes outside 0 to 7 are ignored.
		/// </summary>
		void setAttr(int index, int value)
		{
			switch (index)
			{
			case 0: Attr1 = value; break;
			case 1: Attr2 = value; break;
			case 2: Attr3 = value; break;
			case 3: Attr4 = value; break;
			case 4: Attr5 = value; break;
			case 5: Attr6 = value; break;
			case 6: Attr7 = value; break;
			case 7: Attr8 = value; break;
			}
		}

		int[] getAttrs()
		{
			// Same order as setAttr and the master's Attr1 to Attr8, so getElement can add the
			// arrays index by index.
			return new int[] { Attr1, Attr2, Attr3, Attr4, Attr5, Attr6, Attr7, Attr8 };
		}

		/// <summary>
		/// The master row: m_unit_weapon (Kind 0), m_unit_ability (Kind 2) or m_unit_material
		/// (Kind 3); null when the master has no such id.
		/// </summary>
		public object getEquipData()
		{
			// Kind 1 and any Kind other than 0, 2 or 3 yield null, as does an Iid the matching
			// table lacks or a table that is not loaded.
			switch (Kind)
			{
			case 0:
				if (MasterData.UnitWeaponData != null && MasterData.UnitWeaponData.ContainsKey(Iid)) return MasterData.UnitWeaponData[Iid];
				break;
			case 2:
				if (MasterData.UnitAbilityData != null && MasterData.UnitAbilityData.ContainsKey(Iid)) return MasterData.UnitAbilityData[Iid];
				break;
			case 3:
				if (MasterData.UnitMaterialData != null && MasterData.UnitMaterialData.ContainsKey(Iid)) return MasterData.UnitMaterialData[Iid];
				break;
			}
			return null;
		}

		/// <summary>
		/// Each of these properties repeats the lookup through getEquipData on every access; for a
		/// given Kind, at most one of them is non-null.
		/// </summary>
		m_unit_weapon weaponData { get { return getEquipData() as m_unit_weapon; } }
		m_unit_ability abilityData { get { return getEquipData() as m_unit_ability; } }
		m_unit_material materialData { get { return getEquipData() as m_unit_material; } }

		public string getItemName()
		{
			if (weaponData != null) return weaponData.Name;
			if (abilityData != null) return abilityData.Name;
			if (materialData != null) return materialData.Name;
			// Empty when no master row is found.
			return string.Empty;
		}

		// 表示アイコン
		public string getIconName()
		{
			return MenuCommon.GetIconSprName(itemType(), Iid);
		}

		// Define.eItemType of the kind.
		int itemType()
		{
			// Any Kind other than 0 or 2 maps to material, the same fallback the type constructor
			// uses, so the icon is looked up as a material even when getEquipData finds no row.
			switch (Kind)
			{
			case 0: return (int)Define.eItemType.weapon;
			case 2: return (int)Define.eItemType.ability;
			default: return (int)Define.eItemType.material;
			}
		}

		public int getDispID()
		{
			if (weaponData != null) return weaponData.DispId;
			if (abilityData != null) return abilityData.DispId;
			if (materialData != null) return materialData.DispId;
			return 0;
		}

		public int getRare()
		{
			if (weaponData != null) return weaponData.Rare;
			if (abilityData != null) return abilityData.Rare;
			if (materialData != null) return materialData.Rare;
			return 0;
		}

		public int getExRare()
		{
			if (weaponData != null) return weaponData.ExRare;
			if (abilityData != null) return abilityData.ExRare;
			if (materialData != null) return materialData.ExRare;
			return 0;
		}

		/// <summary>Level used to sort: the weapon's sort level, else the item's level.</summary>
		public int getSortLv()
		{
			// Only a weapon with a positive SortLv overrides the level; abilities, materials and
			// weapons with SortLv 0 sort by their own Lv.
			if (weaponData != null && weaponData.SortLv > 0) return weaponData.SortLv;
			return Lv;
		}

		public int getLimitLv()
		{
			if (weaponData != null) return weaponData.LimitLv;
			if (abilityData != null) return abilityData.LimitLv;
			// Materials and items without a master row report limit level 1.
			return 1;
		}

		/// <summary>Attack count of an ability at its level; 0 for others.</summary>
		public int getChargeCount()
		{
			if (abilityData == null) return 0;
			// Uses the item's current Lv, so the count follows level growth.
			return MenuCommon.CalcInvocCount(Iid, Lv);
		}

		public int getCritical()
		{
			return weaponData != null ? weaponData.Critical : 0;
		}

		public int getAvoid()
		{
			return weaponData != null ? weaponData.Avoid : 0;
		}

		// 基本ステータス (master value)
		public int getHpDefault() { return weaponData != null ? weaponData.Hp : (abilityData != null ? abilityData.Hp : 0); }
		public int getStrDefault() { return weaponData != null ? weaponData.Str : (abilityData != null ? abilityData.Str : 0); }
		public int getIntDefault() { return weaponData != null ? weaponData.Int : (abilityData != null ? abilityData.Int : 0); }
		public int getAgiDefault() { return weaponData != null ? weaponData.Agi : (abilityData != null ? abilityData.Agi : 0); }
		public int getLukDefault() { return weaponData != null ? weaponData.Luk : (abilityData != null ? abilityData.Luk : 0); }
		public int getDefDefault() { return weaponData != null ? weaponData.Def : (abilityData != null ? abilityData.Def : 0); }
		public int getMdefDefault() { return weaponData != null ? weaponData.Mdef : (abilityData != null ? abilityData.Mdef : 0); }

		// ステータス上昇率 (abilities raise the wearer's status by percent)
		public int getHpRate() { return abilityData != null ? abilityData.HpRate : 0; }
		public int getStrRate() { return abilityData != null ? abilityData.StrRate : 0; }
		public int getIntRate() { return abilityData != null ? abilityData.IntRate : 0; }
		public int getAgiRate() { return abilityData != null ? abilityData.AgiRate : 0; }
		public int getLukRate() { return abilityData != null ? abilityData.LukRate : 0; }
		public int getDefRate() { return abilityData != null ? abilityData.DefRate : 0; }
		public int getMdefRate() { return abilityData != null ? abilityData.MdefRate : 0; }

		/// <summary>Eight element flags: the master's element or the item's own attached one.</summary>
		public bool[] getElement()
		{
			int[] own = getAttrs();
			// master starts as eight zeros, so for materials and missing rows only the item's own
			// attributes decide.
			int[] master = new int[8];
			if (weaponData != null)
			{
				master = new int[] { weaponData.Attr1, weaponData.Attr2, weaponData.Attr3, weaponData.Attr4, weaponData.Attr5, weaponData.Attr6, weaponData.Attr7, weaponData.Attr8 };
			}
			else if (abilityData != null)
			{
				master = new int[] { abilityData.Attr1, abilityData.Attr2, abilityData.Attr3, abilityData.Attr4, abilityData.Attr5, abilityData.Attr6, abilityData.Attr7, abilityData.Attr8 };
			}
			bool[] ret = new bool[8];
			for (int i = 0; i < 8; ++i)
			{
				// An element is on when the master value plus the attached value is above zero;
				// master 0 with own 1 gives true, and master 0 with own 0 gives false.
				ret[i] = (master[i] + own[i]) > 0;
			}
			return ret;
		}

		public bool getElementFly()
		{
			// Flight follows the same sum rule as getElement, using AttrFly from the weapon or
			// ability row and from the item.
			int master = weaponData != null ? weaponData.AttrFly : (abilityData != null ? abilityData.AttrFly : 0);
			return (master + AttrFly) > 0;
		}

		/// <summary>Limit-break damage of the weapon (largest of its three values); 0 without.</summary>
		public int getLimitBreakDamage()
		{
			if (weaponData == null || weaponData.LimitBreak == null) return 0;
			return weaponData.LimitBreak.getLimitBreak();
		}

		/// <summary>
		/// Experience the item gives as alchemy material: the master's base exp plus the item's
		/// own exp, and the weapon's limit-break bonus when with_limit_break.
		/// </summary>
		public int getAlchemyExp(bool with_limit_break)
		{
			// Example: Exp 50 on a weapon with BaseExp 100 and a limit-break bonus of 30 gives 180
			// when with_limit_break is set and 150 without; the bonus is only added for weapons.
			int exp = Exp;
			if (weaponData != null)
			{
				exp += weaponData.BaseExp;
				if (with_limit_break && weaponData.WeaponBonus != null) exp += weaponData.WeaponBonus.LimitBreak;
			}
			else if (abilityData != null)
			{
				exp += abilityData.BaseExp;
			}
			else if (materialData != null)
			{
				exp += materialData.BaseExp;
			}
			return exp;
		}

		// キャラ専用装備
		public bool isSpecial()
		{
			// Special means the master row has a Limits value above zero; materials are never
			// special.
			if (weaponData != null) return weaponData.Limits > 0;
			if (abilityData != null) return abilityData.Limits > 0;
			return false;
		}

		// アビリティ枠を増やす装備
		public bool isSlotFree()
		{
			return isLearningAdditionalType(m_mystic_additional.AdditionalType.AbilitySlot);
		}

		public bool isLearningAdditional(int additional_id)
		{
			return LearningAdditional.Contains(additional_id);
		}

		public bool isLearningAdditionalType(m_mystic_additional.AdditionalType type)
		{
			// Learned ids missing from the master are skipped; the first learned id whose type
			// matches returns true, and an empty list gives false.
			if (MasterData.MysticAdditionalData == null) return false;
			foreach (int id in LearningAdditional)
			{
				if (MasterData.MysticAdditionalData.ContainsKey(id) && MasterData.MysticAdditionalData[id].Type == type)
				{
					return true;
				}
			}
			return false;
		}

		public bool isGearEquip()
		{
			foreach (int? gear in Gear)
			{
				if (gear.HasValue) return true;
			}
			return false;
		}

		public bool isLeaderItem()
		{
			return MenuCommon.UserItem != null && MenuCommon.UserItem.LeaderItemID.Contains(Id);
		}

		// ステータス移し替えの素材 (the trade prism)
		public bool isTransParamMaterial()
		{
			// Only a material whose Iid equals the fusion definition's trade prism id qualifies;
			// false while that definition is not loaded.
			return Kind == 3 && MasterData.FusionDefineData != null && Iid == MasterData.FusionDefineData.TradePrismID;
		}

		public bool isTreasure()
		{
			if (weaponData != null) return weaponData.Treasure;
			if (abilityData != null) return abilityData.Treasure;
			if (materialData != null) return materialData.Treasure;
			return false;
		}

		// 使用できるアイテム (a material with a use entry)
		public bool canUse()
		{
			// Only materials with an entry in the material-use table can be used.
			return Kind == 3 && MasterData.UnitMaterialUseData != null && MasterData.UnitMaterialUseData.ContainsKey(Iid);
		}

		/// <summary>True when the name contains every word (empty words are skipped).</summary>
		public bool checkSearch(List<string> words)
		{
			return u_character.containsWords(getItemName(), words);
		}

		/// <summary>
		/// Boost of each slot in percent: every set gear raises its row, column or adjacent slots
		/// by its RowUp, ColUp and AdUp.
		/// </summary>
		int[] calcGearBoost()
		{
			int[] boost = new int[GearSlotMax];
			for (int i = 0; i < GearSlotMax; ++i)
			{
				m_unit_material_gear gear = gearData(i);
				if (gear == null) continue;
				// A gear set in slot i adds its RowUp to every slot listed in
				// SupportTarget_Row[i], and likewise adds ColUp and AdUp through the column and
				// adjacent tables; boosts from several gears add up. Example: two gears whose
				// tables both reach slot 4, one with RowUp 10 and one with AdUp 5, give slot 4 a
				// boost of 15.
				if (gear.RowUp > 0) foreach (int slot in m_unit_material_gear.SupportTarget_Row[i]) boost[slot] += gear.RowUp;
				if (gear.ColUp > 0) foreach (int slot in m_unit_material_gear.SupportTarget_Col[i]) boost[slot] += gear.ColUp;
				if (gear.AdUp > 0) foreach (int slot in m_unit_material_gear.SupportTarget_Ad[i]) boost[slot] += gear.AdUp;
			}
			return boost;
		}

		m_unit_material_gear gearData(int slot)
		{
			// Null for an empty slot, an unloaded material table or an id missing from it; every
			// caller skips null, which also covers a material whose GearData is null.
			if (!Gear[slot].HasValue || MasterData.UnitMaterialData == null || !MasterData.UnitMaterialData.ContainsKey(Gear[slot].Value)) return null;
			return MasterData.UnitMaterialData[Gear[slot].Value].GearData;
		}

		/// <summary>
		/// Element values of the set gears (boosted by slot): 0 to 7 the elements, 8 flight.
		/// </summary>
		public float[] calcGearAttr()
		{
			float[] ret = new float[9];
			int[] boost = calcGearBoost();
			for (int i = 0; i < GearSlotMax; ++i)
			{
				m_unit_material_gear gear = gearData(i);
				if (gear == null) continue;
				// Example: a boost of 20 gives a rate of 1.2, so a gear element of 5 adds 6.0; the
				// float keeps fractions that calcGearSpStatus drops.
				float rate = (100 + boost[i]) / 100.0f;
				for (int e = 0; e < 8; ++e) ret[e] += gear.Element[e] * rate;
				ret[8] += gear.Fly * rate;
			}
			return ret;
		}

		/// <summary>Critical (0) and avoid (1) of the set gears, boosted by slot.</summary>
		public int[] calcGearSpStatus()
		{
			int[] ret = new int[2];
			int[] boost = calcGearBoost();
			for (int i = 0; i < GearSlotMax; ++i)
			{
				m_unit_material_gear gear = gearData(i);
				if (gear == null) continue;
				// Integer math truncates per gear: Cri 7 with boost 15 gives 7 * 115 / 100 = 8.
				ret[0] += gear.Cri * (100 + boost[i]) / 100;
				ret[1] += gear.Avoid * (100 + boost[i]) / 100;
			}
			return ret;
		}

		/// <summary>
		/// Puts the status of the set gears (boosted by slot) onto the item's status in place of
		/// what was added before; for showing a gear plan that was not sent.
		/// </summary>
		public void updateGearStatusForLocal()
		{
			int[] add = new int[7];
			int[] boost = calcGearBoost();
			for (int i = 0; i < GearSlotMax; ++i)
			{
				m_unit_material_gear gear = gearData(i);
				if (gear == null) continue;
				int[] status = { gear.Hp, gear.Str, gear.Int, gear.Agi, gear.Luk, gear.Def, gear.Mdef };
				// Same per-gear, per-stat truncation as calcGearSpStatus; Hp 100 at boost 20 adds
				// 120.
				for (int s = 0; s < 7; ++s) add[s] += status[s] * (100 + boost[i]) / 100;
			}
			// Only the difference from the last call is applied. If 120 Hp was added before and
			// the new plan yields 150, Hp rises by 30; with all slots emptied it falls back by
			// 120. The first call on a fresh item adds the full gear amount because mGearStatus
			// starts at zero.
			Hp += add[0] - mGearStatus[0];
			Str += add[1] - mGearStatus[1];
			Int += add[2] - mGearStatus[2];
			Agi += add[3] - mGearStatus[3];
			Luk += add[4] - mGearStatus[4];
			Def += add[5] - mGearStatus[5];
			Mdef += add[6] - mGearStatus[6];
			// Stores this call's additions so the next call can take them back out.
			mGearStatus = add;
		}

		/// <summary>
		/// インサートクエリを作る (values as parameters)
		/// </summary>
		public InsertQuery genInsertQuery()
		{
			// The 32 column names and the 32 values must stay in the same order. The column for
			// Int is inte, and Gear and LearningAdditional are passed as whole collections.
			return new InsertQuery("u_item", "`id`,`uid`,`iid`,`kind`,`exp`,`lv`,`hp`,`str`,`inte`,`agi`,`luk`,`def`,`mdef`,`attr1`,`attr2`,`attr3`,`attr4`,`attr5`,`attr6`,`attr7`,`attr8`,`attr_fly`,`owner_id`,`equip_slot`,`reg_date`,`favorite`,`kill_count`,`element_attach_lv1`,`element_attach_lv2`,`element_attach_lv3`,`gear`,`additional`",
				Id, Uid, Iid, Kind, Exp, Lv, Hp, Str, Int, Agi, Luk, Def, Mdef, Attr1, Attr2, Attr3, Attr4,
				Attr5, Attr6, Attr7, Attr8, AttrFly, OwnerId, EquipSlot, RegDate, Favorite, KillCount,
				ElementAttachLv1, ElementAttachLv2, ElementAttachLv3, Gear, LearningAdditional);
		}
	}
}
