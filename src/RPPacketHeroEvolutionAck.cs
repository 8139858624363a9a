/*
 * Decodes the evolution reply into five 4-byte ints: hero ID, new star rank, piece ID, piece count
 * and gold, read in that order. With the 4 header bytes that makes the 24 passed to the base. Set
 * writes the same five fields, and each getter returns one of them.
 */
using UnityEngine;

class RPPacketHeroEvolutionAck:Packet
{
    public RPPacketHeroEvolutionAck():base(24)
	{
	}

    int m_iHeroID;
    int m_iHeroStarRank;
    int m_iPieceID;
    int m_iPieceCount;
    int m_iGold;

    public void Set(int iHeroID, int iHeroStarRank, int iPieceID, int iPieceCount, int iGold)
    {
        m_iHeroID = iHeroID;
        m_iHeroStarRank = iHeroStarRank;
        m_iPieceID = iPieceID;
        m_iPieceCount = iPieceCount;
        m_iGold = iGold;
    }

    public int GetHeroID()
    {
        return m_iHeroID;
    }

    public int GetHeroStarRank()
    {
        return m_iHeroStarRank;
    }

    public int GetPieceID()
    {
        return m_iPieceID;
    }

    public int GetPieceCount()
    {
        return m_iPieceCount;
    }

    public int GetGold()
    {
        return m_iGold;
    }

    public override bool ReadData(InputStream inputStream)
    {
        // Reading stops at the first failure and returns false, leaving the later fields with
        // their previous values.
        if (!inputStream.ReadInt(ref m_iHeroID))
            return false;

        if (!inputStream.ReadInt(ref m_iHeroStarRank))
            return false;

        if (!inputStream.ReadInt(ref m_iPieceID))
            return false;

        if (!inputStream.ReadInt(ref m_iPieceCount))
            return false;

        if (!inputStream.ReadInt(ref m_iGold))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }

}
