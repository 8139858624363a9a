/*
 * Base for wire messages: each subclass reads its fields from an InputStream and writes them to an
 * OutputStream. A static map from protocol id to factory lets Get build a packet from a received
 * id, returning null for ids with no entry.
 */
using System.Collections.Generic;
using Client_Header;

public abstract class Packet
{
	public delegate Packet packetGenerator();
	public abstract bool ReadData(InputStream inputStream);                             // 서버에서 받은 패킷
	public abstract void WriteData(OutputStream outputStream);                          // 서버에 보낼 패킷

	private static Dictionary<ulong, packetGenerator> packetMap = new Dictionary<ulong, packetGenerator>();
	public ushort packetSize;
	public ushort packetOperation;
	/// <summary>
	/// Matches the two UInt16 values, packetSize and packetOperation, that the WriteData
	/// implementations write first.
	/// </summary>
	public static ushort HEADER_SIZE = 4;

	public InputStream inputStream;
	public OutputStream outputStream;

	/// <summary>
	/// Stores the constructor argument in packetSize.
	/// </summary>
	protected Packet(ushort id)
	{
		packetSize = id;
	}
	private static packetGenerator rd;
	/// <summary>
	/// Only the login id is registered, so Get returns null for every other id.
	/// </summary>
	static Packet()
	{
		packetMap[(ulong)(CLIENT_PROTOCOL.C2S_LOGIN)] = delegate() { return new PacketUserLogin(); };		
	}

	/// <summary>
	/// The ushort id is widened to the ulong map key.
	/// </summary>
	public static Packet Get(ushort id)
	{
		Packet pkt = null;
		packetGenerator f;
		if (packetMap.TryGetValue(id, out f))
		{
			pkt = f();
		}
		return pkt;
	}

}
