/*
 * Login request. WriteData writes packetSize, packetOperation, the load-state sbyte, then the ID
 * and password, each in a 40-byte UTF-16 field. ReadData reads the same two strings in the
 * capacity/length form.
 */
using UnityEngine;

public class PacketUserLogin : Packet
{
	public enum LOAD_STATE
	{
		DBGetCharacterAck = 0,//DBGetCharacterAck = 아이디 조회
		DBGetInventoryInfoReq, //체크. 패킷 받음.
		DBGetCharacterHeroInfoAck,
		DBGetCharacterHeroStatInfoAck,
		DBGetCharacterHeroSkillInfoAck,
		DBGetScenarioStageClearInfoAck,
		DBGetScenarioChapterInfoAck,
	}

	public sbyte byLoadState;

	private string strID;
	private string strPassword;

	/// <summary>
	/// Field width in bytes for each string: 20+20 = 40, room for 20 UTF-16 characters.
	/// </summary>
	private int size = 20 + 20;

	public PacketUserLogin() : base(85) { }

	/// <summary>
	/// Must run before WriteData, since null strings make WriteString throw.
	/// </summary>
	public void Set(string strid, string strpassword)
	{
		strID = strid;
		strPassword = strpassword;
	}

	public override bool ReadData(InputStream inputStream)
	{
		if (!inputStream.ReadString(ref strID)) return false;   //왜 UNICODE인지...?
		if (!inputStream.ReadString(ref strPassword)) return false;//왜 UNICODE인지...?

		return true;
	}

	public override void WriteData(OutputStream outputStream)
	{
		outputStream.WriteUInt16(packetSize);
		outputStream.WriteUInt16(packetOperation);
		outputStream.WriteSByte(byLoadState);
		outputStream.WriteString(strID, size);
		outputStream.WriteString(strPassword, size);
	}
}
