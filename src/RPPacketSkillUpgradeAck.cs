/// <summary>
/// Parses the server's answer to a skill upgrade: the hero ID as UInt16, the gold value as int,
/// then exactly five skill levels. The getters expose those values after ReadData succeeds.
/// </summary>
internal class RPPacketSkillUpgradeAck : Packet
{
    public struct SkillInfo
    {
        public ushort m_sSkillLevel;
    }

    ushort m_sHeroID;
    int m_iGold;

    SkillInfo[] m_acSkillInfo = new SkillInfo[5];

    public RPPacketSkillUpgradeAck()
        : base((ushort)EN_Server_To_Client_Packet.WORLD_S2C_SKILL_UPGRADE_ACK)
    {

    }

    public ushort GetHeroID()
    {
        return m_sHeroID;
    }

    public int GetGold()
    {
        return m_iGold;
    }

    /// <summary>
    /// sPoistion must be 0 to 4, or the array access throws. Only the level is returned, not the
    /// whole struct.
    /// </summary>
    public ushort GetSkillInfo(ushort sPoistion)
    {
        return m_acSkillInfo[sPoistion].m_sSkillLevel;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadUInt16(ref m_sHeroID)) { return false; }
        if (false == inputStream.ReadInt(ref m_iGold)) { return false; }

        // Always five levels, matching the array size. A read failure returns false, leaving later
        // levels unchanged.
        for (ushort i = 0; i < 5; i++)
        {
            if (false == inputStream.ReadUInt16(ref m_acSkillInfo[i].m_sSkillLevel)) { return false; }
        }

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
