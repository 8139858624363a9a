/*
 * Sends a header-only hero state change request; WriteData writes just the size and operation
 * words, hence the 4.
 */
using UnityEngine;

class RPPacketHeroStateChangeReq:Packet
{
	public RPPacketHeroStateChangeReq() : base(4)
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
