/*
 * Stage clear result codes from zero; OK is zero and UNKNOWN_ERROR, last, is seven.
 */
namespace _SM_REP_SCENARIO_STAGE_CLEAR
{
	public enum SM_REP_SCENARIO_STAGE_CLEAR
	{
		OK,
		NOT_STAGEID,
		NOT_ACCOUNTCURRECNY,
		NOT_HERO,
		NOT_HERO_COUNT,
		MAX_HERO_EVOLVE,
		NOT_ACHIVE_COUNT,
		UNKNOWN_ERROR
	}
}
