namespace _SM_REP_CHAT
{
	/// <summary>
	/// Result of a chat message (GlobalChattingManager); the order of the whisper codes.
	/// </summary>
	public enum SM_REP_CHAT
	{
		OK,
		CHATTING_BAN_BY_REPEAT,
		INVALID_CHANNEL,
		INVALID_USER,
		INVALID_RECV_VAL,
		UNKNOWN_ERROR
	}
}
