/// <summary>
/// Reads one int code that tells why a skill upgrade was refused. Its values line up with
/// ESkillUpgradeNak by default enum numbering: None 0, NotOpenSkill 1, NotMoney 2, NotHeroLevel 3.
/// </summary>
internal class RPPacketSkillUpgradeNak : Packet
{
    public enum ESkillUpgradeNak
    {
        eSkillUpgradeNak_None,
        eSkillUpgradeNak_NotOpenSkill,
        eSkillUpgradeNak_NotMoney,
        eSkillUpgradeNak_NotHeroLevel

    }
    /// <summary>
    /// Stored as int exactly as read, so a caller must cast it to compare against ESkillUpgradeNak.
    /// </summary>
    public int m_iSkillUpgradeNak;

    public RPPacketSkillUpgradeNak()
        : base((ushort)EN_Server_To_Client_Packet.WORLD_S2C_SKILL_UPGRADE_NAK)
    {

    }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iSkillUpgradeNak)) { return false; }

        return true;
    }
    public override void WriteData(OutputStream outputStream)
    {
    }
}
