/*
 * Decodes the daily reward reply: four 4-byte ints for the normal item and count and the VIP item
 * and count, then one signed byte, read in that order into public fields. The 21 passed to the
 * base equals 4 header bytes plus 17 body bytes.
 */
using UnityEngine;

class RPPacketDailyRewardAck:Packet
{
	public RPPacketDailyRewardAck() : base(21)
	{
	}

    public int m_iDailyItem;
    public int m_iDailyItemCount;
    public int m_iVIPDailyItem;
    public int m_iVIPDailyItemCount;
    public sbyte m_ucReward;

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iDailyItem))
            return false;

        if (!inputStream.ReadInt(ref m_iDailyItemCount))
            return false;
        
        if (!inputStream.ReadInt(ref m_iVIPDailyItem))
            return false;

        if (!inputStream.ReadInt(ref m_iVIPDailyItemCount))
            return false;

        if (!inputStream.ReadSByte(ref m_ucReward))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }

}
