/*
 * Decodes the server's hero list reply: a 16-bit count followed by exactly 100 fixed-size hero
 * records, each parsed field by field into m_acCharacterHeroInfo. ReadData must succeed before the
 * getters return anything meaningful. GetCharacterHeroInfoCount gives the received count, and
 * GetCharacterHeroInfo returns one slot by index. The constructor's 5106 equals 4 header bytes, 2
 * for the count and 100 records of 51 bytes.
 */
using UnityEngine;

public class RPPacketCharacterHeroInfoAck : Packet
{
	public RPPacketCharacterHeroInfoAck():base(5106)
	{
	}

    /// <summary>
    /// One hero record in wire order, 51 bytes: six scalars totalling 16 bytes, three six-element
    /// arrays of 12, 12 and 6 bytes, then a 4-byte int and 1 byte.
    /// </summary>
    public struct CHARACTERHERO
    {
        public ushort m_sHeroID;
        public ushort m_sRank;
        public int m_iLevel;
        public int m_iExperience;
        public ushort m_sStarRank;
        public ushort m_sState;
         
        public ushort[] m_sSlotEquip;
        public ushort[] m_sEnchantExp;
        public byte[]  m_ucEnchantLevel;

        public int m_iRunMissionIndex; // 실행 중인 시나리오
        public byte m_ucScenarioIndex; // 캐릭터가 선택한 시나리오 
    }

    ushort m_sCharacterHeroInfoCount;
    CHARACTERHERO[] m_acCharacterHeroInfo = new CHARACTERHERO[100];
    int g_iMaxCharacterHeroInfoCont = 100;

    public ushort GetCharacterHeroInfoCount()
    {
        return m_sCharacterHeroInfoCount;
    }

    /// <summary>
    /// Returns a struct copy, but its three array fields still refer to this packet's arrays. The
    /// index must be below 100 or the array access throws.
    /// </summary>
    public CHARACTERHERO GetCharacterHeroInfo(ushort sCharacterHeroInfoCount)
    {
        return m_acCharacterHeroInfo[sCharacterHeroInfoCount];
    }
	
	public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadUInt16(ref m_sCharacterHeroInfoCount))
            return false;

        // Loops over all 100 slots rather than the received count, so the reply is read as a
        // fixed-length block. A failed read part way returns false with the earlier slots already
        // overwritten.
        for (ushort i = 0; i < g_iMaxCharacterHeroInfoCont; i++)
        {
            // Fresh six-element arrays are allocated for every slot on each call so the ref reads
            // below have somewhere to write. Arrays handed out by earlier GetCharacterHeroInfo
            // calls are replaced, not written to.
            m_acCharacterHeroInfo[i].m_sSlotEquip = new ushort[6];
            m_acCharacterHeroInfo[i].m_sEnchantExp = new ushort[6];
            m_acCharacterHeroInfo[i].m_ucEnchantLevel = new byte[6];

            if (!inputStream.ReadUInt16(ref m_acCharacterHeroInfo[i].m_sHeroID))
                return false;

            if (!inputStream.ReadUInt16(ref m_acCharacterHeroInfo[i].m_sRank))
                return false;

            if (!inputStream.ReadInt(ref m_acCharacterHeroInfo[i].m_iLevel))
                return false;

            if (!inputStream.ReadInt(ref m_acCharacterHeroInfo[i].m_iExperience))
                return false;

            if (!inputStream.ReadUInt16(ref m_acCharacterHeroInfo[i].m_sStarRank))
                return false;

            if (!inputStream.ReadUInt16(ref m_acCharacterHeroInfo[i].m_sState))
                return false;

            for (ushort j = 0; j < 6; j++)
            {
                if (!inputStream.ReadUInt16(ref m_acCharacterHeroInfo[i].m_sSlotEquip[j]))
                    return false;             
            }

            for (ushort j2 = 0; j2 < 6; j2++)
            {
                if (!inputStream.ReadUInt16(ref m_acCharacterHeroInfo[i].m_sEnchantExp[j2]))
                    return false;
            }

            for (ushort j3 = 0; j3 < 6; j3++)
            {
                if (!inputStream.ReadByte(ref m_acCharacterHeroInfo[i].m_ucEnchantLevel[j3]))
                    return false;
            }

            if (!inputStream.ReadInt(ref m_acCharacterHeroInfo[i].m_iRunMissionIndex))
                return false;

            if (!inputStream.ReadByte(ref m_acCharacterHeroInfo[i].m_ucScenarioIndex))
                return false;

        }

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
