/// <summary>
/// Replies of the older RP packet classes, in that protocol's numbering (EPacketDefine), not
/// CLIENT_PROTOCOL's.
/// </summary>
public enum EN_Server_To_Client_Packet : int
{
	/// <summary>
	/// Both the hero stat and the hero item stat replies are built with this id.
	/// </summary>
	WORLD_S2C_HERO_STAT_INFO_ACK	= (int)EPacketDefine.EPacket_CharacterHeroStatAck,
	WORLD_S2C_HERO_SKILL_INFO_ACK	= (int)EPacketDefine.EPacket_CharacterHeroSkillAck,
	WORLD_S2C_SKILL_UPGRADE_ACK		= (int)EPacketDefine.EPacket_SkillUpgradeAck,
	WORLD_S2C_SKILL_UPGRADE_NAK		= (int)EPacketDefine.EPacket_SkillUpgradeNak,
}
