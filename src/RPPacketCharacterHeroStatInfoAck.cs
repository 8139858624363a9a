/// <summary>
/// Decodes the server's hero stat reply into 100 fixed slots, each pairing a hero ID with its
/// HeroStat values. ReadData reads the reported hero count, then reads every one of the 100 slots
/// whatever that count is. Callers read the results through GetHeroCount and GetHeroStatInfo.
/// WriteData writes nothing, since this packet flows only from server to client.
/// </summary>
internal class RPPacketCharacterHeroStatInfoAck : Packet
{
    /// <summary>
    /// A struct slot, so the 100-element array is filled with zeroed values from the start and has
    /// no null entries.
    /// </summary>
    public struct HeroStateInfo
    {
        public ushort m_sHeroID;

        public HeroStat m_acHeroStat;
    }

    /// <summary>
    /// Hero count as sent by the server. ReadData and GetHeroStatInfo store it but do not use it as
    /// a bound.
    /// </summary>
    int m_iHeroCount;
    /// <summary>
    /// Size 100 matches the hard-coded loop limit in ReadData, so both must change together.
    /// </summary>
    HeroStateInfo[] m_acHeroStatInfo = new HeroStateInfo[100];

    public RPPacketCharacterHeroStatInfoAck()
        : base((ushort)EN_Server_To_Client_Packet.WORLD_S2C_HERO_STAT_INFO_ACK)
    {
        // Zero until a successful ReadData, so loops bounded by the count do nothing before
        // parsing.
        m_iHeroCount = 0;
    }

    public int GetHeroCount()
    {
        return m_iHeroCount;
    }

    /// <summary>
    /// Returns a copy of the slot struct. Indexes 0 to 99 are valid regardless of the count, and
    /// any other index throws IndexOutOfRangeException.
    /// </summary>
    public HeroStateInfo GetHeroStatInfo(int iHeroCount)
    {
        return m_acHeroStatInfo[iHeroCount];
    }

    public override bool ReadData(InputStream inputStream)
    {
        // The int count precedes all per-hero data in the stream.
        if (false == inputStream.ReadInt(ref m_iHeroCount)) { return false; }

        // All 100 entries are consumed even when the count is smaller. For example, a count of 5
        // still reads 95 further entries, so a short stream makes ReadData fail.
        for (int i = 0; i < 100; i++)
        {
            // Per entry: hero ID, then 29 stat fields, 30 UInt16 values in total. The read order
            // has to mirror the server's write order exactly.
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_sHeroID)) { return false; }

            // Any failed read returns false at once. Earlier slots keep the values just read, and
            // the remaining slots keep their old contents.
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sStrength)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sDexterity)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sConstitution)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sIntelligence)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sWisdom)) { return false; }

            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sPhysicalAttack)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMagicAttack)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sPhysicalDefence)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMagicDefence)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMaxHP)) { return false; }

            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sCritical)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sCriticalDmgUp)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sActionSpeed)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sPhysicalResist)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMagicResist)) { return false; }

            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sDodge)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sVamp)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sBlock)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sBlockDmgDown)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sCounter)) { return false; }

            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sPhysicalPenetrate)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMagicPenetrate)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sPhysicalPenetration)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMagicPenetration)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sHpregenStage)) { return false; }
            
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sHpregenTurn)) { return false; }

            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sJump)) { return false; }

            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sAttackRange)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_acHeroStat.m_sMoveRange)) { return false; }
        }

        return true;
    }
    /// <summary>
    /// Left empty because this packet is never written by the client.
    /// </summary>
    public override void WriteData(OutputStream outputStream)
    {
    }
}
