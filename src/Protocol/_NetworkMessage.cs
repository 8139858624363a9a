using Client_Header;

/// <summary>
/// HeroDetailInfo's skill enchant request and the id its reply handler is registered under; the
/// same messages as EPacketProtocols.PRS_SKILL_ENCHANT_REQ and PRS_SKILL_ENCHANT.
/// </summary>
public enum _NetworkMessage : int
{
	NETWORK_MSG_CM_REQ_UPGRADE_HERO_SKILL	= (int)CLIENT_PROTOCOL.CM_QRY_SKILL_ENCHANT,
	NETWORK_MSG_CM_REQ_SKILL_ENCHANT		= (int)CLIENT_PROTOCOL.SM_REP_SKILL_ENCHANT,
}
