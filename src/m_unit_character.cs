using System;
using System.Collections.Generic;

/// <summary>
/// m_unit_character table row.
/// </summary>
public class m_unit_character
{
	public m_unit_character()
	{
		RemSkillID = new List<int>();
		StrEquip = new List<int>();
		StrWeapon = new List<int>();
	}

	public int Id { get; set; }
	public int DispId { get; set; }
	public int Gid { get; set; }
	public string Name { get; set; }
	public int Cid { get; set; }
	public int Rare { get; set; }
	public int Hp { get; set; }
	public int Str { get; set; }
	public int Agi { get; set; }
	public int Int { get; set; }
	public int Luk { get; set; }
	public float UpHp { get; set; }
	public float UpStr { get; set; }
	public float UpAgi { get; set; }
	public float UpInt { get; set; }
	public float UpLuk { get; set; }
	public int MergeLv { get; set; }
	public int LimitLv { get; set; }
	public int ExpId { get; set; }
	public float StrMul { get; set; }
	public float IntMul { get; set; }
	public int DefWeapon { get; set; }
	public int BaseExp { get; set; }
	public float IntAttackMul { get; set; }
	public float IntRecoveryMul { get; set; }
	public float IntSummonMul { get; set; }
	public int SellPrice { get; set; }
	public int SkillID { get; set; }
	public int PlanSkillID { get; set; }
	public float GradeAttack { get; set; }
	public float GradeRecovery { get; set; }
	public float GradeSummon { get; set; }
	public bool Female { get; set; }
	public int Selease { get; set; }
	public int LeaderSkillID { get; set; }
	public int OverFusionLimit { get; set; }
	public string MaterialInfo { get; set; }
	public bool IsOverFusionWildcard { get; set; }
	public int StateType { get; set; }
	public bool Male { get; set; }
	public int PlusHp { get; set; }
	public int PlusStr { get; set; }
	public int PlusInt { get; set; }
	public int PlusAgi { get; set; }
	public int PlusLuk { get; set; }
	public int Grade { get; set; }
	public int FusionLimits { get; set; }
	public bool LvUpNoFusion { get; set; }
	public int Kind { get; set; }
	public int PlusOverFusion { get; set; }
	public bool Unsellable { get; set; }
	public bool IsPlusOverLimitMaterial { get; set; }
	public bool IsPremium { get; set; }
	public int MogPoint { get; set; }
	public List<int> RemSkillID { get; set; }
	public List<int> StrEquip { get; set; }
	public List<int> StrWeapon { get; set; }

	/// <summary>
	/// First row of the character with this character id (Cid); null when there is none.
	/// </summary>
	public static m_unit_character getCharacterData(int cid)
	{
		if (MasterData.UnitCharacterData == null)
		{
			return null;
		}
		foreach (m_unit_character chara in MasterData.UnitCharacterData.Values)
		{
			if (chara.Cid == cid)
			{
				return chara;
			}
		}
		return null;
	}

	/// <summary>
	/// Name of the row of the same character whose job skill is this row's planned skill, i.e.
	/// where it is learned; empty when no row has it.
	/// </summary>
	public static string getLearningJobSkillName(int id)
	{
		if (MasterData.UnitCharacterData == null || !MasterData.UnitCharacterData.ContainsKey(id))
		{
			return string.Empty;
		}
		m_unit_character baseData = MasterData.UnitCharacterData[id];
		foreach (m_unit_character chara in MasterData.UnitCharacterData.Values)
		{
			if (chara.Cid == baseData.Cid && chara.SkillID == baseData.PlanSkillID)
			{
				return chara.Name;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Gids of the characters that have the job skill, each once.
	/// </summary>
	public static List<int> getSkillUserGid(int skill_id)
	{
		List<int> ret = new List<int>();
		if (MasterData.UnitCharacterData == null)
		{
			return ret;
		}
		foreach (m_unit_character chara in MasterData.UnitCharacterData.Values)
		{
			if (chara.SkillID == skill_id && !ret.Contains(chara.Gid))
			{
				ret.Add(chara.Gid);
			}
		}
		return ret;
	}

	/// <summary>
	/// Rarity of the first character that has the job skill; 0 when none.
	/// </summary>
	public static int getRareUserGid(int skill_id)
	{
		if (MasterData.UnitCharacterData == null)
		{
			return 0;
		}
		foreach (m_unit_character chara in MasterData.UnitCharacterData.Values)
		{
			if (chara.SkillID == skill_id)
			{
				return chara.Rare;
			}
		}
		return 0;
	}

	/// <summary>
	/// True when the item is one the character is strong with: a weapon of a kind in StrWeapon,
	/// or another item whose id is in StrEquip.
	/// </summary>
	public bool isStringItem(u_item item)
	{
		if (item == null)
		{
			return false;
		}
		if (item.Kind == 0)
		{
			m_unit_weapon weapon = item.getEquipData() as m_unit_weapon;
			return weapon != null && StrWeapon.Contains(weapon.Kind);
		}
		return StrEquip.Contains(item.Iid);
	}

	// サポートメモリア (m_unit_support_memoria has a row for the Cid).
	public bool isSupport()
	{
		return MasterData.UnitSupportMemoria != null && MasterData.UnitSupportMemoria.ContainsKey(Cid);
	}

	// 錬成(EX)レシピがあるか.
	public bool isTakeEXFusionRecipe()
	{
		if (MasterData.UnitCharacterRecipeData == null || !MasterData.UnitCharacterRecipeData.ContainsKey(Id) || MasterData.RecipeFusionData == null)
		{
			return false;
		}
		foreach (int recipe_id in MasterData.UnitCharacterRecipeData[Id].RecipeID)
		{
			if (MasterData.RecipeFusionData.ContainsKey(recipe_id))
			{
				return true;
			}
		}
		return false;
	}

	// スキルフュージョンのレシピがあるか: the skills this memoria can pass on, the list the skill
	// fusion screen shows next (setSkillFusionRecipeList).
	public bool isTakeSkillFusionRecipe()
	{
		if (MasterData.PremiumInheritanceData == null || MasterData.PremiumInheritanceLegendData == null)
		{
			return false;
		}
		m_premium_inheritance inheritance = m_premium_inheritance.getInheritanceData(Cid, Rare);
		return inheritance != null && inheritance.SkillSet.Count > 0;
	}

	/// <summary>
	/// The gysahl whose feeding gives this chocobo (its ChocoboId is this row's id); null when none.
	/// </summary>
	public m_unit_chocobo_item_buff getBeforeGysahl()
	{
		if (MasterData.ChocoboBuffItemData == null)
		{
			return null;
		}
		foreach (m_unit_chocobo_item_buff gysahl in MasterData.ChocoboBuffItemData.Values)
		{
			if (gysahl.ChocoboId == Id)
			{
				return gysahl;
			}
		}
		return null;
	}

	/// <summary>
	/// インサートクエリを作る (values as parameters)
	/// </summary>
	public InsertQuery genInsertQuery()
	{
		return new InsertQuery("m_unit_character", "`id`,`disp_id`,`gid`,`name`,`cid`,`rare`,`hp`,`str`,`agi`,`int`,`luk`,`up_hp`,`up_str`,`up_agi`,`up_int`,`up_luk`,`merge_lv`,`limit_lv`,`exp_id`,`str_mul`,`int_mul`,`def_weapon`,`base_exp`,`int_attack_mul`,`int_recovery_mul`,`int_summon_mul`,`sell_price`,`skill_id`,`plan_skill_id`,`grade_attack`,`grade_recovery`,`grade_summon`,`female`,`selease`,`leader_skill_id`,`over_fusion_limit`,`material_info`,`is_over_fusion_wildcard`,`state_type`,`male`,`plus_hp`,`plus_str`,`plus_int`,`plus_agi`,`plus_luk`,`grade`,`fusion_limits`,`lv_up_no_fusion`,`kind`,`plus_over_fusion`,`unsellable`,`is_plus_over_limit_material`,`is_premium`,`mog_point`,`rem_skill_id`,`str_equip`,`str_weapon`",
			Id, DispId, Gid, Name, Cid, Rare, Hp, Str, Agi, Int, Luk, UpHp, UpStr, UpAgi, UpInt, UpLuk,
			MergeLv, LimitLv, ExpId, StrMul, IntMul, DefWeapon, BaseExp, IntAttackMul, IntRecoveryMul,
			IntSummonMul, SellPrice, SkillID, PlanSkillID, GradeAttack, GradeRecovery, GradeSummon,
			Female, Selease, LeaderSkillID, OverFusionLimit, MaterialInfo, IsOverFusionWildcard,
			StateType, Male, PlusHp, PlusStr, PlusInt, PlusAgi, PlusLuk, Grade, FusionLimits,
			LvUpNoFusion, Kind, PlusOverFusion, Unsellable, IsPlusOverLimitMaterial, IsPremium,
			MogPoint, RemSkillID, StrEquip, StrWeapon);
	}
}
