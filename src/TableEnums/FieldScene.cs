// Column indexes of the Scene tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Scene/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Scene/Scene_info.
/// </summary>
public static class FieldSceneInfo
{
	public enum FIELD
	{
		SCENE_NAME,
		SPAWN_POINT,
		SPAWN_POINT_NAME,
	}
}
