/*
 * Covers item combining and closing the connection. The combine request sends one result item ID.
 * The reply reads two counts and then two fixed 100-slot lists of item ID and count pairs, new
 * items first and deleted items second, and the refusal reads one reason code. The three
 * close-connection packets carry only the 4-byte header, and each one writes it.
 */
using UnityEngine;

//==========================================================================================
//
//      아이템 조합 요청
//
//==========================================================================================
class RPPacketItemCombineReq : Packet
{
    public int m_iResultItemID;
    
    
    public RPPacketItemCombineReq() : base(8) { }

    /// <summary>
    /// Stores the ID only; if Set is never called, WriteData sends 0, the int default.
    /// </summary>
    public void Set(int iResultItemID)
    {
        m_iResultItemID = iResultItemID;
    }

    public int GetResultItemID()
    { 
        return m_iResultItemID;
    }


    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteInt(m_iResultItemID);
    }
}

//==========================================================================================
//
//      아이템 조합 응답
//
//==========================================================================================
class RPPacketItemCombineAck : Packet
{
    public struct ItemInfo
    {
        public int m_iItemID;
        public int m_iItemCount;
    }

    public int m_iNewItemInfoCount;
    public int m_iDeleteItemInfoCount;

 


    /// <summary>
    /// Both lists are fixed at 100 entries, which gives the size 1612: 4 header bytes, two 4-byte
    /// counts and 2 × 100 × 8 bytes of pairs.
    /// </summary>
    public ItemInfo[] m_acNewItemInfo = new ItemInfo[100];
    public ItemInfo[] m_acDeleteItemInfo = new ItemInfo[100];

    public RPPacketItemCombineAck() : base(1612) { }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iNewItemInfoCount)) { return false; }
        if (false == inputStream.ReadInt(ref m_iDeleteItemInfoCount)) { return false; }

        // Reads all 100 slots of each list whatever the counts say. The counts are stored, but
        // they do not bound either loop.
        for (int i = 0; i < 100; ++i)
        {
            if (false == inputStream.ReadInt(ref m_acNewItemInfo[i].m_iItemID)) { return false; }
            if (false == inputStream.ReadInt(ref m_acNewItemInfo[i].m_iItemCount)) { return false; }
        }

        // The deleted list begins only after the whole new list, at 8 + 800 = 808 bytes into the
        // body.
        for (int i = 0; i < 100; ++i)
        {
            if (false == inputStream.ReadInt(ref m_acDeleteItemInfo[i].m_iItemID)) { return false; }
            if (false == inputStream.ReadInt(ref m_acDeleteItemInfo[i].m_iItemCount)) { return false; }
        }


        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
       
    }
}

//==========================================================================================
//
//      아이템 조합 거부 응답
//
//==========================================================================================
class RPPacketItemCombineNak : Packet
{
    /// <summary>
    /// Members are 0 for None through 3 for NotPieceCount, in declaration order.
    /// </summary>
    public enum EItemCombineNak
    {
	    eItemCombineNak_None						,
	    eItemCombineNak_NotMoney						,
	    eItemCombineNak_NotItem							,
	    eItemCombineNak_NotPieceCount					,
    }

    public int m_iItemCombineNak;

    public RPPacketItemCombineNak() : base(8) { }

    public int GetItemCombineNak()
    {
        return m_iItemCombineNak;
    }


    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iItemCombineNak)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        
    }
}


//==========================================================================================
//
//      닫기 요청
//
//==========================================================================================
class RPPacketCloseConnectionReq : Packet
{
    /// <summary>
    /// With no body, the 4 bytes are just the header, and ReadData consumes nothing.
    /// </summary>
    public RPPacketCloseConnectionReq() : base(4) { }
    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
    }
}



//==========================================================================================
//
//      닫기 응답
//
//==========================================================================================
class RPPacketCloseConnectionAck : Packet
{
    /// <summary>
    /// Unlike the other reply packets in this document, this one and the refusal below also write
    /// their header, so they can be sent as well as read.
    /// </summary>
    public RPPacketCloseConnectionAck() : base(4) { }
    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
    }
}



class RPPacketCloseConnectionNak : Packet
{
    public RPPacketCloseConnectionNak() : base(4) { }
    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
    }
}
