/*
 * Two outcomes only: OK as zero, or MAKE_PVP_CHANNEL_FAIL as one.
 */
namespace _SM_REP_MAKE_PVP_CHANNEL
{
	public enum SM_REP_MAKE_PVP_CHANNEL
	{
		OK,
		MAKE_PVP_CHANNEL_FAIL
	}
}
