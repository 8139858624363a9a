// Column indexes of the Battle tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Battle/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Battle/PVP_Info.
/// </summary>
public static class FieldPVPInfo
{
	public enum FIELD
	{
		SCENE_NAME,
		Value,
	}
}

/// <summary>
/// Columns of Battle/PVP_TIER_INFO.
/// </summary>
public static class FieldPVPTIERINFO
{
	public enum FIELD
	{
		FirstReward1,
		FirstReward3,
		NAME,
		NormalReward1,
		NormalReward3,
		OPPONENT_ICON_SPRITE,
		PVPTIERINFO_LEVEL,
		PVPTIERINFO_SCORE_END,
		PVPTIERINFO_SCORE_START,
		PVPTIERINFO_TIER,
		RESULT_ICON_SPRITE,
		REWARD_COIN_COUNT_1,
		REWARD_COIN_COUNT_2,
		ScoreThreshold,
		TIER_ICON_AB,
		TIER_ICON_SPRITE,
		TierLevel,
		TierType,
	}
}

/// <summary>
/// Columns of Battle/Battle_Rule. Row 1 is also read by column number (7, then 0 to 6) into the battle core.
/// </summary>
public static class FieldBattleRule
{
	public enum FIELD
	{
		ANGER,
		UP_ANGRY,
		MAX_ANGRY,
		DAMAGE_BALANCE,
		INCREMENT,
		DECREMENT,
		BOSS_MAKE_ANGER,
		TIME,
	}
}
