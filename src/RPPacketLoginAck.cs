using UnityEngine;

/// <summary>
/// 로그인 성공 결과를 담은 클래스.
/// </summary>
public class RPPacketLoginAck : Packet
{
	private bool m_bLoginCheck;

	/// <summary>
	/// 5 = the 4-byte header plus a 1-byte bool.
	/// </summary>
	public RPPacketLoginAck()
		: base(5)
	{
	}

	public void Set(bool bLoginCheck)
	{		
		m_bLoginCheck = bLoginCheck;
	}

	/// <summary>
	/// Login 확인 결과를 반환.
	/// </summary>
	public bool GetLoginCheck()
	{
		return m_bLoginCheck;
	}

	//inputStream에서 데이터를 읽어 들임.
	public override bool ReadData(InputStream inputStream)
	{
		if (!inputStream.ReadBool(ref m_bLoginCheck)) return false;
		return true;
	}

	//packet의 Size를 계산하여 outputStream에서 write.
	public override void WriteData(OutputStream outputStream)
	{
		outputStream.WriteUInt16(packetSize);
		outputStream.WriteUInt16(packetOperation);
		outputStream.WriteBool(m_bLoginCheck);
	}
}
