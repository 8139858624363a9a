/*
 * Decodes the gacha result: a signed byte item type, then the item template ID and item count as
 * 4-byte ints. The three getters expose these values once ReadData has succeeded.
 */
using UnityEngine;

class RPPacketGachaOpenAck : Packet
{
	public RPPacketGachaOpenAck() : base(15)
	{
	}

    sbyte m_ucItemType;
    int m_iItemTemplateID;
    int m_iItemCount;

    void Set(ClientGameDefine.ItemType eItemType, int iItemTemplateID, int iItemCount)
    {
        // Narrows the enum to an sbyte, the same one-byte width ReadData uses for the type.
        m_ucItemType = (sbyte)eItemType;
        m_iItemTemplateID = iItemTemplateID;
        m_iItemCount = iItemCount;
    }

    public sbyte GetItemType()
    {
        return m_ucItemType;
    }

    public int GetItemTemplateID()
    {
        return m_iItemTemplateID;
    }

    public int GetItemCount()
    {
        return m_iItemCount;
    }

    public override bool ReadData(InputStream inputStream)
    {
        // A failed read returns false at once, and fields read before it keep their new values.
        if (!inputStream.ReadSByte(ref m_ucItemType))
            return false;            
        if (!inputStream.ReadInt(ref m_iItemTemplateID))
            return false;            
        if (!inputStream.ReadInt(ref m_iItemCount))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
