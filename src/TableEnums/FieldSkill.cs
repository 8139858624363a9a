// Column indexes of the Skill tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Skill/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Skill/Skill.
/// </summary>
public static class FieldSkill
{
	public enum FIELD
	{
		ID,
		MAX_LEVEL,
		ICON_NAME,
		BUNDLE_NAME,
		Skill_IconID,
		Skill_IconName,
		FIRE_ATTRIBUTE_EFFECT,
		WATER_ATTRIBUTE_EFFECT,
		LIGHT_ATTRIBUTE_EFFECT,
		DARK_ATTRIBUTE_EFFECT,
		EARTH_ATTRIBUTE_EFFECT,
	}
}

/// <summary>
/// Columns of Skill/Fx_Result.
/// </summary>
public static class FieldFxResult
{
	public enum FIELD
	{
		RESULT_DAMAGE_ADD_VALUE_TYPE,
		ICON_JR_BUNDLENAME,
	}
}

/// <summary>
/// Columns of Skill/Skill_Dark. Read through TypeSKILL.SKILL (column = value - 1).
/// </summary>
public static class FieldSkillDark
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Skill/Skill_Light. Read through TypeSKILL.SKILL (column = value - 1).
/// </summary>
public static class FieldSkillLight
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Skill/Skill_Fire. Read through TypeSKILL.SKILL (column = value - 1).
/// </summary>
public static class FieldSkillFire
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Skill/Skill_Water. Read through TypeSKILL.SKILL (column = value - 1).
/// </summary>
public static class FieldSkillWater
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Skill/Skill_Wind. Read through TypeSKILL.SKILL (column = value - 1).
/// </summary>
public static class FieldSkillWind
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Skill/Attack.
/// </summary>
public static class FieldAttack
{
	public enum FIELD
	{
		ATTACK_CONSULT_VALUE,
		ATTACK_DAMAGE_TYPE,
		ATTACK_TARGET,
		ATTACK_TARGET_STANDARD,
		ATTACK_VALUE,
		ATTACK_VALUE_RATE,
		EVENT_TIMING,
		PROBABILITY,
		PROBABILITY_TARGET,
	}
}

/// <summary>
/// Columns of Skill/Buff.
/// </summary>
public static class FieldBuff
{
	public enum FIELD
	{
		BUFF_DEBUFF_TYPE,
		BUFF_TYPE,
		BUFF_VALUE,
		EVENT_TIMING,
		ICON_BUNDLENAME,
		IS_BUFF_DEBUFF,
		NAME,
		NOT_DISPLAY_ICON,
		PROBABILITY,
		SKILL_BUFF_BPOSTPROCESS,
		SKILL_BUFF_CONTINUEFX,
		SKILL_BUFF_TRunBeginSound1,
		TARGET,
		TARGET_BEHAVIOUR_RATE,
		TARGET_STANDARD,
	}
}

/// <summary>
/// Columns of Skill/CC.
/// </summary>
public static class FieldCC
{
	public enum FIELD
	{
		CC_EFFECT_TYPE,
		EXCUTE_TIMING,
		ICON_BUNDLENAME,
		NAME,
		NOT_DISPLAY_ICON,
		PROBABILITY,
		SKILL_CC_BODY,
		SKILL_CC_BPOSTPROCESS,
		SKILL_CC_CONTINUEFX,
		SKILL_CC_TRunBeginSound1,
		TARGET,
		TARGET_BEHAVIOUR_RATE,
		TARGET_STANDARD,
	}
}

/// <summary>
/// Columns of Skill/Skill_Monster. CC_BASE_ID, BUFF_ID and ATTACK_BASE_ID each start three consecutive columns.
/// </summary>
public static class FieldSkillMonster
{
	public enum FIELD
	{
		ABNAME,
		ANIMATION_NAME,
		ATLAS_NAME,
		ATTACK_BASE_ID,
		BUFF_ID = 6,
		CASTINGTURN = 9,
		CC_BASE_ID,
		CONDITION_RAGE = 13,
		COOL_TIME,
		DESC_TEXT_KEY,
		HITANIMIDNTIFY,
		ICON,
		INITIALCOOLTURN,
		MAXCOOLTURN,
		MAXSKILLUSECOUNT,
		NAME,
		NAME_TEXT_KEY,
		ONE_BATTLE_USE_COUNT,
		PROJECTILETIME,
		RANGE_DIST,
		RANGE_TYPE,
		SKILL_LEVEL,
		SKILL_TEXT,
		SKILL_TYPE,
		SKILLBUNDLENAME,
		SKILLPREFABNAME,
		SKILLTYPE,
		SPRITE_NAME,
		TARGET_GROUP,
		TARGET_TYPE,
		TURN,
		TYPE,
	}
}

/// <summary>
/// Columns of Skill/Attack_Monster.
/// </summary>
public static class FieldAttackMonster
{
	public enum FIELD
	{
		ATTACK_TARGET_STANDARD,
		EVENT_TIMING,
		PROBABILITY,
		PROBABILITY_TARGET,
	}
}

/// <summary>
/// Columns of Skill/Buff_Monster.
/// </summary>
public static class FieldBuffMonster
{
	public enum FIELD
	{
		BUFF_DEBUFF_TYPE,
		BUFF_TYPE,
		BUFF_VALUE,
		EVENT_TIMING,
		ICON_BUNDLENAME,
		IS_BUFF_DEBUFF,
		NAME,
		NOT_DISPLAY_ICON,
		PROBABILITY,
		SKILL_BUFF_BPOSTPROCESS,
		SKILL_BUFF_CONTINUEFX,
		SKILL_BUFF_TRunBeginSound1,
		TARGET,
		TARGET_BEHAVIOUR_RATE,
		TARGET_STANDARD,
	}
}

/// <summary>
/// Columns of Skill/CC_Monster.
/// </summary>
public static class FieldCCMonster
{
	public enum FIELD
	{
		CC_EFFECT_TYPE,
		EXCUTE_TIMING,
		ICON_BUNDLENAME,
		NAME,
		NOT_DISPLAY_ICON,
		PROBABILITY,
		SKILL_CC_BODY,
		SKILL_CC_BPOSTPROCESS,
		SKILL_CC_CONTINUEFX,
		SKILL_CC_TRunBeginSound1,
		TARGET,
		TARGET_BEHAVIOUR_RATE,
		TARGET_STANDARD,
	}
}
