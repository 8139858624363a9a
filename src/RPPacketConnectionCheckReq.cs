/*
 * Sends a header-only connection check: just the size and operation words, hence the 4, with
 * nothing read back.
 */
using UnityEngine;

class RPPacketConnectionCheckReq : Packet
{
	public RPPacketConnectionCheckReq() : base(4)
	{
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
    }
}
