/*
 * Inventory list sent to the server. SetInventoryInfo appends template id and count pairs at slot
 * m_sInventoryInfoCount. WriteData writes the header, the count, then all 500 slots whatever the
 * count, so the body is always 2 + 500*4 = 2002 bytes. Slots past the count go out as zeros unless
 * set earlier. ReadData reads nothing.
 */
using UnityEngine;

public class RPPacketInventoryInfoReq : Packet
{
    int g_iMaxInventoryInfoCount = 500;
    INVENTORYINFO[] m_acInventoryInfo = new INVENTORYINFO[500];

	ushort m_sInventoryInfoCount;
	ushort sInventoryInfoCount;
    struct INVENTORYINFO
	{
		public ushort m_sItemTemplateID;
		public ushort m_sCount;
	}

	public RPPacketInventoryInfoReq()
		: base(2006){
	}

	private int GetInventoryInfoCount()
	{
		return (int)(m_sInventoryInfoCount);
	}

	/// <summary>
	/// Checks the index against the array length (500), not the current count, so an unused slot
	/// still returns true.
	/// </summary>
	private bool GetInventoryInfo(ushort sInventoryInfoCount,ref INVENTORYINFO Inventory)
	{
		bool bRet = false;

		if(sInventoryInfoCount < m_acInventoryInfo.Length)
		{
			Inventory = m_acInventoryInfo[sInventoryInfoCount];
			bRet = true;
		}

		return bRet;
	}

	public void SetInventoryInfo(ushort sItemTemplateID, ushort sItemCount)
	{
		m_acInventoryInfo[m_sInventoryInfoCount].m_sItemTemplateID = sItemTemplateID;
		m_acInventoryInfo[m_sInventoryInfoCount].m_sCount = sItemCount;
                
		m_sInventoryInfoCount++;
	}

	/// <summary>
	/// Overwrites the append position, so later SetInventoryInfo calls write from that slot onward.
	/// </summary>
	public void SetInventoryInfoCount(ushort sInventoryInfoCount)
	{
		m_sInventoryInfoCount = sInventoryInfoCount;
	}

	public override bool ReadData(InputStream inputStream)
	{
        
		return true;
	}

	public override void WriteData(OutputStream outputStream)
	{
		outputStream.WriteUInt16(packetSize);
		outputStream.WriteUInt16(packetOperation);

		outputStream.WriteUInt16(m_sInventoryInfoCount);
		
		for(int i=0; i<g_iMaxInventoryInfoCount; ++i)
		{
			outputStream.WriteUInt16(m_acInventoryInfo[i].m_sItemTemplateID);
			outputStream.WriteUInt16(m_acInventoryInfo[i].m_sCount);
		}
	}
}
