using Client_Header;

/// <summary>
/// AchievementItemController's reward claim: one ushort achievement id.
/// </summary>
public enum COMMAND_CLIENT : int
{
	ACHIEVEMENT_CLEAR_REQ = (int)CLIENT_PROTOCOL.C2S_ACHIEVEMENT_COMPLETE,
}
