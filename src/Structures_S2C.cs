/// <summary>
/// HeroSkill holds five skill IDs and five skill levels as separate fields, and Set copies each ID
/// and level pair from another instance. RPPacketCharacterHeroSkillInfoAck reads a reported count,
/// then fills all 100 slots with a hero ID plus one HeroSkill each. Its getters expose the count
/// and individual slots. WriteData is empty, so that packet is only read.
/// </summary>
internal struct HeroSkill
{
    public ushort m_sID1;
    public ushort m_sID2;
    public ushort m_sID3;
    public ushort m_sID4;
    public ushort m_sID5;

    public ushort m_sLevel1;
    public ushort m_sLevel2;
    public ushort m_sLevel3;
    public ushort m_sLevel4;
    public ushort m_sLevel5;

    void Set(HeroSkill acHeroSkill)
    {
        m_sID1 = acHeroSkill.m_sID1;
        m_sLevel1 = acHeroSkill.m_sLevel1;

        m_sID2 = acHeroSkill.m_sID2;
        m_sLevel2 = acHeroSkill.m_sLevel2;

        m_sID3 = acHeroSkill.m_sID3;
        m_sLevel3 = acHeroSkill.m_sLevel3;

        m_sID4 = acHeroSkill.m_sID4;
        m_sLevel4 = acHeroSkill.m_sLevel4;

        m_sID5 = acHeroSkill.m_sID5;
        m_sLevel5 = acHeroSkill.m_sLevel5;
    }
}

internal class RPPacketCharacterHeroSkillInfoAck : Packet
{
    /// <summary>
    /// A struct slot, so the 100-element array starts zeroed and never holds nulls.
    /// </summary>
    public struct HeroSkillInfo
    {
        public ushort m_sHeroID;

        public HeroSkill m_acHeroSkill;
    }

    /// <summary>
    /// The count as sent by the server. It does not limit reading or indexing.
    /// </summary>
    int m_iHeroSkillInfoCount;
    HeroSkillInfo[] m_acHeroSkillInfo = new HeroSkillInfo[100];

    public RPPacketCharacterHeroSkillInfoAck()
        : base((ushort)EN_Server_To_Client_Packet.WORLD_S2C_HERO_SKILL_INFO_ACK)
    {

    }

    /// <summary>
    /// Returns a copy of the slot. Valid indexes are 0 to 99 whatever the count, and other indexes
    /// throw IndexOutOfRangeException.
    /// </summary>
    public HeroSkillInfo GetHeroSkillInfo(int iCount)
    {
        return m_acHeroSkillInfo[iCount];
    }
    public int GetHeroSkillInfoCount()
    {
        return m_iHeroSkillInfoCount;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iHeroSkillInfoCount)) { return false; }

        // Always reads 100 entries, even for a smaller count, so the stream must contain every
        // entry or ReadData returns false.
        for (int i = 0; i < 100; i++)
        {
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_sHeroID)) { return false; }

            // The wire order is all five IDs first, then all five levels, 11 UInt16 values per
            // entry including the hero ID. This differs from the field pairing in Set, and only
            // this order matches the sender.
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sID1)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sID2)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sID3)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sID4)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sID5)) { return false; }

            // The levels follow the IDs in the same slot order, so level N belongs to ID N.
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sLevel1)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sLevel2)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sLevel3)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sLevel4)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acHeroSkillInfo[i].m_acHeroSkill.m_sLevel5)) { return false; }
        }

        return true;
    }
    /// <summary>
    /// Intentionally writes nothing, because this packet is only decoded.
    /// </summary>
    public override void WriteData(OutputStream outputStream)
    {
    }
}
