/*
 * Requests the daily reward with a header-only packet; WriteData sends just the size and operation
 * words, matching the 4.
 */
using UnityEngine;

class RPPacketDailyRewardReq:Packet
{
	public RPPacketDailyRewardReq() : base(4)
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
