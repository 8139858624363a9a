// Column indexes of the Achievement tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Achievement/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Achievement/Achievement.
/// </summary>
public static class FieldAchievement
{
	public enum FIELD
	{
		ACHIEVEMENT_CLEAR_VALUE,
		ACHIEVEMENT_DESCRIPTION,
		ACHIEVEMENT_DIVISION,
		ACHIEVEMENT_GO_TO,
		ACHIEVEMENT_GROUP,
		ACHIEVEMENT_MAX,
		ACHIEVEMENT_NAME,
		ACHIEVEMENT_TYPE,
		DISPLAY_NUMBER,
		DISPLAY_VALUE,
		ICON_ID,
		ICON_TYPE,
		MOVE_TYPE,
		REWARD_TABLE,
		REWARD_TYPE,
		REWARD_VALUE,
		SUBSTANCE_LOCAL_KEY,
		TITLE_LOCAL_KEY,
	}
}
