// Column indexes of the DailyDungeon tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/DailyDungeon/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of DailyDungeon/Daily_Dungeon_Info. DAY and AREA_LEVEL are read as columns 1 and 2.
/// </summary>
public static class FieldDailyDungeonInfo
{
	public enum FIELD
	{
		STAGE_UID,
		DAY,
		AREA_LEVEL,
		REWARD_ITEM_ID,
		enter_Stage_ID,
		level,
		icon_Type,
		text_Id,
	}
}
