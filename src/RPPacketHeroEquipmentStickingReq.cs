/*
 * Sends an equip request. Set stores the unique ID, hero ID, item ID and position, and WriteData
 * sends the header followed by those four ints in the same order, 20 bytes in all. The getters
 * only return what Set stored.
 */
using UnityEngine;

class RPPacketHeroEquipmentStickingReq : Packet
{
 	public RPPacketHeroEquipmentStickingReq() 
        : base(20)
	{
	}

    int m_iUniqueID;
    int m_iHeroID;
    int m_iItemID;
    int m_iPosition;


    public void Set(int iUniqueID, int iHeroID, int iItemID, int iPosition)
    {
        m_iUniqueID = iUniqueID;
        m_iHeroID = iHeroID;
        m_iItemID = iItemID;
        m_iPosition = iPosition;
    }

    public int GetUniqueID()
    {
        return m_iUniqueID;
    }

    public int GetHeroID()
    {
        return m_iHeroID;
    }

    public int GetItemID()
    {
        return m_iItemID;
    }

    public int GetPosition()
    {
        return m_iPosition;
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
        // The order of these writes is the wire order; reordering Set's parameters does not change
        // it, but reordering these writes does.
        outputStream.WriteInt(m_iUniqueID);
        outputStream.WriteInt(m_iHeroID);
        outputStream.WriteInt(m_iItemID);
        outputStream.WriteInt(m_iPosition);

    }
}
