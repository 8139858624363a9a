/*
 * Sends a whisper as a fixed-width name and text. Reads a delivered whisper as a 64-bit key
 * followed by two strings, and reads a refusal code whose only named value is TargetNotFoundError.
 */
using UnityEngine;

//==========================================================================================
//
//      귓속말 요청
//
//==========================================================================================
class RPPacketWhisperReq : Packet
{
    private string m_wstrName;
    private string m_wstrText;

    public RPPacketWhisperReq()
        : base(444)
    { }

    /// <summary>
    /// Stores both strings as given, without cutting them. WriteData passes widths 40 and 400,
    /// giving the size 444 = 4 + 40 + 400.
    /// </summary>
    public void Set(string wstrName, string wstrText)
    {
        m_wstrName = wstrName;
        m_wstrText = wstrText;
    }

    public override bool ReadData(InputStream inputStream)
    {
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteString(m_wstrName, 40);
        outputStream.WriteString(m_wstrText, 400);
    }
}

//==========================================================================================
//
//      귓속말 응답
//
//==========================================================================================
public class RPPacketWhisperAck : Packet
{
    private ulong m_userHash;
    private string m_wstrName;
    private string m_wstrText;

    public RPPacketWhisperAck()
        : base(444)
    { }

    public string GetNickName() { return m_wstrName; }
    public string GetText() { return m_wstrText; }

    /// <summary>
    /// Reads the key first, then the name, then the text. It uses ReadString rather than the fixed
    /// widths the request writes, so the lengths consumed depend on InputStream.ReadString.
    /// </summary>
    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadUInt64(ref m_userHash)) { return false; }
        if (false == inputStream.ReadString(ref m_wstrName)) { return false; }
        if (false == inputStream.ReadString(ref m_wstrText)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}

//==========================================================================================
//
//      귓속말 거부
//
//==========================================================================================
public class RPPacketWhisperNak : Packet
{
    public enum REASON
    {
        TargetNotFoundError
    }
    private int m_iReason;
    public RPPacketWhisperNak()
        : base(8)
    { }

    /// <summary>
    /// The cast does not check range: 0 gives TargetNotFoundError, and any other code gives an
    /// unnamed REASON value.
    /// </summary>
    public REASON GetReason() { return (REASON)m_iReason; }

    public override bool ReadData(InputStream inputStream)
    {
        if (false == inputStream.ReadInt(ref m_iReason)) { return false; }
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
