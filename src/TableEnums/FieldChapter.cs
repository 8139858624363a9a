// Column indexes of the Chapter tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Chapter/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Chapter/Chapter.
/// </summary>
public static class FieldChapter
{
	public enum FIELD
	{
		Name_Text_ID,
		Bg_ID,
		OpenLevel,
		StageCount,
		StageGroupCount,
	}
}
