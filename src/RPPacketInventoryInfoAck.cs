/*
 * Decodes the inventory list: a 16-bit count, then exactly 500 records of two 16-bit values, a
 * template ID and a count. Each record is stored through SetInventoryInfo into a 500-entry table.
 * The constructor's 2006 is 4 header bytes, 2 for the count and 500 records of 4 bytes.
 */
using UnityEngine;

public class RPPacketInventoryInfoAck : Packet
{
    public RPPacketInventoryInfoAck() : base(2006)
    {
    }

    ushort m_sInventoryInfoCount;

    public struct INVENTORYINFO
    {
        public ushort m_sItemTemplateID;
        public ushort m_sCount;
    }

    int g_iMaxInventoryInfoCount = 500;
    INVENTORYINFO[] m_acInventoryInfo = new INVENTORYINFO[500];

    public ushort GetInventoryInfoCount()
    {
        return m_sInventoryInfoCount;
    }

    public INVENTORYINFO GetInventoryInfo(ushort sInventoryInfoCount)
    {
        return m_acInventoryInfo[sInventoryInfoCount];
    }

    private void SetInventoryInfo(ushort sItemTemplateID, ushort sItemCount, ushort sCount)
    {
        m_acInventoryInfo[sCount].m_sItemTemplateID = sItemTemplateID;
        m_acInventoryInfo[sCount].m_sCount = sItemCount;
    }

    /// <summary>
    /// Scratch fields that ReadData reuses for the loop index and for each pair just read;
    /// afterwards they hold the last record's values.
    /// </summary>
    ushort sCount;
    ushort sItemTemplateID;
    ushort sItemCount;

    public override bool ReadData(InputStream inputStream)
    {
        if (!inputStream.ReadUInt16(ref m_sInventoryInfoCount))
            return false;
        sCount = 0;
        // Runs to the 500 maximum, so the received count does not bound how many records are read
        // or stored.
        while(sCount < g_iMaxInventoryInfoCount)
        {
            if (!inputStream.ReadUInt16(ref sItemTemplateID))
                return false;

            if (!inputStream.ReadUInt16(ref sItemCount))
                return false;

            SetInventoryInfo(sItemTemplateID, sItemCount, sCount);
            sCount++;
        }

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
