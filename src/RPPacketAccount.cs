/*
 * Builds the account-insert request: a 4-byte header, three strings of fixed width, and the
 * account state, block and connection fields. Also declares the matching acknowledge and refusal
 * packets, which have no body; their ReadData consumes nothing and their WriteData writes nothing.
 */
using UnityEngine;

//==========================================================================================
//
//      계정 입력 요청
//
//==========================================================================================
public class RPPacketInsertAccountReq : Packet
{
    public string m_strUserID;
    public string m_strUserPW;
    public int m_iAccountState;
    public sbyte m_ucAccountBlock;
    public sbyte m_ucAccountConnection;
    public string m_strAccountUserName;
    /// <summary>
    /// One width serves all three strings. The constructor's 130 equals 4 header bytes + 3 × 40 + a
    /// 4-byte int + two 1-byte sbytes, which fits if WriteString puts out exactly this many bytes
    /// per string.
    /// </summary>
    private int size = 40;

    public RPPacketInsertAccountReq() : base(130) { }

    /// <summary>
    /// Only stores the values. No string is checked or cut until WriteData passes it to WriteString
    /// with the width of 40.
    /// </summary>
    public void Set(string strUserID, string strUserPW, int iAccountState, sbyte ucAccountBlock, sbyte ucAccountConnection, string strAccountUserName)
    {
        m_strUserID = strUserID;
        m_strUserPW = strUserPW;
        m_iAccountState = iAccountState;
        m_ucAccountBlock = ucAccountBlock;
        m_ucAccountConnection = ucAccountConnection;
        m_strAccountUserName = strAccountUserName;
    }

    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    /// <summary>
    /// The wire order is header, user ID, password, state, block flag, connection flag, then user
    /// name; moving any write shifts every later field.
    /// </summary>
    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteString(m_strUserID, size);
        outputStream.WriteString(m_strUserPW, size);
        outputStream.WriteInt(m_iAccountState);
        outputStream.WriteSByte(m_ucAccountBlock);
        outputStream.WriteSByte(m_ucAccountConnection);
        outputStream.WriteString(m_strAccountUserName, size);
    }

}




//==========================================================================================
//
//      계정 입력 응답
//
//==========================================================================================
class RPPacketInsertAccountAck : Packet
{
    public RPPacketInsertAccountAck() : base(4) { }
    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}


class RPPacketInsertAccountNak : Packet
{
    public RPPacketInsertAccountNak() : base(4) { }
    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
