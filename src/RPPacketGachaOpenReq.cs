/*
 * Sends a gacha open request: the header words, then the chosen gacha type as one signed byte,
 * which gives the 5 in the constructor.
 */
using UnityEngine;

class RPPacketGachaOpenReq : Packet
{
	public RPPacketGachaOpenReq() : base(5)
	{
	}

    sbyte m_ucGachaType;

    public void Set(ClientGameDefine.GachaType eGachaType)
    {
        // The enum is narrowed to one byte, and Get returns that stored byte rather than the enum.
        m_ucGachaType = (sbyte)eGachaType;
    }

    public sbyte Get()
    {
        return m_ucGachaType;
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
        outputStream.WriteSByte(m_ucGachaType);
    }
}
