/*
 * Defines the packets for opening a hero and for promoting one. Each request carries only a hero
 * ID after the 4-byte header. Each reply reads a fixed run of ints and ushorts in order, and each
 * refusal reads one integer reason that maps to its nested enum. A reader returns false at the
 * first failed read, and the later fields keep their previous values.
 */
using UnityEngine;


//==========================================================================================
//
//      영웅 열기 요청
//
//==========================================================================================
class RPPacketHeroOpenReq : Packet
{
    public int m_iHeroID;

    /// <summary>
    /// 8 bytes: 4 header bytes plus the 4-byte hero ID.
    /// </summary>
    public RPPacketHeroOpenReq() : base(8) { }

    /// <summary>
    /// Only stores the ID for WriteData to send. If Set is never called, the ID goes out as 0, the
    /// int default.
    /// </summary>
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
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteInt(m_iHeroID);
    }
}


//==========================================================================================
//
//      영웅 열기 응답
//
//==========================================================================================
class RPPacketHeroOpenAck : Packet
{
    public int m_iHeroID;
    public int m_iItemCount;
    public int m_iGold;
    public int m_iHeroState;

    /// <summary>
    /// 20 bytes: 4 header bytes plus four ints, read in the order hero ID, item count, gold, state.
    /// </summary>
    public RPPacketHeroOpenAck() : base(20) { }

    public int GetHeroID()
    {
        return m_iHeroID;
    }

    public int GetItemCount()
    {
        return m_iItemCount;
    }

    public int GetGold()
    {
        return m_iGold;
    }

    public int GetHeroState()
    {
        return m_iHeroState;
    }
    
    public override bool ReadData(InputStream inputStream)
    {
       
        if (false == inputStream.ReadInt(ref m_iHeroID)) { return false; }
        if (false == inputStream.ReadInt(ref m_iItemCount)) { return false; }
       if (false == inputStream.ReadInt(ref m_iGold)) { return false; }
        if (false == inputStream.ReadInt(ref m_iHeroState)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}


//==========================================================================================
//
//      영웅 열기 거부 응답
//
//==========================================================================================
class RPPacketHeroOpenNak : Packet
{
     /// <summary>
     /// Members take 0 to 3 in declaration order. The integer read into m_iHeroOpenNak maps to them
     /// by position, so reordering or inserting members changes what a received code means.
     /// </summary>
     public enum EHeroOpenNak
    {
	    eHeroOpenNak_None,
	    eHeroOpenNak_NotHeroLockState,
	    eHeroOpenNak_NotMoney,
	    eHeroOpenNak_NotHeroPieceItemCount,
    }


    public int m_iHeroOpenNak;

    public RPPacketHeroOpenNak() : base(8) { }

    /// <summary>
    /// Returns the raw integer. Casting it to EHeroOpenNak does not check range, so an unknown code
    /// becomes an unnamed enum value.
    /// </summary>
    public int GetHeroOpenNak()
    {
        return m_iHeroOpenNak;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iHeroOpenNak)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
//==========================================================================================
//
//      영웅 진급 요청
//
//==========================================================================================
class RPPacketHeroPromotionReq : Packet
{
    public int m_iHeroID;

    public RPPacketHeroPromotionReq() : base(8) { }

    /// <summary>
    /// Like the open request, the ID goes out as 0 unless Set runs before WriteData.
    /// </summary>
    public void Set(int iHeroID)
    {
        m_iHeroID = iHeroID;
    }

    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteInt(m_iHeroID);
    }
}

//==========================================================================================
//
//      영웅 진급 응답
//
//==========================================================================================
class RPPacketHeroPromotionAck : Packet
{
    public int m_iHeroID;
    public ushort m_sHeroRank;
    public ushort m_sSkillPosition;
    public ushort m_sSkillLevel;
     

    /// <summary>
    /// 14 bytes: 4 header bytes, one 4-byte int and three 2-byte ushorts.
    /// </summary>
    public RPPacketHeroPromotionAck() : base(14) { }

    public int GetHeroID()
    {
        return m_iHeroID;
    }

    public ushort GetHeroRank()
    {
           return m_sHeroRank;
    }
 
    public ushort GetSkillPosition()
    {
        return m_sSkillPosition;
    }

    public ushort GetSkillLevel()
    {
        return m_sSkillLevel;
    }

    /// <summary>
    /// The int is read first and the three ushorts after it; swapping any two reads would shift
    /// every later value.
    /// </summary>
    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iHeroID)) { return false; }
        if (false == inputStream.ReadUInt16(ref m_sHeroRank)) { return false; }
        if (false == inputStream.ReadUInt16(ref m_sSkillPosition)) { return false; }
        if (false == inputStream.ReadUInt16(ref m_sSkillLevel)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}


//==========================================================================================
//
//      영웅 진급 거부 응답
//
//==========================================================================================
class RPPacketHeroPromotionNak : Packet
{
     /// <summary>
     /// None is 0 and NotItem is 1, in declaration order.
     /// </summary>
     public enum EHeroPromotionNak
    {
	    eHeroPromotionNak_None,
	    eHeroPromotionNak_NotItem,
    }

    public int m_iHeroPromotionNak;

    public RPPacketHeroPromotionNak() : base(8) { }

    public int GetHeroPromotionNak()
    {
        return m_iHeroPromotionNak;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iHeroPromotionNak)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
