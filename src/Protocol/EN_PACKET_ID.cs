using Client_Header;

/// <summary>
/// The achievement messages AchievementPopupManager handles. Their results are EN_MESSAGE_FLAG
/// values, as in the C2S/S2C family.
/// </summary>
public enum EN_PACKET_ID : int
{
	/// <summary>
	/// Division, count and one entry per achievement.
	/// </summary>
	PACKET_ID_LOBBY_16__ACHIEVEMENT_LIST_RECV			= (int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_LIST,
	/// <summary>
	/// One achievement's progress, sent unasked. S2C_ACHIEVEMENT_DAY_CHECK (135) or
	/// SM_REP_CHECK_ACHIEVEMENT_DATE_CHANGE (324) could also be meant; nothing sends their requests.
	/// </summary>
	PACKET_ID_LOBBY_17__ACHIEVEMENT_LIST_REFRESH_RECV	= (int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_INFO,
	/// <summary>
	/// Reply to COMMAND_CLIENT.ACHIEVEMENT_CLEAR_REQ: the cleared achievement's id.
	/// </summary>
	PACKET_ID_LOBBY_21__ACHIEVEMENT_COMPLETE_RECV		= (int)CLIENT_PROTOCOL.S2C_ACHIEVEMENT_COMPLETE,
}
