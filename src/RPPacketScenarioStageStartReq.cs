/*
 * Sends the stage start request: the header, a 16-bit stage unique ID and six 16-bit hero entries,
 * 18 bytes in all.
 */
using UnityEngine;

class RPPacketScenarioStageStartReq : Packet
{
    public RPPacketScenarioStageStartReq():base(18)
	{
	}

    ushort m_sStageUniqueID;
    ushort[] m_sHeroID = new ushort[6];
	
	public void Set(ushort sStageUniqueID)
	{
        m_sStageUniqueID = sStageUniqueID;
	}
	
	/// <summary>
	/// Stores the second argument at the index given by the first, which must be 0 to 5; entries
	/// never set are sent as 0.
	/// </summary>
	public void SetHeroID(ushort sPosition , ushort sBattlePosition)
	{
		m_sHeroID[sPosition] = sBattlePosition;
	}
    

    public override bool ReadData(InputStream inputStream)
    {
        // Not Use this Packet
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteUInt16(m_sStageUniqueID);

        for (ushort i = 0; i < 6; i++)
        {
            outputStream.WriteUInt16(m_sHeroID[i]);
        }
	}
}
