/*
 * Sends the stage clear report: a stage unique ID, six hero template IDs and an achievement count,
 * all 16-bit, which with the header makes 20 bytes. Callers may set the pieces in any order before
 * WriteData.
 */
using UnityEngine;

public class RPPacketScenarioStageClearReq:Packet
{
    public RPPacketScenarioStageClearReq():base(20)
	{

    }

    ushort m_sStageUniqueID;
    int g_iMaxBattleHeroCount = 6;
    ushort[] m_sHeroTemplateID = new ushort[6];
    ushort m_sAchiveCount;

    public void SetStageUniqueID(ushort sStageUniqueID)
    {
        m_sStageUniqueID = sStageUniqueID;
    }

    public void SetHeroTemplateID(ushort sHeroTemplateID , ushort sHeroPosition)
    {
        // The position must be 0 to 5, and positions never set go out as 0.
        m_sHeroTemplateID[sHeroPosition] = sHeroTemplateID;
    }

    public void SetAchiveCount(ushort sAchiveCount)
    {
        m_sAchiveCount = sAchiveCount;
    }

    public override bool ReadData(InputStream inputStream)
    {     
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);     
        outputStream.WriteUInt16(m_sStageUniqueID);
        
        for(ushort i = 0; i < g_iMaxBattleHeroCount; i++)
        {
            outputStream.WriteUInt16(m_sHeroTemplateID[i]);
        }
        outputStream.WriteUInt16(m_sAchiveCount);
    }


}
