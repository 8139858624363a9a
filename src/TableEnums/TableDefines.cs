// Table-side names that the pages import from their own namespaces, and the two column enums
// that the PvP tier and bard scenario lookups name under ClientTDBDefine.

namespace TableDBDefine
{
	/// <summary>
	/// Where a bought store item goes (Store.enTarget): DEPOT sends it to the mailbox.
	/// </summary>
	public enum eItemTarget
	{
		eItemTarget_DEPOT = 1,
	}
}

namespace ClientEnum
{
	/// <summary>
	/// Operation codes of the legacy RP packets, numbered as EPacketDefine.
	/// </summary>
	public enum EClientOperation
	{
		__CLIENT_PACKET_STAGE_CLEAR_INFO_ACK__ = (int)EPacketDefine.EPacket_ScenarioStageClearInfoAck,
	}
}

/// <summary>
/// Pages looked up by name under their root object.
/// </summary>
public static class TDBQuery
{
	public const string Mode_BattleReadyPage = "BattleReadyPage";
	public const string ParantePage_BattleReadyPage = "UI_Page";
}

public partial class ClientTDBDefine
{
	/// <summary>
	/// The columns of FieldBARDSCENARIOINFO that its lookups read under this name.
	/// </summary>
	public static class FieldBARDSCENARIOINFO
	{
		public enum FIELD
		{
			BARDSCENARIO_INFO_CHAPTER = (int)global::FieldBARDSCENARIOINFO.FIELD.BARDSCENARIO_INFO_CHAPTER,
			BARDSCENARIO_INFO_ID = (int)global::FieldBARDSCENARIOINFO.FIELD.BARDSCENARIO_INFO_ID,
		}
	}

	/// <summary>
	/// The columns of FieldPVPTIERINFO that its lookups read under this name.
	/// </summary>
	public static class FieldPVPTIERINFO
	{
		public enum FIELD
		{
			PVPTIERINFO_SCORE_START = (int)global::FieldPVPTIERINFO.FIELD.PVPTIERINFO_SCORE_START,
			PVPTIERINFO_SCORE_END = (int)global::FieldPVPTIERINFO.FIELD.PVPTIERINFO_SCORE_END,
			PVPTIERINFO_TIER = (int)global::FieldPVPTIERINFO.FIELD.PVPTIERINFO_TIER,
			PVPTIERINFO_LEVEL = (int)global::FieldPVPTIERINFO.FIELD.PVPTIERINFO_LEVEL,
		}
	}
}
