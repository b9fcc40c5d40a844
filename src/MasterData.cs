/*
 * Holds every loaded master table as a static field with a public get/set property, so any code
 * can read or replace a table by assigning it, and every field starts as null until something
 * assigns it. It also declares the enums used for recipes, slots, quest limits and ability kinds.
 * A few helpers scan these tables: they find a character's Gid by Cid or by Id, or collect every
 * entry with the Gilgamesh Cid. updateBattleMaster merges a battle payload into the ability,
 * monster, quest battle, monster operation and attack addition tables, and an is_endless flag
 * sends monsters and quest battles to the endless tables instead. Every helper expects its tables
 * to be loaded first, because foreach or ContainsKey on a null table throws.
 */
using System.Collections.Generic;
using UnityEngine;
using static MenuCommon;

public partial class MasterData
{
	/// <summary>
	/// Each line pairs a private static field with a public property that reads and writes it
	/// without any check, so the property can also be set back to null. Data set here stays for the
	/// life of the process and is shared by every caller.
	/// </summary>
	static Dictionary<int, m_asset> assetData = null; public static Dictionary<int, m_asset> AssetData { get { return assetData; } set { assetData = value; } }
	/// <summary>
	/// QuestBattleData, QuestBattleEndlessData and QuestBattleChocoboData share the m_quest_battle
	/// type but are separate tables. updateBattleMaster writes the first two and keys them by Bid,
	/// and never writes the chocobo table.
	/// </summary>
	static Dictionary<int, m_quest_battle> questBattleData = null; public static Dictionary<int, m_quest_battle> QuestBattleData { get { return questBattleData; } set { questBattleData = value; } }
	static Dictionary<int, m_quest_battle> questBattleEndlessData = null; public static Dictionary<int, m_quest_battle> QuestBattleEndlessData { get { return questBattleEndlessData; } set { questBattleEndlessData = value; } }
	static Dictionary<int, m_quest_battle> questBattleChocoboData = null; public static Dictionary<int, m_quest_battle> QuestBattleChocoboData { get { return questBattleChocoboData; } set { questBattleChocoboData = value; } }
	/// <summary>
	/// QuestRData, QuestSData and QuestEndlessData all hold m_quest records in separate tables, so
	/// the same id can point to different quests in each of them.
	/// </summary>
	static Dictionary<int, m_quest> questRData = null; public static Dictionary<int, m_quest> QuestRData { get { return questRData; } set { questRData = value; } }
	static Dictionary<int, m_quest> questSData = null; public static Dictionary<int, m_quest> QuestSData { get { return questSData; } set { questSData = value; } }
	static Dictionary<int, m_quest> questEndlessData = null; public static Dictionary<int, m_quest> QuestEndlessData { get { return questEndlessData; } set { questEndlessData = value; } }
	static Dictionary<int, m_series> seriesData = null; public static Dictionary<int, m_series> SeriesData { get { return seriesData; } set { seriesData = value; } }
	static Dictionary<int, m_unit_character> unitCharacterData = null; public static Dictionary<int, m_unit_character> UnitCharacterData { get { return unitCharacterData; } set { unitCharacterData = value; } }
	/// <summary>
	/// Normal battles write to UnitMonsterData through updateBattleMaster, and endless battles
	/// write to UnitEndlessMonsterData. UnitChocoboMonsterData uses the same m_unit_monster type
	/// but is only ever assigned through its property.
	/// </summary>
	static Dictionary<int, m_unit_monster> unitMonsterData = null; public static Dictionary<int, m_unit_monster> UnitMonsterData { get { return unitMonsterData; } set { unitMonsterData = value; } }
	/// <summary>
	/// updateBattleMaster creates this table when needed and updates it by Id whatever the
	/// is_endless flag is.
	/// </summary>
	static Dictionary<int, m_unit_monster_operation> unitMonsterOperationData = null; public static Dictionary<int, m_unit_monster_operation> UnitMonsterOperationData { get { return unitMonsterOperationData; } set { unitMonsterOperationData = value; } }
	static Dictionary<int, m_unit_monster> unitEndlessMonsterData = null; public static Dictionary<int, m_unit_monster> UnitEndlessMonsterData { get { return unitEndlessMonsterData; } set { unitEndlessMonsterData = value; } }
	static Dictionary<int, m_unit_monster> unitChocoboMonsterData = null; public static Dictionary<int, m_unit_monster> UnitChocoboMonsterData { get { return unitChocoboMonsterData; } set { unitChocoboMonsterData = value; } }
	static Dictionary<int, m_unit_weapon> unitWeaponData = null; public static Dictionary<int, m_unit_weapon> UnitWeaponData { get { return unitWeaponData; } set { unitWeaponData = value; } }
	/// <summary>
	/// updateBattleMaster merges abilities into this one table, for endless battles as well as
	/// normal ones.
	/// </summary>
	static Dictionary<int, m_unit_ability> unitAbilityData = null; public static Dictionary<int, m_unit_ability> UnitAbilityData { get { return unitAbilityData; } set { unitAbilityData = value; } }
	/// <summary>
	/// Ability and weapon memento bonuses share the m_unit_ability_memento_bonus type but are kept
	/// in two separate tables.
	/// </summary>
	static Dictionary<int, m_unit_ability_memento_bonus> unitAbilityMementoBonusData = null; public static Dictionary<int, m_unit_ability_memento_bonus> UnitAbilityMementoBonusData { get { return unitAbilityMementoBonusData; } set { unitAbilityMementoBonusData = value; } }
	static Dictionary<int, m_unit_ability_memento_bonus> unitWeaponMementoBonusData = null; public static Dictionary<int, m_unit_ability_memento_bonus> UnitWeaponMementoBonusData { get { return unitWeaponMementoBonusData; } set { unitWeaponMementoBonusData = value; } }
	/// <summary>
	/// updateBattleMaster keeps this table up to date, keyed by the Id of each
	/// m_unit_attack_addition.
	/// </summary>
	static Dictionary<int, m_unit_attack_addition> unitAttackAdditionData = null; public static Dictionary<int, m_unit_attack_addition> UnitAttackAdditionData { get { return unitAttackAdditionData; } set { unitAttackAdditionData = value; } }
	static Dictionary<int, m_unit_instrument> unitInstrumentData = null; public static Dictionary<int, m_unit_instrument> UnitInstrumentData { get { return unitInstrumentData; } set { unitInstrumentData = value; } }

	static Dictionary<int, m_unit_aura> unitAuraData = null; public static Dictionary<int, m_unit_aura> UnitAuraData { get { return unitAuraData; } set { unitAuraData = value; } }
	/// <summary>
	/// The curtain table reuses m_unit_aura, so a lookup has to pick UnitAuraData or
	/// UnitAuraCurtainData itself.
	/// </summary>
	static Dictionary<int, m_unit_aura> unitAuraCurtainData = null; public static Dictionary<int, m_unit_aura> UnitAuraCurtainData { get { return unitAuraCurtainData; } set { unitAuraCurtainData = value; } }
	static Dictionary<int, m_unit_throw> unitThrowData = null; public static Dictionary<int, m_unit_throw> UnitThrowData { get { return unitThrowData; } set { unitThrowData = value; } }
	static Dictionary<int, m_unit_slot> unitSlotData = null; public static Dictionary<int, m_unit_slot> UnitSlotData { get { return unitSlotData; } set { unitSlotData = value; } }
	static Dictionary<int, m_unit_preparation> unitPreparationData = null; public static Dictionary<int, m_unit_preparation> UnitPreparationData { get { return unitPreparationData; } set { unitPreparationData = value; } }

	static Dictionary<int, m_battle_monster_position> battleMonsterPositionData = null; public static Dictionary<int, m_battle_monster_position> BattleMonsterPositionData { get { return battleMonsterPositionData; } set { battleMonsterPositionData = value; } }
	/// <summary>
	/// BattleBreakGaugeData holds one object, not a dictionary, and stays null until it is
	/// assigned.
	/// </summary>
	static m_battle_break_gauge battleBreakGaugeData = null; public static m_battle_break_gauge BattleBreakGaugeData { get { return battleBreakGaugeData; } set { battleBreakGaugeData = value; } }
	static Dictionary<int, m_battle_memento> battleMementoData = null; public static Dictionary<int, m_battle_memento> BattleMementoData { get { return battleMementoData; } set { battleMementoData = value; } }
	static Dictionary<int, m_battle_pictlogica> battlePictlogicaData = null; public static Dictionary<int, m_battle_pictlogica> BattlePictlogicaData { get { return battlePictlogicaData; } set { battlePictlogicaData = value; } }

	static Dictionary<int, m_premium_gauge> premiumGaugeData = null; public static Dictionary<int, m_premium_gauge> PremiumGaugeData { get { return premiumGaugeData; } set { premiumGaugeData = value; } }
	/// <summary>
	/// From here to UnitPremiumOption the property names drop the Data suffix that the fields keep,
	/// for example UnitPremiumSkill reads unitPremiumSkillData. Search by the property name when
	/// looking for callers.
	/// </summary>
	static Dictionary<int, m_unit_premium_skill> unitPremiumSkillData = null; public static Dictionary<int, m_unit_premium_skill> UnitPremiumSkill { get { return unitPremiumSkillData; } set { unitPremiumSkillData = value; } }
	static Dictionary<int, m_unit_premium_proc> unitPremiumProcData = null; public static Dictionary<int, m_unit_premium_proc> UnitPremiumProc { get { return unitPremiumProcData; } set { unitPremiumProcData = value; } }
	static Dictionary<int, m_unit_premium_adversity> unitPremiumAdversityData = null; public static Dictionary<int, m_unit_premium_adversity> UnitPremiumAdversity { get { return unitPremiumAdversityData; } set { unitPremiumAdversityData = value; } }
	static Dictionary<int, m_unit_premium_break> unitPremiumBreakData = null; public static Dictionary<int, m_unit_premium_break> UnitPremiumBreak { get { return unitPremiumBreakData; } set { unitPremiumBreakData = value; } }
	static Dictionary<int, m_unit_premium_num> unitPremiumNumData = null; public static Dictionary<int, m_unit_premium_num> UnitPremiumNum { get { return unitPremiumNumData; } set { unitPremiumNumData = value; } }
	static Dictionary<int, m_unit_premium_status> unitPremiumStatusData = null; public static Dictionary<int, m_unit_premium_status> UnitPremiumStatus { get { return unitPremiumStatusData; } set { unitPremiumStatusData = value; } }
	static Dictionary<int, m_unit_premium_cosmos> unitPremiumCosmosData = null; public static Dictionary<int, m_unit_premium_cosmos> UnitPremiumCosmos { get { return unitPremiumCosmosData; } set { unitPremiumCosmosData = value; } }
	static Dictionary<int, m_unit_premium_debuff> unitPremiumDebuffData = null; public static Dictionary<int, m_unit_premium_debuff> UnitPremiumDebuff { get { return unitPremiumDebuffData; } set { unitPremiumDebuffData = value; } }
	static Dictionary<int, m_unit_premium_option> unitPremiumOptionData = null; public static Dictionary<int, m_unit_premium_option> UnitPremiumOption { get { return unitPremiumOptionData; } set { unitPremiumOptionData = value; } }
	/// <summary>
	/// The premium slot table reuses m_unit_slot, the same type as UnitSlotData, but holds a
	/// separate set of entries.
	/// </summary>
	static Dictionary<int, m_unit_slot> unitPremiumSlotData = null; public static Dictionary<int, m_unit_slot> UnitPremiumSlotData { get { return unitPremiumSlotData; } set { unitPremiumSlotData = value; } }
	static Dictionary<int, m_battle_msg> battleMsgData = null; public static Dictionary<int, m_battle_msg> BattleMsgData { get { return battleMsgData; } set { battleMsgData = value; } }

	static Dictionary<int, m_recipe_fusion> recipeFusionData = null; public static Dictionary<int, m_recipe_fusion> RecipeFusionData { get { return recipeFusionData; } set { recipeFusionData = value; } }
	/// <summary>
	/// FusionDefineData and UserDefaultData hold one object each rather than a table, so callers
	/// read their fields directly and get a NullReferenceException if nothing has been assigned.
	/// </summary>
	static m_fusion_define fusionDefineData = null; public static m_fusion_define FusionDefineData { get { return fusionDefineData; } set { fusionDefineData = value; } }
	/// <summary>
	/// The character, weapon, material, ability and stock recipe tables all map an item id to an
	/// m_unit_recipe. m_unit_weapon looks its own Id up in UnitWeaponRecipeData to find its alchemy
	/// recipes.
	/// </summary>
	static Dictionary<int, m_unit_recipe> unitCharacterRecipeData = null; public static Dictionary<int, m_unit_recipe> UnitCharacterRecipeData { get { return unitCharacterRecipeData; } set { unitCharacterRecipeData = value; } }
	/// <summary>
	/// The character, weapon and ability experience tables all use m_unit_character_exp, so the
	/// same value type means different curves depending on the table.
	/// </summary>
	static Dictionary<int, m_unit_character_exp> unitCharacterExpData = null; public static Dictionary<int, m_unit_character_exp> UnitCharacterExpData { get { return unitCharacterExpData; } set { unitCharacterExpData = value; } }
	static m_user_default userDefaultData = null; public static m_user_default UserDefaultData { get { return userDefaultData; } set { userDefaultData = value; } }
	static Dictionary<int, m_player_lv> playerLvData = null; public static Dictionary<int, m_player_lv> PlayerLvData { get { return playerLvData; } set { playerLvData = value; } }
	static Dictionary<int, m_pictlogica> pictlogicaData = null; public static Dictionary<int, m_pictlogica> PictlogicaData { get { return pictlogicaData; } set { pictlogicaData = value; } }
	static Dictionary<int, m_unit_recipe> unitWeaponRecipeData = null; public static Dictionary<int, m_unit_recipe> UnitWeaponRecipeData { get { return unitWeaponRecipeData; } set { unitWeaponRecipeData = value; } }
	/// <summary>
	/// m_unit_weapon looks up each RecipeID from a weapon recipe in this table to read its
	/// EnableCount.
	/// </summary>
	static Dictionary<int, m_recipe_alchemy> recipeAlchemyData = null; public static Dictionary<int, m_recipe_alchemy> RecipeAlchemyData { get { return recipeAlchemyData; } set { recipeAlchemyData = value; } }
	/// <summary>
	/// NewsData is a list with no key, so it keeps whatever order it was filled in.
	/// </summary>
	static List<m_news> newsData = null; public static List<m_news> NewsData { get { return newsData; } set { newsData = value; } }
	static Dictionary<int, m_unit_material> unitMaterialData = null; public static Dictionary<int, m_unit_material> UnitMaterialData { get { return unitMaterialData; } set { unitMaterialData = value; } }
	static Dictionary<int, m_unit_character_exp> unitWeaponExpData = null; public static Dictionary<int, m_unit_character_exp> UnitWeaponExpData { get { return unitWeaponExpData; } set { unitWeaponExpData = value; } }
	static Dictionary<int, m_unit_character_exp> unitAbilityExpData = null; public static Dictionary<int, m_unit_character_exp> UnitAbilityExpData { get { return unitAbilityExpData; } set { unitAbilityExpData = value; } }
	/// <summary>
	/// This table is keyed by string, not by an int id, so a lookup with a misspelled key simply
	/// finds nothing.
	/// </summary>
	static Dictionary<string, int> useGemDefineData = null; public static Dictionary<string, int> UseGemDefineData { get { return useGemDefineData; } set { useGemDefineData = value; } }

	static Dictionary<int, m_pict_ng_question> pictNgQuestionData = null; public static Dictionary<int, m_pict_ng_question> PictNgQuestionData { get { return pictNgQuestionData; } set { pictNgQuestionData = value; } }
	static Dictionary<int, m_unit_quest_bonus> unitQuestBonusData = null; public static Dictionary<int, m_unit_quest_bonus> UnitQuestBonusData { get { return unitQuestBonusData; } set { unitQuestBonusData = value; } }
	static Dictionary<int, m_unit_quest_bonus> unitQuestBonusEndlessData = null; public static Dictionary<int, m_unit_quest_bonus> UnitQuestBonusEndlessData { get { return unitQuestBonusEndlessData; } set { unitQuestBonusEndlessData = value; } }
	static Dictionary<int, m_unit_specialy> unitSpecialyData = null; public static Dictionary<int, m_unit_specialy> UnitSpecialyData { get { return unitSpecialyData; } set { unitSpecialyData = value; } }
	/// <summary>
	/// m_unit_weapon.getJsStatusFromSkillID reads SkillKind from this table to pick an entry in a
	/// weapon's jsStatus.
	/// </summary>
	static Dictionary<int, m_unit_job_skill> unitJobSkillData = null; public static Dictionary<int, m_unit_job_skill> UnitJobSkillData { get { return unitJobSkillData; } set { unitJobSkillData = value; } }
	static Dictionary<int, m_unit_job_skill_change> unitJobSkillChangeData = null; public static Dictionary<int, m_unit_job_skill_change> UnitJobSkillChangeData { get { return unitJobSkillChangeData; } set { unitJobSkillChangeData = value; } }
	static Dictionary<int, m_unit_job_skill_bluemagic> unitJobSkillBlueMagicData = null; public static Dictionary<int, m_unit_job_skill_bluemagic> UnitJobSkillBlueMagicData { get { return unitJobSkillBlueMagicData; } set { unitJobSkillBlueMagicData = value; } }
	static Dictionary<int, m_unit_job_skill_full_power> unitJobSkillFullPowerData = null; public static Dictionary<int, m_unit_job_skill_full_power> UnitJobSkillFullPowerData { get { return unitJobSkillFullPowerData; } set { unitJobSkillFullPowerData = value; } }
	static Dictionary<int, m_unit_job_skill_lightningstorm> unitJobSkillLightningStormData = null; public static Dictionary<int, m_unit_job_skill_lightningstorm> UnitJobSkillLightningStormData { get { return unitJobSkillLightningStormData; } set { unitJobSkillLightningStormData = value; } }
	static Dictionary<int, m_unit_leader_skill> unitLeaderSkillData = null; public static Dictionary<int, m_unit_leader_skill> UnitLeaderSkillData { get { return unitLeaderSkillData; } set { unitLeaderSkillData = value; } }
	static Dictionary<int, m_unit_leader_skill_exp> unitLeaderSkillExpData = null; public static Dictionary<int, m_unit_leader_skill_exp> UnitLeaderSkillExpData { get { return unitLeaderSkillExpData; } set { unitLeaderSkillExpData = value; } }
	static Dictionary<int, m_unit_leader_skill_cosmos> unitLeaderSkillCosmosData = null; public static Dictionary<int, m_unit_leader_skill_cosmos> UnitLeaderSkillCosmosData { get { return unitLeaderSkillCosmosData; } set { unitLeaderSkillCosmosData = value; } }
	static Dictionary<int, m_unit_leader_skill_ability> unitLeaderSkillAbilityData = null; public static Dictionary<int, m_unit_leader_skill_ability> UnitLeaderSkillAbilityData { get { return unitLeaderSkillAbilityData; } set { unitLeaderSkillAbilityData = value; } }
	static Dictionary<int, m_unit_leader_skill_enemy> unitLeaderSkillEnemyData = null; public static Dictionary<int, m_unit_leader_skill_enemy> UnitLeaderSkillEnemyData { get { return unitLeaderSkillEnemyData; } set { unitLeaderSkillEnemyData = value; } }
	static Dictionary<int, m_unit_leader_skill_speed> unitLeaderSkillSpeedData = null; public static Dictionary<int, m_unit_leader_skill_speed> UnitLeaderSkillSpeedData { get { return unitLeaderSkillSpeedData; } set { unitLeaderSkillSpeedData = value; } }
	static Dictionary<int, m_unit_leader_skill_turn> unitLeaderSkillTurnData = null; public static Dictionary<int, m_unit_leader_skill_turn> UnitLeaderSkillTurnData { get { return unitLeaderSkillTurnData; } set { unitLeaderSkillTurnData = value; } }
	static Dictionary<int, m_unit_leader_skill_sortie> unitLeaderSkillSortieData = null; public static Dictionary<int, m_unit_leader_skill_sortie> UnitLeaderSkillSortieData { get { return unitLeaderSkillSortieData; } set { unitLeaderSkillSortieData = value; } }
	/// <summary>
	/// The leader skill and premium skill replace text lists both hold
	/// m_unit_leader_skill_replace_text, and neither has a key.
	/// </summary>
	static List<m_unit_leader_skill_replace_text> unitLeaderSkillReplaceTextData = null; public static List<m_unit_leader_skill_replace_text> UnitLeaderSkillReplaceTextData { get { return unitLeaderSkillReplaceTextData; } set { unitLeaderSkillReplaceTextData = value; } }
	/// <summary>
	/// ExclusiveEventData and ExclusiveLimited0Data are lists of m_exclusive kept apart from each
	/// other.
	/// </summary>
	static List<m_exclusive> exclusiveEventData = null; public static List<m_exclusive> ExclusiveEventData { get { return exclusiveEventData; } set { exclusiveEventData = value; } }
	static List<m_exclusive> exclusiveLimited0Data = null; public static List<m_exclusive> ExclusiveLimited0Data { get { return exclusiveLimited0Data; } set { exclusiveLimited0Data = value; } }
	static Dictionary<int, m_unit_recipe> unitMaterialRecipeData = null; public static Dictionary<int, m_unit_recipe> UnitMaterialRecipeData { get { return unitMaterialRecipeData; } set { unitMaterialRecipeData = value; } }
	static Dictionary<int, m_unit_recipe> unitAbilityRecipeData = null; public static Dictionary<int, m_unit_recipe> UnitAbilityRecipeData { get { return unitAbilityRecipeData; } set { unitAbilityRecipeData = value; } }
	static Dictionary<int, m_premium_inheritance> premiumInheritanceData = null; public static Dictionary<int, m_premium_inheritance> PremiumInheritanceData { get { return premiumInheritanceData; } set { premiumInheritanceData = value; } }
	/// <summary>
	/// Two levels of keys: the outer int picks a group, and the inner dictionary maps an int to an
	/// m_premium_inheritance within that group.
	/// </summary>
	static Dictionary<int, Dictionary<int,m_premium_inheritance>> premiumInheritanceLegendData = null; public static Dictionary<int, Dictionary<int, m_premium_inheritance>> PremiumInheritanceLegendData { get { return premiumInheritanceLegendData; } set { premiumInheritanceLegendData = value; } }
	static Dictionary<int, m_unit_over_fusion> unitOverFusionData = null; public static Dictionary<int, m_unit_over_fusion> UnitOverFusionData { get { return unitOverFusionData; } set { unitOverFusionData = value; } }
	static List<m_unit_leader_skill_replace_text> unitPremiumSkillReplaceTextData = null; public static List<m_unit_leader_skill_replace_text> UnitPremiumSkillReplaceTextData { get { return unitPremiumSkillReplaceTextData; } set { unitPremiumSkillReplaceTextData = value; } }
	static Dictionary<int, m_recipe_premium_skill> recipePremiumSkillData = null; public static Dictionary<int, m_recipe_premium_skill> RecipePremiumSkillData { get { return recipePremiumSkillData; } set { recipePremiumSkillData = value; } }
	static Dictionary<int, m_yakata> yakataData = null; public static Dictionary<int, m_yakata> YakataData { get { return yakataData; } set { yakataData = value; } }
	static List<m_quest_mission> questMissionData = null; public static List<m_quest_mission> QuestMissionData { get { return questMissionData; } set { questMissionData = value; } }
	static m_unit_plus_fusion plusFusionData = null; public static m_unit_plus_fusion PlusFusionData { get { return plusFusionData; } set { plusFusionData = value; } }
	/// <summary>
	/// A list of strings instead of a table of records, with a null default like every other field.
	/// </summary>
	static List<string> saveTargetList = null; public static List<string> SaveTargetList { get { return saveTargetList; } set { saveTargetList = value; } }
	static Dictionary<int, m_mystic_additional> mysticAdditionalData = null; public static Dictionary<int, m_mystic_additional> MysticAdditionalData { get { return mysticAdditionalData; } set { mysticAdditionalData = value; } }
	static Dictionary<int, m_mystic_status_up> mysticStatusUpData = null; public static Dictionary<int, m_mystic_status_up> MysticStatusUpData { get { return mysticStatusUpData; } set { mysticStatusUpData = value; } }
	static Dictionary<int, m_unit_stock> unitStockData = null; public static Dictionary<int, m_unit_stock> UnitStockData { get { return unitStockData; } set { unitStockData = value; } }
	static Dictionary<int, m_unit_recipe> unitStockRecipeData = null; public static Dictionary<int, m_unit_recipe> UnitStockRecipeData { get { return unitStockRecipeData; } set { unitStockRecipeData = value; } }
	static Dictionary<int, m_unit_material_use> unitMaterialUseData = null; public static Dictionary<int, m_unit_material_use> UnitMaterialUseData { get { return unitMaterialUseData; } set { unitMaterialUseData = value; } }
	/// <summary>
	/// GilgameshDefineData holds one object, next to the keyed experience and mastery tables.
	/// </summary>
	static m_gilgamesh_define gilgameshDefineData = null; public static m_gilgamesh_define GilgameshDefineData { get { return gilgameshDefineData; } set { gilgameshDefineData = value; } }
	static Dictionary<int, m_gilgamesh_exp> gilgameshExpData = null; public static Dictionary<int, m_gilgamesh_exp> GilgameshExpData { get { return gilgameshExpData; } set { gilgameshExpData = value; } }
	static Dictionary<int, m_gilgamesh_mastery> gilgameshMasteryData = null; public static Dictionary<int, m_gilgamesh_mastery> GilgameshMasteryData { get { return gilgameshMasteryData; } set { gilgameshMasteryData = value; } }
	static Dictionary<int, m_unit_character_slot> unitCharacterSlotData = null; public static Dictionary<int, m_unit_character_slot> UnitCharacterSlotData { get { return unitCharacterSlotData; } set { unitCharacterSlotData = value; } }
	static Dictionary<int, m_mystic_rare> mysticRareData = null; public static Dictionary<int, m_mystic_rare> MysticRareData { get { return mysticRareData; } set { mysticRareData = value; } }
	/// <summary>
	/// Keyed by a tag string; each value is a list of MenuCommon.ItemData rather than a single
	/// record.
	/// </summary>
	static Dictionary<string, List<MenuCommon.ItemData>> unitTagData = null; public static Dictionary<string, List<MenuCommon.ItemData>> UnitTagData { get { return unitTagData; } set { unitTagData = value; } }
	/// <summary>
	/// The values are decimal rather than int or float, so arithmetic on them stays in decimal
	/// unless a caller converts it.
	/// </summary>
	static Dictionary<int, decimal> unitSellOfBonus = null; public static Dictionary<int, decimal> UnitSellOfBonus { get { return unitSellOfBonus; } set { unitSellOfBonus = value; } }
	static Dictionary<int, m_unit_support_memoria> unitSupportMemoria = null; public static Dictionary<int, m_unit_support_memoria> UnitSupportMemoria { get { return unitSupportMemoria; } set { unitSupportMemoria = value; } }
	static Dictionary<int, m_unit_support_memoria_exp> unitSupportMemoriaExp = null; public static Dictionary<int, m_unit_support_memoria_exp> UnitSupportMemoriaExp { get { return unitSupportMemoriaExp; } set { unitSupportMemoriaExp = value; } }
	static Dictionary<int, m_unit_ability_turn> unitAbilityTurn = null; public static Dictionary<int, m_unit_ability_turn> UnitAbilityTurn { get { return unitAbilityTurn; } set { unitAbilityTurn = value; } }
	static Dictionary<int, m_unit_ability_offset> unitAbilityOffset = null; public static Dictionary<int, m_unit_ability_offset> UnitAbilityOffset { get { return unitAbilityOffset; } set { unitAbilityOffset = value; } }
	static Dictionary<int, m_unit_ability_option> unitAbilityOption = null; public static Dictionary<int, m_unit_ability_option> UnitAbilityOption { get { return unitAbilityOption; } set { unitAbilityOption = value; } }
	static Dictionary<int, m_unit_support_memoria_book> supportBook = null; public static Dictionary<int, m_unit_support_memoria_book> SupportBook { get { return supportBook; } set { supportBook = value; } }
	static Dictionary<int, m_player_title> playerTitle = null; public static Dictionary<int, m_player_title> PlayerTitle { get { return playerTitle; } set { playerTitle = value; } }
	static Dictionary<int, m_unit_chocobo_lv> chocoboUnitExp = null; public static Dictionary<int, m_unit_chocobo_lv> ChocoboUnitExp { get { return chocoboUnitExp; } set { chocoboUnitExp = value; } }
	static Dictionary<int, m_unit_chocobo_item> chocoboItemData = null; public static Dictionary<int, m_unit_chocobo_item> ChocoboItemData { get { return chocoboItemData; } set { chocoboItemData = value; } }
	static Dictionary<int, m_unit_chocobo_item_buff> chocoboBuffItemData = null; public static Dictionary<int, m_unit_chocobo_item_buff> ChocoboBuffItemData { get { return chocoboBuffItemData; } set { chocoboBuffItemData = value; } }
	static Dictionary<int, m_chocobo_item> chocoboDropItemData = null; public static Dictionary<int, m_chocobo_item> ChocoboDropItemData { get { return chocoboDropItemData; } set { chocoboDropItemData = value; } }
	static Dictionary<int, m_chocobo_trap> chocoboTrapData = null; public static Dictionary<int, m_chocobo_trap> ChocoboTrapData { get { return chocoboTrapData; } set { chocoboTrapData = value; } }
	/// <summary>
	/// ChocoboEventData holds one m_chocobo object, while the other chocobo members around it are
	/// keyed tables.
	/// </summary>
	static m_chocobo chocoboEventData = null; public static m_chocobo ChocoboEventData { get { return chocoboEventData; } set { chocoboEventData = value; } }
	static Dictionary<int, m_chocobo_option> chocoboOptionData = null; public static Dictionary<int, m_chocobo_option> ChocoboOptionData { get { return chocoboOptionData; } set { chocoboOptionData = value; } }
	static Dictionary<int, m_chocobo_mission> chocoboMissionData = null; public static Dictionary<int, m_chocobo_mission> ChocoboMissionData { get { return chocoboMissionData; } set { chocoboMissionData = value; } }
	/// <summary>
	/// Nested like PremiumInheritanceLegendData: an outer int key leads to an inner table of
	/// m_unit_chocobo_default_weapon.
	/// </summary>
	static Dictionary<int, Dictionary<int, m_unit_chocobo_default_weapon>> chocoboWeaponData = null; public static Dictionary<int, Dictionary<int, m_unit_chocobo_default_weapon>> ChocoboWeaponData { get { return chocoboWeaponData; } set { chocoboWeaponData = value; } }
	static Dictionary<int, m_unit_plus_fusion_overlimit> plusFusionOverLimitData = null; public static Dictionary<int, m_unit_plus_fusion_overlimit> PlusFusionOverLimitData { get { return plusFusionOverLimitData; } set { plusFusionOverLimitData = value; } }
	static Dictionary<int, m_chocobo_difficult> chocoboDifficultData = null; public static Dictionary<int, m_chocobo_difficult> ChocoboDifficultData { get { return chocoboDifficultData; } set { chocoboDifficultData = value; } }
	static Dictionary<int, m_endless_series_bonus> endlessSeriesBonusData = null; public static Dictionary<int, m_endless_series_bonus> EndlessSeriesBonusData { get { return endlessSeriesBonusData; } set { endlessSeriesBonusData = value; } }
	static Dictionary<int, m_quest_news> questNewsData = null; public static Dictionary<int, m_quest_news> QuestNewsData { get { return questNewsData; } set { questNewsData = value; } }
	/// <summary>
	/// Maps a job skill id to its list of memento info entries; getJobSkillMementoInfo reads this
	/// table.
	/// </summary>
	static Dictionary<int, List<m_unit_job_skill_memento_info>> jobSkillMementoInfoData = null; public static Dictionary<int, List<m_unit_job_skill_memento_info>> JobSkillMementoInfoData { get { return jobSkillMementoInfoData; } set { jobSkillMementoInfoData = value; } }

	/// <summary>
	/// The values from None to Stock run from 0 to 7 in order, and Class stands apart at 100. Any
	/// value stored as an int must keep these numbers to map back to the same kind.
	/// </summary>
	public enum RecipeItemKind
	{
		None = 0,
		Character = 1,
		Weapon = 2,
		Equip = 3,
		Ability = 4,
		Drop = 5,
		MaterialObject = 6,	// エルニドのみ（合成専用素材）
		Stock = 7,			// 再練成NGの消滅石板

		Class = 100,		// 仲間クラスチェンジ専用
	}

	/// <summary>
	/// The values are implicit, so None is 0, ExFusion is 1 and Alchemy is 2. Adding a member
	/// before Alchemy would change its number.
	/// </summary>
	public enum RefRecipeKind
	{
		None = 0,
		ExFusion,
		Alchemy
	}

	// ポップアップで装備をモンスターに付けるときに使用
	public enum SlotItemKind
	{
		/// <summary>
		/// None is -1 so that it is never a valid slot. Weapon through MaterialObject count up from
		/// 0 to 3 without gaps, and Stock sits far away at 999.
		/// </summary>
		None = -1,
		Weapon = 0,		// 武器
		Equip,			// 装飾品
		Ability,		// アビリティ
		MaterialObject,	// エルニドのみ（合成専用素材）
		// 合成時は取得アイテムを石板の次に表示
		Stock = 999,	// 消滅石板
	}

	// プレミアム設定で出さない期間 の設定
	public enum SpecialQuestLimitedType
	{
		/// <summary>
		/// Values 1 to 7 run from Monday to Sunday. System.DayOfWeek uses 1 to 6 for Monday to
		/// Saturday but 0 for Sunday, so a cast between the two is only right for Monday to
		/// Saturday.
		/// </summary>
		None = 0,
		MondayOnly		= 1,	// 月曜限定
		TuesdayOnly		= 2,	// 火曜
		WednesdayOnly	= 3,	// 水曜
		ThursdayOnly	= 4,	// 木曜
		FridayOnly		= 5,	// 金曜
		SaturdayOnly	= 6,	// 土曜
		SundayOnly		= 7,	// 日曜

		/// <summary>
		/// WeekendOnly, TimeLimited and Gil follow the single days as 8, 9 and 10.
		/// </summary>
		WeekendOnly		= 8,	// 土日限定
		TimeLimited		= 9,	// 日にち指定を使用
		
		Gil				= 10,	// ギルクエ
	}

	// モンスター専用アビリティ
	public enum AbilityType
	{
		/// <summary>
		/// Magic, Summon and Support are 0 to 2. The item ability kinds go on from 3 to 6, then
		/// jump to 16 and 20, so the members cannot be treated as a packed range.
		/// </summary>
		Magic	= 0,
		Summon	= 1,
		Support	= 2,
		// アイテムのアビリティ種別 (m_unit_ability.Kind)
		Premium	= 3,
		Gear	= 4,
		BoostGear	= 5,
		WeaponAbility	= 6,
		GilgameshWeapon16	= 16,
		GilgameshWeapon20	= 20,
	};

	// 合成レシピ固有のとき
	public enum SpecialRecipeID
	{
		/// <summary>
		/// These two fixed ids are given explicitly. A real recipe with the same number would look
		/// the same as these markers.
		/// </summary>
		LevelUP			= 9999999,	// レベルアップ
		WeaponMastery	= 8888888,	// 武器マスタリー
	};

	//各種fetch
	private static void getMasterData<T, Master>(string filename, ref Master master, string pass) where T : MasterFetchBase
	{
		// Each call creates a new GameObject named fetch_apiobj and adds a new component of type T
		// to it, so calls never share a fetcher.
		GameObject me = new GameObject("fetch_apiobj");
		T apiobj = me.AddComponent<T>();

		// startFetch runs before the tag is set, so anything startFetch does straight away sees
		// the object untagged.
		apiobj.startFetch();

		apiobj.tag = "MasterData";

	}

	public static int getCharacterGid(int cid)
	{
		// Returns 0 when no character has this Cid, and the caller cannot tell that apart from a
		// real Gid of 0.
		int ret = 0;
		// A linear scan over every entry. If several characters share the Cid, the first one the
		// enumeration reaches wins and the loop stops there.
		foreach ( var a in MasterData.UnitCharacterData)
		{
			if (a.Value.Cid == cid)
			{
				ret = a.Value.Gid;
				break;
			}
		}
		return ret;
	}

	public static int getCharacterGid_InId(int id)
	{
		// As in getCharacterGid, 0 means that nothing matched.
		int ret = 0;
		// Compares each value's Id field instead of looking up the dictionary key, so it still
		// works if keys and Ids differ, at the cost of a full scan.
		foreach (var a in MasterData.UnitCharacterData)
		{
			if (a.Value.Id == id)
			{
				ret = a.Value.Gid;
				break;
			}
		}
		return ret;
	}

	// ギルガメッシュ限定だしレベル別見たい場合に使ってください
	public static List<m_unit_character> getAllGilgameshMaster()
	{
		// Collects every character whose Cid equals Define.CID_GILGAMESH, in enumeration order.
		// The result is a new list and is empty when there is no match.
		List<m_unit_character> ret = new List<m_unit_character>();
		
		foreach (var a in MasterData.UnitCharacterData)
		{
			if (a.Value.Cid == Define.CID_GILGAMESH)
			{
				ret.Add(a.Value);
			}
		}

		return ret;
	}

	/// <summary>
	/// バトルマスタを更新
	/// </summary>
	public static void updateBattleMaster( Dictionary<string, object> data, bool is_endless = false )
	{
		// Each table block runs only when its key is present in the payload, so a missing key
		// leaves the existing table as it is. The blocks do not depend on each other.
		if (data.ContainsKey("m_unit_ability"))
		{
			// The value must really be a Dictionary<string, object> array, otherwise the cast
			// throws InvalidCastException before any record of that block is merged.
			var mu_ability = (Dictionary<string, object>[])data["m_unit_ability"];
			foreach (var md in mu_ability)
			{
				// Creates the table on first use so that a payload can arrive before any full
				// load. Records are then upserted by Id, so a repeated Id in the same array keeps
				// the last one.
				if (unitAbilityData == null) unitAbilityData = new Dictionary<int, m_unit_ability>();
				var ret = new m_unit_ability(md);
				if (unitAbilityData.ContainsKey(ret.Id))
				{
					unitAbilityData[ret.Id] = ret;
				}
				else
				{
					unitAbilityData.Add(ret.Id, ret);
				}
			}
		}

		// Example: with is_endless true and monster records of Id 5 and 7, both end up in
		// unitEndlessMonsterData and unitMonsterData is not touched.
		if (data.ContainsKey("m_unit_monster"))
		{
			var mu_monster = (Dictionary<string, object>[])data["m_unit_monster"];
			foreach (var md in mu_monster)
			{
				var ret = new m_unit_monster(md);
				// Only monsters and quest battles are split by is_endless. Abilities, monster
				// operations and attack additions always go to the shared tables.
				if ( is_endless )
				{
					if (unitEndlessMonsterData == null) unitEndlessMonsterData = new Dictionary<int, m_unit_monster>();
					if (unitEndlessMonsterData.ContainsKey(ret.Id))
					{
						unitEndlessMonsterData[ret.Id] = ret;
					}
					else
					{
						unitEndlessMonsterData.Add(ret.Id, ret);
					}
				}
				else
				{
					if (unitMonsterData == null) unitMonsterData = new Dictionary<int, m_unit_monster>();
					if (unitMonsterData.ContainsKey(ret.Id))
					{
						unitMonsterData[ret.Id] = ret;
					}
					else
					{
						unitMonsterData.Add(ret.Id, ret);
					}
				}
			}
		}
		
		// Quest battles are keyed by Bid and not by an Id, so a repeated Bid replaces the earlier
		// battle in the chosen table.
		if (data.ContainsKey("m_quest_battle"))
		{
			var mq_battle = (Dictionary<string, object>[])data["m_quest_battle"];
			foreach (var md in mq_battle)
			{
				var ret = new m_quest_battle(md);
				if (is_endless)
				{
					if (questBattleEndlessData == null) questBattleEndlessData = new Dictionary<int, m_quest_battle>();
					// A quest battle already in the table with the same Bid is replaced by the new
					// record. A Bid that is not there yet is added.
					if (questBattleEndlessData.ContainsKey(ret.Bid))
					{
						questBattleEndlessData[ret.Bid] = ret;
					}
					else
					{
						questBattleEndlessData.Add(ret.Bid, ret);
					}
				}
				else
				{
					if (questBattleData == null) questBattleData = new Dictionary<int, m_quest_battle>();
					if (questBattleData.ContainsKey(ret.Bid))
					{
						questBattleData[ret.Bid] = ret;
					}
					else
					{
						questBattleData.Add(ret.Bid, ret);
					}
				}
			}
		}

		// Monster operations are upserted by Id into one shared table, whether the payload is
		// endless or not.
		if (data.ContainsKey("m_unit_monster_operation"))
		{
			var mu_monster_operation = (Dictionary<string, object>[])data["m_unit_monster_operation"];
			foreach (var md in mu_monster_operation)
			{
				var ret = new m_unit_monster_operation(md);
				if (unitMonsterOperationData == null) unitMonsterOperationData = new Dictionary<int, m_unit_monster_operation>();
				if (unitMonsterOperationData.ContainsKey(ret.Id))
				{
					unitMonsterOperationData[ret.Id] = ret;
				}
				else
				{
					unitMonsterOperationData.Add(ret.Id, ret);
				}
			}
		}

		// Attack additions follow the same upsert by Id as the blocks above. Existing entries with
		// other Ids stay in the table.
		if (data.ContainsKey("m_unit_attack_addition"))
		{
			var mu_atk_add = (Dictionary<string, object>[])data["m_unit_attack_addition"];
			foreach (var md in mu_atk_add)
			{
				var ret = new m_unit_attack_addition(md);
				if (unitAttackAdditionData == null) unitAttackAdditionData = new Dictionary<int, m_unit_attack_addition>();
				if (unitAttackAdditionData.ContainsKey(ret.Id))
				{
					unitAttackAdditionData[ret.Id] = ret;
				}
				else
				{
					unitAttackAdditionData.Add(ret.Id, ret);
				}
			}
		}

	}

	public static List<m_unit_job_skill_memento_info> getJobSkillMementoInfo(int js_id)
	{
		// The fresh empty list is what callers get for an unknown js_id, so the result is never
		// null.
		List<m_unit_job_skill_memento_info> memento_info_list = new List<m_unit_job_skill_memento_info>();
		// Throws NullReferenceException if JobSkillMementoInfoData has not been assigned yet.
		if (JobSkillMementoInfoData.ContainsKey(js_id))
		{
			// Returns the list stored in the table itself, so changing it from outside also
			// changes the master data.
			memento_info_list = JobSkillMementoInfoData[js_id];
		}
		return memento_info_list;
	}
}
