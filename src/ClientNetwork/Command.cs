using Client_Header;

namespace ClientNetwork
{
	/// <summary>
	/// ChatManager's chat requests, each another name for the CLIENT_PROTOCOL request whose fields
	/// it sends.
	/// </summary>
	public enum Command : int
	{
		/// <summary>
		/// One uint channel; GlobalChattingManager handles the reply (39).
		/// </summary>
		GLOBAL_CHAT_CHANNEL_REQ		= (int)CLIENT_PROTOCOL.C2S_CHANNEL_JOIN,
		/// <summary>
		/// Message type, name or whisper target, text; GlobalChattingManager handles the reply (41).
		/// </summary>
		GLOBAL_CHAT_MSG_REQ			= (int)CLIENT_PROTOCOL.C2S_CHAT,
		/// <summary>
		/// uint room channel and text, for the raid and PVP rooms. The raid chat request is the
		/// only room chat CLIENT_PROTOCOL has, so the PVP room uses it too.
		/// </summary>
		GLOBAL_CHAT_SPECIFIC_REQ	= (int)CLIENT_PROTOCOL.CM_CMD_RAID_CHAT,
	}
}
