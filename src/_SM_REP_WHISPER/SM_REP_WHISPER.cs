/*
 * Unlike the PVP chat codes, CHATTING_BAN_BY_REPEAT here is one; UNKNOWN_ERROR is six.
 */
namespace _SM_REP_WHISPER
{
	public enum SM_REP_WHISPER
	{
		OK,
		CHATTING_BAN_BY_REPEAT,
		INVALID_CHANNEL,
		INVALID_USER,
		INVALID_RECV_VAL,
		CHANNEL_NO_USER,
		UNKNOWN_ERROR
	}
}
