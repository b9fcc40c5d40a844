/*
 * Holds, in static fields, the battle state shared by the menus and every battle mode: the five
 * player slots, the enemies, support memoria, party effects, the quest with its waves, and exa and
 * chocobo data. The nested classes are plain records. Most have a Clone that copies their arrays
 * and nested objects, so a copy can change without touching the source. Their Initialize methods
 * and field initializers reset to the values battle code checks, such as -1 for none and 1 for
 * multipliers. PlayerWorkInit runs between battles and clears only battle work, keeping each
 * member's stats and equipment.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle state shared by the menus, the quest scene, the chocobo dungeon, endless/exa battles
/// and co-op. player[0..3] are the party, player[4] the guest/support slot.
/// </summary>
public class GameResData
{
	/// <summary>
	/// Loops up to PLAYER_MAX visit the guest slot at index 4 as well, as PlayerWorkInit does.
	/// </summary>
	public const int PLAYER_MAX = 5;
	public const int SUPPORT_MAX = 5;
	public const int ATTR_MAX = 8;			// 属性(8種)
	public const int ENEMY_ATTR_MAX = 9;	// 属性(8種)+浮遊
	public const int PROTECT_MAX = 20;		// 状態異常無効テーブル
	/// <summary>
	/// abilityData and abilityCnt both have this length, so an ability slot index runs from 0 to 3.
	/// </summary>
	public const int ABILITY_MAX = 4;		// アビリティ装備枠

	#region 味方・敵のステータス
	/// <summary>
	/// 必殺技(プレミアムスキル)の情報
	/// </summary>
	public class CharaPremiumData
	{
		public bool enable;
		public bool isPlay;
		public bool isHide;
		public int master_id;
		public string name;
		public int point;
		public int pointMax;
		public int damage;
		public int param0;
		public int param1;
		public int param2;
		public float strRate;
		public float intRate;
		public float agiRate;
		public float lukRate;
		public int rate;
		public int[] memento;
		/// <summary>
		/// Initialize of this class leaves this alone, and CharaStatus.Initialize carries it into
		/// its new premium data, so only this constructor gives it a fresh empty value.
		/// </summary>
		public MenuCommon.PremiumAssetVer assetversion;

		/// <summary>
		/// Initialize runs first, then assetversion gets its empty directory and version 0, since
		/// Initialize never sets it.
		/// </summary>
		public CharaPremiumData()
		{
			Initialize();
			assetversion = new MenuCommon.PremiumAssetVer() { Directory = string.Empty, Version = 0 };
		}

		/// <summary>
		/// Clears the skill. assetversion is kept; the callers carry it over themselves.
		/// </summary>
		public void Initialize()
		{
			enable = false;
			isPlay = false;
			isHide = false;
			master_id = 0;
			name = string.Empty;
			point = 0;
			pointMax = 0;
			damage = 0;
			param0 = 0;
			param1 = 0;
			param2 = 0;
			strRate = 0;
			intRate = 0;
			agiRate = 0;
			lukRate = 0;
			rate = 0;
			// A new four-entry array each time, so Set's copy loop always runs exactly four times
			// and needs data.Memento to have at least four entries.
			memento = new int[4];
		}

		/// <summary>
		/// Takes the parameters of a premium master row. The per-rarity tables are read at their
		/// first entry, as the battle code does with DamageNum[0] and Param0[0].
		/// </summary>
		public void Set(m_unit_premium_skill data)
		{
			// A null row leaves every field as it was; nothing is cleared.
			if (data == null)
			{
				return;
			}
			master_id = data.Id;
			name = data.Name;
			pointMax = data.GaugeMax;
			damage = data.DamageNum[0];
			param0 = data.Param0[0];
			param1 = data.Param1[0];
			// param2 and Rate are single values in the master row, not per-rarity tables, so they
			// are copied whole.
			param2 = data.Param2;
			strRate = data.StrRate[0];
			intRate = data.IntRate[0];
			agiRate = data.AgiRate[0];
			lukRate = data.LukRate[0];
			rate = data.Rate;
			// The first four entries, as MainMenuScript.SetPremiumSkill copies them.
			for (int i = 0; i < memento.Length; i++)
			{
				memento[i] = data.Memento[i];
			}
		}

		public CharaPremiumData Clone()
		{
			// MemberwiseClone shares name and assetversion with the source; only memento gets its
			// own array, so changing a memento entry on the clone leaves the source unchanged.
			CharaPremiumData ret = (CharaPremiumData)MemberwiseClone();
			ret.memento = (int[])memento.Clone();
			return ret;
		}
	}

	/// <summary>
	/// ジョブスキル
	/// </summary>
	public class SkillData
	{
		public Define.eSkill id;
		public int listId;
		public int lv;
		public string name;
		public int param0;
		public int param1;
		public int param2;
		public int param3;
		public int param4;
		public int param5;
		public int param6;
		public int limitBreak;
		public bool isHide;

		public SkillData()
		{
			id = Define.eSkill.none;
			name = string.Empty;
		}

		public SkillData Clone()
		{
			// Every field is a value or a string, so the shallow copy is already independent.
			// CharaSkillBonus, CharaLeaderSkillData, MementoParam and CharaWeaponBonus copy the
			// same way for the same reason.
			return (SkillData)MemberwiseClone();
		}
	}

	/// <summary>
	/// ジョブスキルの発動状況
	/// </summary>
	public class CharaSkillBonus
	{
		public int skillPlayCnt;
		public int skillQuest;
		public int skillTurn;
		public bool singExtension;
		public int strRate;
		public int strUp;
		public int damageRate;
		public int guardRate;

		public CharaSkillBonus Clone()
		{
			return (CharaSkillBonus)MemberwiseClone();
		}
	}

	/// <summary>
	/// リーダースキル
	/// </summary>
	public class CharaLeaderSkillData
	{
		public int id;
		public int lv;
		public bool isActive;
		public bool isPlaying;

		public CharaLeaderSkillData Clone()
		{
			return (CharaLeaderSkillData)MemberwiseClone();
		}
	}

	/// <summary>
	/// 装備中アビリティが記憶(メメント)に応じて与えるボーナスの合計
	/// </summary>
	public class MementoParam
	{
		public int str;
		public int inte;
		public int agi;
		public int luk;
		public int def;
		public int mdef;
		public int damageUp;
		public int damageDown;
		public float strMul;
		public float whiteMul;
		public int whiteStar;
		public float blackMul;
		public float summonMul;
		public int evasion;
		public int critical;
		public int physicalUp;
		public int magicUp;
		public int healRate;
		public int limit;

		public MementoParam Clone()
		{
			return (MementoParam)MemberwiseClone();
		}
	}

	/// <summary>
	/// ギアの属性ボーナス
	/// </summary>
	public class CharaGearBonus
	{
		/// <summary>
		/// One entry per attribute, indexed 0 to 7; the floating bonus is kept apart in fly.
		/// </summary>
		public int[] attr = new int[ATTR_MAX];
		public int fly;

		public CharaGearBonus Clone()
		{
			// attr is copied so the clone's attribute bonuses can change alone.
			CharaGearBonus ret = (CharaGearBonus)MemberwiseClone();
			ret.attr = (int[])attr.Clone();
			return ret;
		}
	}

	/// <summary>
	/// 武器マスターの武器ボーナス
	/// </summary>
	public class CharaWeaponBonus
	{
		public int Summon;
		public int Damage;
		public int PhyDamage;
		public int MgcDamage;
		public int LimitBreak;

		public CharaWeaponBonus Clone()
		{
			return (CharaWeaponBonus)MemberwiseClone();
		}
	}

	/// <summary>
	/// 秘奥の武器(ミスティック)の追加効果
	/// </summary>
	public class MysticAdditionData
	{
		public m_mystic_additional.AdditionalType type;
		public int rate;
		public int turn;
		public float param;
		public float limit;
		public int lv;

		public MysticAdditionData Clone()
		{
			return (MysticAdditionData)MemberwiseClone();
		}
	}

	/// <summary>
	/// 装備武器
	/// </summary>
	public class CharaEquipData
	{
		public int id;
		public int grpId;
		public int kind;
		public int type;
		public int hp;
		public int strength;
		public int intelligence;
		public int agility;
		public int luck;
		public int attributeType;
		public int attributeParam;
		/// <summary>
		/// Same layout as CharaGearBonus: eight attribute entries, with the floating value in
		/// attrFly.
		/// </summary>
		public int[] attr = new int[ATTR_MAX];
		public int attrFly;
		public int magicComboElementId;
		public List<MysticAdditionData> mysticAddition = new List<MysticAdditionData>();

		public CharaEquipData Clone()
		{
			CharaEquipData ret = (CharaEquipData)MemberwiseClone();
			ret.attr = (int[])attr.Clone();
			// The list is rebuilt with cloned entries, so neither the list nor any addition is
			// shared with the source.
			ret.mysticAddition = new List<MysticAdditionData>();
			foreach (MysticAdditionData data in mysticAddition)
			{
				ret.mysticAddition.Add(data.Clone());
			}
			return ret;
		}
	}

	/// <summary>
	/// コマンドアビリティ(アビリティマスターから作る)
	/// </summary>
	public class CommandAbilityData
	{
		public int masterId;
		public int id;
		public string name;
		public string actName;
		public string info;
		public Define.eAbilityType type;
		public Define.eAbilityAttackType attackType;
		public Define.eAbilityEffectType effectType;
		public float effectValue;
		public int effectArea;
		public int effectTurn;
		public int effectValue2;
		public int effectRate;
		public Define.eSorceryType sorceryType;
		public int invocCount;
		public int[] attr = new int[ATTR_MAX];
		public int attrFly;
		public int damageType;
		public List<int> atkAddition;
		public int iconType;
		public int counter;
		public int damageLimit;
		public bool isReflection;
		/// <summary>
		/// continuousId, count and invocCount are not set by Import; on a fresh object they stay
		/// -1, 0 and 0.
		/// </summary>
		public int continuousId = -1;	// 連続魔の組(-1 は組なし)
		public int count;

		/// <summary>
		/// Fills the fields from an ability master row, the same way the chocobo party setup does.
		/// </summary>
		public void Import(m_unit_ability unitAbility)
		{
			masterId = unitAbility.Id;
			// id takes the effect group, not the row id, which goes into masterId; two abilities
			// in one group get the same id.
			id = unitAbility.EffectGrp;
			name = unitAbility.Name;
			actName = unitAbility.ActName;
			type = (Define.eAbilityType)unitAbility.Kind;
			attackType = (Define.eAbilityAttackType)unitAbility.AttackType;
			effectType = (Define.eAbilityEffectType)unitAbility.EffectKind;
			effectValue = unitAbility.EffectParam0;
			// The effect parameters are cast to int, so any fraction is dropped toward zero, while
			// effectValue keeps EffectParam0 as a float.
			effectArea = (int)unitAbility.EffectParam1;
			effectTurn = (int)unitAbility.EffectParam2;
			effectValue2 = (int)unitAbility.EffectParam3;
			effectRate = unitAbility.EffectRate;
			sorceryType = (Define.eSorceryType)unitAbility.SorceryType;
			info = unitAbility.Info;
			// Attr1 to Attr8 fill attr[0] to attr[7] in order; the floating value goes to attrFly.
			attr[0] = unitAbility.Attr1;
			attr[1] = unitAbility.Attr2;
			attr[2] = unitAbility.Attr3;
			attr[3] = unitAbility.Attr4;
			attr[4] = unitAbility.Attr5;
			attr[5] = unitAbility.Attr6;
			attr[6] = unitAbility.Attr7;
			attr[7] = unitAbility.Attr8;
			attrFly = unitAbility.AttrFly;
			damageType = unitAbility.DamageType;
			atkAddition = unitAbility.AtkAddition;
			iconType = unitAbility.IconType;
			counter = unitAbility.Counter;
			damageLimit = unitAbility.DamageLimit;
			isReflection = false;
		}

		public CommandAbilityData Clone()
		{
			CommandAbilityData ret = (CommandAbilityData)MemberwiseClone();
			ret.attr = (int[])attr.Clone();
			// A null list stays null in the copy; otherwise the copy gets its own list with the
			// same numbers.
			ret.atkAddition = (atkAddition == null) ? null : new List<int>(atkAddition);
			return ret;
		}
	}

	/// <summary>
	/// アビリティ装備枠
	/// </summary>
	public class CharaAbilityData
	{
		public CommandAbilityData data = new CommandAbilityData();
		public int masterId;
		public Define.eAbilityType type;
		public bool isSet;
		public bool isEquip;
		public bool isReady;
		public int invocSet;
		public int invocBase;

		/// <summary>
		/// Sets this slot to the ability of a master row. The slot counts as set but not yet ready.
		/// </summary>
		public void Import(m_unit_ability unitAbility)
		{
			// A new data object each time, so a clone or other holder of the previous one is not
			// changed by the import.
			data = new CommandAbilityData();
			data.Import(unitAbility);
			masterId = data.masterId;
			type = data.type;
			isSet = true;
			isEquip = true;
			isReady = false;
			invocSet = data.invocCount;
			invocBase = data.invocCount;
		}

		public CharaAbilityData Clone()
		{
			CharaAbilityData ret = (CharaAbilityData)MemberwiseClone();
			// An empty slot whose data is null clones to null data too.
			ret.data = (data == null) ? null : data.Clone();
			return ret;
		}
	}

	/// <summary>
	/// 敵の行動(オペレーション)の進行状況
	/// </summary>
	public class CharaOperationWork
	{
		public int playAbiNo = -1;		// -1 は実行中の行動アビリティなし
		/// <summary>
		/// Each index starts at -1, the same none value as playAbiNo.
		/// </summary>
		public int immortalOpIndex = -1;
		public int animDamageOpIndex = -1;
		public int animAttackOpIndex = -1;

		public CharaOperationWork Clone()
		{
			// All fields are ints, so a shallow copy is enough.
			return (CharaOperationWork)MemberwiseClone();
		}
	}

	/// <summary>
	/// キャラクター(味方・敵共通)のステータス
	/// </summary>
	public class CharaStatus
	{
		public bool enable;
		public string id;
		public int cid;
		public int jobId;
		public int masterId;
		public int lv;
		public int kind;
		public int weaponType;
		public int weaponId;
		public int ofNum;
		public int stateGrapType;
		public int gsize;
		public int csize;

		// 基本ステータス
		public float hp;
		public float maxHp;
		public float strength;
		public float intelligence;
		public float agility;
		public float luck;
		public float def;
		public float mdef;
		public float atk;
		public float baseStr;
		public float baseInt;
		public float strMul;
		public float intMul;
		public float intAttackMul;
		public float intRecoveryMul;
		public float intSummonMul;
		public int gradeAttack;
		public int gradeRec;
		public int gradeSummon;
		public int critical;
		public int avoid;
		public int damageLimit;
		public int physicalLimit;
		public int magicLimit;
		public Define.eDamageType damageType;

		// 属性
		public int[] atkAttribute;
		public int flyBonus;
		public int flyAccesory;
		public int[] skillAttribute;
		public bool skillAttrFly;
		public bool isSkillElement;
		public int[] weaponElement;
		public int[] eleBonus;
		public bool[] protect;
		public List<int> attackAddition;

		// 戦闘中の補正
		public float healAcceRate;
		public float healDamageUpRate;
		public float abilityDamageRate;
		public float defMdefUpRate;
		public float defOpt;
		public float sortieParam;
		public float criticalBonus;
		public float tagDebuffUpRate;
		public float tagMdefEraseUpRate;
		public float premDamageRate;
		public float atkEnCourageRate;
		public float atkBuffRate;
		public float mgcBuffRate;
		public float mdefBuffRate;
		public int defBuffNum;
		public int mdefBuffNum;
		public int luckBuffNum;
		public int cheatingRate;
		public int addElement;
		public int premDamageUp;
		public int premLimit;
		public int premLsUp;
		public int magicSwordBonus;
		public int[] abilityCnt;		// アビリティ枠ごとのチャージ
		public bool isDebuffGrant;
		public bool isTransForm;
		public bool isMagicSword;
		public bool isCritical;
		public bool isCltSkip;
		public bool isNotavoid;
		public bool isRatioDamage;

		// 敵
		public int actCount;
		public int actParam0;
		public int attackArea;
		public int invocCount;
		public int hitDown;
		public int catchOut;
		public int[] buffAttribute;
		public int[] weakAttribute;
		public int[] resistAttribute;
		public bool isDebuffCut;
		public bool isFly;
		public bool isDeath;
		public bool isCriticalDown;
		public bool defSkip;
		public bool mdefSkip;
		public float defCut;
		public float mdefCut;
		public float defRate;
		public float debuffRate;
		public float receivePhysicalUp;
		public float receiveMagicUp;
		public Vector3 abiOfs;
		public string protectData;
		public List<int> resetOpIdList;
		public List<CharaOperation> operationData;
		public CharaOperationWork operationWork;

		/// <summary>
		/// Initialize replaces all of these with new objects, so a status never shares them with an
		/// earlier battle's copy.
		/// </summary>
		public CharaPremiumData premiumData;
		public SkillData skillData;
		public CharaSkillBonus skillBonus;
		public CharaLeaderSkillData leaderSkillData;
		public MementoParam mementoParam;
		public CharaGearBonus gearBonus;
		public CharaWeaponBonus weaponBonus;
		public CharaEquipData equipMainWeapon;
		public CharaAbilityData[] abilityData;

		public CharaStatus()
		{
			Initialize();
		}

		/// <summary>
		/// Resets every value and rebuilds the sub-objects, so nothing from an earlier battle or
		/// member remains. The premium asset version is kept, since the menus set it separately.
		/// </summary>
		public void Initialize()
		{
			// Read before anything is reset. From the constructor premiumData is still null, so
			// assetVer is null and the new premium data keeps its own empty version; later calls
			// move the old version object into the new premium data.
			MenuCommon.PremiumAssetVer assetVer = (premiumData == null) ? null : premiumData.assetversion;

			enable = false;
			id = string.Empty;
			cid = 0;
			jobId = 0;
			masterId = -1;	// no memoria (the battle's checks read -1)
			lv = 0;
			kind = 0;
			weaponType = 0;
			weaponId = 0;
			ofNum = 0;
			stateGrapType = 0;
			gsize = 0;
			csize = 0;

			hp = 0;
			maxHp = 0;
			strength = 0;
			intelligence = 0;
			agility = 0;
			luck = 0;
			def = 0;
			mdef = 0;
			atk = 0;
			baseStr = 0;
			baseInt = 0;
			// Multipliers start at 1 so that a multiplication leaves a stat unchanged until
			// something sets them, e.g. strength 100 times strMul 1.0 stays 100.
			strMul = 1.0f;
			intMul = 1.0f;
			intAttackMul = 1.0f;
			intRecoveryMul = 1.0f;
			intSummonMul = 1.0f;
			gradeAttack = 0;
			gradeRec = 0;
			gradeSummon = 0;
			critical = 0;
			avoid = 0;
			// Damage starts capped only at DamageController.DAMAGE_MAX; physicalLimit and
			// magicLimit start at 0.
			damageLimit = DamageController.DAMAGE_MAX;
			physicalLimit = 0;
			magicLimit = 0;
			damageType = 0;

			// Also sets flyBonus and flyAccesory to 0.
			AttributeInit();
			skillAttribute = new int[ATTR_MAX];
			skillAttrFly = false;
			isSkillElement = false;
			weaponElement = new int[ATTR_MAX];
			eleBonus = new int[ATTR_MAX];
			protect = new bool[PROTECT_MAX];
			attackAddition = new List<int>();

			healAcceRate = 0;
			healDamageUpRate = 0;
			abilityDamageRate = 0;
			defMdefUpRate = 0;
			defOpt = 0;
			sortieParam = 0;
			criticalBonus = 0;
			tagDebuffUpRate = 0;
			tagMdefEraseUpRate = 0;
			premDamageRate = 0;
			atkEnCourageRate = 0;
			atkBuffRate = 0;
			mgcBuffRate = 0;
			mdefBuffRate = 0;
			defBuffNum = 0;
			mdefBuffNum = 0;
			luckBuffNum = 0;
			cheatingRate = 0;
			addElement = -1;
			premDamageUp = 0;
			premLimit = 0;
			premLsUp = 0;
			magicSwordBonus = 0;
			// One charge per ability slot, all 0.
			abilityCnt = new int[ABILITY_MAX];
			isDebuffGrant = false;
			isTransForm = false;
			isMagicSword = false;
			isCritical = false;
			isCltSkip = false;
			isNotavoid = false;
			isRatioDamage = false;

			actCount = 0;
			actParam0 = 0;
			attackArea = 0;
			invocCount = 0;
			hitDown = 0;
			catchOut = 0;
			// Enemy attribute tables have ENEMY_ATTR_MAX (9) entries, one more than the player's
			// ATTR_MAX (8), for the floating entry.
			buffAttribute = new int[ENEMY_ATTR_MAX];
			weakAttribute = new int[ENEMY_ATTR_MAX];
			resistAttribute = new int[ENEMY_ATTR_MAX];
			isDebuffCut = false;
			isFly = false;
			isDeath = false;
			isCriticalDown = false;
			defSkip = false;
			mdefSkip = false;
			defCut = 0;
			mdefCut = 0;
			defRate = 0;
			debuffRate = 0;
			receivePhysicalUp = 0;
			receiveMagicUp = 0;
			abiOfs = Vector3.zero;
			protectData = string.Empty;
			resetOpIdList = new List<int>();
			operationData = new List<CharaOperation>();
			operationWork = new CharaOperationWork();

			premiumData = new CharaPremiumData();
			if (assetVer != null)
			{
				premiumData.assetversion = assetVer;
			}
			skillData = new SkillData();
			skillBonus = new CharaSkillBonus();
			leaderSkillData = new CharaLeaderSkillData();
			mementoParam = new MementoParam();
			gearBonus = new CharaGearBonus();
			weaponBonus = new CharaWeaponBonus();
			equipMainWeapon = new CharaEquipData();
			// All four slots are filled, so after Initialize no slot is null.
			abilityData = new CharaAbilityData[ABILITY_MAX];
			for (int i = 0; i < abilityData.Length; i++)
			{
				abilityData[i] = new CharaAbilityData();
			}
		}

		/// <summary>
		/// Clears the attack attributes and the fly bonus before a weapon's values are added.
		/// </summary>
		public void AttributeInit()
		{
			// A new array rather than zeroing the old one, so any other holder of the old array
			// keeps its values.
			atkAttribute = new int[ATTR_MAX];
			flyBonus = 0;
			flyAccesory = 0;
		}

		/// <summary>
		/// Deep copy: the copy can be changed without touching this status.
		/// </summary>
		public CharaStatus Clone()
		{
			// MemberwiseClone copies the value fields and strings. Each array, list and sub-object
			// is then replaced with its own copy. Clone expects all of them to be non-null, which
			// Initialize sets up.
			CharaStatus ret = (CharaStatus)MemberwiseClone();
			ret.atkAttribute = (int[])atkAttribute.Clone();
			ret.skillAttribute = (int[])skillAttribute.Clone();
			ret.weaponElement = (int[])weaponElement.Clone();
			ret.eleBonus = (int[])eleBonus.Clone();
			ret.protect = (bool[])protect.Clone();
			ret.abilityCnt = (int[])abilityCnt.Clone();
			ret.attackAddition = new List<int>(attackAddition);
			ret.buffAttribute = (int[])buffAttribute.Clone();
			ret.weakAttribute = (int[])weakAttribute.Clone();
			ret.resistAttribute = (int[])resistAttribute.Clone();
			ret.resetOpIdList = new List<int>(resetOpIdList);
			// A new list, but the CharaOperation entries themselves are shared, so a change to an
			// operation's counts such as playCount or validNum shows in both statuses.
			ret.operationData = new List<CharaOperation>(operationData);
			ret.operationWork = operationWork.Clone();
			ret.premiumData = premiumData.Clone();
			ret.skillData = skillData.Clone();
			ret.skillBonus = skillBonus.Clone();
			ret.leaderSkillData = leaderSkillData.Clone();
			ret.mementoParam = mementoParam.Clone();
			ret.gearBonus = gearBonus.Clone();
			ret.weaponBonus = weaponBonus.Clone();
			ret.equipMainWeapon = equipMainWeapon.Clone();
			ret.abilityData = new CharaAbilityData[abilityData.Length];
			for (int i = 0; i < abilityData.Length; i++)
			{
				// A null slot stays null in the copy.
				ret.abilityData[i] = (abilityData[i] == null) ? null : abilityData[i].Clone();
			}
			return ret;
		}
	}
	#endregion

	#region バフ・リーダースキル・サポート
	/// <summary>
	/// 発動中のアビリティ効果(バフ)。再開データにも保存される
	/// </summary>
	public class StateEffect
	{
		public bool enable;
		public int id;
		public int masterId;
		public int charaId;
		public Define.eAbilityType abiType;
		public Define.eAbilityEffectType effectType;
		public float effectValue;
		public int effectValue2;
		public int turn;
		public int count;
		public int option;
		public bool isExtension;

		public StateEffect()
		{
			Initialize();
		}

		public void Initialize()
		{
			enable = false;
			id = 0;
			masterId = 0;
			charaId = 0;
			// A reset effect counts as a command ability with no effect type and every number 0.
			abiType = Define.eAbilityType.command;
			effectType = Define.eAbilityEffectType.none;
			effectValue = 0;
			effectValue2 = 0;
			turn = 0;
			count = 0;
			option = 0;
			isExtension = false;
		}

		public StateEffect Clone()
		{
			return (StateEffect)MemberwiseClone();
		}
	}

	/// <summary>
	/// リーダースキルの効果テーブル。param は倍率の加算分、num は固定値の加算分
	/// </summary>
	public class LeaderSkillBonus
	{
		public const int OUT_MAX = 128;		// Define.eLeaderSkillOut の数より大きいこと
		public const int WEAPON_MAX = 32;	// 武器種の数より大きいこと

		/// <summary>
		/// Indexed by (int)Define.eLeaderSkillOut. A new object has every slot at 0, so Initialize
		/// must run before use for the multiplier slots to read 1.
		/// </summary>
		public float[] param = new float[OUT_MAX];
		public int[] num = new int[OUT_MAX];
		public float[] weaponParam = new float[WEAPON_MAX];
		public int[] weaponNum = new int[WEAPON_MAX];

		public void Initialize()
		{
			// Every slot is zeroed first, so slots not named below add nothing.
			for (int i = 0; i < OUT_MAX; i++)
			{
				param[i] = 0;
				num[i] = 0;
			}
			// LeaderSkill.GetCalcParam multiplies by the slot (rate 1.2 = +20%): the slots read
			// that way (HP, the four stats, white/summon magic, recovery) start at 1.
			foreach (Define.eLeaderSkillOut o in new[] { Define.eLeaderSkillOut.lo001_HpUp, Define.eLeaderSkillOut.lo002_StrUp, Define.eLeaderSkillOut.lo003_IntUp, Define.eLeaderSkillOut.lo004_AgiUp, Define.eLeaderSkillOut.lo005_LukUp, Define.eLeaderSkillOut.lo014_MagicWhiteUp, Define.eLeaderSkillOut.lo016_MagicSummonUp, Define.eLeaderSkillOut.lo017_RecoveryUp })
			{
				param[(int)o] = 1f;
			}
			// The per-weapon tables are indexed by weapon kind and all start at 0.
			for (int i = 0; i < WEAPON_MAX; i++)
			{
				weaponParam[i] = 0;
				weaponNum[i] = 0;
			}
		}
	}

	/// <summary>
	/// サポートメモリア
	/// </summary>
	public class SupportData
	{
		public bool enable;
		/// <summary>
		/// cid and skillId start at -1, not 0; the other numbers start at 0.
		/// </summary>
		public int cid = -1;
		public int lv;
		public int skillId = -1;
		public int num;
		public int param0;
		public int param1;
	}
	#endregion

	#region クエスト
	public class QuestData
	{
		public string[] rootId;			// バトルの道順(サーバーから)
		/// <summary>
		/// Made by the constructor and used only while rootId is null.
		/// </summary>
		string[] mDefaultBattleIdSet;
		/// <summary>
		/// The battles of the quest: the route once one is set, otherwise as many empty entries as
		/// the constructor was given (one for an exa battle).
		/// </summary>
		public string[] battleIdSet
		{
			// A non-null rootId wins even if it is empty. Example: QuestData(1) returns one null
			// entry; after rootId is set to {"a", "b"} it returns those two.
			get { return (rootId != null) ? rootId : mDefaultBattleIdSet; }
		}
		public int groupId;
		public string groupTitle;
		public int lv;
		public string questTitle;
		public string questText;
		public string questTextEd;
		public int userExp;
		public int picDifficulty;
		public int bgm;
		public int itemType;
		public int itemId;
		public float eventGil;
		public float eventExp;
		public float eventEle;
		public bool isResume;
		public bool isMulti;
		public bool isExa;
		public bool isChocoboDungeon;
		public bool isTutorialQuest;
		public bool isTutorialIntro;
		public bool isFirstTurn;

		/// <summary>
		/// battleNum is the number of battles (waves) of the quest.
		/// </summary>
		public QuestData(int battleNum)
		{
			rootId = null;
			// Entries start null; a negative battleNum makes the array creation throw
			// OverflowException.
			mDefaultBattleIdSet = new string[battleNum];
			groupTitle = string.Empty;
			questTitle = string.Empty;
			questText = string.Empty;
			questTextEd = string.Empty;
		}
	}

	public class QuestDropData
	{
		/// <summary>
		/// A new drop starts at -1 for item id and type, 0 items and an empty name.
		/// </summary>
		public int itemId = -1;
		public int itemType = -1;
		public int itemNum;
		public string itemName = string.Empty;
		public Define.eDrop drop;
	}

	/// <summary>
	/// 1バトル(ウェーブ)分のデータ
	/// </summary>
	public class QuestBattleData
	{
		public const int ENEMY_MAX = 7;
		public const int DROP_MAX = 6;

		public int bgId;
		public int kind;
		public int sortType;
		public int gil;
		public int[] enemyId = new int[ENEMY_MAX];
		public int[] positionId = new int[ENEMY_MAX];
		public int[] element = new int[6];
		public QuestDropData[] dropData;

		public QuestBattleData()
		{
			// Every enemy and position entry starts at -1; entries not filled from the wave data
			// stay -1.
			for (int i = 0; i < ENEMY_MAX; i++)
			{
				enemyId[i] = -1;
				positionId[i] = -1;
			}
			// Every drop slot holds an object, so code can read dropData[i] fields without a null
			// check.
			dropData = new QuestDropData[DROP_MAX];
			for (int i = 0; i < DROP_MAX; i++)
			{
				dropData[i] = new QuestDropData();
			}
		}
	}

	public class QuestMonsterParam
	{
		public int grapId;
		public string name;
		public int maxHp;
		public int hp;
		public int def;
		public int def_rate;
		public int mdef;
		public int mdef_rate;
		public string resistData;
		public string weakData;
		public string addParam;
		public int dispOfsY;
		public int exp;
	}

	public class EnemyPositionData
	{
		public int x;
		public int y;
	}
	#endregion

	#region エクストラバトル・チョコボ
	public class AssistMonsterData
	{
		public int id = -1;
		public int gid;
		public int lv;
		public int effectType;
		public int effectValue;
		public string text = string.Empty;
	}

	public class ExaMonsterData
	{
		public int id;
		public string no;
		public string name;
		public int hp;
		public int hpMax;
		public float size;
		public float menuSize;
	}

	public class ExaData
	{
		public int battleTime;
		public bool isFever;
		public int plateNum;
		public int totalDamage;
		/// <summary>
		/// The monster list and assist monster exist from construction; the assist monster starts
		/// with id -1.
		/// </summary>
		public List<ExaMonsterData> monsterList = new List<ExaMonsterData>();
		public AssistMonsterData assistMonster = new AssistMonsterData();
	}

	public class ChocoboData
	{
		public int bid;
		public int nowFloor;
		public int gaugeDown;
		public Vector2 chocoboPos;
		public Vector2 targetPos;
	}
	#endregion

	#region 敵の行動(オペレーション)
	// Timing values come from the master scripts as ints. 0 is each condition's own default
	// (the -1 of a script falls back to it); the shared ones keep the same numbers everywhere.

	public class OpInHp
	{
		public enum Comp { over, under, equal }
		/// <summary>
		/// 0 is damage, so an HP rule without a timing is checked on damage. Across the Timing
		/// enums here, turnStart to attackEntry are 1 to 4, and dead is 5 where present.
		/// </summary>
		public enum Timing { damage, turnStart, turnEnd, turnEndLate, attackEntry, dead }
		public int rate;
		public Comp compType;
		public int target;
		public Timing procTiming;
		public bool isCheckNum;
	}

	public class OpInBattleStart
	{
		/// <summary>
		/// over, under and equal are 0 to 2 as in the other Comp enums; loop is 3 and exists only
		/// here.
		/// </summary>
		public enum Comp { over, under, equal, loop }
		public int turn;
		public int turnNow;
		public Comp compType;
	}

	public class OpInTurn
	{
		public enum Comp { over, under, equal }
		public enum Timing { none, turnStart, turnEnd, turnEndLate, attackEntry }
		public int turn;
		public int turnNow;
		public Comp compType;
		public Timing procTiming;
	}

	public class OpInDamage
	{
		public enum Type { }		// 値はマスターのスクリプトのまま
		public Type damageType;
		public int arg1;
	}

	public class OpInBreakNum
	{
		public int breakNum;
		public int compType;
	}

	public class OpInState
	{
		// none and awake share 0: a state rule without a timing fires when the state is set.
		public enum Timing { awake, none = awake, turnStart, turnEnd, turnEndLate }
		public List<int> stateIdList;
		public Timing procTiming;
	}

	public class OpInPremium
	{
		public List<int> premIdList;
	}

	public class OpInJobSkill
	{
		public List<int> jobSkillIdList;
	}

	public class OpInAnswerSpeed
	{
		public enum Comp { over, under, equal }
		public enum Timing { none, turnStart, turnEnd, turnEndLate, attackEntry }
		public int speed;
		public Comp compType;
		public Timing procTiming;
	}

	public class OpInMemento
	{
		public enum Timing { none, turnStart, turnEnd, turnEndLate }
		public Define.eMemento compType;
		public Timing procTiming;
	}

	public class OpInMonsterNum
	{
		public enum Comp { over, under, equal }
		public enum Timing { none, turnStart, turnEnd, turnEndLate, attackEntry, dead }
		public int num;
		public Comp compType;
		public Timing procTiming;
	}

	public class OpInOperationCountWork
	{
		public enum Comp { over, under, equal }
		/// <summary>
		/// battleStart is 6 and exists only in this Timing.
		/// </summary>
		public enum Timing { none, turnStart, turnEnd, turnEndLate, attackEntry, dead, battleStart }
		public int workId;
		public int num;
		public Comp compType;
		public Timing procTiming;
	}

	public class OpOutAttack
	{
		public enum AttackType { }	// 値はマスターのスクリプトのまま
		public int damage;
		public bool isFirst;
		public int attackNum;
		public AttackType attackType;
		public int messageId;
	}

	public class OpOutAbility
	{
		public enum Target { }		// 値はマスターのスクリプトのまま
		public int abilityId;
		public Target targetType;
		public int targetNo;
		public bool isFirst;
		/// <summary>
		/// Both start at -1 rather than 0.
		/// </summary>
		public int deadTarget = -1;
		public int entryMsg = -1;
	}

	public class OpOutMorph
	{
		// 値はマスターのスクリプトのまま
		public enum Type { }
		public enum ResetType { }
		public enum AbilityType { }
		public enum BuffType { }
		public int id;
		public Type animType;
		public int msgBefore;
		public int msgAfter;
		public ResetType resetType;
		public int hpType;
		public AbilityType abilityType;
		public BuffType buffType;
		public int dir;
	}

	public class OpOutRevival
	{
		public int animId;
		public int messageId;
		public int hpRate;
	}

	public class OpOutParam
	{
		/// <summary>
		/// immortal is 0, immortalNum 1, animDamage 2, animAttack 3.
		/// </summary>
		public enum Type { immortal, immortalNum, animDamage, animAttack }
		public Type type;
		public int arg1;
	}

	public class OpOutAbilitySp
	{
		public enum Type { }		// 値はマスターのスクリプトのまま
		public Type type;
		public int abilityId;
		public int arg1;
	}

	public class OpOutResetOP
	{
		/// <summary>
		/// opId is 0 and outId 1.
		/// </summary>
		public enum Type { opId, outId }
		public Type targetType;
		public int targetId;
		public bool isEntry;
		public bool isTurn;
		public bool isValidNum;
		public bool isPlayNum;
	}

	public class OpOutSelfDamage
	{
		public int damage;
	}

	public class OpOutMovePosition
	{
		public int posId;
	}

	public class OpOutOperationCountWork
	{
		/// <summary>
		/// set is 0, reset 1, add 2 and sub 3.
		/// </summary>
		public enum eSetType { set, reset, add, sub }
		public int workId;
		public eSetType setType;
		public int num;
	}

	/// <summary>
	/// 発動条件(inScript を解析した結果)。inId に応じた1つだけが入る
	/// </summary>
	public class OpInData
	{
		public OpInHp hp;
		public OpInBattleStart battleStart;
		public OpInTurn turn;
		public OpInDamage damage;
		public OpInBreakNum breakNum;
		public OpInState state;
		public OpInPremium premium;
		public OpInJobSkill jobSkill;
		/// <summary>
		/// jobSkill and jobSkillKind share one type.
		/// </summary>
		public OpInJobSkill jobSkillKind;
		public OpInAnswerSpeed answer;
		public OpInMemento memento;
		public OpInMonsterNum monsterNum;
		public OpInOperationCountWork opWork;
	}

	/// <summary>
	/// 行動内容(outScript を解析した結果)。outId に応じた1つだけが入る
	/// </summary>
	public class OpOutData
	{
		public OpOutAttack attack;
		public OpOutAbility ability;
		public OpOutMorph morph;
		public OpOutRevival revival;
		public OpOutParam param;
		public OpOutAbilitySp abilitySp;
		public OpOutResetOP resetOp;
		public OpOutSelfDamage selfDamage;
		public OpOutMovePosition movePosition;
		public OpOutOperationCountWork opWork;
	}

	/// <summary>
	/// 敵の行動1件(マスターの1行)
	/// </summary>
	public class CharaOperation
	{
		public int masterId;
		public Define.eCharaOpIn inId;
		public string inScript = string.Empty;
		public Define.eCharaOpOut outId;
		public string outScript = string.Empty;
		public string lockScript = string.Empty;
		public string unlockScript = string.Empty;
		public string overrideScript = string.Empty;
		/// <summary>
		/// Each operation gets its own three lists, so adding an id to one operation never adds it
		/// to another.
		/// </summary>
		public List<int> lockOpIdList = new List<int>();
		public List<int> unlockOpIdList = new List<int>();
		public List<int> overrideOpIdList = new List<int>();
		public int validNum;
		public int validNumMax;
		public int playCount;
		public int continueLock;
		public int missionFlag;
		public bool resumeActive;
		/// <summary>
		/// Both start with every member null; the parsed condition or action is set later.
		/// </summary>
		public OpInData inData = new OpInData();
		public OpOutData outData = new OpOutData();
	}

	/// <summary>
	/// 復活・追加の行動に渡す引数
	/// </summary>
	public class RevivalArg
	{
		public int animId;
		public int messageId;
		/// <summary>
		/// A float here, while OpOutRevival.hpRate is an int.
		/// </summary>
		public float hpRate;
	}
	#endregion

	#region フィールド
	/// <summary>
	/// Filled when the class is first used, so each slot holds a status until something replaces
	/// it; PlayerWorkInit also refills a null slot.
	/// </summary>
	public static CharaStatus[] player = NewPlayers();
	/// <summary>
	/// Unlike player and support, these start null and need setting before use, as
	/// InitCharacterParam does for questData.
	/// </summary>
	public static CharaStatus[] enemy;
	public static SupportData[] support = NewSupports();
	public static StateEffect[] playerPartyEffect;
	public static List<CommandAbilityData> abilityDataList = new List<CommandAbilityData>();
	public static QuestData questData;
	public static QuestBattleData[] questBattleData;
	public static List<QuestMonsterParam> questMonsterDataList = new List<QuestMonsterParam>();
	public static List<EnemyPositionData> enemyPosData = new List<EnemyPositionData>();
	public static ExaData exaData = new ExaData();
	public static ChocoboData chocoboData = new ChocoboData();
	/// <summary>
	/// Null until set; a new one also needs its Initialize for the multiplier slots to read 1.
	/// </summary>
	public static LeaderSkillBonus leaderSkill;
	public static string[] questMsg;
	public static Vector3 battleFieldCenter;
	public static float cameraOrthographicSize;
	public static Define.eGameMode gameMode;
	public static bool debugTutorialSkip;
	public static bool isBasicAttack;
	public static bool isIphone5;
	public static bool menuEnable;
	public static int exaRetryNum;
	public static int partyNum;
	public static int safeAreaUpdate;
	public static int skipOpType;
	public static int totalHp;
	#endregion

	#region 関数
	static CharaStatus[] NewPlayers()
	{
		CharaStatus[] ret = new CharaStatus[PLAYER_MAX];
		for (int i = 0; i < PLAYER_MAX; i++)
		{
			ret[i] = new CharaStatus();
		}
		return ret;
	}

	static SupportData[] NewSupports()
	{
		SupportData[] ret = new SupportData[SUPPORT_MAX];
		for (int i = 0; i < SUPPORT_MAX; i++)
		{
			ret[i] = new SupportData();
		}
		return ret;
	}

	/// <summary>
	/// プレイヤーHPなど戦闘に引き継ぐ情報を初期化する。
	/// Battle-only work of each member (charges, job skill progress, leader skill state and the
	/// party buffs) is cleared; the members' own stats are set again by the party setup.
	/// </summary>
	public static void PlayerWorkInit()
	{
		// Clears each slot's battle work in place. Level, stats, equipment and ability slots stay
		// as they are.
		for (int i = 0; i < player.Length; i++)
		{
			// A null slot gets a fresh status, which is already clear, so the rest of the loop is
			// skipped for it.
			if (player[i] == null)
			{
				player[i] = new CharaStatus();
				continue;
			}
			// New charge array and job skill progress; the leader skill and premium gauge are
			// reset in place, so the premium skill's master data and asset version stay.
			player[i].abilityCnt = new int[ABILITY_MAX];
			player[i].skillBonus = new CharaSkillBonus();
			player[i].leaderSkillData.isActive = false;
			player[i].leaderSkillData.isPlaying = false;
			player[i].premiumData.point = 0;
			player[i].premiumData.isPlay = false;
		}
		// Party buffs, the ability list and the HP total are cleared for the next battle.
		playerPartyEffect = null;
		abilityDataList = new List<CommandAbilityData>();
		totalHp = 0;
		isBasicAttack = false;
	}
	#endregion
}
