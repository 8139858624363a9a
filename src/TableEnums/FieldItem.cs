// Column indexes of the Item tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Item/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Item/Equipment.
/// </summary>
public static class FieldEquipment
{
	public enum FIELD
	{
		ACCESSARY_COMBINE_ID,
		ATLAS_TYPE,
		ATTACK_TYPE,
		ATTACKTYPE,
		BasicRank,
		combineIndex,
		DescKey,
		DESCRIPTION,
		Description,
		ENCHANT_COST,
		ENCHANT_EXP,
		ENCHANT_INDEX,
		EnhancementRoute,
		Eqp_Name,
		eqTypeRank,
		equip_return_crystal,
		EQUIP_TYPE,
		EquipAttribute,
		Equipment_Name,
		EquipmentType,
		EquipStatusTable,
		EQUIPTYPE,
		EquipType,
		EXPLANATION_KEY,
		FORMULA_UID,
		GRADE,
		grade,
		HERO_GROUP_ID,
		ICON_BUNDLE,
		ICON_SPRITE,
		ICONATLASTYPE,
		iconAtlasType,
		ITEM_DESC,
		ITEM_NAME,
		ITEM_RANK,
		item_rank,
		ItemInfo,
		ItemName,
		ItemRank,
		MENT,
		NAME,
		Name,
		name,
		NAME_KEY,
		NameKey,
		ordinal,
		RANK,
		RARING_INDEX,
		Route1,
		Route2,
		SellPrice,
		STATUS_INDEX,
		StatusID,
		TYPE,
		Type,
		type,
		Volume,
	}
}

/// <summary>
/// Columns of Item/Equipment_Enchant.
/// </summary>
public static class FieldEquipmentEnchant
{
	public enum FIELD
	{
		NEEDEXP_WEAPON_B,
		NEEDEXP_WEAPON_A,
		NEEDEXP_WEAPON_S,
		NEEDEXP_WEAPON_SS,
		NEEDEXP_WEAPON_SSS,
		NEEDEXP_WEAPON_G,
		NEED_EXP_ARMOR_B,
		NEED_EXP_ARMOR_A,
		NEED_EXP_ARMOR_S,
		NEED_EXP_ARMOR_SS,
		NEED_EXP_ARMOR_SSS,
		NEED_EXP_ARMOR_G,
		WEAPON_EXP_1,
		WEAPON_EXP_2,
		WEAPON_EXP_3,
		WEAPON_EXP_4,
		WEAPON_EXP_5,
		WEAPON_EXP_6,
		ADD_STAT_EXP_1,
		ADD_STAT_EXP_2,
		ADD_STAT_EXP_3,
		ADD_STAT_EXP_4,
		ADD_STAT_EXP_5,
		ADD_STAT_EXP_6,
	}
}

/// <summary>
/// Columns of Item/Equipment_Status. Columns 0 to 21 are the stats, scanned by number; the member names are the stat text keys.
/// </summary>
public static class FieldEquipmentStatus
{
	public enum FIELD
	{
		HP_RECOVERY,
		HEALTH_POINT,
		HEALTH_POINT_RATE,
		PHYSICAL_ATTACK,
		PHYSICAL_ATTACK_RATE,
		DEFENCE,
		DEFENCE_RATE,
		MAGICAL_ATTACK,
		MAGICAL_ATTACK_RATE,
		ACTION_SPEED,
		DODGE,
		EFFECT_HIT_RATE,
		EFFECT_RESIST_RATE,
		DEFENCE_PENETRATION,
		DEFENCE_DMG_DOWN,
		PHYSICAL_IMMUNITY,
		MAGICAL_IMMUNITY,
		BLOCK_RATE,
		COUNTER_RATE,
		HIT_RATE,
		CRITICAL_RATE,
		CRITICAL_DMG_UP,
		Equipment_Index,
	}
}

/// <summary>
/// Columns of Item/Equipment_Enchant_Status. Same stat names as FieldEquipmentStatus from its column 2 on: enchant column = status column - 2.
/// </summary>
public static class FieldEquipmentEnchantStatus
{
	public enum FIELD
	{
		HEALTH_POINT_RATE,
		PHYSICAL_ATTACK,
		PHYSICAL_ATTACK_RATE,
		DEFENCE,
		DEFENCE_RATE,
		MAGICAL_ATTACK,
		MAGICAL_ATTACK_RATE,
		ACTION_SPEED,
		DODGE,
		EFFECT_HIT_RATE,
		EFFECT_RESIST_RATE,
		DEFENCE_PENETRATION,
		DEFENCE_DMG_DOWN,
		PHYSICAL_IMMUNITY,
		MAGICAL_IMMUNITY,
		BLOCK_RATE,
		COUNTER_RATE,
		HIT_RATE,
		CRITICAL_RATE,
		CRITICAL_DMG_UP,
	}
}

/// <summary>
/// Columns of Item/Equipment_Random_Status.
/// </summary>
public static class FieldEquipmentRandomStatus
{
	public enum FIELD
	{
		NAME,
	}
}

/// <summary>
/// Columns of Item/Accessary_Combine.
/// </summary>
public static class FieldAccessaryCombine
{
	public enum FIELD
	{
		ITEM_UID,
		RESULT_NUMBER,
		PRICE,
		ITEM_TYPE_0,
		ITEM_UID_0,
		ITEM_COUNT_0,
		ITEM_TYPE_1,
		ITEM_UID_1,
		ITEM_COUNT_1,
		ITEM_TYPE_2,
		ITEM_UID_2,
		ITEM_COUNT_2,
		ITEM_TYPE_3,
		ITEM_UID_3,
		ITEM_COUNT_3,
		ITEM_TYPE_4,
		ITEM_UID_4,
		ITEM_COUNT_4,
	}
}

/// <summary>
/// Columns of Item/Gacha.
/// </summary>
public static class FieldGacha
{
	public enum FIELD
	{
		NAME,
		NameText,
	}
}

/// <summary>
/// Columns of Item/Material.
/// </summary>
public static class FieldMaterial
{
	public enum FIELD
	{
		ATLAS_ID,
		ATLAS_TYPE,
		ATLASTYPE,
		desc,
		DescKey,
		Description,
		EnhancementRoute,
		ICON_ATLAS,
		ICON_BUNDLE,
		ICON_SPRITE,
		ICONATLASTYPE,
		iconAtlasType,
		ICONINDEX,
		Info,
		materialType_,
		NAME,
		Name,
		name,
		NameText,
		Route1,
		Route2,
		sale,
		SHORTNAME,
		TYPE,
	}
}

/// <summary>
/// Columns of Item/Weapon_Ult_Enchant_Info.
/// </summary>
public static class FieldWeaponUltEnchantInfo
{
	public enum FIELD
	{
		NEED_GOLD,
	}
}

/// <summary>
/// Columns of Item/Weapon_Upgrade. Column 0, the grade, is read by number.
/// </summary>
public static class FieldWeaponUpgrade
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Item/Inven_Slot_Expansion.
/// </summary>
public static class FieldInvenSlotExpansion
{
	public enum FIELD
	{
		SLOT,
		SLOT_COUNT,
		COUNT,
		UNIT_COST,
		UNIT_VALUE,
		RELIC_COST,
		RELIC_VALUE,
		MATERIAL_COST,
		MATERIAL_VALUE,
	}
}

/// <summary>
/// Columns of Item/Convert_Random_Option. Columns 0 and 1, the item rank and the locked slot count, are read by number.
/// </summary>
public static class FieldConvertRandomOption
{
	public enum FIELD
	{
		Convert_Item_ID = 2,
		item_num,
		Gold,
	}
}
