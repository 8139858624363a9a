/*
 * Holds the chat packets: a channel join request carrying a channel number and nickname, its
 * accept reply returning the channel number, its refusal reply carrying an int reason, and a chat
 * message request. The request classes only write, and their ReadData does nothing. The two
 * replies only read.
 */
using UnityEngine;

public class RPPacketChattingChannelReq : Packet
{
	public RPPacketChattingChannelReq() 
        : base(46)
	{
	}

    /// <summary>
    /// Width passed to WriteString for the nickname; together with 4 header bytes and the 2-byte
    /// channel it matches the constructor's 46.
    /// </summary>
    public const int			MAX_NICK_NAME_LENGTH	= 40;

    ushort m_usChannelNum;
    string m_wstrName;

    public void Set(ushort usChannelNum, string strNickName)
    {
        // Stores the nickname as given; no length check happens here, only the width passed to
        // WriteString.
        m_usChannelNum = usChannelNum;
        m_wstrName = strNickName;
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
        outputStream.WriteUInt16(m_usChannelNum);
        outputStream.WriteString(m_wstrName, MAX_NICK_NAME_LENGTH);
    }
}

class RPPacketChannelAck:Packet
{
    public RPPacketChannelAck()
        : base(6)
	{
	}

    ushort m_usChannelNum;

    public ushort  GetChannelNum()
    {
        return m_usChannelNum;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadUInt16(ref m_usChannelNum))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}

class RPPacketChannelNak : Packet
{
    public RPPacketChannelNak()
        : base(8)
	{
	}

    int   m_iReason;

    public int GetReason()
    {
        return m_iReason;
    }


    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iReason))
            return false;
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}

public class RPPacketChattingReq : Packet
{
	public RPPacketChattingReq() 
        : base(404)
	{
	}
    public const int			MAX_CHAT_MSG_LENGTH	= 400;

    string m_wstrText;

    public void Set(string wstrText)
    {
        // Truncates to 400 characters, so a 450-character message keeps its first 400. The
        // argument must not be null because its Length is read.
        if (wstrText.Length > MAX_CHAT_MSG_LENGTH)
        {
            m_wstrText = wstrText.Substring(0, MAX_CHAT_MSG_LENGTH);
        }
        else
        {
            m_wstrText = wstrText;
        }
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
        // Uses the same 400 width, which with the 4 header bytes matches the constructor's 404.
        outputStream.WriteString(m_wstrText, MAX_CHAT_MSG_LENGTH);
    }
}
