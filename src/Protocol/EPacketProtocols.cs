using Client_Header;

/// <summary>
/// HeroSettingPage's requests and replies, each another name for a CLIENT_PROTOCOL message.
/// </summary>
public enum EPacketProtocols : int
{
	/// <summary>
	/// Sends a hero key; the reply carries the new representative hero's key.
	/// </summary>
	PRS_SOCIAL_REP_CHANGE_REQ	= (int)CLIENT_PROTOCOL.C2S_LEADER_HERO_CHANGE,
	PRS_SOCIAL_REP_CHANGE		= (int)CLIENT_PROTOCOL.S2C_LEADER_HERO_CHANGE,
	/// <summary>
	/// The reply's result is an sbyte of _SM_REP_SKILL_ENCHANT, the flag of SM_REP_SKILL_ENCHANT.
	/// </summary>
	PRS_SKILL_ENCHANT_REQ		= (int)CLIENT_PROTOCOL.CM_QRY_SKILL_ENCHANT,
	PRS_SKILL_ENCHANT			= (int)CLIENT_PROTOCOL.SM_REP_SKILL_ENCHANT,
}
