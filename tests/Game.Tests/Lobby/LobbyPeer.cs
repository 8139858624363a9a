using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ClientNetwork;
using UnityEngine;
using Xunit;

// The game as the lobby tests run it: a fresh engine, Main started the way the login scene starts
// it (its Awake and Start on the first frame), the tables loaded from data/, and Net connected to a
// plain TCP peer on 127.0.0.1 that plays the server's side packet by packet.
public sealed class LobbyPeer : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly TcpClient peer;

	public LobbyPeer()
	{
		Engine.Reset();
		Engine.DataPath = DataDir();
		LoadTables();

		Main main = ISingletonDontDestroy<Main>.Instance;
		Engine.Step();

		listener.Start();
		Net.Instance.ConnectGameServer("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		peer = listener.AcceptTcpClient();
		Pump(() => Net.Instance.IsConnect());
	}

	public void Dispose()
	{
		Net.Instance.Disconnect();
		peer.Close();
		listener.Stop();
		Engine.Reset();
	}

	public static string DataDir()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
		{
			string data = Path.Combine(d.FullName, "data");
			if (Directory.Exists(Path.Combine(data, "tdb")) && Directory.Exists(Path.Combine(data, "AssetBundle")))
				return data;
		}
		throw new DirectoryNotFoundException("data/ not found above " + AppDomain.CurrentDomain.BaseDirectory);
	}

	// The tables as TDB takes them from the tdb bundle once it is downloaded.
	static void LoadTables()
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(DataDir(), "AssetBundle", "tdb", "tdb.abd"));
		TextAsset asset = (TextAsset)bundle.LoadAsset("tdb", typeof(TextAsset));
		TDB tdb = ISingletonDontDestroy<TDB>.Instance;
		bool loaded = false;
		typeof(TDB).GetField("tdbLoadCompleteFunc", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(tdb, new TDB.TDBLoadCompleteFunc(result => loaded = result));
		typeof(TDB).GetMethod("DownloadCompleted", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(tdb, new object[] { asset, "tdb/tdb.abd" });
		bundle.Unload(false);
		Assert.True(loaded, "tables did not load");
	}

	/// <summary>Runs frames and Net's dispatch, as Main does once the login checks are over, until done.</summary>
	public void Pump(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.ElapsedMilliseconds < 5000, "timed out");
			Net.Instance.Update();
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	/// <summary>The next packet the client sent.</summary>
	public PacketRecv Read()
	{
		NetworkStream stream = peer.GetStream();
		stream.ReadTimeout = 5000;
		byte[] header = ReadExactly(stream, 2);
		int size = header[0] | header[1] << 8;
		byte[] packet = new byte[size];
		header.CopyTo(packet, 0);
		ReadExactly(stream, size - 2).CopyTo(packet, 2);
		return new PacketRecv(packet);
	}

	/// <summary>The next packet the client sent with this id; others before it are passed over.</summary>
	public PacketRecv Read(ushort id)
	{
		PacketRecv packet;
		do { packet = Read(); } while (packet.id != id);
		return packet;
	}

	public void Send(PacketSend packet)
	{
		byte[] bytes = packet.ToArray();
		peer.GetStream().Write(bytes, 0, bytes.Length);
	}

	static byte[] ReadExactly(NetworkStream stream, int count)
	{
		byte[] buffer = new byte[count];
		for (int read = 0; read < count; )
		{
			int n = stream.Read(buffer, read, count - read);
			Assert.True(n > 0, "the client closed the connection");
			read += n;
		}
		return buffer;
	}

	/// <summary>A page under the scene's UI_Page root, inactive until the game opens it.</summary>
	public static T Page<T>(string name, bool active) where T : Component
	{
		GameObject root = GameObject.Find("UI_Page") ?? new GameObject("UI_Page");
		GameObject page = new GameObject(name);
		page.SetActive(false);
		page.transform.parent = root.transform;
		T component = page.AddComponent<T>();
		page.SetActive(active);
		return component;
	}
}
