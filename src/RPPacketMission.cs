/*
 * Requests and reads the mission state. The request is a bare header. The reply holds three
 * groups, each a count followed by two 99-entry arrays, read group by group with each first array
 * read whole before the second. A separate reply carries one mission index.
 */
using UnityEngine;

//==========================================================================================
//
//      임무 정보 요청
//
//==========================================================================================
public class RPPacketMissionInfoReq : Packet
{
    /// <summary>
    /// The size is HEADER_SIZE alone, since WriteData sends only the size and operation fields.
    /// </summary>
    public RPPacketMissionInfoReq() : base(Packet.HEADER_SIZE) { }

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
//      임무 정보 응답
//
//==========================================================================================
class RPPacketMissionInfoAck : Packet
{
    //시나리오 임무
    public sbyte m_byPossibleMissionIndexCount;
    public int[] m_ulPossibleMissionIndex = new int[99];
    public sbyte[] m_byPossibleMissionRank = new sbyte[99];

    //용병 임무
    public sbyte m_byBeginedMissionIndexCount;
    public int[] m_ulBeginedMissionInedx = new int[99];
    public uint[] m_uiRemainTime = new uint[99];
    
    //추가 임무
    public uint m_uiCompletedMissionIndexCount;
    public int[] m_uiCompletedMissionIndex = new int[99];
    public bool[] m_bCompletedMissionSuccess = new bool[99];

    /// <summary>
    /// Payload bytes are 1 + 396 + 99 for the first group, 1 + 396 + 396 for the second and 4 + 396
    /// + 99 for the third. That is 1788 in all on top of HEADER_SIZE, with each bool counted as one
    /// byte.
    /// </summary>
    public RPPacketMissionInfoAck() : base((ushort)(Packet.HEADER_SIZE + sizeof(sbyte) +
                                                  (sizeof(int) * 99) + 99 +
                                                  sizeof(sbyte) +
                                                  (sizeof(int) * 99) + (sizeof(uint) * 99) +
                                                  sizeof(uint) +
                                                  (sizeof(int) * 99) + 99)) { }

    public override bool ReadData(InputStream inputStream)
    {
        // 시나리오 임무
        if (false == inputStream.ReadSByte(ref m_byPossibleMissionIndexCount)) { return false; }

        // The layout is 99 ints followed by 99 sbytes, not interleaved pairs. The count read above
        // does not bound these loops.
        for (int i = 0; i < 99; ++i)
        {
            if (false == inputStream.ReadInt(ref m_ulPossibleMissionIndex[i])) { return false; }
        }

        for (int i = 0; i < 99; ++i)
        {
            if (false == inputStream.ReadSByte(ref m_byPossibleMissionRank[i])) { return false; }
        }

        //용병 임무
        if (false == inputStream.ReadSByte(ref m_byBeginedMissionIndexCount)) { return false; }

        for (int i = 0; i < 99; ++i)
        { 
            if (false == inputStream.ReadInt(ref m_ulBeginedMissionInedx[i])) { return false; }
        }

        for (int i = 0; i < 99; ++i)
        {
            if (false == inputStream.ReadUInt32(ref m_uiRemainTime[i])) { return false; }
        }

        //추가 임무
        if (false == inputStream.ReadUInt32(ref m_uiCompletedMissionIndexCount)) { return false; }

        // The count just read is a 4-byte unsigned value, unlike the one-byte counts of the first
        // two groups, matching the sizeof(uint) term in the constructor.
        for (int i = 0; i < 99; ++i)
        {
            if (false == inputStream.ReadInt(ref m_uiCompletedMissionIndex[i])) { return false; }
        }

        for (int i = 0; i < 99; ++i)
        {
            if (false == inputStream.ReadBool(ref m_bCompletedMissionSuccess[i])) { return false; }
        }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}

/*
 * 추가 임무 수행 결과 정보
 */
class RPPacketAdditionalMissionInfoAck : Packet
{
    //추가 임무
    public int m_ulMissionIndex;

    /// <summary>
    /// The size is HEADER_SIZE plus the single 4-byte mission index.
    /// </summary>
    public RPPacketAdditionalMissionInfoAck()
        : base((ushort)(Packet.HEADER_SIZE + sizeof(int))) { }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_ulMissionIndex)) { return false; }

        return true;
    }

    public override void WriteData(OutputStream outputStream) {}
}
