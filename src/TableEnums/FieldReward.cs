// Column indexes of the Reward tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Reward/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Reward/Reward.
/// </summary>
public static class FieldReward
{
	public enum FIELD
	{
		Quotient,
	}
}

/// <summary>
/// Columns of Reward/Reward_Group_ID.
/// </summary>
public static class FieldRewardGroupID
{
	public enum FIELD
	{
		REWARD_ITEM_ID1,
		REWARD_ITEM_ID2,
		REWARD_ITEM_ID3,
		REWARD_ITEM_ID4,
		REWARD_ITEM_ID5,
		REWARD_ITEM_ID6,
		REWARD_ITEM_ID7,
		REWARD_ITEM_ID8,
		REWARD_ITEM_ID9,
	}
}
