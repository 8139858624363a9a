/*
 * Chat result codes from zero; CHATTING_BAN_BY_REPEAT follows UNKNOWN_ERROR, so it equals four.
 */
namespace _SM_REP_PVP_CHAT
{
	public enum SM_REP_PVP_CHAT
	{
		OK,
		INVALID_RECV_VAL,
		INVALID_CHANNEL,
		UNKNOWN_ERROR,
		CHATTING_BAN_BY_REPEAT
	}
}
