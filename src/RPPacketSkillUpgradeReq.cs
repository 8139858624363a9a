/// <summary>
/// Builds the client's skill upgrade request. The caller sets the hero ID and up to five skill
/// levels by position, then WriteData emits the header, the hero ID and all five levels as UInt16
/// values. ReadData does nothing and just returns true.
/// </summary>
internal class RPPacketSkillUpgradeReq : Packet
{
    public struct SkillInfo
    {
        public ushort m_sSkillLevel;
    }

    ushort m_sHeroID;

    SkillInfo[] m_acSkillInfo = new SkillInfo[5];

    public RPPacketSkillUpgradeReq()
        : base((ushort)EN_Client_To_Server_Packet.WORLD_C2S_SKILL_UPGRADE_REQ)
    {

    }

    public void SetHeroID(ushort sHeroID)
    {
        m_sHeroID = sHeroID;
    }

    /// <summary>
    /// sPosition must be 0 to 4, or the array access throws. Positions never set still go out as
    /// level 0.
    /// </summary>
    public void AddSkillInfo(ushort sSkillLevel, ushort sPosition)
    {
        m_acSkillInfo[sPosition].m_sSkillLevel = sSkillLevel;
    }

    ushort GetHeroID()
    {
        return m_sHeroID;
    }

    SkillInfo GetSkillInfo(ushort sPoistion)
    {
        return m_acSkillInfo[sPoistion];
    }

    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        // Size and operation come from the Packet base and are written first as the header, before
        // the body fields.
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);

        outputStream.WriteUInt16(m_sHeroID);

        // All five slots are always written, so the body has a fixed length of six UInt16 values.
        for (ushort i = 0; i < 5; i++)
        {
            outputStream.WriteUInt16(m_acSkillInfo[i].m_sSkillLevel);
        }
    }
}
