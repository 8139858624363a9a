/*
 * Parses a batch of chat messages. The layout is a compression flag and a 16-bit message count,
 * then for each message a channel number, a 64-bit key and two compact-size strings, nickname
 * before text.
 */
using UnityEngine;

class RPPacketChattingAck : Packet
{
    private bool m_bCompressed;
    private ushort m_iChatMsgLength;

    public struct stChatMsg
    {
        public ushort m_uiChannelNum;
        public ulong m_ullHashKey;
        public string m_wstrNickName;
        public string m_wstrText;
    }

    private stChatMsg[] m_arrChatMsg;

    public RPPacketChattingAck()
        : base(8)
    { }

    /// <summary>
    /// Returns the stored array itself, so a caller's edits change the packet's data; it is null
    /// until ReadData runs.
    /// </summary>
    public stChatMsg[] GetArrChagMsg()
    {
        return m_arrChatMsg;
    }

   

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadBool(ref m_bCompressed)) { return false; }

        if (false == inputStream.ReadUInt16(ref m_iChatMsgLength)) { return false; }
        // The count is unsigned 16-bit, so the array holds 0 to 65535 entries; a count of 0 gives
        // an empty array and skips the loop.
        m_arrChatMsg = new stChatMsg[m_iChatMsgLength];

        for (int i = 0; i < m_iChatMsgLength; i++)
        {
            m_arrChatMsg[i] = new stChatMsg();
            if (false == inputStream.ReadUInt16(ref m_arrChatMsg[i].m_uiChannelNum)) { return false; }
            if (false == inputStream.ReadUInt64(ref m_arrChatMsg[i].m_ullHashKey)) { return false; }

            // Both strings start empty before the by-ref reads, so every entry reached starts
            // non-null; entries after a failed read stay default, with null strings.
            m_arrChatMsg[i].m_wstrText = string.Empty;
            m_arrChatMsg[i].m_wstrNickName = string.Empty;
            if(false == inputStream.ReadStringCompactSize(ref m_arrChatMsg[i].m_wstrNickName)) { return false; }
            if (false == inputStream.ReadStringCompactSize(ref m_arrChatMsg[i].m_wstrText)) { return false; }
        }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
