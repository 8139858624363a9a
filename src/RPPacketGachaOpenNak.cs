/*
 * Decodes a gacha refusal: one signed byte of reason, returned raw by GetGachaOpenNak.
 */
using UnityEngine;

class RPPacketGachaOpenNak : Packet
{
    /// <summary>
    /// Implicitly numbered 0 and 1, and callers compare the raw byte against these values
    /// themselves.
    /// </summary>
    public enum EGachaOpenNak
    {
        eGachaOpenNak_None,    // 이유를 알 수 없음
        eGachaOpenNak_NotMoney,    // 돈이 없음
    }

	public RPPacketGachaOpenNak() : base(5)
	{
	}

    sbyte m_ucGachaOpenNak;

    public sbyte GetGachaOpenNak()
    {
        return m_ucGachaOpenNak;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadSByte(ref m_ucGachaOpenNak))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
