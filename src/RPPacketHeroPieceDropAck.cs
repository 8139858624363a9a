/*
 * Decodes a hero piece drop notice: hero ID, item count and hero state as three 4-byte ints, 16
 * bytes with the header. The values are exposed as read-only properties despite their Get names.
 */
using UnityEngine;

class RPPacketHeroPieceDropAck:Packet
{
    public RPPacketHeroPieceDropAck():base(16)
	{
	}

    int m_iHeroID;
    int m_iItemCount;
    int m_eHeroState;

    public int GetHeroID
    {
        get { return m_iHeroID; }
    }
    public int GetItemCount
    {
        get { return m_iItemCount;}
    }
    public int GetHeroState
    {
        get { return m_eHeroState; }
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iHeroID))
            return false;

        if (!inputStream.ReadInt(ref m_iItemCount))
            return false;
        if (!inputStream.ReadInt(ref m_eHeroState))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
