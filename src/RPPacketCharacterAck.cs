/*
 * Reply carrying account and character values. ReadData fills the private fields in fixed wire
 * order, and the getters expose them. WriteData writes nothing, so this class is only read from
 * the wire.
 */
using UnityEngine;

public class RPPacketCharacterAck : Packet
{


	private int m_iCharacterID;
	private int m_iAccountLV;
	private int m_iAccountExp;
	private int m_iVIPRank;
	private int m_iVIPExp;
	private int m_iDailyCount;
	private int m_iReward;
	private int m_iGold;
	private int m_iCashMoney;
	private int m_iStageTicket;
	private sbyte m_byMissionRank;
	private int m_iMissionTicket;
	private int m_iMissionGold;
	private int m_iMissionExp;

	/// <summary>
	/// Stores 57 in packetSize.
	/// </summary>
	public RPPacketCharacterAck()
		: base(57){
	}

	public int GetCharacterID(){
		return m_iCharacterID;
	}

	public int GetAccountLV(){
		return m_iAccountLV;
	}

	public int GetAccountExp(){
		return m_iAccountExp;
	}

	public int GetVIPRank(){
		return m_iVIPRank;
	}

	public int GetVIPExp(){
		return m_iVIPExp;
	}

	public int GetDailyCount(){
		return m_iDailyCount;
	}

	public int GetReward(){
		return m_iReward;
	}

	public int GetGold(){
		return m_iGold;
	}

	public int GetCashMoney(){
		return m_iCashMoney;
	}

	public int GetStageTicket(){
		return m_iStageTicket;
	}

	public sbyte GetMissionRank(){
		return m_byMissionRank;
	}

	public int GetMissionTicket(){
		return m_iMissionTicket;
	}

	public int GetMissionGold(){
		return m_iMissionGold;
	}

	public int GetMissionExp(){
		return m_iMissionExp;
	}

	/// <summary>
	/// Wire layout is ten Int32 fields (40 bytes), the sbyte mission rank at byte 40, then three
	/// more Int32 fields, 53 bytes in all. It stops at the first short read and returns false.
	/// Fields already read keep their new values, and the InputStream offset keeps the advance made
	/// for them.
	/// </summary>
	public override bool ReadData(InputStream inputStream)
	{
		if(!inputStream.ReadInt(ref m_iCharacterID))return false;
		if(!inputStream.ReadInt(ref m_iAccountLV))return false;
		if(!inputStream.ReadInt(ref m_iAccountExp))return false;
		if(!inputStream.ReadInt(ref m_iVIPRank))return false;
		if(!inputStream.ReadInt(ref m_iVIPExp))return false;
		if(!inputStream.ReadInt(ref m_iDailyCount))return false;
		if(!inputStream.ReadInt(ref m_iReward))return false;
		if(!inputStream.ReadInt(ref m_iGold))return false;
		if(!inputStream.ReadInt(ref m_iCashMoney))return false;
		if(!inputStream.ReadInt(ref m_iStageTicket))return false;
		if(!inputStream.ReadSByte(ref m_byMissionRank))return false;
		if(!inputStream.ReadInt(ref m_iMissionTicket))return false;
		if(!inputStream.ReadInt(ref m_iMissionGold))return false;
		if(!inputStream.ReadInt(ref m_iMissionExp))return false;

		return true;
	}

	public override void WriteData(OutputStream outputStream)
	{
	}
}
