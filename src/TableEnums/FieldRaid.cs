// Column indexes of the Raid tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Raid/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Raid/Raid_Info.
/// </summary>
public static class FieldRaidInfo
{
	public enum FIELD
	{
		MAX_TURN_TIME,
		MONSTER_NAME,
		NAME,
		OBJECTIVE,
		RAID_NAME,
		RaidBossName,
		RaidMission,
		RaidName,
		RewardCharPoint,
		RewardGold,
		RewardItemIcon,
		RewardItemName,
		STAGE_FK,
		StageID,
		STARTING_TURN,
		StoryText,
	}
}
