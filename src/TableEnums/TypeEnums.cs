// The value types of the design tables: each TypeXxx holds the enum that a table column (or a
// packet field) is cast to. Several members are other names for one value, as different pages
// name the same thing; the names that appear together in one switch keep distinct values.

namespace TypeACHIEVEMENTDIVISION
{
	public enum ACHIEVEMENT_DIVISION
	{
		DAYLY = 1,
	}
}

namespace TypeACHIEVEMENTMOVE
{
	/// <summary>
	/// Where an achievement's "go to" button leads (Achievement.MOVE_TYPE).
	/// </summary>
	public enum ACHIEVEMENT_MOVE
	{
		ACHIEVEMENT_GOTO_LOAD = 1,
		ACHIEVEMENT_GOTO_HERO,
		ACHIEVEMENT_GOTO_CAMP_Training,
		ACHIEVEMENT_GOTO_CAMP_COOK,
		ACHIEVEMENT_GOTO_CAMP_ORACLE,
		ACHIEVEMENT_GOTO_CAMP_BALANT,
		ACHIEVEMENT_GOTO_CAMP_TAVERN,
		ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_1,
		ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_2,
		ACHIEVEMENT_GOTO_CAMP_EQUIPMENT_3,
		ACHIEVEMENT_GOTO_CAMP_TUR,
		ACHIEVEMENT_GOTO_CAMP_PACTORY_1,
		ACHIEVEMENT_GOTO_CAMP_PACTORY_2,
		ACHIEVEMENT_GOTO_CAMP_PACTORY_3,
		ACHIEVEMENT_GOTO_CAMP_PACTORY_4,
		ACHIEVEMENT_GOTO_CAMP_PACTORY_5,
		ACHIEVEMENT_GOTO_CAMP_BEASTRY_1,
		ACHIEVEMENT_GOTO_CAMP_BEASTRY_2,
		ACHIEVEMENT_GOTO_CAMP_BEASTRY_3,
		ACHIEVEMENT_GOTO_CAMP_BEASTRY_4,
		ACHIEVEMENT_GOTO_CAMP_BEASTRY_5,
		ACHIEVEMENT_GOTO_CAMP_DIE_POTION,
		TYPE_ACHIEVEMENT_MOVE_SIEGE,
	}
}

namespace TypeACHIEVEMENTTAP
{
	/// <summary>
	/// The achievement page tab and the kind of an achievement (Achievement.ACHIEVEMENT_TYPE, also
	/// sent by the server). Tabs 5, 6 and 7 are the daily, monthly and weekly missions.
	/// </summary>
	public enum ACHIEVEMENT_TAP
	{
		ACHIEVEMENT_TAP_1 = 1,
		TYPE_ACHIEVEMENT_TAP_EPISODE = ACHIEVEMENT_TAP_1,
		TYPE_ACHIEVEMENT_TAP_SOLE = 2,
		ACHIEVEMENT_TAP_DUNGEON = 3,

		ACHIEVEMENT_TAP_5 = 5,
		ACHIEVEMENT_TAP_DAILY_MISSION = ACHIEVEMENT_TAP_5,
		MAX_ACHIEVEDAILY = ACHIEVEMENT_TAP_5,
		TYPED_ACHIEVEMENT_TAP_DAILY = ACHIEVEMENT_TAP_5,

		ACHIEVEMENT_TAP_6 = 6,
		ACHIEVEMENT_TAP_MONTHLY_MISSION = ACHIEVEMENT_TAP_6,
		MAX_ACHIEVEMONTHLY = ACHIEVEMENT_TAP_6,
		TYPE_ACHIEVEMENT_TAP_REPETITION = ACHIEVEMENT_TAP_6,

		ACHIEVEMENT_TAP_7 = 7,
		ACHIEVEMENT_TAP_WEEKLY_MISSION = ACHIEVEMENT_TAP_7,
		MAX_ACHIEVEWEEKLY = ACHIEVEMENT_TAP_7,
		TYPE_ACHIEVEMENT_TAP_WEEKLY = ACHIEVEMENT_TAP_7,
		WEEKLY = ACHIEVEMENT_TAP_7,
	}
}

namespace TypeACQUIRETYPE
{
	public enum ACQUIRE_TYPE
	{
		ACQUIRE_NONE = 0,
		ACQUIRE_STAGE = 1,
		STAGE = ACQUIRE_STAGE,
		ACQUIRE_ITEM = 2,
		ITEMCOMBINE = ACQUIRE_ITEM,
	}
}

namespace TypeAREALEVEL
{
	/// <summary>
	/// Daily dungeon difficulty (Daily_Dungeon_Info column 2).
	/// </summary>
	public enum AREA_LEVEL
	{
		NONE = 0,
		AREA_1,
		AREA_2,
		AREA_3,
	}
}

namespace TypeATLAS
{
	/// <summary>
	/// UI atlases; Atlas_Manager holds the bundle and atlas name of each (its TYPE column).
	/// </summary>
	public enum ATLAS
	{
		MAIN = 1,
		GACHA,
		LOBBY,
		Lobby = LOBBY,
		COMMON,
		COMMON_ICONS_1,
		HERO_MAIN_ATLAS,
		HERO_COMMON,
		HERO_CHATFACE,
		ITEM,
		ITEM_1,
		ITEM_COMMON,
		ITEM_ICONS,
		ITEM_INOFORMATION_ATLAS,
		ITEM_PORTRAIT_CHAR,
		EQUIPMENT,
		LOBBY_STORE_BUNDLE,
		LOBBY_STORE_GARNET_30D,
		PRODUCT,
		PVP_TIER,
		USER_PVP_DATA,
		ArenaAtlas,
	}
}

namespace TypeATTENDANCECHECK
{
	/// <summary>
	/// The attendance board is 4 weeks of 7 days.
	/// </summary>
	public enum ATTENDANCE_CHECK_Value
	{
		ATTENDANCE_CHECK_WEEK_MAX = 4,
		ATTENDANCE_CHECK_DAY_MAX = 7,
	}
}

namespace TypeATTENDANCECHECKACCOUNT
{
	public enum ATTENDANCE_CHECK_ACCOUNT
	{
	}
}

namespace TypeATTRIBUTE
{
	/// <summary>
	/// Elements of heroes, monsters and skills. WOOD is the battle core's name for WIND.
	/// </summary>
	public enum ATTRIBUTE
	{
		NONE = 0,
		FIRE = 1,
		kRed = FIRE,
		WATER = 2,
		kBlue = WATER,
		WIND = 3,
		WOOD = WIND,
		kGreen = WIND,
		LIGHT = 4,
		LIGHTNESS = LIGHT,
		kLight = LIGHT,
		DARK = 5,
		DARKNESS = DARK,
		kDark = DARK,
		EARTH = 6,
		GOLD = 7,
		THUNDER = 8,
		FAULT = 9,
		ALLELEMENT = 10,
		MAX = 11,
	}
}

/// <summary>
/// Battle phases under the names the unit code compares with; each is a value of BattlePhase.
/// </summary>
public static class TypeBattlePhase
{
	public static class BattlePhase
	{
		public const global::BattlePhase PHASE_WAIT = global::BattlePhase.End;
	}
}

namespace TypeCONTENTS
{
	/// <summary>
	/// Lobby contents that open by level or cleared stage (Contents_Open.CONTENTS).
	/// </summary>
	public enum CONTENTS
	{
		CONTENTS_INIT = 0,
		ADVENTURE,
		SCENARIO,
		ARENA,
		PVP = ARENA,
		GACHA,
		GARNET_GACHA,
		DUNGEON,
		DAY_CONTENTS,
		ACHIEVEMENT,
		ARENA_RANKING_BATTLE,
	}
}

namespace TypeCOSTTYPE
{
	/// <summary>
	/// Currencies and costs. The store, gacha and resource bar name each currency in their own way
	/// (GOLD, _GOLD, COST_GOLD...), so those names share one value; names only shown as text keep
	/// their own values.
	/// </summary>
	public enum COST_TYPE
	{
		NONE = 0,

		GOLD = 1,
		_GOLD = GOLD,
		COST_GOLD = GOLD,

		GARNET = 2,
		CASH = GARNET,
		_GARNET = GARNET,
		COST_GARNET = GARNET,

		FREE_GARNET = 3,
		FREEGARNET = FREE_GARNET,
		_FREEGARNET = FREE_GARNET,
		COST_FREE_GARNET = FREE_GARNET,

		CRYSTAL = 4,
		CRYSTAL_COIN = CRYSTAL,
		CRISTAL = CRYSTAL,
		_CRYSTAL = CRYSTAL,
		COST_CRYSTAL = CRYSTAL,

		FRIENDSHIP_POINT = 5,
		_FRIENDSHIP = FRIENDSHIP_POINT,
		COST_FRIENDSHIP_POINT = FRIENDSHIP_POINT,

		PVP_COIN = 6,
		ARENACOIN = PVP_COIN,
		_ARENACOIN = PVP_COIN,
		COST_ARENA_COIN = PVP_COIN,
		COLISEUM_POINT = PVP_COIN,

		STAGEKEY = 7,
		MANDOLIN = STAGEKEY,
		_KEY = STAGEKEY,
		COST_MANDOLIN = STAGEKEY,

		EXPLORE_BONUS_POINT = 8,
		POINT,
		TICKET,
		ETC_ITEM,
		COST_PAIDGARNET,

		COSTTYPE_TYPE1,
		COSTTYPE_TYPE2,
		COSTTYPE_TYPE3,
		COSTTYPE_TYPE4,
		COSTTYPE_TYPE5,
		COSTTYPE_TYPE6,
		COSTTYPE_TYPE7,

		TICKET_CP100,
		TICKET_NORMALGACHA,
		CONTENT_POINT,
		BATTLE_COIN,
		SOUL_POINT,
		EXP_SKILL,
		BULLION_PURPLE,

		AP,
		ARENA_POINT,
		FRIEND_POINT,
		GEM,
		GUILD_POINT,
		RAID_STONE,

		ARENA_SKEEN,
		GOLD_DIA,
		GOLD_DIA_EVENT,
		HAMMER,
		HONOR_POINT,
		INSTANT_DUNGEON_TICKET,
		MONEY_COIN,

		BATTLE_POINT,
		ENERGY,
		GOLD_KEY,
		GUILD_EXP,
		SILVER_KEY,

		MAX,
	}
}

namespace TypeCOUNTRY
{
	/// <summary>
	/// Languages. 1 to 3 are the languages offered; the value is kept in PlayerPrefs and indexes
	/// ClientGlobalDefine.languageFont, so every value stays below 18. A value's name (ToString, the
	/// localisation column) is the alias that the runtime's search of the sorted names lands on, so the
	/// order of the aliases decides it: 1 prints KO, 2 COUNTRY_USA, 3 JP, which Main's first launch finds
	/// from a device's language (ko) or country (US, JP).
	/// </summary>
	public enum COUNTRY
	{
		KOREA = 1,
		KOREAN = KOREA,
		KO = KOREA,
		KOR = KOREA,
		COUNTRY_KOREA = KOREA,

		ENGLISH = 2,
		COUNTRY_USA = ENGLISH,
		GLOBAL = ENGLISH,

		JAPAN = 3,
		JPNESE = JAPAN,
		JP = JAPAN,
		JAP = JAPAN,
		COUNTRY_JAPAN = JAPAN,

		GERMANY = 4,
		DEUTSCH = GERMANY,
		ESPANOL = 5,
		FRENCH = 6,
		FRANCAIS = FRENCH,
		INDONESIA = 7,
		INDONESIAN = INDONESIA,
		PORTUGUES = 8,
		PORTUGUESE = PORTUGUES,
		RUSSIA = 9,
		THAILANT = 10,
		THAI = THAILANT,
		VIETNAM = 11,
		CHINA_SIMPLIFIED = 12,
		ZHCN = CHINA_SIMPLIFIED,
		CHINA_TRADITIONAL = 13,
		ZHTW = CHINA_TRADITIONAL,
	}
}

namespace TypeDAILYDUNGEON
{
	/// <summary>
	/// Daily dungeon kinds; the member name is the text key shown for the kind.
	/// </summary>
	public enum DAILY_DUNGEON
	{
		NULL = 0,
		EXP_100,
		GOLD_100,
		EXP_200,
		GOLD_200,
		EXP_400,
		GOLD_400,
		EXP_800,
		GOLD_800,
		EXP_1600,
		GOLD_1600,
		EXP_EVENT,
	}
}

namespace TypeDAY
{
	/// <summary>
	/// Days of the daily dungeon (Daily_Dungeon_Info column 1); INIT is "unknown", MAX the end.
	/// </summary>
	public enum DAY
	{
		INIT = 0,
		MONDAY,
		TUESDAY,
		WEDNESDAY,
		THURSDAY,
		FRIDAY,
		SATURDAY,
		SUNDAY,
		MAX,
	}
}

namespace TypeEQUIPMENT
{
}

namespace TypeEQUIPTYPE
{
	/// <summary>
	/// Equipment kinds (Equipment.EQUIP_TYPE): the main equipment (weapon), the sub equipment
	/// (armour, accessory) and the stat add-ons.
	/// </summary>
	public enum EQUIP_TYPE
	{
		NONE = 0,

		WEAPON = 1,
		MAIN = WEAPON,
		MAIN_EQUIP = WEAPON,
		EQUIP_WEAPON = WEAPON,

		ARMOR = 2,
		ARMOUR = ARMOR,
		SUB = ARMOR,
		EQUIP = ARMOR,
		ACCESSORY = ARMOR,
		ACCESSARY = ARMOR,
		EQUIP_ACCESORY = ARMOR,

		ADD_STAT = 3,
		ITEMS = 4,
		INVALID = 5,
		Max = 6,
	}
}

namespace TypeFXAREA
{
	public enum FX_AREA
	{
		FX_AREA_NONE = 0,
		FX_AREA_CROSS,
		FX_AREA_SQUARE,
		FX_AREA_LINE,
		FX_AREA_DIFFUSION,
	}
}

namespace TypeFXAREASTANDARD
{
	public enum FX_AREA_STANDARD
	{
		ATTACKER = 1,
	}
}

namespace TypeFXATTACKVALUETYPE
{
	public enum FX_ATTACK_VALUE_TYPE
	{
		kAttack = 1,
		kPower,
		kDefense,
		kHP,
		kAbHP,
		kAbHPToMaxHP,
	}
}

namespace TypeFXBUFFDEBUFFTYPE
{
	public enum FX_BUFF_DEBUFF_TYPE
	{
		BUFF = 1,
		kBuff = BUFF,
		DEBUFF = 2,
	}
}

namespace TypeFXCCEFFECTTYPE
{
	public enum FX_CC_EFFECT_TYPE
	{
		BUFF = 1,
		DEBUFF = 2,
	}
}

namespace TypeFXCONSULTTARGET
{
	public enum FX_CONSULT_TARGET
	{
		kAlly = 1,
		kEnemy,
	}
}

namespace TypeFXDAMAGETYPE
{
	public enum FX_DAMAGE_TYPE
	{
		kRealDamage = 1,
	}
}

namespace TypeFXVALUETYPE
{
	public enum FX_VALUE_TYPE
	{
		kDamage = 1,
		kDefenseBorken,
	}
}

namespace TypeHELP
{
	/// <summary>
	/// Help tabs (Help.Tab).
	/// </summary>
	public enum HELP
	{
		CAMP_HELP = 1,
		INVEN,
		EVOLVE,
		enchant,
		UNIT_TRANSCENDENCE,
		Finality,
		SKILL_STRENGTHEN_DESCRIPTION,
		DAILY_DUNGEON,
		GUIDE_ARENA_RANK,
		BARD,
	}
}

namespace TypeHEROATTACKTYPE
{
	public enum HERO_ATTACK_TYPE
	{
		WARRIOR_MELEE = 1,
		MELEE_ONE = WARRIOR_MELEE,
		ARCHER_RANGE = 2,
		MAGIC = 3,
		HEALER = 4,
	}
}

namespace TypeHEROCLASS
{
	public enum HERO_CLASS
	{
		NONE = 0,
		TANKER,
		WARRIOR,
		MAGICIAN,
		SUPPORTER,
		RANGER,
		ASSASSIN,
	}
}

namespace TypeHEROMOVETYPE
{
	public enum HERO_MOVE_TYPE
	{
		NORMAL = 0,
	}
}

namespace TypeHEROTYPE
{
	public enum HERO_TYPE
	{
		NONE = 0,
		MONSTER = 1,
		HERO = 2,
	}
}

namespace TypeINVENEXPANSION
{
	/// <summary>
	/// Which inventory a store item expands (Store.enInvenExpansion).
	/// </summary>
	public enum INVEN_EXPANSION
	{
		NONE = 0,
		None = NONE,

		CHARACTER = 1,
		UNIT = CHARACTER,
		IE_HERO = CHARACTER,

		// StoreItemController names the three expandable inventories CHARACTER, STORAGE and KEEP and hands that
		// value to StoreExpansionPopupController, which takes IE_HERO, IE_EQUIPMENT and IE_MATERIAL.
		EQUIPMENT = 2,
		RELIC = EQUIPMENT,
		IE_EQUIPMENT = EQUIPMENT,
		STORAGE = EQUIPMENT,

		MATERIAL = 3,
		IE_MATERIAL = MATERIAL,
		KEEP = MATERIAL,

		MAX = 6,
	}
}

namespace TypeInstall
{
}

namespace TypeITEMRANK
{
	/// <summary>
	/// Item grades, lowest first (pages compare them in order).
	/// </summary>
	public enum ITEM_RANK
	{
		ALL = 0,

		NORMAL = 1,
		INSENSITIVE = NORMAL,
		F = NORMAL,

		MEET = 2,

		RARE = 3,
		rare = RARE,

		// ForgeEquipRemodelingTabPage gives the remodelable ranks 4, 5 and 6 one, two and three option slots,
		// and MYSTERY, ELITE and HEROIC one, two and three lockable slots.
		HERO = 4,
		EPIC = HERO,
		MYSTERY = HERO,

		LEGEND = 5,
		ELITE = LEGEND,

		MYTH = 6,
		HEROIC = MYTH,

		ATTER = 7,
	}
}

namespace TypeLOADING
{
	/// <summary>
	/// Where a loading screen image or tip is shown (LOADINGSCREEN.TYPE, TIPLIST.TYPE).
	/// </summary>
	public enum LOADING
	{
		WORLD = 1,
		ARENA,
		RAID,
	}
}

namespace TypeMAIL
{
	/// <summary>
	/// Why a mail was sent (a byte of the mail packet).
	/// </summary>
	public enum MAIL
	{
		ATTENDANCE = 1,
		MISSION,
		ACHIEVEMENT,
		QUEST,
		ARENA_RERANK,
		ARENARANK,
		FIRST,
		STORE,
		PUSH_REWARD,
		Max,
	}
}

namespace TypeMATERIALTYPE
{
	public enum MATERIAL_TYPE
	{
	}
}

namespace TypeMONSTERTILE
{
	/// <summary>
	/// Monster footprints in tiles, as MONSTER_TILE_SIZE values.
	/// </summary>
	public static class MONSTER_TILE
	{
		public const TypeMONSTERTILESIZE.MONSTER_TILE_SIZE ONE = TypeMONSTERTILESIZE.MONSTER_TILE_SIZE.MONSTER_TILE_SIZE_1x1;
	}
}

namespace TypeMONSTERTILESIZE
{
	public enum MONSTER_TILE_SIZE
	{
		MONSTER_TILE_SIZE_1x1 = 0,
		sizeS1x1 = MONSTER_TILE_SIZE_1x1,
		/// <summary>A boss's 2x2 (the side, as MapNavTile scales a big monster's marker and the core's map places it).</summary>
		MONSTER_TILE_SIZE_2x2 = 2,
	}
}

/// <summary>
/// Unit kinds (Monster.MONSTER_TYPE); heroes are 0. The battle rules name the rescue kind
/// directly on this class.
/// </summary>
public static class TypeMONSTERTYPE
{
	public enum MONSTER_TYPE
	{
		MONSTER_TYPE_NONE = 0,
		NONE = MONSTER_TYPE_NONE,
		HERO = MONSTER_TYPE_NONE,
		kHero = MONSTER_TYPE_NONE,
		CHARACTER = MONSTER_TYPE_NONE,

		NORMAL = 1,
		MONSTER = NORMAL,
		Default = NORMAL,
		MONSTER_TYPE_MONSTER = NORMAL,

		BOSS = 2,
		sizeM = BOSS,

		RAID_BOSS = 3,

		OBJECT = 4,
		sizeD = OBJECT,
		STRUCTURE = OBJECT,
		MONSTER_TYPE_ETC = OBJECT,

		kTotem = 5,
		SANDBAG = 6,
		MONSTER_TYPE_CHEST = 7,
		MONSTER_TYPE_RESCUE = 8,
	}

	public const MONSTER_TYPE MONSTER_TYPE_RESCUE = MONSTER_TYPE.MONSTER_TYPE_RESCUE;
}

namespace TypePATTERNTYPE
{
	public enum PATTERN_TYPE
	{
		Enemy = 1,
		HP,
	}
}

namespace TypePVPTIER
{
	/// <summary>
	/// PvP tiers, lowest first; PVP_TIER_INFO rows are in this order with UIDs 1..N.
	/// </summary>
	public enum PVP_TIER
	{
		BRONZE = 1,
		TypeBronze = BRONZE,
		SILVER,
		GOLD,
		PLATINUM,
		DIAMOND,
		MASTER,
		GRAND_MASTER,
		CHALLENGER,
	}
}

namespace TypeRANKTYPE
{
	/// <summary>
	/// Equipment ranks, B the lowest and G the highest.
	/// </summary>
	public enum RANK
	{
		B = 1,
		A,
		S,
		SS,
		SSS,
		G,
	}
}

namespace TypeREWARDTYPE
{
	/// <summary>
	/// What a reward is (stage, mail, achievement and attendance rewards, battle drops). Carried
	/// in a byte. HERO to PUZZLE is the range of unit rewards.
	/// </summary>
	public enum REWARD_TYPE
	{
		GOLD = 1,
		MONEY_COIN = GOLD,
		INC_GOLD = GOLD,
		COSTTYPE_TYPE0 = GOLD,

		GARNET = 2,
		CASH = GARNET,
		DIA = GARNET,
		GOLD_DIA = GARNET,
		INC_GEM = GARNET,
		COSTTYPE_TYPE1 = GARNET,

		GOLD_DIA_EVENT = 3,
		COSTTYPE_TYPE2 = GOLD_DIA_EVENT,

		CRYSTAL_COIN = 4,
		COSTTYPE_TYPE3 = CRYSTAL_COIN,

		FRIENDSHIP_POINT = 5,
		FRIENDSHIP = FRIENDSHIP_POINT,
		HONOR_POINT = FRIENDSHIP_POINT,
		INC_SOCIAL_ACT_POINT = FRIENDSHIP_POINT,
		COSTTYPE_TYPE4 = FRIENDSHIP_POINT,

		PVP_COIN = 6,
		ARENA = PVP_COIN,
		ARENA_SKEEN = PVP_COIN,
		PVP_POINT = PVP_COIN,
		INC_ARENA_POINT = PVP_COIN,
		COSTTYPE_TYPE5 = PVP_COIN,

		STAGEKEY = 7,
		ENERGY = STAGEKEY,
		INSTANT_DUNGEON_TICKET = STAGEKEY,
		INC_ACP = STAGEKEY,
		COSTTYPE_TYPE6 = STAGEKEY,

		GACHA = 8,

		EQUIPMENT = 9,
		EQUIP = EQUIPMENT,
		ITEM_EQUIPMENT = EQUIPMENT,
		kEquipment = EQUIPMENT,
		INC_RP_EQUIP = EQUIPMENT,

		MATERIAL = 10,
		ITEM_MATERIAL = MATERIAL,
		MATERIAL_ITEM = MATERIAL,
		kMaterial = MATERIAL,
		INC_RP_MATERIAL = MATERIAL,

		HERO = 11,
		UNIT = HERO,
		kHero = HERO,
		INC_RP_HERO = HERO,
		PUZZLE = 12,

		ITEM = 13,
		MAINEQUIP,
		SKILL,
		SOUL_POINT,
		CONTENT_POINT,
		BATTLE_COIN,
		TICKET_100CP,
		TICKET_NORMALGACHA,
		ITEM_BOOK,
		QUEST_ITEM,
		CONTEXT_MATERIAL,
		BARD_SONG_POINT,
		HAMMER,
		DIE,
		GOLD_KEY,
		SILVER_KEY,
		GUILD_EXP,
		BATTLE_POINT,
		SOULSTONE,
		FAVORITY,
		RUBY,
		DIA_1,
		INC_GUILD_POINT,
		INC_RP_RAID_STONE,
		INC_RP_KEY,
		Max,
	}
}

namespace TypeSCENE
{
	/// <summary>
	/// Which lobby scene a banner belongs to (Image_Manager column 0).
	/// </summary>
	public enum SCENE
	{
		ADVENTURE = 1,
		NIGHTMARE,
	}
}

namespace TypeSKILL
{
	/// <summary>
	/// Columns of the per-element skill tables (Skill_Dark, Skill_Fire, Skill_Water, Skill_Wind):
	/// the column is the value minus 1. CC_BASE_ID, BUFF_ID and ATTACK_BASE_ID each start three
	/// consecutive columns.
	/// </summary>
	public enum SKILL
	{
		NAME = 1,
		DESC,
		SKILL_TEXT,
		LEVEL,
		MAX_LEVEL,
		NEXT_SKILL_INDEX,
		PREVIOUS_SKILL_INDEX,
		SKILL,
		SKILLTYPE,
		SKILL_TYPE,
		TYPE,
		CONDITION_RAGE,
		COOL_TIME,
		COOLTURN,
		INITIALCOOLTURN,
		MAXCOOLTURN,
		CASTINGTURN,
		TURN,
		MAXSKILLUSECOUNT,
		ONE_BATTLE_USE_COUNT,
		RANGE_TYPE,
		RANGE_DIST,
		TARGET_GROUP,
		TARGET_TYPE,
		CC_BASE_ID,
		BUFF_ID = CC_BASE_ID + 3,
		ATTACK_BASE_ID = BUFF_ID + 3,
		HITANIMIDNTIFY = ATTACK_BASE_ID + 3,
		PROJECTILETIME,
		ANIMATION_NAME,
		BUNDLE_NAME,
		ICON_NAME,
		ATLAS_NAME,
		SPRITE_NAME,
		SKILLBUNDLENAME,
		SKILLPREFABNAME,
	}
}

namespace TypeSKILLGROUPTYPE
{
	/// <summary>
	/// Who a skill targets.
	/// </summary>
	public enum SKILL_GROUP_TYPE
	{
		ENEMY_TEAM_ONLY = 1,
		ENEMY = ENEMY_TEAM_ONLY,
		ENEMY_TEAM = ENEMY_TEAM_ONLY,
		SKILL_GROUP_TYPE_ALL_RANGE_ENEMY = ENEMY_TEAM_ONLY,

		SELF_TEAM_ONLY = 2,
		ALLY = SELF_TEAM_ONLY,
		ALLIANCE = SELF_TEAM_ONLY,

		ALL = 3,
		SKILL_GROUP_TYPE_ALL_RANGE_ALL = ALL,
		MYSELF_ALLY_ENEMY = ALL,

		SKILL_GROUP_TYPE_LOCAL_RANGE = 4,
		SUPPORT = 5,
		DEFENCE = 6,
		ACTIVITY = 7,
	}
}

namespace TypeSKILLINFO
{
	public enum SKILL_INFO
	{
	}
}

namespace TypeSKILLPICKTYPE
{
	public enum SKILL_PICK_TYPE
	{
		NONE = 0,
		POINT,
		SINGLE,
		SKILL_PICK_TYPE_SELF,
		SKILL_PICK_TYPE_TILE,
	}
}

namespace TypeSKILLSKILL
{
	public enum SKILL_SKILL
	{
		NONE = 0,
		NORMAL = 1,
		ACTIVE = 2,
		Active = ACTIVE,
		PASSIVE = 3,
		Passive = PASSIVE,
	}
}

namespace TypeSKILLUNITCONDITION
{
	/// <summary>
	/// The crowd control a skill puts on its target (Skill_CC.TARGET).
	/// </summary>
	public enum SKILL_UNIT_CONDITION
	{
		SKILL_UNIT_CONDITION_ALL = 0,
		SKILL_UNIT_CONDITION_STUN = 1,
		SKILL_UNIT_CONDITION_FREEZE = 2,
	}
}

namespace TypeSKILLUSEAREA
{
	public enum SKILL_USE_AREA
	{
		TILE = 1,
		CROSS = 2,
		SKILL_USE_AREA_CROSS = CROSS,
		SQUARE = 3,
		SKILL_USE_AREA_SQUARE = SQUARE,
		ALL = 4,
		AROUND = 5,
		LOCKON = 6,
		SCAN_CROSS = 7,
	}
}

namespace TypeSTAGESTAGEINFOMODE
{
	/// <summary>
	/// Stage kinds (Stage_Info.StageType and its other mode columns). A stage without a row reads
	/// 0, which is no kind. Chapters count the adventure stages (_1); _5 marks the stages that
	/// unlock a hero.
	/// </summary>
	public enum STAGE_STAGE_INFO_MODE
	{
		STAGE_STAGE_INFO_MODE_ADVENTURE = 1,
		_1 = STAGE_STAGE_INFO_MODE_ADVENTURE,
		GENERAL = STAGE_STAGE_INFO_MODE_ADVENTURE,
		STORY = STAGE_STAGE_INFO_MODE_ADVENTURE,

		DAILY_DUNGEON = 2,

		STAGE_STAGE_INFO_MODE_CHAOSLIBRARY = 3,
		CHAOS_LIBRARY = STAGE_STAGE_INFO_MODE_CHAOSLIBRARY,

		_5 = 5,
	}
}

namespace TypeSTAGESTAGEMODE
{
}

namespace TypeSTATEVALUESTAR
{
	/// <summary>
	/// Star rank bounds: STAR_RANK_6 is the highest star rank.
	/// </summary>
	public static class STATE_VALUE_STAR
	{
		public const int STAR_RANK_6 = 6;
	}
}

namespace TypeSTATUS
{
	/// <summary>
	/// Equipment stat kinds, as the remodelling result packet names them.
	/// </summary>
	public enum STATUS
	{
		HEALTH_POINT = 1,
		PHYSICAL_ATTACK,
		MAGICAL_ATTACK,
		DEFENCE,
		DEFENCE_RATE,
		ACTION_SPEED,
		CRITICAL_RATE,
		CRITICAL_DMG_UP,
		DODGE,
		EFFECT_HIT_RATE,
		EFFECT_RESIST_RATE,
		DEFENCE_PENETRATION,
		DEFENCE_PENETRATE = DEFENCE_PENETRATION,
		DEFENCE_DMG_DOWN,
		PHYSICAL_IMMUNITY,
		MAGICAL_IMMUNITY,
	}
}

namespace TypeSTOREMOVE
{
	/// <summary>
	/// Where a banner leads (Image_Manager column 1).
	/// </summary>
	public enum STORE_MOVE
	{
		STORE_COSTUME = 1,
		STORE_COMBAT_SUPPLY,
		STORE_COMBAT_MATERIAL,
		STORE_EVENT_ADVENTURE_GOODS,
		STORE_GARNET,
		STORE_EVENT_NIGHTMARE_GOODS,
		STORE_NIGHTMARE_FRIENDSHIP_POINT,
		STORE_GACHA_GARNET,
		STORE_GACHA_FRIENDSHIP,
		STORE_GACHA_CBT,
		STORE_ARENA_RANKING_BATTLE,
	}
}

namespace TypeSTOREPERIOD
{
	public enum STORE_PERIOD
	{
	}
}

namespace TypeSTOREPURCHASERESTRICTED
{
	public enum STORE_PURCHASE_RESTRICTED
	{
		ePURCHASE_RESTRICTED_UNLIMITED = 0,
	}
}

namespace TypeSTORETAB
{
	/// <summary>
	/// Store tabs (Store column 0). The subscription names carry the value of the tab whose tag
	/// they show.
	/// </summary>
	public enum STORE_TAB
	{
		NONE = 0,
		ETC = 1,

		SUBSCRIPTION_CURRENCY_10 = 10,
		TIME_POWDER = SUBSCRIPTION_CURRENCY_10,
		MANDOLIN = SUBSCRIPTION_CURRENCY_10,

		SUBSCRIPTION_GARNET_30 = 30,
		DIAMOND = SUBSCRIPTION_GARNET_30,

		SUBSCRIPTION_ARMOR_70 = 70,

		SUBSCRIPTION_GOLD_80 = 80,
		GOLD = SUBSCRIPTION_GOLD_80,

		SUBSCRIPTION_ARENA_90 = 90,
		ARENA = SUBSCRIPTION_ARENA_90,

		SUBSCRIPTION_BOX = 100,
		SPECIAL = SUBSCRIPTION_BOX,

		eTAB_GACHA = 110,
		BUY_SLOT,
		AddInventory,
		STORETAB_GARNET,
		STORETAB_CONSUMPTION,
		STORETAB_MATERIAL,
		STORETAB_COSTUME,
		STORETAB_EVENT_ADVENTURE_GOODS,
		STORETAB_EVENT_NIGHTMARE_GOODS,
		STORETAB_NIGHTMARE_FRIENDSHIP_POINT,
	}
}

namespace TypeSTORETIME
{
	/// <summary>
	/// The period unit of a limited store item.
	/// </summary>
	public enum STORE_TIME
	{
		HOUR = 1,
		DAY,
		WEEK,
		MONTH,
	}
}

namespace TypeUNITDEADTYPE
{
	public enum UNIT_DEAD_TYPE
	{
		SMOKE = 0,
		DEATHMATCH,
		DARK_EVEL,
		DEMON,
		FIRE,
		WATER,
	}
}

namespace TypeUNITSTATUS
{
	/// <summary>
	/// Indexes of a unit's 20 stat slots (0 to 19; MAX is the slot count). The battle core and the
	/// pages name the same slots differently. The slots are those UnitHealth writes a server's
	/// parameter update to (1 max HP, 2 attack, 3 magic, 4 defence, 5 jump, 6 attack range, 7 move,
	/// 8 action speed, 9 critical, ...), as ClientGameDefine reads 6 and 7; 0 is not used. The table
	/// rates that have no slot there share 19 (resistances) and 0 (attributes): nothing reads them.
	/// </summary>
	public enum UNIT_STATUS
	{
		HP = 1,
		MAX_HP = HP,
		HP_MAX = HP,
		STATUS_HP = HP,

		ATTACK = 2,
		PHY_ATK = ATTACK,
		MELEE_POWER = ATTACK,
		POWER = ATTACK,

		DEFENSE = 4,
		DEFENCE = DEFENSE,
		ARMOR = DEFENSE,

		SPECIAL_ATTACK = 3,
		MAGIC_POWER = SPECIAL_ATTACK,

		SPEED = 8,
		STATUS_ATB = SPEED,

		MOVE = 7,
		STATUS_SPEED = MOVE,
		UNIT_STATUS_MOVEMENT_RANGE = MOVE,

		STRIKING_RANGE = 6,
		RANGE = STRIKING_RANGE,
		UNIT_STATUS_ALLOW_ATTACK_DISTANCE = STRIKING_RANGE,

		STUN_RESISTANCE_RATE = 19,

		CRITICAL = 9,
		CRITIACL_RATE = CRITICAL,

		PARALYSIS_RESISTANCE_RATE = 19,

		SLOW_RESISTANCE_RATE = 19,
		ARM_RESET_RATE = 16,
		ARM_RESET_VALUE = 17,

		CONFUSE_RESISTANCE_RATE = 19,
		MAGIC_RESIST = 12,
		REDUCE_MAG_DAMAGE = MAGIC_RESIST,

		DODGE = 13,

		BLOCK = 14,
		BLOCK_RED = 15,
		MELEE_RESIST = 11,
		REDUCE_DAMAGE = MELEE_RESIST,

		FIRE = 0,
		WIND = 0,
		WATER = 0,
		DARK = 0,
		LIGHT = 0,

		CRITIACL_DMG = 10,

		MAX = 20,
	}
}

namespace TypeUSERNOTICE
{
	/// <summary>
	/// Kinds of the chat notices the server broadcasts.
	/// </summary>
	public enum USER_NOTICE
	{
		DAILY_SCENARIO = 1,
		WORLD_BOSS,
		ITEM_SECRET_SHOP,
		ITEM_RAID,
		ITEM_DAILY,
		ITEM_LABORATORY,
		ITEM_HERO_LEVELUP,
	}
}
