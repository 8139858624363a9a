/// <summary>
/// Requests of the older RP packet classes, in that protocol's numbering (EPacketDefine).
/// </summary>
public enum EN_Client_To_Server_Packet : int
{
	WORLD_C2S_SKILL_UPGRADE_REQ = (int)EPacketDefine.EPacket_SkillUpgradeReq,
}
