// Column indexes of the Monster tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Monster/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Monster/Monster. COMMAND_SKILL_ID, PATTERN01 and BossPattern1 each start consecutive columns.
/// </summary>
public static class FieldMonster
{
	public enum FIELD
	{
		COMMAND_SKILL_ID,
		PATTERN01 = 4,
		PATTERN05 = 8,
		BossPattern1,
		BossPattern5 = 13,
		ACTIVE01,
		ACTIVE02,
		ANIMATIONBUNDLENAME,
		ASSET_BUNDLENAME,
		ASSET_NAME,
		ATLAS,
		ATLAS_TYPE,
		ATTACK_RANGE,
		ATTRIBUTE,
		ATTRIBUTE_TYPE,
		BATTLE_DEAD,
		BUNDLENAME,
		CLASS,
		COMMON_TYPE,
		COUNTER_INTERCEPT_DISTANCE,
		COUNTER_SKILL_ID,
		DescKey,
		ICON_BUNDLE,
		ICON_RESOURCE,
		MAP_GRIP_SIZE,
		Model1BundleName,
		Model1Name,
		MONSTER_CLASS,
		MONSTER_TYPE,
		MonsterType,
		NAME,
		Name,
		NAME_ID,
		NAME_KEY,
		ON_ATTACK_SKILL_ID,
		PASSIVE01,
		PASSIVE02,
		Pattern1_Link,
		Pattern2_Link,
		Pattern3_Link,
		Pattern4_Link,
		Pattern5_Link,
		PREFAB_AB_NAME,
		PREFAB_NAME,
		RARE,
		RESOURCE_BUNDLENAME,
		RESOURCE_PREFABNAME,
		RESOURCENAME,
		RETREAT_DISTANCE,
		TYPE,
	}
}

/// <summary>
/// Columns of Monster/Monster_Spawn.
/// </summary>
public static class FieldMonsterSpawn
{
	public enum FIELD
	{
		SPAWN_ID,
		MONSTER_ID,
		MONSTER_LV,
	}
}

/// <summary>
/// Columns of Monster/Monster_Stat.
/// </summary>
public static class FieldMonsterStat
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
		ATTACK_DARK_ATTRIBUTE_RATE,
		ATTACK_FIRE_ATTRIBUTE_RATE,
		ATTACK_LIGHT_ATTRIBUTE_RATE,
		ATTACK_WATER_ATTRIBUTE_RATE,
		ATTACK_WIND_ATTRIBUTE_RATE,
		AttackRange,
		AVOIDANCE_RATE,
		BLOCK_RATE,
		CONFUSE_RESISTANCE_RATE,
		CRITICAL_RATE,
		Move,
		PARALYSIS_RESISTANCE_RATE,
		SLOW_RESISTANCE_RATE,
		StatusAC,
		StatusAP,
		StatusDodge,
		StatusHP,
		STUN_RESISTANCE_RATE,
	}
}

/// <summary>
/// Columns of Monster/Boss_Pattern.
/// </summary>
public static class FieldBossPattern
{
	public enum FIELD
	{
		boss_pattern_type,
		prm1,
		PATTERN_SKILL_ID01,
		PATTERN_SKILL_ID02,
		Pattern_Normal1_SkillNo,
		Pattern_Skill1_Link,
	}
}
