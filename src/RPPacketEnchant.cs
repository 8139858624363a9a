/*
 * Packs an enchant request into a fixed 100-slot item list and unpacks the reply and the refusal.
 * For the request, AddEnchantItemList fills slots and advances a counter, and Set stores hero and
 * position. WriteData then sends the counter, hero, position and all 100 slots. The reply reads
 * the same fixed layout back with rank and experience in place of the hero, and the refusal reads
 * one integer reason code.
 */
using UnityEngine;


//==========================================================================================
//
//      강화 요청
//
//==========================================================================================
class RPPacketEnchantItemReq : Packet
{
    public struct EnchantItemList
    {
        public ushort m_sItemID;
        public ushort m_sItemCount;
    }

    private int m_iEnchantItemListCount;
    private int m_iHeroID;
    private int m_iPosition;
    
    /// <summary>
    /// Fixed at 100 entries to match the 416-byte size: 4 header bytes, three 4-byte ints, then 100
    /// × (2 + 2) bytes of slots.
    /// </summary>
    private EnchantItemList[] m_acEnchantItemList = new EnchantItemList[100];

    public RPPacketEnchantItemReq() : base(416) 
    {
        m_iEnchantItemListCount = 0;
    }

    /// <summary>
    /// Writes at the current count and then increments it. The 101st call indexes past the array
    /// and throws IndexOutOfRangeException. Nothing resets the count after construction, so a
    /// reused packet keeps appending after its earlier items.
    /// </summary>
    public void AddEnchantItemList(ushort sItemID, ushort sItemCount)
    {
        m_acEnchantItemList[m_iEnchantItemListCount].m_sItemID = sItemID;
        m_acEnchantItemList[m_iEnchantItemListCount].m_sItemCount = sItemCount;
        m_iEnchantItemListCount++;
    }

    public void Set(int iHeroID, int iPosition)
    {
        m_iHeroID = iHeroID;
        m_iPosition = iPosition;
      
    }

    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteInt(m_iEnchantItemListCount);
        outputStream.WriteInt(m_iHeroID);
        outputStream.WriteInt(m_iPosition);
        
        // Writes all 100 slots whatever the count, keeping the body at its fixed length. Slots
        // past the count go out as zeros, because struct array elements start at their default.
        for (int i = 0; i < 100; i++)
        {
            outputStream.WriteUInt16(m_acEnchantItemList[i].m_sItemID);
            outputStream.WriteUInt16(m_acEnchantItemList[i].m_sItemCount);
        }
    }

}

//==========================================================================================
//
//      강화 응답
//
//==========================================================================================
class RPPacketEnchantItemAck : Packet
{
    public struct EnchantItemList
    {
        public ushort sItemID;
        public ushort sItemCount;
    }

    private int m_iEnchantItemListCount;
    private int m_iEnchantItemRank;
    private int m_iEnchantItemExp;
    private int m_iPosition;
    private EnchantItemList[] m_acEnchantItemList = new EnchantItemList[100];

    /// <summary>
    /// 420 bytes is 4 header bytes, four 4-byte ints and 100 slots of two ushorts.
    /// </summary>
    public RPPacketEnchantItemAck() : base(420) 
    {
        m_iEnchantItemListCount = 0;
    }

    public void AddEnchantItemList(ushort sItemID, ushort sItemCount)
    {
        m_acEnchantItemList[m_iEnchantItemListCount].sItemID = sItemID;
        m_acEnchantItemList[m_iEnchantItemListCount].sItemCount = sItemCount;
        m_iEnchantItemListCount++;
    }

    public void Set(int iEnchantItemRank, int iEnchantItemExp, int iPosition)
    {
        m_iEnchantItemRank = iEnchantItemRank;
        m_iEnchantItemExp = iEnchantItemExp;
        m_iPosition = iPosition;
    }
    
    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iEnchantItemListCount)) { return false; }
        if (false == inputStream.ReadInt(ref m_iEnchantItemRank)) { return false; }
        if (false == inputStream.ReadInt(ref m_iEnchantItemExp)) { return false; }
        if (false == inputStream.ReadInt(ref m_iPosition)) { return false; }

        // Consumes all 100 slots regardless of the count read above. The count is stored, but it
        // does not limit how many slots are read.
        for (int i = 0; i < 100; ++i)
        {
            if (false == inputStream.ReadUInt16(ref m_acEnchantItemList[i].sItemID)) { return false; }
            if (false == inputStream.ReadUInt16(ref m_acEnchantItemList[i].sItemCount)) { return false; }
        }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}


//==========================================================================================
//
//      강화 거부
//
//==========================================================================================
class RPPacketEnchantItemNak : Packet
{
    /// <summary>
    /// Members take 0 for None through 6 for NotGold, in declaration order. An integer code maps to
    /// them by position, so inserting a member in the middle shifts every later value.
    /// </summary>
    public enum EEnchantItemNak
    {
	    eEnchantItemNak_None					,
	    eEnchantItemNak_NotItem					,
	    eEnchantItemNak_NotMoney				,
	    eEnchantItemNak_NotHero					,
	    eEnchantItemNak_NotItemCount			,
	    eEnchantItemNak_NotDataInfo				,
        eEnchantItemNak_NotGold
    }

    private int m_eEnchantItemNak;
    public RPPacketEnchantItemNak() : base(8) 
    {
    }

    private void Set(int eEnchantItemNak)
    {
        m_eEnchantItemNak = eEnchantItemNak;
    }

    private int GetEnchantItemNak()
    {
        return m_eEnchantItemNak;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_eEnchantItemNak)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
