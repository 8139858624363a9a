/*
 * Sell result codes numbered from zero, with OK first and UNKNOWN_ERROR last at eight.
 */
namespace _SM_REP_ITEM_SELL
{
	public enum SM_REP_ITEM_SELL
	{
		OK,
		NOT_ITEM_TYPE,
		NOT_ITEM_ID,
		NOT_ITEM_COUNT,
		NOT_GAIN_MONEY,
		NOT_DECREASE_ITEM,
		INVENTORY_DB_FAIL,
		ACCOUNTCURRENCY_DB_FAIL,
		UNKNOWN_ERROR
	}
}
