using System;
using System.Collections.Generic;

namespace Master
{
	/// <summary>
	/// An owned memoria (u_character table row): the character (Cid) at a rarity, its level and
	/// grown status, plus-up and over-fusion values, job/leader/premium skills.
	/// </summary>
	public class u_character
	{
		// ステータス種別
		public enum Status
		{
			HP,
			STR,
			INT,
			AGI,
			LUK,
			DEF,
			MDEF,
		}

		/// <summary>Which parts getStatus adds up (flags).</summary>
		[Flags]
		public enum GetArea
		{
			BASE = 1,			// 成長したステータス
			PLUSFUSION = 2,		// プラスアップ
			OVERFUSION = 4,		// 限界突破
			ALL = BASE | PLUSFUSION | OVERFUSION,
		}

		public u_character()
		{
			Id = string.Empty;
		}

		/// <summary>
		/// Reads a memoria sent by the server; a missing key keeps the default.
		/// </summary>
		public u_character(Dictionary<string, object> data) : this()
		{
			if (data.ContainsKey("id")) Id = Convert.ToString(data["id"]);
			if (data.ContainsKey("uid")) Uid = Convert.ToUInt32(data["uid"]);
			if (data.ContainsKey("cid")) Cid = Convert.ToInt32(data["cid"]);
			if (data.ContainsKey("rare")) Rare = Convert.ToInt32(data["rare"]);
			if (data.ContainsKey("exp")) Exp = Convert.ToInt32(data["exp"]);
			if (data.ContainsKey("lv")) Lv = Convert.ToInt32(data["lv"]);
			if (data.ContainsKey("hp")) Hp = Convert.ToInt32(data["hp"]);
			if (data.ContainsKey("str")) Str = Convert.ToInt32(data["str"]);
			if (data.ContainsKey("inte")) Int = Convert.ToInt32(data["inte"]);
			if (data.ContainsKey("agi")) Agi = Convert.ToInt32(data["agi"]);
			if (data.ContainsKey("luk")) Luk = Convert.ToInt32(data["luk"]);
			if (data.ContainsKey("def")) Def = Convert.ToInt32(data["def"]);
			if (data.ContainsKey("mdef")) Mdef = Convert.ToInt32(data["mdef"]);
			if (data.ContainsKey("skill_id")) SkillID = Convert.ToInt32(data["skill_id"]);
			if (data.ContainsKey("plus_hp")) PlusHp = Convert.ToInt32(data["plus_hp"]);
			if (data.ContainsKey("plus_str")) PlusStr = Convert.ToInt32(data["plus_str"]);
			if (data.ContainsKey("plus_inte")) PlusInt = Convert.ToInt32(data["plus_inte"]);
			if (data.ContainsKey("plus_agi")) PlusAgi = Convert.ToInt32(data["plus_agi"]);
			if (data.ContainsKey("plus_luk")) PlusLuk = Convert.ToInt32(data["plus_luk"]);
			if (data.ContainsKey("plus_over_limit")) PlusOverLimit = Convert.ToInt32(data["plus_over_limit"]);
			if (data.ContainsKey("over_fusion_num")) OverFusionNum = Convert.ToInt32(data["over_fusion_num"]);
			if (data.ContainsKey("weapon_type")) WeaponType = Convert.ToInt32(data["weapon_type"]);
			if (data.ContainsKey("favorite")) Favorite = Convert.ToInt32(data["favorite"]) == 1;
			if (data.ContainsKey("frog")) Frog = Convert.ToInt32(data["frog"]);
			if (data.ContainsKey("leader_skill_id")) LeaderSkillId = Convert.ToInt32(data["leader_skill_id"]);
			if (data.ContainsKey("leader_skill_lv")) LeaderSkillLv = Convert.ToInt32(data["leader_skill_lv"]);
			if (data.ContainsKey("premium_skill_id")) PremiumSkillID = Convert.ToInt32(data["premium_skill_id"]);
			if (data.ContainsKey("reg_date"))
			{
				DateTime date;
				if (DateTime.TryParse(Convert.ToString(data["reg_date"]), out date)) RegDate = date;
			}
		}

		public string Id { get; set; }
		public uint Uid { get; set; }
		/// <summary>Character id (m_unit_character.Cid); with Rare it picks the master row.</summary>
		public int Cid { get; set; }
		public int Rare { get; set; }
		public int Exp { get; set; }
		public int Lv { get; set; }
		public int Hp { get; set; }
		public int Str { get; set; }
		public int Int { get; set; }
		public int Agi { get; set; }
		public int Luk { get; set; }
		public int Def { get; set; }
		public int Mdef { get; set; }
		/// <summary>Job skill id.</summary>
		public int SkillID { get; set; }
		// プラスアップ値
		public int PlusHp { get; set; }
		public int PlusStr { get; set; }
		public int PlusInt { get; set; }
		public int PlusAgi { get; set; }
		public int PlusLuk { get; set; }
		/// <summary>Plus-up limit stages passed.</summary>
		public int PlusOverLimit { get; set; }
		/// <summary>Over-fusion (限界突破) count.</summary>
		public int OverFusionNum { get; set; }
		public int WeaponType { get; set; }
		public bool Favorite { get; set; }
		/// <summary>Frogs caught (a premium skill's count).</summary>
		public int Frog { get; set; }
		public int LeaderSkillId { get; set; }
		public int LeaderSkillLv { get; set; }
		/// <summary>Premium skill master id; 0 or below for none.</summary>
		public int PremiumSkillID { get; set; }
		public DateTime? RegDate { get; set; }
		/// <summary>True when the memoria is one of the user's chocobo-dungeon chocobos (set by the list).</summary>
		public bool isChocoboData { get; set; }
		// ステータス移し替えの確認用
		public bool isTransParamBase { get; set; }
		public bool isTransParamMat { get; set; }

		/// <summary>True for the chocobo of the chocobo dungeon.</summary>
		public bool isDungeonChocobo { get { return Cid == Define.CID_CHOCOBO; } }

		public u_character Clone()
		{
			return (u_character)MemberwiseClone();
		}

		/// <summary>
		/// Id of the master row (m_unit_character) of this character at its rarity; the first row
		/// of the character when none has the rarity, -1 when the character is unknown.
		/// </summary>
		public int getMasterID()
		{
			int ret = -1;
			if (MasterData.UnitCharacterData == null)
			{
				return ret;
			}
			foreach (m_unit_character chara in MasterData.UnitCharacterData.Values)
			{
				if (chara.Cid != Cid)
				{
					continue;
				}
				if (chara.Rare == Rare)
				{
					return chara.Id;
				}
				if (ret == -1)
				{
					ret = chara.Id;
				}
			}
			return ret;
		}

		public m_unit_character getUnitData()
		{
			int id = getMasterID();
			if (id == -1 || !MasterData.UnitCharacterData.ContainsKey(id))
			{
				return null;
			}
			return MasterData.UnitCharacterData[id];
		}

		public int getGid()
		{
			m_unit_character unit = getUnitData();
			return unit != null ? unit.Gid : 0;
		}

		public string getName()
		{
			m_unit_character unit = getUnitData();
			return unit != null ? unit.Name : string.Empty;
		}

		/// <summary>The memoria's mastery of a weapon type; null when it has none.</summary>
		public u_gilgamesh getWeaponMastery(int weapon_type)
		{
			if (MenuCommon.UserUnit == null || MenuCommon.UserUnit.Mastery == null || !MenuCommon.UserUnit.Mastery.ContainsKey(Id))
			{
				return null;
			}
			Dictionary<int, u_gilgamesh> mastery = MenuCommon.UserUnit.Mastery[Id];
			return mastery.ContainsKey(weapon_type) ? mastery[weapon_type] : null;
		}

		public int getFrogNum()
		{
			return Frog;
		}

		/// <summary>The n-th chocobo master row (by id); null when there is none.</summary>
		public m_unit_character getChocoboUnitData(int no)
		{
			List<m_unit_character> list = new List<m_unit_character>();
			if (MasterData.UnitCharacterData != null)
			{
				foreach (m_unit_character chara in MasterData.UnitCharacterData.Values)
				{
					if (chara.Cid == Define.CID_CHOCOBO)
					{
						list.Add(chara);
					}
				}
			}
			list.Sort((a, b) => a.Id.CompareTo(b.Id));
			return no >= 0 && no < list.Count ? list[no] : null;
		}

		public bool isGilgamesh()
		{
			return Cid == Define.CID_GILGAMESH;
		}

		public bool isSupport()
		{
			return MasterData.UnitSupportMemoria != null && MasterData.UnitSupportMemoria.ContainsKey(Cid);
		}

		// 編成のリーダーか.
		public bool isLeader()
		{
			return MenuCommon.UserUnit != null && MenuCommon.UserUnit.LeaderID == Id;
		}

		/// <summary>True when a party has it as member or support.</summary>
		public bool isPartyMember()
		{
			if (MenuCommon.UserUnit == null || MenuCommon.UserUnit.PartyData == null)
			{
				return false;
			}
			foreach (u_user_party party in MenuCommon.UserUnit.PartyData.Values)
			{
				if (party.chara.Contains(Id) || party.support.Contains(Id))
				{
					return true;
				}
			}
			return false;
		}

		public bool isLimitLv()
		{
			m_unit_character unit = getUnitData();
			return unit != null && Lv >= unit.LimitLv;
		}

		public bool isOverFusionLimit()
		{
			m_unit_character unit = getUnitData();
			return unit != null && OverFusionNum >= unit.OverFusionLimit;
		}

		/// <summary>
		/// Status of the parts asked for: BASE the grown status, PLUSFUSION the plus-up values,
		/// OVERFUSION the master's over-fusion gain times the over-fusion count (HP to LUK only).
		/// </summary>
		public int getStatus(Status status, GetArea area)
		{
			int ret = 0;
			if ((area & GetArea.BASE) != 0)
			{
				switch (status)
				{
				case Status.HP:		ret += Hp; break;
				case Status.STR:	ret += Str; break;
				case Status.INT:	ret += Int; break;
				case Status.AGI:	ret += Agi; break;
				case Status.LUK:	ret += Luk; break;
				case Status.DEF:	ret += Def; break;
				case Status.MDEF:	ret += Mdef; break;
				}
			}
			if ((area & GetArea.PLUSFUSION) != 0)
			{
				switch (status)
				{
				case Status.HP:		ret += PlusHp; break;
				case Status.STR:	ret += PlusStr; break;
				case Status.INT:	ret += PlusInt; break;
				case Status.AGI:	ret += PlusAgi; break;
				case Status.LUK:	ret += PlusLuk; break;
				}
			}
			if ((area & GetArea.OVERFUSION) != 0 && status != Status.DEF && status != Status.MDEF)
			{
				m_unit_character unit = getUnitData();
				if (unit != null)
				{
					ret += unit.PlusOverFusion * OverFusionNum;
				}
			}
			return ret;
		}

		/// <summary>
		/// Plus-up limit of the status: the plus-fusion master's limit, or the limit of the
		/// over-limit stage reached.
		/// </summary>
		public int getPlusupLimit(Status status)
		{
			m_unit_plus_fusion plus = MasterData.PlusFusionData;
			int hp = 0, str = 0, inte = 0, agi = 0, luk = 0;
			if (plus != null)
			{
				hp = plus.LimitHp; str = plus.LimitStr; inte = plus.LimitInt; agi = plus.LimitAgi; luk = plus.LimitLuk;
			}
			if (PlusOverLimit > 0 && MasterData.PlusFusionOverLimitData != null)
			{
				foreach (m_unit_plus_fusion_overlimit over in MasterData.PlusFusionOverLimitData.Values)
				{
					if (over.Num == PlusOverLimit)
					{
						hp = over.LimitHp; str = over.LimitStr; inte = over.LimitInt; agi = over.LimitAgi; luk = over.LimitLuk;
						break;
					}
				}
			}
			switch (status)
			{
			case Status.HP:		return hp;
			case Status.STR:	return str;
			case Status.INT:	return inte;
			case Status.AGI:	return agi;
			case Status.LUK:	return luk;
			}
			return 0;
		}

		// プラスアップできる値が残っているか.
		public bool isPossiblePlusUp()
		{
			return PlusHp < getPlusupLimit(Status.HP)
				|| PlusStr < getPlusupLimit(Status.STR)
				|| PlusInt < getPlusupLimit(Status.INT)
				|| PlusAgi < getPlusupLimit(Status.AGI)
				|| PlusLuk < getPlusupLimit(Status.LUK);
		}

		/// <summary>
		/// Grows the status again from the master: base plus the per-level gain times (level - 1).
		/// is_plus_reset also clears the plus-up values.
		/// </summary>
		public void updateStatus(bool is_plus_reset)
		{
			m_unit_character unit = getUnitData();
			if (unit == null)
			{
				return;
			}
			int grow = Math.Max(Lv - 1, 0);
			Hp = unit.Hp + (int)Math.Floor(unit.UpHp * grow);
			Str = unit.Str + (int)Math.Floor(unit.UpStr * grow);
			Int = unit.Int + (int)Math.Floor(unit.UpInt * grow);
			Agi = unit.Agi + (int)Math.Floor(unit.UpAgi * grow);
			Luk = unit.Luk + (int)Math.Floor(unit.UpLuk * grow);
			if (is_plus_reset)
			{
				PlusHp = 0;
				PlusStr = 0;
				PlusInt = 0;
				PlusAgi = 0;
				PlusLuk = 0;
			}
		}

		/// <summary>
		/// Weapon status ratio of a weapon kind: the master's StrMul for a weapon kind the
		/// character is strong with, else 1.
		/// </summary>
		public float getWeaponStatusRatio(int weapon_kind)
		{
			m_unit_character unit = getUnitData();
			if (unit != null && unit.StrWeapon.Contains(weapon_kind) && unit.StrMul > 0f)
			{
				return unit.StrMul;
			}
			return 1f;
		}

		/// <summary>
		/// Gilgamesh's weapon status ratio at a weapon skill: from RookieManage at 0 up to
		/// ExpertManage at SkillMax (1 without the define row).
		/// </summary>
		public static float calcWeaponRatioFromSkill(int skill)
		{
			m_gilgamesh_define define = MasterData.GilgameshDefineData;
			if (define == null || define.SkillMax <= 0)
			{
				return 1f;
			}
			float rate = Math.Min(Math.Max(skill, 0), define.SkillMax) / (float)define.SkillMax;
			return define.RookieManage + (define.ExpertManage - define.RookieManage) * rate;
		}

		public int getUnitBaseJobSkillID()
		{
			return SkillID;
		}

		/// <summary>
		/// The job skill with the equipment worn by the character (its items in UserItem).
		/// The flags leave the weapon, accessories, abilities and the material slot out of the
		/// change check.
		/// </summary>
		public m_unit_job_skill getUnitJobSkill(out bool is_changed, bool ignore_weapon, bool ignore_accessory, bool ignore_ability, bool ignore_material)
		{
			List<u_item> items = new List<u_item>();
			if (MenuCommon.UserItem != null)
			{
				for (int slot = 0; slot < 5; ++slot)
				{
					u_item item = MenuCommon.UserItem.getItemData(Id, slot);
					if (item == null) continue;
					if (ignore_weapon && item.Kind == 0) continue;
					if (ignore_accessory && item.Kind == 1) continue;
					if (ignore_ability && item.Kind == 2) continue;
					if (ignore_material && item.Kind == 3) continue;
					items.Add(item);
				}
			}
			return getUnitJobSkill(items, out is_changed);
		}

		/// <summary>
		/// The job skill with the items: an equipped ability named by a change row of the skill
		/// replaces it (is_changed true). Null when the skill is unknown.
		/// </summary>
		public m_unit_job_skill getUnitJobSkill(List<u_item> items, out bool is_changed)
		{
			is_changed = false;
			if (MasterData.UnitJobSkillData == null)
			{
				return null;
			}
			int skill_id = SkillID;
			if (items != null)
			{
				foreach (m_unit_job_skill_change change in m_unit_job_skill_change.getJobSkillChange(SkillID))
				{
					foreach (u_item item in items)
					{
						if (item != null && item.Kind == 2 && item.Iid == change.ChangeAbiId && MasterData.UnitJobSkillData.ContainsKey(change.ChangeSkillId))
						{
							skill_id = change.ChangeSkillId;
							is_changed = true;
						}
					}
				}
			}
			return MasterData.UnitJobSkillData.ContainsKey(skill_id) ? MasterData.UnitJobSkillData[skill_id] : null;
		}

		/// <summary>
		/// The leader skill (own id, else the master's), its SkillLv set to the memoria's level.
		/// </summary>
		public m_unit_leader_skill getUnitLeaderSkill()
		{
			int id = LeaderSkillId;
			if (id <= 0)
			{
				m_unit_character unit = getUnitData();
				id = unit != null ? unit.LeaderSkillID : 0;
			}
			if (MasterData.UnitLeaderSkillData == null || !MasterData.UnitLeaderSkillData.ContainsKey(id))
			{
				return null;
			}
			m_unit_leader_skill skill = MasterData.UnitLeaderSkillData[id];
			skill.SkillLv = Math.Max(LeaderSkillLv, 1);
			return skill;
		}

		// 習得しているプレミアムスキル
		public m_unit_premium_skill getPremiumSkillData()
		{
			if (PremiumSkillID <= 0 || MasterData.UnitPremiumSkill == null || !MasterData.UnitPremiumSkill.ContainsKey(PremiumSkillID))
			{
				return null;
			}
			return MasterData.UnitPremiumSkill[PremiumSkillID];
		}

		/// <summary>The character's premium skill with this skill id (pages of a multi-page skill).</summary>
		public m_unit_premium_skill getPremiumSkillData(int skill_id)
		{
			return getPremiumSkillDataWithSkillID(skill_id);
		}

		public m_unit_premium_skill getPremiumSkillDataWithSkillID(int skill_id)
		{
			if (MasterData.UnitPremiumSkill == null)
			{
				return null;
			}
			foreach (m_unit_premium_skill skill in MasterData.UnitPremiumSkill.Values)
			{
				if (skill.Cid == Cid && skill.SkillId == skill_id)
				{
					return skill;
				}
			}
			return null;
		}

		/// <summary>The premium skill the character learns (lowest skill id); null for none.</summary>
		public m_unit_premium_skill getPremiumSkillLearnSet()
		{
			m_unit_premium_skill ret = null;
			if (MasterData.UnitPremiumSkill == null)
			{
				return null;
			}
			foreach (m_unit_premium_skill skill in MasterData.UnitPremiumSkill.Values)
			{
				if (skill.Cid == Cid && (ret == null || skill.SkillId < ret.SkillId))
				{
					ret = skill;
				}
			}
			return ret;
		}

		public bool isPremiumSkillLearnSet()
		{
			return getPremiumSkillLearnSet() != null;
		}

		// プレミアムスキル錬成のレシピがあるか.
		public bool isPossiblePremiumSkillFusion()
		{
			m_unit_premium_skill learn = getPremiumSkillLearnSet();
			return learn != null && MasterData.RecipePremiumSkillData != null && MasterData.RecipePremiumSkillData.ContainsKey(learn.Id);
		}

		// 錬成(EX)レシピがあるか.
		public bool isPossibleFusionRecipe()
		{
			m_unit_character unit = getUnitData();
			return unit != null && unit.isTakeEXFusionRecipe();
		}

		/// <summary>True when this memoria has plus-up values to hand to the base memoria.</summary>
		public bool checkTransParam(u_character base_memoria)
		{
			if (base_memoria != null && base_memoria.Id == Id)
			{
				return false;
			}
			return PlusHp + PlusStr + PlusInt + PlusAgi + PlusLuk > 0;
		}

		/// <summary>True when the job skill is of the same kind as the given one.</summary>
		public bool checkJobSkillTarget(int job_skill_id)
		{
			return m_unit_job_skill.isSameKind(job_skill_id, SkillID);
		}

		/// <summary>True when the name contains every word (empty words are skipped).</summary>
		public bool checkSearch(List<string> words)
		{
			return containsWords(getName(), words);
		}

		// The same check for an item's name (u_item.checkSearch).
		internal static bool containsWords(string name, List<string> words)
		{
			foreach (string word in words)
			{
				if (!string.IsNullOrEmpty(word) && name.IndexOf(word, StringComparison.OrdinalIgnoreCase) < 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// True when the character may wear the item: a weapon or ability that is not exclusive
		/// to another character (Limits 0 or this Cid).
		/// </summary>
		public bool isPossibleItem(u_item item)
		{
			if (item == null)
			{
				return false;
			}
			m_unit_weapon weapon = item.getEquipData() as m_unit_weapon;
			if (weapon != null)
			{
				return weapon.Limits == 0 || weapon.Limits == Cid;
			}
			m_unit_ability ability = item.getEquipData() as m_unit_ability;
			if (ability != null)
			{
				return ability.Limits == 0 || ability.Limits == Cid;
			}
			return false;
		}

		/// <summary>
		/// インサートクエリを作る (values as parameters)
		/// </summary>
		public InsertQuery genInsertQuery()
		{
			return new InsertQuery("u_character", "`id`,`uid`,`cid`,`rare`,`exp`,`lv`,`hp`,`str`,`inte`,`agi`,`luk`,`def`,`mdef`,`skill_id`,`plus_hp`,`plus_str`,`plus_inte`,`plus_agi`,`plus_luk`,`plus_over_limit`,`over_fusion_num`,`weapon_type`,`favorite`,`frog`,`leader_skill_id`,`leader_skill_lv`,`premium_skill_id`,`reg_date`",
				Id, Uid, Cid, Rare, Exp, Lv, Hp, Str, Int, Agi, Luk, Def, Mdef, SkillID, PlusHp, PlusStr,
				PlusInt, PlusAgi, PlusLuk, PlusOverLimit, OverFusionNum, WeaponType, Favorite, Frog,
				LeaderSkillId, LeaderSkillLv, PremiumSkillID, RegDate);
		}
	}
}
