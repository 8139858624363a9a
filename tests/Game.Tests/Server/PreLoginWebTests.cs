using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// What the client fetches before it logs in, by its own modules over the engine's WWW, from the
// stand-in's web server: the server check (sent to the code's own host, mapped as the start maps
// it), the version file, and the patcher's md5.csv.
[Collection("Client singletons")]
public class PreLoginWebTests : IDisposable
{
	readonly StandInServer server;

	public PreLoginWebTests()
	{
		string data = StandInServer.FindData(null);
		Wire.Logging = false;
		server = new StandInServer(data, 0, 0);
		server.Start();

		Engine.Reset();
		Engine.DataPath = data;
		Engine.HostMap["cds.service.example"] = "127.0.0.1:" + server.Web.Port;
		Engine.HostMap["127.0.0.1"] = "127.0.0.1";
		PlayerPrefs.DeleteKey("SERVERIP");
		PlayerPrefs.DeleteKey("CDNURL");
	}

	public void Dispose()
	{
		Engine.HostMap.Clear();
		server.Stop();
		Engine.Reset();
	}

	static void Run(Func<bool> done)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	[Fact]
	public void ServerCheckAndVersionFilePointAnUpToDateClientAtTheStandIn()
	{
		GameObject main = new GameObject("Main");
		DivergenceServerModule check = main.AddComponent<DivergenceServerModule>();
		check.StartDivergenceServer();
		Run(check.IsEnd);
		Assert.Equal("127.0.0.1:" + server.Game.Port, ClientGlobalDefine.serverIP);
		Assert.Equal("https://127.0.0.1:" + server.Web.Port, ClientGlobalDefine.cdnIP);

		DivergenceVersionModule version = main.AddComponent<DivergenceVersionModule>();
		version.StartDivergenceVersion();
		Run(version.IsEnd);

		WWW md5 = new WWW(ClientGlobalDefine.cdnIP + "/" + ClientGlobalDefine.cdnSubAddress + "/aos/md5.csv");
		Run(() => md5.isDone);
		Assert.Null(md5.error);
		long size = new FileInfo(Path.Combine(server.DataDir, "AssetBundle", "tdb", "tdb.abd", "tdb.bytes")).Length;
		Assert.Contains(md5.text.Split('\n'), line => line.StartsWith("/tdb/tdb.abd/tdb.bytes,") && line.EndsWith("," + size));
	}
}
