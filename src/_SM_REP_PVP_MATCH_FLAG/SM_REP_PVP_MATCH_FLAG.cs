/*
 * Match states with no OK member; SEARCH_WAIT is zero, the default value.
 */
namespace _SM_REP_PVP_MATCH_FLAG
{
	public enum SM_REP_PVP_MATCH_FLAG
	{
		SEARCH_WAIT,
		SET_READY,
		USER_ASSGIN_FAIL,
		UNKNOWN_ERROR
	}
}
