/*
 * Login failure reply: ReadData reads one sbyte result code, returned by GetResult. EResult names
 * the values 0 to 2, and WriteData writes nothing.
 */
using UnityEngine;

/// <summary>
/// 로그인 실패를 클라이언트에 알림
/// </summary>
public class RPPacketLoginNak : Packet
{
	public enum EResult
	{
		eResult_None = 0,
		eResult_NotID,
		eResult_OverlapAccount, 
	}

	private sbyte m_ucResult;

	public RPPacketLoginNak()
		: base(5)
	{
	}

	public sbyte GetResult()
	{
		return m_ucResult;
	}
	public override bool ReadData(InputStream inputStream)
	{
		if (!inputStream.ReadSByte(ref m_ucResult)) return false;
		return true;
	}

	public override void WriteData(OutputStream outputStream)
	{
	}
}
