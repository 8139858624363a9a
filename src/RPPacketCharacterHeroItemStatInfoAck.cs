/// <summary>
/// Parses the server's hero stat reply into a fixed table of 100 hero slots, each holding a hero ID
/// and a HeroStat block. ReadData first reads a hero count, then always reads all 100 slots in
/// order. Callers then use GetHeroCount and GetHeroStatInfo to walk the filled entries. WriteData
/// is empty, so this packet only carries data inward.
/// </summary>
internal class RPPacketCharacterHeroItemStatInfoAck : Packet
{
    /// <summary>
    /// One table slot. It is a struct, so the array holds 100 values in place rather than
    /// references, and no slot is ever null.
    /// </summary>
    public struct HeroStateInfo
    {
        public ushort m_sHeroID;

        public HeroStat m_acHeroStat;
    }

    /// <summary>
    /// The count the server reports. It is not used to limit how many slots ReadData reads or how
    /// many slots GetHeroStatInfo allows.
    /// </summary>
    int m_iHeroCount;
    /// <summary>
    /// The capacity of 100 must match the loop bound in ReadData. Changing one without the other
    /// breaks parsing or indexing.
    /// </summary>
    HeroStateInfo[] m_acHeroStatInfo = new HeroStateInfo[100];

    public RPPacketCharacterHeroItemStatInfoAck()
        : base((ushort)EN_Server_To_Client_Packet.WORLD_S2C_HERO_STAT_INFO_ACK)
    {
        // Stays 0 until ReadData succeeds, so a caller that loops up to the count sees no heroes
        // before that.
        m_iHeroCount = 0;
    }

    public int GetHeroCount()
    {
        return m_iHeroCount;
    }

    /// <summary>
    /// There is no check against the hero count. An index from 0 to 99 returns a copy of that
    /// slot's struct, and anything outside that range throws IndexOutOfRangeException.
    /// </summary>
    public HeroStateInfo GetHeroStatInfo(int iHeroCount)
    {
        return m_acHeroStatInfo[iHeroCount];
    }

    public override bool ReadData(InputStream inputStream)
    {
        // The count comes first on the wire, as an int, before any hero data.
        if (false == inputStream.ReadInt(ref m_iHeroCount)) { return false; }

        // Exactly 100 entries are read whatever the count is. For example, a count of 3 still
        // consumes all 100 entries, so the stream must hold them all or a read fails.
        for (int i = 0; i < 100; i++)
        {
            // Each entry is the hero ID followed by 29 stat values, 30 UInt16 reads in all. The
            // order must match the sender's order field for field.
            if (false == inputStream.ReadUInt16(ref m_acHeroStatInfo[i].m_sHeroID)) { return false; }

            // On the first failed read the method returns false. Slots read before the failure
            // keep their new values, and later slots keep their old ones.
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
    /// Nothing is serialized, because the client only receives this packet.
    /// </summary>
    public override void WriteData(OutputStream outputStream)
    {
    }
}
