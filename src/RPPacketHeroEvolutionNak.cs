/*
 * Decodes an evolution refusal as a single 4-byte int reason, 8 bytes with the header.
 */
using UnityEngine;

class RPPacketHeroEvolutionNak:Packet
{
    /// <summary>
    /// Values run 0 to 4 in declaration order. GetHeroEvolution returns the raw int, so a caller
    /// casts it before comparing.
    /// </summary>
    public enum EHeroEvolutionNak
    {
        eHeroEvolutionNak_None,		// 이유를 알 수 없음
        eHeroEvolutionNak_NotPieceCount,		// 조각 수 부족
        eHeroEvolutionNak_NotState,		// State 문제
        eHeroEvolutionNak_MaxStarRank,		// StarRank 문제
        eHeroEvolutionNak_NotMoney,		// 돈이 없음
    }

    public RPPacketHeroEvolutionNak():base(8)
	{
	}

    int m_iHeroEvolutionNak;

    public void Set(int iHeroEvolutionNak)
    {
        m_iHeroEvolutionNak = iHeroEvolutionNak;
    }

    public int GetHeroEvolution()
    {
        return m_iHeroEvolutionNak;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iHeroEvolutionNak))
            return false;
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
