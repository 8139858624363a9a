// Column indexes of the Hero tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Hero/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Hero/Hero. ACTIVE_SKILL1 starts four consecutive skill columns.
/// </summary>
public static class FieldHero
{
	public enum FIELD
	{
		ACTIVE_SKILL1,
		ANIMATIONBUNDLENAME = 4,
		appear_animation_ID,
		ASSET_BUNDLENAME,
		ASSET_NAME,
		ATLAS,
		ATLAS_TYPE,
		ATLASTYPE,
		ATTACK_TYPE,
		ATTRIBUTE,
		Attribute,
		ATTRIBUTE_TYPE,
		AttributeType,
		BASE_SKILL,
		BasicAttribute,
		BasicRank,
		BATTLE_DEAD,
		BLOOD,
		BUNDLE_NAME,
		bundle_name,
		BUNDLENAME,
		char_name,
		CLASS,
		class_,
		codename,
		DISABLE_FUNCTARGET,
		DISPLAY_MODEL,
		display_model,
		DISPLAY_UNIT,
		DisplayABName,
		DisplayModel,
		equipMaterialType_,
		EVOLUTION_ID,
		EXTRAMOTION_SKILL,
		family,
		GACHA_GRADE,
		GRADE,
		Grade,
		GROUP,
		Group,
		GROUP_ID,
		GroupID,
		heart_point,
		HERO_ACTIVE02,
		HERO_ATTRIBUTE,
		HERO_AttributeType,
		HERO_CLASS,
		HERO_Gene,
		HERO_Group,
		HERO_GROUP_ID,
		HERO_ICON_ATLAS_TYPE,
		HERO_MaxStarRank,
		HERO_NAME_KEY,
		HERO_NameID,
		HERO_PASSIVE01,
		HERO_PASSIVE02,
		HERO_PASSIVE03,
		HERO_Sell_Crystal,
		HERO_Sell_Gold,
		HeroName,
		ICON_ATLAS,
		ICON_ID,
		ICONATLASTYPE,
		IMAGE_SPRITE,
		ingredient_experience,
		INTRODUCE,
		main_weapon,
		MAINJOB,
		MIN_LEVEL,
		MODEL_PREFAB,
		ModelBundleName,
		MODELNAME,
		ModelPrefabName,
		NAME,
		Name,
		NAME_ID,
		name_id,
		OPENED_UNIT_ASSET_BUNDLE_NAME,
		PREFAB_NAME,
		Rank,
		RARITY,
		RESOURCE_BUNDLENAME,
		RESOURCE_PREFABNAME,
		RESOURCENAME,
		STARLEVEL,
		STARRANK,
		TextKey,
		TITLE,
		TITLE_STRING,
		TYPE,
		UHERO_CLASS_GRADE,
		UI_FACE_BUNDLE,
		UI_FACE_RESOURCE,
		UNIT_GROUP_ID,
		UNIT_ICONTINDEX,
		UNIT_ID,
		UNIT_INIT_PROMOTION_ID,
		UnitPrefabPath,
		UnitType,
		USE_ATLAS_ID,
	}
}

/// <summary>
/// Columns of Hero/Hero_Exp. Columns 0 to 11 are read by number: max and total exp for star ranks 1 to 6; the row UID is the hero level.
/// </summary>
public static class FieldHeroExp
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Hero/Hero_Stat.
/// </summary>
public static class FieldHeroStat
{
	public enum FIELD
	{
		HIT_POINT,
		HIT_POINT_LV,
		ATTACK,
		ATTACK_LV,
		DEFENCE,
		DEFENCE_LV,
		SPECIAL_ATTACK,
		SPECIAL_ATTACK_LV,
		AGILITY,
		MOVE,
		STRIKING_RANGE,
		CRITICAL_RATE,
		AVOIDANCE_RATE,
		BLOCK_RATE,
	}
}

/// <summary>
/// Columns of Hero/Hero_Evolve.
/// </summary>
public static class FieldHeroEvolve
{
	public enum FIELD
	{
		HERO_PROMOTE_NEED_GOLD,
		HERO_PROMOTE_NEED_ITEM1_UID,
		HERO_PROMOTE_NEED_ITEM1_COUNT,
		HERO_PROMOTE_NEED_ITEM2_UID,
		HERO_PROMOTE_NEED_ITEM2_COUNT,
		HERO_PROMOTE_NEED_ITEM3_UID,
		HERO_PROMOTE_NEED_ITEM3_COUNT,
	}
}

/// <summary>
/// Columns of Hero/Skin_Info.
/// </summary>
public static class FieldSkinInfo
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Hero/Hero_Power_Grade.
/// </summary>
public static class FieldHeroPowerGrade
{
	public enum FIELD
	{
		power_grade,
		POWER_FACTOR,
	}
}

/// <summary>
/// Columns of Hero/HERO_DIALOGUE.
/// </summary>
public static class FieldHERODIALOGUE
{
	public enum FIELD
	{
		LD,
		EVENT,
		SOUNDSOURCE,
		ACTIVE1,
		ACTIVE2,
		ACTIVE3,
		SPECIAL1,
		SPECIAL2,
		SPECIAL3,
		SPECIAL4,
	}
}

/// <summary>
/// Columns of Hero/Hero_Contents_Cost.
/// </summary>
public static class FieldHeroContentsCost
{
	public enum FIELD
	{
		ContentsID,
		Type,
		Filter,
		Value,
		cnt,
		Cost,
		COST,
	}
}

/// <summary>
/// Columns of Hero/HERO_MAXLEVEL.
/// </summary>
public static class FieldHeroMaxlevel
{
	public enum FIELD
	{
		Level,
		KAKUSEI,
		MAX_LEVEL,
		MAXLEVEL,
	}
}
