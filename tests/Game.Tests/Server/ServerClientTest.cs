using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

// The client against the stand-in game server started in-process on 127.0.0.1: the tables loaded as TDB
// takes them from the tdb bundle, Main started (its start-up registers the handlers on Net), Net pumped
// once a frame.
[Collection("Client singletons")]
public abstract class ServerClientTest : IDisposable
{
	protected readonly StandInServer server;

	protected ServerClientTest()
	{
		string data = StandInServer.FindData(null);
		Wire.Logging = false;
		server = new StandInServer(data, 0, 0);
		server.Start();

		Engine.Reset();
		Engine.DataPath = data;
		LoadTables(data);
		AccountDataManager.ackChecker.Clear();
		Main main = ISingletonDontDestroy<Main>.Instance;
		Engine.Step();
		ClientGlobalDefine.serverIP = "127.0.0.1:" + server.Game.Port;
	}

	public void Dispose()
	{
		Net.Instance.Disconnect();
		server.Stop();
		Engine.Reset();
	}

	static void LoadTables(string data)
	{
		AssetBundle bundle = AssetBundle.LoadFromFile(Path.Combine(data, "AssetBundle", "tdb", "tdb.abd"));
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

	/// <summary>The server's account of a vid, with a nickname so that the login goes through.</summary>
	protected ServerAccount Account(long vid, string nickname)
	{
		bool created;
		ServerAccount a = server.Game.Accounts.Get(vid, out created);
		a.Nickname = nickname;
		return a;
	}

	/// <summary>
	/// Frames with Net's dispatch until done. With uiErrors, an exception a handler's page throws
	/// is logged and the next frame goes on, as the engine does with an update: some pages draw
	/// into scene objects that are blank here.
	/// </summary>
	protected static void Pump(Func<bool> done, bool uiErrors = false)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.ElapsedMilliseconds < 10000, "timed out");
			try
			{
				Net.Instance.Update();
			}
			catch (Exception e) when (uiErrors)
			{
				UnityEngine.Debug.LogException(e);
			}
			Engine.Step();
			Thread.Sleep(1);
		}
	}

	/// <summary>Connect and LOGIN as LoginPage sends them.</summary>
	protected static void SendLogin(long vid)
	{
		AccountDataManager account = ISingletonDontDestroy<AccountDataManager>.Instance;
		Assert.True(account.SendLoginData(vid, "session"));
		Pump(() => Net.Instance.GameServerConnectionOK());
		account.SendLoginReq(vid, "session", true);
	}

	/// <summary>What LoginPage does once the pushed account is in: mount the items, then LoadInfoDone.</summary>
	protected static void FinishLoading()
	{
		Pump(() => AccountDataManager.ackChecker.Count == 0);
		ISingletonDontDestroy<ItemDataManager>.Instance.AwakeEquipmentItemSetting();
		AccountDataManager.SendLoadInfoDone();
		Pump(() => AccountDataManager.ackChecker.Count == 0);
	}

	/// <summary>The login as LoginPage runs it, up to LoadInfoDone.</summary>
	protected static void Login(long vid)
	{
		SendLogin(vid);
		FinishLoading();
	}
}
