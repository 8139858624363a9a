/*
 * Sends a GM cheat command as one string of width 200 and reads two kinds of result. One is an
 * item grant with ID and count. The other is a hero record: ID, rank, level, experience, star
 * rank, state and two six-entry ushort arrays. Each reader takes its fields in a fixed order and
 * returns false at the first read that fails.
 */
using UnityEngine;


//==========================================================================================
//
//      GMCheat 요청
//
//==========================================================================================
class RPPacketGMCheatReq : Packet
{
    private string m_wstrGMCheatMessage;
    private int size = 200;
    public RPPacketGMCheatReq() : base(204) { }

    /// <summary>
    /// Keeps at most the first 200 characters so the text fits the width WriteData uses. For
    /// example, a 250-character command keeps characters 0 through 199, while a 120-character one
    /// stays whole. A null argument throws NullReferenceException at the Length check.
    /// </summary>
    public void Set(string wstrText)
    {
        if(wstrText.Length > size)
            m_wstrGMCheatMessage = wstrText.Substring(0, size);
        else
            m_wstrGMCheatMessage = wstrText;
    }

    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        // The size 204 is the 4 header bytes plus the message width of 200.
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteString(m_wstrGMCheatMessage, size);
    }
}


//==========================================================================================
//
//      GM Cheat 아이템 획득 응답
//
//==========================================================================================
class RPPacketGMCheatItemAck : Packet
{
    public int m_iItemID;
    public int m_iItemCount;

    public RPPacketGMCheatItemAck() : base(12) { }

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
        if (false == inputStream.ReadInt(ref m_iItemID)) { return false; }
        if (false == inputStream.ReadInt(ref m_iItemCount)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {  
    }
}


//==========================================================================================
//
//      GM Cheat 유저 영웅 획득 응답
//
//==========================================================================================
class RPPacketGMCheatHeroInfoAck : Packet
{
    public int m_iHeroID;               // 영웅 ID
    public ushort m_sRank;                // 영웅 승급 정보
    public int m_iLevel;                // 영웅 레벨(경험치)
    public int m_iExperience;           // 영웅 경험치 정보
    public ushort m_sStarRank;            // 영웅 성 승급
    public ushort m_sState;               // 영웅 상태 (잠김 or 개방)
    public ushort[] m_sSlotEquip = new ushort[6];       //  장비 장착 슬롯 정보
    public ushort[] m_sEnchantExp = new ushort[6];      //  재련 경험치 정보

    /// <summary>
    /// 46 bytes: 4 header bytes, three 4-byte ints (12), three ushorts (6) and two six-entry ushort
    /// arrays (24).
    /// </summary>
    public RPPacketGMCheatHeroInfoAck() : base(46) { }

    public int GetHeroID()
    {
        return m_iHeroID;
    }

    public ushort GetRank()
    {
          return m_sRank;
    }

    public int GetLevel()
    {
       return m_iLevel;
    }

    public int GetExperience()
    {
        return m_iExperience;
    }

    public ushort GetStarRank()
    {
          return m_sStarRank;
    }

    public ushort GetState()
    {
          return m_sState;
    }

    /// <summary>
    /// Returns the packet's own array, not a copy. A caller's changes show through later calls, and
    /// the next ReadData overwrites what the caller holds; GetEnchantExp1 behaves the same way.
    /// </summary>
    public ushort[] GetSlotEquip1()
    {
        return m_sSlotEquip;
    }
    public ushort[] GetEnchantExp1()
    {
        return m_sEnchantExp;
    }


    

    public override bool ReadData(InputStream inputStream)
    {
       
        if (false == inputStream.ReadInt(ref m_iHeroID)) { return false; }
        if (false == inputStream.ReadUInt16(ref m_sRank)) { return false; }
        if (false == inputStream.ReadInt(ref m_iLevel)) { return false; }
        if (false == inputStream.ReadInt(ref m_iExperience)) { return false; }
        if (false == inputStream.ReadUInt16(ref m_sStarRank)) { return false; }
        if (false == inputStream.ReadUInt16(ref m_sState)) { return false; }
        // Each loop fills exactly six entries: all equipment slots first, then all enchant values,
        // matching the arrays allocated above.
        for (int i = 0; i < 6; ++i)
        {
            if (false == inputStream.ReadUInt16(ref m_sSlotEquip[i])) { return false; }
        }
        for (int i = 0; i < 6; ++i)
        {
            if (false == inputStream.ReadUInt16(ref m_sEnchantExp[i])) { return false; }
        }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
