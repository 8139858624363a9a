/*
 * Sends an evolution request for one hero: the header words, then the hero ID as a 4-byte int, 8
 * bytes in total. ReadData does nothing.
 */
using UnityEngine;

class RPPacketHeroEvolutionReq : Packet
{
	public RPPacketHeroEvolutionReq() : base(8)
	{
	}

    int m_iHeroID;

    public void Set(int iHeroID)
    {
        m_iHeroID = iHeroID;
    }

    public int GetHeroID()
    {
        return m_iHeroID;
    }

    public override bool ReadData(InputStream inputStream)
    {
        // Not Use this Packet
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteInt(m_iHeroID);
    }
}
