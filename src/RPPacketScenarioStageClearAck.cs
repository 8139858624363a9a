/*
 * Decodes the stage clear reply: four 4-byte account values (level, experience, gold, stage
 * tickets), then three six-entry int arrays for hero IDs, levels and experience. The 92 passed to
 * the base is 4 header bytes, 16 account bytes and 72 hero bytes.
 */
using UnityEngine;

class RPPacketScenarioStageClearAck:Packet
{
    public RPPacketScenarioStageClearAck():base(92)
	{
	}

    int m_iAccountLevel;
    int m_iAccountExp;
    int m_iAccountGold;
    int m_iStageTicket;
    int[] m_iHeroID = new int[6];
    int[] m_iHeroLevel = new int[6];
    int[] m_iHeroExp = new int[6];

    public int GetAccountLevel()
    {
        return m_iAccountLevel;
    }

    public int GetAccountExp()
    {
        return m_iAccountExp;
    }

    public int GetAccountGold()
    {
        return m_iAccountGold;
    }

    public int GetStageTicket()
    {
        return m_iStageTicket;
    }

    /// <summary>
    /// Returns the packet's own array rather than a copy, so a later ReadData overwrites what the
    /// caller holds and writes by the caller change the packet.
    /// </summary>
    public int[] GetHeroID()
    {
        return m_iHeroID;
    }

    public int[] GetHeroLevel()
    {
        return m_iHeroLevel;
    }

    public int[] GetHeroExp()
    {
        return m_iHeroExp;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iAccountLevel))
            return false;
        
        if (!inputStream.ReadInt(ref m_iAccountExp))
            return false;

        if (!inputStream.ReadInt(ref m_iAccountGold))
            return false;
        if (!inputStream.ReadInt(ref m_iStageTicket))
            return false;


        // The stream groups values by field rather than by hero: all six IDs, then all six levels,
        // then all six experience values, so index i in each array lines up by position.
        for (int i = 0; i < 6; i++)
        {
            if (!inputStream.ReadInt(ref m_iHeroID[i]))
                return false;
        }


        for (int i = 0; i < 6; i++)
        {
            if (!inputStream.ReadInt(ref m_iHeroLevel[i]))
                return false;

        }

        for (int i = 0; i < 6; i++)
        {
            if (!inputStream.ReadInt(ref m_iHeroExp[i]))
                return false;
        }

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }

}
