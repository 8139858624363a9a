using Client_Header;

namespace ClientProtocol
{
	/// <summary>
	/// AchievementTopItemController's claim of the all-clear reward: one ushort achievement id,
	/// the same request as COMMAND_CLIENT.ACHIEVEMENT_CLEAR_REQ.
	/// </summary>
	public enum PROTOCOL_CLIENT_ProtocolClient : int
	{
		ACHIEVEMENT_GET_REWARD = (int)CLIENT_PROTOCOL.C2S_ACHIEVEMENT_COMPLETE,
	}
}
