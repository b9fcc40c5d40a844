/// <summary>
/// Shared enums and constants of the game. Enum values that are master-data or server ids follow
/// the numbers the callers imply; values nothing implies are in declaration order and marked.
/// </summary>
public class Define
{
	//== Constants ==
	// Values no caller implies are plain distinct guesses (marked "guessed").

	/// <summary>Photon version string; PhotonTest connects with "1.0" to meet these clients.</summary>
	public const string APP_VERSION = "1.0";

	/// <summary>Party number of the leader-memoria party in UserUnit.PartyData (guessed).</summary>
	public const int LEADER_PID = 99;

	/// <summary>Map (group) id of the new tutorial (701, the map gotoQuest treats as the tutorial); MenuItemUtility maps item id -999 to it.</summary>
	public const int NEW_TUTORIAL_GID = 701;

	/// <summary>Quest background id of the chocobo dungeon entrance, "Bat_Bg_{0:000}" (guessed).</summary>
	public const int BG_CHOCOBO_ENTRANCE = 900;

	/// <summary>Item ids of the five gysahl buff items; index i matches ChocoboCommon.getGysahlNum()[i] (guessed).</summary>
	public static readonly int[] gysahlIid = { 1, 2, 3, 4, 5 };

	// Character (memoria) ids (guessed).
	public const int CID_CHOCOBO		= 9001;
	public const int CID_GILGAMESH		= 9002;
	public const int CID_KINGLEO		= 9003;
	public const int CID_MASH			= 9004;
	public const int CID_PICTLO_DEER	= 9005;
	public const int CID_QUINA			= 9006;
	public const int CID_SEMIH			= 9007;
	public const int CID_SERAH			= 9008;

	/// <summary>Character ids whose premium skill detail spans several pages (guessed: none).</summary>
	public static readonly int[] PS_MULTIPAGE_LIST = new int[0];

	/// <summary>Premium skill id of the gil steal skill (guessed).</summary>
	public const int PSID_GILSTEAL = 9101;

	// Ability (accessory) ids, compared with abilityData masterId (guessed).
	public const int IID_AHRIMAN_EARRING	= 9201;
	public const int IID_ANGEL_NECKLACE		= 9202;
	public const int IID_ANGERRING			= 9203;
	public const int IID_BREAKRING			= 9204;
	public const int IID_BREEZECLOAK		= 9205;
	public const int IID_DEBUFFUP			= 9206;
	public const int IID_DEFBRACELET		= 9207;
	public const int IID_HERMES_SHOES		= 9208;
	public const int IID_HUMBAVER_BELT		= 9209;
	public const int IID_IKASAMADICE		= 9210;
	public const int IID_IKASAMADICE_R6		= 9211;
	public const int IID_IMPERATOR_HOOD		= 9212;
	public const int IID_MORUBORU_HOOD		= 9213;
	public const int IID_SNIPEREYE			= 9214;
	public const int IID_SWORD_BREAKER		= 9215;
	public const int IID_Talisman			= 9216;
	public const int IID_WISEMANRING		= 9217;
	public const int IID_WIZARDBREATH		= 9218;
	public const int IID_WIZARDBREATH_R6	= 9219;
	// Material ids (item kind 3, icon type 9) (guessed).
	public const int IID_RECYCLE			= 9301;
	public const int IID_ROSETTA			= 9302;
	public const int IID_ROSETTA_HIGH		= 9303;
	// Stock id (guessed).
	public const int IID_LABYRINTH_STONE	= 9401;

	/// <summary>Weapon type names, indexed by eWeaponType (the mastery window titles). Unnamed types are empty.</summary>
	public static readonly string[] WeaponTypeStr = {
		"剣", "槍", "弓", "杖", "", "爪", "銃", "騎士剣", "短剣", "刀", "斧", "ロッド",
		"投擲", "ウェーブ", "", "", "", "", "手裏剣", "ブラスターエッジ", "ブリッツボール", "", "ブーメラン",
	};

	/// <summary>Rarity marks, indexed by rarity (UR is 5, the weapon UR+ rows sit past it) (guessed).</summary>
	public static readonly string[] RarityStr = { "", "N", "R", "SR", "SSR", "UR", "UR+" };

	/// <summary>Rarity names shown with RarityStr, same index (guessed).</summary>
	public static readonly string[] RarityStrName = { "", "ノーマル", "レア", "スーパーレア", "SSレア", "ウルトラレア", "ウルトラレア+" };

	/// <summary>Element (eElement) names, followed by "元素" in the login bonus label (guessed but red).</summary>
	public static readonly string[] ElemtntStr = { "赤", "青", "黄", "緑", "白", "黒" };

	/// <summary>
	/// Gem cost of a gem use, from the m_use_gem_define master table (name to gem count). The key
	/// is the enum name in lower case, e.g. STAMINA_RECOVERY reads "stamina_recovery" (guessed keys).
	/// </summary>
	public static int getUseGemNum(eUseGemDefine type)
	{
		return MasterData.UseGemDefineData[type.ToString().ToLower()];
	}

	//== Enums ==

	/// <summary>Uses of gems whose cost is in the m_use_gem_define master table.</summary>
	public enum eUseGemDefine
	{
		STAMINA_RECOVERY,
		MEMORIA_EXTEND,
		ITEM_EXTEND,
	}

	/// <summary>Quest kind of the running game.</summary>
	public enum eGameMode
	{
		quest,
	}

	/// <summary>0/1 flag as read from the puzzle data.</summary>
	public enum eEnableFlag
	{
		off = 0,
		on = 1,
	}

	/// <summary>Slots of GameResData.player: 0 to 3 the party, 4 the friend slot the guest takes (guessed).</summary>
	public enum eChara
	{
		GUEST = 4,
	}

	public enum eSex
	{
		male,
		female,
	}

	/// <summary>
	/// Item kinds of the server and master data (obj_kind, kind, RewardType). plate 1, weapon 2,
	/// ability 4, material 9 and stock 21 follow the icon type numbers the callers pass for them;
	/// the rest are guessed in the order the callers' switches list them. BATTLE is the element
	/// icon and GIL the gil icon of the plate reward window.
	/// </summary>
	public enum eItemType
	{
		none = 0,
		plate = 1,
		weapon = 2,
		ability = 4,
		element = 5,
		BATTLE = element,
		gil = 6,
		GIL = gil,
		gem = 7,
		material = 9,
		unitExtension = 10,
		itemExtension = 11,
		mogPoint = 12,
		mogGoldTicket = 13,
		mogSilverTicket = 14,
		eP = 15,
		mogNut = 16,
		gear = 17,
		gear_list = 18,
		artifact = 19,
		more = 20,
		stock = 21,
		ChocoboItem = 22,
		ChocoboBuff = 23,
	}

	/// <summary>
	/// Mementos. Rows 1 to 4 of the memento master are the values plus one, architecture effects
	/// are 149 plus the value, and none shares power's 0 (the power-or-wisdom checks test none).
	/// </summary>
	public enum eMemento
	{
		power = 0,
		none = power,
		wisdom = 1,
		prayer = 2,
		defence = 3,
	}

	/// <summary>Element drops; DropData counts them as ints from red (0) up, six in all.</summary>
	public enum eElement
	{
		none = -1,
		red = 0,
	}

	/// <summary>Drop kinds; DropData.Reset sets white (0).</summary>
	public enum eDrop
	{
		none = -1,
		white = 0,
	}

	/// <summary>
	/// Attributes. The eight elements are 0 to 7 in the order of Attr1..Attr8 ("Attribute_{n}"
	/// icons); max (8) is the flying slot of the enemy attribute tables.
	/// </summary>
	public enum eCharaAttr
	{
		none = -1,
		fire = 0,
		ice,
		thunder,
		wind,
		earth,
		saint,
		water,
		dark,
		max,
	}

	/// <summary>Damage type of a weapon; 1 (magic) defends with mdef. 0 is physical, unnamed in src (others guessed).</summary>
	public enum eDamageType
	{
		magic = 1,
		assist,
		ignored,
		max,
	}

	/// <summary>Attack kind of an ability; the magic sword check wants magical (guessed 1).</summary>
	public enum eAttack
	{
		magical = 1,
	}

	/// <summary>Weapon types of the character, as in eWeaponType.</summary>
	public enum eCharaWeaponType
	{
		sword = 0,
	}

	/// <summary>
	/// Weapon types (master ids). Effect names use the number ("w05" for type 5): sword 0, spear 1,
	/// bow 2, cane 3, nail 5, knightSword 7, dagger 8, katana 9, axe 10, rod 11, shuriken 18; the
	/// throwing group is 18, 19, 20 and 22. gun, throwing and wave are guessed.
	/// </summary>
	public enum eWeaponType
	{
		sword = 0,
		spear = 1,
		bow = 2,
		cane = 3,
		nail = 5,
		gun = 6,
		knightSword = 7,
		dagger = 8,
		katana = 9,
		axe = 10,
		rod = 11,
		throwing = 12,
		wave = 13,
		shuriken = 18,
		blasterEdge = 19,
		blitzBall = 20,
		boomerang = 22,
	}

	/// <summary>Effect area of an ability: 0 single target (1 is all targets, unnamed in src); line3 guessed.</summary>
	public enum eUnitAreaType
	{
		single = 0,
		line3 = 2,
	}

	/// <summary>Which support memoria value PlayerCharaController.GetSupportMemoriaparam returns.</summary>
	public enum eMementoSupportParamData
	{
		skillProb,
		skillParam,
	}

	/// <summary>
	/// Job (character) ids with their own battle start skill. sNNN is job NNN; the named ones are
	/// guessed.
	/// </summary>
	public enum eJobId
	{
		s38 = 38,
		s50 = 50,
		s110 = 110,
		s464 = 464,
		Caster = 9501,
		CasertsReine,
		Princess,
		Conjurer,
		Supports,
		Innkeeper,
		Machinery,
		TypeTP,
		Dancer,
		EntryJumpSamurai,
		TP,
		DemonSurgeon,
		Psychics,
		Viking,
	}

	/// <summary>
	/// Magic kind of an ability (master SorceryType; white, black and summon guessed). red, blue
	/// and bright are compared with the memento (power, wisdom, prayer) and take its values.
	/// </summary>
	public enum eSorceryType
	{
		none = 0,
		white = 1,
		black = 2,
		summon = 3,
		red = eMemento.power,
		blue = eMemento.wisdom,
		bright = eMemento.prayer,
	}

	/// <summary>
	/// Ability kinds. 0 to 2 are the master kinds (MasterData.AbilityType: magic, summon, support;
	/// magic is the command ability). The sing types start at 7 and run in the mSingState order:
	/// seven stats, eight elements from singElementFire in eCharaAttr order, then summon.
	/// Others are in declaration order.
	/// </summary>
	public enum eAbilityType
	{
		command = 0,
		magic = command,
		summon = 1,
		suport = 2,
		monster = 3,
		premium = 4,
		skill = 5,
		sorcery = 6,
		singStr = 7,
		singAttack = singStr,
		singInt = 8,
		singAgi = 9,
		singLuk = 10,
		singDef = 11,
		singMdef = 12,
		singRec = 13,
		singFire = 14,
		singElementFire = singFire,
		singIce = 15,
		singThunder = 16,
		singWind = 17,
		singEarth = 18,
		singSaint = 19,
		singWater = 20,
		singDark = 21,
		singSummon = 22,
		sing,
		mantra,
		aura,
		meikyo,
		encouraged,
		luckyGirl,
		cosmos,
		sancStone,
		magicCombo,
		max,
	}

	/// <summary>Attack kind of an ability (master AttackType and the skill kinds); declaration order, max marks none.</summary>
	public enum eAbilityAttackType
	{
		premium,
		premBlack,
		magicCombo,
		slot,
		slotSummon,
		skillWhite,
		skillBlack,
		skillSummon,
		skillBlue,
		skillElement,
		skillHolyRay,
		skillComet,
		max,
	}

	/// <summary>Effect kinds of abilities (master EffectKind). Declaration order but where marked.</summary>
	public enum eAbilityEffectType
	{
		none = 0,
		aerialDrive,
		aerialHeal,
		aerialPulse,
		agicInvalidation,
		all,
		angeloSearch,
		areaAid,
		aria,
		atk,
		blackRequiem,
		blink16,
		blowOfAkatsuki,
		blueDragonBlood,
		burinaShell,
		butigire,
		chainPlate,
		cometUp,
		crystalCore,
		crystalMemory,
		damage,
		darkAddParty,
		decorationSword,
		def,
		destruct,
		dice,
		elementAllUp,
		encouraged,
		enDark,
		endOfHeart,
		enEarthRude,
		enFire,
		enFireIrina,
		enWater,
		enWind,
		familiar,
		fervidBlaser,
		finalDance,
		finalDancePenelo,
		fireAddParty,
		flareStar,
		forceOfMore,
		freeMaster,
		gauge,
		grandLethal,
		GrandTrine,
		guard,
		guardianDeity,
		guide,
		guidingLight,
		heal,
		healSong,
		hissatsu,
		iceUpParty,
		jobChangeSing,
		knightsOfRound,
		limitBreak,
		luckyGirl,
		mantra,
		masterSummon,
		mdef,
		meikyo,
		merryChristmas,
		mgc,
		mightyGuard,
		multiDamage,
		mutsukiBomb,
		omnislash,
		phantomSword,
		pictFever,
		poison,
		power,
		premDef,
		premHaste,
		premHasteFairy,
		premProtes,
		premShell,
		premSing,
		rarelyLaw,
		rateDamage,
		redBeard,
		riotSword,
		safetyGuard,
		saintAddParty,
		saintUpParty,
		seiki,
		sensualDance,
		sheldOfAsylum,
		shell16,
		shelltron,
		singAll,
		soulVoice,
		stoneskin,
		suzaku,
		synchroDrive,
		turnDamageUp,
		turnHeal,
		ultraBaall,
		violentGuard,
		violentShell,
		vizophonil,
		weaponUpNail,
		weaponUpThrow,
		whiteMagicCura,
		windAddParty,
		// 149 + eMemento (PlayerChara.PremiumState.cs): one entry per memento, in memento order.
		architecturePower = 149,
		architectureWizdom = 150,
		architecturePrayer = 151,
		architectureDefence = 152,
		// 301 to 316 are the sing states (PlayerChara.SetSingIcon), unnamed here.
	}

	/// <summary>States on a character (server buff_id, trap ids); declaration order, the debuffs of the debug list first.</summary>
	public enum eStateEffectId
	{
		poison,
		darkness,
		slip,
		sleep,
		silence,
		paralysis,
		freeze,
		curse,
		slow,
		Repeatedly,
		catchOut,
		receiveDamageUp,
		aggressor,
		ahrimanDamageDown,
		ahrimanDamageUp,
		aidingShooting,
		alterEgo,
		angelNecklace,
		angeloStrike,
		angerRing,
		apocalypseChaos,
		areaAid,
		arousal,
		aspirSlash,
		attackUp,
		autoPotion,
		bahamutShin,
		bigBurn,
		bloodyCard,
		bomber,
		bradPayne,
		breakRing,
		breezeCloak,
		canonLaser,
		chargeAttack,
		completeAltema,
		crystalEye,
		crystalEyeDown,
		damageCharge,
		darkFate,
		darkSword,
		debuff,
		defUp,
		deschSupport,
		destructiveSword,
		dianaTrans,
		dolphine,
		doubleSword,
		dragonTreasure,
		earthquake,
		eclipse,
		elementDark,
		elementEarthUpOne,
		elementIceUpOne,
		elementUp,
		encoreDance,
		encourage,
		enochian,
		enterprise,
		extremeLight,
		eyebrowsDragon,
		fiveWayShot,
		friendThrow,
		gigaflareSword,
		glenStance,
		glenStance2,
		glenStance3,
		glenStance4,
		grandCross,
		hekatonkheires,
		helpOfFairy,
		hermesDamage,
		hermesGauge,
		hissatsu,
		holeyBreath,
		holyBreath,
		humbaverBelt,
		imperatorHood,
		impration,
		intimidation,
		intUp,
		jechtShoot,
		knifeThrow,
		lastResort,
		lastResortDown,
		machineGun,
		mafuken,
		magicDisturbance,
		magicReflection,
		massiveAnchor,
		mdefUp,
		megaFlare,
		meikyo,
		meteorite10,
		meteorStrike,
		missing,
		neoBahamut,
		newtonsRings,
		noctune,
		pair,
		pairDamage,
		praise,
		pretendStrong,
		psSummon,
		quickDraw,
		releaseOfAnger,
		remember,
		revengeMode,
		rouse,
		sealMagic,
		shadowFang,
		shadowFlare,
		shelltron,
		shieldOfLight,
		shippujinrai,
		shirudora,
		shout,
		sonicHarrisen,
		spilitWave,
		superNova,
		tackleBiran,
		technicalCancel,
		tempest,
		tetradisaster,
		thunderOfReferee,
		transform,
		trinityParfait,
		valley,
		violent,
		waveChannon,
		waveShock,
		weaponElement,
		whiteAbilityUpOne,
	}

	/// <summary>Job skills; sNNN is the master skill kind NNN (effects "AbiStart_Com_NNN").</summary>
	public enum eSkill
	{
		none = 0,
		s001_OverPower = 1,
		s002_Guard = 2,
		s003_Mantra = 3,
		s004_Steal = 4,
		s005_Blessings = 5,
		s006_Holy = 6,
		s007_Fountain = 7,
		s008_Flare = 8,
		s009_Continuous = 9,
		s010_Berserk = 10,
		s011_Iai = 11,
		s012_AlterEgo = 12,
		s013_Jump = 13,
		s014_Disturbance = 14,
		s015_Charge = 15,
		s016_AstralFlow = 16,
		s017_Shelling = 17,
		s018_DarkSword = 18,
		s019_Arakure = 19,
		s020_Preparation = 20,
		s021_Bahamut = 21,
		s022_Dance = 22,
		s023_MagicSword = 23,
		s024_Sing = 24,
		s025_Snipe = 25,
		s026_Arithmetic = 26,
		s026_Arithmetick = 26,
		s027_Decapitate = 27,
		s028_Aura = 28,
		s029_FastBoost = 29,
		s030_HpDrain = 30,
		s031_OverRush = 31,
		s032_Throw = 32,
		s033_Mystery = 33,
		s034_Slot = 34,
		s035_FastCast = 35,
		s036_WarCry = 36,
		s037_AstralPassage = 37,
		s038_Dark = 38,
		s039_ShadowAlterEgo = 39,
		s040_BlueMagic = 40,
		s041_ShootOverlaid = 41,
		s042_Praise = 42,
		s043_Sentinel = 43,
		s044_Comet = 44,
		s045_Sange = 45,
		s046_CatchOut = 46,
		s047_ElementalBurst = 47,
		s048_Meikyo = 48,
		s049_Encouraged = 49,
		s050_FullPower = 50,
		s051_MagicDisturbance = 51,
		s052_NeoBahamut = 52,
		s053_EncoreDance = 53,
		s054_LightningStorm = 54,
		s055_WaveShock = 55,
		s056_HolyRay = 56,
		s057_ReleaseOfAnger = 57,
		s999_ChocoboDisturbance = 999,
	}

	/// <summary>Leader skill conditions; liNNN is the master InParam NNN.</summary>
	public enum eLeaderSkillIn
	{
		none = 0,
		li001_AllMen = 1,
		li002_AllWoman = 2,
		li003_OtherMen = 3,
		li004_OtherWoman = 4,
		li005_Series = 5,
		li006_JobMemoria = 6,
		li007_WeaponMore = 7,
		li008_WeaponLess = 8,
		li009_NoAbility = 9,
		li010_SetBuff = 10,
		li011_NoBuff = 11,
		li012_AttackNum = 12,
		li013_MementoPower = 13,
		li014_MementoWisdom = 14,
		li015_MementoPraver = 15,
		li016_MementoDefence = 16,
		li017_BreakGaugeMore = 17,
		li018_BreakGaugeLess = 18,
		li019_RementGaugeMore = 19,
		li020_RementGaugeLess = 20,
		li021_PaintMore = 21,
		li022_PaintLess = 22,
		li023_PartyHpEqual = 23,
		li024_PartyHpMore = 24,
		li025_PartyHpLess = 25,
		li026_StrMore = 26,
		li027_StrLess = 27,
		li028_IntMore = 28,
		li029_IntLess = 29,
		li030_AgiMore = 30,
		li031_AgiLess = 31,
		li032_LukMore = 32,
		li033_LukLess = 33,
		li034_DefMore = 34,
		li035_DefLess = 35,
		li036_MdefMore = 36,
		li037_MdefLess = 37,
		li038_AttackNumMore = 38,
		li039_AttackNumLess = 39,
		li040_MenMore = 40,
		li041_MenLess = 41,
		li042_WomenMore = 42,
		li043_WomenLess = 43,
		li044_DebuffOne = 44,
		li045_NoAbilityOne = 45,
		li046_TurnEven = 46,
		li047_TurnOdd = 47,
		li048_DebuffAll = 48,
		li049_WhenDead = 49,
		li050_WaveWeapon = 50,
		li051_WeaponOver = 51,
		li052_MonsterNum = 52,
		li053_MonsterKill = 53,
		li054_PuzzleSpeed = 54,
		li055_BattleStart = 55,
		li056_PremiumSkill = 56,
		li057_FriendSet = 57,
		li058_None = 58,
		li059_SortieNum = 59,
		li060_Calco = 60,
		li061_Burina = 61,
		li062_SortiePowWiz = 62,
		li063_Cherinka = 63,
	}

	/// <summary>
	/// Leader skill outputs; loNNN is the master OutParam NNN and the slot in the leader skill
	/// tables. Names that differ only by "Up" (lo001_Hp, lo001_HpUp) are the same slot: one is
	/// written and the other read.
	/// </summary>
	public enum eLeaderSkillOut
	{
		lo001_Hp = 1,
		lo001_HpUp = 1,
		lo002_Str = 2,
		lo002_StrUp = 2,
		lo003_Int = 3,
		lo003_IntUp = 3,
		lo004_Agi = 4,
		lo004_AgiUp = 4,
		lo005_Luk = 5,
		lo005_LukUp = 5,
		lo006_AttDealUp = 6,
		lo007_AttDealUpPhysics = 7,
		lo008_AttDealUpMagic = 8,
		lo009_DamageGuard = 9,
		lo010_PhysicalGuard = 10,
		lo011_MagicGuard = 11,
		lo012_DefAdd = 12,
		lo013_MdefAdd = 13,
		lo014_MagicWhite = 14,
		lo014_MagicWhiteUp = 14,
		lo015_MagicBlack = 15,
		lo016_MagicSummon = 16,
		lo016_MagicSummonUp = 16,
		lo017_HealUp = 17,
		lo017_RecoveryUp = 17,
		lo019_Weapon = 19,
		lo020_TypeFire = 20,
		lo021_TypeIce = 21,
		lo022_TypeThunder = 22,
		lo023_TypeAir = 23,
		lo024_TypeEarth = 24,
		lo025_TypeSacred = 25,
		lo026_TypeWater = 26,
		lo027_TypeDark = 27,
		lo028_Evasion = 28,
		lo029_Critical = 29,
		lo030_Fire = 30,
		lo031_Blizzard = 31,
		lo032_Thunder = 32,
		lo033_Aero = 33,
		lo034_Quake = 34,
		lo036_Water = 36,
		lo037_Dark = 37,
		lo038_AllParam = 38,
		lo039_AllElement = 39,
		lo040_BlackWhite = 40,
		lo041_BreakStart = 41,
		lo042_GaugeUp = 42,
		lo043_GaugeDown = 43,
		lo045_DefMdefUp = 45,
		lo046_DefMdefGuard = 46,
		lo048_BreakRate = 48,
		lo049_HpStrUp = 49,
		lo050_HpIntUp = 50,
		lo051_HpAgiUp = 51,
		lo052_HpLukUp = 52,
		lo053_StrIntUp = 53,
		lo054_StrAgiUp = 54,
		lo055_StrLukUp = 55,
		lo056_IntAgiUp = 56,
		lo057_IntLukUp = 57,
		lo058_AgiLukUp = 58,
		lo059_FireIceEarth = 59,
		lo060_Invulnerability = 60,
		lo061_Dia = 61,
		lo062_WaveMemoria = 62,
		lo063_WeaponOver = 63,
		lo064_AbiChargeRate = 64,
		lo065_TurnDamageDown = 65,
		lo066_FriendBuff = 66,
		lo067_Fly = 67,
		lo068_ElementFireAndBuff = 68,
		lo069_ElementIceAndBuff = 69,
		lo070_ElementThunderAndBuff = 70,
		lo071_ElementWindAndBuff = 71,
		lo072_ElementEarthAndBuff = 72,
		lo073_ElementSaintAndBuff = 73,
		lo074_ElementWaterAndBuff = 74,
		lo075_ElementDarkAndBuff = 75,
		lo076_ElementSaintDarkAndBuff = 76,
		lo077_DamageUpAndBuff = 77,
		lo078_DamageDownAndBuff = 78,
		lo079_RecoveryUpAndBuff = 79,
		lo080_LimitAndStrInt = 80,
		lo081_ElementIceAndFly = 81,
		lo083_MagicWhiteUpAndBuff = 83,
		lo084_MagicBlackUpAndBuff = 84,
		lo085_MagicSummonUpAndBuff = 85,
		lo086_PhysicalUpAndBuff = 86,
		lo087_MagicUpAndBuff = 87,
		lo088_StrUpAndBuff = 88,
		lo089_HpUpAndBuff = 89,
		lo091_Ruin = 91,
		lo092_DebuffDamageUpAndBuff = 92,
		lo093_ElementFlyAndBuff = 93,
		lo094_PhysicalAndLimit = 94,
	}

	/// <summary>Enemy operation conditions (order of the Enemy switches; values guessed).</summary>
	public enum eCharaOpIn
	{
		hp = 1,
		hpNum,
		battleStart,
		turn,
		damage,
		breakNum,
		state,
		premium,
		jobSkill,
		jobSkillKind,
		answerSpeed,
		memento,
		monsterNum,
		opCountWork,
		init,
		revivalInit,
		dead,
		turnStart,
		turnEnd,
		turnEndLate,
	}

	/// <summary>Enemy operation actions; attack is 1 and opCountWork 17, so empty18/empty19 are 18 and 19.</summary>
	public enum eCharaOpOut
	{
		attack = 1,
		ability,
		morph,
		revival,
		addition,
		message,
		paramChange,
		turnBody,
		destruct,
		escape,
		bgmChange,
		abilitySp,
		resetOp,
		entryReset,
		selfDamage,
		movePosition,
		opCountWork,
		empty18,
		empty19,
	}
}
