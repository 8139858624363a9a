/// <summary>
/// Operations of the older RP packets as StageManager names them, in that protocol's numbering
/// (EPacketDefine).
/// </summary>
public enum EClientOperation : int
{
	__CLIENT_PACKET_STAGE_CLEAR_INFO_ACK__ = (int)EPacketDefine.EPacket_ScenarioStageClearInfoAck,
}
