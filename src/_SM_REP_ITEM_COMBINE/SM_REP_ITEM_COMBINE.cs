/*
 * Result codes numbered by declaration order: OK is zero and UNKNOWN_ERROR, last, is eleven.
 */
namespace _SM_REP_ITEM_COMBINE
{
	public enum SM_REP_ITEM_COMBINE
	{
		OK,
		NOT_MATERIALL_ITEM_VALUE,
		NOT_ITEMID,
		NOT_TDB_RESULT_ITEM,
		NOT_TDB_MATERIALL_ITEM_VALUE,
		NOT_ITEM,
		NOT_ITEM_COUNT,
		NOT_GOLD,
		NOT_SCENARIO_COIN,
		NOT_RESULT_ITEM,
		NOT_DB_DATA,
		/// <summary>
		/// Inserting members above this shifts their numbers.
		/// </summary>
		UNKNOWN_ERROR
	}
}
