/*
 * Decodes the stage clear history: a 4-byte count, then exactly 200 records, each a 4-byte stage
 * unique ID followed by three signed bytes, into a public 200-entry table.
 */
using UnityEngine;

public class RPPacketStageClearInfoAck : Packet
{
	public RPPacketStageClearInfoAck() : base(1412)
	{
	}

    public struct STAGECLEARINFO
    {
        public int m_iStageUniqueID;
        public sbyte m_ucAchiveCount;
        public sbyte m_ucEnterCount;
        public sbyte m_ucResetCount;
    }

    public int m_iStageClearInfoCount;
    public int g_iMaxStageClearInfo = 200;
    public STAGECLEARINFO[] m_acStageClearInfo = new STAGECLEARINFO[200];

    /// <summary>
    /// The index must be below 200. The returned struct is a copy, so editing it does not change
    /// the table.
    /// </summary>
    public STAGECLEARINFO GetStageClearInfo(int iStageClearInfoCount)
    {
        return m_acStageClearInfo[iStageClearInfoCount];
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iStageClearInfoCount))
            return false;

        // Reads all 200 records of 7 bytes each whatever the count says, so 1400 bytes follow the
        // count. The bound is a literal, so changing g_iMaxStageClearInfo alone does not change
        // how many records are read.
        for (int i = 0; i < 200; i++)
        {
            if (!inputStream.ReadInt(ref m_acStageClearInfo[i].m_iStageUniqueID))
                return false;
            if (!inputStream.ReadSByte(ref m_acStageClearInfo[i].m_ucAchiveCount))
                return false;
            if (!inputStream.ReadSByte(ref m_acStageClearInfo[i].m_ucEnterCount))
                return false;
            if (!inputStream.ReadSByte(ref m_acStageClearInfo[i].m_ucResetCount))
                return false;
        }

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }

}
