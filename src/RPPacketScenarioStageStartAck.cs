/*
 * Decodes the stage start reply: an item count and a gold amount as 4-byte ints, then that many
 * item records of template ID and count. The 92 passed to the base fits the largest case: 4 header
 * bytes, 8 bytes of count and gold, and ten 8-byte records.
 */
using UnityEngine;

public class RPPacketScenarioStageStartAck : Packet
{
	public RPPacketScenarioStageStartAck() : base(92)
	{
	}

    public struct STAGECLEARITEM
    {
        public int m_iTemplateID;
        public int m_iCount;
    }

    public int m_iStageClearItemCount;
    int g_iMaxStageClearItemCount = 10;
    STAGECLEARITEM[] m_acStageClearItem = new STAGECLEARITEM[10];
    public int m_iStageClearGold;
    
    public STAGECLEARITEM GetStageClearItem(int iStageClearItem)
    {
        return m_acStageClearItem[iStageClearItem];
    }

    public int GetStageClearGold()
    {
        return m_iStageClearGold;
    }

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadInt(ref m_iStageClearItemCount))
            return false;

        if (!inputStream.ReadInt(ref m_iStageClearGold))
            return false;

        // The count is checked only after gold is read, and anything outside 0 to 10 fails the
        // read before the item table is touched. Slots at or beyond the count keep values from
        // earlier reads.
        if (m_iStageClearItemCount < 0 || m_iStageClearItemCount > g_iMaxStageClearItemCount)
            return false;

        for (int i = 0; i < m_iStageClearItemCount; i++)
        {
            if (!inputStream.ReadInt(ref m_acStageClearItem[i].m_iTemplateID))
                return false;
            if (!inputStream.ReadInt(ref m_acStageClearItem[i].m_iCount))
                return false;
        }

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
