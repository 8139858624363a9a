// Column indexes of the Stage tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Stage/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Stage/Stage_Info.
/// </summary>
public static class FieldStageInfo
{
	public enum FIELD
	{
		ACC_EXP,
		BATTLE_GOAL,
		BATTLE_SCENE,
		BountyquestStageopenKey,
		CHAPTER,
		Chapter,
		CONTINUE_PROB,
		Difficult,
		DIFFICULTY,
		Difficulty,
		FIRST_CLEAR_REWARD_ITEM_TYPE,
		FIRST_CLEAR_REWARD_ITEM_VALUE,
		INDEX_NAME,
		InfoMode,
		LABEL_DESC,
		LABEL_TITLE,
		LinkStageUniqueID_B,
		LinkStageUniqueID_F,
		MONSTER_GROUP_ID,
		MONSTER_SPAWN_ID,
		NAME,
		name,
		NEED_MANDOLIN,
		NeedShoes,
		NUMBER,
		REWARD_GARNET,
		REWARD_ID_1,
		REWARD_ID_2,
		REWARD_ID_3,
		REWARD_ID_4,
		REWARD_ID_5,
		REWARD_TYPE_1,
		REWARD_TYPE_2,
		REWARD_TYPE_3,
		REWARD_TYPE_4,
		REWARD_TYPE_5,
		SCENE_BUNDLE,
		SCENE_ID,
		SCENEID,
		Stage,
		STAGE_CHAPTER,
		STAGE_DIFFICULTY,
		STAGE_ID,
		STAGE_INDEX,
		STAGE_INFO_MODE,
		STAGE_MODE,
		STAGE_NAME,
		STAGE_STAGE_ID,
		StageName,
		StageOrder,
		StageType,
		STARTING_PAYMENT,
		SUMMARY_KEY,
		WIN_CNT,
	}
}

/// <summary>
/// Columns of Stage/BARDSCENARIO_INFO.
/// </summary>
public static class FieldBARDSCENARIOINFO
{
	public enum FIELD
	{
		BARDSCENARIO_INFO_CHAPTER,
		BARDSCENARIO_INFO_ID,
		CHAPTER,
		Chapter,
		ENDING_SCENARIO_ID,
		FIRST_STAGE_ENDING_SCENARIO_ID,
		FIRST_STAGE_UID,
		ID_STAGE_1,
		ID_STAGE_2,
		isOpenStage,
		LABEL_DESC,
		LABEL_TITLE,
		MAIN_ID,
		OB_COUNT_1,
		OB_COUNT_2,
		OB_COUNT_3,
		OB_ITEM_1,
		OB_ITEM_2,
		OB_ITEM_3,
		OB_TYPE_1,
		OB_TYPE_2,
		OB_TYPE_3,
		OPENNING_SCENARIO_ID,
		SECOND_STAGE_OPENNING_SCENARIO_ID,
		SECOND_STAGE_UID,
	}
}
