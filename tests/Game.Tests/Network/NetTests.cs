/*
 * Runs the game's Net against a TcpListener on a loopback port, with the test acting as the server
 * on the socket's other end. The constructor connects, accepts and pumps Update until IsConnect,
 * so each test starts with a live connection, and Dispose disconnects and closes both ends. Frames
 * begin with a two-byte little-endian length that counts the header itself. The peer echoes or
 * writes whole frames in that layout, and handlers registered for ID receive them during Update.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClientNetwork;
using Xunit;

// The game's Net over ClientNet against a plain TCP peer on 127.0.0.1, the way Main drives it:
// ConnectGameServer, then Update once a frame, which dispatches one whole packet per call.
public class NetTests : IDisposable
{
	/// <summary>
	/// Used both as the sent packets' id and as the handler's id, so an echo reaches the handler
	/// registered here.
	/// </summary>
	const ushort ID = 2;

	/// <summary>
	/// Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
	/// connecting.
	/// </summary>
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly Net net = new Net();
	TcpClient peer;

	public NetTests()
	{
		listener.Start();
		net.Init(null);
		net.DoneLoadChapter = true;
		net.ConnectGameServer("localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		// Blocks until the client's connection arrives; the peer's end of it is kept for writing
		// and closing.
		peer = listener.AcceptTcpClient();
		Pump(() => net.IsConnect());
	}

	public void Dispose()
	{
		net.Disconnect();
		peer.Close();
		listener.Stop();
	}

	/// <summary>
	/// Checks done before each Update, so a condition already met costs no Update. A condition
	/// still unmet after 5000 ms fails with "timed out" instead of hanging the test.
	/// </summary>
	void Pump(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.ElapsedMilliseconds < 5000, "timed out");
			net.Update();
			Thread.Sleep(1);
		}
	}

	/// <summary>
	/// Builds a frame with a standalone PacketSend for the peer to write as raw bytes, without
	/// going through net.
	/// </summary>
	static byte[] Packet(int value, string text)
	{
		PacketSend packet = new PacketSend(ID);
		packet.Add(ref value);
		packet.Add(ref text);
		return packet.ToArray();
	}

	[Fact]
	public void EveryFieldTypeComesBackEqual()
	{
		byte u8 = 250; sbyte i8 = -5; short i16 = -30000; ushort u16 = 65000; int i32 = -2000000000;
		uint u32 = 4000000000; long i64 = -9000000000000000000; float f32 = 1.5f; string text = "닉네임 Alice";
		RaidInfo room = new RaidInfo { m_dwRaidUID = 7, m_dwRoomNumber = 123456, m_byIsPublic = 1 };

		PacketSend send = net.GetPacketSend(ID);
		send.Add(ref u8); send.Add(ref i8); send.Add(ref i16); send.Add(ref u16); send.Add(ref i32);
		send.Add(ref u32); send.Add(ref i64); send.Add(ref f32); send.Add(ref text); send.Add(ref room);
		net.SendPacket(send);

		// The peer echoes the packet it got, so the client parses what it sent.
		NetworkStream stream = peer.GetStream();
		byte[] header = new byte[2];
		Assert.Equal(2, stream.Read(header, 0, 2));
		// Low byte first, and the header is part of the length: header bytes 32 and 0 give 32, so
		// 30 bytes follow.
		byte[] rest = new byte[(header[0] | header[1] << 8) - 2];
		// A single Read may return fewer bytes than asked, so it loops until the whole body is in.
		for (int read = 0; read < rest.Length; )
			read += stream.Read(rest, read, rest.Length - read);
		stream.Write(header, 0, 2);
		stream.Write(rest, 0, rest.Length);

		bool handled = false;
		net.AddNetworkFunction(ID, packet =>
		{
			Assert.Equal(u8, packet.parse<byte>());
			Assert.Equal(i8, packet.parse<sbyte>());
			Assert.Equal(i16, packet.parse<short>());
			Assert.Equal(u16, packet.parse<ushort>());
			Assert.Equal(i32, packet.parse<int>());
			Assert.Equal(u32, packet.parse<uint>());
			Assert.Equal(i64, packet.parse<long>());
			Assert.Equal(f32, packet.parse<float>());
			Assert.Equal(text, packet.parse());
			RaidInfo got = new RaidInfo();
			Assert.True(packet.parse<RaidInfo>(ref got));
			Assert.Equal(room, got);
			// With every field read, one more parse fails, which shows the echo carried nothing
			// extra.
			Assert.False(packet.parse(ref u8));
			// The assignment's value, true, is both the handler's result and the flag Pump waits
			// on.
			return handled = true;
		});
		Pump(() => handled);
	}

	[Fact]
	public void PacketsAreDeliveredWholeHoweverTheBytesArrive()
	{
		int calls = 0;
		int lastValue = 0;
		string lastText = null;
		net.AddNetworkFunction(ID, packet =>
		{
			calls++;
			lastValue = packet.parse<int>();
			lastText = packet.parse();
			return true;
		});

		// Two packets in one write: one Update delivers one packet.
		byte[] first = Packet(1, "one");
		byte[] second = Packet(2, "two");
		byte[] both = new byte[first.Length + second.Length];
		first.CopyTo(both, 0);
		second.CopyTo(both, first.Length);
		peer.GetStream().Write(both, 0, both.Length);
		// Pump stops at the first call, which leaves the second packet buffered and still
		// undelivered.
		Pump(() => calls == 1);
		Assert.Equal(1, lastValue);
		Assert.Equal("one", lastText);
		// A single Update here delivers the buffered second packet, showing one dispatch per call.
		net.Update();
		Assert.Equal(2, calls);
		Assert.Equal(2, lastValue);
		Assert.Equal("two", lastText);

		// One packet in two writes: nothing until the rest arrives.
		byte[] split = Packet(3, "three");
		// Five bytes give the header and only part of the int, so the frame is incomplete and the
		// 20 Updates below must not dispatch it.
		peer.GetStream().Write(split, 0, 5);
		for (int i = 0; i < 20; i++)
		{
			net.Update();
			Thread.Sleep(2);
		}
		Assert.Equal(2, calls);
		peer.GetStream().Write(split, 5, split.Length - 5);
		Pump(() => calls == 3);
		Assert.Equal(3, lastValue);
		Assert.Equal("three", lastText);
	}

	[Fact]
	public void ClosedPeerReachesTheDisconnectPath()
	{
		Assert.Equal((int)GAME_SERVER_CONNECT.eGAME_SERVER_CONNECT_TRUE, ClientGlobalDefine.gameServerConnected);
		peer.Close();

		// Closing the peer's socket must be noticed during Update, which resets the global flag
		// and the connection state.
		Pump(() => ClientGlobalDefine.gameServerConnected == (int)GAME_SERVER_CONNECT.eGAME_SERVER_CONNECT_FALSE);
		Assert.False(net.IsConnect());
	}
}
