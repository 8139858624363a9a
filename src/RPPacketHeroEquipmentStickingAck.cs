/*
 * Decodes the equip reply: an item ID and an item count as two 4-byte ints, 12 bytes with the
 * header. Set fills the same fields directly, so a value can also be built without a stream.
 */
using UnityEngine;

class RPPacketHeroEquipmentStickingAck : Packet
{
	public RPPacketHeroEquipmentStickingAck() 
        : base(12)
	{
	}

    int m_iItemID;
    int m_iItemCount;

    public void Set(int iItemID, int iItemCount)
    {
        m_iItemID = iItemID;
        m_iItemCount = iItemCount;
    }

    public int GetItemID()
    {
        return m_iItemID;
    }

    public int GetItemCount()
    {
        return m_iItemCount;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iItemID))
            return false;

        if (!inputStream.ReadInt(ref m_iItemCount))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
