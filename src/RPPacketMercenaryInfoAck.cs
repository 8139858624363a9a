/*
 * Reads a roster of mercenaries: an int count followed by exactly 100 fixed 28-byte records. Each
 * record is unpacked field by field into the matching slot of arrMercenaryInfo. The count is
 * stored, but it does not limit the loop, so every slot is read on each call.
 */
using UnityEngine;


class RPPacketMercenaryInfoAck : Packet
{
    public struct MercenaryInfo
    {
        public long UniqueID;
        public int CharacterID;
        public int MercenaryID;
        public sbyte Rank;
        public short Level;
        public int Experience;
        public sbyte StarRank;
        public int RunMissionIndex;
    }
    public const int MAX_VALUE_COUNT = 100;   // = 10 * 10  
    /// <summary>
    /// 28 is the record width on the stream: 8 + 4 + 4 + 1 + 2 + 4 + 1 + 4 bytes for the eight
    /// fields in read order. The constructor multiplies it by 100 and adds the header and the
    /// 4-byte count, giving HEADER_SIZE + 2804.
    /// </summary>
    public const int MercenaryInfoSize = 28;

    public int count;

    public MercenaryInfo[] arrMercenaryInfo = new MercenaryInfo[MAX_VALUE_COUNT];


    public RPPacketMercenaryInfoAck() : base((ushort)(Packet.HEADER_SIZE + sizeof(int) + (MercenaryInfoSize * MAX_VALUE_COUNT)))
    {
        count = 0;
    }



    public override bool ReadData(InputStream inputStream)
    {
        //인원 수
        if(false == inputStream.ReadInt(ref count)) { return false; }
        //데이타
        for (int i = 0; i < MAX_VALUE_COUNT; ++i)
        {
            // Fields are read into locals and stored only after all eight succeed. A failed read
            // therefore leaves the current slot untouched, while the earlier slots already hold
            // new data.
            long ulUniqueID = 0;
            int iCharacterID = 0;
            int iMercenaryID = 0;
            sbyte sbyRank = 0;
            short sLevel = 0;
            int iExperience = 0;
            sbyte sbyStarRank = 0;
            int iRunMissionIndex = 0;

            if (false == inputStream.ReadInt64(ref ulUniqueID)) { return false; }           // 생성 ID
            if (false == inputStream.ReadInt(ref iCharacterID)) { return false; }            // 캐릭터 ID
            if (false == inputStream.ReadInt(ref iMercenaryID)) { return false; }            // 용병 ID
            if (false == inputStream.ReadSByte(ref sbyRank)) { return false; }               // 승급
            if (false == inputStream.ReadInt16(ref sLevel)) { return false; }                // 레벨(경험치)
            if (false == inputStream.ReadInt(ref iExperience)) { return false; }             // 용병 경험치 정보
            if (false == inputStream.ReadSByte(ref sbyStarRank)) { return false; }           // 성 승급
            if (false == inputStream.ReadInt(ref iRunMissionIndex)) { return false; }        // 수행중인 미션ID
        

        
            arrMercenaryInfo[i].UniqueID = ulUniqueID;
            arrMercenaryInfo[i].CharacterID = iCharacterID;
            arrMercenaryInfo[i].MercenaryID = iMercenaryID;
            arrMercenaryInfo[i].Rank = sbyRank;
            arrMercenaryInfo[i].Level = sLevel;
            arrMercenaryInfo[i].Experience = iExperience;
            arrMercenaryInfo[i].StarRank = sbyStarRank;
            arrMercenaryInfo[i].RunMissionIndex = iRunMissionIndex;
        }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
