/*
 * Rank-up result codes numbered from zero; OK is zero and UNKNOWN_ERROR, last, is nine.
 */
namespace _SM_REP_MAIN_EQUIP_RANKUP_FLAG
{
	public enum FLAG
	{
		OK,
		INVALID_PARAM,
		INVALID_HERO_INFO,
		NOT_HAVE_MAIN_EQUIP_ITEM,
		MAX_RANK,
		NOT_ENOUGH_ENCHANT_LEVEL,
		NOT_ENOUGH_GOLD,
		NOT_MATCH_ITEM_RANK,
		NOT_ENOUGH_MATERIALITEM_COUNT,
		UNKNOWN_ERROR
	}
}
